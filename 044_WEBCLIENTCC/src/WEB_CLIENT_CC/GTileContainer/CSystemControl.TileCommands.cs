/*
 * Runs tile commands for the live video grid: dropping a camera on a tile, deleting and refreshing
 * tiles, paging back to the previous camera group, starting and stopping recording, handling a
 * disconnect, and saving the layout before a page reload. Tile state lives in the TileInfos
 * singleton and recording in StreamBuffers, while streams are opened and closed through
 * RequestMediaOpen and RequestMediaClose. Results reach the UI by raising em with a UIEventArgs
 * whose Description names the response. When a tile being replaced or removed is recording, a
 * confirmation dialog runs first, and the tile work happens only in its Closed callback.
 * _RecordingTimer, started by procRecordStart, makes procRecordStop() refuse until 10 seconds have
 * passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using DataMan;
using DataMan.Structs;
using DataMan.Enumerations;
using MediaStreamSource;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using System.IO;
using WEB_CLIENT_CC.MediaPlayerCtl;
using CommonClassLibrary.CommonWindow;

namespace WEB_CLIENT_CC.GTileContainer
{
    public partial class CSystemControl
    {

        /************************************************************************/
        /* 캐시를 제거하고 서버에r 재접속하기 위한 단위 Byte 값                 */
        /************************************************************************/
        #region

        private static int SAMPLE_SIZE = 20;
        private static double SPRINGNESS = 0.2; // springness constant, valid numbers are between 0 and 1, inclusive.
        /// <summary>
        /// 라이브 Time Stamp가 이전 라이브 Time Stamp의 60초 곧 한 프레임당 1초의 간격이 있으면 
        /// 연결이 비정상 일수 있으니 연결을 종료시킨다. 
        /// </summary>
        private static int LIVE_INVALID_TIME_RANGE = 60000;

        #endregion

        public delegate void DeviceEventSink(object sender, Structs.UIEventArgs e);

        /// <summary>
        /// Pages back to the camera group before the lowest active tile index and reopens tiles 1
        /// to n with that group.
        /// </summary>
        private void cmdPrevious()
        {
            int tilecount = 0;
            // tilecount is the number of tiles per page. An unlisted mode gives 0, and because
            // count never equals 0, every camera then falls into group 1.
            switch (this._divisionmode)
            {
                case Structs.DIVISION_MODE.MODE_1:
                    tilecount = 1;
                    break;
                case Structs.DIVISION_MODE.MODE_4:
                    tilecount = 4;
                    break;
                case Structs.DIVISION_MODE.MODE_9:
                    tilecount = 9;
                    break;
                default:
                    tilecount = 0;
                    break;
            }

            // Ends as the lowest _activeIndex among non-empty tiles 1 to 9, or 100 when all of
            // them are empty.
            int AverageIndex = 100;

            for (int i = 1; i < 10; i++)
            {
                if (TileInfos.Instance.GetTileInfoToTileID(i)._status != TILE_STATUS.EMPTY)
                {
                    if (TileInfos.Instance.GetTileInfoToTileID(i)._activeIndex < AverageIndex)
                    {
                        AverageIndex = TileInfos.Instance.GetTileInfoToTileID(i)._activeIndex;
                    }
                }
            }

            List<DataMan.Structs.VNP_BASE_UNIT> cameras = GetAllActivatedCameras();
            bool IsShow = false;
            int cameracount = cameras.Count;
            int objectcount = 0;
            List<uint> UID_List = new List<uint>();
            int groupcount = 1;
            int count = 1;
            int _tempGroup = -1;
            bool _tempCount = false;
            Dictionary<uint, int> tempTileArrayList = new Dictionary<uint, int>();
            // Assigns each camera a page number in list order; with tilecount 4 and 10 cameras,
            // the groups are 1,1,1,1,2,2,2,2,3,3.
            foreach (VNP_CAMERA item in cameras)
            {
                tempTileArrayList.Add(item.uid, groupcount);
                if (count == tilecount)
                {
                    groupcount += 1;
                    count = 0;
                }
                count += 1;
            }

            // Walks the cameras from last to first while cameracount counts down from the total.
            // Once cameracount reaches AverageIndex, the next camera visited sets _tempGroup,
            // which is the camera at 1-based position AverageIndex - 1. Example: tilecount 4 and
            // AverageIndex 5 select position 4, which is in group 1. With AverageIndex 1, the pass
            // ends first and the while loop restarts at the last camera, wrapping to the last
            // group.
            cameras.Reverse();
            while (cameras.Count > objectcount)
            {
                foreach (VNP_CAMERA item in cameras)
                {
                    if (cameras.Count <= objectcount)
                    {
                        break;
                    }

                    if (IsShow == true)
                    {
                        if (_tempCount == false)
                        {
                            _tempCount = true;
                            _tempGroup = tempTileArrayList[item.uid];
                        }
                        objectcount += 1;
                    }
                    if (cameracount <= AverageIndex)
                    {
                        IsShow = true;
                    }
                    cameracount -= 1;
                }
            }
            cameras.Reverse();

            // Nothing has been added to UID_List yet, so it is filled here with every camera in
            // group _tempGroup, in list order. An empty camera list leaves _tempGroup at -1 and
            // UID_List empty.
            if (UID_List.Count == 0)
            {
                foreach (VNP_CAMERA camera in cameras)
                {
                    if (tempTileArrayList[camera.uid] == _tempGroup)
                    {
                        UID_List.Add(camera.uid);
                    }
                }
            }

            // Closes every tile first. Tiles 1 to tilecount then get the group's cameras in order,
            // and tiles beyond the group's size stay closed.
            SetAllMediaClose();
            // Media Play
            for (int i = 1; i < tilecount + 1; i++)
            {
                if (UID_List.Count >= i)
                {
                    this.RequestMediaOpen(i, (int)UID_List[i - 1], 1, 0, 0, 0, -1);
                }
            }

            SelectTile(1, false);

            // Reports the first camera of the group with LIVE_PREVIOUS only when the group is
            // non-empty.
            if (UID_List.Count > 0)
            {
                if (em != null)
                {
                    Structs.UIEventArgs eventarg = new Structs.UIEventArgs();
                    eventarg.Description = Structs.UI_RESPONSE.LIVE_PREVIOUS;
                    eventarg.Data = (int)UID_List[0];
                    em(this, eventarg);
                }
            }
        }

        public void procDropTile(int tileID, int CameraID, bool forceOpen = false)
        {
            TileInfo _info_tile = null;
            Structs.UIEventArgs eventarg;
            ResultMessageBox win;
 
            // Tile IDs start at 1, so zero or negative IDs do nothing.
            if (tileID <= 0)
                return;

            /* 이미 해당 Camera의 UID가 열려있는 Tile이 있을 경우에는 
             * 에러메세지를 표시하고, Camera DropDown을 하지 않고 종료한다. */
            _info_tile = TileInfos.Instance.GetTileInfoToCameraID(CameraID);
            // A camera already shown in some tile is refused with a translated message unless
            // forceOpen is set, in which case it opens in this tile as well.
            if (_info_tile != null)
            {
                if (!forceOpen)
                {
                    if (em != null)
                    {
                        eventarg = new Structs.UIEventArgs();
                        eventarg.Description = Structs.UI_RESPONSE.MESSAGESHOW;
                        eventarg.Data = LangLib_SL.MultilingualOperation.GetTransText("Camera that is currently being monitored");

                        em(this, eventarg);
                    }
                    return;
                }
            }

            _info_tile = TileInfos.Instance.GetTileInfoToTileID(tileID);
            // The last test covers the first two, so this runs for any non-empty tile.
            if (_info_tile._status == TILE_STATUS.MEDIA_OK || _info_tile._status == TILE_STATUS.MEDIA_PLAYREADY || _info_tile._status != TILE_STATUS.EMPTY)
            {
                // A recording tile is replaced only after the user confirms. The method returns
                // right after showing the dialog, and all replacement work runs in the Closed
                // handler.
                if (_info_tile._recording == true)
                {
                    win = new ResultMessageBox();

                    win.TB_MSG.Text = LangLib_SL.MultilingualOperation.GetTransText("Recoding is in process. Do you want to stop recording?");
                    win.Closed += (sender, e) =>
                    {
                        ResultMessageBox win1 = (ResultMessageBox)sender;
                        // DialogResult is a nullable bool, and comparing it with true already
                        // gives false for null.
                        if (win1.DialogResult == true && win1.DialogResult != null)
                        {
                            // With IsRecordstopcheck set, the tile is cleared and reopened without
                            // calling procRecordStop.
                            if (IsRecordstopcheck == true)
                            {
                                if (em != null)
                                {
                                    eventarg = new Structs.UIEventArgs();
                                    eventarg.Description = Structs.UI_RESPONSE.CAMERA_DROP;
                                    eventarg.Data = tileID;
                                    em(this, eventarg);
                                }
                                // The tile record is cleared before the close and reopen, so the
                                // new camera starts from an EMPTY tile.
                                TileInfos.Instance.SetTileInfo(tileID, null, TILE_STATUS.EMPTY, 0, 0);
                                RequestMediaClose(tileID);
                                RequestMediaOpen(tileID, CameraID, 1, 0, 0, 0, -1);
                            }
                            else
                            {
                                // With IsRecordIframeInput set, recording stops at once; otherwise
                                // the stop waits until the wait window closes. Both paths stop
                                // whichever tile TileInfos reports as recording, which need not be
                                // tileID.
                                if (IsRecordIframeInput == true)
                                {
                                    procRecordStop(TileInfos.Instance.GetRecordingTileID());
                                    if (em != null)
                                    {
                                        eventarg = new Structs.UIEventArgs();
                                        eventarg.Description = Structs.UI_RESPONSE.CAMERA_DROP;
                                        eventarg.Data = tileID;
                                        em(this, eventarg);
                                    }
                                    TileInfos.Instance.SetTileInfo(tileID, null, TILE_STATUS.EMPTY, 0, 0);
                                    RequestMediaClose(tileID);
                                    RequestMediaOpen(tileID, CameraID, 1, 0, 0, 0, -1);
                                    return;
                                }
                                CommonClassLibrary.CommonWindow.WaitWindow wait = new CommonClassLibrary.CommonWindow.WaitWindow();
                                RecordStopTimer_Start(wait);
                                wait.Closed += (s2, e2) =>
                                {
                                    procRecordStop(TileInfos.Instance.GetRecordingTileID());
                                    if (em != null)
                                    {
                                        eventarg = new Structs.UIEventArgs();
                                        eventarg.Description = Structs.UI_RESPONSE.CAMERA_DROP;
                                        eventarg.Data = tileID;
                                        em(this, eventarg);
                                    }
                                    TileInfos.Instance.SetTileInfo(tileID, null, TILE_STATUS.EMPTY, 0, 0);
                                    RequestMediaClose(tileID);
                                    RequestMediaOpen(tileID, CameraID, 1, 0, 0, 0, -1);
                                };
                            }
                        }
                    };
                    win.Show();
                    return;
                }
                else
                {
                    // An occupied tile that is not recording is closed before the open below,
                    // while an empty tile goes straight to the open.
                    RequestMediaClose(tileID);
                }
            }

            RequestMediaOpen(tileID, CameraID, 1, 0, 0, 0, -1);
        }

        public void procTileDelete(int tileID)
        {
            TileInfo _info_tile = null;
            ResultMessageBox win;
            _info_tile = TileInfos.Instance.GetTileInfoToTileID(tileID);

            // Only a recording tile in MEDIA_OK asks for confirmation; a recording tile in any
            // other state is cleared directly below.
            if (_info_tile._status == TILE_STATUS.MEDIA_OK && _info_tile._recording == true)
            {
                win = new ResultMessageBox();
                win.TB_MSG.Text = LangLib_SL.MultilingualOperation.GetTransText("Recoding is in process. Do you want to stop recording?");
                win.Closed += (sender, e) =>
                {
                    ResultMessageBox win1 = (ResultMessageBox)sender;
                    if (win1.DialogResult == true && win1.DialogResult != null)
                    {
                        // Mirrors the three paths in procDropTile: clear directly, stop recording
                        // at once, or stop after the wait window closes. Each path ends by
                        // reselecting _SelectedTileID.
                        if (IsRecordstopcheck == true)
                        {
                            TileInfos.Instance.SetTileInfo(tileID, null, TILE_STATUS.EMPTY, 0, 0);
                            this.RequestMediaClose(tileID);
                            this.SelectTile(_SelectedTileID, false);
                        }
                        else
                        {
                            if (IsRecordIframeInput == true)
                            {
                                procRecordStop(TileInfos.Instance.GetRecordingTileID());
                                TileInfos.Instance.SetTileInfo(tileID, null, TILE_STATUS.EMPTY, 0, 0);
                                this.RequestMediaClose(tileID);
                                this.SelectTile(_SelectedTileID, false);
                                return;
                            }

                            CommonClassLibrary.CommonWindow.WaitWindow wait = new CommonClassLibrary.CommonWindow.WaitWindow();
                            RecordStopTimer_Start(wait);
                            wait.Closed += (s2, e2) =>
                            {
                                procRecordStop(TileInfos.Instance.GetRecordingTileID());
                                TileInfos.Instance.SetTileInfo(tileID, null, TILE_STATUS.EMPTY, 0, 0);
                                this.RequestMediaClose(tileID);
                                this.SelectTile(_SelectedTileID, false);
                            };
                        }
                    }
                };
                win.Show();
                return;
            }

            // Clears the record, closes the stream, and then reselects the current tile.
            TileInfos.Instance.SetTileInfo(tileID, null, TILE_STATUS.EMPTY, 0, 0);
            this.RequestMediaClose(tileID);
            this.SelectTile(_SelectedTileID, false);
        }

        public void procRecordStart(Stream fs, string filename, System.Windows.Threading.Dispatcher UIDispatcher)
        {
            // _RecordingTimer sets a minimum recording length: it runs for 10 seconds, its Tick
            // handler stops it, and procRecordStop() refuses while it is enabled.
            _RecordingTimer.Interval = TimeSpan.FromSeconds(10);
            _RecordingTimer.Tick += (s1, e1) =>
            {
                _RecordingTimer.Stop();
            };
            TileInfo _info = TileInfos.Instance.GetSelectedTileInfo();
            
            // Recording starts only on the selected tile when it is playing or ready to play;
            // otherwise neither the recording nor the timer starts.
            if (_info._status == TILE_STATUS.MEDIA_OK || _info._status == TILE_STATUS.MEDIA_PLAYREADY)
            {
                StreamBuffers.Instance.StartRecord(_info._tileID, fs, filename, UIDispatcher);
                _RecordingTimer.Start();
            }
        }

        public void procRecordStop()
        {
            bool RecordCheck = false;
            // Cleared even when stopping is refused.
            IsRecordIframeInput = false;
            Structs.UIEventArgs eventarg = new Structs.UIEventArgs();
            // While the timer still runs, an alert is shown and RECORD_STOP_CHECK carries false.
            // Otherwise, the selected tile's recording stops if that tile is playing or ready, and
            // true is sent. The event is raised in both cases.
            if (_RecordingTimer.IsEnabled != true)
            {
                TileInfo _info = TileInfos.Instance.GetSelectedTileInfo();
                if (_info._status == TILE_STATUS.MEDIA_OK || _info._status == TILE_STATUS.MEDIA_PLAYREADY)
                {
                    StreamBuffers.Instance.StopRecord(_info._tileID);
                }
                RecordCheck = true;
                eventarg.Description = Structs.UI_RESPONSE.RECORD_STOP_CHECK;
                eventarg.Data = RecordCheck;
            }
            else
            {
                WindowManager.ShowWindow(ButtonType.OK, WindowType.ALERT, "Failed to stop recording.", "\n", "The recording time should be at least 10 seconds.");
                RecordCheck = false;
                eventarg.Description = Structs.UI_RESPONSE.RECORD_STOP_CHECK;
                eventarg.Data = RecordCheck;
            }
            if (em != null)
            {
                em(this, eventarg);
            }
        }

        public void procRecordAllStop()
        {
            IsRecordIframeInput = false;
            // A tile ID of 0 from GetRecordingTileID is skipped.
            int _RecordTileID = TileInfos.Instance.GetRecordingTileID();
            if (_RecordTileID != 0)
            {
                StreamBuffers.Instance.StopRecord(_RecordTileID);
            }
        }

        /// <summary>
        /// Stops a tile only if it exists and is flagged as recording; its media status is not
        /// checked.
        /// </summary>
        public void procRecordAllStop(int TildID)
        {
            IsRecordIframeInput = false;
            TileInfo _info = TileInfos.Instance.GetTileInfoToTileID(TildID);
            if (_info != null)
            {
                if (_info._recording == true)
                {
                    StreamBuffers.Instance.StopRecord(TildID);
                }
            }
        }

        /// <summary>
        /// Skips the 10-second check of procRecordStop() and stops only when the tile is playing or
        /// ready.
        /// </summary>
        public void procRecordStop(int TileID)
        {
            IsRecordIframeInput = false;
            TileInfo _info = TileInfos.Instance.GetTileInfoToTileID(TileID);
            if (_info._status == TILE_STATUS.MEDIA_OK || _info._status == TILE_STATUS.MEDIA_PLAYREADY)
            {
                StreamBuffers.Instance.StopRecord(_info._tileID);
            }
        }

        public int procGetSequenceTime()
        {
            IsolatedStorageSettings appSettings = System.IO.IsolatedStorage.IsolatedStorageSettings.SiteSettings;

            int _sequencetime = 0;
            try
            {
                // The settings indexer throws when the key is missing. The catch then stores
                // _defaultSequenceTime under SequenceDelay and reads it back, so later calls find
                // the saved value.
                _sequencetime = (int)appSettings["SequenceDelay"];
            }
            catch (Exception e1)
            {
                appSettings.Add("SequenceDelay", _defaultSequenceTime);
                _sequencetime = (int)appSettings["SequenceDelay"];
            }
            
            return _sequencetime;
        }

        public void procTileRefresh(int TileID)
        {
            TileInfo _info = TileInfos.Instance.GetTileInfoToTileID(TileID);
            // Reopens the tile's stored camera with the same open arguments as a camera drop.
            this.RequestMediaClose(_info._tileID);
            this.RequestMediaOpen(_info._tileID, _info._cameraID, 1, 0, 0, 0, -1);
        }

        public void procTileRefresh(int TileID, int videoSource)
        {
            TileInfo _info = TileInfos.Instance.GetTileInfoToTileID(TileID);
            this.RequestMediaClose(_info._tileID);
            this.RequestMediaOpen(_info._tileID, _info._cameraID, 1, 0, 0, 0, -1);
        }

        public void procAllTileRefresh()
        {
            // Refreshes tiles 1 to 9, like the other loops here.
            for (int i = 1; i < 10; i++)
            {
                // Each tile is refreshed whatever its status, using the camera ID stored in its
                // TileInfo.
                this.procTileRefresh(i);
            }
        }

        /// <summary>
        /// Only raises TILEINFO_CHANGED with no data; no tile state changes here.
        /// </summary>
        public void procTileMove()
        {
            if (em != null)
            {
                Structs.UIEventArgs eventarg = new Structs.UIEventArgs();
                eventarg.Description = Structs.UI_RESPONSE.TILEINFO_CHANGED;
                em(this, eventarg);
            }
        }

        private void procDisconnect()
        {
            _IsConnect = false;
            _IsObjectListOK = false;
            // Stops recording on each recording tile among 1 to 9 and marks non-empty tiles
            // DISCONNECTED, while empty tiles stay EMPTY.
            for (int i = 1; i < 10; i++)
            {
                TileInfo _info = TileInfos.Instance.GetTileInfoToTileID(i);
                if (_info._recording == true)
                {
                    StreamBuffers.Instance.StopRecord(_info._tileID);
                }
                if (_info._status != TILE_STATUS.EMPTY)
                {
                    _info._status = TILE_STATUS.DISCONNECTED;
                }
            }
            // _preSequencing records whether a sequence was running before StopSequence ends it.
            if (_Sequencing)
            {
                _preSequencing = true;
                StopSequence();
            }
            else
            {
                _preSequencing = false;
            }

            if (em != null)
            {
                Structs.UIEventArgs eventarg = new Structs.UIEventArgs();
                eventarg.Description = Structs.UI_RESPONSE.NVR_DISCONNECT;
                em(this, eventarg);
            }
        }

        public VNP_CODEC_INFO GetTileBitrateControl(int cameraID)
        {
            VNP_VIDEO_INFO video_info = default(VNP_VIDEO_INFO);
            // Reads the video info of the camera's Hi source and returns only its codec info.
            video_info = dm.GetVideoInfo(2, (uint)cameraID, VideoSource.Hi);
            return video_info.sCodecInfo;
        }

        public void procSearchComplete(int tileID, int playstate)
        {
            if (em != null)
            {
                Structs.UIEventArgs eventarg = new Structs.UIEventArgs();
                eventarg.Description = Structs.UI_RESPONSE.SEARCH_COMPLETE;
                // Data is a two-element array with tileID first and playstate second.
                eventarg.Data = new int[] { tileID, playstate };
                em(this, eventarg);
            }
        }

        public void procAutoRefresh()
        {
            IsolatedStorageSettings appSettings = System.IO.IsolatedStorage.IsolatedStorageSettings.SiteSettings;

            // Each setting is written through the indexer, and Add is the fallback if that write
            // throws.
            try
            {
                appSettings["Mode"] = this._mode;
            }
            catch (Exception e1)
            {
                appSettings.Add("Mode", this._mode);
            }

            try
            {
                appSettings["DivisionMode"] = this._divisionmode;
            }
            catch (Exception e2)
            {
                appSettings.Add("DivisionMode", this._divisionmode);
            }

            /* EventCamera를 저장한다. 2012-9-10*/
            try
            {
                appSettings["EventCameras"] = this._eventCameras;
            }
            catch (Exception e3)
            {
                appSettings.Add("EventCameras", this._eventCameras);
            }

            // Saves the current tiles after the mode, the division mode and the event cameras.
            this.SetSaveCurrentTileInfo();

            try
            {
                appSettings["AutoRefresh"] = true;
            }
            catch (Exception e4)
            {
                appSettings.Add("AutoRefresh", true);
            }

            // Calls the page's JavaScript reload function through the HTML bridge, so every
            // setting above must already be written before this call.
            HtmlPage.Window.Invoke("reload");
        }

        public void procSetDisplayTime(int tileID, FrameTime time_t)
        {
            TileInfo _info = TileInfos.Instance.GetTileInfoToTileID(tileID);
            // A missing tile is ignored. Otherwise the local, UTC and UTC-low parts of the frame
            // time are copied to the tile for display.
            if (_info != null)
            {
                _info.m_nShowFrameTimeLocal = time_t.m_nLocalTime;
                _info.m_nShowFrameTimeUTC = time_t.m_nGMTime;
                _info.m_nShowFrameTimeUTC_low = time_t.m_nGMTime_low;
            }
        }

        public void procSetupSelect(int selectCameraID)
        {
            TileInfo _info = TileInfos.Instance.GetSelectedTileInfo();
            // Does nothing when the selected tile already shows this camera; otherwise it closes
            // every tile and opens the camera in tile 1.
            if (_info._cameraID == selectCameraID)
                return;

            this.SetAllMediaClose();
            uint uid = (uint)selectCameraID;
            this.RequestMediaOpen(1, (int)uid, 1, 0, 0, 0, -1);
        }
    }
}
