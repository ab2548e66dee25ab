using System.Collections.Generic;
using System.IO;

using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using CommonLib.Network;
using CommonLib.Vnp;
using DataMan.Utility;

namespace DllMstrClientMan
{
    /// <summary>
    /// The rest of ResponseManager: the body of the answer to a client's request (WXML), the
    /// common attributes of an object, and the result code on the wire.
    /// </summary>
    partial class ResponseManager
    {
        /// <summary>event_type written on the objects of the answer being converted.</summary>
        byte m_nObjEventType = VNP_EVENT_TYPE.LOAD;

        /// <summary>Body of the answer to reqObj (null when the answer has none).</summary>
        public byte[] ConvertResObjToWXMLPacket(RequestObj reqObj)
        {
            // A null return means the answer has no body. Commands with no case here also return
            // null, as does a REQ_OBJECT_INFO sub-command that is not listed.
            switch (reqObj.m_nCommand)
            {
                case REQ_TYPE.LOGIN:
                    return ConvertLoginObjToWXMLPacket(reqObj);

                case REQ_TYPE.GET_TIMEZONE_INFO:
                    return ConvertTimeZoneInfoToWXMLPacket(reqObj);

                // All of these answer with an OBJECT_LIST of the units in m_lstData. Only an
                // UPDATE_OBJECT with the time-zone sub-command answers differently, and it returns
                // before the event type is changed.
                case REQ_TYPE.GET:
                case REQ_TYPE.STORAGE_AUTOSCAN:     // what the scan found
                case REQ_TYPE.DEVICE_AUTOSCAN:
                case REQ_TYPE.CREATE_OBJECT:
                case REQ_TYPE.DELETE_OBJECT:
                case REQ_TYPE.UPDATE_OBJECT:
                case REQ_TYPE.AUTO_DISK_DISTRIBUTE:
                    {
                        // The client takes the answer's first object as the NTP setting.
                        if (reqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_RT_TIMEZONE && reqObj.m_nCommand == REQ_TYPE.UPDATE_OBJECT)
                            return ConvertNTPToWXMLPacket(reqObj);
                        // The caller's list takes deleted and changed objects as such.
                        m_nObjEventType = reqObj.m_nCommand == REQ_TYPE.DELETE_OBJECT ? VNP_EVENT_TYPE.DELETED
                            : reqObj.m_nCommand == REQ_TYPE.UPDATE_OBJECT ? VNP_EVENT_TYPE.CHANGED : VNP_EVENT_TYPE.LOAD;
                        XMLHelper xmlHelper = new XMLHelper("OBJECT_LIST");
                        // Entries of m_lstData that are not Units are skipped. A list with no
                        // Units still yields an empty OBJECT_LIST root.
                        foreach (BaseObj obj in reqObj.m_lstData)
                        {
                            Unit unit = obj as Unit;
                            if (unit != null)
                                ConvertUnitToWXML(xmlHelper, unit, reqObj.m_nCommand);
                        }
                        // AddBaseUnitAttribute reads this field for every object it writes. It
                        // goes back to LOAD so that later conversions do not carry DELETED or
                        // CHANGED.
                        m_nObjEventType = VNP_EVENT_TYPE.LOAD;
                        return xmlHelper.XmlToArray();
                    }

                case REQ_TYPE.REQ_OBJECT_INFO:
                    if (reqObj.m_nSubCommand == SUB_REQ_TYPE.STORAGE_DISK_ALLOC)
                        return ConvertDiskListToWXMLPacket(reqObj);
                    if (reqObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA_REC_EXP_HOUR)
                        return ConvertCameraRecHourListToWXMLPacket(reqObj);
                    return null;

                case REQ_TYPE.REQ_CONFIG_EXPORT:
                    {
                        // The XML, a line end (where the client looks for the end of the XML), then
                        // the file.
                        CfgExport cfgExport = (CfgExport)reqObj.m_lstData[0];
                        // m_lstData[0] must be a CfgExport. The size is stored before
                        // ConvertCfgExportToWXMLPacket runs, and that call produces the first of
                        // the three parts below. FileInfo.Length throws when the file is missing.
                        // The uint cast keeps only the low 32 bits, so a file of 4 GiB or more is
                        // given a wrapped size.
                        cfgExport.m_nFileSize = (uint)new FileInfo(cfgExport.m_strFileName2).Length;
                        return XMLHelper.SumArray(new byte[][] { ConvertCfgExportToWXMLPacket(reqObj), new byte[] { 0x0D, 0x0A }, ConvertCfgExportFileToPacket(reqObj) });
                    }

                case REQ_TYPE.REQ_CONFIG_IMPORT:
                    return ConvertCfgImportToWXMLPacket(reqObj);

                case REQ_TYPE.REQ_LOG_GET:
                    return ConvertLogListToWXMLPacket(reqObj);

                case REQ_TYPE.BACKUP_CALCULATE:
                    return ConvertBackupCalcToWXMLPacket(reqObj);

                case REQ_TYPE.BACKUP_MANUAL:
                    return ConvertBackupManualToWXMLPacket(reqObj);

                // The device's state comes with the events; the client parses the (empty) list all the same.
                // The storage answers a connect or reconnect as its device registration.
                case REQ_TYPE.CONNECT_DEVICE:
                case REQ_TYPE.REQ_DEV_REGIST:
                case REQ_TYPE.RECONNECT_DEVICE:
                    // This is the same empty root that a GET with no Units would produce.
                    return new XMLHelper("OBJECT_LIST").XmlToArray();

                case REQ_TYPE.GET_ABS_SETUP_AUTH:
                    {
                        XMLHelper xmlHelper = new XMLHelper("SETUP_AUTH");
                        // Every request gets result 1; nothing in this branch varies it.
                        xmlHelper.SetAttribute("result", 1);
                        return xmlHelper.XmlToArray();
                    }

                default:
                    return null;
            }
        }

