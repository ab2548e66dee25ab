/*
 * Hosts the recording-setup camera grid, where recording frame rates, frame types and auto-delete
 * duration are edited per camera. OpenPage subscribes to the main system's UI event, loads all
 * cameras and the channel limit into the grid, and requests recordable info for cameras on the
 * NVR. ClosePage detaches the handler. Incoming filter changes and expiry-hour replies update
 * single rows. Apply compares the grid's cameras with the main system's copies and sends a change
 * request only for cameras that differ.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using LangLib_SL;

using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.CommonStructures;
using SETUP_UI.Common.Language;
using DataMan.Structs;
using DataMan.Enumerations;

namespace SETUP_UI.RecordingSetup.Camera
{
    /// <summary> 
    /// Camera Page Class
    /// </summary>
    public partial class CameraPage : Page, ISubPage
    {
        #region Page constructor and components initializer
        /// <summary>
        /// Common
        /// </summary>
        MainSystem main = MainSystem.Instance();

        /// <summary>
        /// Page Initializer
        /// </summary>
        public CameraPage()
        {
            InitializeComponent();

            // Button Event regist
            btnApply.Click += new RoutedEventHandler(btnApply_Click);

            btnRefresh.Click += new RoutedEventHandler(btnRefresh_Click);

            // Set language first resource from mian langauge pack

            SetLanguage();
        }

        void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Refresh repeats the request that OpenPage sends. Results come back through
            // main_UIEvent while the page is subscribed.
            main.DataManObj.RequestRecAbleInfoList((int)VNP_OBJECT_TYPE.VNPE_OBJECT_CAMERA, ((VNP_BASE_UNIT)(main.NVR)).uid);
        }

        public void SetLanguage()
        {
            this.ucldgCamera.SetLanguage();

            // The grid's Period combo items come from a resource collection, and item 0 is
            // relabelled as Retention. The resource must therefore exist and hold at least one
            // item.
            Collection periodItems = this.ucldgCamera.dgRecCamera.Resources["ComboBoxItemText_Period"] as Collection;
            ComboBoxItemText retentionItem = periodItems[0] as ComboBoxItemText;
            retentionItem.Text = MultilingualOperation.GetTransText("Retention");

            this.btnApply.Content = MultilingualOperation.GetTransText("Apply");
            this.btnRefresh.Content = MultilingualOperation.GetTransText("Refresh");
        }
        #endregion

        #region MainSystem UIEventSink responser
        /// <summary>
        /// MainSystem UIEvent sink method.
        /// Called MainSystem Igniting UIEvent.
        /// </summary>
        /// <param name="sender">MainSystem Itself</param>
        /// <param name="e">UIEventArgs</param>
        void main_UIEvent(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                // A filter info change refreshes the camera's row, as on the event setup page.
                case UI_RESPONSE.CameraChange_OK:
                    {
                        uint uid = (uint)e.Data;
                        byte msg = (byte)e.Cmd;

                        switch ((VNPE_EVENT_TYPE)msg)
                        {
                            case VNPE_EVENT_TYPE.VNPE_EVT_VIDEO_FILTER_INFO_CHANGED:
                                {
                                    VNP_CAMERA camera = main.GetObject(uid) as VNP_CAMERA;
                                    ucldgCamera.UpdateCamera(camera);
                                }
                                break;
                        }
                    }
                    break;

                case UI_RESPONSE.RecExpHourInfo_OK:
                    {
                        uint uid = (uint)e.Data;
                        // Here Cmd carries an info mask rather than an event type. The mask is
                        // passed to the grid together with the freshly looked-up camera.
                        uint info_mask = (uint)e.Cmd;
                        VNP_CAMERA camera = main.GetObject(uid) as VNP_CAMERA;
                        ucldgCamera.UpdateCamera_EXP_Hour(camera, info_mask);
                    }
                    break;
            }
        }
        #endregion


        #region Base UI controll event regist
        /// <summary>
        /// Apply Button Click Event handler
        /// </summary>
        /// <param name="sender">Apply Button</param>
        /// <param name="e">RoutedEventArgs</param>
        void btnApply_Click(object sender, RoutedEventArgs e)
        {
            List<VNP_BASE_UNIT> original_camera = new List<VNP_BASE_UNIT>();
            // The main system's current cameras are the baseline, and the grid's cameras are
            // matched against them by uid.
            original_camera = main.GetAllCameras();

            List<VNP_BASE_UNIT> newAllCamera = new List<VNP_BASE_UNIT>();
            ucldgCamera.GetAllCamera(ref newAllCamera);

            for (int i = 0; i < newAllCamera.Count; i++)
            {
                VNP_CAMERA o_camera = original_camera.FirstOrDefault<VNP_BASE_UNIT>(item => item.uid == newAllCamera[i].uid) as VNP_CAMERA;
                // Grid cameras with no matching uid in the baseline are skipped.
                if (o_camera != null)
                {
                    if (IsChange(o_camera, newAllCamera[i] as VNP_CAMERA))
                    {
                        // Only cameras whose recording fields differ are sent, each as a camera
                        // object change of the filter config type.
                        main.DataManObj.RequestChangeObject((int)VNP_OBJECT_TYPE.VNPE_OBJECT_CAMERA,
                                                            newAllCamera[i] as VNP_CAMERA,
                                                            (byte)VNP_CAM_CONFIG_TYPE.VNP_CAM_CONF_FILTER);
                    }
                }
            }          
        }

        /// <summary>
        /// Returns true when any of five fields differs: event and normal recording fps, their
        /// frame types, or the auto-delete duration. No other field is compared.
        /// </summary>
        private bool IsChange(VNP_CAMERA original_camera, VNP_CAMERA new_camera)
        {
            bool ret_val = false;
            if (original_camera.event_rec_fps != new_camera.event_rec_fps ||
                original_camera.event_rec_frame_type != new_camera.event_rec_frame_type ||
                original_camera.normal_rec_fps != new_camera.normal_rec_fps ||
                original_camera.normal_rec_frame_type != new_camera.normal_rec_frame_type ||
                original_camera.rec_autodel_duration != new_camera.rec_autodel_duration)
            {
                ret_val = true;
            }

            return ret_val;
        }
        #endregion

        #region ISubPage구현
        public void OpenPage()
        {
            this.UpdateLayout();

            // The handler is attached before the request below is sent, so replies delivered
            // through the UI event reach the grid.
            main.UIEvent += new MainSystem.UIEventSink(main_UIEvent);

            // make camera datasource from maincamera source
            List<VNP_BASE_UNIT> ret = main.GetAllCameras();

            // set channel & all channel //DataSource
            ucldgCamera.SetMaxCamera((byte)main.MaxChannel);
            ucldgCamera.SetAllCamera(ret);

            // cammand to dataman
            main.DataManObj.RequestRecAbleInfoList((int)VNP_OBJECT_TYPE.VNPE_OBJECT_CAMERA, ((VNP_BASE_UNIT)(main.NVR)).uid);
        }

        public void ClosePage()
        {
            // Detaching with a new delegate of the same method and target removes the handler
            // added in OpenPage.
            main.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }
        #endregion
    }
}
