using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using NiwLib;
using NiwLib.NiwInfo;
using CabLib;


namespace DllMstrSysMan
{
    // SystemControl.cs의 Partial Class 파일(System 초기화 및 백업 관련 부분)
    // IMPORTANT! Class 멤버 및 멤버변수 추가 시 SystemControl.cs에 추가하여 주세요.
    // SystemControl 및 SystemControl.cs는 오직 멤버 및 멤버변수 추가/삭제/수정만 가능합니다.
    internal partial class SystemControl
    {
        /*************************************************************************
        Function:       ExportNetworkCfg
        Description:    NetworkConfig 설정 내보내기
        Calls:          X
        Called By:      ExportConfig
        Table Accessed: X
        Table Updated:  X
        Input:          1. strConfigPath (Cabinet 파일 경로)
                        2. fileList (file List)
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE ExportNetworkCfg(string strConfigPath, ArrayList fileList)
        {
            string strSection = ""; // INI Section
            // File.Delete does not throw when the file is absent, so this catch only sees other
            // failures such as a locked file. Those are logged and the export goes on writing over
            // whatever file remains.
            try { File.Delete(strConfigPath + "Network.ini"); }
            catch (System.Exception ex) { NVRUtil.OutputDebugString(CommonLib.NET_DEBUG_LEVEL.LEV_ERROR, this, string.Format("### ExportNetworkCfg [{0}] ###\n", ex.Message)); } // 기존 파일 삭제

            IniFile iniNetwork = new IniFile(strConfigPath + "Network.ini"); // Network INI
            // Each fileList entry is a pair: the full path on disk, then the name the file gets
            // inside the cabinet. CompressCfgFiles reads this list.
            fileList.Add(new string[] { strConfigPath + "Network.ini", "Network.ini" }); // [복원을 위한 파일 리스트 추가]
            #region [NETWORK]
            // NETWORK
            strSection = "NETWORK";
            // The local storage unit must be registered, because the lines below dereference it
            // without a null check.
            StorageServer localStorage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            // Nic Use Count
            iniNetwork.IniWriteValue(strSection, "NicUseCount", localStorage.m_NetworkInfo.m_nNicUseCount.ToString()); // NIC Use Count
            // Nic 1
            iniNetwork.IniWriteValue(strSection, "NIC1", localStorage.m_NetworkInfo.m_lstNicInfo[0].m_strNIC); // NIC 1
            // Slots 0 and 1 of m_lstNicInfo are always written whatever NicUseCount says, so the
            // list must hold at least two entries.
            iniNetwork.IniWriteValue(strSection, "MAC1", localStorage.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress); // MAC 1
            iniNetwork.IniWriteValue(strSection, "IPAddress1", localStorage.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress); // IPAddress 1
            // Enum values are cast to int so the INI holds the number rather than the enum name.
            // ProtocolType and DDNSType below do the same.
            iniNetwork.IniWriteValue(strSection, "Bandwidth1", ((int)localStorage.m_NetworkInfo.m_lstNicInfo[0].m_nBandwidth).ToString()); // Bandwidth 1
            // Nic 2
            iniNetwork.IniWriteValue(strSection, "NIC2", localStorage.m_NetworkInfo.m_lstNicInfo[1].m_strNIC); // NIC 2
            iniNetwork.IniWriteValue(strSection, "MAC2", localStorage.m_NetworkInfo.m_lstNicInfo[1].m_strMACAddress); // MAC 2
            iniNetwork.IniWriteValue(strSection, "IPAddress2", localStorage.m_NetworkInfo.m_lstNicInfo[1].m_strIPAddress); // IPAddress 2
            iniNetwork.IniWriteValue(strSection, "Bandwidth2", ((int)localStorage.m_NetworkInfo.m_lstNicInfo[1].m_nBandwidth).ToString()); // Bandwidth 2
            iniNetwork.IniWriteValue(strSection, "StorageRemotePort", localStorage.m_NetworkInfo.m_nStorageRemotePort.ToString()); // StorageRemotePort
            iniNetwork.IniWriteValue(strSection, "MasterControlPort", localStorage.m_NetworkInfo.m_nMasterControlPort.ToString()); // MasterControlPort
            iniNetwork.IniWriteValue(strSection, "StorageControlPort", localStorage.m_NetworkInfo.m_nStorageControlPort.ToString()); // StorageControlPort
            iniNetwork.IniWriteValue(strSection, "StorageMediaPort", localStorage.m_NetworkInfo.m_nStorageMediaPort.ToString()); // StorageMediaPort
            iniNetwork.IniWriteValue(strSection, "ReservedPort", localStorage.m_NetworkInfo.m_nReservedPort.ToString()); // ReservedPort
            iniNetwork.IniWriteValue(strSection, "HTTPPort", localStorage.m_NetworkInfo.m_nHTTPPort.ToString()); // HTTPPort
            iniNetwork.IniWriteValue(strSection, "RTSPPort", localStorage.m_NetworkInfo.m_nRTSPPort.ToString()); // RTSPPort
            iniNetwork.IniWriteValue(strSection, "MaxUserCount", localStorage.m_NetworkInfo.m_nMaxUserCount.ToString()); // MaxUserCount
            iniNetwork.IniWriteValue(strSection, "ProtocolType", ((int)localStorage.m_NetworkInfo.m_nProtocolType).ToString()); // ProtocolType
            iniNetwork.IniWriteValue(strSection, "MulticastAddr", localStorage.m_NetworkInfo.m_strMulticastAddress); // MulticastAddr
            iniNetwork.IniWriteValue(strSection, "MulticastPort", localStorage.m_NetworkInfo.m_nMulticastPort.ToString()); // MulticastPort
            iniNetwork.IniWriteValue(strSection, "MulticastTTL", localStorage.m_NetworkInfo.m_nMulticastTTL.ToString()); // MulticastTTL
            #endregion [NETWORK]
            #region [DDNS]
            // DDNS
            strSection = "DDNS";
            // The DDNS keys go into a second section of the same Network.ini.
            iniNetwork.IniWriteValue(strSection, "UseDDNS", localStorage.m_DDNSInfo.m_nUseDDNS.ToString()); // Use DDNS
            iniNetwork.IniWriteValue(strSection, "DDNSType", ((int)localStorage.m_DDNSInfo.m_nDDNSType).ToString()); // DDNS Type
            iniNetwork.IniWriteValue(strSection, "DDNSHostName", localStorage.m_DDNSInfo.m_strHostName); // DDNS HostName
            iniNetwork.IniWriteValue(strSection, "DDNSID", localStorage.m_DDNSInfo.m_strID); // DDNS ID
            iniNetwork.IniWriteValue(strSection, "DDNSPwd", localStorage.m_DDNSInfo.m_strPassword); // DDNS Password
            iniNetwork.IniWriteValue(strSection, "DDNSUpdateDuration", localStorage.m_DDNSInfo.m_nUpdateDuration.ToString()); // DDNS Update Duration
            #endregion [DDNS]
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       ExportSystemCfg
        Description:    SystemConfig 설정 내보내기
        Calls:          X
        Called By:      ExportConfig
        Table Accessed: X
        Table Updated:  X
        Input:          1. strConfigPath (Cabinet PATH)
                        2. fileList (file List)
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE ExportSystemCfg(string strConfigPath, ArrayList fileList)
        {
            // Holds the current section name and is reassigned for every USER section and for
            // SETTING and LOG.
            string strSection = ""; // INI Section
            // Same pattern as ExportNetworkCfg: a failed delete is only logged, and the file is
            // then written over.
            try { File.Delete(strConfigPath + "System.ini"); }
            catch (System.Exception ex) { NVRUtil.OutputDebugString(CommonLib.NET_DEBUG_LEVEL.LEV_ERROR, this, string.Format("### ExportSystemCfg [{0}] ###\n", ex.Message)); } // 기존 파일 삭제

            IniFile iniSystem = new IniFile(strConfigPath + "System.ini"); // System INI
            // Network.ini and System.ini both go into fileList under fixed names, so each export
            // writes the same two cabinet entries.
            fileList.Add(new string[] { strConfigPath + "System.ini", "System.ini" }); // [복원을 위한 파일 리스트 추가]
            #region [DEFAULT USER GROUP]
            // DEFAULT USER GROUP
            string strTempOid = "";
            // The default admin group gets its own section here. The group loop below skips it so
            // it is not written a second time.
            User defaultAccountGroup = GetUnitFromObjlist(DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID) as User;
            // User Group 정보 기입 [User]
            WriteUserToINI(iniSystem, "DEFAULT USER GROUP", defaultAccountGroup);
            // Camera List (Camera Auth)
            int nCamAuth = 0;
            // nCamAuth is incremented before the null check, so the key number is the camera's
            // position in the auth list. Unresolved UIDs leave gaps: with list [5, 9, 12] where 9
            // is not found, the keys are "CameraOID 1" and "CameraOID 3".
            foreach (var authCamUID in defaultAccountGroup.m_lstAuthCameraUID)
            {
                nCamAuth++;
                Camera cam = GetUnitFromObjlist(authCamUID) as Camera;
                if (cam == null) continue;
                strTempOid = "";
                NVRUtil.ConvertbyteOIDTostrOID(ref strTempOid, cam.m_byteOID);
                // The key name contains a space, as in "CameraOID 1".
                iniSystem.IniWriteValue("DEFAULT USER GROUP", string.Format("CameraOID {0}", nCamAuth), strTempOid);
            }
            #endregion [DEFAULT USER GROUP]
            #region [DEFAULT USER]
            // DEFAULT USER
            User defaultAccount = GetUnitFromObjlist(DEF_NETWORK.DEFAULT_ADMIN_UID) as User;
            // User Group 정보 기입 [User]
            WriteUserToINI(iniSystem, "DEFAULT USER", defaultAccount);
            #endregion [DEFAULT USER]
            #region [USER, GROUP]
            // USER, GROUP
            int nUserCount = 0; // 유저, 그룹 카운트
            // Groups are written one depth level at a time, starting at DepthL 1, so a parent
            // group always gets a lower USER number than its children.
            int nDepthL = 1;
            bool isUserRemain = false;
            List<Unit> lstUserGroup = new List<Unit>();
            // The group list is fetched once and scanned again on every depth pass.
            GetUnitListFromObjlist(ref lstUserGroup, UNIT_TYPE.UNIT_TYPE_USER_GROUP);
            // The loop ends after the first pass that writes nothing. Depth levels must therefore
            // be contiguous from 1: if groups exist at depths 1 and 3 but not at 2, the depth-3
            // groups are never written.
            do
            {
                // This is reset on every pass and set only when a group at the current depth is
                // written.
                isUserRemain = false;
                for (int i = 0; i < lstUserGroup.Count; i++)
                {
                    User user = lstUserGroup[i] as User;
                    // The default admin group does not set isUserRemain. A depth that holds only
                    // that group therefore counts as empty and ends the loop.
                    if (user.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID) continue;
                    if (user.m_nDepthL != nDepthL) continue;
                    // One counter numbers both groups and plain users, so USER sections run 1..N
                    // without gaps. With 2 groups and 3 users, the groups are USER 1–2 and the
                    // users are USER 3–5.
                    strSection = string.Format("USER {0}", ++nUserCount);
                    // User Group 정보 기입 [User]
                    WriteUserToINI(iniSystem, strSection, user);
                    // Camera List (Camera Auth)
                    nCamAuth = 0;
                    // Same numbering rule as the default group: a missing camera leaves a gap in
                    // the CameraOID numbers.
                    foreach (var authCamUID in user.m_lstAuthCameraUID)
                    {
                        nCamAuth++;
                        Camera cam = GetUnitFromObjlist(authCamUID) as Camera;
                        if (cam == null) continue;
                        strTempOid = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strTempOid, cam.m_byteOID);
                        iniSystem.IniWriteValue(strSection, string.Format("CameraOID {0}", nCamAuth), strTempOid);
                    }
                    isUserRemain = true;
                }
                // The depth advances after every pass, even when nothing at that depth was
                // written.
                nDepthL++;
            }
            while (isUserRemain);

            // Plain users come after all groups, so every group a user may reference already has a
            // section.
            List<Unit> lstUserOnly = new List<Unit>();
            GetUnitListFromObjlist(ref lstUserOnly, UNIT_TYPE.UNIT_TYPE_USER);
            for (int i = 0; i < lstUserOnly.Count; i++)
            {
                User user = lstUserOnly[i] as User;
                // The default admin was written to the DEFAULT USER section above and is not
                // repeated as a USER section.
                if (user.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_UID) continue;

                // Continues the numbering from the last group section.
                strSection = string.Format("USER {0}", ++nUserCount);
                WriteUserToINI(iniSystem, strSection, user);
                // Camera List (Camera Auth)
                nCamAuth = 0;
                // Same gap-preserving CameraOID numbering as for groups.
                foreach (var authCamUID in user.m_lstAuthCameraUID)
                {
                    nCamAuth++;
                    Camera cam = GetUnitFromObjlist(authCamUID) as Camera;
                    if (cam == null) continue;
                    strTempOid = "";
                    NVRUtil.ConvertbyteOIDTostrOID(ref strTempOid, cam.m_byteOID);
                    iniSystem.IniWriteValue(strSection, string.Format("CameraOID {0}", nCamAuth), strTempOid);
                }
            }
            #endregion [USER]
            #region [SETTING]
            // 시스템
            strSection = "SETTING";
            // The local storage unit must exist; it is dereferenced without a null check.
            StorageServer localStorage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            // Language comes from the NiwInfoManager common session, not from the storage unit's
            // system config.
            string strLang = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "Language");
            iniSystem.IniWriteValue(strSection, "Language", strLang); // Language
            iniSystem.IniWriteValue(strSection, "DateFormat", ((int)localStorage.m_SystemCfg.m_nDateFormat).ToString()); // DateFormat
            // The key name is spelled "DateDelimeter". Anything that reads this file must use the
            // same spelling.
            iniSystem.IniWriteValue(strSection, "DateDelimeter", ((int)localStorage.m_SystemCfg.m_nDelimeter).ToString()); // DateDelimeter
            iniSystem.IniWriteValue(strSection, "TimeChangeOverwriteOption", ((int)localStorage.m_SystemCfg.m_nOverwriteOption).ToString()); // TimeChangeOverwriteOption
            iniSystem.IniWriteValue(strSection, "UseIPFilter", localStorage.m_SystemCfg.m_nUseIPFilter.ToString()); // UseIPFilter
            // nCount numbers the AllowedIP keys from 1.
            int nCount = 0;
            foreach (string strAllowedIP in localStorage.m_SystemCfg.m_lstAllowedIP)
            {
                nCount++;
                iniSystem.IniWriteValue(strSection, string.Format("AllowedIP {0}", nCount), strAllowedIP); // AllowedIP
                // At most 10 AllowedIP keys (AllowedIP 1 to AllowedIP 10) are written. Any further
                // entries in m_lstAllowedIP are not exported.
                if (nCount == 10) break;
            }
            iniSystem.IniWriteValue(strSection, "WindowsID", localStorage.m_SystemCfg.m_strWindowsID); // WindowsID
            iniSystem.IniWriteValue(strSection, "WindowsPwd", localStorage.m_SystemCfg.m_strWindowsPassword); // WindowsPassword
            // bool.ToString writes "True" or "False", unlike the numeric flags around it such as
            // UseIPFilter.
            iniSystem.IniWriteValue(strSection, "UseSystemRestart", localStorage.m_SystemCfg.m_bUseSysRestart.ToString()); // SystemRestart 사용 유무
            iniSystem.IniWriteValue(strSection, "SystemRestartDuration", localStorage.m_SystemCfg.m_nSysRestartDuration.ToString()); // System restart 주기
            // The restart time is stored as the number returned by ConvertDateTimeToTimeT, not as
            // a formatted DateTime string.
            iniSystem.IniWriteValue(strSection, "SystemRestartTime", NVRUtil.ConvertDateTimeToTimeT(localStorage.m_SystemCfg.m_tSysRestartTime).ToString()); // System restart 시간
            // The NTP values come from m_NTPInfo but are stored in the SETTING section.
            iniSystem.IniWriteValue(strSection, "NTPClientMode", ((int)localStorage.m_NTPInfo.m_nSetMode).ToString()); // NTP setting mode
            iniSystem.IniWriteValue(strSection, "NTPClientAddress", localStorage.m_NTPInfo.m_strAddress); // NTP Server Address
            iniSystem.IniWriteValue(strSection, "NTPClientUseSchedule", localStorage.m_NTPInfo.m_nUseSchedule.ToString()); // NTP Schedule 사용유무
            iniSystem.IniWriteValue(strSection, "NTPClientCycle", localStorage.m_NTPInfo.m_nCycle.ToString()); // NTP 동기화 주기
            // LOG is a separate section in the same System.ini.
            strSection = "LOG";
            iniSystem.IniWriteValue(strSection, "LogDuration", localStorage.m_SystemCfg.m_nLogDuration.ToString()); // System 로그 보관 기간
            // The save-log type is stored as its int value.
            iniSystem.IniWriteValue(strSection, "SaveLogType", ((int)localStorage.m_SystemCfg.m_nSaveLogType).ToString()); // Save Log Type: 0.NVR, 1.PC, 2.All
            #endregion [SETTING]
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       WriteUserToINI
        Description:    User Config Table을 INI-file 형식으로 변환
        Calls:          X
        Called By:      ExportSystemCfg
        Table Accessed: X
        Table Updated:  X
        Input:          1. iniFile
                        2. section
                        3. User
        Output:         X
        Return:         X
        Others:         None
        *************************************************************************/
        void WriteUserToINI(IniFile iniFile, string section, User user)
        {
            // User Group 정보 기입 [User]
            iniFile.IniWriteValue(section, "Type", ((int)user.m_nType).ToString()); // Type
            // DepthL is stored so the group hierarchy can be rebuilt level by level.
            iniFile.IniWriteValue(section, "DepthL", user.m_nDepthL.ToString()); // DepthL
            // When the parent ID does not resolve, the ParentName key is left out entirely instead
            // of being written empty.
            Unit unit = GetUnitFromObjlist(user.m_nParentLID);
            if (unit != null) iniFile.IniWriteValue(section, "ParentName", unit.m_strName); // Parent - 기본 관리자 그룹 복원을 위해 이름으로 저장
            iniFile.IniWriteValue(section, "Name", user.m_strName); // Name
            iniFile.IniWriteValue(section, "Description", user.m_strDescription); // Description
            iniFile.IniWriteValue(section, "Password", user.m_strPassword); // Password
            iniFile.IniWriteValue(section, "Phone", user.m_strPhone); // Phone
            iniFile.IniWriteValue(section, "Email", user.m_strEmail); // Email
            iniFile.IniWriteValue(section, "FuncPermission", ((int)user.m_nFuncPermission).ToString()); // Function 권한
            // CamAuth is always "Yes", whatever the user's camera list holds. The CameraOID keys
            // are written by the caller.
            iniFile.IniWriteValue(section, "CamAuth", "Yes"); // Camera 권한 Using Flag
        }

