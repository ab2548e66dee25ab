/*
 * Lets the user edit per-camera settings in a grid and push them to the camera system when Apply
 * is pressed, and keeps the grid current while the page is open. SetCameraData reads the grid's
 * selected rows, turns each into a HardwareCamera with 0/1 flags and hands it to CameraSystem one
 * at a time. OpenPage applies translated headers and subscribes to MainSystem UI events, and
 * ClosePage unsubscribes. The two must be called in pairs, or handlers pile up and the singleton's
 * event keeps the page referenced. Camera and device change responses reload the grid.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI.Common.Main;
using System.Windows.Browser;
using SETUP_UI.HardwareSetup.Register.ViewModel;
using System.Collections.ObjectModel;
using SETUP_UI.Common;
using SETUP_UI.HardwareSetup.Camera.ViewModel;

namespace SETUP_UI.HardwareSetup.Camera
{
    public partial class CameraPage : Page, ISubPage
    {
        public CameraPage()
        {
            InitializeComponent();
            // Apply runs SetCameraData, and nothing else in this page writes camera data.
            this.btn_Apply.Click += new RoutedEventHandler(btn_Apply_Click);
        }

        /// <summary>
        /// Shared singleton whose UIEvent feeds main_UIEvent; the subscription exists only between
        /// OpenPage and ClosePage.
        /// </summary>
        private MainSystem mainSystem = MainSystem.Instance();

        private void SetCameraData()
        {
            CameraSystem CameraSys = CameraSystem.Instance();

            // Only the rows returned by GetSelectItemData are sent. For an empty collection the
            // loop does nothing and CameraSystem is never called.
            ObservableCollection<CameraDataSource> cameraList = this.uc_CameraDataGrid.GetSelectItemData();
            foreach (CameraDataSource data in cameraList)
            {
                {
                    // Rows whose Camerauid is 0 are skipped rather than sent.
                    if (data.Camerauid == 0)
                    {
                        continue;
                    }

                    HardwareCamera camera = new HardwareCamera();
                    camera.ParentDevice = data.ParentDevice;
                    camera.CameraName = data.CameraName;
                    camera.CameraUid = data.Camerauid;


                    // The grid exposes these selections as strings. Only the exact text "On" maps
                    // to 1, so any other text, null included, becomes 0.
                    if (data.SelectAudioString == "On")
                    {
                        camera.AudioOn = 1;
                    }
                    else
                    {
                        camera.AudioOn = 0;
                    }

                    if (data.SelectVideoString == "On")
                    {
                        camera.VideoOn = 1;
                    }
                    else
                    {
                        camera.VideoOn = 0;
                    }

                    if (data.SelectAudioRecString == "On")
                    {
                        camera.AudioRecOn = 1;
                    }
                    else
                    {
                        camera.AudioRecOn = 0;
                    }

                    // Covert is a bool and is copied to IsConvert as 1 or 0, e.g. a checked Covert
                    // cell gives IsConvert = 1.
                    if (data.Covert)
                    {
                        camera.IsConvert = 1;
                    }
                    else
                    {
                        camera.IsConvert = 0;
                    }

                    // Each camera goes in its own call, so if one call throws, the earlier rows
                    // have already been passed to CameraSystem.
                    CameraSys.SetCameraData(camera);
                }
            }
        }

        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            SetCameraData();
        }

        #region ISubPage インターフェイス メンバー

        private void main_UIEvent(object sender, UIEventArgs e)
        {
            // Handles responses raised through MainSystem.UIEvent while the page is open;
            // descriptions not listed here are ignored.
            switch (e.Description)
            {
                // A camera change and a device change both just reload the grid.
                case UI_RESPONSE.CameraChange_OK:
                    {
                        uc_CameraDataGrid.Refresh();
                    }
                    break;

                case UI_RESPONSE.DeviceChange_OK:
                    {
                        uc_CameraDataGrid.Refresh();
                    }
                    break;

                case UI_RESPONSE.HardwareCameraChange_OK:
                    {                       
                        // The payload is read with as, so for this description it is expected to
                        // be a HardwareCamera. SingleOrDefault yields null when no selected row
                        // has that uid and throws if two rows share it.
                        HardwareCamera hWCamera = e.Data as HardwareCamera;

                        if (hWCamera.CameraUid != 0)
                        {
                            ObservableCollection<CameraDataSource> dataList = this.uc_CameraDataGrid.GetSelectItemData();
                            var oldCamera = dataList.Where(i => i.Camerauid == hWCamera.CameraUid).SingleOrDefault();
                        }
                    }
                    break;
            }
        }

        public void OpenPage()
        {
            SetLanguage();
            // Each OpenPage adds another handler, so calling it twice without ClosePage would
            // deliver each event twice.
            this.mainSystem.UIEvent += new MainSystem.UIEventSink(this.main_UIEvent);
        }

        public void ClosePage()
        {
            // Removal works with a new delegate because delegates over the same method and target
            // compare equal.
            this.mainSystem.UIEvent -= new MainSystem.UIEventSink(this.main_UIEvent);
        }

        public void SetLanguage()
        {
            
            // Headers are set by column index, so this relies on the grid's column order: number,
            // device, camera, video, audio, audio recording, covert.
            this.uc_CameraDataGrid.cameraDataGrid.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("No.");
            this.uc_CameraDataGrid.cameraDataGrid.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Device Name");
            this.uc_CameraDataGrid.cameraDataGrid.Columns[2].Header = LangLib_SL.MultilingualOperation.GetTransText("Camera Name");
            this.uc_CameraDataGrid.cameraDataGrid.Columns[3].Header = LangLib_SL.MultilingualOperation.GetTransText("Video");
            this.uc_CameraDataGrid.cameraDataGrid.Columns[4].Header = LangLib_SL.MultilingualOperation.GetTransText("Audio");
            // This header joins two separate translations in the form Audio(RECORD).
            this.uc_CameraDataGrid.cameraDataGrid.Columns[5].Header = LangLib_SL.MultilingualOperation.GetTransText("Audio") + "(" + LangLib_SL.MultilingualOperation.GetTransText("RECORD") + ")";
            this.uc_CameraDataGrid.cameraDataGrid.Columns[6].Header = LangLib_SL.MultilingualOperation.GetTransText("Covert");

            // Refreshed after the headers change so the grid redraws in the new language.
            this.uc_CameraDataGrid.Refresh();
            this.btn_Apply.Content = LangLib_SL.MultilingualOperation.GetTransText("Apply");
        }

        #endregion
    }
}
