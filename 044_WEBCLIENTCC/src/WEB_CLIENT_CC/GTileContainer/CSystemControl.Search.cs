/*
 * Drives the search side of the tile container: it sends day, time, overlap-track and event
 * searches to the data manager `dm`, opens and closes recorded media on tiles, and steers playback
 * of an open tile. Results and state changes go back to the UI as `UIEventArgs` raised through
 * `em`, each tagged with a `UI_RESPONSE` description. Each request carries a fresh number from
 * `Seq.Increment()`. Day and time searches also start the shared response timer, whose tick raises
 * a completion event. Per-tile playback state lives in the `TileInfos` singleton, which the open,
 * control and close methods all read and update. Saved timeline entries live in the static lists
 * on `OpenTileDateTimelineData`, which the timeline and save-data methods filter by camera, day or
 * tile.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Windows;
using DataMan;
using DataMan.Enumerations;
using DataMan.EventArgs;
using System.Threading;
using System.Windows.Browser;
using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.USFClass;
using WEB_CLIENT_CC.Common;
using DataMan.Structs;
using WEB_CLIENT_CC.SearchControls;
using System.Linq;

#endregion Imports

namespace WEB_CLIENT_CC.GTileContainer
{
    public partial class CSystemControl
    {

        #region ::2012-11-05 for live covert popup:: BYTE get_active_index_on_camera_id(in=camera_id) ::
        //<Code>
        public byte GetActiveIndexOfCameraID(uint CameraID)
        {
            // Looks up the camera in the data manager. An unknown ID yields null, and the method
            // then falls back to 0 rather than failing.
            VNP_CAMERA camera = dm.GetObject(ObjectType.CAMERA, CameraID) as VNP_CAMERA;
            if (camera != null)
            {
                return camera.activate_index;
            }
            else
            {
                return 0;
            }
        }
        //</Code>
        #endregion

        #region 날짜 검색
        /// <summary>
        /// 날짜 검색
        /// </summary>
        public void GetDaySearch(int WaitTime, uint[] cameraID, int StartTime, int EndTime, byte[] TimeZone)
        {
            // Local search bounds are turned into UTC with the stored `_timezone_info` before
            // being sent. The results are narrowed to int for the request.
            long startTime = (long)Converter.LocalTime_tToUtcTime_t(StartTime, _timezone_info);
            long endTime = (long)Converter.LocalTime_tToUtcTime_t(EndTime, _timezone_info);
            // The field holds the last valid index, not the count. The loop below is therefore
            // inclusive, so three cameras give 2 and indexes 0..2. An empty array gives -1 and
            // sends no request.
            SearchCameraListCurrentCount = cameraID.Length - 1;

            for (int ii = 0; ii <= SearchCameraListCurrentCount; ii++)
            {
                // Each camera gets its own request with its own sequence number instead of one
                // request for the whole array.
                uint[] camIds = new uint[1] { cameraID[ii] };

                dm.RequestDaySearch((int)ObjectType.CAMERA, camIds, (int)RecordArea.GMS, (int)startTime, (int)endTime, Seq.Increment());
            }
            // The response timer is started after all requests are queued. Its tick is handled by
            // `BasicDispatcherTimer_Tick`, which tells the UI the wait is over.
            timer.ResponeTimer(WaitTime);
            timer.BasicDispatcherTimer.Tick += new EventHandler(BasicDispatcherTimer_Tick);
        }

        /// <summary>
        /// Shared tick handler for the day and time searches. It stops the timer first so the
        /// completion event is raised once per start, then reports `DispatcherTimerTick_Ok` with
        /// `true` as data.
        /// </summary>
        void BasicDispatcherTimer_Tick(object sender, EventArgs e)
        {
            timer.ResponeTimerStop();

            bool Response = true;

            UIEventArgs args = new UIEventArgs();
            args.Data = Response;
            args.Description = UI_RESPONSE.DispatcherTimerTick_Ok;

            // The event is raised only when a listener is attached. With no listener the timer is
            // still stopped.
            if (em != null)
            {
                em.Invoke(sender, args);
            }
        }
        #endregion

        #region TimeSearch List 중복 검색 Tree 시간화면 에 뿌려짐 
        /// <summary>
        /// TimeSearch List 
        /// </summary>
        /// <param name="cameraID">현재 선택된 타일의 카메라 아이디</param>
        /// <param name="StartTime">검색시작날짜</param>
        /// <param name="EndTime">검색끝날짜</param>
        public void GetTimeSearchList(int WaitTime, uint[] cameraID, int StartTime, int EndTime, byte[] TimeZone, int trackID)
        {
            int cameraCount = cameraID.Length;
            
            long startTime = (long)Converter.LocalTime_tToUtcTime_t(StartTime, _timezone_info);
            long endTime = (long)Converter.LocalTime_tToUtcTime_t(EndTime, _timezone_info);

            // The list is cleared so that it holds only the sequence numbers of this search batch,
            // one per camera in array order.
            TimeSearchSeqList.Clear();

            for (int ii = 0; ii < cameraCount; ii++)
            {
                uint[] camIds = new uint[1] { cameraID[ii] };
                // The number is stored before the request is sent and is narrowed to ushort for
                // the request. The list keeps the same value the request carries.
                int seq = Seq.Increment();
                TimeSearchSeqList.Add(seq);
                dm.RequestTimeSearch((int)ObjectType.CAMERA, camIds, (int)RecordArea.GMS, (int)startTime, (int)endTime, trackID, (ushort)seq);
            }

            timer.ResponeTimer(WaitTime);
            timer.BasicDispatcherTimer.Tick += new EventHandler(BasicDispatcherTimer_Tick);
        }

        /// <summary>
        /// Asks for the number of overlapping tracks in the UTC-converted range. Unlike the other
        /// searches it passes the times as uint and starts no response timer.
        /// </summary>
        public void GetOverlapTrackNum(int StartTime, int EndTime, byte[] TimeZone)
        {
            long startTime = (long)Converter.LocalTime_tToUtcTime_t(StartTime, _timezone_info);
            long endTime = (long)Converter.LocalTime_tToUtcTime_t(EndTime, _timezone_info);
            dm.RequestOverlapTrackNum((int)RecordArea.GMS, (uint)startTime, (uint)endTime, Seq.Increment());
        }

        #endregion

        #region SetSearchAllMediaClose
       /// <summary>
        /// SetSearchAllMediaClose
        /// </summary>
        /// <param name="TileCount"></param>
        public void SetSearchAllMediaClose(int TileCount)
        {
            // Tile IDs are 1-based here, so a count of 4 empties and closes tiles 1 to 4. Each
            // tile's info is reset to EMPTY before its media close is requested.
            for (int ii = 1; ii <= TileCount; ii++)
            {
                TileInfos.Instance.SetTileInfo(ii, null, TILE_STATUS.EMPTY, 0, 0);
                RequestMediaClose(ii);
            }
        }
        #endregion

        #region GetCopyTileTimeline
        /// <summary>
        /// GetTimeline
        /// </summary>
        /// <param name="TileId"></param>
        /// <param name="CameraID"></param>
        /// <param name="Name"></param>
        /// <param name="lineDate"></param>
        /// <param name="TimeZone"></param>
        public void GetTimeline(int TileId, int CameraID, string Name, DateTime lineDate, byte[] TimeZone)
        {
            // Year 1 is the year of a default-constructed `DateTime`. Such a date means no day was
            // chosen, and nothing is raised.
            if (lineDate.Year == 1) { return; }

            OpenTileDateTimelineData list = new OpenTileDateTimelineData();

            var currentlist = OpenTileDateTimelineData.CurrentListTimeMetaData;
            // Every saved timeline entry for the camera on the requested day is raised to the UI,
            // so a camera with several entries that day produces several TIMELINESEARCH_OK events.
            // The computed local date is matched against lineDate.
            foreach (OpenTileDateTimelineData data in currentlist)
            {
                // Converts the entry's first media time from `DateTime` to time_t, shifts it from
                // UTC to local time, and converts back. Only the `.Date` part is then compared, so
                // any time within the local day matches.
                DateTime date = Converter.Time_tToDateTime((uint)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(data.RecordSearchMediaFirstTime), _timezone_info));
                if (CameraID == data.CameraID && date.Date == lineDate.Date)
                {           
                    GetSelectedTileTimeline(data);
                }
            }
        }
        #endregion        

        #region 이벤트 메타 찾기
        /// <summary>
        /// 이벤트 메타 찾기
        /// </summary>
        /// <param name="cameraIDs"></param>
        /// <param name="eventType"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="timezone"></param>
        public void GetEventSearch(uint[] cameraIDs, int eventType, int startTime, int endTime, byte[] timezone, int trackID=-1)
        {
            // The start and end times are passed through as given, with no local-to-UTC
            // conversion. `trackID` defaults to -1 when the caller omits it.
            dm.RequestEventSearch((int)ObjectType.CAMERA, cameraIDs, (int)RecordArea.GMS, eventType, startTime, endTime, trackID, Seq.Increment());
        }

        #endregion

        #region Web : Function : Desktop 저장

        /// <summary>
        /// Hands the tile, camera and timeline entry to the UI in one object array so it can store
        /// the open tile's timeline data. `em` is invoked directly here.
        /// </summary>
        public void OpenTileTimelineSaveData(int TileId, int CameraID, OpenTileDateTimelineData data)
        {
            UIEventArgs args = new UIEventArgs();
            args.Data = new object[] { TileId, CameraID, data };
            args.Description = UI_RESPONSE.SETOPENTILETIMELINEDATASAVE;
            em(this, args);
        }

        /// <summary>
        /// Copies the saved entry for a camera into the list of media opened on tiles, tagging it
        /// with the tile ID.
        /// </summary>
        public void OpenMediaSaveDataList(int TileID, int CameraId)
        {
            var items = from item in OpenTileDateTimelineData.CurrentListTimeMetaData
                        where item.CameraID == CameraId
                        select item;

            OpenTileDateTimelineData addlist = new OpenTileDateTimelineData();
            // When several saved entries match the camera, each iteration overwrites `addlist`, so
            // only the last match gets the tile ID and is added. With no match the freshly
            // constructed entry from above is what gets added.
            foreach (OpenTileDateTimelineData item in items)
            {
                addlist = item;
                addlist.TileID = TileID;
            }
            OpenTileDateTimelineData.MediaOpenTimeMetaData.Add(addlist);
        }

        /// <summary>
        /// Drops the media-open entry that was tagged with this tile.
        /// </summary>
        public void RemoveMediaSaveDataList(int TileID)
        {
            var items = from item in OpenTileDateTimelineData.MediaOpenTimeMetaData
                        where item.TileID == TileID
                        select item;

            OpenTileDateTimelineData removelist = new OpenTileDateTimelineData();
            // As in `OpenMediaSaveDataList`, the last entry with the tile ID wins and is the one
            // removed. With no match, `Remove` is called with the freshly constructed entry.
            foreach (OpenTileDateTimelineData item in items)
            {
                removelist = item;
            }
            OpenTileDateTimelineData.MediaOpenTimeMetaData.Remove(removelist);
        }
        #endregion

        #region :: 현재플레이중인 미디어 정보 주기적으로 올려주기 ::

        /// <summary>
        /// Turns a playback command for a tile into one or more media-control requests and updates
        /// the tile's play state. The state is saved as the previous state first, so NEXT and PREV
        /// can tell a first step from a repeated one.
        /// </summary>
        public void GetMediaControl(int tileID, byte seekType, uint currentTime, int recordingIndex, sbyte playbackSpeed, uint syncRequired, bool timelineclick, int FirstLastSelect)
        {
            DateTime dt = Converter.Time_tToDateTime((uint)CurrentSelectedTileSearchDateTime);
            TileInfo currentTileInfo = TileInfos.Instance.GetTileInfoToTileID(tileID);
            int currentMediaID = currentTileInfo._mediaID;

            // Every control type whose value is at or above SEEK, and any timeline click, first
            // pauses the stream at `currentTime`. The 100 ms sleep spaces that pause from the
            // requests that follow.
            if (seekType >= (byte)MEDIA_CONTROL_TYPE.SEEK || timelineclick)
            {
                dm.RequestMediaControl(currentMediaID, (byte)MEDIA_CONTROL_TYPE.PAUSE, (int)currentTime, recordingIndex, 0, syncRequired, currentTileInfo._trackID);
                Thread.Sleep(100);
            }

            // NEXT and PAUSE keep the buffered frames. Every other command drops the tile's stream
            // buffer and resets the next-frame counter, so frames from the old position are not
            // shown after the jump.
            if (seekType != (byte)MEDIA_CONTROL_TYPE.NEXT && seekType != (byte)MEDIA_CONTROL_TYPE.PAUSE)
            {
                StreamBuffers.Instance.ClearStreamBuffer(tileID);
                currentTileInfo.m_nNextFrameCount = 0;
            }

            currentTileInfo.m_ePrePlayState = currentTileInfo.m_ePlayState;

            switch (seekType)
            {
                // Speed decides the state. 1 is PLAY and above 1 is FF. -1 is REV_PLAY, and 0 or
                // anything below -1 falls to FR.
                case (byte)MEDIA_CONTROL_TYPE.PLAY_FORWARD:
                    if (playbackSpeed > 0)
                    {
                        if (playbackSpeed == 1)
                            currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.PLAY;
                        else
                            currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.FF;
                    }
                    else
                    {
                        if (playbackSpeed == -1)
                            currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.REV_PLAY;
                        else
                            currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.FR;
                    }
                    break;
                case (byte)MEDIA_CONTROL_TYPE.SEEK:
                    // A seek landing exactly on the opened range's start or end is marked FIRST or
                    // LAST. Any other target is a plain SEEK.
                    if (currentTileInfo.m_nStartTime == (int)currentTime)
                    {
                        currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.FIRST;
                    }
                    else if (currentTileInfo.m_nEndTime == (int)currentTime)
                    {
                        currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.LAST;
                    }
                    else
                    {
                        currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.SEEK;
                    }
                    break;
                case (byte)MEDIA_CONTROL_TYPE.NEXT:
                    // Stepping is based on the frame currently shown, not on the time passed in.
                    currentTime = (uint)currentTileInfo.m_nShowFrameTimeUTC;
                    currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.NEXT;

                    // On the first NEXT after another state, the method seeks one second past the
                    // shown frame, for example shown frame 1000 seeks to 1001. It then updates the
                    // tile and returns, so no NEXT request is sent. Repeated NEXT calls skip this
                    // block and send NEXT from the shown frame at the end.
                    if (currentTileInfo.m_ePrePlayState != SEARCH_PLAYSTATE.NEXT)
                    {
                        StreamBuffers.Instance.ClearStreamBuffer(tileID);
                        dm.RequestMediaControl(currentMediaID, (byte)MEDIA_CONTROL_TYPE.SEEK, (int)(currentTime + 1), recordingIndex, 0, syncRequired, currentTileInfo._trackID);
                        Thread.Sleep(100);
                        currentTileInfo.MediaControl(currentTileInfo.m_ePlayState);
                        return;
                    }
                    break;

                case (byte)MEDIA_CONTROL_TYPE.PREV:
                    currentTime = (uint)currentTileInfo.m_nShowFrameTimeUTC;
                    currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.PREV;

                    // The first PREV after another state seeks to the shown frame itself and
                    // returns early. Later PREV calls go on to the range check below.
                    if (currentTileInfo.m_ePrePlayState != SEARCH_PLAYSTATE.PREV)
                    {
                        dm.RequestMediaControl(currentMediaID, (byte)MEDIA_CONTROL_TYPE.SEEK, (int)currentTime, recordingIndex, 0, syncRequired, currentTileInfo._trackID);
                        Thread.Sleep(100);
                        currentTileInfo.MediaControl(currentTileInfo.m_ePlayState);
                        return;
                    }
                    //처음으로가기 이전 값으로 가기 
                    else if (currentTileInfo.m_nStartTime > (int)currentTime)
                    {
                        currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.SEEK;
                        currentTime = (uint)currentTileInfo.m_nStartTime;
                        seekType = (byte)MEDIA_CONTROL_TYPE.SEEK;
                    }

                    break;

                case (byte)MEDIA_CONTROL_TYPE.PAUSE:
                    break;
                default:
                    break;
            }
            // Sends the command with the possibly rewritten type and time. The tile's own playback
            // handling is told the new state for everything except PAUSE.
            dm.RequestMediaControl(currentMediaID, (byte)seekType, (int)currentTime, recordingIndex, playbackSpeed, syncRequired, currentTileInfo._trackID);
            if (seekType != (byte)MEDIA_CONTROL_TYPE.PAUSE)
            {
                currentTileInfo.MediaControl(currentTileInfo.m_ePlayState);
            }
        }

        #region :: GetTimelineControl ::

        /// <summary>
        /// Same flow as `GetMediaControl`, used for timeline-driven control with a long time. Here
        /// NEXT and PREV always send an extra SEEK before the final request instead of returning
        /// early.
        /// </summary>
        public void GetTimelineControl(int tileID, byte seekType, long currentTime, int recordingIndex, sbyte playbackSpeed, uint syncRequired, bool timelineclick)
        {
            DateTime dt = Converter.Time_tToDateTime((uint)CurrentSelectedTileSearchDateTime);
            TileInfo currentTileInfo = TileInfos.Instance.GetTileInfoToTileID(tileID);
            int currentMediaID = currentTileInfo._mediaID;

            if (seekType >= (byte)MEDIA_CONTROL_TYPE.SEEK || timelineclick)
            {
                // The long `currentTime` is narrowed to int for each request.
                dm.RequestMediaControl(currentMediaID, (byte)MEDIA_CONTROL_TYPE.PAUSE, (int)currentTime, recordingIndex, 0, syncRequired, currentTileInfo._trackID);
                Thread.Sleep(100);
            }

            if (seekType != (byte)MEDIA_CONTROL_TYPE.NEXT && seekType != (byte)MEDIA_CONTROL_TYPE.PAUSE)
            {
                StreamBuffers.Instance.ClearStreamBuffer(tileID);
                currentTileInfo.m_nNextFrameCount = 0;
            }

            currentTileInfo.m_ePrePlayState = currentTileInfo.m_ePlayState;

            switch (seekType)
            {
                case (byte)MEDIA_CONTROL_TYPE.PLAY_FORWARD:
                    if (playbackSpeed > 0)
                    {
                        if (playbackSpeed == 1)
                            currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.PLAY;
                        else
                            currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.FF;
                    }
                    else
                    {
                        if (playbackSpeed == -1)
                            currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.REV_PLAY;
                        else
                            currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.FR;
                    }
                    break;
                case (byte)MEDIA_CONTROL_TYPE.SEEK:
                    if (currentTileInfo.m_nStartTime == (int)currentTime)
                    {
                        currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.FIRST;
                    }
                    else if (currentTileInfo.m_nEndTime == (int)currentTime)
                    {
                        currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.LAST;
                    }
                    else
                    {
                        currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.SEEK;
                    }
                    break;
                case (byte)MEDIA_CONTROL_TYPE.NEXT:
                    currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.NEXT;
                    // NEXT jumps from the tile's last frame time rather than the shown frame. It
                    // sends a SEEK there with the current speed, then also sends the NEXT request
                    // at the end of the method.
                    currentTime = currentTileInfo.m_nLastFrameTime;

                    dm.RequestMediaControl(currentMediaID, (byte)MEDIA_CONTROL_TYPE.SEEK, (int)currentTime, recordingIndex, playbackSpeed, syncRequired, currentTileInfo._trackID);
                    break;

                case (byte)MEDIA_CONTROL_TYPE.PREV:
                    currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.PREV;
                    //처음으로가기 이전 값으로 가기 
                    if (currentTileInfo.m_nStartTime > (int)currentTime)
                    {
                        currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.SEEK;
                        currentTime = currentTileInfo.m_nStartTime;
                        seekType = (byte)MEDIA_CONTROL_TYPE.SEEK;
                    }
                    else
                    {
                        dm.RequestMediaControl(currentMediaID, (byte)MEDIA_CONTROL_TYPE.SEEK, (int)currentTime, recordingIndex, playbackSpeed, syncRequired, currentTileInfo._trackID);
                    }

                    break;

                case (byte)MEDIA_CONTROL_TYPE.PAUSE:
                    break;
                default:
                    break;
            }
            // For NEXT and PREV this is the second request of the pair. For other types it is the
            // only one after the optional pause.
            dm.RequestMediaControl(currentMediaID, (byte)seekType, (int)currentTime, recordingIndex, playbackSpeed, syncRequired, currentTileInfo._trackID);
            if (seekType != (byte)MEDIA_CONTROL_TYPE.PAUSE)
            {
                currentTileInfo.MediaControl(currentTileInfo.m_ePlayState);
            }
        }

        #endregion

        #endregion

        #region :: 현재 선택된 타일의 현재 Play-state 를 알려준다 (template 갱신용) ::
        //<Code>
        public void GetSelectedTileVideoPlayState(int TileID, byte seekType, sbyte playbackSpeed)
        {
            // The byte seek type and signed speed are widened to int so all three values travel in
            // one int array, in the order tile, seek type, speed.
            int _seekType = Convert.ToInt32(seekType);
            int _playbackSpeed = Convert.ToInt32(playbackSpeed);

            if (em != null)
            {
                UIEventArgs args = new UIEventArgs();
                args.Data = new int[] { TileID, _seekType, _playbackSpeed };
                args.Description = UI_RESPONSE.GETVIDEOPLAYSTATE_OK;

                em(this, args);
            }
        }
        //</Code>
        #endregion

        #region Web : Function : 타일에 Source 요청 : OpenMedia [SEARCH]

        public void SearchRequestVideoOpen(int index, uint CameraId, int tileID, int startTime, int endTime, int recordingIndex, bool listen, List<object[]> data, int trackID=-1)
        {
            uint camID = CameraId;
            // The selected search time is recorded before any check, so it changes even when the
            // open fails below.
            CurrentSelectedTileSearchDateTime = startTime;

            VNP_CAMERA camInfo = dm.GetObject(ObjectType.CAMERA, camID) as VNP_CAMERA;

            // An unknown camera marks the tile MEDIA_FAILED and reports MEDIAOPEN_FAILED with
            // `NVMS_RES_INVALID_ADDR`, and no open is requested.
            if (camInfo == null)
            {
                TileInfos.Instance.SetTileInfo(tileID, camInfo, TILE_STATUS.MEDIA_FAILED, GetActiveIndexToCameraID((int)camID), trackID);
                if (em != null)
                {
                    UIEventArgs response = new UIEventArgs();
                    response.Description = UI_RESPONSE.MEDIAOPEN_FAILED;
                    response.Data = new object[] { tileID, true };

                    response.ResponseCode = ResponseCode.NVMS_RES_INVALID_ADDR;
                    response.SubDescription = Description.None;
                    em(this, response);
                }
                return;
            }

            // A covert camera is blocked unless the login permission bits include
            // CAN_USE_COVERT_CAMERA. The tile is marked COVERT, the UI is told, and no media is
            // opened.
            if (camInfo.covert_on == 1 && (_userPermission & (int)EnumLoginStatus.CAN_USE_COVERT_CAMERA) == 0)
            {
                TileInfos.Instance.SetTileInfo(tileID, camInfo, TILE_STATUS.COVERT, GetActiveIndexToCameraID((int)camInfo.uid), trackID);
                if (em != null)
                {
                    UIEventArgs response = new UIEventArgs();
                    response.Description = UI_RESPONSE.MEDIA_COVERT;
                    response.Data = tileID;
                    em(this, response);
                }
            }
            else
            {
                // PLAYREADY is raised before the open request, so the UI can prepare the tile
                // while the stream is still being opened.
                UIEventArgs playReady = new UIEventArgs();
                playReady.Description = UI_RESPONSE.MEDIA_PLAYREADY;
                playReady.Data = new int[] { tileID, (int)camID };
                em(this, playReady);
                VNP_CAMERA cam = GetCameraInfoToCameraID((int)camID);
                if (cam != null)
                    TileInfos.Instance.SetTileInfo(tileID, cam, TILE_STATUS.MEDIA_PLAYREADY, GetActiveIndexToCameraID((int)cam.uid), trackID);

                uint[] camIds = new uint[] { camID };
                uint media_count = 1;

                TileInfo currentTileInfo = TileInfos.Instance.GetTileInfoToTileID(tileID);
                // The media ID is the 1-based tile ID minus one, so tile 1 uses media 0. All later
                // control requests for the tile use this ID.
                currentTileInfo._mediaID = currentTileInfo._tileID - 1;
                ushort seq = Seq.Increment();
                // The request's sequence number is recorded on the tile before sending.
                currentTileInfo.AddSeq(seq);
                dm.RequestMediaOpen(currentTileInfo._mediaID, 
                                                    (int)ObjectType.CAMERA, 
                                                    camID, 
                                                     media_count, 
                                                    (int)RecordArea.GMS,
                                                    startTime, endTime, recordingIndex, trackID, listen, 
                                                    0, 
                                                    seq);

                // The tile keeps the opened UTC range and starts in PLAY at speed 1. SEEK
                // classification and PREV clamping compare against these bounds.
                currentTileInfo.m_nStartTime = startTime;
                currentTileInfo.m_nEndTime = endTime;
                currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.PLAY;
                currentTileInfo.m_nPrePlaySpeed = 1;
                currentTileInfo.m_nPlaySpeed = 1;

                // Both bounds are shifted to local time, because the day limits are taken from the
                // local end time.
                long startTime1 = (long)Converter.UtcTime_tToLocalTime_t(startTime, _timezone_info);
                long endTime1 = (long)Converter.UtcTime_tToLocalTime_t(endTime, _timezone_info);

                long startMinTime = Converter.Time_tToMinTime_tOfDay((int)startTime1);
                long endMaxTime = Converter.Time_tToMaxTime_tOfDay((int)endTime1);

                currentTileInfo.m_nMinTimeOfDay = startTime;
                // The upper bound is the UTC end moved forward by the gap between the local end
                // and the day's maximum that the converter returns for it. Because only the gap is
                // added, the result stays in UTC terms. The lower bound is the UTC start as it is.
                currentTileInfo.m_nMaxTimeOfDay = endTime + (endMaxTime - endTime1);
            }
        }
        /// <summary>
        /// Variant that can open at a seek position inside the range. Unlike the other overload, an
        /// unknown camera returns silently without marking the tile or raising any event.
        /// </summary>
        public void SearchRequestVideoOpen(int index, uint CameraId, int tileID, int startTime, int seekTime, int endTime, int recordingIndex, bool listen, List<object[]> data, int trackID = -1)
        {
            uint camID = CameraId;
            CurrentSelectedTileSearchDateTime = startTime;

            VNP_CAMERA camInfo = dm.GetObject(ObjectType.CAMERA, camID) as VNP_CAMERA;
            if(camInfo == null)
            {
                return;
            }

            if (camInfo.covert_on == 1 && (_userPermission & (int)EnumLoginStatus.CAN_USE_COVERT_CAMERA) == 0)
            {
                TileInfos.Instance.SetTileInfo(tileID, camInfo, TILE_STATUS.COVERT, GetActiveIndexToCameraID((int)camInfo.uid), trackID);
                if (em != null)
                {
                    UIEventArgs response = new UIEventArgs();
                    response.Description = UI_RESPONSE.MEDIA_COVERT;
                    response.Data = tileID;
                    em(this, response);
                }
            }
            else
            {
                UIEventArgs playReady = new UIEventArgs();
                playReady.Description = UI_RESPONSE.MEDIA_PLAYREADY;
                playReady.Data = new int[] { tileID, (int)camID };
                em(this, playReady);
                VNP_CAMERA cam = GetCameraInfoToCameraID((int)camID);
                if(cam != null)
                    TileInfos.Instance.SetTileInfo(tileID, cam, TILE_STATUS.MEDIA_PLAYREADY, GetActiveIndexToCameraID((int)cam.uid), trackID);

                uint[] camIds = new uint[] { camID };
                uint media_count = 1;

                TileInfo currentTileInfo = TileInfos.Instance.GetTileInfoToTileID(tileID);
                currentTileInfo._mediaID = currentTileInfo._tileID - 1;
                ushort seq = Seq.Increment();
                currentTileInfo.AddSeq(seq);
                // A `seekTime` of 0 means no seek position was given, so playback opens at the
                // start of the range.
                if (seekTime == 0)
                    seekTime = startTime;

                // The stream opens at `seekTime`, while the tile's stored start below stays at
                // `startTime`. FIRST and PREV clamping therefore still refer to the range start.
                dm.RequestMediaOpen(currentTileInfo._mediaID, (int)ObjectType.CAMERA, camID, media_count, (int)RecordArea.GMS, seekTime,
                                                        endTime, recordingIndex, trackID, listen, 0, seq);

                currentTileInfo.m_nStartTime = startTime;
                currentTileInfo.m_nEndTime = endTime;
                currentTileInfo.m_ePlayState = SEARCH_PLAYSTATE.PLAY;
                currentTileInfo.m_nPrePlaySpeed = 1;
                currentTileInfo.m_nPlaySpeed = 1;

                long startTime1 = (long)Converter.UtcTime_tToLocalTime_t(startTime, _timezone_info);
                long endTime1 = (long)Converter.UtcTime_tToLocalTime_t(endTime, _timezone_info);

                long startMinTime = Converter.Time_tToMinTime_tOfDay((int)startTime1);
                long endMaxTime = Converter.Time_tToMaxTime_tOfDay((int)endTime1);

                currentTileInfo.m_nMinTimeOfDay = startTime;
                currentTileInfo.m_nMaxTimeOfDay = endTime + (endMaxTime - endTime1);
            }
        }
        #endregion

        #region Web : Function : 타일에 Source 요청 : Close [SEARCH]

        /// <summary>
        /// Closes a search tile unless it is actively recording.
        /// </summary>
        public void SearchRequestVideoClose(int tileID)
        {
            TileInfo currentTileInfo = TileInfos.Instance.GetTileInfoToTileID(tileID);

            // A tile with MEDIA_OK status that is recording, while `RecordingError()` reports no
            // error, is left open and untouched.
            if (currentTileInfo._status == TILE_STATUS.MEDIA_OK && currentTileInfo._recording && !RecordingError())
            {
                return;
            }
            else
            {
                // The tile is reset to EMPTY before the close is requested. The current selection
                // is then reapplied with `false` so the UI reflects the emptied tile.
                TileInfos.Instance.SetTileInfo(tileID, null, TILE_STATUS.EMPTY, 0, 0);
                RequestMediaClose(tileID);
                SelectTile(_SelectedTileID, false);
            }
        }
        #endregion

        #region Web : Function : 자동 마지막 위치로 시간 이동

        #region :: SetRecordTimeLineList ::

        /// <summary>
        /// Collects every timeline segment that has both a start and an end time and reports the
        /// collection to the UI.
        /// </summary>
        public void SetRecordTimeLineList(List<VNP_RESULT_TIME> resultTimeList)
        {
            int recordID = 0;
            VNPE_RECORD_TYPE recordType;
            DateTime startTime = new DateTime();
            DateTime endTime = new DateTime();

            // `Data` is created once outside the loop. Segments from earlier results therefore
            // stay in it when a later result is reported, and each report carries everything
            // collected so far.
            List<object[]> Data = new List<object[]>();

            foreach (VNP_RESULT_TIME result in resultTimeList)
            {
                if (result.timeline.Count > 0)
                {
                    foreach (VNP_TIMELINE data in result.timeline)
                    {
                        recordID = (int)data.recodr_id;
                        recordType = (VNPE_RECORD_TYPE)(int)data.record_type;

                        // A segment with a zero start or end is skipped, so half-open records
                        // never reach the list.
                        if (data.time_start != 0 && data.time_end != 0)
                        {
                            startTime = Converter.Time_tToDateTime(data.time_start);
                            endTime = Converter.Time_tToDateTime(data.time_end);

                            Data.Add(new object[] { startTime, endTime, recordType });
                        }
                    }
                    if (Data.Count > 0)
                    {
                        // The name and uid always come from the first result. `recordID` is the ID
                        // of the last segment read in the loop.
                        GetSearchLogTimeList(resultTimeList[0].Object_name, recordID, Data, resultTimeList[0].uid);
                    }
                }
            }
        }

        /// <summary>
        /// Reports the overall span of the segments together with the segments themselves. `Data`
        /// must not be empty, because `First` throws on an empty sequence, and the caller only
        /// calls this when `Count` is above 0.
        /// </summary>
        private void GetSearchLogTimeList(string name, int RecordID, List<object[]> Data, uint uid)
        {
            #region Signal

            UIEventArgs args = new UIEventArgs();
            DateTime startTime = new DateTime();
            DateTime endTime = new DateTime();

            // The earliest start comes from sorting ascending on element 0. For segments
            // 09:00–10:00 and 08:00–08:30 the start is 08:00.
            var resultsortStart = from item1 in Data
                                  orderby item1[0] ascending
                                select item1;
            startTime = (DateTime)(resultsortStart.First<object[]>()[0]);

            // The latest end comes from sorting descending on element 1. For the same segments the
            // end is 10:00, even though that segment does not start first.
            var resultsortEnd = from item2 in Data
                                orderby item2[1] descending
                                  select item2;
            endTime = (DateTime)(resultsortEnd.First<object[]>()[1]);

            uint _uid = uid;
            // The camera's active index is looked up per call. It is 0 when the uid is unknown to
            // the data manager.
            args.Data = new object[] { name, _uid, RecordID, startTime, endTime, Data, GetActiveIndexOfCameraID(_uid) };
            args.Description = UI_RESPONSE.GETTIMELINELIST_OK;
            em(this, args);

            #endregion
        }

        #endregion

        #region ::2012-05-22 SelectedTileTimeline ::

        /// <summary>
        /// Raises one TIMELINESEARCH_OK event per saved timeline entry passed from `GetTimeline`.
        /// </summary>
        private void GetSelectedTileTimeline(object data)
        {
            UIEventArgs args = new UIEventArgs();
            args.Data = data;
            args.Description = UI_RESPONSE.TIMELINESEARCH_OK;
            em(this, args);
        }

        #endregion

        #endregion

        #region SetTimeSearchList 중복 트리 갱신
        ///<summary>
        ///SetOverlapTrackNumList -> 중복 트리 갱신에 사용
        /// </summary>
        /// <param name="e">Event변수</param>
        /// <param name="resultTrackList">중복 트랙 결과</param>        
        public void SetOverlapTrackNumList(DeviceEventArgs e, VNP_OVERLAP_TRACK resultTrackList)
        {
            UIEventArgs Response = new UIEventArgs();

            // Only response code 133 is reported as OK, and every other code as failed. The
            // original code, description and track result are forwarded either way.
            if ((int)e.ResponseCode == 133)
            {
                Response.Description = UI_RESPONSE.OverlapTrackNum_OK;
            }
            else
            {
                Response.Description = UI_RESPONSE.OverlapTrackNum_Failed;
            }

            Response.ResponseCode = e.ResponseCode;
            Response.SubDescription = e.Description;
            Response.Data = resultTrackList;            

            em(this, Response);
        }
        #endregion

    }
}
