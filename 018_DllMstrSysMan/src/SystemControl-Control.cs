/*
 * Handles camera configuration requests for the master system manager: remote-backup schedule,
 * linked alarm inputs and event duration, recording disk, per-storage camera activation, and
 * video-info updates. The update handlers look up each requested camera in the object list and
 * compare it with the request. Changed cameras are written to the database and then back to the
 * object list, then sent to clients as a status-changed event and forwarded to a storage server
 * through RequestToRemoting. When nothing changed, the request's data is replaced with the current
 * cameras and the no-change result code is set, while the method still returns success.
 * UpdateCameraScheduleRemoteBackup and UpdateCameraDisk do this while holding lockRecord.
 * Activation keeps a per-device count of active cameras, and OnUpdateCameraActivate uses that
 * count to connect or disconnect devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommonLib;
using NiwLib;
using CommonLib.Units;
using CommonLib.Control;

namespace DllMstrSysMan
{
	/// <summary>
	/// SytemControl.cs에 대한 요약 설명입니다.
	/// </summary>
	partial class SystemControl
	{
        /// <summary>
        /// Edits the camera object returned by GetUnitFromObjlist directly, not a Copy as
        /// UpdateCameraEvent and UpdateCameraDisk do. For each camera whose remote-backup schedule
        /// UID differs, the database, the object list and the local storage are updated in that
        /// order. The first failure returns at once, so cameras handled earlier in the loop stay
        /// committed and no event is sent.
        /// </summary>
        private RET_TYPE UpdateCameraScheduleRemoteBackup(RequestObj reqObj)
        {
            // The same lock is taken by UpdateCameraDisk, so these two record-related updates
            // cannot interleave.
            lock (lockRecord)
            {
                List<BaseObj> lstUpdatedCam = new List<BaseObj>();
                List<BaseObj> lstGetCam = new List<BaseObj>();

                for (int i = 0; i < reqObj.m_lstData.Count; i++)
                {
                    Camera camReq = reqObj.m_lstData[i] as Camera;
                    Camera cam = GetUnitFromObjlist(camReq.m_nUID) as Camera;
                    // Every requested camera is collected here, changed or not, so the requester
                    // can be answered with current values when nothing changed.
                    lstGetCam.Add(cam);

                    if (cam.m_nScheduleRemoteBackupUID != camReq.m_nScheduleRemoteBackupUID)
                    {
                        cam.m_nScheduleRemoteBackupUID = camReq.m_nScheduleRemoteBackupUID;

                        // The database is written before the object list, so a database failure
                        // stops the method before the in-memory list entry or the storage are
                        // touched.
                        if (UpdateUnitToDB(cam) != RET_TYPE.RET_SUCCESS)
                        {
                            reqObj.m_nResCode = RES_CODE.DATABASE_ACCESS_FAIL;
                            return RET_TYPE.RET_FAIL;
                        }

                        if (UpdateUnitToObjlist(cam) != RET_TYPE.RET_SUCCESS)
                        {
                            reqObj.m_nResCode = RES_CODE.USER_NOT_FOUND_IN_OBJLIST;
                            return RET_TYPE.RET_FAIL;
                        }

                        // A failed storage sync returns failure without setting a result code,
                        // unlike the two steps above.
                        if (UpdateCameraScheduleRemoteBackupToStorage(cam) != RET_TYPE.RET_SUCCESS)
                        {
                            return RET_TYPE.RET_FAIL;
                        }

                        // A schedule UID of 0 means the camera has no recording schedule, so all
                        // six recording-related status bits are cleared. This runs after the
                        // database and object-list updates, so the cleared bits appear in the
                        // camera sent with the event below.
                        if (cam.m_Record.m_nScheduleUID == 0)
                        {
                            cam.SubtractUnitStatus((int)UNIT_STATUS.UNIT_STATUS_REC_PRE_EVENT);
                            cam.SubtractUnitStatus((int)UNIT_STATUS.UNIT_STATUS_REC_PRE_SCHEDULE);
                            cam.SubtractUnitStatus((int)UNIT_STATUS.UNIT_STATUS_REC_EVENT);
                            cam.SubtractUnitStatus((int)UNIT_STATUS.UNIT_STATUS_REC_ALARM);
                            cam.SubtractUnitStatus((int)UNIT_STATUS.UNIT_STATUS_REC_ARM);
                            cam.SubtractUnitStatus((int)UNIT_STATUS.UNIT_STATUS_REC_SCHEDULE);
                        }

                        lstUpdatedCam.Add(cam);
                    }
                }

                if (lstUpdatedCam.Count > 0)
                {
                    // The reply carries only the cameras that changed. Clear also empties the
                    // original request list object before the reference is replaced.
                    reqObj.m_lstData.Clear();
                    reqObj.m_lstData = lstUpdatedCam;

                    // The same list is passed both as the request's data and as the event payload,
                    // so the response and the broadcast describe the same cameras.
                    if (SendEventObjListWithResponse(reqObj, lstUpdatedCam, EVENT_TYPE.EV_UNIT_STATUS_CHANGED) != RET_TYPE.RET_SUCCESS)
                    {
                        return RET_TYPE.RET_FAIL;
                    }
                }
                else
                {
                    reqObj.m_lstData.Clear();
                    reqObj.m_lstData = lstGetCam;

                    // The no-change case still returns RET_SUCCESS, so callers must check
                    // m_nResCode to tell it apart from a real update.
                    reqObj.m_nResCode = RES_CODE.PARAMETER_NO_CHANGE_DATA_IN_REQUEST;
                    OutputDebugString(DEBUG_TYPE.ERROR, null, string.Format("##### REQ UpdateCameraScheduleRemoteBackup There is no changed camera!! $$$$$$"));
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Builds a one-camera schedule-update sync request for the local storage, with a fresh
        /// sequence ID. The param value is carried in m_nParam; UpdateCameraDisk passes 0 when a
        /// camera's recording disk is removed.
        /// </summary>
        private RET_TYPE UpdateCameraScheduleToStorage(Camera camera, int param)
        {
            RequestObj reqObj = new RequestObj();
            reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            reqObj.m_nCommand = SYNC_REQ_TYPE.SYNC_UNIT;
            reqObj.m_nSubCommand = SYNC_SUB_REQ_TYPE.SYNC_SUB_CAMERA_SCHEDULE_UPDATE;
            reqObj.m_nParam = param;
            reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            reqObj.m_lstData.Add(camera);

            if (RequestToRemoting(reqObj) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Same pattern as UpdateCameraScheduleToStorage, but with the remote-backup subcommand and
        /// no m_nParam.
        /// </summary>
        private RET_TYPE UpdateCameraScheduleRemoteBackupToStorage(Camera camera)
        {
            RequestObj reqObj = new RequestObj();
            reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            reqObj.m_nCommand = SYNC_REQ_TYPE.SYNC_UNIT;
            reqObj.m_nSubCommand = SYNC_SUB_REQ_TYPE.SYNC_SUB_CAMERA_SCHEDULE_REMOTE_BACKUP_UPDATE;
            reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            reqObj.m_lstData.Add(camera);

            if (RequestToRemoting(reqObj) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Forwards the whole request to the local storage after retargeting it there. Only the
        /// first item is inspected, and only for logging.
        /// </summary>
        private RET_TYPE UpdateVideoInfo(RequestObj reqObj)
        {
            reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;

             // The first item must be a CameraVideoInfo. If the list is empty, the indexer throws
             // before anything is sent.
             CameraVideoInfo camVideoInfo = reqObj.m_lstData[0] as CameraVideoInfo;

             OutputDebugString(DEBUG_TYPE.DEBUG_DEVICE_MSG, "UpdateVideoInfo",
                 string.Format("$$$$$ UID[{0}] ChangedType[{1}] Codec[{2}] resolution[{3}x{4}] framerate[{5}] compression[{6}] quality[{7}] $$$$$",
                 camVideoInfo.m_nUID, camVideoInfo.m_ChangedType, camVideoInfo.m_CodecType, camVideoInfo.m_Resolution.m_nWidth,
                 camVideoInfo.m_Resolution.m_nHeight, camVideoInfo.m_FrameRate/1000, camVideoInfo.m_Compression, camVideoInfo.m_Quality));

             if (RequestToRemoting(reqObj) != RET_TYPE.RET_SUCCESS)
             {
                 return RET_TYPE.RET_FAIL;
             }

            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE OnUpdateVideoInfo(RequestObj resObj)
        {
            // The rebroadcast happens only when the response's result code is not NONE. A response
            // with NONE returns success without sending anything.
            if(resObj.m_nResCode != RES_CODE.NONE)
            {
                List<BaseObj> lstVideo = new List<BaseObj>();

                for (int i = 0; i < resObj.m_lstData.Count; i++)
                {
                    CameraVideoInfo camVideoInfo = resObj.m_lstData[i] as CameraVideoInfo;

                    // The CameraVideoInfo UID is used to find a Video unit. "as" gives null when
                    // the unit is missing or is not a Video, and that null is still added to the
                    // list.
                    Video video = GetUnitFromObjlist(camVideoInfo.m_nUID) as Video;

                    lstVideo.Add(video);
                }

                if (SendObjectListEvent(lstVideo, EVENT_TYPE.EV_UNIT_STATUS_CHANGED, 0, SYNC_SUB_EVENT_TYPE.SYNC_SUB_VIDEO_INFO_GET) != RET_TYPE.RET_SUCCESS)
                {
                    resObj.m_nResCode = RES_CODE.CLIENT_SEND_FAIL;
                    return RET_TYPE.RET_FAIL;
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Stores the VideoGetInfo from the first event item on the matching Video unit, writes the
        /// unit back to the object list and broadcasts it. If no Video has that UID, nothing
        /// happens and success is returned.
        /// </summary>
        private RET_TYPE OnUpdateVideoInfoWithEvent(EventObj evtObj)
        {
            VideoGetInfo videoGetInfo = evtObj.m_lstData[0] as VideoGetInfo;
            Video video = GetUnitFromObjlist(videoGetInfo.m_nUID) as Video;

            if (video != null)
            {
                video.m_VideoGetInfo = videoGetInfo;

                if (UpdateUnitToObjlist(video) != RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_FAIL;
                }

                // The unit's own event type is set before sending, matching the value passed to
                // SendObjectEvent.
                video.m_nEventType = CommonLib.EVENT_TYPE.EV_UNIT_STATUS_CHANGED;
                if (SendObjectEvent(video, EVENT_TYPE.EV_UNIT_STATUS_CHANGED, 0, SYNC_SUB_EVENT_TYPE.SYNC_SUB_VIDEO_INFO_GET) != RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_FAIL;
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Handles the response to a camera update by requesting video info for the camera; a
        /// failure there is passed up unchanged.
        /// </summary>
        private RET_TYPE OnUpdateCamera(RequestObj resObj)
        {
            if (RequestVideoInfoOnConnect(resObj) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Does not take lockRecord. It edits a Copy of each stored camera, so the object-list
        /// instance changes only through UpdateUnitToObjlist. Only the linked alarm-input list and
        /// the event duration are taken from the request. Changed cameras go to clients and then,
        /// as a separate request with a new sequence ID, to the local storage.
        /// </summary>
        private RET_TYPE UpdateCameraEvent(RequestObj reqObj)
        {
            List<BaseObj> lstCameras = new List<BaseObj>();
            List<BaseObj> lstGetCameras = new List<BaseObj>();

            // UpdateCameraInfo 

            for (int i = 0; i < reqObj.m_lstData.Count; i++)
            {
                Camera reqCam = reqObj.m_lstData[i] as Camera;
                Camera getCam = GetUnitFromObjlist(reqCam.m_nUID) as Camera;

                // A copy is made for every camera, but the original getCam goes into the no-change
                // reply list.
                Camera copyCam = getCam.Copy();
                lstGetCameras.Add(getCam);

                if (IsChangedCameraEvent(reqCam, getCam))
                {
                    /// arm event 
                    copyCam.m_lstLinkedAlarmInUID.Clear();
                    // The list contents are rebuilt item by item rather than replaced by the
                    // request's list reference, so copyCam does not end up holding the request's
                    // list object.
                    foreach (uint alarmIn in reqCam.m_lstLinkedAlarmInUID)
                    {
                        copyCam.m_lstLinkedAlarmInUID.Add(alarmIn);
                    }

                    copyCam.m_nEventDuration = reqCam.m_nEventDuration;
                    
                    if (UpdateUnitToDB(copyCam) != RET_TYPE.RET_SUCCESS)
                    {
                        reqObj.m_nResCode = RES_CODE.DATABASE_ACCESS_FAIL;
                        return RET_TYPE.RET_FAIL;
                    }

                    if (UpdateUnitToObjlist(copyCam) != RET_TYPE.RET_SUCCESS)
                    {
                        reqObj.m_nResCode = RES_CODE.USER_NOT_FOUND_IN_OBJLIST;
                        return RET_TYPE.RET_FAIL;
                    }

                    lstCameras.Add(copyCam);             
                }
            }

            // Send Event
            if (lstCameras.Count > 0)
            {
                reqObj.m_lstData.Clear();
                reqObj.m_lstData = lstCameras;

                // If this send fails, the method returns before the storage request below, so the
                // storage is not told about changes already saved to the database.
                if (SendEventObjListWithResponse(reqObj, lstCameras, EVENT_TYPE.EV_UNIT_STATUS_CHANGED) != RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_FAIL;
                }
            }
            else
            {
                reqObj.m_lstData.Clear();
                reqObj.m_lstData = lstGetCameras;

                reqObj.m_nResCode = RES_CODE.PARAMETER_NO_CHANGE_DATA_IN_REQUEST;      
                OutputDebugString(DEBUG_TYPE.ERROR, null, string.Format("##### REQ UpdateCameraEvent There is no changed camera!! $$$$$$"));
            }

            // Send Event to Storage
            if (lstCameras.Count > 0)
            {
                // The storage request reuses the client's command and subcommand, but gets its own
                // sequence ID. It shares the lstCameras list object with reqObj.m_lstData.
                RequestObj reqStorageObj = new RequestObj();
                reqStorageObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                reqStorageObj.m_nCommand = reqObj.m_nCommand;
                reqStorageObj.m_nSubCommand = reqObj.m_nSubCommand;

                reqStorageObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                reqStorageObj.m_lstData = lstCameras;

                if (RequestToRemoting(reqStorageObj) != RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_FAIL;
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Returns true when the event duration differs, the alarm-input counts differ, or some
        /// requested alarm-input UID is not found in the stored list. Order does not matter: {1,2}
        /// against {2,1} is reported unchanged.
        /// </summary>
        private bool IsChangedCameraEvent(Camera reqCam, Camera cam)
        {
            if (reqCam.m_nEventDuration != cam.m_nEventDuration)
            {
                return true;
            }

            if (reqCam.m_lstLinkedAlarmInUID.Count != cam.m_lstLinkedAlarmInUID.Count)
            {
                return true;
            }

            // linkedCount starts at the request's count and drops by one for each requested UID
            // found anywhere in the stored list. Duplicates are matched independently: request
            // {1,2,2} against stored {1,2,3} gives equal counts, then 3−3 = 0, so the result is
            // false.
            int linkedCount = reqCam.m_lstLinkedAlarmInUID.Count;
            foreach (uint reqUID in reqCam.m_lstLinkedAlarmInUID)
            {
                foreach (uint camUID in cam.m_lstLinkedAlarmInUID)
                {
                    if (reqUID == camUID)
                    {
                        linkedCount--;
                        break;
                    }
                }
            }

            if (linkedCount != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs under lockRecord on copies of the stored cameras. Requested UIDs not found in the
        /// object list are skipped silently and appear in neither reply list. Only a change of
        /// m_RecDisk counts as a change.
        /// </summary>
        private RET_TYPE UpdateCameraDisk(RequestObj reqObj)
        {
            lock(lockRecord)
            {
                List<BaseObj> lstCameras = new List<BaseObj>();
                List<BaseObj> lstGetCameras = new List<BaseObj>();

                // UpdateCameraInfo 
                for (int i = 0; i < reqObj.m_lstData.Count; i++)
                {
                    Camera reqCam = reqObj.m_lstData[i] as Camera;
                    Camera getCam = GetUnitFromObjlist(reqCam.m_nUID) as Camera;

                    if (getCam != null)
                    {
                        Camera copyCam = getCam.Copy();

                        lstGetCameras.Add(getCam);

                        if (copyCam.m_Record.m_RecDisk != reqCam.m_Record.m_RecDisk)
                        {
                            copyCam.m_Record.m_RecDisk = reqCam.m_Record.m_RecDisk;

                            // Example: a camera moved from a drive to DRIVE_INDEX_NONE loses both
                            // its schedule UID and its removed-schedule UID (set to 0). After the
                            // database and object-list writes, the storage then gets a schedule
                            // update with param 0.
                            if (copyCam.m_Record.m_RecDisk == DRIVE_INDEX.DRIVE_INDEX_NONE)
                            {
                                copyCam.m_Record.m_nScheduleUID = 0;
                                copyCam.m_Record.m_nRemovedScheduleUID = 0;
                            }

                            if (UpdateUnitToDB(copyCam) != RET_TYPE.RET_SUCCESS)
                            {
                                reqObj.m_nResCode = RES_CODE.DATABASE_ACCESS_FAIL;
                                return RET_TYPE.RET_FAIL;
                            }

                            if (UpdateUnitToObjlist(copyCam) != RET_TYPE.RET_SUCCESS)
                            {
                                reqObj.m_nResCode = RES_CODE.USER_NOT_FOUND_IN_OBJLIST;
                                return RET_TYPE.RET_FAIL;
                            }

                            // The schedule-clear sync is sent only after the camera is committed
                            // locally. If it fails, the method returns without the client event or
                            // the storage disk update below.
                            if(copyCam.m_Record.m_RecDisk == DRIVE_INDEX.DRIVE_INDEX_NONE)
                            {
                                if (UpdateCameraScheduleToStorage(copyCam, 0) != RET_TYPE.RET_SUCCESS)
                                {
                                    return RET_TYPE.RET_FAIL;
                                }
                            }

                            lstCameras.Add(copyCam);
                            // Logged at ERROR level for every changed camera, with both the
                            // requested disk and the disk currently recording.
                            OutputDebugString(DEBUG_TYPE.ERROR, "UpdateCameraDisk",
                                string.Format("req seq[{0}] cmd[{1}] sub_cmd[{2}] name[{3}] status[{4}] recDisk[{5}] currRecDisk[{6}]", reqObj.m_nSeqID, reqObj.m_nCommand, reqObj.m_nSubCommand,
                                copyCam.m_strName, copyCam.m_nStatus, copyCam.m_Record.m_RecDisk, copyCam.m_Record.m_CurrRecDisk));
                        }
                    }
                }

                // Send Event
                if (lstCameras.Count > 0)
                {
                    reqObj.m_lstData.Clear();
                    reqObj.m_lstData = lstCameras;

                    if (SendEventObjListWithResponse(reqObj, lstCameras, EVENT_TYPE.EV_UNIT_STATUS_CHANGED) != RET_TYPE.RET_SUCCESS)
                    {
                        return RET_TYPE.RET_FAIL;
                    }
                }
                else
                {
                    reqObj.m_lstData.Clear();
                    reqObj.m_lstData = lstGetCameras;

                    reqObj.m_nResCode = RES_CODE.PARAMETER_NO_CHANGE_DATA_IN_REQUEST;
                    OutputDebugString(DEBUG_TYPE.ERROR, null, string.Format("REQ UpdateCameraDisk There is no changed camera!!"));
                }

                // Send Event to Storage
                if (lstCameras.Count > 0)
                {
                    RequestObj reqStorageObj = new RequestObj();
                    // Unlike UpdateCameraEvent, the storage request carries the client's session
                    // ID.
                    reqStorageObj.m_lSessionID = reqObj.m_lSessionID;
                    reqStorageObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                    reqStorageObj.m_nCommand = reqObj.m_nCommand;
                    reqStorageObj.m_nSubCommand = reqObj.m_nSubCommand;

                    reqStorageObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                    reqStorageObj.m_lstData = lstCameras;

                    if (RequestToRemoting(reqStorageObj) != RET_TYPE.RET_SUCCESS)
                    {
                        return RET_TYPE.RET_FAIL;
                    }
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The request's StorageServer holds m_arrActivatedCamUID, in which slot j names a camera
        /// and gives it activation index j+1. The storage must be connected, and an identical array
        /// is answered with the stored storage and no other work. Otherwise every camera in the
        /// object list is checked against the array: listed cameras are activated or re-indexed,
        /// and cameras no longer listed are deactivated. The result is saved, broadcast, used to
        /// recompute the pre-record limit and synced to storage.
        /// </summary>
        private RET_TYPE UpdateCameraActivate(RequestObj reqObj)
        {
            StorageServer storageReq = reqObj.m_lstData[0] as StorageServer;

            StorageServer updatedStorage = GetUnitFromObjlist(storageReq.m_nUID) as StorageServer;
            // Tests only the connect bit, so other status bits set alongside it do not matter.
            if ((updatedStorage.m_nStatus & (int)(UNIT_STATUS.UNIT_STATUS_CONNECT)) != (int)UNIT_STATUS.UNIT_STATUS_CONNECT)
            {
                reqObj.m_nResCode = RES_CODE.PARAMETER_INVALID_NOT_CONNECT_UNIT;
                return RET_TYPE.RET_FAIL;
            }

            List<Unit> lstAllCamera = new List<Unit>();
            GetUnitListFromObjlist(ref lstAllCamera, UNIT_TYPE.CAMERA);

            if (!IsChangeCameraActivate(storageReq))
            {
                reqObj.m_lstData.Clear();
                reqObj.m_lstData.Add(updatedStorage);
                return RET_TYPE.RET_SUCCESS;
            }

            // The stored storage takes the request's array reference, not a copy of its elements.
            updatedStorage.m_arrActivatedCamUID = storageReq.m_arrActivatedCamUID;

            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(updatedStorage);

            List<BaseObj> lstEventCamera = new List<BaseObj>();
            List<Unit> lstDeactivatedCam = new List<Unit>();

            bool isActivated = false;
            for (int i = 0; i < lstAllCamera.Count; i++)
            {
                Camera cam = lstAllCamera[i] as Camera;
                Device device = GetParentPFromObjlist(cam.m_nUID) as Device;
                               
                // Exactly 128 slots are scanned, so the request array must have at least 128
                // entries. A UID of 0 in a slot matches no camera unless a camera has UID 0.
                for (int j = 0; j < 128; j++)
                {
                    if (cam.m_nUID == storageReq.m_arrActivatedCamUID[j])
                    {
                        // if not activated or changed index
                        if (cam.m_bActivated == 0 || cam.m_nActivationIndex != (j+1))
                        {
                            if (cam.m_bActivated == 0)
                            {
                                device.m_nActivateCameraCount++;
                                OutputDebugString(DEBUG_TYPE.ERROR, null, string.Format("&&&&&&&&&& Camera Activate Name[{0}] Status[{1}] &&&&&&&&&&", cam.m_strName, cam.m_nStatus));
                            }

                            cam.m_bActivated = 1;
                            cam.m_nActivationIndex = j + 1;
                            cam.AddUnitStatus((int)UNIT_STATUS.UNIT_STATUS_ACTIVATED);
                        }

                        isActivated = true;
                        // Listed cameras are added to the event list even when their activation
                        // state and index are unchanged.
                        lstEventCamera.Add(cam);
                        break;
                    }
                }

                // Only cameras that were activated and are no longer listed are deactivated. This
                // clears their activation index, recording schedule and disk, remote-backup
                // schedule, and removed schedule and disk.
                if (!isActivated && cam.m_bActivated == 1)
                {
                    cam.m_bActivated = 0;
                    cam.m_nActivationIndex = 0;
                    cam.m_Record.m_nScheduleUID = 0;
                    cam.m_Record.m_RecDisk = DRIVE_INDEX.DRIVE_INDEX_NONE;
                    cam.m_nScheduleRemoteBackupUID = 0;
                    cam.m_Record.m_nRemovedScheduleUID = 0;
                    cam.m_Record.m_RemovedRecDisk = DRIVE_INDEX.DRIVE_INDEX_NONE;

                    RemoveCameraInEmail(cam.m_nUID);

                    // An external device's count is reset to 0, while other device types are
                    // decremented by one per deactivated camera.
                    if (device.m_nType == UNIT_TYPE.EXTERNAL_DEVICE)
                    {
                        device.m_nActivateCameraCount = 0;
                    }
                    else
                    {
                        device.m_nActivateCameraCount--;
                    }

                    lstEventCamera.Add(cam);
                    lstDeactivatedCam.Add(cam);
                    OutputDebugString(DEBUG_TYPE.ERROR, null, string.Format("&&&&&&&&&& Camera Deactivate Name[{0}] Status[{1}] ActCamCount[{2}] &&&&&&&&&&", cam.m_strName, cam.m_nStatus, device.m_nActivateCameraCount));
                }
                // Reset for the next camera, because the flag is declared outside the loop.
                isActivated = false;
            }

            if (lstDeactivatedCam.Count > 0)
            {
                RemoveCamerasInBackupSchedule(lstDeactivatedCam);

                List<BaseObj> lstDisconnectedDevice = new List<BaseObj>();
                Device device;

                foreach (Unit deactivatedCam in lstDeactivatedCam)
                {
                    device = GetParentPFromObjlist(deactivatedCam.m_nUID) as Device;

                    // Only deactivated cameras whose parent device still has active cameras get
                    // the camera-deactivated event. A device whose count reached 0 is not covered
                    // by this event.
                    if (device.m_nActivateCameraCount != 0)
                    {
                        deactivatedCam.m_nEventType = EVENT_TYPE.EV_UNIT_STATUS_CHANGED;
                        lstDisconnectedDevice.Add(deactivatedCam);
                    }
                }

                if (lstDisconnectedDevice.Count > 0)
                {
                    if (SendObjectListEvent(lstDisconnectedDevice, EVENT_TYPE.EV_UNIT_STATUS_CHANGED, 0,
                            SYNC_SUB_EVENT_TYPE.SYNC_SUB_CAMERA_DEACTIVATED) != RET_TYPE.RET_SUCCESS)
                    {
                        // A failed send here is only logged, and the activation continues.
                        OutputDebugString(DEBUG_TYPE.ERROR, null, string.Format("!!!!! SendObjectEvent Deactivated CameraList Count[{0}] !!!!!", lstDisconnectedDevice.Count));
                    }
                }
            }

            // reqObj now holds the updated storage followed by every event camera, and this whole
            // list is saved through OnUpdateSimpleUnitWithoutEvent.
            reqObj.m_lstData.AddRange(lstEventCamera);

            if (OnUpdateSimpleUnitWithoutEvent(reqObj) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            OutputDebugString(DEBUG_TYPE.DEBUG_DEVICE_MSG, "GetActivatedCameraInfo-UpdateCameraActivate", "");
            GetActivatedCameraInfo(updatedStorage);

            // Runs after GetActivatedCameraInfo. The storage is synced with its new maximum only
            // if the value changed, and only after the storage event below is sent.
            bool isChange = UpdateCameraPreRecordingTime(updatedStorage.m_nUID);


            updatedStorage.m_nEventType = EVENT_TYPE.EV_UNIT_STATUS_CHANGED;
            if (SendObjectEvent(updatedStorage, EVENT_TYPE.EV_UNIT_STATUS_CHANGED, 0, SYNC_SUB_EVENT_TYPE.SYNC_SUB_CAMERA_ACTIVATED) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            if(isChange)
            {
                if(UpdateStorageMaxPreRecTimeToStorage(updatedStorage) != RET_TYPE.RET_SUCCESS) // 동기화
                {
                    return RET_TYPE.RET_FAIL;
                }
            }

            RequestObj storageReqObj = new RequestObj();
            storageReqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            storageReqObj.m_nCommand = SYNC_REQ_TYPE.SYNC_UNIT;
            storageReqObj.m_nSubCommand = SYNC_SUB_REQ_TYPE.SYNC_SUB_CAMERA_ACTIVATED;
            // This request targets reqObj's storage UID instead of the local storage used by the
            // other sync requests in this file.
            storageReqObj.m_nStorageUID = reqObj.m_nStorageUID;
            storageReqObj.m_lstData = lstEventCamera;

            if (RequestToRemoting(storageReqObj) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            reqObj.m_lstData.Clear();
            // The requester gets only the updated storage. The camera list went to the storage
            // request above.
            reqObj.m_lstData.Add(updatedStorage);

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Replaces the group's authorized-camera list with the UIDs of all cameras now in the
        /// object list, so cameras removed from the object list also drop out.
        /// </summary>
        private void AddAllCamToUserGroup(User ug)
        {
            List<Unit> lstAllCams = new List<Unit>();

            GetUnitListFromObjlist(ref lstAllCams, UNIT_TYPE.CAMERA);

            ug.m_lstAuthCameraUID.Clear();
            foreach (Camera cam in lstAllCams)
            {
                ug.m_lstAuthCameraUID.Add(cam.m_nUID);
            }
        }

        /// <summary>
        /// For each user group, removes the UIDs of deleted cameras from its authorized list. The
        /// group is then saved and broadcast, and the first database or send failure ends the
        /// method.
        /// </summary>
        private RET_TYPE SubtractAuthCamFromUserGroups(List<BaseObj> lstObj)
        {
            bool isChanged = false;

            List<Unit> lstUserGroup = new List<Unit>();
            GetUnitListFromObjlist(ref lstUserGroup, UNIT_TYPE.USERGROUP);

            for (int i = 0; i < lstUserGroup.Count; i++)
            {
                User ug = lstUserGroup[i] as User;

                foreach (BaseObj objDeleted in lstObj)
                {
                    // Exact type comparison: only objects whose runtime type is Camera are
                    // matched, not types derived from it.
                    if (objDeleted.GetType() == typeof(Camera))
                    {
                        // List.Remove deletes only the first match and returns true only if
                        // something was removed.
                        if (ug.m_lstAuthCameraUID.Remove(((Unit)objDeleted).m_nUID))
                        {
                            isChanged = true;
                        }
                    }
                }

                if (isChanged)
                {
                    List<BaseObj> lstObjSend = new List<BaseObj>();
                    if (UpdateUnitToDB(ug) != RET_TYPE.RET_SUCCESS)
                    {
                        return RET_TYPE.RET_FAIL;
                    }

                    ug.m_nEventType = CommonLib.EVENT_TYPE.EV_UNIT_STATUS_CHANGED;
                    lstObjSend.Add(ug);

                    if (SendObjectListEvent(lstObjSend, EVENT_TYPE.EV_UNIT_STATUS_CHANGED, 0, SYNC_SUB_EVENT_TYPE.SYNC_SUB_ALL_CAMERA_FOR_PUBLIC_AUTH_CHANGED) != RET_TYPE.RET_SUCCESS)
                    {
                        return RET_TYPE.RET_FAIL;
                    }
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Compares the stored and requested activation arrays slot by slot, over the stored
        /// array's length. Returns false when the storage is not in the object list, so
        /// UpdateCameraActivate then answers without changing anything.
        /// </summary>
        private bool IsChangeCameraActivate(StorageServer storageReq)
        {
            StorageServer storage = GetUnitFromObjlist(storageReq.m_nUID) as StorageServer;

            if (storage != null)
            {
                for (int i = 0; i < storage.m_arrActivatedCamUID.Count(); i++)
                {
                    if (storage.m_arrActivatedCamUID[i] != storageReq.m_arrActivatedCamUID[i])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Collects the distinct parent devices of the cameras in the response, then acts on each
        /// device's active-camera count. A device with active cameras whose status is exactly
        /// SHUTDOWN is asked to reconnect. A device with no active cameras is marked shut down,
        /// broadcast, and then sent a disconnect request.
        /// </summary>
        private RET_TYPE OnUpdateCameraActivate(RequestObj reqObj)
        {
            GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID);

            bool isExist = false;
            List<Unit> lstDevice = new List<Unit>();
            // foreach casts each item to Camera, so any item of another type throws
            // InvalidCastException.
            foreach (Camera cam in reqObj.m_lstData)
            {
                isExist = false;
                Device device = GetParentPFromObjlist(cam.m_nUID) as Device;

                // Linear search by UID keeps one entry per device, even when it has several
                // cameras in the response.
                foreach(Unit unit in lstDevice)
                {
                    if (unit.m_nUID == device.m_nUID)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    lstDevice.Add(device);
                }                
            }

            List<BaseObj> lstDisconnectendDevice = new List<BaseObj>();
            foreach (Device device in lstDevice)
            {
                OutputDebugString(DEBUG_TYPE.DEBUG_DEVICE_MSG, null, string.Format("&&&&&&&&&& OnUpdateCameraActivate Device Name[{0}] Status[{1}] ActCamCount[{2}] &&&&&&&&&&", device.m_strName, device.m_nStatus, device.m_nActivateCameraCount));
                // The status test is equality, not a bit test, so a device whose status has any
                // other bit set alongside SHUTDOWN does not get a reconnect request.
                if (device.m_nActivateCameraCount > 0 && device.m_nStatus == (int)UNIT_STATUS.UNIT_STATUS_SHUTDOWN)
                {
                    RequestObj reqConnectObj = new RequestObj();
                    reqConnectObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                    reqConnectObj.m_nCommand = CLIENT_REQ_TYPE.CLIENT_DEVICE_CONTROL;
                    reqConnectObj.m_nSubCommand = CLIENT_SUB_REQ_TYPE.CLIENT_SUB_DEVICE_CONNECT;

                    // The reconnect flag is set on the device object before it is put in the
                    // connect request.
                    device.m_bReconnect = true;

                    reqConnectObj.m_lstData.Add(device);

                    OutputDebugString(DEBUG_TYPE.DEBUG_DEVICE_MSG, null, string.Format("&&&&&&&&&& Device Connect Name[{0}] Status[{1}] SeqNum[{2}] &&&&&&&&&&", device.m_strName, device.m_nStatus, reqConnectObj.m_nSeqID));
                    ConnectToDevice(reqConnectObj);  
                }
                else if(device.m_nActivateCameraCount == 0)
                {
                    device.SetUnitStatus((int)UNIT_STATUS.UNIT_STATUS_SHUTDOWN);
                    device.m_nEventType = EVENT_TYPE.EV_UNIT_STATUS_CHANGED;
                    lstDisconnectendDevice.Add(device);                   
                }
            }

            if (lstDisconnectendDevice.Count > 0)
            {
                // Clients are told about the shutdown status before the disconnect requests go
                // out. If that send fails, no disconnect is requested.
                if (SendObjectListEvent(lstDisconnectendDevice, EVENT_TYPE.EV_UNIT_STATUS_CHANGED, 0,
                        SYNC_SUB_EVENT_TYPE.SYNC_SUB_DEVICE_CONTROL_CONNECT_STATUS) != RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_FAIL;
                }

                foreach (Device device in lstDisconnectendDevice)
                {
                    RequestObj reqDisconnectObj = new RequestObj();
                    reqDisconnectObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                    // Disconnect uses the same ConnectToDevice path as connect, told apart only by
                    // the command value.
                    reqDisconnectObj.m_nCommand = CLIENT_REQ_TYPE.CLIENT_DEVICE_DISCONNECT;
                    reqDisconnectObj.m_nSubCommand = CLIENT_SUB_REQ_TYPE.CLIENT_SUB_DEVICE_CONNECT;
                    reqDisconnectObj.m_lstData.Add(device);

                    OutputDebugString(DEBUG_TYPE.DEBUG_DEVICE_MSG, null, string.Format("&&&&&&&&&& Device Disconnect Name[{0}] Status[{1}] SeqNum[{2}] &&&&&&&&&&", device.m_strName, device.m_nStatus, reqDisconnectObj.m_nSeqID));
                    ConnectToDevice(reqDisconnectObj);   
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Counts the nonzero slots in the storage's activation array and asks GetMaxPreRecordTime
        /// for the limit at that count. Example: 3 nonzero slots; if the limit is 5 and the stored
        /// maximum is 10, every camera is passed to SetCameraPreRec(5, …), the stored maximum
        /// becomes 5 and true is returned. A raised limit only updates the stored maximum.
        /// </summary>
        private bool UpdateCameraPreRecordingTime(uint storageUID)
        {
            StorageServer storage = GetUnitFromObjlist(storageUID) as StorageServer;

            int counter = 0;
            foreach(uint camUID in storage.m_arrActivatedCamUID)
            {
                if(camUID > 0)
                {
                    counter++;
                }
            }

            uint maxPreRecTime = GetMaxPreRecordTime(counter);

            if (storage.m_RecordInfo.m_nMaxPreRec > maxPreRecTime)
            {
                List<Unit> lstCamera = new List<Unit>();
                GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.CAMERA);

                // The full camera list is passed, not only cameras listed in this storage's array.
                SetCameraPreRec(maxPreRecTime, lstCamera);
            }

            // Returns true on any difference, higher or lower, so the caller syncs the storage in
            // both cases.
            if (storage.m_RecordInfo.m_nMaxPreRec != maxPreRecTime)
            {
                storage.m_RecordInfo.m_nMaxPreRec = maxPreRecTime;
                return true;
            }

            return false;
        }
    }
}
