/*
 * Runs a live camera-viewing page whose child controls are coordinated through one CSystemControl
 * instance named main. Requests go one way: events from the child controls are wired in
 * OnNavigatedTo and mostly forwarded to main's proc* and control methods. Results come back the
 * other way through main.Response, which main_Response routes by UI_RESPONSE code to the controls,
 * some of them queued on the Dispatcher. OnNavigatedTo hooks Response and then calls procStart,
 * and OnNavigatedFrom undoes this before procEnd, so the two must run as a pair. Smaller helpers
 * keep login values and an open counter in isolated storage, read and write browser cookies, and
 * post a login form to the hosting site.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using WEB_CLIENT_CC.GTileContainer;
using System.Windows.Threading;
using WEB_CLIENT_CC.Structs;
using DataMan;
using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;
using System.IO.IsolatedStorage;
using WEB_CLIENT_CC.SearchControls;
using System.Xml.Linq;
using WEB_CLIENT_CC_UI.LiveControl;
using System.Windows.Browser;

namespace WEB_CLIENT_CC_UI
{
    public partial class WEC_CC_UI_PAGE : Page, IWebviewer_Page
    {
        /// <summary>
        /// Added to csLayoutRoot in the constructor. It is shown and moved while a camera is
        /// dragged from the tree, and hidden on drop or cancel.
        /// </summary>
        LiveControl.CustomCursor customCursor = new LiveControl.CustomCursor();
        /// <summary>
        /// Built at field initialisation, so the property setters and forwarding methods below can
        /// write into it before navigation starts.
        /// </summary>
        CSystemControl main = new CSystemControl();
        /// <summary>
        /// The constructor pushes this value into each child control. C_DIVISION_divisionChange
        /// compares it with RECORD.
        /// </summary>
        UI_MODE _mode = UI_MODE.LIVE;
        /// <summary>
        /// Read in CompositionTarget_Rendering, which copies its average processor and process
        /// loads into the Usage singleton.
        /// </summary>
        Analytics analytics = new Analytics();
        #region 인터페이스 구현

        #region properties

        public DataMan.DataMan _DataMan { get; set; }

        /// <summary>
        /// This property can only be set. The value goes straight into main._useruid.
        /// </summary>
        public uint UserID
        {
            set
            {
                main._useruid = value;
            }
        }

        public int UserPermission
        {
            set
            {
                main._userPermission = value;
            }
        }

        /// <summary>
        /// The setter passes the host's timezone record to main.SetTimeZoneInfo and keeps no copy
        /// on the page.
        /// </summary>
        public DataMan.Structs.VNP_RES_TIMEZONE_INFO TimezoneInfo
        {
            set
            {
                main.SetTimeZoneInfo(value);
            }
        }

        public int MaxChannel
        {
            set
            {
                main.maxChannel = value;
            }
        }

        #endregion
        /// <summary>
        /// Passes DataMan device notifications through to main unchanged, together with the server
        /// group and server ids.
        /// </summary>
        public void dm_Event(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            if (main != null)
            {
                main.dm_Event(serverGroupID, serverID, e);
            }
        }

        public void dm_Response(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            if (main != null)
            {
                main.dm_Response(serverGroupID, serverID, e);
            }
        }
        public void RegisterDataMan(DataMan.DataMan dataman)
        {
            main.RegisterDataMan(dataman);
        }
        public void UnregisterDataMan()
        {
            main.UnregisterDataMan();
        }

        public void Open()
        {
        }

        /// <summary>
        /// Tile ids are 1-based and run up to nine, so i + 1 deletes tiles 1 through 9. For
        /// example, i = 0 deletes tile 1 and i = 8 deletes tile 9.
        /// </summary>
        public void Close()
        {
            for (int i = 0; i < 9; i++) main.procTileDelete(i + 1);
        }

        /// <summary>
        /// Reports whatever TileInfos.Instance.IsRecording() returns, without asking main.
        /// </summary>
        public bool IsPageRecordCheck()
        {
            bool isRecording = TileInfos.Instance.IsRecording();
            return isRecording;
        }

        /// <summary>
        /// Set from the bool in RET_FULLSCREEN. Cleared on live stop, record start and stop, setup
        /// live, and PageRecordStop.
        /// </summary>
        public bool IsRecordIframeInput = false;
        public bool IsRecordIframeInputCheck()
        {
            return IsRecordIframeInput;
        }

        /// <summary>
        /// Returns true without checking any state.
        /// </summary>
        public bool IsPageRecordStopCheck()
        {
            return true;
        }

        /// <summary>
        /// Stops recording through main and clears the flag in the same call.
        /// </summary>
        public void PageRecordStop()
        {
            main.procRecordAllStop();
            IsRecordIframeInput = false;
        }
        #endregion

        /// <summary>
        /// Holds the tile container's size and Canvas position as laid out in XAML, so leaving full
        /// screen can restore them exactly.
        /// </summary>
        public struct Videolocation
        {
            public double width;
            public double height;
            public double grid_top;
            public double grid_left;
        }
        Videolocation wptile_location;

        #region FPS 계산

        private static int SAMPLE_SIZE = 20;
        private static string PREFIX = "FPS: ";
        private static int DIGITS = 6;

        private double _fps = 0;
        private double _displayFps = 0;
        private TimeSpan _date = new TimeSpan();

        private static double SPRINGNESS = 0.2;

        private int _counter = 0;

        private static int FPS = 100;

        private bool lightMode = false;

        #endregion

        /// <summary>
        /// Counts rendered frames between two load samples in CompositionTarget_Rendering.
        /// </summary>
        int fpsCount = 0;

        /// <summary>
        /// The layout values are read after InitializeComponent, so they come from the XAML.
        /// Unboxing Canvas.Top and Left to double works because those attached properties default
        /// to 0.0 when unset.
        /// </summary>
        public WEC_CC_UI_PAGE()
        {
            InitializeComponent();
            // The cursor is added after the XAML children, so with equal ZIndex it draws above
            // them.
            this.csLayoutRoot.Children.Add(customCursor);
            wptile_location.width = C_TILECONTAINER.Width;
            wptile_location.height = C_TILECONTAINER.Height;
            wptile_location.grid_top = (double)C_TILECONTAINER.GetValue(Canvas.TopProperty);
            wptile_location.grid_left = (double)C_TILECONTAINER.GetValue(Canvas.LeftProperty);
            // Every child control gets the same LIVE mode before any event handler is attached in
            // OnNavigatedTo.
            _mode = UI_MODE.LIVE;
            C_SAVE.SetMode(_mode);
            C_CameraTree.SetMode(_mode);
            C_DIVISION.SetMode(_mode);
            C_SEQ.SetMode(_mode);
            C_TIMECHANGE.SetMode(_mode);
            C_PTZ.SetMode(_mode);
            C_TILECONTAINER.SetMode(_mode);
            C_VOLUME.SetMode(_mode);
            btnAllAlarm.ButtonToolTipText = LangLib_SL.MultilingualOperation.GetTransText("Acknowledge All Events");
        }
        /// <summary>
        /// ScriptableMember exposes this method to browser script. It stops recording through main
        /// only when TileInfos reports that recording is on.
        /// </summary>
        [ScriptableMember]
        public void RecordingCheck()
        {
            if (TileInfos.Instance.IsRecording())
            {
                main.procRecordStop();
            }
        }
    private void SetLanguage()
    {

    }
        /// <summary>
        /// Each case reads its own payload shape from e.Data and sometimes e.Cmd, so the casts must
        /// match what main sends for that code. Cases that touch controls directly run on the
        /// thread that raised Response. Cases wrapped in Dispatcher.BeginInvoke run later, after
        /// this handler returns.
        /// </summary>
        private void main_Response(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                // e.Data carries a uint that is passed to GetAllAuthCamera. The returned camera
                // list sets which tiles the user may view.
                case UI_RESPONSE.RET_LOGIN_UPDATE:
                    List<TileIconItem> listCameraInfo = main.GetCameratreeInfo();
                    C_CameraTree.SetCameraInfo(listCameraInfo);
                    List<uint> listAuthCamera = main.GetAllAuthCamera((uint)e.Data);
                    C_TILECONTAINER.ChangeGroupAuth(listAuthCamera);
                    break;
                case UI_RESPONSE.RET_PTZ_TIMER_UPDATEINFO:
                    C_SEQ.SetSequenceTime(main.GetSequenceTime());
                    break;
                // e.Data is an int array, and only element 1 is read here. When it is 0, the
                // preset grid is closed. The PTZ control then gets the capabilities of the newly
                // selected tile.
                case UI_RESPONSE.RET_TILE_SELECT:
                    int[] nInfo = (int[])e.Data;
                    C_TILECONTAINER.SetClickedTile();
                    C_SAVE.SetClickedTile();
                    if (nInfo[1] == 0) ClosePreset();
                    C_VOLUME.SetClickedTile();
                    C_PTZ.SetCap((PTZ_CAP2)main.GetPtzCap());
                    C_CameraTree.SetCameraStatus();
                    break;
                case UI_RESPONSE.RET_TILE_STATUS_UPDATE:
                    int[] changedInfo = (int[])e.Data;
                    C_CameraTree.SetCameraStatus();
                    C_TILECONTAINER.SetCameraStatus();
                    break;
                // The payload is [tile, server, camera, channel, liveType]. A tile id of 0 names
                // no tile, because tiles are numbered from 1, so it is ignored.
                case UI_RESPONSE.REQ_LIVE_START:
                    int[] tileInfo = (int[])e.Data;
                    int tileID = tileInfo[0];
                    int serverID = tileInfo[1];
                    int cameraID = tileInfo[2];
                    int channelID = tileInfo[3];
                    int liveType = tileInfo[4];
                    if (tileID == 0) break;
                    C_TILECONTAINER.StartLive(tileID, serverID, cameraID, channelID, liveType);
                    break;
                // The payload is an object array holding a boxed tile id and a bool saying whether
                // video, rather than other media, failed.
                case UI_RESPONSE.REQ_LIVE_MEDIA_FAIL:
                    object[] tileMediaInfo = (object[])e.Data;
                    int tileID2 = (int)tileMediaInfo[0];
                    bool isVideoFail = (bool)tileMediaInfo[1];
                    if (tileID2 == 0) break;
                    C_TILECONTAINER.MediaFailed(tileID2, isVideoFail);
                    break;
                case UI_RESPONSE.REQ_LIVE_STOP:
                    int[] tileID1 = (int[])e.Data;
                    IsRecordIframeInput = false;
                    C_TILECONTAINER.StopLive(tileID1[0]);
                    break;
                case UI_RESPONSE.RET_LIVE_BASIC_UPDATE:
                    // Unlike most cases, the value arrives in e.Cmd. It is cast to TIME_MODE and
                    // applied to the live tiles' time display.
                    TIME_MODE tm = (TIME_MODE)e.Cmd;
                    C_TILECONTAINER.SetLiveTime(tm);
                    break;
                // The mode is fetched from main and pushed to the division, tile and sequence
                // controls together so their views agree.
                case UI_RESPONSE.RET_DIVISION_UPDATE:
                    DIVISION_MODE mode = main.GetDivisonmode();
                    C_DIVISION.SetDivision(mode);
                    C_TILECONTAINER.SetDivision(mode);
                    C_SEQ.SetDivision(mode);
                    break;
                // All eight child controls switch into sequence state together.
                // RET_SEQ_START_DISABLE below reverses the same eight.
                case UI_RESPONSE.RET_SEQ_START_ENABLE:
                    C_CameraTree.SequenceStart();
                    C_DIVISION.SequenceStart();
                    C_PTZ.SequenceStart();
                    C_SAVE.SequenceStart();
                    C_SEQ.SequenceStart();
                    C_TILECONTAINER.SequenceStart();
                    C_TIMECHANGE.SequenceStart();
                    C_VOLUME.SequenceStart();
                    break;
                case UI_RESPONSE.RET_SEQ_START_DISABLE:
                    C_CameraTree.SequenceStop();
                    C_DIVISION.SequenceStop();
                    C_PTZ.SequenceStop();
                    C_SAVE.SequenceStop();
                    C_SEQ.SequenceStop();
                    C_TILECONTAINER.SequenceStop();
                    C_TIMECHANGE.SequenceStop();
                    C_VOLUME.SequenceStop();
                    break;
                // The tree is rebuilt first. Tile reconciliation is then queued on the Dispatcher,
                // so it reads the tree's index arrays after SetCameraInfo has run.
                case UI_RESPONSE.RET_TREE_UPDATE:
                    List<TileIconItem> listCameraInfo2 = main.GetCameratreeInfo();
                    C_CameraTree.SetCameraInfo(listCameraInfo2);
                    C_SEQ.SetCameraCount(listCameraInfo2.Count);
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        int[] usedTiles = new int[9];
                        // Scans up to 64 tree indices. Index i maps to a 1-based tile id in
                        // m_nTreeIndex2TileId, where 0 means no tile. Mapped ids must lie in 1..9,
                        // or the usedTiles index throws.
                        for (int i = 0; i < 64; i++)
                        {
                            int tileid = 0;
                            if (C_CameraTree.m_nTreeIndex2TileId.Length > i)
                            {
                                tileid = C_CameraTree.m_nTreeIndex2TileId[i];
                            }
                            if (tileid != 0)
                            {
                                usedTiles[tileid - 1] = 1;
                                TileInfo tileInfo2 = TileInfos.Instance.GetTileInfoToCameraID(C_CameraTree.m_nTreeIndex2CameraID[i]);
                                if (tileInfo2 != null)
                                {
                                    // Example: tree index 3 maps camera 17 to tile 2. If camera 17
                                    // is already in tile 2, nothing changes. If it sits in another
                                    // tile, tile 2 is deleted and camera 17 is dropped into it. If
                                    // it is in no tile, it is dropped directly.
                                    if (tileInfo2._tileID == tileid) continue;
                                    else
                                        main.procTileDelete(tileid);
                                }
                                main.procDropTile(tileid, C_CameraTree.m_nTreeIndex2CameraID[i], true);
                            }
                        }
                        // Any tile from 1 to 9 that no tree index claimed is deleted, and the
                        // resulting layout is then saved.
                        for (int j = 0; j < 9; j++)
                        {
                            if (usedTiles[j] == 0) main.procTileDelete(j + 1);
                        }
                        main.SetSaveCurrentTileInfo();
                    });
                    break;
                case UI_RESPONSE.RET_GET_ONE_CAMERA_INFO:
                    CCameraObject oneCamera = (CCameraObject)e.Data;
                    C_CameraTree.SetOneCameraInfo(oneCamera);
                    C_TILECONTAINER.SetOneCameraInfo(oneCamera);
                    break;
                // This and the single-tile cases below unbox e.Data directly as int, so a payload
                // boxed as any other numeric type throws InvalidCastException.
                case UI_RESPONSE.RET_NODE_DISCONNECT:
                    int tileid8 = (int)e.Data;
                    C_TILECONTAINER.SetDisconnect(tileid8);
                    break;
                case UI_RESPONSE.RET_CCTV_COVER_RECORV:
                    int tileid10 = (int)e.Data;
                    C_TILECONTAINER.SetCovert(tileid10);
                    break;
                case UI_RESPONSE.RET_CCTV_VIDEO_ON:
                    int tileid11 = (int)e.Data;
                    C_TILECONTAINER.SetVideoOff(tileid11);
                    break;
                // The payload is [tile, server]. All events are acknowledged through main before
                // the reconnected tile is marked ready to play.
                case UI_RESPONSE.RET_NODE_CONNECT:
                    int[] tileid22 = (int[])e.Data;
                    {
                        int tileid = tileid22[0]; int serverid22 = tileid22[1];
                        main.AllEventConfirm();
                        C_TILECONTAINER.SetPlayReady(tileid);
                    }
                    break;
                case UI_RESPONSE.RET_CODEC_NOT_SUPPORT:
                    int tileid9 = (int)e.Data;
                    C_TILECONTAINER.SetNotSupportCodec(tileid9);
                    break;
                case UI_RESPONSE.RET_VIDEO_LOSS:
                    int tileid31 = (int)e.Data;
                    C_TILECONTAINER.SetVideoLoss(tileid31);
                    break;
                case UI_RESPONSE.RET_MEDIA_ACCESS_ERROR:
                    int tileid32 = (int)e.Data;
                    C_TILECONTAINER.SetMediaAccessError(tileid32);
                    break;
                case UI_RESPONSE.RET_LIVE_TILE_FRAME_WARNING_UPDATE:
                    int tileid33 = (int)e.Data;
                    C_TILECONTAINER.RefreshFrameModeText(tileid33);
                    break;
                case UI_RESPONSE.RET_LIVE_TILE_WARNING_UPDATE:
                    int tileid34 = (int)e.Data;
                    C_TILECONTAINER.RefreshWarningText(tileid34);
                    break;
                // The message box is created on the Dispatcher because it builds new UI elements.
                case UI_RESPONSE.RET_SHOW_NOTIFY_MSGBOX:
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        string msg = (string)e.Data;
                        MyMessageBox messageBox = new MyMessageBox();
                        messageBox.txtMessage.Text = msg;
                        messageBox.Show();
                    });
                    break;
                // The flag is cleared at once. The sequence and division controls enter recording
                // state, and the shown record time resets to 0, on the Dispatcher.
                case UI_RESPONSE.RET_RECORDER_GET_RECC_START:
                    IsRecordIframeInput = false;
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        C_SEQ.RecordStart();
                        C_DIVISION.RecordStart();
                        C_SAVE.SetRecordTime(0);
                    });
                    break;
                case UI_RESPONSE.RET_RECORDER_GET_RECC_STOP:
                    IsRecordIframeInput = false;
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        C_SEQ.RecordStop();
                        C_DIVISION.RecordStop();
                        C_SAVE.SetRecordTime(0);
                    });
                    break;
                // Preset names arrive in e.Data and preset ids as a byte array in e.Cmd. Both are
                // passed to the preset control together.
                case UI_RESPONSE.RET_RECORDER_GET_RECC_PRESET_LIST:
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        string[] nameList = (string[])e.Data;
                        byte[] bidList = (byte[])e.Cmd;
                        C_PRESET.GetPresetList(nameList, bidList);
                    });
                    break;
                case UI_RESPONSE.RET_RECORDER_GET_SAME_GROUP_NAME:
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        WindowManager.ShowErrWindow(new string[] { LangLib_SL.MultilingualOperation.GetTransText("The same item name already exists.") });
                    });
                    break;
                // Convert.ToInt32 accepts any convertible numeric payload. The values are taken
                // before BeginInvoke, so the queued call uses these locals.
                case UI_RESPONSE.RET_UPDATE_AREAZOOMSTATUS:
                    int areaTileID = Convert.ToInt32(e.Data);
                    int areaStatus = Convert.ToInt32(e.Cmd);

                    this.Dispatcher.BeginInvoke(() =>
                    {
                        C_TILECONTAINER.DeviceAreaZoomEvent(areaTileID, areaStatus);
                    });
                    break;
                // The tick is a uint and is shown as elapsed record time.
                case UI_RESPONSE.RET_UPDATE_TIME_TICK:
                    uint nTimeTimeTick = (uint)e.Data;
                    C_SAVE.SetRecordTime(nTimeTimeTick);
                    break;
                // After the tree is refreshed, each listed control is put in its disconnected
                // state. RET_SETUP_LIVE below is the matching reconnect.
                case UI_RESPONSE.RET_CLEAR_LIVE:
                    List<TileIconItem> listCameraInfo3 = main.GetCameratreeInfo();
                    C_CameraTree.SetCameraInfo(listCameraInfo3);

                    C_DIVISION.Disconnect();
                    C_TIMECHANGE.Disconnect();
                    C_SEQ.Disconnect();
                    C_SAVE.Disconnect();
                    C_VOLUME.Disconnet();
                    C_CameraTree.Disconnect();
                    C_TILECONTAINER.Disconnect();
                    break;
                // Also clears the iframe flag and updates the sequence control's camera count from
                // the refreshed tree list.
                case UI_RESPONSE.RET_SETUP_LIVE:
                    IsRecordIframeInput = false;
                    List<TileIconItem> listCameraInfo4 = main.GetCameratreeInfo();
                    C_CameraTree.SetCameraInfo(listCameraInfo4);

                    C_DIVISION.Connect();
                    C_TIMECHANGE.Connect();
                    C_SEQ.Connect();
                    C_SEQ.SetCameraCount(listCameraInfo4.Count);
                    C_SAVE.Connect();
                    C_VOLUME.Connect();
                    C_CameraTree.Connect();
                    C_TILECONTAINER.Connect();
                    break;
                // The payload is [tile, camera, eventCode]. Tile 0 means the camera is on no tile:
                // only the tree is flagged and the acknowledge-all button enabled. A camera whose
                // tile is PLAY_RECORDED_ONLY is ignored entirely.
                case UI_RESPONSE.RET_EVENT_CHECK:
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        int[] eventChecked = (int[])e.Data;
                        int tileid = eventChecked[0];
                        int eventCameraID = eventChecked[1];
                        int EventCode = eventChecked[2];

                        if (tileid == 0) { btnAllAlarm.IsEnabled = true; C_CameraTree.DeviceEventHappen(eventCameraID, EventCode); return; }

                        TileInfo eventTile = TileInfos.Instance.GetTileInfoToCameraID(eventCameraID);
                        if(eventTile != null)
                            if (eventTile._status == TILE_STATUS.PLAY_RECORDED_ONLY) return;

                        C_TILECONTAINER.DeviceEventHappen(tileid, EventCode);
                        btnAllAlarm.IsEnabled = true;

                        C_CameraTree.DeviceEventHappen(eventCameraID, EventCode);
                    });
                    break;
                // The payload is [tile, camera, eventCode]. Only that one event code is cleared,
                // on both the tile and the tree entry.
                case UI_RESPONSE.RET_EVENT_CONFIRM:
                    int[] eventConfirmed = (int[])e.Data;
                    int confirmTileID = eventConfirmed[0];
                    int confirmCameraID = eventConfirmed[1];
                    int confirmEventCode = eventConfirmed[2];
                    C_TILECONTAINER.DeviceEventConfirm(confirmTileID, confirmEventCode);
                    C_CameraTree.DeviceEventConfirm(confirmCameraID, confirmEventCode);
                    break;
                // Clears all event marks and disables the acknowledge-all button. The button is
                // enabled again only by a later RET_EVENT_CHECK.
                case UI_RESPONSE.RET_ALL_EVENT_CHECK:
                    C_TILECONTAINER.AllDeviceEventConfirm();
                    C_CameraTree.AllDeviceEventConfirm();
                    btnAllAlarm.IsEnabled = false;
                    break;
                case UI_RESPONSE.RET_CAMERADROP:
                    int nTileID = (int)e.Data;
                    C_TILECONTAINER.CameraDrop(nTileID);
                    break;
                // Previous and next share one handler. e.Data is the tree index that the camera
                // tree should move its sequence selection to.
                case UI_RESPONSE.RET_PREVIOUS:
                case UI_RESPONSE.RET_NEXT:
                    int nTreeIndex = (int)e.Data;
                    C_CameraTree.PrevNextSeq(nTreeIndex);
                    break;
                case UI_RESPONSE.RET_FULLSCREEN:
                    IsRecordIframeInput = (bool)e.Data;
                    break;
                // The wait window itself is the payload. It is closed on the Dispatcher.
                case UI_RESPONSE.RET_OPENING_IFRAMEINPUT_WAIT:
                    WaitWindow cameraWait = (WaitWindow)e.Data;
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        cameraWait.Close();
                    });
                    break;
            }
        }

        /// <summary>
        /// Acknowledges every event through main. The button is disabled later by the
        /// RET_ALL_EVENT_CHECK case, not here.
        /// </summary>
        private void btnAllAlarm_Click(object sender, RoutedEventArgs e)
        {
            main.AllEventConfirm();
        }

        /// <summary>
        /// The credentials are posted to the site on the Dispatcher through SetSession.
        /// </summary>
        void loginControl1_login(object sender, string ID, string Passwd)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                this.SetSession(ID, Passwd);
            });
        }
        /// <summary>
        /// Hands off to AutoRefresh.
        /// </summary>
        public void AutoLogin(string ipaddress, int port, string ID, string Passwd)
        {
            AutoRefresh();
        }

        /// <summary>
        /// Reads the site-wide AutoRefresh flag. A missing key throws on read, so the catch adds it
        /// as false. A true value is reset to false, so each set flag is observed once.
        /// </summary>
        public void AutoRefresh()
        {
            IsolatedStorageSettings s = IsolatedStorageSettings.SiteSettings;
            bool autoRefresh = false;
            try
            {
                autoRefresh = (bool)s["AutoRefresh"];
            }
            catch
            {
                s.Add("AutoRefresh", false);
                autoRefresh = (bool)s["AutoRefresh"];
            }
            if (autoRefresh)
            {
                try
                {
                    s["AutoRefresh"] = false;
                }
                catch
                {
                    s.Add("AutoRefresh", false);
                }
            }
        }

        #region 웹 기능

        #region [] 전체 확대

        /// <summary>
        /// Only toggles the host's full-screen state. The layout change happens in
        /// Content_FullScreenChanged when the host raises FullScreenChanged.
        /// </summary>
        public void FullScreenProc()
        {
            Application.Current.Host.Content.IsFullScreen = !Application.Current.Host.Content.IsFullScreen;
        }

        /// <summary>
        /// Entering full screen hides the menu and pins the tile container at 0,0, 4 px smaller
        /// than the host. For example, 1920x1080 becomes 1916x1076. Leaving restores the geometry
        /// captured in the constructor.
        /// </summary>
        void Content_FullScreenChanged(object sender, EventArgs e)
        {
            if (Application.Current.Host.Content.IsFullScreen == true)
            {
                MENU_ROOT.Visibility = Visibility.Collapsed;
                C_TILECONTAINER.SetValue(Canvas.TopProperty, 0.0);
                C_TILECONTAINER.SetValue(Canvas.LeftProperty, 0.0);
                C_TILECONTAINER.Width = Application.Current.Host.Content.ActualWidth - (double)4.0;
                C_TILECONTAINER.Height = Application.Current.Host.Content.ActualHeight - (double)4.0;
                csLayoutRoot.VerticalAlignment = VerticalAlignment.Top;
                csLayoutRoot.HorizontalAlignment = HorizontalAlignment.Left;
                svLayoutRoot.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                svLayoutRoot.Margin = new Thickness(-5.0, -5.0, 0.0, 0.0);
            }
            else
            {
                MENU_ROOT.Visibility = Visibility.Visible;

                C_TILECONTAINER.SetValue(Canvas.TopProperty, wptile_location.grid_top);
                C_TILECONTAINER.SetValue(Canvas.LeftProperty, wptile_location.grid_left);
                C_TILECONTAINER.Width = wptile_location.width;
                C_TILECONTAINER.Height = wptile_location.height;
                csLayoutRoot.VerticalAlignment = VerticalAlignment.Center;
                csLayoutRoot.HorizontalAlignment = HorizontalAlignment.Center;
                svLayoutRoot.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                svLayoutRoot.Margin = new Thickness(0, 0, 0, 0);
            }
        }
        #endregion

        /// <summary>
        /// Capture and print take a snapshot from the tile container and hand it back to the save
        /// control. Record start passes the opened stream, file name and Dispatcher to main.
        /// </summary>
        private void C_SAVE_saveExecute(object sender, SAVE_CMD cmd, System.IO.Stream fs, SAVE_IMG saveimg, string filename)
        {
            UIElement uiElement;
            switch (cmd)
            {
                case SAVE_CMD.CAPTURE:
                    uiElement = C_TILECONTAINER.GetSnapshot();
                    C_SAVE.SetCaptureImage(uiElement);
                    break;
                case SAVE_CMD.PRINT:
                    uiElement = C_TILECONTAINER.GetPrintSnapshot();
                    C_SAVE.SetPrintPage(uiElement);
                    break;
                case SAVE_CMD.RECORD_START:
                    main.procRecordStart(fs, filename, this.Dispatcher);
                    break;
                case SAVE_CMD.RECORD_STOP:
                    main.procRecordStop();
                    break;
            }
        }

        #region user Control Call Function

        /// <summary>
        /// Runs on every rendered frame. Because the check comes before the increment, the first
        /// sample is taken on frame 32 and later ones every 31 frames. Loads are truncated to int,
        /// so 37.8 becomes 37.
        /// </summary>
        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (fpsCount > 30)
            {
                int cpu = (int)analytics.AverageProcessorLoad;
                int proc = (int)analytics.AverageProcessLoad;

                WEB_CLIENT_CC.Usage.Instance.ProcessorUsage = (uint)cpu;
                WEB_CLIENT_CC.Usage.Instance.ProcessUsage = (uint)proc;

                fpsCount = 0;
            }
            fpsCount++;
        }

        #endregion

        #endregion

        /// <summary>
        /// The Rendering and FullScreenChanged events belong to the application, not this page, so
        /// they are removed here. Response is detached before procEnd, so shutdown output from main
        /// no longer reaches main_Response.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            CompositionTarget.Rendering -= CompositionTarget_Rendering;
            Application.Current.Host.Content.FullScreenChanged -= Content_FullScreenChanged;
            C_TILECONTAINER.Clear();
            main.UnregisterDataMan();
            main.Response -= new CSystemControl.DeviceEventSink(main_Response);
            main.procEnd();
        }

        /// <summary>
        /// Child-control events and main.Response are attached before procStart. This lets
        /// responses raised while main starts reach main_Response.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            Application.Current.Host.Content.FullScreenChanged += new System.EventHandler(Content_FullScreenChanged);
            CompositionTarget.Rendering += CompositionTarget_Rendering;
            C_CameraTree.LiveChannelSelect += new LiveChannelSelected(C_CameraTree_LiveChannelSelect);
            C_CameraTree.SetupCameraSelect += new CameraSelected(C_CameraTree_SetupCameraSelect);
            C_CameraTree.LiveCameraSelect += new CameraSelected(C_CameraTree_LiveCameraSelect);
            C_CameraTree.Drop += new Droped(C_CameraTree_Drop);
            C_CameraTree.Drag += new Dragging(C_CameraTree_Drag);
            C_SAVE.saveExecute += new saveExecuted(C_SAVE_saveExecute);
            C_DIVISION.divisionChange += new divisionChanged(C_DIVISION_divisionChange);
            C_PTZ.PTZExecute += new PTZCommand(C_PTZ_PTZExecute);
            C_PTZ.PTZAutoExecute += new PTZAutoCommand(C_PTZ_PTZAutoExecute);
            C_PTZ.MenuExcute += new MenuCommand(C_PTZ_MenuExcute);
            C_PTZ.ShowPreset += new ShowPresetControl(C_PTZ_ShowPreset);
            C_PRESET.PresetExecute += new PRESETControl.PresetCommand(C_PRESET_PresetExecute);
            C_TIMECHANGE.timeChange += new timeChanged(C_TIMECHANGE_timeChange);
            C_SEQ.seqExecute += new seqExecuted(C_SEQ_seqExecute);
            C_TILECONTAINER.cmdExecute += new cmdExcuted(C_TILECONTAINER_cmdExecute);
            C_TILECONTAINER.TileMove += new WEB_CLIENT_CC_GridCanvas.TileMoved(C_TILECONTAINER_TileMove);
            C_VOLUME.muteChange += new muteChanged(C_VOLUME_muteChange);
            C_VOLUME.volumeChange += new volumeChanged(C_VOLUME_volumeChange);
            btnAllAlarm.Click += new RoutedEventHandler(btnAllAlarm_Click);
            main.Response += new CSystemControl.DeviceEventSink(main_Response);
            main._mode = UI_MODE.LIVE;
            main.procStart();//카메라 리스트를 받기시작함
        }

        #region 사용자 설정

        /// <summary>
        /// Creates an empty marker file whose name carries the count, zero-padded below 10. For
        /// example, 7 gives AppOpened_07 and 12 gives AppOpened_12.
        /// </summary>
        public void OpenAppCountSave(int count)
        {
            string tempcount = string.Empty;
            IsolatedStorageFile isFile = IsolatedStorageFile.GetUserStoreForApplication();
            if (count < 10)
            {
                tempcount = "0" + count.ToString();
            }
            else
            {
                tempcount = count.ToString();
            }
            string fileName = string.Format("AppOpened_{0}", tempcount);
            isFile.CreateFile(fileName);
        }

        /// <summary>
        /// Parses the number after the underscore in the first marker file, so AppOpened_07 returns
        /// 7. With no marker file, fileNames[0] throws. MultiOpenCheck tells whether one exists.
        /// </summary>
        public int OpenedAppCount()
        {
            IsolatedStorageFile isFile = IsolatedStorageFile.GetUserStoreForApplication();
            string[] fileNames = isFile.GetFileNames("AppOpened_*");
            string fileName = fileNames[0];
            string[] splitFileName = fileName.Split('_');
            int OpenCount = Convert.ToInt32(splitFileName[1]);
            return OpenCount;
        }

        /// <summary>
        /// Replaces the first marker with one holding the count minus one. For example,
        /// AppOpened_03 becomes AppOpened_2. A count of 0 only deletes the marker, so
        /// MultiOpenCheck then returns false.
        /// </summary>
        public void CloseAppCount()
        {
            IsolatedStorageFile isFile = IsolatedStorageFile.GetUserStoreForApplication();
            string[] fileNames = isFile.GetFileNames("AppOpened_*");
            if (fileNames.Length != 0)
            {
                string fileName = fileNames[0];
                string[] splitFileName = fileName.Split('_');
                int CloseCount = Convert.ToInt32(splitFileName[1]);
                isFile.DeleteFile(fileName);
                if (CloseCount >= 1)
                {
                    CloseCount--;
                    string newFileName = string.Format("AppOpened_{0}", CloseCount.ToString());
                    IsolatedStorageFileStream createFile = new IsolatedStorageFileStream(newFileName, System.IO.FileMode.Create, isFile);
                }
            }
        }

        /// <summary>
        /// Returns true when at least one AppOpened_ marker file exists in the application store.
        /// </summary>
        public bool MultiOpenCheck()
        {
            bool isRetval = false;
            IsolatedStorageFile isFile = IsolatedStorageFile.GetUserStoreForApplication();
            string[] fileNames = isFile.GetFileNames("AppOpened_*");
            if (fileNames.Length == 0)
            {
                isRetval = false;
            }
            else
            {
                isRetval = true;
            }
            return isRetval;
        }
        #endregion

        #region [] 값 설정
        /// <summary>
        /// Reassigned to the site-scoped settings in each method before use.
        /// </summary>
        IsolatedStorageSettings CookieSettings;
        public void SaveLoginInfoData(params string[] KeyAndValue)
        {
            try
            {
                CookieSettings = IsolatedStorageSettings.SiteSettings;
                string key = string.Empty;
                string value = string.Empty;
                foreach (string cookieData in KeyAndValue)
                {
                    string[] splitcookieData = cookieData.Split('/');
                    key = splitcookieData[0];
                    value = splitcookieData[1];
                    try
                    {
                        CookieSettings[key] = value;
                    }
                    catch (Exception)
                    {
                        CookieSettings.Add(key, value);
                    }
                }
                LoadLoginIngoData();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Returns IP, Port, ID and PW in that fixed order, so callers read by position. A missing
        /// key gives "". A stored value that is not a string gives null through the as cast.
        /// </summary>
        public List<string> LoadLoginIngoData()
        {
            try
            {
                CookieSettings = IsolatedStorageSettings.SiteSettings;
                List<string> LoginInfoList = new List<string>();
                string id;
                string getIP;
                try
                {
                    getIP = CookieSettings["IP"] as string;
                }
                catch (Exception ex)
                {
                    getIP = "";
                }
                string getPort;
                try
                {
                    getPort = CookieSettings["Port"] as string;
                }
                catch (Exception ex)
                {
                    getPort = "";
                }
                try
                {
                    id = CookieSettings["ID"] as string;
                }
                catch (Exception ex)
                {
                    id = "";
                }
                string pw;
                try
                {
                    pw = CookieSettings["PW"] as string;
                }
                catch (Exception ex)
                {
                    pw = "";
                }
                LoginInfoList.Add(getIP);
                LoginInfoList.Add(getPort);
                LoginInfoList.Add(id);
                LoginInfoList.Add(pw);
                return LoginInfoList;
            }
            catch (Exception ex)
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Removes the four login keys. Removing a key that is not present does not throw.
        /// </summary>
        public void DeleteLoginInfoData()
        {
            try
            {
                CookieSettings = IsolatedStorageSettings.SiteSettings;
                CookieSettings.Remove("IP");
                CookieSettings.Remove("Port");
                CookieSettings.Remove("ID");
                CookieSettings.Remove("PW");
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Posts the form to Login.aspx on the same scheme, host and port that served the
        /// application. Escaping keeps &amp; and = inside values from splitting fields, and null
        /// becomes empty. The completion handler does nothing with the response.
        /// </summary>
        public void SetSession(string ID, string Passwd)
        {
            WebClient webClient = new WebClient();
            string BaseHREF = string.Format("{0}:{1}", Application.Current.Host.Source.Host, Application.Current.Host.Source.Port);

            string LoginUrl = string.Format("{0}://{1}/Login.aspx", Application.Current.Host.Source.Scheme, BaseHREF);
            string Variable = string.Format("ID={0}&PW={1}", Uri.EscapeDataString(ID ?? string.Empty), Uri.EscapeDataString(Passwd ?? string.Empty));
            Uri requestUrl = new Uri(LoginUrl);

            webClient.Headers["Content-Type"] = "application/x-www-form-urlencoded";
            webClient.UploadStringCompleted += (sender1, e1) =>
            {
            };
            webClient.UploadStringAsync(requestUrl, "POST", Variable);
        }
        #endregion

        #region 표준 UI 조작

        /// <summary>
        /// Joins all pairs into one string, each followed by the ↕ separator, and assigns it to
        /// document.cookie. For example, ("A/1", "B/2") gives "A/1↕B/2↕".
        /// </summary>
        public static void Application_SetCookie(params string[] KeyAndValue)
        {
            String key = String.Empty;
            String value = String.Empty;
            String str = String.Empty;

            DateTime expiredate = DateTime.Now + TimeSpan.FromDays(1.0);

            foreach (string tempstr1 in KeyAndValue)
            {
                string[] splittemp = tempstr1.Split('/');
                key = splittemp[0];
                value = splittemp[1];
                str += (key + "/" + value + "↕");
            }

            HtmlPage.Document.SetProperty("cookie", str);
        }

        /// <summary>
        /// Splits document.cookie on ↕ and, for each key in order, adds the segment after the first
        /// '/' of every entry starting with "key/". A missing key adds nothing, so the result can
        /// be shorter than Keys.
        /// </summary>
        public List<string> Application_GetCookie(params string[] Keys)
        {
            string key = string.Empty;
            String[] cookies = HtmlPage.Document.Cookies.Split('↕');

            List<string> retcookie = new List<string>();

            foreach (string cookieKey in Keys)
            {
                key = cookieKey + "/";
                for (int i = 0; i < cookies.Length; i++)
                {
                    string cookie = cookies[i].Trim();
                    if (cookie.StartsWith(key))
                    {
                        String[] splitcookie = cookie.Split('/');
                        if (splitcookie.Length >= 2)
                        {
                            retcookie.Add((splitcookie[1]).ToString());
                        }
                    }
                }
            }
            return retcookie;
        }

        /// <summary>
        /// Builds the same ↕-joined string as Application_SetCookie, but each entry gets an expires
        /// attribute formatted with "R" (RFC 1123).
        /// </summary>
        public void Application_DeleteCookie(params string[] KeyAndValue)
        {
            string key = string.Empty;
            string value = string.Empty;
            string str = string.Empty;
            DateTime expiredate = new DateTime(2008, 5, 1, 8, 30, 52);

            foreach (string cookieData in KeyAndValue)
            {
                string[] splitcookieData = cookieData.Split('/');
                key = splitcookieData[0];
                value = splitcookieData[1];
                str += (key + "/" + value + ";expires=" + expiredate.ToString("R") + "↕");
            }

            HtmlPage.Document.SetProperty("cookie", str);
        }

        /// <summary>
        /// Record, setup and live are forwarded to main with false. About calls the page script
        /// function clickMenuAbout with a version string. If that function is missing, m is null
        /// and InvokeSelf throws.
        /// </summary>
        private void C_TOPMENU_modeChange(object sender, UI_MODE mode)
        {
            switch (mode)
            {
                case UI_MODE.RECORD:
                case UI_MODE.SETUP:
                case UI_MODE.LIVE:
                    main.procModeChange(mode, false);
                    break;
                case UI_MODE.ABOUT:
                    {
                        string version = "1.30";
                        ScriptObject m = (ScriptObject)HtmlPage.Window.GetProperty("clickMenuAbout");
                        m.InvokeSelf(version);
                    }
                    break;
            }
        }

        private void C_TOPMENU_alarmClicked()
        {
            main.AllEventConfirm();
        }

        #region Tree

        #region 이벤트

        #region intents
        private void C_PTZ_PTZExecute(object sender, PTZ_CMD cmd)
        {
            main.PTZControl(cmd);
        }

        /// <summary>
        /// The bool is passed through unchanged to whichever of main's scan, pattern, autopan or
        /// tour methods matches the action.
        /// </summary>
        private void C_PTZ_PTZAutoExecute(object sender, PTZ_ACTIONS commander, bool action)
        {
            switch (commander)
            {
                case PTZ_ACTIONS.SCAN:
                    main.ScanControl(action);
                    break;
                case PTZ_ACTIONS.PATTERN:
                    main.PatternControl(action);
                    break;
                case PTZ_ACTIONS.AUTOPAN:
                    main.AutopanControl(action);
                    break;
                case PTZ_ACTIONS.TOUR:
                    main.TourControl(action);
                    break;
            }
        }

        private void C_PTZ_MenuExcute(object sender, MENU_DIRECTION command)
        {
            main.MenuControl(command);
        }

        /// <summary>
        /// Asks main for the preset list, then opens the grid. The grid is filled when the
        /// RET_RECORDER_GET_RECC_PRESET_LIST case calls C_PRESET.GetPresetList.
        /// </summary>
        private void C_PTZ_ShowPreset()
        {
            main.GetPresetList();            
            C_PRESET.OpenGrid();
        }

        /// <summary>
        /// Queued on the Dispatcher because it is called from inside main_Response during tile
        /// selection.
        /// </summary>
        private void ClosePreset()
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                C_PRESET.CloseGrid();
            });
        }

        private void C_PRESET_PresetExecute(object sender, string action, int idx, string presetName)
        {
            main.PresetControl(action, idx, presetName);
        }

        void C_CameraTree_SetupCameraSelect(Object sender, int CameraID)
          {
          }
        void C_CameraTree_LiveChannelSelect(Object sender, int uid)
          {
            main.procChannelSelect(uid);
          }
        /// <summary>
        /// Null event args mean the drag ended with no drop point, so only the cursor is hidden. A
        /// tile index above 0 means the pointer is over a tile. The selected camera is then dropped
        /// there and the layout saved.
        /// </summary>
        void C_CameraTree_Drop(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
            {
                customCursor.Hidden();
                return;
            }

            int nTileID = C_TILECONTAINER.GetTileIndex(e);
            if (nTileID > 0)
            {
                int nCameraID = C_CameraTree.GetSelectCameraID();
                main.procDropTile(nTileID, nCameraID);
                main.SetSaveCurrentTileInfo();
            }
            customCursor.Hidden();
        }
        /// <summary>
        /// The position is taken relative to csLayoutRoot, the same panel the cursor was added to,
        /// so it tracks the pointer.
        /// </summary>
        void C_CameraTree_Drag(object sender, MouseEventArgs e)
        {
            customCursor.Show();
            customCursor.MoveTo(e.GetPosition(csLayoutRoot));
        }
        void C_CameraTree_LiveCameraSelect(Object sender, int cameraID)
        {
            main.procLiveSelect(cameraID);
        }
        #endregion

        #region [] 볼륨

        /// <summary>
        /// The volume argument is not forwarded, because SetVolume takes no value.
        /// </summary>
        private void C_VOLUME_volumeChange(object sender, double volume)
        {
            C_TILECONTAINER.SetVolume();
        }

        private void C_VOLUME_muteChange(object sender)
        {
            C_TILECONTAINER.SetMute();
        }
        #endregion

        #region [] 시간 조절

        private void C_TIMECHANGE_timeChange(object sender, TIME_MODE option)
        {
            main.procTimeModeChange(option);
        }

        #endregion

        #region [] 분할 조절

        /// <summary>
        /// The three split modes go to main, which reports back through RET_DIVISION_UPDATE. FULL
        /// toggles full screen instead. In RECORD mode the controls are also set directly.
        /// </summary>
        private void C_DIVISION_divisionChange(object sender, DIVISION_MODE mode)
        {
            switch (mode)
            {
                case DIVISION_MODE.v1:
                    main.procDivisionChange(DIVISION_MODE.v1);
                    break;
                case DIVISION_MODE.v2x2:
                    main.procDivisionChange(DIVISION_MODE.v2x2);
                    break;
                case DIVISION_MODE.v3x3:
                    main.procDivisionChange(DIVISION_MODE.v3x3);
                    break;
                case DIVISION_MODE.FULL:
                    FullScreenProc();
                    break;
            }
            if (_mode == UI_MODE.RECORD)
            {
                C_DIVISION.SetDivision(mode);
                C_TILECONTAINER.SetDivision(mode);
            }
        }

        #endregion

        #region [] 타일 메누
        /// <summary>
        /// Commands that change the tile layout are followed by SetSaveCurrentTileInfo. AREAZOOM
        /// expects eight ints in arg. PAN expects three uints, the first two cast to int.
        /// </summary>
        private void C_TILECONTAINER_cmdExecute(object sender, CONTAINNER_CMD cmd, int tileID, object arg)
        {
            switch (cmd)
            {
                case CONTAINNER_CMD.MAXIMIZE:
                    main.SetSaveCurrentTileInfo();
                    break;
                case CONTAINNER_CMD.MINIMIZE:
                    main.SetSaveCurrentTileInfo();
                    break;
                case CONTAINNER_CMD.SELECT:
                    main.SelectTile(tileID, false);
                    main.SetSaveCurrentTileInfo();
                    break;
                case CONTAINNER_CMD.DELETE:
                    main.procTileDelete(tileID);
                    main.SetSaveCurrentTileInfo();
                    break;
                case CONTAINNER_CMD.AREAZOOM:
                    {
                        int[] AreaInfo = (int[])arg;
                        main.PowerPTZ_AreaZoom(AreaInfo[0], AreaInfo[1], AreaInfo[2], AreaInfo[3], AreaInfo[4], AreaInfo[5], AreaInfo[6], AreaInfo[7]);
                    }
                    break;
                case CONTAINNER_CMD.ZOOM1X:
                    main.PowerPTZ_Zoom1x();
                    break;
                case CONTAINNER_CMD.PAN:
                    {
                        uint[] mouseInfo = (uint[])arg;
                        main.PowerPTZ((int)mouseInfo[0], (int)mouseInfo[1], mouseInfo[2]);
                    }
                    break;
                case CONTAINNER_CMD.REFRESH:
                    {
                        main.procTileRefresh(tileID);
                        main.SetSaveCurrentTileInfo();
                    }
                    break;
                case CONTAINNER_CMD.RET_EVENT_CONFIRM:
                    {
                        int eventCode = (int)arg;
                        main.procEventConfirm(tileID, eventCode);
                    }
                    break;
                case CONTAINNER_CMD.RET_SEARCH_COMPLETE:
                    {
                        int multiplerate = (int)arg;
                        main.procSearchComplete(tileID, multiplerate);
                    }
                    break;
                // Turning activation off puts main into one-tile mode, and RET_ON_ACTIVATE takes
                // it out again.
                case CONTAINNER_CMD.RET_OFF_ACTIVATE:
                    main.IsOneTileMode = true;
                    break;
                case CONTAINNER_CMD.RET_ON_ACTIVATE:
                    main.IsOneTileMode = false;
                    break;
            }
        }

        private void C_TILECONTAINER_TileMove(object sender)
        {
            main.procTileMove();
        }

        #endregion
        #endregion

        #endregion

        #endregion

        #region [] SEQ
        #region Event
        /// <summary>
        /// Play, next and previous map to main.procSequence, procNext and procPrevious. Any other
        /// SEQ_CMD value does nothing.
        /// </summary>
        private void C_SEQ_seqExecute(object sender, SEQ_CMD cmd)
        {
            switch (cmd)
            {
                case SEQ_CMD.PLAY:
                    main.procSequence();
                    break;
                case SEQ_CMD.NEXT:
                    main.procNext();
                    break;
                case SEQ_CMD.PREV:
                    main.procPrevious();
                    break;
            }
        }
        #endregion
        #endregion
    }
}
