/*
 * Turns a slice of a received byte buffer into flat lists of typed objects. ParseXmlList copies
 * the slice and parses it as XML, then reads each element's "type" attribute and picks a VNP
 * struct to append to objList; channel elements also add a VideoInfo record to videoInfoList. Some
 * element kinds expand their nested children (alarms, schedule lines, NVR settings, email
 * receivers) into more entries placed after their parent. CopyBounded clips string bytes into
 * fixed-size arrays inside those structs. Log lists come from either XML LOG elements or a packed
 * run of fixed-size VNP_LOG_ITEM structs, and every parser clears its output list before filling
 * it.
 */
using System;
using System.Collections.Generic;

using System.Net.Sockets;
using System.Runtime.InteropServices;
using DataMan.Structs;
using DataMan.Enumerations;
using DataMan.Utility;

namespace DataMan
{
    internal sealed partial class MasterControlSession : ControlSession
    {
        /// <summary>
        /// Rebuilds both lists from the XML held in objStructs[offset, offset + size). The output
        /// is flat, so grouping survives only through order: a camera with two ALARM children
        /// yields camera, alarm, alarm. Elements whose type lands in an empty case, or matches no
        /// case at all, add nothing.
        /// </summary>
        private void ParseXmlList(ref List<VNP_BASE_UNIT> objList, 
                                  ref List<VideoInfo> videoInfoList, 
                                  byte[] objStructs, 
                                  int offset, 
                                  int size)
        {
            // Clearing comes first, so the lists never mix old and new results. If parsing throws
            // partway through, the lists hold only what was added before the failure.
            if (objList.Count > 0) objList.Clear();
            if (videoInfoList.Count > 0) videoInfoList.Clear();

            //# Root XML release
            byte[] dum = new byte[size];
            // Array.Copy throws ArgumentException when offset + size runs past the end of
            // objStructs. The copy hands XMLHelper exactly this payload and nothing else from the
            // shared buffer.
            Array.Copy(objStructs, offset, dum, 0, dum.Length);
            XMLHelper root1 = new XMLHelper(dum);
            
            //# Root Xml Parsing
            string type = root1.GetRootXml().GetAttribute("type");

            //# RootXML parsing and Each XML parsing 
            List<XMLHelper> xmlList = root1.GetAllXmls();
            // Elements are handled in the order GetAllXmls returns them, and objList keeps that
            // order, apart from children that a case inserts right after their parent.
            foreach (XMLHelper item1 in xmlList)
            {
                type = item1.GetAttribute("type");
                // The integer is cast to the enum without any range check. A value with no
                // matching case falls through the switch, which has no default, and is skipped.
                // Handling of missing or non-numeric text is up to
                // ObjectByteArrayConverter.ToInt32.
                switch ((VNPE_DEVICE_TYPE)ObjectByteArrayConverter.ToInt32(type))
                {
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NONE:
                        break;
                    // These four device kinds all map to the same VNP_DEVICE shape.
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_DVR:
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_ENCODER:
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_IPDOME:
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NIW:
                        VNP_DEVICE device1 = item1.XmlToObj<VNP_DEVICE>();
                        objList.Add(device1);
                        break;
                    // The camera entry is added first. Each ALARM child then follows as a
                    // VNP_ALARM_IN, so a consumer can tie those alarms to the camera just before
                    // them.
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA:
                        VNP_CAMERA camera1 = item1.XmlToObj<VNP_CAMERA>();
                        objList.Add(camera1);
                        List<XMLHelper> alarmInXmlList1 = item1.GetXmlsByNames("ALARM");
                        foreach (XMLHelper item2 in alarmInXmlList1)
                        {
                            XMLHelper alarmInXml1 = item2;
                            objList.Add(alarmInXml1.XmlToObj<VNP_ALARM_IN>());
                        }
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_ALARM_IN:
                        VNP_ALARM_IN alarmIn1 = item1.XmlToObj<VNP_ALARM_IN>();
                        objList.Add(alarmIn1);
                        break;
                    // A channel produces two outputs: the VNP_VIDEO in objList and a VideoInfo
                    // keyed by its uid in videoInfoList. The VideoInfo is added even when
                    // VIDEO_INFO is absent; Data then keeps VideoInfo's initial value.
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_CHANNEL:
                        VNP_VIDEO encoder1 = null;
                        encoder1 = item1.XmlToObj<VNP_VIDEO>();

                        objList.Add(encoder1);
                        VideoInfo videoInfo1 = new VideoInfo() { VideoID = encoder1.uid };
                        XMLHelper videoInfoXml1 = item1.GetXmlByNames("VIDEO_INFO");
                        if (videoInfoXml1 != null)
                        {
                            // The assignments must run in this order. Data must exist before
                            // sCodecInfo is set on it, and sCodecInfo must exist before
                            // resolutions are added to its resolutionList.
                            videoInfo1.Data = videoInfoXml1.XmlToObj<VNP_VIDEO_INFO>();
                            XMLHelper codecInfoXml1 = videoInfoXml1.GetXmlByNames("CODEC_INFO");
                            if (codecInfoXml1 != null)
                            {
                                videoInfo1.Data.sCodecInfo = codecInfoXml1.XmlToObj<VNP_CODEC_INFO>();
                                List<XMLHelper> resolutionInfoXmlList1 = codecInfoXml1.GetXmlsByNames("RESOLUTION");
                                foreach (XMLHelper item2 in resolutionInfoXmlList1)
                                {
                                    // RESOLUTION children are appended in the order GetXmlsByNames
                                    // returns them.
                                    videoInfo1.Data.sCodecInfo.resolutionList.Add(item2.XmlToObj<VNP_RESOLUTION_INFO>());
                                }
                            }
                        }
                        videoInfoList.Add(videoInfo1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_REPLAY:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_LAYOUT:
                        VNP_LAYOUT layout1 = item1.XmlToObj<VNP_LAYOUT>();
                        objList.Add(layout1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SITE:
                        // Sites are kept only as VNP_BASE_UNIT, so only base fields are filled.
                        VNP_BASE_UNIT site1 = item1.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(site1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SITE_MAP:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_LOGICAL:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_PHYSICAL:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SYSTEM:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_DEVICE:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_ROOT:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_ALL:
                        break;
                    // The schedule entry is followed directly by all of its SCHEDULE_LINE
                    // children, which are flattened into objList.
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE:
                        VNP_SCHEDULE schedule1 = item1.XmlToObj<VNP_SCHEDULE>();
                        objList.Add(schedule1);
                        List<XMLHelper> scheduleLineXmlList1 = item1.GetXmlsByNames("SCHEDULE_LINE");
                        foreach (XMLHelper xml1 in scheduleLineXmlList1)
                        {
                            objList.Add(xml1.XmlToObj<VNP_SCHEDULE_LINE>());
                        }
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_ALARM_OUT:
                        VNP_ALARM_OUT AlarmOut1 = item1.XmlToObj<VNP_ALARM_OUT>();
                        objList.Add(AlarmOut1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR:
                        // The NVR is listed before its arrays are filled. The address and
                        // camera_activate arrays are shared by reference, so later element writes
                        // still appear in the listed entry.
                        VNP_NVR device_nvr1 = item1.XmlToObj<VNP_NVR>();
                        objList.Add(device_nvr1);
                        // Up to five ADDRESS children fill address through address5 in order. Any
                        // beyond the fifth are ignored, and a missing one leaves its array
                        // untouched. Each string becomes bytes via StringToByte and is clipped by
                        // CopyBounded to the target's length. For example, a 40-byte string
                        // written into a 32-byte array keeps its first 32 bytes.
                        List<XMLHelper> deviceNVR1 = item1.GetXmlsByNames("ADDRESS");
                        if (deviceNVR1.Count >= 1)
                        {
                            byte[] desBytes = ObjectByteArrayConverter.StringToByte(deviceNVR1[0].GetAttribute("address"));
                            CopyBounded(desBytes, device_nvr1.address, 0, desBytes.Length);
                        }
                        if (deviceNVR1.Count >= 2)
                        {
                            byte[] desBytes = ObjectByteArrayConverter.StringToByte(deviceNVR1[1].GetAttribute("address"));
                            CopyBounded(desBytes, device_nvr1.address2, 0, desBytes.Length);
                        }
                        if (deviceNVR1.Count >= 3)
                        {
                            byte[] desBytes = ObjectByteArrayConverter.StringToByte(deviceNVR1[2].GetAttribute("address"));
                            CopyBounded(desBytes, device_nvr1.address3, 0, desBytes.Length);
                        }
                        if (deviceNVR1.Count >= 4)
                        {
                            byte[] desBytes = ObjectByteArrayConverter.StringToByte(deviceNVR1[3].GetAttribute("address"));
                            CopyBounded(desBytes, device_nvr1.address4, 0, desBytes.Length);
                        }
                        if (deviceNVR1.Count >= 5)
                        {
                            byte[] desBytes5 = ObjectByteArrayConverter.StringToByte(deviceNVR1[4].GetAttribute("address"));
                            CopyBounded(desBytes5, device_nvr1.address5, 0, desBytes5.Length);
                        }
                        List<XMLHelper> deviceNVR_activate_cams = item1.GetXmlsByNames("ACTIVATE_CAMERA");
                        if (deviceNVR_activate_cams.Count > 0)
                        {
                            // Min caps the count at the array's capacity. For example, 70
                            // ACTIVATE_CAMERA elements against a 64-slot array fill only slots 0
                            // to 63. Convert.ToUInt32 throws FormatException on non-numeric text.
                            int activateCount = Math.Min(device_nvr1.camera_activate.Length, deviceNVR_activate_cams.Count);
                            for (int i = 0; i < activateCount; i++)
                            {
                                device_nvr1.camera_activate[i] = Convert.ToUInt32(deviceNVR_activate_cams[i].GetAttribute("camera_activate"));
                            }
                        }
                        // The NVR's children are flattened after it grouped by kind, not in
                        // document order: DEVICE_SP, EVENT_SOUND, DISK_INFO, RECORD_INFO,
                        // NETWORK_INFO, DDNS_INFO, SYSTEM_SETTING, BACKUP_COMMON,
                        // SCHEDULE_REMOTE_BACKUP_COMMON, then NTP.
                        List<XMLHelper> deviceSpXmlList1 = item1.GetXmlsByNames("DEVICE_SP");
                        foreach (XMLHelper xml1 in deviceSpXmlList1)
                        {
                            VNP_DEVICE_SP device_sp1 = xml1.XmlToObj<VNP_DEVICE_SP>();
                            objList.Add(device_sp1);
                        }

                        List<XMLHelper> eventSoundXmlList = item1.GetXmlsByNames("EVENT_SOUND");
                        foreach (XMLHelper xml in eventSoundXmlList)
                        {
                            VNP_EVENT_SOUND eventSound1 = xml.XmlToObj<VNP_EVENT_SOUND>();
                            objList.Add(eventSound1);
                        }

                        List<XMLHelper> nvrDiskInfoXmlList = item1.GetXmlsByNames("DISK_INFO");
                        foreach (XMLHelper xml1 in nvrDiskInfoXmlList)
                        {
                            VNP_DISK_INFO info = xml1.XmlToObj<VNP_DISK_INFO>();
                            objList.Add(info);
                        }
                        List<XMLHelper> nvrDRecord_infoXmlList = item1.GetXmlsByNames("RECORD_INFO");
                        foreach (XMLHelper xml1 in nvrDRecord_infoXmlList)
                        {
                            VNP_RECORD_INFO info = xml1.XmlToObj<VNP_RECORD_INFO>();
                            objList.Add(info);
                        }
                        List<XMLHelper> nvrDNetwork_infoXmlList = item1.GetXmlsByNames("NETWORK_INFO");
                        foreach (XMLHelper xml1 in nvrDNetwork_infoXmlList)
                        {
                            VNP_NETWORK_INFO info = xml1.XmlToObj<VNP_NETWORK_INFO>();
                            objList.Add(info);
                        }
                        List<XMLHelper> nvrDDdns_infoXmlList = item1.GetXmlsByNames("DDNS_INFO");
                        foreach (XMLHelper xml1 in nvrDDdns_infoXmlList)
                        {
                            VNP_DDNS_INFO info = xml1.XmlToObj<VNP_DDNS_INFO>();
                            objList.Add(info);
                        }

                        List<XMLHelper> nvrDbackup_infoXmlList = item1.GetXmlsByNames("SYSTEM_SETTING");
                        foreach (XMLHelper xml1 in nvrDbackup_infoXmlList)
                        {
                            VNP_SYSTEM_SETTING system_setting1 = xml1.XmlToObj<VNP_SYSTEM_SETTING>();
                            // system_nic is packed as fixed 289-byte records: 255 bytes for nic,
                            // 18 for mac and 16 for ip_addr. x1 always advances by the full slot
                            // width, so the second NIC starts at 289, its mac at 544 and its ip at
                            // 562. A shorter string leaves the rest of its slot unchanged, and
                            // once x1 passes the end of the array CopyBounded copies nothing.
                            int x1 = 0;
                            foreach (XMLHelper nic1 in xml1.GetXmlsByNames("NIC"))
                            {
                                byte[] b = ObjectByteArrayConverter.StringToByte(nic1.GetAttribute("nic"));
                                byte[] m = ObjectByteArrayConverter.StringToByte(nic1.GetAttribute("mac"));
                                byte[] i = ObjectByteArrayConverter.StringToByte(nic1.GetAttribute("ip_addr"));
                                CopyBounded(b, system_setting1.system_nic, x1, 255);
                                x1 += 255;
                                CopyBounded(m, system_setting1.system_nic, x1, 18);
                                x1 += 18;
                                CopyBounded(i, system_setting1.system_nic, x1, 16);
                                x1 += 16;
                            }
                            // x1 is reset because allowed_ip is a separate array with its own
                            // offsets. Each ALLOWED_IP takes a 129-byte slot at 0, 129, 258 and so
                            // on.
                            x1 = 0;
                            foreach (XMLHelper ai in xml1.GetXmlsByNames("ALLOWED_IP"))
                            {
                                byte[] t = ObjectByteArrayConverter.StringToByte(ai.GetAttribute("allowed_ip"));
                                CopyBounded(t, system_setting1.allowed_ip, x1, 129);
                                x1 += 129;
                            }
                            // Unlike the NVR entry, the system setting is added only after its
                            // packed arrays are fully written.
                            objList.Add(system_setting1);
                        }

                        List<XMLHelper> BackupCommonXmlList1 = item1.GetXmlsByNames("BACKUP_COMMON");
                        foreach (XMLHelper xml1 in BackupCommonXmlList1)
                        {
                            VNP_BACKUP_COMMON BackupCommon = xml1.XmlToObj<VNP_BACKUP_COMMON>();
                            objList.Add(BackupCommon);
                        }

                        List<XMLHelper> ScheduleRemoteBackupCommonXmlList1 = item1.GetXmlsByNames("SCHEDULE_REMOTE_BACKUP_COMMON");
                        foreach (XMLHelper xml1 in ScheduleRemoteBackupCommonXmlList1)
                        {
                            VNP_SCHEDULE_REMOTE_BACKUP_COMMON BackupCommon = xml1.XmlToObj<VNP_SCHEDULE_REMOTE_BACKUP_COMMON>();
                            objList.Add(BackupCommon);
                        }

                        List<XMLHelper> NTPXmlList1 = item1.GetXmlsByNames("NTP");
                        foreach (XMLHelper xml1 in NTPXmlList1)
                        {
                            VNP_NTP ntpinfo = xml1.XmlToObj<VNP_NTP>();
                            objList.Add(ntpinfo);
                        }
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_USER:
                        VNP_USER userXml1 = item1.XmlToObj<VNP_USER>();
                        objList.Add(userXml1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_USER_GROUP:
                        // User groups are read with the same VNP_USER type as users. Each CAMERA
                        // child becomes a base unit whose type is forced to camera, whatever its
                        // own attribute said, so consumers see it as a camera reference that
                        // follows its group.
                        VNP_USER userGrpXml1 = item1.XmlToObj<VNP_USER>();
                        objList.Add(userGrpXml1);
                        List<XMLHelper> userGrpCamXmlList1 = item1.GetXmlsByNames("CAMERA");
                        foreach (XMLHelper item2 in userGrpCamXmlList1)
                        {
                            XMLHelper userGrpCamXml1 = item2;
                            VNP_BASE_UNIT baseUnit1 = userGrpCamXml1.XmlToObj<VNP_BASE_UNIT>();
                            baseUnit1.type = (int)VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA;
                            objList.Add(baseUnit1);
                        }
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SYSTEM_ROOT:
                        VNP_BASE_UNIT systemRoot1 = item1.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(systemRoot1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_ROOT:
                        VNP_BASE_UNIT scheduleRoot1 = item1.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(scheduleRoot1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_USERGROUP_ROOT:
                        VNP_BASE_UNIT userGroupRoot1 = item1.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(userGroupRoot1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_HOLIDAY:
                        VNP_HOLIDAY holidayXml1 = item1.XmlToObj<VNP_HOLIDAY>();
                        objList.Add(holidayXml1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_XNS_INFO:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DISK_INFO:
                        VNP_DISK_INFO disk_info = item1.XmlToObj<VNP_DISK_INFO>();
                        // sub_type copies the first element of disk_name, so disk_name must hold
                        // at least one element after deserialization.
                        disk_info.sub_type = disk_info.disk_name[0];
                        objList.Add(disk_info);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_RECORD_INFO:
                        VNP_RECORD_INFO record_info = item1.XmlToObj<VNP_RECORD_INFO>();
                        objList.Add(record_info);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_NETWORK_INFO:
                        VNP_NETWORK_INFO network_info = item1.XmlToObj<VNP_NETWORK_INFO>();
                        objList.Add(network_info);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DDNS_INFO:
                        VNP_DDNS_INFO ddns_info = item1.XmlToObj<VNP_DDNS_INFO>();
                        objList.Add(ddns_info);
                        break;

                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_LINE:
                        VNP_SCHEDULE_LINE schedule_line = item1.XmlToObj<VNP_SCHEDULE_LINE>();
                        objList.Add(schedule_line);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL:
                        // An email entry is followed by all RECEIVER children, then all CC
                        // children, then each CAMERA. Each camera is followed by its own ALARM
                        // children, so camera-alarm runs interleave in objList.
                        VNP_EMAIL emailInfo = item1.XmlToObj<VNP_EMAIL>();
                        objList.Add(emailInfo);
                        List<XMLHelper> emailReceiverXmlList = item1.GetXmlsByNames("RECEIVER");
                        foreach (XMLHelper xml1 in emailReceiverXmlList)
                        {
                            objList.Add(xml1.XmlToObj<VNP_EMAIL_RECEIVER>());
                        }
                        List<XMLHelper> emailCCXmlList = item1.GetXmlsByNames("CC");
                        foreach (XMLHelper xml1 in emailCCXmlList)
                        {
                            objList.Add(xml1.XmlToObj<VNP_EMAIL_CC>());
                        }

                        List<XMLHelper> userGrpCamXmlList = item1.GetXmlsByNames("CAMERA");
                        foreach (XMLHelper item2 in userGrpCamXmlList)
                        {
                            XMLHelper userGrpCamXml1 = item2;
                            objList.Add(userGrpCamXml1.XmlToObj<VNP_EMAIL_CAMERA>());

                            List<XMLHelper> emailCamEntXmlList = userGrpCamXml1.GetXmlsByNames("ALARM");
                            foreach (XMLHelper item3 in emailCamEntXmlList)
                            {
                                XMLHelper emailCamEntXml1 = item3;
                                objList.Add(emailCamEntXml1.XmlToObj<VNP_EMAIL_CAMERA_ALARM>());
                            }
                        }
                        break;

                    case VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_SCHEDULE:
                        VNP_BACKUP_SCHEDULE scheBackupXml1 = item1.XmlToObj<VNP_BACKUP_SCHEDULE>();
                        // This reuses the variable declared in the email case, since all switch
                        // sections share one scope. CAMERA uids fill cam_uid up to its length, and
                        // the cameras are not added as separate entries. For example, 3 cameras
                        // give cam_uid[0..2].
                        userGrpCamXmlList = item1.GetXmlsByNames("CAMERA");
                        int camCount = Math.Min(userGrpCamXmlList.Count, scheBackupXml1.cam_uid.Length);
                        for (int i = 0; i < camCount; i++)
                        {
                            scheBackupXml1.cam_uid[i] = Convert.ToUInt32(userGrpCamXmlList[i].GetAttribute("uid"));
                        }

                        // The schedule is listed only after cam_uid has been filled.
                        objList.Add(scheBackupXml1);
                        break;

                    case VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA_ALARM:
                        // Camera alarms keep only base-unit fields.
                        VNP_BASE_UNIT camAlarm = item1.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(camAlarm);
                        break;

                    case VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA_ALARM:
                        VNP_EMAIL_CAMERA_ALARM emailCamEntXml = item1.XmlToObj<VNP_EMAIL_CAMERA_ALARM>();
                        objList.Add(emailCamEntXml);
                        break;

                    case VNPE_DEVICE_TYPE.VNP_OTYPE_EVENT_SOUND:
                        VNP_EVENT_SOUND eventsoundxml1 = item1.XmlToObj<VNP_EVENT_SOUND>();
                        objList.Add(eventsoundxml1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_EVENT_SOUND_FILE:
                        VNP_EVENT_SOUND_FILE eventsoundFilexml1 = item1.XmlToObj<VNP_EVENT_SOUND_FILE>();
                        objList.Add(eventsoundFilexml1);
                        break;

                    case VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_REMOTE:
                        VNP_BACKUP_REMOTE backupR1 = item1.XmlToObj<VNP_BACKUP_REMOTE>();
                        objList.Add(backupR1);
                        break;

                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SYSTEM_IPFILTER:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_ROOT:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_REG_DEVICE_SP:
                        // Registered device entries reuse the same VNP_DEVICE_SP shape as the
                        // DEVICE_SP children under an NVR.
                        VNP_DEVICE_SP device_spXml = item1.XmlToObj<VNP_DEVICE_SP>();
                        objList.Add(device_spXml);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_REG_VENDOR:
                        VNP_VENDOR device_venderXml = item1.XmlToObj<VNP_VENDOR>();
                        objList.Add(device_venderXml);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_COMMON:
                        VNP_BACKUP_COMMON backupcomxml1 = item1.XmlToObj<VNP_BACKUP_COMMON>();
                        objList.Add(backupcomxml1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP:
                        VNP_SCHEDULE_REMOTE_BACKUP screbkXml1 = item1.XmlToObj<VNP_SCHEDULE_REMOTE_BACKUP>();
                        objList.Add(screbkXml1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_LINE:
                        VNP_SCHEDULE_REMOTE_BACKUP_LINE screBkLineXml1 = item1.XmlToObj<VNP_SCHEDULE_REMOTE_BACKUP_LINE>();
                        objList.Add(screBkLineXml1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_ROOT:
                        VNP_BASE_UNIT bkRoot1 = item1.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(bkRoot1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_COMMON:
                        VNP_SCHEDULE_REMOTE_BACKUP_COMMON bkComRoot1 = item1.XmlToObj<VNP_SCHEDULE_REMOTE_BACKUP_COMMON>();
                        objList.Add(bkComRoot1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NTP:
                        VNP_NTP ntpxml = item1.XmlToObj<VNP_NTP>();
                        objList.Add(ntpxml);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_AUTH_CAMERA:
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_CAM_RECV_BITRATE:
                        VNP_CAMERA_RECV_BITRATE ccrb = item1.XmlToObj<VNP_CAMERA_RECV_BITRATE>();
                        objList.Add(ccrb);
                        break;
                    // This struct is built field by field from attributes instead of through
                    // XmlToObj, so the attribute names used here set the mapping. The "hour"
                    // attribute fills rec_exp_hour, and "type" is converted to a byte.
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_CAM_REC_EXP_HOUR:
                        //# String Value
                        VNP_CAMERA_EXP_HOUR ceh = new VNP_CAMERA_EXP_HOUR();
                        ceh.uid = ObjectByteArrayConverter.ToUInt32(item1.GetAttribute("uid"));
                        ceh.type = ObjectByteArrayConverter.ToByte(item1.GetAttribute("type"));
                        ceh.rec_exp_hour = ObjectByteArrayConverter.ToUInt32(item1.GetAttribute("hour"));
                        objList.Add(ceh);
                        break;
               }
            }
        }

        /// <summary>
        /// Copies from the start of src into dest at destIndex, taking at most maxLength bytes and
        /// never writing past dest's end. A null array, or a destIndex outside dest, makes it a
        /// no-op. Example: a 20-byte src, a 300-byte dest, destIndex 289 and maxLength 18 give
        /// min(20, min(18, 11)) = 11 bytes copied. No terminator is written, and bytes past the
        /// copied count keep their earlier values.
        /// </summary>
        private static void CopyBounded(byte[] src, byte[] dest, int destIndex, int maxLength)
        {
            if (src == null || dest == null || destIndex < 0 || destIndex >= dest.Length) return;
            int count = Math.Min(src.Length, Math.Min(maxLength, dest.Length - destIndex));
            if (count > 0) Array.Copy(src, 0, dest, destIndex, count);
        }

        /// <summary>
        /// NIW log payloads take the same XML path as other XML log lists.
        /// </summary>
        private void ParseNiwLogList(ref List<VNP_LOG_ITEM> logList, byte[] logStructs, int offset, int size)
        {
            ParseXmlLogList(ref logList, logStructs, offset, size);
        }

        /// <summary>
        /// Only elements returned for the name LOG become entries; everything else in the payload
        /// is ignored. The list is cleared first, and the slice is copied out just as ParseXmlList
        /// does.
        /// </summary>
        private void ParseXmlLogList(ref List<VNP_LOG_ITEM> logList, byte[] logStructs, int offset, int size)
        {
            if (logList.Count > 0) logList.Clear();

            byte[] dum = new byte[size];
            Array.Copy(logStructs, offset, dum, 0, dum.Length);
            XMLHelper root1 = new XMLHelper(dum);

            List<XMLHelper> xmlList = root1.GetXmlsByNames("LOG");
            foreach (XMLHelper xml1 in xmlList)
            {
                VNP_LOG_ITEM item1 = xml1.XmlToObj<VNP_LOG_ITEM>();
                logList.Add(item1);
            }
        }

        /// <summary>
        /// Object lists always take the XML path; nothing here reads them as packed binary structs.
        /// </summary>
        private void ParseList(ref List<VNP_BASE_UNIT> objList, ref List<VideoInfo> videoInfoList, byte[] objStructs, int offset, int size)
        {
            ParseXmlList(ref objList, ref videoInfoList, objStructs, offset, size);
        }

        /// <summary>
        /// Reads consecutive VNP_LOG_ITEM structs packed back to back from offset. With size 0 the
        /// loop never runs and the list ends up empty. With size 144 and a 48-byte item, items are
        /// read at offsets 0, 48 and 96.
        /// </summary>
        private void ParseLogList(ref List<VNP_LOG_ITEM> logList, byte[] logStructs, int offset, int size)
        {
            if (logList.Count > 0) logList.Clear();
            int index = 0;
            while (index < size)
            {
                // ByteArrayToObject reads starting at offset + index in the original buffer, so no
                // slice copy is made here, unlike the XML parsers.
                VNP_LOG_ITEM item = (VNP_LOG_ITEM)ObjectByteArrayConverter.ByteArrayToObject(logStructs, offset + index, typeof(VNP_LOG_ITEM));
                logList.Add(item);
                // The stride is the unmanaged marshalled size of the struct, which must match the
                // layout the sender packed, not its managed size.
                index += Marshal.SizeOf(typeof(VNP_LOG_ITEM));
            }
        }

    }
}
