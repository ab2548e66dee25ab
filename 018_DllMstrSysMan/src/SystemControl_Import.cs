/*
 * Imports a saved configuration from INI files in an extraction folder. It reads Backup.ini,
 * System.ini and Network.ini and writes the results to the unit database and the in-memory object
 * list. Repeated items are read from numbered sections or keys, counting up from 1 until a read
 * returns the string "fail". Per-item methods first run their Init*Ex step, then create one unit
 * per section. Settings held on the local storage server are applied to a Copy() of the cached
 * unit, which is written to the database and, in most methods, back to the object list. Cameras
 * are named by OID strings and resolved against cameras already in the object list, so cameras
 * must be imported before these sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using CommonLib;
using CommonLib.Control;
using Control = CommonLib.Control;
using CommonLib.Units;

using NiwLib.NiwInfo;


using CabLib;

namespace DllMstrSysMan
{
    partial class SystemControl
    {
        /// <summary>
        /// Rebuilds backup schedules from sections "BACKUP SCHEDULE 1", "BACKUP SCHEDULE 2", … in
        /// Backup.ini. Each section first creates a database record holding only its name and
        /// description. The remaining fields are then filled in and saved with UpdateUnitToDB. The
        /// method returns RET_FAIL at the first failed database call, and schedules already written
        /// stay in place.
        /// </summary>
        private RET_TYPE ImportScheduleBackupCfgEx(String strExtractPath)
        {
            // InitScheduleBackupEx runs before any section is read. If it fails, nothing from the
            // file is applied.
            if (InitScheduleBackupEx() != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            // The path is joined with a backslash, so strExtractPath is expected without a
            // trailing separator.
            IniFile iniCfg = new IniFile(strExtractPath + @"\Backup.ini");

            // The index is incremented before first use, so the first section read is number 1. A
            // gap in the numbering ends the import at that gap.
            Int32 l_nBSIndex = 0;
            while(true)
            {
                l_nBSIndex++;

                String strSection = String.Format("BACKUP SCHEDULE {0}", l_nBSIndex);
                String strName = iniCfg.IniReadValue(strSection, "Name");

                // A missing Name is the end marker. Sections after the first missing number are
                // never read.
                if (strName == "fail")
                    break;

                BackupSchedule l_BackupSchedule = new BackupSchedule();
                l_BackupSchedule.m_strName = strName;
                l_BackupSchedule.m_strDescription = iniCfg.IniReadValue(strSection, "Description");
                // The unit passes by ref to CreateUnitToDB, which receives it through a Unit
                // variable. Later updates still go through l_BackupSchedule.
                Unit l_Unit = (BackupSchedule)l_BackupSchedule;
                if (CreateUnitToDB(ref l_Unit) != RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_FAIL;
                }

                Control.NVRUtil.OutputDebugString(TRACE_LEVEL.LEVEL_3, this, String.Format("@@@@@ Import-1 BackupInfo Name[{0}]" , l_BackupSchedule.m_strName));              

                // These keys have no fallback. A missing or non-numeric value makes
                // Convert.ToInt32 throw out of this method instead of returning RET_FAIL.
                l_BackupSchedule.m_nCycleType = (BACKUP_SCHEDULE_CYCLE_TYPE)Convert.ToInt32(iniCfg.IniReadValue(strSection, "CycleType"));
                l_BackupSchedule.m_nBackupDayOfWeek = (DAY_WEEK_TYPE)Convert.ToInt32(iniCfg.IniReadValue(strSection, "BackupDayOfWeek"));
                // Times are stored as integer time_t values and turned into DateTime by
                // ConvertTimeTToDateTime.
                l_BackupSchedule.m_tBackupTime = Control.NVRUtil.ConvertTimeTToDateTime(Convert.ToInt32(iniCfg.IniReadValue(strSection, "BackupTime")));

                l_BackupSchedule.m_nRangeStartDayOfWeek = (DAY_WEEK_TYPE)Convert.ToInt32(iniCfg.IniReadValue(strSection, "RangeStartDayOfWeek"));
                l_BackupSchedule.m_tRangeStartTime = Control.NVRUtil.ConvertTimeTToDateTime(Convert.ToInt32(iniCfg.IniReadValue(strSection, "RangeStartTime")));
                l_BackupSchedule.m_nRangeEndDayOfWeek = (DAY_WEEK_TYPE)Convert.ToInt32(iniCfg.IniReadValue(strSection, "RangeEndDayOfWeek"));
                l_BackupSchedule.m_tRangeEndTime = Control.NVRUtil.ConvertTimeTToDateTime(Convert.ToInt32(iniCfg.IniReadValue(strSection, "RangeEndTime")));

                l_BackupSchedule.m_nServerType = (BACKUP_SCHEDULE_SERVER_TYPE)Convert.ToInt32(iniCfg.IniReadValue(strSection, "ServerType"));
                l_BackupSchedule.m_strNASID = iniCfg.IniReadValue(strSection, "NASID");
                l_BackupSchedule.m_strNASPassword = iniCfg.IniReadValue(strSection, "NASPwd");
                l_BackupSchedule.m_strPath = iniCfg.IniReadValue(strSection, "Path");
                l_BackupSchedule.m_strDrivePath = iniCfg.IniReadValue(strSection, "DrivePath");

                // ProgressType is optional. Unlike the keys above, a missing value gets a default
                // instead of reaching Convert.ToInt32.
                String strProgressType = iniCfg.IniReadValue(strSection, "ProgressType");
                if (strProgressType != "fail")
                {
                    l_BackupSchedule.m_nProgressType = (BACKUP_SCHEDULE_PROGRESS_TYPE)Convert.ToInt32(strProgressType);
                }
                else
                {
                    l_BackupSchedule.m_nProgressType = (BACKUP_SCHEDULE_PROGRESS_TYPE)1;
                }

                // The camera list is rebuilt only from the "CameraOID n" keys of this section.
                l_BackupSchedule.m_lstCameraUID.Clear();

                Int32 l_nCount = 0;
                while (true)
                {
                    l_nCount++;

                    String strKey = String.Format("CameraOID {0}", l_nCount);
                    String strOID = iniCfg.IniReadValue(strSection, strKey);
                    if (strOID == "fail")
                        break;

                    // The Camera object only holds the parsed byte OID for the lookup. The stored
                    // camera comes from the object list.
                    Camera _cam = new Camera();
                    NVRUtil.ConvertstrOIDTbyteOID(ref _cam.m_byteOID, strOID);
                    // An OID with no matching camera is skipped. It does not end the loop, so
                    // "CameraOID 1" missing from the list still lets "CameraOID 2" be read.
                    Camera _RealCam = GetCameraFromObjlist(_cam.m_byteOID);
                    if (_RealCam != null)
                    {
                        // A camera whose m_bActivated is 0 is left out of the schedule.
                        if (_RealCam.m_bActivated != 0) // 카메라 제거 처리 되지 않은 것
                        {
                            l_BackupSchedule.m_lstCameraUID.Add(_RealCam.m_nUID);
                        }
                    }
                }

                // The second write stores everything filled in after creation, including the
                // camera UID list.
                if( UpdateUnitToDB(l_BackupSchedule) != RET_TYPE.RET_SUCCESS )
                {
                    return RET_TYPE.RET_FAIL;
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Reports whether any network disk from _SystemInfo has the same first character as
        /// strDrivePath. For example, a device ID "Z:" and a configured path "Z:\backup" match on
        /// "Z". The comparison is case-sensitive, so "z" and "Z" do not match.
        /// </summary>
        private Boolean CheckExistNetworkDrive(String strDrivePath)
        {
            // GetNetworkDiskInfo fills this list through ref. An empty list makes the loop skip
            // and the method return false.
            List<DiskInfo> l_NetworkDiskList = new List<DiskInfo>();
            _SystemInfo.GetNetworkDiskInfo(ref l_NetworkDiskList);

            Control.NVRUtil.OutputDebugString(TRACE_LEVEL.LEVEL_3, this, String.Format("@@@@@ Import-1 NAS BackupInfo PC_NetworkDrive Count[{0}]", l_NetworkDiskList.Count));
            foreach( var item in l_NetworkDiskList )
            {

                // An empty strDrivePath never matches, so Substring(0, 1) is only taken on a
                // non-empty path.
                if( strDrivePath.Length > 0 )
                {
                    // m_strDeviceID must be at least one character long, or Substring throws.
                    String strPCDriveID = item.m_strDeviceID.Substring(0, 1);
                    String strCfgDriveID = strDrivePath.Substring(0, 1);

                    Control.NVRUtil.OutputDebugString(TRACE_LEVEL.LEVEL_3, this, String.Format("@@@@@ Import-2 NAS BackupInfo PC_NetworkDriveID[{0}] CfgNetworkDrive[{1}]", item.m_strDeviceID, strDrivePath));  
                    if( strPCDriveID == strCfgDriveID )
                    {
                        Control.NVRUtil.OutputDebugString(TRACE_LEVEL.LEVEL_3, this, String.Format("@@@@@ Import-3 BackupInfo Exist Network Drive!") );              
                        return true;
                    }
                }
            }
            // Reached when no disk matched, or when strDrivePath is empty.
            return false;
        }

        /// <summary>
        /// Applies the "SRBCommon" section of Backup.ini to the local storage server's
        /// m_SRBackupInfo. Each key is optional and falls back to a fixed default when the read
        /// returns "fail". The edited copy is saved to the database first, and only then to the
        /// object list.
        /// </summary>
        private RET_TYPE ImportSRBackupCommonCfgEx(String strExtractPath)
        {
            IniFile iniCfg = new IniFile(strExtractPath + @"\Backup.ini");

            // LOCAL_STORAGE_UID must already be in the object list as a StorageServer.
            Unit _unit = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID);
            StorageServer _StorageSvr = _unit as StorageServer;
            // The cached unit is copied, so the object list keeps its old values if the database
            // write fails.
            StorageServer l_StorageSvr = (StorageServer)_StorageSvr.Copy();

            // A present value goes through Convert.ToInt32 unchecked. Only a missing key takes the
            // default.
            String strFileSize = iniCfg.IniReadValue("SRBCommon", "FileSize");
            if (strFileSize != "fail")
            {
                l_StorageSvr.m_SRBackupInfo.m_nFileSize = Convert.ToInt32(strFileSize);
            }
            else
            {
                // Missing FileSize, MinFreeSpace, AutoRemoveDay, UseOverwrite and RetryCycle all
                // default to 200. Missing UseAutoRemoveFile defaults to 0.
                l_StorageSvr.m_SRBackupInfo.m_nFileSize = 200;
            }

            String strMinFreeSpace = iniCfg.IniReadValue("SRBCommon", "MinFreeSpace");
            if (strMinFreeSpace != "fail")
            {
                l_StorageSvr.m_SRBackupInfo.m_nMinFreeSpace = Convert.ToInt32(strMinFreeSpace);
            }
            else
            {
                l_StorageSvr.m_SRBackupInfo.m_nMinFreeSpace = 200;
            }

            String strUseAutoRemoveFile= iniCfg.IniReadValue("SRBCommon", "UseAutoRemoveFile");
            if (strUseAutoRemoveFile != "fail")
            {
                l_StorageSvr.m_SRBackupInfo.m_nUseAutoRemoveFile = Convert.ToInt32(strUseAutoRemoveFile);
            }
            else
            {
                l_StorageSvr.m_SRBackupInfo.m_nUseAutoRemoveFile = 0;
            }

            String strAutoRemoveDay = iniCfg.IniReadValue("SRBCommon", "AutoRemoveDay");
            if (strAutoRemoveDay != "fail")
            {
                l_StorageSvr.m_SRBackupInfo.m_nAutoRemoveDay = Convert.ToInt32(strAutoRemoveDay);
            }
            else
            {
                l_StorageSvr.m_SRBackupInfo.m_nAutoRemoveDay = 200;
            }

            String strUseOverwrite = iniCfg.IniReadValue("SRBCommon", "UseOverwrite");
            if (strUseOverwrite != "fail")
            {
                l_StorageSvr.m_SRBackupInfo.m_nUseOverwrite = Convert.ToInt32(strUseOverwrite);
            }
            else
            {
                l_StorageSvr.m_SRBackupInfo.m_nUseOverwrite = 200;
            }

            String strRetryCycle = iniCfg.IniReadValue("SRBCommon", "RetryCycle");
            if (strRetryCycle != "fail")
            {
                l_StorageSvr.m_SRBackupInfo.m_nRetryCycle = Convert.ToInt32(strRetryCycle);
            }
            else
            {
                l_StorageSvr.m_SRBackupInfo.m_nRetryCycle = 200;
            }

            // If the database write fails, the method returns before updating the object list. The
            // two stores then disagree only in the direction of keeping the old cache.
            if (UpdateUnitToDB(l_StorageSvr) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            if (UpdateUnitToObjlist(l_StorageSvr) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;            
        }

        /// <summary>
        /// Rebuilds scheduled remote backups from sections "SCHEDULE_REMOTE_BACKUP n" in
        /// Backup.ini. Each one gets up to seven per-day lists of time lines, is created in the
        /// database, and then has its cameras pointed at the new schedule. Cameras are linked by
        /// updating each camera record, not by a list held on the schedule.
        /// </summary>
        private RET_TYPE ImportScheduleRemoteBackupCfgEx(String strExtractPath)
        {
            // The existing remote-backup schedules are reset through InitScheduleRemoteBackupEx
            // before the file is read.
            if (InitScheduleRemoteBackupEx() != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            IniFile iniCfg = new IniFile(strExtractPath + @"\Backup.ini");

            Int32 l_nBSIndex = 0;
            while (true)
            {
                l_nBSIndex++;

                // The section prefix uses an underscore, unlike the "BACKUP SCHEDULE" sections
                // read above.
                String strSection = String.Format("SCHEDULE_REMOTE_BACKUP {0}", l_nBSIndex);
                String strName = iniCfg.IniReadValue(strSection, "Name");

                if (strName == "fail")
                    break;

                ScheduleRemoteBackup _SRB = new ScheduleRemoteBackup();
                _SRB.m_strName = strName;
                _SRB.m_strDescription = iniCfg.IniReadValue(strSection, "Description");
                // Every imported schedule is placed at depth 1 directly under the root
                // remote-backup node, whatever the file says.
                _SRB.m_nDepthL = 1;
                _SRB.m_nParentLID = DEF_NETWORK.ROOT_SCHEDULE_REMOTE_BACKUP_UID;

                _SRB.m_nCycleType = (BACKUP_SCHEDULE_CYCLE_TYPE)Convert.ToInt32(iniCfg.IniReadValue(strSection, "CycleType"));
                _SRB.m_nStartBackupDayOfWeek = (DAY_WEEK_TYPE)Convert.ToInt32(iniCfg.IniReadValue(strSection, "StartBackupDayOfWeek"));
                _SRB.m_tStartBackupTime = Control.NVRUtil.ConvertTimeTToDateTime(Convert.ToInt32(iniCfg.IniReadValue(strSection, "StartBackupTime")));
                _SRB.m_nBackupDuration = Convert.ToInt32(iniCfg.IniReadValue(strSection, "BackupDuration"));
                _SRB.m_nBackupTargetData = (BACKUP_SCHEDULE_TARGET_DATA_TYPE)Convert.ToInt32(iniCfg.IniReadValue(strSection, "BackupTargetData"));

                _SRB.m_nBackupType = (BACKUP_TYPE)Convert.ToInt32(iniCfg.IniReadValue(strSection, "BackupType"));
                _SRB.m_Drive = (DRIVE_INDEX)Convert.ToInt32(iniCfg.IniReadValue(strSection, "Drive"));

                // i runs 0–6 and indexes m_aScheduleLineList. The key uses i+1, so day slots in
                // the file are numbered 1–7.
                for( Int32 i = 0 ; i < 7 ; i++)
                {
                    Int32 l_nCount = 0;
                    while (true)
                    {
                        l_nCount++;

                        String strKey = String.Format("SCHEDULE LINE {0}_{1}_{2}", l_nBSIndex, i+1, l_nCount);
                        String strSRLID = iniCfg.IniReadValue(strKey, "ScheduleRemoteBackupUID");
                        if (strSRLID == "fail")
                            break;

                        ScheduleRemoteBackupLine schedLine = new ScheduleRemoteBackupLine();

                        // A line exists only if ScheduleRemoteBackupUID is present. That value is
                        // stored as the line's parent ID, as read from the file.
                        schedLine.m_nParentLID = Convert.ToUInt32(strSRLID);
                        schedLine.m_nDayOfWeek = Convert.ToInt32(iniCfg.IniReadValue(strKey, "DayOfWeek"));

                        schedLine.m_nStartHour = Convert.ToInt32(iniCfg.IniReadValue(strKey, "StartHour"));
                        schedLine.m_nStartMin = Convert.ToInt32(iniCfg.IniReadValue(strKey, "StartMin"));
                        schedLine.m_nEndHour = Convert.ToInt32(iniCfg.IniReadValue(strKey, "EndHour"));
                        schedLine.m_nEndMin = Convert.ToInt32(iniCfg.IniReadValue(strKey, "EndMin"));

                        // Lines are added before CreateUnitToDB, so they are part of the unit
                        // passed to the create call.
                        _SRB.m_aScheduleLineList[i].Add(schedLine);
                    }
                }

                // Camera links below read _SRB.m_nUID after this create call, so they use the UID
                // the schedule object holds once creation returns.
                Unit l_Unit = (ScheduleRemoteBackup)_SRB;
                if (CreateUnitToDB(ref l_Unit) != RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_FAIL;
                }

                // The camera keys are read from the schedule's own section, not from the line
                // sections.
                Int32 l_nCount2 = 0;
                while (true)
                {
                    l_nCount2++;

                    String strKey = String.Format("CameraOID {0}", l_nCount2);
                    String strOID = iniCfg.IniReadValue(strSection, strKey);
                    if (strOID == "fail")
                        break;

                    Camera _cam = new Camera();
                    NVRUtil.ConvertstrOIDTbyteOID(ref _cam.m_byteOID, strOID);
                    Camera _RealCam = GetCameraFromObjlist(_cam.m_byteOID);
                    if (_RealCam != null)
                    {
                        if (_RealCam.m_bActivated != 0) // 카메라 제거 처리 되지 않은 것
                        {
                            // The cached camera is copied and the copy is written to the database.
                            // The object-list camera keeps its previous schedule UID.
                            _cam = _RealCam.Copy();
                            _cam.m_nScheduleRemoteBackupUID = (int)((ScheduleRemoteBackup)_SRB).m_nUID;
                            if (UpdateUnitToDB(_cam) != RET_TYPE.RET_SUCCESS)
                            {
                                return RET_TYPE.RET_FAIL;
                            }
                        }
                    }
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Imports users first and then general settings from System.ini. The second step is
        /// skipped if the first fails.
        /// </summary>
        private RET_TYPE ImportSystemCfgEx(String strExtractPath)
        {
            if (ImportUserCfgEx(strExtractPath) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            if (ImportSettingCfgEx(strExtractPath) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Imports users from System.ini in three steps. First it updates the default admin group,
        /// then it overwrites the default admin user, named "admin", and then it creates every
        /// "USER n" section. Each created user is also inserted into the object list, because later
        /// sections find their parent group by name there.
        /// </summary>
        private RET_TYPE ImportUserCfgEx(String strExtractPath)
        {
            // Existing users are reset by InitUserEx before the file is read. The two default
            // units must still be in the object list afterward, since they are fetched next.
            if (InitUserEx() != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }
            IniFile iniCfg = new IniFile(strExtractPath + @"\System.ini");

            User l_user = new User();
            // The default admin group is updated from a copy. Only the database receives the
            // change here.
            User _user = GetUnitFromObjlist(DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID) as User;
            l_user = (User)_user.Copy();
            l_user.m_strName = iniCfg.IniReadValue("DEFAULT USER GROUP", "Name");
            l_user.m_strDescription = iniCfg.IniReadValue("DEFAULT USER GROUP", "Description");

            l_user.m_nFuncPermission = (USER_CAP)Convert.ToInt32(iniCfg.IniReadValue("DEFAULT USER GROUP", "FuncPermission"));
            // After the permissions from the file are loaded, these five capabilities are always
            // OR-ed in. A file value of 0 still yields a group holding exactly these five flags.
            l_user.m_nFuncPermission |= USER_CAP.CHANGE_LIVECENTERMODE;
            l_user.m_nFuncPermission |= USER_CAP.SYNCHRO_PLAYBACK;
            l_user.m_nFuncPermission |= USER_CAP.RECEIVE_ALARM_POPUP;
            l_user.m_nFuncPermission |= USER_CAP.USE_RS232_CONTROL;
            l_user.m_nFuncPermission |= USER_CAP.SETUP_VIDEOWALL;

            if (UpdateUnitToDB(l_user) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            User l_user2 = new User();
            User _user2 = GetUnitFromObjlist(DEF_NETWORK.DEFAULT_ADMIN_UID) as User;
            // The default admin gets the same five added capabilities. It is also given every
            // camera through AddAllCamToUserGroup before being saved.
            l_user2 = (User)_user2.Copy();
            // The name is fixed and not read from the file. Only the description, password, phone,
            // email and permissions come from "DEFAULT USER".
            l_user2.m_strName = "admin";
            l_user2.m_strDescription = iniCfg.IniReadValue("DEFAULT USER", "Description");
            l_user2.m_strPassword = iniCfg.IniReadValue("DEFAULT USER", "Password");
            l_user2.m_strPhone = iniCfg.IniReadValue("DEFAULT USER", "Phone");
            l_user2.m_strEmail = iniCfg.IniReadValue("DEFAULT USER", "Email");

            l_user2.m_nFuncPermission = (USER_CAP)Convert.ToInt32(iniCfg.IniReadValue("DEFAULT USER", "FuncPermission"));
            l_user2.m_nFuncPermission |= USER_CAP.CHANGE_LIVECENTERMODE;
            l_user2.m_nFuncPermission |= USER_CAP.SYNCHRO_PLAYBACK;
            l_user2.m_nFuncPermission |= USER_CAP.RECEIVE_ALARM_POPUP;
            l_user2.m_nFuncPermission |= USER_CAP.USE_RS232_CONTROL;
            l_user2.m_nFuncPermission |= USER_CAP.SETUP_VIDEOWALL;
            AddAllCamToUserGroup(l_user2);
            if (UpdateUnitToDB(l_user2) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            // User sections are numbered from 1, and the first missing Name ends the import.
            Int32 l_nUSERIndex = 0;

            while (true)
            {
                l_nUSERIndex++;

                String strSection = String.Format("USER {0}", l_nUSERIndex);
                String strName = iniCfg.IniReadValue(strSection, "Name");

                if (strName == "fail")
                    break;

                // The inner block below sets the type, depth and parent. It uses the braces only
                // for grouping.
                User _User = new User();                
                _User.m_strName = strName;
                {
                    _User.m_nType = (UNIT_TYPE)Convert.ToInt32(iniCfg.IniReadValue(strSection, "Type"));

                    // NORMAL_USER sits at depth 1 and NORMAL_USER_GROUP at depth 2. Any other type
                    // keeps the default depth of a new User.
                    if (_User.m_nType == UNIT_TYPE.NORMAL_USER)
                    {
                        _User.m_nDepthL = 1;
                    }
                    else if (_User.m_nType == UNIT_TYPE.NORMAL_USER_GROUP)
                    {
                        _User.m_nDepthL = 2;
                    }

                    // A parent is found only among groups already in the object list. A group
                    // defined in a later section is not found, and the user is then placed under
                    // ROOT_USER_UID.
                    string strParentName = iniCfg.IniReadValue(strSection, "ParentName");
                    User _user3 = GetUserGroupWithNameFromObjlist(strParentName);
                    if (_user3 != null)
                    {
                        _User.m_nParentLID = _user3.m_nUID;
                    }
                    else
                    {
                        _User.m_nParentLID = DEF_NETWORK.ROOT_USER_UID;
                    }
                }

                _User.m_strDescription = iniCfg.IniReadValue(strSection, "Description");
                _User.m_strPassword = iniCfg.IniReadValue(strSection, "Password");
                _User.m_strPhone = iniCfg.IniReadValue(strSection, "Phone");
                _User.m_strEmail = iniCfg.IniReadValue(strSection, "Email");

                // Ordinary users get only the permissions from the file. The five extra
                // capabilities are added only to the default group and admin.
                _User.m_nFuncPermission = (USER_CAP)Convert.ToInt32(iniCfg.IniReadValue(strSection, "FuncPermission"));

                // Camera rights are imported only for NORMAL_USER. Groups are created with
                // whatever camera list a new User has.
                if (_User.m_nType == UNIT_TYPE.NORMAL_USER)
                {
                    _User.m_lstAuthCameraUID.Clear();
                    // CamAuth has three cases. A missing key grants every camera, "Yes" grants
                    // only the listed "CameraOID n" cameras, and any other value leaves the list
                    // empty.
                    String strAllCamAuth = iniCfg.IniReadValue(strSection, "CamAuth");
                    if ( strAllCamAuth == "fail" )
                    {
                        AddAllCamToUserGroup(_User);
                    }
                    else if( strAllCamAuth == "Yes")
                    {
                        Int32 l_nCount = 0;
                        while (true)
                        {
                            l_nCount++;

                            String strKey = String.Format("CameraOID {0}", l_nCount);
                            String strOID = iniCfg.IniReadValue(strSection, strKey);
                            if (strOID == "fail")
                                break;

                            // Unlike the backup schedules, a user's listed camera is kept even
                            // when m_bActivated is 0. Only OIDs not found in the object list are
                            // skipped.
                            Camera _cam = new Camera();
                            NVRUtil.ConvertstrOIDTbyteOID(ref _cam.m_byteOID, strOID);
                            Camera _RealCam = GetCameraFromObjlist(_cam.m_byteOID);
                            if (_RealCam != null)
                            {
                                _User.m_lstAuthCameraUID.Add(_RealCam.m_nUID);
                            }
                        }
                    }
                }

                Unit l_Unit = (User)_User;
                if (CreateUnitToDB(ref l_Unit) != RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_FAIL;
                }
                // Inserting into the object list is what lets GetUserGroupWithNameFromObjlist find
                // this unit as a parent for the sections that follow.
                if( InsertUnitToObjlist(l_Unit) != RET_TYPE.RET_SUCCESS )
                {
                    return RET_TYPE.RET_FAIL;
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Applies the "SETTING" and "LOG" sections of System.ini to the local storage server's
        /// system and NTP settings. It also writes the language to NiwInfoManager's common session.
        /// Like the SRBCommon import, it edits a copy and writes it to the database and then to the
        /// object list.
        /// </summary>
        private RET_TYPE ImportSettingCfgEx(String strExtractPath)
        {
            IniFile iniCfg = new IniFile(strExtractPath + @"\System.ini");

            Unit _unit = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID);
            StorageServer _StorageSvr = _unit as StorageServer;
            StorageServer l_StorageSvr = (StorageServer)_StorageSvr.Copy();

            // The language is written straight to NiwInfoManager's common session before any other
            // step. It stays written even if the database update below fails, and a missing key
            // writes "fail" as is.
            String strLanguage = iniCfg.IniReadValue("SETTING", "Language");
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "Language", strLanguage);

            // DateFormat, DateDelimeter, TimeChangeOverwriteOption, UseIPFilter, LogDuration and
            // SaveLogType have no fallback, so a missing value throws in Convert.ToInt32.
            l_StorageSvr.m_SystemCfg.m_nDateFormat = (DATE_FORMAT_TYPE)Convert.ToInt32(iniCfg.IniReadValue("SETTING", "DateFormat"));
            l_StorageSvr.m_SystemCfg.m_nDelimeter= (DATE_DELEMETER_TYPE)Convert.ToInt32(iniCfg.IniReadValue("SETTING", "DateDelimeter"));

            l_StorageSvr.m_SystemCfg.m_nOverwriteOption = (TIME_CHANGE_OVERWRITE_OPTION)Convert.ToInt32(iniCfg.IniReadValue("SETTING", "TimeChangeOverwriteOption"));

            l_StorageSvr.m_SystemCfg.m_nUseIPFilter = Convert.ToInt32(iniCfg.IniReadValue("SETTING", "UseIPFilter"));
            l_StorageSvr.m_SystemCfg.m_lstAllowedIP.Clear();
            // At most ten addresses, "AllowedIP 1" to "AllowedIP 10", are read. The first missing
            // one ends the list.
            for( int i = 0 ; i < 10 ; i ++ )
            {
                String strIP = iniCfg.IniReadValue("SETTING", String.Format("AllowedIP {0}",(i+1)));
                if (strIP == "fail")
                    break;

                l_StorageSvr.m_SystemCfg.m_lstAllowedIP.Add(strIP);
            }

            // Both credentials are read for every model, but they are stored only when the model
            // is not ULTRA. On ULTRA the copied values stay as they were.
            String strWindowsID = iniCfg.IniReadValue("SETTING", "WindowsID");
            String strWindowsPwd = iniCfg.IniReadValue("SETTING", "WindowsPwd");
            if (m_ModelType != MODEL_TYPE.ULTRA)
            {
                l_StorageSvr.m_SystemCfg.m_strWindowsID = strWindowsID;
                l_StorageSvr.m_SystemCfg.m_strWindowsPassword = strWindowsPwd;
            }

            l_StorageSvr.m_SystemCfg.m_nLogDuration = Convert.ToInt32(iniCfg.IniReadValue("LOG", "LogDuration"));
            l_StorageSvr.m_SystemCfg.m_nSaveLogType = (LOG_FILTER_TYPE)Convert.ToInt32(iniCfg.IniReadValue("LOG", "SaveLogType"));

            // Missing UseSystemRestart defaults to 0 and missing SystemRestartDuration defaults to
            // 7.
            String strUseSystemRestart = iniCfg.IniReadValue("SETTING", "UseSystemRestart");
            if (strUseSystemRestart != "fail")
            {
                l_StorageSvr.m_SystemCfg.m_bUseSysRestart = Convert.ToInt32(strUseSystemRestart);
            }
            else
            {
                l_StorageSvr.m_SystemCfg.m_bUseSysRestart = 0;
            }

            String strSystemRestartDuration = iniCfg.IniReadValue("SETTING", "SystemRestartDuration");
            if (strSystemRestartDuration != "fail")
            {
                l_StorageSvr.m_SystemCfg.m_nSysRestartDuration = Convert.ToInt32(strSystemRestartDuration);
            }
            else
            {
                l_StorageSvr.m_SystemCfg.m_nSysRestartDuration = 7;
            }


            // This key has no default. When it is missing, the restart time copied from the cached
            // server is kept.
            String strSystemRestartTime = iniCfg.IniReadValue("SETTING", "SystemRestartTime");
            if (strSystemRestartTime != "fail")
            {
                l_StorageSvr.m_SystemCfg.m_tSysRestartTime = Control.NVRUtil.ConvertTimeTToDateTime(Convert.ToInt32(strSystemRestartTime));
            }


            // Missing NTP keys fall back as follows: local set mode, empty address, schedule off,
            // and a cycle of 3600.
            String strNTPClientMode = iniCfg.IniReadValue("SETTING", "NTPClientMode");
            if (strNTPClientMode != "fail")
            {
                l_StorageSvr.m_NTPInfo.m_nSetMode = (NTP_SET_MODE)Convert.ToInt32(strNTPClientMode);
            }
            else
            {
                l_StorageSvr.m_NTPInfo.m_nSetMode = NTP_SET_MODE.NTP_SET_MODE_LOCAL;
            }

            String strNTPClientAddress = iniCfg.IniReadValue("SETTING", "NTPClientAddress");
            if (strNTPClientAddress != "fail")
            {
                l_StorageSvr.m_NTPInfo.m_strAddress = strNTPClientAddress;
            }
            else
            {
                l_StorageSvr.m_NTPInfo.m_strAddress = "";
            }


            String strNTPClientUseSchedule = iniCfg.IniReadValue("SETTING", "NTPClientUseSchedule");
            if (strNTPClientUseSchedule != "fail")
            {
                l_StorageSvr.m_NTPInfo.m_nUseSchedule = Convert.ToInt32(strNTPClientUseSchedule);
            }
            else
            {
                l_StorageSvr.m_NTPInfo.m_nUseSchedule = 0;
            }

            String strNTPClientCycle = iniCfg.IniReadValue("SETTING", "NTPClientCycle");
            if (strNTPClientCycle != "fail")
            {
                l_StorageSvr.m_NTPInfo.m_nCycle = Convert.ToInt32(strNTPClientCycle);
            }
            else
            {
                l_StorageSvr.m_NTPInfo.m_nCycle = 3600;
            }

            if (UpdateUnitToDB(l_StorageSvr) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            if (UpdateUnitToObjlist(l_StorageSvr) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Imports DDNS settings and then the network settings from Network.ini. It stops at the
        /// first step that fails.
        /// </summary>
        private RET_TYPE ImportNetworkCfgEx(String strExtractPath)
        {
            if (ImportDDNSCfgEx(strExtractPath) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            if (ImportNetworkNetworkCfgEx(strExtractPath) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }


        /// <summary>
        /// Applies the "DDNS" section of Network.ini to the local storage server's DDNS settings.
        /// It writes them to the database only, not to the object list.
        /// </summary>
        private RET_TYPE ImportDDNSCfgEx(String strExtractPath)
        {
            IniFile iniCfg = new IniFile(strExtractPath + @"\Network.ini");

            Unit _unit = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID);
            StorageServer _StorageSvr = _unit as StorageServer;
            StorageServer l_StorageSvr = (StorageServer)_StorageSvr.Copy();

            // Every DDNS numeric key is converted without a fallback, so a missing key throws.
            l_StorageSvr.m_DDNSInfo.m_nUseDDNS = Convert.ToInt32(iniCfg.IniReadValue("DDNS", "UseDDNS"));
            l_StorageSvr.m_DDNSInfo.m_nDDNSType = (DDNS_TYPE)Convert.ToInt32(iniCfg.IniReadValue("DDNS", "DDNSType"));

            l_StorageSvr.m_DDNSInfo.m_strHostName = iniCfg.IniReadValue("DDNS", "DDNSHostName");
            l_StorageSvr.m_DDNSInfo.m_strID = iniCfg.IniReadValue("DDNS", "DDNSID");
            l_StorageSvr.m_DDNSInfo.m_strPassword = iniCfg.IniReadValue("DDNS", "DDNSPwd");
            l_StorageSvr.m_DDNSInfo.m_nUpdateDuration = Convert.ToInt32(iniCfg.IniReadValue("DDNS", "DDNSUpdateDuration"));

            // On ULTRA models, any DDNS type other than H323 is read but not saved. The method
            // returns success with the database unchanged.
            if (m_ModelType == MODEL_TYPE.ULTRA &&
                l_StorageSvr.m_DDNSInfo.m_nDDNSType != DDNS_TYPE.H323) // SYS87-5153
            {
                return RET_TYPE.RET_SUCCESS;
            }

            if (UpdateUnitToDB(l_StorageSvr) != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

    }
}
