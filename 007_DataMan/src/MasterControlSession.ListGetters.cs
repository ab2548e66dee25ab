/*
 * Answers lookups over _objectList, a flat list of VNP_BASE_UNIT records that are told apart by
 * their type byte and linked through uid, parent_p_uid and parent_l_uid. Most getters return null
 * when the list is null or empty, and otherwise return a FindAll result, which may be empty. A few
 * build an empty list themselves when a linked record is missing. GetAllVideos and GetCodecType
 * also go through _videoInfoList, the per-video cache that GetVideoInfo reads. GetContainingDevice
 * and GetContainingStorageServer climb parent links with GetObject to find the unit that holds a
 * record.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using DataMan.Structs;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Utility;
using System.Windows.Threading;

namespace DataMan
{
    internal sealed partial class MasterControlSession : ControlSession
    {
        #region MasterControlSession methods

        public List<VNP_BASE_UNIT> GetAllStorageServers()
        {
            // Null and empty are both reported as null, so the result cannot tell "nothing loaded"
            // from "no objects". A list that has objects but no match gives an empty list instead.
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_STORAGE_SERVER);
        }

        public List<VNP_BASE_UNIT> GetAllDevices() 
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;
            
            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_DEVICE);
        }

        public List<VNP_BASE_UNIT> GetAllCameras()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)(ObjectType.VN_OBJECT_CAMERA));
        }
        
        public List<VNP_BASE_UNIT> GetAllCameras(uint deviceID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            // Find returns null if no device has this uid; the camera count is then taken as zero,
            // as it is when the object is not a VNP_ENCODER_DEVICE.
            VNP_BASE_UNIT result = _objectList.Find(obj => obj.uid == deviceID && obj.type == (byte)ObjectType.VN_OBJECT_DEVICE);
            byte numOfCameras = result is VNP_ENCODER_DEVICE ? (result as VNP_ENCODER_DEVICE).num_camera : (byte)0;

            // Cameras are matched on parent_p_uid equal to the device uid, so only cameras whose
            // physical parent is that device are returned. The device record itself need not exist
            // for this list to be filled.
            return _objectList.FindAll(obj => obj.parent_p_uid == deviceID && obj.type == (byte)ObjectType.VN_OBJECT_CAMERA);
        }

        /// <summary>
        /// The type byte is passed through as given, so this filter serves any object kind tied to
        /// a camera by parent_l_uid, not only alarm inputs.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllAlarmIns(uint cameraID, byte type)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.parent_l_uid == cameraID && obj.type == type);
        }

        /// <summary>
        /// Unlike the camera overload, the uid is matched against parent_l_uid and the type is
        /// fixed to alarm inputs.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllAlarmIns(uint deviceID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.parent_l_uid == deviceID && obj.type == (byte)ObjectType.VN_OBJECT_ALARM);
        }

        public List<VNP_BASE_UNIT> GetAllAlarmOuts()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_ALARM_OUT);
        }

        public List<VNP_BASE_UNIT> GetAllLayouts()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_LAYOUT_CH);
        }

        public List<VNP_BASE_UNIT> GetAllSchedules()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_SCHEDULE);
        }

        public List<VNP_BASE_UNIT> GetAllVideos(uint cameraID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            // If no camera has this uid, the video count is taken as zero.
            VNP_BASE_UNIT result = _objectList.Find(obj => obj.uid == cameraID && obj.type == (byte)ObjectType.VN_OBJECT_CAMERA);
            byte numOfVideos = result is VNP_CAMERA ? (result as VNP_CAMERA).num_video : (byte)0;

            // Videos are children of the camera through parent_p_uid. The returned list is this
            // FindAll result, and the cache work below does not change it.
            List<VNP_BASE_UNIT> videoList = _objectList.FindAll(obj => obj.parent_p_uid == cameraID && obj.type == (byte)ObjectType.VN_OBJECT_VIDEO);
            // The loop makes sure each returned video has an entry in _videoInfoList. GetVideoInfo
            // returns the entry's own Data, so an existing entry is written back unchanged. For a
            // video with no entry, GetVideoInfo gives null and a new entry with null Data is
            // added. Example: with videos 7 and 8 where only 7 is cached, 7 stays as it was and
            // {VideoID 8, Data null} is added.
            foreach (VNP_BASE_UNIT video in videoList)
            {
                VNP_VIDEO_INFO videoInfo = GetVideoInfo(video.uid, VideoSource.Mainstream);
                VideoInfo info = _videoInfoList.Find(item => item.VideoID == video.uid);
                if (info == null)            
                {
                    _videoInfoList.Add(new VideoInfo() { VideoID = video.uid, Data = videoInfo });
                }
                else
                {
                    info.Data = videoInfo;
                }
            }
            return videoList;
        }

        public List<VNP_CODEC_INFO> GetCodecType(uint cameraUid)
        {
            // Always returns exactly three entries, one per slot, whether or not the camera
            // exists. A slot without a video, or without cached info, gets zeros.
            List<VNP_CODEC_INFO> codec = new List<VNP_CODEC_INFO>();
            // The camera and its video list are fetched again on every pass, so all three slots
            // read the same list.
            for (int i = 0; i < 3; ++i)
            {
                uint videoID = 0, version = 0;
                byte subversion1 = 0, subversion2 = 0;
                // GetObject returns null when _objectList is null or empty, which keeps the
                // FindAll below from running in that case.
                VNP_BASE_UNIT camera = GetObject(cameraUid);
                if (camera != null)
                {
                    List<VNP_BASE_UNIT> videoList = _objectList.FindAll(
                        obj => obj.parent_p_uid == camera.uid && obj.type == (byte)ObjectType.VN_OBJECT_VIDEO
                        );

                    // Slot i takes the i-th video child in _objectList order. Example: a camera
                    // with two videos yields entries for both, plus a third of (0, 0, 0, 0).
                    if (i < videoList.Count)
                    {
                        videoID = videoList[i].uid;
                        // GetVideoInfo can return null, and the version fields then stay zero.
                        VNP_VIDEO_INFO videoInfo = GetVideoInfo(videoID, VideoSource.Mainstream);
                        if (videoInfo != null)
                        {
                            version = videoInfo.enVersion;
                            subversion1 = videoInfo.enSubVersion;
                            subversion2 = videoInfo.enSubVersion1;
                        }
                    }
                }
                codec.Add(new VNP_CODEC_INFO(videoID, version, subversion1, subversion2));
            }
            return codec;
        }

        public List<VNP_BASE_UNIT> GetAllAlarmIns(uint cameraID, uint emailID, byte type)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            VNP_BASE_UNIT cameraAlarm = _objectList.Find(obj => obj.parent_l_uid == cameraID && obj.uid == emailID);
            // Returns an empty list if no object matches the camera and e-mail ids, if the match
            // is not a VNP_EMAIL_CAMERA_ALARM, or if its alarm input is missing.
            if (!(cameraAlarm is VNP_EMAIL_CAMERA_ALARM)) return new List<VNP_BASE_UNIT>();
            // The alarm input is the object whose uid is the camera alarm's p_uid. Its
            // parent_l_uid, not cameraID, then decides which objects of the given type are
            // returned.
            VNP_BASE_UNIT alarmIn = _objectList.Find(obj => obj.uid == (cameraAlarm as VNP_EMAIL_CAMERA_ALARM).p_uid && obj.type == (byte)ObjectType.VN_OBJECT_ALARM);
            if (alarmIn == null) return new List<VNP_BASE_UNIT>();

            return _objectList.FindAll(obj => obj.parent_l_uid == alarmIn.parent_l_uid && obj.type == type);
        }

        public List<uint> GetAllAuthCamera(uint userGroupUID)
        {
            int i = 0;
            List<uint> retList = new List<uint>();
            List<VNP_BASE_UNIT> cameraList = new List<VNP_BASE_UNIT> ();

            List<VNP_BASE_UNIT> UserGroupCameraList = _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_USER_GROUP_CAMERA);
            List<VNP_BASE_UNIT> UserGroupSeqList = _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_USER_GROUP_SEQUENCE);
            // cameraList holds, in order, the record whose uid equals each user-group sequence's
            // camera_no. A sequence whose camera is not found adds null.
            foreach (VNP_BASE_UNIT seq in UserGroupSeqList)
            {
                cameraList.Add(_objectList.Find(obj => obj.uid == (seq as VNP_HOST_USER_GROUP_SEQUENCE).camera_no));
            }

            if (UserGroupCameraList == null) return null;
            // Pairing is positional: the k-th user-group camera record whose p_uid equals
            // userGroupUID takes the uid from the k-th entry of cameraList, and records of other
            // groups do not advance i. Example: with matches at positions 0 and 3 of the
            // group-camera list, the result holds cameraList[0].uid and then cameraList[1].uid.
            foreach (VNP_BASE_UNIT item in UserGroupCameraList)
            {
                if ((item as VNP_HOST_USER_GROUP_CAMERA).p_uid == userGroupUID)
                {
                    retList.Add(cameraList[i].uid);
                    ++i;
                }
            }
            return retList;
        }

        public List<VNP_BASE_UNIT> GetAllEmails()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_EMAIL_ACTION);
        }

        public List<VNP_BASE_UNIT> GetAllEmailReceivers(uint emailID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            // Receivers, CCs and cameras of an e-mail action are all children through parent_p_uid
            // and differ only in type.
            return _objectList.FindAll(obj => obj.parent_p_uid == emailID && obj.type == (byte)ObjectType.VN_OBJECT_EMAIL_RECEIVER);
        }

        public List<VNP_BASE_UNIT> GetAllEmailCCs(uint emailID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.parent_p_uid == emailID && obj.type == (byte)ObjectType.VN_OBJECT_EMAIL_CC);
        }

        public List<VNP_BASE_UNIT> GetAllEmailCameras(uint emailID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.parent_p_uid == emailID && obj.type == (byte)ObjectType.VN_OBJECT_EMAIL_CAMERA);
        }

        public List<VNP_BASE_UNIT> GetAllEmailCameraAlrams(uint emailID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            VNP_BASE_UNIT cameraAlarm = _objectList.Find(obj => obj.uid == emailID && obj.type == (byte)ObjectType.VN_OBJECT_EMAIL_CAMERA_ALARM);

            // Returns an empty list if no e-mail camera alarm has this uid.
            if (!(cameraAlarm is VNP_EMAIL_CAMERA_ALARM)) return new List<VNP_BASE_UNIT>();
            // Returns the alarm-type records whose uid equals the camera alarm's p_uid, so the
            // list follows that link and not emailID.
            return _objectList.FindAll(obj => obj.uid == (cameraAlarm as VNP_EMAIL_CAMERA_ALARM).p_uid && obj.type == (byte)ObjectType.VN_OBJECT_ALARM);
        }
        
        public List<VNP_BASE_UNIT> GetAllBackupCommon()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_BACKUP_COMMON);
        }

        public List<VNP_BASE_UNIT> GetAllBackupSchedules()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_RECODING_BACKUP);
        }

        public List<VNP_BASE_UNIT> GetAllScheduleLines(uint scheduleID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            // The && tests the type first, so the cast to VNP_SCHEDULE_LINE only runs on
            // schedule-line objects. Lines are tied to their schedule through sche_p_uid, not
            // through the parent fields.
            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_SCHEDULE_LINE && (obj as VNP_SCHEDULE_LINE).sche_p_uid == scheduleID);
        }

        public List<VNP_BASE_UNIT> GetAllScheduleRemoteBackupLines(uint scheduleID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            // Remote backup lines are read through the same VNP_SCHEDULE_LINE cast and sche_p_uid
            // link as ordinary schedule lines.
            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_REMOTE_BACKUP_LINE && (obj as VNP_SCHEDULE_LINE).sche_p_uid == scheduleID);
        }

        public List<VNP_BASE_UNIT> GetAllBackupRemotes()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_RECODING_REMOTE);
        }

        public List<VNP_BASE_UNIT> GetAllUserGroups()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_USER_GROUP);
        }

        public List<VNP_BASE_UNIT> GetAllUsers(uint userGroupID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.parent_p_uid == userGroupID && obj.type == (byte)ObjectType.VN_OBJECT_USER);
        }

        public List<VNP_BASE_UNIT> GetAllIpFilters()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_IPFILTER);
        }

        public List<VNP_BASE_UNIT> GetAllDiskInfos()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_DISKINFO);
        }

        public List<VNP_BASE_UNIT> GetAllHolidays()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            // Holidays combine three day-span record kinds (date, day and schedule) into one list,
            // kept in _objectList order.
            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_DAYSPANSCHEDULE_DATE 
                                           || obj.type == (byte)ObjectType.VN_OBJECT_DAYSPANSCHEDULE_DAY
                                           || obj.type == (byte)ObjectType.VN_OBJECT_DAYSPANSCHEDULE_SCHEDULE);
        }

        public List<VNP_BASE_UNIT> GetAllDeviceSps()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_DEVICE_SP_ITEM);
        }

        public List<VNP_BASE_UNIT> GetAllVendors()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_VENDOR_INFO);
        }

        public List<VNP_BASE_UNIT> GetAllEventSounds()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_EVENT_SOUND);
        }

        public List<VNP_BASE_UNIT> GetAllEventSoundFiles()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            // Besides the object type, the record's own type must be 2 and its sub_type 1. The
            // cast only runs once the object type has matched.
            return _objectList.FindAll(obj => obj.type == (byte)ObjectType.VN_OBJECT_EVENT_SOUND_FILE && (obj as VNP_EVENT_SOUND_FILE).type == 2 && (obj as VNP_EVENT_SOUND_FILE).sub_type == 1);
        }

        /// <summary>
        /// Both overrides hand the event straight to ControlSession with no extra handling.
        /// </summary>
        public override void OnEvent(DeviceEventArgs e)
        {
            base.OnEvent(e);
        }

        public override void OnResponse(DeviceEventArgs e)
        {
            base.OnResponse(e);
        }
        #endregion MasterControlSession methods

        #region Macro Attribute methods

        /// <summary>
        /// Matches by uid only. If uids repeat across types, the earliest record in _objectList is
        /// returned.
        /// </summary>
        public VNP_BASE_UNIT GetObject(uint objectID)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.Find(obj => obj.uid == objectID);
        }

        /// <summary>
        /// All three of uid, type and sub_type must match. The callers in this class pass sub_type
        /// 0 when looking for devices and storage servers.
        /// </summary>
        public VNP_BASE_UNIT GetObject(uint objectID, byte type, byte subType)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.Find(obj => obj.uid == objectID && obj.type == type && obj.sub_type == subType);
        }

        /// <summary>
        /// Matches uid2 with CompareByteArrays, which returns false when either array is null, so a
        /// null objectID2 finds nothing.
        /// </summary>
        public VNP_BASE_UNIT GetObject(byte[] objectID2)
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.Find(obj => obj.uid2.CompareByteArrays(objectID2));
        }

        public VNP_BASE_UNIT GetContainingDevice(uint objectID)
        {
            // type keeps the type of the last object visited below the top of the parent_p_uid
            // chain. It stays 0 when the starting object has no parent.
            VNP_BASE_UNIT result = null, obj = GetObject(objectID);
            byte type = 0;
            // Climbs parent_p_uid until it reaches a record whose parent_p_uid is 0. If a parent
            // is not found, obj becomes null and the method returns null.
            while(null != obj && obj.parent_p_uid > 0)
            {
                type = obj.type;
                obj = GetObject(obj.parent_p_uid);
            }
            if (null != obj)
            {
                if (obj.type == (byte)ObjectType.VN_OBJECT_DEVICE || obj.type == (byte)ObjectType.VN_OBJECT_ALARM_BOX)
                {
                    return obj;
                }
                else if (type == (uint)ObjectType.VN_OBJECT_CAMERA)
                {
                }
                else if (type == (uint)ObjectType.VN_OBJECT_ALARM || type == (uint)ObjectType.VN_OBJECT_ALARM_OUT)
                {
                    // When the climb came up from an alarm input or alarm output, the device is
                    // looked up by the top record's parent_l_uid with sub_type 0. Example: alarm A
                    // (parent_p_uid 5) under record 5 (parent_p_uid 0, parent_l_uid 9, not a
                    // device) gives device 9.
                    return GetObject(obj.parent_l_uid, (byte)ObjectType.VN_OBJECT_DEVICE, 0);
                }
                else
                {
                    // For other kinds, the top record's parent_l_uid object is returned. If it is
                    // missing, the object that was asked about is returned.
                    result = GetObject(obj.parent_l_uid);
                    if (result == null)
                        result = GetObject(objectID);
                }
            }
            return result;
        }

        /// <summary>
        /// Takes the first NVR-type record; the as-cast gives null if that record is not a VNP_NVR.
        /// </summary>
        public VNP_NVR GetNVR()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.Find(obj => obj.type == (byte)ObjectType.VN_OBJECT_NVR) as VNP_NVR;
        }

        public VNP_BASE_UNIT GetContainingStorageServer(uint objectID)
        {
            VNP_BASE_UNIT result = null, obj = GetObject(objectID);

            if (null != obj)
            {
                if (obj.type == (byte)ObjectType.VN_OBJECT_ALARM_BOX)
                {
                    // Alarm boxes and audio outputs must sit directly under a storage server with
                    // sub_type 0, or the result is null.
                    return GetObject(obj.parent_p_uid, (byte)ObjectType.VN_OBJECT_STORAGE_SERVER, 0);
                }
                else if (obj.type == (byte)ObjectType.VN_OBJECT_ALARM)
                {
                    // Alarm inputs, and video records with sub_type 2, recurse on their
                    // parent_p_uid, so the parent's own case decides the result. An alarm whose
                    // parent is a camera ends in the camera branch below.
                    return GetContainingStorageServer(obj.parent_p_uid);
                }
                else if (obj.type == (byte)ObjectType.VN_OBJECT_VIDEO && obj.sub_type == 2)
                {
                    return GetContainingStorageServer(obj.parent_p_uid); 
                }
                else if (obj.type == (byte)ObjectType.VN_OBJECT_AUDIO_OUT)
                {
                    return GetObject(obj.parent_p_uid, (byte)ObjectType.VN_OBJECT_STORAGE_SERVER, 0);
                }
                else if (obj.type == (byte)ObjectType.VN_OBJECT_STORAGE_SERVER)
                {
                    return obj;
                }
                else
                {
                    if (obj.type == (byte)ObjectType.VN_OBJECT_CAMERA)
                    {
                        // For a camera, the first type-2 object sharing its parent_l_uid is taken,
                        // falling back to one whose parent_l_uid matches the camera's
                        // parent_p_uid; an empty result gives null.
                        List<VNP_BASE_UNIT> list = (List<VNP_BASE_UNIT>)_objectList.FindAll(i => i.parent_l_uid == obj.parent_l_uid && i.type == 2);
                        if (list == null || list.Count == 0)
                        {
                            list = (List<VNP_BASE_UNIT>)_objectList.FindAll(i => i.parent_l_uid == obj.parent_p_uid && i.type == 2);
                        }
                        return list.Count > 0 ? GetObject(list[0].uid) : null;

                    }
                    // For any other kind, the parent_p_uid record is returned, or the object
                    // itself when that parent is not found.
                    result = GetObject(obj.parent_p_uid);
                    if (result == null)
                        result = GetObject(objectID);
                }
            }
            return result;
        }

        #endregion Macro Attribute methods

        /// <summary>
        /// First NTP server record; null when the list is null, empty or holds none.
        /// </summary>
        public VNP_BASE_UNIT GetNtpServer()
        {
            if (_objectList == null) return null;
            if (_objectList.Count <= 0) return null;

            return _objectList.Find(obj => obj.type == (byte)ObjectType.VN_OBJECT_NTPSERVER);
        }

        /// <summary>
        /// messageID is matched against VideoInfo.VideoID, so callers pass a video uid. The result
        /// is the cached Data or null, and source plays no part in the lookup.
        /// </summary>
        public VNP_VIDEO_INFO GetVideoInfo(uint messageID, VideoSource source)
        {
            VNP_VIDEO_INFO result = new VNP_VIDEO_INFO();

            if (_videoInfoList == null) return null;
            if (_videoInfoList.Count <= 0) return null;
            VideoInfo info = _videoInfoList.Find(item => item.VideoID == messageID);
            result = info != null ? info.Data : null;
            return result;
        }
    }
}
