/*
 * Answers queries over the session's flat object list, _objList, in which every node (storage
 * server, device, camera, video, alarm, schedule, email, user and more) is a VNP_BASE_UNIT tagged
 * by type and sub_type and linked to others through uid, parent_p_uid and parent_l_uid. Most
 * lookups are linear scans through ObjectByteArrayConverter.Find, FindAll or FindIndex with a
 * predicate, returning the first match or a new list of all matches in list order. The hierarchy
 * walks climb parent_p_uid one GetObject call at a time until an object of the wanted type turns
 * up. Video details come from a second list, _videoInfoList, joined by video uid. ChangeUserGroup
 * is the one write path: it serializes a user plus its authorized camera ids into a command sent
 * over the session socket.
 */
using System.Collections.Generic;
using DataMan.Structs;
using DataMan.Enumerations;
using DataMan.Utility;
using System.Linq;
using System.Windows;

namespace DataMan
{
    /// <summary>
    /// Contains per-client MasterControlServer connection information.
    /// </summary>
    internal sealed partial class MasterControlSession : ControlSession
    {
        #region Get
        /// <summary>
        /// Returns the object whose oid matches the given object id.
        /// </summary>
        /// <param name="objectID2"></param>
        /// <returns></returns>
        public VNP_BASE_UNIT GetObject(byte[] objectID2)
        {
            // Scans _objList in order and returns the first object that meets three tests: its
            // type tag is one of the handled kinds, its runtime class matches that tag, and its
            // oid bytes equal objectID2 by CompareByteArrays. Objects of any other type are passed
            // over.
            foreach (VNP_BASE_UNIT obj in this._objList)
            {
                if (obj.type == VNUrls.TYPE.VN_NVR)
                {
                    // The as-cast guards against an object whose type tag disagrees with its
                    // class; such an object is skipped rather than throwing.
                    VNP_NVR nvr = obj as VNP_NVR;

                    if (nvr != null)
                    {
                        if (nvr.oid.CompareByteArrays(objectID2) == false)
                            continue;
                        else
                            return nvr;
                    }
                }
                else if (obj.type == VNUrls.TYPE.VN_CAMERA_SERVER || obj.type == VNUrls.TYPE.VN_RECORDING_SERVER || obj.type == VNUrls.TYPE.VN_LIVE_SERVER || obj.type == VNUrls.TYPE.VN_LIVE_RECORD_SERVER)
                {
                    // The four server kinds are all read as VNP_DEVICE. The same set of four types
                    // is also tested in GetContainingDevice and GetAllDevices, so adding a server
                    // kind means changing all three places.
                    VNP_DEVICE device = obj as VNP_DEVICE;
                    if (device != null)
                    {
                        if (device.oid.CompareByteArrays(objectID2) == false)
                            continue;
                        else
                            return device;
                    }
                }
                else if (obj.type == VNUrls.TYPE.VN_CAMERA)
                {
                    VNP_CAMERA camera = obj as VNP_CAMERA;
                    if (camera != null)
                    {
                        // Behaves like the continue/return form of the other branches: a mismatch
                        // simply falls through to the next object.
                        if (camera.oid.CompareByteArrays(objectID2))
                            return camera;
                    }
                }
                else if (obj.type == VNUrls.TYPE.VN_VIDEO)
                {
                    VNP_VIDEO video = obj as VNP_VIDEO;
                    if (video != null)
                    {
                        if (video.oid.CompareByteArrays(objectID2) == false)
                            continue;
                        else
                            return video;
                    }
                }
                else if (obj.type == VNUrls.TYPE.VN_ALARM_IN)
                {
                    VNP_ALARM_IN alarmin = obj as VNP_ALARM_IN;
                    if (alarmin != null)
                    {
                        if (alarmin.oid.CompareByteArrays(objectID2) == false)
                            continue;
                        else
                            return alarmin;
                    }
                }
                else if (obj.type == VNUrls.TYPE.VN_ALARM_OUT)
                {
                    VNP_ALARM_OUT alarmout = obj as VNP_ALARM_OUT;
                    if (alarmout != null)
                    {
                        if (alarmout.oid.CompareByteArrays(objectID2))
                            return alarmout;
                    }
                }
            }

            // Reached when the list is empty or no handled object has this oid.
            return null;
        }

