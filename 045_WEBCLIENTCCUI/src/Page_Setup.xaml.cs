/*
 * Runs a page where the user picks a camera, watches it in a tile container, and edits the video
 * settings of its primary or secondary profile. The page hands data-manager events to a
 * CSystemControl instance held in main, and main_Response routes that controller's Response events
 * to the camera tree and the tile container. OnNavigatedTo wires the handlers, switches to setup
 * mode with a 1x1 division and then calls procStart. Close and OnNavigatedFrom undo the tree,
 * container and controller wiring, call procEnd and clear the form. Picking a camera sets
 * curCameraUID, restores its profile index from site isolated storage and fills the combo boxes
 * from DataMan video info. Apply stores the profile index and sequence delay, then sends a
 * change-video-settings request for the selected tab.
 */
#region usings
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Browser;
using System.Windows.Navigation;

using DataMan.Structs;
using DataMan.Enumerations;
using DataMan.Utility;
using DataMan.EventArgs;

using WEB_CLIENT_CC_UI.LiveControl;

using WEB_CLIENT_CC.Constants;
using WEB_CLIENT_CC.Structs;

using C = WEB_CLIENT_CC.Constants.Numerics;
using M = CommonClassLibrary.Message;
using WEB_CLIENT_CC.GTileContainer;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using WEB_CLIENT_CC.SearchControls;
#endregion

namespace WEB_CLIENT_CC_UI
{
    public partial class Page_Setup : Page , CommonClassLibrary.IWebviewer_Page
    {
        #region Constructors
        /// <summary>
        /// Builds only the XAML-defined controls; no handlers are attached here, since all event
        /// wiring happens in OnNavigatedTo.
        /// </summary>
        public Page_Setup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by RegisterDataMan and cleared by UnregisterDataMan; UpdateVideoInfo, GetCodecType
        /// and both button handlers call into it directly, so they need a registered DataMan.
        /// </summary>
        public DataMan.DataMan _DataMan { get; set; }
        /// <summary>
        /// Write-only properties that pass user id, permission, channel limit and time zone
        /// straight into the controller; the page keeps no copy of these values.
        /// </summary>
        public uint UserID { set { main._useruid = value; } }
        public int UserPermission { set { main._userPermission = value; } }
        public int MaxChannel { set { main.maxChannel = value; } }
        public VNP_RES_TIMEZONE_INFO TimezoneInfo { set { main.SetTimeZoneInfo(value); } }
        /// <summary>
        /// Drag feedback from the camera tree: C_CameraTree_Drag shows it and moves it, and
        /// C_CameraTree_Drop hides it again.
        /// </summary>
        private LiveControl.CustomCursor customCursor = new LiveControl.CustomCursor();
        /// <summary>
        /// The single controller for this page; every tile, PTZ, sequence and channel action is
        /// delegated to it, and its Response event feeds main_Response.
        /// </summary>
        private CSystemControl main = new CSystemControl();
        /// <summary>
        /// Site-wide settings store holding "SequenceDelay" and one "WebLiveSource{uid}" entry per
        /// camera, read by UpdateSequence and UpdateVideoSource and written by btnApply_Click.
        /// </summary>
        private IsolatedStorageSettings appSetting = IsolatedStorageSettings.SiteSettings;
        #endregion

        #region Implementation of IWebviewer_Page
        /// <summary>
        /// The three record checks below return fixed answers whatever the page state: false here,
        /// true for the other two.
        /// </summary>
        public bool IsPageRecordCheck()
        {
            return false;
        }

        public bool IsPageRecordStopCheck()
        {
            return true;
        }

        public bool IsRecordIframeInputCheck()
        {
            return true;
        }

        /// <summary>
        /// Nothing is recorded on this page, so stopping has nothing to do.
        /// </summary>
        public void PageRecordStop()
        {
        }
        /// <summary>
        /// Device events from the data manager go straight to the controller; the page does not
        /// inspect them itself.
        /// </summary>
        public void dm_Event(int serverGroupID, uint serverID, DeviceEventArgs e)
        {
			if (main != null)
			    main.dm_Event(serverGroupID, serverID, e);
        }

        /// <summary>
        /// Device responses follow the same path as dm_Event and are passed unchanged to the
        /// controller.
        /// </summary>
        public void dm_Response(int serverGroupID, uint serverID, DeviceEventArgs e)
        {
			if (main != null)
			    main.dm_Response(serverGroupID, serverID, e);
        }
         
        /// <summary>
        /// Keeps a local reference for direct queries (GetObject, GetVideoInfo, GetCodecType,
        /// RequestChangeVideoSettings) and also hands the same instance to the controller.
        /// </summary>
        public void RegisterDataMan(DataMan.DataMan dataman)
        {
            _DataMan = dataman;
			main.RegisterDataMan(dataman);
        }

        /// <summary>
        /// After this, any handler that reaches _DataMan, such as a camera selection or Apply,
        /// would dereference null until RegisterDataMan is called again.
        /// </summary>
        public void UnregisterDataMan()
        {
            _DataMan = null;
			main.UnregisterDataMan();
        }

        /// <summary>
        /// Startup work is done in OnNavigatedTo, so opening needs no extra steps.
        /// </summary>
        public void Open()
        {   
        }