        /// <summary>
        /// Body of a failure answer: the empty root of the answer's body, which the client parses
        /// as it parses a successful one.
        /// </summary>
        public byte[] ConvertFailToWXMLPacket(byte command)
        {
            string root;
            // The byte is cast straight to the enum. Any value without a case here, including one
            // outside the enum, falls to OBJECT_LIST.
            switch ((VNPE_COMMAND_ID)command)
            {
                case VNPE_COMMAND_ID.CMD_CONFIG_EXPORT: root = "CONFIG_EXPORT"; break;
                case VNPE_COMMAND_ID.CMD_CONFIG_IMPORT: root = "CONFIG_IMPORT"; break;
                case VNPE_COMMAND_ID.CMD_LOG_SEARCH: root = "LOG_LIST"; break;
                default: root = "OBJECT_LIST"; break;
            }
            return new XMLHelper(root).XmlToArray();
        }

        /// <summary>The client's command code of a request kind (for answers that come late).</summary>
        public byte GetCommandID(REQ_TYPE reqType)
        {
            // Only these seven request kinds have a command code. Every other kind yields
            // CMD_NONE.
            switch (reqType)
            {
                case REQ_TYPE.CREATE_OBJECT: return (byte)VNPE_COMMAND_ID.CMD_ADD_OBJECT;
                case REQ_TYPE.DELETE_OBJECT: return (byte)VNPE_COMMAND_ID.CMD_DELETE_OBJECT;
                case REQ_TYPE.UPDATE_OBJECT: return (byte)VNPE_COMMAND_ID.CMD_UPDATE_OBJECT;
                case REQ_TYPE.GET: return (byte)VNPE_COMMAND_ID.CMD_GET_OBJECT;
                case REQ_TYPE.LOGIN: return (byte)VNPE_COMMAND_ID.CMD_LOGIN;
                case REQ_TYPE.REQ_CONFIG_IMPORT: return (byte)VNPE_COMMAND_ID.CMD_CONFIG_IMPORT;
                case REQ_TYPE.REQ_SYSTEM_INIT: return (byte)VNPE_COMMAND_ID.CMD_SYSTEM_INIT;
                default: return (byte)VNPE_COMMAND_ID.CMD_NONE;
            }
        }

        /// <summary>The result code a client reads (VNPE_RESPONSE_CODE) for the system manager's.</summary>
        public uint GetResCode(RES_CODE resCode)
        {
            // Several system-manager codes map to one client code, so the client cannot tell them
            // apart. Three map to USERNOFOUND, and two each to PASSWDINVALID,
            // SERVER_INVALID_LICENSE and SERVER_SERVICE_NOT_ACTIVE. A code not listed reaches the
            // client as PARAM_INVALID (0x0304).
            switch (resCode)
            {
                case RES_CODE.SUCCESS: return VNP_RES_CODE.SUCCESS;
                case RES_CODE.NO_SUCH_USER_NAME:
                case RES_CODE.NO_USER_LIST:
                case RES_CODE.USER_NOT_FOUND_IN_OBJLIST: return VNP_RES_CODE.USERNOFOUND;
                case RES_CODE.PASSWORD_NOT_MATCHED:
                case RES_CODE.INVALID_PWD_RES: return VNP_RES_CODE.PASSWDINVALID;
                case RES_CODE.OUT_OF_MAXIMUM_CLIENTS: return VNP_RES_CODE.USER_COUNT_EXCEEDED;
                case RES_CODE.INVALID_LOGIN_MODE: return VNP_RES_CODE.UNAUTHORIZED_USER_ACCT;
                case RES_CODE.LOGIN_IP_FILTERING: return VNP_RES_CODE.BANNED_USER_ACCT;
                case RES_CODE.LOGIN_DIFF_COMVERSION: return VNP_RES_CODE.VERSION_MISMATCH;
                case RES_CODE.INVALID_LICENSE:
                case RES_CODE.RES_NO_LICENSE: return VNP_RES_CODE.SERVER_INVALID_LICENSE;
                case RES_CODE.SERVER_NOT_STARTED:
                case RES_CODE.SERVER_NOT_CONNECTED: return VNP_RES_CODE.SERVER_SERVICE_NOT_ACTIVE;
                case RES_CODE.NOT_FOUND: return VNP_RES_CODE.OBJNOTEXIST;
                case RES_CODE.DUPLICATED_NAME: return VNP_RES_CODE.NAME_DUPLICATED;
                case RES_CODE.ERR_DB_ERROR: return VNP_RES_CODE.DBERR;
                case RES_CODE.RES_ERR_FORBIDDEN: return VNP_RES_CODE.DO_NOT_HAVE_AUTHORITY;
                default: return VNP_RES_CODE.PARAM_INVALID;
            }
        }

