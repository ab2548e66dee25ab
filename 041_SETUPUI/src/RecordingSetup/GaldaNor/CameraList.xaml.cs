/*
 * Shows activated cameras in a WPF list and reports which ones the user has selected.
 * SetCameraInfo rebuilds the bound collection from a camera list. UpdateCameraInfo swaps a single
 * entry in place by uid while keeping its selection. GetSelectedCamera passes the selected
 * cameras' data back to the caller.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using DataMan.Structs;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public partial class CameraList : UserControl, INotifyPropertyChanged
    {        
        public event PropertyChangedEventHandler PropertyChanged = null;

        private ObservableCollection<UI_BASE_UNIT> m_obCameraList = new ObservableCollection<UI_BASE_UNIT>();
        public CameraList()
        {
            InitializeComponent();

            // Because the list is bound to this observable collection, the Clear, Add and index
            // replacements below show up without a manual refresh.
            listRecCameraName.ItemsSource = m_obCameraList;

            SetLanguage();
        }

        public void SetCameraInfo(List<VNP_BASE_UNIT> camera_list)
        {
            m_obCameraList.Clear();

            for (int i = 0; i < camera_list.Count; i++)
            {
                VNP_CAMERA cameraInfo = camera_list[i] as VNP_CAMERA;
                // Only cameras with activate_index above zero are listed. A camera with index 0 is
                // left out, so it can never be selected or updated here.
                if (cameraInfo.activate_index > 0)
                {
                    UI_CAMERA camera = new UI_CAMERA(cameraInfo);
                    m_obCameraList.Add(camera);
                }
            }
        }

        public void UpdateCameraInfo(VNP_CAMERA update_camera)
        {
            if (update_camera == null) return;

            for (int i = 0; i < m_obCameraList.Count; i++)
            {
                UI_CAMERA  camera = m_obCameraList[i] as UI_CAMERA;
                UI_CAMERA UI_camera = new UI_CAMERA(update_camera);

                if (camera.ObjectData.uid == update_camera.uid)
                {
                    // Replacing an item swaps the object the selection held, so selection is
                    // checked before the swap and the new object is added to SelectedItems
                    // afterwards.
                    if (IsCameraListSelectedItem(camera))
                    {
                        m_obCameraList[i] = UI_camera;

                        listRecCameraName.SelectedItems.Add(UI_camera);
                    }
                    else
                    {
                        m_obCameraList[i] = UI_camera;
                    }
                    // Stops at the first uid match, so any later entry with the same uid stays
                    // unchanged.
                    break;
                }                
            }
        }

        private bool IsCameraListSelectedItem(UI_CAMERA camerainfo)
        {
            for (int i = 0; i < listRecCameraName.SelectedItems.Count; i++)
            {
                UI_CAMERA selected_camera = (UI_CAMERA)listRecCameraName.SelectedItems[i];
                if (selected_camera != null && selected_camera.ObjectData.uid == camerainfo.ObjectData.uid)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Appends to the caller's list without clearing it. If nothing is selected, nothing is
        /// added.
        /// </summary>
        public void GetSelectedCamera(ref List<VNP_CAMERA> selectedCamera)
        {
            if (listRecCameraName.SelectedItems.Count > 0)
            {
                for (int i = 0; i < listRecCameraName.SelectedItems.Count; i++)
                {
                    UI_CAMERA ui_camera = (UI_CAMERA)listRecCameraName.SelectedItems[i];
                    selectedCamera.Add((VNP_CAMERA)ui_camera.ObjectData);
                }
            }
        }

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public void SetLanguage()
        {
            // Calling this again after a language change re-translates the title.
            lbTitle.Content = LangLib_SL.MultilingualOperation.GetTransText("Camera Name");
        }
    }
}