        /// <summary>
        /// Tears down what OnNavigatedTo set up, so a closed page stops reacting to tree, container
        /// and controller events.
        /// </summary>
        public void Close()
        {
            C_CameraTree.LiveChannelSelect -= C_CameraTree_LiveChannelSelect;
            C_CameraTree.SetupCameraSelect -= C_CameraTree_SetupCameraSelect;
            // Removal through a new delegate instance still works, because delegates compare equal
            // when they share target and method.
            C_CameraTree.LiveCameraSelect -= new CameraSelected(C_CameraTree_LiveCameraSelect);
            C_CameraTree.Drop -= C_CameraTree_Drop;
            C_CameraTree.Drag -= C_CameraTree_Drag;

            C_TILECONTAINER.cmdExecute -= C_TILECONTAINER_cmdExecute;
            C_TILECONTAINER.TileMove -= C_TILECONTAINER_TileMove;

            main.UnregisterDataMan();
            main.Response -= main_Response;

            // procEnd runs after the Response handler is detached, so anything the controller
            // raises while stopping does not reach this page; clearing IsControlEnable then
            // empties and disables the form.
            main.procEnd();
            this.IsControlEnable = false;
        }
        #endregion
        #region navigate
        /// <summary>
        /// Repeats the Close teardown step for step, for the case where the frame navigates away
        /// instead of the host calling Close.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            C_CameraTree.LiveChannelSelect -= C_CameraTree_LiveChannelSelect;
            C_CameraTree.SetupCameraSelect -= C_CameraTree_SetupCameraSelect;
            C_CameraTree.LiveCameraSelect -= new CameraSelected(C_CameraTree_LiveCameraSelect);
            C_CameraTree.Drop -= C_CameraTree_Drop;
            C_CameraTree.Drag -= C_CameraTree_Drag;

            C_TILECONTAINER.cmdExecute -= C_TILECONTAINER_cmdExecute;
            C_TILECONTAINER.TileMove -= C_TILECONTAINER_TileMove;

            main.UnregisterDataMan();
            main.Response -= main_Response;

            main.procEnd();
            this.IsControlEnable = false;
        }

        /// <summary>
        /// Order matters: Response is subscribed before procStart so any response raised while
        /// starting reaches main_Response, and the mode and division are set before the controller
        /// starts.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            
            main.Response += main_Response;
            main._mode = UI_MODE.SETUP_MODE;
            // A 1x1 layout leaves a single tile, which is why the match-complete response and
            // cbbProfile_SelectionChanged work with tile 1.
            main.procDivisionChange(DIVISION_MODE.DIVISION_1x1);
            C_CameraTree.LiveCameraSelect += new CameraSelected(C_CameraTree_LiveCameraSelect);
            C_CameraTree.SetupCameraSelect += C_CameraTree_SetupCameraSelect;
            C_CameraTree.LiveChannelSelect += C_CameraTree_LiveChannelSelect;
            C_CameraTree.Drop += C_CameraTree_Drop;
            C_CameraTree.Drag += C_CameraTree_Drag;
            C_CameraTree.SetMode(UI_MODE.SETUP_MODE);

            tab1_btnApply.Click += new RoutedEventHandler(btnApply_Click);
            tab2_btnApply.Click += new RoutedEventHandler(btnApply_Click);
            tabControl.SelectionChanged += new SelectionChangedEventHandler(tabControl_SelectionChanged);
            btnDevicePage.Click += new RoutedEventHandler(btnDevicePage_Click);
            cbbProfile.SelectionChanged += new SelectionChangedEventHandler(cbbProfile_SelectionChanged);

            this.C_TILECONTAINER.cmdExecute += C_TILECONTAINER_cmdExecute;
            this.C_TILECONTAINER.TileMove += C_TILECONTAINER_TileMove;
            C_TILECONTAINER.SetMode(UI_MODE.SETUP_MODE);

