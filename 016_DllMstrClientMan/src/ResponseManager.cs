/*
 * Turns the server's unit objects (storage servers, devices, cameras, schedules, emails, backups,
 * logs, config import and export) into XML response packets, and derives the VNP body length,
 * command byte and object-type byte that go with them. Each Convert...ToWXMLPacket method casts
 * entries of RequestObj.m_lstData, opens a root XMLHelper node, lets Make...WXML helpers append
 * attributes and nested nodes, and returns the XmlToArray bytes. The current user decides which
 * cameras and schedules get unauthorized flags, so SetCurrentUserGroup must run first.
 * GetBodyLength counts the same optional pieces the XML builders emit, so changing one side
 * usually needs the matching change on the other.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using DataMan.Utility;
using NiwLib.NiwInfo;
using NiwLib.Utility;
using CommonLib;
using CommonLib.Units;
using CommonLib.Vnp;
using CommonLib.Control;
using CommonUtil;
using CommonLib.Port;

namespace DllMstrClientMan
{
    partial class ResponseManager
    {
        /// <summary>
        /// Holds the user whose authorized camera list drives IsAuthCamera, SetUnAuthStatusToCamera
        /// and SetAuthSchedule. It starts as a freshly constructed User until SetCurrentUserGroup
        /// replaces it.
        /// </summary>
        private User m_currentUser;
        /// <summary>
        /// Trace threshold read from the TraceM key of the common INI section. It is handed as the
        /// second argument to every NVRUtil.WriteTraceToFile call in this class, and stays 0 when
        /// the key is empty.
        /// </summary>
        private int m_nRegTraceLevel;
        /// <summary>
        /// When 1, every password written by the builders goes through Encrypt.EncryptString, and
        /// any other value writes the plain string. The constructor sets it to 1.
        /// </summary>
        private int m_nPasswordEncryted;

        /// <summary>
        /// Sets defaults first so all three fields are valid even when the INI lookup yields
        /// nothing, then overrides the trace level from configuration.
        /// </summary>
        public ResponseManager()
        {
            m_currentUser = new User();
            m_nRegTraceLevel = 0;
            m_nPasswordEncryted = 1;

            // An empty TraceM value leaves the level at 0. A value that is not a decimal integer
            // makes Convert.ToInt32 throw FormatException, so construction fails instead of
            // falling back to 0.
            string sRegTraceLevel = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "TraceM");
            if (sRegTraceLevel != "")
            {
                m_nRegTraceLevel = Convert.ToInt32(sRegTraceLevel);
            }
        }

        /// <summary>
        /// Replaces the user that later camera and schedule output is judged against. It must be
        /// called before building responses for a given user, because the authorization checks read
        /// this field at build time.
        /// </summary>
        public void SetCurrentUserGroup(User ug)
        {
            m_currentUser = ug;
        }

        /// <summary>
        /// Copies size bytes from the native block that vnp points at into aPackData, starting at
        /// offset, and clips the copy at the array end. Example: a 100-byte packet with offset 90
        /// and size 20 copies only the first 10 bytes and writes a level-4 trace line with all
        /// three numbers, so an undersized packet shows up in the trace rather than as an
        /// exception.
        /// </summary>
        unsafe private void CopyVNPStructToPacket(IntPtr* vnp, byte[] aPackData, int offset, int size)
        {
            int remain_size = aPackData.Length;
            
            if (offset + size <= remain_size)
                Marshal.Copy(*vnp, aPackData, offset, size);
            else
            {
                Marshal.Copy(*vnp, aPackData, offset, remain_size - offset);
                NVRUtil.WriteTraceToFile(string.Format("■■■■ ResponseManager::CopyVNPStructToPacket OF offset[{0}] size[{1}] packet_len[{2}]",
                    offset, size, aPackData.Length), m_nRegTraceLevel, 4);
            }
        }

        /// <summary>
        /// Computes the byte length of a unit's VNP body from its type. Fixed-size types return
        /// their constant, and types with child lists add one element size per child. For cameras,
        /// schedules, emails and remote-backup schedules, the child part is left out when the
        /// request excludes that list or the call is for a CHANGED event. Types without a case, and
        /// the two camera SP cases, return 0.
        /// </summary>
        private uint GetBodyLength(Unit unit, BASE_OBJ_TYPE mode, REQ_TYPE reqType, EVENT_TYPE evtType)
        {
            uint bodyLen = 0;

            switch (unit.m_nType)//VNP_UNIT_TYPE
            {
                // These four container types share one fixed-size unit body with no variable part.
                case UNIT_TYPE.NVR: case UNIT_TYPE.STORAGE: case UNIT_TYPE.DEVICE: 
                case UNIT_TYPE.AVAILABLE:
                    bodyLen = (uint)VnpManager.VNP_UNIT_BODY_SIZE;
                    break;
                case UNIT_TYPE.CAMERA:
                    bodyLen = (uint)VnpManager.VNP_CAMERA_BODY_SIZE;

                    // A REQ_RES call with EXCLUDE_ALARM_LIST, or a CHANGED event, keeps the bare
                    // camera body. MakeCameraWXML likewise omits the alarm nodes for
                    // EXCLUDE_ALARM_LIST.
                    if (mode == BASE_OBJ_TYPE.REQ_RES 
                        && reqType == REQ_TYPE.EXCLUDE_ALARM_LIST)
                        break;
                    else if (mode == BASE_OBJ_TYPE.EVENT && evtType == EVENT_TYPE.CHANGED)
                        break;


                    // Example: a camera linked to 3 alarm inputs yields 3 *
                    // VNP_ALARM_IN_ELEMENT_SIZE + VNP_CAMERA_BODY_SIZE. With no linked inputs it
                    // is just the camera body.
                    bodyLen = (uint)(((Camera)unit).m_lstLinkedAlarmInUID.Count * VnpManager.VNP_ALARM_IN_ELEMENT_SIZE
                        + VnpManager.VNP_CAMERA_BODY_SIZE);

                    break;
                case UNIT_TYPE.VIDEO_INPUT:
                    // Only the current codec's resolution table is counted, through
                    // GetVideoInfoSize. This is the same value MakeVideoWXML writes as
                    // video_info_size.
                    bodyLen = (UInt32)(GetVideoInfoSize(((Video)unit).m_VideoGetInfo, ((Video)unit).m_nUnitCap)
                        + VnpManager.VNP_VIDEO_BODY_SIZE);
                    break;
                case UNIT_TYPE.ALARM_IN:
                    bodyLen = (uint)VnpManager.VNP_ALARM_IN_BODY_SIZE;
                    break;
                case UNIT_TYPE.SPEAKER:
                    bodyLen = (uint)VnpManager.VNP_SPEAKER_BODY_SIZE;
                    break;
                case UNIT_TYPE.SCHEDULE:
                    bodyLen = (uint)VnpManager.VNP_SCHEDULE_BODY_SIZE;
                    // This uses the same exclusion rule as cameras. EXCLUDE_SCHEDULE_LINE_LIST or
                    // a CHANGED event leave only the schedule body, matching MakeScheduleWXML,
                    // which drops its SCHEDULE_LINE nodes for that request type.
                    if (mode == BASE_OBJ_TYPE.REQ_RES
                        && reqType == REQ_TYPE.EXCLUDE_SCHEDULE_LINE_LIST)
                        break;
                    else if (mode == BASE_OBJ_TYPE.EVENT && evtType == EVENT_TYPE.CHANGED)
                        break;

                    ScheduleRecord sch_record = (ScheduleRecord)unit;
                    int nLineCount = 0;
                    int li = 0;
                    // Sums the line counts of every slot from index 0 to SCHEDULE_INDEX.MAX - 1.
                    // The do-while reads slot 0 before testing, so the array must hold at least
                    // MAX lists. Example: 2 lines in one slot and 1 in another give nLineCount 3,
                    // so the length is 3 * VNP_SCHEDULE_LINE_ELEMENT_SIZE +
                    // VNP_SCHEDULE_BODY_SIZE.
                    do
                    {
                        nLineCount += sch_record.m_aScheduleLineList[li].Count;
                        li++;
                    } while (li < (int)SCHEDULE_INDEX.MAX);

                    bodyLen = (uint)(nLineCount * VnpManager.VNP_SCHEDULE_LINE_ELEMENT_SIZE
                        + VnpManager.VNP_SCHEDULE_BODY_SIZE);
                    break;
                case UNIT_TYPE.CAMERA_SP_DIR:
                    break;
                case UNIT_TYPE.CAMERA_SP_MODEL:
                    break;
                case UNIT_TYPE.SENSOR:
                    bodyLen = (uint)VnpManager.VNP_SCHEDULE_BODY_SIZE;
                    break;
                case UNIT_TYPE.USER_GROUP:
                    bodyLen = (uint)VnpManager.VNP_USER_GROUP_BODY_SIZE;
                    break;
                case UNIT_TYPE.STORAGE_SERVER:
                    StorageServer vnp_storage = ((StorageServer)unit);
                    bodyLen = (uint)VnpManager.VNP_STORAGE_BODY_SIZE;
                    // Only NORMAL-mode servers carry the device path list, the vendor list and the
                    // event-sound block. These are the same three sections MakeStorageWXML adds
                    // only in NORMAL mode.
                    if (vnp_storage.m_nServerMode == SERVER_MODE.NORMAL)
                    {
                        // Example: 2 device IDs and 3 vendors give 2 * VENDOR_SP_PATH_LENGTH +
                        // VNP_STORAGE_BODY_SIZE, then + 3 * VNP_VENDOR_BODY_SIZE, then +
                        // VNP_EVENT_SOUND_BODY_SIZE. This assignment replaces the base value set
                        // above, which is why VNP_STORAGE_BODY_SIZE appears inside it again.
                        bodyLen = (uint)(vnp_storage.m_regInfo.m_lstDeviceID.Count
                                    * VnpManager.VENDOR_SP_PATH_LENGTH
                                + VnpManager.VNP_STORAGE_BODY_SIZE);

                        bodyLen = (uint)(vnp_storage.m_regInfo.m_lstVendor.Count * VnpManager.VNP_VENDOR_BODY_SIZE) + bodyLen;
                        bodyLen = bodyLen + VnpManager.VNP_EVENT_SOUND_BODY_SIZE;
                    }

                    // Counts one disk block per disk that is both LOCAL and FORMAT_COMPLETE.
                    // MakeDiskListWXML applies the same filter, so the size and the emitted
                    // DISK_INFO nodes stay in step.
                    for (int di = 0; di < vnp_storage.m_lstDiskInfo.Count; di++)
                    {
                        if (vnp_storage.m_lstDiskInfo[di].m_nDriveType == DRIVE_TYPE.LOCAL
                            && vnp_storage.m_lstDiskInfo[di].m_nFormatStatus == FORMAT_STATUS.FORMAT_COMPLETE)
                            bodyLen = bodyLen + VnpManager.VNP_DISK_INFO_BODY_SIZE;
                    }

                    // Every storage server, in any mode, ends with these seven fixed-size
                    // sections. They match the record, network, DDNS, system-setting,
                    // backup-common, remote-backup-common and NTP nodes that MakeStorageWXML
                    // always writes.
                    bodyLen += VnpManager.VNP_RECORD_INFO_BODY_SIZE
                            + VnpManager.VNP_NETWORK_INFO_BODY_SIZE
                            + VnpManager.VNP_DDNS_INFO_BODY_SIZE
                            + VnpManager.VNP_SYSTEM_SETTING_BODY_SIZE  
                            + VnpManager.VNP_BACKUP_COMMON_BODY_SIZE
                            + VnpManager.VNP_SCHEDULE_REMOTE_BACKUP_COMMON_BODY_SIZE // nRM start
                            + VnpManager.VNP_NTP_BODY_SIZE;
                        break;
                case UNIT_TYPE.DEVICE_SP_DIR:
                case UNIT_TYPE.VENDOR:
                    bodyLen = (uint)(VnpManager.VNP_DEVICE_SP_DIR_BODY_SIZE);
                    break;
                case UNIT_TYPE.EMAIL:
                    bodyLen = (uint)VnpManager.VNP_EMAIL_BODY_SIZE;
                    // Email follows the same exclusion rule, keyed on EXCLUDE_EMAIL_LIST.
                    // MakeEmailWXML drops its receiver, CC and camera nodes for that request type
                    // too.
                    if (mode == BASE_OBJ_TYPE.REQ_RES
                        && reqType == REQ_TYPE.EXCLUDE_EMAIL_LIST)
                        break;
                    else if (mode == BASE_OBJ_TYPE.EVENT && evtType == EVENT_TYPE.CHANGED)
                        break;

                    Email vnp_email = (Email)unit;
                    // Receivers and CCs each cost one fixed address length. Example: 2 receivers
                    // and 1 CC give 3 * VNP_EMAIL_ADDRESS_LENGTH + VNP_EMAIL_BODY_SIZE before
                    // cameras are added.
                    bodyLen = (uint)(vnp_email.m_lstReceiver.Count * VnpManager.VNP_EMAIL_ADDRESS_LENGTH
                                + VnpManager.VNP_EMAIL_BODY_SIZE);
                    bodyLen = (uint)(vnp_email.m_lstCC.Count * VnpManager.VNP_EMAIL_ADDRESS_LENGTH) + bodyLen;

                    // Each attached camera adds its own body plus one alarm element per email
                    // alarm input. A camera with 2 such inputs adds VNP_EMAIL_CAMERA_BODY_SIZE + 2
                    // * VNP_ALARM_IN_ELEMENT_SIZE.
                    foreach (Camera c in vnp_email.m_lstCamera)
                    {
                        bodyLen = (uint)(c.m_lstEmailAlarmInUID.Count * VnpManager.VNP_ALARM_IN_ELEMENT_SIZE)
                            + bodyLen + VnpManager.VNP_EMAIL_CAMERA_BODY_SIZE;
                    }
                    break;
                case UNIT_TYPE.BACKUP:
                case UNIT_TYPE.BACKUP_SCHEDULE:
                    bodyLen = VnpManager.VNP_BACKUP_SCHEDULE_BODY_SIZE;
                    break;
                case UNIT_TYPE.USER_GROUP_ALARM:
                    bodyLen = VnpManager.VNP_USER_GROUP_ALARM_BODY_SIZE;
                    break;
                case UNIT_TYPE.SCHEDULE_REMOTE_BACKUP:
                    bodyLen = VnpManager.VNP_SCHEDULE_REMOTE_BACKUP_BODY_SIZE;
                    if (mode == BASE_OBJ_TYPE.REQ_RES && reqType == REQ_TYPE.EXCLUDE_SCHEDULE_LINE_LIST)
                        break;
                    else if (mode == BASE_OBJ_TYPE.EVENT && evtType == EVENT_TYPE.CHANGED)
                        break;

                    ScheduleRemoteBackup sch_backup_cal_record = (ScheduleRemoteBackup)unit;
                    int nCalLineCount = 0;
                    int nCalLi = 0;
                    // Remote-backup schedules sum their line lists like ordinary schedules, but up
                    // to SCHEDULE_INDEX.MAX_CAL, so their array must hold that many lists. The
                    // do-while again reads slot 0 before checking the bound.
                    do
                    {
                        nCalLineCount += sch_backup_cal_record.m_aScheduleLineList[nCalLi].Count;
                        nCalLi++;
                    } while (nCalLi < (int)SCHEDULE_INDEX.MAX_CAL);

                    bodyLen = (uint)(nCalLineCount * VnpManager.VNP_SCHEDULE_LINE_ELEMENT_SIZE
                        + VnpManager.VNP_SCHEDULE_REMOTE_BACKUP_BODY_SIZE);
                    break;
                // Unrecognized types fall through with bodyLen still 0, so callers get a zero body
                // length rather than an error.
                default:
                    break;
            }
            
            return bodyLen;
        }

        /// <summary>
        /// Maps a request type to the VNP command byte. Only cases with an explicit assignment
        /// produce a command, and every other listed case or unlisted value returns 0. DELETE and
        /// DELETE_FORCE both map to PM_DELETE, and the master shutdown and reboot requests map to
        /// the JINI variants.
        /// </summary>
        private byte GetCommand(REQ_TYPE reqType)
        {
            byte command = 0;

            switch (reqType)
            {
                case REQ_TYPE.CREATE:
                    command = VnpManager.PM_CREATE;
                    break;
                case REQ_TYPE.UPDATE:
                    command = VnpManager.PM_UPDATE;
                    break;
                case REQ_TYPE.DELETE:
                    command = VnpManager.PM_DELETE;
                    break;
                case REQ_TYPE.GET:
                    command = VnpManager.PM_GET;
                    break;
                case REQ_TYPE.EXCLUDE_CAMERA_LIST:
                    break;
                case REQ_TYPE.EXCLUDE_ALARM_LIST:
                    break;
                case REQ_TYPE.EXCLUDE_UNIT_LIST:
                    break;
                case REQ_TYPE.DELETE_FORCE:
                    command = VnpManager.PM_DELETE;
                    break;
                case REQ_TYPE.BROADCASTING:
                    break;
                case REQ_TYPE.EXCLUDE_CHILD_IFNO:
                    command = VnpManager.PM_CONFIGURE;
                    break;
                case REQ_TYPE.EXCLUDE_SCHEDULE_LINE_LIST:
                    break;
                case REQ_TYPE.REBOOT:
                    command = VnpManager.PM_REBOOT;
                    break;
                case REQ_TYPE.SHUT_DOWN:
                    command = VnpManager.PM_SHUT_DOWN;
                    break;
                case REQ_TYPE.CALC_ALL_AVAILABLE:
                    break;
                case REQ_TYPE.EXCLUDE_USER_GROUP_INFO:
                    break;
                case REQ_TYPE.EXCLUDE_LIST:
                    break;
                case REQ_TYPE.EXCLUDE_EMPTY_LIST:
                    break;
                case REQ_TYPE.VIDEO_STATISTICS:
                    break;
                case REQ_TYPE.NORMAL_SIZE:
                    break;
                case REQ_TYPE.HISTORY:
                    break;
                case REQ_TYPE.BACKUP_RESTORE:
                    break;
                case REQ_TYPE.SEARCH_IP_CAMERA:
                    break;
                case REQ_TYPE.EXCLUDE_ACTIVATED_CAMERA_LIST:
                    command = VnpManager.PM_CALC;
                    break;
                case REQ_TYPE.EXCLUDE_EMAIL_LIST:
                    break;
                case REQ_TYPE.AUTO_REG_NIW_SERVER:
                    break;
                case REQ_TYPE.SEARCH_IP_DEVICE:
                    break;
                case REQ_TYPE.EXCLUDE_CAMERA_ALARM_LIST:
                    break;
                case REQ_TYPE.SAVE_IP_CAMERA:
                    break;
                case REQ_TYPE.DELETE_CAMERA:
                    break;
                case REQ_TYPE.SEARCH_TIME_SERVER:
                    break;
                case REQ_TYPE.DELETE_DB:
                    break;
                case REQ_TYPE.SHUT_DOWN_MASTER:
                    command = VnpManager.PM_SHUTDOWN_JINI;
                    break;
                case REQ_TYPE.LOGIN:
                    command = VnpManager.PM_CONNECTION;
                    break;
                case REQ_TYPE.CHECK_MIGRATE_DB:
                    break;
                case REQ_TYPE.BACKUP_EXPORT:
                    break;
                case REQ_TYPE.REBOOT_MASTER:
                    command = VnpManager.PM_REBOOT_JINI;
                    break;
                case REQ_TYPE.EXCLUDE_DISK_LIST:
                    break;
                case REQ_TYPE.EXCLUDE_BAD_SECTOR:
                    break;
                case REQ_TYPE.BLOCK_CHECK_DISK:
                    break;
                case REQ_TYPE.READ_ONLY_USER_LIST:
                    break;
                case REQ_TYPE.UPDATE_RETURN_ID:
                    break;
                case REQ_TYPE.UPDATE_JSON:
                    command = VnpManager.PM_UPDATE_JSON;
                    break;
                case REQ_TYPE.CREATE_UPDATE:
                    command = VnpManager.PM_CREATE_UPDATE;
                    break;
                case REQ_TYPE.DELETE_SINGLE_BY_COUNT:
                    command = VnpManager.PM_DELETE_BY_COUNT;
                    break;
                case REQ_TYPE.PRE_REC_START_ACTIVATE:
                    command = VnpManager.PM_PRE_REC_START_ACTIVATE;
                    break;
                case REQ_TYPE.PRE_REC_STOP_DEACTIVATE:
                    command = VnpManager.PM_PRE_REC_STOP_DEACTIVATE;
                    break;
                case REQ_TYPE.VIDEO_RELAY_START:
                    break;
                case REQ_TYPE.VIDEO_RELAY_STOP:
                    break;
                default:
                    break;
            }

            return command;
        }

        /// <summary>
        /// Writes source into a fixed len-byte native buffer, encoded with Encoding.Default, and
        /// keeps the last byte for a terminating zero. The string is first cut to len - 1
        /// characters. It is then cut again by as many characters as its encoded form still has
        /// bytes beyond len - 1. All len bytes are always written.
        /// </summary>
        unsafe private void ConvertStringToChar(string source, byte* target, int len)
        {
            if (source.Length > len - 1)//last char is '\0'
            {
                source = source.Substring(0, len - 1);
            }

            byte[] temp;
            int realsize = Encoding.Default.GetByteCount(source);
            // Example: len 10 and a 9-character string encoding to 11 bytes (two double-byte
            // characters) is 2 bytes over. The Substring therefore keeps 10 - 11 + 9 - 1 = 7
            // characters.
            if (realsize > len - 1)//last char is '\0'
            {
                source = source.Substring(0, len - realsize + source.Length - 1);//double byte code workaround
            }
            // A new byte array starts zero-filled, so after the encoded bytes are copied in, the
            // remainder, including the final byte, is zero. Copying all len bytes to target
            // therefore also clears whatever the native buffer held before.
            temp = new Byte[len];
            Buffer.BlockCopy(Encoding.Default.GetBytes(source), 0, temp, 0, Encoding.Default.GetByteCount(source));
            IntPtr tempPtr = (IntPtr)target;
            Marshal.Copy(temp, 0, tempPtr, len);
        }

        /// <summary>
        /// Translates a model unit type into the VNP object-type byte. Types without a case fall
        /// back to their own enum value cast to byte, so a new UNIT_TYPE is sent with its raw
        /// number unless a case is added here. VIDEO and VIDEO_INPUT both map to PT_VIDEO.
        /// </summary>
        private byte GetVNPObjType(UNIT_TYPE unitType)
        {
            switch (unitType)
            {
                case UNIT_TYPE.NVR:
                    return (byte)VnpManager.PT_DEVICE_MASTER;
                case UNIT_TYPE.STORAGE:
                    return (byte)VnpManager.PT_DEVICE_STORAGE;
                case UNIT_TYPE.DEVICE:
                    return (byte)VnpManager.PT_DEVICE_CAMERA;
                case UNIT_TYPE.CAMERA:
                    return (byte)VnpManager.PT_CAMERA;
                case UNIT_TYPE.SCHEDULE:
                    return (byte)VnpManager.PT_SCHEDULE;
                case UNIT_TYPE.USER_GROUP:
                    return (byte)VnpManager.PT_USER_GROUP;
                case UNIT_TYPE.STORAGE_SERVER:
                    return (byte)VnpManager.PT_STORAGE_SERVER;
                case UNIT_TYPE.SENSOR:
                    return (byte)VnpManager.PT_SENSOR;
                case UNIT_TYPE.VIDEO:
                case UNIT_TYPE.VIDEO_INPUT:
                    return (byte)VnpManager.PT_VIDEO;
                case UNIT_TYPE.EMAIL:
                    return (byte)VnpManager.PT_EMAIL;
                case UNIT_TYPE.HOLIDAY:
                    return (byte)VnpManager.PT_HOLIDAY;
                case UNIT_TYPE.DEVICE_SP_DIR:
                    return (byte)VnpManager.PT_DEVICE_SP_DIR;
                case UNIT_TYPE.ALARM_IN:
                    return (byte)VnpManager.PT_ALARM_IN;
                case UNIT_TYPE.SPEAKER:
                    return (byte)VnpManager.PT_SPEAKER;
                case UNIT_TYPE.BACKUP_SCHEDULE:
                    return (byte)VnpManager.PT_BACKUP_SCHEDULE;
                case UNIT_TYPE.USER_GROUP_ALARM:
                    return (byte)VnpManager.PT_USER_GROUP_ALARM;
                case UNIT_TYPE.SCHEDULE_REMOTE_BACKUP:
                    return (byte)VnpManager.PT_BACKUP_SCHEDULE_REMOTE;
                case UNIT_TYPE.CAMERA_EVENT_SOUND_FILE:
                    return (byte)VnpManager.PT_EVENT_SOUND_FILE;
                case UNIT_TYPE.DISK_INFO:
                    return (byte)VnpManager.PT_DISK_INFO;
                case UNIT_TYPE.RECORD_INFO:
                    return (byte)VnpManager.PT_RECORD_INFO;
                case UNIT_TYPE.NETWORK_INFO:
                    return (byte)VnpManager.PT_NETWORK_INFO;
                case UNIT_TYPE.DDNS_INFO:
                    return (byte)VnpManager.PT_DDNS_INFO;
                case UNIT_TYPE.SYSTEM_SETTING:
                    return (byte)VnpManager.PT_SYSTEM_SETTING;
                case UNIT_TYPE.VENDOR:
                    return (byte)VnpManager.PT_VENDOR;
                case UNIT_TYPE.CAMERA_ACTIVATE:
                    return (byte)VnpManager.PT_CAMERA_ACTIVATE;
                case UNIT_TYPE.SCHEDULE_LINE:
                    return (byte)VnpManager.PT_SCHEDULE_LINE;
                case UNIT_TYPE.EVENT_SOUND:
                    return (byte)VnpManager.PT_EVENT_SOUND;
                case UNIT_TYPE.BACKUP_COMMON:
                    return (byte)VnpManager.PT_BACKUP_COMMON;
                case UNIT_TYPE.RECEIVER:
                    return (byte)VnpManager.PT_RECEIVER;
                case UNIT_TYPE.CC:
                    return (byte)VnpManager.PT_CC;
                case UNIT_TYPE.NTP:
                    return (byte)VnpManager.PT_NTP;
                case UNIT_TYPE.CAMERA_RECV_BITRATE_INFO:
                    return (byte)VnpManager.PT_DISK_CAMERA_RECV_BITRATE;
                case UNIT_TYPE.CAMERA_REC_EXP_HOUR_INFO:
                    return (byte)VnpManager.PT_DISK_CAMERA_REC_EXP_HOUR;
                default:
                    break;
            }
            return (byte)unitType;
        }

        /// <summary>
        /// Only UPDATING, SYNCHRONIZING and COMP_SYNCHRONIZING are translated to VNP event codes.
        /// Every other event type is sent as its enum value cast to byte.
        /// </summary>
        private byte GetEventType(EVENT_TYPE evtType)
        {
            if (evtType == EVENT_TYPE.UPDATING)
                return (byte)VnpManager.PT_EVENT_UPDATING;
            else if (evtType == EVENT_TYPE.SYNCHRONIZING)
                return (byte)VnpManager.PT_EVENT_SYNC;
            else if (evtType == EVENT_TYPE.COMP_SYNCHRONIZING)
                return (byte)VnpManager.PT_EVENT_COMPLETED_SYNC;
            else
                return (byte)evtType;
        }

        /// <summary>
        /// IPv4 maps to 0 and IPv6 to 1. Any other protocol value also yields 0, the same as IPv4.
        /// </summary>
        private byte GetProtocolType(NIW_PROTOCOL_TYPE protocol)
        {
            if (protocol == NIW_PROTOCOL_TYPE.NIW_PROTOCOL_IPv4)
                return 0;
            else if (protocol == NIW_PROTOCOL_TYPE.NIW_PROTOCOL_IPv6)
                return 1;
            else//no support
                return 0;
        }

        /// <summary>
        /// Sizes the codec part of a video body. m_nCurrentCodecID is 1-based, so ID 2 reads
        /// m_lstCodecInfo[1]; if that codec has 4 resolutions, the size is 4 * VNP_RESOLUTION_SIZE
        /// + VNP_CODEC_INFO_SIZE. An empty codec list, ID 0, or an ID above the list count leaves
        /// just VNP_CODEC_INFO_SIZE. MakeVideoInfoListWXML applies the same bounds before emitting
        /// a CODEC_INFO node.
        /// </summary>
        private uint GetVideoInfoSize(VideoGetInfo videoGetInfo, UNIT_CAP unitCap)
        {
            uint ret = (uint)VnpManager.VNP_CODEC_INFO_SIZE;

            if (videoGetInfo.m_lstCodecInfo.Count > 0)
            {
                uint currentCodecID = videoGetInfo.m_nCurrentCodecID;
                if (currentCodecID > 0 && currentCodecID <= videoGetInfo.m_lstCodecInfo.Count)
                {
                    ret = videoGetInfo.m_lstCodecInfo[(int)(currentCodecID - 1)].m_nResolutionCount
                        * (uint)VnpManager.VNP_RESOLUTION_SIZE + (uint)VnpManager.VNP_CODEC_INFO_SIZE;
                }
            }
            
            return ret;
        }

        /// <summary>
        /// Returns true when cameraUID is in the current user's authorized list. The default admin
        /// UID always gets true. A camera missing from the admin's list is only reported to the
        /// error log, so admin output never carries the unauthorized flag from this check.
        /// </summary>
        private bool IsAuthCamera(uint cameraUID)
        {
            bool result = false;
            foreach (uint c in m_currentUser.m_lstAuthCameraUID)
            {
                if (c == cameraUID)
                {
                    result = true;
                    break;
                }
            }

            if (m_currentUser.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_UID && result == false)
            {
                string debug = string.Format("■■■■ ResponseManager::IsAuthCamera admin not all auth cam!!! cameraUID [{0}]",
                    cameraUID);
                NVRUtil.OutputDebugString(LogLevel.IS_ERR, this, debug);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Sets bit 0x0400 in the native camera struct's flags and leaves all other bits unchanged.
        /// SetUnAuthStatusToCamera adds the same bit to status values written as XML.
        /// </summary>
        unsafe private void SetUnAuthCamera(vnp_camera_tag* vnp_camera)
        {
            vnp_camera->m_nFlags = (UInt16)(vnp_camera->m_nFlags | 0x0400);
        }

        /// <summary>
        /// Returns the status with bit 0x0400 added, except for the default admin. For the admin
        /// the status is returned unchanged and an error is logged. The cast to UInt16 keeps only
        /// the low 16 bits of cameraStatus.
        /// </summary>
        private UInt16 SetUnAuthStatusToCamera(int cameraStatus)
        {
            if (m_currentUser.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_UID)
            {
                string debug = string.Format("■■■■ ResponseManager::SetUnAuthStatusToCamera admin not all auth cam!!!");
                NVRUtil.OutputDebugString(LogLevel.IS_ERR, this, debug);
            }
            else
            {
                cameraStatus = cameraStatus | 0x0400;
            }

            return (UInt16)cameraStatus;
        }

        /// <summary>
        /// Recomputes a schedule's ERROR_UNAUTH bit for the current user and changes
        /// schedule.m_nStatus in place. The bit is cleared first, so a schedule flagged for an
        /// earlier user is judged again from scratch.
        /// </summary>
        private void SetAuthSchedule(ScheduleRecord schedule)
        {
            schedule.m_nStatus = schedule.m_nStatus & (~(int)UNIT_STATUS.ERROR_UNAUTH);

            // A schedule listing more cameras than the user is authorized for is flagged straight
            // away, without the per-camera scan.
            if (schedule.m_lstCameraUID.Count > m_currentUser.m_lstAuthCameraUID.Count)
            {
                schedule.m_nStatus = schedule.m_nStatus | (int)UNIT_STATUS.ERROR_UNAUTH;
            }
            else
            {
                // Otherwise each schedule camera is looked up in the authorized list, and the
                // first miss sets ERROR_UNAUTH and stops. Unlike IsAuthCamera, there is no admin
                // exception here. Example: schedule {5, 7} against authorized {5, 6, 9}: 5 is
                // found, 7 is not, so the flag is set.
                foreach (uint uid in schedule.m_lstCameraUID)
                {
                    bool is_find = false;
                    foreach (uint auth_uid in m_currentUser.m_lstAuthCameraUID)
                    {
                        if (uid == auth_uid)
                        {
                            is_find = true;
                            break;
                        }
                    }
                    if (is_find == false)
                    {
                        schedule.m_nStatus = schedule.m_nStatus
                            | (int)UNIT_STATUS.ERROR_UNAUTH;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the RES_LOGIN reply. m_lstData[0] must be the logged-in User. Index 1, when
        /// present, is the NIWTimeZoneInfo read by MakeTimeZoneWXML, and index 2, when present, is
        /// the ModelCap. Freshly constructed defaults are used when the list is shorter.
        /// </summary>
        unsafe private byte[] ConvertLoginObjToWXMLPacket(RequestObj reqObj)
        {
            User user = (User)reqObj.m_lstData[0];
            bool dst_bool = true;

            XMLHelper xmlHelper = new XMLHelper("RES_LOGIN");
            {
                xmlHelper.SetAttribute("id", user.m_strName);
                xmlHelper.SetAttribute("func_permission", (int)user.m_nFuncPermission);
            }
            // _tzset makes the C runtime reread its time-zone settings before _time64 and the
            // _timezone and _daylight variables are read. _time64 with a null pointer returns the
            // current time in seconds since the Unix epoch.
            NativeMethod._tzset();
            long dwCurrentTime = NativeMethod._time64(IntPtr.Zero);
            xmlHelper.SetAttribute("cur_time", (int)dwCurrentTime);
            {
                // _timezone holds UTC minus local standard time in seconds, positive west of UTC.
                // For a zone one hour east of UTC it reads -3600.
                xmlHelper.SetAttribute("timezone", Marshal.ReadInt32(NativeMethod.__p__timezone()));
                // Clearing the .NET time-zone cache makes TimeZoneInfo.Local reflect the current
                // system setting. is_daylight is 1 only when .NET reports daylight saving in
                // effect now and the runtime's _daylight flag is exactly 1; either one alone gives
                // 0.
                System.TimeZoneInfo.ClearCachedData();
                xmlHelper.SetAttribute("is_daylight", ((System.TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now) == dst_bool)
                    && (Marshal.ReadInt32(NativeMethod.__p__daylight()) == 1)) ? 1 : 0); 
                xmlHelper.SetAttribute("max_camera_count", user.m_nMaxCamera);
                xmlHelper.SetAttribute("uid", user.m_nUID);
            }
            // The model capability count is written as a root attribute before any child node is
            // appended. The children then follow in a fixed order: MAC nodes, TIMEZONE, model
            // capability, then user group.
            ModelCap mc = (reqObj.m_lstData.Count > 2) ? (ModelCap)reqObj.m_lstData[2] : new ModelCap();
            xmlHelper.SetAttribute("model_cap_count", mc.m_dicModelCap.Count);
            MakeUserMACAddrWXML(xmlHelper, user);
            MakeTimeZoneWXML(xmlHelper, reqObj);
            MakeModelCapWXML(xmlHelper, mc);
            MakeLoginUserGroupListWXML(xmlHelper, reqObj); 

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// Emits one MAC node per address of the user, in list order. An empty list adds nothing.
        /// </summary>
        private void MakeUserMACAddrWXML(XMLHelper xmlhelper, User user)
        {
            for (int li = 0; li < user.m_lstMACAddress.Count; li++)
            {
                xmlhelper.BeginNode("MAC");
                {
                    xmlhelper.SetAttribute("mac_addr", user.m_lstMACAddress[li]);
                }
                xmlhelper.EndNode();
            }
        }

        private void MakeTimeZoneWXML(XMLHelper xmlhelper, RequestObj reqObj)
        {
            // When the request carries no second data item, a freshly constructed NIWTimeZoneInfo
            // supplies all eleven values written to the TIMEZONE node.
            NIWTimeZoneInfo timeInfo = (reqObj.m_lstData.Count > 1) ? (NIWTimeZoneInfo)reqObj.m_lstData[1] : new NIWTimeZoneInfo();

            xmlhelper.BeginNode("TIMEZONE");
            {
                xmlhelper.SetAttribute("bias", timeInfo.m_Bias);
                xmlhelper.SetAttribute("standard_month", timeInfo.m_StandardMonth);
                xmlhelper.SetAttribute("standard_dayOfweek", timeInfo.m_StandardDayOfweek);
                xmlhelper.SetAttribute("standard_day", timeInfo.m_StandardDay);
                xmlhelper.SetAttribute("standard_hour", timeInfo.m_StandardHour);
                xmlhelper.SetAttribute("standard_bias", timeInfo.m_StandardBias);
                xmlhelper.SetAttribute("daylight_month", timeInfo.m_DaylightMonth);
                xmlhelper.SetAttribute("daylight_dayOfweek", timeInfo.m_DaylightDayOfweek);
                xmlhelper.SetAttribute("daylight_day", timeInfo.m_DaylightDay);
                xmlhelper.SetAttribute("daylight_hour", timeInfo.m_DaylightHour);
                xmlhelper.SetAttribute("daylight_bias", timeInfo.m_DaylightBias);
            }
            xmlhelper.EndNode();
        }


        /// <summary>
        /// The DISK_INFO_LIST root holds the filtered disk nodes, followed by one
        /// CAMERA_RECV_BITRATE_INFO node per activated camera with a nonzero bitrate. m_lstData[0]
        /// must be the StorageServer.
        /// </summary>
        private byte[] ConvertDiskListToWXMLPacket(RequestObj reqObj) // for disk list calc
        {
            StorageServer storage = (StorageServer)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("DISK_INFO_LIST");
            MakeDiskListWXML(xmlHelper, storage);
            MakeCameraRecvBitrateListWXML(xmlHelper, storage);

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// The CAMERA_REC_EXP_HOUR_INFO_LIST root gets one child per activated camera slot that has
        /// both a nonzero UID and a nonzero expected record hour.
        /// </summary>
        private byte[] ConvertCameraRecHourListToWXMLPacket(RequestObj reqObj)
        {
            StorageServer storage = (StorageServer)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("CAMERA_REC_EXP_HOUR_INFO_LIST");
            MakeCameraRecHourListWXML(xmlHelper, storage);

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// The NVR root carries the base unit attributes and basic storage attributes directly,
        /// with ADDRESS and ACTIVATE_CAMERA children. It has none of the disk, record or network
        /// sections.
        /// </summary>
        private byte[] ConvertStorageBasicToWXMLPacket(RequestObj reqObj)
        {
            StorageServer storage = (StorageServer)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("NVR");
            AddBaseUnitAttribute(xmlHelper, storage);
            MakeStorageBasicWXML(xmlHelper, storage);

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// Wraps a single DiskInfo in an NVR root. Unlike MakeDiskListWXML, there is no LOCAL or
        /// FORMAT_COMPLETE filter, so any disk passed in is emitted.
        /// </summary>
        private byte[] ConvertStorageDiskAllocToWXMLPacket(RequestObj reqObj)
        {
            DiskInfo disk = (DiskInfo)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("NVR");
            MakeDiskInfoWXML(xmlHelper, disk);

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// This and the network, DDNS and backup-common wrappers take the section from m_lstData[0]
        /// and the storage UID from reqObj.m_nStorageUID. That UID becomes the section's uid and
        /// parent_p_uid.
        /// </summary>
        private byte[] ConvertStorageRecordToWXMLPacket(RequestObj reqObj)
        {
            RecordInfo recordInfo = (RecordInfo)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("NVR");
            MakeRecordInfoWXML(xmlHelper, recordInfo, (int)reqObj.m_nStorageUID);

            return xmlHelper.XmlToArray();
        }

        private byte[] ConvertStorageNetworkToWXMLPacket(RequestObj reqObj)
        {
            StorageServer storage = (StorageServer)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("NVR");
            MakeNetworkInfoWXML(xmlHelper, storage.m_NetworkInfo, (int)reqObj.m_nStorageUID);

            return xmlHelper.XmlToArray();
        }

        private byte[] ConvertStorageDDNSToWXMLPacket(RequestObj reqObj)
        {
            DDNSInfo ddnsInfo = (DDNSInfo)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("NVR");
            MakeDDNSInfoWXML(xmlHelper, ddnsInfo, (int)reqObj.m_nStorageUID);

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// Unlike the record, network, DDNS and backup wrappers, this one takes the storage UID
        /// from the StorageServer itself rather than from reqObj.m_nStorageUID.
        /// MakeSystemSettingInfoWXML also rewrites the Windows logon fields of storage.m_SystemCfg.
        /// </summary>
        private byte[] ConvertSystemSettingToWXMLPacket(RequestObj reqObj)
        {
            StorageServer storage = (StorageServer)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("NVR");
            MakeSystemSettingInfoWXML(xmlHelper, storage.m_SystemCfg, (int)storage.m_nUID );

            return xmlHelper.XmlToArray();
        }

        private byte[] ConvertBackupCommonToWXMLPacket(RequestObj reqObj)
        {
            BackupInfo backupInfo = (BackupInfo)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("NVR");
            MakeBackupCommonInfoWXML(xmlHelper, backupInfo, (int)reqObj.m_nStorageUID);

            return xmlHelper.XmlToArray();
        }

        private byte[] ConvertEventSoundToWXMLPacket(RequestObj reqObj)
        {
            StorageServer storage= (StorageServer)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("NVR");
            MakeEventSoundInfoWXML(xmlHelper, storage);

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// Iterates every item of m_lstData, all of which must be Unit instances. Storage servers
        /// become nested NVR nodes with base and basic attributes. Anything else is serialized by
        /// ConvertUnitToWXML together with the request's command.
        /// </summary>
        private byte[] ConvertActivateUnitsToWXMLPacket(RequestObj reqObj)
        {
            XMLHelper xmlHelper = new XMLHelper("CAMERA_ACTIVATE");

            foreach (Unit unit in reqObj.m_lstData)
            {
                if (unit.m_nType == UNIT_TYPE.STORAGE_SERVER)
                {
                    xmlHelper.BeginNode("NVR");
                    AddBaseUnitAttribute(xmlHelper, (StorageServer)unit);
                    MakeStorageBasicWXML(xmlHelper, (StorageServer)unit);
                    xmlHelper.EndNode();
                }
                else//camera
                {
                    ConvertUnitToWXML(xmlHelper, unit, reqObj.m_nCommand);
                }
            }

            return xmlHelper.XmlToArray();
        }

        private byte[] ConvertNTPToWXMLPacket(RequestObj reqObj)
        {
            StorageServer storage = (StorageServer)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("NVR");
            MakeNTPInfoWXML(xmlHelper, storage);

            return xmlHelper.XmlToArray();
        }

        private byte[] ConvertLogListToWXMLPacket(RequestObj reqObj)
        {
            XMLHelper xmlHelper = new XMLHelper("LOG_LIST");

            //log list base info 
            SystemLog sysLog = (SystemLog)reqObj.m_lstData[0];
            // m_lstData[0] must be the SystemLog describing the query, and the log entries follow
            // at indexes 1 through m_nParam, so the list must hold at least m_nParam + 1 items.
            // Example: m_nParam 3 writes log_count 3 and reads items 1, 2 and 3.
            MakeLogInfoWXML(xmlHelper, sysLog, reqObj.m_nParam);

            //log list
            for (int li = 1; li < reqObj.m_nParam + 1; li++)
            {
                Log log = (Log)reqObj.m_lstData[li];
                MakeLogItemWXML(xmlHelper, log);
            }
            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// The BACKUP_MANUAL root carries the range, format, device, path, size, progress and
        /// overlap attributes, followed by one CAMERA node per selected camera.
        /// </summary>
        private byte[] ConvertBackupCalcToWXMLPacket(RequestObj reqObj)
        {
            BackupManual backupManual = (BackupManual)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("BACKUP_MANUAL");
            MakeBackupManualWXML(xmlHelper, backupManual);

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// The BACKUP_MANUAL_RES root reports a size only for finished jobs; see the condition in
        /// MakeBackupManualResWXML.
        /// </summary>
        private byte[] ConvertBackupManualToWXMLPacket(RequestObj reqObj)
        {
            BackupManualResponse backupManualResponse = (BackupManualResponse)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("BACKUP_MANUAL_RES");
            MakeBackupManualResWXML(xmlHelper, backupManualResponse);

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// The CONFIG_EXPORT root describes the exported file. The file content itself is returned
        /// by ConvertCfgExportFileToPacket.
        /// </summary>
        private byte[] ConvertCfgExportToWXMLPacket(RequestObj reqObj)
        {
            CfgExport cfgExport = (CfgExport)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("CONFIG_EXPORT");
            MakeCfgExportWXML(xmlHelper, cfgExport);

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// Returns the raw bytes of the exported configuration file rather than XML. The buffer
        /// size comes from m_nFileSize, so a longer file is cut at that many bytes, and any part of
        /// the buffer not filled keeps zeros.
        /// </summary>
        private byte[] ConvertCfgExportFileToPacket(RequestObj reqObj)
        {
            CfgExport cfgExport = (CfgExport)reqObj.m_lstData[0];
            byte[] packet = new byte[cfgExport.m_nFileSize];

            FileStream file;
            file = File.OpenRead(cfgExport.m_strFileName2);
            if (file != null)
            {
                file.Read(packet, 0, (int)cfgExport.m_nFileSize);
                file.Close();
                // The file is deleted once read, so a second call for the same export finds no
                // file and File.OpenRead throws FileNotFoundException.
                File.Delete(cfgExport.m_strFileName2);
            }
            else
            {
                reqObj.m_nResCode = RES_CODE.INTERNAL_SERVER_ERROR;
            }
            return packet;
        }

        /// <summary>
        /// Returns an empty CONFIG_IMPORT root when m_lstData is empty. Otherwise the first item
        /// describes the import, and reqObj.m_nParam is written as its progress.
        /// </summary>
        private byte[] ConvertCfgImportToWXMLPacket(RequestObj reqObj)
        {
            XMLHelper xmlHelper = new XMLHelper("CONFIG_IMPORT");

            if (reqObj.m_lstData.Count > 0)
            {
                ConfgImport cfgImport = (ConfgImport)reqObj.m_lstData[0];
                MakeCfgImportWXML(xmlHelper, cfgImport, reqObj.m_nParam);
            }

            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// The TIMEZONE_INFO root carries the eleven time-zone fields directly as attributes. The
        /// login reply puts them on a nested TIMEZONE node instead.
        /// </summary>
        private byte[] ConvertTimeZoneInfoToWXMLPacket(RequestObj reqObj)
        {
            NIWTimeZoneInfo timeZone = (NIWTimeZoneInfo)reqObj.m_lstData[0];

            XMLHelper xmlHelper = new XMLHelper("TIMEZONE_INFO");
            MakeTimeZoneInfoWXML(xmlHelper, timeZone);
            return xmlHelper.XmlToArray();
        }

        /// <summary>
        /// These Convert...ToWXML helpers open one element named after the unit kind, let the
        /// matching Make...WXML method fill it, and close it. Each call therefore leaves the helper
        /// at the same nesting depth it found.
        /// </summary>
        private void ConvertRootToWXML(XMLHelper xmlhelper, Unit unit)
        {
            xmlhelper.BeginNode("UNIT");
            {
                AddBaseUnitAttribute(xmlhelper, unit);
            }
            xmlhelper.EndNode();
        }

        private void ConvertStorageToWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            xmlhelper.BeginNode("NVR");
            {
                MakeStorageWXML(xmlhelper, storage);
            }
            xmlhelper.EndNode();
        }

        private void ConvertDeviceToWXML(XMLHelper xmlhelper, Device device)
        {
            xmlhelper.BeginNode("DEVICE");
            {
                MakeDeviceWXML(xmlhelper, device);
            }
            xmlhelper.EndNode();
        }

        /// <summary>
        /// reqType is passed through so that MakeCameraWXML can drop the alarm nodes for
        /// EXCLUDE_ALARM_LIST.
        /// </summary>
        private void ConvertCameraToWXML(XMLHelper xmlhelper, Camera camera, REQ_TYPE reqType)
        {
            xmlhelper.BeginNode("CAMERA");
            {
                MakeCameraWXML(xmlhelper, camera, reqType);
            }
            xmlhelper.EndNode();
        }

        private void ConvertAlarmInToWXML(XMLHelper xmlhelper, AlarmIn alarmIn)
        {
            xmlhelper.BeginNode("ALARM_IN");
            {
                MakeAlarmInWXML(xmlhelper, alarmIn);
            }
            xmlhelper.EndNode();
        }

        private void ConvertVideoToWXML(XMLHelper xmlhelper, Video video)
        {
            xmlhelper.BeginNode("VIDEO");
            {
                MakeVideoWXML(xmlhelper, video);
            }
            xmlhelper.EndNode();
        }

        private void ConvertScheduleToWXML(XMLHelper xmlhelper, ScheduleRecord schedule, REQ_TYPE reqType)
        {
            xmlhelper.BeginNode("SCHEDULE");
            {
                MakeScheduleWXML(xmlhelper, schedule, reqType);
            }
            xmlhelper.EndNode();
        }

        private void ConvertHolidayToWXML(XMLHelper xmlhelper, Holiday holiday)
        {
            xmlhelper.BeginNode("HOLIDAY");
            {
                MakeHolidayWXML(xmlhelper, holiday);
            }
            xmlhelper.EndNode();
        }

        private void ConvertEmailToWXML(XMLHelper xmlhelper, Email email, REQ_TYPE reqType)
        {
            xmlhelper.BeginNode("EMAIL");
            {
                MakeEmailWXML(xmlhelper, email, reqType);
            }
            xmlhelper.EndNode();
        }

        private void ConvertBackupScheduleToWXML(XMLHelper xmlhelper, BackupSchedule backupSchedule)
        {
            xmlhelper.BeginNode("BACKUP_SCHEDULE");
            {
                MakeBackupScheduleWXML(xmlhelper, backupSchedule);
            }
            xmlhelper.EndNode();
        }

        private void ConvertUserGroupToWXML(XMLHelper xmlhelper, User ug, REQ_TYPE reqType)
        {
            xmlhelper.BeginNode("USER_GROUP");
            {
                MakeUserGroupWXML(xmlhelper, ug, reqType);
            }
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Writes the same content as MakeEventSoundFileWXML, but wraps it in its own
        /// EVENT_SOUND_FILE element.
        /// </summary>
        private void ConvertEventSoundFileToWXML(XMLHelper xmlhelper, EventSoundFile file)
        {
            xmlhelper.BeginNode("EVENT_SOUND_FILE");
            {
                AddBaseUnitAttribute(xmlhelper, file);
                xmlhelper.SetAttribute("file_name", file.m_strFileName);
            }
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Writes the storage identity attributes onto whichever node is open, so callers open and
        /// close the NVR element themselves. The port values come from the storage's network info.
        /// The ADDRESS and ACTIVATE_CAMERA children are appended last, after all attributes.
        /// </summary>
        private void MakeStorageBasicWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            xmlhelper.SetAttribute("oid", storage.m_byteOID);
            xmlhelper.SetAttribute("server_mode", (byte)storage.m_nServerMode);
            xmlhelper.SetAttribute("user_id", storage.m_strUserID);
            string password;
            string target = storage.m_strPassword;
            // The same encryption rule is repeated inline in the device, email and DDNS builders,
            // and GetPassword wraps it as a helper.
            if (m_nPasswordEncryted == 1)
            {
                password = Encrypt.EncryptString(target);
            }
            else
            {
                password = target;
            }
            xmlhelper.SetAttribute("password", password);
            xmlhelper.SetAttribute("storage_remote_port", storage.m_NetworkInfo.m_nStorageRemotePort);
            xmlhelper.SetAttribute("storage_control_port", storage.m_NetworkInfo.m_nStorageControlPort);
            xmlhelper.SetAttribute("storage_media_port", storage.m_NetworkInfo.m_nStorageMediaPort);
            xmlhelper.SetAttribute("version", storage.m_strVersion);
            xmlhelper.SetAttribute("model", storage.m_strModel);

            MakeStorageAddrWXML(xmlhelper, storage);
            MakeStorageActivatedCameraListWXML(xmlhelper, storage);
        }

        /// <summary>
        /// Assembles the full storage description in a fixed order. First come the base and basic
        /// attributes, then the NORMAL-only device path, vendor and event-sound sections, then the
        /// filtered disks. Last come the record, network, DDNS, system-setting, backup-common,
        /// remote-backup-common and NTP sections, all keyed by storage.m_nUID. GetBodyLength sizes
        /// the STORAGE_SERVER body from the same pieces.
        /// </summary>
        private void MakeStorageWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            AddBaseUnitAttribute(xmlhelper, storage);
            MakeStorageBasicWXML(xmlhelper, storage);
            if (storage.m_nServerMode == SERVER_MODE.NORMAL)
            {
                MakeStorageDeviceSPWXML(xmlhelper, storage);
                MakeStorageVendorWXML(xmlhelper, storage);
                MakeEventSoundInfoWXML(xmlhelper, storage);
            }
            MakeDiskListWXML(xmlhelper, storage);
            MakeRecordInfoWXML(xmlhelper, storage.m_RecordInfo, (int)storage.m_nUID);
            MakeNetworkInfoWXML(xmlhelper, storage.m_NetworkInfo, (int)storage.m_nUID);
            MakeDDNSInfoWXML(xmlhelper, storage.m_DDNSInfo, (int)storage.m_nUID);
            MakeSystemSettingInfoWXML(xmlhelper, storage.m_SystemCfg, (int)storage.m_nUID);
            MakeBackupCommonInfoWXML(xmlhelper, storage.m_BackupInfo, (int)storage.m_nUID);
            MakeStorageScheduleRemoteBackupCommonWXML(xmlhelper, storage);
            MakeNTPInfoWXML(xmlhelper, storage);
        }

        /// <summary>
        /// Writes one ADDRESS node per peer address, in list order, and traces each at level 99.
        /// </summary>
        private void MakeStorageAddrWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            for (int li = 0; li < storage.m_lstPeerAddress.Count; li++)
            {
                xmlhelper.BeginNode("ADDRESS");
                {
                    xmlhelper.SetAttribute("address", storage.m_lstPeerAddress[li]);
                }
                xmlhelper.EndNode();
                NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeStorageAddrWXML index[{0}] address[{1}]",
                    li, storage.m_lstPeerAddress[li]), m_nRegTraceLevel, 99);
            }
        }

        /// <summary>
        /// Always writes UnitSize.MAX_CHANNEL ACTIVATE_CAMERA nodes, one per channel slot,
        /// including empty slots with UID 0, so each slot keeps its position. m_arrActivatedCamUID
        /// must have at least MAX_CHANNEL entries.
        /// </summary>
        private void MakeStorageActivatedCameraListWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            for (int li = 0; li < UnitSize.MAX_CHANNEL; li++)
            {
                xmlhelper.BeginNode("ACTIVATE_CAMERA");
                {
                    xmlhelper.SetAttribute("camera_activate", storage.m_arrActivatedCamUID[li]);
                }
                xmlhelper.EndNode();
                NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeStorageActivatedCameraListWXML index[{0}] address[{1}]",
                    li, storage.m_arrActivatedCamUID[li]), m_nRegTraceLevel, 99);

                
                // Only nonzero UIDs are also sent to the detail-level debug output; empty slots
                // appear in the XML and the trace file only.
                uint uid = storage.m_arrActivatedCamUID[li];
                if (uid >0)
                {
                    string debug = string.Format("^^^^^ ResponseManager::MakeStorageActivatedCameraListWXML index[{0}] uid[{1}]", li, uid);
                    NVRUtil.OutputDebugString(LogLevel.IS_DETAIL_INFO, this, debug);
                }
            }

        }

        /// <summary>
        /// Writes one DEVICE_SP node per registered device ID. The ID appears both as sub_type and
        /// as device_sp_id, and parent_p_uid ties each node to the storage.
        /// </summary>
        private void MakeStorageDeviceSPWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            foreach (DeviceID deviceID in storage.m_regInfo.m_lstDeviceID)
            {
                xmlhelper.BeginNode("DEVICE_SP");
                {
                    xmlhelper.SetAttribute("type", VnpManager.PT_DEVICE_SP_DIR);
                    xmlhelper.SetAttribute("sub_type", deviceID.m_nDeviceID);
                    xmlhelper.SetAttribute("parent_p_uid", storage.m_nUID);
                    xmlhelper.SetAttribute("device_sp_id", deviceID.m_nDeviceID);
                    xmlhelper.SetAttribute("device_sp_path", deviceID.m_strSPPath);
                }
                xmlhelper.EndNode();
                NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeStorageDeviceSPWXML deviceID[{0}] type[{1}] sub_type[{2}] parent_p_uid[{3}] device_sp_id[{4}] device_sp_path[{5}]",
                    deviceID, (byte)UNIT_TYPE.DEVICE_SP_DIR, deviceID.m_nDeviceID, storage.m_nUID,
                    deviceID.m_nDeviceID, deviceID.m_strSPPath
                ), m_nRegTraceLevel, 99);
            }
        }

        /// <summary>
        /// sub_type is a running position in the vendor list: 0 for the first vendor, 1 for the
        /// next, and so on, because the post-increment writes the old value.
        /// </summary>
        private void MakeStorageVendorWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            int nVendorIndex = 0;
            foreach (Vendor vendor in storage.m_regInfo.m_lstVendor)
            {
                xmlhelper.BeginNode("VENDOR");
                {
                    xmlhelper.SetAttribute("type", (byte)UNIT_TYPE.VENDOR);
                    xmlhelper.SetAttribute("sub_type", nVendorIndex++);
                    xmlhelper.SetAttribute("parent_p_uid", storage.m_nUID);
                    xmlhelper.SetAttribute("vendor_name", vendor.m_strVendorName);
                    xmlhelper.SetAttribute("device_name", vendor.m_strDeviceName);
                    xmlhelper.SetAttribute("device_sp_id", vendor.m_nDeviceID);
                    xmlhelper.SetAttribute("exist_mac", vendor.m_nExistMAC);
                    xmlhelper.SetAttribute("update", vendor.m_nUpdate);
                    xmlhelper.SetAttribute("address_type", vendor.m_strAddressType);
                    xmlhelper.SetAttribute("ip", vendor.m_strIP);
                    xmlhelper.SetAttribute("url", vendor.m_strURL);
                    xmlhelper.SetAttribute("quavilor_ddns", vendor.m_strQuavilorDDNS);
                    xmlhelper.SetAttribute("ipolis_ddns", vendor.m_striPOLiSDDNS);
                }
                xmlhelper.EndNode();
                NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeStorageVendorWXML type[{0}] sub_type[{1}] parent_p_uid[{2}] vendor_name[{3}] device_name[{4}] device_sp_id[{5}] exist_mac[{6}] update[{7}] address_type[{8}] ip[{9}] url[{10}] quavilor_ddns[{11}] ipolis_ddns[{12}]",
                    (byte)UNIT_TYPE.VENDOR, nVendorIndex, storage.m_nUID, vendor.m_strVendorName, vendor.m_strDeviceName,
                    vendor.m_nDeviceID, vendor.m_nExistMAC, vendor.m_nUpdate, vendor.m_strAddressType,
                    vendor.m_strIP, vendor.m_strURL, vendor.m_strQuavilorDDNS, vendor.m_striPOLiSDDNS
                ), m_nRegTraceLevel, 99);
            }
        }

        /// <summary>
        /// Writes only disks that are LOCAL and FORMAT_COMPLETE, which matches GetBodyLength's disk
        /// count. Each node uses the storage UID as both uid and parent_p_uid.
        /// </summary>
        private void MakeDiskListWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            for (int li = 0; li < storage.m_lstDiskInfo.Count; li++)
            {
                if (storage.m_lstDiskInfo[li].m_nDriveType == DRIVE_TYPE.LOCAL
                    && storage.m_lstDiskInfo[li].m_nFormatStatus == FORMAT_STATUS.FORMAT_COMPLETE)
                {//local format complete preventes big size packet making

                    DiskInfo di = storage.m_lstDiskInfo[li];
                    xmlhelper.BeginNode("DISK_INFO");
                    {
                        xmlhelper.SetAttribute("uid", di.m_nStorageUID);
                        xmlhelper.SetAttribute("type", (byte)UNIT_TYPE.DISK_INFO);
                        xmlhelper.SetAttribute("parent_p_uid", di.m_nStorageUID);
                        xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.CHANGED);
                        // sub_type is the first character of the disk name, so the name must not
                        // be empty, or Substring(0, 1) throws ArgumentOutOfRangeException.
                        xmlhelper.SetAttribute("sub_type", di.m_strName.Substring(0, 1));
                        xmlhelper.SetAttribute("disk_type", (byte)di.m_nDriveType);
                        xmlhelper.SetAttribute("disk_name", di.m_strName);
                        // Shifting right by 20 divides by 1,048,576 and drops the remainder, so
                        // 5,368,709,120 becomes 5120. The cast to UInt32 then keeps the low 32
                        // bits.
                        xmlhelper.SetAttribute("free_space", (UInt32)(di.m_nFreeSpace >> 20)); // MIFO to MBYTE
                        xmlhelper.SetAttribute("used_space", (UInt32)(di.m_nUsedSpace >> 20));
                        xmlhelper.SetAttribute("total_space", (UInt32)(di.m_nTotalSpace >> 20));
                        xmlhelper.SetAttribute("disk_status", (byte)di.m_nDiskStatus);
                        xmlhelper.SetAttribute("write_bandwidth", di.m_nWriteBandwidth);
                        xmlhelper.SetAttribute("display_option", (UInt32)di.m_nDisplayOption);
                    }
                    xmlhelper.EndNode();
                    NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeDiskInfoWXML uid[{0}] type[{1}] parent_p_uid[{2}] event_type[{3}] sub_type[{4}] disk_type[{5}] disk_name[{6}] free_space[{7}] used_space[{8}] total_space[{9}] disk_status[{10}] write_bandwidth[{11}] display_option[{12}]",
                        di.m_nStorageUID, (byte)UNIT_TYPE.DISK_INFO, di.m_nStorageUID, (byte)EVENT_TYPE.CHANGED,
                        di.m_strName.Substring(0, 1), (byte)di.m_nDriveType, di.m_strName,
                        (UInt32)(di.m_nFreeSpace >> 20), (UInt32)(di.m_nUsedSpace >> 20), (UInt32)(di.m_nTotalSpace >> 20),
                        (byte)di.m_nDiskStatus, di.m_nWriteBandwidth, (UInt32)di.m_nDisplayOption
                    ), m_nRegTraceLevel, 99);
                }
            }
        }

        // nRM
        private void MakeCameraRecvBitrateListWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            // Walks the bitrate array and reads the UID array at the same index, so the two are
            // parallel and the UID array must be at least as long. Slots with bitrate 0 are
            // skipped. Example: a slot with bitrate 2048 and UID 12 becomes one node carrying
            // those two values.
            for (int li = 0; li < storage.m_arrActivatedCamBitrate.Length; li++)
            {
                uint bitrate = storage.m_arrActivatedCamBitrate[li];
                if (bitrate > 0)
                    MakeCameraRecvBitrateInfoWXML(xmlhelper, storage.m_arrActivatedCamUID[li], bitrate);
            }
        }

        // nRM
        private void MakeCameraRecHourListWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            // The loop length comes from the record-hour array, while UIDs are read from
            // m_arrActivatedCamUID at the same index. A node is written only when both the UID and
            // the hour are nonzero, so an empty slot or a camera with 0 hours is skipped.
            for (int li = 0; li < storage.m_arrActivatedCamRecHour.Length; li++)
            {
                uint camUID = storage.m_arrActivatedCamUID[li];
                uint recHour;
                if (camUID > 0)
                {
                    recHour = storage.m_arrActivatedCamRecHour[li];
                    if (recHour > 0)
                        MakeCameraRecHourInfoWXML(xmlhelper, camUID, recHour);
                }
            }
        }

        // nRM
        private void MakeStorageScheduleRemoteBackupCommonWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            // This section is written for every storage regardless of server mode. The
            // remote-backup settings are cast to the byte, 16-bit and 32-bit widths shown, keeping
            // only the low bits of larger values.
            xmlhelper.BeginNode("SCHEDULE_REMOTE_BACKUP_COMMON");
            {
                xmlhelper.SetAttribute("type", (byte)UNIT_TYPE.SCHEDULE_REMOTE_BACKUP_COMMON);
                xmlhelper.SetAttribute("parent_p_uid", storage.m_nUID);
                xmlhelper.SetAttribute("file_size", (UInt16)storage.m_SRBackupInfo.m_nFileSize);
                xmlhelper.SetAttribute("min_free_space", (UInt32)storage.m_SRBackupInfo.m_nMinFreeSpace);
                xmlhelper.SetAttribute("use_autodel_backupfile", (byte)storage.m_SRBackupInfo.m_nUseAutoRemoveFile);
                xmlhelper.SetAttribute("autodel_duration", (UInt16)storage.m_SRBackupInfo.m_nAutoRemoveDay);
                xmlhelper.SetAttribute("use_overwrite", (byte)storage.m_SRBackupInfo.m_nUseOverwrite);
                xmlhelper.SetAttribute("retry_cycle", (byte)storage.m_SRBackupInfo.m_nRetryCycle);
            }
            xmlhelper.EndNode();
            NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeStorageScheduleRemoteBackupCommonWXML type[{0}] parent_p_uid[{1}] file_size[{2}] min_free_space[{3}] use_autodel_backupfile[{4}] autodel_duration[{5}] use_overwrite[{6}] retry_cycle[{7}]",
                (byte)UNIT_TYPE.SCHEDULE_REMOTE_BACKUP_COMMON, storage.m_nUID, (UInt16)storage.m_SRBackupInfo.m_nFileSize,
                (UInt32)storage.m_SRBackupInfo.m_nMinFreeSpace, (byte)storage.m_SRBackupInfo.m_nUseAutoRemoveFile,
                (UInt16)storage.m_SRBackupInfo.m_nAutoRemoveDay, (byte)storage.m_SRBackupInfo.m_nUseOverwrite, (byte)storage.m_SRBackupInfo.m_nRetryCycle
            ), m_nRegTraceLevel, 99);
        }

        /// <summary>
        /// Device attributes go onto the node the caller opened. The password follows the same
        /// encryption flag as the storage password. The version is written through SetAttributeEx
        /// rather than SetAttribute.
        /// </summary>
        private void MakeDeviceWXML(XMLHelper xmlhelper, Device device)
        {
            AddBaseUnitAttribute(xmlhelper, device);
            xmlhelper.SetAttribute("oid", device.m_byteOID);
            xmlhelper.SetAttribute("unit_cap", (int)device.m_nUnitCap);
            xmlhelper.SetAttribute("vendor_name", device.m_strVendorName);
            xmlhelper.SetAttribute("model_name", device.m_strModelName);
            xmlhelper.SetAttributeEx("version", device.m_strVersion);
            xmlhelper.SetAttribute("addr_type", device.m_nAddressType);
            xmlhelper.SetAttribute("mac_addr", device.m_strMACAddress);
            xmlhelper.SetAttribute("address", device.m_strAddress);
            xmlhelper.SetAttribute("device_port", device.m_nDevicePort);
            xmlhelper.SetAttribute("http_port", device.m_nHttpPort);
            xmlhelper.SetAttribute("user_id", device.m_strUserID);
            string password;
            string target = device.m_strPassword;
            if (m_nPasswordEncryted == 1)
            {
                password = Encrypt.EncryptString(target);
            }
            else
            {
                password = target;
            }
            xmlhelper.SetAttribute("password", password);
            xmlhelper.SetAttribute("ddns_id", device.m_strDDNSID);
            xmlhelper.SetAttribute("enc", device.m_nEnc);
            xmlhelper.SetAttribute("priority", device.m_nPriority);
            xmlhelper.SetAttribute("display_name", device.m_strDisplayName);
            xmlhelper.SetAttribute("protocol_type", device.m_nProtocolType);
        }

        /// <summary>
        /// Writes all camera attributes onto the open CAMERA node. The status is taken as stored
        /// when the current user is authorized for the camera; otherwise bit 0x0400 is added
        /// through SetUnAuthStatusToCamera. The output therefore depends on the user set by
        /// SetCurrentUserGroup.
        /// </summary>
        private void MakeCameraWXML(XMLHelper xmlhelper, Camera camera, REQ_TYPE reqType)
        {
            AddBaseUnitAttribute(xmlhelper, camera);

            if (IsAuthCamera(camera.m_nUID) == true)
            {
                xmlhelper.SetAttribute("status", camera.m_nStatus);
            }
            else
            {
                xmlhelper.SetAttribute("status", SetUnAuthStatusToCamera(camera.m_nStatus));
            }

            xmlhelper.SetAttribute("oid", camera.m_byteOID);
            xmlhelper.SetAttribute("noid", camera.m_byteRemoteOID);
            xmlhelper.SetAttribute("unit_cap", (int)camera.m_nUnitCap);
            xmlhelper.SetAttribute("ptz_cap", (int)camera.m_nPtzCap);
            xmlhelper.SetAttribute("play_cap", (int)camera.m_nPlayCap);
            xmlhelper.SetAttribute("speed_cap", (int)camera.m_nSpeedCap);
            xmlhelper.SetAttribute("speedslow_cap", (int)camera.m_nSpeedSlowCap);
            xmlhelper.SetAttribute("video_on", (byte)camera.m_bVideoOn);
            xmlhelper.SetAttribute("audio_on", (byte)camera.m_bAudioOn);
            xmlhelper.SetAttribute("covert_on", (byte)camera.m_bCovert);
            xmlhelper.SetAttribute("audio_rec_on", (byte)camera.m_bAudioRecOn);
            xmlhelper.SetAttribute("schedule_uid", camera.m_Record.m_nScheduleUID);
            xmlhelper.SetAttribute("rec_type", (byte)camera.m_Record.m_nRecType);
            xmlhelper.SetAttribute("is_start_manual", (sbyte)(camera.m_Record.m_isStartManual ? 1 : 0));
            xmlhelper.SetAttribute("motion_pre", camera.m_Record.m_nMotionPreRecTime);
            xmlhelper.SetAttribute("motion_post", camera.m_Record.m_nMotionPostRecTime);
            xmlhelper.SetAttribute("alarm_pre", camera.m_Record.m_nAlarmPreRecTime);
            xmlhelper.SetAttribute("alarm_post", camera.m_Record.m_nAlarmPostRecTime);
            xmlhelper.SetAttribute("vloss_pre", camera.m_Record.m_nVlossPreRecTime);
            xmlhelper.SetAttribute("iv_pre", camera.m_Record.m_nIVPreRecTime);
            xmlhelper.SetAttribute("iv_post", camera.m_Record.m_nIVPostRecTime);
            xmlhelper.SetAttribute("audio_pre", camera.m_Record.m_nAudioPreRecTime);
            xmlhelper.SetAttribute("audio_post", camera.m_Record.m_nAudioPostRecTime);
            // usable_alarm_in_count is written even when the alarm nodes are excluded, so a reader
            // still gets the count.
            xmlhelper.SetAttribute("usable_alarm_in_count", camera.m_lstLinkedAlarmInUID.Count);
            xmlhelper.SetAttribute("event_duration", camera.m_nEventDuration);
            xmlhelper.SetAttribute("video_source_count", camera.m_nVideoSourceCount);
            xmlhelper.SetAttribute("live_video_source", (int)camera.m_LiveVideoSource);
            xmlhelper.SetAttribute("live_video_source2", (int)camera.m_LiveVideoSource2);
            xmlhelper.SetAttribute("record_video_source", (int)camera.m_RecordVideoSource);
            xmlhelper.SetAttribute("normal_resolution", (byte)camera.m_NormalCamResolution);
            xmlhelper.SetAttribute("normal_quality", (byte)camera.m_NormalCamQuality);
            xmlhelper.SetAttribute("normal_framerate", (byte)camera.m_NormalCamFrameRate);
            xmlhelper.SetAttribute("resolution_cap", camera.m_nResolutionCap);//2012.10.16 for remote search
            xmlhelper.SetAttribute("framerate_cap", camera.m_nFrameRateCap);//2012.10.16 for remote search
            xmlhelper.SetAttribute("quality_cap", camera.m_nQualityCap);//2012.10.16 for remote search
            xmlhelper.SetAttribute("normal_rec_frame_type", (byte)camera.m_Record.m_NormalRecFrameType);
            xmlhelper.SetAttribute("normal_rec_fps", camera.m_Record.m_NormalRecFPS);
            xmlhelper.SetAttribute("event_rec_frame_type", (byte)camera.m_Record.m_EventRecFrameType);
            xmlhelper.SetAttribute("event_rec_fps", camera.m_Record.m_EventRecFPS);
            xmlhelper.SetAttribute("normal_rec_max_frame_type", (byte)camera.m_Record.m_NormalMaxRecFrameType);
            xmlhelper.SetAttribute("normal_rec_max_fps", camera.m_Record.m_NormalMaxRecFPS);
            xmlhelper.SetAttribute("event_rec_max_frame_type", (byte)camera.m_Record.m_EventMaxRecFrameType);
            xmlhelper.SetAttribute("event_rec_max_fps", camera.m_Record.m_EventMaxRecFPS);
            xmlhelper.SetAttribute("disk", (int)camera.m_Record.m_RecDisk);
            xmlhelper.SetAttribute("is_activated", (sbyte)camera.m_bActivated);
            xmlhelper.SetAttribute("activate_index", camera.m_nActivationIndex);
            xmlhelper.SetAttribute("video_codec", GetCodecType(camera.m_nVideoCodec));
            xmlhelper.SetAttribute("audio_codec", GetCodecType(camera.m_nAudioDecoder));
            xmlhelper.SetAttribute("audio_encoder", GetCodecType(camera.m_nAudioEncoder));
            xmlhelper.SetAttribute("talk_sample_rate", camera.m_nTalkSampleRate);
            xmlhelper.SetAttribute("talk_bits_per_sample", (int)camera.m_nTalkBitsPerSample);
            xmlhelper.SetAttribute("talk_channel", (int)camera.m_nTalkChannel);
            xmlhelper.SetAttribute("talk_frame_size", camera.m_nTalkFrameSize);
            xmlhelper.SetAttribute("schedule_remote_backup_uid", camera.m_nScheduleRemoteBackupUID);
            xmlhelper.SetAttribute("rec_autodel_duration", camera.m_Record.m_nAutoRemoveDay);//2012.11.19 for validation check at C#client
            xmlhelper.SetAttributeEx("remote_name", camera.m_strName);
            // remote_model is always written as an empty string.
            xmlhelper.SetAttribute("remote_model", "");
            xmlhelper.SetAttribute("current_disk", (int)camera.m_Record.m_CurrRecDisk);

            // For EXCLUDE_ALARM_LIST requests the alarm child nodes are left out. This matches the
            // shorter camera body length GetBodyLength computes for the same request type.
            if (reqType != REQ_TYPE.EXCLUDE_ALARM_LIST)
            {
                MakeCameraAlarmListWXML(xmlhelper, camera);
            }
        }

        /// <summary>
        /// Alarm inputs carry only base attributes, the OID, the capability mask and the preset,
        /// cast to Int16.
        /// </summary>
        private void MakeAlarmInWXML(XMLHelper xmlhelper, AlarmIn alarmIn)
        {
            AddBaseUnitAttribute(xmlhelper, alarmIn);
            xmlhelper.SetAttribute("oid", alarmIn.m_byteOID);
            xmlhelper.SetAttribute("unit_cap", (int)alarmIn.m_nUnitCap);
            xmlhelper.SetAttribute("preset", (Int16)alarmIn.m_nPreset);
        }

        private void MakeVideoWXML(XMLHelper xmlhelper, Video video)
        {
            AddBaseUnitAttribute(xmlhelper, video);
            xmlhelper.SetAttribute("oid", video.m_byteOID);
            xmlhelper.SetAttribute("unit_cap", (int)video.m_nUnitCap);
            // video_info_size is the byte size GetVideoInfoSize derives from the current codec.
            // GetBodyLength adds the same value to VNP_VIDEO_BODY_SIZE.
            xmlhelper.SetAttribute("video_info_size", GetVideoInfoSize(
                video.m_VideoGetInfo, video.m_nUnitCap));

            MakeVideoInfoListWXML(xmlhelper, video);
        }

        /// <summary>
        /// VIDEO_INFO always carries codec_count and current_codec_id. A CODEC_INFO child is added
        /// only when the 1-based current codec ID points inside m_lstCodecInfo. Example: with two
        /// codecs, ID 2 emits m_lstCodecInfo[1], while ID 0 or 3 emits no child.
        /// </summary>
        private void MakeVideoInfoListWXML(XMLHelper xmlhelper, Video video)
        {
            VideoGetInfo videoInfo = video.m_VideoGetInfo;

            xmlhelper.BeginNode("VIDEO_INFO");
            {
                xmlhelper.SetAttribute("codec_count", videoInfo.m_nCodecCount);
                xmlhelper.SetAttribute("current_codec_id", videoInfo.m_nCurrentCodecID);

                if (videoInfo.m_lstCodecInfo.Count > 0)
                {
                    int index = videoInfo.m_nCurrentCodecID - 1;
                    if (index > -1
                        && videoInfo.m_lstCodecInfo.Count > index)
                    {
                        MakeCodecInfoListWXML(xmlhelper, videoInfo.m_lstCodecInfo[index], video.m_nUnitCap);
                    }
                }
            }
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Writes one CODEC_INFO node for the selected codec, followed by its RESOLUTION children.
        /// How frame_rate_value is filled depends on the EX_FRAMERATE bit of unitCap.
        /// </summary>
        private void MakeCodecInfoListWXML(XMLHelper xmlhelper, CodecInfo codecInfo, UNIT_CAP unitCap)
        {
            xmlhelper.BeginNode("CODEC_INFO");
            {
                xmlhelper.SetAttribute("codec_id", codecInfo.m_nCodecID);

                xmlhelper.SetAttribute("changed_Item", (byte)codecInfo.m_ChangedType);
                xmlhelper.SetAttribute("codec_type", GetCodecType(codecInfo.m_CodecType));

                xmlhelper.SetAttribute("quality_count", codecInfo.m_nQualityCount);
                xmlhelper.SetAttribute("quality_value", codecInfo.m_nQualityValue);

                xmlhelper.SetAttribute("compression_count", codecInfo.m_nCompressionCount);
                xmlhelper.SetAttribute("compression_value", codecInfo.m_nCompressionValue);

                // With EX_FRAMERATE, the stored value is the frame rate itself. Without it,
                // m_nFrameRateValue is a 1-based index into m_lstFrameRateInfo, so with list [30,
                // 15, 10] a value of 2 yields 15.
                if (((int)unitCap & (int)UNIT_CAP.EX_FRAMERATE) == (int)UNIT_CAP.EX_FRAMERATE)
                {
                    xmlhelper.SetAttribute("frame_rate_value", (UInt32)codecInfo.m_nFrameRateValue);
                }
                else
                {
                    int frameRateIndex = codecInfo.m_nFrameRateValue - 1;
                    // An index below 0 or past the list end is logged and replaced by 0, so a
                    // value of 0 or 4 with list [30, 15, 10] yields 30. An empty list falls
                    // through to MediaProperty.MAX_FPS.
                    if (frameRateIndex < 0 || (codecInfo.m_lstFrameRateInfo.Count < (frameRateIndex + 1)))
                    {
                        string debug = string.Format("[ResponseManager.MakeCodecInfoListWXML][#1-1-Error!] fr_count[{0}] index[{1}]",
                            codecInfo.m_lstFrameRateInfo.Count, codecInfo.m_nFrameRateValue - 1);
                        NVRUtil.OutputDebugString(LogLevel.IS_ERR, this, debug);
                        frameRateIndex = 0;
                    }

                    if (codecInfo.m_lstFrameRateInfo.Count > frameRateIndex)
                        xmlhelper.SetAttribute("frame_rate_value", codecInfo.m_lstFrameRateInfo[frameRateIndex]);
                    else
                        xmlhelper.SetAttribute("frame_rate_value", (UInt32)MediaProperty.MAX_FPS);
                }

                xmlhelper.SetAttribute("bitrate_control_count", codecInfo.m_nBitrateControlCount);
                xmlhelper.SetAttribute("bitrate_control_value", (byte)codecInfo.m_BitrateControlValue);
                xmlhelper.SetAttribute("bitrate_value", codecInfo.m_nBitrateValue);

                xmlhelper.SetAttribute("gop_size_min", codecInfo.m_nGOPSizeMin);
                xmlhelper.SetAttribute("gop_size_max", codecInfo.m_nGOPSizeMax);
                xmlhelper.SetAttribute("gop_size_value", codecInfo.m_nGOPSizeValue);

                xmlhelper.SetAttribute("resolution_info_count", codecInfo.m_nResolutionCount);
                xmlhelper.SetAttribute("resolution_info_value", codecInfo.m_nResolutionValue);

                xmlhelper.SetAttribute("profile_mode", codecInfo.m_ProfileMode);

                MakeResolutionListWXML(xmlhelper, codecInfo, unitCap);
            }
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Writes one FRAMERATE node per entry up to m_nFrameRateCount, so that count must not
        /// exceed the list length, or indexing throws.
        /// </summary>
        private void MakeFramerateListWXML(XMLHelper xmlhelper, CodecInfo codecInfo)
        {
            for (int li = 0; li < (int)codecInfo.m_nFrameRateCount; li++)
            {
                xmlhelper.BeginNode("FRAMERATE");
                {
                    xmlhelper.SetAttribute("framerate", codecInfo.m_lstFrameRateInfo[li]);
                }
                xmlhelper.EndNode();
            }
        }

        /// <summary>
        /// Writes m_nResolutionCount RESOLUTION nodes from m_lstResolutionInfo, which must hold at
        /// least that many entries. Each node carries width, height, framerate_max, and the CBR and
        /// VBR bitrate limits and defaults.
        /// </summary>
        private void MakeResolutionListWXML(XMLHelper xmlhelper, CodecInfo codecInfo, UNIT_CAP unitCap)
        {
            for (int li = 0; li < (int)codecInfo.m_nResolutionCount; li++)
            {
                xmlhelper.BeginNode("RESOLUTION");
                {
                    xmlhelper.SetAttribute("width", codecInfo.m_lstResolutionInfo[li].m_nWidth);
                    xmlhelper.SetAttribute("height", codecInfo.m_lstResolutionInfo[li].m_nHeight);

                    {
                        int nMaxFps;
                        int frameRateCap = (int)unitCap & (int)UNIT_CAP.EX_FRAMERATE;
                        int t;

                        // With EX_FRAMERATE, framerate_max is the per-resolution maximum.
                        // Otherwise every resolution gets the same value: the largest entry of the
                        // codec-wide frame-rate list, such as 30 for [15, 30, 25].
                        if (frameRateCap == (int)UNIT_CAP.EX_FRAMERATE)
                        {
                            nMaxFps = (int)codecInfo.m_lstResolutionInfo[li].m_nMaxFramerate;
                            xmlhelper.SetAttribute("framerate_max", codecInfo.m_lstResolutionInfo[li].m_nMaxFramerate);
                        }
                        else
                        {
                            if (codecInfo.m_lstFrameRateInfo.Count > 0)
                            {
                                nMaxFps = 0;
                                int fi = 0;
                                if (codecInfo.m_lstFrameRateInfo.Count > 0)
                                {
                                    do
                                    {
                                        if (codecInfo.m_lstFrameRateInfo[fi] > nMaxFps)
                                        {
                                            nMaxFps = codecInfo.m_lstFrameRateInfo[fi];
                                        }
                                        fi++;
                                    }
                                    while (codecInfo.m_lstFrameRateInfo.Count > fi);
                                }
                                xmlhelper.SetAttribute("framerate_max", nMaxFps);
                            }
                            else
                            {
                                // An empty frame-rate list without EX_FRAMERATE is logged, and
                                // MediaProperty.MAX_FPS is written as the maximum.
                                string debug = string.Format("[ResponseManager.MakeResolutionListWXML][#2-1-Error!] fr_count[{0}] index[{1}]",
                                    codecInfo.m_lstFrameRateInfo.Count, 0);
                                NVRUtil.OutputDebugString(LogLevel.IS_ERR, this, debug);
                                t = (int)MediaProperty.MAX_FPS;
                                xmlhelper.SetAttribute("framerate_max", t);
                            }
                        }
                    }

                    xmlhelper.SetAttribute("bitrate_CBR_min", codecInfo.m_lstResolutionInfo[li].m_nMinCBRBitrate);
                    xmlhelper.SetAttribute("bitrate_CBR_max", codecInfo.m_lstResolutionInfo[li].m_nMaxCBRBitrate);
                    xmlhelper.SetAttribute("bitrate_VBR_min", codecInfo.m_lstResolutionInfo[li].m_nMinVBRBitrate);
                    xmlhelper.SetAttribute("bitrate_VBR_max", codecInfo.m_lstResolutionInfo[li].m_nMaxVBRBitrate);
                    xmlhelper.SetAttribute("bitrate_CBR_default", codecInfo.m_lstResolutionInfo[li].m_nDefaultCBRBitrate);
                    xmlhelper.SetAttribute("bitrate_VBR_default", codecInfo.m_lstResolutionInfo[li].m_nDefaultVBRBitrate);
                }
                xmlhelper.EndNode();
            }
        }

        private void MakeScheduleWXML(XMLHelper xmlhelper, ScheduleRecord schedule, REQ_TYPE reqType)
        {
            AddBaseUnitAttribute(xmlhelper, schedule);
            // line_count_1 to line_count_8 are the line counts of the SUN through SAT slots and
            // then the HOLIDAY slot, read by SCHEDULE_INDEX position.
            xmlhelper.SetAttribute("line_count_1", schedule.m_aScheduleLineList[(int)SCHEDULE_INDEX.SUN].Count);
            xmlhelper.SetAttribute("line_count_2", schedule.m_aScheduleLineList[(int)SCHEDULE_INDEX.MON].Count);
            xmlhelper.SetAttribute("line_count_3", schedule.m_aScheduleLineList[(int)SCHEDULE_INDEX.TUE].Count);
            xmlhelper.SetAttribute("line_count_4", schedule.m_aScheduleLineList[(int)SCHEDULE_INDEX.WED].Count);
            xmlhelper.SetAttribute("line_count_5", schedule.m_aScheduleLineList[(int)SCHEDULE_INDEX.THU].Count);
            xmlhelper.SetAttribute("line_count_6", schedule.m_aScheduleLineList[(int)SCHEDULE_INDEX.FRI].Count);
            xmlhelper.SetAttribute("line_count_7", schedule.m_aScheduleLineList[(int)SCHEDULE_INDEX.SAT].Count);
            xmlhelper.SetAttribute("line_count_8", schedule.m_aScheduleLineList[(int)SCHEDULE_INDEX.HOLIDAY].Count);

            // The per-line nodes are skipped for EXCLUDE_SCHEDULE_LINE_LIST, while the counts
            // above are always written.
            if (reqType != REQ_TYPE.EXCLUDE_SCHEDULE_LINE_LIST)
            {
                MakeScheduleLineListWXML(xmlhelper, schedule);
            }
        }

        /// <summary>
        /// Emits every line of every slot from 0 to SCHEDULE_INDEX.MAX - 1, in slot order and then
        /// line order.
        /// </summary>
        private void MakeScheduleLineListWXML(XMLHelper xmlhelper, ScheduleRecord schedule)
        {
            for (int li = 0; li < (int)SCHEDULE_INDEX.MAX; li++)
            {
                for (int linei = 0; linei < schedule.m_aScheduleLineList[li].Count; linei++)
                {
                    xmlhelper.BeginNode("SCHEDULE_LINE");
                    {
                        // Each SCHEDULE_LINE node repeats the parent schedule's base attributes,
                        // then sets type to PT_SCHEDULE_LINE and parent_l_uid to the schedule UID.
                        AddBaseUnitAttribute(xmlhelper, schedule);
                        xmlhelper.SetAttribute("type", VnpManager.PT_SCHEDULE_LINE);
                        xmlhelper.SetAttribute("parent_l_uid", schedule.m_nUID);
                        xmlhelper.SetAttribute("dayofweek", (byte)schedule.m_aScheduleLineList[li][linei].m_nDayOfWeek);
                        xmlhelper.SetAttribute("start_hour", schedule.m_aScheduleLineList[li][linei].m_nStartHour);
                        xmlhelper.SetAttribute("start_minute", schedule.m_aScheduleLineList[li][linei].m_nStartMin);
                        xmlhelper.SetAttribute("end_hour", schedule.m_aScheduleLineList[li][linei].m_nEndHour);
                        xmlhelper.SetAttribute("end_minute", schedule.m_aScheduleLineList[li][linei].m_nEndMin);
                        xmlhelper.SetAttribute("rec_type", (int)schedule.m_aScheduleLineList[li][linei].m_ScheduleType);
                    }
                    xmlhelper.EndNode();
                }
            }
        }

        private void MakeHolidayWXML(XMLHelper xmlhelper, Holiday holiday)
        {
            AddBaseUnitAttribute(xmlhelper, holiday);
            // All three dates pass through the single-argument ConvertDateTimeToTimeT, while
            // backup schedules use the overload with DateTimeKind.Utc.
            xmlhelper.SetAttribute("date", NVRUtil.ConvertDateTimeToTimeT(holiday.m_tDate));
            xmlhelper.SetAttribute("cycle_type", (byte)holiday.m_nCycleType);
            xmlhelper.SetAttribute("cycle_count", holiday.m_nCycleCount);
            xmlhelper.SetAttribute("range_start", NVRUtil.ConvertDateTimeToTimeT(holiday.m_tRangeStart));
            xmlhelper.SetAttribute("range_type", (byte)holiday.m_nRangeType);
            xmlhelper.SetAttribute("range_count", holiday.m_nRangeCount);
            xmlhelper.SetAttribute("range_end", NVRUtil.ConvertDateTimeToTimeT(holiday.m_tRangeEnd));
        }

        /// <summary>
        /// Counts for receivers, CCs and cameras are written even when EXCLUDE_EMAIL_LIST drops the
        /// child nodes, so they always describe the full email. The sender password follows the
        /// shared encryption flag.
        /// </summary>
        private void MakeEmailWXML(XMLHelper xmlhelper, Email email, REQ_TYPE reqType)
        {
            AddBaseUnitAttribute(xmlhelper, email);
            xmlhelper.SetAttribute("subject", email.m_strSubject);
            xmlhelper.SetAttribute("receiver_count", email.m_lstReceiver.Count);
            xmlhelper.SetAttribute("cc_count", email.m_lstCC.Count);
            xmlhelper.SetAttribute("camera_count", email.m_lstCamera.Count);
            xmlhelper.SetAttribute("sender_name", email.m_strSenderName);
            xmlhelper.SetAttribute("sender_address", email.m_strSenderAddr);
            xmlhelper.SetAttribute("sender_server", email.m_strSenderServer);
            xmlhelper.SetAttribute("use_sender_authentication", email.m_nUseAuthentication);
            xmlhelper.SetAttribute("sender_id", email.m_strSenderID);
            string password;
            string target = email.m_strSenderPwd;
            if (m_nPasswordEncryted == 1)
            {
                password = Encrypt.EncryptString(target);
            }
            else
            {
                password = target;
            }
            xmlhelper.SetAttribute("sender_password", password);
            xmlhelper.SetAttribute("smtp_port", email.m_nSMTPPort);
            xmlhelper.SetAttribute("smtp_use_ssl", (sbyte)email.m_bUseSSL);

            if (reqType != REQ_TYPE.EXCLUDE_EMAIL_LIST)
            {
                MakeEmailReceiverListWXML(xmlhelper, email);
                MakeEmailCCListWXML(xmlhelper, email);
                MakeEmailCameraListWXML(xmlhelper, email);
            }
        }

        /// <summary>
        /// RECEIVER nodes, like the CC nodes below, repeat the email's base attributes, then set
        /// their own type, the recipient's uid, parent_l_uid set to the email UID, and the address.
        /// </summary>
        private void MakeEmailReceiverListWXML(XMLHelper xmlhelper, Email email)
        {
            for (int li = 0; li < email.m_lstReceiver.Count; li++)
            {
                xmlhelper.BeginNode("RECEIVER");
                {
                    AddBaseUnitAttribute(xmlhelper, email);
                    xmlhelper.SetAttribute("type", VnpManager.PT_RECEIVER);
                    xmlhelper.SetAttribute("uid", email.m_lstReceiver[li].m_nUID);
                    xmlhelper.SetAttribute("parent_l_uid", email.m_nUID);
                    xmlhelper.SetAttribute("receiver_address", email.m_lstReceiver[li].m_strAddress);
                }
                xmlhelper.EndNode();
            }
        }

        private void MakeEmailCCListWXML(XMLHelper xmlhelper, Email email)
        {
            for (int li = 0; li < email.m_lstCC.Count; li++)
            {
                xmlhelper.BeginNode("CC");
                {
                    AddBaseUnitAttribute(xmlhelper, email);
                    xmlhelper.SetAttribute("type", VnpManager.PT_CC);
                    xmlhelper.SetAttribute("uid", email.m_lstCC[li].m_nUID);
                    xmlhelper.SetAttribute("parent_l_uid", email.m_nUID);
                    xmlhelper.SetAttribute("cc_address", email.m_lstCC[li].m_strAddress);
                }
                xmlhelper.EndNode();
            }
        }

        /// <summary>
        /// Each CAMERA child of an email carries the email's base attributes, type EMAIL_CAMERA,
        /// the camera UID, the event type and its alarm-input count cast to byte. The alarm-input
        /// children come from MakeEmailCameraAlarmListWXML.
        /// </summary>
        private void MakeEmailCameraListWXML(XMLHelper xmlhelper, Email email)
        {
            for (int li = 0; li < email.m_lstCamera.Count; li++)
            {
                xmlhelper.BeginNode("CAMERA");
                {
                    AddBaseUnitAttribute(xmlhelper, email);
                    xmlhelper.SetAttribute("type", VNP_OBJ_TYPE.EMAIL_CAMERA);
                    xmlhelper.SetAttribute("parent_l_uid", email.m_nUID);
                    xmlhelper.SetAttribute("camera_uid", email.m_lstCamera[li].m_nUID);
                    xmlhelper.SetAttribute("email_event_type", (int)email.m_lstCamera[li].m_EmailEventType);
                    xmlhelper.SetAttribute("alarm_in_count", (byte)email.m_lstCamera[li].m_lstEmailAlarmInUID.Count);
                    MakeEmailCameraAlarmListWXML(xmlhelper, email, email.m_lstCamera[li]);
                }
                xmlhelper.EndNode();
            }
        }

        private void MakeBackupScheduleWXML(XMLHelper xmlhelper, BackupSchedule backupSchedule)
        {
            AddBaseUnitAttribute(xmlhelper, backupSchedule);
            xmlhelper.SetAttribute("cycle_type", (byte)backupSchedule.m_nCycleType);
            xmlhelper.SetAttribute("start_dayweek", (byte)backupSchedule.m_nBackupDayOfWeek);
            // The three times go through the DateTimeKind.Utc overload of ConvertDateTimeToTimeT.
            // The camera list follows as CAMERA children holding just a uid.
            xmlhelper.SetAttribute("start_time", NVRUtil.ConvertDateTimeToTimeT(backupSchedule.m_tBackupTime, DateTimeKind.Utc));
            xmlhelper.SetAttribute("range_start_dayweek", (byte)backupSchedule.m_nRangeStartDayOfWeek);
            xmlhelper.SetAttribute("range_start_time", NVRUtil.ConvertDateTimeToTimeT(backupSchedule.m_tRangeStartTime, DateTimeKind.Utc));
            xmlhelper.SetAttribute("range_end_dayweek", (byte)backupSchedule.m_nRangeEndDayOfWeek);
            xmlhelper.SetAttribute("range_end_time", NVRUtil.ConvertDateTimeToTimeT(backupSchedule.m_tRangeEndTime, DateTimeKind.Utc));
            xmlhelper.SetAttribute("server_type", (byte)backupSchedule.m_nServerType);
            xmlhelper.SetAttribute("drive_path", (string)backupSchedule.m_strDrivePath);
            xmlhelper.SetAttribute("path", backupSchedule.m_strPath);                       
            xmlhelper.SetAttribute("nas_id", backupSchedule.m_strNASID);
            xmlhelper.SetAttribute("nas_pwd", backupSchedule.m_strNASPassword);

            MakeBackupScheduleCameraListWXML(xmlhelper, backupSchedule);
        }

        private void MakeBackupScheduleCameraListWXML(XMLHelper xmlhelper, BackupSchedule backupSchedule)
        {
            for (int li = 0; li < backupSchedule.m_lstCameraUID.Count; li++)
            {
                xmlhelper.BeginNode("CAMERA");
                {
                    xmlhelper.SetAttribute("uid", backupSchedule.m_lstCameraUID[li]);
                }
                xmlhelper.EndNode();
            }
        }

        /// <summary>
        /// Writes one CAMERA node per UID in the user's authorized list, in list order, and traces
        /// each at level 99.
        /// </summary>
        private void MakeUserGroupCameraListWXML(XMLHelper xmlhelper, User ug)
        {
            for (int li = 0; li < ug.m_lstAuthCameraUID.Count; li++)
            {
                xmlhelper.BeginNode("CAMERA");
                {
                    xmlhelper.SetAttribute("uid", ug.m_lstAuthCameraUID[li]);
                }
                xmlhelper.EndNode();
                NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeUserGroupCameraListWXML index[{0}] uid[{1}]",
                    li, ug.m_lstAuthCameraUID[li]), m_nRegTraceLevel, 99);
            }
        }

        private void MakeEventSoundFileWXML(XMLHelper xmlhelper, EventSoundFile file)
        {
            AddBaseUnitAttribute(xmlhelper, file);
            xmlhelper.SetAttribute("file_name", file.m_strFileName);
        }

        /// <summary>
        /// Writes a single DISK_INFO node in the same layout as MakeDiskListWXML, with the same
        /// non-empty-name requirement for sub_type and the same shift by 20 for the space values.
        /// It has no drive-type or format filter.
        /// </summary>
        private void MakeDiskInfoWXML(XMLHelper xmlhelper, DiskInfo disk)
        {
            xmlhelper.BeginNode("DISK_INFO");
            {
                xmlhelper.SetAttribute("uid", disk.m_nStorageUID);
                xmlhelper.SetAttribute("type", (byte)UNIT_TYPE.DISK_INFO);
                xmlhelper.SetAttribute("parent_p_uid", disk.m_nStorageUID);
                xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.CHANGED);
                xmlhelper.SetAttribute("sub_type", disk.m_strName.Substring(0, 1));
                xmlhelper.SetAttribute("disk_type", (byte)disk.m_nDriveType);
                xmlhelper.SetAttribute("disk_name", disk.m_strName);
                xmlhelper.SetAttribute("free_space", (UInt32)(disk.m_nFreeSpace >> 20)); // MIFO to MBYTE
                xmlhelper.SetAttribute("used_space", (UInt32)(disk.m_nUsedSpace >> 20));
                xmlhelper.SetAttribute("total_space", (UInt32)(disk.m_nTotalSpace >> 20));
                xmlhelper.SetAttribute("disk_status", (byte)disk.m_nDiskStatus);
                xmlhelper.SetAttribute("write_bandwidth", disk.m_nWriteBandwidth);
                xmlhelper.SetAttribute("display_option", (UInt32)disk.m_nDisplayOption);
            }
            xmlhelper.EndNode();
            NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeDiskInfoWXML uid[{0}] type[{1}] parent_p_uid[{2}] event_type[{3}] sub_type[{4}] disk_type[{5}] disk_name[{6}] free_space[{7}] used_space[{8}] total_space[{9}] disk_status[{10}] write_bandwidth[{11}] display_option[{12}]",
                disk.m_nStorageUID, (byte)UNIT_TYPE.DISK_INFO, disk.m_nStorageUID, (byte)EVENT_TYPE.CHANGED,
                disk.m_strName.Substring(0, 1), (byte)disk.m_nDriveType, disk.m_strName,
                (UInt32)(disk.m_nFreeSpace >> 20), (UInt32)(disk.m_nUsedSpace >> 20), (UInt32)(disk.m_nTotalSpace >> 20),
                (byte)disk.m_nDiskStatus, disk.m_nWriteBandwidth, (UInt32)disk.m_nDisplayOption
            ), m_nRegTraceLevel, 99);
        }

        // nRM
        private void MakeCameraRecvBitrateInfoWXML(XMLHelper xmlhelper, uint camUID, uint bitrate)
        {
            // Writes one CAMERA_RECV_BITRATE_INFO node carrying the UID and bitrate read from the
            // parallel activated-camera arrays.
            xmlhelper.BeginNode("CAMERA_RECV_BITRATE_INFO");
            {
                xmlhelper.SetAttribute("uid", camUID);
                xmlhelper.SetAttribute("type", (byte)UNIT_TYPE.CAMERA_RECV_BITRATE_INFO);
                xmlhelper.SetAttribute("bitrate", bitrate);
            }
            xmlhelper.EndNode();
        }

        // nRM
        private void MakeCameraRecHourInfoWXML(XMLHelper xmlhelper, uint camUID, uint hour)
        {
            // The type byte here comes from GetVNPObjType, which maps CAMERA_REC_EXP_HOUR_INFO to
            // PT_DISK_CAMERA_REC_EXP_HOUR.
            xmlhelper.BeginNode("CAMERA_REC_EXP_HOUR_INFO");
            {
                xmlhelper.SetAttribute("uid", camUID);
                xmlhelper.SetAttribute("type", GetVNPObjType(UNIT_TYPE.CAMERA_REC_EXP_HOUR_INFO));
                xmlhelper.SetAttribute("hour", hour);
            }
            xmlhelper.EndNode();
        }

        /// <summary>
        /// RECORD_INFO uses the passed storage UID as both uid and parent_p_uid and always sets
        /// event_type to CHANGED. Each attribute is echoed to the trace file at level 99.
        /// </summary>
        private void MakeRecordInfoWXML(XMLHelper xmlhelper, RecordInfo record, int storageUID)
        {
            xmlhelper.BeginNode("RECORD_INFO");
            {
                xmlhelper.SetAttribute("uid", storageUID);
                xmlhelper.SetAttribute("type", (byte)UNIT_TYPE.RECORD_INFO);
                xmlhelper.SetAttribute("parent_p_uid", storageUID);
                xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.CHANGED);
                xmlhelper.SetAttribute("use_autodel_recfile", record.m_nUseAutoRemoveFile);
                xmlhelper.SetAttribute("rec_file_size", record.m_nFileSize);
                xmlhelper.SetAttribute("rec_autodel_duration", record.m_nAutoRemoveDay);
                xmlhelper.SetAttribute("use_overwrite", record.m_nUseOverwrite);
                xmlhelper.SetAttribute("min_free_space", record.m_nMinFreeSpace);
                xmlhelper.SetAttribute("max_pre_rec", record.m_nMaxPreRec);
                xmlhelper.SetAttribute("use_recover_rec", record.m_nUseRecoverRec);

            }
            xmlhelper.EndNode();
            NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeRecordInfoWXML uid[{0}] type[{1}] parent_p_uid[{2}] event_type[{3}] use_autodel_recfile[{4}] rec_file_size[{5}] rec_autodel_duration[{6}] use_overwrite[{7}] min_free_space[{8}] max_pre_rec[{9}] UseRecoverRec[{10}]",
                storageUID, (byte)UNIT_TYPE.RECORD_INFO, storageUID, (byte)EVENT_TYPE.CHANGED, record.m_nUseAutoRemoveFile,
                record.m_nFileSize, record.m_nAutoRemoveDay, record.m_nUseOverwrite,
                record.m_nMinFreeSpace, record.m_nMaxPreRec, record.m_nUseRecoverRec
            ), m_nRegTraceLevel, 99);
        }

        private void MakeNetworkInfoWXML(XMLHelper xmlhelper, NetworkInfo network, int storageUID)
        {
            xmlhelper.BeginNode("NETWORK_INFO");
            {
                xmlhelper.SetAttribute("uid", storageUID);
                xmlhelper.SetAttribute("type", (byte)UNIT_TYPE.NETWORK_INFO);
                xmlhelper.SetAttribute("parent_p_uid", storageUID);
                xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.CHANGED);
                xmlhelper.SetAttribute("nic_use_count", network.m_nNicUseCount);
                // Reads the NIC entries at NIC_NO.ONE and NIC_NO.TWO, so m_lstNicInfo must hold
                // both, whatever nic_use_count says.
                xmlhelper.SetAttribute("mac1", network.m_lstNicInfo[(int)NIC_NO.ONE].m_strMACAddress);
                xmlhelper.SetAttribute("bandwidth1", (byte)network.m_lstNicInfo[(int)NIC_NO.ONE].m_nBandwidth);
                xmlhelper.SetAttribute("mac2", network.m_lstNicInfo[(int)NIC_NO.TWO].m_strMACAddress);
                xmlhelper.SetAttribute("bandwidth2", (byte)network.m_lstNicInfo[(int)NIC_NO.TWO].m_nBandwidth);
                xmlhelper.SetAttribute("storage_remote_port", network.m_nStorageRemotePort);
                xmlhelper.SetAttribute("master_control_port", network.m_nMasterControlPort);
                xmlhelper.SetAttribute("storage_control_port", network.m_nStorageControlPort);
                xmlhelper.SetAttribute("storage_media_port", network.m_nStorageMediaPort);
                // reserved_port is derived rather than stored: it is one above the storage remote
                // port, so 4520 gives 4521.
                xmlhelper.SetAttribute("reserved_port", network.m_nStorageRemotePort + 1);
                xmlhelper.SetAttribute("http_port", network.m_nHTTPPort);
                xmlhelper.SetAttribute("rtsp_port", network.m_nRTSPPort);
                xmlhelper.SetAttribute("accept_user_count", network.m_nMaxUserCount);
                xmlhelper.SetAttribute("client_connection_type", (byte)network.m_nProtocolType);
                xmlhelper.SetAttribute("multicast_addr", network.m_strMulticastAddress);
                xmlhelper.SetAttribute("multicast_port", network.m_nMulticastPort);
                xmlhelper.SetAttribute("multicast_ttl", network.m_nMulticastTTL);
            }
            xmlhelper.EndNode();
            NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeNetworkInfoWXML uid[{0}] type[{1}] parent_p_uid[{2}] event_type[{3}] nic_use_count[{4}] mac1[{5}] bandwidth1[{6}] mac2[{7}] bandwidth2[{8}] storage_remote_port[{9}] master_control_port[{10}] storage_control_port[{11}] storage_media_port[{12}] reserved_port[{13}] http_port[{14}] accept_user_count[{15}] client_connection_type[{16}] multicast_addr[{17}] multicast_port[{18}] multicast_ttl[{19}]",
                storageUID, (byte)UNIT_TYPE.NETWORK_INFO, storageUID, (byte)EVENT_TYPE.CHANGED, network.m_nNicUseCount,
                network.m_lstNicInfo[(int)NIC_NO.ONE].m_strMACAddress, (byte)network.m_lstNicInfo[(int)NIC_NO.ONE].m_nBandwidth,
                network.m_lstNicInfo[(int)NIC_NO.TWO].m_strMACAddress, (byte)network.m_lstNicInfo[(int)NIC_NO.TWO].m_nBandwidth,
                network.m_nStorageRemotePort, network.m_nMasterControlPort, network.m_nStorageControlPort, network.m_nStorageMediaPort,
                (network.m_nStorageRemotePort + 1), network.m_nHTTPPort, network.m_nMaxUserCount, (byte)network.m_nProtocolType,
                network.m_strMulticastAddress, network.m_nMulticastPort, network.m_nMulticastTTL
            ), m_nRegTraceLevel, 99);
        }



        private void MakeDDNSInfoWXML(XMLHelper xmlhelper, DDNSInfo ddns, int storageUID)
        {
            xmlhelper.BeginNode("DDNS_INFO");
            {
                xmlhelper.SetAttribute("uid", storageUID);
                xmlhelper.SetAttribute("type", (byte)UNIT_TYPE.DDNS_INFO);
                xmlhelper.SetAttribute("parent_p_uid", storageUID);
                xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.CHANGED);
                xmlhelper.SetAttribute("use_ddns", ddns.m_nUseDDNS);
                xmlhelper.SetAttribute("ddns_type", (byte)ddns.m_nDDNSType);
                xmlhelper.SetAttribute("ddns_host_name", ddns.m_strHostName);
                xmlhelper.SetAttribute("ddns_id", ddns.m_strID);
                string password;
                string target = ddns.m_strPassword;
                // The DDNS password follows the shared encryption flag, and the trace line writes
                // a fixed **** in its place.
                if (m_nPasswordEncryted == 1)
                {
                    password = Encrypt.EncryptString(target);
                }
                else
                {
                    password = target;
                }
                xmlhelper.SetAttribute("ddns_password", password);
                xmlhelper.SetAttribute("ddns_update_duration", ddns.m_nUpdateDuration);
                xmlhelper.SetAttribute("mac_addr", ddns.m_strMACAddress);
            }
            xmlhelper.EndNode();
            NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeDDNSInfoWXML uid[{0}] type[{1}] parent_p_uid[{2}] event_type[{3}] use_ddns[{4}] ddns_type[{5}] ddns_host_name[{6}] ddns_id[{7}] ddns_password[{8}] ddns_update_duration[{9}] mac_addr[{10}]",
                storageUID, (byte)UNIT_TYPE.DDNS_INFO, storageUID, (byte)EVENT_TYPE.CHANGED,
                ddns.m_nUseDDNS, (byte)ddns.m_nDDNSType, ddns.m_strHostName, ddns.m_strID, "****",
                ddns.m_nUpdateDuration, ddns.m_strMACAddress
            ), m_nRegTraceLevel, 99);
        }

        /// <summary>
        /// Unlike the other section builders, SYSTEM_SETTING stays open until after the NIC and
        /// ALLOWED_IP lists, so those become its children. The EndNode at the end of the method
        /// closes it.
        /// </summary>
        private void MakeSystemSettingInfoWXML(XMLHelper xmlhelper, SystemCfg sysCfg, int storageUID)
        {
            xmlhelper.BeginNode("SYSTEM_SETTING");
            {
                xmlhelper.SetAttribute("uid", storageUID);
                xmlhelper.SetAttribute("type", VnpManager.PT_SYSTEM_SETTING);
                xmlhelper.SetAttribute("parent_p_uid", storageUID);
                xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.CHANGED);
                xmlhelper.SetAttribute("language", (byte)sysCfg.m_nLanguage);
                xmlhelper.SetAttribute("date_format", (byte)sysCfg.m_nDateFormat);
                xmlhelper.SetAttribute("delimeter", (byte)sysCfg.m_nDelimeter);
                xmlhelper.SetAttribute("overwrite_option", (byte)sysCfg.m_nOverwriteOption);
                xmlhelper.SetAttribute("save_log_duration", (UInt16)sysCfg.m_nLogDuration);
                xmlhelper.SetAttribute("save_log_type", (UInt32)sysCfg.m_nSaveLogType);
                // Removes embedded NUL characters from the Windows logon ID and password and
                // stores the cleaned strings back into sysCfg, so the caller's object is changed
                // as a side effect.
                sysCfg.m_strWindowsID = sysCfg.m_strWindowsID.Replace("\0", "");//bug for client set
                sysCfg.m_strWindowsPassword = sysCfg.m_strWindowsPassword.Replace("\0", "");//bug for client set
                xmlhelper.SetAttribute("windows_logon_id", sysCfg.m_strWindowsID);//bug for client set
                xmlhelper.SetAttribute("windows_logon_pwd", sysCfg.m_strWindowsPassword);//bug for client set
                xmlhelper.SetAttribute("use_restarting", sysCfg.m_bUseSysRestart);
                xmlhelper.SetAttribute("restart_duration_day", sysCfg.m_nSysRestartDuration);
                xmlhelper.SetAttribute("restart_duration_time", NVRUtil.ConvertDateTimeToTimeT(sysCfg.m_tSysRestartTime));
                xmlhelper.SetAttribute("system_nic_count", sysCfg.m_lstNicInfo.Count);
                xmlhelper.SetAttribute("use_ipfilter", sysCfg.m_nUseIPFilter);
            }
            // The trace writes the logon ID in full but masks the logon password with ****.
            NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeSystemSettingInfoWXML uid[{0}] type[{1}] parent_p_uid[{2}] event_type[{3}] language[{4}] date_format[{5}] delimeter[{6}] overwrite_option[{7}] save_log_duration[{8}] save_log_type[{9}] windows_logon_id[{10}] windows_logon_pwd[{11}] use_restarting[{12}] restart_duration_day[{13}] restart_duration_time[{14}] system_nic_count[{15}] use_ipfilter[{16}]",
                storageUID, (byte)UNIT_TYPE.SYSTEM_SETTING, storageUID, (byte)EVENT_TYPE.CHANGED, (byte)sysCfg.m_nLanguage,
                (byte)sysCfg.m_nDateFormat, (byte)sysCfg.m_nDelimeter, (byte)sysCfg.m_nOverwriteOption, (UInt16)sysCfg.m_nLogDuration,
                (UInt32)sysCfg.m_nSaveLogType, sysCfg.m_strWindowsID, "****", sysCfg.m_bUseSysRestart,
                sysCfg.m_nSysRestartDuration, NVRUtil.ConvertDateTimeToTimeT(sysCfg.m_tSysRestartTime), sysCfg.m_lstNicInfo.Count,
                sysCfg.m_nUseIPFilter
            ), m_nRegTraceLevel, 99);

            // These children are appended while SYSTEM_SETTING is still open. Moving the EndNode
            // above them would make them siblings instead.
            MakeSystemSettingNICListWXML(xmlhelper, sysCfg);
            MakeSystemSettingAllowedIPListWXML(xmlhelper, sysCfg);

            xmlhelper.EndNode();
        }

        /// <summary>
        /// Writes one NIC node per configured adapter with its name, MAC and IP address.
        /// system_nic_count on the parent holds the same count.
        /// </summary>
        private void MakeSystemSettingNICListWXML(XMLHelper xmlhelper, SystemCfg sysCfg)
        {
            for (int li = 0; li < sysCfg.m_lstNicInfo.Count; li++)
            {
                xmlhelper.BeginNode("NIC");
                {
                    xmlhelper.SetAttribute("nic", sysCfg.m_lstNicInfo[li].m_strNIC);
                    xmlhelper.SetAttribute("mac", sysCfg.m_lstNicInfo[li].m_strMACAddress);
                    xmlhelper.SetAttribute("ip_addr", sysCfg.m_lstNicInfo[li].m_strIPAddress);
                }
                xmlhelper.EndNode();
                NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeSystemSettingNICListWXML index[{0}] nic[{1}] mac[{2}] ip_addr[{3}]",
                    li, sysCfg.m_lstNicInfo[li].m_strNIC, sysCfg.m_lstNicInfo[li].m_strMACAddress, sysCfg.m_lstNicInfo[li].m_strIPAddress
                ), m_nRegTraceLevel, 99);
            }
        }

        /// <summary>
        /// Writes one ALLOWED_IP node per entry of the IP filter list, in list order.
        /// </summary>
        private void MakeSystemSettingAllowedIPListWXML(XMLHelper xmlhelper, SystemCfg sysCfg)
        {
            for (int li = 0; li < sysCfg.m_lstAllowedIP.Count; li++)
            {
                xmlhelper.BeginNode("ALLOWED_IP");
                {
                    xmlhelper.SetAttribute("allowed_ip", sysCfg.m_lstAllowedIP[li]);
                }
                xmlhelper.EndNode();
                NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeSystemSettingAllowedIPListWXML index[{0}] allowed_ip[{1}]",
                    li, sysCfg.m_lstAllowedIP[li]
                ), m_nRegTraceLevel, 99);
            }
        }

        /// <summary>
        /// BACKUP_COMMON narrows the retry cycle and auto-delete flag to byte and the retry count
        /// and duration to 16 bits.
        /// </summary>
        private void MakeBackupCommonInfoWXML(XMLHelper xmlhelper, BackupInfo backupInfo, int storageUID)
        {
            xmlhelper.BeginNode("BACKUP_COMMON");
            {
                xmlhelper.SetAttribute("uid", storageUID);
                xmlhelper.SetAttribute("type", (byte)UNIT_TYPE.BACKUP_COMMON);
                xmlhelper.SetAttribute("parent_p_uid", storageUID);
                xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.CHANGED);
                xmlhelper.SetAttribute("retry_cycle", (byte)backupInfo.m_nRetryCycle);
                xmlhelper.SetAttribute("retry_count", (UInt16)backupInfo.m_nRetryCount);
                xmlhelper.SetAttribute("use_autodel", (byte)backupInfo.m_nUseAutoRemoveFile);
                xmlhelper.SetAttribute("autodel_duration", (UInt16)backupInfo.m_nAutoRemoveDay);
            }
            xmlhelper.EndNode();
            NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeBackupCommonInfoWXML uid[{0}] type[{1}] parent_p_uid[{2}] event_type[{3}] retry_cycle[{4}] retry_count[{5}] use_autodel[{6}] autodel_duration[{7}]",
                storageUID, (byte)UNIT_TYPE.BACKUP_COMMON, storageUID, (byte)EVENT_TYPE.CHANGED, (byte)backupInfo.m_nRetryCycle,
                (UInt16)backupInfo.m_nRetryCount, (byte)backupInfo.m_nUseAutoRemoveFile, (UInt16)backupInfo.m_nAutoRemoveDay
            ), m_nRegTraceLevel, 99);
        }

        /// <summary>
        /// EVENT_SOUND is keyed by the storage's own UID and is written only for NORMAL-mode
        /// servers when reached through MakeStorageWXML.
        /// </summary>
        private void MakeEventSoundInfoWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            xmlhelper.BeginNode("EVENT_SOUND");
            {
                xmlhelper.SetAttribute("uid", storage.m_nUID);
                xmlhelper.SetAttribute("type", VnpManager.PT_EVENT_SOUND);
                xmlhelper.SetAttribute("parent_p_uid", storage.m_nUID);
                xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.CHANGED);
                xmlhelper.SetAttribute("device_event_sound", storage.m_EventSound.m_strDeviceEventSound);
                xmlhelper.SetAttribute("record_event_sound", storage.m_EventSound.m_strRecordEventSound);
                xmlhelper.SetAttribute("use_event_sound_type", (int)storage.m_EventSound.m_UseEventSoundType);
            }
            xmlhelper.EndNode();
            NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeEventSoundInfoWXML uid[{0}] type[{1}] parent_p_uid[{2}] event_type[{3}] device_event_sound[{4}] record_event_sound[{5}] use_event_sound_type[{6}]",
                storage.m_nUID, (byte)UNIT_TYPE.EVENT_SOUND, storage.m_nUID, (byte)EVENT_TYPE.CHANGED,
                storage.m_EventSound.m_strDeviceEventSound, storage.m_EventSound.m_strRecordEventSound, (int)storage.m_EventSound.m_UseEventSoundType
            ), m_nRegTraceLevel, 99);
        }

        /// <summary>
        /// NTP writes the year as UInt16, the other date and time parts as bytes, and the cycle as
        /// UInt32.
        /// </summary>
        private void MakeNTPInfoWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            xmlhelper.BeginNode("NTP");
            {
                xmlhelper.SetAttribute("uid", storage.m_nUID);
                xmlhelper.SetAttribute("type", VnpManager.PT_NTP);
                xmlhelper.SetAttribute("parent_p_uid", storage.m_nUID);
                xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.CHANGED);
                xmlhelper.SetAttribute("server_status", (byte)storage.m_NTPInfo.m_nServerStatus);
                xmlhelper.SetAttribute("set_mode", (byte)storage.m_NTPInfo.m_nSetMode);
                xmlhelper.SetAttribute("address", storage.m_NTPInfo.m_strAddress);
                xmlhelper.SetAttribute("year", (UInt16)storage.m_NTPInfo.m_nYear);
                xmlhelper.SetAttribute("month", (byte)storage.m_NTPInfo.m_nMonth);
                xmlhelper.SetAttribute("day", (byte)storage.m_NTPInfo.m_nDay);
                xmlhelper.SetAttribute("hour", (byte)storage.m_NTPInfo.m_nHour);
                xmlhelper.SetAttribute("minute", (byte)storage.m_NTPInfo.m_nMinute);
                xmlhelper.SetAttribute("second", (byte)storage.m_NTPInfo.m_nSecond);
                xmlhelper.SetAttribute("use_schedule", (byte)storage.m_NTPInfo.m_nUseSchedule);
                xmlhelper.SetAttribute("cycle_sec", (UInt32)storage.m_NTPInfo.m_nCycle);
            }
            xmlhelper.EndNode();
            NVRUtil.WriteTraceToFile(string.Format("^^^^^MakeNTPInfoWXML uid[{0}] type[{1}] parent_p_uid[{2}] event_type[{3}] server_status[{4}] set_mode[{5}] address[{6}] year[{7}] month[{8}] day[{9}] hour[{10}] minute[{11}] second[{12}] use_schedule[{13}] cycle_sec[{14}]",
                storage.m_nUID, (byte)UNIT_TYPE.NTP, storage.m_nUID, (byte)EVENT_TYPE.CHANGED,
                (byte)storage.m_NTPInfo.m_nServerStatus, (byte)storage.m_NTPInfo.m_nSetMode, storage.m_NTPInfo.m_strAddress,
                (UInt16)storage.m_NTPInfo.m_nYear, (byte)storage.m_NTPInfo.m_nMonth, (byte)storage.m_NTPInfo.m_nDay,
                (byte)storage.m_NTPInfo.m_nHour, (byte)storage.m_NTPInfo.m_nMinute, (byte)storage.m_NTPInfo.m_nSecond,
                (byte)storage.m_NTPInfo.m_nUseSchedule, (UInt32)storage.m_NTPInfo.m_nCycle
            ), m_nRegTraceLevel, 99);
        }

        /// <summary>
        /// Writes one VIDEO_SETTING node from a camera's video settings, with the codec translated
        /// by GetCodecType and the resolution split into width and height.
        /// </summary>
        private void MakeCameraVideoInfoWXML(XMLHelper xmlhelper, CameraVideoInfo camVideoInfo)
        {
            xmlhelper.BeginNode("VIDEO_SETTING");
            {
                xmlhelper.SetAttribute("uid", camVideoInfo.m_nUID);
                xmlhelper.SetAttribute("changed_type", (UInt32)camVideoInfo.m_ChangedType);
                xmlhelper.SetAttribute("codec_type", GetCodecType(camVideoInfo.m_CodecType));
                xmlhelper.SetAttribute("quality", (byte)camVideoInfo.m_Quality);
                xmlhelper.SetAttribute("compression", (byte)camVideoInfo.m_Compression);
                xmlhelper.SetAttribute("frame_rate", camVideoInfo.m_FrameRate);
                xmlhelper.SetAttribute("resolution_width", camVideoInfo.m_Resolution.m_nWidth);
                xmlhelper.SetAttribute("resolution_height", camVideoInfo.m_Resolution.m_nHeight);
                xmlhelper.SetAttribute("gop_size", camVideoInfo.m_GOPSize);
                xmlhelper.SetAttribute("bit_rate", camVideoInfo.m_Bitrate);
                xmlhelper.SetAttribute("profile_mode", camVideoInfo.m_ProfileMode);
            }
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Writes the query description onto the open LOG_LIST root. logCount is passed in
        /// separately because it comes from the request parameter, not from the SystemLog.
        /// </summary>
        private void MakeLogInfoWXML(XMLHelper xmlhelper, SystemLog sysLog, int logCount)
        {
            xmlhelper.SetAttribute("storage_uid", sysLog.m_nStorageUID);
            xmlhelper.SetAttribute("start_time", NVRUtil.ConvertDateTimeToTimeT(sysLog.m_tStart));
            xmlhelper.SetAttribute("end_time", NVRUtil.ConvertDateTimeToTimeT(sysLog.m_tEnd));
            xmlhelper.SetAttribute("log_filter", (int)sysLog.m_LogFilter);
            xmlhelper.SetAttribute("log_count", logCount);
        }

        /// <summary>
        /// Writes one LOG node per entry, converting the entry time with ConvertDateTimeToTimeT and
        /// the type to UInt32.
        /// </summary>
        private void MakeLogItemWXML(XMLHelper xmlhelper, Log log)
        {
            xmlhelper.BeginNode("LOG");
            {
                xmlhelper.SetAttribute("log_datetime", NVRUtil.ConvertDateTimeToTimeT(log.m_nTime));
                xmlhelper.SetAttribute("log_type", (UInt32)log.m_nType);
                xmlhelper.SetAttribute("description", log.m_strDescription);
                xmlhelper.SetAttribute("user", log.m_strUser);
                xmlhelper.SetAttribute("what", log.m_strWhat);
                xmlhelper.SetAttribute("before", log.m_strBefore);
                xmlhelper.SetAttribute("after", log.m_strAfter);
            }
            xmlhelper.EndNode();
        }
        /// <summary>
        /// Writes the manual backup range, format, device, path, size, progress and overlap-track
        /// values, then one CAMERA node per selected camera UID.
        /// </summary>
        private void MakeBackupManualWXML(XMLHelper xmlhelper, BackupManual backupManual)
        {
            xmlhelper.SetAttribute("range_start_time", NVRUtil.ConvertDateTimeToTimeT(backupManual.m_tRangeStartTime));
            xmlhelper.SetAttribute("range_end_time", NVRUtil.ConvertDateTimeToTimeT(backupManual.m_tRangeEndTime));
            xmlhelper.SetAttribute("file_format", (byte)backupManual.m_nFileFormat);
            xmlhelper.SetAttribute("device", (byte)backupManual.m_nDeviceType);
            xmlhelper.SetAttribute("path", backupManual.m_strPath);
            xmlhelper.SetAttribute("size", backupManual.m_nSize);
            xmlhelper.SetAttribute("progress", backupManual.m_nProgress);
            xmlhelper.SetAttribute("overlap_track_id", backupManual.m_nOverlapTrackID);
            xmlhelper.SetAttribute("overlap_track_index", backupManual.m_nOverlapTrackIndex);
            xmlhelper.SetAttribute("overlap_track_count", backupManual.m_nOverlapTrackCount);

            MakeBackupManualCameraListWXML(xmlhelper, backupManual);
        }

        private void MakeBackupManualCameraListWXML(XMLHelper xmlhelper, BackupManual backupManual)
        {
            for (int li = 0; li < backupManual.m_lstCameraUID.Count; li++)
            {
                xmlhelper.BeginNode("CAMERA");
                {
                    xmlhelper.SetAttribute("uid", backupManual.m_lstCameraUID[li]);
                }
                xmlhelper.EndNode();
            }
        }

        private void MakeBackupManualResWXML(XMLHelper xmlhelper, BackupManualResponse backupManualResponse)
        {
            xmlhelper.SetAttribute("device", (byte)backupManualResponse.m_nDeviceType);
            xmlhelper.SetAttribute("data_size", backupManualResponse.m_nBackupSize);
            xmlhelper.SetAttribute("disk_total_size", backupManualResponse.m_nDiskTotalSize);
            xmlhelper.SetAttribute("disk_free_size", backupManualResponse.m_nDiskFreeSize);
            xmlhelper.SetAttribute("job", (byte)backupManualResponse.m_nJob);
            xmlhelper.SetAttribute("progress", backupManualResponse.m_nProgress);
            xmlhelper.SetAttribute("result", (byte)backupManualResponse.m_nResult);
            xmlhelper.SetAttribute("disk_name", backupManualResponse.m_strDisk);

            // The second data_size write uses the real backup size only when job is 1 and result
            // is 15 or 16. Any other combination writes 0.
            if (((byte)backupManualResponse.m_nJob == 1)
                && (((byte)backupManualResponse.m_nResult == 15)//COMPLETE
                    || ((byte)backupManualResponse.m_nResult == 16)))//UNCOMP_TIME
                xmlhelper.SetAttribute("data_size", backupManualResponse.m_nBackupSize);
            else
                xmlhelper.SetAttribute("data_size", 0);

            xmlhelper.SetAttribute("overlap_track_count", backupManualResponse.m_nOverlapTrackCount);
        }

        /// <summary>
        /// Writes the OID, file name and size of the exported configuration file.
        /// </summary>
        private void MakeCfgExportWXML(XMLHelper xmlhelper, CfgExport cfgExport)
        {
            xmlhelper.SetAttribute("oid", cfgExport.m_byteOID);
            xmlhelper.SetAttribute("file_name", cfgExport.m_strFileName);
            xmlhelper.SetAttribute("file_size", cfgExport.m_nFileSize);
        }

        /// <summary>
        /// progress comes from the caller, which passes reqObj.m_nParam, not from the import
        /// object.
        /// </summary>
        private void MakeCfgImportWXML(XMLHelper xmlhelper, ConfgImport cfgImport, int progress)
        {
            xmlhelper.SetAttribute("oid", cfgImport.m_byteOID);
            xmlhelper.SetAttribute("file_name", cfgImport.m_strFileName);
            xmlhelper.SetAttribute("file_size", cfgImport.m_nFileSize);
            xmlhelper.SetAttribute("item", (UInt32)cfgImport.m_CfgImportType);
            xmlhelper.SetAttribute("progress", progress);
        }

        /// <summary>
        /// Writes the eleven time-zone fields onto whichever node is open, in the same order as
        /// MakeTimeZoneWXML.
        /// </summary>
        private void MakeTimeZoneInfoWXML(XMLHelper xmlhelper, NIWTimeZoneInfo TZInfo)
        {
            xmlhelper.SetAttribute("bias", TZInfo.m_Bias);
            xmlhelper.SetAttribute("standard_month", TZInfo.m_StandardMonth);
            xmlhelper.SetAttribute("standard_dayOfweek", TZInfo.m_StandardDayOfweek);
            xmlhelper.SetAttribute("standard_day", TZInfo.m_StandardDay);
            xmlhelper.SetAttribute("standard_hour", TZInfo.m_StandardHour);
            xmlhelper.SetAttribute("standard_bias", TZInfo.m_StandardBias);
            xmlhelper.SetAttribute("daylight_month", TZInfo.m_DaylightMonth); 
            xmlhelper.SetAttribute("daylight_dayOfweek", TZInfo.m_DaylightDayOfweek);
            xmlhelper.SetAttribute("daylight_day", TZInfo.m_DaylightDay);
            xmlhelper.SetAttribute("daylight_hour", TZInfo.m_DaylightHour);
            xmlhelper.SetAttribute("daylight_bias", TZInfo.m_DaylightBias);
        }
        /// <summary>
        /// Forwards to NVRUtil.OutputDebugString, tagging the output with this instance.
        /// </summary>
        private void OutputDebugString(int level, string debug)
        {
            NVRUtil.OutputDebugString(level, this, debug);
        }

        /// <summary>
        /// Returns the password encrypted with Encrypt.EncryptString when m_nPasswordEncryted is 1,
        /// and unchanged otherwise. It is the same rule the builders above write out inline.
        /// </summary>
        private string GetPassword(string password)
        {            
            if (m_nPasswordEncryted == 1)
            {
                return Encrypt.EncryptString(password);
            }
            else
            {
                return password;
            }
        }

        /// <summary>
        /// P/Invoke declarations for C runtime time functions in msvcrt.dll, all using the cdecl
        /// calling convention.
        /// </summary>
        private static class NativeMethod
        {
            [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern void _tzset();

            /// <summary>
            /// Passing IntPtr.Zero makes _time64 only return the current time without storing it
            /// anywhere.
            /// </summary>
            [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern long _time64(IntPtr timer);

            /// <summary>
            /// __p__timezone and __p__daylight return pointers to the runtime's _timezone and
            /// _daylight integers. The login reply reads them with Marshal.ReadInt32 right after
            /// _tzset.
            /// </summary>
            [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr __p__timezone();

            [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr __p__daylight();
        }
       
    }
}
