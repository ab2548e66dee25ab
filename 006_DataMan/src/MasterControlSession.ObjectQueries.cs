/*
 * Answers lookups against the session's in-memory object list `_objList` by scanning it linearly.
 * Objects are picked by numeric or byte-array id, by the type byte, and by parent links
 * (`parent_p_uid` for the ownership chain, `parent_l_uid` for the other links). Link objects that
 * carry `child_uid` are resolved in a second pass over the same list. Video and codec lookups join
 * `_videoInfoList` onto the camera's VIDEO children. One method sends a user-group change command
 * through `_socketConnection`. Of these scans, only `GetCodecType` takes `_thisLock`.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using DataMan.Enumerations;
using DataMan.Structs;
using DataMan.Utility;
using DataMan.Components;


namespace DataMan
{
    internal sealed partial class MasterControlSession : ControlSession
    {
        #region Get Object
        /// <summary>
        /// Returns the first object whose numeric oid equals objectID, whatever its type, or null
        /// when no object matches.
        /// </summary>
        public VNP_BASE_UNIT GetObject(UInt32 objectID)
        {
            return _objList.Find(delegate(VNP_BASE_UNIT _obj)
            {
                return objectID == _obj.oid;
            });
        }

        /// <summary>
        /// Like the single-argument lookup, but type and subtype must also match, so an oid shared
        /// by objects of different kinds can still be told apart.
        /// </summary>
        public VNP_BASE_UNIT GetObject(UInt32 objectID, Byte type, Byte subType)
        {
            return _objList.Find(delegate(VNP_BASE_UNIT _obj)
            {
                return (objectID == _obj.oid && type == _obj.type && subType == _obj.subtype);
            });
        }

        /// <summary>
        /// Matches a byte-array id. It first checks the base type byte, then casts to the concrete
        /// class and compares that class's oid byte by byte. Only NVR, the four device kinds,
        /// camera, video and camera alarm in/out objects can match; every other type is skipped.
        /// </summary>
        public VNP_BASE_UNIT GetObject(Byte[] objectID2)
        {
            // The first object in list order that passes both the type test and the byte
            // comparison wins.
            foreach (VNP_BASE_UNIT obj in _objList)
            {
                /* STORAGE SERVER */
                if (obj.type == (Byte)VNP_OBJECTS.NVR)
                {
                    // If the type byte says NVR but the instance is not a `VNP_NVR`, the cast
                    // gives null and the object is skipped instead of throwing.
                    VNP_NVR nvr = obj as VNP_NVR;

                    if (nvr != null)
                    {
                        // `CompareByteArrays` decides equality here, so the length and content
                        // rules for ids are the ones it applies.
                        if (BufferManipulations.CompareByteArrays(nvr.oid, objectID2))
                            return nvr;
                    }
                }

                /* DEVICE */
                else if (obj.type == (Byte)VNP_OBJECTS.DEVICE ||
                         obj.type == (Byte)VNP_OBJECTS.DEVICE_SVC ||
                         obj.type == (Byte)VNP_OBJECTS.DEVICE_SVRC ||
                         obj.type == (Byte)VNP_OBJECTS.DEVICE_SVRS)
                {
                    // All four device type codes share the `VNP_DEVICE` class, so one cast covers
                    // them.
                    VNP_DEVICE device = obj as VNP_DEVICE;

                    if (device != null)
                    {
                        if (BufferManipulations.CompareByteArrays(device.oid, objectID2))
                            return device;
                    }
                }

                /* CAMERA */
                else if (obj.type == (Byte)VNP_OBJECTS.CAMERA)
                {
                    // Camera objects are compared by the oid of `VNP_CAMERA`.
                    VNP_CAMERA camera = obj as VNP_CAMERA;

                    if (camera != null)
                    {
                        if (BufferManipulations.CompareByteArrays(camera.oid, objectID2))
                            return camera;
                    }
                }

                /* VIDEO INFO */
                else if (obj.type == (Byte)VNP_OBJECTS.VIDEO)
                {
                    // Video objects are compared by the oid of `VNP_VIDEO`.
                    VNP_VIDEO video = obj as VNP_VIDEO;

                    if (video != null)
                    {
                        if (BufferManipulations.CompareByteArrays(video.oid, objectID2))
                            return video;
                    }
                }

                /* CAMERA ALARM IN */
                else if (obj.type == (Byte)VNP_OBJECTS.CAMERA_ALARM_IN)
                {
                    // Alarm-in objects are compared by the oid of `VNP_ALARM_IN`.
                    VNP_ALARM_IN alarmIn = obj as VNP_ALARM_IN;

                    if (alarmIn != null)
                    {
                        if (BufferManipulations.CompareByteArrays(alarmIn.oid, objectID2))
                            return alarmIn;
                    } 
                }

                /* CAMERA ALARM OUT */
                else if (obj.type == (Byte)VNP_OBJECTS.CAMERA_ALARM_OUT)
                {
                    // Alarm-out objects are compared by the oid of `VNP_ALARM_OUT`.
                    VNP_ALARM_OUT alarmout = obj as VNP_ALARM_OUT;

                    if (alarmout != null)
                    {
                        if (BufferManipulations.CompareByteArrays(alarmout.oid, objectID2))
                            return alarmout;
                    }
                }
            }

            // Reached when the list is empty or no supported object matched.
            return null;
        }
        #endregion

        /// <summary>
        /// Builds a payload of the marshalled `VNP_USER` followed by one 4-byte entry per camera
        /// id, then queues it as an application user-group change request for this session.
        /// </summary>
        public void ChangeUserGroup(VNP_USER user, List <UInt32> authCamera)
        {
            // The unmanaged size of the struct is the offset where the camera ids begin.
            int structSize = Marshal.SizeOf(typeof(VNP_USER));
            // For example, with 3 cameras the buffer is structSize + 12 bytes. An empty list sends
            // only the struct.
            Byte[] userByte = new Byte[structSize + authCamera.Count* 4];
            // The count is set before serialisation so the struct inside the buffer matches the
            // number of ids that follow it.
            user.auth_cam_count = (UInt32)authCamera.Count;
            // Fills the start of the buffer. The tail is written by the loop below.
            ObjectByteArrayConverter.ObjectToByteArray(user, ref userByte);
            // Camera ids are written starting right after the struct bytes.
            int index = structSize;
            foreach (UInt32 cam in authCamera)
            {
                // Each id is written low byte first (little-endian). For example, 0x01020304
                // becomes 04 03 02 01.
                userByte[index] = (byte)(cam & 255);
                userByte[index+1] = (byte)((cam >> 8) & 255);
                userByte[index+2] = (byte)((cam >> 16) & 255);
                userByte[index+3] = (byte)((cam >> 24) & 255); 
                index += 4;
            }
            // The header's length is the full payload, struct plus ids, and the session field ties
            // the request to this session.
            VNP_CMD_HEADER Command = new VNP_CMD_HEADER()
            {
                majorversion = 2,
                minorversion = 0,
                type = (Byte)VNP_OBJECTS.APPLICATION,
                command = (UInt16)VNP_APP.APP_UGP_CHG,
                command_sub = (UInt16)VNP_APP.APP_UGP_CHG_REQ,
                length = (UInt32)userByte.Length,
                session = SessionID
            };
            // Sending is started asynchronously; this method does not wait for a reply.
            _socketConnection.BeginSend(Command, userByte);
        }

        /// <summary>
        /// Index form of the oid lookup; `FindIndex` returns -1 when nothing matches.
        /// </summary>
        private int GetObjectIndex(UInt32 objectID)
        {
            return _objList.FindIndex(delegate(VNP_BASE_UNIT _obj)
            {
                return objectID == _obj.oid;
            });
        }

        /// <summary>
        /// Index form of the oid, type and subtype lookup; returns -1 when nothing matches.
        /// </summary>
        private int GetObjectIndex(UInt32 objectID, Byte type, Byte subType)
        {
            return _objList.FindIndex(delegate(VNP_BASE_UNIT _obj)
            {
                return (objectID == _obj.oid && type == _obj.type && subType == _obj.subtype);
            });
        }

        /// <summary>
        /// Finds where an equivalent object sits in the list. Email camera alarms are identified by
        /// their field values rather than by oid.
        /// </summary>
        private int GetObjectIndex(VNP_BASE_UNIT obj)
        {
            // For email camera alarms, identity is the triple email_uid, camera_uid and type.
            if (obj.type == (Byte)VNP_OBJECTS.EMAIL_CAMERA_ALARM)
                return _objList.FindIndex(delegate(VNP_BASE_UNIT _obj)
                {
                    VNP_EMAIL_CAMERA_ALARM ecaObj = obj as VNP_EMAIL_CAMERA_ALARM;
                    VNP_EMAIL_CAMERA_ALARM _ecaObj = _obj as VNP_EMAIL_CAMERA_ALARM;

                    // If either side is not a `VNP_EMAIL_CAMERA_ALARM` instance, the pair never
                    // matches, even when the type bytes agree.
                    if (_ecaObj != null && ecaObj != null)
                    {
                        return ecaObj.email_uid == _ecaObj.email_uid &&
                               ecaObj.camera_uid == _ecaObj.camera_uid &&
                               ecaObj.type == _ecaObj.type;
                    }

                    return false;
                });
            else
                return _objList.FindIndex(delegate(VNP_BASE_UNIT _obj)
                {
                    // Every other type is matched by oid alone.
                    return obj.oid == _obj.oid;
                });
        }

        #region Special Get
        /// <summary>
        /// given a camera Id, find the device the camera belongs to 
        /// </summary>
        /// <param name="objectID">corresponding VNP_CAMERA object id</param>
        /// <returns></returns>
        public VNP_BASE_UNIT GetContainingDevice(UInt32 objectID)
        {
            // The walk starts at the given object itself, so passing a device id returns that
            // device.
            VNP_BASE_UNIT obj = GetObject(objectID);

            // The walk ends only when a device-type object is reached or a parent id finds no
            // object.
            while (obj != null)
            {
                // Any of the four device type codes counts as a device.
                if (obj.type == (Byte)VNP_OBJECTS.DEVICE ||
                    obj.type == (Byte)VNP_OBJECTS.DEVICE_SVC ||
                    obj.type == (Byte)VNP_OBJECTS.DEVICE_SVRC ||
                    obj.type == (Byte)VNP_OBJECTS.DEVICE_SVRS)
                    return obj;

                // Moves one step up the ownership chain through `parent_p_uid`.
                obj = GetObject(obj.parent_p_uid);
            }

            // Reached when the starting id is unknown or the chain breaks before any device.
            return null;
        }

        /// <summary>
        /// Returns the first NVR-typed object. The `as` cast gives null both when none exists and
        /// when that object is not a `VNP_NVR` instance.
        /// </summary>
        public VNP_NVR GetNVR()
        {
            return _objList.Find(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.NVR;
            }) as VNP_NVR;
        }

        /// <summary>
        /// given a camera Id, find the storage server ("NVR" for Appliance Version) the camera belongs to 
        /// </summary>
        /// <param name="objectID">corresponding VNP_CAMERA object id</param>
        /// <returns></returns>
        public VNP_BASE_UNIT GetContainingStorageServer(UInt32 objectID)
        {
            // Same upward walk as `GetContainingDevice`, but it stops at the first NVR-typed
            // object instead of a device.
            VNP_BASE_UNIT obj = GetObject(objectID);

            while (obj != null)
            {
                /* DIFFERENCE WITH APPLIANCE */
                if (obj.type == (Byte)VNP_OBJECTS.NVR)
                    return obj;

                // Steps to the owner through `parent_p_uid`; a missing owner ends the loop with
                // null.
                obj = GetObject(obj.parent_p_uid);
            }

            return null;
        }

        /// <summary>
        /// retrieve only list of storage servers ("NVRS" for Appliance Version)
        /// </summary>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllStorageServers()
        {
            // Collects every NVR-typed object in list order; the result is empty when there are
            // none.
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                /* DIFFERENCE WITH APPLIANCE */
                return obj.type == (Byte)VNP_OBJECTS.NVR;
            });
        }

        /// <summary>
        /// get list of devices registered in the NVR
        /// </summary>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllDevices()
        {
            // The same four type codes that `GetContainingDevice` treats as devices.
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.DEVICE || obj.type == (Byte)VNP_OBJECTS.DEVICE_SVC ||
                       obj.type == (Byte)VNP_OBJECTS.DEVICE_SVRC || obj.type == (Byte)VNP_OBJECTS.DEVICE_SVRS;
            });
        }

        /// <summary>
        /// Returns all camera objects regardless of owner; the overload below narrows them by
        /// device.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllCameras()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.CAMERA;
            });
        }

        /// <summary>
        /// given the device ID, get the list of cameras registered with the device 
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllCameras(UInt32 deviceID)
        {
            // Cameras are tied to their device through `parent_p_uid`, the same link that
            // `GetContainingDevice` follows.
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.CAMERA && obj.parent_p_uid == deviceID;
            });
        }

        /// <summary>
        /// given a camera ID, get the list of supported encoding types for the camera
        /// </summary>
        /// <param name="cameraID"></param>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllVideos(UInt32 cameraID)
        {
            // Videos hang off their camera through `parent_p_uid`.
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.VIDEO && obj.parent_p_uid == cameraID;
            });
        }

        /// <summary>
        /// get the NTP server object. server should always exist
        /// </summary>
        /// <returns></returns>
        public VNP_BASE_UNIT GetNtpServer()
        {
            // Returns the first NTP server object, or null if the list holds none.
            return _objList.Find(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.NTP_SERVER;
            });
        }

        /// <summary>
        /// given a device ID, get the list of alarmIns registered with the device 
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllAlarmIns(UInt32 deviceID)
        {
            List<VNP_BASE_UNIT> _alarmInList;
            // This overload keeps alarm-in objects whose own oid equals the given value; it does
            // not test any parent field.
            _alarmInList =  _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.CAMERA_ALARM_IN && obj.oid == deviceID;
            });

            return _alarmInList;
        }

        #region Added
        /// <summary>
        /// Looks up the authorised camera ids stored for a user group in `authCamera`.
        /// </summary>
        public List<UInt32> GetAllAuthCamera(UInt32 userGroupUID)
        {
            try
            {
                // A direct key lookup, so a missing group raises an exception instead of returning
                // null.
                return authCamera[userGroupUID];
            }
            catch
            {
                // Any failure of the lookup yields a fresh empty list, so callers never receive
                // null.
                return new List<uint>();
            }
        }
        #endregion

        /// <summary>
        /// Two-step resolution. First it finds link objects of the given type whose `parent_l_uid`
        /// is the camera, then it returns the objects those links name in `child_uid`.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllAlarmIns(UInt32 cameraID, Byte type)
        {
            List<VNP_BASE_UNIT> _ecaList;
            // The type argument selects which kind of link is followed; it is not limited to
            // alarm-in links.
            _ecaList = _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return (obj.parent_l_uid == cameraID) && (obj.type == type);
            });

            List<VNP_BASE_UNIT> _alarmInList = new List<VNP_BASE_UNIT>();
            foreach (VNP_BASE_UNIT cameraAlarm in _ecaList)
            {
                // Each link adds every object whose oid equals its `child_uid`. Two links to the
                // same child therefore add that child twice.
                _alarmInList.AddRange(_objList.FindAll(delegate(VNP_BASE_UNIT alarmIn)
                {
                    return alarmIn.oid == cameraAlarm.child_uid;
                }));
            }

            return _alarmInList;
        }


        /// <summary>
        /// Like the two-argument overload, but it follows only `VNP_EMAIL_CAMERA_ALARM` links that
        /// belong to the given email.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllAlarmIns(UInt32 cameraID, UInt32 emailID, Byte type)
        {
            List<VNP_EMAIL_CAMERA_ALARM> cameraAlarmList = new List<VNP_EMAIL_CAMERA_ALARM>();

            foreach (VNP_BASE_UNIT obj in _objList)
            {
                // Candidate links are picked by camera (`parent_l_uid`) and type, as in the
                // two-argument overload.
                if (obj.parent_l_uid == cameraID && obj.type == type)
                {

                    // Objects that pass the field test but are not `VNP_EMAIL_CAMERA_ALARM`
                    // instances are dropped here.
                    VNP_EMAIL_CAMERA_ALARM cameraAlarm = obj as VNP_EMAIL_CAMERA_ALARM;
                    if (cameraAlarm != null)
                        cameraAlarmList.Add(cameraAlarm);
                }
            }

            List<VNP_BASE_UNIT> _alarmInList = new List<VNP_BASE_UNIT>();
            foreach (VNP_EMAIL_CAMERA_ALARM cameraAlarm in cameraAlarmList)
            {
                // The email filter runs after the camera filter. For example, links for emails 5
                // and 7 on one camera yield only email 5's children when emailID is 5.
                if (cameraAlarm.email_uid == emailID)
                {
                    // Resolves the link's `child_uid` to the objects with that oid; duplicates are
                    // kept as in the other overload.
                    _alarmInList.AddRange(_objList.FindAll(delegate(VNP_BASE_UNIT obj)
                    {
                        return obj.oid == cameraAlarm.child_uid;
                    }));
                }
            }

            return _alarmInList;
        }

        /// <summary>
        /// get the list of alarm out objects registered with the NVR
        /// </summary>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllAlarmOuts()
        {
            List<VNP_BASE_UNIT> _alarmOutList;
            // Returns every camera alarm-out object without grouping by owner.
            _alarmOutList = _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.CAMERA_ALARM_OUT;
            });

            return _alarmOutList;
        }

        /// <summary>
        /// get the list of layout objects registered with the NVR
        /// </summary>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllLayouts()
        {
            // All layout objects, in list order.
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.LAYOUT;
            });
        }

        /// <summary>
        /// get the list of schedule objects registered with the NVR
        /// </summary>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllSchedules()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.SCHEDULE;
            });
        }

        /// <summary>
        /// given a schedule ID, get the list of schedule line objects registered with the NVR
        /// </summary>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllScheduleLines(UInt32 scheduleID)
        {
            // Schedule lines are tied to their schedule through `parent_l_uid`, not
            // `parent_p_uid`.
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.SCHEDULE_LINE && obj.parent_l_uid == scheduleID;
            });
        }

        /// <summary>
        /// Remote backup schedule lines use the same `parent_l_uid` link to their schedule as
        /// ordinary lines, with a different type code.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllScheduleRemoteBackupLines(UInt32 scheduleID)
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.SCHEDULE_REMOTE_LINE && obj.parent_l_uid == scheduleID;
            });
        }

        /// <summary>
        /// get the list of holiday objects registered with the NVR
        /// </summary>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllHolidays()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.SCHEDULE_HOLIDAY;
            });
        }

        /// <summary>
        /// get the list of email objects registered with the NVR
        /// </summary>
        /// <returns></returns>
        public List<VNP_BASE_UNIT> GetAllEmails()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.EMAIL;
            });
        }

        /// <summary>
        /// Receivers, CCs, cameras and camera alarms of an email are all found through
        /// `parent_l_uid` equal to the email id, each with its own type code.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllEmailReceivers(UInt32 emailID)
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.EMAIL_RECEIVER && obj.parent_l_uid == emailID;
            });
        }

        public List<VNP_BASE_UNIT> GetAllEmailCCs(UInt32 emailID)
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.EMAIL_CC && obj.parent_l_uid == emailID;
            });
        }

        public List<VNP_BASE_UNIT> GetAllEmailCameras(UInt32 emailID)
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.EMAIL_CAMERA && obj.parent_l_uid == emailID;
            });
        }

        /// <summary>
        /// Returns the email's camera alarm link objects themselves; `GetAllAlarmIns` with an email
        /// id resolves their targets.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllEmailCameraAlrams(UInt32 emailID)
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.EMAIL_CAMERA_ALARM && obj.parent_l_uid == emailID;
            });
        }

        public List<VNP_BASE_UNIT> GetAllBackupCommon()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.BACKUP_COMMON;
            });
        }

        public List<VNP_BASE_UNIT> GetAllBackupSchedules()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.BACKUP_SCHEDULE;
            });
        }

        public List<VNP_BASE_UNIT> GetAllBackupRemotes()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.BACKUP_REMOTE;
            });
        }
        
        public List<VNP_BASE_UNIT> GetAllUserGroups()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.USER_GROUP;
            });
        }

        /// <summary>
        /// Users belong to a group through `parent_p_uid`.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllUsers(UInt32 userGroupID)
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.USER && obj.parent_p_uid == userGroupID;
            });
        }
        
        /// <summary>
        /// Returns every disk-info object in list order.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllDiskInfos()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.DISK_INFO;
            });
        }

        public List<VNP_BASE_UNIT> GetAllIpFilters()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.IP_FILTER;
            });
        }

        public List<VNP_BASE_UNIT> GetAllDeviceSps()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.DEVICE_SP;
            });
        }

        public List<VNP_BASE_UNIT> GetAllVendors()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.DEVICE_VENDOR;
            });
        }

        public List<VNP_BASE_UNIT> GetAllEventSounds()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.EVENT_SOUND;
            });
        }

        public List<VNP_BASE_UNIT> GetAllEventSoundFiles()
        {
            return _objList.FindAll(delegate(VNP_BASE_UNIT obj)
            {
                return obj.type == (Byte)VNP_OBJECTS.EVENT_SOUND_FILE;
            });
        }
        
        
        /// <summary>
        /// given a video, find the corresponding VideoInfo object, if the camera update has been done
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public VNP_VIDEO_INFO GetVideoInfo(UInt32 cameraID, VideoSource source)
        {
            // A non-camera object with this id is treated the same as a missing one, and the
            // method returns null.
            VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;

            if (camera == null)
                return null;

            // This starting value is always replaced by the switch or followed by an early return.
            Byte encodingType = camera.live_video_source;

            // Picks which of the camera's three source bytes to use. For example, Record reads
            // `record_video_source`.
            switch (source)
            {
                case VideoSource.Live:
                    encodingType = camera.live_video_source;
                    break;
                case VideoSource.Live2:
                    encodingType = camera.live_video_source2;
                    break;
                case VideoSource.Record:
                    encodingType = camera.record_video_source;
                    break;
                default:
                    // An unknown `VideoSource` gives null rather than falling back to the live
                    // source.
                    return null;
            }

            if (camera != null)
            {
                // Gathers the camera's video children, the same set that `GetAllVideos` returns.
                List<VNP_BASE_UNIT> videos = _objList.FindAll(delegate(VNP_BASE_UNIT obj)
                {
                    return obj.type == (Byte)VNP_OBJECTS.VIDEO && obj.parent_p_uid == cameraID;
                });

                foreach (VNP_VIDEO video in videos)
                {
                    // A video qualifies when byte 8 of its oid equals the chosen source byte. The
                    // result also needs a `VideoInfo` with the same TypeID.
                    if (video.oid[8] == encodingType)
                    {
                        // The `VideoInfo` search keys only on the source byte, so any qualifying
                        // video leads to the same entry. If no entry exists yet, the method
                        // returns null.
                        VideoInfo videoInfo = _videoInfoList.Find(delegate(VideoInfo vInfo)
                        {
                            return vInfo.TypeID == (Int32)encodingType;
                        });

                        if (videoInfo != null)
                        {
                            return videoInfo.Data;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// get the list of supported encoding types for the camera
        /// </summary>
        /// <param name="cameraUid"></param>
        /// <returns></returns>
        public List<VNP_CODEC_INFO> GetCodecType(UInt32 cameraUid)
        {
            // Yields an empty list when the id is unknown or is not a camera.
            VNP_CAMERA camera = GetObject(cameraUid) as VNP_CAMERA;

            List<VNP_CODEC_INFO> codecInfoList = new List<VNP_CODEC_INFO>();

            if (camera != null)
            {
                List<VNP_BASE_UNIT> videos;

                // The scan of `_objList` runs under `_thisLock`. The `_videoInfoList` lookups that
                // follow run outside it.
                lock (_thisLock)
                {
                    videos = _objList.FindAll(delegate(VNP_BASE_UNIT obj)
                    {
                        return obj.type == (Byte)VNP_OBJECTS.VIDEO && obj.parent_p_uid == cameraUid;
                    });
                }

                // One codec entry is added per video that has loaded info, so two videos with the
                // same subtype add the same codec twice.
                for (int i = 0; i < videos.Count; ++i)
                {
                    VideoInfo videoInfo = _videoInfoList.Find(delegate(VideoInfo vInfo)
                    {
                        // Here the join key is the video's subtype, not byte 8 of its oid as in
                        // `GetVideoInfo`.
                        return vInfo.TypeID == videos[i].subtype;
                    });

                    if (videoInfo != null)
                    {
                        if (videoInfo.Data != null)
                        {
                            // Entries whose `Data` is still null are skipped, so the list only
                            // holds codecs whose info has arrived.
                            codecInfoList.Add(videoInfo.Data.sCodecInfo);
                        }
                    }
                }
            }

            // The order of entries follows the order of the camera's videos in `_objList`.
            return codecInfoList;
        }
        #endregion Special Get
    }
}