        #endregion

        #region Set

        /// <summary>
        /// Builds a payload of the marshalled VNP_USER followed by one 4-byte entry per camera id.
        /// For three ids the buffer is SizeOf(VNP_USER) + 12 bytes; an empty list sends just the
        /// struct with a count of 0.
        /// </summary>
        public void ChangeUserGroup(VNP_USER user, List<uint> authCamera)
        {
            int tempEndStrBuf1 = Marshal.SizeOf(typeof(VNP_USER));
            byte[] StrBuf = new byte[tempEndStrBuf1 + authCamera.Count * 4];

            // The count is set before serialization so that the count inside the struct bytes
            // matches the number of trailing ids.
            user.auth_cam_count = (uint)authCamera.Count;

            // ObjectToByteArray fills the front of StrBuf. That is why the id loop starts at index
            // tempEndStrBuf1, just past the struct bytes.
            ObjectByteArrayConverter.ObjectToByteArray(user, ref StrBuf);
            int index = tempEndStrBuf1;

            foreach (uint cameraid in authCamera)
            {
                // Each id is written least significant byte first, so 0x01020304 becomes 04, 03,
                // 02, 01 whatever the machine's byte order.
                StrBuf[index] = (byte)(cameraid & 0x000000FF);
                StrBuf[index + 1] = (byte)((cameraid >> 8) & 0x000000FF);
                StrBuf[index + 2] = (byte)((cameraid >> 16) & 0x000000FF);
                StrBuf[index + 3] = (byte)((cameraid >> 24) & 0x000000FF);

                index += 4;
            }

            // The header length covers the whole payload, struct plus ids, and session ties the
            // command to this connection's SessionID. The version, type, command and sub-command
            // values are fixed literals.
            VNP_CMD_HEADER header = new VNP_CMD_HEADER
            {
                majorversion = 2,
                minorversion = 0,
                type = 1,
                command = 8,
                command_sub = 10,
                length = (uint)StrBuf.Length,
                session = this.SessionID
            };

            // Header and payload go out together in one BeginSend call; nothing here waits for or
            // checks a reply.
            this._socketConnection.BeginSend(header, StrBuf);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the index of the base unit in objList.
        /// </summary>
        /// <param name="objectID"></param>
        /// <returns></returns>
        private int GetObjectIndex(uint objectID)
        {
            // Matches the first object with this uid whose type is not in the excluded set.
            // Objects of the listed types, numeric or named, are never returned even when they
            // share the uid, so the result can differ from the typed overloads below.
            return ObjectByteArrayConverter.FindIndex(this._objList, delegate(VNP_BASE_UNIT item)
            {
                return item.uid == objectID && (item.type != 67
                    && item.type != 39
                    && item.type != VNUrls.TYPE.VN_DISKINFO
                    && item.type != 41
                    && item.type != 42
                    && item.type != 43
                    && item.type != VNUrls.TYPE.VN_EMAIL_TO
                    && item.type != VNUrls.TYPE.VN_EMAIL_CC
                    && item.type != 54
                    && item.type != VNUrls.TYPE.VN_DEVICE_SP
                    && item.type != VNUrls.TYPE.VN_LIST_VENDOR);
            });
        }

        /// <summary>
        /// Overloading GetObjectIndex to manage the gui as well.
        /// </summary>
        /// <param name="objectID"></param>
        /// <param name="type">Need to find two different devices with the same uid.</param>
        /// <param name="subType">sub_type is to find two layouts that have the same unique id.</param>
        /// <returns></returns>
        private int GetObjectIndex(uint objectID, byte type, byte subType)
        {
            // All three keys must match, so two objects with the same uid but a different type or
            // sub_type are told apart.
            return ObjectByteArrayConverter.FindIndex(this._objList, delegate(VNP_BASE_UNIT item)
            {
                return item.uid == objectID && item.type == type && item.sub_type == subType;
            });
        }

        private int GetObjectIndex(VNP_BASE_UNIT obj)
        {
            // For type 50, uid, type and sub_type are not enough on their own, so parent_l_uid
            // must also match. Every other type uses the plain three-key match.
            if (obj.type == 50)
            {
                return ObjectByteArrayConverter.FindIndex(this._objList, delegate(VNP_BASE_UNIT item)
                {
                    return item.uid == obj.uid && item.parent_l_uid == obj.parent_l_uid && item.type == obj.type && item.sub_type == obj.sub_type;
                });
            }
            else
            {
                return ObjectByteArrayConverter.FindIndex(this._objList, delegate(VNP_BASE_UNIT item)
                {
                    return item.uid == obj.uid && item.type == obj.type && item.sub_type == obj.sub_type;
                });
            }
        }

        #endregion

        #region API

        /// <summary>
        /// Goes through the MasterControlSession and moves upwards through parents to return the first device that isn't a channel.
        /// </summary>
        /// <param name="objectID"></param>
        /// <returns></returns>
        public VNP_BASE_UNIT GetContainingDevice(uint objectID)
        {
            // Starts from objectID itself; each step tests the current object and then moves to
            // its physical parent via parent_p_uid. For a video under a camera under a recording
            // server, the walk visits the video, then the camera, then returns the server. If the
            // start object is already a server, it is returned directly.
            VNP_BASE_UNIT obj = this.GetObject(objectID);
            while (obj != null)
            {
                if (obj.type == VNUrls.TYPE.VN_CAMERA_SERVER || obj.type == VNUrls.TYPE.VN_RECORDING_SERVER || obj.type == VNUrls.TYPE.VN_LIVE_SERVER || obj.type == VNUrls.TYPE.VN_LIVE_RECORD_SERVER)
                {
                    return obj;
                }

                // The loop ends only at a server type or when a parent id resolves to null, so
                // parent_p_uid links are expected to form a chain without cycles.
                obj = this.GetObject(obj.parent_p_uid);
            }

            return null;
        }

        public VNP_NVR GetNVR()
        {
            // Returns the first NVR in list order. The as-cast yields null both when no NVR exists
            // and when the found object is not a VNP_NVR.
            return ObjectByteArrayConverter.Find(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_NVR; }) as VNP_NVR;
        }

