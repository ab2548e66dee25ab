using System;
using System.Collections.Generic;
using DataMan.Diagnostics;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Information;
using DataMan.InterfaceParams;
using DataMan.Network;
using DataMan.Structs;
using DataMan.Utility;

namespace DataMan
{
    /// <summary>
    /// Control session to a storage (recording) server over the XML protocol: a VNP_CMD_HEADER and
    /// an XML body, as the master session speaks it (the binary-protocol copy is
    /// 008_DataMan/src/StorageControlSession.cs). After the login it asks for the media info,
    /// from which StorageServer opens the media sessions; a heartbeat goes every 5 seconds.
    /// </summary>
    sealed class StorageControlSession : ControlSession
    {
        public VNPE_MODE ClientMode { get; private set; }
        public byte LiveMediaProtocol { get; set; }
        public byte SearchMediaProtocol { get; set; }

        // CMD_MEDIA_REQUEST replies carry no body of the request: the tile and the start/stop
        // command are kept per sequence number until the reply comes.
        private readonly Dictionary<ushort, XMLHelper> _mediaRequests = new Dictionary<ushort, XMLHelper>();

        /// <summary>
        /// Callbacks are wired here, before any Connect, so the first connect result is never
        /// missed.
        /// </summary>
        public StorageControlSession(string address, int port, string userID, string password, VNPE_MODE clientMode)
            : base(address, port, userID, password)
        {
            ClientMode = clientMode;

            _socketConnection = new TCPConnection();
            _socketConnection.Connect_Callback += new SocketConnection.SocketEventSink(OnConnect);
            _socketConnection.Disconnect_Callback += new SocketConnection.SocketEventSink(OnDisconnect);
            _socketConnection.Send_Callback += new SocketConnection.SocketEventSink(OnSend);
            _socketConnection.Response_Callback += new SocketConnection.SocketEventSink(OnResponse);
            _socketConnection.Event_Callback += new SocketConnection.SocketEventSink(OnEvent);
        }

        public void RequestConnect()
        {
            _socketConnection.Connect(Address, Port);
        }

        public void RequestDisconnect()
        {
            // The timer stops even when already disconnected, so a dead session stops
            // heartbeating.
            KillTimer();
            if (!IsConnect)
                return;

            // The logout is sent and the socket closed at once. Its reply is ignored in
            // OnResponse.
            RequestXml(VNPE_COMMAND_ID.CMD_LOGOUT, Seq.Increment());
            _socketConnection.Disconnect();
        }

        private void Authenticate()
        {
            XMLHelper request = new XMLHelper("REQ_LOGIN");
            request.SetAttribute("id", UserID);
            // The password travels encrypted, and is_password_encryption=1 tells the server so.
            request.SetAttribute("password", Encrypt.EncryptString(Password));
            request.SetAttribute("ip_addr", Address);
            request.SetAttribute("mode", (byte)ClientMode);
            request.SetAttribute("com_majorversion", (byte)DataManInfo.com_majorversion);
            request.SetAttribute("com_minorversion", (byte)DataManInfo.com_minorversion);
            request.SetAttribute("is_password_encryption", 1);
            Send(VNPE_COMMAND_ID.CMD_LOGIN, 0, request.XmlToArray(), null, Seq.Increment());
        }

