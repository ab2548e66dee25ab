/*
 * Validates backup-schedule target paths, checks a session's camera rights for a schedule, pushes
 * unit changes through the parent/child unit tree, routes update responses and events by
 * sub-command or unit type, finds SCSI-backed drive letters through WMI, and runs the
 * storage-server connect handshake. Shared state is the cached object list `m_aObjectlist`, the
 * login dictionaries and `lockObjList`, which guards only some of the object-list writes here. The
 * storage flow is in two halves. `ConnectToStorages` sends one REQ_CONNECT per cached storage
 * server. `OnConnectStorage` handles each reply: it merges DB and cache data into the reply,
 * stores it, then sends events, unit lists and device connections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using NiwLib;
using NiwLib.NiwInfo;
using NiwLib.Util;

namespace DllMstrSysMan
{
    internal partial class SystemControl
    {
        #region Func-Backup Schedule

        /// <summary>
        /// Walks all disks and checks the first one whose letter matches the first letter of the
        /// schedule path. LOCAL schedules need a removable drive that is also in the USB list;
        /// REMOTE schedules need a remote drive. The path must then be at least three characters,
        /// have ':' then '\', hold no invalid path characters, and be accepted by FileInfo. Returns
        /// 0 on success. For example, "e:\Rec" on a removable E drive listed as "E" passes. A path
        /// whose letter matches no disk falls through to ERR_BACKUP_SCHEDULE_INVALID_PATH_CHAR.
        /// </summary>
        private RES_CODE CheckScheduleBackupDriveType(BackupSchedule bs)
        {
            List<string> removableDrives = new List<string>();
            // If the USB query throws, the list stays empty. Every LOCAL schedule then fails the
            // removable check with ERR_BACKUP_SCHEDULE_WRONG_TYPE instead of the exception
            // escaping.
            try
            {
                removableDrives = GetUsbDiskList().ToList();
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, this, $"### DllMstrSysMan.GetUsbDiskList exception error - {ex.Message} ");
            }

            List<DiskInfo> driveInfoList = GetAllDiskInfo();
            foreach (var drive in driveInfoList)
            {
                OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType DrivePath[{bs.m_strDrivePath}] ServerType[{bs.m_nServerType}] Drive[{drive.m_strName}]$$$$$$", null);
                // Only the schedule path is uppercased. The drive name's first character is
                // compared as it stands, so "e:\..." matches a drive named "E:".
                if (drive.m_strName[0] != bs.m_strDrivePath.ToUpper()[0]) continue;

                if (bs.m_nServerType == BACKUP_SCHEDULE_SERVER_TYPE.LOCAL)
                {
                    // The USB list is matched by the bare drive letter (for example "E"), so its
                    // entries must be single-letter strings for a LOCAL schedule to pass.
                    if (drive.m_nDriveType != DRIVE_TYPE.REMOVABLE || !removableDrives.Contains(drive.m_strName[0].ToString()))
                    {
                        OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType Err 01-1 DriveType $$$$$$", null);
                        return RES_CODE.ERR_BACKUP_SCHEDULE_WRONG_TYPE;
                    }
                }

                // A server type other than LOCAL or REMOTE skips both drive-type checks and goes
                // straight to the path checks.
                if (bs.m_nServerType == BACKUP_SCHEDULE_SERVER_TYPE.REMOTE && drive.m_nDriveType != DRIVE_TYPE.REMOTE)
                {
                    OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType Err 01-2 DriveType $$$$$$", null);
                    return RES_CODE.ERR_BACKUP_SCHEDULE_ROOT_PATH;
                }

                char[] invalidPathChars = Path.GetInvalidPathChars();
                foreach (var invalidPathChar in invalidPathChars)
                {
                    if (bs.m_strDrivePath.Contains(invalidPathChar))
                    {
                        OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType Err 02 invalidPathChar $$$$$$", null);
                        return RES_CODE.ERR_BACKUP_SCHEDULE_INVALID_PATH_CHAR;
                    }
                }
                // Rejects "E:" or "E" here. Once past this check, the length guards on the next
                // two checks always hold.
                if (bs.m_strDrivePath.Length < 3)
                {
                    OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType Err 02-1 invalidPathChar(:) $$$$$$", null);
                    return RES_CODE.ERR_BACKUP_SCHEDULE_INVALID_PATH_CHAR;
                }
                // Index 1 must be ':' and index 2 must be '\'. For example, "E:Rec" fails at index
                // 2 and "E\Rec" fails at index 1.
                if (bs.m_strDrivePath.Length > 1 && bs.m_strDrivePath.ToUpper()[1] != ':')
                {
                    OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType Err 03 invalidPathChar(:) $$$$$$", null);
                    return RES_CODE.ERR_BACKUP_SCHEDULE_INVALID_PATH_CHAR;
                }
                if (bs.m_strDrivePath.Length > 2 && bs.m_strDrivePath.ToUpper()[2] != '\\')
                {
                    OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType Err 04 invalidPathChar(\\) $$$$$$", null);
                    return RES_CODE.ERR_BACKUP_SCHEDULE_INVALID_PATH_CHAR;
                }

                bool bSuccess = false;
                try
                {
                    // The FileInfo is built only so its constructor validates the path, and it is
                    // then discarded. The three caught exception types each count as failure; any
                    // other exception type propagates.
                    new FileInfo(bs.m_strDrivePath);
                    bSuccess = true;
                }
                catch (ArgumentException ex)
                {
                    OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType Err 05 [{ex.ToString()}] $$$$$$", null);
                }
                catch (PathTooLongException ex)
                {
                    OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType Err 06 [{ex.ToString()}] $$$$$$", null);
                }
                catch (NotSupportedException ex)
                {
                    OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType Err 07 [{ex.ToString()}] $$$$$$", null);
                }

                // On failure the loop goes on to any further disk with the same letter. The final
                // return is reached when no disk matched or every matching disk failed the path
                // check.
                if (bSuccess)
                {
                    OutputDebugString(1, null, $"##### CheckScheduleBackupDriveType Success $$$$$$", null);
                    return 0;
                }
            }
            return RES_CODE.ERR_BACKUP_SCHEDULE_INVALID_PATH_CHAR;
        }


        #endregion

        #region Func-Schedule

        /// <summary>
        /// Returns true for the default admin. Otherwise it returns true only if every cached
        /// camera whose record uses this schedule's UID is in the user's authorized camera list. A
        /// schedule used by no camera also returns true. The first unauthorized camera returns
        /// false.
        /// </summary>
        private bool CheckScheduleCameraAuth(ScheduleRecord scheduleReq, ushort sessionID)
        {
            User user = new User();
            // The tool login list takes precedence. The client login list is read only when the
            // session is not in the tool list.
            if (m_dicToolLoginlist.ContainsKey(sessionID))
                user = m_dicToolLoginlist[sessionID];
            else if (m_dicLoginlist.ContainsKey(sessionID))
                user = m_dicLoginlist[sessionID];

            if (user.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_UID)
                return true;

            // The authorized camera list is read from the object-list entry for the user's UID,
            // not from the login-list entry found above.
            User userInfo = GetUnitFromObjlist(user.m_nUID) as User;
            List<Unit> cameraList = new List<Unit>();
            GetUnitListFromObjlist(ref cameraList, UNIT_TYPE.CAMERA);
            foreach (Camera camera in cameraList)
            {
                if (camera.m_Record.m_nScheduleUID == scheduleReq.m_nUID)
                {
                    bool bCameraAuth = false;
                    foreach (uint cameraAuthUID in userInfo.m_lstAuthCameraUID)
                    {
                        if (cameraAuthUID == camera.m_nUID)
                        {
                            bCameraAuth = true;
                            break;
                        }
                    }
                    if (!bCameraAuth)
                        return false;
                }
            }
            return true;
        }

        #endregion

        #region Func-Unit

        /// <summary>
        /// For email units, the duplicate-name check runs before anything is written. On failure it
        /// sets ERR_DUPLICATED_EMAIL and leaves the DB and cache untouched. The email controller is
        /// told about the first data item only after `OnUpdateSimpleUnit` has finished its DB,
        /// cache and event steps for every item.
        /// </summary>
        private RET_TYPE UpdateSimpleUnit(RequestObj reqObj)
        {
            Unit unit = reqObj.m_lstData[0] as Unit;
            if (unit.m_nType == UNIT_TYPE.EMAIL && CheckDuplicateName(unit) == RET_TYPE.ERROR)
            {
                reqObj.m_nResCode = RES_CODE.ERR_DUPLICATED_EMAIL;
                return RET_TYPE.ERROR;
            }

            if (OnUpdateSimpleUnit(reqObj) != RET_TYPE.SUCCESS)
                return RET_TYPE.ERROR;
            if ((reqObj.m_lstData[0] as Unit).m_nType == UNIT_TYPE.EMAIL)
            {
                m_EmailControl.UpdateEmail(reqObj.m_lstData[0] as Email);
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Recursively applies a depth delta and status to a unit and every descendant. Each unit
        /// in the family goes through the same per-unit steps, and each child is appended to
        /// reqObj.m_lstData so the response carries the whole family. For example, with iDepth 1
        /// and bDepthP true, a group at P-depth 2 becomes 3 and each descendant's P-depth also
        /// rises by 1.
        /// </summary>
        private RET_TYPE UpdateUnitFamilyWithResponse(RequestObj reqObj, ref Unit unit, int iDepth, bool bDepthP, UNIT_STATUS status)
        {
            lock (lockObjList)
            {
                if (bDepthP)
                    unit.m_nDepthP += iDepth;
                else
                    unit.m_nDepthL += iDepth;

				// DUP_NONE is passed to SetUnitStatus; any other status is passed to AddUnitStatus
				// instead.
				if (status != UNIT_STATUS.DUP_NONE)
					unit.AddUnitStatus((int)status);
				else
					unit.SetUnitStatus((int)status);

                // Only the object-list update runs under `lockObjList`. The DB write, event and
                // storage forwarding below run outside it.
                if (UpdateUnitToObjlist(unit) != RET_TYPE.SUCCESS)
                {
                    reqObj.m_nResCode = RES_CODE.ERR_SYSTEM_UNKNOWN;
                    return RET_TYPE.ERROR;
                }
            }
            // Status-info requests skip the DB write, so they change only the cache and the event
            // stream.
            if (reqObj.m_nCommand != REQ_TYPE.REQ_UNIT_STATUS_INFO)
            {
                if (UpdateUnitToDB(unit) != RET_TYPE.SUCCESS)
                {
                    reqObj.m_nResCode = RES_CODE.ERR_DB_ERROR;
                    return RET_TYPE.ERROR;
                }
            }
            if (SendEventWithResponse(reqObj, unit, EVENT_TYPE.EVENT_UNIT_UPDATED) != RET_TYPE.SUCCESS)
                return RET_TYPE.ERROR;

            // A changed user or user group is forwarded as an UPD_USER request to each cached
            // storage server, each with its own sequence ID. The first failed send aborts the
            // whole family update.
            if (unit.m_nType == UNIT_TYPE.USER || unit.m_nType == UNIT_TYPE.USER_GROUP)
            {
                List<Unit> lstStorageServer = new List<Unit>();
                GetUnitListFromObjlist(ref lstStorageServer, UNIT_TYPE.STORAGE_SERVER);
                foreach (Unit storage in lstStorageServer)
                {
                    RequestObj reqObjSend = new RequestObj();
                    reqObjSend.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                    reqObjSend.m_nCommand = REQ_TYPE.REQ_UPDATE_UNIT;
                    reqObjSend.m_nSubCommand = SUB_REQ_TYPE.UPD_USER;
                    reqObjSend.m_nStorageUID = storage.m_nUID;
                    // A changed user is also the storage's account (sent with its own parent).
                    if (unit.m_nType == UNIT_TYPE.USER && SendUsersToStorage(new List<Unit> { unit }, storage.m_nUID) != RET_TYPE.SUCCESS)
                        return RET_TYPE.ERROR;
                    // The parent PID is set to the target storage's UID for this request, then set
                    // to 0 after the send. After a fully successful loop the unit's parent PID is
                    // therefore 0.
                    unit.m_nParentPID = storage.m_nUID;
                    reqObjSend.m_lstData.Add(unit);
                    if (RequestToRemoting(reqObjSend) != RET_TYPE.SUCCESS)
                        return RET_TYPE.ERROR;
                    unit.m_nParentPID = 0;
                }
            }

            // A device updated with a zero depth delta does not cascade to its children.
            if (unit.m_nType == UNIT_TYPE.DEVICE && iDepth == 0)
                return RET_TYPE.SUCCESS;

            // A child is any cached unit whose physical or logical parent is this unit. The same
            // delta and status are applied to it recursively.
            for (int iIndex = 0; iIndex < m_aObjectlist.Count; iIndex++)
            {
                Unit unitObject = m_aObjectlist[iIndex] as Unit;
                if (unitObject.m_nParentPID == unit.m_nUID || unitObject.m_nParentLID == unit.m_nUID)
                {
                    // Children of a user receive the parent's authorized camera list object and
                    // function permissions. A child that is not a User would give a null from the
                    // cast here.
                    if (unit.m_nType == UNIT_TYPE.USER)
                    {
                        User userIn = unit as User;
                        User userObject = unitObject as User;
                        userObject.m_lstAuthCameraUID = userIn.m_lstAuthCameraUID;
                        userObject.m_nFuncPermission = userIn.m_nFuncPermission;
                    }

                    reqObj.m_lstData.Add(unitObject);

                    if (UpdateUnitFamilyWithResponse(reqObj, ref unitObject, iDepth, bDepthP, status) == RET_TYPE.ERROR)
                        return RET_TYPE.ERROR;
                }
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Event-side counterpart of `UpdateUnitFamilyWithResponse`. It takes no lock, writes no
        /// DB, always calls SetUnitStatus, and reports each unit with SendObjectEvent instead of a
        /// response. PIP_HEAD units return at once, so they and their subtrees are left unchanged.
        /// </summary>
        private RET_TYPE UpdateUnitFamilyWithEvent(ref Unit unit, int iDepth, bool bDepthP, UNIT_STATUS status)
        {
            if (unit.m_nType == UNIT_TYPE.PIP_HEAD)
                return RET_TYPE.SUCCESS;

            if (bDepthP)
                unit.m_nDepthP += iDepth;
            else
                unit.m_nDepthL += iDepth;
            unit.SetUnitStatus((int)status);
            if (UpdateUnitToObjlist(unit) != RET_TYPE.SUCCESS)
                return RET_TYPE.ERROR;

            // The event type is stored on the unit before it is sent, so the sent object carries
            // EVENT_UNIT_UPDATED.
            unit.m_nEventType = EVENT_TYPE.EVENT_UNIT_UPDATED;
            if (SendObjectEvent(unit, EVENT_TYPE.EVENT_UNIT_UPDATED, 0) != RET_TYPE.SUCCESS)
                return RET_TYPE.ERROR;

            if (unit.m_nType == UNIT_TYPE.DEVICE && iDepth == 0)
                return RET_TYPE.SUCCESS;

            for (int iIndex = 0; iIndex < m_aObjectlist.Count; iIndex++)
            {
                Unit unitObject = m_aObjectlist[iIndex] as Unit;
                if (unitObject.m_nParentPID == unit.m_nUID || unitObject.m_nParentLID == unit.m_nUID)
                {
                    if (unit.m_nType == UNIT_TYPE.USER)
                    {
                        User userIn = unit as User;
                        User userObject = unitObject as User;
                        userObject.m_lstAuthCameraUID = userIn.m_lstAuthCameraUID;
                        userObject.m_nFuncPermission = userIn.m_nFuncPermission;
                    }
                    if (UpdateUnitFamilyWithEvent(ref unitObject, iDepth, bDepthP, status) == RET_TYPE.ERROR)
                        return RET_TYPE.ERROR;
                }
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Routes an update response to its handler by sub-command. A sub-command not listed
        /// returns ERROR.
        /// </summary>
        private RET_TYPE OnUpdateUnitWithResponse(RequestObj resObj)
        {
            RET_TYPE rstRes = RET_TYPE.ERROR;
            switch (resObj.m_nSubCommand)
            {
                case SUB_REQ_TYPE.UPD_SERVER:
                    rstRes = OnUpdateServerMode(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_STORAGE:
                    rstRes = OnUpdateStorageServer(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_DISK:
                    rstRes = OnUpdateStorageDisk(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_RECORD:
                    rstRes = OnUpdateStorageRecord(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_DDNS:
                    rstRes = OnUpdateStorageDDNS(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_SYSTEM_SETTING:
                    rstRes = OnUpdateSystemSetting(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_DEVICE:
                    rstRes = OnUpdateDevice(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_CAMERA_ACTIVATE:
                    rstRes = OnUpdateCameraActivate(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_CAMERA:
                    rstRes = OnUpdateCamera(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_CAMERA_AV:
                    rstRes = OnUpdateCameraAV(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_VIDEO_INFO:
                    rstRes = OnUpdateVideoInfo(resObj);
                    break;

                case SUB_REQ_TYPE.UPD_BACKUP_COMMON:
                    rstRes = OnUpdateBackupCommon(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_SCHEDULE_REMOTE_BACKUP_COMMON:
                    rstRes = OnUpdateScheduleRemoteBackupCommon(resObj);
                    break;
                case SUB_REQ_TYPE.UPD_DEVICE_MAC:
                    rstRes = OnUpdateDeviceMACAddress(resObj);
                    break;
                default:
                    break;
            }
            return rstRes;
        }

        /// <summary>
        /// Each unit is written in this order: DB, then cache, then event. The first failure
        /// returns at once, and units already processed stay updated.
        /// </summary>
        private RET_TYPE OnUpdateSimpleUnit(RequestObj resObj)
        {
            foreach (Unit unit in resObj.m_lstData)
            {
                if (UpdateUnitToDB(unit) != RET_TYPE.SUCCESS)
                {
                    resObj.m_nResCode = RES_CODE.ERR_DB_ERROR;
                    return RET_TYPE.ERROR;
                }
                if (UpdateUnitToObjlist(unit) != RET_TYPE.SUCCESS)
                {
                    resObj.m_nResCode = RES_CODE.ERR_SYSTEM_UNKNOWN;
                    return RET_TYPE.ERROR;
                }
                if (SendEventWithResponse(resObj, unit, EVENT_TYPE.EVENT_UNIT_UPDATED) != RET_TYPE.SUCCESS)
                    return RET_TYPE.ERROR;
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Same DB-then-cache order as `OnUpdateSimpleUnit`, but no event is sent.
        /// </summary>
        private RET_TYPE OnUpdateSimpleUnitWithoutEvent(RequestObj resObj)
        {
            foreach (Unit unit in resObj.m_lstData)
            {
                if (UpdateUnitToDB(unit) != RET_TYPE.SUCCESS)
                {
                    resObj.m_nResCode = RES_CODE.ERR_DB_ERROR;
                    return RET_TYPE.ERROR;
                }
                if (UpdateUnitToObjlist(unit) != RET_TYPE.SUCCESS)
                {
                    resObj.m_nResCode = RES_CODE.ERR_SYSTEM_UNKNOWN;
                    return RET_TYPE.ERROR;
                }
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Explicit sub-commands win. Otherwise the type of the first data item picks the handler.
        /// An empty list, a null first item, or a type not listed returns ERROR.
        /// </summary>
        private RET_TYPE OnUpdateUnitWithEvent(EventObj evtObj)
        {
            RET_TYPE rstRes = RET_TYPE.ERROR;
            if (evtObj.m_nSubCommand == SUB_EVENT_TYPE.UPD_STORAGE_SERVER_WITH_EVENT)
            {
                rstRes = OnUpdateStorageServerWithEvent(evtObj);
            }
            else if (evtObj.m_nSubCommand == SUB_EVENT_TYPE.UPD_VIDEO_INFO_WITH_EVENT)
            {
                rstRes = OnUpdateVideoInfoWithEvent(evtObj);
            }
            else if(evtObj.m_lstData.Count > 0 && evtObj.m_lstData[0] != null)
            {
                Unit unit = evtObj.m_lstData[0] as Unit;                
                if (unit.m_nType == UNIT_TYPE.STORAGE_SERVER)
                {
                    rstRes = OnUpdateStorageServerWithEvent(evtObj);
                }
                else if (unit.m_nType == UNIT_TYPE.DEVICE || unit.m_nType == UNIT_TYPE.DEVICE_AUTO_DETECT || unit.m_nType == UNIT_TYPE.WALLPAD ||
                    unit.m_nType == UNIT_TYPE.BUTTON)
                {
                    rstRes = OnUpdateDeviceWithEvent(evtObj);
                }
                else if (unit.m_nType == UNIT_TYPE.CAMERA)
                {
                    rstRes = OnUpdateCameraWithEvent(evtObj);
                }
            }

            return rstRes;
        }

        /// <summary>
        /// Returns true when the drive letter of driveName sits on a partition of a disk whose WMI
        /// InterfaceType is "SCSI". The chain is disk drive → partition → logical disk. Any WMI
        /// exception is logged and gives false.
        /// </summary>
        private bool IsSCSIDisk(string driveName)
        {
            bool scsiDiskBoolean = false;
            ManagementClass mcDiskDriveToDiskPartition = null;
            ManagementObjectCollection moclDiskDriveToDiskPartition = null;         
            ManagementClass mcLogicalDiskToPartition = null;
            ManagementObjectCollection moclLogicalDiskToPartition = null;
            try
            {
                ManagementScope ms = new ManagementScope(@"\\" + Environment.MachineName + @"\root\cimv2");
                ms.Connect();

                Dictionary<string, Dictionary<string, string>> dicHDDInfo = new Dictionary<string, Dictionary<string, string>>();
                
                using(ManagementClass mcDiskDrive = new ManagementClass("Win32_Diskdrive"))
                using (ManagementObjectCollection moclDiskDrive = mcDiskDrive.GetInstances())
                {
                    foreach (ManagementObject mo in moclDiskDrive)
                    {
                        // Collects the DeviceIds of SCSI disk drives; only the key set is used
                        // later, and the inner dictionaries stay empty.
                        if (mo != null && mo["InterfaceType"].ToString() == "SCSI" && !dicHDDInfo.ContainsKey((string)mo["DeviceId"]))
                        {
                            dicHDDInfo.Add((string)mo["DeviceId"], new Dictionary<string, string>());
                        }
                    }
                }

                // Maps partition path → owning disk drive, taken from
                // Win32_DiskDriveToDiskPartition. Only the first entry per partition is kept.
                Dictionary<string, ManagementObject> DiskDriveToDiskPartput = new Dictionary<string, ManagementObject>();
                {
                    //(DiskDrive > HDDDrive(DrivePath), Partition > DrivePath)
                    Dictionary<string, ManagementObject> PartitionToDrivePath = new Dictionary<string, ManagementObject>();

                    #region get DiskDrive list, Partition list
                    mcDiskDriveToDiskPartition = new ManagementClass("Win32_DiskDriveToDiskPartition");
                    moclDiskDriveToDiskPartition = mcDiskDriveToDiskPartition.GetInstances();
                    foreach (ManagementObject mo in moclDiskDriveToDiskPartition)
                    {
                        if (!DiskDriveToDiskPartput.ContainsKey((string)mo["Dependent"]))
                        {
                            ManagementObject DiskDrive = new ManagementObject((string)mo["Antecedent"]);
                            DiskDriveToDiskPartput.Add((string)mo["Dependent"], DiskDrive);
                        }
                    }

                    // Maps partition path → logical disk, taken from Win32_LogicalDiskToPartition,
                    // so both maps share the partition path as key.
                    mcLogicalDiskToPartition = new ManagementClass("Win32_LogicalDiskToPartition");
                    moclLogicalDiskToPartition = mcLogicalDiskToPartition.GetInstances();
                    foreach (ManagementObject mo in moclLogicalDiskToPartition)
                    {
                        if (!PartitionToDrivePath.ContainsKey((string)mo["Antecedent"]))
                        {
                            ManagementObject Partition = new ManagementObject((string)mo["Dependent"]);
                            PartitionToDrivePath.Add((string)mo["Antecedent"], Partition);
                        }
                    }
                    #endregion

                    foreach (var item in DiskDriveToDiskPartput)
                    {
                        var deviceId = (string) item.Value["DeviceId"];

                        
                        // A partition counts only if its disk's DeviceId was collected as SCSI and
                        // the partition also has a logical disk.
                        if (dicHDDInfo.ContainsKey(deviceId))
                        {
                            if (PartitionToDrivePath.ContainsKey(item.Key))
                            {
                                ManagementObject mo = PartitionToDrivePath[item.Key];
                                // A logical disk's Name is its drive letter with a colon, such as
                                // "D:", so comparing the first characters compares letters. The
                                // comparison is case-sensitive.
                                string driveFullName = (string)mo["Name"];
                                
                                //check drive letter
                                if (driveName.Substring(0,1).Equals(driveFullName.Substring(0,1)))
                                {
                                    scsiDiskBoolean = true;
                                    // This break leaves the outer foreach, which is the last loop,
                                    // so the method returns true.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, this, $"### DllMstrSysMan. IsSCSIDisk exception error - {ex.Message} ");
            }
            finally
            {
                // These relationship classes and collections are created inside the try, not in
                // using blocks, so they are disposed here on both the success and the exception
                // paths.
                if (moclDiskDriveToDiskPartition != null)
                {
                    moclDiskDriveToDiskPartition.Dispose();
                    moclDiskDriveToDiskPartition = null;
                }
                if (mcDiskDriveToDiskPartition != null)
                {
                    mcDiskDriveToDiskPartition.Dispose();
                    mcDiskDriveToDiskPartition = null;
                }
                if (moclLogicalDiskToPartition != null)
                {
                    moclLogicalDiskToPartition.Dispose();
                    moclLogicalDiskToPartition = null;
                }
                if (mcLogicalDiskToPartition != null)
                {
                    mcLogicalDiskToPartition.Dispose();
                    mcLogicalDiskToPartition = null;
                }
            }

            return scsiDiskBoolean;
        }
        #endregion

        #region Func-Storage

        /// <summary>
        /// For each cached storage server: refreshes activated camera and alarm-out info, sets max
        /// pre-record time from the activated camera count, and applies a non-empty RecFileSize INI
        /// value. It then sends REQ_CONNECT with a copy of the storage. The first failed send stops
        /// the loop, and later storages are not contacted.
        /// </summary>
        private RET_TYPE ConnectToStorages()
        {
            List<Unit> lstStorageServer = new List<Unit>();
            GetUnitListFromObjlist(ref lstStorageServer, UNIT_TYPE.STORAGE_SERVER);
            foreach (StorageServer storage in lstStorageServer)
            {
                int iActivatedCnt = GetActivatedCameraInfo(storage);
                GetActivatedAlarmOutInfo(storage);
                storage.m_RecordInfo.m_nMaxPreRec = GetMaxPreRecordTime(iActivatedCnt);
                string strRecFileSize = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "RecFileSize");
                if (strRecFileSize != "")
                    storage.m_RecordInfo.m_nFileSize = Convert.ToInt32(strRecFileSize);

                RequestObj reqObj = new RequestObj();
                reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                reqObj.m_nCommand = REQ_TYPE.REQ_CONNECT;
                reqObj.m_nStorageUID = storage.m_nUID;

                StorageServer storageCopy = storage.Copy();
                reqObj.m_lstData.Add(storageCopy);
                if (RequestToRemoting(reqObj) != RET_TYPE.SUCCESS)
                    return RET_TYPE.ERROR;
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Handles a storage's connect reply, with each step depending on the one before. The reply
        /// is synced with the master info and with the DB disk records, then iSCSI allocation is
        /// initialized. Under the lock, cached name, description, model, record settings, sound and
        /// config are merged in, the unit is marked CONNECTED and cached. Outside the lock, it sets
        /// camera disks, writes the DB, sends the event, then the unit lists and device
        /// connections. Any failure returns ERROR at that step.
        /// </summary>
        private RET_TYPE OnConnectStorage(RequestObj reqObj)
        {
            WriteLogToFile("OnConnectStorage");
            Unit unitRes = reqObj.m_lstData[0] as Unit;                                                                     //Response unit.

            #region Sync DB information and Save DB information - StorageServer
            if (UpdateMasterIfChanged(unitRes as StorageServer, true) != RET_TYPE.SUCCESS)                                  //syncronize Master info and DB.
                return RET_TYPE.ERROR;
            #endregion

            #region Sync DB information - StorageDiskInfo
            OutputDebugStringStorageDisk("OnConnectStorage sync before");
            bool bDiff = false;
            if (SyncStorageDiskInfoFromDB(unitRes as StorageServer, ref bDiff) != RET_TYPE.SUCCESS)
                return RET_TYPE.ERROR;

            // Runs after the disk sync so iSCSI allocation sees the reply's disk statuses as
            // already corrected from the DB.
            InitializeAllocateISCSIDisks();
            #endregion

            #region Sync cached information with DB information
            lock (lockObjList)
            {
                if (SyncStorageBasicInfo(unitRes as StorageServer) != RET_TYPE.SUCCESS)
                    return RET_TYPE.ERROR;
                if (SyncStorageRecordInfo(unitRes as StorageServer) != RET_TYPE.SUCCESS)
                    return RET_TYPE.ERROR;

                if (SyncStorageEventSound(unitRes as StorageServer) != RET_TYPE.SUCCESS)
                    return RET_TYPE.ERROR;

                if (SyncStorageSystemCfg(unitRes as StorageServer) != RET_TYPE.SUCCESS)
                    return RET_TYPE.ERROR;

                OutputDebugString(2, "GetActivatedCameraInfo-OnConnectStorage", "", null);
                // Activated counts and max pre-record are recomputed on the reply object, because
                // the reply is what replaces the cached unit below.
                int iActivatedCnt = GetActivatedCameraInfo(unitRes as StorageServer);
                GetActivatedAlarmOutInfo(unitRes as StorageServer);
                ((StorageServer)unitRes).m_RecordInfo.m_nMaxPreRec = GetMaxPreRecordTime(iActivatedCnt);
                unitRes.AddUnitStatus((int)UNIT_STATUS.CONNECTED);
                if (UpdateUnitToObjlist(unitRes) != RET_TYPE.SUCCESS)
                    return RET_TYPE.ERROR;
            }
            OutputDebugStringStorageDisk("OnConnectStorage sync after");

            UpdateCameraValidDisk();

            if (UpdateUnitToDB(unitRes) != RET_TYPE.SUCCESS)
                return RET_TYPE.ERROR;
            #endregion

            // bDiff, set by the disk sync, is passed on to `SendUnitListInfoToStorage` once the
            // update event has been sent.
            if (SendEventWithResponse(reqObj, reqObj.m_lstData[0], EVENT_TYPE.EVENT_UNIT_UPDATED) != RET_TYPE.SUCCESS)
                return RET_TYPE.ERROR;

            #region Send information
            //Storage Server - User/DB Config List
            if (SendUnitListInfoToStorage(unitRes, bDiff) != RET_TYPE.SUCCESS)
                return RET_TYPE.ERROR;

            if (ConnectToDevices(unitRes.m_nUID) != RET_TYPE.SUCCESS)
                return RET_TYPE.ERROR;

            // After an add-storage connect, the request is relabelled as REQ_UPDATE_UNIT, so
            // whatever reads reqObj afterwards sees an update command.
            if (reqObj.m_nSubCommand == SUB_REQ_TYPE.ADD_STORAGE)
                reqObj.m_nCommand = REQ_TYPE.REQ_UPDATE_UNIT;
            #endregion

            SetNetworkNICwithModel();
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Compares each DB disk record with the non-disabled disks of the same name in the
        /// storage's reply. On a status mismatch, the DB status overwrites the reply's disk status
        /// and bDiff is set. For example, DB CLEANING against reply NORMAL makes the reply
        /// CLEANING. A DB disk with no match that is not DISABLE is deleted from the DB, marked
        /// REMOVED, and released from cameras. Reply disks absent from the DB are left alone.
        /// </summary>
        private RET_TYPE SyncStorageDiskInfoFromDB(StorageServer storage, ref bool bDiff)
        {
            List<BaseObj> lstDiskInfo = new List<BaseObj>();
            bDiff = false;

            if (GetDiskInfoFromDB(ref lstDiskInfo, storage) != RET_TYPE.SUCCESS)
                return RET_TYPE.ERROR;

            foreach (DiskInfo diskInfo in lstDiskInfo)
            {
                diskInfo.m_nStorageUID = storage.m_nUID;
                bool bDisk = false;
                foreach (DiskInfo diskInfoSrv in storage.m_lstDiskInfo)         //Find DiskInfo in Cached DiskInfo
                {  
                    if (diskInfoSrv.m_nDiskStatus != DISK_STATUS.DISABLE && diskInfo.m_strName == diskInfoSrv.m_strName)
                    {
                        if (diskInfoSrv.m_nDiskStatus != diskInfo.m_nDiskStatus)        //DiskStatus: NORMAL, CLEANING, REMOVED ok.
                        {
                            diskInfoSrv.m_nDiskStatus = diskInfo.m_nDiskStatus;
                            bDiff = true;
                        }
                        bDisk = true;
                        break;
                    }
                }

                if (!bDisk && diskInfo.m_nDiskStatus != DISK_STATUS.DISABLE)
                {
                    if (DeleteDiskInfoFromDB(diskInfo) != RET_TYPE.SUCCESS)
                        return RET_TYPE.ERROR;
                    diskInfo.m_nDiskStatus = DISK_STATUS.REMOVED;
                    UpdateCameraWithReleasedDisk(diskInfo);

                }
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Name and description from the cached unit override whatever the storage reported. If the
        /// storage is not cached, the reply is left unchanged and SUCCESS is still returned.
        /// </summary>
        private RET_TYPE SyncStorageBasicInfo(StorageServer storageRes)
        {
            StorageServer storageCache = GetUnitFromObjlist(storageRes.m_nUID) as StorageServer;
            if (storageCache != null)
            {
                storageRes.m_strName = storageCache.m_strName;
                storageRes.m_strDescription = storageCache.m_strDescription;
                SyncStorageModelName(storageRes);
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Rewrites the one listed model string to the same string without its "_SE" suffix; any
        /// other model is left as reported.
        /// </summary>
        private RET_TYPE SyncStorageModelName(StorageServer storageRes)
        {
            if (storageRes.m_strModel == "SNS-SF064_SE")
            {
                storageRes.m_strModel = "SNS-SF064";
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Minimum free space is the only record setting copied from the cache. A storage not in
        /// the cache keeps its reported value.
        /// </summary>
        private RET_TYPE SyncStorageRecordInfo(StorageServer storageRes)
        {
            StorageServer cachedStorage = GetUnitFromObjlist(storageRes.m_nUID) as StorageServer;
            if (cachedStorage != null)
            {
                storageRes.m_RecordInfo.m_nMinFreeSpace = cachedStorage.m_RecordInfo.m_nMinFreeSpace;
            }
            return RET_TYPE.SUCCESS;
        }
        #endregion
    }
}
