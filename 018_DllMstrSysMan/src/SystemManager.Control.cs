/*
 * Handles a device that comes back with a new MAC address by moving everything known about its old
 * instance onto the new one. OnCreateNewMacDevice checks the request result and compares camera
 * counts. It then disconnects the new device and calls UpdateNewDeviceList. That method copies old
 * settings onto each new child unit, creates the children in the DB and the object list, and sends
 * one sync request. It then rewrites every camera UID reference in user groups, emails, the
 * storage server, schedules, backup schedules and recording folders. Old and new units are paired
 * by GetUnitIndex over m_byteOID, so all of these steps depend on the two families having matching
 * indexes.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Runtime.Remoting;
using CommonLib;
using CommonLib.Units;

namespace DllMstrSysMan
{
    internal partial class SystemControl
    {
        #region MAC
        /// <summary>
        /// Runs entirely under lockSysMan and rewrites reqObj in place, so the caller sees the
        /// changed command, sub-command and result code. m_lstData[0] must be the new Device and
        /// m_nParam2 the UID of the device it replaces.
        /// </summary>
        private void OnCreateNewMacDevice(RequestObj reqObj)
        {
            lock (lockSysMan)
            {
                // A failed result is turned into a connect-fail event trigger without touching the
                // object list or DB.
                if (reqObj.m_nResCode != RES_CODE.RES_OK)
                {
                    ((Unit)((Device)reqObj.m_lstData[0]))
                        .m_nEventType = EVENT_TYPE.EVENT_DEVICE_CONNECT_FAIL;
                    reqObj.m_nCommand = REQ_TYPE.REQ_EVENT_TRIGGER;
                    reqObj.m_nSubCommand = SUB_REQ_TYPE.REQ_DEVICE_CONNECT_FAIL;
                }
                else
                {
                    // This Device is only a carrier for the old UID; it is never stored.
                    Unit oldDevice = new Device();
                    oldDevice.m_nUID = (uint)reqObj.m_nParam2;

                    List<Unit> oldDeviceFamily = new List<Unit>();

                    GetDeviceFamilyFromObjlist(ref oldDeviceFamily, oldDevice.m_nUID);

                    // Pairing by index only works if both families have the same number of
                    // cameras, so a mismatch aborts the migration before any old data is touched.
                    if (!IsSameCameraCount(reqObj, oldDeviceFamily))
                    {
                        // The new device has already been created, so on a mismatch it is deleted
                        // again through a fresh request with its own sequence ID.
                        RequestObj deleteObj = new RequestObj();
                        deleteObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                        deleteObj.m_nCommand = REQ_TYPE.REQ_DEVICE_CHANGE;
                        deleteObj.m_nSubCommand = SUB_REQ_TYPE.REQ_DEVICE_DELETE;
                        deleteObj.m_lstData.Add(reqObj.m_lstData[0]);

                        OutputDebugString(1, null, String.Format(
                            "!!!! <CD-2-ERR> Not same camera count - Delete new Device reqSeqID[{0}] !!!!",
                            reqObj.m_nSeqID));

                        DeleteDevice(deleteObj);

                        ((Unit)((Device)reqObj.m_lstData[0]))
                            .m_nEventType = EVENT_TYPE.EVENT_DEVICE_CONNECT_FAIL;
                        reqObj.m_nCommand = REQ_TYPE.REQ_EVENT_TRIGGER;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.REQ_DEVICE_CONNECT_FAIL;
                        // The result code is overwritten so the caller can tell a model mismatch
                        // apart from an ordinary connect failure.
                        reqObj.m_nResCode = RES_CODE.RES_MANUFACTURE_MODEL_DIFFERENT;

                        return;
                    }

                    OutputDebugString(1, null, String.Format("!!!! <CD-2> Disconnect new Device UID[{0}] Name[{1}] "
                     + "reqSeqID[{2}] !!!!", ((Device)reqObj.m_lstData[0]).m_nUID,
                        ((Device)reqObj.m_lstData[0]).m_strName, reqObj.m_nSeqID));

                    // The new device is disconnected with REQ_DEVICE_REMOVE_TO_APP before its
                    // children are rebuilt.
                    DisconnetDevice(reqObj.m_lstData[0] as Device
                        , SUB_REQ_TYPE.REQ_DEVICE_REMOVE_TO_APP);

                    UpdateNewDeviceList(reqObj, oldDeviceFamily);

                    // The requestor list is emptied only on the successful migration path.
                    reqObj.m_Requestor.Clear();
                }
            }
        }

        /// <summary>
        /// Copies every data item in order with an 'as' cast, so an item that is not a Unit is
        /// added as null.
        /// </summary>
        private void GetDeviceFamilyFromReqData(ref List<Unit> newDeviceFamily, RequestObj reqObj)
        {
            foreach (BaseObj tempObj in reqObj.m_lstData)
            {
                newDeviceFamily.Add(tempObj as Unit);
            }
        }

        /// <summary>
        /// Counts UNIT_CAMERA entries on each side. Every item of m_lstData is cast to Unit,
        /// including the Device at index 0. Example: new data with a device, 2 cameras and 4 alarm
        /// inputs gives 2; an old family with 2 cameras also gives 2, so the result is true.
        /// </summary>
        private Boolean IsSameCameraCount(RequestObj reqObj, List<Unit> oldDeviceFamily)
        {
            int newCameraCount = 0, oldCameraCount = 0;

            foreach (Unit tempUnit in reqObj.m_lstData)
            {
                if (tempUnit.m_nType == UNIT_TYPE.UNIT_CAMERA)
                {
                    newCameraCount++;
                }
            }

            foreach (Unit tempUnit in oldDeviceFamily)
            {
                if (tempUnit.m_nType == UNIT_TYPE.UNIT_CAMERA)
                {
                    oldCameraCount++;
                }
            }

            if (newCameraCount != oldCameraCount)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Treats m_lstData[0] as the new device and the rest as its children, and
        /// oldDeviceFamily[0] as the old device. The steps are ordered: children are created first
        /// so they have UIDs; link UIDs are remapped; the sync request is sent; only then are
        /// outside references rewritten.
        /// </summary>
        private void UpdateNewDeviceList(RequestObj reqObj, List<Unit> oldDeviceFamily)
        {
            Device newDevice = reqObj.m_lstData[0] as Device;

            OutputDebugString(1, null, String.Format("!!!! <CD-3> Create DB and Insert ObjList new Device's children UID[{0}] Name[{1}] "
                + "reqSeqID[{2}] !!!!", newDevice.m_nUID, newDevice.m_strName, reqObj.m_nSeqID));

            // The new device inherits the old activated-camera count before any child is
            // processed.
            UpdateNewDevice(newDevice, oldDeviceFamily[0] as Device);

            // Computed once from the whole request data and given to every new camera.
            int sourceCount = this.GetDeviceVideoSourceCount(reqObj.m_lstData);

            // Each newly created camera UID is appended to this admin group's authorized list
            // inside the loop, and the group is written to the DB further down.
            User authGroup = GetUnitFromObjlist(DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID) as User;

            RequestObj controlReqObj = new RequestObj();
            controlReqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            controlReqObj.m_nStorageUID = newDevice.m_nParentPID;
            controlReqObj.m_nCommand = REQ_TYPE.REQ_CONTROL_CHANGE;
            controlReqObj.m_nSubCommand = SUB_REQ_TYPE.REQ_SYNC_MAC_DEVICE;
            // Sync request to the device's parent storage. Non-camera children are added in the
            // loop, and cameras are added later by UpdateNewCameraAfterCreateUIDS.
            controlReqObj.m_nParam = 22;

            // Holds the UID of the most recently created camera. Each video is parented to it, so
            // a video gets the camera that precedes it in m_lstData, or 0 if no camera came first.
            UInt32 cameraUID = 0;

            // Starts at 1 to skip the device itself.
            for (int i = 1; i < reqObj.m_lstData.Count; i++)
            {
                Unit newUnit = reqObj.m_lstData[i] as Unit;
                newUnit.SetUnitStatus(DEF_UNIT_STATUS.STATUS_UNIT_CONNECTED);
                if (newUnit.m_nType == UNIT_TYPE.UNIT_CAMERA)
                {
                    Camera newCamera = newUnit as Camera;
                    // Finds the old camera with the same index. It may be null, and
                    // UpdateNewCamera handles that case.
                    Camera oldCamera = GetUnitFromeDeviceFamiliy(oldDeviceFamily, UNIT_TYPE.UNIT_CAMERA,
                        GetUnitIndex(newCamera, newCamera.m_byteOID)) as Camera;

                    newCamera.m_nParentPID = newDevice.m_nUID;
                    newCamera.m_nVideoSourceCount = sourceCount;

                    UpdateNewCamera(ref newCamera, oldCamera);
                }
                else if (newUnit.m_nType == UNIT_TYPE.UNIT_ALARM_IN)
                {
                    AlarmIn newAlarmIn = newUnit as AlarmIn;
                    AlarmIn oldAlarmIn = GetUnitFromeDeviceFamiliy(oldDeviceFamily, UNIT_TYPE.UNIT_ALARM_IN,
                        GetUnitIndex(newAlarmIn, newAlarmIn.m_byteOID)) as AlarmIn;

                    newAlarmIn.m_nParentPID = newDevice.m_nUID;

                    UpdateNewAlarmIn(ref newAlarmIn, oldAlarmIn);
                }
                else if (newUnit.m_nType == UNIT_TYPE.UNIT_ALARM_OUT)
                {
                    AlarmOut newAlarmOut = newUnit as AlarmOut;
                    AlarmOut oldAlarmOut = GetUnitFromeDeviceFamiliy(oldDeviceFamily, UNIT_TYPE.UNIT_ALARM_OUT,
                        GetUnitIndex(newAlarmOut, newAlarmOut.m_byteOID)) as AlarmOut;

                    newAlarmOut.m_nParentPID = newDevice.m_nUID;

                    UpdateNewAlarmOut(ref newAlarmOut, oldAlarmOut);
                }
                else if (newUnit.m_nType == UNIT_TYPE.UNIT_VIDEO)
                {
                    Video newVideo = newUnit as Video;
                    Video oldVideo = GetUnitFromeDeviceFamiliy(oldDeviceFamily, UNIT_TYPE.UNIT_VIDEO,
                        GetUnitIndex(newVideo, newVideo.m_byteOID)) as Video;

                    // Uses the last camera's UID, not the device UID as the other unit types do.
                    newVideo.m_nParentPID = cameraUID;

                    UpdateNewVideo(ref newVideo, oldVideo);
                }

                // Passed by ref, and the camera UID is read only after this call, so the
                // DB-assigned UID is the one recorded in cameraUID and the admin group.
                CreateUnitToDB(ref newUnit);
                if (newUnit.m_nType == UNIT_TYPE.UNIT_CAMERA)
                {
                    cameraUID = newUnit.m_nUID;
                    authGroup.m_lstAuthCameraUID.Add(cameraUID);
                }
                // Inserted into the object list so that GetDeviceFamilyFromObjlist below can
                // return the new children.
                InsertUnitToObjlist(newUnit);

                // 메인 카메라가 아닐경우는 비즈니스 로직을 붙여서 보내야 한다.
                if (newUnit.m_nType != UNIT_TYPE.UNIT_CAMERA)
                    controlReqObj.m_lstData.Add(newUnit);
            }

            // Re-read from the object list so the family carries the UIDs assigned during
            // creation.
            List<Unit> newDeviceFamily = new List<Unit>();

            GetDeviceFamilyFromObjlist(ref newDeviceFamily, newDevice.m_nUID);
            // Update new camera's linked UIDS
            UpdateNewCameraAfterCreateUIDS(newDeviceFamily, oldDeviceFamily, ref controlReqObj);
            // Sent after the link UIDs are remapped, so the cameras in the request already point
            // at the new videos and alarm inputs.
            RequestToRemoting(controlReqObj);

            OutputDebugString(1, null, String.Format("!!!! <CD-4> Update new Device linked objs UID[{0}] Name[{1}] "
                + "reqSeqID[{2}] !!!!", newDevice.m_nUID, newDevice.m_strName, reqObj.m_nSeqID));

            // Update Old Info
            //1. Usergroup linkedlist
            UpdateUserGrouplinkedCamInfo(newDeviceFamily, oldDeviceFamily);
            //2. Email linkedlist
            UpdateEmaillinkedCamInfo(newDeviceFamily, oldDeviceFamily);
            // Written after the user groups are updated and after every new camera UID has been
            // added to it.
            UpdateUnitToDB(authGroup);
            
            //2. StorageServer activatedCamera array
            UpdateStorageActivatedCamInfo(newDeviceFamily, oldDeviceFamily);
            //3. Schedule's camera linkedlist
            UpdateSchedulelinkedCamInfo(newDeviceFamily, oldDeviceFamily);
            //4. Backup schedule's camera linkedlist
            UpdateBackupSchedulelinkedCamInfo(newDeviceFamily, oldDeviceFamily);

            // Recording folders come last. UpdateRecordingFolders stops at the first failed
            // remoting request, so later cameras are skipped when one fails.
            OutputDebugString(1, null, String.Format("!!!! <CD-5> UpdateRecordingFolders UID[{0}] Name[{1}] "
                + "reqSeqID[{2}] !!!!", newDevice.m_nUID, newDevice.m_strName, reqObj.m_nSeqID));
            //5. Updat Recording Folder's camera info
            UpdateRecordingFolders(newDeviceFamily, oldDeviceFamily);
        }

        /// <summary>
        /// Deletes the unit whose UID is in m_nParam, using a fresh delete request aimed at the
        /// local storage. It always reports success whatever DeleteDevice does.
        /// </summary>
        private RET_TYPE OnUpdateDeviceMACAddress(RequestObj resObj)
        {
            OutputDebugString(1, null, string.Format("!!!! <CD-6> OnUpdateDeviceMACAddress-DeleteDevice to "
                + "Storage UID[{0}] reqSeqID[{1}] !!!!", resObj.m_nParam, resObj.m_nSeqID));

            Unit unit = GetUnitFromObjlist((uint)resObj.m_nParam);

            RequestObj deleteReqObj = new RequestObj();
            deleteReqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            deleteReqObj.m_nCommand = REQ_TYPE.REQ_DEVICE_CHANGE;
            deleteReqObj.m_nSubCommand = SUB_REQ_TYPE.REQ_DEVICE_DELETE;
            // The remove mode travels in m_nParam here, whereas the delete request in
            // OnCreateNewMacDevice leaves it unset.
            deleteReqObj.m_nParam = (int)SUB_REQ_TYPE.REQ_DEVICE_REMOVE_TO_APP;
            deleteReqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            deleteReqObj.m_lstData.Add(unit);

            DeleteDevice(deleteReqObj);

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Removes the whole family of the first data unit from the DB and then restarts the
        /// service. It always reports success.
        /// </summary>
        private RET_TYPE OnDeleteDeviceMACAddress(RequestObj resObj)
        {
            DeleteDeviceFamilyFromDB(resObj.m_lstData[0] as Unit);

            OutputDebugString(1, null, String.Format("!!!! <CD-7> OnDeleteDeviceMACAddress-RestartService UID[{0}] "
                + "reqSeqID[{1}] !!!!", resObj.m_nParam, resObj.m_nSeqID));

            RestartService();

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The object-list update is done under lockObjList. The DB write happens after the lock is
        /// released.
        /// </summary>
        private void UpdateNewDevice(Device newDevice, Device oldDevice)
        {
            lock (lockObjList)
            {
                newDevice.SetUnitStatus(DEF_UNIT_STATUS.STATUS_UNIT_CONNECTED);
                newDevice.m_nActivateCameraCount = oldDevice.m_nActivateCameraCount;

                UpdateUnitToObjlist(newDevice);
            }

            UpdateUnitToDB(newDevice);
        }

        /// <summary>
        /// Sets m_nDepthP to 2. The three video sources are all set to NONE when the camera has no
        /// video sources. They are copied from the old camera only when sources exist and an old
        /// camera was found; otherwise they are left unchanged.
        /// </summary>
        private void UpdateNewCamera(ref Camera newCamera, Camera oldCamera)
        {
            newCamera.m_nDepthP = 2;

            if (newCamera.m_nVideoSourceCount == 0)
            {
                newCamera.m_LiveVideoSource = VIDEO_SOURCE.VIDEO_SOURCE_NONE;
                newCamera.m_LiveVideoSource2 = VIDEO_SOURCE.VIDEO_SOURCE_NONE;
                newCamera.m_RecordVideoSource = VIDEO_SOURCE.VIDEO_SOURCE_NONE;
            }
            else if (oldCamera != null)
            {
                newCamera.m_LiveVideoSource = oldCamera.m_LiveVideoSource;
                newCamera.m_LiveVideoSource2 = oldCamera.m_LiveVideoSource2;
                newCamera.m_RecordVideoSource = oldCamera.m_RecordVideoSource;
            }

            if (oldCamera != null) // Rettach된 카메라가 아닌 경우
            {
                newCamera.m_bActivated = oldCamera.m_bActivated;
                newCamera.m_nActivationIndex = oldCamera.m_nActivationIndex;

                newCamera.m_bVideoOn = oldCamera.m_bVideoOn;
                newCamera.m_bAudioOn = oldCamera.m_bAudioOn;
                newCamera.m_bCovert = oldCamera.m_bCovert;
                newCamera.m_bAudioRecOn = oldCamera.m_bAudioRecOn;

                newCamera.m_nCurrentMonitoringLiveVSource = oldCamera.m_nCurrentMonitoringLiveVSource;

                // Resolution, quality and frame rate are set to fixed values rather than copied
                // from the old camera.
                newCamera.m_NormalCamResolution = (byte)CAMERA_RESOLUTION.RESOLUTION_1280_1024;
                newCamera.m_NormalCamQuality = (byte)CAMERA_QUALITY.QUALITY_EXCELLENT;
                newCamera.m_NormalCamFrameRate = 30;

                newCamera.m_nEventDuration = oldCamera.m_nEventDuration;
                newCamera.m_EmailEventType = oldCamera.m_EmailEventType;
                newCamera.m_nScheduleRemoteBackupUID = oldCamera.m_nScheduleRemoteBackupUID;

                // The record settings below are copied field by field from the old camera's
                // m_Record.
                newCamera.m_Record.m_nScheduleUID = oldCamera.m_Record.m_nScheduleUID;
                newCamera.m_Record.m_nRecType = oldCamera.m_Record.m_nRecType;

                newCamera.m_Record.m_nMotionPreRecTime = oldCamera.m_Record.m_nMotionPreRecTime;
                newCamera.m_Record.m_nMotionPostRecTime = oldCamera.m_Record.m_nMotionPostRecTime;
                newCamera.m_Record.m_nAlarmPreRecTime = oldCamera.m_Record.m_nAlarmPreRecTime;
                newCamera.m_Record.m_nAlarmPostRecTime = oldCamera.m_Record.m_nAlarmPostRecTime;
                newCamera.m_Record.m_nVlossPreRecTime = oldCamera.m_Record.m_nVlossPreRecTime;
                newCamera.m_Record.m_nVlossPostRecTime = oldCamera.m_Record.m_nVlossPostRecTime;
                newCamera.m_Record.m_nIVPreRecTime = oldCamera.m_Record.m_nIVPreRecTime;
                newCamera.m_Record.m_nIVPostRecTime = oldCamera.m_Record.m_nIVPostRecTime;
                newCamera.m_Record.m_nAudioPreRecTime = oldCamera.m_Record.m_nAudioPreRecTime;
                newCamera.m_Record.m_nAudioPostRecTime = oldCamera.m_Record.m_nAudioPostRecTime;
                newCamera.m_Record.m_NormalRecFrameType = oldCamera.m_Record.m_NormalRecFrameType;
                newCamera.m_Record.m_NormalRecFPS = oldCamera.m_Record.m_NormalRecFPS;
                newCamera.m_Record.m_EventRecFrameType = oldCamera.m_Record.m_EventRecFrameType;
                newCamera.m_Record.m_EventRecFPS = oldCamera.m_Record.m_EventRecFPS;
                newCamera.m_Record.m_NormalMaxRecFrameType = oldCamera.m_Record.m_NormalMaxRecFrameType;
                newCamera.m_Record.m_NormalMaxRecFPS = oldCamera.m_Record.m_NormalMaxRecFPS;
                newCamera.m_Record.m_EventMaxRecFrameType = oldCamera.m_Record.m_EventMaxRecFrameType;
                newCamera.m_Record.m_EventMaxRecFPS = oldCamera.m_Record.m_EventMaxRecFPS;
                newCamera.m_Record.m_RecDisk = oldCamera.m_Record.m_RecDisk;
                newCamera.m_Record.m_CurrRecDisk = oldCamera.m_Record.m_CurrRecDisk;
                newCamera.m_Record.m_nAutoRemoveDay = oldCamera.m_Record.m_nAutoRemoveDay;
                newCamera.m_Record.m_RemovedRecDisk = oldCamera.m_Record.m_RemovedRecDisk;
                newCamera.m_Record.m_nRemovedScheduleUID = oldCamera.m_Record.m_nRemovedScheduleUID;
            }
        }

        /// <summary>
        /// Needs to run after every child has a UID. Each new camera must have an old camera at the
        /// same index, because oldCamera's link lists and UIDs are read without checking for null.
        /// </summary>
        private void UpdateNewCameraAfterCreateUIDS(List<Unit> newDeviceFamily, List<Unit> oldDeviceFamily, ref RequestObj reqObject)
        {
            for (int i = 0; i < newDeviceFamily.Count; i++)
            {
                if (newDeviceFamily[i].m_nType == UNIT_TYPE.UNIT_CAMERA)
                {
                    Camera newCamera = newDeviceFamily[i] as Camera;
                    Camera oldCamera = GetUnitFromeDeviceFamiliy(oldDeviceFamily, UNIT_TYPE.UNIT_CAMERA,
                        GetUnitIndex(newCamera, newCamera.m_byteOID)) as Camera;

                    // Maps the old live-source UID to the new video with the same index. If either
                    // lookup fails, the new camera keeps its current value.
                    Video oldVideo = GetUnitFromObjlist(oldCamera.m_nLiveVideoSourceUID) as Video;
                    Unit newUnitLiveVideo = oldVideo == null ? null : GetUnitFromeDeviceFamiliy(newDeviceFamily, UNIT_TYPE.UNIT_VIDEO,
                        GetUnitIndex(oldVideo, oldVideo.m_byteOID));
                    if (newUnitLiveVideo != null)
                    {
                        newCamera.m_nLiveVideoSourceUID = newUnitLiveVideo.m_nUID;
                    }

                    // Same mapping for the second live source.
                    Video oldVideo2 = GetUnitFromObjlist(oldCamera.m_nLiveVideoSource2UID) as Video;
                    Unit newUnitLiveVideo2 = oldVideo2 == null ? null : GetUnitFromeDeviceFamiliy(newDeviceFamily, UNIT_TYPE.UNIT_VIDEO,
                         GetUnitIndex(oldVideo2, oldVideo2.m_byteOID));
                    if (newUnitLiveVideo2 != null)
                    {
                        newCamera.m_nLiveVideoSource2UID = newUnitLiveVideo2.m_nUID;
                    }

                    // Same mapping for the record source.
                    Video oldVideo3 = GetUnitFromObjlist(oldCamera.m_nRecordVideoSourceUID) as Video;
                    Unit newUnitRecordVideo = oldVideo3 == null ? null : GetUnitFromeDeviceFamiliy(newDeviceFamily, UNIT_TYPE.UNIT_VIDEO,
                        GetUnitIndex(oldVideo3, oldVideo3.m_byteOID));
                    if (newUnitRecordVideo != null)
                    {
                        newCamera.m_nRecordVideoSourceUID = newUnitRecordVideo.m_nUID;
                    }

                    // Alarm 크기가 변경될 경우를 대비하여 Clear 시킨다.
                    newCamera.m_lstLinkedAlarmInUID.Clear();
                    // Only alarm inputs that still have a counterpart with the same index in the
                    // new family are kept. Example: if the old links were to alarm indexes 1 and 5
                    // and the new device has only 4 inputs, just the first is kept.
                    foreach (UInt32 alarmInUid in oldCamera.m_lstLinkedAlarmInUID)
                    {
                        AlarmIn oldAlarm = GetUnitFromObjlist(alarmInUid) as AlarmIn;
                        Unit newUnit = GetUnitFromeDeviceFamiliy(newDeviceFamily, UNIT_TYPE.UNIT_ALARM_IN,
                            GetUnitIndex(oldAlarm, oldAlarm.m_byteOID));
                        if (newUnit != null)
                        {
                            newCamera.m_lstLinkedAlarmInUID.Add(newUnit.m_nUID);
                        }
                    }

                    // Both the object list and the DB receive the remapped camera before it is
                    // added to the sync request.
                    UpdateUnitToObjlist(newCamera);
                    UpdateUnitToDB(newCamera);

                    reqObject.m_lstData.Add(newCamera);
                }

            }
        }

        /// <summary>
        /// For each old camera found in the storage's activated array at slot index, writes the UID
        /// of the new camera whose m_nActivationIndex equals index + 1. Example: old UID in slot 3
        /// is replaced by the new camera with activation index 4, which UpdateNewCamera copied from
        /// the old one. Only the object list is updated, not the DB.
        /// </summary>
        private void UpdateStorageActivatedCamInfo(List<Unit> newDeviceFamily, List<Unit> oldDeviceFamily)
        {
            StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;

            foreach (Unit oldUnit in oldDeviceFamily)
            {
                if (oldUnit.m_nType == UNIT_TYPE.UNIT_CAMERA)
                {
                    for (int index = 0; index < storage.m_arrActivatedCamUID.Length; index++)
                    {
                        if (oldUnit.m_nUID == storage.m_arrActivatedCamUID[index])
                        {
                            foreach (Unit newUnit in newDeviceFamily)
                            {
                                if (newUnit.m_nType == UNIT_TYPE.UNIT_CAMERA
                                    && ((Camera)newUnit).m_nActivationIndex == (index + 1))
                                {
                                    storage.m_arrActivatedCamUID[index] = newUnit.m_nUID;

                                    OutputDebugString(2, "UpdateStorageActivatedCamInfo-OnCreateNewMacDevice",
                                        String.Format("$$$$$$ Activate index[{0}] camera UID[{1}] $$$$$", index, newUnit.m_nUID));
                                }
                            }
                        }
                    }
                }
            }

            // Written back even if no slot changed.
            UpdateUnitToObjlist(storage);
        }

        /// <summary>
        /// Wraps the storage unit in a storage-info-change request to the local storage and turns
        /// any remoting result other than success into RET_FAIL.
        /// </summary>
        private RET_TYPE UpdateStorageToStorage(StorageServer stroageUnit)
        {
            RequestObj reqObject = new RequestObj();

            reqObject.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            reqObject.m_nCommand = REQ_TYPE.REQ_CONTROL_CHANGE;
            reqObject.m_nSubCommand = SUB_REQ_TYPE.REQ_STORAGE_INFO_CHANGE;
            reqObject.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;

            reqObject.m_lstData.Add(stroageUnit);

            if (RequestToRemoting(reqObject) != RET_TYPE.RET_SUCCESS)
                return RET_TYPE.RET_FAIL;

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// In every record schedule, replaces each old camera UID with the UID of the new camera at
        /// the same index. The lookup result is dereferenced directly, so a matched old camera must
        /// have a new counterpart.
        /// </summary>
        private void UpdateSchedulelinkedCamInfo(List<Unit> newDeviceFamily, List<Unit> oldDeviceFamily)
        {
            List<Unit> cmsSchedule = new List<Unit>();
            GetUnitListFromObjlist(ref cmsSchedule, UNIT_TYPE.UNIT_SCHEDULE_RECORD);

            for (int index = 0; index < cmsSchedule.Count; index++)
            {
                ScheduleRecord schedule = cmsSchedule[index] as ScheduleRecord;

                foreach (Unit oldUnit in oldDeviceFamily)
                {
                    if (oldUnit.m_nType == UNIT_TYPE.UNIT_CAMERA)
                    {
                        for (int camIdx = 0; camIdx < schedule.m_lstCameraUID.Count; camIdx++)
                        {
                            if (oldUnit.m_nUID == schedule.m_lstCameraUID[camIdx])
                            {
                                schedule.m_lstCameraUID[camIdx] =
                                    GetUnitFromeDeviceFamiliy(newDeviceFamily, UNIT_TYPE.UNIT_CAMERA,
                                        GetUnitIndex(oldUnit, (oldUnit as Camera).m_byteOID)).m_nUID;
                            }
                        }
                    }
                }

                // Every schedule is saved to the object list and the DB, including those that held
                // none of the old cameras.
                UpdateUnitToObjlist(schedule);
                UpdateUnitToDB(schedule);
            }
        }

        /// <summary>
        /// Same request pattern as UpdateStorageToStorage, but for a schedule record.
        /// </summary>
        private RET_TYPE UpdateScheduleToStorage(ScheduleRecord scheduleRecord)
        {
            RequestObj reqObject = new RequestObj();

            reqObject.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            reqObject.m_nCommand = REQ_TYPE.REQ_CONTROL_CHANGE;
            reqObject.m_nSubCommand = SUB_REQ_TYPE.REQ_SCHEDULE_INFO_CHANGE;
            reqObject.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;

            reqObject.m_lstData.Add(scheduleRecord);

            if (RequestToRemoting(reqObject) != RET_TYPE.RET_SUCCESS)
                return RET_TYPE.RET_FAIL;

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Same index-based UID replacement as UpdateSchedulelinkedCamInfo, applied to backup
        /// schedules.
        /// </summary>
        private void UpdateBackupSchedulelinkedCamInfo(List<Unit> newDeviceFamily, List<Unit> oldDeviceFamily)
        {
            List<Unit> storageBackupSchedule = new List<Unit>();
            GetUnitListFromObjlist(ref storageBackupSchedule, UNIT_TYPE.UNIT_BACKUP_SCHEDULE);

            for (int index = 0; index < storageBackupSchedule.Count; index++)
            {
                BackupSchedule schedule = storageBackupSchedule[index] as BackupSchedule;

                foreach (Unit oldUnit in oldDeviceFamily)
                {
                    if (oldUnit.m_nType == UNIT_TYPE.UNIT_CAMERA)
                    {
                        for (int camIdx = 0; camIdx < schedule.m_lstCameraUID.Count; camIdx++)
                        {
                            if (oldUnit.m_nUID == schedule.m_lstCameraUID[camIdx])
                            {
                                schedule.m_lstCameraUID[camIdx] =
                                    GetUnitFromeDeviceFamiliy(newDeviceFamily, UNIT_TYPE.UNIT_CAMERA,
                                        GetUnitIndex(oldUnit, (oldUnit as Camera).m_byteOID)).m_nUID;
                            }
                        }
                    }
                }

                // Saved whether or not any UID changed.
                UpdateUnitToObjlist(schedule);
                UpdateUnitToDB(schedule);
            }
        }

        /// <summary>
        /// Replaces old camera UIDs in each user group's authorized-camera list with the new camera
        /// at the same index.
        /// </summary>
        private void UpdateUserGrouplinkedCamInfo(List<Unit> newDeviceFamily, List<Unit> oldDeviceFamily)
        {
            List<Unit> cmsUserGroup = new List<Unit>();
            GetUnitListFromObjlist(ref cmsUserGroup, UNIT_TYPE.UNIT_USER_GROUP);

            for (int index = 0; index < cmsUserGroup.Count; index++)
            {
                User userGroup = cmsUserGroup[index] as User;

                foreach (Unit oldUnit in oldDeviceFamily)
                {
                    if (oldUnit.m_nType == UNIT_TYPE.UNIT_CAMERA)
                    {
                        for (int camIdx = 0; camIdx < userGroup.m_lstAuthCameraUID.Count; camIdx++)
                        {
                            if (oldUnit.m_nUID == userGroup.m_lstAuthCameraUID[camIdx])
                            {
                                userGroup.m_lstAuthCameraUID[camIdx] =
                                    GetUnitFromeDeviceFamiliy(newDeviceFamily, UNIT_TYPE.UNIT_CAMERA,
                                        GetUnitIndex(oldUnit, (oldUnit as Camera).m_byteOID)).m_nUID;
                            }
                        }
                    }
                }

                UpdateUnitToObjlist(userGroup);
                UpdateUnitToDB(userGroup);
            }
        }

        /// <summary>
        /// Email entries hold Camera objects rather than UIDs, so each matching entry is replaced
        /// by the new Camera object itself, carrying the email-specific fields.
        /// </summary>
        private void UpdateEmaillinkedCamInfo(List<Unit> newDeviceFamily, List<Unit> oldDeviceFamily)
        {
            List<Unit> cmsEmail = new List<Unit>();
            GetUnitListFromObjlist(ref cmsEmail, UNIT_TYPE.UNIT_EMAIL);

            for (int index = 0; index < cmsEmail.Count; index++)
            {
                Email email = cmsEmail[index] as Email;

                foreach (Unit oldUnit in oldDeviceFamily)
                {
                    if (oldUnit.m_nType == UNIT_TYPE.UNIT_CAMERA)
                    {
                        for (int camIdx = 0; camIdx < email.m_lstCamera.Count; camIdx++)
                        {
                            if (oldUnit.m_nUID == email.m_lstCamera[camIdx].m_nUID)
                            {
                                Camera oldCam = oldUnit as Camera;

                                Camera newCam = GetUnitFromeDeviceFamiliy
                                    (newDeviceFamily, UNIT_TYPE.UNIT_CAMERA, GetUnitIndex(oldCam, oldCam.m_byteOID)) as Camera;

                                // Update to single camera email member.
                                newCam.m_nParentLID = email.m_lstCamera[camIdx].m_nParentLID;
                                // m_nParentLID and the event type are taken from the email's copy
                                // of the camera, not from the camera in the object list.
                                newCam.m_EmailEventType = email.m_lstCamera[camIdx].m_EmailEventType;

                                // Update new camera's email linked uid
                                newCam.m_lstEmailAlarmInUID.Clear();
                                // Alarm-input UIDs are remapped by index, and inputs with no
                                // counterpart in the new family are dropped.
                                foreach (UInt32 alarmUID in email.m_lstCamera[camIdx].m_lstEmailAlarmInUID)
                                {
                                    AlarmIn oldAlarm = GetUnitFromObjlist(alarmUID) as AlarmIn;
                                    Unit newUnit = GetUnitFromeDeviceFamiliy(newDeviceFamily, UNIT_TYPE.UNIT_ALARM_IN,
                                        GetUnitIndex(oldAlarm, oldAlarm.m_byteOID));
                                    if (newUnit != null)
                                    {
                                        newCam.m_lstEmailAlarmInUID.Add(newUnit.m_nUID);
                                    }
                                }

                                // The stored object becomes the same instance as the new camera in
                                // the device family.
                                email.m_lstCamera[camIdx] = newCam;
                            }
                        }
                    }
                }

                UpdateUnitToObjlist(email);
                UpdateUnitToDB(email);
            }
        }

        /// <summary>
        /// Walks the old family in order. Each folder-type unit sets folderUID, and each camera
        /// sends an old/new pair tagged with the most recent folder before it, or 0 if none came
        /// before. Example: root, folder 40, camera A, camera B sends two requests with m_nParam
        /// 40.
        /// </summary>
        private void UpdateRecordingFolders(List<Unit> newDeviceFamiliy, List<Unit> oldDeviceFamily)
        {
            UInt32 folderUID = 0;

            foreach (Unit oldUnit in oldDeviceFamily)
            {
                if (oldUnit.m_nType == UNIT_TYPE.UNIT_ROOT || oldUnit.m_nType == UNIT_TYPE.UNIT_LOCAL ||
                    oldUnit.m_nType == UNIT_TYPE.UNIT_STORAGE || oldUnit.m_nType == UNIT_TYPE.UNIT_BACKUP_FOLDER ||
                    oldUnit.m_nType == UNIT_TYPE.UNIT_FOLDER) // Folder가 대상.
                {
                    folderUID = oldUnit.m_nUID;
                }
                else if (oldUnit.m_nType == UNIT_TYPE.UNIT_CAMERA)
                {
                    Unit newCamera = GetUnitFromeDeviceFamiliy(newDeviceFamiliy, UNIT_TYPE.UNIT_CAMERA,
                        GetUnitIndex(oldUnit, (oldUnit as Camera).m_byteOID));

                    RequestObj reqObject = new RequestObj();
                    reqObject.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                    reqObject.m_nCommand = REQ_TYPE.REQ_CONTROL_CHANGE;
                    reqObject.m_nSubCommand = SUB_REQ_TYPE.REQ_DB_INFO_CHANGE_AND_SYNC_LINK;
                    reqObject.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                    reqObject.m_nParam = (int)folderUID;

                    reqObject.m_lstData.Add(oldUnit);
                    reqObject.m_lstData.Add(newCamera);

                    // Returns on the first failure, so the remaining cameras are not processed.
                    if (RequestToRemoting(reqObject) != RET_TYPE.RET_SUCCESS)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sets m_nDepthP to 2 and, when an old input was found at the same index, copies its
        /// m_nParam and m_nPreset.
        /// </summary>
        private void UpdateNewAlarmIn(ref AlarmIn newAlarmIn, AlarmIn oldAlarmIn)
        {
            newAlarmIn.m_nDepthP = 2;

            if (oldAlarmIn != null)
            {
                newAlarmIn.m_nParam = oldAlarmIn.m_nParam;
                newAlarmIn.m_nPreset = oldAlarmIn.m_nPreset;
            }
        }

        /// <summary>
        /// Sets only m_nDepthP; oldAlarmOut is not read.
        /// </summary>
        private void UpdateNewAlarmOut(ref AlarmOut newAlarmOut, AlarmOut oldAlarmOut)
        {
            newAlarmOut.m_nDepthP = 2;
        }

        #endregion

    }
}
