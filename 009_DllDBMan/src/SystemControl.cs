/*
 * Serves database requests by sending each RequestDBObj to an OLEDB-backed ADOManager according to
 * its query mode, and trims and compacts the log data on a timer. Request is the entry point:
 * under lockDBMan it either calls the adapter directly or calls a private helper that combines
 * several adapter calls. Helpers attach child rows such as disks, schedule lines, email receivers
 * and camera links to their parents, or rewrite a parent's link rows after an update. Creates and
 * updates run in two steps: first a generic unit row with QM_CREATE_UNIT or QM_UPDATE_UNIT, then
 * the type-specific call with the request's own mode. CreateDB or CreateDBWithFullPath sets the
 * database name that StartService and StopService test before they start or dispose the backup
 * timer. The timer callback takes the same lock as Request, so a trim never overlaps a request on
 * the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using NiwLib;
using NiwLib.NiwInfo;

namespace DllDBMan
{
    /// <summary>
    /// Holds only the timer and the lock itself. Every read and write goes through m_ADOMan, and
    /// results come back in the caller's RequestDBObj, whose m_lstData and m_qryObj are filled or
    /// replaced in place.
    /// </summary>
    class SystemControl
    {
        // ADO
        private static ADOManager m_ADOMan;

        /// <summary>
        /// Builds the OLEDB adapter. m_ADOMan is static, so each new SystemControl replaces the
        /// adapter seen by every instance, while lockDBMan and the timer stay per instance.
        /// </summary>
        public SystemControl()
        {
            //## OLEDB ##//
            m_ADOMan = new OLEDBAdapter();
        }
        /// <summary>
        /// Taken around every adapter call made from Request and from the timer callback, so a
        /// timer run and a request on this instance run one after the other.
        /// </summary>
        private object lockDBMan = new object();

        /// <summary>
        /// Creates the database at the given path and, on success, names it NIW_DB whatever the
        /// path was. StartService and StopService check that name, so a database created here
        /// always gets the backup timer. Any adapter failure is reported as RET_ERROR_INPUT_VALUE.
        /// </summary>
        public RET_TYPE CreateDBWithFullPath(string strDBFullPath)
        {
            if (m_ADOMan.CreateDBWithFullPath(strDBFullPath) == RET_TYPE.RET_SUCCESS)
            {
                // Set only after a successful create, so a failed call leaves the previous name in
                // place.
                m_ADOMan.DBName = "NIW_DB";
                return RET_TYPE.RET_SUCCESS;
            }
            else
            {
                return RET_TYPE.RET_ERROR_INPUT_VALUE;
            }
        }

        /// <summary>
        /// Works like CreateDBWithFullPath but keeps the caller's name. The backup timer later runs
        /// only if that name is exactly NIW_DB, compared by case-sensitive string equality.
        /// </summary>
        public RET_TYPE CreateDB(string strDBName)
        {
            if (m_ADOMan.CreateDB(strDBName) == RET_TYPE.RET_SUCCESS)
            {
                m_ADOMan.DBName = strDBName;
                return RET_TYPE.RET_SUCCESS;
            }
            else
            {
                return RET_TYPE.RET_ERROR_INPUT_VALUE;
            }
        }

        /// <summary>
        /// Starts the adapter, then starts the timer if the name is NIW_DB. The name must already
        /// have been set by CreateDB or CreateDBWithFullPath for the timer to start. Always returns
        /// RET_SUCCESS.
        /// </summary>
        public RET_TYPE StartService()
        {
            m_ADOMan.StartService();
            if (m_ADOMan.DBName == "NIW_DB")
            {
                StartDBBackupTimer();
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Mirrors StartService. It stops the adapter, then disposes the timer under the same
        /// NIW_DB name test. The two tests must stay alike, so that the timer started there is the
        /// one disposed here.
        /// </summary>
        public RET_TYPE StopService()
        {
            m_ADOMan.StopService();
            if (m_ADOMan.DBName == "NIW_DB")
            {
                EndDBBackupTimer();
            }
            return RET_TYPE.RET_SUCCESS;
        }
        /// <summary>
        /// Set by StartDBBackupTimer and disposed by EndDBBackupTimer. It stays null until the
        /// first start.
        /// </summary>
        private System.Threading.Timer m_dbBackupTimer = null;

        /// <summary>
        /// The first run fires 60 * 1000 = 60,000 ms, one minute, after start. Later runs come
        /// every 10 * 60 * 1000 = 600,000 ms, ten minutes. The state value 0 goes to BackupDBTC,
        /// which does not read it.
        /// </summary>
        private RET_TYPE StartDBBackupTimer()
        {
            System.Threading.TimerCallback callback = this.BackupDBTC;
            m_dbBackupTimer = new System.Threading.Timer(callback, 0, 60 * 1000, 10 * 60 * 1000);
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Under lockDBMan it deletes the logs beyond the size limit,
        /// and compacts only when that delete succeeds. A failed delete skips compaction until the
        /// next ten-minute tick.
        /// </summary>
        private void BackupDBTC(Object stateInfo)
        {
            // ## 일정 크기 이상 로그는 지운다.
            lock (lockDBMan)
            {
                if (m_ADOMan.DeleteOverflowedLogList() == RET_TYPE.RET_SUCCESS)
                {
                    m_ADOMan.CompactDB();
                }
            }
        }

        /// <summary>
        /// Disposes the timer if one was started. With no earlier start the field is null and
        /// nothing happens. Returns RET_SUCCESS in both cases.
        /// </summary>
        private RET_TYPE EndDBBackupTimer()
        {
            if (m_dbBackupTimer != null)
            {
                m_dbBackupTimer.Dispose();
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Chooses the handler by reqDBObj.m_nQryMode and returns its result. Plain selects pass
        /// m_lstData by ref so the adapter fills it, and composite modes go to the helpers below,
        /// which add child data. A mode with no case falls to default and returns the initial
        /// RET_SUCCESS without touching the database.
        /// </summary>
        public RET_TYPE Request(ref RequestDBObj reqDBObj)
        {
            RET_TYPE retVal = RET_TYPE.RET_SUCCESS;
            // The whole dispatch runs inside one lock, multi-step helpers included. The steps of
            // one request are therefore never interleaved with another request or with the timer
            // callback on this instance.
            lock (lockDBMan)
            {
                switch (reqDBObj.m_nQryMode)
                {
                    // These four select modes share one adapter method. The mode is passed through
                    // so the adapter can tell them apart.
                    case QUERY_MODE.QM_SELECT_SYSTEM_ROOT:
                    case QUERY_MODE.QM_SELECT_SYSTEM_CFG:
                    case QUERY_MODE.QM_SELECT_LICENSE:
                    case QUERY_MODE.QM_SELECT_WINDOWS_LOGON:
                        retVal = m_ADOMan.SelectSystemRoot(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;
                    case QUERY_MODE.QM_SELECT_MASTER_SERVER_LIST:
                        retVal = m_ADOMan.SelectMasterServerList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;
                    case QUERY_MODE.QM_SELECT_STORAGE_SERVER_LIST:
                        // Storage servers need their disk lists attached, so this goes through a
                        // helper instead of straight to the adapter.
                        retVal = SelectStorageServerList(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_SELECT_EVENT_SERVER_LIST:
                        // Event servers are read with the generic device select, with the
                        // event-server mode passed through.
                        retVal = m_ADOMan.SelectDeviceList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;
                    case QUERY_MODE.QM_SELECT_CAMERA_LIST:
                        // Cameras need their linked alarm-in UIDs attached, which the helper loads
                        // after the camera rows.
                        retVal = SelectCameraList(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_SELECT_ALARM_IN_LIST:
                        retVal = m_ADOMan.SelectAlarmInList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;
                    case QUERY_MODE.QM_SELECT_ALARM_OUT_LIST:
                        retVal = m_ADOMan.SelectAlarmOutList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;

                    case QUERY_MODE.QM_SELECT_VIDEO_LIST:
                        retVal = m_ADOMan.SelectVideoList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;
                    case QUERY_MODE.QM_SELECT_LAYOUT_LIST:
                        retVal = m_ADOMan.SelectLayoutList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;

                    case QUERY_MODE.QM_SELECT_SITE_LIST:
                        retVal = m_ADOMan.SelectSiteList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;
                    case QUERY_MODE.QM_SELECT_SCHEDULE_LIST:
                        retVal = SelectScheduleList(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_SELECT_HOLIDAY_LIST:
                        retVal = m_ADOMan.SelectHolidayList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;
                    case QUERY_MODE.QM_SELECT_EMAIL_LIST:
                        retVal = SelectEmailList(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_SELECT_BACKUP_SCHEDULE_LIST:
                        retVal = SelectBackupScheduleList(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_SELECT_USER_GROUP_LIST_and_USER_LIST:
                        retVal = SelectUserGroupAndUserList(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_SELECT_STORAGE_DISK_LIST_WITH_SUID:
                        retVal = m_ADOMan.SelectStorageDiskWithSUID(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;

                    case QUERY_MODE.QM_SELECT_EVENT_SOUND_FILE_LIST:
                        retVal = m_ADOMan.SelectEventSoundFileList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;

                    case QUERY_MODE.QM_SELECT_WINDOWS_LOGON_FROM_WL:
                        retVal = m_ADOMan.SelectWindowsLogonFromWindowsLogon(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;
                    case QUERY_MODE.QM_SELECT_WINDOWS_LOGON_INSTALL_FROM_WL:
                        retVal = m_ADOMan.SelectWindowsLogonInstallFromWindowsLogon(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode);
                        break;

                    case QUERY_MODE.QM_SELECT_LOG_LIST:
                        retVal = SelectLogList(ref reqDBObj);
                        break;
                    // All these unit kinds are stored by the same two-step insert in CreateUnit.
                    // Kinds with child or link rows, such as schedules, user groups and remote
                    // backup schedules, have their own helpers.
                    case QUERY_MODE.QM_CREATE_SYSTEM_CFG:
                    case QUERY_MODE.QM_CREATE_LICENSE:
                    case QUERY_MODE.QM_CREATE_DEVICE:
                    case QUERY_MODE.QM_CREATE_SITE:
                    case QUERY_MODE.QM_CREATE_HOLIDAY:
                    case QUERY_MODE.QM_CREATE_STORAGE_SERVER:
                    case QUERY_MODE.QM_CREATE_CAMERA:
                    case QUERY_MODE.QM_CREATE_PORT:
                    case QUERY_MODE.QM_CREATE_EMAIL:
                    case QUERY_MODE.QM_CREATE_REMOTE_BACKUP:
                    case QUERY_MODE.QM_CREATE_VIDEO:
                    case QUERY_MODE.QM_CREATE_LAYOUT:
                    case QUERY_MODE.QM_CREATE_ALARM_IN:
                    case QUERY_MODE.QM_CREATE_ALARM_OUT:
                    case QUERY_MODE.QM_CREATE_PS_DEVICE:
                        retVal = CreateUnit(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_CREATE_SCHEDULE:
                        retVal = CreateSchedule(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_CREATE_USER_GROUP:
                        retVal = CreateUserGroup(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_CREATE_LOG:
                        retVal = CreateLog(ref reqDBObj);
                        break;

                    // Two-step update with no child rows. Kinds that own link or child rows (user
                    // group, camera, storage, schedule, email, backup schedule) use helpers that
                    // also rewrite those rows.
                    case QUERY_MODE.QM_UPDATE_SYSTEM_CFG:
                    case QUERY_MODE.QM_UPDATE_LICENSE:
                    case QUERY_MODE.QM_UPDATE_EVENT_SERVER:
                    case QUERY_MODE.QM_UPDATE_ALARM_IN:
                    case QUERY_MODE.QM_UPDATE_ALARM_OUT:
                    case QUERY_MODE.QM_UPDATE_SITE:
                    case QUERY_MODE.QM_UPDATE_HOLIDAY:
                    case QUERY_MODE.QM_UPDATE_MONITOR:
                    case QUERY_MODE.QM_UPDATE_VIDEO:
                    case QUERY_MODE.QM_UPDATE_LAYOUT:
                        retVal = UpdateUnit(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_UPDATE_USER_GROUP:
                        retVal = UpdateUserGroup(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_UPDATE_CAMERA:
                        retVal = UpdateCamera(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_UPDATE_STORAGE:
                        retVal = UpdateStorage(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_UPDATE_SCHEDULE:
                        retVal = UpdateSchedule(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_UPDATE_EMAIL:
                        retVal = UpdateEmail(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_UPDATE_BACKUP_SCHEDULE:
                        retVal = UpdateBackupSchedule(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_SYNC_WINDOWS_LOGON_FROM_WL:
                        retVal = m_ADOMan.SyncWindowsLogonFromWindowsLogonTable();
                        break;
                    case QUERY_MODE.QM_DELETE_UNIT_WITH_UID:
                        // The rights cleanup runs only after the unit row has been deleted, and
                        // its result replaces the first one as the value returned.
                        retVal = m_ADOMan.DeleteUnitWithUID(reqDBObj.m_qryObj);
                        // The camera rights of a user group (or user) go with it.
                        if (retVal == RET_TYPE.RET_SUCCESS && reqDBObj.m_qryObj is User)
                            retVal = m_ADOMan.DeleteUserGroupCameraWithUGUID(reqDBObj.m_qryObj);
                        break;
                    case QUERY_MODE.QM_DELETE_UNIT_WITH_STATUS:
                        retVal = m_ADOMan.DeleteUnitWithStatus(reqDBObj.m_qryObj);
                        break;
                    case QUERY_MODE.QM_DELETE_UNIT_WITH_TYPE:
                        retVal = m_ADOMan.DeleteUnitWithType(reqDBObj.m_qryObj);
                        break;
                    case QUERY_MODE.QM_INITIALIZE: // 기본정보를 Create를 하지 않고, Initialize 하는 기능
                        retVal = m_ADOMan.Initialize();
                        break;
                    case QUERY_MODE.QM_DELETE_ALL:
                        retVal = m_ADOMan.DeleteAll();
                        break;
                    case QUERY_MODE.QM_DELETE_STORAGE_DISK_WITH_SUID_NAME:
                        retVal = m_ADOMan.DeleteStorageDiskWithSUIDName(reqDBObj.m_qryObj);
                        break;
                    // The helper removes old log folders from disk after it deletes the database
                    // rows.
                    case QUERY_MODE.QM_DELETE_LOG_WITH_DURATION:
                        retVal = DeleteLogWithDuration(reqDBObj);
                        break;
                    case QUERY_MODE.QM_DELETE_LOG_WITH_SEARCH:
                        retVal = m_ADOMan.DeleteLogSearch(reqDBObj.m_qryObj);
                        break;
                    case QUERY_MODE.QM_SELECT_SCHEDULE_RECORD_REMOTE_BACKUP_LIST:
                        retVal = SelectScheduleRemoteBackupList(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_CREATE_SCHEDULE_RECORD_REMOTE_BACKUP:
                        retVal = CreateScheduleRemoteBackup(ref reqDBObj);
                        break;
                    case QUERY_MODE.QM_UPDATE_SCHEDULE_RECORD_REMOTE_BACKUP:
                        retVal = UpdateScheduleRemoteBackup(ref reqDBObj);
                        break;

                    default:
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads the server list into m_lstData, then loads disks for each entry of type
        /// UT_SERVER_NIO. Other server types come back without disk data. If the list read fails,
        /// the method returns RET_ERROR_INPUT_VALUE with m_lstData as the adapter left it.
        /// </summary>
        private RET_TYPE SelectStorageServerList(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.SelectStorageServerList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_ERROR_INPUT_VALUE;
            }

            for (int i = 0; i < reqDBObj.m_lstData.Count; i++)
            {
                if ((reqDBObj.m_lstData[i] as Unit).m_nType == UNIT_TYPE.UT_SERVER_NIO)
                {
                    // If one server's disk read fails, that server keeps its existing disk list
                    // and the loop goes on to the next.
                    SelectStorageServerDiskList(reqDBObj.m_lstData[i] as StorageServer);
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Queries disks by the server's UID into a local list, then replaces storage.m_lstDiskInfo
        /// with them. The clear happens only after a successful read, so on failure the old disk
        /// list stays.
        /// </summary>
        private RET_TYPE SelectStorageServerDiskList(StorageServer storage)
        {
            List<BaseObj> lstObj = new List<BaseObj>();
            if (m_ADOMan.SelectStorageDiskWithSUID(ref lstObj, storage, QUERY_MODE.QM_SELECT_STORAGE_DISK_LIST_WITH_SUID) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_ERROR_INPUT_VALUE;
            }
            storage.m_lstDiskInfo.Clear();
            for (int j = 0; j < lstObj.Count; j++)
            {
                storage.m_lstDiskInfo.Add(lstObj[j] as DiskInfo);
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Reads schedule records, then attaches per-day lines to each UT_SCHEDULE_RECORD entry.
        /// Entries of other types pass through unchanged.
        /// </summary>
        private RET_TYPE SelectScheduleList(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.SelectScheduleRecordList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_ERROR_INPUT_VALUE;
            }
            for (int i = 0; i < reqDBObj.m_lstData.Count; i++)
            {
                if ((reqDBObj.m_lstData[i] as Unit).m_nType == UNIT_TYPE.UT_SCHEDULE_RECORD)
                {
                    SelectScheduleLineList(reqDBObj.m_lstData[i] as ScheduleRecord);
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Fills schedule.m_aScheduleLineList for day indices 0 through 7, which makes eight
        /// queries per schedule, each filtered by parent UID and m_nDayOfWeek. Lines from query i
        /// go into slot i, so the list must have at least eight slots. A failed day query leaves
        /// its slot as it was and does not stop the other days. The method always returns
        /// RET_SUCCESS.
        /// </summary>
        private RET_TYPE SelectScheduleLineList(ScheduleRecord schedule)
        {
            schedule.m_aScheduleLineList.Initialize();
            for (int i = 0; i < 8; i++)
            {
                List<BaseObj> lstObj = new List<BaseObj>();
                // A probe object that carries only the filter values, the parent UID and the day
                // index.
                ScheduleLine line = new ScheduleLine();
                line.m_nParentLID = schedule.m_nUID;
                line.m_nDayOfWeek = i;
                if (m_ADOMan.SelectScheduleLineWithSUIDAndWeek(ref lstObj, line, QUERY_MODE.QM_SELECT_SCHEDULE_LINE_WITH_SUID_AND_WEEK) == RET_TYPE.RET_SUCCESS)
                {
                    // foreach casts each result to ScheduleLine, so any other type returned for
                    // this query throws InvalidCastException.
                    foreach (ScheduleLine baseObj in lstObj)
                    {
                        schedule.m_aScheduleLineList[i].Add(baseObj);
                    }
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// For each UT_EMAIL entry, rebuilds three child lists: receivers, CC entries and cameras,
        /// with each camera's alarm-in UIDs. Each list is cleared before its query, so reading the
        /// same objects again does not pile up entries. The first failed child query returns
        /// RET_ERROR_INPUT_VALUE at once, leaving earlier emails complete and the current one
        /// partly filled.
        /// </summary>
        private RET_TYPE SelectEmailList(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.SelectEmailList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
            {
                for (int i = 0; i < reqDBObj.m_lstData.Count; i++)
                {
                    if ((reqDBObj.m_lstData[i] as Unit).m_nType == UNIT_TYPE.UT_EMAIL)
                    {
                        Email email = reqDBObj.m_lstData[i] as Email;

                        //-- Receiver
                        email.m_lstReceiver.Clear();

                        List<BaseObj> lstReceivers = new List<BaseObj>();
                        int j;
                        EmailReceiver re;
                        if (m_ADOMan.SelectEmailReceiverWithEUID(ref lstReceivers, email, QUERY_MODE.QM_SELECT_EMAIL_RECEIVER_WITH_EUID) == RET_TYPE.RET_SUCCESS)
                        {
                            for (j = 0; j < lstReceivers.Count; j++)
                            {
                                re = (lstReceivers[j] as EmailReceiver);
                                // The parent link is set from the email UID on read. UpdateEmail
                                // relies on this when it inserts receivers back as they stand.
                                re.m_nParentLID = email.m_nUID;
                                email.m_lstReceiver.Add(re);
                            }
                        }
                        else
                        {
                            return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }

                        //-- CC
                        email.m_lstCC.Clear();

                        List<BaseObj> lstCCs = new List<BaseObj>();
                        int k;
                        EmailCC cc;
                        if (m_ADOMan.SelectEmailCCWithEUID(ref lstCCs, email, QUERY_MODE.QM_SELECT_EMAIL_CC_WITH_EUID) == RET_TYPE.RET_SUCCESS)
                        {
                            for (k = 0; k < lstCCs.Count; k++)
                            {
                                cc = (lstCCs[k] as EmailCC);
                                // Same parent link as for receivers, for the same reason.
                                cc.m_nParentLID = email.m_nUID;
                                email.m_lstCC.Add(cc);
                            }
                        }
                        else
                        {
                            return RET_TYPE.RET_ERROR_INPUT_VALUE;

                        }

                        //-- Camera
                        email.m_lstCamera.Clear();

                        List<BaseObj> lstCamObj = new List<BaseObj>();
                        if (m_ADOMan.SelectEmailCameraWithEUID(ref lstCamObj, email, QUERY_MODE.QM_SELECT_EMAIL_CAMERA_WITH_EUID) == RET_TYPE.RET_SUCCESS)
                        {
                            for (int l = 0; l < lstCamObj.Count; l++)
                            {
                                // Alarm-in links are looked up by each camera's own UID, and only
                                // their UIDs are kept on the camera.
                                Camera cam = (lstCamObj[l] as Camera);
                                cam.m_lstEmailAlarmInUID.Clear();

                                List<BaseObj> lstCamAlarmObj = new List<BaseObj>();

                                if (m_ADOMan.SelectEmailCameraAlarmWithCUID(ref lstCamAlarmObj, cam, QUERY_MODE.QM_SELECT_EMAIL_CAMERA_ALARM_WITH_CUID) == RET_TYPE.RET_SUCCESS)
                                {
                                    foreach (AlarmIn alarmIn in lstCamAlarmObj)
                                    {
                                        cam.m_lstEmailAlarmInUID.Add(alarmIn.m_nUID);
                                    }
                                }
                                else
                                {
                                    // Returning here means this camera is not added to
                                    // m_lstCamera, and the emails after this one are not
                                    // processed.
                                    return RET_TYPE.RET_ERROR_INPUT_VALUE;
                                }
                                email.m_lstCamera.Add(cam);
                            }
                        }
                        else
                        {
                            return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                }
                return RET_TYPE.RET_SUCCESS;
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Reads backup schedules. For each UT_BACKUP_SRHEDULE entry it replaces m_lstCameraUID
        /// with the UIDs of the linked cameras. As in SelectEmailList, the first failed link query
        /// stops the loop and returns an error.
        /// </summary>
        private RET_TYPE SelectBackupScheduleList(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.SelectBackupScheduleList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
            {
                for (int i = 0; i < reqDBObj.m_lstData.Count; i++)
                {
                    if ((reqDBObj.m_lstData[i] as Unit).m_nType == UNIT_TYPE.UT_BACKUP_SRHEDULE)
                    {
                        BackupSchedule backUp = reqDBObj.m_lstData[i] as BackupSchedule;

                        //-- Camera
                        backUp.m_lstCameraUID.Clear();

                        List<BaseObj> lstCam = new List<BaseObj>();
                        if (m_ADOMan.SelectBackupScheduleCameraWithBSUID(ref lstCam, backUp, QUERY_MODE.QM_SELECT_BACKUP_SCHEDULE_CAMERA_WITH_BSUID) == RET_TYPE.RET_SUCCESS)
                        {
                            // foreach casts each result to Camera, so the adapter must return
                            // Camera objects for this query.
                            foreach (Camera cam in lstCam)
                            {
                                backUp.m_lstCameraUID.Add(cam.m_nUID);
                            }
                        }
                        else
                        {
                            return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                }
                return RET_TYPE.RET_SUCCESS;
            }

            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Reads cameras. For each UT_CAMERA entry it replaces m_lstLinkedAlarmInUID with the UIDs
        /// of the linked alarm inputs, looked up by camera UID. UpdateCamera writes these same
        /// links back.
        /// </summary>
        private RET_TYPE SelectCameraList(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.SelectCameraList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
            {

                for (int i = 0; i < reqDBObj.m_lstData.Count; i++)
                {
                    if ((reqDBObj.m_lstData[i] as Unit).m_nType == UNIT_TYPE.UT_CAMERA)
                    {
                        Camera cam = reqDBObj.m_lstData[i] as Camera;
                        cam.m_lstLinkedAlarmInUID.Clear();

                        List<BaseObj> lstCamAlarm = new List<BaseObj>();
                        if (m_ADOMan.SelectCameraAlarmInWithCUID(ref lstCamAlarm, cam, QUERY_MODE.QM_SELECT_CAMERA_ALARM_WITH_CUID) == RET_TYPE.RET_SUCCESS)
                        {
                            foreach (AlarmIn alarmInLocation in lstCamAlarm)
                            {
                                cam.m_lstLinkedAlarmInUID.Add(alarmInLocation.m_nUID);
                            }
                        }
                        else
                        {
                            return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                }
                return RET_TYPE.RET_SUCCESS;
            }

            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Reads groups and users together into m_lstData, then makes two passes. The first pass
        /// loads each UT_USER_GROUP entry's camera rights. The second gives every UT_USER the list
        /// of the entry whose UID equals its m_nParentLID. Users are assigned only after all groups
        /// are filled, so the order of the passes matters.
        /// </summary>
        private RET_TYPE SelectUserGroupAndUserList(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.SelectUserList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
            {
                for (int i = 0; i < reqDBObj.m_lstData.Count; i++)
                {
                    if ((reqDBObj.m_lstData[i] as Unit).m_nType == UNIT_TYPE.UT_USER_GROUP)
                    {
                        User userGroup = reqDBObj.m_lstData[i] as User;

                        List<BaseObj> authCamLocations = new List<BaseObj>();

                        userGroup.m_lstAuthCameraUID.Clear();
                        if (m_ADOMan.SelectUserGroupCameraWithUGUID(ref authCamLocations, userGroup, QUERY_MODE.QM_SELECT_USER_GROUP_CAMERA_WITH_UGUID) == RET_TYPE.RET_SUCCESS)
                        {
                            // Only m_nUID is read from each result, so any Unit subtype is
                            // accepted here.
                            foreach (Unit id in authCamLocations)
                            {
                                userGroup.m_lstAuthCameraUID.Add(id.m_nUID);
                            }
                        }
                        else
                        {
                            return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                }

                for (int i = 0; i < reqDBObj.m_lstData.Count; i++)
                {
                    if ((reqDBObj.m_lstData[i] as Unit).m_nType == UNIT_TYPE.UT_USER)
                    {
                        User user = reqDBObj.m_lstData[i] as User;

                        for (int j = 0; j < reqDBObj.m_lstData.Count; j++)
                        {
                            // The inner scan matches by UID only, not by type. If several entries
                            // match, the last one wins, and a user with no match keeps its own
                            // list.
                            if ((reqDBObj.m_lstData[j] as Unit).m_nUID == user.m_nParentLID)
                            {
                                User userGroup = reqDBObj.m_lstData[j] as User;
                                // Assigns the group's list object itself, not a copy, so user and
                                // group share one list and a change through either shows in both.
                                // Example: a group with UID 5 and rights [1, 2], and a user with
                                // m_nParentLID 5, end up holding the same [1, 2] list.
                                user.m_lstAuthCameraUID = userGroup.m_lstAuthCameraUID;
                            }
                        }
                    }
                }

                return RET_TYPE.RET_SUCCESS;
            }

            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Reads logs and keeps at most the first 20,000 entries. Example: 25,000 rows returned
        /// gives RemoveRange(20000, 5000), which leaves indices 0 to 19,999. A result of 20,000 or
        /// fewer rows is left as it is.
        /// </summary>
        private RET_TYPE SelectLogList(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.SelectLogListWithType(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
            {
                if (reqDBObj.m_lstData.Count > 20000)
                {
                    reqDBObj.m_lstData.RemoveRange(20000, reqDBObj.m_lstData.Count - 20000);
                }

                return RET_TYPE.RET_SUCCESS;
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Works like SelectScheduleList but for UT_SCHEDULE_RECORD_REMOTE_BACKUP entries, with
        /// seven day queries (0 to 6) per schedule. Unlike that method, a failed day query ends the
        /// whole call with an error.
        /// </summary>
        private RET_TYPE SelectScheduleRemoteBackupList(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.SelectScheduleRemoteBackupList(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
            {
                for (int i = 0; i < reqDBObj.m_lstData.Count; i++)
                {
                    if ((reqDBObj.m_lstData[i] as Unit).m_nType == UNIT_TYPE.UT_SCHEDULE_RECORD_REMOTE_BACKUP)
                    {
                        ScheduleRemoteBackup schedule = reqDBObj.m_lstData[i] as ScheduleRemoteBackup;
                        schedule.m_aScheduleLineList.Initialize();

                        for (int k = 0; k < 7; k++)
                        {
                            // Schedule Line Select
                            List<BaseObj> lstLinesObj = new List<BaseObj>();
                            ScheduleRemoteBackupLine line = new ScheduleRemoteBackupLine();
                            line.m_nParentLID = schedule.m_nUID;
                            line.m_nDayOfWeek = k;

                            if (m_ADOMan.SelectScheduleLineWithSRBUIDAndWeek(ref lstLinesObj, line, QUERY_MODE.QM_SELECT_SCHEDULE_REMOTE_BACKUP_LINE_WITH_SRBUID_AND_WEEK) == RET_TYPE.RET_SUCCESS)
                            {
                                foreach (ScheduleRemoteBackupLine lineObj in lstLinesObj)
                                {
                                    // Each line is placed by its stored m_nDayOfWeek, not by k. A
                                    // stored day outside the list's slot range throws here.
                                    schedule.m_aScheduleLineList[lineObj.m_nDayOfWeek].Add(lineObj);
                                }
                            }
                            else
                            {
                                return RET_TYPE.RET_ERROR_INPUT_VALUE;
                            }
                        }
                    }
                }
                return RET_TYPE.RET_SUCCESS;
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Inserts the generic unit row with QM_CREATE_UNIT, then the type-specific row with the
        /// request mode. The object is passed by ref, so the adapter can update it between the two
        /// steps. If the first insert fails, the second is not tried, and any failure returns
        /// RET_ERROR_INPUT_VALUE.
        /// </summary>
        private RET_TYPE CreateUnit(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.InsertUnit(ref reqDBObj.m_qryObj, QUERY_MODE.QM_CREATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.InsertUnit(ref reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_SUCCESS;
                }
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Runs the two-step insert from CreateUnit, then inserts one schedule-line row for every
        /// line in day slots 0 to 7. schedule.m_nUID is read after the inserts, so lines are tied
        /// to whatever UID the object holds at that point. The first failed line insert returns an
        /// error.
        /// </summary>
        private RET_TYPE CreateSchedule(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.InsertUnit(ref reqDBObj.m_qryObj, QUERY_MODE.QM_CREATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.InsertUnit(ref reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
                {
                    ScheduleRecord schedule = reqDBObj.m_qryObj as ScheduleRecord;
                    for (int i = 0; i < 8; i++)
                    {
                        List<ScheduleLine> lstObj = schedule.m_aScheduleLineList[i];
                        for (int j = 0; j < lstObj.Count; j++)
                        {
                            // Each line's m_nParentLID is set just before its insert, so callers
                            // need not fill it in.
                            BaseObj element = lstObj[j];
                            (element as Unit).m_nParentLID = schedule.m_nUID;
                            if (m_ADOMan.InsertUnit(ref element, QUERY_MODE.QM_CREATE_SCHEDULE_LINE) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                    return RET_TYPE.RET_SUCCESS;
                }
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Runs the two-step insert of the group, then inserts one QM_CREATE_USER_GROUP_CAMERA link
        /// row for each UID in m_lstAuthCameraUID. Each row is a bare Unit whose parent is the
        /// group UID and whose own UID is the camera UID.
        /// </summary>
        private RET_TYPE CreateUserGroup(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.InsertUnit(ref reqDBObj.m_qryObj, QUERY_MODE.QM_CREATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.InsertUnit(ref reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
                {
                    User user = reqDBObj.m_qryObj as User;

                    for (int i = 0; i < user.m_lstAuthCameraUID.Count; i++)
                    {
                        BaseObj obj = new Unit();
                        (obj as Unit).m_nParentLID = user.m_nUID;
                        (obj as Unit).m_nUID = user.m_lstAuthCameraUID[i];
                        m_ADOMan.InsertUnit(ref obj, QUERY_MODE.QM_CREATE_USER_GROUP_CAMERA);
                    }
                    return RET_TYPE.RET_SUCCESS;
                }
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// A single insert through InsertLog. Any result other than success becomes
        /// RET_ERROR_INPUT_VALUE.
        /// </summary>
        private RET_TYPE CreateLog(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.InsertLog(ref reqDBObj.m_qryObj) == RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_SUCCESS;
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Follows the same pattern as CreateSchedule for remote backup schedules, with seven day
        /// slots (0 to 6) and QM_CREATE_SCHEDULE_REMOTE_BACKUP_LINE rows.
        /// </summary>
        private RET_TYPE CreateScheduleRemoteBackup(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.InsertUnit(ref reqDBObj.m_qryObj, QUERY_MODE.QM_CREATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.InsertUnit(ref reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
                {
                    ScheduleRemoteBackup schedule = reqDBObj.m_qryObj as ScheduleRemoteBackup;
                    for (int i = 0; i < 7; i++)
                    {

                        List<ScheduleRemoteBackupLine> lstObj = schedule.m_aScheduleLineList[i];
                        for (int j = 0; j < lstObj.Count; j++)
                        {
                            BaseObj element = lstObj[j];
                            (element as Unit).m_nParentLID = schedule.m_nUID;
                            // Lines are tied to the schedule UID read after the two parent
                            // inserts, as in CreateSchedule.
                            if (m_ADOMan.InsertUnit(ref element, QUERY_MODE.QM_CREATE_SCHEDULE_REMOTE_BACKUP_LINE) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                    return RET_TYPE.RET_SUCCESS;
                }
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Deletes log rows older than the configured duration, then the matching folders on disk.
        /// A null request or a null m_qryObj returns RET_SUCCESS without doing anything. Exceptions
        /// are logged, and the method returns whatever retVal holds, which is RET_SUCCESS if the
        /// database call itself threw.
        /// </summary>
        private RET_TYPE DeleteLogWithDuration(RequestDBObj reqDBObj)
        {
            RET_TYPE retVal = RET_TYPE.RET_SUCCESS;

            if (reqDBObj == null) return retVal;
            if (reqDBObj.m_qryObj == null) return retVal;

            try
            {
                retVal = m_ADOMan.DeleteLogWithDuration(reqDBObj.m_qryObj);
                // Runs only after the database call returns without throwing, so the folders are
                // never removed when the row delete threw.
                DeleteLogBackupFiles(reqDBObj.m_qryObj);
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, this, String.Format("### DeleteLogWithDuration [{0}] ###\n", ex.Message));
            }

            return retVal;
        }
        /// <summary>
        /// Removes dated subfolders of the Log folder under NiwInfoManager.Path that fall before
        /// the retention window. qryObj is read as SystemCfg for m_nLogDuration. If it is not a
        /// SystemCfg, the read below throws outside this method's try blocks, and the catch in
        /// DeleteLogWithDuration logs it.
        /// </summary>
        private void DeleteLogBackupFiles(BaseObj qryObj)
        {
            string logDirPath = NiwInfoManager.Path;
            logDirPath += "Log" + System.IO.Path.DirectorySeparatorChar;

            SystemCfg systemCfg = qryObj as SystemCfg;
            // Keeps m_nLogDuration days, today included. Example: a duration of 7 gives
            // AddDays(-6), so the boundary is midnight UTC six days back, and that day and the six
            // after it survive. A duration of 1 gives AddDays(0), which keeps only today.
            DateTime oldestDay = DateTime.UtcNow.AddDays(-1 * (systemCfg.m_nLogDuration - 1));

            // Truncating to midnight makes the boundary a whole day, so the time of day when the
            // method runs does not matter.
            DateTime deleteBoundaryDate = new DateTime(oldestDay.Year, oldestDay.Month, oldestDay.Day, 0, 0, 0, DateTimeKind.Utc);
            String deleteBoundaryDateString = deleteBoundaryDate.ToString();

            try
            {
                // Builds an eight-digit number from year, month and day, zero-padded to four, two
                // and two digits. Ordering these integers matches calendar order, so folder names
                // in the same form compare directly.
                deleteBoundaryDateString = String.Format("{0:d4}{1:d2}{2:d2}", deleteBoundaryDate.Year, deleteBoundaryDate.Month, deleteBoundaryDate.Day);
                int deleteBoundaryDateInt = Convert.ToInt32(deleteBoundaryDateString);

                // If the Log folder is missing, it is created and nothing is deleted on this call.
                if (true != System.IO.Directory.Exists(logDirPath))
                {
                    System.IO.Directory.CreateDirectory(logDirPath);
                }
                else
                {
                    System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(logDirPath);
                    System.IO.DirectoryInfo[] childDIRs = dir.GetDirectories();
                    foreach (System.IO.DirectoryInfo childDIR in childDIRs)
                    {
                        // The Repository folder, matched without regard to case, is never treated
                        // as dated. Every other child name must parse as an integer, and a name
                        // that does not parse throws, which the outer catch logs, ending the scan
                        // for this call.
                        if (!childDIR.Name.Equals("Repository", StringComparison.OrdinalIgnoreCase))
                        {
                            int fileDateInt = Convert.ToInt32(childDIR.Name);
                            // The comparison is strict, so the folder named for the boundary day
                            // itself is kept.
                            if (deleteBoundaryDateInt > fileDateInt)
                            {
                                try
                                {
                                    // Recursive delete. A failure on one folder is logged, and the
                                    // scan goes on with the next.
                                    childDIR.Delete(true);
                                }
                                catch (Exception ex)
                                {
                                    NVRUtil.OutputDebugString(1, this, String.Format("### DeleteLogBackupFiles1 [{0}] ###\n", ex.Message));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, this, String.Format("### DeleteLogBackupFiles2 [{0}] ###\n", ex.Message));
            }
        }

        /// <summary>
        /// Updates the generic unit row with QM_UPDATE_UNIT, then the type-specific row with the
        /// request mode. The second step runs only if the first succeeds.
        /// </summary>
        private RET_TYPE UpdateUnit(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, QUERY_MODE.QM_UPDATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_SUCCESS;
                }
            }

            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// After the two-step update of the server, upserts each disk in m_lstDiskInfo. It looks
        /// the disk up by server UID and name, updates it when exactly one row matches, inserts it
        /// when none does, and leaves it alone when more than one matches. Disks missing from the
        /// list are not removed here.
        /// </summary>
        private RET_TYPE UpdateStorage(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, QUERY_MODE.QM_UPDATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
                {
                    StorageServer storage = reqDBObj.m_qryObj as StorageServer;
                    for (int i = 0; i < storage.m_lstDiskInfo.Count; i++)
                    {

                        DiskInfo disk = storage.m_lstDiskInfo[i];
                        // Each disk is tied to its server UID before the lookup, because the
                        // lookup filters on that UID and the name.
                        disk.m_nStorageUID = storage.m_nUID;
                        // reqDBObj.m_qryObj and m_lstData are reused for each disk. After this
                        // method, the caller's request holds the last disk and its lookup result
                        // instead of the server.
                        reqDBObj.m_qryObj = disk;
                        reqDBObj.m_lstData.Clear();

                        // If one disk's lookup fails, that disk is left as it is and the loop goes
                        // on.
                        if (m_ADOMan.SelectStorageDiskWithSUIDName(ref reqDBObj.m_lstData, reqDBObj.m_qryObj, QUERY_MODE.QM_SELECT_STORAGE_DISK_WITH_SUID_NAME) == RET_TYPE.RET_SUCCESS)
                        {
                            if (reqDBObj.m_lstData.Count == 1)
                            {
                                if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, QUERY_MODE.QM_UPDATE_STORAGE_DISK) != RET_TYPE.RET_SUCCESS)
                                {
                                    return RET_TYPE.RET_ERROR_INPUT_VALUE;
                                }
                            }
                            else if (reqDBObj.m_lstData.Count == 0)
                            {
                                if (m_ADOMan.InsertUnit(ref reqDBObj.m_qryObj, QUERY_MODE.QM_CREATE_STORAGE_DISK) != RET_TYPE.RET_SUCCESS)
                                {
                                    return RET_TYPE.RET_ERROR_INPUT_VALUE;
                                }
                            }
                        }
                    }
                    // Update StorageServer에서 WindowsLogon을 변경시, WLI 테이블 함께 업데이트
                    m_ADOMan.SyncWindowsLogonFromStorageServerTable();

                    return RET_TYPE.RET_SUCCESS;
                }
            }

            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Updates both camera rows and deletes the camera's existing alarm-in links. It then
        /// inserts one QM_CREATE_CAMERA_ALARM_IN row for each UID in m_lstLinkedAlarmInUID, each as
        /// an AlarmIn whose parent is the camera UID. The first failed link insert returns an
        /// error.
        /// </summary>
        private RET_TYPE UpdateCamera(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, QUERY_MODE.QM_UPDATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                // The link delete runs only if the type-specific update succeeds, because &&
                // evaluates left to right and stops at the first false.
                if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS && m_ADOMan.DeleteCameraAlarmInWithCUID(reqDBObj.m_qryObj) == RET_TYPE.RET_SUCCESS)
                {
                    Camera cam = reqDBObj.m_qryObj as Camera;

                    for (int i = 0; i < cam.m_lstLinkedAlarmInUID.Count; i++)
                    {
                        uint test = cam.m_lstLinkedAlarmInUID[i];
                        AlarmIn camAlarm = new AlarmIn();
                        camAlarm.m_nParentLID = cam.m_nUID;
                        camAlarm.m_nUID = test;
                        BaseObj element = camAlarm;
                        if (m_ADOMan.InsertUnit(ref element, QUERY_MODE.QM_CREATE_CAMERA_ALARM_IN) != RET_TYPE.RET_SUCCESS)
                        {
                            return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                }
                return RET_TYPE.RET_SUCCESS;
            }

            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Updates the generic unit row and deletes all lines of the schedule. It then inserts the
        /// lines in day slots 0 to 7 again, with their parent set to the schedule UID, so the
        /// stored lines match what the object holds. The first failed line insert returns an error.
        /// </summary>
        private RET_TYPE UpdateSchedule(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, QUERY_MODE.QM_UPDATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.DeleteScheduleLineWithSUID(reqDBObj.m_qryObj) == RET_TYPE.RET_SUCCESS)
                {
                    ScheduleRecord schedule = reqDBObj.m_qryObj as ScheduleRecord;
                    for (int i = 0; i < 8; i++)
                    {
                        List<ScheduleLine> lstObj = schedule.m_aScheduleLineList[i];
                        for (int j = 0; j < lstObj.Count; j++)
                        {
                            BaseObj element = lstObj[j];
                            (element as Unit).m_nParentLID = schedule.m_nUID;
                            if (m_ADOMan.InsertUnit(ref element, QUERY_MODE.QM_CREATE_SCHEDULE_LINE) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                }

                return RET_TYPE.RET_SUCCESS;
            }

            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Updates both email rows and deletes its receiver, CC and camera rows in one call. It
        /// then inserts receivers, CCs, cameras and each camera's alarm-in links again. Receivers
        /// and CCs go in with the m_nParentLID they carry, which SelectEmailList sets to the email
        /// UID on read. Any failed insert returns an error at once.
        /// </summary>
        private RET_TYPE UpdateEmail(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, QUERY_MODE.QM_UPDATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
                {
                    if (m_ADOMan.DeleteEmailReceiverCCCameraWithEUID(reqDBObj.m_qryObj) == RET_TYPE.RET_SUCCESS)
                    {
                        Email email = reqDBObj.m_qryObj as Email;

                        foreach (EmailReceiver re in email.m_lstReceiver)
                        {
                            BaseObj element = re;
                            if (m_ADOMan.InsertUnit(ref element, QUERY_MODE.QM_CREATE_EMAIL_RECEIVER) != RET_TYPE.RET_SUCCESS)
                            {
                                return RET_TYPE.RET_ERROR_INPUT_VALUE;
                            }
                        }

                        foreach (EmailCC cc in email.m_lstCC)
                        {
                            BaseObj element = cc;
                            if (m_ADOMan.InsertUnit(ref element, QUERY_MODE.QM_CREATE_EMAIL_CC) != RET_TYPE.RET_SUCCESS)
                            {
                                return RET_TYPE.RET_ERROR_INPUT_VALUE;
                            }
                        }

                        foreach (Camera cam in email.m_lstCamera)
                        {
                            BaseObj element = cam;
                            // A camera's alarm links are written only after the camera row itself
                            // is inserted.
                            if (m_ADOMan.InsertUnit(ref element, QUERY_MODE.QM_CREATE_EMAIL_CAM) == RET_TYPE.RET_SUCCESS)
                            {
                                foreach (uint alarmInUid in cam.m_lstEmailAlarmInUID)
                                {
                                    AlarmIn alarm = new AlarmIn();
                                    // Each link row carries the camera's m_nParentLID in m_nParam,
                                    // the camera UID as its parent and the alarm-in UID as its own
                                    // UID.
                                    alarm.m_nParam = (int)cam.m_nParentLID;
                                    alarm.m_nParentLID = cam.m_nUID;
                                    alarm.m_nUID = alarmInUid;
                                    BaseObj element2 = alarm;
                                    if (m_ADOMan.InsertUnit(ref element2, QUERY_MODE.QM_CREATE_EMAIL_CAMERA_ALARM) != RET_TYPE.RET_SUCCESS)
                                    {
                                        return RET_TYPE.RET_ERROR_INPUT_VALUE;
                                    }
                                }
                            }
                            else
                            {
                                return RET_TYPE.RET_ERROR_INPUT_VALUE;
                            }
                        }
                        return RET_TYPE.RET_SUCCESS;
                    }
                }
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Updates both schedule rows and deletes the schedule's camera links. It then inserts one
        /// link for each UID in m_lstCameraUID, as a Camera whose parent is the schedule UID.
        /// </summary>
        private RET_TYPE UpdateBackupSchedule(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, QUERY_MODE.QM_UPDATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS && m_ADOMan.DeleteBackupScheduleCameraWithBSUID(reqDBObj.m_qryObj) == RET_TYPE.RET_SUCCESS)
                {
                    BackupSchedule backUp = reqDBObj.m_qryObj as BackupSchedule;

                    foreach (uint camId in backUp.m_lstCameraUID)
                    {
                        Camera cam = new Camera();
                        cam.m_nParentLID = backUp.m_nUID;
                        cam.m_nUID = camId;
                        BaseObj element = cam;
                        if (m_ADOMan.InsertUnit(ref element, QUERY_MODE.QM_CREATE_BACKUP_SCHEDULE_CAMERA) != RET_TYPE.RET_SUCCESS)
                        {
                            return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                }
                return RET_TYPE.RET_SUCCESS;
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Remote backup counterpart of UpdateSchedule. Both rows are updated, the old lines are
        /// deleted by schedule UID, and the lines in slots 0 to 6 are inserted again with the
        /// schedule UID as parent.
        /// </summary>
        private RET_TYPE UpdateScheduleRemoteBackup(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, QUERY_MODE.QM_UPDATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS && m_ADOMan.DeleteScheduleRemoteBackupLineWithSRBUID(reqDBObj.m_qryObj) == RET_TYPE.RET_SUCCESS)
                {
                    ScheduleRemoteBackup schedule = reqDBObj.m_qryObj as ScheduleRemoteBackup;
                    for (int i = 0; i < 7; i++)
                    {
                        List<ScheduleRemoteBackupLine> lstObj = schedule.m_aScheduleLineList[i];
                        for (int j = 0; j < lstObj.Count; j++)
                        {
                            BaseObj element = lstObj[j];
                            (element as Unit).m_nParentLID = schedule.m_nUID;
                            if (m_ADOMan.InsertUnit(ref element, QUERY_MODE.QM_CREATE_SCHEDULE_REMOTE_BACKUP_LINE) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                }
                return RET_TYPE.RET_SUCCESS;
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }

        /// <summary>
        /// Updates both group rows and deletes the group's camera rights. It then writes the rights
        /// again from m_lstAuthCameraUID, keeping only UIDs that match a camera returned by the
        /// select below.
        /// </summary>
        private RET_TYPE UpdateUserGroup(ref RequestDBObj reqDBObj)
        {
            if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, QUERY_MODE.QM_UPDATE_UNIT) == RET_TYPE.RET_SUCCESS)
            {
                if (m_ADOMan.UpdateUnit(reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS && m_ADOMan.DeleteUserGroupCameraWithUGUID(reqDBObj.m_qryObj) == RET_TYPE.RET_SUCCESS)
                {
                    User ug = reqDBObj.m_qryObj as User;

                    List<BaseObj> camObj = new List<BaseObj>();

                    // Reads the camera list, using the group object and the update mode as query
                    // input, and keeps only the requested UIDs that appear in the result. The
                    // output follows the order of the camera list. Example: rights [9, 3, 4] with
                    // cameras 1 to 5 returned become [3, 4]. If the read fails, the list is
                    // written as given.
                    if (m_ADOMan.SelectCameraList(ref camObj, reqDBObj.m_qryObj, reqDBObj.m_nQryMode) == RET_TYPE.RET_SUCCESS)
                    {
                        var cameraUIDs = from obj in camObj.Cast<Unit>()
                                         where ug.m_lstAuthCameraUID.Contains(obj.m_nUID)
                                         select obj.m_nUID;

                        // Replaces the list object on the group, so code holding the old list
                        // reference does not see the filtered one.
                        ug.m_lstAuthCameraUID = cameraUIDs.ToList();
                    }

                    for (int i = 0; i < ug.m_lstAuthCameraUID.Count; i++)
                    {
                        BaseObj element = new Unit();
                        (element as Unit).m_nParentLID = ug.m_nUID;
                        (element as Unit).m_nUID = ug.m_lstAuthCameraUID[i];

                        // The UIDs are unsigned, so >= 1 skips only 0. Because of short-circuit
                        // evaluation no insert is tried for 0, and it never counts as a failure.
                        if (ug.m_lstAuthCameraUID[i] >= 1 && m_ADOMan.InsertUnit(ref element, QUERY_MODE.QM_CREATE_USER_GROUP_CAMERA) != RET_TYPE.RET_SUCCESS)
                        {
                            return RET_TYPE.RET_ERROR_INPUT_VALUE;
                        }
                    }
                }
                return RET_TYPE.RET_SUCCESS;
            }
            return RET_TYPE.RET_ERROR_INPUT_VALUE;
        }
    }
}
