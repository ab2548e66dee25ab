using System;
using System.Collections.Generic;
using DataMan.Diagnostics;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Network;
using DataMan.Structs;
using DataMan.Utility;

namespace DataMan
{
    /// <summary>
    /// The MasterControlSession members no copy has in the XML protocol: login and logout
    /// results, the object list and disk/recordable-hours lists, auto-scan, IP install and config
    /// import results, the answers the session keeps for itself, server events and the heartbeat.
    /// The logic follows the binary-protocol handlers of 008_DataMan/src/MasterControlSession.cs;
    /// bodies are XML (XMLHelper) as everywhere else in this copy.
    /// </summary>
    sealed partial class MasterControlSession : ControlSession
    {
        /// <summary>
        /// RES_LOGIN body: attributes of VNP_RES_LOGIN, a TIMEZONE child (VNP_RES_TIMEZONE_INFO)
        /// and USER children (uid) with AUTH_CAMERA children (uid): the cameras each user may see.
        /// Data is { VNP_RES_LOGIN, VNP_RES_TIMEZONE_INFO }.
        /// </summary>
        private void OnResultToAuthenticate(Packet<VNP_CMD_HEADER> packet)
        {
            // Only RES_SUCCESS logs in. Every other code, including ones not listed below, reports
            // Authenticate_Failed and closes the connection.
            VNP_CMD_HEADER header = packet.PacketHeader;

            if (header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS)
            {
                // The session number the server assigns comes in the reply header, not the body.
                SessionID = (ushort)header.session;
                // The heartbeat timer starts only after a successful login. A failed login stops
                // it again below.
                SetTimer();

                XMLHelper xml = GetBody(packet);
                // A missing or non-XML body still gives a default VNP_RES_LOGIN, so Data always
                // holds two entries.
                VNP_RES_LOGIN login = (xml != null) ? xml.XmlToObj<VNP_RES_LOGIN>() : new VNP_RES_LOGIN();
                VNP_RES_TIMEZONE_INFO timezone = new VNP_RES_TIMEZONE_INFO();

                lock (_thisLock)
                {
                    // Cleared under the lock, so a second login replaces the camera rights instead
                    // of adding to them.
                    authCamera.Clear();
                    if (xml != null)
                    {
                        XMLHelper tz = xml.GetXmlByNames("TIMEZONE");
                        if (tz != null)
                            timezone = tz.XmlToObj<VNP_RES_TIMEZONE_INFO>();

                        foreach (XMLHelper user in xml.GetXmlsByNames("USER"))
                        {
                            List<uint> cameras = new List<uint>();
                            foreach (XMLHelper cam in user.GetXmlsByNames("AUTH_CAMERA"))
                                cameras.Add(ObjectByteArrayConverter.ToUInt32(cam.GetAttribute("uid")));
                            // Assigned by indexer: a USER uid that repeats replaces the earlier
                            // list, and the last one wins.
                            authCamera[ObjectByteArrayConverter.ToUInt32(user.GetAttribute("uid"))] = cameras;
                        }
                    }
                }

                // Raised outside the lock, so listeners can read authCamera without deadlocking.
                FireResponse(new DeviceEventArgs
                {
                    Seq = header.sequence,
                    ResponseCode = ResponseCode.Authenticate_OK,
                    Data = new object[] { login, timezone },
                    Command = header.command,
                    SubCommand = header.command_sub
                });
                // Returns here so the success path never reaches the disconnect below.
                return;
            }

            Description description;
            switch ((VNPE_RESPONSE_CODE)header.rescode)
            {
                case VNPE_RESPONSE_CODE.RES_USERNOFOUND: description = Description.UserNotFound; break;
                case VNPE_RESPONSE_CODE.RES_PASSWDINVALID: description = Description.PasswordInvalid; break;
                case VNPE_RESPONSE_CODE.RES_USER_COUNT_EXCEEDED: description = Description.UserCountExceeded; break;
                case VNPE_RESPONSE_CODE.RES_USER_ALREADY_CONNECTED: description = Description.UserAlreadyConnected; break;
                case VNPE_RESPONSE_CODE.RES_UNAUTHORIZED_USER_ACCT: description = Description.UnauthorizedUserAccount; break;
                case VNPE_RESPONSE_CODE.RES_BANNED_USER_ACCT: description = Description.BannedUserAccount; break;
                case VNPE_RESPONSE_CODE.RES_LOGIN_TIME_MISMATCH: description = Description.LoginTimeMismatch; break;
                case VNPE_RESPONSE_CODE.RES_VERSION_MISMATCH: description = Description.VersionMismatch; break;
                case VNPE_RESPONSE_CODE.RES_NOTCONNECTED: description = Description.NotConnected; break;
                case VNPE_RESPONSE_CODE.RES_SERVER_INVALID_LICENSE: description = Description.InvalidLicense; break;
                case VNPE_RESPONSE_CODE.RES_SERVER_SERVICE_NOT_ACTIVE: description = Description.ServiceStart; break;
                // Unlisted codes report Description.Default.
                default: description = Description.Default; break;
            }

            // The reason is reported first, then the timer stops, then the socket closes.
            // Listeners learn why before the connection drops.
            FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = description });
            KillTimer();
            _socketConnection.Disconnect();
        }

        private void OnResultToDisconnect(Packet<VNP_CMD_HEADER> packet)
        {
            // The server's answer to a disconnect closes the socket, whatever its result code.
            _socketConnection.Disconnect();
        }

        /// <summary>Password queries waiting for their object list, by sequence.</summary>
        private Dictionary<ushort, string> _passwordQueries = new Dictionary<ushort, string>();

        /// <summary>The object list carries every user with its password (encrypted): asks for it.</summary>
        public void RequestPassword(string userID, ushort seq)
        {
            // Registered before the request goes out, so a quick reply still finds it. A sequence
            // that is still pending is overwritten with the new user ID.
            lock (_thisLock)
                _passwordQueries[seq] = userID;
            RequestXml(VNPE_COMMAND_ID.CMD_GET_OBJECT, VNPE_SUB_COMMAND_ID.CMD_SUB_ALL_OBJ_LIST, seq);
        }

        /// <summary>A password query's object list: the user of that name, its password decrypted.</summary>
        private bool OnResultToRequestPassword(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            string userID;
            lock (_thisLock)
            {
                // Only the first reply for a sequence counts. A reply with an unknown sequence
                // returns false, and the caller handles it as an ordinary object list.
                if (!_passwordQueries.TryGetValue(header.sequence, out userID))
                    return false;
                _passwordQueries.Remove(header.sequence);
            }

            VNP_USER user = null;
            if (header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS)
            {
                // Parsed into local lists, so a password query never touches the cached _objList.
                List<VNP_BASE_UNIT> list = new List<VNP_BASE_UNIT>();
                List<VideoInfo> videoInfoList = new List<VideoInfo>();
                ParseList(ref list, ref videoInfoList, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), PayloadLength(packet));
                // Exact, case-sensitive name match; the first VNP_USER that matches is used.
                user = list.Find(item => item is VNP_USER && ObjectByteArrayConverter.ByteArrayToString(item.name) == userID) as VNP_USER;
            }

            // GetPassword_Failed covers both a failed reply and a list without that user.
            if (user != null)
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.GetPassword_OK, Data = Encrypt.DecryptString(ObjectByteArrayConverter.ByteArrayToString(user.password)), Command = header.command, SubCommand = header.command_sub });
            else
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.GetPassword_Failed, Command = header.command, SubCommand = header.command_sub });
            return true;
        }

        /// <summary>
        /// The password query of a program not logged in: REQ_PASSWORD id= on a connection of its own to the master
        /// at address:port; the answer's PASSWORD password= (encrypted) decrypted, or null.
        /// </summary>
        public static string QueryPassword(string address, int port, string userID)
        {
            try
            {
                using (System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient())
                {
                    // Timeouts of 20 s apply to reads and writes. Connect is not bounded by them.
                    client.SendTimeout = client.ReceiveTimeout = 20000;
                    client.Connect(address, port);
                    System.Net.Sockets.NetworkStream stream = client.GetStream();

                    XMLHelper xml = new XMLHelper("REQ_PASSWORD");
                    xml.SetAttribute("id", userID);
                    byte[] body = xml.XmlToArray();
                    VNP_CMD_HEADER request = new VNP_CMD_HEADER();
                    request.command = (byte)VNPE_COMMAND_ID.CMD_GET_PASSWORD;
                    request.sequence = Seq.Increment();
                    request.length = (uint)body.Length;
                    // reserved2 marks the request as coming over the master-control interface.
                    request.reserved2 = (byte)VNPE_INTERFACE_TYPE.VNPE_MASTERCONTROL_IF;
                    // The buffer is the marshalled header size, and the response header is read
                    // with the same size.
                    byte[] header = new byte[Marshal.SizeOf(typeof(VNP_CMD_HEADER))];
                    request.ObjectToByteArray(ref header);
                    stream.Write(header, 0, header.Length);
                    stream.Write(body, 0, body.Length);

                    // ReadExactly is needed because NetworkStream.Read may return fewer bytes than
                    // asked.
                    byte[] resHeader = ReadExactly(stream, header.Length);
                    VNP_CMD_HEADER response = (VNP_CMD_HEADER)resHeader.ByteArrayToObject(typeof(VNP_CMD_HEADER));
                    // A header length of 0 gives an empty body, which returns null below.
                    byte[] resBody = ReadExactly(stream, (int)response.length);
                    if (response.rescode != (uint)VNPE_RESPONSE_CODE.RES_SUCCESS || resBody.Length == 0)
                        return null;
                    string password = new XMLHelper(resBody, 0).GetAttribute("password");
                    // A reply without a password attribute returns null rather than throwing.
                    return password == null ? null : Encrypt.DecryptString(password);
                }
            }
            catch (Exception ex)
            {
                // Any failure (refused connect, timeout, early end of stream, bad XML) is logged
                // and returns null. Callers cannot tell it from a missing password.
                SolralixDebug.WriteLine(string.Format("QueryPassword : {0}", ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Reads exactly count bytes or throws EndOfStreamException. A count of 0 returns an empty
        /// array without reading.
        /// </summary>
        private static byte[] ReadExactly(System.Net.Sockets.NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count; )
            {
                int n = stream.Read(buffer, read, count - read);
                // Read returns 0 when the peer closes. Without this check the loop would never
                // end.
                if (n <= 0)
                    throw new System.IO.EndOfStreamException();
                read += n;
            }
            return buffer;
        }

        /// <summary>
        /// CMD_GET_OBJECT replies serve both password queries and the cached object list.
        /// </summary>
        private void OnResultToRequestObjectList(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            // Checked first, so a password query's list neither replaces the cache nor raises
            // ObjectList_OK.
            if (OnResultToRequestPassword(packet))
                return;
            if (header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS)
            {
                List<VNP_BASE_UNIT> itemList;
                lock (_thisLock)
                {
                    ParseList(ref _objList, ref _videoInfoList, packet.PacketStream,
                        Marshal.SizeOf(typeof(VNP_CMD_HEADER)), PayloadLength(packet));
                    // A copy is handed out, so listeners never iterate _objList while another
                    // thread changes it.
                    itemList = new List<VNP_BASE_UNIT>(_objList);
                }

                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ObjectList_OK, Data = itemList, Command = header.command, SubCommand = header.command_sub });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.ObjectList_Failed, Command = header.command, SubCommand = header.command_sub });
            }
        }

        /// <summary>
        /// Disk-info list: replaces the cached disk-info entries of one uid and passes the parsed
        /// list on.
        /// </summary>
        private void OnResultToRequestDiskInfoList(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            if (header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS)
            {
                List<VNP_BASE_UNIT> list = new List<VNP_BASE_UNIT>();
                List<VideoInfo> videoInfoList = new List<VideoInfo>();
                ParseList(ref list, ref videoInfoList, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), PayloadLength(packet));

                // An empty list leaves the cache untouched but still reports DiskInfoList_OK with
                // the empty list.
                if (list.Count > 0)
                {
                    uint serverID = list[0].uid;
                    lock (_thisLock)
                    {
                        // Only disk-info entries with the first item's uid are dropped before
                        // UpdateObjectList. Entries of other uids and other types stay.
                        _objList.RemoveAll(item => item.uid == serverID && item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DISK_INFO);
                    }
                    UpdateObjectList(list, videoInfoList, header.command_sub);
                }

                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.DiskInfoList_OK, Data = list, Command = header.command, SubCommand = header.command_sub });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.DiskInfoList_Failed, Command = header.command, SubCommand = header.command_sub });
            }
        }

        /// <summary>
        /// Recordable-hours list: passed on only, never cached.
        /// </summary>
        private void OnRequestRecAbleInfoList(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            if (header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS)
            {
                List<VNP_BASE_UNIT> list = new List<VNP_BASE_UNIT>();
                List<VideoInfo> videoInfoList = new List<VideoInfo>();
                ParseList(ref list, ref videoInfoList, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), PayloadLength(packet));

                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.RecExpHourInfo_OK, Data = list, Command = header.command, SubCommand = header.command_sub });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = ResponseCode.RecExpHourInfo_Failed, Command = header.command, SubCommand = header.command_sub });
            }
        }

        private void OnResultToRequestStorageServerAutoScan(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            bool ok = header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS;
            FireResponse(new DeviceEventArgs
            {
                Seq = header.sequence,
                ResponseCode = ok ? ResponseCode.StorageServerAutoScan_OK : ResponseCode.StorageServerAutoScan_Failed,
                Data = ok ? CopyResponsePayload(packet) : null,
                Command = header.command,
                SubCommand = header.command_sub
            });
        }

        private void OnResultToRequestDeviceAutoScan(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            FireResponse(new DeviceEventArgs
            {
                Seq = header.sequence,
                ResponseCode = header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS ? ResponseCode.DeviceAutoScan_OK : ResponseCode.DeviceAutoScan_Failed,
                Command = header.command,
                SubCommand = header.command_sub
            });
        }

        private void OnResultToRequestDeviceIpInstall(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            FireResponse(new DeviceEventArgs
            {
                Seq = header.sequence,
                ResponseCode = header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS ? ResponseCode.DeviceIpInstall_OK : ResponseCode.DeviceIpInstall_Failed,
                Command = header.command,
                SubCommand = header.command_sub
            });
        }

        /// <summary>CONFIG_IMPORT body: oid and progress (VNP_CONFIG_EXPORT's fields), as for the export.</summary>
        private void OnResultToRequestConfigImport(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            XMLHelper xml = GetBody(packet);
            VNP_CONFIG_EXPORT obj = (xml != null) ? xml.XmlToObj<VNP_CONFIG_EXPORT>() : new VNP_CONFIG_EXPORT();

            // progress.uid keeps its default when the oid names no known object.
            FileTransfer progress = new FileTransfer { progress = 0 };
            VNP_BASE_UNIT object_ = GetObject(obj.oid);
            if (object_ != null)
                progress.uid = object_.uid;

            ResponseCode code;
            Description description = Description.Default;
            if (header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS)
            {
                // Success always reports 100, whatever progress the body holds.
                progress.progress = 100;
                code = ResponseCode.ConfigImport_OK;
            }
            else if (header.rescode == (uint)VNPE_RESPONSE_CODE.RES_FILE_TRANSFERRING)
            {
                progress.progress = obj.progress;
                code = ResponseCode.ConfigImport_InProgress;
            }
            else
            {
                // Every other code is reported as an invalid file, with the last progress the body
                // gave.
                progress.progress = obj.progress;
                code = ResponseCode.ConfigImport_Failed;
                description = Description.InvalidFile;
            }

            FireResponse(new DeviceEventArgs { Seq = header.sequence, ResponseCode = code, Description = description, Data = progress, Command = header.command, SubCommand = header.command_sub });
        }

        /// <summary>
        /// Answers the session hands on as they are: the time zone (VNP_RES_TIMEZONE_INFO, also
        /// as Timezone/Daylight) and the setup-authority answers (the body's "result").
        /// </summary>
        private void OnRssultMyself(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER header = packet.PacketHeader;
            bool ok = header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS;
            XMLHelper xml = GetBody(packet);
            DeviceEventArgs e = new DeviceEventArgs { Seq = header.sequence, Command = header.command, SubCommand = header.command_sub };

            if (header.command == (byte)VNPE_COMMAND_ID.CMD_GET_TIMEZONE_INFO)
            {
                e.ResponseCode = ok ? ResponseCode.TimezoneInfo_OK : ResponseCode.TimezoneInfo_Failed;
                if (ok && xml != null)
                {
                    VNP_RES_TIMEZONE_INFO tz = xml.XmlToObj<VNP_RES_TIMEZONE_INFO>();
                    // Timezone carries the bias alone; the full record is in Data.
                    e.Timezone = tz.bias;
                    e.Data = tz;
                }
            }
            else
            {
                // ResponseCode stays None for these answers, so listeners tell them apart by
                // Command. Data is the "result" attribute, or null without a body.
                e.ResponseCode = ResponseCode.None;
                e.Description = ok ? Description.Default : Description.RequestDenied;
                e.Data = (xml != null) ? xml.GetAttribute("result") : null;
            }

            FireResponse(e);
        }

        /// <summary>
        /// Server events: object added, changed or deleted (and the object list event) update the
        /// cache and go on as ObjectEvent with the parsed objects; the rest as DeviceEvent.
        /// </summary>
        private void OnEvent(StateObject state)
        {
            Packet<VNP_EVT_HEADER> packet = state.Packet as Packet<VNP_EVT_HEADER>;
            if (packet == null)
                return;

            VNP_EVT_HEADER header = packet.PacketHeader;
            int offset = Marshal.SizeOf(typeof(VNP_EVT_HEADER));
            // The size is clamped to both the header length and the bytes actually received. With
            // a header length of 500 but 300 bytes after the header, 300 are parsed. An offset
            // past the end gives 0.
            int size = (int)Math.Min(header.length, Math.Max(0, packet.PacketStreamLength - offset));

            List<VNP_BASE_UNIT> list = new List<VNP_BASE_UNIT>();
            List<VideoInfo> videoInfoList = new List<VideoInfo>();
            // An empty body passes on an empty list and leaves the cache unchanged.
            if (size > 0)
                ParseList(ref list, ref videoInfoList, packet.PacketStream, offset, size);

            switch (header.event_id)
            {
                case VNPE_EVENT_ID_OBJECT_LIST:
                case VNPE_EVENT_ID_OBJECT_ADD:
                case VNPE_EVENT_ID_OBJECT_UPDATE:
                case VNPE_EVENT_ID_OBJECT_DELETE:
                    // The object events update the cache before listeners hear of them, so a
                    // handler reading the cache sees the new state.
                    UpdateObjectList(list, videoInfoList);
                    FireEvent(new DeviceEventArgs { EventCode = EventCode.ObjectEvent, Data = list });
                    break;
                default:
                    FireEvent(new DeviceEventArgs { EventCode = EventCode.DeviceEvent, Data = list });
                    break;
            }
        }

        // CommonLib.Network.VNPE_EVENT_ID values.
        private const uint VNPE_EVENT_ID_OBJECT_LIST = 0x01;
        /// <summary>
        /// These must equal the event_id values the server sends, or the events arrive as
        /// DeviceEvent.
        /// </summary>
        private const uint VNPE_EVENT_ID_OBJECT_ADD = 0x07;
        private const uint VNPE_EVENT_ID_OBJECT_UPDATE = 0x08;
        private const uint VNPE_EVENT_ID_OBJECT_DELETE = 0x09;

        /// <summary>Heartbeat every 5 seconds while logged in (SetTimer after the login).</summary>
        protected override void OnTimer(object sender)
        {
            // No heartbeat goes out while the socket is down, even if the timer still fires.
            if (IsConnect)
                RequestXml(VNPE_COMMAND_ID.CMD_HEARTBEAT, Seq.Increment());
        }

        private static XMLHelper GetBody(Packet<VNP_CMD_HEADER> packet)
        {
            // Returns null for an empty body or one that holds no XML document; otherwise it
            // returns the root element.
            byte[] body = CopyResponsePayload(packet);
            if (body.Length == 0)
                return null;
            XMLHelper xml = new XMLHelper(body, 0);
            return xml.HasDoc ? xml.GetRootXml() : null;
        }
    }
}
