/*
 * Turns configuration objects such as storage servers, devices, cameras, schedules, e-mail
 * settings, users and logs into outgoing event data, either as fixed-size binary tags or as XML
 * built through XMLHelper. On the binary side, GetBodyLength sizes a body and small mapping
 * methods translate internal event and unit enums to wire codes. Other helpers copy native structs
 * into a packet or write fixed-width byte strings. On the XML side, Convert*ToWXML wrappers open
 * one element and hand it to a Make*WXML writer, which adds attributes and then child nodes in a
 * fixed order. The current user, set through SetCurrentUserGroup, is shared state: camera and
 * schedule status flags are set or cleared from its authorized-camera list, and the default admin
 * UID is exempt in the camera checks. Passwords pass through GetPassword, which encrypts them
 * while the encryption flag is 1.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using CommonLib;
using CommonLib.Units;
using DataMan.Utility;
using NiwLib.Utility;
using CommonLib.Control;

namespace DllMstrClientMan
{
    partial class EventManager
    {
        /// <summary>
        /// User whose UID and authorized-camera list drive the authorization checks in
        /// IsAuthCamera, SetAuthSchedule and SetUnAuthStatusToCamera. It starts as a fresh User
        /// from the constructor and is replaced as a whole by SetCurrentUserGroup.
        /// </summary>
        User m_currentUser;
        
        /// <summary>
        /// Switch read only by GetPassword. The value 1 means passwords are encrypted before they
        /// are written into XML; any other value writes them as stored.
        /// </summary>
        int m_nPasswordEncryted;

        public EventManager()
        {
            // Starting with a new User means the authorization checks have a user object to read
            // even before SetCurrentUserGroup is first called.
            m_currentUser = new User();
            // Password encryption is on from construction.
            m_nPasswordEncryted = 1;
        }

        public void SetCurrentUserGroup(User ug)
        {
            // Replaces the user reference outright. Later IsAuthCamera, SetAuthSchedule and
            // SetUnAuthStatusToCamera calls read the new object's UID and list, so call this
            // before building camera or schedule output for that user. A null argument makes those
            // later calls throw when they dereference the user.
            m_currentUser = ug;
        }

        /// <summary>
        /// Copies size bytes from the native memory that vnp points at into aPackData starting at
        /// offset, clamped to the end of the array. When offset + size would pass the packet end,
        /// only packet_len - offset bytes are copied and a debug line records offset, size, length
        /// and the type byte. For example, a 100-byte packet with offset 90 and size 20 copies 10
        /// bytes. The type argument is used only in that log line.
        /// </summary>
        unsafe void CopyVNPStructToPacket(IntPtr* vnp, byte[] aPackData, int offset, int size, byte type)
        {
            int packet_len;
            packet_len = aPackData.Length;

            if (offset + size <= packet_len)
            {
                Marshal.Copy(*vnp, aPackData, offset, size);
            }
            else
            {
                Marshal.Copy(*vnp, aPackData, offset, packet_len - offset);

                string strDebug;
                strDebug = string.Format("?????????? CopyVNPStructToPacket OF offset[{0}] size[{1}] packet_len[{2}] vnp_type[{3}]",
                                            offset, size, aPackData.Length, type);
                NVRUtil.OutputDebugString(1, this, strDebug);
            }
        }

        /// <summary>
        /// Returns the byte length a unit's binary body needs. Each unit type has a fixed tag size.
        /// Container types also add per-child tag sizes, but only when mode is IP_SERVER, or
        /// STORAGE_MNGR with an ADD request. Unit types without a case give 0, and evtType never
        /// affects the result.
        /// </summary>
        uint GetBodyLength(Unit unit, BASE_OBJ_TYPE mode, REQ_TYPE reqType, EVENT_TYPE evtType)
        {
            uint dwLen = 0;
            switch (unit.m_nType)
            {
                case UNIT_TYPE.NA:
                case UNIT_TYPE.MASTER:
                case UNIT_TYPE.STORAGE:
                // Server-like units share the single server tag size.
                case UNIT_TYPE.NVR:
                    dwLen = VNP_SERVER_TAG.SIZE;
                    break;
                case UNIT_TYPE.DEVICE:
                    dwLen = VNP_DEVICE_TAG.SIZE;
                    // For a DEVICE in the two child-counting modes, the linked alarm-in list is
                    // read through a Camera cast. One alarm tag is added per linked UID, so 3
                    // linked alarm-ins add 3 × VNP_ALARM_TAG.SIZE.
                    if ((mode == BASE_OBJ_TYPE.IP_SERVER) || (mode == BASE_OBJ_TYPE.STORAGE_MNGR && reqType == REQ_TYPE.ADD))
                    {
                        dwLen += (uint)(((Camera)unit).m_lstLinkedAlarmInUID.Count * VNP_ALARM_TAG.SIZE);
                    }
                    break;
                case UNIT_TYPE.CAMERA:
                    // Camera and video bodies are the camera tag followed by a video-info block.
                    // GetVideoInfoSize derives that block's size from the current codec's
                    // resolution count.
                    dwLen = VNP_CAMERA_TAG.SIZE + GetVideoInfoSize(((Video)unit).m_VideoGetInfo, ((Video)unit).m_nUnitCap);
                    break;
                case UNIT_TYPE.ALARM_IN:
                    dwLen = VNP_ALARM_TAG.SIZE;
                    break;
                case UNIT_TYPE.VIDEO:
                    dwLen = VNP_CAMERA_TAG.SIZE + GetVideoInfoSize(((Video)unit).m_VideoGetInfo, ((Video)unit).m_nUnitCap);
                    break;
                case UNIT_TYPE.SCHEDULE:
                    dwLen = VNP_SCHEDULE_TAG.SIZE;
                    if ((mode == BASE_OBJ_TYPE.IP_SERVER) || (mode == BASE_OBJ_TYPE.STORAGE_MNGR && reqType == REQ_TYPE.ADD))
                    {
                        int nCount, i;
                        nCount = 0;
                        i = 0;
                        // Sums the line counts over the DEF_SCHEDULE.HOUR_OF_WEEK per-slot lists.
                        // The do-while runs its body at least once, so m_aScheduleLineList must
                        // hold at least one list, and as many as that constant.
                        do
                        {
                            nCount += ((ScheduleRecord)unit).m_aScheduleLineList[i].Count;
                            i++;
                        } while (i < DEF_SCHEDULE.HOUR_OF_WEEK);
                        // Replaces the base size with header plus one line tag per line. For
                        // example, slots holding 2, 0 and 3 lines give 5 ×
                        // VNP_SCHEDULE_LINE_TAG.SIZE + VNP_SCHEDULE_TAG.SIZE.
                        dwLen = (uint)(nCount * VNP_SCHEDULE_LINE_TAG.SIZE + VNP_SCHEDULE_TAG.SIZE);
                    }
                    break;
                case UNIT_TYPE.HOLIDAY:
                    dwLen = VNP_HOLIDAY_TAG.SIZE;
                    break;
                case UNIT_TYPE.EMAIL:
                    dwLen = VNP_EMAIL_TAG.SIZE;
                    if ((mode == BASE_OBJ_TYPE.IP_SERVER) || (mode == BASE_OBJ_TYPE.STORAGE_MNGR && reqType == REQ_TYPE.ADD))
                    {
                        // The e-mail body is the header, one tag per receiver and one per CC, then
                        // for each camera a camera tag plus one tag per alarm-in. For example, 2
                        // receivers, 1 CC and one camera with 3 alarm-ins give EMAIL + 2×RECEIVER
                        // + CC + CAMERA + 3×ALARM_IN tag sizes.
                        dwLen = (uint)(((Email)unit).m_lstReceiver.Count * VNP_EMAIL_RECEIVER_TAG.SIZE + VNP_EMAIL_TAG.SIZE);
                        dwLen += (uint)(((Email)unit).m_lstCC.Count * VNP_EMAIL_CC_TAG.SIZE);
                        foreach (Camera camera in ((Email)unit).m_lstCamera)
                        {
                            dwLen += (uint)(camera.m_lstEmailAlarmInUID.Count * VNP_EMAIL_ALARM_IN_TAG.SIZE + VNP_EMAIL_CAMERA_TAG.SIZE);
                        }
                    }
                    break;
                case UNIT_TYPE.EVENT_SOUND:
                    dwLen = VNP_EVENT_SOUND_TAG.SIZE;
                    break;
                case UNIT_TYPE.BACKUP_SCHEDULE:
                    dwLen = VNP_BACKUP_SCHEDULE_TAG.SIZE;
                    break;
                case UNIT_TYPE.SCHEDULE_REMOTE_BACKUP:
                    dwLen = VNP_SCHEDULE_REMOTE_BACKUP_TAG.SIZE;
                    if ((mode == BASE_OBJ_TYPE.IP_SERVER) || (mode == BASE_OBJ_TYPE.STORAGE_MNGR && reqType == REQ_TYPE.ADD))
                    {
                        int nCount, i;
                        nCount = 0;
                        i = 0;
                        // Same summation as for schedules, but over DEF_SCHEDULE.DAY_OF_WEEK lists
                        // and using remote-backup line tags.
                        do
                        {
                            nCount += ((ScheduleRemoteBackup)unit).m_aScheduleLineList[i].Count;
                            i++;
                        } while (i < DEF_SCHEDULE.DAY_OF_WEEK);
                        dwLen = (uint)(nCount * VNP_SCHEDULE_REMOTE_BACKUP_LINE_TAG.SIZE + VNP_SCHEDULE_REMOTE_BACKUP_TAG.SIZE);
                    }
                    break;
                case UNIT_TYPE.USER:
                case UNIT_TYPE.USER_GROUP:
                    dwLen = VNP_USER_GROUP_TAG.SIZE;
                    // USER and USER_GROUP share the group tag. Only a USER also carries one camera
                    // tag per authorized camera UID, which matches MakeUserGroupWXML writing the
                    // camera list only for users.
                    if (((Unit)unit).m_nType == UNIT_TYPE.USER)
                    {
                        dwLen += (uint)(((User)unit).m_lstAuthCameraUID.Count * VNP_USER_CAMERA_TAG.SIZE);
                    }
                    break;
                case UNIT_TYPE.EVENT_SOUND_FILE:
                    dwLen = VNP_EVENT_SOUND_FILE_TAG.SIZE;
                    break;
                case UNIT_TYPE.NTP_SERVER:
                    dwLen = VNP_NTP_SERVER_TAG.SIZE;
                    break;
            }

            // Unit types with no case, such as STORAGE_SERVER or SCHEDULE_LINE, leave dwLen at 0.
            return dwLen;
        }

        /// <summary>
        /// Maps an event type to the command event ID sent on the wire. Each EVT_MAX_* value
        /// collapses to its object's ID, and every listed camera state change shares the CAMERA ID.
        /// Any other value comes back as its own number cast to ushort, so a new event type passes
        /// through unchanged unless a case is added.
        /// </summary>
        ushort GetEventID(EVENT_TYPE evtType)
        {
            switch (evtType)
            {
                case EVENT_TYPE.EVT_MAX_DEVICE:     return VNP_COMMAND_EVENT_ID.DEVICE; 
                case EVENT_TYPE.EVT_MAX_STORAGE:    return VNP_COMMAND_EVENT_ID.STORAGE; 
                case EVENT_TYPE.EVT_MAX_CAMERA:     
                case EVENT_TYPE.EVT_CAMERA_VIDEO_ON:
                case EVENT_TYPE.EVT_CAMERA_VIDEO_OFF:
                case EVENT_TYPE.EVT_CAMERA_AUDIO_ON:
                case EVENT_TYPE.EVT_CAMERA_AUDIO_OFF:
                case EVENT_TYPE.EVT_CAMERA_COVERT_ON:
                case EVENT_TYPE.EVT_CAMERA_COVERT_OFF:
                case EVENT_TYPE.EVT_CAMERA_AUDIO_REC_ON:
                case EVENT_TYPE.EVT_CAMERA_AUDIO_REC_OFF:
                case EVENT_TYPE.EVT_CAMERA_OP_MODE_CHANGED:
                case EVENT_TYPE.EVT_CAMERA_SENSOR_MODE_CHANGED:
                case EVENT_TYPE.EVT_CAMERA_PTZ_STATUS_CHANGED:
                case EVENT_TYPE.EVT_CAMERA_RECORD_SCHEDULE_UID_CHANGED:
                    return VNP_COMMAND_EVENT_ID.CAMERA; 
                case EVENT_TYPE.EVT_MAX_ALARM_IN:   return VNP_COMMAND_EVENT_ID.ALARM_IN; 
                case EVENT_TYPE.EVT_MAX_VIDEO:      return VNP_COMMAND_EVENT_ID.VIDEO; 
                case EVENT_TYPE.EVT_MAX_SCHEDULE:   return VNP_COMMAND_EVENT_ID.SCHEDULE; 
                case EVENT_TYPE.EVT_MAX_HOLIDAY:    return VNP_COMMAND_EVENT_ID.HOLIDAY; 
                case EVENT_TYPE.EVT_MAX_USER_GROUP: return VNP_COMMAND_EVENT_ID.USER_GROUP;
                case EVENT_TYPE.EVT_MAX_SCHEDULE_REMOTE_BACKUP:     return VNP_COMMAND_EVENT_ID.SCHEDULE_REMOTE_BACKUP;
            }

            return (ushort)evtType;
        }

        /// <summary>
        /// Maps the EventObj's m_nSubCommand, read as an EVENT_TYPE, to the one-byte sub-event
        /// code. Values with no case become VNP_SUB_EVENT_TYPE.NONE instead of passing through,
        /// unlike GetEventID and GetVNPObjType, which fall back to a cast.
        /// </summary>
        byte GetSubEventType(EventObj evtObj)
        {
            switch ((EVENT_TYPE)evtObj.m_nSubCommand)
            {
                case EVENT_TYPE.EVT_DEVICE_REGISTRATION_CHANGED:    return VNP_SUB_EVENT_TYPE.DEVICE_SP_i_REG_CHANED;
                case EVENT_TYPE.EVT_DEVICE_UI_CHANGED:              return VNP_SUB_EVENT_TYPE.DEVICE_UI_CHANGED;            
                case EVENT_TYPE.EVT_DEVICE_RECVEVENT_CHANGED:       return VNP_SUB_EVENT_TYPE.DEVICE_RECVEVENT_CHANGED;
                case EVENT_TYPE.EVT_DEVICE_ADDED:                   return VNP_SUB_EVENT_TYPE.DEVICE_ADDED;
                case EVENT_TYPE.EVT_DEVICE_DELETED:                 return VNP_SUB_EVENT_TYPE.DEVICE_DELETED;
                case EVENT_TYPE.EVT_STORAGE_NETWORK_CHANGED:        return VNP_SUB_EVENT_TYPE.STORAGE_NETWORK_CHANGED;
                case EVENT_TYPE.EVT_STORAGE_RECORDING_CHANGED:      return VNP_SUB_EVENT_TYPE.STORAGE_RECORDING_CHANGED;
                case EVENT_TYPE.EVT_CAMERA_BASIC_INFO_CHANGED:      return VNP_SUB_EVENT_TYPE.CAMERA_BASIC_INFO_CHANGD;
                case EVENT_TYPE.EVT_CAMERA_NETWORK_INFO_CHANGED:    return VNP_SUB_EVENT_TYPE.CAMERA_NETWORK_INFO_CHANGD; 
                case EVENT_TYPE.EVT_CAMERA_CONNECTION_INFO_CHANGED: return VNP_SUB_EVENT_TYPE.CAMERA_CONNECTION_INFO_CHANGD;
                case EVENT_TYPE.EVT_CAMERA_RECORDING_INFO_CHANGED:  return VNP_SUB_EVENT_TYPE.CAMERA_RECORDING_INFO_CHANGD;
                case EVENT_TYPE.EVT_CAMERA_TALK_INFO_CHANGED:       return VNP_SUB_EVENT_TYPE.CAMERA_TALK_INFO_CHANGD;
                case EVENT_TYPE.EVT_CAMERA_RELAY_OUT_INFO_CHANGED:  return VNP_SUB_EVENT_TYPE.CAMERA_RELAY_OUT_INFO_CHANGD;
                case EVENT_TYPE.EVT_CAMERA_IVS_INFO_CHANGED:        return VNP_SUB_EVENT_TYPE.CAMERA_IVS_INFO_CHANGED;
                case EVENT_TYPE.EVT_ALARM_IN_CONNECTION_CHANGED:    return VNP_SUB_EVENT_TYPE.ALARM_IN_INFO_CHANGED;
                case EVENT_TYPE.EVT_CAMERA_DDNS_CHANGED:            return VNP_SUB_EVENT_TYPE.CAMERA_DDNS_CHANGED;
                case EVENT_TYPE.EVT_VIDEO_OTHER_INFO_CHANGED:       return VNP_SUB_EVENT_TYPE.VIDEO_OTHER_INFO_CHANGED;
                case EVENT_TYPE.EVT_VIDEO_VIDEO_INFO_CHANGED:       return VNP_SUB_EVENT_TYPE.VIDEO_VIDEO_INFO_CHANGED;
                case EVENT_TYPE.EVT_VIDEO_PTZ_INFO_CHANGED:         return VNP_SUB_EVENT_TYPE.VIDEO_PTZ_INFO_CHANGED;
                case EVENT_TYPE.EVT_VIDEO_AUDIO_INFO_CHANGED:       return VNP_SUB_EVENT_TYPE.VIDEO_AUDIO_INFO_CHANGED;
                case EVENT_TYPE.EVT_SCHEDULE_NAME_CHANGED:          return VNP_SUB_EVENT_TYPE.SCHEDULE_NAME_CHANGED;
                case EVENT_TYPE.EVT_SCHEDULE_LINE_ADDED:            return VNP_SUB_EVENT_TYPE.SCHEDULE_LINE_ADDED;
                case EVENT_TYPE.EVT_SCHEDULE_LINE_CHANGED:          return VNP_SUB_EVENT_TYPE.SCHEDULE_LINE_CHANGED;
                case EVENT_TYPE.EVT_SCHEDULE_LINE_DELETED:          return VNP_SUB_EVENT_TYPE.SCHEDULE_LINE_DELETED;
                case EVENT_TYPE.EVT_SCHEDULE_RELATION_CHANGED:      return VNP_SUB_EVENT_TYPE.SCHEDULE_RELATION_CHANGED;
                case EVENT_TYPE.EVT_HOLIDAY_CHANGED:                return VNP_SUB_EVENT_TYPE.HOLIDAY_CHANGED;
                case EVENT_TYPE.EVT_EMAIL_GENERAL_CHANGED:          return VNP_SUB_EVENT_TYPE.EMAIL_GENERAL_CHANGED;
                case EVENT_TYPE.EVT_EMAIL_RECEIVER_CHANGED:         return VNP_SUB_EVENT_TYPE.EMAIL_RECEIVER_CHANGED;
                case EVENT_TYPE.EVT_EMAIL_CC_CHANGED:               return VNP_SUB_EVENT_TYPE.EMAIL_CC_CHANGED;
                case EVENT_TYPE.EVT_EMAIL_CAMERA_CHANGED:           return VNP_SUB_EVENT_TYPE.EMAIL_CAMERA_CHANGED;                
                case EVENT_TYPE.EVT_BACKUP_SCHEDULE_CHANGED:        return VNP_SUB_EVENT_TYPE.BACKUP_SCHEDULE_CHANGED;
                case EVENT_TYPE.EVT_USER_GROUP_CHANGED:             return VNP_SUB_EVENT_TYPE.USER_GROUP_CHANGED;
                case EVENT_TYPE.EVT_USER_CAMERA_CHANGED:            return VNP_SUB_EVENT_TYPE.USER_CAMERA_CHANGED;
                case EVENT_TYPE.EVT_MASTER_SYSTEM_SETTING_CHANGED:  return VNP_SUB_EVENT_TYPE.MASTER_SYSTEM_SETTING_CHANGED;
                case EVENT_TYPE.EVT_USER_GROUP_PERMISSION_CHANGED:  return VNP_SUB_EVENT_TYPE.USER_GROUP_PERMISSION_CHANGED;
                case EVENT_TYPE.EVT_SAVE_LOG_CHANGED:               return VNP_SUB_EVENT_TYPE.SAVE_LOG_CHANGED;
                case EVENT_TYPE.EVT_MASTER_EVENT_SOUND_CHANGED:     return VNP_SUB_EVENT_TYPE.EVENT_SOUND_CMD;
                case EVENT_TYPE.EVT_MASTER_SCHEDULED_RESTART_OPTION:return VNP_SUB_EVENT_TYPE.MASTER_SCHEDULED_RESTART_OPTION;
                case EVENT_TYPE.EVT_MASTER_SCHEDULED_RESTART:       return VNP_SUB_EVENT_TYPE.MASTER_SCHEDULED_RESTART;
                case EVENT_TYPE.EVT_MASTER_NTP_CMD:                 return VNP_SUB_EVENT_TYPE.MASTER_NTP_CMD;
            }

            return VNP_SUB_EVENT_TYPE.NONE;
        }

        /// <summary>
        /// Fills a fixed field of exactly len bytes at target with source encoded by
        /// Encoding.Default, zero-padded after the text. The text is first cut to at most len - 1
        /// characters. If its encoded bytes still exceed len - 1, the character count is reduced by
        /// that byte excess.
        /// </summary>
        unsafe void ConvertStringToChar(string source, byte* target, int len) 
        {
            // Character cut: with len 8, any text longer than 7 characters keeps only its first 7.
            if (source.Length > (len - 1)) 
            {
                source = source.Substring(0, (len - 1));
            }

            int nByteCount;
            nByteCount = Encoding.Default.GetByteCount(source);
            if (nByteCount > (len - 1))
            {
                // Byte cut: the excess bytes are taken off the character count. With len 8, 7
                // characters encoding to 10 bytes keep 8 - 10 + 7 - 1 = 4 characters.
                source = source.Substring(0, (len - nByteCount + source.Length - 1));
            }
            byte[] temp;            
            // temp has len bytes and starts zeroed, so every byte after the encoded text stays 0.
            // The whole field is then overwritten with these len bytes.
            temp = new byte[len];
            Buffer.BlockCopy(Encoding.Default.GetBytes(source), 0, temp, 0, Encoding.Default.GetByteCount(source));
            IntPtr ptrTarget;
            ptrTarget = (IntPtr)target;
            // target must point at len writable bytes, because the full buffer is always copied
            // whatever the text length.
            Marshal.Copy(temp, 0, ptrTarget, len);
        }

        /// <summary>
        /// Maps an internal unit type to the one-byte object type used on the wire. STORAGE and
        /// STORAGE_SERVER both become STORAGE. Types without a case, USER among them, fall back to
        /// (byte)unitType, which keeps only the low eight bits.
        /// </summary>
        byte GetVNPObjType(UNIT_TYPE unitType)
        {
            switch (unitType)
            {
                case UNIT_TYPE.NA:                  return VNP_OBJ_TYPE.NA;
                case UNIT_TYPE.MASTER:              return VNP_OBJ_TYPE.MASTER; 
                case UNIT_TYPE.STORAGE:
                case UNIT_TYPE.STORAGE_SERVER:      return VNP_OBJ_TYPE.STORAGE; 
                case UNIT_TYPE.DEVICE:              return VNP_OBJ_TYPE.DEVICE; 
                case UNIT_TYPE.CAMERA:              return VNP_OBJ_TYPE.CAMERA; 
                case UNIT_TYPE.ALARM_IN:            return VNP_OBJ_TYPE.ALARMIN;
                case UNIT_TYPE.VIDEO:               return VNP_OBJ_TYPE.VIDEO;
                case UNIT_TYPE.SCHEDULE:            return VNP_OBJ_TYPE.SCHEDULE;
                case UNIT_TYPE.HOLIDAY:             return VNP_OBJ_TYPE.HOLIDAY;
                case UNIT_TYPE.USER_GROUP:          return VNP_OBJ_TYPE.USER_GROUP;
                case UNIT_TYPE.SCHEDULE_LINE:       return VNP_OBJ_TYPE.SCHEDULE_LINE;
                case UNIT_TYPE.G_PAGE:              return VNP_OBJ_TYPE.G_PAGE;
                case UNIT_TYPE.G_PAGE_ELEMENT:      return VNP_OBJ_TYPE.G_PAGE_ELEMENT;
                case UNIT_TYPE.NVR:                 return VNP_OBJ_TYPE.NVR;
                case UNIT_TYPE.EMAIL:               return VNP_OBJ_TYPE.EMAIL; 
                case UNIT_TYPE.EMAIL_RECEIVER:      return VNP_OBJ_TYPE.EMAIL_RECEIVER;
                case UNIT_TYPE.EMAIL_CC:            return VNP_OBJ_TYPE.EMAIL_CC;
                case UNIT_TYPE.EMAIL_CAMERA:        return VNP_OBJ_TYPE.EMAIL_CAMERA;
                case UNIT_TYPE.DISK_INFO:           return VNP_OBJ_TYPE.DISK_INFO;
                case UNIT_TYPE.EVENT_SOUND:         return VNP_OBJ_TYPE.EVENT_SOUND;
                case UNIT_TYPE.BACKUP_SCHEDULE:     return VNP_OBJ_TYPE.BACKUP_SCHEDULE;
                case UNIT_TYPE.RECORD_INFO:         return VNP_OBJ_TYPE.RECORD_INFO;
                case UNIT_TYPE.NETWORK_INFO:        return VNP_OBJ_TYPE.NETWORK_INFO;
                case UNIT_TYPE.DDNS_INFO:           return VNP_OBJ_TYPE.DDNS_INFO;
                case UNIT_TYPE.SYSTEM_SETTING:      return VNP_OBJ_TYPE.SYSTEM_SETTING;
                case UNIT_TYPE.EVENT_SOUND_FILE:    return VNP_OBJ_TYPE.EVENT_SOUND_FILE;
                case UNIT_TYPE.I_SERVER:            return VNP_OBJ_TYPE.I_SERVER;
                case UNIT_TYPE.BACKUP_INFO:         return VNP_OBJ_TYPE.BACKUP_INFO;
                case UNIT_TYPE.NTP_SERVER:          return VNP_OBJ_TYPE.NTP_SERVER;
                case UNIT_TYPE.SCHEDULE_REMOTE_BACKUP:      return VNP_OBJ_TYPE.SCHEDULE_REMOTE_BACKUP;
                case UNIT_TYPE.SCHEDULE_REMOTE_BACKUP_LINE: return VNP_OBJ_TYPE.SCHEDULE_REMOTE_BACKUP_LINE;
                case UNIT_TYPE.VIDEO_CHANNEL:       return VNP_OBJ_TYPE.VIDEO_CHANNEL;
                case UNIT_TYPE.WORKSPACE:           return VNP_OBJ_TYPE.WORKSPACE;
            }
            return (byte)unitType;
        }

        /// <summary>
        /// Only LOAD, UNLOAD and DELETED are translated to VNP event codes. Every other event type
        /// is passed on as the low byte of its numeric value.
        /// </summary>
        byte GetEventType(EVENT_TYPE evtType)
        {
            if (evtType == EVENT_TYPE.EVT_LOAD)
                return VNP_EVENT_TYPE.LOAD;

            if (evtType == EVENT_TYPE.EVT_UNLOAD)
                return VNP_EVENT_TYPE.UNLOAD;

            if (evtType == EVENT_TYPE.EVT_DELETED)
                return VNP_EVENT_TYPE.DELETED;

            return (byte)evtType;
        }

        /// <summary>
        /// Each of the three compared values returns the same constant it matched. So for every
        /// input the result equals (byte)evtParam, the low eight bits; an input of 0x105 yields
        /// 0x05.
        /// </summary>
        byte GetEventParam(int evtParam)
        {
            if (evtParam == VNP_EVENT_PARAM.LIVE_REMOTE_AUDIO_ON)
                return VNP_EVENT_PARAM.LIVE_REMOTE_AUDIO_ON;

            if (evtParam == VNP_EVENT_PARAM.LIVE_REMOTE_AUDIO_OFF)
                return VNP_EVENT_PARAM.LIVE_REMOTE_AUDIO_OFF;

            if (evtParam == VNP_EVENT_PARAM.LIVE_REMOTE_AUDIO_FORCE2ME)
                return VNP_EVENT_PARAM.LIVE_REMOTE_AUDIO_FORCE2ME;

            return (byte)evtParam; 
        }

        /// <summary>
        /// Size of the video-info block. It is the fixed tag alone unless a codec list exists and
        /// the current codec ID is non-zero; then it is that tag plus one resolution tag per
        /// resolution of the current codec. Codec IDs are 1-based, so ID 2 with 4 resolutions reads
        /// list index 1 and gives 4 × VNP_RESOLUTION_INFO_TAG.SIZE + VNP_VIDEO_INFO_TAG.SIZE. The
        /// ID must not exceed the list count, and unitCap never affects the result.
        /// </summary>
        uint GetVideoInfoSize(VideoGetInfo videoGetInfo, UNIT_CAP unitCap)
        {
            uint video_info_size;
            video_info_size = VNP_VIDEO_INFO_TAG.SIZE;
            if (videoGetInfo.m_lstCodecInfo.Count > 0)
            {
                ushort nCurrentCodecID = videoGetInfo.m_nCurrentCodecID;
                if (nCurrentCodecID > 0)
                {
                    video_info_size = videoGetInfo.m_lstCodecInfo[nCurrentCodecID - 1].m_nResolutionCount * VNP_RESOLUTION_INFO_TAG.SIZE + VNP_VIDEO_INFO_TAG.SIZE;
                }
            }
            return video_info_size;
        }

        /// <summary>
        /// Returns true when cameraUID appears in the current user's authorized-camera list, found
        /// by a linear scan that stops at the first match. A miss for the default admin UID is
        /// logged and still reported as authorized, so the admin never gets false here.
        /// </summary>
        bool IsAuthCamera(uint cameraUID)
        {
            bool bResult = false;

            foreach (uint authCamUID in m_currentUser.m_lstAuthCameraUID)
            {
                if (authCamUID == cameraUID)
                {
                    bResult = true;
                    break;
                }
            }

            if (m_currentUser.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_UID && bResult == false)
            {
                string strDebug;
                strDebug = string.Format("?????????? EventManager::IsAuthCamera admin not all auth cam!!! cameraUID [{0}]",
                                            cameraUID);
                NVRUtil.OutputDebugString(1, this, strDebug);
                bResult = true;
            }

            return bResult; 
        }

        /// <summary>
        /// Sets the NO_AUTH_CAM bit in the native camera tag's status through the pointer and
        /// leaves the other bits as they were. Unlike SetUnAuthStatusToCamera, it makes no
        /// exception for the admin.
        /// </summary>
        unsafe void SetUnAuthCamera(VNP_CAMERA_TAG* vnp_camera)
        {
            vnp_camera->status |= (ushort)(CAMERAUNIT_STATUS.NO_AUTH_CAM);
        }

        /// <summary>
        /// The result is stored only in schedule.m_nStatus. The NO_AUTH_CAM bit is cleared first
        /// and set again if a listed camera UID is missing from the current user's list. No
        /// exception is made for the default admin UID.
        /// </summary>
        void SetAuthSchedule(ScheduleRecord schedule)
        {
            //schedule가 카메라의 자식 개체인데, 카메라가 모두 권한이 있는지 모를 때,
            //이 함수를 call 한다. 카메라중 한 대라도 해당 계정의 권한 카메라 리스트에 없으면 에러를 주입하고 막는다.
            schedule.m_nStatus = (ushort)(schedule.m_nStatus & (~(ushort)SCHEDULE_STATUS.NO_AUTH_CAM));

            // Shortcut by counting: a schedule naming more cameras than the user has authorized,
            // such as 5 against 3, is flagged without any lookup.
            if (schedule.m_lstCameraUID.Count > m_currentUser.m_lstAuthCameraUID.Count)
            {
                schedule.m_nStatus |= (ushort)(SCHEDULE_STATUS.NO_AUTH_CAM);
                return;
            }

            // Otherwise each camera UID is looked up in turn, and the first miss sets the flag and
            // returns. An empty camera list leaves the flag cleared.
            foreach (uint cameraUID in schedule.m_lstCameraUID)
            {
                bool bAuth = false;
                foreach (uint authCamUID in m_currentUser.m_lstAuthCameraUID)
                {
                    if (authCamUID == cameraUID)
                    {
                        bAuth = true;
                        break;
                    }
                }
                if (bAuth == false)
                {
                    schedule.m_nStatus |= (ushort)(SCHEDULE_STATUS.NO_AUTH_CAM);
                    return;
                }
            }
        }

        /// <summary>
        /// Builds a standalone document rooted at NVR that holds only the RECORD_INFO node of the
        /// first data item, which must be a StorageServer. The bytes from XmlToArray are the packet
        /// body.
        /// </summary>
        byte[] ConvertStorageRecordToWXMLPacket(EventObj evtObj)
        {
            StorageServer storageServer = (StorageServer)evtObj.m_lstData[0];
            XMLHelper xmh = new XMLHelper("NVR");
            MakeRecordInfoWXML(xmh, storageServer.m_RecordInfo, (int)storageServer.m_nUID);
            return xmh.XmlToArray();
        }

        /// <summary>
        /// MakeVideoInfoListWXML sets its uid and codec attributes before opening any child, so
        /// those attributes land on the VIDEO_INFO root itself, with one CODEC_INFO child at most.
        /// </summary>
        byte[] ConvertVideoInfoToWXMLPacket(EventObj evtObj)
        {
            Video video = (Video)evtObj.m_lstData[0];

            XMLHelper xmh = new XMLHelper("VIDEO_INFO");
            MakeVideoInfoListWXML(xmh, video);
            return xmh.XmlToArray();
        }

        /// <summary>
        /// Same shape as the record-info packet, but the NVR root holds the BACKUP_COMMON node
        /// built from the storage's backup info.
        /// </summary>
        byte[] ConvertBackupCommonToWXMLPacket(EventObj evtObj)
        {
            StorageServer storageServer = (StorageServer)evtObj.m_lstData[0];
            XMLHelper xmh = new XMLHelper("NVR");
            MakeBackupCommonInfoWXML(xmh, storageServer.m_BackupInfo, (int)storageServer.m_nUID);
            return xmh.XmlToArray();
        }

        /// <summary>
        /// Writes one LOG node for each of the first m_nParam items of m_lstData, each cast to Log.
        /// m_nParam must not exceed the list count, and 0 or a negative value gives an empty
        /// LOG_LIST. The attributes are the same ones MakeLogItemWXML writes.
        /// </summary>
        byte[] ConvertLogListToWXMLPacket(EventObj evtObj)
        {
            XMLHelper xmh = new XMLHelper("LOG_LIST");
            Log log;
            for (int i = 0; i < evtObj.m_nParam; i++)
            {
                log = (Log)evtObj.m_lstData[i];
                xmh.BeginNode("LOG");

                xmh.SetAttribute("log_datetime", NVRUtil.ConvertDateTimeToTimeT(log.m_nTime));
                xmh.SetAttribute("log_type", (uint)log.m_nType);
                xmh.SetAttribute("description", log.m_strDescription);
                xmh.SetAttribute("user", log.m_strUser);
                xmh.SetAttribute("what", log.m_strWhat);
                xmh.SetAttribute("before", log.m_strBefore);
                xmh.SetAttribute("after", log.m_strAfter);

                xmh.EndNode();
            }
            return xmh.XmlToArray();
        }

        /// <summary>
        /// Single-log variant: only m_lstData[0] goes in, through MakeLogItemWXML, under the same
        /// LOG_LIST root as the list form.
        /// </summary>
        byte[] ConvertLogToWXMLPacket(EventObj evtObj)
        {
            XMLHelper xmh = new XMLHelper("LOG_LIST");
            Log log = (Log)evtObj.m_lstData[0];
            MakeLogItemWXML(xmh, log);
            return xmh.XmlToArray();
        }

        /// <summary>
        /// Only the status of the first item, an NTPServerEvt, is written, narrowed to a byte, as
        /// an attribute of the NTP_SERVER root itself.
        /// </summary>
        byte[] ConvertNTPServerToWXMLPacket(EventObj evtObj)
        {
            XMLHelper xmh = new XMLHelper("NTP_SERVER");
            NTPServerEvt ntpServerEvt = (NTPServerEvt)evtObj.m_lstData[0];
            xmh.SetAttribute("status", (byte)ntpServerEvt.m_nStatus);
            return xmh.XmlToArray();
        }

        /// <summary>
        /// The DISK_LIST root gets one DISK_INFO child for each capture drive whose formatting is
        /// done, as filtered by MakeDiskListWXML.
        /// </summary>
        byte[] ConvertDiskListToWXMLPacket(EventObj evtObj)
        {
            StorageServer storageServer = (StorageServer)evtObj.m_lstData[0];

            XMLHelper xmh = new XMLHelper("DISK_LIST");
            MakeDiskListWXML(xmh, storageServer);
            return xmh.XmlToArray();
        }

        /// <summary>
        /// Each Convert*ToWXML helper opens one named element, lets the matching writer fill its
        /// attributes and children, and closes it. The caller supplies the XMLHelper whose open
        /// node receives the element.
        /// </summary>
        void ConvertRootToWXML(XMLHelper xmlhelper, Unit unit)
        {
            xmlhelper.BeginNode("UNIT");
            AddBaseUnitAttribute(xmlhelper, unit);
            xmlhelper.EndNode();
        }

        void ConvertStorageToWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            xmlhelper.BeginNode("NVR");
            MakeStorageWXML(xmlhelper, storage);
            xmlhelper.EndNode();
        }

        void ConvertDeviceToWXML(XMLHelper xmlhelper, Device device)
        {
            xmlhelper.BeginNode("DEVICE");
            MakeDeviceWXML(xmlhelper, device);
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Passes CAMERA_AUTH_INFO.NONE, so the camera's status attribute is decided by looking the
        /// camera up in the current user's list.
        /// </summary>
        void ConvertCameraToWXML(XMLHelper xmlhelper, Camera camera, EVENT_TYPE evtType)
        {
            xmlhelper.BeginNode("CAMERA");
            MakeCameraWXML(xmlhelper, camera, evtType, CAMERA_AUTH_INFO.NONE);
            xmlhelper.EndNode();
        }

        void ConvertAlarmInToWXML(XMLHelper xmlhelper, AlarmIn alarmIn)
        {
            xmlhelper.BeginNode("ALARM_IN");
            MakeAlarmInWXML(xmlhelper, alarmIn);
            xmlhelper.EndNode();
        }

        void ConvertVideoToWXML(XMLHelper xmlhelper, Video video)
        {
            xmlhelper.BeginNode("VIDEO");
            MakeVideoWXML(xmlhelper, video);
            xmlhelper.EndNode();
        }

        void ConvertScheduleToWXML(XMLHelper xmlhelper, ScheduleRecord schedule, EVENT_TYPE evtType)
        {
            xmlhelper.BeginNode("SCHEDULE");
            MakeScheduleWXML(xmlhelper, schedule, evtType);
            xmlhelper.EndNode();
        }

        void ConvertHolidayToWXML(XMLHelper xmlhelper, Holiday holiday)
        {
            xmlhelper.BeginNode("HOLIDAY");
            MakeHolidayWXML(xmlhelper, holiday);
            xmlhelper.EndNode();
        }

        void ConvertEmailToWXML(XMLHelper xmlhelper, Email email, EVENT_TYPE evtType)
        {
            xmlhelper.BeginNode("EMAIL");
            MakeEmailWXML(xmlhelper, email, evtType);
            xmlhelper.EndNode();
        }

        void ConvertBackupScheduleToWXML(XMLHelper xmlhelper, BackupSchedule backupSchedule)
        {
            xmlhelper.BeginNode("BACKUP_SCHEDULE");
            MakeBackupScheduleWXML(xmlhelper, backupSchedule);
            xmlhelper.EndNode();
        }

        void ConvertUserGroupToWXML(XMLHelper xmlhelper, User ug, EVENT_TYPE evtType)
        {
            xmlhelper.BeginNode("USER_GROUP");
            MakeUserGroupWXML(xmlhelper, ug, evtType);
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Writes the base attributes and file name inline, the same pair MakeEventSoundFileWXML
        /// writes into its caller's open node.
        /// </summary>
        void ConvertEventSoundFileToWXML(XMLHelper xmlhelper, EventSoundFile file)
        {
            xmlhelper.BeginNode("EVENT_SOUND_FILE");
            AddBaseUnitAttribute(xmlhelper, file);
            xmlhelper.SetAttribute("file_name", file.m_strFileName);
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Fills an open storage element. The basic attributes come first, then child nodes. The
        /// device SP, vendor and event-sound children appear only for servers in NVR mode, while
        /// disk, record, network, DDNS, system-setting, backup and NTP nodes are written in every
        /// mode.
        /// </summary>
        void MakeStorageWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            //+++ 여기서부터 STORAGE 정보 입력
            AddBaseUnitAttribute(xmlhelper, storage);
            MakeStorageBasicWXML(xmlhelper, storage);

            if (storage.m_nServerMode == SERVER_MODE.NVR)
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
            MakeNTPInfoWXML(xmlhelper, storage);
            //--- 여기까지 STORAGE 정보 입력
        }

        /// <summary>
        /// Adds the storage's own attributes, then the ADDRESS and ACTIVATE_CAMERA children.
        /// MakeStorageWXML calls this before its other child writers, so these attributes are set
        /// while the storage element is still the open node.
        /// </summary>
        void MakeStorageBasicWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            xmlhelper.SetAttribute("oid", storage.m_byteOID);
            xmlhelper.SetAttribute("server_mode", (byte)storage.m_nServerMode);
            xmlhelper.SetAttribute("user_id", storage.m_strUserID);
            string strPassword;
            // The password attribute carries GetPassword's output, which is encrypted while
            // m_nPasswordEncryted is 1.
            strPassword = GetPassword(storage.m_strPassword);
            xmlhelper.SetAttribute("password", strPassword);
            xmlhelper.SetAttribute("storage_remote_port", storage.m_NetworkInfo.m_nStorageRemotePort);
            xmlhelper.SetAttribute("storage_control_port", storage.m_NetworkInfo.m_nStorageControlPort);
            xmlhelper.SetAttribute("storage_media_port", storage.m_NetworkInfo.m_nStorageMediaPort);
            xmlhelper.SetAttribute("version", storage.m_strVersion);
            xmlhelper.SetAttribute("model", storage.m_strModel);

            // The logged version and model are the same strings just written as attributes.
            string debug = string.Format("^^^^^ EventManager::MakeStorageBasicWXML version[{0}] model[{1}]",
                                                storage.m_strVersion, storage.m_strModel);
            NVRUtil.OutputDebugString(1, this, debug);

            MakeStorageAddrWXML(xmlhelper, storage);
            MakeStorageActivatedCameraListWXML(xmlhelper, storage);
        }

        /// <summary>
        /// One ADDRESS node per peer address, in list order. The count check before the do-while
        /// keeps an empty list from being indexed, so it writes nothing.
        /// </summary>
        void MakeStorageAddrWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            int i = 0;
            if (0 < storage.m_lstPeerAddress.Count)
            {
                do
                {
                    xmlhelper.BeginNode("ADDRESS");
                    xmlhelper.SetAttribute("address", storage.m_lstPeerAddress[i]);
                    xmlhelper.EndNode();
                    ++i;
                } while (i < storage.m_lstPeerAddress.Count);
            }
        }

        /// <summary>
        /// Writes exactly CamInfo.MAX_COUNT_CAMERA ACTIVATE_CAMERA nodes, one per slot of
        /// m_arrActivatedCamUID, whatever the slots hold. There is no count guard, so the array
        /// needs at least that many entries.
        /// </summary>
        void MakeStorageActivatedCameraListWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            int i = 0;
            do
            {
                xmlhelper.BeginNode("ACTIVATE_CAMERA");
                xmlhelper.SetAttribute("camera_activate", storage.m_arrActivatedCamUID[i]);
                xmlhelper.EndNode();
                ++i;
            } while (i < CamInfo.MAX_COUNT_CAMERA);
        }

        /// <summary>
        /// One DEVICE_SP node per registered device ID, with the storage UID as parent. The device
        /// ID fills both sub_type and device_sp_id.
        /// </summary>
        void MakeStorageDeviceSPWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            foreach (DeviceID deviceID in storage.m_regInfo.m_lstDeviceID)
            {
                xmlhelper.BeginNode("DEVICE_SP");
                xmlhelper.SetAttribute("type", (ushort)UNIT_TYPE.DEVICE_SP);
                xmlhelper.SetAttribute("sub_type", deviceID.m_nDeviceID);
                xmlhelper.SetAttribute("parent_p_uid", storage.m_nUID);
                xmlhelper.SetAttribute("device_sp_id", deviceID.m_nDeviceID);
                xmlhelper.SetAttribute("device_sp_path", deviceID.m_strSPPath);
                xmlhelper.EndNode();
            }
        }

        void MakeStorageVendorWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            // sub_type is a running index from 0 in list order. Reordering m_lstVendor therefore
            // changes which vendor gets which sub_type.
            int nSubType = 0;
            foreach (Vendor vendor in storage.m_regInfo.m_lstVendor)
            {
                xmlhelper.BeginNode("VENDOR");
                xmlhelper.SetAttribute("type", (ushort)UNIT_TYPE.VENDOR);
                xmlhelper.SetAttribute("sub_type", nSubType++);
                xmlhelper.SetAttribute("parent_p_uid", storage.m_nUID);
                xmlhelper.SetAttribute("vendor_name", vendor.m_strVendorName);
                xmlhelper.SetAttribute("device_name", vendor.m_strDeviceName);
                xmlhelper.SetAttribute("device_sp_id", vendor.m_nDeviceID);
                xmlhelper.SetAttribute("exist_mac", vendor.m_nExistMAC);
                xmlhelper.SetAttribute("update", vendor.m_nUpdate);
                xmlhelper.SetAttribute("address_type", vendor.m_strAddressType);
                xmlhelper.SetAttribute("ip", vendor.m_strIP);
                xmlhelper.SetAttribute("url", vendor.m_strURL);
                xmlhelper.SetAttribute("samsung_ddns", vendor.m_strQuavilorDDNS);
                xmlhelper.SetAttribute("ipolis_ddns", vendor.m_striPOLiSDDNS);
                xmlhelper.EndNode();
            }
        }

        /// <summary>
        /// The event-sound node reuses the storage UID as both its own uid and its parent. It
        /// always reports the LOAD event type, whatever m_nObjEventType holds.
        /// </summary>
        void MakeEventSoundInfoWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            xmlhelper.BeginNode("EVENT_SOUND");
            xmlhelper.SetAttribute("uid", storage.m_nUID);
            xmlhelper.SetAttribute("type", (ushort)VNP_OBJ_TYPE.EVENT_SOUND);
            xmlhelper.SetAttribute("parent_p_uid", storage.m_nUID);
            xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.LOAD);
            xmlhelper.SetAttribute("device_event_sound", storage.m_EventSound.m_strDeviceEventSound);
            xmlhelper.SetAttribute("record_event_sound", storage.m_EventSound.m_strRecordEventSound);
            xmlhelper.SetAttribute("use_event_sound_type", (byte)storage.m_EventSound.m_UseEventSoundType);
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Only capture drives whose formatting is done are written. Other drives are skipped, but
        /// the index still advances past them.
        /// </summary>
        void MakeDiskListWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            int i = 0;
            if (0 < storage.m_lstDiskInfo.Count)
            {
                do
                {
                    if (storage.m_lstDiskInfo[i].m_nDriveType == CommonLib.DRIVE_TYPE.CAPTURE_DRIVE && storage.m_lstDiskInfo[i].m_nFormatStatus == FORMAT_STATUS.DONE)
                    {
                        DiskInfo diskInfo = storage.m_lstDiskInfo[i];

                        xmlhelper.BeginNode("DISK_INFO");

                        xmlhelper.SetAttribute("uid", diskInfo.m_nStorageUID);
                        xmlhelper.SetAttribute("type", (ushort)UNIT_TYPE.DISK_INFO);
                        xmlhelper.SetAttribute("parent_p_uid", diskInfo.m_nStorageUID);
                        xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.LOAD);
                        // sub_type is the first character of the disk name, so the name must be
                        // non-empty or Substring throws.
                        xmlhelper.SetAttribute("sub_type", diskInfo.m_strName.Substring(0, 1));
                        xmlhelper.SetAttribute("disk_type", (byte)diskInfo.m_nDriveType);
                        xmlhelper.SetAttribute("disk_name", diskInfo.m_strName);
                        // Sizes are shifted right by 20 bits, which divides by 1,048,576 and drops
                        // the remainder: 5,368,709,120 becomes 5120.
                        xmlhelper.SetAttribute("free_space", (uint)(diskInfo.m_nFreeSpace >> 20));
                        xmlhelper.SetAttribute("used_space", (uint)(diskInfo.m_nUsedSpace >> 20));
                        xmlhelper.SetAttribute("total_space", (uint)(diskInfo.m_nTotalSpace >> 20));
                        xmlhelper.SetAttribute("disk_status", (byte)diskInfo.m_nDiskStatus);
                        xmlhelper.SetAttribute("write_bandwidth", diskInfo.m_nWriteBandwidth);
                        xmlhelper.SetAttribute("display_option", (uint)diskInfo.m_nDisplayOption);

                        xmlhelper.EndNode();
                    }
                    i++;
                } while (i < storage.m_lstDiskInfo.Count);
            }
        }

        /// <summary>
        /// Same DISK_INFO layout MakeDiskListWXML writes for each disk, but for one given disk and
        /// without the capture-drive and format filter.
        /// </summary>
        void MakeDiskInfoWXML(XMLHelper xmlhelper, DiskInfo disk)
        {
            xmlhelper.BeginNode("DISK_INFO");

            xmlhelper.SetAttribute("uid", disk.m_nStorageUID);
            xmlhelper.SetAttribute("type", (ushort)UNIT_TYPE.DISK_INFO);
            xmlhelper.SetAttribute("parent_p_uid", disk.m_nStorageUID);
            xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.LOAD);
            xmlhelper.SetAttribute("sub_type", disk.m_strName.Substring(0, 1));
            xmlhelper.SetAttribute("disk_type", (byte)disk.m_nDriveType);
            xmlhelper.SetAttribute("disk_name", disk.m_strName);
            xmlhelper.SetAttribute("free_space", (uint)(disk.m_nFreeSpace >> 20));
            xmlhelper.SetAttribute("used_space", (uint)(disk.m_nUsedSpace >> 20));
            xmlhelper.SetAttribute("total_space", (uint)(disk.m_nTotalSpace >> 20));
            xmlhelper.SetAttribute("disk_status", (byte)disk.m_nDiskStatus);
            xmlhelper.SetAttribute("write_bandwidth", disk.m_nWriteBandwidth);
            xmlhelper.SetAttribute("display_option", (uint)disk.m_nDisplayOption);

            xmlhelper.EndNode();
        }

        /// <summary>
        /// Deletion form: it writes only the identifying attributes and the DELETED event type,
        /// with no sizes or status.
        /// </summary>
        void MakeDeletedDiskInfoWXML(XMLHelper xmlhelper, DiskInfo disk)
        {
            xmlhelper.BeginNode("DISK_INFO");

            xmlhelper.SetAttribute("uid", disk.m_nStorageUID);
            xmlhelper.SetAttribute("type", (ushort)UNIT_TYPE.DISK_INFO);
            xmlhelper.SetAttribute("parent_p_uid", disk.m_nStorageUID);
            xmlhelper.SetAttribute("event_type", VNP_EVENT_TYPE.DELETED);
            xmlhelper.SetAttribute("sub_type", disk.m_strName.Substring(0, 1));
            xmlhelper.SetAttribute("disk_name", disk.m_strName);

            xmlhelper.EndNode();
        }

        /// <summary>
        /// event_type is taken from the instance's m_nObjEventType, so the value it holds at call
        /// time is stamped on this node. The network, DDNS, system-setting, backup and NTP nodes
        /// follow the same rule.
        /// </summary>
        void MakeRecordInfoWXML(XMLHelper xmlhelper, RecordInfo record, int storageUID)
        {
            xmlhelper.BeginNode("RECORD_INFO");
            xmlhelper.SetAttribute("uid", storageUID);
            xmlhelper.SetAttribute("type", (ushort)UNIT_TYPE.RECORD_INFO);
            xmlhelper.SetAttribute("parent_p_uid", storageUID);
            xmlhelper.SetAttribute("event_type", m_nObjEventType);
            xmlhelper.SetAttribute("use_autodel_recfile", record.m_nUseAutoRemoveFile);
            xmlhelper.SetAttribute("rec_file_size", record.m_nFileSize);            
            xmlhelper.SetAttribute("rec_autodel_duration", record.m_nAutoRemoveDay);
            xmlhelper.SetAttribute("use_overwrite", record.m_nUseOverwrite);
            xmlhelper.SetAttribute("min_free_space", record.m_nMinFreeSpace);
            xmlhelper.SetAttribute("max_pre_rec", record.m_nMaxPreRec);
            xmlhelper.SetAttribute("use_recover_rec", record.m_nUseRecoverRec);
            xmlhelper.EndNode();
        }

        void MakeNetworkInfoWXML(XMLHelper xmlhelper, NetworkInfo network, int storageUID)
        {
            xmlhelper.BeginNode("NETWORK_INFO");
            xmlhelper.SetAttribute("uid", storageUID);
            xmlhelper.SetAttribute("type", (ushort)UNIT_TYPE.NETWORK_INFO);
            xmlhelper.SetAttribute("parent_p_uid", storageUID);
            xmlhelper.SetAttribute("event_type", m_nObjEventType);
            xmlhelper.SetAttribute("nic_use_count", network.m_nNicUseCount);
            // Both NIC entries are read by fixed index. m_lstNicInfo must therefore reach the
            // SECOND_NIC position, even when nic_use_count is lower.
            xmlhelper.SetAttribute("mac1", network.m_lstNicInfo[NETWORK.FIRST_NIC].m_strMACAddress);            
            xmlhelper.SetAttribute("bandwidth1", (byte)network.m_lstNicInfo[NETWORK.FIRST_NIC].m_nBandwidth);
            xmlhelper.SetAttribute("mac2", network.m_lstNicInfo[NETWORK.SECOND_NIC].m_strMACAddress);
            xmlhelper.SetAttribute("bandwidth2", (byte)network.m_lstNicInfo[NETWORK.SECOND_NIC].m_nBandwidth);
            xmlhelper.SetAttribute("storage_remote_port", network.m_nStorageRemotePort);
            xmlhelper.SetAttribute("master_control_port", network.m_nMasterControlPort);
            xmlhelper.SetAttribute("storage_control_port", network.m_nStorageControlPort);
            xmlhelper.SetAttribute("storage_media_port", network.m_nStorageMediaPort);
            // reserved_port is derived rather than stored: a remote port of 5000 gives 5001.
            xmlhelper.SetAttribute("reserved_port", network.m_nStorageRemotePort + 1);
            xmlhelper.SetAttribute("http_port", network.m_nHTTPPort);
            xmlhelper.SetAttribute("rtsp_port", network.m_nRTSPPort);
            xmlhelper.SetAttribute("accept_user_count", network.m_nMaxUserCount);
            xmlhelper.SetAttribute("client_connection_type", (byte)network.m_nProtocolType);
            xmlhelper.SetAttribute("multicast_addr", network.m_strMulticastAddress);
            xmlhelper.SetAttribute("multicast_port", network.m_nMulticastPort);
            xmlhelper.SetAttribute("multicast_ttl", network.m_nMulticastTTL);
            xmlhelper.EndNode();
        }

        void MakeDDNSInfoWXML(XMLHelper xmlhelper, DDNSInfo ddns, int storageUID)
        {
            xmlhelper.BeginNode("DDNS_INFO");
            xmlhelper.SetAttribute("uid", storageUID);
            xmlhelper.SetAttribute("type", (ushort)UNIT_TYPE.DDNS_INFO);
            xmlhelper.SetAttribute("parent_p_uid", storageUID);
            xmlhelper.SetAttribute("event_type", m_nObjEventType);
            xmlhelper.SetAttribute("use_ddns", ddns.m_nUseDDNS);            
            xmlhelper.SetAttribute("ddns_type", (byte)ddns.m_nDDNSType);
            xmlhelper.SetAttribute("ddns_host_name", ddns.m_strHostName);
            xmlhelper.SetAttribute("ddns_id", ddns.m_strID);
            string strPassword;
            // The DDNS password also passes through GetPassword before it is written.
            strPassword = GetPassword(ddns.m_strPassword);            
            xmlhelper.SetAttribute("ddns_password", strPassword);
            xmlhelper.SetAttribute("ddns_update_duration", ddns.m_nUpdateDuration);
            xmlhelper.SetAttribute("mac_addr", ddns.m_strMACAddress);
            xmlhelper.EndNode();
        }

        void MakeBackupCommonInfoWXML(XMLHelper xmlhelper, BackupInfo backupInfo, int storageUID)
        {
            xmlhelper.BeginNode("BACKUP_COMMON");
            xmlhelper.SetAttribute("uid", storageUID);
            xmlhelper.SetAttribute("type", (ushort)UNIT_TYPE.BACKUP_INFO);
            xmlhelper.SetAttribute("parent_p_uid", storageUID);
            xmlhelper.SetAttribute("event_type", m_nObjEventType);
            // Each value is narrowed: the retry cycle and auto-delete flag to a byte, the retry
            // count and day count to ushort.
            xmlhelper.SetAttribute("retry_cycle", (byte)backupInfo.m_nRetryCycle);
            xmlhelper.SetAttribute("retry_count", (ushort)backupInfo.m_nRetryCount);
            xmlhelper.SetAttribute("use_autodel", (byte)backupInfo.m_nUseAutoRemoveFile);
            xmlhelper.SetAttribute("autodel_duration", (ushort)backupInfo.m_nAutoRemoveDay);
            xmlhelper.EndNode();
        }

        void MakeSystemSettingInfoWXML(XMLHelper xmlhelper, SystemCfg sysCfg, int storageUID)
        {
            xmlhelper.BeginNode("SYSTEM_SETTING");
            xmlhelper.SetAttribute("uid", storageUID);
            xmlhelper.SetAttribute("type", (ushort)VNP_OBJ_TYPE.SYSTEM_SETTING);
            xmlhelper.SetAttribute("parent_p_uid", storageUID);
            xmlhelper.SetAttribute("event_type", m_nObjEventType);
            xmlhelper.SetAttribute("language", (byte)sysCfg.m_nLanguage);
            xmlhelper.SetAttribute("date_format", (byte)sysCfg.m_nDateFormat);
            xmlhelper.SetAttribute("delimeter", (byte)sysCfg.m_nDelimeter);
            xmlhelper.SetAttribute("overwrite_option", (byte)sysCfg.m_nOverwriteOption);
            xmlhelper.SetAttribute("save_log_duration", (ushort)sysCfg.m_nLogDuration);
            xmlhelper.SetAttribute("save_log_type", (uint)sysCfg.m_nSaveLogType);
            xmlhelper.SetAttribute("windows_logon_id", sysCfg.m_strWindowsID);            
            // The Windows logon password is written as stored. Unlike the storage, device, DDNS,
            // e-mail and user passwords, it does not go through GetPassword.
            xmlhelper.SetAttribute("windows_logon_pwd", sysCfg.m_strWindowsPassword);
            xmlhelper.SetAttribute("use_restarting", sysCfg.m_bUseSysRestart);
            xmlhelper.SetAttribute("restart_duration_day", sysCfg.m_nSysRestartDuration);
            // The restart time, like the other date-time attributes built here, is converted with
            // NVRUtil.ConvertDateTimeToTimeT.
            xmlhelper.SetAttribute("restart_duration_time", NVRUtil.ConvertDateTimeToTimeT(sysCfg.m_tSysRestartTime));
            // system_nic_count equals the number of NIC children that MakeSystemSettingNICListWXML
            // writes just below.
            xmlhelper.SetAttribute("system_nic_count", sysCfg.m_lstNicInfo.Count);
            xmlhelper.SetAttribute("use_ipfilter", sysCfg.m_nUseIPFilter);
            MakeSystemSettingNICListWXML(xmlhelper, sysCfg);
            MakeSystemSettingAllowedIPListWXML(xmlhelper, sysCfg);
            xmlhelper.EndNode();
        }

        /// <summary>
        /// One NIC node per entry, carrying the name, MAC and IP address. An empty list writes
        /// nothing.
        /// </summary>
        void MakeSystemSettingNICListWXML(XMLHelper xmlhelper, SystemCfg sysCfg)
        {
            int i = 0;
            if (0 < sysCfg.m_lstNicInfo.Count)
            {
                do
                {
                    xmlhelper.BeginNode("NIC");
                    xmlhelper.SetAttribute("nic", sysCfg.m_lstNicInfo[i].m_strNIC);
                    xmlhelper.SetAttribute("mac", sysCfg.m_lstNicInfo[i].m_strMACAddress);
                    xmlhelper.SetAttribute("ip_addr", sysCfg.m_lstNicInfo[i].m_strIPAddress);
                    xmlhelper.EndNode();
                    ++i;
                } while (i < sysCfg.m_lstNicInfo.Count);
            }
        }

        /// <summary>
        /// One ALLOWED_IP node per entry in list order. An empty list writes nothing.
        /// </summary>
        void MakeSystemSettingAllowedIPListWXML(XMLHelper xmlhelper, SystemCfg sysCfg)
        {
            int i = 0;
            if (0 < sysCfg.m_lstAllowedIP.Count)
            {
                do
                {
                    xmlhelper.BeginNode("ALLOWED_IP");
                    xmlhelper.SetAttribute("allowed_ip", sysCfg.m_lstAllowedIP[i]);
                    xmlhelper.EndNode();
                    ++i;
                } while (i < sysCfg.m_lstAllowedIP.Count);
            }
        }

        /// <summary>
        /// The NTP node reuses the storage UID as uid and parent. Its date and time parts are
        /// narrowed individually: the year to ushort, the other parts to a byte, and the cycle to
        /// uint.
        /// </summary>
        void MakeNTPInfoWXML(XMLHelper xmlhelper, StorageServer storage)
        {
            xmlhelper.BeginNode("NTP");

            xmlhelper.SetAttribute("uid", storage.m_nUID);
            xmlhelper.SetAttribute("type", (ushort)VNP_OBJ_TYPE.NTP_SERVER);
            xmlhelper.SetAttribute("parent_p_uid", storage.m_nUID);
            xmlhelper.SetAttribute("event_type", m_nObjEventType);
            xmlhelper.SetAttribute("server_status", (byte)storage.m_NTPInfo.m_nServerStatus);
            xmlhelper.SetAttribute("set_mode", (byte)storage.m_NTPInfo.m_nSetMode);
            xmlhelper.SetAttribute("address", storage.m_NTPInfo.m_strAddress);
            xmlhelper.SetAttribute("year", (ushort)storage.m_NTPInfo.m_nYear);
            xmlhelper.SetAttribute("month", (byte)storage.m_NTPInfo.m_nMonth);
            xmlhelper.SetAttribute("day", (byte)storage.m_NTPInfo.m_nDay);
            xmlhelper.SetAttribute("hour", (byte)storage.m_NTPInfo.m_nHour);
            xmlhelper.SetAttribute("minute", (byte)storage.m_NTPInfo.m_nMinute);
            xmlhelper.SetAttribute("second", (byte)storage.m_NTPInfo.m_nSecond);
            xmlhelper.SetAttribute("use_schedule", (byte)storage.m_NTPInfo.m_nUseSchedule);
            xmlhelper.SetAttribute("cycle_sec", (uint)storage.m_NTPInfo.m_nCycle);
            
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Device attributes in a fixed order. The version goes through SetAttributeEx rather than
        /// SetAttribute, as the camera's remote_name also does.
        /// </summary>
        void MakeDeviceWXML(XMLHelper xmlhelper, Device device)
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
            string strPassword;
            strPassword = GetPassword(device.m_strPassword);
            xmlhelper.SetAttribute("password", strPassword);
            xmlhelper.SetAttribute("ddns_id", device.m_strDDNSID);
            xmlhelper.SetAttribute("enc", device.m_nEnc);
            xmlhelper.SetAttribute("priority", device.m_nPriority);
            xmlhelper.SetAttribute("display_name", device.m_strDisplayName);
            xmlhelper.SetAttribute("protocol_type", device.m_nProtocolType);
        }

        /// <summary>
        /// Writes a camera element's attributes, with auth choosing how status is derived. NONE
        /// asks IsAuthCamera. UNAUTH sets NO_AUTH_CAM through SetUnAuthStatusToCamera, which leaves
        /// the default admin's status as it is. AUTH clears the bit. Any other auth value writes no
        /// status attribute at all.
        /// </summary>
        void MakeCameraWXML(XMLHelper xmlhelper, Camera camera, EVENT_TYPE evtType, CAMERA_AUTH_INFO auth)
        {
            AddBaseUnitAttribute(xmlhelper, camera);
            if (auth == CAMERA_AUTH_INFO.NONE)
            {
                if (IsAuthCamera(camera.m_nUID) == true)
                    xmlhelper.SetAttribute("status", camera.m_nStatus);
                else
                    xmlhelper.SetAttribute("status", SetUnAuthStatusToCamera(camera.m_nStatus));
            }
            else if (auth == CAMERA_AUTH_INFO.UNAUTH)
            {
                xmlhelper.SetAttribute("status", SetUnAuthStatusToCamera(camera.m_nStatus));
            }
            else if (auth == CAMERA_AUTH_INFO.AUTH)
            {
                // Clearing removes only the NO_AUTH_CAM bit and keeps every other status bit.
                xmlhelper.SetAttribute("status", (ushort)(camera.m_nStatus & ~(ushort)CAMERAUNIT_STATUS.NO_AUTH_CAM));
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
            // The manual-start bool is written as 1 or 0.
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
            
            xmlhelper.SetAttribute("usable_alarm_in_count", camera.m_lstLinkedAlarmInUID.Count);
            xmlhelper.SetAttribute("event_duration", camera.m_nEventDuration);                        
            xmlhelper.SetAttribute("video_source_count", camera.m_nVideoSourceCount);
            xmlhelper.SetAttribute("live_video_source", (int)camera.m_LiveVideoSource);
            xmlhelper.SetAttribute("live_video_source2", (int)camera.m_LiveVideoSource2);
            xmlhelper.SetAttribute("record_video_source", (int)camera.m_RecordVideoSource);
            xmlhelper.SetAttribute("normal_resolution", (byte)camera.m_NormalCamResolution);
            xmlhelper.SetAttribute("normal_quality", (byte)camera.m_NormalCamQuality);
            xmlhelper.SetAttribute("normal_framerate", (byte)camera.m_NormalCamFrameRate);
            xmlhelper.SetAttribute("resolution_cap", camera.m_nResolutionCap);
            xmlhelper.SetAttribute("framerate_cap", camera.m_nFrameRateCap);
            xmlhelper.SetAttribute("quality_cap", camera.m_nQualityCap);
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
            // All three codec attributes go through GetCodecType after the stored numbers are cast
            // to CODEC_TYPE.
            xmlhelper.SetAttribute("video_codec", GetCodecType((CommonLib.CODEC_TYPE)camera.m_nVideoCodec));
            xmlhelper.SetAttribute("audio_codec", GetCodecType((CommonLib.CODEC_TYPE)camera.m_nAudioDecoder));
            xmlhelper.SetAttribute("audio_encoder", GetCodecType((CommonLib.CODEC_TYPE)camera.m_nAudioEncoder));
            xmlhelper.SetAttribute("talk_sample_rate", camera.m_nTalkSampleRate);
            xmlhelper.SetAttribute("talk_bits_per_sample", (int)camera.m_nTalkBitsPerSample);
            xmlhelper.SetAttribute("talk_channel", (int)camera.m_nTalkChannel);
            xmlhelper.SetAttribute("talk_frame_size", camera.m_nTalkFrameSize);
            xmlhelper.SetAttribute("schedule_remote_backup_uid", camera.m_nScheduleRemoteBackupUID);
            xmlhelper.SetAttribute("rec_autodel_duration", camera.m_Record.m_nAutoRemoveDay);
            xmlhelper.SetAttributeEx("remote_name", camera.m_strName);
            // remote_model is always written as an empty string.
            xmlhelper.SetAttribute("remote_model", "");
            xmlhelper.SetAttribute("current_disk", (int)camera.m_Record.m_CurrRecDisk);

            // Deletion events leave out the alarm list.
            if (evtType != EVENT_TYPE.EVT_DELETED)
                MakeCameraAlarmListWXML(xmlhelper, camera);
        }

        void MakeAlarmInWXML(XMLHelper xmlhelper, AlarmIn alarmIn)
        {
            AddBaseUnitAttribute(xmlhelper, alarmIn);

            xmlhelper.SetAttribute("oid", alarmIn.m_byteOID);
            xmlhelper.SetAttribute("unit_cap", (int)alarmIn.m_nUnitCap);
            xmlhelper.SetAttribute("preset", alarmIn.m_nPreset);
        }

        void MakeVideoWXML(XMLHelper xmlhelper, Video video)
        {
            AddBaseUnitAttribute(xmlhelper, video);

            xmlhelper.SetAttribute("oid", video.m_byteOID);
            xmlhelper.SetAttribute("unit_cap", (int)video.m_nUnitCap);
            // video_info_size is the same value GetVideoInfoSize computes for the binary body, so
            // the XML and binary forms agree on it.
            xmlhelper.SetAttribute("video_info_size", GetVideoInfoSize(video.m_VideoGetInfo, video.m_nUnitCap));
            
            xmlhelper.BeginNode("VIDEO_INFO");
            MakeVideoInfoListWXML(xmlhelper, video);
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Writes uid and codec attributes on the currently open node, then at most one CODEC_INFO
        /// child for the current codec. The 1-based ID becomes an index checked at both ends: ID 0
        /// gives -1, and an ID above the list count is skipped. In either case only the attributes
        /// remain.
        /// </summary>
        void MakeVideoInfoListWXML(XMLHelper xmlhelper, Video video)
        {
            VideoGetInfo videoGetInfo;

            videoGetInfo = video.m_VideoGetInfo;

            xmlhelper.SetAttribute("uid", videoGetInfo.m_nUID);
            xmlhelper.SetAttribute("codec_count", (byte)videoGetInfo.m_nCodecCount);
            xmlhelper.SetAttribute("current_codec_id", (byte)videoGetInfo.m_nCurrentCodecID);
            if (videoGetInfo.m_lstCodecInfo.Count > 0)
            {
                int nCodecIndex;
                nCodecIndex = videoGetInfo.m_nCurrentCodecID - 1;
                if (nCodecIndex > -1)
                {
                    if (videoGetInfo.m_lstCodecInfo.Count > nCodecIndex)
                    {
                        MakeCodecInfoListWXML(xmlhelper, videoGetInfo.m_lstCodecInfo[nCodecIndex], video.m_nUnitCap);
                    }
                }
            }
        }

        /// <summary>
        /// frame_rate_value depends on the unit capability bit AVAILABLE_SUPPORT_FRAMERATE_CH. When
        /// the bit is set, the stored value is written as is. Otherwise the stored value is a
        /// 1-based index into the codec's frame-rate list.
        /// </summary>
        void MakeCodecInfoListWXML(XMLHelper xmlhelper, CommonLib.Control.CodecInfo codecInfo, UNIT_CAP unitCap)
        {
            xmlhelper.BeginNode("CODEC_INFO");
            xmlhelper.SetAttribute("codec_id", (byte)codecInfo.m_nCodecID);
            xmlhelper.SetAttribute("changed_Item", (byte)codecInfo.m_ChangedType); 
            xmlhelper.SetAttribute("codec_type", GetCodecType(codecInfo.m_CodecType));
            xmlhelper.SetAttribute("quality_count", (byte)codecInfo.m_nQualityCount);
            xmlhelper.SetAttribute("quality_value", (byte)codecInfo.m_nQualityValue);
            xmlhelper.SetAttribute("compression_count", (byte)codecInfo.m_nCompressionCount);
            xmlhelper.SetAttribute("compression_value", (byte)codecInfo.m_nCompressionValue);
            if (((int)unitCap & (int)UNIT_CAP2.AVAILABLE_SUPPORT_FRAMERATE_CH) == (int)UNIT_CAP2.AVAILABLE_SUPPORT_FRAMERATE_CH)
            {
                xmlhelper.SetAttribute("frame_rate_value", (uint)codecInfo.m_nFrameRateValue);
            }
            else
            {
                int nIndex;
                nIndex = codecInfo.m_nFrameRateValue - 1;
                // An out-of-range index is logged and replaced by the first entry. Value 3 with
                // the list [30, 15, 7] gives index 2 and writes 7, while value 5 or 0 logs and
                // writes 30.
                if (nIndex < 0 || codecInfo.m_lstFrameRateInfo.Count < nIndex + 1)
                {
                    string strDebug;
                    strDebug = string.Format("#1-1-Error!!!!! EventManager::MakeCodecInfoListWXML fr_count[{0}] Index[{1}] !!!!!",
                                                codecInfo.m_lstFrameRateInfo.Count, (codecInfo.m_nFrameRateValue - 1));
                    NVRUtil.OutputDebugString(1, this, strDebug);
                    nIndex = 0;
                }
                if (codecInfo.m_lstFrameRateInfo.Count > nIndex)
                {
                    xmlhelper.SetAttribute("frame_rate_value", (uint)codecInfo.m_lstFrameRateInfo[nIndex]);
                }
                else
                {
                    // With an empty frame-rate list, the fixed value 20000 is written.
                    xmlhelper.SetAttribute("frame_rate_value", 20000);
                }
            }
            xmlhelper.SetAttribute("bitrate_control_count", (byte)codecInfo.m_nBitrateControlCount);
            xmlhelper.SetAttribute("bitrate_control_value", (byte)codecInfo.m_BitrateControlValue);
            xmlhelper.SetAttribute("bitrate_value", codecInfo.m_nBitrateValue);
            xmlhelper.SetAttribute("gop_size_min", (byte)codecInfo.m_nGOPSizeMin);
            xmlhelper.SetAttribute("gop_size_max", (byte)codecInfo.m_nGOPSizeMax);
            xmlhelper.SetAttribute("gop_size_value", (byte)codecInfo.m_nGOPSizeValue);
            xmlhelper.SetAttribute("resolution_info_count", (byte)codecInfo.m_nResolutionCount);
            xmlhelper.SetAttribute("resolution_info_value", (byte)codecInfo.m_nResolutionValue);
            xmlhelper.SetAttribute("profile_mode", codecInfo.m_ProfileMode);
            MakeResolutionListWXML(xmlhelper, codecInfo, unitCap);
            xmlhelper.EndNode();
        }

        /// <summary>
        /// Writes m_nFrameRateCount FRAMERATE nodes by index, so the list must hold at least that
        /// many entries.
        /// </summary>
        void MakeFramerateListWXML(XMLHelper xmlhelper, CommonLib.Control.CodecInfo codecInfo)
        {
            int i = 0;
            if (0u < codecInfo.m_nFrameRateCount)
            {
                do
                {
                    xmlhelper.BeginNode("FRAMERATE");
                    xmlhelper.SetAttribute("framerate", codecInfo.m_lstFrameRateInfo[i]);
                    xmlhelper.EndNode();
                    ++i;
                } while (i < codecInfo.m_nFrameRateCount);
            }
        }

        /// <summary>
        /// One RESOLUTION node per resolution, up to m_nResolutionCount, which must not exceed the
        /// resolution list length. When the capability bit is set, framerate_max comes from each
        /// resolution entry. Otherwise it is the highest value in the codec-wide frame-rate list,
        /// the same for every resolution. With neither, 20000 is written after a log line.
        /// </summary>
        void MakeResolutionListWXML(XMLHelper xmlhelper, CommonLib.Control.CodecInfo codecInfo, UNIT_CAP unitCap)
        {
            int i = 0;
            if (0u < codecInfo.m_nResolutionCount)
            {
                int i2, max_fr;
                string strDebug;

                int unitCap2 = ((int)unitCap) & (int)UNIT_CAP2.AVAILABLE_SUPPORT_FRAMERATE_CH;
                do
                {
                    xmlhelper.BeginNode("RESOLUTION");
                    xmlhelper.SetAttribute("width", codecInfo.m_lstResolutionInfo[i].m_nWidth);
                    xmlhelper.SetAttribute("height", codecInfo.m_lstResolutionInfo[i].m_nHeight);

                    // 최대 프레임율
                    if (unitCap2 == (int)UNIT_CAP2.AVAILABLE_SUPPORT_FRAMERATE_CH)
                    {
                        //카메라에서 지원하는 resolution의 max fps를 반영							
                        xmlhelper.SetAttribute("framerate_max", codecInfo.m_lstResolutionInfo[i].m_nMaxFramerate);
                    }
                    else if (codecInfo.m_lstFrameRateInfo.Count > 0)
                    {
                        // Linear maximum search starting from 0: the list [15, 30, 5] yields 30.
                        max_fr = 0;
                        i2 = 0;
                        if (codecInfo.m_lstFrameRateInfo.Count > 0)
                        {
                            do
                            {
                                if (codecInfo.m_lstFrameRateInfo[i2] > max_fr)
                                    max_fr = codecInfo.m_lstFrameRateInfo[i2];
                                i2++;
                            } while (codecInfo.m_lstFrameRateInfo.Count > i2);
                        }
                        xmlhelper.SetAttribute("framerate_max", max_fr);
                    }
                    else
                    {
                        strDebug = string.Format("#5-1-Error!!!!! EventManager::MakeResolutionListWXML fr_count[{0}] Index[{1}] !!!!!",
                                                    codecInfo.m_lstFrameRateInfo.Count, 0);
                        NVRUtil.OutputDebugString(1, this, strDebug);
                        xmlhelper.SetAttribute("framerate_max", 20000);
                    }

                    xmlhelper.SetAttribute("bitrate_CBR_min", codecInfo.m_lstResolutionInfo[i].m_nMinCBRBitrate);
                    xmlhelper.SetAttribute("bitrate_CBR_max", codecInfo.m_lstResolutionInfo[i].m_nMaxCBRBitrate);
                    xmlhelper.SetAttribute("bitrate_VBR_min", codecInfo.m_lstResolutionInfo[i].m_nMinVBRBitrate);
                    xmlhelper.SetAttribute("bitrate_VBR_max", codecInfo.m_lstResolutionInfo[i].m_nMaxVBRBitrate);
                    xmlhelper.SetAttribute("bitrate_CBR_default", codecInfo.m_lstResolutionInfo[i].m_nDefaultCBRBitrate);
                    xmlhelper.SetAttribute("bitrate_VBR_default", codecInfo.m_lstResolutionInfo[i].m_nDefaultVBRBitrate);
                    xmlhelper.EndNode();
                    ++i;
                } while (i < codecInfo.m_nResolutionCount);
            }
        }

        void MakeScheduleWXML(XMLHelper xmlhelper, ScheduleRecord schedule, EVENT_TYPE evtType)
        {
            AddBaseUnitAttribute(xmlhelper, schedule);
            // line_count_1 to line_count_8 read the first eight slot lists by fixed index, so the
            // array needs at least eight lists. The counts are written even for deletions; only
            // the lines are skipped.
            xmlhelper.SetAttribute("line_count_1", schedule.m_aScheduleLineList[0].Count);
            xmlhelper.SetAttribute("line_count_2", schedule.m_aScheduleLineList[1].Count);
            xmlhelper.SetAttribute("line_count_3", schedule.m_aScheduleLineList[2].Count);
            xmlhelper.SetAttribute("line_count_4", schedule.m_aScheduleLineList[3].Count);
            xmlhelper.SetAttribute("line_count_5", schedule.m_aScheduleLineList[4].Count);
            xmlhelper.SetAttribute("line_count_6", schedule.m_aScheduleLineList[5].Count);
            xmlhelper.SetAttribute("line_count_7", schedule.m_aScheduleLineList[6].Count);
            xmlhelper.SetAttribute("line_count_8", schedule.m_aScheduleLineList[7].Count);

            if (evtType != EVENT_TYPE.EVT_DELETED)
                MakeScheduleLineListWXML(xmlhelper, schedule);
        }

        /// <summary>
        /// Walks all DEF_SCHEDULE.HOUR_OF_WEEK slot lists in order and writes one SCHEDULE_LINE per
        /// line. Each line starts with the parent schedule's base attributes, then sets its own
        /// type, parent_l_uid and time range.
        /// </summary>
        void MakeScheduleLineListWXML(XMLHelper xmlhelper, ScheduleRecord schedule)
        {
            for (int j = 0; j < DEF_SCHEDULE.HOUR_OF_WEEK; j++)
            {
                for (int i = 0; i < schedule.m_aScheduleLineList[j].Count; i++)
                {
                    xmlhelper.BeginNode("SCHEDULE_LINE");
                    
                    AddBaseUnitAttribute(xmlhelper, schedule);
                    xmlhelper.SetAttribute("type", (ushort)VNP_OBJ_TYPE.SCHEDULE_LINE);
                    xmlhelper.SetAttribute("parent_l_uid", schedule.m_nUID);
                    xmlhelper.SetAttribute("dayofweek", (byte)schedule.m_aScheduleLineList[j][i].m_nDayOfWeek);
                    xmlhelper.SetAttribute("start_hour", schedule.m_aScheduleLineList[j][i].m_nStartHour);
                    xmlhelper.SetAttribute("start_minute", schedule.m_aScheduleLineList[j][i].m_nStartMin);
                    xmlhelper.SetAttribute("end_hour", schedule.m_aScheduleLineList[j][i].m_nEndHour);
                    xmlhelper.SetAttribute("end_minute", schedule.m_aScheduleLineList[j][i].m_nEndMin);
                    xmlhelper.SetAttribute("rec_type", (int)schedule.m_aScheduleLineList[j][i].m_ScheduleType);
                    
                    xmlhelper.EndNode();
                }
            }
        }

        void MakeHolidayWXML(XMLHelper xmlhelper, Holiday holiday)
        {
            AddBaseUnitAttribute(xmlhelper, holiday);
            // The date and range bounds are converted with NVRUtil.ConvertDateTimeToTimeT; the
            // cycle and range types are narrowed to a byte.
            xmlhelper.SetAttribute("date", NVRUtil.ConvertDateTimeToTimeT(holiday.m_tDate));
            xmlhelper.SetAttribute("cycle_type", (byte)holiday.m_nCycleType);
            xmlhelper.SetAttribute("cycle_count", holiday.m_nCycleCount);
            xmlhelper.SetAttribute("range_start", NVRUtil.ConvertDateTimeToTimeT(holiday.m_tRangeStart));
            xmlhelper.SetAttribute("range_type", (byte)holiday.m_nRangeType);
            xmlhelper.SetAttribute("range_count", holiday.m_nRangeCount);
            xmlhelper.SetAttribute("range_end", NVRUtil.ConvertDateTimeToTimeT(holiday.m_tRangeEnd));
        }

        void MakeEmailWXML(XMLHelper xmlhelper, Email email, EVENT_TYPE evtType)
        {
            AddBaseUnitAttribute(xmlhelper, email);            
            xmlhelper.SetAttribute("subject", email.m_strSubject);            
            // The three counts are written before the lists and stay even on deletion. A deleted
            // e-mail therefore still reports its list sizes, while the child nodes are omitted.
            xmlhelper.SetAttribute("receiver_count", email.m_lstReceiver.Count);            
            xmlhelper.SetAttribute("cc_count", email.m_lstCC.Count);            
            xmlhelper.SetAttribute("camera_count", email.m_lstCamera.Count);            
            xmlhelper.SetAttribute("sender_name", email.m_strSenderName);            
            xmlhelper.SetAttribute("sender_address", email.m_strSenderAddr);
            xmlhelper.SetAttribute("sender_server", email.m_strSenderServer);
            xmlhelper.SetAttribute("use_sender_authentication", email.m_nUseAuthentication);
            xmlhelper.SetAttribute("sender_id", email.m_strSenderID);            
            string strPassword;
            strPassword = GetPassword(email.m_strSenderPwd);
            xmlhelper.SetAttribute("sender_password", strPassword);
            xmlhelper.SetAttribute("smtp_port", email.m_nSMTPPort);
            xmlhelper.SetAttribute("smtp_use_ssl", (sbyte)email.m_bUseSSL);

            if (evtType != EVENT_TYPE.EVT_DELETED)
            {                   
                MakeEmailReceiverListWXML(xmlhelper, email);
                MakeEmailCCListWXML(xmlhelper, email);
                MakeEmailCameraListWXML(xmlhelper, email);
            }            
        }

        /// <summary>
        /// Each RECEIVER starts from the e-mail's base attributes, then sets its own type and its
        /// uid from the receiver entry, with the e-mail UID as parent_l_uid.
        /// </summary>
        void MakeEmailReceiverListWXML(XMLHelper xmlhelper, Email email)
        {
            int i = 0;
            if (0 < email.m_lstReceiver.Count)
            {
                do
                {
                    xmlhelper.BeginNode("RECEIVER");
                    AddBaseUnitAttribute(xmlhelper, email);
                    xmlhelper.SetAttribute("type", (ushort)VNP_OBJ_TYPE.EMAIL_RECEIVER);
                    xmlhelper.SetAttribute("uid", email.m_lstReceiver[i].m_nUID);
                    xmlhelper.SetAttribute("parent_l_uid", email.m_nUID);
                    xmlhelper.SetAttribute("receiver_address", email.m_lstReceiver[i].m_strAddress);
                    xmlhelper.EndNode();
                    ++i;
                } while (i < email.m_lstReceiver.Count);
            }
        }

        /// <summary>
        /// CC nodes follow the receiver pattern: e-mail base attributes, then their own type and
        /// uid, with the e-mail as parent.
        /// </summary>
        void MakeEmailCCListWXML(XMLHelper xmlhelper, Email email)
        {
            int i = 0;
            if (0 < email.m_lstCC.Count)
            {
                do
                {
                    xmlhelper.BeginNode("CC");
                    AddBaseUnitAttribute(xmlhelper, email);
                    xmlhelper.SetAttribute("type", (ushort)VNP_OBJ_TYPE.EMAIL_CC);
                    xmlhelper.SetAttribute("uid", email.m_lstCC[i].m_nUID);
                    xmlhelper.SetAttribute("parent_l_uid", email.m_nUID);
                    xmlhelper.SetAttribute("cc_address", email.m_lstCC[i].m_strAddress);
                    xmlhelper.EndNode();
                    ++i;
                } while (i < email.m_lstCC.Count);
            }
        }

        /// <summary>
        /// One CAMERA node per linked camera. alarm_in_count is cast to a byte, so only its low 8
        /// bits are written. The camera's alarm list is written inside the CAMERA node before it
        /// closes.
        /// </summary>
        void MakeEmailCameraListWXML(XMLHelper xmlhelper, Email email)
        {
            int i = 0;
            if (0 < email.m_lstCamera.Count)
            {
                do
                {
                    xmlhelper.BeginNode("CAMERA");
                    AddBaseUnitAttribute(xmlhelper, email);
                    xmlhelper.SetAttribute("type", (ushort)VNP_OBJ_TYPE.EMAIL_CAMERA);
                    xmlhelper.SetAttribute("parent_l_uid", email.m_nUID);
                    xmlhelper.SetAttribute("camera_uid", email.m_lstCamera[i].m_nUID);
                    xmlhelper.SetAttribute("email_event_type", (int)email.m_lstCamera[i].m_EmailEventType);
                    xmlhelper.SetAttribute("alarm_in_count", (byte)email.m_lstCamera[i].m_lstEmailAlarmInUID.Count);
                    MakeEmailCameraAlarmListWXML(xmlhelper, email, email.m_lstCamera[i]);
                    xmlhelper.EndNode();

                    ++i;
                } while (i < email.m_lstCamera.Count);
            }
        }

        void MakeBackupScheduleWXML(XMLHelper xmlhelper, BackupSchedule backupSchedule)
        {
            AddBaseUnitAttribute(xmlhelper, backupSchedule);
            xmlhelper.SetAttribute("cycle_type", (byte)backupSchedule.m_nCycleType);
            xmlhelper.SetAttribute("start_dayweek", (byte)backupSchedule.m_nBackupDayOfWeek);
            // Start and range times are converted with NVRUtil.ConvertDateTimeToTimeT; the
            // day-of-week values are narrowed to a byte.
            xmlhelper.SetAttribute("start_time", NVRUtil.ConvertDateTimeToTimeT(backupSchedule.m_tBackupTime));
            xmlhelper.SetAttribute("range_start_dayweek", (byte)backupSchedule.m_nRangeStartDayOfWeek);
            xmlhelper.SetAttribute("range_start_time", NVRUtil.ConvertDateTimeToTimeT(backupSchedule.m_tRangeStartTime));
            xmlhelper.SetAttribute("range_end_dayweek", (byte)backupSchedule.m_nRangeEndDayOfWeek);
            xmlhelper.SetAttribute("range_end_time", NVRUtil.ConvertDateTimeToTimeT(backupSchedule.m_tRangeEndTime));
            xmlhelper.SetAttribute("server_type", (byte)backupSchedule.m_nServerType);
            xmlhelper.SetAttribute("drive_path", backupSchedule.m_strDrivePath);
            xmlhelper.SetAttribute("path", backupSchedule.m_strPath);
            xmlhelper.SetAttribute("nas_id", backupSchedule.m_strNASID);
            // The NAS password is written as stored, without GetPassword.
            xmlhelper.SetAttribute("nas_pwd", backupSchedule.m_strNASPassword);
            MakeBackupScheduleCameraListWXML(xmlhelper, backupSchedule);            
        }

        /// <summary>
        /// One CAMERA node per camera UID, holding only that UID. An empty list writes nothing.
        /// </summary>
        void MakeBackupScheduleCameraListWXML(XMLHelper xmlhelper, BackupSchedule backupSchedule)
        {
            int i = 0;
            if (0 < backupSchedule.m_lstCameraUID.Count)
            {
                do
                {
                    xmlhelper.BeginNode("CAMERA");
                    xmlhelper.SetAttribute("uid", backupSchedule.m_lstCameraUID[i]);
                    xmlhelper.EndNode();
                    ++i;
                } while (i < backupSchedule.m_lstCameraUID.Count);
            }
        }

        /// <summary>
        /// auth_cam_count is written for both users and groups, but the CAMERA list only for a
        /// USER. This matches GetBodyLength, where only users carry camera tags.
        /// </summary>
        void MakeUserGroupWXML(XMLHelper xmlhelper, User ug, EVENT_TYPE evtType)
        {
            AddBaseUnitAttribute(xmlhelper, ug);            
            string strPassword;
            strPassword = GetPassword(ug.m_strPassword);
            xmlhelper.SetAttribute("password", strPassword);
            xmlhelper.SetAttribute("phone", ug.m_strPhone);
            xmlhelper.SetAttribute("email", ug.m_strEmail);
            xmlhelper.SetAttribute("func_permission", (int)ug.m_nFuncPermission);

            xmlhelper.SetAttribute("auth_cam_count", ug.m_lstAuthCameraUID.Count);

            if (ug.m_nType == UNIT_TYPE.USER)
                MakeUserGroupCameraListWXML(xmlhelper, ug);
        }

        /// <summary>
        /// One CAMERA node per authorized UID, in list order.
        /// </summary>
        void MakeUserGroupCameraListWXML(XMLHelper xmlhelper, User ug)
        {
            int i = 0;
            if (0 < ug.m_lstAuthCameraUID.Count)
            {
                do
                {
                    xmlhelper.BeginNode("CAMERA");
                    xmlhelper.SetAttribute("uid", ug.m_lstAuthCameraUID[i]);
                    xmlhelper.EndNode();
                    ++i;
                } while (i < ug.m_lstAuthCameraUID.Count);
            }
        }

        /// <summary>
        /// Writes into the caller's open node, unlike ConvertEventSoundFileToWXML, which wraps the
        /// same pair in its own element.
        /// </summary>
        void MakeEventSoundFileWXML(XMLHelper xmlhelper, EventSoundFile file)
        {
            AddBaseUnitAttribute(xmlhelper, file);
            xmlhelper.SetAttribute("file_name", file.m_strFileName);
        }

        /// <summary>
        /// One LOG node whose time goes through NVRUtil.ConvertDateTimeToTimeT and whose type is
        /// cast to uint. Its attributes match the inline loop in ConvertLogListToWXMLPacket.
        /// </summary>
        void MakeLogItemWXML(XMLHelper xmlhelper, Log log)
        {
            xmlhelper.BeginNode("LOG");

            xmlhelper.SetAttribute("log_datetime", NVRUtil.ConvertDateTimeToTimeT(log.m_nTime));
            xmlhelper.SetAttribute("log_type", (uint)log.m_nType);
            xmlhelper.SetAttribute("description", log.m_strDescription);
            xmlhelper.SetAttribute("user", log.m_strUser);
            xmlhelper.SetAttribute("what", log.m_strWhat);
            xmlhelper.SetAttribute("before", log.m_strBefore);
            xmlhelper.SetAttribute("after", log.m_strAfter);

            xmlhelper.EndNode();
        }

        /// <summary>
        /// Returns the status with NO_AUTH_CAM set, except for the default admin UID. For the
        /// admin, the status comes back unchanged and a debug line is logged. The result is
        /// truncated to ushort, keeping the low 16 bits.
        /// </summary>
        ushort SetUnAuthStatusToCamera(int cameraStatus)
        {
            if (m_currentUser.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_UID)
            {
                string strDebug;
                strDebug = string.Format("?????????? EventManager::SetUnAuthStatusToCamera admin not all auth cam!!!");
                NVRUtil.OutputDebugString(1, this, strDebug);
            }
            else
            {
                cameraStatus = cameraStatus | (int)CAMERAUNIT_STATUS.NO_AUTH_CAM;
            }
            return (ushort)cameraStatus;
        }

        /// <summary>
        /// Clears NO_AUTH_CAM and keeps every other bit, without checking the current user.
        /// </summary>
        ushort SetAuthStatusToCamera(int cameraStatus)
        {
            return (ushort)(cameraStatus & ~(ushort)CAMERAUNIT_STATUS.NO_AUTH_CAM);
        }

        /// <summary>
        /// Passes this instance as the source object for NVRUtil's debug output.
        /// </summary>
        void OutputDebugString(int level, string debug)
        {
            NVRUtil.OutputDebugString(level, this, debug);
        }

        /// <summary>
        /// Returns Encrypt.EncryptString's output when m_nPasswordEncryted is 1. Any other value
        /// returns the password unchanged.
        /// </summary>
        string GetPassword(string password)
        {
            if (m_nPasswordEncryted == 1)
            {
                return Encrypt.EncryptString(password);
            }
            else
                return password;
        }
    }
}
