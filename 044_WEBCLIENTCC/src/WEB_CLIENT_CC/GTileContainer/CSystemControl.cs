/*
 * Bridges the DataMan connection and the shared StreamBuffers and TileInfos singletons to the UI
 * through one Response event, which carries a UI_RESPONSE code and an optional payload.
 * RegisterDataMan stores the DataMan, subscribes to recording and tile notifications, and starts
 * two background threads; UnregisterDataMan undoes this in an order that stops any recording and
 * closes media before the DataMan reference is cleared. The constructor starts a frame timer and a
 * one-minute auto-refresh timer. Camera change records arrive at procCameraEvent, which reopens,
 * closes or deletes tiles and reports object changes. Camera alarms are held in _eventCameras
 * until confirmed by camera and type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Resources;
using DataMan;
using WEB_CLIENT_CC.SearchControls;
using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.TreeView;
using System.Windows.Threading;
using System.Windows.Controls.DataVisualization.Charting;
using Microsoft.Expression.Drawing.Core;
using DataMan.Utility;
using WEB_CLIENT_CC.NotifyListbox;
using WEB_CLIENT_CC.SearchControls.TrackBar;
using CommonClassLibrary.CommonWindow;
using WEB_CLIENT_CC.Instances;
using WEB_CLIENT_CC.GEvent;
using WEB_CLIENT_CC.MediaManager;
using WEB_CLIENT_CC.AviStreamClass;
using DataMan.Headers;
using DataMan.Structs;
using DataMan.Enumerations;
using CommonClassLibrary;
using LangLib_SL;


namespace WEB_CLIENT_CC.GTileContainer {
    public partial class CSystemControl {

        /// <summary>
        /// Every notification to the UI goes through Response; UIEventArgs.Description says what
        /// happened, and Data holds a tile ID, an int array, a message string, a bool or a camera
        /// object depending on that code.
        /// </summary>
        public delegate void DeviceEventSink(object sender, UIEventArgs e);
        public event DeviceEventSink Response;

        /// <summary>
        /// Fixed server group passed to DataMan when asking for the cameras a user group may see.
        /// </summary>
        public const int _ServerGroupID = 2;
        private const int _defualtLiveSource = 0;

        private bool _IsConnect = false;
        private bool _IsObjectListOK = false;
        private DataMan.DataMan dm = null;

        /// <summary>
        /// Nine-slot per-index state arrays follow; this one starts all false and _firstFrame
        /// starts all true.
        /// </summary>
        public bool[] _isRunning = new bool[9] { false, false, false, false, false, false, false, false, false };
       
        private bool[] _firstFrame = new bool[9] { true, true, true, true, true, true, true, true, true};
        private double[] _fps = new double[9];
        private double[] _displayFps = new double[9];
        private TimeSpan[] _date = new TimeSpan[9];
        private int[] _counter = new int[9];
        private int[] _fcounter = new int[9];
        private double[] _disframerate = new double[9];
        private TimeSpan[] _pretime = new TimeSpan[9];
        private long[] _preRecTimeHighplusLow = new long[9];

        private bool[] _IsIFrame = new bool[9];
        /// <summary>
        /// Counts auto-refresh ticks, one per minute, since the last refresh;
        /// _AutoRefreshTimer_Tick reads it and resets it.
        /// </summary>
        public int _tick_everymin = 0;
        private bool[] _IsDropPframe = new bool[9];
        private int[] _countFpsMode = new int[9];
        private byte[] mjpegheader = new byte[] { 0xff, 0xd8, 0xff };

        private object _thisLock = new object();
        /// <summary>
        /// preSeq and _thisLock are shared state; procCameraEvent holds _thisLock for its whole
        /// body.
        /// </summary>
        private Dictionary<int, int> preSeq = new Dictionary<int, int>();
        private uint _profile = 1;

        private DispatcherTimer Record_Stoptimer;
        private DispatcherTimer _RecordingTimer = new DispatcherTimer();

        private uint _syncRequired;
        private sbyte _pspeed;
        private int _recIndex;
        private TIME_MODE _timemode;

        private WEB_CLIENT_CC.SearchControls.SearchTimeRecordDateResponeTimer timer = WEB_CLIENT_CC.SearchControls.SearchTimeRecordDateResponeTimer.Instance();
        private List<int> DaySearchSeqList = new List<int>();
        private List<int> TimeSearchSeqList = new List<int>();
        private byte[] SearchMonthRecordDateTimeData = new byte[31];
        private int SearchCurrentCount;
        private int CurrentSelectedTileSearchDateTime;
        private int SearchCameraListCurrentCount;
        private bool _SearchAuthority;
        private int IsRecordDateTimeData;
        private System.Threading.Timer endtimer;

        /// <summary>
        /// Camera UIDs treated as currently activated; procCameraEvent uses membership here to tell
        /// an added camera from a modified or deleted one.
        /// </summary>
        private List<uint> _activateCameraIDList = new List<uint>();
        public int maxChannel = 0;
        public uint _useruid = 0;
        public int _userPermission = 0;
        /// <summary>
        /// Unconfirmed camera alarms, one entry per camera and event type, filled by EventHappen
        /// and emptied by EventConfirm or AllEventConfirm.
        /// </summary>
        private List<CEvent> _eventCameras = new List<CEvent>();
        public UI_MODE _mode;
        private DIVISION_MODE _divisionmode;
        private int _CurrentScreenMode;
        public int _SelectedTileID;
        /// <summary>
        /// _SeqTimer gets its Tick handler in the constructor but is neither given an interval nor
        /// started there.
        /// </summary>
        private DispatcherTimer _SeqTimer;
        private DispatcherTimer _frameTimer;
        private DispatcherTimer _AutoRefreshTimer;
        private int _SequenceTime;
        private int _defaultSequenceTime = 10;

        private bool _Sequencing = false;
        private bool _preSequencing = false;
        private int _CurSequenceTime;
        private WEB_RES_TIMEZONE_INFO _timezone_info = new WEB_RES_TIMEZONE_INFO();
        private bool isOneTileMode = false;

        private DIVISION_MODE _Live_preDivisionMode = DIVISION_MODE.MODE_4;
        /// <summary>
        /// Camera ID per slot for the saved live layout; -1 means no camera, and all nine slots
        /// start at -1.
        /// </summary>
        private int[] _Live_preTileCamerainfo = new int[9] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
        private int _Live_preSelectTile;
  
        /// <summary>
        /// Null until RegisterDataMan runs and null again after UnregisterDataMan.
        /// </summary>
        public DataMan.DataMan DM {
            get {
                return dm;
            }
        }

        /// <summary>
        /// Hooks a check onto the wait window's timer; on each check the window stops once an
        /// I-frame has been reported through Instance_RecordIframe, and the flag is then cleared so
        /// the next wait begins false. Each call adds another handler to TimerCheckEvent.
        /// </summary>
        private void RecordStopTimer_Start(CommonClassLibrary.CommonWindow.WaitWindow _WaitWindow) {
            _WaitWindow.WaitTimerStart();
            _WaitWindow.TimerCheckEvent +=
                (s, dispatchTimer) => {
                    _WaitWindow.IsTimerStop = IsRecordIframeInput;
                    if (_WaitWindow.IsTimerStop) {
                        _WaitWindow.WaitTimerStop();
                        IsRecordIframeInput = false;
                    }
                };
        }

        public bool IsOneTileMode {
            get {
                return isOneTileMode;
            }

            set {
                isOneTileMode = value;
            }
        }

        /// <summary>
        /// The frame timer ticks every 5 ms and the auto-refresh timer every minute, both on the
        /// dispatcher thread, from the moment the object is built, even before a DataMan is
        /// registered.
        /// </summary>
        public CSystemControl(){
            _frameTimer = new DispatcherTimer();
            _frameTimer.Tick += new EventHandler(_frameTimer_Tick);
            _frameTimer.Interval = TimeSpan.FromMilliseconds(5);
            _frameTimer.Start();

            _AutoRefreshTimer = new DispatcherTimer();
            _AutoRefreshTimer.Tick += new EventHandler(_AutoRefreshTimer_Tick);
            _AutoRefreshTimer.Interval = TimeSpan.FromMinutes(1);
            _AutoRefreshTimer.Start();

            _SeqTimer = new DispatcherTimer();
            _SeqTimer.Tick += new EventHandler(_SeqTimer_Tick);
        }
        /// <summary>
        /// Runs once a minute and decides whether to auto-refresh. Memory is first read without a
        /// collection, and a forced collection happens only when that reading is above the
        /// threshold, so the second reading is the one compared below.
        /// </summary>
        private void _AutoRefreshTimer_Tick(object sender, EventArgs e){
            long totalmemory = GC.GetTotalMemory(false);
            if (totalmemory > 19000000){
                totalmemory = GC.GetTotalMemory(true);
            }

            // Precedence reads as ((media count high OR memory high) AND at least 10 ticks) OR
            // more than 480 ticks. For example, memory at 20,000,000 with _tick_everymin at 5 does
            // nothing, the same memory at 10 refreshes, and at 481 a refresh is due whatever the
            // memory. The refresh is skipped while any tile is recording (GetRecordingTileID
            // returns 0 when none is), and the counter keeps rising until it can run.
            if ((Usage.Instance.MediaSourceCount > 155520 || totalmemory > 19000000) && _tick_everymin >= 10 || _tick_everymin > 480){
                int recordingtileID = TileInfos.Instance.GetRecordingTileID();
                if (recordingtileID == 0){
                    procAutoRefresh();
                    _tick_everymin = 0;
                }
            }
            _tick_everymin++;
        }
        /// <summary>
        /// dm must be set before the subscriptions and threads start, because the handlers and tick
        /// loops wired here call into it.
        /// </summary>
        public void RegisterDataMan(DataMan.DataMan dataMan) {
            dm = dataMan;
            StreamBuffers.Instance.RecordStart += new RecordStarted(Instance_RecordStart);
            StreamBuffers.Instance.RecordStop += new RecordStoped(Instance_RecordStop);
            StreamBuffers.Instance.RecordTime += new RecordTimechanged(Instance_RecordTime);
            StreamBuffers.Instance.RecordIframe += new RecordIframeInput(Instance_RecordIframe);

            TileInfos.Instance.TileInfoChange += new TileInfos.TileInfoChangeHandler(Instance_TileInfoChange);
            TileInfos.Instance.TileEvent += new TileInfos.TileEventHandler(Instance_TileAutoPaused);
            //add h264 
            System.Threading.Thread Tim = new System.Threading.Thread(H264timer_Tick);
            Tim.IsBackground = true;
            Tim.Name = "[WEB][LIVE] H264timer_Tick";
            Tim.Start();

            System.Threading.Thread Tim2 = new System.Threading.Thread(Audiotimer_Tick);
            Tim2.IsBackground = true;
            Tim2.Name = "[WEB][LIVE] Audiotimer_Tick";
            Tim2.Start();
        }

        /// <summary>
        /// Removing a freshly built delegate works because delegates compare equal by target and
        /// method. Record handlers are detached first, then any active recording is stopped and
        /// every medium closed while dm is still set, and dm is cleared last so no handler is left
        /// to call into a null DataMan.
        /// </summary>
        public void UnregisterDataMan() {
            StreamBuffers.Instance.RecordStart -= new RecordStarted(Instance_RecordStart);
            StreamBuffers.Instance.RecordStop -= new RecordStoped(Instance_RecordStop);
            StreamBuffers.Instance.RecordTime -= new RecordTimechanged(Instance_RecordTime);
            StreamBuffers.Instance.RecordIframe -= new RecordIframeInput(Instance_RecordIframe);

            if (TileInfos.Instance.IsRecording()){
                procRecordStop(TileInfos.Instance.GetRecordingTileID());
            }

            SetAllMediaClose();

            TileInfos.Instance.TileInfoChange -= new TileInfos.TileInfoChangeHandler(Instance_TileInfoChange);
            TileInfos.Instance.TileEvent -= new TileInfos.TileEventHandler(Instance_TileAutoPaused);
            dm = null;
        }

        /// <summary>
        /// Reacts to tile events from TileInfos. MEDIA_FAIL pauses a tile that has a media ID of 0
        /// or more. MEDIA_OPEN opens the stream for the tile's camera. trackID defaults to -1 when
        /// the sender omits it.
        /// </summary>
        private void Instance_TileAutoPaused(object sender, TileInfo tileinfo,TILE_FIRE fire,int trackID = -1) {
            switch (fire){
                case TILE_FIRE.MEDIA_FAIL:
                    if (tileinfo._mediaID >= 0){
                        IsRecordIframeInput = false;
                        // Both speeds are zeroed so the tile is left with no remembered play
                        // speed.
                        tileinfo.m_nPrePlaySpeed = 0;
                        tileinfo.m_nPlaySpeed = 0;
                        
                        if(_SelectedTileID == tileinfo._tileID){                            
                            // Only the selected tile sends control requests, with commands 1 and
                            // then 4 at the last frame time, followed by a refresh of the selected
                            // tile's play state. Other tiles just reset their speed and report.
                            dm.RequestMediaControl(tileinfo._mediaID,1,(int)tileinfo.m_nLastFrameTime,_recIndex,0,_syncRequired,trackID);
                            
                            dm.RequestMediaControl(tileinfo._mediaID,4,(int)tileinfo.m_nLastFrameTime,_recIndex, 0, _syncRequired, trackID);

                            GetSelectedTileVideoPlayState(tileinfo._tileID, 1, 0);
                        }
                        
                        if (Response != null){
                            UIEventArgs e = new UIEventArgs();
                            e.Description = UI_RESPONSE.AUTOPAUSE_OK;
                            e.Data = tileinfo._tileID;
                            Response(this,e);
                        }
                    }
                    break;
                case TILE_FIRE.MEDIA_OPEN:
                    {
                        IsRecordIframeInput = false;
                        uint avliableSource = (uint)GetLiveSource((uint)tileinfo._cameraID);
                        bool audio = tileinfo._isAudio;
                        // Media IDs are zero-based tile IDs, so tile 1 opens media 0 and tile 9
                        // opens media 8.
                        tileinfo._mediaID = tileinfo._tileID - 1;
                        // A new sequence number goes with each open request, and the tile keeps it
                        // only when DataMan returns TRUE. FALSE and UNDEFINED leave the tile's
                        // sequence list unchanged.
                        ushort seq = Seq.Increment();
                        int ret = dm.RequestMediaOpen(tileinfo._mediaID, 2,
                                                    (uint)tileinfo._cameraID, avliableSource,
                                                    tileinfo.MediaType, 0, 0, 0, trackID, audio, 0, seq);

                        switch ((TriState)ret) {
                            case TriState.FALSE:
                                break;
                            case TriState.TRUE:
                                tileinfo.AddSeq(seq);
                                break;
                            case TriState.UNDEFINED:
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Every tile change raises TILEINFO_CHANGED, and a change to the selected tile also raises
        /// SELECTTILE_CHANGED. Both carry [selected tile ID, 0], not the ID of the changed tile.
        /// </summary>
        private void Instance_TileInfoChange(object sender, TileInfo tileinfo) {
            if (Response != null) {
                UIEventArgs e = new UIEventArgs();
                e.Description = UI_RESPONSE.TILEINFO_CHANGED;
                e.Data = new int[] { this._SelectedTileID, 0 };
                Response(this, e);
            }

            if (this._SelectedTileID == tileinfo._tileID && Response != null) {
                UIEventArgs e = new UIEventArgs();
                e.Description = UI_RESPONSE.SELECTTILE_CHANGED;
                e.Data = new int[] { this._SelectedTileID, 0 };
                Response(this, e);
            }
        }

        /// <summary>
        /// Passes the elapsed recording time in milliseconds from StreamBuffers straight to the UI.
        /// </summary>
        private void Instance_RecordTime(object sender, uint milisecond) {
            if (Response != null) {
                UIEventArgs e = new UIEventArgs();
                e.Description = UI_RESPONSE.RECORDTIME;
                e.Data = milisecond;
                Response(this, e);
            }
        }
       
       
        /// <summary>
        /// sender must be the boxed int tile ID, or the cast throws. The tile is marked stopped
        /// before any message. Each known stop code sends one translated message, STOP_RECORD_ERROR
        /// adds the text from StreamBuffers, and an unknown code sends none. RECORD_STOP is raised
        /// in every case.
        /// </summary>
        private void Instance_RecordStop(object sender,AVISAVE_EVENT code,string msg) {
            IsRecordIframeInput = false;
            int tileid = (int)sender;
            TileInfos.Instance.SetRecordStop(tileid);
            switch (code){
                case AVISAVE_EVENT.STOP_RECORD_OK:
                    if (Response != null){
                        UIEventArgs e = new UIEventArgs();
                        e.Description = UI_RESPONSE.MESSAGESHOW;
                        e.Data = MultilingualOperation.GetTransText("Recording is completed successfully.");
                        Response(this, e);
                    }
                    break;
                case AVISAVE_EVENT.STOP_RECORD_ERROR:
                    if (Response != null){
                        UIEventArgs e = new UIEventArgs();
                        e.Description = UI_RESPONSE.MESSAGESHOW;
                        e.Data = MultilingualOperation.GetTransText("Error. Recording is stopped.") + msg;
                        Response(this, e);
                    }
                    break;
                case AVISAVE_EVENT.STOP_RECORD_TIME_LIMIT:
                    if (Response != null){
                        UIEventArgs e = new UIEventArgs();
                        e.Description = UI_RESPONSE.MESSAGESHOW;
                        e.Data = MultilingualOperation.GetTransText("Recording time(10 minutes) is exceeded, Recording is completed successfully.");
                        Response(this, e);
                    }

                    break;
                case AVISAVE_EVENT.STOP_RECORD_HDD_LIMIT:
                    if (Response != null){
                        UIEventArgs e = new UIEventArgs();
                        e.Description = UI_RESPONSE.MESSAGESHOW;
                        e.Data = MultilingualOperation.GetTransText("HDD capacity is exceeded, Recording is completed successfully.");
                        Response(this, e);
                    }
                    break;
                case AVISAVE_EVENT.CHANGE_CODEC:
                    if (Response != null){
                        UIEventArgs e = new UIEventArgs();
                        e.Description = UI_RESPONSE.MESSAGESHOW;
                        e.Data = MultilingualOperation.GetTransText("Video codec has been changed, Recording is completed successfully.");
                        Response(this, e);
                    }
                    break;
                case AVISAVE_EVENT.CHANGE_RESOLUTION:
                    if (Response != null){
                        UIEventArgs e = new UIEventArgs();
                        e.Description = UI_RESPONSE.MESSAGESHOW;
                        e.Data = MultilingualOperation.GetTransText("Video resolution has been changed, Recording is completed successfully.");
                        Response(this, e);
                    }
                    break;
            }
            IsRecordstopcheck = true;
            if (Response != null) {
                UIEventArgs e = new UIEventArgs();
                e.Description = UI_RESPONSE.RECORD_STOP;
                Response(this, e);
            }
        }

        /// <summary>
        /// Set after each recording stop and cleared at each start.
        /// </summary>
        bool IsRecordstopcheck = false;
        /// <summary>
        /// sender is the tile ID as a boxed int, and TileInfos records that tile as recording
        /// before the UI hears RECORD_START.
        /// </summary>
        private void Instance_RecordStart(object sender) {
            int tileid = (int)sender;
            IsRecordstopcheck = false;
            TileInfos.Instance.SetRecordStart(tileid);
            if (Response != null) {
                UIEventArgs e = new UIEventArgs();
                e.Description = UI_RESPONSE.RECORD_START;
                Response(this, e);
            }
        }

        /// <summary>
        /// Set from StreamBuffers' I-frame notification and read by the RecordStopTimer_Start
        /// check. Media failure, media open and record stop clear it.
        /// </summary>
        private bool IsRecordIframeInput = false;
        private void Instance_RecordIframe(object sender,bool IsInput) {
            IsRecordIframeInput = IsInput;
            if (Response != null){
                UIEventArgs e = new UIEventArgs();
                e.Description = UI_RESPONSE.RECORDIFRAMEINPUT;
                e.Data = IsInput;
                Response(this, e);
            }
        }
        /// <summary>
        /// Only live mode records alarms. The entry is stored even when no notification follows,
        /// and the Contains check depends on how CEvent defines equality. A camera on a tile is
        /// reported with its tile ID only when the tile status is MEDIA_OK. A camera on no tile is
        /// reported with tile ID 0.
        /// </summary>
        private void EventHappen(int cameraID, int type) {
            if (_mode == UI_MODE.LIVE) {
                CEvent eobject = new CEvent();
                eobject.cameraID = cameraID;
                eobject.type = type;
                eobject.time = DateTime.Now.TimeOfDay;
                if (!_eventCameras.Contains(eobject)) {
                    _eventCameras.Add(eobject);
                }
                TileInfo _tileInfo = TileInfos.Instance.GetTileInfoToCameraID(cameraID);
                if (_tileInfo != null) {
                    if (_tileInfo._status == TILE_STATUS.MEDIA_OK) {
                        if (Response != null) {
                            UIEventArgs _Data = new UIEventArgs();
                            _Data.Description = UI_RESPONSE.DEVICE_EVENTHAPPEN;
                            _Data.Data = new int[] { _tileInfo._tileID, cameraID, type };
                            Response(this, _Data);
                        }
                    }
                } else {
                    if (Response != null) {
                        UIEventArgs _Data = new UIEventArgs();
                        _Data.Description = UI_RESPONSE.DEVICE_EVENTHAPPEN;
                        _Data.Data = new int[] { 0, cameraID, type };
                        Response(this, _Data);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every entry matching both camera and type. Indices are removed highest first so
        /// earlier ones don't shift: matches at 1 and 3 are removed as 3 and then 1.
        /// ALLEVENTCONFIRM is raised whenever the list ends up empty, including when it was already
        /// empty.
        /// </summary>
        private void EventConfirm(int cameraID, int type) {

            List<int> tempItemindex = new List<int>();
            for (int i = 0; i < _eventCameras.Count; i++) {
                if (_eventCameras[i].cameraID == cameraID && _eventCameras[i].type == type) {
                    tempItemindex.Add(i);
                }
            }
            tempItemindex.Reverse();
            foreach (int item in tempItemindex) {
                _eventCameras.RemoveAt(item);
            }
            if (_eventCameras.Count == 0) {
                if (Response != null) {
                    UIEventArgs _Data = new UIEventArgs();
                    _Data.Description = UI_RESPONSE.DEVICE_ALLEVENTCONFIRM;
                    Response(this, _Data);
                }
            }
        }

        public void AllEventConfirm() {
            _eventCameras.Clear();
            if (Response != null) {
                UIEventArgs _Data = new UIEventArgs();
                _Data.Description = UI_RESPONSE.DEVICE_ALLEVENTCONFIRM;
                Response(this, _Data);
            }
        }

        /// <summary>
        /// True when the camera has an unconfirmed alarm of any type.
        /// </summary>
        private bool IsEventCamera(int cameraID) {
            foreach (CEvent _e in _eventCameras) {
                if (_e.cameraID == cameraID) {
                    return true;
                }
            }
            return false;
        }

        public List<uint> GetAllAuthCamera(uint userGroupID) {

            return dm.GetAllAuthCamera(_ServerGroupID, userGroupID);
        }

        /// <summary>
        /// An unknown tile ID gives false.
        /// </summary>
        public bool IsEventCamerabyTileID(int tileID) {
            TileInfo info = TileInfos.Instance.GetTileInfoToTileID(tileID);
            if (info != null) {
                return IsEventCamera(info._cameraID);
            }
            return false;
        }

        /// <summary>
        /// Clears alarms of the given type for the camera on the tile and reports [tile ID, camera
        /// ID, type]. An unknown tile does nothing.
        /// </summary>
        public void procEventConfirm(int tileID, int type) {
            TileInfo info = TileInfos.Instance.GetTileInfoToTileID(tileID);
            if (info != null) {
                EventConfirm(info._cameraID, type);
                UIEventArgs _Data = new UIEventArgs();
                _Data.Description = UI_RESPONSE.DEVICE_EVENTCONFIRM;
                _Data.Data = new int[] { info._tileID, info._cameraID, type };
                Response(this, _Data);
            }
        }

        /// <summary>
        /// Handles one camera change record. Nothing happens while disconnected, and all processing
        /// runs under _thisLock. Event types 7 and 8 recount activations, clear four alarm types
        /// for the camera and raise OBJECTCHANGED. Type 9 updates any tile showing the camera, then
        /// reports the camera as added, modified or deleted.
        /// </summary>
        private void procCameraEvent(VNP_CAMERA changedCamera) {
            CAMERA_CHANGEINFO camInfo = CAMERA_CHANGEINFO.UNKNOWN;
            if (!_IsConnect) {
                return;
            }
            lock (this._thisLock) {

                switch (changedCamera.event_type) {
                    case 7:
                    case 8:
                        eventChangedActivatedCount();

                        EventConfirm((int)changedCamera.uid, 27);
                        EventConfirm((int)changedCamera.uid, 0);
                        EventConfirm((int)changedCamera.uid, 2);
                        EventConfirm((int)changedCamera.uid, 15);
                        if (Response != null) {
                            UIEventArgs _Data = new UIEventArgs();
                            _Data.Description = UI_RESPONSE.OBJECTCHANGED;
                            Response(this, _Data);
                        }
                        break;
                    case 9:
                        TileInfo tileinfo = TileInfos.Instance.GetTileInfoToCameraID((int)changedCamera.uid);
                        if (tileinfo != null) {
                            if (_mode == UI_MODE.LIVE) {
                                // Bit 0 of status set means the camera is usable. A tile stuck in
                                // a failed, lost, off, disconnected or covert state is closed and
                                // reopened. A covert camera is also reopened when the user lacks
                                // permission bit 8.
                                if ((changedCamera.status & 1) == 1) {
                                    switch (tileinfo._status) {
                                        case TILE_STATUS.MEDIA_FAILED:
                                        case TILE_STATUS.VIDEOLOSS:
                                        case TILE_STATUS.VIDEO_OFF:
                                        case TILE_STATUS.DISCONNECTED:
                                        case TILE_STATUS.COVERT: {
                                                RequestMediaClose(tileinfo._tileID);
                                                RequestMediaOpen(tileinfo._tileID, (int)changedCamera.uid, 1, 0, 0, 0, tileinfo._trackID);
                                            }
                                            break;
                                    }
                                    if (changedCamera.covert_on == 1 && (_userPermission & 8) == 0) {
                                        RequestMediaClose(tileinfo._tileID);
                                        RequestMediaOpen(tileinfo._tileID, (int)changedCamera.uid, 1, 0, 0, 0, tileinfo._trackID);
                                    }
                                } else {
                                    // With bit 0 clear, recording stops and the tile shows
                                    // VIDEO_OFF when video_on is 0, or DISCONNECTED otherwise.
                                    if (tileinfo._recording) {
                                        StreamBuffers.Instance.StopRecord(tileinfo._tileID);
                                    }
                                    if (changedCamera.video_on == 0) {
                                        tileinfo._status = TILE_STATUS.VIDEO_OFF;
                                        if (Response != null) {
                                            UIEventArgs _Data = new UIEventArgs();
                                            _Data.Description = UI_RESPONSE.MEDIA_VIDEO_OFF;
                                            _Data.Data = tileinfo._tileID;
                                            Response(this, _Data);
                                        }
                                    } else {
                                        tileinfo._status = TILE_STATUS.DISCONNECTED;
                                        if (Response != null) {
                                            UIEventArgs _Data = new UIEventArgs();
                                            _Data.Description = UI_RESPONSE.MEDIA_DISCONNECTED;
                                            _Data.Data = tileinfo._tileID;
                                            Response(this, _Data);
                                        }
                                    }

                                }
                            }
                            // An activate_index of 0 removes the camera's tile in any mode, after
                            // stopping its recording, and the saved tile layout is written
                            // afterwards.
                            if (changedCamera.activate_index == 0) {
                                if (tileinfo._recording) {
                                    StreamBuffers.Instance.StopRecord(tileinfo._tileID);
                                }
                                procTileDelete(tileinfo._tileID);
                                SetSaveCurrentTileInfo();
                            }
                        }
                        // Classification: a listed camera with is_activated above 0 is MODIFY, and
                        // a listed one with 0 is DELETE. An unlisted one above 0 is ADD. An
                        // unlisted one with 0 stays UNKNOWN and raises nothing.
                        if (_activateCameraIDList.Contains(changedCamera.uid)) {
                            if (changedCamera.is_activated > 0) {
                                camInfo = CAMERA_CHANGEINFO.MODIFY;
                            } else {
                                camInfo = CAMERA_CHANGEINFO.DELETE;
                            }
                        } else if (changedCamera.is_activated > 0) {
                            camInfo = CAMERA_CHANGEINFO.ADD;
                        }

                        switch (camInfo) {
                            case CAMERA_CHANGEINFO.UNKNOWN:
                                break;
                            case CAMERA_CHANGEINFO.ADD:
                                if (Response != null) {
                                    UIEventArgs _Data = new UIEventArgs();
                                    _Data.Description = UI_RESPONSE.OBJECTCHANGED;
                                    Response(this, _Data);
                                }
                                break;
                            case CAMERA_CHANGEINFO.DELETE:
                                // A deleted camera's activation count is refreshed and its alarms
                                // are cleared in the same way as for event types 7 and 8.
                                eventChangedActivatedCount();

                                EventConfirm((int)changedCamera.uid, 27);
                                EventConfirm((int)changedCamera.uid, 0);
                                EventConfirm((int)changedCamera.uid, 2);
                                EventConfirm((int)changedCamera.uid, 15);

                                if (Response != null) {
                                    UIEventArgs _Data = new UIEventArgs();
                                    _Data.Description = UI_RESPONSE.OBJECTCHANGED;
                                    Response(this, _Data);
                                }
                                break;
                            case CAMERA_CHANGEINFO.MODIFY:
                                CCameraObject camobject = new CCameraObject();
                                // The tile is looked up again instead of reusing the earlier
                                // result, because the steps above may have deleted it.
                                tileinfo = TileInfos.Instance.GetTileInfoToCameraID((int)changedCamera.uid);
                                camobject.cameraID = (int)changedCamera.uid;
                                camobject.status = GetTreestatusToVnpeUnitStatus(changedCamera.status, changedCamera.ptz_cap);
                                // The display name is the two-digit active index in brackets
                                // followed by the camera's name bytes, so index 5 with name
                                // "Lobby" gives "[05]Lobby".
                                camobject.cameraName = string.Format("[{0:D2}]", GetActiveIndexToCameraID((int)changedCamera.uid)) + ObjectByteArrayConverter.ByteArrayToString(changedCamera.name);
                                if (tileinfo != null) {
                                    camobject.IsClick = tileinfo._click;
                                    camobject.showtileID = tileinfo._showtileID;
                                    // Only audio_on equal to 1 enables audio for the tile.
                                    tileinfo._isAudio = (changedCamera.audio_on == 1) ? true : false;
                                    if (Response != null) {
                                        UIEventArgs _Data = new UIEventArgs();
                                        _Data.Description = UI_RESPONSE.TILEINFO_CHANGED;
                                        _Data.Data = new int[] { this._SelectedTileID, 0 };
                                        Response(this, _Data);
                                    }
                                    if (_SelectedTileID == tileinfo._tileID && Response != null) {
                                        UIEventArgs _Data = new UIEventArgs();
                                        _Data.Description = UI_RESPONSE.SELECTTILE_CHANGED;
                                        _Data.Data = new int[] { this._SelectedTileID, 0 };
                                        Response(this, _Data);
                                    }
                                }

                                // CAMERACHANGED is raised even when no tile shows the camera. In
                                // that case the object keeps its default click and tile values.
                                if (Response != null) {
                                    UIEventArgs _Data = new UIEventArgs();
                                    _Data.Description = UI_RESPONSE.CAMERACHANGED;
                                    _Data.Data = camobject;
                                    Response(this, _Data);
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                }
            }
        }
    }
}