        /// <summary>uid, type (the client's object type), name, status, event_type and parents.</summary>
        private void AddBaseUnitAttribute(XMLHelper xmlhelper, Unit unit)
        {
            xmlhelper.SetAttribute("uid", unit.m_nUID);
            // USER is written as VNP_OBJ_TYPE.USER (0x21) without going through GetVNPObjType.
            // Every other unit type goes through it.
            xmlhelper.SetAttribute("type", unit.m_nType == UNIT_TYPE.USER ? VNP_OBJ_TYPE.USER : GetVNPObjType(unit.m_nType));
            xmlhelper.SetAttributeEx("name", unit.m_strName);
            // The cast keeps only the low 16 bits of m_nStatus, the width of the body's status
            // word.
            xmlhelper.SetAttribute("status", (ushort)unit.m_nStatus);
            // ConvertResObjToWXMLPacket sets this for delete and update answers; it is LOAD at all
            // other times.
            xmlhelper.SetAttribute("event_type", m_nObjEventType);
            xmlhelper.SetAttribute("parent_l_uid", unit.m_nParentLID);
            xmlhelper.SetAttribute("parent_p_uid", unit.m_nParentPID);
        }

        /// <summary>The client's codec number (MJPEG 0, MPEG4 SP 1, MPEG4 ASP 2, H.264 3); audio codecs keep their low byte.</summary>
        private byte GetCodecType(CODEC_TYPE codecType)
        {
            switch (codecType)
            {
                case CODEC_TYPE.JPEG:
                case CODEC_TYPE.MJPEG: return 0;
                case CODEC_TYPE.MPEG: return 1;
                case CODEC_TYPE.MPEG_ASP:
                case CODEC_TYPE.MPEG_PENTA:
                case CODEC_TYPE.MPEG_SOLO: return 2;
                case CODEC_TYPE.H264: return 3;
                // An unlisted value keeps only its low byte. For example, 0x0105 goes out as 5, so
                // two values that differ only above the low byte come out equal.
                default: return (byte)codecType;
            }
        }

        /// <summary>
        /// The dispatch is on m_nType, not on the runtime class. A unit whose m_nType does not
        /// match its class throws InvalidCastException. reqType reaches only the camera, schedule,
        /// e-mail and user converters.
        /// </summary>
        private void ConvertUnitToWXML(XMLHelper xmlhelper, Unit unit, REQ_TYPE reqType)
        {
            switch (unit.m_nType)
            {
                case UNIT_TYPE.STORAGE_SERVER:
                    ConvertStorageToWXML(xmlhelper, (StorageServer)unit);
                    break;
                case UNIT_TYPE.DEVICE:
                    ConvertDeviceToWXML(xmlhelper, (Device)unit);
                    break;
                case UNIT_TYPE.CAMERA:
                    ConvertCameraToWXML(xmlhelper, (Camera)unit, reqType);
                    break;
                case UNIT_TYPE.ALARM_IN:
                    ConvertAlarmInToWXML(xmlhelper, (AlarmIn)unit);
                    break;
                case UNIT_TYPE.VIDEO:
                    ConvertVideoToWXML(xmlhelper, (Video)unit);
                    break;
                case UNIT_TYPE.SCHEDULE:
                    ConvertScheduleToWXML(xmlhelper, (ScheduleRecord)unit, reqType);
                    break;
                case UNIT_TYPE.HOLIDAY:
                    ConvertHolidayToWXML(xmlhelper, (Holiday)unit);
                    break;
                case UNIT_TYPE.EMAIL:
                    ConvertEmailToWXML(xmlhelper, (Email)unit, reqType);
                    break;
                case UNIT_TYPE.BACKUP_SCHEDULE:
                    ConvertBackupScheduleToWXML(xmlhelper, (BackupSchedule)unit);
                    break;
                case UNIT_TYPE.USER:
                case UNIT_TYPE.USER_GROUP:
                    // USER and USER_GROUP share one converter. MakeUserGroupWXML adds the camera
                    // list only for USER.
                    ConvertUserGroupToWXML(xmlhelper, (User)unit, reqType);
                    break;
                case UNIT_TYPE.EVENT_SOUND_FILE:
                    ConvertEventSoundFileToWXML(xmlhelper, (EventSoundFile)unit);
                    break;
                default:
                    ConvertRootToWXML(xmlhelper, unit);
                    break;
            }
        }

