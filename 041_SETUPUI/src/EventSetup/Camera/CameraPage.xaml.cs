/*
 * Hosts the event-setup camera grid and keeps it in step with the main system. OpenPage subscribes
 * to the shared MainSystem UI event and loads every camera, plus the channel limit, into the grid.
 * ClosePage removes that subscription. While the page is open, a video-filter change notice for a
 * camera refreshes that camera's row. Apply leaves sending the edits to the grid itself.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LangLib_SL;

using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.CommonStructures;
using SETUP_UI.Common.Language;
using DataMan.Structs;
using DataMan.Enumerations;

namespace SETUP_UI.EventSetup.Camera
{
    /// <summary> 
    /// 카메라
    /// </summary>
    public partial class CameraPage : Page, ISubPage
    {

        #region Page constructor and components initializer
        /// <summary>
        /// 공통 MainSystem 변수
        /// </summary>
        MainSystem main = MainSystem.Instance();
        /// <summary>
        /// Page Initializer
        /// </summary>
        public CameraPage()
        {
            // The markup controls must exist before the click handler is attached and the texts
            // are set below.
            InitializeComponent();

            // Button Event regist
            btn_Apply.Click += new RoutedEventHandler(btn_Apply_Click);

            // Set language first resource from mian langauge pack
            SetLanguage();
        }        
        public void SetLanguage()
        {
            // The grid sets its own texts first; the page itself only owns the Apply caption.
            this.uc_cameraDataGrid.SetLanguage();

            #region Component Resource Replace for Multi Lang pack
            btn_Apply.Content = MultilingualOperation.GetTransText("Apply");
            #endregion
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
            // Only CameraChange_OK is handled; every other description is ignored.
            switch (e.Description)
            {
                case UI_RESPONSE.CameraChange_OK:
                    {
                        // For this response, Data holds the camera uid and Cmd holds the event
                        // type code. Cmd is narrowed to a byte before it is cast to the enum.
                        uint uid = (uint)e.Data;
                        byte msg = (byte)e.Cmd;

                        switch ((VNPE_EVENT_TYPE)msg)
                        {
                            case VNPE_EVENT_TYPE.VNPE_EVT_VIDEO_FILTER_INFO_CHANGED:
                                {
                                    // The camera is looked up again by uid so the grid gets the
                                    // current object. A uid that does not belong to a camera gives
                                    // null from the as-cast.
                                    VNP_CAMERA camera = main.GetObject(uid) as VNP_CAMERA;
                                    uc_cameraDataGrid.UpdateCamera(camera);
                                }
                                break;
                        }
                    }
                    break;
                     
             }
        }
        #endregion

        #region Base UI controll event regist

        void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            uc_cameraDataGrid.Apply();
        }
        #endregion
         

        #region ISubPage구현
        public void OpenPage()
        {
            // The handler is attached on every open, so ClosePage must run before the next open or
            // the handler will run twice per event.
            main.UIEvent += new MainSystem.UIEventSink(main_UIEvent);

            // make camera datasource from maincamera source
            List<VNP_BASE_UNIT> ret = new List<VNP_BASE_UNIT>();
            ret = main.GetAllCameras();

            // set channel & all channel //DataSource
            uc_cameraDataGrid.SetMaxCamera((byte)main.MaxChannel);
            uc_cameraDataGrid.SetAllCamera(ret);
        }

        public void ClosePage()
        {
            // Removing a newly created delegate works because delegates compare equal when their
            // target and method match. This detaches the handler added in OpenPage.
            main.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }
        #endregion
    }
}
