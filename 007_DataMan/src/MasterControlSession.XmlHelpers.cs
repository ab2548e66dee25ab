/*
 * Turns an object, or a list of objects, into an XMLHelper document for one sub-command, so that
 * add or update data can be sent for it. A single switch on the sub-command picks the root element
 * and the child nodes. Most cases hand the object to XMLHelperEx.ObjToXml or to BeginNode. List
 * cases split the list by each item's type byte into the main object and its child groups.
 * NVR-related settings are nested under an NVR root, which comes either from the passed object or
 * from the session's _objList, so that list must already hold an NVR object for those cases.
 */
using System;
using System.Collections.Generic;
using DataMan.Enumerations;
using DataMan.Structs;
using DataMan.Utility;
using System.Windows;

namespace DataMan
{
    /// <summary>
    /// Control Sesstion for Master
    /// </summary>
    internal sealed partial class MasterControlSession : ControlSession
    {
        // Gets the data for add, update...
        private XMLHelper GetXMLHelper(object obj, byte subType)
        {
            // Stays null, and is returned as null, for any sub-command the outer switch does not
            // match and for NVR-group sub-commands that the inner switches do not handle.
            XMLHelper xmlHelper = null;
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
                    {
                        // A VNP_NVR passed in directly becomes the NVR root itself; any other
                        // object is a settings block that gets wrapped in the NVR found in the
                        // session list.
                        if (obj is VNP_NVR)
                        {
                            VNP_NVR nvr = obj as VNP_NVR;
                            // The sub-command is switched on a second time to choose what goes
                            // under the NVR root; for a directly passed VNP_NVR only REGISTER and
                            // CAMERA_ACTIVATE produce a helper.
                            switch ((VNPE_SUB_COMMAND_ID)subType)
                            {
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_REGISTER:
                                    xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    break;
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_ACTIVATE:
                                    xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    // Each entry of camera_activate becomes one ACTIVATE_CAMERA
                                    // child whose index is its position, e.g. {7, 9} gives index 0
                                    // with uid 7 and index 1 with uid 9.
                                    uint[] lstCameraActivate = nvr.camera_activate;

                                    for (int i = 0; i < lstCameraActivate.Length; i++)
                                    {
                                        xmlHelper.BeginNode("ACTIVATE_CAMERA");
                                        xmlHelper.SetAttribute("index", i);
                                        xmlHelper.SetAttribute("uid", lstCameraActivate[i]);
                                        xmlHelper.EndNode();
                                    }
                                    
                                    break;

                            }
                        }
                        else
                        {
                            // The NVR root is taken from _objList, the session's shared object
                            // list, by matching the NVR type byte; the passed object then becomes
                            // a child node inside it.
                            VNP_NVR nvr = ObjectByteArrayConverter.Find(_objList, item => item.type == (byte)VNPE_OBJECT_TYPE.NVR) as VNP_NVR;
                            switch ((VNPE_SUB_COMMAND_ID)subType)
                            {
                                // SYSTEM_SETTING and SYSTEM_LOG write the same structure: the
                                // setting node followed by its allowed IP entries.
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_SETTING:
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_LOG:
                                    VNP_SYSTEM_SETTING systemSetting = obj as VNP_SYSTEM_SETTING;
                                    xmlHelper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    xmlHelper.BeginNode("SYSTEM_SETTING", systemSetting);

                                    // allowed_ip is read as up to ten fixed slots of 129 bytes; ii
                                    // counts slots and ip is the byte offset, so slot 0 starts at
                                    // 0, slot 1 at 129 and slot 9 at 1161.
                                    int ii = 0;
                                    int ip = 0;
                                    while (ii < 10)
                                    {
                                        // A fresh buffer for each slot keeps bytes of the previous
                                        // address out of the string conversion.
                                        byte[] ipAdress = new byte[129];
                                        System.Array.Copy(systemSetting.allowed_ip, ip, ipAdress, 0, ipAdress.Length);

                                        string address = ObjectByteArrayConverter.ByteArrayToString(ipAdress);
                                        // The first slot that converts to an empty string ends the
                                        // list, so later slots are not written even if they hold
                                        // data.
                                        if (address.Length <= 0) break;

                                        xmlHelper.BeginNode("ALLOWED_IP");
                                        xmlHelper.SetAttribute("allowed_ip", address);
                                        xmlHelper.EndNode();
                                        ip += 129;
                                        ii++;
                                    }
                                    break;
                                // The remaining cases differ only in the child element name placed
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
                            }
                        }
                    }
                    break;
                // DEVICE and DEVICE_REGISTER share one root element built from the object.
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
                    // In list form the list mixes camera objects with EVENT_ALARM objects; cameras
                    // are picked out by their type byte.
                    if (obj is List<VNP_BASE_UNIT>)
                    {
                        List<VNP_BASE_UNIT> objlist = obj as List<VNP_BASE_UNIT>;
                        List<VNP_BASE_UNIT> cameraList = ObjectByteArrayConverter.FindAll(objlist, item => item.type == (byte)VNPE_OBJECT_TYPE.CAMERA);
                        xmlHelper = new XMLHelper("CAMERA_LIST");

                        foreach (VNP_BASE_UNIT camera in cameraList)
                        {
                            // The CAMERA node opened here is closed after its alarms, so each
                            // camera is written as a sibling under CAMERA_LIST.
                            xmlHelper.BeginNode("CAMERA", camera);

                            List<VNP_BASE_UNIT> objlis = objlist;
                                // An alarm belongs to a camera when both share the same
                                // parent_p_uid, so every camera with that parent_p_uid gets the
                                // same alarms. Each ALARM is opened and closed at once, which
                                // makes it a leaf child of the current CAMERA.
                                List<VNP_BASE_UNIT> alarmList = ObjectByteArrayConverter.FindAll(objlis, delegate(VNP_BASE_UNIT item)
                                {
                                    return (item.type == (byte)VNPE_OBJECT_TYPE.EVENT_ALARM && camera.parent_p_uid == item.parent_p_uid);
                                });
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
                        // A single object becomes the only CAMERA under a CAMERA_LIST root, with
                        // no alarms attached.
                        xmlHelper = new XMLHelper("CAMERA_LIST");
                        xmlHelper.BeginNode("CAMERA", obj);
                    }

                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_VIDEO_INFO:
                    // The passed object goes under a fixed wrapper root here instead of becoming
                    // the root itself, as it does in the ObjToXml cases.
                    xmlHelper = new XMLHelper("VIDEO_INFO");
                    xmlHelper.BeginNode("VIDEO_SETTING", obj);
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EVENT_ALARM_PRESET:
                    xmlHelper = new XMLHelper("ALARM_PRESET");
                    xmlHelper.BeginNode("ALARM_IN", obj);
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DISK_ALLOC:
                    // The object itself forms the DISK_INFO root.
                    xmlHelper = XMLHelperEx.ObjToXml(obj, "DISK_INFO");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE:
                    // In list form the SCHEDULE object becomes the root and every SCHEDULE_LINE in
                    // the list becomes a leaf child of it; items of other types in the list are
                    // ignored.
                    if (obj is List<VNP_BASE_UNIT>)
                    {
                        List<VNP_BASE_UNIT> list = obj as List<VNP_BASE_UNIT>;
                        VNP_BASE_UNIT schedule = ObjectByteArrayConverter.Find(list, item => item.type == (byte)VNPE_OBJECT_TYPE.SCHEDULE);
                        List <VNP_BASE_UNIT> scheduleLines = ObjectByteArrayConverter.FindAll(list, item => item.type == (byte)VNPE_OBJECT_TYPE.SCHEDULE_LINE);

                        xmlHelper = XMLHelperEx.ObjToXml(schedule, "SCHEDULE");

                        foreach (VNP_BASE_UNIT item in scheduleLines)
                        {
                            xmlHelper.BeginNode("SCHEDULE_LINE", item);
                            xmlHelper.EndNode();
                        }
                    }
                    else
                        xmlHelper = XMLHelperEx.ObjToXml(obj, "SCHEDULE");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_HOLIDAY:
                    xmlHelper = XMLHelperEx.ObjToXml(obj, "HOLIDAY");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EMAIL:
                    // In list form the EMAIL object is the root, followed by all RECEIVER
                    // children, then all CC children, then all CAMERA children. This order is
                    // fixed by the order of the loops, whatever the order of the list.
                    if (obj is List<VNP_BASE_UNIT>)
                    {
                        List<VNP_BASE_UNIT> list = obj as List<VNP_BASE_UNIT>;
                        VNP_BASE_UNIT email = ObjectByteArrayConverter.Find(list, item => item.type == (byte)VNPE_OBJECT_TYPE.EMAIL);
                        List<VNP_BASE_UNIT> receiverList = ObjectByteArrayConverter.FindAll(list, item => item.type == (byte)VNPE_OBJECT_TYPE.EMAIL_RECEIVER);
                        List<VNP_BASE_UNIT> ccList = ObjectByteArrayConverter.FindAll(list, item => item.type == (byte)VNPE_OBJECT_TYPE.EMAIL_CC);
                        List<VNP_BASE_UNIT> cameraList = ObjectByteArrayConverter.FindAll(list, item => item.type == (byte)VNPE_OBJECT_TYPE.EMAIL_CAMERA);
                        xmlHelper = XMLHelperEx.ObjToXml(email, "EMAIL");

                        foreach (VNP_BASE_UNIT item in receiverList)
                        {
                            xmlHelper.BeginNode("RECEIVER", item);
                            xmlHelper.EndNode();
                        }

                        foreach (VNP_BASE_UNIT item in ccList)
                        {
                            xmlHelper.BeginNode("CC", item);
                            xmlHelper.EndNode();
                        }

                        foreach (VNP_BASE_UNIT camera in cameraList)
                        {
                            xmlHelper.BeginNode("CAMERA", camera);
                            // An EMAIL_CAMERA_ALARM is linked through its email_uid to the uid of
                            // the email camera; the cast runs only after the type test passes,
                            // because && short-circuits.
                            List<VNP_BASE_UNIT> lstAlarms = ObjectByteArrayConverter.FindAll(list, item => item.type == (byte)VNPE_OBJECT_TYPE.EMAIL_CAMERA_ALARM && (item as VNP_EMAIL_CAMERA_ALARM).email_uid == camera.uid);
                            foreach (VNP_BASE_UNIT item in lstAlarms)
                            {
                                xmlHelper.BeginNode("ALARM", item);
                                xmlHelper.EndNode();
                            }

                            xmlHelper.EndNode();
                        }
                    }
                    else
                        xmlHelper = XMLHelperEx.ObjToXml(obj, "EMAIL");
                    break;

                case VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_SCHEDULE:
                    // Each uid in cam_uid becomes one empty CAMERA child carrying only a uid
                    // attribute, e.g. {3, 5} gives two CAMERA nodes.
                    VNP_BACKUP_SCHEDULE lc = obj as VNP_BACKUP_SCHEDULE;
                    xmlHelper = XMLHelperEx.ObjToXml(obj, "BACKUP_SCHEDULE");
                    foreach (uint item in lc.cam_uid)
                    {
                        xmlHelper.BeginNode("CAMERA");
                        xmlHelper.SetAttribute("uid", item);
                        xmlHelper.EndNode();
                    }

                    break;
                // USERGROUP and USER both produce a USER_GROUP root from the object.
                case VNPE_SUB_COMMAND_ID.CMD_SUB_USERGROUP:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_USER:
                    xmlHelper = XMLHelperEx.ObjToXml(obj, "USER_GROUP");
                    break;
            }
            // The caller receives the helper built by the matched case, or null when no case built
            // one.
            return xmlHelper;
        }
    }
}
