/*
 * Turns pushed device events and command responses from the dm data manager into tile state
 * changes and UI notifications for the video tiles numbered 1 to 9. dm_Event handles unsolicited
 * changes such as camera, user, group and NVR updates, device alarms, media failures and
 * connection changes. dm_Response matches each reply to a tile or pending search by its sequence
 * number, using TileInfo.IsSeq or TimeSearchSeqList. Results reach the UI as UIEventArgs raised
 * through the em delegate. Both handlers share the TileInfos singleton, _isRunning,
 * _userPermission and the day-search fields, and they rely on the private helpers at the end to
 * find cameras in GetAllActivatedCameras by position, uid, name or oid.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC_GridCanvas;
using DataMan;
using CommonClassLibrary.Commands;
using WEB_CLIENT_CC.WindowsTab.Config;
using WEB_CLIENT_CC.WindowsTab.Backup;
using WEB_CLIENT_CC.SearchControls;

using DataMan.Utility;
using DataMan.Structs;
using DataMan.Streaming.DataProvider;
using DataMan.Streaming.DataConsumer;
using VideoProcesser;
using DataMan.Streaming.Utility;
using DataMan.Streaming.Structures;
using DataMan.Streaming.Packets;

using WpfVideoRenderer;
using DataMan.Utilities;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.InterfaceParams;
using CommonClassLibrary;
using System.Windows.Resources;
using WEB_CLIENT_CC.Device.Control;
using System.Windows.Browser;

namespace WEB_CLIENT_CC.GTileContainer
{
    public partial class CSystemControl
    {
        /// <summary>
        /// Entry point for unsolicited notifications from dm. Each EventCode branch handles its own
        /// payload type, which it reads from e.Data.
        /// </summary>
        public void dm_Event(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            // With no event or no data manager there is nothing to act on, and later branches call
            // dm.GetObject.
            if (e == null || dm == null)
                return;
            switch (e.EventCode)
            {
                case EventCode.Changed:

                    // Unit changes are ignored while disconnected. The return leaves the whole
                    // handler, so no other part of the list is processed either.
                    if (_IsConnect == false) return;

                    List<VNP_BASE_UNIT> listChange = e.Data as List<VNP_BASE_UNIT>;
                    // One notification can carry several changed units. Each one is dispatched by
                    // its type field.
                    foreach (VNP_BASE_UNIT vnpBaseUnit in listChange)
                    {
                        if (vnpBaseUnit.type == (int)VNPE_UNIT_STATUS.CAMERA)
                        {
                            VNP_CAMERA camera = (VNP_CAMERA)vnpBaseUnit;
                            procCameraEvent(camera);
                        }
                        else if (vnpBaseUnit.type == (int)VNPE_UNIT_STATUS.USER)
                        {
                            VNP_USER user = (VNP_USER)vnpBaseUnit;
                            // Only a change to the logged-in user's own record matters here;
                            // updates to other users are ignored.
                            if (_useruid == user.uid)
                            {
                                // Reacts only when bit 8 or bit 64 differs from the cached
                                // permission. Changes to any other bit leave the tiles alone.
                                if (((user.func_permission & 8) != (_userPermission & 8)) ||
                                    ((user.func_permission & 64) != (_userPermission & 64)))
                                {
                                    int userPerm = _userPermission;
                                    int up = 0;
                                    // Clears bits 8 and 64 and then copies them from the new
                                    // record, keeping every other cached bit. For example, cached
                                    // 73 (64+8+1) and new 8: up = 73 & ~8 & ~64 = 1, then up |= 8
                                    // gives 9.
                                    up = userPerm & (~8) & (~64);

                                    if ((user.func_permission & 8) != 0)
                                        up |= 8;
                                    if ((user.func_permission & 64) != 0)
                                        up |= 64;

                                    _userPermission = up;
                                    // Rechecks every shown tile, because a permission change
                                    // affects each tile that shows a covert camera.
                                    for (int tileID = 1; tileID <= 9; tileID++)
                                    {
                                        TileInfo ti = TileInfos.Instance.GetTileInfobYShowTileID(tileID);

                                        if (ti != null)
                                        {
                                            VNP_CAMERA cam = dm.GetObject((int)VNPE_UNIT_STATUS.CAMERA, (uint)ti._cameraID) as VNP_CAMERA;
                                            // Only cameras whose covert_on is ON need their stream
                                            // reopened; other tiles keep their current session.
                                            if ((cam != null) && (cam.covert_on == (int)VNPE_STATUS.ON))
                                            {
                                                if (_mode == UI_MODE.LIVE)
                                                {
                                                    // Recording is stopped before the close, so it does
                                                    // not run against a session that is about to be torn
                                                    // down.
                                                    if (ti._recording)
                                                        procRecordStop(ti._tileID);

                                                    RequestMediaClose(ti._tileID);
                                                    // Reopens the same camera and track, passing 1 as
                                                    // the third argument in live mode.
                                                    RequestMediaOpen(ti._tileID, ti._cameraID, 1, 0, 0, 0, ti._trackID);
                                                }
                                                else if (_mode == UI_MODE.SEARCH)
                                                {
                                                    if (ti._recording)
                                                        procRecordStop(ti._tileID);

                                                    // In search mode the reopen, with 2 as the third
                                                    // argument, happens only when the tile is not
                                                    // already in COVERT status and the updated
                                                    // permission has bit 64 clear. Otherwise the tile
                                                    // keeps its session, although recording has already
                                                    // been stopped.
                                                    if ((ti._status != TILE_STATUS.COVERT) && ((_userPermission & 64) == 0))
                                                    {
                                                        RequestMediaClose(ti._tileID);
                                                        RequestMediaOpen(ti._tileID, ti._cameraID, 2, 0, 0, 0, ti._trackID);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (vnpBaseUnit.type == (int)VNPE_UNIT_STATUS.USER_GROUP)
                        {
                            VNP_USER user = (VNP_USER)vnpBaseUnit;
                            VNP_BASE_UNIT pUser = dm.GetObject((int)VNPE_UNIT_STATUS.USER, _useruid);
                            // If the current user cannot be found, the return ends the whole
                            // handler and skips any units left in the list.
                            if (pUser == null) return;
                            // A group change is reported only when it is the current user's parent
                            // group. The group uid is sent so the UI can apply the new group
                            // permissions.
                            if (pUser.parent_l_uid == user.uid)
                            {
                                UIEventArgs rArgs = new UIEventArgs();
                                rArgs.Description = UI_RESPONSE.USER_GROUP_PERMISSION_CHANGE;
                                rArgs.Data = user.uid;
                                em(this, rArgs);
                            }
                        }
                        else if (vnpBaseUnit.type == (int)VNPE_UNIT_STATUS.NVR)
                        {
                            VNP_NVR nvr = (VNP_NVR)vnpBaseUnit;
                            procNVREvent(nvr);
                        }
                    }
                    break;
                case EventCode.DevEvent:
                    VNP_DEVICE_EVENT devevent = e.Data as VNP_DEVICE_EVENT;

                    VNPE_EVENT_TYPE event_type = (VNPE_EVENT_TYPE)devevent.event_type;
                    uint uid = devevent.uid;

                    // Only these five device event types are forwarded to EventHappen. VIDEO_LOSS
                    // is handled separately, and any other type is dropped.
                    if (event_type == VNPE_EVENT_TYPE.MOTION_DETECT || event_type == VNPE_EVENT_TYPE.VIDEO_DETECT || event_type == VNPE_EVENT_TYPE.ALARM_DETECT || event_type == VNPE_EVENT_TYPE.RECORD_START || event_type == VNPE_EVENT_TYPE.RECORD_STOP)
                    {                        
                        // RECORD_STOP is passed on as RECORD_START, so EventHappen receives both
                        // under a single code.
                        if (event_type == VNPE_EVENT_TYPE.RECORD_STOP)
                            event_type = VNPE_EVENT_TYPE.RECORD_START;

                        EventHappen((int)uid, (int)event_type);                        
                    }
                    else if (event_type == VNPE_EVENT_TYPE.VIDEO_LOSS)
                    {
                        TileInfo ti = TileInfos.Instance.GetTileInfoToCameraID((int)uid);
                        // Video loss for a camera that no tile is showing produces no UI event.
                        if (ti == null)
                            break;
                        UIEventArgs rArgs = new UIEventArgs();
                        rArgs.Description = UI_RESPONSE.VIDEOLOSS;
                        rArgs.Data = ti._tileID;
                        em(this, rArgs);
                    }

                    break;

                case EventCode.MediaEvent:
                    VNP_MEDIA_EVENT mediaevent = e.Data as VNP_MEDIA_EVENT;

                    VNPE_EVENT_TYPE event_type1 = (VNPE_EVENT_TYPE)mediaevent.event_type;
                    uint uid1 = mediaevent.uid;

                    // Only start and authentication failures are acted on. Other media event types
                    // fall through to the break with no effect.
                    if (event_type1 == VNPE_EVENT_TYPE.MEDIA_START_FAIL || event_type1 == VNPE_EVENT_TYPE.MEDIA_AUTHEN_FAIL)
                    {
                        TileInfo ti = TileInfos.Instance.GetTileInfoToCameraID((int)uid1);
                        if (ti == null)
                            break;

                        // Marks the tile MEDIA_FAILED, together with the camera's 1-based position
                        // in the activated list (0 if the camera is absent). This happens before
                        // the em check, so the tile state is updated even when no UI listener is
                        // attached.
                        TileInfos.Instance.SetTileInfo(ti._tileID, null, TILE_STATUS.MEDIA_FAILED, GetActiveIndexToCameraID(ti._cameraID), 0);

                        if (em == null)
                            break;

                        UIEventArgs args = new UIEventArgs();
                        args.Description = UI_RESPONSE.MEDIA_ACCESS_ERROR;
                        args.Data = ti._tileID;
                        em(this, args);
                        break;
                    }
                    break;

                case EventCode.EncoderDisconnected:
                case EventCode.OfflineServerDisconnected:
                    // Disconnect and connect are each handled only when they change the current
                    // _IsConnect state, so repeated notifications do not run procDisconnect or
                    // procConnect again.
                    if (_IsConnect == false) return;
                    procDisconnect();
                    break;
                case EventCode.EncoderConnected:
                case EventCode.OfflineServerConnected:
                    if (_IsConnect == true) return;
                    procConnect();
                    break;

                case DataMan.Enumerations.EventCode.Control_CameraAreaZoom:
                    {
                        VNP_DEVICE_EVENT deviceEvent = e.Data as VNP_DEVICE_EVENT;
                        // The event status is passed to the UI as a string in Cmd, and the tile id
                        // is passed in Data.
                        string alarm_status = deviceEvent.event_status.ToString();
                        uint cidUid = deviceEvent.uid;
                        TileInfo tLTileinfo = TileInfos.Instance.GetTileInfoToCameraID((int)cidUid);
                        if (tLTileinfo != null)
                        {
                            UIEventArgs rArgs = new UIEventArgs();
                            rArgs.Description = UI_RESPONSE.DeviceAreaZoomEvent;
                            rArgs.Data = tLTileinfo._tileID;
                            rArgs.Cmd = alarm_status;
                            em(this, rArgs);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Entry point for replies to earlier requests. Media replies are matched to tiles through
        /// IsSeq(e.Seq); search replies are matched through the search counters or
        /// TimeSearchSeqList.
        /// </summary>
        public void dm_Response(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            switch (e.ResponseCode)
            {
                case ResponseCode.HeartbeatResponse:
                    // Heartbeat replies have no further effect here, whether or not the offline
                    // logout case returns early.
                    if (e.Command == (int)BaseCommand.OFFLINE_LOGOUT && _IsConnect == false) return;
                    break;

                case ResponseCode.MediaOpenResponseOk:
                    MediaItem mediaitemok = (MediaItem)e.Data;

                    // Tiles are scanned from 1 to 9 for the one that sent this request. The return
                    // after the first match means only one tile is marked as running.
                    for (int tileID = 1; tileID <= 9; tileID++)
                    {
                        TileInfo ti = TileInfos.Instance.GetTileInfoToTileID(tileID);

                        if ((ti != null) && ti.IsSeq(e.Seq))
                        {
                            // _isRunning is indexed from zero, so tile 1 uses slot 0.
                            _isRunning[ti._tileID - 1] = true;
                            ti._mediaSessionID = mediaitemok._mediaID;
                            ti.OnReponse(TILE_RESPONSECODE.MEDIAOPEN_OK);
                            return;
                        }
                    }

                    break;


                case ResponseCode.MediaOpenResponseFailed:
                    MediaItem mediaitemfailed = (MediaItem)e.Data;

                    // Unlike the success case there is no return, so every tile whose IsSeq
                    // matches is reset and reported.
                    for (int tileID = 1; tileID <= 9; tileID++)
                    {
                        TileInfo ti = TileInfos.Instance.GetTileInfoToTileID(tileID);

                        if ((ti != null) && ti.IsSeq(e.Seq))
                        {
                            _isRunning[ti._tileID - 1] = false;
                            // The tile's stream buffer is cleared as it is marked not running, so
                            // no old data stays in that tile.
                            ClearStreamBuffer(ti._tileID);
                            ti._mediaSessionID = mediaitemfailed._mediaID;
                            ti.OnReponse(TILE_RESPONSECODE.MEDIAOPEN_FAILED);

                            bool isSendEvent = true;

                            // In live mode, a current user without bit 1 in func_permission gets
                            // isSendEvent false. If the user cannot be found, the flag stays true.
                            if (_mode == UI_MODE.LIVE)
                            {
                                VNP_USER pUser = dm.GetObject((int)VNPE_UNIT_STATUS.USER, _useruid) as VNP_USER;
                                if ((pUser != null) && ((pUser.func_permission & 1) == 0))
                                {
                                    isSendEvent = false;
                                }
                            }

                            if (em != null)
                            {
                                UIEventArgs args = new UIEventArgs();
                                args.Description = UI_RESPONSE.MEDIAOPEN_FAILED;
                                // The UI event is always raised when em is set; the UI receives
                                // isSendEvent next to the tile id and decides with it.
                                args.Data = new object[] { ti._tileID, isSendEvent };
                                args.ResponseCode = e.ResponseCode;
                                args.SubDescription = e.Description;
                                em(this, args);
                            }
                        }
                    }

                    break;

                case ResponseCode.MediaCloseResponseOk:
                    MediaItem mediaitemcloseok = (MediaItem)e.Data;

                    // Close replies are passed to every tile whose sequence matches, not just the
                    // first.
                    for (int tileID = 1; tileID <= 9; tileID++)
                    {
                        TileInfo ti = TileInfos.Instance.GetTileInfoToTileID(tileID);

                        if ((ti != null) && ti.IsSeq(e.Seq))
                        {
                            ti.OnReponse(TILE_RESPONSECODE.MEDIACLOSE_OK);
                        }
                    }
                    break;

                case ResponseCode.MediaCloseResponseFailed:
                    MediaItem mediaitemclosefailed = (MediaItem)e.Data;

                    for (int tileID = 1; tileID <= 9; tileID++)
                    {
                        TileInfo ti = TileInfos.Instance.GetTileInfoToTileID(tileID);

                        if ((ti != null) && ti.IsSeq(e.Seq))
                        {
                            ti.OnReponse(TILE_RESPONSECODE.MEDIACLOSE_FAILED);
                        }
                    }
                    break;

                // Builds a combined day-search result from one reply per camera. Each reply's
                // buffer only sets entries to 1 and never clears them, so the result is the union
                // across cameras. SearchMonthRecordDateTimeData is reset to 31 entries after each
                // report, so the reply buffer must not be longer than that.
                case ResponseCode.MediaGetEventsResponseOk:
                    {
                        timer.ResponeTimerStop();

                        byte[] dataBuffer = (byte[])e.Data;

                        for (int i = 0; i < dataBuffer.Length; i++)
                        {
                            if (dataBuffer[i] == 1)
                            {
                                // The flag records that at least one day has data. Without it the
                                // report sends null instead of an array of zeros.
                                IsRecordDateTimeData = 1;
                                SearchMonthRecordDateTimeData[i] = dataBuffer[i];
                            }
                        }

                        // While more replies are expected, the counter is increased and the
                        // handler returns without reporting. For example, with
                        // SearchCameraListCurrentCount 2, the first reply takes the count from 0
                        // to 1 and the second takes it to 2; only a reply that finds the count at
                        // 2 reports.
                        if (SearchCurrentCount < SearchCameraListCurrentCount)
                        {
                            SearchCurrentCount++;
                            // A single one-shot timer is started with the first pending reply. If
                            // the remaining replies do not arrive within 5000 ms, it reports
                            // whatever has been gathered so far.
                            if (endtimer == null)
                            {
                                // The callback runs on a thread-pool thread. It stops and disposes
                                // the timer first, and then repeats the same reset-and-report
                                // steps as the normal completion path below.
                                endtimer = new System.Threading.Timer(new TimerCallback(delegate(object sender)
                                {
                                    endtimer.Change(Timeout.Infinite, Timeout.Infinite);
                                    endtimer.Dispose();
                                    endtimer = null;

                                    UIEventArgs timeoutArgs = new UIEventArgs();
                                    timeoutArgs.Description = UI_RESPONSE.DAYSEARCH_OK;
                                    SearchCurrentCount = 0;
                                    if (IsRecordDateTimeData == 1)
                                        timeoutArgs.Data = SearchMonthRecordDateTimeData;
                                    else if (IsRecordDateTimeData == 0)
                                        timeoutArgs.Data = null;

                                    SearchMonthRecordDateTimeData = new byte[31];
                                    IsRecordDateTimeData = 0;
                                    if (em != null)
                                        em(this, timeoutArgs);
                                }));
                                endtimer.Change(5000, Timeout.Infinite);
                            }
                            return;
                        }

                        // The last reply arrived in time, so the pending timer is cancelled.
                        // Otherwise it would later send a second DAYSEARCH_OK.
                        if (endtimer != null)
                        {
                            endtimer.Change(Timeout.Infinite, Timeout.Infinite);
                            endtimer.Dispose();
                            endtimer = null;
                        }

                        UIEventArgs daySearchArgs = new UIEventArgs();
                        daySearchArgs.Description = UI_RESPONSE.DAYSEARCH_OK;
                        // The counter, buffer and flag are reset before the UI is notified, so the
                        // next search starts from an empty state.
                        SearchCurrentCount = 0;
                        if (IsRecordDateTimeData == 1)
                            daySearchArgs.Data = SearchMonthRecordDateTimeData;
                        else if (IsRecordDateTimeData == 0)
                            daySearchArgs.Data = null;

                        SearchMonthRecordDateTimeData = new byte[31];
                        IsRecordDateTimeData = 0;
                        if (em != null)
                            em(this, daySearchArgs);
                    }
                    break;

                case ResponseCode.MediaSearchRecordResponseOk:
                    // Only replies whose sequence is still pending in TimeSearchSeqList are
                    // applied. Replies for searches no longer in the list are ignored.
                    foreach (int OldListDeQueueSeq in TimeSearchSeqList)
                    {
                        if (OldListDeQueueSeq == e.Seq)
                        {
                            timer.ResponeTimerStop();
                            SetRecordTimeLineList((List<VNP_RESULT_TIME>)e.Data);
                            TimeSearchSeqList.Remove(OldListDeQueueSeq);
                            // The break right after Remove stops the foreach. Continuing to
                            // enumerate a List after changing it would throw.
                            break;
                        }
                    }
                    break;

                case ResponseCode.PTZGetListOk:
                    // For the V3 list type, preset names and indices are returned as two parallel
                    // arrays. A preset with a null name leaves a null entry at its position, and
                    // each index is truncated to a byte.
                    if (e.SubCommand == (int)PTZGETLIST_TYPE.V3_LIST)
                    {
                        VNP_PTZ_LIST vpl = e.Data as VNP_PTZ_LIST;
                        List<VNP_PTZ_UNIT> list = vpl.list;
                        string[] pre_list = new string[vpl.list.Count];
                        byte[] index_list = new byte[vpl.list.Count];
                        for (int i = 0; i < vpl.list.Count; i++)
                        {
                            if (list[i].name != null)
                            {
                                pre_list[i] = list[i].name;
                            }
                            index_list[i] = (byte)list[i].index;
                        }
                        UIEventArgs rArgs = new UIEventArgs();
                        rArgs.Description = UI_RESPONSE.Preset_OK;
                        rArgs.Data = pre_list;
                        rArgs.Cmd = index_list;
                        if (em != null)
                            em(this, rArgs);
                    }
                    else
                    {
                        // For any other list type, the preset list is requested again for the
                        // camera of the selected tile, using a new sequence number.
                        uint uid = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;
                        dm.RequestPreset((int)VNPE_UNIT_STATUS.CAMERA, uid, (byte)VNPE_BASE_COMMAND_SUBTYPE.PTZGET_SUBTYPE_LIST, 0, "", Seq.Increment());
                    }
                    break;

                case ResponseCode.OverlapGetTrackResponseOk:
                    // Both success and failure replies for overlap tracks go to
                    // SetOverlapTrackNumList with the full event, so that method tells them apart.
                    SetOverlapTrackNumList(e, (VNP_OVERLAP_TRACK)e.Data);
                    break;

                case ResponseCode.PTZSetPresetResponseOk:
                    UIEventArgs rArgs137 = new UIEventArgs();
                    // A successful set-preset reply is reported to the UI as Preset_Duplicated.
                    rArgs137.Description = UI_RESPONSE.Preset_Duplicated;
                    if (em != null)
                        em(this, rArgs137);
                    break;

                case ResponseCode.OverlapGetTrackResponseFailed:
                    SetOverlapTrackNumList(e, (VNP_OVERLAP_TRACK)e.Data);
                    break;
            }
        }

        /// <summary>
        /// Returns the camera's 1-based position in GetAllActivatedCameras, or 0 if it is absent,
        /// under _thisLock. For example, with activated uids 5, 9 and 12, camera 9 gives 2.
        /// </summary>
        private int GetActiveIndexToCameraID(int CameraID)
        {
            lock (_thisLock)
            {
                int i = 1;
                List<VNP_BASE_UNIT> listActiveCamera = GetAllActivatedCameras();
                foreach (VNP_CAMERA camera in listActiveCamera)
                {
                    if (camera.uid == CameraID)
                    {
                        return i;
                    }
                    i++;
                }
            }
            return 0;
        }

        private VNP_CAMERA GetCameraInfoToCameraID(int cameraID) {

            lock (_thisLock) {
                List<VNP_BASE_UNIT> listActiveCamera = GetAllActivatedCameras();
                foreach (VNP_CAMERA camera in listActiveCamera) {
                    if (camera.uid == cameraID) {
                        return camera;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The reverse of GetActiveIndexToCameraID. Index is 1-based, so 0, a negative value or a
        /// value past the list count returns null.
        /// </summary>
        private VNP_CAMERA GetCameraInfoToTreeIndex(int Index)
        {
            lock (_thisLock)
            {
                int i = 1;
                List<VNP_BASE_UNIT> listActiveCamera = GetAllActivatedCameras();
                foreach (VNP_CAMERA camera in listActiveCamera)
                {
                    if (i == Index)
                    {
                        return camera;
                    }
                    i++;
                }
            }
            return null;
        }

        /// <summary>
        /// Converts the first matching camera's name bytes to a string. An unknown id gives an
        /// empty string rather than null.
        /// </summary>
        private string GetCameraNameToCameraID(int CameraID)
        {
            lock (_thisLock)
            {
                List<VNP_BASE_UNIT> listActiveCamera = GetAllActivatedCameras();
                foreach (VNP_CAMERA camera in listActiveCamera)
                {
                    if (camera.uid == CameraID)
                    {
                        return ObjectByteArrayConverter.ByteArrayToString(camera.name);
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the uid of the first activated camera whose name matches, ignoring case under
        /// the current culture. The result is 0 when nothing matches, so a camera whose uid is 0
        /// cannot be told apart from a miss.
        /// </summary>
        private uint GetCameraIDByCameraName(string name)
        {
            List<VNP_BASE_UNIT> listBase = GetAllActivatedCameras();
            foreach (VNP_CAMERA cam in listBase)
            {
                string dstName = ObjectByteArrayConverter.ByteArrayToString(cam.name);
                if (String.Compare(name, dstName, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return cam.uid;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the uid of the first activated camera whose oid ArraysEqual reports equal to the
        /// given bytes, or 0 when none matches.
        /// </summary>
        private uint GetCameraIDByCameraOid(byte[] name)
        {
            List<VNP_BASE_UNIT> list = GetAllActivatedCameras();
            foreach (VNP_CAMERA cam in list)
            {
                if (ArraysEqual(cam.oid, name) == true)
                {
                    return cam.uid;
                }
            }
            return 0;
        }
    }
}