        #region RequestXml methods
        public void RequestXml(VNPE_COMMAND_ID cmdID, ushort seq)
        {
            Send(cmdID, 0, null, null, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, byte vnpe_sub_command_id, ushort seq)
        {
            Send(cmdID, vnpe_sub_command_id, null, null, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, ushort seq)
        {
            Send(cmdID, (byte)subCmdID, null, null, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, byte[] body, ushort seq)
        {
            Send(cmdID, 0, body, null, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, byte[] body, ushort seq)
        {
            Send(cmdID, (byte)subCmdID, body, null, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SEARCH_SUBCMD subCmdID, byte[] body, ushort seq)
        {
            Send(cmdID, (byte)subCmdID, body, null, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, byte[] body, byte[] data, ushort seq)
        {
            Send(cmdID, 0, body, data, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, byte[] body, byte[] data, ushort seq)
        {
            Send(cmdID, (byte)subCmdID, body, data, seq);
        }
        #endregion RequestXml methods

        /// <summary>
        /// Builds the header, remembers media requests, and sends. data is sent only together with
        /// a body. With a null body, only the header goes out.
        /// </summary>
        private void Send(VNPE_COMMAND_ID cmdID, byte subCmd, byte[] body, byte[] data, ushort seq)
        {
            VNP_CMD_HEADER header = new VNP_CMD_HEADER();
            header.command = (byte)cmdID;
            header.command_sub = subCmd;
            header.session = SessionID;
            header.sequence = seq;
            // The length covers body and data together: a 120-byte body with 4000 bytes of data
            // gives 4120.
            header.length = (uint)((body == null ? 0 : body.Length) + (data == null ? 0 : data.Length));

            // The body must be XML here. It is stored before sending, so the reply cannot arrive
            // first. A reused sequence replaces the earlier request.
            if (cmdID == VNPE_COMMAND_ID.CMD_MEDIA_REQUEST && body != null)
            {
                lock (_mediaRequests)
                    _mediaRequests[seq] = new XMLHelper(body, 0).GetRootXml();
            }

            if (body == null)
                _socketConnection.BeginSend<VNP_CMD_HEADER>(header);
            else if (data == null)
                _socketConnection.BeginSend<VNP_CMD_HEADER, byte[]>(header, body);
            else
                _socketConnection.BeginSend<VNP_CMD_HEADER, byte[]>(header, body, data);
        }

        #region Socket callbacks
        private void OnConnect(StateObject state)
        {
            // The connect result is forwarded first. The login starts only after Connect_OK.
            FireResponse(state.EventArgs);

            if (state.EventArgs.ResponseCode == ResponseCode.Connect_OK)
                Authenticate();
        }

        private void OnDisconnect(StateObject state)
        {
            // The heartbeat stops before listeners hear of the disconnect.
            KillTimer();
            FireResponse(state.EventArgs);
        }

        private void OnSend(StateObject state)
        {
        }

        protected override void OnTimer(object sender)
        {
            if (IsConnect)
                RequestXml(VNPE_COMMAND_ID.CMD_HEARTBEAT, Seq.Increment());
        }

        /// <summary>
        /// Turns each reply into one DeviceEventArgs. Login, logout and heartbeat replies return
        /// early.
        /// </summary>
        private void OnResponse(StateObject state)
        {
            Packet<VNP_CMD_HEADER> response = state.Packet as Packet<VNP_CMD_HEADER>;
            if (response == null)
                return;

            VNP_CMD_HEADER header = response.PacketHeader;
            // The body is parsed once for all commands. It is null when empty or not XML.
            XMLHelper body = GetBody(response.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), header.length);
            bool ok = header.rescode == (uint)VNPE_RESPONSE_CODE.RES_SUCCESS;

            DeviceEventArgs e = new DeviceEventArgs
            {
                Seq = header.sequence,
                Command = header.command,
                SubCommand = header.command_sub,
                Description = ok ? Description.Default : ToDescription(header.rescode)
            };

            switch ((VNPE_COMMAND_ID)header.command)
            {
                case VNPE_COMMAND_ID.CMD_LOGIN:
                    if (ok)
                    {
                        // The session ID is stored before CMD_MEDIA_INFO is sent, because Send
                        // puts SessionID in every header.
                        SessionID = (ushort)header.session;
                        e.ResponseCode = ResponseCode.Authenticate_OK;
                        FireResponse(e);
                        SetTimer();
                        RequestXml(VNPE_COMMAND_ID.CMD_MEDIA_INFO, Seq.Increment());
                    }
                    else
                    {
                        e.ResponseCode = ResponseCode.Authenticate_Failed;
                        FireResponse(e);
                        KillTimer();
                        _socketConnection.Disconnect();
                    }
                    // The login event has already been raised, so returning avoids a second one.
                    return;

                case VNPE_COMMAND_ID.CMD_LOGOUT:
                case VNPE_COMMAND_ID.CMD_HEARTBEAT:
                    // Logout and heartbeat replies raise no event.
                    return;

                case VNPE_COMMAND_ID.CMD_MEDIA_INFO:
                    if (ok && body != null)
                    {
                        VNP_MEDIA_INFO info = body.XmlToObj<VNP_MEDIA_INFO>();
                        LiveMediaProtocol = info.protocol;
                        // Live media keep the server's protocol, but search falls back to TCP when
                        // live is multicast.
                        SearchMediaProtocol = (info.protocol == (byte)MediaProtocol.VN_MEDIA_PROTOCOL_MULTICAST) ? (byte)MediaProtocol.VN_MEDIA_PROTOCOL_TCP : info.protocol;
                        e.ResponseCode = ResponseCode.MediaInfo_OK;
                        e.Timezone = info.timezone;
                        e.Daylight = info.daylight;
                        e.Data = info;
                    }
                    else
                        e.ResponseCode = ResponseCode.MediaInfo_Failed;
                    break;

                case VNPE_COMMAND_ID.CMD_MEDIA_REQUEST:
                    {
                        XMLHelper request = null;
                        lock (_mediaRequests)
                        {
                            // Removed on the reply, so each stored request is matched once.
                            if (_mediaRequests.TryGetValue(header.sequence, out request))
                                _mediaRequests.Remove(header.sequence);
                        }
                        // Only a cmd equal to XMDE_MCMD_MEDIA_STOP's number counts as a close. An
                        // unmatched reply counts as an open.
                        bool start = request == null || request.GetAttribute("cmd") != ((int)XNSE_MCMD.XMDE_MCMD_MEDIA_STOP).ToString();
                        MediaItem item = (body != null) ? body.XmlToObj<MediaItem>() : new MediaItem();
                        if (request != null)
                            item._tileID = (int)(ObjectByteArrayConverter.ToUInt32(request.GetAttribute("media_session_id")) & 0x7FFF);
                        e.ResponseCode = start ? (ok ? ResponseCode.MediaOpen_OK : ResponseCode.MediaOpen_Failed)
                                               : (ok ? ResponseCode.MediaClose_OK : ResponseCode.MediaClose_Failed);
                        e.Data = item;
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_MEDIA_CONTROL:
                    e.ResponseCode = ok ? ResponseCode.MediaControl_OK : ResponseCode.MediaControl_Failed;
                    break;

                case VNPE_COMMAND_ID.CMD_DATA_SEARCH_TOKEN:
                    e.ResponseCode = ok ? ResponseCode.SearchAuthority_OK : ResponseCode.SearchAuthority_Failed;
                    break;

                case VNPE_COMMAND_ID.CMD_DATA_SEARCH:
                    // An unlisted search sub-command still raises an event, with ResponseCode left
                    // unset.
                    switch ((VNPE_SEARCH_SUBCMD)header.command_sub)
                    {
                        case VNPE_SEARCH_SUBCMD.CALENDAR_SEARCH:
                            e.ResponseCode = ok ? ResponseCode.DaySearch_OK : ResponseCode.DaySearch_Failed;
                            // ParseDays always yields 31 bytes, all zero for a null body.
                            if (ok) e.Data = ParseDays(body);
                            break;
                        case VNPE_SEARCH_SUBCMD.DAYTIME_SEARCH:
                            e.ResponseCode = ok ? ResponseCode.TimeSearch_OK : ResponseCode.TimeSearch_Failed;
                            if (ok) e.Data = ParseResultTimes(body);
                            break;
                        case VNPE_SEARCH_SUBCMD.EVENT_SEARCH:
                            e.ResponseCode = ok ? ResponseCode.EventSearch_OK : ResponseCode.EventSearch_Failed;
                            if (ok) e.Data = ParseResultTimes(body);
                            break;
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_OVERLAP_TRACK_NUM:
                    e.ResponseCode = ok ? ResponseCode.OverlapTrackNum_OK : ResponseCode.OverlapTrackNum_Failed;
                    if (ok && body != null)
                    {
                        VNP_OVERLAP_TRACK track = body.XmlToObj<VNP_OVERLAP_TRACK>();
                        List<XMLHelper> values = body.GetXmlsByNames("TRACK");
                        // One value per TRACK child, in document order; with no TRACK children the
                        // array is empty.
                        track.m_nTrackValue = new int[values.Count];
                        for (int i = 0; i < values.Count; i++)
                            track.m_nTrackValue[i] = ObjectByteArrayConverter.ToInt32(values[i].GetAttribute("value"));
                        e.Data = track;
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_PRESET:
                    if (ok && body != null)
                    {
                        VNP_PTZ_LIST list = body.XmlToObj<VNP_PTZ_LIST>();
                        foreach (XMLHelper x in body.GetXmlsByNames("PRESET"))
                            list.list.Add(x.XmlToObj<VNP_PTZ_POS>());
                        e.ResponseCode = ResponseCode.Preset_OK;
                        e.Data = list;
                    }
                    break;

                default:
                    // Replies without a result code of their own go on with the raw body.
                    e.Data = CopyBody(response.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), header.length);
                    break;
            }

            FireResponse(e);
        }

        private void OnEvent(StateObject state)
        {
            Packet<VNP_EVT_HEADER> packet = state.Packet as Packet<VNP_EVT_HEADER>;
            if (packet == null)
                return;

            VNP_EVT_HEADER header = packet.PacketHeader;
            // The same clamping and XML rules apply as for replies.
            XMLHelper body = GetBody(packet.PacketStream, Marshal.SizeOf(typeof(VNP_EVT_HEADER)), header.length);

            DeviceEventArgs e = new DeviceEventArgs();
            if (header.event_id == VNPE_EVENT_ID_MEDIA_INFO)
            {
                e.EventCode = EventCode.MediaInfoChangeEvent;
                if (body != null)
                {
                    VNP_MEDIA_INFO info = body.XmlToObj<VNP_MEDIA_INFO>();
                    e.Timezone = info.timezone;
                    e.Daylight = info.daylight;
                    e.Data = info;
                }
            }
            else
            {
                e.EventCode = EventCode.DeviceEvent;
                // Other events carry the parsed root element, or null.
                e.Data = body;
            }
            FireEvent(e);
        }
        #endregion Socket callbacks

        // EVENT_MEDIA_INFO of CommonLib.Network.VNPE_EVENT_ID.
        private const int VNPE_EVENT_ID_MEDIA_INFO = 0x0E;

        /// <summary>
        /// Copies at most length bytes that actually follow offset. With 100 bytes, offset 20 and
        /// length 200, 80 bytes are copied. An offset past the end gives an empty array.
        /// </summary>
        private static byte[] CopyBody(byte[] stream, int offset, uint length)
        {
            int count = (int)Math.Min(length, Math.Max(0, stream.Length - offset));
            byte[] body = new byte[count];
            Array.Copy(stream, offset, body, 0, count);
            return body;
        }

        private static XMLHelper GetBody(byte[] stream, int offset, uint length)
        {
            byte[] body = CopyBody(stream, offset, length);
            if (body.Length == 0)
                return null;
            XMLHelper xml = new XMLHelper(body, 0);
            return xml.HasDoc ? xml.GetRootXml() : null;
        }

        /// <summary>SEARCH_CALENDAR reply: DAY children (day 1..31, record 0/1) → one byte per day, index day - 1.</summary>
        private static byte[] ParseDays(XMLHelper body)
        {
            // Always 31 bytes, whatever the month's length.
            byte[] days = new byte[31];
            if (body == null)
                return days;
            foreach (XMLHelper day in body.GetXmlsByNames("DAY"))
            {
                int index = ObjectByteArrayConverter.ToInt32(day.GetAttribute("day")) - 1;
                // Days outside 1..31 are ignored, and a repeated day keeps its last record value.
                if (index >= 0 && index < days.Length)
                    days[index] = (byte)ObjectByteArrayConverter.ToInt32(day.GetAttribute("record"));
            }
            return days;
        }

        /// <summary>SEARCH_TIME reply: RESULT_TIME children (camera uid) holding TIMELINE children.</summary>
        private static List<VNP_RESULT_TIME> ParseResultTimes(XMLHelper body)
        {
            List<VNP_RESULT_TIME> result = new List<VNP_RESULT_TIME>();
            if (body == null)
                return result;
            foreach (XMLHelper x in body.GetXmlsByNames("RESULT_TIME"))
            {
                VNP_RESULT_TIME time = x.XmlToObj<VNP_RESULT_TIME>();
                foreach (XMLHelper t in x.GetXmlsByNames("TIMELINE"))
                    time.timeline.Add(t.XmlToObj<VNP_TIMELINE>());
                result.Add(time);
            }
            return result;
        }

        private static Description ToDescription(uint rescode)
        {
            switch ((VNPE_RESPONSE_CODE)rescode)
            {
                case VNPE_RESPONSE_CODE.RES_USERNOFOUND: return Description.UserNotFound;
                case VNPE_RESPONSE_CODE.RES_PASSWDINVALID: return Description.PasswordInvalid;
                case VNPE_RESPONSE_CODE.RES_USER_COUNT_EXCEEDED: return Description.UserCountExceeded;
                case VNPE_RESPONSE_CODE.RES_UNAUTHORIZED_USER_ACCT: return Description.UnauthorizedUserAccount;
                case VNPE_RESPONSE_CODE.RES_OBJNOTEXIST: return Description.ObjectNotExist;
                case VNPE_RESPONSE_CODE.RES_NOTCONNECTED: return Description.NotConnected;
                case VNPE_RESPONSE_CODE.RES_NETWORK_ERR: return Description.NetworkError;
                case VNPE_RESPONSE_CODE.RES_PARAM_INVALID: return Description.ParameterInvalid;
                case VNPE_RESPONSE_CODE.RES_DBERR: return Description.DBError;
                // Codes not listed, such as RES_BANNED_USER_ACCT, become RequestDenied.
                default: return Description.RequestDenied;
            }
        }
    }
}
