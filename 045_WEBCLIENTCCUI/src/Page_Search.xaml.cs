/*
 * Runs the recorded-video search page: a CSystemControl held in main does the device and media
 * work and reports back through its Response event. main_Response turns each UI_RESPONSE code into
 * updates on the child controls: tile container, timeline, calendar, log list, camera tree, save,
 * volume and division. User actions on those controls come back through handlers that
 * OnNavigatedTo wires up before main.procStart, and turn into calls on main. The usual path is: a
 * calendar date is picked and its search parameters are stored. A time-search fills the log list.
 * A log item is double-clicked or dropped, and its recorded range opens in a tile. Per-tile state
 * is shared through the TileInfos and TileMediaStateChanged singletons. The flags _isRecordStop
 * and IsRecordIframeInput decide how an active recording is stopped before a tile or date is
 * replaced.
 */
#pragma warning disable 0169 //the field '???' is never used

using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DataMan;
using DataMan.Enumerations;
using DataMan.Structs;
using CommonClassLibrary;
using LangLib_SL;
using WEB_CLIENT_CC;
using WEB_CLIENT_CC.Common;
using WEB_CLIENT_CC.GTileContainer;
using WEB_CLIENT_CC.MediaPlayer;
using WEB_CLIENT_CC.Structs;
using System.Windows.Navigation;
using System.Threading;
using WEB_CLIENT_CC_GridCanvas;
using System.Collections.Generic;
using WEB_CLIENT_CC.SearchControls;
using WEB_CLIENT_CC_UI.LiveControl;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using CommonClassLibrary.CommonWindow;
using CommonWindow = CommonClassLibrary.CommonWindow;

namespace WEB_CLIENT_CC_UI
{
    public partial class Page_Search : Page, IWebviewer_Page
    {
        #region Valiable

        /// <summary>
        /// Date picked in the calendar, set from RecordFirstTime in SetSelectedDate;
        /// SearchTileSelected passes it to main.GetTimeline whenever a tile's timeline is loaded.
        /// </summary>
        DateTime selectdatetime = new DateTime();

        /// <summary>
        /// Shared calendar search state; IsSearching is raised by SetSelectedDate and lowered again
        /// after a time or day search request is sent or the day-search response timer fires.
        /// </summary>
        SearchCalendarDateState instance = SearchCalendarDateState.Instance();
        /// <summary>
        /// Replaced by SelectedCameraCheck with the camera tree's current selection indices, so its
        /// length after that is the number of selected cameras, not 64.
        /// </summary>
        uint[] cameraIndexs = new uint[64];
        DateTime GetTileTimer = new DateTime();

        /// <summary>
        /// Shared timeline-scale stores for unlocked and locked timelines;
        /// C_TIMELINE_SetTimelineValueChanged picks one by the IsLock flag, and SearchTileDelete
        /// and SetSelectedDate clear entries from the unlocked one.
        /// </summary>
        UnlockStateChanged unlockStateChanged = UnlockStateChanged.Instance();
        LockStateChanged lockStateChanged = LockStateChanged.Instance();

        private DispatcherTimer MediaTimer = new DispatcherTimer();

        /// <summary>
        /// Per-tile store of the last frame time, written by C_TILECONTAINER_TimeDisplay and read
        /// by TileSelectedTimeData and TileDisplayTime to fill the timeline clock.
        /// </summary>
        private OpenTileMediaDisplayTimeChanged MediaDisplayTimeChanged = new OpenTileMediaDisplayTimeChanged();
        private MediaTileInfoDataChange TileInfoDataChange = new MediaTileInfoDataChange();
        /// <summary>
        /// Shared per-tile play state (type, speed, first/last marker) that feeds every timeline
        /// button-enable and tooltip update on this page.
        /// </summary>
        private TileMediaStateChanged MediaStateChanged = TileMediaStateChanged.Instance();

        /// <summary>
        /// True after RECORD_STOP and false after RECORD_START; the record-stop confirmation flows
        /// reopen media at once when it is true instead of stopping recording first.
        /// </summary>
        private bool _isRecordStop = false;
        /// <summary>
        /// Raised when a day search is sent and lowered when the calendar reports no data or no
        /// camera is selected.
        /// </summary>
        private bool IsDaySearch = false;
        /// <summary>
        /// _WaitSeconds, _StartTime, _EndTime and _Timezone are stored by SetSelectedDate and
        /// reused by every later RequestSearchTime, so a track change searches the same day again.
        /// </summary>
        private int _WaitSeconds;
        private int _StartTime;
        private int _EndTime;
        private byte[] _Timezone;

        /// <summary>
        /// Overlap-track info last reported by TIMESEARCH_OVERLAPTRACK_NUM and passed on to the
        /// timeline.
        /// </summary>
        private DataMan.Structs.VNP_OVERLAP_TRACK _trackList;

        /// <summary>
        /// First_or_Last value of the most recent media-control request; TileStateChanged and
        /// MediaTimer_Tick reuse it when they refresh the play-state viewer.
        /// </summary>
        private int FirstLast = new int();
        /// <summary>
        /// Seek time of the last media-control request, used so that forward play after I-frame
        /// play cannot seek back behind where the tile already is.
        /// </summary>
        private uint LastSeekTime = new uint();
        /// <summary>
        /// When true, SearchTileSelected reloads the timeline even if the same tile is selected
        /// again; the log double-click and drop set it, and each reload clears it.
        /// </summary>
        private bool IsTileClick = new bool();
        /// <summary>
        /// When set, the next TIMECOMPLETED reapplies PrevMediaInfo and PrevSeekTime to tile 1 and
        /// then clears the flag.
        /// </summary>
        private bool IsDivisionChageopen = new bool();

        /// <summary>
        /// Last tile local time whose hour was non-zero, kept by TileSelectedTimeData and
        /// TileDisplayTime.
        /// </summary>
        private DateTime Ptime = new DateTime();

        private uint PrevSeekTime = new uint();
        private MediaTileInfoData PrevMediaInfo;

        /// <summary>
        /// Id of the tile whose timeline SearchTileSelected last loaded; a repeat selection of the
        /// same tile without IsTileClick returns early.
        /// </summary>
        private int GetTileID = new int();

        /// <summary>
        /// Set by TILE_OVER_OR_SELECTED and cleared by most user actions; in the record-stop flows
        /// true means stop all recording at once, false means show a WaitWindow that polls this
        /// flag until it turns true.
        /// </summary>
        private bool IsRecordIframeInput = new bool();

        private DispatcherTimer Record_Stoptimer;

        /// <summary>
        /// Poll timer and the TileInfo it watches, used by TileDisplayTime while a selected tile is
        /// still in CONNECT; the tile is compared by reference.
        /// </summary>
        private DispatcherTimer TileStateCheckTimer;
        private TileInfo TileStateCheckTile;

        /// <summary>
        /// Drag ghost shown while a camera or log item is dragged; the constructor adds it to
        /// csLayoutRoot so positions are taken relative to that panel.
        /// </summary>
        CustomCursor customCursor = new CustomCursor();

        /// <summary>
        /// Page mode; several handlers only act when it is SEARCH, and the constructor pushes it
        /// into each child control.
        /// </summary>
        private UI_MODE _mode = UI_MODE.SEARCH;

        #endregion

        #region CS_Main

        /// <summary>
        /// Device and media controller for this page; all server requests go through it and its
        /// answers arrive in main_Response.
        /// </summary>
        CSystemControl main = new CSystemControl();

        public DataMan.DataMan _DataMan { get; set; }

        /// <summary>
        /// Write-only pass-throughs: UserID, UserPermission and TimezoneInfo only forward the value
        /// into main.
        /// </summary>
        public uint UserID { set { main._useruid = value; } }

        public int UserPermission { set { main._userPermission = value; } }

        public VNP_RES_TIMEZONE_INFO TimezoneInfo { set { main.SetTimeZoneInfo(value); } }

        private int maxChannel;
        public int MaxChannel
        {
            set { maxChannel = value; }
        }

        #region IWebviewer_Page

        /// <summary>
        /// Device events and responses from DataMan are forwarded to main, which turns them into
        /// Response events handled by main_Response.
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

        /// <summary>
        /// Registration and unregistration of the DataMan instance are delegated to main;
        /// OnNavigatedFrom also unregisters.
        /// </summary>
        public void RegisterDataMan(DataMan.DataMan dataman)
        {
            main.RegisterDataMan(dataman);
        }

        public void UnregisterDataMan()
        {
            main.UnregisterDataMan();
        }

        /// <summary>
        /// Nothing happens here; event wiring and main.procStart run in OnNavigatedTo.
        /// </summary>
        public void Open()
        {
        }

        /// <summary>
        /// Tile ids are 1-based, so the loop index 0..8 deletes tiles 1 through 9.
        /// </summary>
        public void Close()
        {
            for (int tileIndex = 0; tileIndex < 9; tileIndex++)
            {
                main.procTileDelete(tileIndex + 1);
            }
        }

        /// <summary>
        /// True when any tile in TileInfos is recording, not only the selected one.
        /// </summary>
        public bool IsPageRecordCheck()
        {
            bool isRecording = TileInfos.Instance.IsRecording();
            return isRecording;
        }

        public bool IsPageRecordStopCheck()
        {
            return _isRecordStop;
        }

        public bool IsRecordIframeInputCheck()
        {
            return IsRecordIframeInput;
        }

        /// <summary>
        /// Stops every recording through main and clears IsRecordIframeInput so later checks do not
        /// treat the input as still active.
        /// </summary>
        public void PageRecordStop()
        {
            main.procRecordAllStop();
            IsRecordIframeInput = false;
        }

        #endregion

