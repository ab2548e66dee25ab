using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using CommonLib.Network;
using DataMan.Utility;

namespace DllMstrClientMan
{
    /// <summary>
    /// The rest of EventManager: the event a client gets for an event of the system manager (event
    /// id and WXML body), and the common attributes of an object.
    /// </summary>
    partial class EventManager
    {
        /// <summary>event_type written on the objects of the event being converted.</summary>
        byte m_nObjEventType = VNP_EVENT_TYPE.LOAD;

        /// <summary>
        /// Body of the client event for evtObj, its id in eventID; null for events clients do not
        /// get. Object events carry the objects with event_type add, remove or change.
        /// </summary>
        public byte[] ConvertEvtObjToWXMLPacket(EventObj evtObj, ref uint eventID)
        {
            switch (evtObj.m_nCommand)
            {
                case EVENT_TYPE.ADD_OBJECT:
                    eventID = (uint)VNPE_EVENT_ID.EVENT_OBJECT_ADD;
                    m_nObjEventType = VNP_EVENT_TYPE.LOAD;
                    break;
                case EVENT_TYPE.DELETE_OBJECT:
                    eventID = (uint)VNPE_EVENT_ID.EVENT_OBJECT_DELETE;
                    m_nObjEventType = VNP_EVENT_TYPE.DELETED;
                    break;
                case EVENT_TYPE.OBJECT_UPDATE:
                case EVENT_TYPE.EV_UNIT_STATUS_CHANGED:
                    eventID = (uint)VNPE_EVENT_ID.EVENT_OBJECT_UPDATE;
                    m_nObjEventType = VNP_EVENT_TYPE.CHANGED;
                    break;
                default:
                    return null;
            }

            XMLHelper xmh = new XMLHelper("OBJECT_LIST");
            int count = 0;
            foreach (BaseObj obj in evtObj.m_lstData)
            {
                Unit unit = obj as Unit;
                if (unit == null)
                    continue;
                ConvertUnitToWXML(xmh, unit, evtObj.m_nCommand);
                count++;
            }
            return count > 0 ? xmh.XmlToArray() : null;
        }

        void ConvertUnitToWXML(XMLHelper xmlhelper, Unit unit, EVENT_TYPE evtType)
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
                    ConvertCameraToWXML(xmlhelper, (Camera)unit, evtType);
                    break;
                case UNIT_TYPE.ALARM_IN:
                    ConvertAlarmInToWXML(xmlhelper, (AlarmIn)unit);
                    break;
                case UNIT_TYPE.VIDEO:
                    ConvertVideoToWXML(xmlhelper, (Video)unit);
                    break;
                case UNIT_TYPE.SCHEDULE:
                    ConvertScheduleToWXML(xmlhelper, (ScheduleRecord)unit, evtType);
                    break;
                case UNIT_TYPE.HOLIDAY:
                    ConvertHolidayToWXML(xmlhelper, (Holiday)unit);
                    break;
                case UNIT_TYPE.EMAIL:
                    ConvertEmailToWXML(xmlhelper, (Email)unit, evtType);
                    break;
                case UNIT_TYPE.BACKUP_SCHEDULE:
                    ConvertBackupScheduleToWXML(xmlhelper, (BackupSchedule)unit);
                    break;
                case UNIT_TYPE.USER:
                case UNIT_TYPE.USER_GROUP:
                    ConvertUserGroupToWXML(xmlhelper, (User)unit, evtType);
                    break;
                case UNIT_TYPE.EVENT_SOUND_FILE:
                    ConvertEventSoundFileToWXML(xmlhelper, (EventSoundFile)unit);
                    break;
                default:
                    ConvertRootToWXML(xmlhelper, unit);
                    break;
            }
        }

        /// <summary>uid, type (the client's object type), name, status, event_type and parents.</summary>
        void AddBaseUnitAttribute(XMLHelper xmlhelper, Unit unit)
        {
            xmlhelper.SetAttribute("uid", unit.m_nUID);
            xmlhelper.SetAttribute("type", unit.m_nType == UNIT_TYPE.USER ? VNP_OBJ_TYPE.USER : GetVNPObjType(unit.m_nType));
            xmlhelper.SetAttributeEx("name", unit.m_strName);
            xmlhelper.SetAttribute("status", (ushort)unit.m_nStatus);
            xmlhelper.SetAttribute("event_type", m_nObjEventType);
            xmlhelper.SetAttribute("parent_l_uid", unit.m_nParentLID);
            xmlhelper.SetAttribute("parent_p_uid", unit.m_nParentPID);
        }

        /// <summary>The client's codec number (MJPEG 0, MPEG4 SP 1, MPEG4 ASP 2, H.264 3); audio codecs keep their low byte.</summary>
        byte GetCodecType(CODEC_TYPE codecType)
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
                default: return (byte)codecType;
            }
        }

        /// <summary>The alarm inputs linked to a camera (ALARM children).</summary>
        void MakeCameraAlarmListWXML(XMLHelper xmlhelper, Camera camera)
        {
            foreach (uint alarmUID in camera.m_lstLinkedAlarmInUID)
            {
                xmlhelper.BeginNode("ALARM");
                xmlhelper.SetAttribute("uid", alarmUID);
                xmlhelper.SetAttribute("type", VNP_OBJ_TYPE.CAMERA_ALARM);
                xmlhelper.SetAttribute("parent_l_uid", camera.m_nUID);
                xmlhelper.SetAttribute("event_type", m_nObjEventType);
                xmlhelper.EndNode();
            }
        }

        /// <summary>The alarm inputs an e-mail rule watches on one camera (ALARM children).</summary>
        void MakeEmailCameraAlarmListWXML(XMLHelper xmlhelper, Email email, Camera camera)
        {
            foreach (uint alarmUID in camera.m_lstEmailAlarmInUID)
            {
                xmlhelper.BeginNode("ALARM");
                xmlhelper.SetAttribute("uid", alarmUID);
                xmlhelper.SetAttribute("type", VNP_OBJ_TYPE.EMAIL_CAMERA_ALARM);
                xmlhelper.SetAttribute("parent_l_uid", email.m_nUID);
                xmlhelper.SetAttribute("camera_uid", camera.m_nUID);
                xmlhelper.EndNode();
            }
        }
    }
}
