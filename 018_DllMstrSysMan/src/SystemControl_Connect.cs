/*
 * Handles the master's side of storage and device connections. When a storage connects, its
 * settings are reconciled with the shared object list under lockObjList and written back to the
 * list and the database. The storage is then sent the master's schedule, disk, DVA and user lists
 * and asked to connect to the devices it owns. Device connection requests go through
 * ConnectToDevice, which replaces the request data with the device's family from the object list
 * and routes it to the parent storage over remoting. Device connect and disconnect events set
 * status on the device and its child units before the object list is updated, and disconnect
 * events are also passed to the email control.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Management;
using System.Security.Cryptography;
using System.Net.Mail;
using CommonLib;
using CommonLib.Units;
using CommonLib.Control;

namespace DllMstrSysMan
{
    partial class SystemControl
    {
        /// <summary>
        /// Fills the incoming storage unit's event sound settings from the copy held in the object
        /// list, so the stored values win over the ones the storage reported. If no storage with
        /// that UID is in the list, nothing is copied, and the method still returns success.
        /// </summary>
        private RET_TYPE SyncStorageEventSound(StorageServer storageRes)
        {
            StorageServer storage = GetUnitFromObjlist(storageRes.m_nUID) as StorageServer;
            if(storage != null)
            {
                storageRes.m_EventSound.m_strDeviceEventSound = storage.m_EventSound.m_strDeviceEventSound;
                storageRes.m_EventSound.m_strRecordEventSound = storage.m_EventSound.m_strRecordEventSound;
                storageRes.m_EventSound.m_UseEventSoundType   = storage.m_EventSound.m_UseEventSoundType;
            }
            return RET_TYPE.RESULT_SUCCESS;
        }

        /// <summary>
        /// Overwrites the incoming storage's system configuration with the object list's copy.
        /// First it recomputes the accepted log types from the saved log type. It returns success
        /// whenever it returns.
        /// </summary>
        private RET_TYPE SyncStorageSystemCfg(StorageServer storageRes)
        {
            StorageServer storageObj = GetUnitFromObjlist(storageRes.m_nUID) as StorageServer;

            // The ref argument updates the object list copy in place. The class-wide
            // m_AcceptableLogType and the incoming unit then both take that recomputed value, so
            // all three match.
            SetAcceptableLogType(storageObj.m_SystemCfg.m_nSaveLogType, ref storageObj.m_SystemCfg.m_AcceptableLogType);
            m_AcceptableLogType = storageObj.m_SystemCfg.m_AcceptableLogType;

            storageRes.m_SystemCfg.m_AcceptableLogType = storageObj.m_SystemCfg.m_AcceptableLogType;
            storageRes.m_SystemCfg.m_nLogDuration      = storageObj.m_SystemCfg.m_nLogDuration;
            storageRes.m_SystemCfg.m_nDateFormat       = storageObj.m_SystemCfg.m_nDateFormat;
            storageRes.m_SystemCfg.m_nDelimeter        = storageObj.m_SystemCfg.m_nDelimeter;
            storageRes.m_SystemCfg.m_nOverwriteOption  = storageObj.m_SystemCfg.m_nOverwriteOption;
            storageRes.m_SystemCfg.m_nUseIPFilter      = storageObj.m_SystemCfg.m_nUseIPFilter;
            storageRes.m_SystemCfg.m_lstAllowedIP      = storageObj.m_SystemCfg.m_lstAllowedIP;
            storageRes.m_SystemCfg.m_strWindowsID      = storageObj.m_SystemCfg.m_strWindowsID;
            storageRes.m_SystemCfg.m_strWindowsPassword = storageObj.m_SystemCfg.m_strWindowsPassword;
            storageRes.m_SystemCfg.m_bUseSysRestart     = storageObj.m_SystemCfg.m_bUseSysRestart;
            storageRes.m_SystemCfg.m_nSysRestartDuration = storageObj.m_SystemCfg.m_nSysRestartDuration;
            storageRes.m_SystemCfg.m_tSysRestartTime     = storageObj.m_SystemCfg.m_tSysRestartTime;
            // This runs after the copy, so the NIC change applies to the configuration just taken
            // from the object list.
            AddAnyAddressToStorageSysNic(storageRes);

            return RET_TYPE.RESULT_SUCCESS;
        }
        //==========================================================================
        // Storage Event Handler
        //==========================================================================
        private RET_TYPE OnEventConnectStorage(EventObj eventObj)
        {
            // The first event item is taken as the connecting storage. Every sync step below casts
            // it to StorageServer, so a different unit type reaches them as null.
            Unit unit = eventObj.m_lstData[0] as Unit;

            if (UpdateMasterIfChanged(unit as StorageServer, true) != RET_TYPE.RESULT_SUCCESS)
                return RET_TYPE.RESULT_FAIL;

            // The master is reconciled and the client manager is started before any storage data
            // is synced. A failed master update returns before this point.
            DoStartClientMan();

            OutputDebugStringStorageDisk("OnEventConnectStorage sync before");
            // bDiskDiff is set by the database sync and later decides whether
            // SendUnitListInfoToStorage reports the disk list to the storage.
            bool bDiskDiff = false;
            if (SyncStorageDiskInfoFromDB(unit as StorageServer, ref bDiskDiff) != RET_TYPE.RESULT_SUCCESS)
                return RET_TYPE.RESULT_FAIL;

            // All reads and writes of the object list for this storage happen under one lock, so
            // other handlers see the synced unit only once it is complete. An early return inside
            // the block releases the lock, but it leaves the unit without CONNECTED and not
            // written back.
            lock (lockObjList)
            {
                if (SyncStorageBasicInfo(unit as StorageServer) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;

                if (SyncStorageRecordInfo(unit as StorageServer) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;


                if (SyncStorageEventSound(unit as StorageServer) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;

                if (SyncStorageSystemCfg(unit as StorageServer) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;

                OutputDebugString(2, "GetActivatedCameraInfo-OnEventConnectStorage");
                // The number of activated cameras returned here sets the storage's maximum
                // pre-record time. That value is assigned right after the alarm-out info is
                // gathered.
                int cameraCount = GetActivatedCameraInfo(unit as StorageServer);
                GetActivatedAlarmOutInfo(unit as StorageServer);
                (unit as StorageServer).m_RecordInfo.m_nMaxPreRec = GetMaxPreRecordTime(cameraCount);
                // CONNECTED is added before UpdateUnitToObjlist, so the unit written to the list
                // already carries the connected status.
                unit.AddUnitStatus((int)UNIT_STATUS.CONNECTED);

                if (UpdateUnitToObjlist(unit) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;
            }

            OutputDebugStringStorageDisk("OnEventConnectStorage sync after");
            // This runs outside the lock, after the storage unit with its synced disk info is back
            // in the object list.
            UpdateCameraValidDisk();

            // Update DB
            if (UpdateUnitToDB(unit) != RET_TYPE.RESULT_SUCCESS)
                return RET_TYPE.RESULT_FAIL;

            // Set event type for SendEventListInfo
            unit.m_nEventType = EVENT_TYPE.CONNECTED;

            // Send unit lists to Storage
            if (SendUnitListInfoToStorage(unit, bDiskDiff) != RET_TYPE.RESULT_SUCCESS)
                return RET_TYPE.RESULT_FAIL;

            RequestObj request = new RequestObj();
            request.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            request.m_lstData.Add(unit);

            // Request connect to the devices of this Storage
            if (ConnectToDevices(unit.m_nUID) != RET_TYPE.RESULT_SUCCESS)
                return RET_TYPE.RESULT_FAIL;

            // Reached only when the lists were sent and ConnectToDevices ran. Any earlier failure
            // skips the NIC setup.
            SetNetworkNICwithModel();

            return RET_TYPE.RESULT_SUCCESS;
        }

        /// <summary>
        /// Sends the master's lists to one storage in a fixed order: camera, alarm-out and alarm-in
        /// schedules, backup schedules, disk info, DVAs, then users. Each list goes as its own
        /// request with a fresh sequence ID, and an empty list is not sent. The first failed send
        /// stops the rest and returns failure, while lists already sent stay sent.
        /// </summary>
        private RET_TYPE SendUnitListInfoToStorage(Unit unit, bool bDiskDiff)
        {
            // Send Camera List
            List<Unit> lstCamera = new List<Unit>();
            // CAMERA_SCHEDULE units are collected here, not CAMERA units, so the camera request
            // carries schedule objects.
            GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.CAMERA_SCHEDULE);
            if (lstCamera.Count > 0)
            {
                RequestObj cameraRequest = new RequestObj();
                cameraRequest.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                cameraRequest.m_nCommand = REQ_TYPE.MANAGE_LIST;
                cameraRequest.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_MANAGE_CAMERA;
                // m_nStorageUID addresses every request in this method to the storage being
                // synced.
                cameraRequest.m_nStorageUID = unit.m_nUID;
                foreach (Unit cameraObj in lstCamera)
                    cameraRequest.m_lstData.Add(cameraObj);
                if (RequestToRemoting(cameraRequest) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;
            }

            // Send Alarm Out List
            List<Unit> lstAlarmOut = new List<Unit>();
            GetUnitListFromObjlist(ref lstAlarmOut, UNIT_TYPE.ALARM_OUT_SCHEDULE);
            if (lstAlarmOut.Count > 0)
            {
                RequestObj alaramOutRequest = new RequestObj();
                alaramOutRequest.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                alaramOutRequest.m_nCommand = REQ_TYPE.MANAGE_LIST;
                alaramOutRequest.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_MANAGE_ALARMOUT;
                alaramOutRequest.m_nStorageUID = unit.m_nUID;
                foreach (Unit alarmOutObj in lstAlarmOut)
                    alaramOutRequest.m_lstData.Add(alarmOutObj);
                if (RequestToRemoting(alaramOutRequest) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;
            }

            // Send Alarm In List
            List<Unit> lstAlarmIn = new List<Unit>();
            GetUnitListFromObjlist(ref lstAlarmIn, UNIT_TYPE.ALARM_IN_SCHEDULE);
            if (lstAlarmIn.Count > 0)
            {
                RequestObj alarmInRequest = new RequestObj();
                alarmInRequest.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                alarmInRequest.m_nCommand = REQ_TYPE.MANAGE_LIST;
                alarmInRequest.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_MANAGE_ALARMIN;
                alarmInRequest.m_nStorageUID = unit.m_nUID;
                foreach (Unit alarmInObj in lstAlarmIn)
                {
                    // Each alarm-in unit in the list has m_nParentPID set to this storage's UID
                    // before it is sent.
                    alarmInObj.m_nParentPID = unit.m_nUID; // temp
                    alarmInRequest.m_lstData.Add(alarmInObj);
                }
                if (RequestToRemoting(alarmInRequest) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;
            }

            // Send Backup Schedule List
            List<Unit> lstBackupSchedule = new List<Unit>();
            GetUnitListFromObjlist(ref lstBackupSchedule, UNIT_TYPE.BACKUP_SCHEDULE);
            if (lstBackupSchedule.Count > 0)
            {
                RequestObj backupScheduleRequest = new RequestObj();
                backupScheduleRequest.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                backupScheduleRequest.m_nCommand = REQ_TYPE.MANAGE_LIST;
                backupScheduleRequest.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_MANAGE_BACKUP;
                backupScheduleRequest.m_nStorageUID = unit.m_nUID;
                // The foreach casts each element to BackupSchedule, so this list is expected to
                // hold only that type.
                foreach (BackupSchedule backupSchedule in lstBackupSchedule)
                    backupScheduleRequest.m_lstData.Add(backupSchedule);
                if (RequestToRemoting(backupScheduleRequest) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;
            }

            // Send DiskInfo if disk is diff from db
            if (bDiskDiff)
            {
                // Sent only when the database sync found a disk difference.
                // SendUnitsToStorageAgain passes false, so that path never sends it.
                RequestObj request = new RequestObj();
                request.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                request.m_nCommand = REQ_TYPE.INFO_REPORT;
                request.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_STORAGE_DISK_INFO;
                request.m_nStorageUID = unit.m_nUID;
                StorageServer storage = unit as StorageServer;
                // The disk list comes from the storage unit itself, which
                // SyncStorageDiskInfoFromDB updated earlier in the connect handler.
                foreach (DiskInfo item in storage.m_lstDiskInfo)
                {
                    request.m_lstData.Add(item);
                }
                if (RequestToRemoting(request) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;
            }

            // Send DVA List
            List<Unit> lstDva = new List<Unit>();
            GetUnitListFromObjlist(ref lstDva, UNIT_TYPE.DVA);
            if (lstDva.Count > 0)
            {
                RequestObj dvaRequest = new RequestObj();
                dvaRequest.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                dvaRequest.m_nCommand = REQ_TYPE.MANAGE_LIST;
                dvaRequest.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_MANAGE_DVA;
                dvaRequest.m_nStorageUID = unit.m_nUID;
                foreach (Unit dvaObj in lstDva)
                    dvaRequest.m_lstData.Add(dvaObj);
                if (RequestToRemoting(dvaRequest) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;
            }

            // Send User List: the storage's accounts
            List<Unit> lstUser = new List<Unit>();
            GetUnitListFromObjlist(ref lstUser, UNIT_TYPE.USER);
            // The && short-circuits, so SendUsersToStorage is called only when there is at least
            // one user. With no users this step succeeds.
            if (lstUser.Count > 0 && SendUsersToStorage(lstUser, unit.m_nUID) != RET_TYPE.RESULT_SUCCESS)
                return RET_TYPE.RESULT_FAIL;
            return RET_TYPE.RESULT_SUCCESS;
        }

        /// <summary>
        /// After an init or a config import the storage has started over with its own unit only:
        /// the lists, the users and the devices go to it again, as after its login.
        /// </summary>
        private void SendUnitsToStorageAgain()
        {
            // Only the storage at DEF_NETWORK.LOCAL_STORAGE_UID is resent. Devices are asked to
            // connect only when every list was sent without failure, and the result of
            // ConnectToDevices is discarded.
            Unit storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID);
            if (storage != null && SendUnitListInfoToStorage(storage, false) == RET_TYPE.RESULT_SUCCESS)
                ConnectToDevices(storage.m_nUID);
        }

        /// <summary>
        /// The master's users are the storage's accounts (024 LoginClient takes ACCOUNT units
        /// only): copies typed ACCOUNT go as a user update (UPD_USER), which the storage adds to
        /// its users.
        /// </summary>
        private RET_TYPE SendUsersToStorage(List<Unit> lstUser, uint nStorageUID)
        {
            // All users go in one UPD_USER request, not a MANAGE_LIST request. The foreach casts
            // each element to User.
            RequestObj request = new RequestObj();
            request.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            request.m_nCommand = REQ_TYPE.REQ_UPDATE_UNIT;
            request.m_nSubCommand = SUB_REQ_TYPE.UPD_USER;
            request.m_nStorageUID = nStorageUID;
            foreach (User user in lstUser)
            {
                User account = user.Copy();
                // The ACCOUNT type is set on the value returned by Copy, not on the user taken
                // from the object list.
                account.m_nType = UNIT_TYPE.ACCOUNT;
                request.m_lstData.Add(account);
            }
            // The remoting result is returned as is, so a failed send makes
            // SendUnitListInfoToStorage fail too.
            return RequestToRemoting(request);
        }

        
        /// <summary>
        /// Sends a connect-for-info request for each encoder, NVR, VMS server and promotion encoder
        /// that is owned by this storage and has at least one activated camera. The results of
        /// ConnectToDevice are ignored, so this method returns success even when some device
        /// requests fail.
        /// </summary>
        private RET_TYPE ConnectToDevices(uint storageUID)
        {
            List<Unit> lstUnit = new List<Unit>();
            GetUnitListFromObjlist(ref lstUnit, UNIT_TYPE.ENCODER);
            GetUnitListFromObjlist(ref lstUnit, UNIT_TYPE.NVR);
            GetUnitListFromObjlist(ref lstUnit, UNIT_TYPE.VMS_SERVER);
            GetUnitListFromObjlist(ref lstUnit, UNIT_TYPE.ENCODER_PROMOTION);
            uint nOwnerUID = storageUID;
            foreach (Unit tmpUnit in lstUnit)
            {
                // A device whose parent PID is a different storage is skipped, so each storage is
                // asked only about its own devices.
                if (tmpUnit.m_nParentPID != nOwnerUID)
                    continue;

                // A device with zero activated cameras is skipped, for example one whose cameras
                // are all deactivated. The cast assumes every collected type is a Device.
                if((tmpUnit as Device).m_nActivateCameraCount <= 0 )
                    continue;
                
                (tmpUnit as Device).m_bReconnect = true;
                RequestObj reqObj = new RequestObj();
                reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                reqObj.m_nCommand = REQ_TYPE.CONNECT_DEVICE;
                reqObj.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_CONNECT_FOR_INFO;
                reqObj.m_lstData.Add(tmpUnit);
                ConnectToDevice(reqObj);
            }
            return RET_TYPE.RESULT_SUCCESS;
        }

        // <summary>
		// Connect to Device
		// </summary>
        private RET_TYPE ConnectToDevice(RequestObj reqObj)
        {
            // Send "Connect to Device" to Storage Server
            Device device = GetUnitFromObjlist(((Unit)reqObj.m_lstData[0]).m_nUID) as Device;
			// The device is looked up again by the UID of the first data item. If it is not in the
			// object list, the request fails with RESULT_UNDEFINED_REQUEST.
			if(device == null) //ex. not client up cause it.
            {
                reqObj.m_nResCode = RES_CODE.RESULT_UNDEFINED_REQUEST;
				return RET_TYPE.RESULT_FAIL;
			}

            // Send Device & Camera & AlarmIn Unit
            reqObj.m_nStorageUID = device.m_nParentPID;
            // The caller's data is cleared and replaced by the device's family from the object
            // list. The request is routed to the device's parent storage, whatever storage the
            // caller had set.
            reqObj.m_lstData.Clear();
            List<Unit> lstUnitFamily = new List<Unit>();
            GetDeviceFamilyFromObjlist(ref lstUnitFamily, device.m_nUID);
            for (int i = 0; i < lstUnitFamily.Count; i++)
            {
                Unit unit = lstUnitFamily[i];
                // CONNECTED is removed from each family unit before sending. Status is then set
                // again by the device connect events handled in OnEventConnectDevice.
                unit.SubtractUnitStatus((int)UNIT_STATUS.CONNECTED);
                reqObj.m_lstData.Add(unit);
            }
            
            // Send request for reconnect
            if (reqObj.m_nCommand == REQ_TYPE.INFO_ENCODER_RECONNECT)
            {
                foreach (Unit item in reqObj.m_lstData)
                {
                    // The exact-type test matches only units whose runtime type is Device itself.
                    // Instances of derived types keep their event type.
                    if (item.GetType() == typeof(Device))
                        item.m_nEventType = EVENT_TYPE.CONNECTED;
                }
                // Only INFO_ENCODER_RECONNECT requests raise this event. Requests built by
                // ConnectToDevices use CONNECT_DEVICE and skip it.
                SendObjectListEvent(reqObj.m_lstData, EVENT_TYPE.CONNECTED, 0, SUB_EVENT_TYPE.SUB_EVENT_ENCODER_RECONNECT);
            }

            MasterServer master = GetMasterServerFromObjlist();
            // With the registered device limit equal to PROMOTION_MODEL_CHANNEL_COUNT, an ONVIF
            // model is refused with RESULT_PROMOTION_MODEL_LIMIT. The status change and reconnect
            // event above have already happened by the time this refusal is made.
            if (master != null && master.m_regInfo.m_nMaxDeviceCount == DEF_NETWORK.PROMOTION_MODEL_CHANNEL_COUNT && device.m_strModelName == "ONVIF")
            {
                reqObj.m_nResCode = CommonLib.RES_CODE.RESULT_PROMOTION_MODEL_LIMIT;
                return RET_TYPE.RESULT_FAIL;
            }
            else if (RequestToRemoting(reqObj) != RET_TYPE.RESULT_SUCCESS)
                return RET_TYPE.RESULT_FAIL;
            return RET_TYPE.RESULT_SUCCESS;
        }

        //==========================================================================
        // Response Event Handler
        //==========================================================================
        private RET_TYPE OnConnectDevice(RequestObj reqObj)
        {            
            // A storage's response to a connect request is applied through
            // UpdateDeviceObjlistWithResponse, and its result is passed on unchanged.
            if(UpdateDeviceObjlistWithResponse(reqObj) != RET_TYPE.RESULT_SUCCESS)
                return RET_TYPE.RESULT_FAIL;

            return RET_TYPE.RESULT_SUCCESS;
        }

        //==========================================================================
        // Device Event Handler : Connected/Disconnected Device, Camera, AlarmIn/Out
        // 1. Disconnect Device
        // 2. Connect Device
        // 3. Delete Device
        // 4. Connect Camera
        // 5. Disconnect Camera
        // 6. Connect AlarmIn/Out
        // 7. Disconnect AlarmIn/Out
        //==========================================================================


        private RET_TYPE OnEventConnectDevice(EventObj eventObj)
        {
            // The first item must be the device, followed by its child units. An empty list fails.
            if (eventObj.m_lstData.Count == 0)
                return RET_TYPE.RESULT_FAIL;

            // A null first item gives a null device and fails here. A non-Device item would make
            // the cast throw.
            Device pDevice = (Device)eventObj.m_lstData[0];
            if (pDevice == null)
                return RET_TYPE.RESULT_FAIL;

            pDevice.AddUnitStatus((int)UNIT_STATUS.CONNECTED);
            WriteLogToFile(string.Format("OnEventConnectDevice [{0}]", pDevice.m_strName));

            // Child status is set by type. A camera on a non-promotion device gets CONNECTED
            // added. An alarm-in is left unchanged. Any other unit has its status replaced with
            // CONNECTED. For example, a camera on an ENCODER_PROMOTION device skips the first
            // branch, falls to the else, fails its inner test, and keeps its status.
            for (int i = 1; i < eventObj.m_lstData.Count; i++)
            {
                Unit pUnit = (Unit)eventObj.m_lstData[i];
                if (pUnit.m_nType == UNIT_TYPE.CAMERA && pDevice.m_nType != UNIT_TYPE.ENCODER_PROMOTION)
                {    
                    pUnit.AddUnitStatus((int)UNIT_STATUS.CONNECTED);
                }
                else if (pUnit.m_nType == UNIT_TYPE.ALARM_IN)
                {
                    continue;
                }
                else
                {
                    // This test excludes only cameras on promotion encoders. Every other unit
                    // reaching the else, such as an alarm-out, gets SetUnitStatus, which replaces
                    // its status instead of adding to it.
                    if(pUnit.m_nType != UNIT_TYPE.CAMERA || pDevice.m_nType != UNIT_TYPE.ENCODER_PROMOTION)
                        pUnit.SetUnitStatus((int)UNIT_STATUS.CONNECTED);
                }
            }

            // true tells UpdateDeviceObjlistWithEvent this is a connect. The disconnect handler
            // passes false.
            if (UpdateDeviceObjlistWithEvent(eventObj, true) != RET_TYPE.RESULT_SUCCESS)
                return RET_TYPE.RESULT_FAIL;

            return RET_TYPE.RESULT_SUCCESS;
        }

        /// <summary>
        /// Sends one RECORD_CAMERA request for each activated camera in the list, addressed to the
        /// storage that owns the camera's parent device. Units that are not cameras are ignored. A
        /// camera without a parent in the object list, or a failed send, stops the loop, so later
        /// cameras get no request.
        /// </summary>
        private RET_TYPE ChangeNormalCameraRecordToDevice( List<BaseObj> lstData )
        {
            for (int i = 0; i < lstData.Count; i++)
            {
                Unit unit = (Unit)lstData[i];
                if (unit.m_nType == UNIT_TYPE.CAMERA)
                {
                    // Camera
                    Camera camera = unit as Camera;
                    // An inactive camera is skipped, and cameras after it are still
                    // processed.
                    if (camera.m_bActivated == 0)
                        continue;

                    CameraVideoInfo objCamera = new CameraVideoInfo();
                    // With one or more video sources, the recording source's UID is sent. With
                    // zero, the camera's own UID is sent. A negative count matches neither branch,
                    // so objCamera keeps its default UID.
                    if (camera.m_nVideoSourceCount > 0) {
						objCamera.m_nUID = camera.m_nRecordVideoSourceUID;
					} else if (camera.m_nVideoSourceCount == 0) {
						objCamera.m_nUID = camera.m_nUID;
					}					

                    // Storage UID
                    Unit parentDevice = GetParentPFromObjlist(camera.m_nUID);
                    // The storage UID is two levels up: the camera's parent device, then that
                    // device's m_nParentPID.
                    if (parentDevice == null)
                        return RET_TYPE.RESULT_FAIL;

                    RequestObj request = new RequestObj();
                    request.m_nCommand = REQ_TYPE.RECORD_CAMERA;
                    // No sequence ID is set on this request, unlike the other requests in this
                    // file.
                    request.m_nStorageUID = parentDevice.m_nParentPID;
                    request.m_lstData.Add(objCamera);
                    if (RequestToRemoting(request) != RET_TYPE.RESULT_SUCCESS)
                        return RET_TYPE.RESULT_FAIL;
                }
            }
            return RET_TYPE.RESULT_SUCCESS;
        }

        /// <summary>
        /// Marks a device and its child units DISCONNECTED and passes the event to the email
        /// control. If the event carries child units, those are used. Otherwise the family is read
        /// from the object list and written back unit by unit.
        /// </summary>
        private RET_TYPE OnEventDisconnectDevice(EventObj eventObj)
        {
            Device device = (Device)eventObj.m_lstData[0];
            WriteLogToFile(string.Format("OnEventDisconnectDevice [{0}]", device.m_strName));

            // More than one item means the sender included the children. A lone device item takes
            // the else path, where the children are looked up by the device's UID.
            if (eventObj.m_lstData.Count > 1)   // Update objlist with event
            {
                device.SetUnitStatus((int)UNIT_STATUS.DISCONNECTED);
                for (int i = 1; i < eventObj.m_lstData.Count; i++)
                {
                    Unit unit = (Unit)eventObj.m_lstData[i];
                    unit.SetUnitStatus((int)UNIT_STATUS.DISCONNECTED);
                }
                
                if (UpdateDeviceObjlistWithEvent(eventObj, false) != RET_TYPE.RESULT_SUCCESS)
                    return RET_TYPE.RESULT_FAIL;
            }
            else    // Update objlist with result
            {
                List<Unit> lstUnitFamily = new List<Unit>();
                GetDeviceFamilyFromObjlist(ref lstUnitFamily, device.m_nUID);
                // The event data is replaced with the object list family, so the email control
                // gets the same full set as on the first path.
                eventObj.m_lstData.Clear();
                for (int i = 0; i < lstUnitFamily.Count; i++)
                {
                    lstUnitFamily[i].SetUnitStatus((int)UNIT_STATUS.DISCONNECTED);
                    // The lock is taken per unit. If one unit fails to update, the loop returns at
                    // once, leaving earlier units updated and skipping the email notice.
                    lock (lockObjList)
                    {
                        if (UpdateUnitToObjlist(lstUnitFamily[i]) != RET_TYPE.RESULT_SUCCESS)
                            return RET_TYPE.RESULT_FAIL;
                    }//lock
                    eventObj.m_lstData.Add(lstUnitFamily[i]);
                }
            }
            // Reached on both paths only when every update succeeded. It gets eventObj with its
            // data in whichever form the chosen path left it.
            m_EmailControl.OnEventDevice(eventObj);
            return RET_TYPE.RESULT_SUCCESS;
        }
    }
}