        /// <summary>
        /// Dispatches each UI_RESPONSE raised by main to the child controls. e.Data has a different
        /// shape per code (int[], object[], int, bool, string or a struct), and each case casts it
        /// directly. Cases that touch controls from another context wrap the work in
        /// Dispatcher.BeginInvoke.
        /// </summary>
        private void main_Response(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                //Search UI
                #region Search State

                case UI_RESPONSE.SELECTED_TILE_CHANGED:
                    // Each control is only told that the selection changed; SearchTileSelected
                    // then reloads the timeline and record-button state for the new tile.
                    int[] selectedTileData = (int[])e.Data;
                    C_TILECONTAINER.SetClickedTile();
                    C_SAVE.SetClickedTile();
                    SearchTileSelected();
                    C_VOLUME.SetClickedTile();
                    C_CameraTree.SetCameraStatus();
                    break;

                case UI_RESPONSE.TILE_STATUS_CHANGED:
                    int[] statedata = (int[])e.Data;
                    C_CameraTree.SetCameraStatus();
                    C_TILECONTAINER.SetCameraStatus();
                    break;

                // Payload layout: [0] container id, [1] search frame number, [2] live frame
                // number, [3] hour, [4] minute; container id 0 means no live restart is made.
                case UI_RESPONSE.TIMECOMPLETED:
                    int[] Data = (int[])e.Data;
                    int ContainerID = Data[0];
                    int SearchFrameNo = Data[1];
                    int LiveFrameNo = Data[2];
                    int CurrentHH = Data[3];
                    int CurrentMM = Data[4];
                    if (ContainerID != 0)
                        C_TILECONTAINER.StartLive(ContainerID, SearchFrameNo, LiveFrameNo, CurrentHH, CurrentMM);

                    // Restores tile 1's previous play state, seek time and speed after a division
                    // change, then reopens its save list with the search frame number as its
                    // second argument.
                    if (IsDivisionChageopen)
                    {
                        IsDivisionChageopen = false;
                        main.GetMediaControl(1, PrevMediaInfo.PlayState, PrevSeekTime, 0, (sbyte)PrevMediaInfo.PlaySpeed, 0, false, 0);
                        main.OpenMediaSaveDataList(1, SearchFrameNo);
                        MediaStateChanged.SetTileMediaState(1, PrevMediaInfo.PlayState, PrevMediaInfo.PlaySpeed, 0, false);
                    }

                    break;

                // Payload [0] is the tile id, and id 0 is ignored. A FRAME_OUT_OF_RANGE report
                // closes that tile's media before flagging it, and any other sub-description is
                // shown as a failure with NONE.
                case UI_RESPONSE.DISPLAYTIME:
                    object[] displayChangedtime = (object[])e.Data;
                    int tileID = (int)displayChangedtime[0];
                    if (tileID != 0)
                    {
                        if (e.SubDescription == Description.FRAME_OUT_OF_RANGE)
                        {
                            main.RequestMediaClose(tileID);                         
                            C_TILECONTAINER.MediaFailed(tileID, true, e.SubDescription);
                        }
                        else
                        {
                            C_TILECONTAINER.MediaFailed(tileID, true, Description.NONE);
                        }
                    }
                    break;

                // Payload [0] is the tile id and [1] the camera id; live time stops and the tile's
                // saved unlocked timeline scale is dropped.
                case UI_RESPONSE.TIMERESET:
                    int[] timereset = (int[])e.Data;
                    IsRecordIframeInput = false;
                    C_TILECONTAINER.StopLive(timereset[0]);
                    SearchTileDelete(timereset[0], timereset[1]);
                    break;

                case UI_RESPONSE.TIMEMODE:
                    TIME_MODE timemode = (TIME_MODE)e.Cmd;
                    C_TILECONTAINER.SetLiveTime(timemode);
                    break;

                // The recording-date bytes are read inside the dispatched lambda and mark the
                // calendar's recorded days before its wait indicator stops.
                case UI_RESPONSE.CALENDAR_RECORDING:
                    Dispatcher.BeginInvoke(() =>
                    {
                        byte[] value = (byte[])e.Data;
                        C_GLOBALCALENDAR.SetCalendarRedordingDate(value);
                        C_GLOBALCALENDAR.SearchWaitTimeStop();
                    });                   
                    break;

                // The new mode is read back from main rather than from the payload, so the
                // division buttons and tile layout follow main's state.
                case UI_RESPONSE.DIVISION_CHANGED:
                    DIVISION_MODE mode = main.GetDivisonmode();
                    C_DIVISION.SetDivision(mode);
                    C_TILECONTAINER.SetDivision(mode);
                    break;

                case UI_RESPONSE.TIMESEARCH_COMPLETE:
                    object[] resdata = (object[])e.Data;
                    C_LOG.SaveRecordTimeListCollection(resdata);
                    break;

                // Overlap-track count arrives first; a later TIMESEARCH_OVERLAPTRACK_SEARCH runs
                // the time search with the default track -1.
                case UI_RESPONSE.TIMESEARCH_OVERLAPTRACK_NUM:
                    object overlaptracknum = e.Data;
                    SetOverlapTrackNum(overlaptracknum);
                    break;

                case UI_RESPONSE.TIMESEARCH_OVERLAPTRACK_SEARCH:
                    RequestSearchTime();
                    break;

                // The same record-area payload fills both the local-time and the UTC-time views of
                // the timeline.
                case UI_RESPONSE.DISPLAY_TIMECOVERT:
                    object recorddata = e.Data;
                    C_TIMELINE.SetDisplayRecordAreaDateTimeData(recorddata);
                    C_TIMELINE.SetDisplayRecordAreaUtcTimeData(recorddata);
                    break;

                case UI_RESPONSE.INITIALIZE_COMPLETE:
                    List<TileIconItem> itemsInitialize = main.GetCameratreeInfo();
                    C_CameraTree.SetCameraInfo(itemsInitialize);
                    break;

                case UI_RESPONSE.SET_CAMERAINFO:
                    CCameraObject camInfo = (CCameraObject)e.Data;
                    C_CameraTree.SetOneCameraInfo(camInfo);
                    C_TILECONTAINER.SetOneCameraInfo(camInfo);
                    break;

                case UI_RESPONSE.DISCONNECT:
                    int UserCover = (int)e.Data;
                    C_TILECONTAINER.SetDisconnect(UserCover);
                    break;

                case UI_RESPONSE.CONVERT_MEDIA:
                    int convertResult = (int)e.Data;
                    C_TILECONTAINER.SetCovert(convertResult);
                    break;

                // Payload [0..2] goes to the tile container for any selected tile in search mode.
                // Only an OPEN tile also updates the buttons: print is enabled unless [1] is 2 or
                // 3. Record is enabled only when [2] is 1 and either no tile records or the
                // selected tile is the one recording. Example: [2]=1, tile 2 recording, tile 3
                // selected gives a grey record button.
                case UI_RESPONSE.SEARCH_CONTROL:
                    int[] playstroedata = (int[])e.Data;
                    if (_mode == UI_MODE.SEARCH)
                    {
                        TileInfo currentstate = TileInfos.Instance.GetSelectedTileInfo();
                        if (currentstate != null)
                        {
                            if (currentstate._status == TILE_STATUS.OPEN)
                            {
                                Dispatcher.BeginInvoke(() =>
                                {
                                    if (playstroedata[1] != 2 && playstroedata[1] != 3)
                                    {
                                        C_SAVE.BTN_PRINT.IsEnabled = true;
                                        C_SAVE.BTN_PRINT.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 141, 0));
                                    }
                                    else
                                    {
                                        C_SAVE.BTN_PRINT.IsEnabled = false;
                                        C_SAVE.BTN_PRINT.Foreground = new SolidColorBrush(Colors.Gray);
                                    }

                                    if (playstroedata[2] != 1)
                                    {
                                        C_SAVE.BTN_RECORD.IsEnabled = false;
                                        C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Gray);
                                    }
                                    else if (TileInfos.Instance.IsRecording())
                                    {
                                        if (TileInfos.Instance.GetSelectedTileInfo()._recording)
                                        {
                                            C_SAVE.BTN_RECORD.IsEnabled = true;
                                            C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Red);
                                        }
                                        else
                                        {
                                            C_SAVE.BTN_RECORD.IsEnabled = false;
                                            C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Gray);
                                        }
                                    }
                                    else
                                    {
                                        C_SAVE.BTN_RECORD.IsEnabled = true;
                                        C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Red);
                                    }
                                });
                            }

                            C_TILECONTAINER.SetSearchControl(playstroedata[0], playstroedata[1], playstroedata[2]);
                        }
                    }
                    break;

                // e.Data is the tile id whose recording ended; that tile is set to paused at speed
                // 0 and the record button is greyed. The timeline is reset to the STOP defaults
                // only when that tile is also the selected one.
                case UI_RESPONSE.RECORDING_STOP:
                    IsRecordIframeInput = false;

                    if (_mode == UI_MODE.SEARCH)
                    {
                        main.procRecordStop((int)e.Data);
                        SearchTileRecordStopState((int)e.Data);
                        MediaStateChanged.SetTileMediaState((int)e.Data, (byte)PLAY_STATE_TYPE.PAUSE, 0, 0, false);
                        Dispatcher.BeginInvoke(() =>
                        {
                            C_SAVE.BTN_RECORD.IsEnabled = false;
                            C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Gray);
                        });

                        TileInfo tileMediastate = TileInfos.Instance.GetSelectedTileInfo();
                        if (tileMediastate != null)
                        {
                            if (tileMediastate._tileID == (int)e.Data)
                            {
                                SetDefaultState((int)e.Data);
                            }
                        }
                    }
                    break;

                // Payload [0] is the tile id and [1] the camera id; only the tile id is used, to
                // mark the tile ready to play.
                case UI_RESPONSE.SEARCH_SET_EMPTY_TILE:
                    int[] emptytiledata = (int[])e.Data;
                    int emptyTileId = emptytiledata[0];
                    int emptyTileCameraId = emptytiledata[1];

                    C_TILECONTAINER.SetPlayReady(emptyTileId);
                    break;

                case UI_RESPONSE.CODEC_NOT_SUPPORT:
                    int tileId = (int)e.Data;
                    C_TILECONTAINER.SetNotSupportCodec(tileId);
                    break;

                case UI_RESPONSE.VIDEO_LOSS :
                    int videoLossTileId = (int)e.Data;
                    C_TILECONTAINER.SetVideoLoss(videoLossTileId);
                    break;

                case UI_RESPONSE.MEDIA_ACCESS_ERROR :
                    int replyMediaId = (int)e.Data;
                    C_TILECONTAINER.SetMediaAccessError(replyMediaId);
                    break;

                // Error text from main is shown in a message box on the dispatcher.
                case UI_RESPONSE.ERROR:
                    Dispatcher.BeginInvoke(() =>
                    {
                        string message = (string)e.Data;
                        new MyMessageBox() { txtMessage = { Text = message } }.Show();
                    });
                    break;

                // Clears the stop flag and zeroes the shown record time at start.
                case UI_RESPONSE.RECORD_START:

                    _isRecordStop = false;

                    Dispatcher.BeginInvoke(() =>
                    {
                        C_DIVISION.RecordStart();
                        C_SAVE.SetRecordTime(0);
                    });

                    break;

                // Marks recording stopped, clears the recording flag on the selected tile's media
                // state and re-enables the timeline controls with that state.
                case UI_RESPONSE.RECORD_STOP:
                    _isRecordStop = true;
                    IsRecordIframeInput = false;

                    TileInfo _recordState = TileInfos.Instance.GetSelectedTileInfo();

                    TileMediaState recordState = MediaStateChanged.RecordingTileMediaState(_recordState._tileID, false);

                    C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                    C_TIMELINE.IsMediaControlEnable(recordState);

                    Dispatcher.BeginInvoke(() =>
                    {
                        C_DIVISION.RecordStop();
                        C_SAVE.SetRecordTime(0);
                    });

                    break;

                // True means the stop was confirmed: RecordStop_check re-enables the controls, and
                // the timeline then takes the selected tile's stored media state.
                case UI_RESPONSE.RECORD_STOP_CHECK:
                    bool isRecordStopCheck = (bool)e.Data;
                    RecordStop_check(isRecordStopCheck);
                    TileInfo recordCheckTile = TileInfos.Instance.GetSelectedTileInfo();
                    if (isRecordStopCheck)
                    {
                        TileMediaState recordCheckState = MediaStateChanged.GetTileMEdiaState(recordCheckTile._tileID);
                        C_TIMELINE.IsMediaControlEnable(recordCheckState);
                    }
                    break;

                case UI_RESPONSE.RECORD_TIME:
                    uint recordtime = (uint)e.Data;
                    C_SAVE.SetRecordTime(recordtime);
                    break;

                case UI_RESPONSE.DAYLIGHTSAVING_TIME:
                    C_LOG.GetDaylightSavingTimeData(e.Data);
                    C_TIMELINE.GetDaylightSavingTimeData(e.Data);
                    break;

                // Refreshes the camera tree first, then puts every child control into its
                // disconnected state.
                case UI_RESPONSE.CONNECTIONSTATE:
                    List<TileIconItem> camerainfo = main.GetCameratreeInfo();

                    C_CameraTree.SetCameraInfo(camerainfo);
                    C_DIVISION.Disconnect();
                    C_SAVE.Disconnect();
                    C_VOLUME.Disconnet();
                    C_CameraTree.Disconnect();
                    C_TILECONTAINER.Disconnect();
                    C_TIMELINE.Disconnect();
                    C_GLOBALCALENDAR.Disconnect();
                    C_LOG.Disconnect();
                    break;

                // Same refresh as on disconnect but switches every control back to connected, and
                // clears IsRecordIframeInput.
                case UI_RESPONSE.RECONNECTIONSTATE:
                    IsRecordIframeInput = false;
                    List<TileIconItem> reconnectitems = main.GetCameratreeInfo();
                    C_CameraTree.SetCameraInfo(reconnectitems);
                    C_DIVISION.Connect();
                    C_SAVE.Connect();
                    C_VOLUME.Connect();
                    C_CameraTree.Connect();
                    C_TILECONTAINER.Connect();
                    C_GLOBALCALENDAR.Connect();
                    C_TIMELINE.Connect();
                    C_LOG.Connect();

                    break;

                case UI_RESPONSE.RESPONSE_DAYSEARCH_TIMER:
                    bool IsComplete = (bool)e.Data;
                    ResponeTimer_SearchDayResponseTimeTick(IsComplete);
                    break;

                case UI_RESPONSE.SEARCHDATA_SAVE:
                    object timelinemodedata = e.Data;
                    OpentileTimelineDataSave(timelinemodedata);
                    break;
                // Payload [0] is the tile id and [1] the play-state type; TileStateChanged treats
                // PAUSE specially.
                case UI_RESPONSE.MEDIACONTROL_CHANGED:
                    int[] tileMediaData = (int[])e.Data;
                    int _tileId = tileMediaData[0];
                    int stateType = tileMediaData[1];

                    TileStateChanged(_tileId, stateType);
                    break;
                case UI_RESPONSE.SEARCH_ONE_CAMERA_DROP:
                    int gemfromcameraID = (int)e.Data;
                    C_TILECONTAINER.CameraDrop(gemfromcameraID);
                    break;
                // e.Data is passed to main.GetAllAuthCamera as a uint; the resulting camera id
                // list limits the tile container while the tree is refreshed.
                case UI_RESPONSE.SEARCH_GROUP_AUTH_CHANGED:
                    List<TileIconItem> UserAuthItem = main.GetCameratreeInfo();
                    C_CameraTree.SetCameraInfo(UserAuthItem);
                    List<uint> UserDefaultGroup = main.GetAllAuthCamera((uint)e.Data);
                    C_TILECONTAINER.ChangeGroupAuth(UserDefaultGroup);
                    break;

                // This flag decides whether the record-stop flows stop recording immediately or
                // wait in a WaitWindow.
                case UI_RESPONSE.TILE_OVER_OR_SELECTED :
                    IsRecordIframeInput = (bool)e.Data;
                    break;

                // Closing the window on the dispatcher runs any Closed handler attached in this
                // page, which carries out the deferred reopen or date change.
                case UI_RESPONSE.WAIT_TIMER_CLOSE :

                    WaitWindow wait = (WaitWindow)e.Data;

                    Dispatcher.BeginInvoke(()=>
                    {
                        wait.Close();
                    });
                    break;

                case UI_RESPONSE.FRAME_MODE_REFRESH:
                    int frameModeTileId = (int)e.Data;
                    C_TILECONTAINER.RefreshFrameModeText(frameModeTileId);
                    break;

                #endregion
            }
        }

        #region WaitTimer

        /// <summary>
        /// Starts the window's wait timer and, on each timer check, copies IsRecordIframeInput into
        /// IsTimerStop, stopping the wait once it is true. The window therefore waits until a
        /// TILE_OVER_OR_SELECTED response reports true or the window is closed another way. Each
        /// call adds another handler to the given window.
        /// </summary>
        private void RecordStopTimer_Start(WaitWindow _WaitWindow)
        {
            _WaitWindow.WaitTimerStart();
            _WaitWindow.TimerCheckEvent += delegate(object w1, DispatcherTimer w2)
            {
                _WaitWindow.IsTimerStop = IsRecordIframeInput;

                if (_WaitWindow.IsTimerStop)
                {
                    _WaitWindow.WaitTimerStop();
                }
            };
        }

        #endregion

        //Time Search List
        private void C_TIMELINE_SetSearchTimeTrackIDChanged(int trackID)
        {
            // Only tiles 1 to 4 are checked for being non-IDLE before a track change is allowed.
            bool tileOpenCheck = false;
            for (int tileid = 1; tileid <= 4; tileid++)
            {
                TileInfo cur_tileinfo = TileInfos.Instance.GetTileInfoToTileID(tileid);
                if (cur_tileinfo._status != TILE_STATUS.IDLE)
                {
                    tileOpenCheck = true;
                    break;
                }
            }

            // With a tile open and more than one overlap track, the track cannot change: a warning
            // is shown, the combo is disabled and no search is sent.
            if (tileOpenCheck && C_TIMELINE._OverlapTrack.m_nTrack > 1)
            {
                CommonWindow.WindowManager.ShowWindow(CommonWindow.ButtonType.OK, CommonWindow.WindowType.WARNING, new string[] { "The overlapped data will not be available during the playback." });

                C_TIMELINE.SetOverlapTrackComboStatus(false);
                return;
            }

            // The log list is cleared and the chosen track stored on the timeline before the new
            // search, so results of the old track do not mix in.
            C_LOG.ItemClear();

            C_TIMELINE._OverlapTrackID = trackID;
            RequestSearchTime(trackID);
        }

        #region SearchLog_Search

        /// <summary>
        /// The payload must be a boxed VNP_OVERLAP_TRACK; the cast throws for anything else.
        /// </summary>
        public void SetOverlapTrackNum(object data)
        {
            _trackList = (VNP_OVERLAP_TRACK)data;
            C_TIMELINE.SetOverlapTrackNum(_trackList);
        }

        /// <summary>
        /// Turns the tree's selected indices into camera ids through main and searches with the
        /// parameters SetSelectedDate stored. Example: indices {0, 2} become two camera ids sent
        /// with _StartTime and _EndTime. trackID -1 is the default used by the
        /// TIMESEARCH_OVERLAPTRACK_SEARCH case.
        /// </summary>
        public void RequestSearchTime(int trackID = -1)
        {
            uint[] ints = C_CameraTree.GetSelectCameraIndex();
            List<uint> selectlist = new List<uint>();
            foreach (var it in ints)
            {
                selectlist.Add(main.GetCameraIDToIndex((int)it));
            }

            C_LOG.SelectedCameraList(selectlist.ToArray());
            main.GetTimeSearchList(_WaitSeconds, selectlist.ToArray(), _StartTime, _EndTime, _Timezone, trackID);
            // The calendar's searching flag drops as soon as the request is sent, not when results
            // arrive.
            instance.IsSearching = false;
        }

        #endregion

        #region SearchLog_CustomTimelin

        /// <summary>
        /// Saves the new scale and position for the tile in the lock or unlock store chosen by
        /// IsLock, then reads the tile's state back and applies it to the timeline. A thumb opacity
        /// of 0 switches the timeline to showing the picker time; any other value turns that
        /// display off.
        /// </summary>
        private void C_TIMELINE_SetTimelineValueChanged(CustomLineMode Mode, int current_tile_id, double Maximum, double Minimum, double Scale, double TimeValue, ObservableCollection<EventBoxMetaData> MetaData, bool IsLock)
        {
            // A tile id with no TileInfo leaves the timeline untouched.
            TileInfo _currentTile = TileInfos.Instance.GetTileInfoToTileID(current_tile_id);

            if (_currentTile == null)
                return;

            if (IsLock == true)
            {
                lockStateChanged.SetTimelineScaleChanged(Mode, _currentTile._tileID, _currentTile._cameraID, TimeValue, Minimum, Maximum, Scale, MetaData);
                OpenTileTimelineState _GetCollection_IsShow = lockStateChanged.GetOpenTileTimelineState(_currentTile._tileID, _currentTile._cameraID, 3600);
                C_TIMELINE.OpenTileTimelineStateData(_GetCollection_IsShow);

                if (_GetCollection_IsShow.HorizontalthumbOpacity == 0.0)
                {
                    C_TIMELINE.IsDispalyTimerCheck = true;
                    C_TIMELINE.OverPickerTimeDisplay(GetTileTimer);
                }
                else
                {
                    C_TIMELINE.IsDispalyTimerCheck = false;
                }
            }
            else if (IsLock == false)
            {
                unlockStateChanged.SetTimelineScaleChanged(Mode, _currentTile._tileID, _currentTile._cameraID, TimeValue, Minimum, Maximum, Scale, MetaData);
                OpenTileTimelineState _GetCollection_IsShow = unlockStateChanged.GetOpenTileTimelineState(_currentTile._tileID, _currentTile._cameraID, 3600);
                C_TIMELINE.OpenTileTimelineStateData(_GetCollection_IsShow);

                if (_GetCollection_IsShow.HorizontalthumbOpacity == 0.0)
                {
                    C_TIMELINE.IsDispalyTimerCheck = true;
                    C_TIMELINE.OverPickerTimeDisplay(GetTileTimer);
                }
                else
                {
                    C_TIMELINE.IsDispalyTimerCheck = false;
                }
            }
        }

        #endregion

        #region SearchLog_CustomTimeline_Media_Control

        private void C_TIMELINE_MediaPauseState(bool IsOpenMediaPause)
        {

        }

        private void C_TIMELINE_SetTimeCustomSliderEnable(int StateType, int StateSpeed)
        {
            TileInfo tile_current = TileInfos.Instance.GetSelectedTileInfo();
        }

        /// <summary>
        /// Handles play and seek requests from the timeline slider for the selected tile.
        /// </summary>
        private void C_TIMELINE_SetSearchTimeLineControl(bool b, int index, byte seekType, long seekTime, sbyte playbackSpeed, uint syncRequired)
        {
            TileInfo selectTileInfo = TileInfos.Instance.GetSelectedTileInfo();

            if (selectTileInfo != null)
            {
                // Forward play at a positive speed first calls main.ResettingInfraPic with a
                // zero-based index, so tile 1 maps to 0.
                if (seekType == (byte)PLAY_STATE_TYPE.PLAY && playbackSpeed > 0)
                {
                    main.ResettingInfraPic(selectTileInfo._tileID - 1);
                }

                // Only OPEN, SEARCHED, OPTION and CONNECT tiles take timeline commands; any other
                // status returns with no request.
                switch (selectTileInfo._status)
                {
                    case TILE_STATUS.OPEN:
                    case TILE_STATUS.SEARCHED:
                    case TILE_STATUS.OPTION:
                    case TILE_STATUS.CONNECT:
                        // The request uses main's selected tile id, while the delayed state is
                        // read for the TileInfo's own id; both come from the current selection.
                        int SelectTileID = main._SelectedTileID;
                        main.GetSelectedTileVideoPlayState(SelectTileID, seekType, playbackSpeed);
                        main.GetTimelineControl(SelectTileID, seekType, seekTime, index, playbackSpeed, 0, true);
                        MediaStateChanged.SetTileMediaState(SelectTileID, seekType, (int)playbackSpeed, 0, true);
                        TileMediaState state = MediaStateChanged.DelayTileMediaState(selectTileInfo._tileID);
                        C_TIMELINE.IsMediaControlEnable(state);                     
                        C_TIMELINE.MediaControlButtonTooltip(state.TileStateType, state.TileStateSpeed);
                        C_TIMELINE.SetSearchPlayStateViewer(state.TileStateType, state.TileStateSpeed, 0);
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Stops itself so each start gives one tick, then refreshes the timeline buttons from the
        /// selected tile's stored state.
        /// </summary>
        private void MediaTimer_Tick(object sender, EventArgs e)
        {
            MediaTimer.Stop();
            int SelectTileID = main._SelectedTileID;
            TileMediaState TileState = MediaStateChanged.GetTileMEdiaState(SelectTileID);
            TimelineMediaControlEnabledChange(TileState, FirstLast);
        }

        private void OpentileTimelineDataSave(object data)
        {
            object[] _timelineMode = (object[])data;

            int changedTimeMode = (int)_timelineMode[0];
            int tileId = (int)_timelineMode[1];
        }

        /// <summary>
        /// Handles play, pause, speed and step buttons for the selected tile, sending the request
        /// through main and recording the new state.
        /// </summary>
        private void C_TIMELINE_SetSearchMediaControl(byte seekType, int index, uint seekTime, sbyte playbackSpeed, uint syncRequired, int First_or_Last)
        {
            TileInfo selectTileInfo = TileInfos.Instance.GetSelectedTileInfo();
            if (selectTileInfo != null)
            {
                switch (selectTileInfo._status)
                {
                    case TILE_STATUS.OPEN:
                    case TILE_STATUS.SEARCHED:
                    case TILE_STATUS.OPTION:
                    case TILE_STATUS.CONNECT:

                        int SelectTileID = main._SelectedTileID;
                        // A repeated non-zero speed is ignored: pressing 2x twice sends the second
                        // request nowhere, while speed 0 always passes and updates
                        // m_nPrePlaySpeed.
                        selectTileInfo.m_nPlaySpeed = playbackSpeed;
                        if ((selectTileInfo.m_nPrePlaySpeed == selectTileInfo.m_nPlaySpeed) && selectTileInfo.m_nPlaySpeed != 0)
                            return;
                        else
                            selectTileInfo.m_nPrePlaySpeed = selectTileInfo.m_nPlaySpeed;

                        // Forward play after I-frame play may not seek backward: with LastSeekTime
                        // 1000 and a requested 990, the request is sent with 1000.
                        if (seekType == (byte)PLAY_STATE_TYPE.PLAYFORWARD && selectTileInfo.m_ePrePlayState == SEARCH_PLAYSTATE.PLAY_IFR && LastSeekTime > seekTime)
                        {
                            seekTime = LastSeekTime;
                        }
                        LastSeekTime = seekTime;

                        main.GetSelectedTileVideoPlayState(SelectTileID, seekType, playbackSpeed);
                        main.GetMediaControl(SelectTileID, seekType, seekTime, index, playbackSpeed, 0, false, First_or_Last);
                        MediaStateChanged.SetTileMediaState(SelectTileID, seekType, (int)playbackSpeed, First_or_Last, false);
                        TileMediaState state = MediaStateChanged.DelayTileMediaState(selectTileInfo._tileID);
                        C_TIMELINE.IsMediaControlEnable(state);
                        // Remembered so later state refreshes show the same first or last marker.
                        FirstLast = First_or_Last;
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// A PAUSE report replaces the tile's stored state with a default paused state at speed 0;
        /// any other report reuses the stored state as is.
        /// </summary>
        private void TileStateChanged(int _tileID, int PauseState)
        {
            if (PauseState != (int)PLAY_STATE_TYPE.PAUSE)
            {
                TileMediaState TileState = MediaStateChanged.GetTileMEdiaState(_tileID);
                TimelineMediaControlEnabledChange(TileState, FirstLast);
            }
            else
            {
                TileMediaState TileState = MediaStateChanged.DefaultTileMediaState(_tileID, (byte)PLAY_STATE_TYPE.PAUSE, 0);
                TimelineMediaControlEnabledChange(TileState, FirstLast);
            }
        }

        /// <summary>
        /// Updates only when the state belongs to the selected tile, so reports for other tiles do
        /// not change the visible buttons; both slider time flags are cleared as well.
        /// </summary>
        private void TimelineMediaControlEnabledChange(TileMediaState StateChanged, int First_or_Last)
        {
            int SelectTileId = TileInfos.Instance.GetSelectedTileInfo()._tileID;
            if (StateChanged.TileID == SelectTileId)
            {
                C_TIMELINE.IsMediaControlEnable(StateChanged);
                C_TIMELINE.MediaControlButtonTooltip(StateChanged.TileStateType, StateChanged.TileStateSpeed);
                C_TIMELINE.SetSearchPlayStateViewer(StateChanged.TileStateType, StateChanged.TileStateSpeed, First_or_Last);
                C_TIMELINE.IsTimelineSliderDTime = false;
                C_TIMELINE.IsTimelineSliderCTime = false;
            }
        }
        #endregion

        #region SearchLog_CameraTree

        private void C_CameraTree_SetupCameraSelect(object sender, int CameraID)
        {

        }

        /// <summary>
        /// Camera-tree channel and live selections are passed to main unchanged.
        /// </summary>
        private void C_CameraTree_LiveChannelSelect(object sender, int uid)
        {
            main.procChannelSelect(uid);
        }

        /// <summary>
        /// A null event means the drag ended without a drop, so only the ghost cursor is hidden.
        /// </summary>
        private void C_CameraTree_Drop(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
            {
                customCursor.Hidden();
                return;
            }

            // GetTileIndex returns the 1-based tile under the pointer; 0 or less means the drop
            // missed every tile and nothing opens.
            int tileID = C_TILECONTAINER.GetTileIndex(e);

            if (tileID > 0)
            {
                int CameraID = C_CameraTree.GetSelectCameraID();
                main.procDropTile(tileID, CameraID, false);
            }

            customCursor.Hidden();
        }

        /// <summary>
        /// The ghost is positioned relative to csLayoutRoot, the panel it was added to in the
        /// constructor.
        /// </summary>
        private void C_CameraTree_Drag(object sender, MouseEventArgs e)
        {
            customCursor.Show();
            Point sourcePos = e.GetPosition(csLayoutRoot);
            customCursor.MoveTo(sourcePos);
        }

        private void C_CameraTree_LiveCameraSelect(object sender, int cameraID)
        {
            main.procLiveSelect(cameraID);
        }

        #endregion

        #region SearchLog_Volume

        /// <summary>
        /// The volume value is not passed on; C_TILECONTAINER.SetVolume and SetMute are called with
        /// no arguments.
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

        #region SearchLog_TileContainer

        /// <summary>
        /// Refreshes the timeline, record button and clock for the newly selected tile in search
        /// mode. OPEN, SEARCHED, OPTION and CONNECT tiles load their timeline and play state;
        /// PLAYREADY tiles load only the timeline. IDLE tiles reset the timeline to an empty day.
        /// </summary>
        private void SearchTileSelected()
        {
            if (_mode == UI_MODE.SEARCH)
            {
                TileInfo tileinfo = TileInfos.Instance.GetSelectedTileInfo();

                if (tileinfo != null)
                {

                    switch (tileinfo._status)
                    {
                        case TILE_STATUS.OPEN:
                        case TILE_STATUS.SEARCHED:
                        case TILE_STATUS.OPTION:
                        case TILE_STATUS.CONNECT:
                            C_TIMELINE.Current_TileIDCheck(tileinfo._tileID);

                            // A CONNECT tile has no playable range yet, so the time-size buttons
                            // and record button are disabled.
                            if (tileinfo._status == TILE_STATUS.CONNECT)
                            {
                                C_TIMELINE.TimeSizebuttonEnablecnaged(false);
                                Dispatcher.BeginInvoke(() =>
                                {
                                    C_SAVE.BTN_RECORD.IsEnabled = false;
                                    C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Gray);
                                });
                            }
                            else
                            {
                                C_TIMELINE.TimeSizebuttonEnablecnaged(true);
                            }

                            //same tile selected
                            if (GetTileID == tileinfo._tileID && !IsTileClick)
                            {
                                // Reselecting the tile already shown, without a log click forcing
                                // it, keeps the loaded timeline and skips the server request.
                                GetTileID = tileinfo._tileID;
                                return;
                            }
                            GetTileID = tileinfo._tileID;

                            string camera_name = tileinfo._name;
                            byte[] playblist = new byte[0];

                            // The slider state is applied and the clock filled before
                            // main.GetTimeline asks for the timeline of the selected date.
                            SetCustomTimelineSliderDataValue(tileinfo._tileID,false);                        
                            TileSelectedTimeData();

                            // An empty play list is passed; the request names the tile, camera,
                            // camera name and selected date.
                            main.GetTimeline(tileinfo._tileID, tileinfo._cameraID, camera_name, selectdatetime, playblist);

                            IsTileClick = false;
                            TileMediaState _CurrentTiles = MediaStateChanged.GetTileMEdiaState(tileinfo._tileID);
                            C_TIMELINE.IsMediaControlEnable(_CurrentTiles);

                            // Recording is only allowed at speed 1 on an OPEN tile. If another
                            // tile records, this tile's record button stays grey and its timeline
                            // is locked; if this tile records, the button stays red and the
                            // timeline shows the recording overlay.
                            if (tileinfo._status == TILE_STATUS.OPEN)
                            {
                                if (_CurrentTiles.TileStateSpeed != 1)
                                {
                                    Dispatcher.BeginInvoke(() =>
                                    {
                                        C_SAVE.BTN_RECORD.IsEnabled = false;
                                        C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Gray);
                                    });
                                }
                                else
                                {
                                    Dispatcher.BeginInvoke(() =>
                                    {
                                        if (!TileInfos.Instance.IsRecording())
                                        {
                                            C_SAVE.BTN_RECORD.IsEnabled = true;
                                            C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Red);
                                        }
                                        else
                                        {
                                            if (tileinfo._recording)
                                            {
                                                C_SAVE.BTN_RECORD.IsEnabled = true;
                                                C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Red);
                                                C_TIMELINE.SetControlEnableChanged(Visibility.Visible, false, true);
                                            }
                                            else
                                            {
                                                C_SAVE.BTN_RECORD.IsEnabled = false;
                                                C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Gray);
                                                C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                                            }
                                        }
                                    });
                                }
                            }

                            // Fills the clock from the tile's last display time, and for CONNECT
                            // tiles starts the status poll.
                            TileDisplayTime(tileinfo, tileinfo._tileID);
                            break;
                        // A PLAYREADY tile loads its timeline but sets no play or record state.
                        case TILE_STATUS.PLAYREADY:
                            C_TIMELINE.Current_TileIDCheck(tileinfo._tileID);

                            if (tileinfo._status == TILE_STATUS.CONNECT)
                            {
                                C_TIMELINE.TimeSizebuttonEnablecnaged(false);
                            }
                            else
                            {
                                C_TIMELINE.TimeSizebuttonEnablecnaged(true);
                            }

                            //same tile selected
                            if (GetTileID == tileinfo._tileID && !IsTileClick)
                            {
                                GetTileID = tileinfo._tileID;
                                return;
                            }
                            GetTileID = tileinfo._tileID;

                            string cameraname = tileinfo._name;
                            byte[] playerstate = new byte[0];                       

                            // Passes true for the second argument, but the tile goes through the
                            // same timeline reload path as an open tile.
                            SetCustomTimelineSliderDataValue(tileinfo._tileID,true);                         
                            TileSelectedTimeData();

                            main.GetTimeline(tileinfo._tileID, tileinfo._cameraID, cameraname, selectdatetime, playerstate);

                            IsTileClick = false;
                            break;
                        // An IDLE tile clears the timeline to a full day of 0 to 86400 seconds and
                        // stores a paused state at speed 1 before the empty-tile defaults are
                        // applied.
                        case TILE_STATUS.IDLE:
                            C_TIMELINE.Current_TileIDCheck(0);
                            GetTileID = tileinfo._tileID;
                            C_TIMELINE.SetCustomTimelineSliderValue(0, 86400);
                            C_TIMELINE.TimeLineClear();
                            C_TIMELINE.IsTimelineValueReset = true;
                            C_TIMELINE.TimeSizebuttonEnablecnaged(false);                         
                            MediaStateChanged.SetTileMediaState(tileinfo._tileID, (byte)PLAY_STATE_TYPE.PAUSE, 1, 0, false);
                            SetSearchTileEmptyTileValue(tileinfo._tileID);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Only an OPEN tile changes the timeline: while it records the overlay stays visible,
        /// otherwise it is collapsed; both keep the controls enabled.
        /// </summary>
        private void SearchTileRecordStopState(int TileID)
        {
            TileInfo selectedTile = TileInfos.Instance.GetTileInfoToTileID(TileID);
            switch (selectedTile._status)
            {
                case TILE_STATUS.OPEN:
                    if (selectedTile._recording)
                        C_TIMELINE.SetControlEnableChanged(Visibility.Visible, true, true);
                    else
                        C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                    break;
            }
        }

        /// <summary>
        /// Drops the deleted tile's saved unlocked timeline scale, only when the shared collection
        /// holds anything.
        /// </summary>
        private void SearchTileDelete(int Delete_TileID, int CameraID)
        {
            if (OpenTileTimelineState.TimelineStateScaleCollection.Count != 0)
            {
                unlockStateChanged.DeletelineState(Delete_TileID);
            }
        }

        /// <summary>
        /// Reads the last display time for main's selected tile and converts both time_t values to
        /// DateTime. A non-zero local hour is kept in Ptime. OPEN and OPTION tiles update the
        /// timeline through the dispatcher, SEARCHED tiles directly, and other statuses leave it
        /// unchanged.
        /// </summary>
        private void TileSelectedTimeData()
        {
            int currentTileId = main._SelectedTileID;
            TileInfo _tileInfo = TileInfos.Instance.GetTileInfoToTileID(currentTileId);

            OpenTileMediaDisplayTime CurrentID = MediaDisplayTimeChanged.GetDisplayTimeChanged(currentTileId);
            DateTime TileGmtime = Converter.Time_tToDateTime((uint)CurrentID.TileGMTime);
            DateTime TileLocaltime = Converter.Time_tToDateTime((uint)CurrentID.LocalTime);

            if (TileLocaltime.Hour != 0)
            {
                Ptime = TileLocaltime;
            }
            else
            {
                if (TileLocaltime.Hour != 0)
                    TileLocaltime = Ptime;
            }

                if (_tileInfo._status == TILE_STATUS.OPEN || _tileInfo._status == TILE_STATUS.OPTION)
                {
                    Dispatcher.BeginInvoke(() =>
                    {
                        C_TIMELINE.IsTimelineValueReset = false;
                        C_TIMELINE.SetTileVideoTime(TileLocaltime, TileGmtime);
                        C_TIMELINE.OverPickerTimeDisplay(TileLocaltime);
                    });
                }
                else if (_tileInfo._status == TILE_STATUS.SEARCHED)
                {
                    C_TIMELINE.IsTimelineValueReset = false;
                    C_TIMELINE.SetTileVideoTime(TileLocaltime, TileGmtime);
                    C_TIMELINE.OverPickerTimeDisplay(TileLocaltime);
                }
        }

        /// <summary>
        /// Stores the frame time for the reporting tile and forwards it to main, then refreshes the
        /// clock for the selected tile, which can be a different tile.
        /// </summary>
        private void C_TILECONTAINER_TimeDisplay(object sender, int tileID, FrameTime time_t)
        {
            int _selectID = main._SelectedTileID;
            TileInfo tileInfo = TileInfos.Instance.GetTileInfoToTileID(_selectID);

            MediaDisplayTimeChanged.SetDisplayTimeChanged(sender, tileID, time_t);
            main.procSetDisplayTime(tileID, time_t);
            TileDisplayTime(tileInfo, _selectID);
        }

        /// <summary>
        /// Shows the stored time of SelectedID on the timeline by tile status: OPEN and OPTION set
        /// the time and update the picker through the dispatcher. SEARCHED does both directly,
        /// CONNECT starts a status poll, and anything else flags the timeline for reset.
        /// </summary>
        private void TileDisplayTime(TileInfo tileinfo, int SelectedID)
        {
            OpenTileMediaDisplayTime CurrentID = MediaDisplayTimeChanged.GetDisplayTimeChanged(SelectedID);
            DateTime TileGmtime = Converter.Time_tToDateTime((uint)CurrentID.TileGMTime);
            DateTime TileLocaltime = Converter.Time_tToDateTime((uint)CurrentID.LocalTime);

            // A non-zero local hour is remembered in Ptime for later display.
            if (TileLocaltime.Hour != 0)
            {
                Ptime = TileLocaltime;
            }
            else
            {
                if (TileLocaltime.Hour != 0)
                    TileLocaltime = Ptime;
            }

            if (tileinfo._status == TILE_STATUS.OPEN || tileinfo._status == TILE_STATUS.OPTION)
            {
                C_TIMELINE.IsTimelineValueReset = false;
                C_TIMELINE.SetTileVideoTime(TileLocaltime, TileGmtime);
                Dispatcher.BeginInvoke(() =>
                {
                    C_TIMELINE.OverPickerTimeDisplay(TileLocaltime);
                });
                return;
            }

            else if (tileinfo._status == TILE_STATUS.SEARCHED)
            {
                C_TIMELINE.IsTimelineValueReset = false;
                C_TIMELINE.SetTileVideoTime(TileLocaltime, TileGmtime);
                C_TIMELINE.OverPickerTimeDisplay(TileLocaltime);
                return;
            }

            else if (tileinfo._status == TILE_STATUS.CONNECT)
            {
                // A tile still connecting has no time to show yet. This timer checks the tile
                // every 2 seconds and keeps the timeline locked and reset while the tile stays in
                // CONNECT. If the tile goes IDLE the timer just stops. Otherwise it unlocks the
                // controls and stops itself once the tile leaves CONNECT.
                if (TileStateCheckTimer != null && TileStateCheckTimer.IsEnabled && TileStateCheckTile == tileinfo)
                    return;
                // Stopping the previous timer before replacing it leaves a single poll tracked by
                // TileStateCheckTimer.
                if (TileStateCheckTimer != null)
                    TileStateCheckTimer.Stop();
                TileStateCheckTile = tileinfo;
                DispatcherTimer tilestate_check_timer = new DispatcherTimer();
                TileStateCheckTimer = tilestate_check_timer;
                tilestate_check_timer.Interval = TimeSpan.FromSeconds(2);
                tilestate_check_timer.Start();
                // The handler reads the captured TileInfo's _status on every tick, so it sees
                // changes made to that shared object after the poll starts.
                tilestate_check_timer.Tick += new EventHandler((s1, r1) =>
                {
                    if (tileinfo._status == TILE_STATUS.IDLE)
                    {
                        tilestate_check_timer.Stop();
                        return;
                    }
                    if (tileinfo._status != TILE_STATUS.CONNECT && tileinfo._status != TILE_STATUS.IDLE)
                    {
                        tilestate_check_timer.Stop();
                        C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                        C_TIMELINE.IsTimelineValueReset = false;
                        return;
                    }
                    else
                    {
                        C_TIMELINE.SetControlEnableChanged(Visibility.Visible, false, true);
                        C_TIMELINE.IsTimelineValueReset = true;
                    }
                });
                return;
            }
            else
            {
                // IDLE and PLAYREADY tiles land here and only flag the timeline for reset.
                C_TIMELINE.IsTimelineValueReset = true;
            }
        }

        /// <summary>
        /// Shows a STOP state at speed 0 for the tile on the timeline buttons; RECORDING_STOP uses
        /// it for the selected tile.
        /// </summary>
        private void SetDefaultState(int TileID)
        {
            TileMediaState state = MediaStateChanged.DefaultTileMediaState(TileID, (byte)PLAY_STATE_TYPE.STOP, 0);
            C_TIMELINE.IsMediaControlEnable(state);
        }

        /// <summary>
        /// Applies the IDLE tile's stored state, clears the timeline and sets the slider to
        /// DateTime(1,1,1), the value this page uses as zero time. The overlay is then made visible
        /// with the controls disabled.
        /// </summary>
        private void SetSearchTileEmptyTileValue(int TileID)
        {
            TileMediaState _getTileMediaStste = MediaStateChanged.GetTileMEdiaState(TileID);
            C_TIMELINE.IsMediaControlEnable(_getTileMediaStste);
            C_TIMELINE.SetSearchPlayStateViewer(_getTileMediaStste.TileStateType, _getTileMediaStste.TileStateSpeed, 0);
            C_TIMELINE.IsRecordSearchTimeBoxReset = true;
            C_TIMELINE.TimeLineClear();
            DateTime value = new DateTime(1, 1, 1, 0, 0, 0);
            C_TIMELINE.SetCustomSliderTimeValue(value);
            C_TIMELINE.SetControlEnableChanged(Visibility.Visible, false, true);
        }

        /// <summary>
        /// Pushes the tile's stored media state into the timeline's enable, speed, tooltip and
        /// viewer parts, then collapses the overlay so the controls are usable.
        /// </summary>
        private void SetCustomTimelineSliderDataValue(int TileID, bool currnetID)
        {
            TileMediaState _getTileMediaStste = MediaStateChanged.GetTileMEdiaState(TileID);
            C_TIMELINE.IsMediaControlEnable(_getTileMediaStste);
            C_TIMELINE.MediaPalySpeedState(_getTileMediaStste);
            C_TIMELINE.MediaControlButtonTooltip(_getTileMediaStste.TileStateType, _getTileMediaStste.TileStateSpeed);
            C_TIMELINE.SetSearchPlayStateViewer(_getTileMediaStste.TileStateType, _getTileMediaStste.TileStateSpeed, 0);
            C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
        }

        #endregion

        #region SearchLog_Log_Panel

        /// <summary>
        /// Calendar enabling is requested by the log panel and applied on the dispatcher.
        /// </summary>
        private void C_LOG_IsDataCalendarEnable(bool IsEnable)
        {
            Dispatcher.BeginInvoke(() =>
            {
                C_GLOBALCALENDAR.DataCalendarEnable(IsEnable);
            });
        }

        /// <summary>
        /// Log Item DoupleClick.
        /// </summary>
        private void C_LOG_doubleclick(object sender, uint starttime, uint endtime, List<object[]> data)
        {
            // Opens the double-clicked log item's recorded range in a tile. In a single-tile
            // layout it uses that tile; otherwise it uses the first idle tile or, failing that,
            // the selected tile. A camera already shown in a tile is refused, and a recording tile
            // asks first whether recording should stop.
            IsRecordIframeInput = false;
            uint[] selectCameraIndex = C_CameraTree.GetSelectCameraIndex();
            List<uint> camindex = new List<uint>();
            // The sender is cast with as, so a sender that is not a CC_LogItem gives null here.
            CC_LogItem item = sender as CC_LogItem;
            uint CameraID = item.cameraID;
            // SelectIndex stays 0 for every open request made here.
            int SelectIndex = 0;

            int OneTileId = 0;

            int tileCount = C_TILECONTAINER.WP_TILECONTAINER.Children.Count;
            IsTileClick = true;
            // A tile as wide and high as the whole container means the layout shows one tile.
            // Example: in FOUR division no tile matches, so OneTileId stays 0.
            foreach (MediaPlayerCtl media in C_TILECONTAINER.WP_TILECONTAINER.Children)
            {
                if (media.Width == C_TILECONTAINER.WP_TILECONTAINER.Width && media.Height == C_TILECONTAINER.WP_TILECONTAINER.Height)
                {
                    OneTileId = media._tileID;
                    break;
                }
                else
                {
                    OneTileId = 0;
                }
            }

            // Runs when the user confirms stopping the recording. With recording already stopped
            // it reopens at once. With IsRecordIframeInput set, it stops all recording and reopens
            // on the dispatcher. Otherwise a WaitWindow polls that flag and reopens when the
            // window closes.
            SelectedChildWindowExResultEventHandler recordStopQuestion = delegate(object winSender, SelectedChildWindowExResultEventArg WinE)
            {
                if (WinE.IsResult)
                {
                    if (_isRecordStop)
                    {
                        TileInfo reopenTile = LogItemReopenSelectedTile(sender, SelectIndex, CameraID, starttime, endtime, data);
                        C_TIMELINE.SetSearchPlayStateViewer((byte)PLAY_STATE_TYPE.PLAY, 1, 0);
                        C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                        main.SelectTile(reopenTile._tileID, true);
                        return;
                    }

                    if (IsRecordIframeInput)
                    {
                        main.procRecordAllStop();

                        Dispatcher.BeginInvoke(() =>
                        {
                            TileInfo reopenIframeTile = LogItemReopenSelectedTile(sender, SelectIndex, CameraID, starttime, endtime, data);
                            C_TIMELINE.SetSearchPlayStateViewer((byte)PLAY_STATE_TYPE.PLAY, 1, 0);
                            C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                            main.SelectTile(reopenIframeTile._tileID, true);
                        });

                        // The single tile is selected again without the extra flag after the
                        // reopened tile was selected with it.
                        if (OneTileId != 0)
                        {
                            main.SelectTile(OneTileId, false);
                        }
                    }
                    else
                    {
                        WaitWindow _WaitWindow = new WaitWindow();

                        RecordStopTimer_Start(_WaitWindow);

                        _WaitWindow.Closed += (s2, e2) =>
                        {
                            TileInfo reopenWaitTile = LogItemReopenSelectedTile(sender, SelectIndex, CameraID, starttime, endtime, data);
                            main.procRecordAllStop();
                            C_TIMELINE.SetSearchPlayStateViewer((byte)PLAY_STATE_TYPE.PLAY, 1, 0);
                            C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                            main.SelectTile(reopenWaitTile._tileID, true);

                            if (OneTileId != 0)
                            {
                                main.SelectTile(OneTileId, false);
                            }
                        };
                    }
                }
            };

            // Single-tile layout: only that tile can receive the item, and it must also be the
            // selected tile.
            if (OneTileId != 0)
            {
                TileInfo isCurSelectTile = TileInfos.Instance.GetSelectedTileInfo();

                if (isCurSelectTile == null)
                    return;

                if (isCurSelectTile._tileID == OneTileId)
                {
                    // An idle single tile opens the item directly without closing anything first.
                    if (isCurSelectTile._status == TILE_STATUS.IDLE)
                    {
                        CC_LogItem eventitem = sender as CC_LogItem;
                        uint eventCameraID = eventitem.cameraID;
                        main.SearchRequestVideoOpen(SelectIndex, eventCameraID, isCurSelectTile._tileID, (int)starttime, (int)endtime, 0, true, data, C_TIMELINE._OverlapTrackID);
                        main.OpenMediaSaveDataList(isCurSelectTile._tileID, (int)CameraID);
                        main.SelectTile(isCurSelectTile._tileID, false);
                        MediaStateChanged.SetTileMediaState(isCurSelectTile._tileID, (byte)PLAY_STATE_TYPE.PLAY, 1, 0, false);
                        TileMediaState state = MediaStateChanged.DelayTileMediaState(isCurSelectTile._tileID);
                        C_TIMELINE.IsMediaControlEnable(state);
                        C_TIMELINE.SetSearchPlayStateViewer((byte)PLAY_STATE_TYPE.PLAY, 1, 0);

                        if (OneTileId != 0)
                        {
                            main.SelectTile(OneTileId, false);
                        }
                    }
                    else
                    {
                        // A camera already shown in any tile cannot be opened a second time.
                        if (TileInfos.Instance.GetTileInfoToCameraID((int)CameraID) != null)
                        {
                            CommonWindow.WindowManager.ShowWindow(CommonWindow.ButtonType.OK, CommonWindow.WindowType.WARNING, new string[] { "Camera that is currently being monitored" });
                        }
                        else
                        {
                            // Replacing a recording tile needs the user's consent through
                            // recordStopQuestion.
                            if (isCurSelectTile._recording)
                            {
                                CommonWindow.WindowManager.ShowWindow(CommonWindow.ButtonType.DUAL, CommonWindow.WindowType.QUESTION, recordStopQuestion, new string[] { "Recording will stop.", "\n", "Do you want to continue?" });
                            }
                            else
                            {
                                // A busy, non-recording tile has its media closed before the new
                                // range opens in it.
                                main.RequestMediaClose(isCurSelectTile._tileID);
                                CC_LogItem eventitem = sender as CC_LogItem;
                                uint eventCameraID = eventitem.cameraID;

                                main.SearchRequestVideoOpen(SelectIndex, eventCameraID, isCurSelectTile._tileID, (int)starttime, (int)endtime, 0, true, data, C_TIMELINE._OverlapTrackID);
                                main.OpenMediaSaveDataList(isCurSelectTile._tileID, (int)CameraID);
                                MediaStateChanged.SetTileMediaState(isCurSelectTile._tileID, (byte)PLAY_STATE_TYPE.PLAY, 1, 0, false);
                                TileMediaState state = MediaStateChanged.DelayTileMediaState(isCurSelectTile._tileID);
                                C_TIMELINE.IsMediaControlEnable(state);
                                C_TIMELINE.SetSearchPlayStateViewer((byte)PLAY_STATE_TYPE.PLAY, 1, 0);
                                C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                                main.SelectTile(isCurSelectTile._tileID, true);

                                if (OneTileId != 0)
                                {
                                    main.SelectTile(OneTileId, false);
                                }
                            }
                        }
                    }
                }
                // The single-tile case ends here whether or not anything opened.
                return;
            }

            // Walks the shown tiles in order. The first idle one gets the item unless its camera
            // is already shown. If no tile is idle, reaching the last tile replaces the selected
            // tile, asking first if it records.
            for (int CurTileID = 1; CurTileID <= tileCount; CurTileID++)
            {
                TileInfo tile_state = TileInfos.Instance.GetTileInfobYShowTileID(CurTileID);
                if (tile_state != null)
                {
                    if (tile_state._status == TILE_STATUS.IDLE)
                    {
                        tile_state = TileInfos.Instance.GetTileInfoToCameraID((int)CameraID);

                        if (tile_state != null)
                        {
                            CommonWindow.WindowManager.ShowWindow(CommonWindow.ButtonType.OK, CommonWindow.WindowType.WARNING, new string[] { "Camera that is currently being monitored" });
                            return;
                        }
                        else
                        {
                            // tile_state was overwritten by the camera lookup, which returned
                            // null, so the idle tile is read again.
                            tile_state = TileInfos.Instance.GetTileInfobYShowTileID(CurTileID);
                            CC_LogItem eventitem = sender as CC_LogItem;
                            uint eventCameraID = eventitem.cameraID;

                            main.SearchRequestVideoOpen(SelectIndex, eventCameraID, tile_state._tileID, (int)starttime, (int)endtime, 0, true, data, C_TIMELINE._OverlapTrackID);
                            main.OpenMediaSaveDataList(tile_state._tileID, (int)CameraID);
                            main.SelectTile(tile_state._tileID, false);
                            MediaStateChanged.SetTileMediaState(tile_state._tileID, (byte)PLAY_STATE_TYPE.PLAY, 1, 0, false);
                            TileMediaState state = MediaStateChanged.DelayTileMediaState(tile_state._tileID);
                            C_TIMELINE.IsMediaControlEnable(state);
                            C_TIMELINE.SetSearchPlayStateViewer((byte)PLAY_STATE_TYPE.PLAY, 1, 0);

                            if (OneTileId != 0)
                            {
                                main.SelectTile(OneTileId, false);
                                return;
                            }

                            break;
                        }
                    }
                    else if ((CurTileID >= tileCount) && (CurTileID == tileCount))
                    {
                        // Every tile is busy here, so the selected tile is replaced, after the
                        // same camera-already-shown check.
                        tile_state = TileInfos.Instance.GetTileInfoToCameraID((int)CameraID);
                        if (tile_state != null)
                        {
                            CommonWindow.WindowManager.ShowWindow(CommonWindow.ButtonType.OK, CommonWindow.WindowType.WARNING, new string[] { "Camera that is currently being monitored" });
                            return;
                        }
                        else
                        {
                            tile_state = TileInfos.Instance.GetSelectedTileInfo();
                            if (tile_state != null)
                            {
                                if (tile_state._recording)
                                {
                                    CommonWindow.WindowManager.ShowWindow(CommonWindow.ButtonType.DUAL, CommonWindow.WindowType.QUESTION, recordStopQuestion, new string[] { "Recording will stop.", "\n", "Do you want to continue?" });
                                }
                                else
                                {
                                    tile_state = TileInfos.Instance.GetSelectedTileInfo();

                                    if (tile_state != null)
                                    {
                                        main.RequestMediaClose(tile_state._tileID);
                                        CC_LogItem eventitem = sender as CC_LogItem;
                                        uint eventCameraID = eventitem.cameraID;

                                        main.SearchRequestVideoOpen(SelectIndex, eventCameraID, tile_state._tileID, (int)starttime, (int)endtime, 0, true, data, C_TIMELINE._OverlapTrackID);
                                        main.OpenMediaSaveDataList(tile_state._tileID, (int)CameraID);
                                        MediaStateChanged.SetTileMediaState(tile_state._tileID, (byte)PLAY_STATE_TYPE.PLAY, 1, 0, false);
                                        TileMediaState state = MediaStateChanged.DelayTileMediaState(tile_state._tileID);
                                        C_TIMELINE.IsMediaControlEnable(state);
                                        C_TIMELINE.SetSearchPlayStateViewer((byte)PLAY_STATE_TYPE.PLAY, 1, 0);
                                        C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                                        main.SelectTile(tile_state._tileID, true);

                                        if (OneTileId != 0)
                                        {
                                            main.SelectTile(OneTileId, false);
                                        }
                                    }
                                }
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the selected tile's media and opens the log item's range in that same tile,
        /// storing PLAY at speed 1. The tile is returned so the caller can select it and update the
        /// timeline. The selected tile must exist, because its id is read without a check.
        /// </summary>
        private TileInfo LogItemReopenSelectedTile(object sender, int SelectIndex, uint CameraID, uint starttime, uint endtime, List<object[]> data)
        {
            TileInfo selectedTile = TileInfos.Instance.GetSelectedTileInfo();
            main.RequestMediaClose(selectedTile._tileID);
            CC_LogItem eventitem = sender as CC_LogItem;
            uint eventCameraID = eventitem.cameraID;

            main.SearchRequestVideoOpen(SelectIndex, eventCameraID, selectedTile._tileID, (int)starttime, (int)endtime, 0, true, data, C_TIMELINE._OverlapTrackID);
            main.OpenMediaSaveDataList(selectedTile._tileID, (int)CameraID);
            MediaStateChanged.SetTileMediaState(selectedTile._tileID, (byte)PLAY_STATE_TYPE.PLAY, 1, 0, false);
            return selectedTile;
        }

        private void C_LOG_SearchDrop(object sender, MouseButtonEventArgs e, uint starttime, uint endtime, List<object[]> data)
        {
            // IsTileClick makes the following tile selection reload the timeline even for the same
            // tile.
            IsTileClick = true;
            IsRecordIframeInput = false;
            int tileID = C_TILECONTAINER.GetTileIndex(e);

            if (tileID > 0)
            {
                ItemDrop(sender, tileID, starttime, endtime, data);
            }

            customCursor.Hidden();

            // Both the ghost cursor and the page release the mouse capture once the drop is
            // handled.
            customCursor.ReleaseMouseCapture();
            ReleaseMouseCapture();
        }

        /// <summary>
        /// Opens a dropped log item in the target tile. An idle tile opens it directly. A busy tile
        /// is refused if the camera is already shown; otherwise it is replaced, asking first when
        /// it records.
        /// </summary>
        private void ItemDrop(object sender, int tileID, uint starttime, uint endtime, List<object[]> data)
        {
            CC_LogItem selectLogitem = sender as CC_LogItem;
            int CameraID = (int)selectLogitem.cameraID;
            int SelectIndex = 0;

            TileInfo tileinfo = TileInfos.Instance.GetTileInfoToTileID(tileID);
            if (tileinfo._status == TILE_STATUS.IDLE)
            {
                tileinfo = TileInfos.Instance.GetTileInfoToCameraID(CameraID);
                if (tileinfo != null)
                {
                    CommonWindow.WindowManager.ShowWindow(CommonWindow.ButtonType.OK, CommonWindow.WindowType.WARNING, new string[] { "Camera that is currently being monitored" });

                    return;
                }
                else
                {
                    // The tile is selected and its save list opened before the video request, and
                    // the timeline reset flag is cleared so the new time is kept.
                    C_TIMELINE.IsTimelineValueReset = false;
                    main.SelectTile(tileID,false);
                    main.OpenMediaSaveDataList(tileID, CameraID);
                    CC_LogItem eventitem = sender as CC_LogItem;
                    uint eventCameraID = eventitem.cameraID;
                    main.SearchRequestVideoOpen(SelectIndex, eventCameraID, tileID, (int)starttime, (int)endtime, 0, true, data, C_TIMELINE._OverlapTrackID);
                    MediaStateChanged.SetTileMediaState(tileID, (byte)PLAY_STATE_TYPE.PLAY, 1, 0, false);
                    TileMediaState state = MediaStateChanged.DelayTileMediaState(tileID);
                    C_TIMELINE.IsMediaControlEnable(state);
                    C_TIMELINE.SetSearchPlayStateViewer((byte)PLAY_STATE_TYPE.PLAY, 1, 0);
                    return;
                }
            }
            else if (tileinfo._status != TILE_STATUS.IDLE)
            {
                // A camera already shown in any tile, the target tile included, is refused.
                tileinfo = TileInfos.Instance.GetTileInfoToCameraID(CameraID);
                if (tileinfo != null)
                {
                    CommonWindow.WindowManager.ShowWindow(CommonWindow.ButtonType.OK, CommonWindow.WindowType.WARNING, new string[] { "Camera that is currently being monitored" });
                    return;
                }
                // The target tile is read again because the camera lookup above left tileinfo
                // null.
                tileinfo = TileInfos.Instance.GetTileInfoToTileID(tileID);
                if (tileinfo._recording)
                {
                    CommonWindow.WindowManager.ShowWindow(CommonWindow.ButtonType.DUAL, CommonWindow.WindowType.QUESTION, delegate(object winSender, SelectedChildWindowExResultEventArg WinE)
                    {
                        if (WinE.IsResult)
                        {
                            if (_isRecordStop)
                            {
                                // With recording already stopped, the calling thread pauses 1.5
                                // seconds before the tile is reopened.
                                Thread.Sleep(TimeSpan.FromSeconds(1.5));
                                SearchTileMediaOpen(sender, tileID, tileinfo, SelectIndex, CameraID, starttime, endtime, data);
                                C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                                main.SelectTile(tileID, true);
                            }
                            else
                            {
                                if (IsRecordIframeInput)
                                {
                                    main.procRecordAllStop();
                                    SearchTileMediaOpen(sender, tileID, tileinfo, SelectIndex, CameraID, starttime, endtime, data);
                                    C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                                    main.SelectTile(tileID, true);
                                }
                                else
                                {
                                    WaitWindow _WaitWindow = new WaitWindow();

                                    RecordStopTimer_Start(_WaitWindow);

                                    _WaitWindow.Closed += (s2, e2) =>
                                    {
                                        main.procRecordAllStop();
                                        SearchTileMediaOpen(sender, tileID, tileinfo, SelectIndex, CameraID, starttime, endtime, data);
                                        C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                                        main.SelectTile(tileID, true);
                                    };
                                }
                            }
                        }
                    }, new string[] { "Recording will stop.", "\n", "Do you want to continue?" });
                }
                else
                {
                    // A non-recording busy tile is replaced directly and the timeline overlay
                    // collapsed.
                    SearchTileMediaOpen(sender, tileID, tileinfo, SelectIndex, CameraID, starttime, endtime, data);
                    C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                }
            }
        }

        /// <summary>
        /// Closes the tile's media, moves the camera's save list to this tile and, for a CC_LogItem
        /// sender, opens the item's range, selects the tile and stores PLAY at speed 1.
        /// </summary>
        private void SearchTileMediaOpen(object sender, int tileID, TileInfo tileinfo, int SelectIndex, int CameraID, uint starttime, uint endtime, List<object[]> data)
        {
            // The start time is converted, and shifted by one hour while the timeline reports
            // daylight saving.
            DateTime Convert_Starttime = Converter.Time_tToDateTime(starttime);

            if (C_TIMELINE.IsDaylightSavingtime)
            {
                Convert_Starttime = Convert_Starttime.AddHours(1);
            }

            main.RequestMediaClose(tileID);
            main.RemoveMediaSaveDataList(CameraID);
            main.OpenMediaSaveDataList(tileID, CameraID);
            if (sender is CC_LogItem)
            {
                CC_LogItem eventitem = sender as CC_LogItem;
                uint eventCameraID = eventitem.cameraID;

                main.SearchRequestVideoOpen(SelectIndex, eventCameraID, tileID, (int)starttime, (int)endtime, 0, true, data, C_TIMELINE._OverlapTrackID);
                main.SelectTile(tileID, false);
                MediaStateChanged.SetTileMediaState(tileID, (byte)PLAY_STATE_TYPE.PLAY, 1, 0, false);
                TileMediaState state = MediaStateChanged.DelayTileMediaState(tileID);
                C_TIMELINE.IsMediaControlEnable(state);
                C_TIMELINE.SetSearchPlayStateViewer((byte)PLAY_STATE_TYPE.PLAY, 1, 0);

            }
        }

        /// <summary>
        /// Moves the ghost cursor with a log item drag, relative to csLayoutRoot.
        /// </summary>
        private void C_LOG_Drag(object sender, MouseEventArgs e)
        {
            customCursor.Show();
            Point sourcePos = e.GetPosition(csLayoutRoot);
            customCursor.MoveTo(sourcePos);
        }
        #endregion

        #endregion

        #region SearchLog_Calendar

        /// <summary>
        /// With no camera selected, a message is shown, the calendar is reset on the dispatcher,
        /// main's response timer stops and the day search is marked off. Otherwise the calendar is
        /// told a camera is selected.
        /// </summary>
        private void SelectedCameraCheck()
        {
            cameraIndexs = C_CameraTree.GetSelectCameraIndex();

            if (cameraIndexs.Length == 0)
            {
                new MyMessageBox() { txtMessage = { Text = MultilingualOperation.GetTransText("Select Camera!") } }.Show();

                Dispatcher.BeginInvoke(() =>
                {
                    C_GLOBALCALENDAR.IsSearchRecordCameraListSelected(false);
                    C_GLOBALCALENDAR.SearchWaitTimeStopNow();
                    C_GLOBALCALENDAR.SetRecordDataRemove();
                    C_GLOBALCALENDAR.NoCameraSelectedCalendarResetColor();
                });
               
                 main.ResponseTimerStop();
                IsDaySearch = false;
            }
            else
            {
                C_GLOBALCALENDAR.IsSearchRecordCameraListSelected(true);
            }
        }

        private void C_CALENDAR_SearchNoData()
        {
            C_GLOBALCALENDAR.NoCameraSelectedCalendarResetColor();
            IsDaySearch = false;
        }

        /// <summary>
        /// The boolean result is not used; the calendar wait indicator stops and the searching flag
        /// drops either way.
        /// </summary>
        private void ResponeTimer_SearchDayResponseTimeTick(bool data)
        {
            C_GLOBALCALENDAR.SearchWaitTimeStopNow();
            instance.IsSearching = false;
        }

        /// <summary>
        /// Resets the log sort, marks the calendar as searching and sends a day search for the
        /// selected cameras, converting tree indices to camera ids as RequestSearchTime does.
        /// </summary>
        private void C_CALENDAR_DaySearched(object sender, DaySearchedEventArg e)
        {
            C_LOG.SortTypeInit();

            C_GLOBALCALENDAR.IsSearchDataCalendar(true);

            uint[] index = C_CameraTree.GetSelectCameraIndex();

            List<uint> selectlist = new List<uint>();
            foreach (var it in index)
            {
                selectlist.Add(main.GetCameraIDToIndex((int)it));
            }

            IsDaySearch = true;
            main.GetDaySearch(e.WaitSeconds, selectlist.ToArray(), e.RecordFirstTime, e.RecordLastTime, e.TimeZone);
            instance.IsSearching = false;
        }

        /// <summary>
        /// Passes the calendar's authority state to main.
        /// </summary>
        private void C_CALENDAR_SearchAuthority(object sender, SearchAuthorityEventArg e)
        {
            main.GetAuthority(e.State);
        }

        private void DaySearchData()
        {

        }

        /// <summary>
        /// Changing the date closes all tiles. If any shown tile records, the user is asked first,
        /// and recording stops before SetSelectedDate runs. The stop happens at once when recording
        /// already stopped or IsRecordIframeInput is set; otherwise it waits for a WaitWindow to
        /// close.
        /// </summary>
        private void instance_SelectedDate(object sender, SelectedDayEventArg e)
        {
            int TileCount = C_TILECONTAINER.WP_TILECONTAINER.Children.Count;
            bool IsRecordChecking = false;

            for (int tileID = 0; tileID <= TileCount; tileID++)
            {
                TileInfo checkrecord = TileInfos.Instance.GetTileInfobYShowTileID(tileID);

                if (checkrecord != null)
                {
                    if (checkrecord._recording)
                    {
                        IsRecordChecking = true;
                        break;
                    }
                }
            }

            if (IsRecordChecking)
            {
                CommonWindow.WindowManager.ShowWindow(CommonWindow.ButtonType.DUAL, CommonWindow.WindowType.QUESTION, delegate (object winSender, SelectedChildWindowExResultEventArg WinE)
                {
                    if (WinE.IsResult == true)
                    {
                        #region Recording Ctl
                        if (_isRecordStop)
                        {
                            main.procRecordAllStop();
                            SetSelectedDate(e);

                            // The selected date is recomputed from RecordFirstTime so the calendar
                            // focus lands on that day after the change.
                            selectdatetime = Converter.Time_tToDateTime((uint)e.RecordFirstTime);
                            C_GLOBALCALENDAR.SelectDayFocus(selectdatetime.Year, selectdatetime.Month, selectdatetime.Day);
                        }
                        else
                        {
                            if (IsRecordIframeInput)
                            {
                                main.procRecordAllStop();
                                SetSelectedDate(e);

                                selectdatetime = Converter.Time_tToDateTime((uint)e.RecordFirstTime);
                                C_GLOBALCALENDAR.SelectDayFocus(selectdatetime.Year, selectdatetime.Month, selectdatetime.Day);
                            }
                            else
                            {
                                WaitWindow _WaitWindow = new WaitWindow();

                            RecordStopTimer_Start(_WaitWindow);

                           _WaitWindow.Closed += (s2, e2) =>
                           {
                              main.procRecordAllStop();

                              SetSelectedDate(e);

                              selectdatetime = Converter.Time_tToDateTime((uint)e.RecordFirstTime);
                              C_GLOBALCALENDAR.SelectDayFocus(selectdatetime.Year, selectdatetime.Month, selectdatetime.Day);

                               };
                                
                            }
                        }
                        #endregion
                    }

                }, new string[] { "Recording will stop.", "\n", "Do you want to continue?" });
            }
            else
                SetSelectedDate(e);

        }

        /// <summary>
        /// Prepares a new day search. It stores the date, clears the log and the unlocked timeline
        /// store, and closes every tile's media when any tile is open. It then resets the timeline
        /// to zero time, stores the search parameters and asks main for the overlap-track count.
        /// </summary>
        private void SetSelectedDate(SelectedDayEventArg e)
        {
            selectdatetime = Converter.Time_tToDateTime((uint)e.RecordFirstTime);

            // Marks the calendar as searching; RequestSearchTime or the day-search handlers lower
            // it again.
            instance.IsSearching = true;
            bool IsOpenTile = false;
            C_TIMELINE.ConvertTimetoDateTime(e.RecordFirstTime);

            if (OpenTileTimelineState.TimelineStateScaleCollection.Count != 0)
            {
                unlockStateChanged.DeleteCollectionData();
            }
            Dispatcher.BeginInvoke(() =>
           {
               C_LOG.ItemClear();
               C_LOG.SortTypeInit();

               int tileCount = C_TILECONTAINER.WP_TILECONTAINER.Children.Count;
               // Tile ids run from 1 to the number of tiles in the container.
               for (int tileId = 1; tileId <= tileCount; tileId++)
               {
                   TileInfo _tileinfo = TileInfos.Instance.GetTileInfoToTileID(tileId);

                   if (_tileinfo._status != TILE_STATUS.IDLE)
                   {
                       IsOpenTile = true;
                       break;
                   }
               }

               if (IsOpenTile)
               {
                   main.SetSearchAllMediaClose(tileCount);
               }

               C_TIMELINE.IsRecordSearchTimeBoxReset = true;
               C_TIMELINE.TimeLineClear();
               DateTime datetimezero = new DateTime(1, 1, 1, 0, 0, 0);
               C_TIMELINE.SetCustomSliderTimeValue(datetimezero);
               C_TIMELINE.TimeValueIsZero(datetimezero);
               C_TIMELINE.SetControlEnableChanged(Visibility.Visible, false, true);

               // These values must be stored before the overlap-track request, since
               // RequestSearchTime, run on TIMESEARCH_OVERLAPTRACK_SEARCH, reads them.
               _WaitSeconds = e.WaitSeconds;
               _StartTime = e.RecordFirstTime;
               _EndTime = e.RecordLastTime;
               _Timezone = e.TimeZone;

               C_TIMELINE.SetOverlapTrackComboStatus(true);
               main.GetOverlapTrackNum(e.RecordFirstTime, e.RecordLastTime, e.TimeZone);
           });
        }

        #endregion

        /// <summary>
        /// Builds the page in search mode with one tile. The timeline starts at zero time over a
        /// full day of 0 to 86400 seconds, with its overlay visible and controls disabled.
        /// </summary>
        public Page_Search()
        {
            InitializeComponent();
            // The ghost cursor sits in csLayoutRoot, which the drag handlers use as the reference
            // for positions.
            csLayoutRoot.Children.Add(customCursor);

            _mode = UI_MODE.SEARCH;
            C_SAVE.SetMode(_mode);
            C_CameraTree.SetMode(_mode);
            C_DIVISION.SetMode(_mode);
            C_TILECONTAINER.SetMode(_mode);
            C_TILECONTAINER.SetDivision(DIVISION_MODE.ONE);
            C_VOLUME.SetMode(_mode);
            C_LOG.SetMode(_mode);
            C_GLOBALCALENDAR.SetMode(_mode);

            DateTime value = new DateTime(1, 1, 1, 0, 0, 0);
            C_GLOBALCALENDAR.SearchWaitTimeStop();
            C_TIMELINE.SetCustomSliderTimeValue(value);
            C_TIMELINE.TimeValueIsZero(value);
            C_TIMELINE.SetCustomTimelineSliderValue(0, 86400);
            C_TIMELINE.SetControlEnableChanged(Visibility.Visible, false, false);
            C_LOG.CameraIndex = 0;
            // The timeline-scale collection is static and shared, so entries left by an earlier
            // page are cleared.
            if (OpenTileTimelineState.TimelineStateScaleCollection.Count != 0)
            {
                unlockStateChanged.DeleteCollectionData();
            }
        }

        /// <summary>
        /// Clears the tiles, detaches the calendar handlers and removes the calendar from
        /// SEARCH_CTL. It then clears the shared display-time store, unregisters DataMan, detaches
        /// main_Response and ends main.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            C_TILECONTAINER.Clear();
            SearchCalendarDateState instance = SearchCalendarDateState.Instance();

            // A new delegate for the same target and method is equal to the one added, so this
            // removes the subscription made in OnNavigatedTo.
            instance.SelectedDate -= new SelectedDayEventHandler(instance_SelectedDate);

            C_GLOBALCALENDAR.DaySearched -= new DaySearchedEventHandler(C_CALENDAR_DaySearched);
            C_GLOBALCALENDAR.SearchAuthority -= new SearchAuthorityEventHandler(C_CALENDAR_SearchAuthority);
            C_GLOBALCALENDAR.IsRecordSearchCamera -= new IsRecordSearchCameraSelected(SelectedCameraCheck);
            C_GLOBALCALENDAR.SearchNoData -= new SearchNoDataEventHandler(C_CALENDAR_SearchNoData);

            SEARCH_CTL.Children.Remove(C_GLOBALCALENDAR);

            OpenTileMediaDisplayTimeChanged.DisplayTimeCollectionClear();
            main.UnregisterDataMan();
            main.Response -= main_Response;
            main.procEnd();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The response handler is attached first, and main.procStart runs last, so every
            // response from startup finds its handlers in place.
            main.Response += main_Response;
            main._mode = UI_MODE.SEARCH;
            #region TreeView

            C_CameraTree.LiveChannelSelect += C_CameraTree_LiveChannelSelect;
            C_CameraTree.SetupCameraSelect += C_CameraTree_SetupCameraSelect;
            C_CameraTree.LiveCameraSelect += C_CameraTree_LiveCameraSelect;
            C_CameraTree.Drop += C_CameraTree_Drop;
            C_CameraTree.Drag += C_CameraTree_Drag;
            #endregion

            #region SAVEControl

            C_SAVE.saveExecute += C_SAVE_saveExecute;

            #endregion

            #region DIVISIONControl
            C_DIVISION.divisionChange += C_DIVISION_divisionChange;
            #endregion

            #region TILECONTAINERControl

            C_TILECONTAINER.cmdExecute += C_TILECONTAINER_cmdExecute;
            C_TILECONTAINER.TimeDisplay += C_TILECONTAINER_TimeDisplay;
            C_TILECONTAINER.TileMove += C_TILECONTAINER_TileMove;

            #endregion

            #region SearchLog_Calendar
            C_GLOBALCALENDAR.DaySearched += new DaySearchedEventHandler(C_CALENDAR_DaySearched);
            C_GLOBALCALENDAR.SearchAuthority += new SearchAuthorityEventHandler(C_CALENDAR_SearchAuthority);
            C_GLOBALCALENDAR.IsRecordSearchCamera += new IsRecordSearchCameraSelected(SelectedCameraCheck);
            C_GLOBALCALENDAR.SearchNoData += new SearchNoDataEventHandler(C_CALENDAR_SearchNoData);

            SearchCalendarDateState instance = SearchCalendarDateState.Instance();

            instance.SelectedDate += new SelectedDayEventHandler(instance_SelectedDate);
            #endregion

            #region SearchLog_Log_Panel
            C_LOG.SearchListDoubleClick += new SearchListDoubleClickEventHandler(C_LOG_doubleclick);
            C_LOG.SearchListDrop += new SearchListDropedEventHandler(C_LOG_SearchDrop);
            C_LOG.Drag += new Dragging(C_LOG_Drag);
            C_LOG.IsDataCalendarEnable += new SearchCalendarEnableEventHandler(C_LOG_IsDataCalendarEnable);
            #endregion

            #region SearchLog_CustomTimeline_Media_Control

            C_TIMELINE.SetSearchMediaControl += new SetMediaControlEventHandler(C_TIMELINE_SetSearchMediaControl);
            C_TIMELINE.SetTimeCustomSliderEnable += new SetTimeCustomSliderEnableEventHandler(C_TIMELINE_SetTimeCustomSliderEnable);
            C_TIMELINE.SetSearchTimeLineControl += new SetTimelineEventHandler(C_TIMELINE_SetSearchTimeLineControl);
            C_TIMELINE.MediaPauseState += new MediaPauseStateEventHandler(C_TIMELINE_MediaPauseState);
            #endregion

            #region SearchLog_CustomTimeline_
            C_TIMELINE.SetTimelineValueChanged += C_TIMELINE_SetTimelineValueChanged;
            C_TIMELINE.SetSearchTimeTrackIDChanged += new SetSearchTimeTrackIDChangedEventHandler(C_TIMELINE_SetSearchTimeTrackIDChanged);
            #endregion

            #region SearchLog_Volume
            C_VOLUME.muteChange += new muteChanged(C_VOLUME_muteChange);
            C_VOLUME.volumeChange += new volumeChanged(C_VOLUME_volumeChange);
            #endregion

            main.procStart();

        }

        #region CS_TILECONTAINERControl

        /// <summary>
        /// Turns tile-container commands into calls on main; arg carries a different type per
        /// command.
        /// </summary>
        void C_TILECONTAINER_cmdExecute(object sender, CONTAINNER_CMD cmd, int tileID, object arg)
        {
            switch (cmd)
            {
                case CONTAINNER_CMD.CLICK:
                    main.SelectTile(tileID, false);
                    break;

                case CONTAINNER_CMD.DELETE:
                    main.procTileDelete(tileID);
                    break;

                // Area zoom takes eight ints from arg in order.
                case CONTAINNER_CMD.POWURZOOM:
                    int[] area = (int[])arg;
                    main.PowerPTZ_AreaZoom(area[0], area[1], area[2], area[3], area[4], area[5], area[6], area[7]);
                    break;
                case CONTAINNER_CMD.POWURZOOM1X:
                    main.PowerPTZ_Zoom1x();
                    break;
                case CONTAINNER_CMD.PTZ:
                    // PTZ takes three uints; the first two are passed as int.
                    uint[] ptz = (uint[])arg;
                    main.PowerPTZ((int)ptz[0], (int)ptz[1], ptz[2]);
                    break;

                case CONTAINNER_CMD.TILE_REFRESH:
                    main.procTileRefresh(tileID);
                    break;

                case CONTAINNER_CMD.EVENT_CONFIRM:
                    int type = (int)arg;
                    main.procEventConfirm(tileID, type);
                    break;

                case CONTAINNER_CMD.SEARCH_COMPLETE:
                    int from = (int)arg;
                    main.procSearchComplete(tileID, from);
                    break;

                // TILE_CLICK switches main and the division buttons to a single tile; PTZ_STOP
                // switches them to four.
                case CONTAINNER_CMD.TILE_CLICK:
                    main.procDivisionChange(DIVISION_MODE.ONE);
                    C_DIVISION.SetDivision(DIVISION_MODE.ONE);
                    break;

                case CONTAINNER_CMD.PTZ_STOP:
                    main.procDivisionChange(DIVISION_MODE.FOUR);
                    C_DIVISION.SetDivision(DIVISION_MODE.FOUR);
                    break;
            }
        }

        #endregion

        #region SearchLog_CommandControl

        /// <summary>
        /// Snapshot and print take images from the tile container and hand them to the save
        /// control.
        /// </summary>
        private void C_SAVE_saveExecute(object sender, SAVE_CMD cmd, Stream fs, SAVE_IMG saveimg, string filename)
        {
            switch (cmd)
            {
                case SAVE_CMD.SNAPSHOT:
                    UIElement presentation = C_TILECONTAINER.GetSnapshot();
                    C_SAVE.SetCaptureImage(presentation);
                    break;

                case SAVE_CMD.PRINT:
                    UIElement pagesetting = C_TILECONTAINER.GetPrintSnapshot();
                    C_SAVE.SetPrintPage(pagesetting);
                    break;

                case SAVE_CMD.RECORD_START:
                    // Recording starts into the given stream on this page's dispatcher. The
                    // selected tile's state is then marked as recording, and the timeline is
                    // covered and locked.
                    main.procRecordStart(fs, filename, this.Dispatcher);

                    TileInfo tileinfo = TileInfos.Instance.GetSelectedTileInfo();
                    TileMediaState recordstate = MediaStateChanged.RecordingTileMediaState(tileinfo._tileID, true);
                    C_TIMELINE.SetControlEnableChanged(Visibility.Visible, false, true);
                    C_TIMELINE.IsMediaControlEnable(recordstate);
                    break;

                case SAVE_CMD.RECORD_STOP:
                    main.procRecordStop();
                    break;
            }
        }

        /// <summary>
        /// True re-enables the timeline and the red record button after a confirmed stop. False
        /// keeps the tile marked as recording and the timeline covered and disabled.
        /// </summary>
        private void RecordStop_check(bool ischeck)
        {
            if (ischeck)
            {
                TileInfo _recordState = TileInfos.Instance.GetSelectedTileInfo();

                TileMediaState recordState = MediaStateChanged.RecordingTileMediaState(_recordState._tileID, false);
                C_TIMELINE.SetControlEnableChanged(Visibility.Collapsed, true, true);
                C_TIMELINE.IsMediaControlEnable(recordState);

                Dispatcher.BeginInvoke(() =>
                {
                    C_SAVE.BTN_RECORD.IsEnabled = true;
                    C_SAVE.BTN_RECORD.Foreground = new SolidColorBrush(Colors.Red);
                });
            }
            else
            {
                TileInfo _recordState = TileInfos.Instance.GetSelectedTileInfo();
                TileMediaState recordState = MediaStateChanged.RecordingTileMediaState(_recordState._tileID, true);
                C_TIMELINE.SetControlEnableChanged(Visibility.Visible, false, false);
                C_TIMELINE.IsMediaControlEnable(recordState);
            }
        }

        #endregion

        #region SearchLog_Division

        /// <summary>
        /// Only ONE, FOUR and MULTI are forwarded to main; in search mode the division buttons and
        /// tile layout are updated to the requested mode as well.
        /// </summary>
        private void C_DIVISION_divisionChange(object sender, DIVISION_MODE mode)
        {
            switch (mode)
            {
                case DIVISION_MODE.ONE:
                    main.procDivisionChange(DIVISION_MODE.ONE);
                    break;
                case DIVISION_MODE.FOUR:
                    main.procDivisionChange(DIVISION_MODE.FOUR);
                    break;
                case DIVISION_MODE.MULTI:
                    main.procDivisionChange(DIVISION_MODE.MULTI);
                    break;
                default:
                    break;
            }

            if (_mode == UI_MODE.SEARCH)
            {
                C_DIVISION.SetDivision(mode);
                C_TILECONTAINER.SetDivision(mode);
            }
        }

        #endregion

        /// <summary>
        /// Tile moves are reported to main with no arguments.
        /// </summary>
        private void C_TILECONTAINER_TileMove(object sender)
        {
            main.procTileMove();
        }
    }
}
