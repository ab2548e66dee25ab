/*
 * Turns a device-settings object into an XML tree, choosing the root element and child nodes from
 * the sub-command byte and from the payload's runtime type. For NVR-level sub-commands, a
 * `VNP_NVR` payload is serialized directly. Any other payload is nested under the NVR object
 * cached in the session's `_objList`, which must already hold it. A `List<VNP_BASE_UNIT>` payload
 * is split by each item's `type` byte into parent and child nodes, such as cameras with alarms,
 * schedule lines or email recipients. Sub-commands or payload combinations without a matching
 * branch yield null.
 */
using System;
using System.Collections.Generic;
using DataMan.Enumerations;
using DataMan.Structs;
using DataMan.Utility;

namespace DataMan
{
    internal sealed partial class MasterControlSession : ControlSession
    {
        /// <summary>
        /// Returns a populated `XMLHelper`, or null when no branch matches `subType` and the
        /// payload type.
        /// </summary>
        private XMLHelper GetXMLHelper(object obj, byte subType)
        {
            XMLHelper xmlHelper = null;

            // Any byte value not listed below falls to the default case and leaves the result
            // null.
            switch ((VNPE_SUB_COMMAND_ID)subType)
            {
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_REGISTER:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_RECORD:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_NETWORK:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DDNS:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_ACTIVATE:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EVENT_SOUND:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_SETTING:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_LOG:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_COMMON:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_NTP:
                    // The type test decides between two cases: the caller passed the NVR itself,
                    // or a sub-setting object that must be wrapped in the cached NVR's element.
                    if (obj is VNP_NVR)
                    {
                        VNP_NVR nvr = obj as VNP_NVR;
                        switch ((VNPE_SUB_COMMAND_ID)subType)
                        {
                            // Each entry of `camera_activate` becomes one `ACTIVATE_CAMERA` child,
                            // with its array position as `index` and its stored value as `uid`.
                            // For example, {5, 0, 9} gives three children: index 0/uid 5, index
                            // 1/uid 0 and index 2/uid 9.
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_ACTIVATE:
                                xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                uint[] activateFlags = nvr.camera_activate;
                                for (int i = 0; i < activateFlags.Length; i++)
                                {
                                    xmlHelper.BeginNode("ACTIVATE_CAMERA");
                                    xmlHelper.SetAttribute("index", i);
                                    xmlHelper.SetAttribute("uid", activateFlags[i]);
                                    xmlHelper.EndNode();
                                }
                                break;
                            // Registration sends only the NVR's own fields, with no child nodes.
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_REGISTER:
                                xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                break;
                            // The remaining NVR sub-commands reach here when the payload is a
                            // `VNP_NVR`, and return null.
                            default :
                                break;
                        }
                    }
                    else
                    {
                        // The first object in `_objList` whose `type` is `OT_NVR` supplies the
                        // root `NVR` element, and the payload is nested inside it. Registration
                        // and activation are not handled on this path and return null.
                        VNP_NVR nvr = _objList.Find(item => item.type == (byte)VNPE_OBJECT_TYPE.OT_NVR) as VNP_NVR;
                        switch ((VNPE_SUB_COMMAND_ID)subType)
                        {
                            // Setting and log requests both serialize the payload as
                            // `SYSTEM_SETTING`, and the `as` cast expects a `VNP_SYSTEM_SETTING`.
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_SETTING:
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_LOG:
                                VNP_SYSTEM_SETTING systemSetting = obj as VNP_SYSTEM_SETTING;
                                xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                xmlHelper.BeginNode("SYSTEM_SETTING", systemSetting);
                                // `allowed_ip` is read as up to 10 fixed slots of 129 bytes. Here
                                // `i` counts slots and `j` is the byte offset of the current slot.
                                // The loop stops at the first slot that converts to an empty
                                // string, so filled slots after a gap are ignored. Example: slots
                                // 0 and 1 filled and slot 2 empty gives two `ALLOWED_IP` nodes and
                                // leaves `j` at 258.
                                for (int i = 0, j = 0; i < 10; i++)
                                {
                                    // A fresh 129-byte buffer is filled for each slot.
                                    // `Array.Copy` throws if `allowed_ip` holds fewer than `j +
                                    // 129` bytes.
                                    byte[] item = new byte[129];
                                    Array.Copy(systemSetting.allowed_ip, j, item, 0, item.Length);
                                    string strItem = ObjectByteArrayConverter.ByteArrayToString(item);

                                    if (strItem.Length > 0)
                                    {
                                        xmlHelper.BeginNode("ALLOWED_IP");
                                        xmlHelper.SetAttribute("allowed_ip", strItem);
                                        xmlHelper.EndNode();
                                        // The offset advances only after a non-empty slot, since
                                        // an empty one ends the loop.
                                        j += 129;
                                    }
                                    else
                                        break;
                                }
                                break;
                            // Each of these cases nests the payload as one named child element
                            // under the NVR root.
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_RECORD:
                                xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                xmlHelper.BeginNode("RECORD_INFO", obj);
                                break;
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_NETWORK:
                                xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                xmlHelper.BeginNode("NETWORK_INFO", obj);
                                break;
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DDNS:
                                xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                xmlHelper.BeginNode("DDNS_INFO", obj);
                                break;
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_COMMON:
                                xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                xmlHelper.BeginNode("BACKUP_COMMON", obj);
                                break;
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_EVENT_SOUND:
                                xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                xmlHelper.BeginNode("EVENT_SOUND", obj);
                                break;
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_NTP:
                                xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                xmlHelper.BeginNode("NTP", obj);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // Device and device-registration requests share the `DEVICE` root.
                case VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE_REGISTER:
                    xmlHelper = XMLHelperEx.ObjToXml(obj, "DEVICE");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA:
                    xmlHelper = XMLHelperEx.ObjToXml(obj, "CAMERA");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_AV:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_REC_EVENT:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_SCHEDULE:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_EVENT:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_RECORD:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_DISK:
                    // For a list payload, every item typed `OT_CAMERA` becomes a `CAMERA` node
                    // under `CAMERA_LIST`.
                    if (obj is List<VNP_BASE_UNIT>)
                    {
                        List<VNP_BASE_UNIT> list = obj as List<VNP_BASE_UNIT>;
                        List<VNP_BASE_UNIT> cameraList = list.FindAll(item => item.type == (byte)VNPE_OBJECT_TYPE.OT_CAMERA);
                        xmlHelper = new XMLHelper("CAMERA_LIST");
                        foreach (VNP_BASE_UNIT camera in cameraList)
                        {
                            xmlHelper.BeginNode("CAMERA", camera);
                            // The alarm filter runs on the whole list, not per camera, so every
                            // camera node gets the same full set of `OT_CAMERA_ONVIF_EVENT_STATE`
                            // items. For example, 2 cameras and 3 alarm items produce 6 `ALARM`
                            // nodes.
                            List < VNP_BASE_UNIT > alarmList = list.FindAll(item => item.type == (byte)VNPE_OBJECT_TYPE.OT_CAMERA_ONVIF_EVENT_STATE);
                            foreach (VNP_BASE_UNIT alarm in alarmList)
                            {
                                xmlHelper.BeginNode("ALARM", alarm);
                                xmlHelper.EndNode();
                            }
                            xmlHelper.EndNode();
                        }
                    }
                    else
                    {
                        // A single non-list object becomes the only `CAMERA` child.
                        xmlHelper = new XMLHelper("CAMERA_LIST");
                        xmlHelper.BeginNode("CAMERA", obj);
                    }
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_VIDEO_INFO:
                    // Video settings are wrapped in a fixed `VIDEO_INFO` root with one
                    // `VIDEO_SETTING` child.
                    xmlHelper = new XMLHelper("VIDEO_INFO");
                    xmlHelper.BeginNode("VIDEO_SETTING", obj);
                    break;
                // Alarm presets are wrapped in a fixed `ALARM_PRESET` root with one `ALARM_IN`
                // child.
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EVENT_ALARM_PRESET:
                    xmlHelper = new XMLHelper("ALARM_PRESET");
                    xmlHelper.BeginNode("ALARM_IN", obj);
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DISK_ALLOC:
                    xmlHelper = XMLHelperEx.ObjToXml(obj, "DISK_INFO");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE:
                    // For a list payload, the first `OT_SCHEDULE` item supplies the `SCHEDULE`
                    // root. Each `OT_SCHEDULE_LINE` item becomes a child, in list order.
                    if (obj is List<VNP_BASE_UNIT>)
                    {
                        List<VNP_BASE_UNIT> list = obj as List<VNP_BASE_UNIT>;
                        VNP_BASE_UNIT schedule = list.Find(item => item.type == (byte)VNPE_OBJECT_TYPE.OT_SCHEDULE);
                        List<VNP_BASE_UNIT> scheduleLineList = list.FindAll(item => item.type == (byte)VNPE_OBJECT_TYPE.OT_SCHEDULE_LINE);
                        
                        xmlHelper = XMLHelperEx.ObjToXml(schedule, "SCHEDULE");
                        foreach (VNP_BASE_UNIT scheduleLine in scheduleLineList)
                        {
                            xmlHelper.BeginNode("SCHEDULE_LINE", scheduleLine);
                            xmlHelper.EndNode();
                        }
                    }
                    else
                    {
                        // A single non-list object is serialized alone as the `SCHEDULE` root.
                        xmlHelper = XMLHelperEx.ObjToXml(obj, "SCHEDULE");
                    }
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_HOLIDAY:
                    xmlHelper = XMLHelperEx.ObjToXml(obj, "HOLIDAY");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EMAIL:
                    // For a list payload, the first `OT_EMAIL` item supplies the root. Children
                    // are written in a fixed order: all receivers, then all CC entries, then
                    // cameras with their alarms.
                    if (obj is List<VNP_BASE_UNIT>)
                    {
                        List<VNP_BASE_UNIT> list = obj as List<VNP_BASE_UNIT>;
                        VNP_BASE_UNIT email = list.Find(item => item.type == (byte)VNPE_OBJECT_TYPE.OT_EMAIL);
                        List<VNP_BASE_UNIT> receiverList = list.FindAll(item => item.type == (byte)VNPE_OBJECT_TYPE.OT_EMAIL_RECEIVER);
                        List<VNP_BASE_UNIT> ccList = list.FindAll(item => item.type == (byte)VNPE_OBJECT_TYPE.OT_EMAIL_CC);
                        List<VNP_BASE_UNIT> emailCameraList = list.FindAll(item => item.type == (byte)VNPE_OBJECT_TYPE.OT_EMAIL_CAMERA);
                        
                        xmlHelper = XMLHelperEx.ObjToXml(email, "EMAIL");
                        foreach (VNP_BASE_UNIT receiver in receiverList)
                        {
                            xmlHelper.BeginNode("RECEIVER", receiver);
                            xmlHelper.EndNode();
                        }
                        foreach (VNP_BASE_UNIT cc in ccList)
                        {
                            xmlHelper.BeginNode("CC", cc);
                            xmlHelper.EndNode();
                        }
                        foreach (VNP_BASE_UNIT camera in emailCameraList)
                        {
                            xmlHelper.BeginNode("CAMERA", camera);
                            // As with camera lists, the alarm filter covers the whole list, so
                            // each email camera node repeats every `OT_EMAIL_CAMERA_ALARM` item.
                            List<VNP_BASE_UNIT> alarmList = list.FindAll(item => item.type == (byte)VNPE_OBJECT_TYPE.OT_EMAIL_CAMERA_ALARM);
                            foreach (VNP_BASE_UNIT alarm in alarmList)
                            {
                                xmlHelper.BeginNode("ALARM", alarm);
                                xmlHelper.EndNode();
                            }
                            xmlHelper.EndNode();
                        }
                    }
                    else
                    {
                        xmlHelper = XMLHelperEx.ObjToXml(obj, "EMAIL");
                    }
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_SCHEDULE:
                    // If `obj` is not a `VNP_BACKUP_SCHEDULE`, `backupSchedule` is null and
                    // reading `cam_uid` throws `NullReferenceException` after the root has been
                    // built.
                    VNP_BACKUP_SCHEDULE backupSchedule = obj as VNP_BACKUP_SCHEDULE;
                    xmlHelper = XMLHelperEx.ObjToXml(obj, "BACKUP_SCHEDULE");
                    // Each camera uid is written as a bare `CAMERA` child carrying only a `uid`
                    // attribute.
                    foreach (var uid in backupSchedule.cam_uid)
                    {
                        xmlHelper.BeginNode("CAMERA");
                        xmlHelper.SetAttribute("uid", uid);
                        xmlHelper.EndNode();
                    }
                    break;
                // Users and user groups share the `USER_GROUP` root.
                case VNPE_SUB_COMMAND_ID.CMD_SUB_USERGROUP:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_USER:
                    xmlHelper = XMLHelperEx.ObjToXml(obj, "USER_GROUP");
                    break;
                default:
                    break;
            }

            // The value is null for any unmatched sub-command, or for an NVR payload whose inner
            // switch had no case.
            return xmlHelper;
        }
    }
}
