/*
 * Maintains the cameras shown in netTvCameraList, keeping only those with activate_index above
 * zero and schedule_uid equal to zero. SetCameraInfo rebuilds the whole list, while EventCamera
 * and UpdateCameraInfo apply changes to a single camera matched by uid. GetSelectedCamera passes
 * the user's selection back to the caller. Every method works on m_obNVRInfo, which the control
 * reads as its ItemsSource, so changing the collection updates the list directly.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Collections.ObjectModel;
using SETUP_UI.RecordingSetup.GaldaNor;
using DataMan.Structs;
using DataMan.Collections;

namespace SETUP_UI.RecordingSetup.Schedule
{
    public partial class GaldanorListView : UserControl
    {
        /// <summary>
        /// Setting an element by index raises a replace notification, so the control redraws just
        /// that row.
        /// </summary>
        ObservableCollection<UI_BASE_UNIT> m_obNVRInfo = new ObservableCollection<UI_BASE_UNIT>();

        public GaldanorListView()
        {
            InitializeComponent();
            // The source is bound only once, so later methods change only the collection.
            netTvCameraList.ItemsSource = m_obNVRInfo;
        }

        public void SetNVRData(VNP_NVR data)
        {
        }

        public void SetCameraInfo(System.Collections.Generic.List<VNP_BASE_UNIT> camera_list)
        {
            // Clearing first means a repeated call replaces the contents rather than appending to
            // them.
            m_obNVRInfo.Clear();
            for (int i = 0; i < camera_list.Count; i++)
            {
                VNP_CAMERA cam = camera_list[i] as VNP_CAMERA;

                //미사용 카메라이고 스케쥴에 설정되지 않은 카메라만 보여준다
                if (cam.activate_index > 0 && cam.schedule_uid == 0)
                {
                    UI_CAMERA item = new UI_CAMERA(camera_list[i]);
                    m_obNVRInfo.Add(item);
                }
            }
        }


        public void EventCamera(VNP_CAMERA event_camera)
        {
            if (event_camera == null)
            {
                return;
            }

            UI_CAMERA camera = new UI_CAMERA(event_camera);
            // A uid match decides whether the camera is replaced or treated as new.
            var existing = m_obNVRInfo.FirstOrDefault(item => item.ObjectData.uid == event_camera.uid);

            //수정일때
            if (existing != null)
            {
                // An existing entry is replaced without checking the filter again, so unlike
                // UpdateCameraInfo it never drops a camera.
                for(int i = 0; i < m_obNVRInfo.Count; i++)
                {
                    if (m_obNVRInfo[i].ObjectData.uid == event_camera.uid)
                    {
                        m_obNVRInfo[i] = camera;
                    }
                }
            }
            else //추가일때
            {
                //미사용 카메라이고 스케쥴에 설정되지 않은 카메라만 보여준다
                if (event_camera.activate_index > 0 && event_camera.schedule_uid == 0)
                {
                    m_obNVRInfo.Add(camera);
                }
            }
        }

        public void UpdateCameraInfo(VNP_CAMERA update_camera)
        {
            if (update_camera == null)
            {
                return;
            }

            UI_CAMERA camera = new UI_CAMERA(update_camera);
            var baseCamera = m_obNVRInfo.FirstOrDefault(item => item.ObjectData.uid == update_camera.uid);

            //수정일때
            if (baseCamera != null)
            {
                UI_CAMERA item = baseCamera as UI_CAMERA;
                if (item != null)
                {
                    // A camera that still passes the filter is replaced in place; otherwise it is
                    // removed from the list.
                    if (update_camera.activate_index > 0 && update_camera.schedule_uid == 0)
                    {
                        for (int i = 0; i < m_obNVRInfo.Count; i++)
                        {
                            if (m_obNVRInfo[i].ObjectData.uid == update_camera.uid)
                            {
                                m_obNVRInfo[i] = camera;
                            }
                        }
                    }
                    else
                    {
                        // The selected index is saved before removal. Example: with five rows and
                        // index 4 selected, removal leaves four rows, 4 > 4 fails, and row 0 is
                        // selected. If nothing was selected (-1), the index stays -1.
                        var idx = netTvCameraList.SelectedIndex;
                        m_obNVRInfo.Remove(item);

                        if (netTvCameraList.Items.Count > idx)
                            netTvCameraList.SelectedIndex = idx;
                        else if (netTvCameraList.Items.Count > 0)
                            netTvCameraList.SelectedIndex = 0;
                        else
                            netTvCameraList.SelectedIndex = -1;
                    }
                }
            }
            else //추가일때
            {
                //미사용 카메라이고 스케쥴에 설정되지 않은 카메라만 보여준다
                if (update_camera.activate_index > 0 && update_camera.schedule_uid == 0)
                {
                    m_obNVRInfo.Add(camera);
                }
            }
        }


        /// <summary>
        /// Adds to the caller's list without clearing it first; if nothing is selected, the list is
        /// left unchanged.
        /// </summary>
        public void GetSelectedCamera(ref System.Collections.Generic.List<VNP_CAMERA> selectedCamera)
        {
            if (netTvCameraList.SelectedItems.Count > 0)
            {
                for (int i = 0; i < netTvCameraList.SelectedItems.Count; i++)
                {
                    // The cast holds because the collection is only ever given UI_CAMERA
                    // instances.
                    UI_CAMERA cam = (UI_CAMERA)netTvCameraList.SelectedItems[i];
                    selectedCamera.Add(cam.ObjectData as VNP_CAMERA);
                }
            }
        }

    }
}