        /*************************************************************************
        Function:       CompressCfgFiles
        Description:    Config 파일들을 Cabinet 파일로 압축한다
        Calls:          X
        Called By:      ExportConfig
        Table Accessed: X
        Table Updated:  X
        Input:          1. strCabFullPath (Cabinet file 전체 경로)
                        2. fileList (file List)
        Output:         X
        Return:         X
        Others:         None
        *************************************************************************/
        void CompressCfgFiles(string strCabFullPath, ArrayList fileList)
        {
            // Each fileList pair supplies the source file and the name it gets inside the cabinet
            // at strCabFullPath.
            CabFile cab = new CabFile();
            cab.CompressToCab(strCabFullPath, fileList);
        }

        //------------------------------------------Config Initialize-------------------------------------------//
        /*************************************************************************
        Function:       SystemInitEx
        Description:    시스템 초기화
        Calls:          X
        Called By:      U2S_REQ_MsgProc
        Table Accessed: X
        Table Updated:  X
        Input:          1. reqObj
        Output:         1. resObj
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE SystemInitEx(RequestObj reqObj)
        {
            // While the service is not started, including while another init holds it stopped, the
            // request returns success without doing anything. The check is made before the lock is
            // taken.
            if (!bStartService) return RET_TYPE.RET_SUCCESS; // 서비스 시작 전이면 무시
            // The lock serializes the init with other holders of lockSysMan. Everything up to the
            // storage request runs inside it.
            lock (lockSysMan)
            {
                // Clearing the flag makes later requests return at the check above until something
                // sets it again.
                bStartService = false; // 입력 처리 전까지 Service Message 무시

                // On success both flags keep their new values: the service stays stopped and
                // m_bCfgInit stays true. Only the failure paths below restore them.
                m_bCfgInit = true; // 초기화 진행 중

                // Request 분석
                SystemInitialize sysInit = reqObj.m_lstData[0] as SystemInitialize;

                // Each init type is a bit flag tested on its own, so any combination can be
                // requested. The stages always run in this order: recording, event, backup,
                // hardware, system, network, then the storage request.
                if ((sysInit.m_InitType & SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_RECORDING) == SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_RECORDING)
                {
                    // [Recording & Extraction] And [Schedule] And [Holiday] And [Event-Rec] And [Recording Camera]
                    if (InitRecordingEx() != RET_TYPE.RET_SUCCESS)
                    {
                        // Every failure path restores both flags before returning. Changes already
                        // written to the DB by earlier stages are not undone.
                        bStartService = true; // 서비스 시작 허용
                        m_bCfgInit = false;  // 초기화 끝
                        return RET_TYPE.RET_FAILURE;
                    }
                }
                // Runs only after recording init succeeded or was not requested.
                if ((sysInit.m_InitType & SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_EVENT) == SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_EVENT)
                {
                    // [Event] And [Event-Camera] And [In-Preset] And [Out-Preset] And [Email] And [Alert Sound]
                    if (InitEventEx() != RET_TYPE.RET_SUCCESS)
                    {
                        bStartService = true; // 서비스 시작 허용
                        m_bCfgInit = false;  // 초기화 끝
                        return RET_TYPE.RET_FAILURE;
                    }
                }
                // Backup init runs before hardware, system and network init.
                if ((sysInit.m_InitType & SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_BACKUP) == SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_BACKUP)
                {
                    // [Backup] And [Backup Schedule] And [Backup Media Change]
                    if (InitBackupEx() != RET_TYPE.RET_SUCCESS)
                    {
                        bStartService = true; // 서비스 시작 허용
                        m_bCfgInit = false;  // 초기화 끝
                        return RET_TYPE.RET_FAILURE;
                    }
                }
                // Hardware init deletes device families, so it runs after the recording and event
                // stages have already updated the cameras.
                if ((sysInit.m_InitType & SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_HARDWARE) == SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_HARDWARE)
                {
                    // [Rec-Disk Reset and Re-register] And [Camera Reset] And [AlarmIn and AlarmOut Reset] And [Serial Reset]
                    if (InitHardwareEx(sysInit.m_InitType) != RET_TYPE.RET_SUCCESS)
                    {
                        bStartService = true; // 서비스 시작 허용
                        m_bCfgInit = false;  // 초기화 끝
                        return RET_TYPE.RET_FAILURE;
                    }
                }
                // The system stage runs after hardware init.
                if ((sysInit.m_InitType & SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_SYSTEM) == SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_SYSTEM)
                {
                    // [WindowsID & WindowsPassword] And [System Duration] And [NTP Config]
                    if (InitSystemEx() != RET_TYPE.RET_SUCCESS)
                    {
                        bStartService = true; // 서비스 시작 허용
                        m_bCfgInit = false;  // 초기화 끝
                        return RET_TYPE.RET_FAILURE;
                    }
                }
                // The network stage is the last local stage before the storage request.
                if ((sysInit.m_InitType & SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_NETWORK) == SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_NETWORK)
                {
                    // [DDNS & WAN] And [Port] And [Bandwidth]
                    if (InitNetworkEx() != RET_TYPE.RET_SUCCESS)
                    {
                        bStartService = true; // 서비스 시작 허용
                        m_bCfgInit = false;  // 초기화 끝
                        return RET_TYPE.RET_FAILURE;
                    }
                }

                // Storage에 초기화 요청 (Storage에서 성공 후 초기화해야 DB에 반영됨)
                m_InitReqObject = reqObj.Copy(); // Request Save
                // The request is sent only after all requested local stages have succeeded. A copy
                // of the request is saved first.
                if (RequestCfgInitToStorage() != RET_TYPE.RET_SUCCESS)
                {
                    // A failed storage request restores the flags, but the local changes made
                    // above remain.
                    bStartService = true; // 서비스 시작 허용
                    m_bCfgInit = false;  // 초기화 끝
                    return RET_TYPE.RET_FAILURE;
                }
            }
            // Also returned for the not-started case at the top, so callers cannot tell that case
            // from a completed init.
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitHardwareEx
        Description:    하드웨어 초기화
        Calls:          X
        Called By:      SystemInitEx
        Table Accessed: X
        Table Updated:  X
        Input:          1. sysInitType
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitHardwareEx(SYSTEM_INIT_TYPE sysInitType)
        {
            // [Rec-Disk Reset and Re-register] And [Camera Reset] And [AlarmIn and AlarmOut Reset] And [Serial Reset]
            if (InitHardwareStorageEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            // Device families are deleted only after every storage unit was updated successfully.
            if (InitHardwareDeviceEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitHardwareStorageEx
        Description:    Storage 서버 초기화
        Calls:          X
        Called By:      InitHardwareEx
        Table Accessed: dbTableServer
        Table Updated:  dbTableServer
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitHardwareStorageEx()
        {
            //------------------------------------------------------------------//
            // 데이터 저장
            List<Unit> lstStorage = new List<Unit>();
            // The foreach below casts every element to StorageServer, so this list must contain
            // only storage units.
            GetUnitListFromObjlist(ref lstStorage, UNIT_TYPE.UNIT_TYPE_STORAGE);

            foreach (StorageServer storage in lstStorage)
            {
                // Name, Description 초기화
                storage.m_strName = "BribeNex ware"; // 초기화
                // Each storage unit is reset and written to the DB one at a time. The first failed
                // update stops the loop, and earlier units stay reset.
                storage.m_strDescription = ""; // 초기화
                // 변경사항 기록 - Storage DB
                if (UpdateUnitToDB(storage) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitHardwareDeviceEx
        Description:    Device 초기화
        Calls:          X
        Called By:      InitHardwareEx
        Table Accessed: dbTableDevFamily
        Table Updated:  dbTableDevFamily
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitHardwareDeviceEx()
        {
            //------------------------------------------------------------------//
            // 하위 Device 일괄 삭제(DevFamily)
            List<Unit> lstDevFamily = new List<Unit>();
            // The four calls fill one list. Units of all four types are deleted only if each call
            // adds to the list instead of replacing it.
            GetUnitListFromObjlist(ref lstDevFamily, UNIT_TYPE.UNIT_TYPE_NVR);
            GetUnitListFromObjlist(ref lstDevFamily, UNIT_TYPE.UNIT_TYPE_WAN);
            GetUnitListFromObjlist(ref lstDevFamily, UNIT_TYPE.UNIT_TYPE_DEV);
            GetUnitListFromObjlist(ref lstDevFamily, UNIT_TYPE.UNIT_TYPE_ENCODER);

            // The first failed delete stops the loop, and families deleted before it stay deleted.
            foreach (var devFamily in lstDevFamily)
            {
                // 하위 Device 일괄 삭제(DevFamily)
                if (DeleteDeviceFamilyFromDB(devFamily) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            // 하위 장비에 대한 CameraOID, SerialOID 초기화는 Storage에서 처리한다. (Storage_NetworkSync후 nvrepo의 OID 할당 처리시 Storage에서 이를 찾아 참조해야 하므로)
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitRecordingEx
        Description:    Recording 초기화
        Calls:          X
        Called By:      SystemInitEx
        Table Accessed: X
        Table Updated:  X
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitRecordingEx()
        {
            // [Recording & Extraction] And [Schedule] And [Holiday] And [Event-Rec] And [Recording Camera]
            if (InitRecordingNVREx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            // Each sub-step runs only if the previous one succeeded.
            if (InitRecordingScheduleEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            if (InitRecordingHolidayEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            if (InitRecordingEventEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            if (InitRecordingCameraEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitRecordingNVREx
        Description:    Recording 초기화 - Recordingp Server
        Calls:          X
        Called By:      InitRecordingEx
        Table Accessed: dbTableServer
        Table Updated:  dbTableServer
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitRecordingNVREx()
        {
            List<Unit> lstStorage = new List<Unit>();
            // The foreach below casts each element to StorageServer.
            GetUnitListFromObjlist(ref lstStorage, UNIT_TYPE.UNIT_TYPE_STORAGE);
            GetMasterServerFromObjlist();

            foreach (StorageServer storage in lstStorage)
            {
                // 저장대기, 주기녹화 기간 초기화
                storage.m_RecordInfo.Initialize();
                // 예비 추가
                foreach (var diskInfo in storage.m_lstDiskInfo)
                {
                    // Disks currently in use keep their status. Every disk in any other status
                    // becomes reserved.
                    if (diskInfo.m_nDiskStatus == DISK_STATUS.DISK_STATUS_USING) continue;
                    diskInfo.m_nDiskStatus = DISK_STATUS.DISK_STATUS_RESERVED;
                }
                // 제외 할당
                storage.m_RemovedAllocateDisk = DRIVE_INDEX.DRIVE_INDEX_UNDEFINED;
                // 변경사항 기록 - Storage DB
                if (UpdateUnitToDB(storage) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            //------------------------------------------------------------------//
            // 초기화 (할당된 Storage 하드 및 저장위치)
            List<Unit> lstCamera = new List<Unit>();
            // Every camera loses both its recording drive and its removed recording drive, whether
            // or not it pointed at a reset storage.
            GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.UNIT_TYPE_CAMERA);
            foreach (Camera cam in lstCamera)
            {
                // Cleared together with m_RemovedRecDisk so no stale drive assignment remains.
                cam.m_Record.m_RecDisk = DRIVE_INDEX.DRIVE_INDEX_UNDEFINED; // 초기화
                cam.m_Record.m_RemovedRecDisk = DRIVE_INDEX.DRIVE_INDEX_UNDEFINED; // 초기화
                // 변경사항 기록 - DevCamera DB
                if (UpdateUnitToDB(cam) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitRecordingScheduleEx
        Description:    Recording 초기화 - 스케줄
        Calls:          X
        Called By:      InitRecordingEx
        Table Accessed: dbTableNKCfg
        Table Updated:  dbTableNKCfg
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitRecordingScheduleEx()
        {
            // 스케줄 불러오기
            List<Unit> lstSchdule = new List<Unit>();
            // Schedules are deleted one by one. A failure leaves earlier schedules deleted and
            // their cameras already cleared.
            GetUnitListFromObjlist(ref lstSchdule, UNIT_TYPE.UNIT_TYPE_SCHEDULE);
            List<Unit> lstCamera;
            foreach (Unit schedule in lstSchdule)
            {
                // 테이블 Drop 후 재생성 - RecSchedule
                if (DeleteUnitFromDB(schedule) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
                //------------------------------------------------------------------//
                // 초기화 (할당된 스케줄)
                lstCamera = new List<Unit>();
                // The camera list is fetched again for every schedule, so the cost grows with
                // schedules × cameras.
                GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.UNIT_TYPE_CAMERA);
                foreach (Unit lstUnit in lstCamera)
                {
                    Camera cam = lstUnit as Camera;
                    // Only cameras whose current schedule is the one being deleted are changed and
                    // written to the DB.
                    if (cam.m_Record.m_nScheduleUID == schedule.m_nUID)
                    {
                        // m_nRemovedScheduleUID is cleared only together with a matching current
                        // schedule; it is never compared on its own.
                        cam.m_Record.m_nScheduleUID = 0;
                        cam.m_Record.m_nRemovedScheduleUID = 0;
                        // 변경사항 기록 - DevCamera DB
                        if (UpdateUnitToDB(cam) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
                    }
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitRecordingHolidayEx
        Description:    Recording 초기화 - Holiday
        Calls:          X
        Called By:      InitRecordingEx
        Table Accessed: dbTableHoliday
        Table Updated:  dbTableHoliday
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitRecordingHolidayEx()
        {
            List<Unit> lstHoliday = new List<Unit>();
            GetUnitListFromObjlist(ref lstHoliday, UNIT_TYPE.UNIT_TYPE_HOLIDAY);
            foreach (Unit holiday in lstHoliday)
            {
                // Every holiday unit is deleted. The first failure stops the loop.
                if (DeleteUnitFromDB(holiday) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE; // 변경사항 기록 - Holiday DB
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitRecordingEventEx
        Description:    Recording 초기화 - Event Recording
        Calls:          X
        Called By:      InitRecordingEx
        Table Accessed: dbTableDevCamera
        Table Updated:  dbTableDevCamera
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitRecordingEventEx()
        {
            //------------------------------------------------------------------//
            // 초기화 (이벤트 녹화)
            List<Unit> lstCamera = new List<Unit>();
            GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.UNIT_TYPE_CAMERA);
            foreach (Unit lstUnit in lstCamera)
            {
                // 이벤트 녹화 설정 초기화 (이벤트 녹화 - 사전, 사후 시간)
                Camera cam = lstUnit as Camera;
                // All pre-record times become 0. Post-record times become 10 for motion, alarm, IV
                // and audio, but 0 for video loss.
                cam.m_Record.m_nMotionPreRecTime = 0;
                cam.m_Record.m_nMotionPostRecTime = 10;
                cam.m_Record.m_nAlarmPreRecTime = 0;
                cam.m_Record.m_nAlarmPostRecTime = 10;
                cam.m_Record.m_nVlossPreRecTime = 0;
                cam.m_Record.m_nVlossPostRecTime = 0;
                cam.m_Record.m_nIVPreRecTime = 0;
                cam.m_Record.m_nIVPostRecTime = 10;
                cam.m_Record.m_nAudioPreRecTime = 0;
                cam.m_Record.m_nAudioPostRecTime = 10;
                // 변경사항 기록 - DevCamera DB
                if (UpdateUnitToDB(cam) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitRecordingCameraEx
        Description:    Recording 초기화 - Recording Camera
        Calls:          X
        Called By:      InitRecordingEx
        Table Accessed: dbTableDevCamera
        Table Updated:  dbTableDevCamera
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitRecordingCameraEx()
        {
            //------------------------------------------------------------------//
            // 초기화 (녹화 카메라)
            List<Unit> lstCamera = new List<Unit>();
            GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.UNIT_TYPE_CAMERA);
            foreach (Unit lstUnit in lstCamera)
            {
                // 모든 카메라 설정 변경 (녹화 설정 초기화 - 비트레이트, 프레임, 기간)
                Camera cam = lstUnit as Camera;
                // 키프레임 비트레이트
                cam.m_Record.m_NormalRecFrameType = REC_FRAME_TYPE.REC_FRAME_TYPE_BOTH; // [통상, 이벤트녹화]
                // Normal and event recording both return to REC_FRAME_TYPE_BOTH at 30 FPS.
                cam.m_Record.m_NormalRecFPS = 30;
                cam.m_Record.m_EventRecFrameType = REC_FRAME_TYPE.REC_FRAME_TYPE_BOTH; // [통상, 이벤트녹화]
                // m_nAutoRemoveDay is also reset to 0 for every camera.
                cam.m_Record.m_EventRecFPS = 30;
                // 자동 삭제 기간
                cam.m_Record.m_nAutoRemoveDay = 0;
                // 변경사항 기록 - DevCamera DB
                if (UpdateUnitToDB(cam) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitEventEx
        Description:    이벤트 초기화
        Calls:          X
        Called By:      SystemInitEx
        Table Accessed: dbTableEmail, dbTableEventSoundFile
        Table Updated:  dbTableEmail, dbTableEventSoundFile
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitEventEx()
        {
            // [Event] And [Event-Camera] And [In-Preset] And [Out-Preset] And [Email] And [Alert Sound]
            if (InitEventCameraEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            // Order: camera event settings, alarm-in presets, email, then alert sound. The first
            // failure stops the chain.
            if (InitEventAlarmInPresetEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            if (InitEmailEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            if (InitAlertSoundEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitEventCameraEx
        Description:    이벤트 초기화 - Camera
        Calls:          X
        Called By:      InitEventEx
        Table Accessed: dbTableDevCamera
        Table Updated:  dbTableDevCamera
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitEventCameraEx()
        {
            // 초기화 (Camera Alarm)
            List<Unit> lstCamera = new List<Unit>();
            GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.UNIT_TYPE_CAMERA);
            foreach (Unit lstUnit in lstCamera)
            {
                // 이벤트 신호 지속시간, 연결된 알람입력
                Camera cam = lstUnit as Camera;
                // Event duration becomes 1 and the linked alarm-in list is emptied for every
                // camera.
                cam.m_nEventDuration = 1; // 초기화
                cam.m_lstLinkedAlarmInUID.Clear(); // 초기화
                // 변경사항 기록 - DevCamera DB
                if (UpdateUnitToDB(cam) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitEventAlarmInPresetEx
        Description:    이벤트 초기화 - AlarmIn Preset
        Calls:          X
        Called By:      InitEventEx
        Table Accessed: dbTableDevAlarmIn
        Table Updated:  dbTableDevAlarmIn
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitEventAlarmInPresetEx()
        {
            // 초기화 (AlarmIn)
            List<Unit> lstAlarmIn = new List<Unit>();
            GetUnitListFromObjlist(ref lstAlarmIn, UNIT_TYPE.UNIT_TYPE_ALARMIN);
            // The foreach casts each element to AlarmIn, so the list must contain only alarm-in
            // units.
            foreach (AlarmIn alarmIn in lstAlarmIn)
            {
                // InPreset None으로 설정
                alarmIn.m_nPreset = -1;
                // 변경사항 기록 - DevAlarmIn DB
                if (UpdateUnitToDB(alarmIn) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitEmailEx
        Description:    이벤트 초기화 - Email
        Calls:          X
        Called By:      InitEventEx
        Table Accessed: dbTableEmail
        Table Updated:  dbTableEmail
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitEmailEx()
        {
            // 초기화
            List<Unit> lstEmail = new List<Unit>();
            GetUnitListFromObjlist(ref lstEmail, UNIT_TYPE.UNIT_TYPE_EMAIL);
            // Every email unit is deleted. The foreach cast requires the list to contain only
            // Email units.
            foreach (Email email in lstEmail)
            {
                //---------------------------------------------------------------------//
                // 테이블 Drop 후 재생성 - Email
                if (DeleteUnitFromDB(email) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitAlertSoundEx
        Description:    Alert Sound 초기화
        Calls:          X
        Called By:      InitEventEx
        Table Accessed: dbTableServer, dbTableEventSoundFile
        Table Updated:  dbTableServer, dbTableEventSoundFile
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitAlertSoundEx()
        {
            List<Unit> lstStorage = new List<Unit>();
            GetUnitListFromObjlist(ref lstStorage, UNIT_TYPE.UNIT_TYPE_STORAGE);
            foreach (StorageServer storage in lstStorage)
            {
                // 테이블 Drop 후 재생성 - Alert Sound
                storage.m_EventSound.m_strDeviceEventSound = "";
                storage.m_EventSound.m_strRecordEventSound = "";
                // Both sound strings are emptied and the sound type set to NONE before the storage
                // unit is written.
                storage.m_EventSound.m_UseEventSoundType = EVENT_SOUND_TYPE.EVENT_SOUND_TYPE_NONE;
                // 변경사항 기록 - Storage DB
                if (UpdateUnitToDB(storage) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            // [초기화 - EventSoundFile]
            List<Unit> lstEventSoundFile = new List<Unit>();
            GetUnitListFromObjlist(ref lstEventSoundFile, UNIT_TYPE.UNIT_TYPE_EVENT_SOUND_FILE);
            // The two default alert sounds are kept. Every other sound file is deleted, and the
            // first failure stops the loop.
            foreach (EventSoundFile soundFile in lstEventSoundFile)
            {
                // 테이블 Drop 후 재생성 - Alert Sound
                if (soundFile.m_nUID != DEF_NETWORK.DEFAULT_ALERT_SOUND1_UID && soundFile.m_nUID != DEF_NETWORK.DEFAULT_ALERT_SOUND2_UID) // 기본 사운드 2건 제외
                    if (DeleteUnitFromDB(soundFile) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /*************************************************************************
        Function:       InitBackupEx
        Description:    백업 초기화
        Calls:          X
        Called By:      SystemInitEx
        Table Accessed: X
        Table Updated:  X
        Input:          X
        Output:         X
        Return:         RET_TYPE
        Others:         None
        *************************************************************************/
        RET_TYPE InitBackupEx()
        {
            // [Backup] And [Backup Schedule] And [Backup Media Change]
            if (InitScheduleBackupEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            // Order: scheduled backup, scheduled remote backup, then network backup. The first
            // failure stops the chain.
            if (InitScheduleRemoteBackupEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            if (InitNetworkBackupEx() != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            return RET_TYPE.RET_SUCCESS;
        }
    }
}
