/*
 * Turns device replies to master-control requests (config export, system initialization, log
 * search and delete, internet time, and object create, delete and change) into DeviceEventArgs
 * raised through FireResponse. Each handler reads the packet's VNP_CMD_HEADER, branches on its
 * rescode, and parses the payload, which starts right after the marshalled header, with XMLHelper,
 * ParseList or ParseNiwLogList. Every response copies the header's sequence, so the caller can
 * match it to its request; all but the change handler also copy command and command_sub. The
 * object handlers also update shared session state: the authCamera map, the camera_activate arrays
 * of containing servers, and _objList, either directly under _thisLock or through
 * UpdateObjectList.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using DataMan.EventArgs;
using DataMan.Enumerations;
using DataMan.InterfaceParams;
using DataMan.Structs;
using DataMan.Network;
using DataMan.Utility;

namespace DataMan
{
    internal sealed partial class MasterControlSession : ControlSession
    {
        #region private method

        /// <summary>
        /// Reports a config export in one of three states: finished with the file bytes, still in
        /// progress, or failed. In each state the reply's oid is resolved through GetObject to fill
        /// a FileTransfer uid. If no object matches, the uid keeps its default value.
        /// </summary>
        private void OnResultToRequestConfigExport(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == (UInt16)ResCode.MTCP_RES_SUCCESS)
            {
                // On success the XML is read field by field with GetAttribute rather than
                // XmlToObj, and the oid text is converted by XMLHelperEx.oidArray.
                XMLHelper xmlHelper = new XMLHelper(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), true);
                VNP_CONFIG_EXPORT configExport = new VNP_CONFIG_EXPORT();
                configExport.oid = XMLHelperEx.oidArray(xmlHelper.GetAttribute("oid"));
                configExport.file_name = xmlHelper.GetAttribute("file_name");
                configExport.file_size = ObjectByteArrayConverter.ToUInt32(xmlHelper.GetAttribute("file_size"));

                FileTransfer obj = new FileTransfer();
                VNP_BASE_UNIT _obj = GetObject(configExport.oid);
                if (_obj != null)
                    obj.uid = _obj.uid;

                // The payload is whatever follows the header within the valid stream length. It is
                // negative when the stream is shorter than a header.
                int payloadLength = packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                // Rejects three cases before copying: a stream shorter than a header, a declared
                // length beyond the real buffer, and a file size larger than the payload. Passing
                // this check also makes the later (int) cast of file_size fit, because it is at
                // most payloadLength. Any of these cases reports ConfigExport_Failed with progress
                // 0.
                if (payloadLength < 0 || packet.PacketStreamLength > packet.PacketStream.Length || configExport.file_size > payloadLength)
                {
                    obj.progress = 0;
                    this.FireResponse(new DeviceEventArgs
                    {
                        Seq = header.sequence,
                        ResponseCode = ResponseCode.ConfigExport_Failed,
                        Data = obj,
                        Command = header.command,
                        SubCommand = header.command_sub
                    });
                    return;
                }

                // The file is the last file_size bytes of the valid stream. For example, if
                // PacketStreamLength is 1000, a 20-byte header leaves 980 payload bytes, and a
                // file_size of 300 copies bytes 700 to 999. Everything between the header and
                // those bytes is the XML description.
                byte[] configfiledata = new byte[configExport.file_size];
                Array.Copy(packet.PacketStream, packet.PacketStreamLength - (int)configExport.file_size, configfiledata, 0, configfiledata.Length);

                obj.progress = 100;

                // On success the response's Data is the raw file byte array, not the FileTransfer
                // object that the other branches send.
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ConfigExport_OK,
                    Data = configfiledata,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_RES_P2P_FILE_DOING)
            {
                // The in-progress reply is deserialized whole with XmlToObj, and its oid is then
                // used only to find the uid for the progress report.
                XMLHelper xmlHelper = new XMLHelper(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                VNP_CONFIG_EXPORT configExport = xmlHelper.XmlToObj<VNP_CONFIG_EXPORT>();

                FileTransfer obj = new FileTransfer();
                obj.progress = 0;
                VNP_BASE_UNIT _obj = GetObject(configExport.oid);
                if (_obj != null)
                    obj.uid = _obj.uid;

                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ConfigExport_InProgress,
                    Data = obj,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else
            {
                // Any other rescode is a failure. The XML is still parsed so the failed
                // FileTransfer carries the object's uid when one is found.
                XMLHelper xmlHelper = new XMLHelper(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                VNP_CONFIG_EXPORT configExport = xmlHelper.XmlToObj<VNP_CONFIG_EXPORT>();

                FileTransfer obj = new FileTransfer();
                obj.progress = 0;
                VNP_BASE_UNIT _obj = GetObject(configExport.oid);
                if (_obj != null)
                    obj.uid = _obj.uid;

                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ConfigExport_Failed,
                    Data = obj,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Maps the initialization reply to OK or Failed. Nothing from the payload is read.
        /// </summary>
        private void OnResultToRequestSystemInitialization(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == (UInt16)ResCode.MTCP_RES_SUCCESS)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    Description = Description.Default,
                    ResponseCode = ResponseCode.SystemInitialization_OK,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_DEVICE_REBOOT_REQUIRED)
            {
                // A reboot-required code still counts as a successful initialization. Only the
                // Description, UseSystemRestart, tells the caller to restart the device.
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    Description = Description.UseSystemRestart,
                    ResponseCode = ResponseCode.SystemInitialization_OK,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else
            {
                // Every other rescode reports failure with no Description set.
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.SystemInitialization_Failed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Both outcomes parse the payload into a list of VNP_LOG_ITEM. A failed search therefore
        /// still delivers whatever entries the payload held, possibly none.
        /// </summary>
        private void OnResultToRequestLogSearch(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == (UInt16)ResCode.MTCP_RES_SUCCESS)
            {
                List<VNP_LOG_ITEM> logList = new List<VNP_LOG_ITEM>();
                // The payload is given to ParseNiwLogList as an offset just past the header and a
                // length equal to the stream length minus the header size.
                ParseNiwLogList(ref logList, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.LogSearch_OK,
                    Data = logList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else
            {
                List<VNP_LOG_ITEM> logList = new List<VNP_LOG_ITEM>();
                // Parsed the same way as the success branch. Only the ResponseCode differs.
                ParseNiwLogList(ref logList, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.LogSearch_Failed,
                    Data = logList,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Reports a log delete result from the header alone.
        /// </summary>
        private void OnResultToDeleteLogSearchResults(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header =packet.PacketHeader;
     
            // Compares rescode with the literal 0 rather than a ResCode member. Any nonzero code
            // becomes DeleteLog_Failed.
            DeviceEventArgs res = new DeviceEventArgs
            {
                Seq = header.sequence,
                ResponseCode = header.rescode == 0 ? ResponseCode.DeleteLog_OK : ResponseCode.DeleteLog_Failed,
                Command = header.command,
                SubCommand = header.command_sub
            };
            this.FireResponse(res);
        }

        /// <summary>
        /// Returns the internet time reply as raw bytes. The data is not parsed into a time value
        /// here.
        /// </summary>
        private void OnResultToRequestInternetTime(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;

            // Success needs three things: the success code, a declared stream length that fits in
            // the real buffer, and a header.length that fits in the bytes after the header. For
            // example, with a 1000-byte stream and a 20-byte header, a length of up to 980 is
            // accepted and 981 fails.
            if (header.rescode == (UInt16)ResCode.MTCP_RES_SUCCESS
                && packet.PacketStreamLength <= packet.PacketStream.Length
                && header.length <= packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)))
            {
                // Copies header.length bytes starting right after the header. This branch uses the
                // header's own length field, not the stream length, to size the data.
                byte[] notUsed = new byte[header.length];
                Array.Copy(packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), notUsed, 0, notUsed.Length);

                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.InternetTime_OK,
                    Data = notUsed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else
            {
                // Any failed check, not only a non-success code, ends here, and the response
                // carries no Data.
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.InternetTime_Failed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Handles replies to object creation, including login, whose subcommand is
        /// MasterCommand.Login. Success parses the returned objects and streams, refreshes camera
        /// permissions on login, and merges the objects into session state. Each known error code
        /// becomes CreateObject_Failed with a matching Description.
        /// </summary>
        private void OnResultToCreateObject(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == (UInt16)ResCode.MTCP_RES_SUCCESS)
            {
                List<VNP_BASE_UNIT> objlist = new List<VNP_BASE_UNIT>();
                List<VideoInfo> streamlist = new List<VideoInfo>();

                // ParseList fills both lists from the payload. objlist holds the objects and
                // streamlist the VideoInfo entries, which are passed on only to UpdateObjectList.
                ParseList(ref objlist, ref streamlist, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                if (header.command_sub == (byte)MasterCommand.Login)
                {
                    // Find returns null when no object of type 34 is in the list, and the
                    // permissions are then left as they are.
                    VNP_BASE_UNIT objNVR = objlist.Find(obj => obj.type == 34);
                    // Collects every type 67 object. Their uids become the permission list for the
                    // type 34 object.
                    List<VNP_BASE_UNIT> objCameras = objlist.FindAll(obj => obj.type == 67);

                    // An existing entry is cleared and refilled, not appended to. Cameras missing
                    // from this reply therefore lose their permission.
                    if (objNVR != null && authCamera.ContainsKey(objNVR.uid))
                    {
                        // Clearing in place keeps the same List instance in the dictionary, so any
                        // other holder of that list sees the refreshed contents.
                        authCamera[objNVR.uid].Clear();

                        foreach (VNP_BASE_UNIT oc in objCameras)
                        {
                            VNP_BASE_UNIT cameraObj = oc;
                            authCamera[objNVR.uid].Add(cameraObj.uid);
                        }
                    }
                    else if (objNVR != null)
                    {
                        // The first login for this uid creates a new list. If there are no type 67
                        // objects it stays empty, not absent.
                        authCamera[objNVR.uid] = new List<uint>();
                        foreach (VNP_BASE_UNIT oc in objCameras)
                        {
                            VNP_BASE_UNIT cameraObj = oc;
                            authCamera[objNVR.uid].Add(cameraObj.uid);
                        }
                    }
                }

                // Runs only after the permission map is updated, and the subcommand is passed
                // through so UpdateObjectList can tell a login reply from other creates.
                UpdateObjectList(objlist, streamlist, header.command_sub);
                // The parsed object list is handed back as Data, so the caller gets the same
                // objects that were just merged.
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_OK,
                    Data = objlist,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_LOGIN_ID_INVALID)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.UserNotFound,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_LOGIN_PASSWD_INVALID)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.PasswordInvalid,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_LOGIN_USER_CNT_EXCEED)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.UserCountExceeded,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_LOGIN_USER_ALREADY_LOGIN)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.UserAlreadyConnected,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_NO_ITEMS_FOUND)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.ObjectNotExist,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_DEVICE_NOT_CONNECTED)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.NotConnected,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_CONNETION)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.NetworkError,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_INVALID_ARG)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.ParameterInvalid,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 1321)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.DeviceModelMismatch,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 1030)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.DuplicateAddressesNotAllowed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4622)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.DuplicateNamesNotAllowed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4624)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.DuplicateItemEncountered,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_DB)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.DBError,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_AUTHORITY_VIOLATION)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.UnauthorizedUserAccount,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_DEVICE_OBJECT_FULL)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.DeviceFull,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_LOGIN_USER_GROUP_OBJECT_FULL)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.UserGroupFull,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_LOGIN_USER_OBJECT_FULL)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.UserFull,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 1283)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.NotSupportModel,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4645)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.VersionIncompatible,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4647)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.LoginTimeMismatch,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == 4648)
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Description = Description.NotSupportOnvifModel,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else
            {
                // Any rescode not matched above still reports CreateObject_Failed, but with no
                // Description.
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.CreateObject_Failed,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Parses the reply and clears local state linked to the deleted objects before it checks
        /// rescode. This cleanup therefore happens even when the device reports failure.
        /// </summary>
        private void OnResultToDeleteObject(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            List<VNP_BASE_UNIT> objlist = new List<VNP_BASE_UNIT>();
            List<VideoInfo> streamlist = new List<VideoInfo>();
            // Parsed without checking rescode, so the failure responses below also carry objlist.
            ParseList(ref objlist, ref streamlist, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

            // Type 34 objects are the keys of authCamera, the same ones filled at login. Their
            // permission lists are dropped here.
            List<VNP_BASE_UNIT> oldcameraobjlist = objlist.FindAll(obj => obj.type == 34);
            if (oldcameraobjlist.Count > 0)
            {
                foreach (VNP_BASE_UNIT cameraobj in oldcameraobjlist)
                {
                    if (authCamera.ContainsKey(cameraobj.uid))
                        authCamera.Remove(cameraobj.uid);
                }
            }

            // For each type 4 object with event_type 8, the containing storage server is looked
            // up. The `as` cast gives null when that server is not a VNP_NVR, and such servers are
            // skipped.
            List<VNP_BASE_UNIT> oldmasterviewobjlist = objlist.FindAll(obj => obj.type == 4 && obj.event_type == 8);
            if (oldmasterviewobjlist.Count > 0)
            {
                foreach (VNP_BASE_UNIT camera in oldmasterviewobjlist)
                {
                    VNP_NVR nvr = GetContainingStorageServer(camera.uid) as VNP_NVR;

                    if (nvr != null)
                    {
                        // FindIndex returns the first slot holding this camera's uid, or -1 if
                        // there is none. Only that first slot is zeroed, which marks it empty.
                        int _index = Array.FindIndex(nvr.camera_activate, c => c == camera.uid);
                        if (_index != -1)
                            nvr.camera_activate[_index] = 0;
                    }
                }
            }

            if (header.rescode == (UInt16)ResCode.MTCP_RES_SUCCESS)
            {
                // Only a successful delete goes through UpdateObjectList, and the subcommand tells
                // it how to apply the list.
                UpdateObjectList(objlist, streamlist, header.command_sub);
                
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeleteObject_OK,
                    Data = objlist,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else if (header.rescode == (UInt16)ResCode.MTCP_ERR_CAMERA_AUTHORITY_VIOLATION)
            {
                // A camera-authority error is told apart by its Description. Other failures carry
                // none.
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeleteObject_Failed,
                    Data = objlist,
                    Description = Description.CameraAuthority,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
            else
            {
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.DeleteObject_Failed,
                    Data = objlist,
                    Command = header.command,
                    SubCommand = header.command_sub
                });
            }
        }

        /// <summary>
        /// Applies a successful object change for type 4 objects by replacing their local entries,
        /// keeping each entry's existing current_disk. Any other rescode fires no response.
        /// </summary>
        private void OnResultToChangeObject_NoDisk(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == (UInt16)ResCode.MTCP_RES_SUCCESS)
            {
                List<VNP_BASE_UNIT> objlist = new List<VNP_BASE_UNIT>();
                List<VideoInfo> streamlist = new List<VideoInfo>();
                ParseList(ref objlist, ref streamlist, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                // Only type 4 objects are examined. Objects of other types in the reply are not
                // applied to _objList here.
                List<VNP_BASE_UNIT> camera = objlist.FindAll(obj => obj.type == 4);
                // _objList is changed in several steps (assign, remove, add). The lock keeps other
                // users of _thisLock from seeing it half updated.
                lock (_thisLock)
                {
                    foreach (VNP_BASE_UNIT cob in camera)
                    {
                        // Only event_type 9 is applied. 7 and 8 are skipped explicitly, and any
                        // other value matches no case and is also left out.
                        switch (cob.event_type)
                        {
                            case 7:
                                continue;
                            case 8:
                                continue;
                            case 9:
                                // A negative index means the object is not held locally. It is
                                // then not added, so this handler only updates entries that
                                // already exist.
                                int index = GetObjectIndex(cob.uid, cob.type, cob.sub_type);
                                if (index >= 0)
                                {
                                    // current_disk is copied from the held entry onto the incoming
                                    // object before it replaces that entry, so the local value
                                    // survives the change. This changes cob inside objlist too, so
                                    // the response and the re-added entries both carry it.
                                    if (cob.type == 4)
                                        ((VNP_CAMERA)cob).current_disk = ((VNP_CAMERA)_objList[index]).current_disk;

                                    // Every held entry with the same uid, sub_type and type is
                                    // then removed, including the one just assigned. All matching
                                    // entries from the reply are then appended. For example, two
                                    // held entries and one incoming entry leave one entry at the
                                    // end of the list.
                                    _objList[index] = cob;
                                    //1. Remove
                                    _objList.RemoveAll(exa => exa.uid == cob.uid && exa.sub_type == cob.sub_type && exa.type == cob.type);
                                    //2. Add
                                    List<VNP_BASE_UNIT> list = objlist.FindAll(exn => exn.uid == cob.uid && exn.sub_type == cob.sub_type && exn.type == cob.type);
                                    // Appended entries go to the end of _objList, so the changed
                                    // object's position in the list is not kept.
                                    _objList.AddRange(list);
                                }
                                break;
                        }
                    }
                }
                // Data is the whole parsed list, including objects that were skipped above.
                this.FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.ChangeObject_OK,
                    Data = objlist,
                });
            }
        }
        #endregion
    }
}