        /// <summary>The user who logged in and the cameras it may see (USER uid / AUTH_CAMERA uid).</summary>
        private void MakeLoginUserGroupListWXML(XMLHelper xmlhelper, RequestObj reqObj)
        {
            // m_lstData must hold at least one element, and the first must be a User. An empty
            // list throws.
            User user = (User)reqObj.m_lstData[0];
            xmlhelper.BeginNode("USER");
            {
                xmlhelper.SetAttribute("uid", user.m_nUID);
                // A user with no authorised cameras gets a USER node that carries only its uid.
                foreach (uint camUID in user.m_lstAuthCameraUID)
                {
                    xmlhelper.BeginNode("AUTH_CAMERA");
                    xmlhelper.SetAttribute("uid", camUID);
                    xmlhelper.EndNode();
                }
            }
            xmlhelper.EndNode();
        }

        private void MakeModelCapWXML(XMLHelper xmlhelper, ModelCap mc)
        {
            // A null capability map writes no MODEL_CAP nodes and leaves the current node as it
            // was.
            if (mc.m_dicModelCap == null)
                return;
            foreach (KeyValuePair<MODEL_CAP, MODEL_CAP_VALUE> cap in mc.m_dicModelCap)
            {
                xmlhelper.BeginNode("MODEL_CAP");
                // Both key and value go out as their integer enum values.
                xmlhelper.SetAttribute("cap", (int)cap.Key);
                xmlhelper.SetAttribute("value", (int)cap.Value);
                xmlhelper.EndNode();
            }
        }

        private void MakeUserGroupWXML(XMLHelper xmlhelper, User ug, REQ_TYPE reqType)
        {
            AddBaseUnitAttribute(xmlhelper, ug);
            xmlhelper.SetAttribute("password", GetPassword(ug.m_strPassword));
            xmlhelper.SetAttribute("phone", ug.m_strPhone);
            xmlhelper.SetAttribute("email", ug.m_strEmail);
            xmlhelper.SetAttribute("func_permission", (int)ug.m_nFuncPermission);
            // The count is written for groups as well as users, so m_lstAuthCameraUID must not be
            // null for either.
            xmlhelper.SetAttribute("auth_cam_count", ug.m_lstAuthCameraUID.Count);

            // Only a user gets per-camera children; a group carries just auth_cam_count.
            if (ug.m_nType == UNIT_TYPE.USER)
                MakeUserGroupCameraListWXML(xmlhelper, ug);
        }

        /// <summary>The alarm inputs linked to a camera (ALARM children).</summary>
        private void MakeCameraAlarmListWXML(XMLHelper xmlhelper, Camera camera)
        {
            foreach (uint alarmUID in camera.m_lstLinkedAlarmInUID)
            {
                xmlhelper.BeginNode("ALARM");
                xmlhelper.SetAttribute("uid", alarmUID);
                xmlhelper.SetAttribute("type", VNP_OBJ_TYPE.CAMERA_ALARM);
                // Each ALARM points back to the camera through parent_l_uid.
                xmlhelper.SetAttribute("parent_l_uid", camera.m_nUID);
                xmlhelper.EndNode();
            }
        }

        /// <summary>The alarm inputs an e-mail rule watches on one camera (ALARM children).</summary>
        private void MakeEmailCameraAlarmListWXML(XMLHelper xmlhelper, Email email, Camera camera)
        {
            foreach (uint alarmUID in camera.m_lstEmailAlarmInUID)
            {
                xmlhelper.BeginNode("ALARM");
                xmlhelper.SetAttribute("uid", alarmUID);
                xmlhelper.SetAttribute("type", VNP_OBJ_TYPE.EMAIL_CAMERA_ALARM);
                // Here parent_l_uid is the e-mail rule and the camera goes in camera_uid, unlike
                // the camera's own ALARM list.
                xmlhelper.SetAttribute("parent_l_uid", email.m_nUID);
                xmlhelper.SetAttribute("camera_uid", camera.m_nUID);
                xmlhelper.EndNode();
            }
        }
    }
}
