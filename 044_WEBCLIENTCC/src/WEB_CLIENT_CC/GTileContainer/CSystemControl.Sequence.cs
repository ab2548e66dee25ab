/*
 * Drives a grid of up to nine camera tiles. It chooses which activated cameras fill the tiles,
 * pages through them by hand or on a one-second sequence timer, tracks the selected tile, and maps
 * camera status bits to tree icons. The public paging entry points procChannelSelect, procNext,
 * procPrevious and procSequence first ask TileInfos whether a recording is running. If one is,
 * they show a confirmation dialog and do the real work only in its Closed callbacks.
 * cmdChannelSelect and cmdNext build a page from the ordered list that GetAllActivatedCameras
 * returns and the division mode. They close every tile, then request media for the new page into
 * tiles 1 upward. Shared state is the TileInfos singleton, the
 * _Sequencing/_CurSequenceTime/_SequenceTime counters advanced by _SeqTimer, and the _Live_pre*
 * fields, which LIVE mode writes to IsolatedStorageSettings.SiteSettings under "TileInfo",
 * "SelectedTile" and "IsSequencing".
 */
using System;
using System.IO.IsolatedStorage;
using System.ServiceModel;
using System.Windows.Controls;
using System.Windows.Browser;
using System.Windows.Threading;
using System.Windows;
using System.Collections.Generic;
using DataMan.Utility;
using DataMan.Enumerations;
using DataMan.Structs;
using WEB_CLIENT_CC.Common;
using WEB_CLIENT_CC.DataControl;
using WEB_CLIENT_CC.GTileContainer;
using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.UIElement;
using WEB_CLIENT_CC.SearchControls;
using WEB_CLIENT_CC.MediaCtl;
using WEB_CLIENT_CC.MediaPlayerCtl;
using GLib.VideoWriter;
using GLib.JpegToMp4;
using GLib.IframeFinder;
using LangLib_SL;
using CommonClassLibrary.CommonWindow;
using SticBM;
using System.Windows.Controls.Primitives;


namespace WEB_CLIENT_CC.GTileContainer
{
    public partial class CSystemControl
    {
        #region Function

