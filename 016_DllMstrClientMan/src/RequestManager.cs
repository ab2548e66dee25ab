using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using CommonLib.Network;
using DataMan.Utility;
using VNPE_SUB_COMMAND_ID = DataMan.Enumerations.VNPE_SUB_COMMAND_ID;

namespace DllMstrClientMan
{
    /// <summary>
    /// Turns a client's request (VNP command header + XML body) into a RequestObj for the system
    /// manager and hands it over through MstrClientMan.
    /// </summary>
    class RequestManager
    {
        // Command codes after the last one of VNPE_COMMAND_ID (the clients number them on).
        private const byte CMD_NTP_SERVER_START = 0x3A;
        private const byte CMD_NTP_SERVER_STOP = 0x3B;
        private const byte CMD_DEVICE_POWER_RESTART = 0x3C;
        private const byte CMD_PANORAMA_GET = 0x3F;
        private const byte CMD_PANORAMA_CREATE = 0x40;
        private const byte CMD_PTZ_IMAGE_GET = 0x42;
        private const byte CMD_GET_TIMEZONE_INFO = 0x44;
        private const byte CMD_GET_EXTERNAL_CONTROL_INFO = 0x47;
        private const byte CMD_EXTERNAL_CONTROL = 0x48;
        private const byte CMD_PTZ_GET_POS = 0x4A;
        private const byte CMD_PTZ_SET_POS = 0x4B;
        private const byte CMD_PTZ_GET_POS_SPEED = 0x4C;
        private const byte CMD_PTZ_SET_POS_SPEED = 0x4D;

