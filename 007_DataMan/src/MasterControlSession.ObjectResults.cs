/*
 * Handles a device's replies to config export, factory reset, log search, log deletion, internet
 * time and object create, delete and change requests. Each handler reads the VNP_CMD_HEADER from
 * the packet, branches on its rescode, and raises FireResponse with a DeviceEventArgs that echoes
 * the request's sequence number. The body always starts right after the header, at
 * Marshal.SizeOf(VNP_CMD_HEADER). Depending on the handler, the body is parsed as XML, as a log
 * list, as an object list or as raw bytes. The object handlers also update session state shared
 * with the rest of the class: the authCamera map from user uid to camera uids, the cached object
 * list, and NVR camera_activate arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Windows;
using System.Xml.Linq;
using DataMan.EventArgs;
using DataMan.Network;
using DataMan.Structs;
using DeviceHandler = System.EventHandler<DataMan.EventArgs.DeviceEventArgs>;
using DataMan.Utility;
using DataMan.InterfaceParams;
using DataMan.Enumerations;

namespace DataMan
{
    internal sealed partial class MasterControlSession : ControlSession
    {
        /// <summary>
        /// Callback method for configuration export request.
        /// </summary>
        /// <param name="packet">Response packet.</param>  
        private void OnResultToRequestConfigExport(Packet<VNP_CMD_HEADER> packet)
        {
            // Each branch reports on the object named by the reply's oid. When GetObject finds no
            // such object, progress.uid keeps its default value.
            var header = packet.PacketHeader;

            if (header.rescode == 0) //success
            {
                // On success the XML is read from just past the header with an extra true argument
                // that only this branch passes. The fields are then pulled one attribute at a time
                // instead of through XmlToObj, as the other branches do.
                var xml = new XMLHelper(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), true);
                var obj = new VNP_CONFIG_EXPORT();

                obj.oid = xml.GetAttribute("oid").oidArray();
                obj.file_name = xml.GetAttribute("file_name");
                obj.file_size = xml.GetAttribute("file_size").ToUInt32();

                // Progress starts at 100, but this object only reaches listeners on the failure
                // path below, where it is reset to 0. The OK event carries the file bytes instead.
                var progress = new FileTransfer { progress = 100 };

                VNP_BASE_UNIT object_ = GetObject(obj.oid);

                if (object_ != null)
                {
                    progress.uid = object_.uid;
                }

                // The file bytes sit at the end of the packet, after the XML. This guard rejects a
                // file_size larger than everything after the header, so the copy's start index
                // stays at or past the header. For example, with 600 bytes after the header, a
                // file_size of 700 fails here and 500 passes.
                if (obj.file_size > (long)packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)))
                {
                    progress.progress = 0;

                    FireResponse(new DeviceEventArgs
                    {
                        Seq = header.sequence,
                        ResponseCode = ResponseCode.ConfigExport_Failed,
                        Data = progress,
                        Command = header.command,
                        SubCommand = header.command_sub
                    });
                    // Returning here keeps the copy below from running with a start index before
                    // the body or outside the stream.
                    return;
                }

                byte[] fileData = new byte[(int)obj.file_size];
                // Copies the last file_size bytes of the stream. With PacketStreamLength 1000 and
                // file_size 300, bytes 700 to 999 become fileData. The size of the XML itself is
                // never used to locate the data.
                System.Array.Copy(packet.PacketStream, packet.PacketStreamLength - (int)obj.file_size, fileData, 0, fileData.Length);

                FireResponse(new DeviceEventArgs 
                { 
                    Seq = header.sequence, 
                    ResponseCode = ResponseCode.ConfigExport_OK, 
                    Data = fileData, 
                    Command = header.command, 
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4611) //file progress
            {
                // A progress reply (4611) is mapped straight into VNP_CONFIG_EXPORT so that its
                // oid can still be resolved to a uid. The event goes out with progress 0.
                var xml = new XMLHelper(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)));
                var obj = xml.XmlToObj<VNP_CONFIG_EXPORT>();

                var progress = new FileTransfer { progress = 0 };

                VNP_BASE_UNIT object_ = GetObject(obj.oid);

                if (object_ != null)
                {
                    progress.uid = object_.uid;
                }

                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ConfigExport_InProgress,
                    Data = progress,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else // failed
            {
                // Any other code counts as failure. The body is still parsed for the oid so
                // listeners can tell which object's export failed.
                var xml = new XMLHelper(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)));
                var obj = xml.XmlToObj<VNP_CONFIG_EXPORT>();

                var progress = new FileTransfer { progress = 0 };

                VNP_BASE_UNIT object_ = GetObject(obj.oid);

                if (object_ != null)
                {
                    progress.uid = object_.uid;
                }

                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ConfigExport_Failed,
                    Data = progress,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Callback method for system initialization(factory default setting configuration restore) request.
        /// </summary>
        /// <param name="packet">Response packet.</param>  
        private void OnResultToRequestSystemInitialization(Packet<VNP_CMD_HEADER> packet)
        {
            // Both 0 and 4630 report SystemInitialization_OK, and only Description tells them
            // apart. Listeners that need to know whether a restart is required must check
            // Description, not ResponseCode.
            var header = packet.PacketHeader;

            if (header.rescode == 0) //success
            {
                FireResponse(new DeviceEventArgs 
                { 
                    Seq = header.sequence,
                    Description = Enumerations.Description.Default,
                    ResponseCode = ResponseCode.SystemInitialization_OK,
                    Command = header.command, 
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4630) // success, system restart required
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    Description = Enumerations.Description.UseSystemRestart,
                    ResponseCode = ResponseCode.SystemInitialization_OK,
                    Command = header.command, 
                    SubCommand = header.command_sub
                });
            }
            else //failed
            {
                // The failure event sets no Description and no Data.
                FireResponse(new DeviceEventArgs 
                { 
                    Seq = header.sequence, 
                    ResponseCode = ResponseCode.SystemInitialization_Failed, 
                    Command = header.command, 
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Callback method for log search request.
        /// </summary>
        /// <param name="packet">Response packet.</param>  
        private void OnResultToRequestLogSearch(Packet<VNP_CMD_HEADER> packet)
        {
            // The body is parsed the same way on success and on failure, so a failure event still
            // carries whatever ParseNiwLogList placed in the list.
            var header = packet.PacketHeader;

            if (header.rescode == 0) //success
            {
                var niwLogList = new List<VNP_LOG_ITEM>();

                // Offset and length describe the body only: it starts right after the header and
                // runs to PacketStreamLength. A packet holding only the header gives a length of
                // 0.
                ParseNiwLogList(
                    ref niwLogList,
                    packet.PacketStream, 
                    Marshal.SizeOf(typeof(VNP_CMD_HEADER)),
                    packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                FireResponse(new DeviceEventArgs 
                { 
                    Seq = header.sequence, 
                    ResponseCode = ResponseCode.LogSearch_OK, 
                    Data = niwLogList,
                    Command = header.command, 
                    SubCommand = header.command_sub 
                });
            }
            else //failed
            {
                var niwLogList = new List<VNP_LOG_ITEM>();

                ParseNiwLogList(
                    ref niwLogList,
                    packet.PacketStream,
                    Marshal.SizeOf(typeof(VNP_CMD_HEADER)),
                    packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                // The failure event differs from the success event only in ResponseCode; its Data
                // has the same list type.
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.LogSearch_Failed,
                    Data = niwLogList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Callback method for deleting log search results request.
        /// </summary>
        /// <param name="packet">Response packet.</param>  
        private void OnResultToDeleteLogSearchResults(Packet<VNP_CMD_HEADER> packet)
        {
            // The reply body is ignored. Any non-zero rescode maps to the FAILED code, and no
            // Description or Data is attached.
            var header = packet.PacketHeader;

            var e = new DeviceEventArgs
            {
                Seq = header.sequence,
                ResponseCode = header.rescode == 0 ? ResponseCode.DeleteLogSearchDataBase_OK : ResponseCode.DeleteLogSearchDataBase_FAILED,
                Command = header.command,
                SubCommand = header.command_sub
            };

            FireResponse(e);
        }

        /// <summary>
        /// Callback method for getting internet time request.
        /// </summary>
        /// <param name="packet">Response packet.</param>  
        private void OnResultToRequestInternetTime(Packet<VNP_CMD_HEADER> packet)
        {
            var header = packet.PacketHeader;

            // header.length gives the payload size and must fit in the bytes after the header. For
            // example, with 8 bytes after the header, a length of 8 succeeds, while a length of 12
            // falls to the failure branch even when rescode is 0.
            if (header.rescode == 0 && header.length <= (long)packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER))) //success
            {
                var validity = new byte[header.length];
                // The payload is taken from immediately after the header, not from the end of the
                // stream as in the config export handler. It is passed to listeners unparsed.
                System.Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), validity, 0, validity.Length);

                FireResponse(new DeviceEventArgs 
                { 
                    Seq = header.sequence, 
                    ResponseCode = ResponseCode.InternetTime_OK, 
                    Data = validity,
                    Command = header.command, 
                    SubCommand = header.command_sub
                });
            }
            else //failed
            {
                FireResponse(new DeviceEventArgs 
                { 
                    Seq = header.sequence, 
                    ResponseCode = ResponseCode.InternetTime_Failed, 
                    Command = header.command, 
                    SubCommand = header.command_sub 
                });
            }
        }

        /// <summary>
        /// Callback method for creating specified object request.
        /// </summary>
        /// <param name="packet">Response packet.</param>  
        private void OnResultToCreateObject(Packet<VNP_CMD_HEADER> packet)
        {
            // Only rescode 0 parses the body. Every other code below yields CreateObject_Failed
            // with no Data and differs only in Description.
            var header = packet.PacketHeader;

            if (header.rescode == 0) //success
            {
                var objList = new List<VNP_BASE_UNIT>();
                var videoInfos = new List<VideoInfo>();

                // ParseList fills both lists from the body after the header. objList then feeds
                // the user and camera bookkeeping, the cached object update and the event's Data.
                ParseList(
                    ref objList,
                    ref videoInfos, 
                    packet.PacketStream,
                    Marshal.SizeOf(typeof(VNP_CMD_HEADER)),
                    packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                // For a user creation the reply is expected to hold exactly one user unit (type
                // USER, as the delete below takes it) and its owned cameras (type 67). Find returns
                // null when no user is present, and user.uid then throws.
                if (header.command_sub == (ushort)VNP_CMD_SUB.USER)
                {
                    VNP_BASE_UNIT user = objList.Find(obj => obj.type == (ushort)VNP_OBJECT_TYPE.USER);
                    // This query is lazy. It is enumerated by AddRange or ToList below, so it
                    // reads objList as it stands at that point.
                    var cameras = objList
                        .Where(obj => obj.type == 67)
                        .Select(obj => obj.uid)
                        ;

                    // authCamera maps a user uid to the uids of that user's cameras. An existing
                    // list is cleared and refilled in place, so any holder of that list object
                    // sees the new contents; a user without an entry gets a fresh list.
                    if (authCamera.ContainsKey(user.uid))
                    {
                        authCamera[user.uid].Clear();
                        authCamera[user.uid].AddRange(cameras);
                    }
                    else
                    {
                        authCamera.Add(user.uid, cameras.ToList());
                    }
                }
                // UpdateObjectList runs before the event fires, so its changes are in place by the
                // time listeners of CreateObject_OK are called. It receives the sub-command along
                // with both parsed lists.
                UpdateObjectList(objList, videoInfos, header.command_sub);

                FireResponse(new DeviceEventArgs 
                { 
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_OK, 
                    Data = objList, 
                    Command = header.command, 
                    SubCommand = header.command_sub 
                });
            }
            else if (header.rescode == 4353) //user info error
            {
                // Codes 4353 to 4356 concern the user account. Like every code in this chain, each
                // selects only a Description.
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.UserNotFound,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4354) //password invalid
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.PasswordInvalid,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4355) //user count exceeded
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.UserCountExceeded,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4356) //user already connected
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.UserAlreadyConnected,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 2) //object not exist
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.ObjectNotExist,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 513) //not connected
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.NotConnected,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 515) //network error
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.NetworkError,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x0304) //parameter invalid
            {
                // The remaining checks mix hex and decimal literals. Each compares one exact
                // value, so their order does not change which branch is taken.
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.ParameterInvalid,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x0529) //mismatch network device model
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.DeviceModelMismatch,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x0406) //duplicate address
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.DuplicateAddressesNotAllowed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x120E) //duplicate name(video profile)
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.DuplicateNamesNotAllowed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x1210) //duplicate name(user group profile)
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.DuplicateItemEncountered,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x504) //db error
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.DBError,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x405) //user authority
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.UnauthorizedUserAccount,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x1206) //device full
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.DeviceFull,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x120C) //group full
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.UserGroupFull,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x120D) //user full
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.UserFull,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x503) //not supported model
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.NotSupportModel,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x1225) //version incompatible
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.VersionIncompatible,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x1227) //login time mismatch
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.LoginTimeMismatch,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 0x1228) //not supported ONVIF model
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Enumerations.Description.NotSupportOnvifModel,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else
            {
                // Any code not matched above still reports CreateObject_Failed but leaves
                // Description unset, so listeners get no cause.
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Callback method for deleting specified object request.
        /// </summary>
        /// <param name="packet">Response packet.</param>  
        private void OnResultToDeleteObject(Packet<VNP_CMD_HEADER> packet)
        {
            // Unlike the create handler, this one parses the body before checking the result code.
            // The authCamera and NVR edits below therefore run whatever rescode is.
            var header = packet.PacketHeader;

            var objList = new List<VNP_BASE_UNIT>();
            var videoInfos = new List<VideoInfo>();

            ParseList(ref objList, ref videoInfos, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)),
                packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

            //user object가 삭제되면 해당 user 소유 카메라 목록 정보 테이블도 자동으로 삭제되기 때문에 이곳에서 카메라 소유권 정보를 제거하도록 한다.
            var userObjects = ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(objList, obj => obj.type == (ushort)VNP_OBJECT_TYPE.USER);
            // This filter takes user objects of any event_type, while the camera filter below also
            // requires DELETED_OBJECT.
            if (userObjects.Count > 0)
            {
                foreach (VNP_BASE_UNIT uo in userObjects)
                {
                    if (authCamera.ContainsKey(uo.uid))
                    {
                        authCamera.Remove(uo.uid);
                    }
                }
            }

            //카메라 삭제이면...카메라가 포함된 NVR 객체의 camera_activate 속성에서 해당 카메라를 제거 해준다.
            var cameraObjects = ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(objList, obj => obj.type == (ushort)VNP_OBJECT_TYPE.CAMERA && obj.event_type == (ushort)EventType.DELETED_OBJECT);
            if (cameraObjects.Count > 0)
            {
                foreach (VNP_BASE_UNIT camera in cameraObjects)
                {
                    //해당 카메라를 포함하는 Storage device 객체를 찾는다.
                    var nvr = GetContainingStorageServer(camera.uid) as VNP_NVR;
                    // The as cast yields null when the containing server is not a VNP_NVR, and
                    // such cameras are skipped.
                    if (nvr != null)
                    {
                        var activates = nvr.camera_activate;
                        // loadCameras is a list built only for the Find call. The write below goes
                        // through activates, the array obtained from nvr.camera_activate.
                        var loadCameras = nvr.camera_activate.ToList();

                        // IndexOf looks up the value Find returned from loadCameras and gives that
                        // value's position in activates, or -1 when it is absent.
                        int findIndex = System.Array.IndexOf(
                            activates, // search in
                            ObjectByteArrayConverter.Find( //search item
                            loadCameras,
                            item => item == camera.uid)); //search condition

                        if (findIndex != -1)
                        {
                            // Zeroing the slot keeps the array's length. For example,
                            // camera_activate {11, 42, 57} with deleted uid 42 becomes {11, 0,
                            // 57}.
                            activates[findIndex] = 0; //삭제된 카메라를 camera_activate 속성에서 제거한다. (0은 data 용량을 추가하지 않을 목적으로 dummy를 넣음)
                        }
                    }
                }
            }

            // UpdateObjectList runs only on success. On failure the parsed objects are still sent
            // as Data, but this branch leaves the cached list as it was.
            if (header.rescode == 0) //success
            {
                UpdateObjectList(objList, videoInfos, header.command_sub);

                FireResponse(new DeviceEventArgs 
                { 
                    Seq = header.sequence, 
                    ResponseCode = ResponseCode.DeleteObject_OK, 
                    Data = objList,
                    Command = header.command, 
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4638)
            {
                // 4638 is the only failure code given a Description, CameraAuthority. Both failure
                // branches still attach objList.
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeleteObject_Failed,
                    Data = objList,
                    Description = Enumerations.Description.CameraAuthority,
                    Command = header.command, 
                    SubCommand = header.command_sub 
                });
            }
            else //failed
            {
                FireResponse(new DeviceEventArgs 
                { 
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeleteObject_Failed,
                    Data = objList,
                    Command = header.command, 
                    SubCommand = header.command_sub 
                });
            }
        }

        /// <summary>
        /// Callback method for changing the properties of specified object request.
        /// </summary>
        /// <param name="packet">Response packet.</param>  
        private void OnResultToChangeObject_NoDisk(Packet<VNP_CMD_HEADER> packet)
        {
            // Only cameras in the reply are merged into the cached list, and only those marked
            // MODIFIED_OBJECT that the cache already holds. Other objects are returned in Data
            // without being stored, and UpdateObjectList is not called.
            var header = packet.PacketHeader;

            if (header.rescode == 0) //success
            {
                var objList = new List<VNP_BASE_UNIT>();
                var videoInfos = new List<VideoInfo>();

                ParseList(ref objList, ref videoInfos, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)),
                    packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                var changedCameras = objList.FindAll(obj => obj.type == (ushort)VNP_OBJECT_TYPE.CAMERA);
                
                // _objList is changed under _thisLock. For each camera, the entry replacement and
                // the media-path swap therefore happen as one step with respect to other code that
                // takes the same lock.
                lock (_thisLock)
                {
                    foreach (VNP_BASE_UNIT camera in changedCameras)
                    {
                        //수정인 경우
                        if (camera.event_type == (ushort)EventType.MODIFIED_OBJECT)
                        {
                            //기 디스크 정보를 복사해준다.
                            int findIndex = GetObjectIndex(camera.uid, camera.type, camera.sub_type);

                            // A negative index means the cache does not hold this camera, and its
                            // change is dropped.
                            if (findIndex >= 0)
                            {
                                // current_disk is copied from the cached camera onto the reply's
                                // camera before the cache entry is overwritten. After the
                                // overwrite, the old value can no longer be reached through
                                // _objList.
                                if (camera.type == (ushort)VNP_OBJECT_TYPE.CAMERA)
                                {
                                    ((VNP_CAMERA)camera).current_disk = ((VNP_CAMERA)_objList[findIndex]).current_disk;
                                }

                                _objList[findIndex] = camera;

                                // The camera's media paths are replaced as a set: every cached
                                // MEDIA_PATH whose parent_l_uid is this camera is removed, then
                                // those in the reply with the same parent are added. A camera with
                                // two cached paths and one in the reply ends with one.
                                _objList.RemoveAll(obj => obj.parent_l_uid == camera.uid && obj.type == (ushort)VNP_OBJECT_TYPE.MEDIA_PATH);
                                var medias = objList.FindAll(obj => (obj.parent_l_uid == camera.uid) && obj.type == (ushort)VNP_OBJECT_TYPE.MEDIA_PATH);
                                _objList.AddRange(medias);
                            }
                        }
                    }
                }

                // The success event sets only Seq, ResponseCode and Data. The failure event below
                // also sets Command and SubCommand.
                FireResponse(new DeviceEventArgs 
                { 
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_OK, 
                    Data = objList 
                });
            }
            else //failed
            {
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_Failed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }
    }
}