            //start            	      
            C_CameraTree.CustomHeight = 650;
            // Restores the sequence combo from storage before the controller starts.
            UpdateSequence();
            main.procStart();

        }
        #endregion
        void Page_Setup_MediaOpenEvent(object sender, EventArgs e)
        {
        }
        #region UIEventArgs

        //Codec
        private const int ServerGroupID = 2;
        /// <summary>
        /// Codec of the profile being edited; written by the two-argument GetCodecString and by
        /// UI_CONTAINER_LIVE_START, and read by the one-argument GetCodecString and by
        /// btnApply_Click.
        /// </summary>
        private byte curCodecType = 0;
        /// <summary>
        /// Zero means no camera is selected; tabControl_SelectionChanged, btnDevicePage_Click and
        /// btnApply_Click all test it before acting.
        /// </summary>
        private uint curCameraUID = 0;
        #endregion

        #region Event

        /// <summary>
        /// Setting false clears every selection and codec text and then disables the controls;
        /// setting true only enables them, and UpdateVideoInfo fills the values and may disable
        /// single combos afterwards.
        /// </summary>
        public bool IsControlEnable
        {
            get
            {
                return _IsControlEnable;
            }
            set
            {
                _IsControlEnable = value;
                if (!value)
                {
                    // Setting -1 raises SelectionChanged, but cbbProfile_SelectionChanged returns
                    // early on a negative index, so clearing the form never refreshes a tile.
                    cbbProfile.SelectedIndex = -1;

                    tab1_txbCodec.Text = "";
                    tab1_cbbResolution.SelectedIndex = -1;
                    tab1_cbbQuality.SelectedIndex = -1;
                    tab1_cbbFramerate.SelectedIndex = -1;
                    tab1_cbbCompression.SelectedIndex = -1;

                    tab2_txbCodec.Text = "";
                    tab2_cbbResolution.SelectedIndex = -1;
                    tab2_cbbQuality.SelectedIndex = -1;
                    tab2_cbbFramerate.SelectedIndex = -1;
                    tab2_cbbCompression.SelectedIndex = -1;
                }

                cbbProfile.IsEnabled = value;
                tabControl.IsEnabled = value;
                tab1_cbbResolution.IsEnabled = value;
                tab1_cbbQuality.IsEnabled = value;
                tab1_cbbFramerate.IsEnabled = value;
                tab1_cbbCompression.IsEnabled = value;
                tab1_btnApply.IsEnabled = value;

                tab2_cbbResolution.IsEnabled = value;
                tab2_cbbQuality.IsEnabled = value;
                tab2_cbbFramerate.IsEnabled = value;
                tab2_cbbCompression.IsEnabled = value;
                tab2_btnApply.IsEnabled = value;

                cbbSeq.IsEnabled = value;
                btnDevicePage.IsEnabled = value;
            }
        }
        /// <summary>
        /// Backing field; tabControl_SelectionChanged writes it directly when no camera is
        /// selected, which skips the clearing and disabling done by the property setter.
        /// </summary>
        private bool _IsControlEnable = false;
        #region sequence
        /// <summary>
        /// Reverses the (index + 1) * 10 mapping used by btnApply_Click: a stored 30 becomes index
        /// 2, and integer division turns 25 into index 1; with no stored value the first entry,
        /// index 0, is used.
        /// </summary>
        private void UpdateSequence()
        {
            if (appSetting.Contains("SequenceDelay"))
            {
                cbbSeq.SelectedIndex = ((int)appSetting["SequenceDelay"] / 10) - 1;
            }
            else
            {
                cbbSeq.SelectedIndex = 0;
            }
        }
        #endregion
        #region source
        /// <summary>
        /// Key example: camera 17 uses "WebLiveSource17". Changing SelectedIndex raises
        /// SelectionChanged, so cbbProfile_SelectionChanged may set the live source and refresh
        /// tile 1 as a side effect; an unknown camera gets index 0 selected and stored.
        /// </summary>
        private void UpdateVideoSource(uint cameraUid)
        {
            var key = string.Format("WebLiveSource{0}", cameraUid);
            if (appSetting.Contains(key))
            {
                cbbProfile.SelectedIndex = (int)appSetting[key];
                cbbProfile.UpdateLayout();
            }
            else
            {
                cbbProfile.SelectedIndex = 0;
                appSetting[key] = (int)0;
            }
        }
        #endregion
        /// <summary>
        /// Each Get* list arrives with the current setting first, stored 1-based, followed by the
        /// options, so the head is turned into a combo index and then removed. The selected tab
        /// decides which set of controls is filled; with no video info, or neither tab selected,
        /// the form is cleared and disabled instead.
        /// </summary>
        private void UpdateVideoInfo(uint cameraUID, VideoSource profile)
        {
            // Enabling first matters: it switches every combo on, and the branches below then
            // switch off only the ones with no current value.
            IsControlEnable = true;
            VNP_CAMERA camera = _DataMan.GetObject(ServerGroupID, cameraUID) as VNP_CAMERA;
            VNP_VIDEO_INFO videoInfo = _DataMan.GetVideoInfo(ServerGroupID, cameraUID, profile);

            if (videoInfo != null)
            {
                List<string> resList = GetResolution(videoInfo);
                List<string> qualityList = GetQuality(videoInfo);
                List<string> framerateList = GetFramerate(videoInfo);
                List<string> compressionList = GetCompression(videoInfo);

                // Example: ["2", "640*480", "1280*720"] gives resIndex 1 and leaves two options,
                // so "1280*720" is selected; a head of "0" gives -1 and disables the combo.
                int resIndex = Convert.ToInt32(resList[0]) - 1;
                resList.RemoveAt(0);

                int qualityIndex = Convert.ToInt32(qualityList[0]) - 1;
                qualityList.RemoveAt(0);

                int framerateIndex = Convert.ToInt32(framerateList[0]) - 1;
                framerateList.RemoveAt(0);

                int compressionIndex = Convert.ToInt32(compressionList[0]) - 1;
                compressionList.RemoveAt(0);

                // The profile argument only chose which video info to load; the codec shown comes
                // from the camera's live_video_source for tab 1 and live_video_source2 for tab 2.
                if (tabItem1.IsSelected)
                {
                    tab1_lblCamModel.Content = ObjectByteArrayConverter.ByteArrayToString(camera.name);
                    // Besides returning the label text, this call stores curCodecType, which
                    // btnApply_Click later sends with the new settings.
                    tab1_txbCodec.Text = GetCodecString(camera.uid, (int)camera.live_video_source);

                    tab1_cbbResolution.ItemsSource = resList;
                    // Even a disabled combo keeps its ItemsSource, so the options stay visible but
                    // cannot be chosen.
                    if ( resIndex < 0)
                        tab1_cbbResolution.IsEnabled = false;
                    else
                        tab1_cbbResolution.SelectedIndex = resIndex;

                    tab1_cbbQuality.ItemsSource = qualityList;
                    if (qualityIndex < 0)
                        tab1_cbbQuality.IsEnabled = false;
                    else
                        tab1_cbbQuality.SelectedIndex = qualityIndex;

                    tab1_cbbFramerate.ItemsSource = framerateList;
                    if (framerateIndex < 0)
                        tab1_cbbFramerate.IsEnabled = false;
                    else
                        tab1_cbbFramerate.SelectedIndex = framerateIndex;

                    tab1_cbbCompression.ItemsSource = compressionList;
                    if (compressionIndex < 0)
                        tab1_cbbCompression.IsEnabled = false;
                    else
                        tab1_cbbCompression.SelectedIndex = compressionIndex;
                }
                else if (tabItem2.IsSelected)
                {
                    // Same filling as tab 1, but with the secondary codec source and the tab2_
                    // controls.
                    tab2_lblCamModel.Content = ObjectByteArrayConverter.ByteArrayToString(camera.name);
                    tab2_txbCodec.Text = GetCodecString(camera.uid, (int)camera.live_video_source2);

                    tab2_cbbResolution.ItemsSource = resList;
                    if (resIndex < 0)
                        tab2_cbbResolution.IsEnabled = false;
                    else
                        tab2_cbbResolution.SelectedIndex = resIndex;

                    tab2_cbbQuality.ItemsSource = qualityList;
                    if (qualityIndex < 0)
                        tab2_cbbQuality.IsEnabled = false;
                    else
                        tab2_cbbQuality.SelectedIndex = qualityIndex;

                    tab2_cbbFramerate.ItemsSource = framerateList;
                    if (framerateIndex < 0)
                        tab2_cbbFramerate.IsEnabled = false;
                    else
                        tab2_cbbFramerate.SelectedIndex = framerateIndex;

                    tab2_cbbCompression.ItemsSource = compressionList;
                    if (compressionIndex < 0)
                        tab2_cbbCompression.IsEnabled = false;
                    else
                        tab2_cbbCompression.SelectedIndex = compressionIndex;
                }
                else IsControlEnable = false;
            }
            else IsControlEnable = false;
        }

        /// <summary>
        /// The result depends only on curCodecType, as last set by the two-argument overload or a
        /// live-start response. JPEG and MJPEG map to "MJPEG", the four FFMPEG/CENT types to
        /// "MPEG4", H264 to "H.264", and anything else to "Not supported".
        /// </summary>
        private string GetCodecString(uint cameraUID)
        {
            CodecType codeType = (CodecType)curCodecType;
            switch (codeType)
            {
                /////////////////////////////////
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_JPEG:
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_MJPEG:
                    {
                        return "MJPEG";
                    }
                /////////////////////////////////
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_FFMPEG_YUV420:
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_FFMPEG_420:
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_CENT_YUV420P:
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_CENT_YUV422P:
                    {
                        return "MPEG4";
                    }
                    ////////////////////////////////////
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_H264:
                    {
                        return "H.264";
                    }
                ////////////////////////////////////
                default:
                    {
                        return "Not supported";
                    }
            }
        }

        /// <summary>
        /// profileIndex selects an entry in the camera's codec-info list; an index past its end
        /// makes the List indexer throw ArgumentOutOfRangeException. The codec type is saved to
        /// curCodecType, cut to its low 8 bits by the byte cast, before being mapped the same way
        /// as the other overload.
        /// </summary>
        private string GetCodecString(uint cameraUID, int profileIndex)
        {
            List<VNP_CODEC_INFO> infos = GetCodecType(cameraUID);
            curCodecType = (byte)infos[profileIndex].codec_type;
            CodecType codeType = (CodecType)curCodecType;
            switch (codeType)
            {
                /////////////////////////////////
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_JPEG:
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_MJPEG:
                    {
                        return "MJPEG";
                    }
                /////////////////////////////////
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_FFMPEG_YUV420:
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_FFMPEG_420:
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_CENT_YUV420P:
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_CENT_YUV422P:
                    {
                        return "MPEG4";
                    }
                    ////////////////////////////////////
                case CodecType.CODEC_TYPE_VNP_CODEC_LINK_SVNP_100_H264:
                    {
                        return "H.264";
                    }
                ////////////////////////////////////
                default:
                    {
                        return "Not supported";
                    }
            }
        }

        /// <summary>
        /// The head is the current resolution value as an integer string, and each option is
        /// written "width*height", the format btnApply_Click splits on '*'. A null videoInfo or
        /// sCodecInfo gives an empty list.
        /// </summary>
        private List<string> GetResolution(VNP_VIDEO_INFO videoInfo)
        {
            List<string> resolutions = new List<string>();
            if (videoInfo != null && videoInfo.sCodecInfo != null)
            {
                resolutions.Add(((int)videoInfo.sCodecInfo.resolution_info_value).ToString());
                foreach (VNP_RESOLUTION_INFO res in videoInfo.sCodecInfo.resolutionList)
                {
                    string item = string.Format("{0}*{1}", res.width, res.height);
                    resolutions.Add(item);
                }
            }

            return (resolutions.Count > 0) ? resolutions : new List<string>();
        }
        /// <summary>
        /// Example: quality_value 3 with quality_count 5 gives ["3", "1", "2", "3", "4", "5"]; a
        /// count of 0 leaves only the head.
        /// </summary>
        private List<string> GetQuality(VNP_VIDEO_INFO videoInfo)
        {
            List<string> quality = new List<string>();
            quality.Add(((int)videoInfo.sCodecInfo.quality_value).ToString());
            for (int i = 0; i < (int)videoInfo.sCodecInfo.quality_count; i++)
            {
                string item = (i + 1).ToString();
                quality.Add(item);
            }

            return quality;
        }
        /// <summary>
        /// The frame-rate options depend on the current resolution entry, since each resolution has
        /// its own framerate_max.
        /// </summary>
        private List<string> GetFramerate(VNP_VIDEO_INFO videoInfo)
        {
            List<string> framerate = new List<string>();
            framerate.Add(videoInfo.sCodecInfo.frame_rate_value.ToString());
            // The stored resolution value is 1-based, as in UpdateVideoInfo, so it is turned into
            // a 0-based index into resolutionList; a value of 0 or less uses the first entry.
            int i = Math.Max(videoInfo.sCodecInfo.resolution_info_value - 1, 0);
            VNP_RESOLUTION_INFO resInfo = videoInfo.sCodecInfo.resolutionList[i];
            // Options run from 1 to framerate_max inclusive, so a maximum of 30 gives "1" to "30"
            // and a maximum of 0 gives none.
            for (ushort j = 1; j <= resInfo.framerate_max; j++)
            {
                string item = j.ToString();
                framerate.Add(item);
            }

            return framerate;
        }
        /// <summary>
        /// Built like GetQuality: the current compression value, then "1" to compression_count.
        /// </summary>
        private List<string> GetCompression(VNP_VIDEO_INFO videoInfo)
        {
            List<string> compression = new List<string>();
            compression.Add(videoInfo.sCodecInfo.compression_value.ToString());
            for (int i = 0; i < (int)videoInfo.sCodecInfo.compression_count; i++)
            {
                string item = (i + 1).ToString();
                compression.Add(item);
            }

            return compression;
        }
        /// <summary>
        /// Thin wrapper that fixes the server group, so the codec list used for the label comes
        /// from the same group as every other lookup on this page.
        /// </summary>
        private List<VNP_CODEC_INFO> GetCodecType(uint camerauid)
        {
            return _DataMan.GetCodecType(ServerGroupID, camerauid);
        }
        #endregion
        #region Event

        /// <summary>
        /// Reloads the form for the profile that matches the newly selected tab: tab 1 loads the
        /// primary profile and any other tab the secondary.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (curCameraUID > 0)
            {
                if (tabItem1.IsSelected)
                    UpdateVideoInfo(curCameraUID, VideoSource.PRIMARY_PROFILE);
                else
                    UpdateVideoInfo(curCameraUID, VideoSource.SECONDARY_PROFILE);
            }
            else
                _IsControlEnable = false;
        }
        /// <summary>
        /// The selected camera's parent_p_uid is used to look up its device, which is handed to the
        /// controller to open the device page; since curCameraUID is unsigned, the guard only stops
        /// the value 0.
        /// </summary>
        private void btnDevicePage_Click(object sender, RoutedEventArgs e)
        {
            if (curCameraUID <= 0)
                return;

            VNP_BASE_UNIT unit = _DataMan.GetObject(ServerGroupID, curCameraUID);
            VNP_DEVICE device = _DataMan.GetObject(ServerGroupID, unit.parent_p_uid) as VNP_DEVICE;

            main.LinkToDevicePage(device);
        }
        /// <summary>
        /// Both stored settings are written before any check, so the profile index and sequence
        /// delay are kept even when the request below is skipped or fails.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            var key = string.Format("WebLiveSource{0}", curCameraUID);
            if (appSetting.Contains(key))
            {
                appSetting[key] = cbbProfile.SelectedIndex;
            }
            else
            {
                appSetting.Add(key, cbbProfile.SelectedIndex);
            }

            if (appSetting.Contains("SequenceDelay"))
            {
                // Sequence index maps to delay as (index + 1) * 10, so index 0 stores 10 and index
                // 2 stores 30; UpdateSequence reverses this.
                appSetting["SequenceDelay"] = ((cbbSeq.SelectedIndex + 1) * 10);
            }
            else
            {
                appSetting.Add("SequenceDelay", ((cbbSeq.SelectedIndex + 1) * 10));
            }

            try
            {
                // This codec check always reads the tab 1 label, whichever tab is selected.
                string codecType = tab1_lblCodec.Content.ToString();
                if (codecType == "Not supported")
                    return;

                VNP_VIDEO_SETTING videosetting = new VNP_VIDEO_SETTING();
                VNP_RESOLUTION resolution = new VNP_RESOLUTION();
                if (curCameraUID <= 0)
                    return;

                if (tabItem1.IsSelected)
                {
                    videosetting.uid = Convert.ToUInt32(curCameraUID);
                    videosetting.changed_type = 0x0F;
                    videosetting.codec_type = curCodecType;
                    // The combos are filled with plain strings, so SelectedValue is the chosen
                    // string itself, which Convert then parses.
                    videosetting.quality = Convert.ToByte(tab1_cbbQuality.SelectedValue);
                    videosetting.compression = Convert.ToByte(tab1_cbbCompression.SelectedValue);
                    // The chosen frame rate is scaled by 1000, so 15 becomes 15000; the unchecked
                    // cast to ushort wraps any product above 65535, which starts at a selection of
                    // 66.
                    videosetting.frame_rate = (ushort)(Convert.ToUInt16(tab1_cbbFramerate.SelectedValue) * 1000);

                    // "1280*720" splits into width 1280 and height 720.
                    string[] res = tab1_cbbResolution.SelectedValue.ToString().Split('*');
                    resolution.height = Convert.ToUInt16(res[1]);
                    resolution.width = Convert.ToUInt16(res[0]);
                    videosetting.resolution_width = resolution.width;
                    videosetting.resolution_height = resolution.height;
                }
                else if (tabItem2.IsSelected)
                {
                    // Same construction as tab 1, but every value is read from the tab2_ combos.
                    videosetting.uid = Convert.ToUInt32(curCameraUID);
                    videosetting.changed_type = 0x0F;
                    videosetting.codec_type = curCodecType;
                    videosetting.quality = Convert.ToByte(tab2_cbbQuality.SelectedValue);
                    videosetting.compression = Convert.ToByte(tab2_cbbCompression.SelectedValue);
                    videosetting.frame_rate = (ushort)(Convert.ToUInt16(tab2_cbbFramerate.SelectedValue) * 1000);

                    string[] res = tab2_cbbResolution.SelectedValue.ToString().Split('*');
                    resolution.height = Convert.ToUInt16(res[1]);
                    resolution.width = Convert.ToUInt16(res[0]);
                    videosetting.resolution_width = resolution.width;
                    videosetting.resolution_height = resolution.height;
                }
                else
                {
                    return;
                }

                // The profile sent matches the tab the values were read from.
                _DataMan.RequestChangeVideoSettings(ServerGroupID, videosetting, tabItem1.IsSelected ? VideoSource.PRIMARY_PROFILE : VideoSource.SECONDARY_PROFILE);
            }
            catch { }
        }
        /// <summary>
        /// Called again for each move, so the cursor follows the mouse relative to LayoutRoot.
        /// </summary>
        private void C_CameraTree_Drag(object sender, MouseEventArgs e)
        {
            this.customCursor.Show();
            this.customCursor.MoveTo(e.GetPosition(this.LayoutRoot));
        }
        /// <summary>
        /// A null argument means the drag ended without a drop. A tile index above 0 passes the
        /// tree's selected camera to the controller, and the cursor is hidden on every path.
        /// </summary>
        private void C_CameraTree_Drop(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
            {
                this.customCursor.Hidden();
                return;
            }
            int tileID = this.C_TILECONTAINER.GetTileIndex(e);

            if (tileID > 0)
            {
                int CameraUID = this.C_CameraTree.GetSelectCameraID();
                main.procDropTile(tileID, CameraUID, false);
            }
            this.customCursor.Hidden();
        }

        /// <summary>
        /// Only the controller is told; the settings form is not reloaded for this kind of
        /// selection.
        /// </summary>
        private void C_CameraTree_LiveChannelSelect(object sender, int uid)
        {

            main.procChannelSelect(uid);
        }

        /// <summary>
        /// The controller's return value replaces the tree's id, and curCameraUID is set before
        /// UpdateVideoSource because the profile change it can trigger reads curCameraUID. A live
        /// source of 1 means the primary profile; any other value means secondary.
        /// </summary>
        private void C_CameraTree_SetupCameraSelect(object sender, int CameraID)
        {
            CameraID = (int)main.procChannelSelect(CameraID);
            curCameraUID = (uint)CameraID;

            UpdateVideoSource((uint)CameraID);

            VideoSource video = main.GetLiveSource((uint)CameraID) == 1 ? VideoSource.PRIMARY_PROFILE : VideoSource.SECONDARY_PROFILE;
            UpdateVideoInfo((uint)CameraID, video);
        }

        /// <summary>
        /// Same steps as C_CameraTree_SetupCameraSelect, except the tree's id is used as given and
        /// the controller's return value is ignored.
        /// </summary>
        private void C_CameraTree_LiveCameraSelect(object sender, int CameraID)
        {
            curCameraUID = (uint)CameraID;

            main.procChannelSelect(CameraID);

            UpdateVideoSource((uint)CameraID);

            VideoSource video = main.GetLiveSource((uint)CameraID) == 1 ? VideoSource.PRIMARY_PROFILE : VideoSource.SECONDARY_PROFILE;
            UpdateVideoInfo((uint)CameraID, video);

        }
        /// <summary>
        /// Lets OnChangeCodec be queued through Dispatcher.BeginInvoke with a camera uid argument.
        /// </summary>
        private delegate void ChangeCodec(uint cameraUID);
        /// <summary>
        /// Runs later on the dispatcher after a live start and refreshes the codec text of the
        /// visible tab from curCodecType.
        /// </summary>
        private void OnChangeCodec(uint cameraUID)
        {
            if (this.tabItem1.IsSelected)
            {
                this.tab1_txbCodec.Text = this.GetCodecString(cameraUID);
            }
            else if (this.tabItem2.IsSelected)
            {
                this.tab2_txbCodec.Text = this.GetCodecString(cameraUID);
            }
        }
        /// <summary>
        /// Shape of e.Data depends on the description, so each case casts it differently. Message
        /// boxes, area-zoom acks and device events are queued with Dispatcher.BeginInvoke; the
        /// other cases call the controls directly.
        /// </summary>
        private void main_Response(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                case UI_RESPONSE.UI_ALL_TILE_REFRESH_COMPLETE:
					int[] tileIDs = (int[])e.Data;
                    this.C_TILECONTAINER.SetClickedTile();
                    this.C_CameraTree.SetCameraStatus();
                    break;
                case UI_RESPONSE.UI_ALL_TILE_MATCH_COMPLETE:
					int[] tileID = (int[])e.Data;
                    this.C_CameraTree.SetCameraStatus();
                    this.C_TILECONTAINER.SetCameraStatus();

                    // If the form is still disabled, it is filled from the camera on tile 1, using
                    // the profile that matches the selected tab instead of the stored live source.
                    if (!IsControlEnable)
                    {
                        TileInfo tileInfo = TileInfos.Instance.GetTileInfoToTileID(1);
                        int uid = tileInfo._cameraID;
                        if (uid > 0)
                        {
                            this.curCameraUID = (uint)uid;
                            IsControlEnable = true;
                            UpdateVideoSource(this.curCameraUID);
                            VideoSource video = tabItem1.IsSelected ? VideoSource.PRIMARY_PROFILE : VideoSource.SECONDARY_PROFILE;
                            UpdateVideoInfo(this.curCameraUID, video);
                        }
                    }
                    break;
                case UI_RESPONSE.UI_CONTAINER_LIVE_START:
                    // Data layout: tile index, camera uid, codec, width, height.
                    int[] data_source = (int[])e.Data;
                    int tileIndex = data_source[0];
                    int cameraUID = data_source[1];
                    int codec = data_source[2];
                    int width = data_source[3];
                    int height = data_source[4];

                   // The codec is stored even when the tile index is 0, so the codec label can
                   // change without a tile starting.
                   this.curCodecType = (byte)codec;
                    if (tileIndex != 0)
                    {
                        this.C_TILECONTAINER.StartLive(tileIndex, cameraUID, codec, width, height);
                        this.Dispatcher.BeginInvoke(new ChangeCodec(OnChangeCodec), (uint)cameraUID);
                    }
                    break;
                case UI_RESPONSE.UI_CONTAINER_LIVE_MEDIA_FAILED:
                    // Data layout: tile index, then a bool that is passed on to MediaFailed.
                    object[] data_failed = (object[])e.Data;
                    int tileIndex_failed = (int)data_failed[0];
                    bool recvd = (bool)data_failed[1];
                    if (tileIndex_failed != 0)
                        this.C_TILECONTAINER.MediaFailed(tileIndex_failed, recvd, DataMan.Enumerations.Description.Unknown);
                    break;
                case UI_RESPONSE.UI_CONTAINER_LIVE_STOP:
                    int[] data_stop = (int[])e.Data;
                    this.C_TILECONTAINER.StopLive(data_stop[0]);
                    break;
                case UI_RESPONSE.UI_UPDATE_TIME:
                    // The time mode arrives in e.Cmd rather than e.Data.
                    TIME_MODE mode = (TIME_MODE)e.Cmd;
                    this.C_TILECONTAINER.SetLiveTime(mode);
                    break;
                case UI_RESPONSE.UI_DIVISION_CHANGE:
                    // The new division is read back from the controller; the event carries no
                    // layout value.
                    DIVISION_MODE divisonMode = this.main.GetDivisonmode();
                    this.C_TILECONTAINER.SetDivision(divisonMode);
                    break;
                case UI_RESPONSE.UI_SEQUENCE_START:
                    this.C_CameraTree.SequenceStart();
                    this.C_TILECONTAINER.SequenceStart();
                    break;
                case UI_RESPONSE.UI_SEQUENCE_STOP:
                    this.C_CameraTree.SequenceStop();
                    this.C_TILECONTAINER.SequenceStop();
                    break;
                case UI_RESPONSE.UI_SETTING_ALL_CAMERA_INFO:
                    List<TileIconItem> infos = this.main.GetCameratreeInfo();

                    this.C_CameraTree.SetCameraInfo(infos);

                    break;
                case UI_RESPONSE.UI_SETTING_ONE_CAMERA_INFO:
                    // The same camera object updates both the tree and the container.
                    CCameraObject info = (CCameraObject)e.Data;
                    this.C_CameraTree.SetOneCameraInfo(info);
                    this.C_TILECONTAINER.SetOneCameraInfo(info);
                    break;

                case UI_RESPONSE.UI_CONTAINER_LIVE_DISCONNECT:
                    // Each of the tile-state cases below carries a single boxed int tile index in
                    // e.Data.
                    int tileDis = (int)e.Data;
                    this.C_TILECONTAINER.SetDisconnect(tileDis);
                    break;
                case UI_RESPONSE.UI_CONTAINER_LIVE_CODEC_CHANGED:
                    int tileCovert = (int)e.Data;
                    this.C_TILECONTAINER.SetCovert(tileCovert);
                    break;
                case UI_RESPONSE.UI_CONTAINER_LIVE_VIDEO_OFF:
                    int tileOFF = (int)e.Data;
                    this.C_TILECONTAINER.SetVideoOff(tileOFF);
                    break;
                case UI_RESPONSE.UI_CONTAINER_VIDEO_READY:
                    // Data layout: tile index, then a play-time value.
                    int[] data_ready = (int[])e.Data;
                    int tileIndex_ready = data_ready[0];
                    int playTime = data_ready[1];
                    this.C_TILECONTAINER.SetPlayReady(tileIndex_ready);
                    break;
                case UI_RESPONSE.UI_CONTAINER_LIVE_CODEC_NOT_SUPPORT:
                    int tileNoCodec = (int)e.Data;
                    this.C_TILECONTAINER.SetNotSupportCodec(tileNoCodec);
                    break;
                case UI_RESPONSE.VIDEO_LOSS:
                    int tile = (int)e.Data;
                    this.C_TILECONTAINER.SetVideoLoss(tile);
                    break;
                case UI_RESPONSE.VIDEO_ACCESS_ERROR:
                    int tileError = (int)e.Data;
                    this.C_TILECONTAINER.SetMediaAccessError(tileError);
                    break;

                case UI_RESPONSE.UI_SHOWMSG_ERROR_RANGE_AREAZOM:
                    Dispatcher.BeginInvoke(
                        new Action(
                            () =>
                            {
                                // e.Data is read inside the queued action, when the dispatcher
                                // runs it.
                                var message = (string)e.Data;
                                var alertMsg = new WEB_CLIENT_CC_UI.LiveControl.MyMessageBox()
                                {
                                    txtMessage = { Text = message }
                                };
                                alertMsg.Show();
                            })
                        );
                    break;
                case UI_RESPONSE.UI_ACK_DEVICE_AREAZOOM_EVENT:
                    // Tile comes from e.Data and status from e.Cmd; both are converted before the
                    // action is queued.
                    int zoomTile = Convert.ToInt32(e.Data);
                    int zoomStatus = Convert.ToInt32(e.Cmd);
                    Dispatcher.BeginInvoke(
                        new Action(
                            () =>
                            {
                                this.C_TILECONTAINER.DeviceAreaZoomEvent(zoomTile, zoomStatus);
                            })
                        );
                    break;
                case UI_RESPONSE.UI_DISCONNECT:
					// The tree's camera info is reloaded before its disconnect state is set.
					List<TileIconItem> tile_connect = this.main.GetCameratreeInfo();
                    this.C_CameraTree.SetCameraInfo(tile_connect);
					this.C_CameraTree.Disconnect();
                    this.C_TILECONTAINER.Disconnect();
                    break;
                case UI_RESPONSE.UI_CONNECT:
					// As with disconnect, camera info is reloaded before the tree and container go
					// back to the connected state.
					List<TileIconItem> tile_disconnect = this.main.GetCameratreeInfo();
                    this.C_CameraTree.SetCameraInfo(tile_disconnect);
                    this.C_CameraTree.Connect();
                    this.C_TILECONTAINER.Connect();
                    break;
                case UI_RESPONSE.UI_DEVICE_EVENT:
                    Dispatcher.BeginInvoke(
                        new Action(
                            () =>
                            {
                                var eargs = (int[])e.Data;
                                int tileNum = eargs[0];
                                int cameraID = eargs[1];
                                int stat = eargs[2];

                                // Tile 0 means the camera is on no tile, so only the tree is told
                                // about the event.
                                if (tileNum == 0)
                                {
                                    this.C_CameraTree.DeviceEventHappen(cameraID, stat);
                                    return;
                                }
                                this.C_TILECONTAINER.DeviceEventHappen(tileNum, stat);
                                this.C_CameraTree.DeviceEventHappen(cameraID, stat);
                            })
                        );
                    break;

                case UI_RESPONSE.UI_ACK_DEVICE_EVENT:
                    // Data layout: tile index, camera uid, status; the container gets the tile and
                    // the tree gets the camera.
                    int[] data_event = (int[])e.Data;
                    int tileAck = data_event[0];
                    int cameraAck = data_event[1];
                    int statAck = data_event[2];

                    this.C_TILECONTAINER.DeviceEventConfirm(tileAck, statAck);
                    this.C_CameraTree.DeviceEventConfirm(cameraAck, statAck);

                    break;
                case UI_RESPONSE.UI_ACK_ALL_DEVICE_EVENT:
                    this.C_TILECONTAINER.AllDeviceEventConfirm();
                    this.C_CameraTree.AllDeviceEventConfirm();
                    break;
                case UI_RESPONSE.UI_CONTAINER_CAMERA_DROP:
                    int tileDrop = (int)e.Data;
                    this.C_TILECONTAINER.CameraDrop(tileDrop);
                    break;
                case UI_RESPONSE.UI_CAMERA_SEQ_NEXT:
                // Next and previous share one path: the camera uid goes to the tree's PrevNextSeq.
                case UI_RESPONSE.UI_CAMERA_SEQ_PREV:
                    int camUID = (int)e.Data;

                    this.C_CameraTree.PrevNextSeq(camUID);

                    break;
                case UI_RESPONSE.UI_ACK_AUTH:
                    List<TileIconItem> tileid = this.main.GetCameratreeInfo();
                    this.C_CameraTree.SetCameraInfo(tileid);
                    // Unboxing with (uint) needs e.Data to hold a boxed uint exactly; a boxed int
                    // here would throw InvalidCastException.
                    List<uint> grantIds = this.main.GetAllAuthCamera((uint)e.Data);

                    this.C_TILECONTAINER.ChangeGroupAuth(grantIds);
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Moving a tile is passed on to the controller with no arguments.
        /// </summary>
        private void C_TILECONTAINER_TileMove(object sender)
        {
            this.main.procTileMove();
        }

        /// <summary>
        /// arg differs by command: an int[8] for area zoom, a uint[3] for PTZ whose first two
        /// values are cast to int, and a boxed int camera id for event confirm and search complete.
        /// TILE_1X1 selects a 1x1 layout and TILE_EXCEPT_CLICK a 2x2 layout.
        /// </summary>
        private void C_TILECONTAINER_cmdExecute(object sender, CONTAINNER_CMD cmd, int tileID, object arg)
        {
            switch (cmd)
            {
                case CONTAINNER_CMD.CHANGE_TILE:
                    main.SelectTile(tileID, false);
                    break;
                case CONTAINNER_CMD.DELETE_TILE:
                    main.procTileDelete(tileID);
                    break;
                case CONTAINNER_CMD.ZOOM_AREAZOOM:
                    int[] coninfo = (int[])arg;
                    main.PowerPTZ_AreaZoom(coninfo[0], coninfo[1], coninfo[2], coninfo[3], coninfo[4], coninfo[5], coninfo[6], coninfo[7]);
                    break;
                case CONTAINNER_CMD.ZOOM_ONE:
                    main.PowerPTZ_Zoom1x();
                    break;
                case CONTAINNER_CMD.POWER_PTZ:
                    uint[] ptzinfo = (uint[])arg;
                    main.PowerPTZ((int)ptzinfo[0], (int)ptzinfo[1], ptzinfo[2]);
                    break;
                case CONTAINNER_CMD.TILE_RETRY_ID:
                    main.procTileRefresh(tileID);
                    break;
                case CONTAINNER_CMD.DEVICE_EVENT_CONFIRM:
                    int uid = (int)arg;
                    main.procEventConfirm(tileID, uid);
                    break;
                case CONTAINNER_CMD.SEARCH_COMPLETE:
                    int cameraID = (int)arg;
                    main.procSearchComplete(tileID, cameraID);
                    break;
                case CONTAINNER_CMD.TILE_1X1:
                    this.main.procDivisionChange(DIVISION_MODE.DIVISION_1x1);
                    break;
                case CONTAINNER_CMD.TILE_EXCEPT_CLICK:
                    this.main.procDivisionChange(DIVISION_MODE.DIVISION_2x2);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs both on user choice and when UpdateVideoSource sets the index in code. A negative
        /// index from clearing the form is ignored; otherwise the index is set as the current
        /// camera's live source and tile 1 is refreshed.
        /// </summary>
        private void cbbProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = cbbProfile.SelectedIndex;
            if (index < 0)
                return;

            main.SetLiveSource(curCameraUID, index);

            main.procTileRefresh(1);
        }
    }
}
