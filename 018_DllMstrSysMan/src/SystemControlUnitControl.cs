/*
 * Handles unit-update requests for the master system controller. UpdateUnit routes each request by
 * its sub-command to a dedicated handler, sets m_bSyncResponse for many of them, and runs some
 * under dedicated locks. Most storage handlers either copy the cached storage or build a new
 * payload, put it in place of the request data, and forward it with RequestToRemoting to the
 * storage named by m_nStorageUID. Master updates change the cached master under lockObjList, then
 * write to the database and then to the INI "MasterPort" value, in that order. Disk updates may
 * check the session user's camera rights, remove the drive from activated cameras and stop their
 * recording on every storage server before the disk change is forwarded.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using NiwLib.NiwInfo;

namespace DllMstrSysMan
{
    internal partial class SystemControl
    {
        /// <summary>
        /// Every handler reached from here reads m_lstData[0], so the emptiness check must come
        /// before the switch. ret starts as RET_SUCCESS and only a handler's result replaces it, so
        /// a case that only sets m_nResCode still returns the starting value.
        /// </summary>
        private RET_TYPE UpdateUnit(RequestObj reqObj)
        {
            RET_TYPE ret = RET_TYPE.RET_SUCCESS;
            // An empty data list is rejected with RES_FAIL_STRUCTURE and RET_ERROR before any
            // handler or lock is touched.
            if (reqObj.m_lstData.Count == 0)
            {
                reqObj.m_nResCode = RES_CODE.RES_FAIL_STRUCTURE;
                return RET_TYPE.RET_ERROR;
            }

            // Cases that set m_bSyncResponse do so before calling the handler, so the flag is
            // already on the request whatever the handler returns.
            switch (reqObj.m_nSubCommand)
            {
                // The sub-command is rewritten to SUB_RT_STORAGE_BASIC before UpdateStorageBasic
                // runs. Later steps that read m_nSubCommand therefore see the basic update, and
                // only the name and description are applied.
                case SUB_REQ_TYPE.SUB_RT_STORAGE_REG:
                    reqObj.m_bSyncResponse = true;
                    reqObj.m_nSubCommand = SUB_REQ_TYPE.SUB_RT_STORAGE_BASIC;
                    ret = UpdateStorageBasic(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_STORAGE_DISK:
                    ret = UpdateStorageDisk(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_STORAGE_RECORD:
                    ret = UpdateStorageRecord(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_STORAGE_EVENT:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateEventSound(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_STORAGE_ETC:
                    ret = UpdateStorageNetwork(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_STORAGE_DDNS:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateStorageDDNS(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_SYSTEM_SETTING:
                    ret = UpdateSystemSetting(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_E_BACKUP_COMMON:
                    ret = UpdateBackupCommon(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_E_BACKUP_SCHEDULE_OPTION:
                    ret = UpdateScheduleRemoteBackupCommon(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_SYSLOG_RECORD:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateSystemLog(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_CAMERA_DEVICE:
                    // Device and MAC-address updates take the same lockCreateObj, so the two can
                    // never run at the same time as each other.
                    lock (lockCreateObj)
                    {
                        ret = UpdateDevice(reqObj);
                    }
                    break;
                case SUB_REQ_TYPE.SUB_RT_CAMERA_MACADDRESS:
                    lock (lockCreateObj)
                    {
                        ret = UpdateDeviceMACAddress(reqObj);
                    }
                    break;
                case SUB_REQ_TYPE.SUB_RT_CAMERA_BASIC:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateCameraBasic(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_CAMERA_AV:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateCameraAV(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_CAMERA_REC_EVENT:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateCameraRecEvent(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_ALARM_PRESET:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateAlarmPreset(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_CAMERA_RECORD:
                    reqObj.m_bSyncResponse = true;
                    // m_bSyncResponse is set before lockRecord is taken; only the record update
                    // itself is serialised.
                    lock (lockRecord)
                    {
                        ret = UpdateCameraRecord(reqObj);
                    }
                    break;
                case SUB_REQ_TYPE.SUB_RT_CAMERA_SCHEDULE:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateCameraSchedule(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_CAMERA_EVENT:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateCameraEvent(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_CAMERA_DISK:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateCameraDisk(reqObj);
                    break;
                // These five sub-commands share one generic storage-aware handler. The sub-command
                // stays on the request, so that handler still gets the value it needs to tell them
                // apart.
                case SUB_REQ_TYPE.SUB_RT_CAMERA_OSD:
                case SUB_REQ_TYPE.SUB_RT_CAMERA_AUXILIARY:
                case SUB_REQ_TYPE.SUB_RT_CAMERA_DIRECTOR:
                case SUB_REQ_TYPE.SUB_RT_CAMERA_SWAP:
                case SUB_REQ_TYPE.SUB_RT_E_BACKUP_SCHEDULE:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateSimpleUnitWithStorage(reqObj);
                    break;
                // These four go to UpdateSimpleUnit, the generic path without the storage step
                // used by the group above.
                case SUB_REQ_TYPE.SCHEDULE:
                case SUB_REQ_TYPE.HOLIDAY:
                case SUB_REQ_TYPE.EMAIL:
                case SUB_REQ_TYPE.SUB_RT_CAMERA_VIDEOLOSS:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateSimpleUnit(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_CAMERA_ACTIVATE:
                    // Here m_bSyncResponse is set inside lockActivateCamObj, together with the
                    // activation call.
                    lock (lockActivateCamObj)
                    {
                        reqObj.m_bSyncResponse = true;
                        ret = UpdateCameraActivate(reqObj);
                    }
                    break;
                case SUB_REQ_TYPE.SUB_RT_ALARM_DIRECTOUT:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateAlarmOutActivate(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_USERGROUP:
                    reqObj.m_bSyncResponse = true;
                    lock (lockUpdateUserGroupObj)
                    {
                        ret = UpdateUserGroup(reqObj);
                    }
                    break;
                case SUB_REQ_TYPE.SUB_RT_USER: //just one user
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateUser(reqObj); // user << user account >> ONLY
                    break;
                case SUB_REQ_TYPE.SUB_RT_VIDEOINFO:
                    ret = UpdateVideoInfo(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_E_BACKUP_SCHEDULE_CAMERA:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateCameraScheduleRemoteBackup(reqObj);
                    break;
                case SUB_REQ_TYPE.SUB_RT_TIMEZONE:
                    reqObj.m_bSyncResponse = true;
                    ret = UpdateNTPClientInfo(reqObj);
                    break;
                // Unmatched sub-commands fall back to the payload's base type. A BASE_UNIT whose
                // m_nType is UNIT_MASTER goes to UpdateMaster after a trace of the command pair.
                // Any other unit gets RES_FAIL_STRUCTURE, and a payload that is not a unit passes
                // through untouched.
                default:
                    if (reqObj.m_lstData[0].m_nBaseType == BASE_OBJ_TYPE.BASE_UNIT)
                    {
                        Unit unit = reqObj.m_lstData[0] as Unit;
                        if (unit.m_nType == UNIT_TYPE.UNIT_MASTER)
                        {
                            OutputDebugString(2, "UpdateUnit", string.Format("{0} {1}", reqObj.m_nCommand, reqObj.m_nSubCommand), null);
                            ret = UpdateMaster(reqObj);
                        }
                        else
                        {
                            reqObj.m_nResCode = RES_CODE.RES_FAIL_STRUCTURE;
                        }
                    }
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Only the server mode and the master control port are taken from the request. Every other
        /// field of the cached master stays as it is. The lookup and the cache update run under
        /// lockObjList. The database and INI writes run after the lock is released. A failed cache
        /// update also reports RES_FAIL_MASTER_IS_NULL.
        /// </summary>
        private RET_TYPE UpdateMaster(RequestObj reqObj)
        {
            MasterServer reqMaster = reqObj.m_lstData[0] as MasterServer;
            MasterServer master = null;
            lock (lockObjList)
            {
                master = GetUnitFromObjlist(reqMaster.m_nUID) as MasterServer;
                if (master == null)
                {
                    reqObj.m_nResCode = RES_CODE.RES_FAIL_MASTER_IS_NULL;
                    return RET_TYPE.RET_ERROR;
                }

                // The cached master object is changed in place before UpdateUnitToObjlist is
                // called with it, so its new values are set even if that call then fails.
                master.m_nServerMode = reqMaster.m_nServerMode;
                master.m_NetworkInfo.m_nMasterControlPort = reqMaster.m_NetworkInfo.m_nMasterControlPort; // Master Port는 변경한다.

                if (UpdateUnitToObjlist(master) != RET_TYPE.RET_SUCCESS)
                {
                    reqObj.m_nResCode = RES_CODE.RES_FAIL_MASTER_IS_NULL;
                    return RET_TYPE.RET_ERROR;
                }
            }

            // The database write is reached only after the cache update succeeds. If it fails, the
            // cache already holds the new mode and port, but the INI value is not written.
            if (UpdateUnitToDB(master) != RET_TYPE.RET_SUCCESS)
            {
                reqObj.m_nResCode = RES_CODE.RES_FAIL_UPDATE_DB_FOR_MASTER;
                return RET_TYPE.RET_ERROR;
            }

            // Update the master port if this request is valid.
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "MasterPort", master.m_NetworkInfo.m_nMasterControlPort.ToString());
            OutputDebugString(2, "UpdateMaster", string.Format("SetRegValue-MasterPort {0}", master.m_NetworkInfo.m_nMasterControlPort), null);

            // The response carries the cached master itself, not the partial request object, so
            // the caller gets the complete stored record.
            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(master);

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Takes master settings from a storage server's network info, keeping the master control
        /// port one below the storage control port. For example, storage port 9001 with master port
        /// 8000 is rewritten to 9000, while 9000 is kept. The rewrite lands on the caller's storage
        /// object.
        /// </summary>
        private RET_TYPE UpdateMasterIfChanged(StorageServer storage, bool bUseReAccept)
        {
            bool bIsMstNicReset = false;
            MasterServer masterServer = this.GetMasterServerFromObjlist();

            if (storage.m_NetworkInfo.m_nMasterControlPort + 1 != storage.m_NetworkInfo.m_nStorageControlPort)
                storage.m_NetworkInfo.m_nMasterControlPort = storage.m_NetworkInfo.m_nStorageControlPort - 1;

            // A candidate master is built from the cached server mode and the storage's ports. NIC
            // 1 is then copied from the storage, and this candidate is used only for the
            // comparisons below.
            MasterServer reqMaster = new MasterServer();
            reqMaster.m_nServerMode = masterServer.m_nServerMode;
            reqMaster.m_NetworkInfo.m_nMasterControlPort = storage.m_NetworkInfo.m_nMasterControlPort;
            reqMaster.m_NetworkInfo.m_nStorageControlPort = storage.m_NetworkInfo.m_nStorageControlPort;
            reqMaster.m_NetworkInfo.m_nStorageMediaPort = storage.m_NetworkInfo.m_nStorageMediaPort;
            reqMaster.m_NetworkInfo.m_nStorageRemotePort = storage.m_NetworkInfo.m_nStorageRemotePort;
            reqMaster.m_NetworkInfo.m_nReservedPort = storage.m_NetworkInfo.m_nReservedPort;
            reqMaster.m_NetworkInfo.m_nHTTPPort = storage.m_NetworkInfo.m_nHTTPPort;
            reqMaster.m_NetworkInfo.m_nRTSPPort = storage.m_NetworkInfo.m_nRTSPPort;

            this.SyncMasterNic1InfoFromStorageNicInfo(reqMaster, storage);

            // If received storage info is different from master info, 
            // request registration of the master IP address.
            if (bUseReAccept)
            {
                // Only the first NIC entry's IP and MAC are compared. On a mismatch a
                // REQ_RT_MSTR_REG_IP result goes to the system manager requestor with UID 0, and
                // bIsMstNicReset records that the client manager must be started at the end.
                if (reqMaster.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress != masterServer.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress
                    || reqMaster.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress != masterServer.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress)
                {
                    bIsMstNicReset = true;

                    uint nUID = 0;
                    RequestObj _reqObj = new RequestObj();
                    _reqObj.m_nCommand = REQ_TYPE.REQ_RT_MSTR_REG_IP;
                    _reqObj.PushRequestor(MAN_TYPE.MAN_SYSTEM, nUID);
                    _reqObj.m_nResCode = RES_CODE.RES_SUCCESS_REGMASTERIP;
                    ResponseToRequestor(_reqObj);
                }
            }

            // The check is on mode, master port, NIC 1 IP and MAC, and the reserved port. The
            // HTTP, RTSP, media and remote ports do not trigger an update. On a change, the cached
            // master gets the storage's port and NIC 1 and goes through UpdateMaster under a new
            // sequence ID, which stores it and rewrites the INI port.
            if (IsChangedMasterInfo(reqMaster, masterServer))
            {
                masterServer.m_NetworkInfo.m_nMasterControlPort = storage.m_NetworkInfo.m_nMasterControlPort;    // Master Port accept from S/S.
                this.SyncMasterNic1InfoFromStorageNicInfo(masterServer, storage);
                RequestObj reqObj = new RequestObj();
                reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                reqObj.m_lstData.Add(masterServer);
                if (UpdateMaster(reqObj) != RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_ERROR;
                }
            }
            // 최초 Master 패킷이 수신되기전에 이미 Storage 패킷을 수신 후 IP가 변경된 경우를 처리
            if (bIsMstNicReset == true)
            {
                // This runs last and only when the re-accept check found a NIC difference. If
                // UpdateMaster failed above, the method has already returned and the client
                // manager is not started.
                this.DoStartClientMan();
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The start command for the client manager goes out through ResponseToRequestor with the
        /// system manager as requestor and UID 0, the same route as the master IP registration
        /// above.
        /// </summary>
        private void DoStartClientMan()
        {
            uint nUID = 0;
            RequestObj _reqObj = new RequestObj();
            _reqObj.m_nCommand = REQ_TYPE.REQ_RT_START_CLIENT_MGR;
            _reqObj.PushRequestor(MAN_TYPE.MAN_SYSTEM, nUID);
            _reqObj.m_nResCode = RES_CODE.RES_SUCCESS_START_CLIENT_MGR;
            ResponseToRequestor(_reqObj);
        }

        /// <summary>
        /// Checks run in order and the first difference returns true. Both masters must have at
        /// least one NIC entry, because index 0 is read for the IP and MAC checks.
        /// </summary>
        private bool IsChangedMasterInfo(MasterServer reqMaster, MasterServer master)
        {
            if (reqMaster.m_nServerMode != master.m_nServerMode)
                return true;

            if (reqMaster.m_NetworkInfo.m_nMasterControlPort != master.m_NetworkInfo.m_nMasterControlPort)
                return true;

            if (reqMaster.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress != master.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress)
                return true;

            if (reqMaster.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress != master.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress)
                return true;

            if (reqMaster.m_NetworkInfo.m_nReservedPort != master.m_NetworkInfo.m_nReservedPort)
                return true;

            return false;
        }

        /// <summary>
        /// Returns true only when the peer addresses, the storage remote port and the password all
        /// match the cached storage, so that nothing outside the basic fields differs. Peers are
        /// compared by position with !=, so [A, B] against [B, A] counts as a change, as does any
        /// difference in count.
        /// </summary>
        private bool OnlyUpdateStorageBasic(RequestObj reqObj)
        {
            StorageServer reqStorage = reqObj.m_lstData[0] as StorageServer;
            StorageServer storage = GetUnitFromObjlist(reqStorage.m_nUID) as StorageServer;

            if (storage.m_lstPeerAddress.Count != reqStorage.m_lstPeerAddress.Count)
                return false;

            for (int ix = 0; ix < storage.m_lstPeerAddress.Count; ix++)
            {
                if (storage.m_lstPeerAddress[ix] != reqStorage.m_lstPeerAddress[ix])
                    return false;
            }

            if (storage.m_NetworkInfo.m_nStorageRemotePort != reqStorage.m_NetworkInfo.m_nStorageRemotePort)
                return false;

            if (storage.m_strPassword != reqStorage.m_strPassword)
                return false;

            return true;
        }

        private RET_TYPE UpdateStorageBasic(RequestObj reqObj)
        {
            StorageServer reqStorage = reqObj.m_lstData[0] as StorageServer;
            StorageServer storage = GetUnitFromObjlist(reqStorage.m_nUID) as StorageServer;

            // Edits go to a copy, so the cached storage stays unchanged until
            // UpdateSimpleUnitWithStorage applies the result and hands it to the storage. Only the
            // name and description are taken from the request.
            StorageServer updStorage = storage.Copy();
            updStorage.m_strName = reqStorage.m_strName;
            updStorage.m_strDescription = reqStorage.m_strDescription;
            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(updStorage);

            // The request now carries the copy, so the generic handler sees a full storage record
            // with only the name and description changed. A failure there comes back as RET_ERROR,
            // with no result code set in this method.
            if (UpdateSimpleUnitWithStorage(reqObj) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_ERROR;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Like the basic update, but it also takes the peer addresses, remote port, user ID and
        /// password from the request and marks the copy as registered. It then reshapes the request
        /// as REQ_RT_UPDATE_UNIT / SUB_RT_STORAGE_REG, addresses it to that storage's UID and
        /// forwards it through RequestToRemoting instead of the generic handler.
        /// </summary>
        private RET_TYPE UpdateStorageRegister(RequestObj reqObj)
        {
            StorageServer reqStorage = reqObj.m_lstData[0] as StorageServer;
            StorageServer storage = GetUnitFromObjlist(reqStorage.m_nUID) as StorageServer;

            StorageServer updStorage = storage.Copy();
            updStorage.m_strName = reqStorage.m_strName;
            updStorage.m_strDescription = reqStorage.m_strDescription;
            // changed  peeradrr
            updStorage.m_lstPeerAddress = reqStorage.m_lstPeerAddress;
            updStorage.m_NetworkInfo.m_nStorageRemotePort = reqStorage.m_NetworkInfo.m_nStorageRemotePort;
            updStorage.m_strUserID = reqStorage.m_strUserID;
            updStorage.m_strPassword = reqStorage.m_strPassword;        
            
            updStorage.SetUnitStatus(STORAGE_STS.STORAGE_STS_REGISTERED);
            reqObj.m_nCommand = REQ_TYPE.REQ_RT_UPDATE_UNIT;
            reqObj.m_nSubCommand = SUB_REQ_TYPE.SUB_RT_STORAGE_REG;
            reqObj.m_nStorageUID = reqStorage.m_nUID;
            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(updStorage);

            if (RequestToRemoting(reqObj) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_ERROR;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// A change to recording status is first checked against the session user's camera rights.
        /// If the check fails, the request goes back through OnUpdateStorageDisk with its status
        /// reverted to mount and RES_FAIL_NOT_CAM_AUTHORIZED. Otherwise cameras are updated for the
        /// drive, the cached capacity figures are copied in, and the disk is forwarded to its
        /// storage.
        /// </summary>
        private RET_TYPE UpdateStorageDisk(RequestObj reqObj)
        {
            DiskInfo diskReq = reqObj.m_lstData[0] as DiskInfo;

            // Check if login user has authority for accessing cameras 
            //  recorded in the disk requested.
            if (diskReq.m_nDiskStatus == DISK_STATUS.DISK_STS_RECORDING)
            {
                if (!this.CheckDiskCameraAuth(diskReq, reqObj.m_lSessionID))
                {
                    diskReq.m_nDiskStatus = DISK_STATUS.DISK_STS_MOUNT;
                    reqObj.m_nResCode = RES_CODE.RES_FAIL_NOT_CAM_AUTHORIZED;
                    this.OnUpdateStorageDisk(reqObj);
                    return RET_TYPE.RET_ERROR;
                }
            }

            // This step runs before the disk is forwarded. A failure here stops the disk update
            // before any request reaches the storage server.
            if (UpdateCameraWithReleasedDisk(diskReq) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_ERROR;
            }

            StorageServer storage = GetUnitFromObjlist(diskReq.m_nStorageUID) as StorageServer;
            // Format status and space figures come from the cached disk with the same name. If no
            // cached disk matches, the request's own values are sent unchanged.
            foreach (DiskInfo diskInfo in storage.m_lstDiskInfo)
            {
                if (diskInfo.m_strName == diskReq.m_strName)
                {
                    diskReq.m_nFormatStatus = diskInfo.m_nFormatStatus;
                    diskReq.m_nTotalSpace = diskInfo.m_nTotalSpace;
                    diskReq.m_nFreeSpace = diskInfo.m_nFreeSpace;
                    diskReq.m_nUsedSpace = diskInfo.m_nUsedSpace;
                    break;
                }
            }

            reqObj.m_nStorageUID = diskReq.m_nStorageUID;
            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(diskReq);

            if (RequestToRemoting(reqObj) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_ERROR;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The drive is taken from the first character of the disk name. The default admin UID is
        /// always allowed. Any other user must hold, in m_lstAuthCameraUID, every camera whose
        /// recording mask includes that drive. One missing camera returns false, and a drive with
        /// no cameras returns true.
        /// </summary>
        private bool CheckDiskCameraAuth(DiskInfo diskReq, ushort sessionID)
        {
            DRIVE_INDEX driveIndex = ConvertDiskNameToDriveIndex(diskReq.m_strName.Substring(0, 1));

            User tmpUser = new User();
            // The tool login list takes priority: the session is looked up there first, then in
            // the normal login list.
            if (this.m_dicToolLoginlist.ContainsKey(sessionID))
            {
                tmpUser = this.m_dicToolLoginlist[sessionID];
            }
            else if (this.m_dicLoginlist.ContainsKey(sessionID))
            {
                tmpUser = this.m_dicLoginlist[sessionID];
            }

            if (tmpUser.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_UID)
            {
                return true;
            }

            User user = this.GetUnitFromObjlist(tmpUser.m_nUID) as User;

            // Check if login user has authority for accessing cameras 
            //  recorded in the disk requested.
            List<Unit> lstCamera = new List<Unit>();
            this.GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.UNIT_CAMERA);
            // All cameras are checked here, activated or not, unlike the release step, which works
            // only on activated cameras.
            foreach (Camera cam in lstCamera)
            {
                // A camera counts as recording on the drive when every bit of the drive flag is
                // set in its mask. For example, with drive flag D and mask D|E, (D|E) & D equals
                // D.
                if ((cam.m_Record.m_RecDisk & driveIndex) == driveIndex)
                {
                    bool bAuthed = false;
                    foreach (uint camUID in user.m_lstAuthCameraUID)
                    {
                        if (camUID == cam.m_nUID)
                        {
                            bAuthed = true;
                            break;
                        }
                    }

                    if (!bAuthed)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Acts only when the disk's requested status is DISK_STS_RECORDING. Each activated camera
        /// that records on the drive has the drive removed from its mask and is saved. A
        /// stop-record request then goes to every storage server, and the camera's schedule is
        /// pushed to storage. The first failure returns at once, so cameras handled earlier stay
        /// changed.
        /// </summary>
        private RET_TYPE UpdateCameraWithReleasedDisk(DiskInfo disk)
        {
            if (disk.m_nDiskStatus == DISK_STATUS.DISK_STS_RECORDING)
            {
                DRIVE_INDEX driveIndex = ConvertDiskNameToDriveIndex(disk.m_strName.Substring(0, 1));
                List<Camera> lstCamera = new List<Camera>();
                this.GetActivatedCameraListFromObjlist(ref lstCamera);

                for (int iCamIdx = 0; iCamIdx < lstCamera.Count; iCamIdx++)
                {
                    if ((lstCamera[iCamIdx].m_Record.m_RecDisk & driveIndex) == driveIndex)
                    {
                        // The drive bit is cleared from the mask. For example, mask D|E becomes E.
                        // Mask D becomes NONE, and then both schedule UIDs are reset to 0, since
                        // the camera no longer records on any drive.
                        lstCamera[iCamIdx].m_Record.m_RecDisk = lstCamera[iCamIdx].m_Record.m_RecDisk & (~driveIndex);
                        if (lstCamera[iCamIdx].m_Record.m_RecDisk == DRIVE_INDEX.NONE)
                        {
                            lstCamera[iCamIdx].m_Record.m_nScheduleUID = 0;
                            lstCamera[iCamIdx].m_Record.m_nRemovedScheduleUID = 0;
                        }

                        // Update db and objlist for Camera.
                        if (this.UpdateSimpleUnitWithEvent(lstCamera[iCamIdx]) != RET_TYPE.RET_SUCCESS)
                        {
                            return RET_TYPE.RET_ERROR;
                        }

                        // Send Stop_Record_Packet to ALL S/S.
                        List<Unit> lstStorage = new List<Unit>();
                        this.GetUnitListFromObjlist(ref lstStorage, UNIT_TYPE.UNIT_STORAGESVR);
                        // Each storage server gets its own stop request with a new sequence ID,
                        // all carrying the same camera object. This goes to every storage server,
                        // not only the one that owns the disk.
                        foreach (Unit stor in lstStorage)
                        {
                            RequestObj stopReq1 = new RequestObj();
                            stopReq1.m_nSeqID = this.m_MstrSysManager.GetNextSeqID();
                            stopReq1.m_nCommand = REQ_TYPE.REQ_RT_STOP_RECORD_CAMERA;
                            stopReq1.m_nSubCommand = SUB_REQ_TYPE.SUB_RT_CAMERA_DISK;
                            stopReq1.m_nStorageUID = stor.m_nUID;
                            stopReq1.m_lstData.Add(lstCamera[iCamIdx]);

                            if (this.RequestToRemoting(stopReq1) != RET_TYPE.RET_SUCCESS)
                            {
                                return RET_TYPE.RET_ERROR;
                            }
                        }

                        // Update Camera's ScheduleUID or RemovedScheduleUID into Storage.
                        if (this.UpdateCameraScheduleToStorage(lstCamera[iCamIdx], 0) != RET_TYPE.RET_SUCCESS)
                        {
                            return RET_TYPE.RET_ERROR;
                        }
                    }
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Builds a new RecordInfo instead of copying the cached one, so only the fields set here
        /// reach the storage. The request data is replaced by that RecordInfo alone. The master is
        /// read only for the m_nMaxDeviceCount shown in the debug trace.
        /// </summary>
        private RET_TYPE UpdateStorageRecord(RequestObj reqObj)
        {
            StorageServer reqStorage = reqObj.m_lstData[0] as StorageServer;
            StorageServer storage = GetUnitFromObjlist(reqStorage.m_nUID) as StorageServer;

            RecordInfo recordInfo = new RecordInfo();
            recordInfo.m_nUseAutoRemoveFile = reqStorage.m_RecordInfo.m_nUseAutoRemoveFile;
            recordInfo.m_nAutoRemoveDay = reqStorage.m_RecordInfo.m_nAutoRemoveDay;
            recordInfo.m_nUseOverwrite = reqStorage.m_RecordInfo.m_nUseOverwrite;
            // Audio recording is always set to 1, whatever the request holds.
            recordInfo.m_nUseAudio = 1;
            recordInfo.m_nMinFreeSpace = reqStorage.m_RecordInfo.m_nMinFreeSpace;
            recordInfo.m_bDelRecFile = reqStorage.m_RecordInfo.m_bDelRecFile;
            // The maximum pre-record value comes from the cached storage, so a client cannot
            // change it through this request.
            recordInfo.m_nMaxPreRec = storage.m_RecordInfo.m_nMaxPreRec;
            recordInfo.m_nUseRecoverRec = reqStorage.m_RecordInfo.m_nUseRecoverRec;

            MasterServer reqMaster = GetMasterServerFromObjlist();

            reqObj.m_nStorageUID = reqStorage.m_nUID;
            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(recordInfo);

            OutputDebugString(1, null, string.Format("UpdateStorageRecord m_nUseOverwrite[{0}] m_nMaxDeviceCount[{1}] m_nUseRecoverRec[{2}]", recordInfo.m_nUseOverwrite, reqMaster.m_regInfo.m_nMaxDeviceCount, recordInfo.m_nUseRecoverRec), null);

            if (RequestToRemoting(reqObj) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_ERROR;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Starts from a copy of the cached storage and takes only the retry cycle, retry count and
        /// auto-remove settings from the request. Any other backup fields keep their stored values.
        /// Only the BackupInfo object, not the whole storage, is forwarded to the storage named by
        /// the request UID.
        /// </summary>
        private RET_TYPE UpdateBackupCommon(RequestObj reqObj)
        {
            StorageServer reqStorage = reqObj.m_lstData[0] as StorageServer;
            StorageServer storage = GetUnitFromObjlist(reqStorage.m_nUID) as StorageServer;

            StorageServer updStorage = storage.Copy();
            updStorage.m_BackupInfo.m_nRetryCycle = reqStorage.m_BackupInfo.m_nRetryCycle;
            updStorage.m_BackupInfo.m_nRetryCount = reqStorage.m_BackupInfo.m_nRetryCount;
            updStorage.m_BackupInfo.m_nUseAutoRemoveFile = reqStorage.m_BackupInfo.m_nUseAutoRemoveFile;
            updStorage.m_BackupInfo.m_nAutoRemoveDay = reqStorage.m_BackupInfo.m_nAutoRemoveDay;

            reqObj.m_nStorageUID = reqStorage.m_nUID;
            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(updStorage.m_BackupInfo);

            if (RequestToRemoting(reqObj) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_ERROR;
            }

            return RET_TYPE.RET_SUCCESS;
        }
    }
}
