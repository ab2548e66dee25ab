/*
 * Turns byte payloads from a session into in-memory lists of VNP_* records, and looks records up
 * in the object list afterwards. ParseList passes a byte range to ParseXmlList. That method reads
 * each child element of the XML root, picks a record type from its "type" attribute and appends
 * one or more typed records to objList; channel elements also add VideoInfo entries to
 * videoInfoList. Log payloads go through ParseXmlLogList, which reads XML LOG elements, or through
 * ParseLogList, which reads fixed-size marshalled structs laid end to end. Every parse method
 * clears its output list first. GetObject reads the _objList field, so it finds parsed records
 * only after a caller has parsed into that list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DataMan.Utility;
using DataMan.Enumerations;
using DataMan.Structs;

namespace DataMan
{
    internal sealed partial class MasterControlSession : ControlSession
    {
        /// <summary>
        /// Searches _objList with ObjectByteArrayConverter.Find for a record with the given uid,
        /// rejecting any record whose type code is in the list below. One rejected code is 67,
        /// which ParseXmlList forces onto the CAMERA entries of a user group, so a lookup by uid
        /// alone can never return one of those entries.
        /// </summary>
        public VNP_BASE_UNIT GetObject(uint objectID)
        {
            return ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(_objList,
                     delegate(VNP_BASE_UNIT item)
                     {
                         // Example: a record with uid 5 and type 67 is skipped, while a record
                         // with uid 5 and a type outside this list matches.
                         return item.uid == objectID
                             && item.type != 67 //VNPE_DEVICE_TYPE.VNP_OTYPE_USER_CAMERA
                             && item.type != 39 //VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA
                             && item.type != 40
                             && item.type != 41
                             && item.type != 42
                             && item.type != 43
                             && item.type != 46
                             && item.type != 47 //VNPE_DEVICE_TYPE.VNP_OTYPE_SCH_ALARM_CAM
                             && item.type != 54 //VNPE_DEVICE_TYPE.VNP_OTYPE_DISK_MGR_CAM
                             && item.type != 58
                             && item.type != 59;
                     });
        }
        /// <summary>
        /// Requires uid, type and sub_type to match exactly. This overload can reach the type codes
        /// the other overload rejects, and can tell apart records that share a uid. NVR disk
        /// records get their sub_type from the first byte of disk_name, so that byte selects a disk
        /// here.
        /// </summary>
        public VNP_BASE_UNIT GetObject(uint objectID, byte type, byte subType)
        {
            return ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(_objList,
                     delegate(VNP_BASE_UNIT item)
                     {
                         return item.uid == objectID
                             && item.type == type
                             && item.sub_type == subType;
                     });
        }

        /// <summary>
        /// Copies at most fieldLength bytes of source into destination, starting at
        /// destinationIndex. The count is cut down to whichever is smallest: the source length, the
        /// field length, or the room left in the destination. Destination bytes past the copied
        /// count keep their old values, and no terminator is written.
        /// </summary>
        private static void CopyBytes(byte[] source, byte[] destination, int destinationIndex, int fieldLength)
        {
            // Example: a 20-byte source, field length 18, and a 300-byte destination at index 290
            // gives min(20, min(18, 10)) = 10, so only 10 bytes are copied.
            int length = Math.Min(source.Length, Math.Min(fieldLength, destination.Length - destinationIndex));
            // When destinationIndex is at or beyond the end of destination, length is zero or
            // negative. Array.Copy would throw on a negative length, so nothing is copied instead.
            if (length > 0)
                Array.Copy(source, 0, destination, destinationIndex, length);
        }

        /// <summary>
        /// Rebuilds objList and videoInfoList from the XML in objStructs[offset .. offset+size).
        /// Records are appended in document order, and a parent's nested records are appended
        /// straight after the parent.
        /// </summary>
        void ParseXmlList(ref List<VNP_BASE_UNIT> objList, ref List<VideoInfo> videoInfoList, byte[] objStructs, int offset, int size)
        {
            // Both output lists are emptied first, so the result holds only the current payload.
            if (objList.Count > 0)
                objList.Clear();
            if (videoInfoList.Count > 0)
                videoInfoList.Clear();

            // Copying the range into its own buffer lets XMLHelper start at index 0 and see only
            // size bytes. Array.Copy throws if offset+size runs past the end of objStructs.
            byte[] src = new byte[size];
            Array.Copy(objStructs, offset, src, 0, src.Length);

            XMLHelper xml = new XMLHelper(src, 0);

            string type = xml.GetRootXml().GetAttribute("type");

            // root에 속해있는 xml들을 가져옴
            List<XMLHelper> xmlList = xml.GetAllXmls();
            // Each child element of the root is handled on its own; a child can add several
            // records.
            foreach (XMLHelper x in xmlList)
            {
                type = x.GetAttribute("type");
                // The attribute text is converted to an integer and cast to the enum. A value that
                // matches no case below falls out of the switch and adds nothing.
                VNPE_DEVICE_TYPE t = (VNPE_DEVICE_TYPE)ObjectByteArrayConverter.ToInt32(type);
                switch (t)
                {
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_DVR:
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_ENCODER:
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_IPDOME:
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NIW:
                        // These four device kinds are all read with the same VNP_DEVICE layout.
                        VNP_DEVICE sDevice = x.XmlToObj<VNP_DEVICE>();
                        objList.Add(sDevice);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA:
                        VNP_CAMERA sCamera = x.XmlToObj<VNP_CAMERA>();
                        objList.Add(sCamera);

                        // Each ALARM child of a camera becomes a VNP_ALARM_IN record placed right
                        // after the camera. It has the same layout as a top-level ALARM_IN
                        // element.
                        List<XMLHelper> xmlCam = x.GetXmlsByNames("ALARM");
                        foreach (XMLHelper xc in xmlCam)
                        {
                            VNP_ALARM_IN sAlarmIn = xc.XmlToObj<VNP_ALARM_IN>();
                            objList.Add(sAlarmIn);
                        }
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_ALARM_IN:
                        VNP_ALARM_IN sAlarmIn1 = x.XmlToObj<VNP_ALARM_IN>();
                        objList.Add(sAlarmIn1);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_CHANNEL:
                        VNP_VIDEO sVideo = x.XmlToObj<VNP_VIDEO>();
                        objList.Add(sVideo);

                        // One VideoInfo is added per channel, keyed by the channel's uid, even
                        // when the nested info is missing.
                        VideoInfo vInfo = new VideoInfo();
                        vInfo.VideoID = sVideo.uid;

                        XMLHelper xmlVideoInfo = x.GetXmlByNames("VIDEO_INFO");
                        // Without a VIDEO_INFO child, the entry carries only VideoID and Data
                        // keeps its default.
                        if (xmlVideoInfo == null)
                        {
                            videoInfoList.Add(vInfo);

                            break;
                        }

                        vInfo.Data = xmlVideoInfo.XmlToObj<VNP_VIDEO_INFO>();

                        XMLHelper xmlCodecInfo = xmlVideoInfo.GetXmlByNames("CODEC_INFO");
                        // Without a CODEC_INFO child, the entry keeps the video info but no codec
                        // details.
                        if (xmlCodecInfo == null)
                        {
                            videoInfoList.Add(vInfo);

                            break;
                        }
                        vInfo.Data.sCodecInfo = xmlCodecInfo.XmlToObj<VNP_CODEC_INFO>();
                        
                        // Every RESOLUTION child is appended to the codec's resolutionList in
                        // document order.
                        List<XMLHelper> xmlResList = xmlCodecInfo.GetXmlsByNames("RESOLUTION");
                        foreach (XMLHelper xr in xmlResList)
                        {
                            VNP_RESOLUTION_INFO sRes = xr.XmlToObj<VNP_RESOLUTION_INFO>();
                            vInfo.Data.sCodecInfo.resolutionList.Add(sRes);
                        }
                        videoInfoList.Add(vInfo);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_LAYOUT:
                        VNP_LAYOUT v = x.XmlToObj<VNP_LAYOUT>();
                        objList.Add(v);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SITE:
                        // A site element is read only as a base unit, with no type-specific
                        // fields.
                        VNP_BASE_UNIT uGrp = x.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(uGrp);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE:
                        VNP_SCHEDULE s = x.XmlToObj<VNP_SCHEDULE>();
                        objList.Add(s);

                        // Schedule lines follow their schedule in objList, in document order.
                        List<XMLHelper> xmlLines = x.GetXmlsByNames("SCHEDULE_LINE");
                        foreach (XMLHelper xm in xmlLines)
                        {
                            VNP_SCHEDULE_LINE line = xm.XmlToObj<VNP_SCHEDULE_LINE>();
                            objList.Add(line);
                        }
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_ALARM_OUT:
                        VNP_ALARM_OUT sAlarmOut = x.XmlToObj<VNP_ALARM_OUT>();
                        objList.Add(sAlarmOut);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR:
                        VNP_NVR sNvr = x.XmlToObj<VNP_NVR>();
                        objList.Add(sNvr);

                        // Up to five ADDRESS children fill address through address5 in order; a
                        // sixth or later one is ignored. Each string is turned into bytes and cut
                        // to the size of its field. The fields are byte arrays, so these writes
                        // land in the same arrays held by the record already added to objList.
                        List<XMLHelper> xmlNvrAddress = x.GetXmlsByNames("ADDRESS");
                        if (xmlNvrAddress.Count >= 1)
                        {
                            byte[] addr1 = ObjectByteArrayConverter.StringToByte(xmlNvrAddress[0].GetAttribute("address"));
                            CopyBytes(addr1, sNvr.address, 0, sNvr.address.Length);
                        }
                        if (xmlNvrAddress.Count >= 2)
                        {
                            byte[] addr2 = ObjectByteArrayConverter.StringToByte(xmlNvrAddress[1].GetAttribute("address"));
                            CopyBytes(addr2, sNvr.address2, 0, sNvr.address2.Length);
                        }
                        if (xmlNvrAddress.Count >= 3)
                        {
                            byte[] addr3 = ObjectByteArrayConverter.StringToByte(xmlNvrAddress[2].GetAttribute("address"));
                            CopyBytes(addr3, sNvr.address3, 0, sNvr.address3.Length);
                        }
                        if (xmlNvrAddress.Count >= 4)
                        {
                            byte[] addr4 = ObjectByteArrayConverter.StringToByte(xmlNvrAddress[3].GetAttribute("address"));
                            CopyBytes(addr4, sNvr.address4, 0, sNvr.address4.Length);
                        }
                        if (xmlNvrAddress.Count >= 5)
                        {
                            byte[] addr5 = ObjectByteArrayConverter.StringToByte(xmlNvrAddress[4].GetAttribute("address"));
                            CopyBytes(addr5, sNvr.address5, 0, sNvr.address5.Length);
                        }

                        List<XMLHelper> xmlNvrActCam = x.GetXmlsByNames("ACTIVATE_CAMERA");
                        if (xmlNvrActCam.Count > 0)
                        {
                            // The loop stops at whichever is shorter, the array or the element
                            // list. Example: three ACTIVATE_CAMERA elements fill indices 0 to 2,
                            // and the rest keep the values XmlToObj gave them.
                            for (int i = 0; i < sNvr.camera_activate.Length && i < xmlNvrActCam.Count; i++)
                            {
                                // Convert.ToUInt32 throws FormatException for text that is not an
                                // unsigned number, and returns 0 for a null string.
                                sNvr.camera_activate[i] = Convert.ToUInt32(xmlNvrActCam[i].GetAttribute("camera_activate"));
                            }
                        }

                        // The NVR's child records are grouped by kind, not by document order:
                        // DEVICE_SP, VENDOR, EVENT_SOUND, DISK_INFO, RECORD_INFO, NETWORK_INFO,
                        // DDNS_INFO, SYSTEM_SETTING, BACKUP_COMMON, SCHEDULE_REMOTE_BACKUP_COMMON,
                        // then NTP.
                        List<XMLHelper> xmlNvrSp = x.GetXmlsByNames("DEVICE_SP");
                        foreach (XMLHelper xm in xmlNvrSp)
                        {
                            VNP_DEVICE_SP sp = xm.XmlToObj<VNP_DEVICE_SP>();
                            objList.Add(sp);
                        }
                        List<XMLHelper> xmlNvrVendor = x.GetXmlsByNames("VENDOR");
                        foreach (XMLHelper xm in xmlNvrVendor)
                        {
                            VNP_VENDOR vendor = xm.XmlToObj<VNP_VENDOR>();
                            objList.Add(vendor);
                        }

                        List<XMLHelper> xmlEventSoundList = x.GetXmlsByNames("EVENT_SOUND");
                        foreach (XMLHelper xm in xmlEventSoundList)
                        {
                            VNP_EVENT_SOUND e = xm.XmlToObj<VNP_EVENT_SOUND>();
                            objList.Add(e);
                        }

                        List<XMLHelper> xmlDiskInfoList = x.GetXmlsByNames("DISK_INFO");
                        foreach (XMLHelper xd in xmlDiskInfoList)
                        {
                            VNP_DISK_INFO disk = xd.XmlToObj<VNP_DISK_INFO>();
                            objList.Add(disk);
                        }

                        List<XMLHelper> xmlRecordInfoList = x.GetXmlsByNames("RECORD_INFO");
                        foreach (XMLHelper xd in xmlRecordInfoList)
                        {
                            VNP_RECORD_INFO record = xd.XmlToObj<VNP_RECORD_INFO>();
                            objList.Add(record);
                        }

                        List<XMLHelper> xmlNetworkInfoList = x.GetXmlsByNames("NETWORK_INFO");
                        foreach (XMLHelper xd in xmlNetworkInfoList)
                        {
                            VNP_NETWORK_INFO ni = xd.XmlToObj<VNP_NETWORK_INFO>();
                            objList.Add(ni);
                        }

                        List<XMLHelper> xmlDdnsInfoList = x.GetXmlsByNames("DDNS_INFO");
                        foreach (XMLHelper xd in xmlDdnsInfoList)
                        {
                            VNP_DDNS_INFO di = xd.XmlToObj<VNP_DDNS_INFO>();
                            objList.Add(di);
                        }

                        List<XMLHelper> xmlSystemSettingList = x.GetXmlsByNames("SYSTEM_SETTING");
                        foreach (XMLHelper xm in xmlSystemSettingList)
                        {
                            VNP_SYSTEM_SETTING sys = xm.XmlToObj<VNP_SYSTEM_SETTING>();

                            // system_nic is packed as 289-byte slots, one per NIC: 255 bytes for
                            // nic, 18 for mac, 16 for ip_addr. Example: the third NIC writes nic
                            // at 578, mac at 833 and ip_addr at 851. Slots that would pass the end
                            // of the array are cut short or skipped by CopyBytes.
                            int nic_idx = 0;
                            List<XMLHelper> xmlNic = xm.GetXmlsByNames("NIC");
                            foreach (XMLHelper xs in xmlNic)
                            {
                                byte[] b1 = ObjectByteArrayConverter.StringToByte(xs.GetAttribute("nic"));
                                byte[] b3 = ObjectByteArrayConverter.StringToByte(xs.GetAttribute("mac"));
                                byte[] b4 = ObjectByteArrayConverter.StringToByte(xs.GetAttribute("ip_addr"));

                                // The index advances by the full field width whatever the string
                                // length, so each slot stays aligned.
                                CopyBytes(b1, sys.system_nic, nic_idx, 255);
                                nic_idx += 255;
                                CopyBytes(b3, sys.system_nic, nic_idx, 18);
                                nic_idx += 18;
                                CopyBytes(b4, sys.system_nic, nic_idx, 16);
                                nic_idx += 16;
                            }

                            // allowed_ip holds 129-byte slots. Example: the fourth ALLOWED_IP
                            // element starts at byte 387.
                            int idx_ip = 0;
                            List<XMLHelper> xmlIp = xm.GetXmlsByNames("ALLOWED_IP");
                            foreach (XMLHelper xi in xmlIp)
                            {
                                byte[] b2 = ObjectByteArrayConverter.StringToByte(xi.GetAttribute("allowed_ip"));
                                CopyBytes(b2, sys.allowed_ip, idx_ip, 129);
                                idx_ip += 129;
                            }
                            // The setting record is added only after its NIC and allowed-IP
                            // buffers have been filled.
                            objList.Add(sys);
                        }

                        List<XMLHelper> xmlBcList = x.GetXmlsByNames("BACKUP_COMMON");
                        foreach (XMLHelper xb in xmlBcList)
                        {
                            VNP_BACKUP_COMMON common = xb.XmlToObj<VNP_BACKUP_COMMON>();
                            objList.Add(common);
                        }

                        List<XMLHelper> xmlSBcList = x.GetXmlsByNames("SCHEDULE_REMOTE_BACKUP_COMMON");
                        foreach (XMLHelper xb in xmlSBcList)
                        {
                            VNP_SCHEDULE_REMOTE_BACKUP_COMMON sbc = xb.XmlToObj<VNP_SCHEDULE_REMOTE_BACKUP_COMMON>();
                            objList.Add(sbc);
                        }

                        List<XMLHelper> xmlNtpList = x.GetXmlsByNames("NTP");
                        foreach (XMLHelper xn in xmlNtpList)
                        {
                            VNP_NTP ntp = xn.XmlToObj<VNP_NTP>();
                            objList.Add(ntp);
                        }
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_USER:
                        VNP_USER sUser = x.XmlToObj<VNP_USER>();
                        objList.Add(sUser);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_USER_GROUP:
                        // A user group is read with the same VNP_USER layout as a single user.
                        VNP_USER sUserGroup = x.XmlToObj<VNP_USER>();
                        objList.Add(sUserGroup);

                        List<XMLHelper> xmlCamera = x.GetXmlsByNames("CAMERA");
                        foreach (XMLHelper xm in xmlCamera)
                        {
                            VNP_BASE_UNIT uc = xm.XmlToObj<VNP_BASE_UNIT>();
                            // The type is overwritten whatever the element said, which keeps these
                            // entries out of the one-argument GetObject.
                            uc.type = 67; //VNPE_DEVICE_TYPE.VNP_OTYPE_USER_CAMERA;
                            objList.Add(uc);
                        }
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SYSTEM_ROOT:
                        VNP_BASE_UNIT sRootSystem = x.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(sRootSystem);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_ROOT:
                        VNP_BASE_UNIT sRootSchedule = x.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(sRootSchedule);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_USERGROUP_ROOT:
                        VNP_BASE_UNIT sRootUsergrid = x.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(sRootUsergrid);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_HOLIDAY:
                        VNP_HOLIDAY holiday = x.XmlToObj<VNP_HOLIDAY>();
                        objList.Add(holiday);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DISK_INFO:
                        VNP_DISK_INFO ndisk = x.XmlToObj<VNP_DISK_INFO>();
                        // sub_type is set from the first byte of disk_name, so the three-argument
                        // GetObject can select a disk by that byte.
                        ndisk.sub_type = ndisk.disk_name[0];
                        objList.Add(ndisk);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_RECORD_INFO:
                        VNP_RECORD_INFO nrecord = x.XmlToObj<VNP_RECORD_INFO>();
                        objList.Add(nrecord);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_NETWORK_INFO:
                        VNP_NETWORK_INFO nni = x.XmlToObj<VNP_NETWORK_INFO>();
                        objList.Add(nni);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DDNS_INFO:
                        VNP_DDNS_INFO ndi = x.XmlToObj<VNP_DDNS_INFO>();
                        objList.Add(ndi);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_LINE:
                        VNP_SCHEDULE_LINE sl = x.XmlToObj<VNP_SCHEDULE_LINE>();
                        objList.Add(sl);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL:
                        VNP_EMAIL email = x.XmlToObj<VNP_EMAIL>();
                        objList.Add(email);

                        // Records are added as the email, then its receivers, then its CCs, then
                        // each camera followed straight away by that camera's alarms.
                        List<XMLHelper> xmlRecv = x.GetXmlsByNames("RECEIVER");
                        foreach (XMLHelper xm in xmlRecv)
                        {
                            objList.Add(xm.XmlToObj<VNP_EMAIL_RECEIVER>());
                        }

                        List<XMLHelper> xmlCC = x.GetXmlsByNames("CC");
                        foreach (XMLHelper xm in xmlCC)
                        {
                            objList.Add(xm.XmlToObj<VNP_EMAIL_CC>());
                        }

                        // xmlCam was declared in the CAMERA section. All switch sections share one
                        // scope, so it is reassigned here rather than declared again.
                        xmlCam = x.GetXmlsByNames("CAMERA");
                        foreach (XMLHelper xm in xmlCam)
                        {
                            objList.Add(xm.XmlToObj<VNP_EMAIL_CAMERA>());

                            List<XMLHelper> xmlAlm = xm.GetXmlsByNames("ALARM");
                            foreach (XMLHelper xc in xmlAlm)
                            {
                                objList.Add(xc.XmlToObj<VNP_EMAIL_CAMERA_ALARM>());
                            }
                        }
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_SCHEDULE:
                        VNP_BACKUP_SCHEDULE backup = x.XmlToObj<VNP_BACKUP_SCHEDULE>();

                        List<XMLHelper> xmlSchCam = x.GetXmlsByNames("CAMERA");
                        // cam_uid is filled from the uid attribute of each CAMERA child, capped at
                        // the array length, before the record is added.
                        for (int i = 0; i < xmlSchCam.Count && i < backup.cam_uid.Length; i++)
                        {
                            backup.cam_uid[i] = Convert.ToUInt32(xmlSchCam[i].GetAttribute("uid"));
                        }
                        objList.Add(backup);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA_ALARM:
                        // A camera alarm element is read as a plain base unit.
                        VNP_BASE_UNIT camAlm = x.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(camAlm);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA_ALARM:
                        VNP_EMAIL_CAMERA_ALARM emailCamAlm = x.XmlToObj<VNP_EMAIL_CAMERA_ALARM>();
                        objList.Add(emailCamAlm);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_EVENT_SOUND:
                        VNP_EVENT_SOUND sEvtSnd = x.XmlToObj<VNP_EVENT_SOUND>();
                        objList.Add(sEvtSnd);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_EVENT_SOUND_FILE:
                        VNP_EVENT_SOUND_FILE sEvtSndFile = x.XmlToObj<VNP_EVENT_SOUND_FILE>();
                        objList.Add(sEvtSndFile);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_REMOTE:
                        VNP_BACKUP_REMOTE sBackupRemote = x.XmlToObj<VNP_BACKUP_REMOTE>();
                        objList.Add(sBackupRemote);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_REG_DEVICE_SP:
                        VNP_DEVICE_SP dsp = x.XmlToObj<VNP_DEVICE_SP>();
                        objList.Add(dsp);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_REG_VENDOR:
                        VNP_VENDOR vd = x.XmlToObj<VNP_VENDOR>();
                        objList.Add(vd);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_COMMON:
                        VNP_BACKUP_COMMON bc = x.XmlToObj<VNP_BACKUP_COMMON>();
                        objList.Add(bc);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP:
                        VNP_SCHEDULE_REMOTE_BACKUP srp = x.XmlToObj<VNP_SCHEDULE_REMOTE_BACKUP>();
                        objList.Add(srp);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_LINE:
                        VNP_SCHEDULE_REMOTE_BACKUP_LINE srpl = x.XmlToObj<VNP_SCHEDULE_REMOTE_BACKUP_LINE>();
                        objList.Add(srpl);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_ROOT:
                        VNP_BASE_UNIT uSchRes = x.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(uSchRes);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_COMMON:
                        VNP_BASE_UNIT uSchBckCommon = x.XmlToObj<VNP_BASE_UNIT>();
                        objList.Add(uSchBckCommon);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NTP:
                        VNP_NTP vNtp = x.XmlToObj<VNP_NTP>();
                        objList.Add(vNtp);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_CAM_RECV_BITRATE:
                        VNP_CAMERA_RECV_BITRATE cam_bitrate = x.XmlToObj<VNP_CAMERA_RECV_BITRATE>();
                        objList.Add(cam_bitrate);
                        break;
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_CAM_REC_EXP_HOUR:
                        // This record is built by hand from three attributes instead of XmlToObj.
                        // Note that the "hour" attribute goes into rec_exp_hour.
                        VNP_CAMERA_EXP_HOUR cam_exphour = new VNP_CAMERA_EXP_HOUR();
                        cam_exphour.uid = ObjectByteArrayConverter.ToUInt32(x.GetAttribute("uid"));
                        cam_exphour.type = ObjectByteArrayConverter.ToByte(x.GetAttribute("type"));
                        cam_exphour.rec_exp_hour = ObjectByteArrayConverter.ToUInt32(x.GetAttribute("hour"));
                        objList.Add(cam_exphour);

                        break;
                    // The none type is matched on purpose and adds nothing.
                    case VNPE_DEVICE_TYPE.VNP_OTYPE_NONE:
                        break;
                }
            }
        }
        

        /// <summary>
        /// NIW logs are XML, so they are handed to ParseXmlLogList unchanged.
        /// </summary>
        void ParseNiwLogList(ref List<VNP_LOG_ITEM> logList, byte[] logStructs, int offset, int size)
        {
        //      <LOGS count="10" type="local">
        //	<LOG index="0" type="90" code="0" date="2011-01-14 09:02:53" userid="0" source="127.0.0.1" />
        ParseXmlLogList(ref logList, logStructs, offset, size);
        }

        /// <summary>
        /// Clears logList, copies the byte range into its own buffer, and appends one VNP_LOG_ITEM
        /// for each LOG element that GetXmlsByNames returns, in the order returned.
        /// </summary>
        void ParseXmlLogList(ref List<VNP_LOG_ITEM> logList, byte[] logStructs, int offset, int size)
        {
            if(logList.Count > 0)
                logList.Clear();

            //XML HEADER, SCHEMA, ROOT
			//<?xml version="1.0" encoding="utf-8"?>
			//<SchemaVersion major='3' minor='0' revision='1' encode='0' />
			//<ROOT>
            byte[] src = new byte[size];
            // As in ParseXmlList, the copy makes the XML start at index 0, and it throws if
            // offset+size exceeds logStructs.
            Array.Copy(logStructs, offset, src, 0, src.Length);
            XMLHelper xml = new XMLHelper(src, 0);

            List<XMLHelper> logs = xml.GetXmlsByNames("LOG");
            foreach (XMLHelper log in logs)
            {
                VNP_LOG_ITEM log_item = log.XmlToObj<VNP_LOG_ITEM>();
                logList.Add(log_item);
            }
    }

        /// <summary>
        /// Object lists always take the XML route, because this method only forwards to
        /// ParseXmlList.
        /// </summary>
        void ParseList(ref List<VNP_BASE_UNIT> objList, ref List<VideoInfo> videoInfoList, byte[] objStructs, int offset, int size)
        {
            ParseXmlList(ref objList, ref videoInfoList, objStructs, offset, size);
        }

        /// <summary>
        /// Reads binary log records packed back to back from logStructs starting at offset, and
        /// replaces the contents of logList with them.
        /// </summary>
        void ParseLogList(ref List<VNP_LOG_ITEM> logList, byte[] logStructs, int offset, int size)
        {
            if(logList.Count > 0)
                logList.Clear();

            // The step is the marshalled size of VNP_LOG_ITEM. Example: with a struct size of S
            // and size = 3S, records are read at offset, offset+S and offset+2S. A size of 0
            // leaves the list empty.
            for (int n = 0; n < size; n += Marshal.SizeOf(typeof(VNP_LOG_ITEM)))
            {
                VNP_LOG_ITEM log = (VNP_LOG_ITEM)ObjectByteArrayConverter.ByteArrayToObject(logStructs, offset + n, typeof(VNP_LOG_ITEM));
                logList.Add(log);
            }
        }
    }
}