        /// <summary>
        /// Same parent_p_uid walk as GetContainingDevice, but it stops at the first NVR instead of
        /// a server; an NVR id passed in returns that NVR itself.
        /// </summary>
        public VNP_BASE_UNIT GetContainingStorageServer(uint objectID)
        {
            VNP_BASE_UNIT obj = this.GetObject(objectID);
            while (obj != null)
            {
                if (obj.type == VNUrls.TYPE.VN_NVR)
                {
                    return obj;
                }

                obj = this.GetObject(obj.parent_p_uid);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllStorageServers()
        {
            var devices = from obj in this._objList
                          where obj.type == VNUrls.TYPE.VN_NVR
                          select obj;

            // ToList materializes the query, so the caller gets its own list rather than a live
            // view of _objList.
            return devices.ToList();
        }

        /// <summary>
        /// Goes through the MasterControlSession and finds all the devices (CameraServers, RecordServers, etc.)
        /// </summary>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllDevices()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return (obj.type == VNUrls.TYPE.VN_CAMERA_SERVER || obj.type == VNUrls.TYPE.VN_RECORDING_SERVER || obj.type == VNUrls.TYPE.VN_LIVE_SERVER || obj.type == VNUrls.TYPE.VN_LIVE_RECORD_SERVER); });
        }

        public List<VNP_BASE_UNIT> GetAllCameras()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_CAMERA; });
        }

        public List<VNP_BASE_UNIT> GetAllCameras(uint deviceID)
        {
            // Finds only direct children: a camera's parent_p_uid must equal deviceID, so objects
            // further down the tree are not matched.
            return this._objList.Where(obj => obj.parent_p_uid == deviceID && obj.type == VNUrls.TYPE.VN_CAMERA).ToList();
        }

        public List<VNP_BASE_UNIT> GetAllVideos(uint cameraID)
        {
            // Videos are tied to their camera through parent_p_uid, the same link that
            // GetVideoInfo and GetCodecType use.
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.parent_p_uid == cameraID && obj.type == VNUrls.TYPE.VN_VIDEO; });
        }

        /// <summary>
        /// Returns the first NTP Server.
        /// </summary>
        public VNP_BASE_UNIT GetNtpServer()
        {
            return ObjectByteArrayConverter.Find(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_NTP; });
        }

        public List<VNP_BASE_UNIT> GetAllAlarmIns(uint deviceID)
        {
            List<VNP_BASE_UNIT> alarmIns = ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.parent_p_uid == deviceID && obj.type == VNUrls.TYPE.VN_ALARM_IN; });
            return alarmIns;
        }

        public List<uint> GetAllAuthCamera(uint userGroupUID)
        {
            try
            {
                // The authCamera lookup is wrapped so that any exception it throws, such as for a
                // group uid with no entry, yields a new empty list instead of propagating.
                return authCamera[userGroupUID];
            }
            catch
            {
                return new List<uint>();
            }
        }

        public List<VNP_BASE_UNIT> GetAllAlarmIns(uint cameraID, byte type)
        {
            // First pass: link objects of the given type whose logical parent is the camera.
            List<VNP_BASE_UNIT> cameraAlarms = ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.parent_l_uid == cameraID && obj.type == type; });
            List<VNP_BASE_UNIT> alarmIns = new List<VNP_BASE_UNIT>();

            foreach (VNP_BASE_UNIT cameraAlarm in cameraAlarms)
            {
                // Second pass, once per link: alarm-in objects whose uid equals the link's
                // parent_l_uid. Results from all links are appended, and duplicates are not
                // removed.
                alarmIns.AddRange(ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.uid == cameraAlarm.parent_l_uid && obj.type == VNUrls.TYPE.VN_ALARM_IN; }));
            }

            return alarmIns;
        }

        public List<VNP_BASE_UNIT> GetAllAlarmIns(uint cameraID, uint emailID, byte type)
        {
            List<VNP_EMAIL_CAMERA_ALARM> cameraAlarms = new List<VNP_EMAIL_CAMERA_ALARM>();

            foreach (VNP_BASE_UNIT pBase in this._objList)
            {
                // Uses the same first filter as the overload above, but keeps only
                // VNP_EMAIL_CAMERA_ALARM instances, since email_uid is read from them next.
                if (pBase.parent_l_uid == cameraID && pBase.type == type)
                {
                    VNP_EMAIL_CAMERA_ALARM cameraAlarm = pBase as VNP_EMAIL_CAMERA_ALARM;
                    if (cameraAlarm != null)
                        cameraAlarms.Add(cameraAlarm);
                }
            }

            List<VNP_BASE_UNIT> alarmIns = new List<VNP_BASE_UNIT>();

            foreach (VNP_EMAIL_CAMERA_ALARM cameraAlarm in cameraAlarms)
            {
                // Links belonging to another email are skipped. Each remaining link adds its
                // matching alarm-ins, again without removing duplicates.
                if (cameraAlarm.email_uid == emailID)
                    alarmIns.AddRange(ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.uid == cameraAlarm.parent_l_uid && obj.type == VNUrls.TYPE.VN_ALARM_IN; }));
            }

            return alarmIns;
        }

        public List<VNP_BASE_UNIT> GetAllAlarmOuts()
        {
            List<VNP_BASE_UNIT> AlarmOuts = ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_ALARM_OUT; });
            return AlarmOuts;
        }

        public List<VNP_BASE_UNIT> GetAllLayouts()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_LAYOUT; });
        }

        public List<VNP_BASE_UNIT> GetAllSchedules()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_RECORD_SCHEDULE; });
        }

        public List<VNP_BASE_UNIT> GetAllScheduleLines(uint scheduleID)
        {
            // A schedule line is matched by sharing the schedule's own uid, not by a parent link,
            // plus the line type.
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.uid == scheduleID && obj.type == VNUrls.TYPE.VN_RECORD_SCHEDULE_LINE; });
        }

        public List<VNP_BASE_UNIT> GetAllScheduleRemoteBackupLines(uint scheduleID)
        {
            // Same uid-sharing rule as GetAllScheduleLines, applied to remote backup lines.
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.uid == scheduleID && obj.type == VNUrls.TYPE.VN_REMOTEBACKUP_SCHEDULE_LINE; });
        }

        public List<VNP_BASE_UNIT> GetAllHolidays()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_HOLIDAY; });
        }

        public List<VNP_BASE_UNIT> GetAllEmails()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_EMAIL; });
        }

        public List<VNP_BASE_UNIT> GetAllEmailReceivers(uint emailID)
        {
            // Receivers hang off the email through parent_l_uid, and ToList gives the caller its
            // own list.
            var receivers = from obj in this._objList
                            where obj.parent_l_uid == emailID && obj.type == VNUrls.TYPE.VN_EMAIL_TO
                            select obj;

            return receivers.ToList();
        }


        public List<VNP_BASE_UNIT> GetAllEmailCCs(uint emailID)
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.parent_l_uid == emailID && obj.type == VNUrls.TYPE.VN_EMAIL_CC; });
        }

        public List<VNP_BASE_UNIT> GetAllEmailCameras(uint emailID)
        {
            // Email cameras are matched on uid equal to emailID, unlike receivers and CCs, which
            // are matched through parent_l_uid.
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.uid == emailID && obj.type == VNUrls.TYPE.VN_EMAIL_CAMERA; });
        }

        public List<VNP_BASE_UNIT> GetAllEmailCameraAlrams(uint emailID)
        {
            // Matched by parent_l_uid and the numeric type 51.
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.parent_l_uid == emailID && obj.type == 51; });
        }

        public List<VNP_BASE_UNIT> GetAllBackupCommon()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_BACKUP_COMMON; });
        }

        public List<VNP_BASE_UNIT> GetAllBackupSchedules()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_BACKUP_SCHEDULE; });
        }

        public List<VNP_BASE_UNIT> GetAllBackupRemotes()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_REMOTE_BACKUP; });
        }

        public List<VNP_BASE_UNIT> GetAllUserGroups()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_USER_GROUP; });
        }


        public List<VNP_BASE_UNIT> GetAllUsers(uint userGroupID)
        {
            // Users belong to a group through parent_l_uid.
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.parent_l_uid == userGroupID && obj.type == VNUrls.TYPE.VN_USER; });
        }

        public List<VNP_BASE_UNIT> GetAllDiskInfos()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_DISKINFO; });
        }

        public List<VNP_BASE_UNIT> GetAllIpFilters()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_IPFILTER; });
        }

        public List<VNP_BASE_UNIT> GetAllDeviceSps()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_DEVICE_SP; });
        }

        public List<VNP_BASE_UNIT> GetAllVendors()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_LIST_VENDOR; });
        }

        public List<VNP_BASE_UNIT> GetAllEventSounds()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_EVENT_SOUND; });
        }

        public List<VNP_BASE_UNIT> GetAllEventSoundFiles()
        {
            return ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.type == VNUrls.TYPE.VN_EVENT_SOUND_FILE; });
        }

        #endregion

        #region Video Info

        /// <summary>
        /// Get VideoInfo object used for a camera.
        /// </summary>
        /// <param name="cameraID">Camera id.</param>
        /// <param name="source">Which video feed to obtain info for. Live, Live2 ,or Record.</param>
        /// <returns>VideoInfo object discribing the camera's setting for the specified video feed.</returns>
        public VNP_VIDEO_INFO GetVideoInfo(uint cameraID, VideoSource source)
        {
            // Resolves the camera by uid; a missing uid or a non-camera object returns null.
            VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
            if (camera == null)
                return null;
            byte vsource = camera.live_video_source;

            // Picks the source byte the camera holds for the requested feed. An unknown
            // VideoSource value returns null before any scan.
            switch (source)
            {
                case VideoSource.Live:
                    vsource = camera.live_video_source;
                    break;
                case VideoSource.Live2:
                    vsource = camera.live_video_source2;
                    break;
                case VideoSource.Record:
                    vsource = camera.record_video_source;
                    break;
                default:
                    return null;
            }

            if (camera != null)
            {
                // The candidate videos are the camera's direct children by parent_p_uid.
                var videos = ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.parent_p_uid == camera.uid && obj.type == VNUrls.TYPE.VN_VIDEO; });
                foreach (var vd in videos)
                {
                    // This is a hard cast: an object tagged VN_VIDEO that is not a VNP_VIDEO
                    // throws InvalidCastException here, unlike the as-casts in GetObject.
                    VNP_VIDEO video = (VNP_VIDEO)vd;

                    // Byte 8 of the video's oid is compared with the chosen source byte, so the
                    // oid must be at least nine bytes long. For example, Live2 with
                    // live_video_source2 of 1 selects the video whose oid[8] is 1.
                    if (video.oid[8] == vsource)
                    {
                        // The VideoInfo entry is joined by VideoID equal to the video's uid. A
                        // video without an entry is skipped, and the scan moves on to the next
                        // video.
                        VideoInfo vi = ObjectByteArrayConverter.Find(this._videoInfoList, delegate(VideoInfo item) { return item.VideoID == video.uid; });
                        if (vi != null)
                        {
                            return vi.Data;
                        }
                    } // end if
                } // end foreach
            } // end if

            return null;
        }

        #region Private Methods

        /// <summary>
        /// Returns the VNP_CODEC_INFO of each of the camera's videos.
        /// </summary>
        /// <param name="cameraUid">Camera id.</param>
        /// <returns>An empty list if the camera is not found.</returns>
        public List<VNP_CODEC_INFO> GetCodecType(uint cameraUid)
        {
            // Always returns a list. It is empty when the camera is missing, has no videos, or
            // none of its videos has VideoInfo data.
            List<VNP_CODEC_INFO> List = new List<VNP_CODEC_INFO>();
            VNP_CAMERA camera = GetObject(cameraUid) as VNP_CAMERA;

            if (camera != null)
            {
                List<VNP_BASE_UNIT> videos;

                // The scan of _objList runs under _thisLock and copies the matches into a separate
                // list, so the loop below works on that snapshot.
                lock (_thisLock)
                {
                    videos = ObjectByteArrayConverter.FindAll(this._objList, delegate(VNP_BASE_UNIT obj) { return obj.parent_p_uid == camera.uid && obj.type == VNUrls.TYPE.VN_VIDEO; });
                }

                for (int i = 0; i < videos.Count; i++)
                {
                    // Find runs the predicate before returning, so the predicate sees the current
                    // videos[i]. The result holds one codec entry per video with data, in _objList
                    // order.
                    VideoInfo vi = ObjectByteArrayConverter.Find(this._videoInfoList, delegate(VideoInfo item) { return item.VideoID == videos[i].uid; });
                    if (vi != null)
                    {
                        // Entries whose Data is null are left out, so the result can be shorter
                        // than the number of videos.
                        if (vi.Data != null)
                            List.Add(vi.Data.sCodecInfo);
                    }
                }
            }

            return List;
        }
        #endregion
        #endregion
    }
}