        /// <summary>
        /// In LIVE mode only, copies each tile's camera ID into _Live_preTileCamerainfo at index
        /// tile ID minus one and notes the clicked tile, then writes both into site settings; other
        /// modes do nothing. A tile whose info has _tileID 0 leaves its slot unchanged, so that
        /// slot keeps the value from an earlier save. If no tile is clicked, _Live_preSelectTile
        /// keeps its old value.
        /// </summary>
        public void SetSaveCurrentTileInfo()
        {
            if (this._mode == WEB_CLIENT_CC.Structs.UI_MODE.LIVE)
            {
                for (int i = 1; i < 10; i++)
                {
                    var info =TileInfos.Instance.GetTileInfoToTileID(i);

                    // The slot index comes from the info's own _tileID, not the loop counter, so
                    // tile 3 with camera 12 writes 12 into element 2.
                    if (info._tileID != 0)
                        _Live_preTileCamerainfo[info._tileID - 1] = info._cameraID;
                    if (info._click == true)
                        _Live_preSelectTile = i;
                }

                // Any exception while reaching or writing site settings is swallowed here, so a
                // storage problem does not interrupt the caller's page change.
                try
                {
                    // Save the data

                    IsolatedStorageSettings userSettings = IsolatedStorageSettings.SiteSettings;
                    // The indexer assignment is tried first; if it throws, the key is added with
                    // Add instead. Every settings write in this file follows the same two-step
                    // pattern.
                    try
                    {
                        userSettings["TileInfo"] = _Live_preTileCamerainfo;
                    }
                    catch (Exception)
                    {
                        userSettings.Add("TileInfo", _Live_preTileCamerainfo);
                    }
                    try
                    {
                        userSettings["SelectedTile"] = _Live_preSelectTile;
                    }
                    catch (Exception)
                    {
                        userSettings.Add("SelectedTile", _Live_preSelectTile);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Marks tiles 1 to 9 as EMPTY in TileInfos and requests each one's media close.
        /// cmdChannelSelect and cmdNext call it before opening a page, so tiles past the new page's
        /// camera count stay empty.
        /// </summary>
        private void SetAllMediaClose()
        {
            for (int i = 1; i < 10; i++)
            {
                TileInfos.Instance.SetTileInfo(i, null, TILE_STATUS.EMPTY, 0, -1);
                RequestMediaClose(i);
            }
        }

        public WEB_CLIENT_CC.Structs.DIVISION_MODE GetDivisonmode()
        {
            return _divisionmode;
        }

        /// <summary>
        /// Builds one tree item per activated camera while holding _thisLock, in the order
        /// GetAllActivatedCameras returns. _activateCameraIDList is cleared and refilled in that
        /// same order, so an item's position matches its camera's position in that list.
        /// </summary>
        public System.Collections.Generic.List<TileIconItem> GetCameratreeInfo()
        {
            lock (_thisLock)
            {
                _activateCameraIDList.Clear();

                List<TileIconItem> list = new List<TileIconItem>();

                List<VNP_BASE_UNIT> cameraList = GetAllActivatedCameras();
                int treeIdx = 1;
                // foreach casts each element to VNP_CAMERA, so an element of another type would
                // throw InvalidCastException.
                foreach (VNP_CAMERA camera in cameraList)
                {
                    if (camera.is_activated > 0)
                    {
                        TileIconItem item = new TileIconItem();
                        TileInfo tileinfo = TileInfos.Instance.GetTileInfoToCameraID((int)camera.uid);

                        item.TreeIndex = treeIdx;
                        item.CameraID = Convert.ToInt32(camera.uid);
                        // The label is the 1-based position, padded to at least two digits,
                        // followed by the decoded name. For example, the third camera named Gate
                        // becomes "[03]Gate", and the hundredth shows "[100]".
                        item.CameraName = string.Format("[{0:D2}]", treeIdx) + ObjectByteArrayConverter.ByteArrayToString(camera.name);
                        item.CameraStatus = GetTreestatusToVnpeUnitStatus(camera.status, camera.ptz_cap);
                        item.SetMode(this._mode);

                        // A camera that sits on no tile gets ShowTileID 0 and is shown as not
                        // clicked.
                        if (tileinfo != null)
                        {
                            item.ShowTileID = tileinfo._showtileID;
                            item.IsClicked = tileinfo._click;
                        }
                        else
                        {
                            item.ShowTileID = 0;
                            item.IsClicked = false;
                        }

                        //Event Camera
                        if (IsEventCamera((int)camera.uid))
                        {
                            // EventHappen is called once per matching entry in _eventCameras, so a
                            // camera listed several times receives every event type.
                            foreach (var item2 in _eventCameras)
                            {
                                if (item2.cameraID == (int)camera.uid)
                                {
                                    item.EventHappen(item2.type);
                                }
                            }
                        }

                        // The camera ID goes into _activateCameraIDList only for cameras that
                        // passed the is_activated check, keeping it in step with treeIdx.
                        item.myUpdateLayout();
                        _activateCameraIDList.Add(camera.uid);
                        list.Add(item);
                        treeIdx++;
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Maps a camera's status bit mask and PTZ capability to a tree icon state. The PTZ and
        /// plain branches follow identical logic and differ only in which TreeStatus names they
        /// return.
        /// </summary>
        private TreeStatus GetTreestatusToVnpeUnitStatus(ushort status,int ptz_cap)
        {
            TreeStatus ts = TreeStatus.None;

            // A ptz_cap above zero selects the PTZ_ variants; zero or a negative value selects the
            // plain ones.
            if(ptz_cap>0)
            {
                // A status of exactly 0 means disconnected. A nonzero status without the CONNECTED
                // bit passes both checks untouched and returns None.
                if ((status == 0))
                {
                    ts = TreeStatus.CAMERA_PTZ_DICONNECT_ACTIVATED;
                }

                if ((status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_CONNECTED) != 0)
                {
                    ts = TreeStatus.CAMERA_PTZ_CONNECT_ACTIVATED;
                    if ((status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_NOW_RECORDING) != 0) //수동 체크
                    {
                        ts = TreeStatus.CAMERA_PTZ_CONNECT_MANUAL_RECORD;
                        if ((status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_TIME) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_MOTION) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_REMOTE) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_MD2) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_EVENT) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_POS) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORD_BY_SP) != 0)
                        {
                            ts = TreeStatus.CAMERA_PTZ_CONNECT_MANUAL_SCHEDULE_RECORD;
                        }
                    }
                    // This schedule check runs after the manual one and overwrites its result. The
                    // outcome depends only on whether NOW_RECORDING is set and whether any of the
                    // seven schedule-type bits is set (ON_TIME, ON_MOTION, ON_REMOTE, ON_MD2,
                    // ON_EVENT, ON_POS, RECORD_BY_SP). Neither gives CONNECT_ACTIVATED, manual
                    // alone gives MANUAL_RECORD, schedule alone gives SCHEDULE_RECORD, and both
                    // give MANUAL_SCHEDULE_RECORD.
                    if((status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_TIME) != 0 //스케줄 체크
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_MOTION) != 0
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_REMOTE) != 0
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_MD2) != 0
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_EVENT) != 0
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_POS) != 0
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORD_BY_SP) != 0)
                    {
                        ts = TreeStatus.CAMERA_PTZ_CONNECT_SCHEDULE_RECORD;

                        if ((status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_NOW_RECORDING) != 0)
                        {
                            ts = TreeStatus.CAMERA_PTZ_CONNECT_MANUAL_SCHEDULE_RECORD;
                        }
                    }
                }
            }
            else
            {
                // Plain camera branch, same rules as the PTZ one. For example, CONNECTED |
                // NOW_RECORDING | ON_MOTION first becomes CAMERA_CONNECT_MANUAL_SCHEDULE_RECORD,
                // is overwritten with SCHEDULE_RECORD, and ends as
                // CAMERA_CONNECT_MANUAL_SCHEDULE_RECORD again.
                if ((status == 0))
                {
                    ts = TreeStatus.CAMERA_DICONNECT_ACTIVATED;
                }

                if ((status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_CONNECTED) != 0)
                {
                    ts = TreeStatus.CAMERA_CONNECT_ACTIVATED;
                    if ((status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_NOW_RECORDING) != 0) //수동 체크
                    {
                        ts = TreeStatus.CAMERA_CONNECT_MANUAL_RECORD;
                        if ((status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_TIME) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_MOTION) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_REMOTE) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_MD2) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_EVENT) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_POS) != 0
                            || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORD_BY_SP) != 0)
                        {
                            ts = TreeStatus.CAMERA_CONNECT_MANUAL_SCHEDULE_RECORD;
                        }
                    }
                    if ((status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_TIME) != 0 //스케줄 체크
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_MOTION) != 0
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_REMOTE) != 0
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_MD2) != 0
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_EVENT) != 0
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORDING_ON_POS) != 0
                        || (status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_RECORD_BY_SP) != 0)
                    {
                        ts = TreeStatus.CAMERA_CONNECT_SCHEDULE_RECORD;

                        if ((status & (UInt64)DataMan.Enumerations.VNP_NVR_CAMERA_STATUS.VNP_NVR_CAMERA_NOW_RECORDING) != 0)
                        {
                            ts = TreeStatus.CAMERA_CONNECT_MANUAL_SCHEDULE_RECORD;
                        }
                    }
                }
            }



            return ts;
        }

        #region SEQ
        /// <summary>
        /// One tick per second while sequencing; advances to the next page each time the counter
        /// passes _SequenceTime.
        /// </summary>
        private void _SeqTimer_Tick(object sender, EventArgs e)
        {
            // SEQ_CHANGED is raised before the counter is tested or moved, so a handler calling
            // GetSequenceTime sees the value left by the previous tick.
            if (this.em != null)
            {
                var args = new UIEventArgs();
                args.Description = UI_RESPONSE.SEQ_CHANGED;
                this.em(this, args);
            }

            // The switch needs the counter to exceed _SequenceTime. With _SequenceTime 3 and a
            // start at 0, the checks see 0, 1, 2, 3, 4, so procNext first runs on tick 5. After
            // the reset the counter is incremented to 1, so later switches come every 4 ticks.
            if (_SequenceTime < _CurSequenceTime)
            {
                _CurSequenceTime = 0;
                procNext();
            }
            _CurSequenceTime++;
        }

        /// <summary>
        /// Progress through the current step as a fraction. Because SEQ_CHANGED fires before the
        /// reset, the value can pass 1: with _SequenceTime 3 it reads 4/3 on the switching tick. A
        /// _SequenceTime of 0 gives NaN or infinity from the double division.
        /// </summary>
        public double GetSequenceTime()
        {
            return (double)_CurSequenceTime / (double)_SequenceTime;
        }

        /// <summary>
        /// Toggles automatic sequencing: a running sequence is stopped, otherwise one is started.
        /// While a recording is active the toggle waits for the user to confirm the dialog.
        /// Declining leaves recording and sequencing as they were, and the method returns before
        /// the user answers.
        /// </summary>
        public void procSequence()
        {
            // userSettings is fetched up front because the dialog callbacks below capture it and
            // use it later.
            IsolatedStorageSettings userSettings = IsolatedStorageSettings.SiteSettings;
            bool isRecording = TileInfos.Instance.IsRecording();

            if (isRecording)
            {
                ResultMessageBox rs = new ResultMessageBox();
                rs.TB_MSG.Text = MultilingualOperation.GetTransText("Recoding is in process. Do you want to stop recording?");
                rs.Closed += delegate(object sender, EventArgs e)
                {
                    ResultMessageBox rm = (ResultMessageBox)sender;
                    if (rm.DialogResult == true)
                    {
                        // With IsRecordstopcheck set, the toggle proceeds without calling
                        // procRecordStop.
                        if (IsRecordstopcheck)
                        {
                            if (_Sequencing)
                            {
                                StopSequence();

                                // Stopping writes the now-false IsSequencing flag, and only in
                                // LIVE mode. The start path writes nothing here because
                                // StartSequence persists true itself.
                                if (_mode == WEB_CLIENT_CC.Structs.UI_MODE.LIVE)
                                {
                                    try
                                    {
                                        // Save the data

                                        userSettings["IsSequencing"] = _Sequencing;
                                    }
                                    catch (Exception)
                                    {
                                        userSettings.Add("IsSequencing", _Sequencing);
                                    }
                                }
                            }
                            else if (!_Sequencing)
                            {
                                StartSequence();
                            }
                        }
                        else if (IsRecordIframeInput)
                        {
                            procRecordStop(TileInfos.Instance.GetRecordingTileID());
                            if (_Sequencing)
                            {
                                StopSequence();
                                if (_mode == WEB_CLIENT_CC.Structs.UI_MODE.LIVE)
                                {
                                    try
                                    {
                                        // Save the data

                                        userSettings["IsSequencing"] = _Sequencing;
                                    }
                                    catch (Exception)
                                    {
                                        userSettings.Add("IsSequencing", _Sequencing);
                                    }
                                }
                            }
                            else if (!_Sequencing)
                            {
                                StartSequence();
                            }
                        }
                        else
                        {
                            // Otherwise RecordStopTimer_Start drives a wait window, and stopping
                            // the recording plus the toggle happen only when that window closes.
                            WaitWindow waitWin = new WaitWindow();
                            RecordStopTimer_Start(waitWin);
                            waitWin.Closed += delegate(object s2, EventArgs e2)
                            {
                                procRecordStop(TileInfos.Instance.GetRecordingTileID());
                                if (_Sequencing)
                                {
                                    StopSequence();

                                    if (_mode == WEB_CLIENT_CC.Structs.UI_MODE.LIVE)
                                    {
                                        try
                                        {
                                            // Save the data

                                            userSettings["IsSequencing"] = _Sequencing;
                                        }
                                        catch (Exception)
                                        {
                                            userSettings.Add("IsSequencing", _Sequencing);
                                        }
                                    }
                                }
                                else if (!_Sequencing)
                                {
                                    StartSequence();
                                }
                            };
                        }
                    }
                };
                rs.Show();
            }
            else
            {
                if (_Sequencing)
                {
                    StopSequence();

                    if (_mode == WEB_CLIENT_CC.Structs.UI_MODE.LIVE)
                    {
                        try
                        {
                            // Save the data

                            userSettings["IsSequencing"] = _Sequencing;
                        }
                        catch (Exception)
                        {
                            userSettings.Add("IsSequencing", _Sequencing);
                        }
                    }
                }
                else if (!_Sequencing)
                {
                    StartSequence();
                }
            }
        }

        /// <summary>
        /// Sets a one-second interval, starts the timer, zeroes the counter and sets _Sequencing
        /// before reading the step length from procGetSequenceTime. It then raises SEQUENCE_START
        /// and, in LIVE mode, persists IsSequencing as true.
        /// </summary>
        private void StartSequence()
        {
            _SeqTimer.Interval = TimeSpan.FromSeconds(1.0);

            _SeqTimer.Start();
            _CurSequenceTime = 0;
            _Sequencing = true;

            _SequenceTime = procGetSequenceTime();

            if (this.em != null)
            {
                var args = new UIEventArgs();
                args.Description = UI_RESPONSE.SEQUENCE_START;
                this.em(this, args);
            }

            if (this._mode == WEB_CLIENT_CC.Structs.UI_MODE.LIVE)
            {
                IsolatedStorageSettings userSettings = IsolatedStorageSettings.SiteSettings;
                try
                {
                    // Save the data
                    userSettings["IsSequencing"] = _Sequencing;
                }
                catch (Exception)
                {
                    userSettings.Add("IsSequencing", _Sequencing);
                }
            }
        }

        /// <summary>
        /// Zeroes the counter and stops the timer, then raises SEQ_CHANGED so progress listeners
        /// read a zero counter, followed by SEQUENCE_STOP. It does not persist IsSequencing; the
        /// procSequence paths write it in LIVE mode.
        /// </summary>
        private void StopSequence()
        {
            _CurSequenceTime = 0;
            _SeqTimer.Stop();
            _Sequencing = false;

            if (this.em != null)
            {
                var args = new UIEventArgs();
                args.Description = UI_RESPONSE.SEQ_CHANGED;
                this.em(this, args);
            }
            if (this.em != null)
            {
                var args = new UIEventArgs();
                args.Description = UI_RESPONSE.SEQUENCE_STOP;
                this.em(this, args);
            }
        }
        #endregion

        /// <summary>
        /// Selection runs when the tile differs from the current one, when it is tile 1, or when
        /// reSelect is true. For example, with tile 3 selected, SelectTile(3) does nothing,
        /// SelectTile(3, true) sends {3, 1}, and SelectTile(5) sends {5, 0}.
        /// </summary>
        public void SelectTile(int tileID, bool reSelect = false)
        {
            if (tileID != _SelectedTileID || tileID == 1 || reSelect)
            {
                // The second value in the event data is 1 when the same tile is selected again and
                // 0 otherwise; it is not the previous tile's ID.
                int prevTileID = 0;
                if (tileID == _SelectedTileID)
                {
                    prevTileID = 1;
                }

                _SelectedTileID = tileID;

                // TileInfos is updated before the event is raised, so handlers already see the new
                // clicked tile there.
                TileInfos.Instance.SetClickTile(tileID);

                if (this.em != null)
                {
                    var args = new UIEventArgs();
                    args.Description = UI_RESPONSE.SELECTTILE_CHANGED;
                    args.Data = new int[2] { _SelectedTileID, prevTileID };
                    this.em(this, args);
                }
            }
        }

        /// <summary>
        /// Returns the selected tile camera's ptz_cap, or 0 in five cases. These are: while
        /// sequencing, with no selected tile, when the tile's status is not MEDIA_OK, when
        /// _userPermission lacks the PTZ control bit, or when dm.GetObject yields no VNP_CAMERA.
        /// </summary>
        public int GetPtzCap()
        {
            if (_Sequencing)
                return 0;

            TileInfo tileinfo = TileInfos.Instance.GetSelectedTileInfo();

            if (tileinfo == null || (tileinfo != null && tileinfo._status != TILE_STATUS.MEDIA_OK))
                return 0;

            VNPE_USER_PERMISSION permission = (VNPE_USER_PERMISSION)_userPermission;
            if ((permission & VNPE_USER_PERMISSION.VNPE_USER_PERM_PTZ_CONTROL) == 0)
                return 0;

            VNP_CAMERA camera = dm.GetObject((int)VNPE_COMMAND_TARGET.VNPE_CMD_TARGET_CAMERA,
                (uint)tileinfo._cameraID) as VNP_CAMERA;

            if (camera != null)
            {
                return camera.ptz_cap;
            }
            return 0;
        }

        /// <summary>
        /// Selects the tile already showing cameraID and stores it as SelectedTile in any mode; a
        /// camera on no tile changes nothing. SelectTile itself skips an already selected tile
        /// unless it is tile 1.
        /// </summary>
        public void procLiveSelect(int cameraID)
        {
            TileInfo tileinfo = TileInfos.Instance.GetTileInfoToCameraID(cameraID);
            
            if (tileinfo != null)
            {
                this.SelectTile(tileinfo._tileID);
                _Live_preSelectTile = tileinfo._tileID;
                IsolatedStorageSettings userSettings = IsolatedStorageSettings.SiteSettings;

                try
                {
                    // Save the data
                    userSettings["SelectedTile"] = _Live_preSelectTile;
                }
                catch (Exception)
                {
                    userSettings.Add("SelectedTile", _Live_preSelectTile);
                }
            }
        }

        /// <summary>
        /// Shows a page that starts at the chosen camera. When a recording is active, the switch
        /// runs inside the dialog callback after this method has returned, so the value returned on
        /// that path is 0.
        /// </summary>
        public UInt32 procChannelSelect(int selectCameraID)
        {
            UInt32 rtCameraUID = 0;

            bool isRecording = TileInfos.Instance.IsRecording();

            if (isRecording)
            {
                ResultMessageBox rs = new ResultMessageBox();
                rs.TB_MSG.Text = MultilingualOperation.GetTransText("Recoding is in process. Do you want to stop recording?");
                rs.Closed += delegate(object sender, EventArgs e)
                {
                    ResultMessageBox rm = (ResultMessageBox)sender;
                    if (rm.DialogResult == true)
                    {
                        // Same three-way choice as procSequence: keep recording, stop it
                        // immediately, or stop it after the wait window closes.
                        if (IsRecordstopcheck)
                        {
                            rtCameraUID = cmdChannelSelect((uint)selectCameraID);
                        }
                        else if(IsRecordIframeInput)
                        {
                            procRecordStop(TileInfos.Instance.GetRecordingTileID());
                            rtCameraUID = cmdChannelSelect((uint)selectCameraID);
                        }
                        else
                        {
                            WaitWindow waitWin = new WaitWindow();
                            RecordStopTimer_Start(waitWin);
                            waitWin.Closed += delegate(object s2, EventArgs e2)
                            {
                                procRecordStop(TileInfos.Instance.GetRecordingTileID());
                                rtCameraUID = cmdChannelSelect((uint)selectCameraID);
                            };
                        }

                    }
                };
                rs.Show();
            }
            else
            {
                rtCameraUID = cmdChannelSelect((uint)selectCameraID);
            }

            return rtCameraUID;
        }

        /// <summary>
        /// Returns the activated cameras, ordered for paging; an empty list comes back when no
        /// camera list or no NVR object is available. Every page computation in this file treats
        /// positions in this list as camera positions.
        /// </summary>
        private List<VNP_BASE_UNIT> GetAllActivatedCameras()
        {
            List<VNP_BASE_UNIT> cameraList = dm.GetAllCameras((int)VNPE_COMMAND_TARGET.VNPE_CMD_TARGET_CAMERA);
            if (cameraList == null)
                return new List<VNP_BASE_UNIT>();

            List<VNP_BASE_UNIT> activatedCamera = cameraList.FindAll(item => ((VNP_CAMERA)item).is_activated > 0);

            VNP_NVR nvr = dm.GetObject((int)VNPE_COMMAND_TARGET.VNPE_CMD_TARGET_CAMERA, (int)VNPE_OBJECT_UID.VNPE_OBJECT_NVR) as VNP_NVR;

            // Without the NVR object the result is empty even when activated cameras exist.
            if (nvr == null)
                return new List<VNP_BASE_UNIT>();

            // Each activated camera whose uid is i + 1 gets activate_index i + 1. The maxChannel
            // test runs after that assignment, so with maxChannel 16 the loop handles i from 0 to
            // 16 and covers uids 1 to 17. Later cameras get no index here.
            for (int i = 0; i < nvr.camera_activate.Length; i++)
            {
                VNP_CAMERA camera = activatedCamera.Find(item => item.uid == (i + 1)) as VNP_CAMERA;
                if (camera != null)
                    camera.activate_index = (byte)(i + 1);

                if (i >= this.maxChannel)
                    break;
            }

            // The final order is whatever Utility.CompareVNPCAMERAByIndex defines.
            activatedCamera.Sort(WEB_CLIENT_CC.Common.Utility.CompareVNPCAMERAByIndex);

            return activatedCamera;
        }

        /// <summary>
        /// Opens a page that starts at selectCameraID and continues through the following cameras,
        /// wrapping to the start of the list. Returns the first camera opened, or 0 when none is.
        /// </summary>
        private UInt32 cmdChannelSelect(UInt32 selectCameraID)
        {
            int cellPage = 0;

            // cellPage is the tile count of the division mode. Any other mode gives 0, which
            // closes every tile and opens none.
            switch (this._divisionmode)
            {
                case WEB_CLIENT_CC.Structs.DIVISION_MODE.MODE_1:
                    cellPage = 1;
                    break;
                case WEB_CLIENT_CC.Structs.DIVISION_MODE.MODE_4:
                    cellPage = 4;
                    break;
                case WEB_CLIENT_CC.Structs.DIVISION_MODE.MODE_9:
                    cellPage = 9;
                    break;
                default:
                    cellPage = 0;
                    break;
            }

            bool isSkiped = false;
            int cameraCount = 1;

            int add_addedCount = 0;
            List<uint> cameraList = new List<uint>();

            // An ID of 0 starts collecting from the first camera.
            if (selectCameraID == 0)
            {
                isSkiped = true;
            }
            List<VNP_BASE_UNIT> camList = GetAllActivatedCameras();
            {
                // Counting starts at the selected camera and ends once every camera has been
                // counted, and each pass after the first starts collecting from the top. For
                // example, with cameras 1 to 6 in a 4-split and camera 5 selected, the first pass
                // collects 5 and 6, and the second adds 1 and 2, giving [5, 6, 1, 2]. If the
                // selected ID is not in the list, the first pass collects nothing and the second
                // gives [1, 2, 3, 4]. An empty list skips the loop and returns 0.
                while (camList.Count > add_addedCount)
                {
                    foreach (VNP_CAMERA item in camList)
                    {
                        if (camList.Count <= add_addedCount)
                        {
                            break;
                        }

                        if (item.uid == selectCameraID)
                        {
                            isSkiped = true;
                        }

                        if (isSkiped)
                        {
                            if (cameraList.Count < cellPage)
                            {
                                cameraList.Add(item.uid);
                            }
                            add_addedCount++;
                        }
                        cameraCount++;
                    }
                    // A selected camera that is not in the list starts from the first camera.
                    isSkiped = true;
                }
            }

            // All tiles are cleared before the new cameras are requested, so the old page never
            // stays mixed into the new one.
            SetAllMediaClose();

            for (int i = 1; i <= cellPage; i++)
            {
                if (cameraList.Count >= i)
                {
                    // Camera n of the page goes to tile n, and tiles past the collected count stay
                    // empty.
                    RequestMediaOpen(i, (int)cameraList[i - 1], 1, 0, 0, 0,-1);
                }
            }
            // Tile 1 is selected only outside one-tile mode.
            if (!this.IsOneTileMode)
                this.SelectTile(1);
            // Saving comes after the open requests, so it records whatever TileInfos holds once
            // RequestMediaOpen has run.
            SetSaveCurrentTileInfo();

            if (cameraList.Count > 0)
                return cameraList[0];
            return 0;

        }

        /// <summary>
        /// Moves to the next page, using the same recording confirmation flow as procSequence. The
        /// sequence timer also calls this on each step.
        /// </summary>
        public void procNext()
        {
            bool isRecording = TileInfos.Instance.IsRecording();
            if (isRecording)
            {
                ResultMessageBox rs = new ResultMessageBox();
                rs.TB_MSG.Text = MultilingualOperation.GetTransText("Recoding is in process. Do you want to stop recording?");
                rs.Closed += delegate(object sender, EventArgs e)
                {
                    ResultMessageBox rm = (ResultMessageBox)sender;
                    if (rm.DialogResult == true)
                    {
                        if (IsRecordstopcheck)
                        {
                            cmdNext();
                        }
                        else if (IsRecordIframeInput)
                        {
                            procRecordStop(TileInfos.Instance.GetRecordingTileID());
                            cmdNext();
                        }
                        else
                        {
                            WaitWindow waitWin = new WaitWindow();
                            RecordStopTimer_Start(waitWin);
                            waitWin.Closed += delegate(object s2, EventArgs e2)
                            {
                                procRecordStop(TileInfos.Instance.GetRecordingTileID());
                                cmdNext();
                            };
                        }

                    }
                };
                rs.Show();
            }
            else
            {
                cmdNext();
            }

            // This runs right after the dialog is shown and before any answer. On the recording
            // path it therefore stores the layout from before cmdNext.
            SetSaveCurrentTileInfo();
        }
        /// <summary>
        /// Finds the page that follows the highest active index currently on screen and opens it,
        /// wrapping to the first page at the end. Unlike cmdChannelSelect, pages here are aligned
        /// to multiples of the tile count.
        /// </summary>
        private void cmdNext()
        {
            int cellPage = 0;

            switch (this._divisionmode)
            {
                case WEB_CLIENT_CC.Structs.DIVISION_MODE.MODE_1:
                    cellPage = 1;
                    break;
                case WEB_CLIENT_CC.Structs.DIVISION_MODE.MODE_4:
                    cellPage = 4;
                    break;
                case WEB_CLIENT_CC.Structs.DIVISION_MODE.MODE_9:
                    cellPage = 9;
                    break;
                default:
                    cellPage = 0;
                    break;
            }

            // maxActIndex is the largest _activeIndex among non-empty tiles 1 to 9; 0 means no
            // tile shows a camera.
            int maxActIndex = 0;
            for (int i = 1; i < 10; i++)
            {
                if (TileInfos.Instance.GetTileInfoToTileID(i)._status != TILE_STATUS.EMPTY &&
                    TileInfos.Instance.GetTileInfoToTileID(i)._activeIndex > maxActIndex)
                {
                    maxActIndex = TileInfos.Instance.GetTileInfoToTileID(i)._activeIndex;
                }
            }

            bool isSkiped = false;
            int cameraCount = 1;

            int add_addedCount = 0;
            List<uint> cameraList = new List<uint>();
            
            // With nothing on screen, the start is the first camera.
            if (maxActIndex == 0)
            {
                isSkiped = true;
            }

            // tempCount is the 1-based page of the current camera and tempPage its slot on that
            // page. With cellPage 4, list positions 1 to 4 are page 1 and positions 5 to 8 are
            // page 2.
            int tempCount = 1;
            int tempPage = 1;
            int startActIndex = -1;

            bool isOnce = false;

            List<VNP_BASE_UNIT> camList = GetAllActivatedCameras();

            foreach (VNP_CAMERA item in camList)
            {
                if (camList.Count < add_addedCount)
                {
                    break;
                }

                if (isSkiped)
                {
                    if (!isOnce)
                    {
                        startActIndex = tempCount;
                        isOnce = true;
                    }
                    add_addedCount++;
                }
                // Position is the 1-based cameraCount, so the first camera taken as the start sits
                // at position maxActIndex + 1. For example, with 10 cameras in a 4-split showing
                // positions 1 to 4, the start is position 5 on page 2.
                if (cameraCount >= maxActIndex)
                {
                    isSkiped = true;
                }
                if (tempPage == cellPage)
                {
                    tempCount++;
                    tempPage = 0;
                }
                tempPage++;
                cameraCount++;
            }

            // The second pass takes the whole page that holds the start camera, not a run
            // beginning at it. In the example that is positions 5 to 8.
            tempPage = 1;
            tempCount = 1;
            foreach (VNP_CAMERA item in camList)
            {
                if (tempCount == startActIndex)
                {
                    cameraList.Add(item.uid);
                }
                if (tempPage == cellPage)
                {
                    tempCount++;
                    tempPage = 0;
                }
                tempPage++;
            }

            // When no camera follows the highest shown index, startActIndex stays -1 and nothing
            // is collected. isSkiped and cameraCount carry over from the first pass: when
            // maxActIndex is within the list length, isSkiped is already true, so this pass takes
            // the first cellPage cameras. For example, 10 cameras in a 4-split showing 9 and 10
            // wrap to 1 to 4.
            if (cameraList.Count == 0)
            {
                foreach (VNP_CAMERA item in camList)
                {
                    if (camList.Count < add_addedCount)
                    {
                        break;
                    }

                    if (isSkiped)
                    {
                        if (cameraList.Count < cellPage)
                        {
                            cameraList.Add(item.uid);
                        }
                        add_addedCount++;
                    }
                    if (cameraCount >= maxActIndex)
                    {
                        isSkiped = true;
                    }
                    cameraCount++;
                }
            }

            // Clears every tile first, then requests camera n of the page into tile n.
            SetAllMediaClose();

            for (int i = 1; i <= cellPage; i++)
            {
                if (cameraList.Count >= i)
                {
                    RequestMediaOpen(i, (int)cameraList[i - 1], 1, 0, 0, 0,-1);
                }                
            }
            // Tile 1 is always selected here. LIVE_NEXT carries the first camera of the new page
            // and is raised only if the page has any camera.
            this.SelectTile(1);
            if (cameraList.Count > 0)
            {
                if (em != null)
                {
                    var args = new UIEventArgs();
                    args.Description = UI_RESPONSE.LIVE_NEXT;
                    args.Data = (int)cameraList[0];
                    em(this, args);
                }
            }
        }

        /// <summary>
        /// Moves to the previous page with the same confirmation flow as procNext but calling
        /// cmdPrevious. Tile info is saved right away, before any dialog answer.
        /// </summary>
        public void procPrevious()
        {
            bool isRecording = TileInfos.Instance.IsRecording();
            if (isRecording)
            {
                ResultMessageBox rs = new ResultMessageBox();
                rs.TB_MSG.Text = MultilingualOperation.GetTransText("Recoding is in process. Do you want to stop recording?");
                rs.Closed += delegate(object sender, EventArgs e)
                {
                    ResultMessageBox rm = (ResultMessageBox)sender;
                    if (rm.DialogResult == true)
                    {
                        if (IsRecordstopcheck)
                        {
                            cmdPrevious();
                        }
                        else if (IsRecordIframeInput)
                        {
                            procRecordStop(TileInfos.Instance.GetRecordingTileID());
                            cmdPrevious();
                        }
                        else
                        {
                            WaitWindow waitWin = new WaitWindow();
                            RecordStopTimer_Start(waitWin);
                            waitWin.Closed += delegate(object s2, EventArgs e2)
                            {
                                procRecordStop(TileInfos.Instance.GetRecordingTileID());
                                cmdPrevious();
                            };
                        }

                    }
                };
                rs.Show();
            }
            else
            {
                cmdPrevious();
            }
            SetSaveCurrentTileInfo();
        }
        #endregion

    }
}