        /// <summary>
        /// Builds the RequestObj for the command of the header and sends it to the system manager.
        /// Returns null for a command the master does not serve. The system manager answers in the
        /// RequestObj itself, except for what it hands to the storage, which it answers later
        /// (OnResponse). data is the whole body (a config import carries its file after the XML).
        /// </summary>
        public RequestObj RequestToSysMan(ushort sessionID, byte command, byte commandSub, ushort sequence, XElement body, byte[] data)
        {
            RequestObj reqObj = new RequestObj();
            reqObj.m_lSessionID = sessionID;
            reqObj.m_nSeqID = sequence;
            // Stays null except for a log search or delete; it is used again after the system
            // manager answers.
            SystemLog sysLog = null;

            switch ((VNPE_COMMAND_ID)command)
            {
                case VNPE_COMMAND_ID.CMD_GET_OBJECT:
                    switch ((VNPE_SUB_COMMAND_ID)commandSub)
                    {
                        // The storage's disks and the hours its cameras can record: the storage unit
                        // of the master's list.
                        case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DISK_ALLOC:
                        case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_REC_EXP_HOUR:
                            reqObj.m_nCommand = REQ_TYPE.REQ_OBJECT_INFO;
                            reqObj.m_nSubCommand = commandSub == (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DISK_ALLOC
                                ? SUB_REQ_TYPE.STORAGE_DISK_ALLOC : SUB_REQ_TYPE.CAMERA_REC_EXP_HOUR;
                            // The object-info request carries a Unit holding only the uid.
                            reqObj.m_lstData.Add(new Unit { m_nUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "uid")) });
                            break;
                        default:
                            reqObj.m_nCommand = REQ_TYPE.GET;
                            reqObj.m_nSubCommand = SUB_REQ_TYPE.UNIT;
                            break;
                    }
                    // Every object query is answered synchronously, in reqObj.
                    reqObj.m_bSyncResponse = true;
                    break;

                case (VNPE_COMMAND_ID)CMD_GET_TIMEZONE_INFO:
                    reqObj.m_nCommand = REQ_TYPE.GET_TIMEZONE_INFO;
                    reqObj.m_bSyncResponse = true;
                    break;

                case VNPE_COMMAND_ID.CMD_ADD_OBJECT:
                    {
                        List<Unit> lstUnit = ConvertXmlToUnitList(body, false);
                        // When no object can be built, null is returned and nothing is sent.
                        if (lstUnit.Count == 0)
                            return null;
                        reqObj.m_nCommand = REQ_TYPE.CREATE_OBJECT;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.UNIT;
                        // All units of one add go to the storage named by the parent P-ID of the
                        // first unit.
                        reqObj.m_nStorageUID = lstUnit[0].m_nParentPID;
                        reqObj.m_lstData.AddRange(lstUnit);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_DELETE_OBJECT:
                    {
                        Unit unit = new Unit();
                        unit.m_nUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "uid"));
                        reqObj.m_nCommand = REQ_TYPE.DELETE_OBJECT;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.UNIT;
                        reqObj.m_lstData.Add(unit);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_UPDATE_OBJECT:
                    {
                        // The client sends the fields it has: they go onto a copy of the unit the
                        // master holds.
                        List<Unit> lstUnit = ConvertXmlToUnitList(body, true);
                        // Updates of uids the master doesn't hold are dropped in the conversion;
                        // if none is left, nothing is sent.
                        if (lstUnit.Count == 0)
                            return null;
                        reqObj.m_nCommand = REQ_TYPE.UPDATE_OBJECT;
                        reqObj.m_nSubCommand = GetUpdateSubType(commandSub);
                        // Updates always go to the local storage.
                        reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                        reqObj.m_lstData.AddRange(lstUnit);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_CONFIG_EXPORT:
                    {
                        CfgExport cfgExport = new CfgExport();
                        cfgExport.m_nUnitType = UNIT_TYPE.STORAGE_SERVER;
                        cfgExport.m_strFileName = XMLHelper.GetAttribute(body, "file_name");
                        reqObj.m_nCommand = REQ_TYPE.REQ_CONFIG_EXPORT;
                        reqObj.m_lstData.Add(cfgExport);
                        reqObj.m_bSyncResponse = true;
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_CONFIG_IMPORT:
                    {
                        // The file follows the XML: the last file_size bytes of the body. It is
                        // kept where the export puts its files.
                        ConfgImport cfgImport = new ConfgImport();
                        cfgImport.m_byteOID = ConvertHexToOID(XMLHelper.GetAttribute(body, "oid"));
                        cfgImport.m_nFileSize = (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "file_size"));
                        cfgImport.m_CfgImportType = (CFG_IMPORT_TYPE)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "item"));
                        // Backslashes become slashes so LastIndexOf finds the last separator of
                        // either kind. Only the name part is kept: "a\b\cfg.xml" is stored as
                        // config/export/cfg.xml, relative to the current directory.
                        string fileName = XMLHelper.GetAttribute(body, "file_name").Replace('\\', '/');
                        // file_size must lie in 1..data.Length. Otherwise null is returned and no
                        // file is written.
                        if (data == null || cfgImport.m_nFileSize <= 0 || cfgImport.m_nFileSize > data.Length)
                            return null;
                        string strConfigPath = Path.Combine("config", "export");
                        Directory.CreateDirectory(strConfigPath);
                        cfgImport.m_strFileName = Path.Combine(strConfigPath, fileName.Substring(fileName.LastIndexOf('/') + 1));
                        byte[] file = new byte[cfgImport.m_nFileSize];
                        // Example: a 1000-byte body with file_size 200 copies bytes 800..999.
                        Buffer.BlockCopy(data, data.Length - file.Length, file, 0, file.Length);
                        // An earlier file of the same name is overwritten.
                        File.WriteAllBytes(cfgImport.m_strFileName, file);
                        reqObj.m_nCommand = REQ_TYPE.REQ_CONFIG_IMPORT;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.IMPORT_CFG;
                        reqObj.m_lstData.Add(cfgImport);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_SYSTEM_INIT:
                    {
                        SystemInitialize sysInit = new SystemInitialize();
                        sysInit.m_InitType = (SYSTEM_INIT_TYPE)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "initialize_item"));
                        reqObj.m_nCommand = REQ_TYPE.REQ_SYSTEM_INIT;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.SYSTEM_INITIALIZE;
                        reqObj.m_lstData.Add(sysInit);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_LOG_SEARCH:
                case VNPE_COMMAND_ID.CMD_LOG_DELETE:
                    {
                        sysLog = new SystemLog();
                        sysLog.m_nStorageUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "storage_uid"));
                        sysLog.m_tStart = NVRUtil.ConvertTimeTToDateTime((int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "start_time")));
                        sysLog.m_tEnd = NVRUtil.ConvertTimeTToDateTime((int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "end_time")));
                        sysLog.m_LogFilter = (LOG_FILTER_TYPE)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "log_filter"));
                        // Search and delete carry the same SystemLog; only the command differs.
                        reqObj.m_nCommand = command == (byte)VNPE_COMMAND_ID.CMD_LOG_SEARCH ? REQ_TYPE.REQ_LOG_GET : REQ_TYPE.LOG_DELETE;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.SYSTEM_LOG;
                        reqObj.m_nStorageUID = sysLog.m_nStorageUID;
                        reqObj.m_lstData.Add(sysLog);
                        reqObj.m_bSyncResponse = true;
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_AUTO_SCAN:
                    if ((VNPE_SUB_COMMAND_ID)commandSub == VNPE_SUB_COMMAND_ID.CMD_SUB_NVR)
                    {
                        reqObj.m_nCommand = REQ_TYPE.STORAGE_AUTOSCAN;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.STORAGE;
                    }
                    else
                    {
                        reqObj.m_nCommand = REQ_TYPE.DEVICE_AUTOSCAN;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.DEVICE;
                        // The scan wait time is read only for a device scan.
                        reqObj.m_nParam = (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "scan_waittime"));
                    }
                    reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                    break;

                case VNPE_COMMAND_ID.CMD_IP_INSTALL:
                    {
                        Device device = new Device();
                        device.m_strVendorName = XMLHelper.GetAttribute(body, "vendor_name");
                        device.m_strModelName = XMLHelper.GetAttribute(body, "model_name");
                        device.m_strName = XMLHelper.GetAttribute(body, "device_name");
                        device.m_strMACAddress = XMLHelper.GetAttribute(body, "mac_addr");
                        device.m_strAddress = XMLHelper.GetAttribute(body, "ip_addr");
                        device.m_nDevicePort = (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "port"));
                        device.m_nHttpPort = (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "http_port"));
                        // The client sends the password encrypted.
                        device.m_strPassword = Encrypt.DecryptString(XMLHelper.GetAttribute(body, "password"));
                        reqObj.m_nCommand = REQ_TYPE.DEVICE_IPINSTALL;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.DEVICE;
                        reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                        reqObj.m_lstData.Add(device);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_BACKUP_CALCULATE:
                case VNPE_COMMAND_ID.CMD_BACKUP_MANUAL:
                    {
                        BackupManual backupManual = new BackupManual();
                        backupManual.m_tRangeStartTime = NVRUtil.ConvertTimeTToDateTime((int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "range_start_time")));
                        backupManual.m_tRangeEndTime = NVRUtil.ConvertTimeTToDateTime((int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "range_end_time")));
                        backupManual.m_nFileFormat = (BACKUP_FILE_TYPE)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "file_format"));
                        backupManual.m_nDeviceType = (BACKUP_DEVICE_TYPE)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "device"));
                        backupManual.m_strPath = XMLHelper.GetAttribute(body, "path");
                        backupManual.m_lstCameraUID = new List<uint>();
                        GetCameraUIDs(body, backupManual.m_lstCameraUID);
                        // Calculate and manual build the same BackupManual; only the command
                        // differs.
                        reqObj.m_nCommand = command == (byte)VNPE_COMMAND_ID.CMD_BACKUP_MANUAL ? REQ_TYPE.BACKUP_MANUAL : REQ_TYPE.BACKUP_CALCULATE;
                        reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                        reqObj.m_lstData.Add(backupManual);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_DELETE_RECORD_DATA:
                case VNPE_COMMAND_ID.CMD_DEVICE_CONNECT:
                case VNPE_COMMAND_ID.CMD_DEVICE_RECONNECT:
                    {
                        // The device (or camera) the master holds.
                        Unit unit = GetUnitCopy(XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "uid")));
                        // An unknown uid returns null and nothing is sent.
                        if (unit == null)
                            return null;
                        switch ((VNPE_COMMAND_ID)command)
                        {
                            case VNPE_COMMAND_ID.CMD_DELETE_RECORD_DATA: reqObj.m_nCommand = REQ_TYPE.RECORD_DELETE; break;
                            // Only connect carries a sub-command.
                            case VNPE_COMMAND_ID.CMD_DEVICE_CONNECT: reqObj.m_nCommand = REQ_TYPE.CONNECT_DEVICE; reqObj.m_nSubCommand = SUB_REQ_TYPE.DEVICE_CONNECT; break;
                            default: reqObj.m_nCommand = REQ_TYPE.RECONNECT_DEVICE; break;
                        }
                        reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                        reqObj.m_lstData.Add(unit);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_EMAIL_TEST:
                    {
                        Unit email = ConvertXmlToUnit(body, null);
                        if (email == null)
                            return null;
                        reqObj.m_nCommand = REQ_TYPE.EMAIL_TEST;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.EMAIL;
                        reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                        reqObj.m_lstData.Add(email);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_DDNS_TEST:
                    {
                        // NVR uid/oid, then DDNS_INFO with the settings to try.
                        XElement ddns = body == null ? null : body.Element("DDNS_INFO");
                        // Only use_ddns is read from DDNS_INFO here.
                        DDNSInfo ddnsInfo = new DDNSInfo();
                        ddnsInfo.m_nUseDDNS = (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(ddns, "use_ddns"));
                        reqObj.m_nCommand = REQ_TYPE.DDNS_TEST;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.STORAGE_DDNS;
                        // Without a uid attribute the test goes to the local storage.
                        reqObj.m_nStorageUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "uid", DEF_NETWORK.LOCAL_STORAGE_UID.ToString()));
                        reqObj.m_lstData.Add(ddnsInfo);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_AUTO_DISK_DIST:
                    reqObj.m_nCommand = REQ_TYPE.AUTO_DISK_DISTRIBUTE;
                    reqObj.m_nSubCommand = SUB_REQ_TYPE.CAMERA_DISK;
                    reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                    break;

                // Answered by the master itself (NTP server) or handed to the storage by the
                // system manager; they carry no body.
                case (VNPE_COMMAND_ID)CMD_NTP_SERVER_START: reqObj.m_nCommand = REQ_TYPE.NTP_SERVER_START; reqObj.m_nSubCommand = SUB_REQ_TYPE.NTP; break;
                case (VNPE_COMMAND_ID)CMD_NTP_SERVER_STOP: reqObj.m_nCommand = REQ_TYPE.NTP_SERVER_STOP; reqObj.m_nSubCommand = SUB_REQ_TYPE.NTP; break;
                case VNPE_COMMAND_ID.CMD_BACKUP_CANCEL: reqObj.m_nCommand = REQ_TYPE.BACKUP_CANCEL; reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID; break;
                case VNPE_COMMAND_ID.CMD_GET_INTERNET_TIME: reqObj.m_nCommand = REQ_TYPE.GET_INTERNET_TIME; break;
                case VNPE_COMMAND_ID.CMD_SYSTEM_SHUT_DOWN: reqObj.m_nCommand = REQ_TYPE.SYSTEM_SHUT_DOWN; break;
                case VNPE_COMMAND_ID.CMD_SERVICE_RESTART: reqObj.m_nCommand = REQ_TYPE.SERVICE_RESTART; break;
                case VNPE_COMMAND_ID.CMD_BACKUP_FTP_TEST: reqObj.m_nCommand = REQ_TYPE.BACKUP_FTP_TEST; break;
                case VNPE_COMMAND_ID.CMD_WINDOWS_LOGON: reqObj.m_nCommand = REQ_TYPE.WINDOWS_LOGON; break;
                case VNPE_COMMAND_ID.CMD_GET_IV_RULE: reqObj.m_nCommand = REQ_TYPE.IV_RULE_INFO; break;
                case VNPE_COMMAND_ID.CMD_SW_UPGRADE: reqObj.m_nCommand = REQ_TYPE.SW_UPLOAD; break;
                case VNPE_COMMAND_ID.CMD_OBJECT_LIST: reqObj.m_nCommand = REQ_TYPE.OBJECT_LIST; break;
                case VNPE_COMMAND_ID.CMD_GET_CAPACITY: reqObj.m_nCommand = REQ_TYPE.CALC_ALL_AVAILABLE; break;
                case VNPE_COMMAND_ID.CMD_PTZ_AREA_ZOOM:
                case VNPE_COMMAND_ID.CMD_PTZ_ZOOM_1x:
                case VNPE_COMMAND_ID.CMD_AREA_ZOOM_HISTORY: reqObj.m_nCommand = REQ_TYPE.PTZ_CONTROL; break;
                case (VNPE_COMMAND_ID)CMD_DEVICE_POWER_RESTART: reqObj.m_nCommand = REQ_TYPE.DEVICE_POWER_RESTART; break;
                case (VNPE_COMMAND_ID)CMD_PANORAMA_GET: reqObj.m_nCommand = REQ_TYPE.PANORAMA_GET; break;
                case (VNPE_COMMAND_ID)CMD_PANORAMA_CREATE: reqObj.m_nCommand = REQ_TYPE.PANORAMA_CREATE; break;
                case (VNPE_COMMAND_ID)CMD_PTZ_IMAGE_GET: reqObj.m_nCommand = REQ_TYPE.PTZ_IMAGE_GET; break;
                case (VNPE_COMMAND_ID)CMD_GET_EXTERNAL_CONTROL_INFO: reqObj.m_nCommand = REQ_TYPE.GET_EXTERNAL_CONTROL_INFO; break;
                case (VNPE_COMMAND_ID)CMD_EXTERNAL_CONTROL: reqObj.m_nCommand = REQ_TYPE.EXTERNAL_CONTROL; break;
                case (VNPE_COMMAND_ID)CMD_PTZ_GET_POS: reqObj.m_nCommand = REQ_TYPE.PTZ_GET_POS; break;
                case (VNPE_COMMAND_ID)CMD_PTZ_SET_POS: reqObj.m_nCommand = REQ_TYPE.PTZ_SET_POS; break;
                case (VNPE_COMMAND_ID)CMD_PTZ_GET_POS_SPEED: reqObj.m_nCommand = REQ_TYPE.PTZ_GET_POS_SPEED; break;
                case (VNPE_COMMAND_ID)CMD_PTZ_SET_POS_SPEED: reqObj.m_nCommand = REQ_TYPE.PTZ_SET_POS_SPEED; break;

                default:
                    return null;
            }

            // For a synchronous request, reqObj carries the result code and data after this call.
            MstrClientMan.GetInstance().RequestToSysMan(reqObj);

            // The system manager answers a log search with the rows alone; the answer's LOG_LIST
            // starts with the search and the number of rows.
            if (reqObj.m_nCommand == REQ_TYPE.REQ_LOG_GET && reqObj.m_nResCode == RES_CODE.SUCCESS
                && (reqObj.m_lstData.Count == 0 || !(reqObj.m_lstData[0] is SystemLog)))
            {
                // Example: 3 rows give m_nParam 3 and the list [search, row1, row2, row3]. When
                // the first item is already a SystemLog, nothing is inserted, so the search never
                // appears twice.
                reqObj.m_nParam = reqObj.m_lstData.Count;
                reqObj.m_lstData.Insert(0, sysLog);
            }
            return reqObj;
        }

        /// <summary>The update's sub-command as the system manager names it.</summary>
        private SUB_REQ_TYPE GetUpdateSubType(byte commandSub)
        {
            switch ((VNPE_SUB_COMMAND_ID)commandSub)
            {
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_REGISTER: return SUB_REQ_TYPE.SUB_RT_STORAGE_REG;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_RECORD: return SUB_REQ_TYPE.SUB_RT_STORAGE_RECORD;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_NETWORK: return SUB_REQ_TYPE.SUB_RT_STORAGE_ETC;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DDNS: return SUB_REQ_TYPE.SUB_RT_STORAGE_DDNS;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DISK_ALLOC:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_DISK_CHANGED: return SUB_REQ_TYPE.SUB_RT_STORAGE_DISK;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE_REGISTER: return SUB_REQ_TYPE.SUB_RT_CAMERA_DEVICE;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA: return SUB_REQ_TYPE.SUB_RT_CAMERA_BASIC;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_ACTIVATE: return SUB_REQ_TYPE.SUB_RT_CAMERA_ACTIVATE;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_AV: return SUB_REQ_TYPE.SUB_RT_CAMERA_AV;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_REC_EVENT: return SUB_REQ_TYPE.SUB_RT_CAMERA_REC_EVENT;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_SCHEDULE: return SUB_REQ_TYPE.SUB_RT_CAMERA_SCHEDULE;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_EVENT: return SUB_REQ_TYPE.SUB_RT_CAMERA_EVENT;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_RECORD: return SUB_REQ_TYPE.SUB_RT_CAMERA_RECORD;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_DISK: return SUB_REQ_TYPE.SUB_RT_CAMERA_DISK;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_VIDEO_INFO: return SUB_REQ_TYPE.SUB_RT_VIDEOINFO;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EVENT_ALARM_PRESET: return SUB_REQ_TYPE.SUB_RT_ALARM_PRESET;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE: return SUB_REQ_TYPE.SCHEDULE;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_HOLIDAY: return SUB_REQ_TYPE.HOLIDAY;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EMAIL: return SUB_REQ_TYPE.EMAIL;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_SCHEDULE: return SUB_REQ_TYPE.SUB_RT_E_BACKUP_SCHEDULE;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_COMMON: return SUB_REQ_TYPE.SUB_RT_E_BACKUP_COMMON;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE_REMOTE_BACKUP: return SUB_REQ_TYPE.SUB_RT_E_BACKUP_SCHEDULE_CAMERA;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EVENT_SOUND: return SUB_REQ_TYPE.SUB_RT_STORAGE_EVENT;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_USERGROUP: return SUB_REQ_TYPE.SUB_RT_USERGROUP;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_USER: return SUB_REQ_TYPE.SUB_RT_USER;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_SETTING: return SUB_REQ_TYPE.SUB_RT_SYSTEM_SETTING;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_LOG: return SUB_REQ_TYPE.SUB_RT_SYSLOG_RECORD;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_NTP: return SUB_REQ_TYPE.SUB_RT_TIMEZONE;
                // An unknown sub-command still goes out, as NONE.
                default: return SUB_REQ_TYPE.NONE;
            }
        }

        /// <summary>
        /// The objects of a body: the root, or each CAMERA of a CAMERA_LIST (VIDEO_INFO and
        /// ALARM_PRESET: their one child). An update starts from a copy of the unit the master holds.
        /// </summary>
        private List<Unit> ConvertXmlToUnitList(XElement body, bool bUpdate)
        {
            List<Unit> lstUnit = new List<Unit>();
            if (body == null)
                return lstUnit;

            List<XElement> lstElement = new List<XElement>();
            switch (body.Name.LocalName)
            {
                case "CAMERA_LIST":
                case "VIDEO_INFO":
                case "ALARM_PRESET":
                    // Every child of a container is taken, whatever its element name.
                    lstElement.AddRange(body.Elements());
                    break;
                default:
                    lstElement.Add(body);
                    break;
            }

            foreach (XElement element in lstElement)
            {
                Unit baseUnit = null;
                if (bUpdate)
                {
                    baseUnit = GetUnitCopy(XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "uid")));
                    // An update for a uid the master doesn't hold is skipped silently.
                    if (baseUnit == null)
                        continue;
                }
                Unit unit = ConvertXmlToUnit(element, baseUnit);
                if (unit != null)
                    lstUnit.Add(unit);
            }
            return lstUnit;
        }

        /// <summary>
        /// A copy of the unit of the master's object list (null when it holds none), so that an
        /// update changes nothing before the system manager takes it.
        /// </summary>
        private Unit GetUnitCopy(uint uid)
        {
            RequestObj reqObj = new RequestObj();
            reqObj.m_nCommand = REQ_TYPE.REQ_OBJECT_INFO;
            reqObj.m_bSyncResponse = true;
            reqObj.m_lstData.Add(new Unit { m_nUID = uid });
            MstrClientMan.GetInstance().RequestToSysMan(reqObj);
            // This lookup succeeds only on SUCCESS, not RES_OK.
            if (reqObj.m_nResCode != RES_CODE.SUCCESS || reqObj.m_lstData.Count == 0)
                return null;

            Unit unit = reqObj.m_lstData[0] as Unit;
            if (unit is Camera) return ((Camera)unit).Copy();
            if (unit is Device) return ((Device)unit).Copy();
            if (unit is User) return ((User)unit).Copy();
            if (unit is AlarmIn) return ((AlarmIn)unit).Copy();
            if (unit is StorageServer) return ((StorageServer)unit).Copy();
            if (unit is MasterServer) return ((MasterServer)unit).Copy();
            // Kinds without a copy start anew from what identifies them.
            Unit fresh = (Unit)Activator.CreateInstance(unit.GetType());
            // Activator needs a parameterless constructor. Only the identity fields below carry
            // over; everything else keeps its default.
            fresh.m_nUID = unit.m_nUID;
            fresh.m_nType = unit.m_nType;
            fresh.m_strName = unit.m_strName;
            fresh.m_nParentLID = unit.m_nParentLID;
            fresh.m_nParentPID = unit.m_nParentPID;
            return fresh;
        }

        /// <summary>
        /// An object as the client describes it (the attributes of its VNP_* object, by element
        /// name): the attributes it carries are set on unit (a new unit when null).
        /// </summary>
        private Unit ConvertXmlToUnit(XElement body, Unit unit)
        {
            if (body == null)
                return null;

            switch (body.Name.LocalName)
            {
                case "CAMERA":
                    {
                        // A base unit of another kind is ignored and a new Camera is built from
                        // the XML alone. The same pattern holds for every kind below.
                        Camera camera = unit as Camera ?? new Camera();
                        camera.m_nType = UNIT_TYPE.CAMERA;
                        SetBaseUnit(body, camera);
                        camera.m_byteOID = GetOID(body, camera.m_byteOID);
                        camera.m_bVideoOn = GetInt(body, "video_on", camera.m_bVideoOn);
                        camera.m_bAudioOn = GetInt(body, "audio_on", camera.m_bAudioOn);
                        camera.m_bCovert = GetInt(body, "covert_on", camera.m_bCovert);
                        return camera;
                    }
                case "DEVICE":
                    {
                        // The client's device kinds (DVR 1, encoder 2, IP dome 3) are the unit types.
                        Device device = unit as Device ?? new Device();
                        // Only a known type code changes the type; any other keeps the current
                        // one.
                        device.m_nType = GetUnitType(XMLHelper.GetAttribute(body, "type"), device.m_nType);
                        SetBaseUnit(body, device);
                        device.m_byteOID = GetOID(body, device.m_byteOID);
                        // Nonzero means reconnect. The current flag is passed in as 1 or 0, so it
                        // stays when the attribute is missing.
                        device.m_bReconnect = GetInt(body, "reconnect", device.m_bReconnect ? 1 : 0) != 0;
                        device.m_strAddress = XMLHelper.GetAttribute(body, "address", device.m_strAddress);
                        device.m_nDevicePort = GetInt(body, "device_port", device.m_nDevicePort);
                        device.m_nHttpPort = GetInt(body, "http_port", device.m_nHttpPort);
                        device.m_strUserID = XMLHelper.GetAttribute(body, "user_id", device.m_strUserID);
                        device.m_strPassword = GetPassword(body, "password", device.m_strPassword);
                        return device;
                    }
                case "USER_GROUP":
                case "USER":
                    {
                        User user = unit as User ?? new User();
                        user.m_nType = GetUnitType(XMLHelper.GetAttribute(body, "type"), user.m_nType);
                        SetBaseUnit(body, user);
                        user.m_strPassword = GetPassword(body, "password", user.m_strPassword);
                        user.m_strPhone = XMLHelper.GetAttribute(body, "phone", user.m_strPhone);
                        user.m_strEmail = XMLHelper.GetAttribute(body, "email", user.m_strEmail);
                        user.m_nFuncPermission = (USER_CAP)GetInt(body, "func_permission", (int)user.m_nFuncPermission);
                        user.m_nDepthL = GetInt(body, "depth_l", user.m_nDepthL);
                        GetCameraUIDs(body, user.m_lstAuthCameraUID);
                        return user;
                    }
                case "SCHEDULE":
                    {
                        ScheduleRecord schedule = unit as ScheduleRecord ?? new ScheduleRecord();
                        schedule.m_nType = UNIT_TYPE.SCHEDULE;
                        SetBaseUnit(body, schedule);
                        // Lines are appended to the day lists the schedule already has.
                        foreach (XElement line in body.Elements("SCHEDULE_LINE"))
                        {
                            ScheduleLine scheduleLine = new ScheduleLine();
                            scheduleLine.m_nType = UNIT_TYPE.SCHEDULE_LINE;
                            // Set after SetBaseUnit, so a line points at the uid from the XML.
                            scheduleLine.m_nParentLID = schedule.m_nUID;
                            scheduleLine.m_nDayOfWeek = GetInt(line, "dayofweek", 0);
                            scheduleLine.m_nStartHour = GetInt(line, "start_hour", 0);
                            scheduleLine.m_nStartMin = GetInt(line, "start_minute", 0);
                            scheduleLine.m_nEndHour = GetInt(line, "end_hour", 0);
                            scheduleLine.m_nEndMin = GetInt(line, "end_minute", 0);
                            scheduleLine.m_ScheduleType = (SCHEDULE_TYPE)GetInt(line, "rec_type", 0);
                            // Days outside 0..Length-1 are dropped.
                            if (scheduleLine.m_nDayOfWeek >= 0 && scheduleLine.m_nDayOfWeek < schedule.m_aScheduleLineList.Length)
                                schedule.m_aScheduleLineList[scheduleLine.m_nDayOfWeek].Add(scheduleLine);
                        }
                        return schedule;
                    }
                case "HOLIDAY":
                    {
                        Holiday holiday = unit as Holiday ?? new Holiday();
                        holiday.m_nType = UNIT_TYPE.HOLIDAY;
                        SetBaseUnit(body, holiday);
                        // Holiday times are read as local time; the backup schedule's times are
                        // read as UTC.
                        holiday.m_tDate = GetTime(body, "date", holiday.m_tDate, DateTimeKind.Local);
                        holiday.m_nCycleType = (HOLIDAY_CYCLE_TYPE)GetInt(body, "cycle_type", (int)holiday.m_nCycleType);
                        holiday.m_nCycleCount = GetInt(body, "cycle_count", holiday.m_nCycleCount);
                        holiday.m_tRangeStart = GetTime(body, "range_start", holiday.m_tRangeStart, DateTimeKind.Local);
                        holiday.m_nRangeType = (HOLIDAY_RANGE_TYPE)GetInt(body, "range_type", (int)holiday.m_nRangeType);
                        holiday.m_nRangeCount = GetInt(body, "range_count", holiday.m_nRangeCount);
                        holiday.m_tRangeEnd = GetTime(body, "range_end", holiday.m_tRangeEnd, DateTimeKind.Local);
                        return holiday;
                    }
                case "EMAIL":
                    {
                        Email email = unit as Email ?? new Email();
                        email.m_nType = UNIT_TYPE.EMAIL;
                        SetBaseUnit(body, email);
                        email.m_strSubject = XMLHelper.GetAttribute(body, "subject", email.m_strSubject);
                        email.m_strSenderName = XMLHelper.GetAttribute(body, "sender_name", email.m_strSenderName);
                        email.m_strSenderAddr = XMLHelper.GetAttribute(body, "sender_address", email.m_strSenderAddr);
                        email.m_strSenderServer = XMLHelper.GetAttribute(body, "sender_server", email.m_strSenderServer);
                        email.m_nSMTPPort = GetInt(body, "smtp_port", email.m_nSMTPPort);
                        email.m_nUseAuthentication = GetInt(body, "use_sender_authentication", email.m_nUseAuthentication);
                        email.m_strSenderID = XMLHelper.GetAttribute(body, "sender_id", email.m_strSenderID);
                        email.m_strSenderPwd = GetPassword(body, "sender_password", email.m_strSenderPwd);
                        email.m_bUseSSL = GetInt(body, "smtp_use_ssl", email.m_bUseSSL);
                        // Receivers, CCs and cameras are appended to the lists already there.
                        foreach (XElement receiver in body.Elements("RECEIVER"))
                            email.m_lstReceiver.Add(new EmailReceiver { m_nParentLID = email.m_nUID, m_nUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(receiver, "uid")), m_strName = XMLHelper.GetAttribute(receiver, "name"), m_strAddress = XMLHelper.GetAttribute(receiver, "receiver_address") });
                        foreach (XElement cc in body.Elements("CC"))
                            email.m_lstCC.Add(new EmailCC { m_nParentLID = email.m_nUID, m_nUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(cc, "uid")), m_strName = XMLHelper.GetAttribute(cc, "name"), m_strAddress = XMLHelper.GetAttribute(cc, "cc_address") });
                        // An e-mail camera is named by camera_uid, not uid.
                        foreach (XElement cam in body.Elements("CAMERA"))
                            email.m_lstCamera.Add(new Camera { m_nType = UNIT_TYPE.CAMERA, m_nParentLID = email.m_nUID, m_nUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(cam, "camera_uid")), m_EmailEventType = (CommonLib.Control.CAMERA_EVENT_TYPE)GetInt(cam, "email_event_type", 0) });
                        return email;
                    }
                case "BACKUP_SCHEDULE":
                    {
                        BackupSchedule backupSchedule = unit as BackupSchedule ?? new BackupSchedule();
                        backupSchedule.m_nType = UNIT_TYPE.BACKUP_SCHEDULE;
                        SetBaseUnit(body, backupSchedule);
                        backupSchedule.m_nCycleType = (BACKUP_SCHEDULE_CYCLE_TYPE)GetInt(body, "cycle_type", (int)backupSchedule.m_nCycleType);
                        backupSchedule.m_nBackupDayOfWeek = (DAY_WEEK_TYPE)GetInt(body, "start_dayweek", (int)backupSchedule.m_nBackupDayOfWeek);
                        backupSchedule.m_tBackupTime = GetTime(body, "start_time", backupSchedule.m_tBackupTime, DateTimeKind.Utc);
                        backupSchedule.m_nRangeStartDayOfWeek = (DAY_WEEK_TYPE)GetInt(body, "range_start_dayweek", (int)backupSchedule.m_nRangeStartDayOfWeek);
                        backupSchedule.m_tRangeStartTime = GetTime(body, "range_start_time", backupSchedule.m_tRangeStartTime, DateTimeKind.Utc);
                        backupSchedule.m_nRangeEndDayOfWeek = (DAY_WEEK_TYPE)GetInt(body, "range_end_dayweek", (int)backupSchedule.m_nRangeEndDayOfWeek);
                        backupSchedule.m_tRangeEndTime = GetTime(body, "range_end_time", backupSchedule.m_tRangeEndTime, DateTimeKind.Utc);
                        backupSchedule.m_nServerType = (BACKUP_SCHEDULE_SERVER_TYPE)GetInt(body, "server_type", (int)backupSchedule.m_nServerType);
                        backupSchedule.m_strDrivePath = XMLHelper.GetAttribute(body, "drive_path", backupSchedule.m_strDrivePath);
                        backupSchedule.m_strPath = XMLHelper.GetAttribute(body, "path", backupSchedule.m_strPath);
                        backupSchedule.m_strNASID = XMLHelper.GetAttribute(body, "nas_id", backupSchedule.m_strNASID);
                        // The NAS password is taken as sent, without decryption.
                        backupSchedule.m_strNASPassword = XMLHelper.GetAttribute(body, "nas_pwd", backupSchedule.m_strNASPassword);
                        GetCameraUIDs(body, backupSchedule.m_lstCameraUID);
                        return backupSchedule;
                    }
                case "ALARM_IN":
                case "ALARM":
                    {
                        AlarmIn alarmIn = unit as AlarmIn ?? new AlarmIn();
                        alarmIn.m_nType = UNIT_TYPE.ALARM_IN;
                        SetBaseUnit(body, alarmIn);
                        alarmIn.m_byteOID = GetOID(body, alarmIn.m_byteOID);
                        return alarmIn;
                    }
                case "NVR":
                    {
                        StorageServer storage = unit as StorageServer ?? new StorageServer();
                        storage.m_nType = UNIT_TYPE.STORAGE_SERVER;
                        SetBaseUnit(body, storage);
                        SetStorageSetting(body, storage);
                        return storage;
                    }
                // An unknown element name gives null; for a list it is skipped, and for an e-mail
                // test nothing is sent.
                default:
                    // VIDEO_SETTING carries no settings of its own: not served.
                    return null;
            }
        }

        /// <summary>
        /// A setting change carries the setting as the NVR's child (the attributes the object list
        /// gives it): it goes onto a new setting of the storage (the storage is a shallow copy of the
        /// master's unit). A camera activation carries the slots as ACTIVATE_CAMERA children.
        /// </summary>
        private void SetStorageSetting(XElement body, StorageServer storage)
        {
            XElement e;
            // The presence of any ACTIVATE_CAMERA child replaces the whole activation array.
            if (body.Element("ACTIVATE_CAMERA") != null)
            {
                // The new array keeps the same length, so slots that are not listed become 0 and
                // the master's array is left unchanged.
                storage.m_arrActivatedCamUID = new UInt32[storage.m_arrActivatedCamUID.Length];
                // index must lie in 0..Length-1 of the array.
                foreach (XElement slot in body.Elements("ACTIVATE_CAMERA"))
                    storage.m_arrActivatedCamUID[GetInt(slot, "index", 0)] = XMLHelper.ToUInt32(XMLHelper.GetAttribute(slot, "uid"));
            }
            if ((e = body.Element("RECORD_INFO")) != null)
            {
                // A new RecordInfo, leaving the master's untouched. m_nUseAudio and m_bDelRecFile
                // are carried over and cannot be set from here.
                RecordInfo record = storage.m_RecordInfo;
                storage.m_RecordInfo = new RecordInfo { m_nFileSize = GetInt(e, "rec_file_size", record.m_nFileSize), m_nUseAutoRemoveFile = GetInt(e, "use_autodel_recfile", record.m_nUseAutoRemoveFile),
                    m_nAutoRemoveDay = GetInt(e, "rec_autodel_duration", record.m_nAutoRemoveDay), m_nUseOverwrite = GetInt(e, "use_overwrite", record.m_nUseOverwrite), m_nUseAudio = record.m_nUseAudio,
                    m_nMinFreeSpace = GetInt(e, "min_free_space", record.m_nMinFreeSpace), m_nMaxPreRec = (uint)GetInt(e, "max_pre_rec", (int)record.m_nMaxPreRec),
                    m_bDelRecFile = record.m_bDelRecFile, m_nUseRecoverRec = GetInt(e, "use_recover_rec", record.m_nUseRecoverRec) };
            }
            if ((e = body.Element("NETWORK_INFO")) != null)
            {
                // The info and each NIC are copied before the fields change, so the master's
                // objects stay as they are.
                NetworkInfo network = storage.m_NetworkInfo = storage.m_NetworkInfo.Copy();
                network.m_lstNicInfo = network.m_lstNicInfo.ConvertAll(nic => nic.Copy());
                // bandwidth1 and bandwidth2 set the first two NICs; bandwidth2 goes to index 1.
                // Further NICs keep their value.
                for (int i = 0; i < network.m_lstNicInfo.Count && i < 2; i++)
                    network.m_lstNicInfo[i].m_nBandwidth = (BANDWIDTH_TYPE)GetInt(e, "bandwidth" + (i + 1), (int)network.m_lstNicInfo[i].m_nBandwidth);
                network.m_nNicUseCount = GetInt(e, "nic_use_count", network.m_nNicUseCount);
                network.m_nStorageRemotePort = GetInt(e, "storage_remote_port", network.m_nStorageRemotePort);
                network.m_nMasterControlPort = GetInt(e, "master_control_port", network.m_nMasterControlPort);
                network.m_nStorageControlPort = GetInt(e, "storage_control_port", network.m_nStorageControlPort);
                network.m_nStorageMediaPort = GetInt(e, "storage_media_port", network.m_nStorageMediaPort);
                network.m_nReservedPort = GetInt(e, "reserved_port", network.m_nReservedPort);
                network.m_nHTTPPort = GetInt(e, "http_port", network.m_nHTTPPort);
                network.m_nRTSPPort = GetInt(e, "rtsp_port", network.m_nRTSPPort);
                network.m_nMaxUserCount = GetInt(e, "accept_user_count", network.m_nMaxUserCount);
                network.m_nProtocolType = (CLIENT_PROTOCOL_TYPE)GetInt(e, "client_connection_type", (int)network.m_nProtocolType);
                network.m_strMulticastAddress = XMLHelper.GetAttribute(e, "multicast_addr", network.m_strMulticastAddress);
                network.m_nMulticastPort = GetInt(e, "multicast_port", network.m_nMulticastPort);
                network.m_nMulticastTTL = GetInt(e, "multicast_ttl", network.m_nMulticastTTL);
            }
            if ((e = body.Element("DDNS_INFO")) != null)
            {
                DDNSInfo ddns = storage.m_DDNSInfo = storage.m_DDNSInfo.Copy();
                ddns.m_nUseDDNS = GetInt(e, "use_ddns", ddns.m_nUseDDNS);
                ddns.m_nDDNSType = (DDNS_TYPE)GetInt(e, "ddns_type", (int)ddns.m_nDDNSType);
                ddns.m_strHostName = XMLHelper.GetAttribute(e, "ddns_host_name", ddns.m_strHostName);
                ddns.m_strID = XMLHelper.GetAttribute(e, "ddns_id", ddns.m_strID);
                ddns.m_strPassword = GetPassword(e, "ddns_password", ddns.m_strPassword);
                ddns.m_nUpdateDuration = GetInt(e, "ddns_update_duration", ddns.m_nUpdateDuration);
            }
            if ((e = body.Element("SYSTEM_SETTING")) != null)
            {
                SystemCfg sysCfg = storage.m_SystemCfg = storage.m_SystemCfg.Copy();
                sysCfg.m_nLanguage = (LANGUAGE_TYPE)GetInt(e, "language", (int)sysCfg.m_nLanguage);
                sysCfg.m_nDateFormat = (DATE_FORMAT_TYPE)GetInt(e, "date_format", (int)sysCfg.m_nDateFormat);
                sysCfg.m_nDelimeter = (DATE_DELEMETER_TYPE)GetInt(e, "delimeter", (int)sysCfg.m_nDelimeter);
                sysCfg.m_nOverwriteOption = (TIME_CHANGE_OVERWRITE_OPTION)GetInt(e, "overwrite_option", (int)sysCfg.m_nOverwriteOption);
                sysCfg.m_nLogDuration = GetInt(e, "save_log_duration", sysCfg.m_nLogDuration);
                sysCfg.m_nSaveLogType = (LOG_FILTER_TYPE)GetInt(e, "save_log_type", (int)sysCfg.m_nSaveLogType);
                sysCfg.m_strWindowsID = XMLHelper.GetAttribute(e, "windows_logon_id", sysCfg.m_strWindowsID);
                // The Windows password is taken as sent, without decryption.
                sysCfg.m_strWindowsPassword = XMLHelper.GetAttribute(e, "windows_logon_pwd", sysCfg.m_strWindowsPassword);
                sysCfg.m_bUseSysRestart = GetInt(e, "use_restarting", sysCfg.m_bUseSysRestart);
                sysCfg.m_nSysRestartDuration = GetInt(e, "restart_duration_day", sysCfg.m_nSysRestartDuration);
                // The current restart time goes through time_t and back when the attribute is
                // absent.
                sysCfg.m_tSysRestartTime = NVRUtil.ConvertTimeTToDateTime(GetInt(e, "restart_duration_time", NVRUtil.ConvertDateTimeToTimeT(sysCfg.m_tSysRestartTime)));
                sysCfg.m_nUseIPFilter = GetInt(e, "use_ipfilter", sysCfg.m_nUseIPFilter);
                // The allowed IP list is replaced whole, so a SYSTEM_SETTING without ALLOWED_IP
                // children empties it.
                sysCfg.m_lstAllowedIP = new List<string>();
                foreach (XElement ip in e.Elements("ALLOWED_IP"))
                    sysCfg.m_lstAllowedIP.Add(XMLHelper.GetAttribute(ip, "allowed_ip"));
            }
            if ((e = body.Element("BACKUP_COMMON")) != null)
            {
                // A new BackupInfo holding only these four fields.
                BackupInfo backup = storage.m_BackupInfo;
                storage.m_BackupInfo = new BackupInfo { m_nRetryCycle = GetInt(e, "retry_cycle", backup.m_nRetryCycle), m_nRetryCount = GetInt(e, "retry_count", backup.m_nRetryCount),
                    m_nUseAutoRemoveFile = GetInt(e, "use_autodel", backup.m_nUseAutoRemoveFile), m_nAutoRemoveDay = GetInt(e, "autodel_duration", backup.m_nAutoRemoveDay) };
            }
            if ((e = body.Element("NTP")) != null)
            {
                // A new NTPInfo. The server status is carried over and cannot be set from here.
                NTPInfo ntp = storage.m_NTPInfo;
                storage.m_NTPInfo = new NTPInfo { m_nServerStatus = ntp.m_nServerStatus, m_nSetMode = (NTP_SET_MODE)GetInt(e, "set_mode", (int)ntp.m_nSetMode),
                    m_strAddress = XMLHelper.GetAttribute(e, "address", ntp.m_strAddress), m_nYear = GetInt(e, "year", ntp.m_nYear), m_nMonth = GetInt(e, "month", ntp.m_nMonth),
                    m_nDay = GetInt(e, "day", ntp.m_nDay), m_nHour = GetInt(e, "hour", ntp.m_nHour), m_nMinute = GetInt(e, "minute", ntp.m_nMinute), m_nSecond = GetInt(e, "second", ntp.m_nSecond),
                    m_nUseSchedule = GetInt(e, "use_schedule", ntp.m_nUseSchedule), m_nCycle = GetInt(e, "cycle_sec", ntp.m_nCycle) };
            }
        }

        /// <summary>uid, name, description and the two parents of every VNP_* object.</summary>
        private void SetBaseUnit(XElement body, Unit unit)
        {
            // An absent attribute keeps the current value, passed in as its string.
            unit.m_nUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "uid", unit.m_nUID.ToString()));
            unit.m_strName = XMLHelper.GetAttribute(body, "name", unit.m_strName);
            unit.m_strDescription = XMLHelper.GetAttribute(body, "description", unit.m_strDescription);
            unit.m_nParentLID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "parent_l_uid", unit.m_nParentLID.ToString()));
            unit.m_nParentPID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "parent_p_uid", unit.m_nParentPID.ToString()));
        }

        private int GetInt(XElement body, string name, int current)
        {
            // Values go through uint, so "4294967295" gives -1 in an unchecked build.
            return (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, name, current.ToString()));
        }

        /// <summary>The uids of the CAMERA children, in place of the list's, when the body carries any.</summary>
        private void GetCameraUIDs(XElement body, List<uint> lstCameraUID)
        {
            // Without CAMERA children the list stays as it is. With any, it is cleared and
            // refilled in document order.
            if (body.Element("CAMERA") == null)
                return;
            lstCameraUID.Clear();
            foreach (XElement cam in body.Elements("CAMERA"))
                lstCameraUID.Add(XMLHelper.ToUInt32(XMLHelper.GetAttribute(cam, "uid")));
        }

        /// <summary>A password attribute as the client sends it (encrypted); current when absent.</summary>
        private string GetPassword(XElement body, string name, string current)
        {
            // A null default tells an absent attribute from an empty one; an empty one is still
            // decrypted.
            string password = XMLHelper.GetAttribute(body, name, null);
            return password == null ? current : Encrypt.DecryptString(password);
        }

        /// <summary>A time_t attribute as the writer gives it (local or UTC); current when absent.</summary>
        private DateTime GetTime(XElement body, string name, DateTime current, DateTimeKind kind)
        {
            string time = XMLHelper.GetAttribute(body, name, null);
            // time_t goes through uint to int, so values of 2^31 and above come out negative.
            return time == null ? current : NVRUtil.ConvertTimeTToDateTime((int)XMLHelper.ToUInt32(time), kind);
        }

        private byte[] GetOID(XElement body, byte[] current)
        {
            string hex = XMLHelper.GetAttribute(body, "oid", null);
            return hex == null ? current : ConvertHexToOID(hex);
        }

        /// <summary>The client's object type (VNPE_DEVICE_TYPE) as the master's unit type.</summary>
        private UNIT_TYPE GetUnitType(string type, UNIT_TYPE current)
        {
            switch (XMLHelper.ToUInt32(type))
            {
                case 0x01: return UNIT_TYPE.DVR;
                case 0x02: return UNIT_TYPE.ENCODER;
                case 0x03: return UNIT_TYPE.IPCAM;
                case 0x21: return UNIT_TYPE.USER;
                case 0x22: return UNIT_TYPE.USER_GROUP;
                case 0x41: return UNIT_TYPE.NIW;
                // Any other code keeps the current type.
                default: return current;
            }
        }

        /// <summary>Two hex digits per byte, as the clients write an oid; 10 bytes.</summary>
        private byte[] ConvertHexToOID(string hex)
        {
            byte[] oid = new byte[10];
            // Always 10 bytes. A short string leaves the trailing bytes 0; an odd last digit and
            // anything past 20 digits are ignored. "0A1B" gives 0x0A, 0x1B and eight zeros. A
            // non-hex pair makes Convert.ToByte throw.
            for (int i = 0; i < oid.Length && (i * 2 + 2) <= hex.Length; i++)
                oid[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return oid;
        }
    }
}
