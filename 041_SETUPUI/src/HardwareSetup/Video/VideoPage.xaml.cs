/*
 * Connects two user controls on a video profile page. Grid selection, clear and frame-rate events
 * from uc_VideoSourceTab are passed to uc_SelectCameraEx. Edits from uc_SelectCameraEx go back to
 * the tab together with the stream number and uid array kept from the last accepted selection.
 * MainSystem UI responses are handled only between OpenPage and ClosePage, which add and remove
 * the handler; they reload video info for the current sub-tab. SetLanguage, run once from the
 * constructor, fills the headers, buttons and labels of both controls with translated text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace SETUP_UI.HardwareSetup.Video
{
    public sealed partial class VideoPage : Page, ISubPage
    {
        VideoSystem videoSystem = VideoSystem.Instance();
        /// <summary>
        /// Source of the UIEvent that OpenPage subscribes to and ClosePage unsubscribes from.
        /// </summary>
        SETUP_UI.Common.Main.MainSystem mainSystem = SETUP_UI.Common.Main.MainSystem.Instance();
        VideoInfoData videoInfoData = VideoInfoData.Instance();
        /// <summary>
        /// Uid list from the last accepted grid selection. It is null until a selection is accepted
        /// and is handed back to the tab unchanged on every camera-data edit.
        /// </summary>
        private uint[] UidArray;
        
        public VideoPage()
        {
            this.InitializeComponent();

            uc_VideoSourceTab.SelectGridData += new Common.SelectGridDataEventHandler(uc_VideoSourceTab_SelectGridData);
            uc_VideoSourceTab.SelectGridChangeDataClear += new Common.SelectGridChangeDataClearEventHandler(uc_VideoSourceTab_SelectGridChangeDataClear);
            uc_VideoSourceTab.RefreshFramerateList += new Common.RefreshFramerateListEventHandler(uc_VideoSourceTab_RefreshFramerateList);
            uc_SelectCameraEx.SelectGridChangeData += new Common.SelectGridChangeDataEventHandler(uc_SelectCameraEx_SelectGridChangeData);
            // Gives the camera editor a direct reference to the tab, in addition to the event
            // wiring above.
            uc_SelectCameraEx.VideoSourceTab = uc_VideoSourceTab;
			
			// Runs after InitializeComponent because it addresses named controls and column
			// indexes that exist only once the XAML is loaded.
			SetLanguage();
        }

        private void uc_VideoSourceTab_SelectGridData(object sender, Common.SelectGridDataEventArg e)
        {
            // Selections with stream number 0 or no uid array are ignored, so the previous sub-tab
            // and UidArray stay in place. UidArray() is called twice, once to test it and once to
            // store it.
            if ((e.StreamNumber != 0) && (e.UidArray() != null))
            {
                // The stored sub-tab is the one that OpenPage and later UI responses reload video
                // info for.
                uc_VideoSourceTab._currentSubTab = e.StreamNumber;
                UidArray = e.UidArray();
                uc_SelectCameraEx.SetSelectCameraInfo(uc_VideoSourceTab._currentSubTab, UidArray);
            }
        }
        
        void uc_SelectCameraEx_SelectGridChangeData(object sender, Common.SelectGridChangeDataEventArg e)
        {
           // Sends the edit back with the sub-tab and uid array saved by the last accepted
           // selection. Before any selection is accepted, UidArray is still null here.
           uc_VideoSourceTab.GetSelectDataChange(uc_VideoSourceTab._currentSubTab, UidArray, e.ChangeCameraDataInfo,e.ChnageCameraDataNumber);
        }

        private void uc_VideoSourceTab_RefreshFramerateList(object sender, Common.RefreshFramerateListEventArg e)
        {
            // ItemsSource is replaced before SelectedItem is set because replacing the list resets
            // the combo box selection. Setting them the other way round would lose the chosen
            // frame rate.
            uc_SelectCameraEx.cb_Framerate.ItemsSource = e.FramerateList;
            uc_SelectCameraEx.cb_Framerate.SelectedItem = e.Framerate;
        }

        private void uc_VideoSourceTab_SelectGridChangeDataClear(object sender, Common.SelectGridChangeDataClearEventArg e)
        {
            uc_SelectCameraEx.SelectChangeClearItem();
        }

        /// <summary>
        /// Disk info and video info responses both reload the current sub-tab. The disk info case
        /// also re-enables the record refresh button if it was disabled. Disk info change, camera
        /// change and device change responses do nothing here.
        /// </summary>
        private void main_UIEvent(object sender, Common.UIEventArgs e)
        {
            switch (e.Description)
            {
                case Common.UI_RESPONSE.DiskInfoList_OK:
                    uc_VideoSourceTab.SetVideoInfo(uc_VideoSourceTab._currentSubTab);

                    if (uc_VideoSourceTab.btn_RecordRefresh.IsEnabled == false)
                    {
                        uc_VideoSourceTab.btn_RecordRefresh.IsEnabled = true;
                    }

                   break;
                
                case Common.UI_RESPONSE.VideoInfoChange_OK:
                    uc_VideoSourceTab.SetVideoInfo(uc_VideoSourceTab._currentSubTab);
                    break;
                case Common.UI_RESPONSE.ChangeDiskInfo_OK:
                    break;
                case Common.UI_RESPONSE.CameraChange_Event:
                case Common.UI_RESPONSE.DeviceChange_Event:
                   break;

             
            }
        }


        #region ISubPage 成員
        
        /// <summary>
        /// Each call adds one more subscription. OpenPage must therefore be paired with ClosePage,
        /// or every response is handled once per extra subscription.
        /// </summary>
        public void OpenPage()
        {
            uc_VideoSourceTab.SetVideoInfo(uc_VideoSourceTab._currentSubTab);
            mainSystem.UIEvent += new Common.Main.MainSystem.UIEventSink(main_UIEvent);
        }

        public void ClosePage()
        {
            // A new delegate instance still removes the handler, because delegates compare equal
            // by target and method. One call detaches one subscription added by OpenPage.
            mainSystem.UIEvent -= new Common.Main.MainSystem.UIEventSink(main_UIEvent);
        }
        /// <summary>
        /// The column indexes follow each grid's column order. Both live grids use indexes 0 to 9,
        /// and the recording grid adds 10 and 11 for HDD and Mbps. Removing or reordering columns
        /// in the XAML needs matching changes here, or the indexer throws.
        /// </summary>
        public void SetLanguage()
        {

            this.uc_VideoSourceTab.tabLive1.Header = LangLib_SL.MultilingualOperation.GetTransText("Live Streaming Video Source 1");
            this.uc_VideoSourceTab.tabLive2.Header = LangLib_SL.MultilingualOperation.GetTransText("Live Streaming Video Source 2");
            this.uc_VideoSourceTab.tabRecording.Header = LangLib_SL.MultilingualOperation.GetTransText("Recording Video Source");

            ///Table 1 
            this.uc_VideoSourceTab.dg_liveStreaming1.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("No.");
            this.uc_VideoSourceTab.dg_liveStreaming1.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Camera Name");
            this.uc_VideoSourceTab.dg_liveStreaming1.Columns[2].Header = LangLib_SL.MultilingualOperation.GetTransText("Resolution");
            this.uc_VideoSourceTab.dg_liveStreaming1.Columns[3].Header = LangLib_SL.MultilingualOperation.GetTransText("Frame rate");
            this.uc_VideoSourceTab.dg_liveStreaming1.Columns[4].Header = LangLib_SL.MultilingualOperation.GetTransText("Quality");
            this.uc_VideoSourceTab.dg_liveStreaming1.Columns[5].Header = LangLib_SL.MultilingualOperation.GetTransText("Compression");
            this.uc_VideoSourceTab.dg_liveStreaming1.Columns[6].Header = LangLib_SL.MultilingualOperation.GetTransText("Codec");
            this.uc_VideoSourceTab.dg_liveStreaming1.Columns[7].Header = LangLib_SL.MultilingualOperation.GetTransText("Bitrate control");
            this.uc_VideoSourceTab.dg_liveStreaming1.Columns[8].Header = LangLib_SL.MultilingualOperation.GetTransText("Bitrate");
            this.uc_VideoSourceTab.dg_liveStreaming1.Columns[9].Header = LangLib_SL.MultilingualOperation.GetTransText("GOP size");

            ///Table 2
            this.uc_VideoSourceTab.dg_liveStreaming2.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("No.");
            this.uc_VideoSourceTab.dg_liveStreaming2.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Camera Name");
            this.uc_VideoSourceTab.dg_liveStreaming2.Columns[2].Header = LangLib_SL.MultilingualOperation.GetTransText("Resolution");
            this.uc_VideoSourceTab.dg_liveStreaming2.Columns[3].Header = LangLib_SL.MultilingualOperation.GetTransText("Frame rate");
            this.uc_VideoSourceTab.dg_liveStreaming2.Columns[4].Header = LangLib_SL.MultilingualOperation.GetTransText("Quality");
            this.uc_VideoSourceTab.dg_liveStreaming2.Columns[5].Header = LangLib_SL.MultilingualOperation.GetTransText("Compression");
            this.uc_VideoSourceTab.dg_liveStreaming2.Columns[6].Header = LangLib_SL.MultilingualOperation.GetTransText("Codec");
            this.uc_VideoSourceTab.dg_liveStreaming2.Columns[7].Header = LangLib_SL.MultilingualOperation.GetTransText("Bitrate control");
            this.uc_VideoSourceTab.dg_liveStreaming2.Columns[8].Header = LangLib_SL.MultilingualOperation.GetTransText("Bitrate");
            this.uc_VideoSourceTab.dg_liveStreaming2.Columns[9].Header = LangLib_SL.MultilingualOperation.GetTransText("GOP size");

            ///Table 3   
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[0].Header = LangLib_SL.MultilingualOperation.GetTransText("No.");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[1].Header = LangLib_SL.MultilingualOperation.GetTransText("Camera Name");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[2].Header = LangLib_SL.MultilingualOperation.GetTransText("Resolution");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[3].Header = LangLib_SL.MultilingualOperation.GetTransText("Frame rate");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[4].Header = LangLib_SL.MultilingualOperation.GetTransText("Quality");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[5].Header = LangLib_SL.MultilingualOperation.GetTransText("Compression");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[6].Header = LangLib_SL.MultilingualOperation.GetTransText("Codec");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[7].Header = LangLib_SL.MultilingualOperation.GetTransText("Bitrate control");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[8].Header = LangLib_SL.MultilingualOperation.GetTransText("Bitrate");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[9].Header = LangLib_SL.MultilingualOperation.GetTransText("GOP size");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[10].Header = LangLib_SL.MultilingualOperation.GetTransText("HDD");
            this.uc_VideoSourceTab.dg_recordStreaming.Columns[11].Header = LangLib_SL.MultilingualOperation.GetTransText("Mbps");

            // All three refresh buttons share one translated label.
            this.uc_VideoSourceTab.btn_Live1Refresh.Content = LangLib_SL.MultilingualOperation.GetTransText("Refresh");
            this.uc_VideoSourceTab.btn_Live2Refresh.Content = LangLib_SL.MultilingualOperation.GetTransText("Refresh");
            this.uc_VideoSourceTab.btn_RecordRefresh.Content = LangLib_SL.MultilingualOperation.GetTransText("Refresh");

            this.tb_VideoProfileSetup.Text = LangLib_SL.MultilingualOperation.GetTransText("Video profile setup");

            uc_SelectCameraEx.tb_CamNameTitle.Text = LangLib_SL.MultilingualOperation.GetTransText("Camera Name");
            uc_SelectCameraEx.tb_CodecTitle.Text = LangLib_SL.MultilingualOperation.GetTransText("Codec");
            uc_SelectCameraEx.tb_Resolution.Text = LangLib_SL.MultilingualOperation.GetTransText("Resolution");
            uc_SelectCameraEx.tb_Framerate.Text = LangLib_SL.MultilingualOperation.GetTransText("Frame rate");
            uc_SelectCameraEx.tb_Quality.Text = LangLib_SL.MultilingualOperation.GetTransText("Quality");
            uc_SelectCameraEx.tb_CompRatio.Text = LangLib_SL.MultilingualOperation.GetTransText("Compression");
            uc_SelectCameraEx.tb_BitControl.Text = LangLib_SL.MultilingualOperation.GetTransText("Bitrate control");
            uc_SelectCameraEx.tb_GopSize.Text = LangLib_SL.MultilingualOperation.GetTransText("GOP size");
            // The editor labels this field Target Bitrate, while the grid column for the same
            // setting is labeled Bitrate.
            uc_SelectCameraEx.tb_BitrateTitle.Text = LangLib_SL.MultilingualOperation.GetTransText("Target Bitrate");

            uc_SelectCameraEx.btn_Apply.Content = LangLib_SL.MultilingualOperation.GetTransText("Apply");

            

        }



        #endregion
    }
}
