/*
 * Runs the client side of a TCP control session with a master server. It resolves the address,
 * connects, and logs in on its own once the socket reports Connect_OK. It sends each command as a
 * fixed binary VNP_CMD_HEADER, optionally followed by an XML or raw byte body, and routes each
 * reply by command and sub-command to a result handler. The socket callbacks wired in the
 * constructor drive the whole flow: OnConnect starts authentication, OnResponse dispatches replies
 * and OnDisconnect stops the timer. Outcomes reach listeners through FireResponse, tagged with the
 * header's sequence number. Parsed objects are cached in _objList, which the NTP update path reads
 * back.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

using DataMan.Diagnostics;
using DataMan.EventArgs;
using DataMan.Enumerations;
using DataMan.Information;
using DataMan.Network;
using DataMan.Structs;
using DataMan.Utility;

namespace DataMan
{
    /// <summary>
    /// MCS 접속을 위한 규약
    /// </summary>
    internal sealed partial class MasterControlSession : ControlSession
    {         
        #region Predicate
        /// <summary>
        /// Each predicate below returns true when a unit's type field equals one VNPE_OBJECT_TYPE
        /// value. The enum is cast to uint so it compares against the raw type number carried in
        /// the unit. They are static and stateless, so every session shares them.
        /// </summary>
        static Predicate<VNP_BASE_UNIT> IsCamera = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_CAMERA; };
        static Predicate<VNP_BASE_UNIT> IsDevice = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_DEVICE; };
        static Predicate<VNP_BASE_UNIT> IsUserAuthority = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_AUTH; };
        static Predicate<VNP_BASE_UNIT> IsUserGroup = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_GROUP; };
        static Predicate<VNP_BASE_UNIT> IsAccount = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_USER; };
        static Predicate<VNP_BASE_UNIT> IsEvent = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_EVENT; };
        static Predicate<VNP_BASE_UNIT> IsLicense = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_LICENSE; };
        static Predicate<VNP_BASE_UNIT> IsArchivingDisk = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_ARCHIVER; };
        static Predicate<VNP_BASE_UNIT> IsVideoInfo = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_VIDEOINFO; };
        static Predicate<VNP_BASE_UNIT> IsCameraStatus = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_CAMERASTATUS; };
        static Predicate<VNP_BASE_UNIT> IsCameraSetup = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_CAMERASETUP; };
        static Predicate<VNP_BASE_UNIT> IsCameraSchedule = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_CAMERASCHEDULE; };
        static Predicate<VNP_BASE_UNIT> IsCameraPtz = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_CAMERAPTZ; };
        static Predicate<VNP_BASE_UNIT> IsCameraZone = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_CAMERAZONE; };
        static Predicate<VNP_BASE_UNIT> IsBackupHistory = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_BACKUP_HISTORY; };
        static Predicate<VNP_BASE_UNIT> IsBackupInfo = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_BACKUPINFO; };
        static Predicate<VNP_BASE_UNIT> IsSystem = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_SYSTEM; };
        static Predicate<VNP_BASE_UNIT> IsNTP = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_SYSNTP; };
        static Predicate<VNP_BASE_UNIT> IsBlueScreen = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_BLUESCREEN; };
        static Predicate<VNP_BASE_UNIT> IsGlobalSettings = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_GLOBAL_CONF; };
        static Predicate<VNP_BASE_UNIT> IsBaseConf = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_BASECONF; };
        static Predicate<VNP_BASE_UNIT> IsBackupSetup = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_BACKUPSETUP; };
        static Predicate<VNP_BASE_UNIT> IsStorageSetup = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_STORAGESETUP; };
        static Predicate<VNP_BASE_UNIT> IsDeviceCapability = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_DEVICE_CAPABILITY; };
        static Predicate<VNP_BASE_UNIT> IsRecordingFile = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_RECORDDATA; };
        static Predicate<VNP_BASE_UNIT> IsDeviceAutoScanInfo = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_DEVICE_SCAN_INFO; };
        static Predicate<VNP_BASE_UNIT> IsRecordAbleInfo = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_RECORDABLE; };
        static Predicate<VNP_BASE_UNIT> IsSyslogInfo = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_SYSLOGINFO; };
        static Predicate<VNP_BASE_UNIT> IsInternetTime = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_INTERNETTIME; };
        static Predicate<VNP_BASE_UNIT> IsNvrDiskInfo = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_NVR_DISK_INFO; };
        static Predicate<VNP_BASE_UNIT> IsCameraBlock = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_CAMERABLOCK; };
        static Predicate<VNP_BASE_UNIT> IsCameraMask = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_CAMERAMASK; };
        static Predicate<VNP_BASE_UNIT> IsCameraRoi = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_CAMERAROI; };
        static Predicate<VNP_BASE_UNIT> IsPlatformOption = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_PLATFORMOPTION; };
        static Predicate<VNP_BASE_UNIT> IsAutoDiskDistribution = (VNP_BASE_UNIT obj) => { return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_AUTODIST_INFO; };
        #endregion private predicate

        #region Attribute
        private object _thisLock = new object();
        /// <summary>
        /// Cache of parsed server objects. ObjectList hands out this same list by reference, so
        /// callers see later updates and can change it. The NTP update branch in OnResponse looks
        /// up the cached OBJECT_SYSNTP entry here.
        /// </summary>
        private List<VNP_BASE_UNIT> _objList = new List<VNP_BASE_UNIT>();
        private List<VideoInfo> _videoInfoList = new List<VideoInfo>();
        private Dictionary<uint, List<uint>> authCamera = new Dictionary<uint, List<uint>>();
        #endregion
        public VNPE_MODE ClientMode { get; private set; }
        /// <summary>
        /// Returns the live cached list itself, not a snapshot.
        /// </summary>
        public List<VNP_BASE_UNIT> ObjectList { get { return _objList; } }
        /// <summary>
        /// Address, port and credentials go to the base session. clientMode is kept for the login
        /// request, where it is sent as a 16-bit "mode" attribute.
        /// </summary>
        public MasterControlSession(string address, int port, string userID, string password, VNPE_MODE clientMode)
            : base(address, port, userID, password)
        {
            this.ClientMode = clientMode;
            // A TCP connection is created only when the base has not already supplied one. The
            // five handlers are attached only in that case, so a pre-existing connection keeps
            // whatever handlers it already has.
            if (_socketConnection == null)
            {
                _socketConnection = new TCPConnection(); 
                // These subscriptions are the session's only entry points for socket activity.
                // Connect, disconnect, send, response and event notifications all arrive through
                // them.
                _socketConnection.Connect_Callback += new SocketConnection.SocketEventSink(OnConnect);
                _socketConnection.Disconnect_Callback += new SocketConnection.SocketEventSink(OnDisconnect);
                _socketConnection.Send_Callback += new SocketConnection.SocketEventSink(OnSend);
                _socketConnection.Response_Callback += new SocketConnection.SocketEventSink(OnResponse);
                _socketConnection.Event_Callback += new SocketConnection.SocketEventSink(OnEvent);
            }
        }

        /// <summary>
        /// 서버에 접속한다.
        /// </summary>
        public void Connect()
        {
            //DNS Name 으로 입력 되었을 때  
            String IPOrHost = Address;
            if ((IPOrHost[0] >= 'A' && IPOrHost[0] <= 'Z') || (IPOrHost[0] >= 'a' && IPOrHost[0] <= 'z'))
            {
                // Resolution is synchronous, so this call blocks the caller until DNS answers or
                // throws.
                IPHostEntry host = Dns.GetHostEntry(IPOrHost);
                for (int loop = 0; loop < host.AddressList.Length; loop++)
                {
                    // Only the first IPv4 (InterNetwork) address is taken. If the host has no IPv4
                    // address, the loop never assigns, and the original host name is passed on to
                    // Connect.
                    if (host.AddressList[loop].AddressFamily == AddressFamily.InterNetwork)
                    {
                        IPOrHost = host.AddressList[loop].ToString();
                        break;
                    }
                }
            }
            // Only the connection attempt starts here. Login follows from OnConnect once the
            // connection callback reports Connect_OK.
            _socketConnection.Connect(IPOrHost, Port);
        }

        /// <summary>
        /// 아이디와 패스워드로 인증한다.
        /// </summary>
        public void Authenticate(bool IsPassword = true)
        {
            // The login request is an XML element named REQ_LOGIN. The password is always passed
            // through Encrypt.EncryptString. IsPassword only sets the is_password_encryption flag
            // (1 or 0) sent with it.
            XMLHelper xmlHelper = new XMLHelper("REQ_LOGIN");
            xmlHelper.SetAttribute("id", this.UserID);
            xmlHelper.SetAttribute("password", Encrypt.EncryptString(this.Password));
            xmlHelper.SetAttribute("ip_addr", this.Address);
            xmlHelper.SetAttribute("mode", (Int16)this.ClientMode);
            xmlHelper.SetAttribute("com_majorversion", (Int16)DataManInfo.com_majorversion);
            xmlHelper.SetAttribute("com_minorversion", (Int16)DataManInfo.com_minorversion);
            xmlHelper.SetAttribute("is_password_encryption", IsPassword ? 1 : 0);
            // DataManInfo.IsWriteLog is read for this request and then forced back to true.
            // Setting it to false therefore suppresses the login log for one request only.
            xmlHelper.SetAttribute("is_save_login_log", DataManInfo.IsWriteLog ? 1 : 0);
            xmlHelper.PrintDocument();
            DataManInfo.IsWriteLog = true;            
            byte[] body = xmlHelper.XmlToArray();
            // The login header carries no session value, because none exists before login. Besides
            // command and body length, it sets reserved2 and headerCRC to 1.
            VNP_CMD_HEADER header = new VNP_CMD_HEADER()
            {
                command = (byte)VNPE_COMMAND_ID.CMD_LOGIN,
                length = (UInt32)body.Length,
                reserved2 = 1,
                headerCRC = 1
            };
            // The header is sent first, followed by the XML body bytes.
            _socketConnection.BeginSend<VNP_CMD_HEADER, byte[]>(header, body);
        }

        /// <summary>
        /// Drops the socket with Description.Exception as the reason. Unlike Disconnect, it sends
        /// no REQ_LOGOUT and does not call KillTimer here.
        /// </summary>
        public void Reconnect()
        {
            _socketConnection.Disconnect(Description.Exception);
        }

        /// <summary>
        /// logoff 한다.
        /// </summary>
        public void Disconnect()
        {
            // The logout request carries the same one-shot is_save_login_log flag as login.
            // IsWriteLog is reset to true right after it is read.
            XMLHelper xmlHelper = new XMLHelper("REQ_LOGOUT");
            xmlHelper.SetAttribute("is_save_login_log", DataManInfo.IsWriteLog ? 1 : 0);
            xmlHelper.PrintDocument();
            DataManInfo.IsWriteLog = true;
            byte[] body = xmlHelper.XmlToArray();
            // Unlike the login header, this one carries the current SessionID so the server knows
            // which session to end.
            VNP_CMD_HEADER header = new VNP_CMD_HEADER()
            {
                command = (byte)VNPE_COMMAND_ID.CMD_LOGOUT,
                length = (UInt32)body.Length,
                session = SessionID,
                reserved2 = 1
            };
            // The logout send is issued before the socket is closed. After that the timer is
            // stopped, so no timer work runs against the closed connection.
            _socketConnection.BeginSend<VNP_CMD_HEADER, byte[]>(header, body);
            _socketConnection.Disconnect();
            KillTimer();
        }

        /// <summary>
        /// Header-only request with no sub-command. length keeps the header's default value because
        /// no body follows. seq is echoed back by the server, and handlers pass it on as the
        /// event's Seq, so callers can match replies to requests.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, UInt16 seq)
        {
            VNP_CMD_HEADER header = new VNP_CMD_HEADER()
            {
                command = (Byte)cmdID,
                session = this.SessionID,
                sequence = seq,
                reserved2 = 1
            };

            _socketConnection.BeginSend<VNP_CMD_HEADER>(header);
        }

        /// <summary>
        /// Same as the enum overload below, but takes the sub-command as a raw byte. Callers can
        /// use it for values given as numbers.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, byte vnpe_sub_command_id, UInt16 seq)
        {
            VNP_CMD_HEADER header = new VNP_CMD_HEADER()
            {
                command = (Byte)cmdID,
                command_sub = (Byte)vnpe_sub_command_id,
                session = this.SessionID,
                sequence = seq,
                reserved2 = 1
            };
            _socketConnection.BeginSend<VNP_CMD_HEADER>(header);
        }

        /// <summary>
        /// Header-only request that carries a sub-command. The reply's command_sub is what
        /// OnResponse uses to choose among handlers for the same command.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, UInt16 seq)
        {
            VNP_CMD_HEADER header = new VNP_CMD_HEADER()
            {
                command = (Byte)cmdID,
                command_sub = (Byte)subCmdID,
                session = this.SessionID,
                sequence = seq,
                reserved2 = 1
            };
            _socketConnection.BeginSend<VNP_CMD_HEADER>(header);
        }

        /// <summary>
        /// The body length is written into the header so the receiver knows how many bytes follow.
        /// A null body throws on body.Length before anything is sent.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, byte[] body, UInt16 seq)
        {
            VNP_CMD_HEADER header = new VNP_CMD_HEADER()
            {
                command = (Byte)cmdID,
                session = this.SessionID,
                sequence = seq,
                length = (UInt32)body.Length,
                reserved2 = 1
            };
            _socketConnection.BeginSend<VNP_CMD_HEADER, Byte[]>(header, body);
        }

        /// <summary>
        /// Same as the previous overload, with a sub-command added to the header.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, byte[] body, UInt16 seq)
        {
            VNP_CMD_HEADER header = new VNP_CMD_HEADER()
            {
                command = (Byte)cmdID,
                command_sub = (Byte)subCmdID,
                session = this.SessionID,
                sequence = seq,
                length = (UInt32)body.Length,
                reserved2 = 1
            };
            _socketConnection.BeginSend<VNP_CMD_HEADER, Byte[]>(header, body);
        }

        /// <summary>
        /// Sends two payloads back to back after one header. length is their combined size. For
        /// example, a 120-byte XML body and a 4000-byte data block give length 4120. Both arrays
        /// must be non-null.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, byte[] body, byte[] data, UInt16 seq)
        {
            VNP_CMD_HEADER header = new VNP_CMD_HEADER()
            {
                command = (Byte)cmdID,
                command_sub = (Byte)subCmdID,
                session = this.SessionID,
                sequence = seq,
                length = (UInt32)(body.Length + data.Length),
                reserved2 = 1
            };
            _socketConnection.BeginSend<VNP_CMD_HEADER, Byte[]>(header, body, data);
        }

        #region Socket Eventsink
        /// <summary>
        /// The connection result is forwarded to listeners first. Only a Connect_OK result goes on
        /// to send the login request. A failed connect is reported and nothing else happens.
        /// </summary>
        private  void OnConnect(StateObject state)
        {
            this.FireResponse(state.EventArgs);
            if (state.EventArgs.ResponseCode == ResponseCode.Connect_OK)
            {
                // Automatic login passes false, so is_password_encryption is sent as 0.
                this.Authenticate(false);  
            }
        }

        /// <summary>
        /// The timer is stopped before listeners hear about the disconnect, so a handler that
        /// reconnects doesn't race an old timer tick.
        /// </summary>
        private  void OnDisconnect(StateObject state)
        {
            KillTimer();
            this.FireResponse(state.EventArgs);
        }

        private  void OnSend(StateObject state)
        {
            Packet<VNP_CMD_HEADER> packet = state.Packet as Packet<VNP_CMD_HEADER>;
            if (packet == null) return;
            VNP_CMD_HEADER header = packet.PacketHeader;
        }

        /// <summary>
        /// Packets whose type is not Packet&lt;VNP_CMD_HEADER&gt; are ignored without any event or
        /// trace. Everything else is routed by header.command and, for some commands, by
        /// command_sub.
        /// </summary>
        private  void OnResponse(StateObject state)
        {
            Packet<VNP_CMD_HEADER> packet = state.Packet as Packet<VNP_CMD_HEADER>;
            if (packet != null)
            {
                VNP_CMD_HEADER header = packet.PacketHeader;

                // Command value 50 is dropped here, before dispatch and before the trace line at
                // the end of the method.
                if (header.command == 50) return;

                switch ((VNPE_COMMAND_ID)header.command)
                {
                    case VNPE_COMMAND_ID.CMD_LOGIN:
                        OnResultToAuthenticate(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_LOGOUT:
                        OnResultToDisconnect(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_GET_OBJECT:
                        // Object fetches split by sub-command: the full object list, NVR disk
                        // allocation, and recordable-hours info. Any other sub-command under
                        // CMD_GET_OBJECT gets no handler and is only traced.
                        switch ((VNPE_SUB_COMMAND_ID)header.command_sub)
                        {
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_ALL_OBJ_LIST:
                                OnResultToRequestObjectList(packet);
                                break;
                            //NVR
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DISK_ALLOC:
                                OnResultToRequestDiskInfoList(packet);
                                break;
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_REC_EXP_HOUR:
                                OnRequestRecAbleInfoList(packet);
                                break;
                        }
                        break;
                    case VNPE_COMMAND_ID.CMD_AUTO_SCAN:
                        // Auto-scan replies go to separate handlers for storage-server scans and
                        // device scans. Other sub-commands are only traced.
                        if ((VNPE_SUB_COMMAND_ID)header.command_sub == VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_AUTO_SCAN)
                        {
                            OnResultToRequestStorageServerAutoScan(packet);
                        }
                        else if ((VNPE_SUB_COMMAND_ID)header.command_sub == VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE_AUTO_SCAN)
                        {
                            OnResultToRequestDeviceAutoScan(packet);
                        }
                        break;
                    case VNPE_COMMAND_ID.CMD_IP_INSTALL:
                        if ((VNPE_SUB_COMMAND_ID)header.command_sub == VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_IP_INSTALL)
                        {
                        }
                        else if ((VNPE_SUB_COMMAND_ID)header.command_sub == VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE_IP_INSTALL)
                        {
                            // Only device IP-install replies have a handler. The system IP-install
                            // sub-command is matched but does nothing.
                            OnResultToRequestDeviceIpInstall(packet);
                        }
                        break;
                    case VNPE_COMMAND_ID.CMD_CONFIG_IMPORT:
                        OnResultToRequestConfigImport(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_CONFIG_EXPORT:
                        OnResultToRequestConfigExport(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_SYSTEM_INIT:
                        OnResultToRequestSystemInitialization(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_LOG_SEARCH:
                        OnResultToRequestLogSearch(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_GET_INTERNET_TIME:
                        OnResultToRequestInternetTime(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_ADD_OBJECT:
                        OnResultToCreateObject(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_DELETE_OBJECT:
                        OnResultToDeleteObject(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_UPDATE_OBJECT:
                        // Update replies route video-info and schedule/disk-change sub-commands to
                        // dedicated handlers. NTP is handled inline below, and every other
                        // sub-command goes to the generic change handler.
                        switch ((VNPE_SUB_COMMAND_ID)header.command_sub)
                        {
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_VIDEO_INFO:
                                OnResultToChangeVideoSettings(packet);
                                break;
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_SCHEDULE:
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_DISK_CHANGED:
                                OnResultToChangeObject_NoDisk(packet);
                                break;
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_NTP:
                                // A successful NTP update re-parses the objects returned in the
                                // reply body. The body starts right after the header and runs for
                                // the stream length minus the header size.
                                if (header.rescode == 0)
                                {
                                    List<VNP_BASE_UNIT> parsedInfoList = new List<VNP_BASE_UNIT>();
                                    List<VideoInfo> videoInfoList = new List<VideoInfo>();

                                    ParseList(ref parsedInfoList, ref videoInfoList,  packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                                    if (parsedInfoList.Count > 0)
                                    {
                                        // parsedInfoList[0] must be a VNP_NTP. The cache must
                                        // already hold an OBJECT_SYSNTP object, because its
                                        // server_status is read without a null check.
                                        VNP_NTP data = parsedInfoList[0] as VNP_NTP;
                                        VNP_NTP originalNTP = _objList.Find((VNP_BASE_UNIT obj) =>
                                        {
                                            return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_SYSNTP; 
                                        }) as VNP_NTP;
                                        // server_status is copied from the cached NTP object onto
                                        // the parsed one before the cache is updated. The stored
                                        // status therefore survives the update instead of being
                                        // taken from the reply.
                                        data.server_status = originalNTP.server_status;
                                        // The cache is refreshed before the event fires, so
                                        // listeners reading ObjectList already see the new NTP
                                        // settings.
                                        UpdateObjectList(parsedInfoList, videoInfoList, header.command_sub);
                                        FireResponse(new DeviceEventArgs()
                                        {
                                            Seq = header.sequence,
                                            ResponseCode = ResponseCode.ChangeObject_OK,
                                            Data = parsedInfoList
                                        });
                                    }                                                                 
                                }
                                else if (header.rescode == 515) 
                                {
                                    List<VNP_BASE_UNIT> parsedInfoList = new List<VNP_BASE_UNIT>();
                                    List<VideoInfo> videoInfoList = new List<VideoInfo>();

                                    ParseList(ref parsedInfoList, ref videoInfoList, packet.PacketStream, Marshal.SizeOf(typeof(VNP_CMD_HEADER)), packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                                    if (parsedInfoList.Count > 0)
                                    {
                                        VNP_NTP data = parsedInfoList[0] as VNP_NTP;
                                        VNP_NTP originalNTP = _objList.Find((VNP_BASE_UNIT obj) =>
                                        {
                                            return obj.type == (uint)VNPE_OBJECT_TYPE.OBJECT_SYSNTP;
                                        }) as VNP_NTP;
                                        // Same carry-over as the success path, so server_status
                                        // comes from the cache even on a 515 reply.
                                        data.server_status = originalNTP.server_status; 
                                        UpdateObjectList(parsedInfoList, videoInfoList, header.command_sub);
                                        // Listeners still receive the parsed objects as Data, even
                                        // though the result is reported as a failure.
                                        FireResponse(new DeviceEventArgs()
                                        {
                                            Seq = header.sequence,
                                            ResponseCode = ResponseCode.ChangeObject_Failed,
                                            Description = Description.NetworkError,
                                            Data = parsedInfoList
                                        });
                                    }                                    
                                }
                                break;
                            default:
                                OnResultToChangeObject(packet);
                                break;
                        }
                        break;
                    case VNPE_COMMAND_ID.CMD_DDNS_TEST:
                        OnResultToTestDDNS(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_BACKUP_FTP_TEST:
                        OnResultToTestFTPBackup(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_BACKUP_CALCULATE:
                        OnResultToCalculateManualBackupSize(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_BACKUP_MANUAL:
                        OnResultToRequestManualBackup(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_BACKUP_CANCEL:
                        OnResultToCancelManualBackup(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_DELETE_RECORD_DATA:
                        OnResultToDeleteRecordingFiles(packet);
                        break;
                    
                    // Automatic disk distribution replies have their own handler.
                    case VNPE_COMMAND_ID.CMD_AUTO_DISK_DIST:
                        OnResultToRequestAutoDiskDistribution(packet);
                        break;
                    // Connect and reconnect replies for devices share one handler.
                    case VNPE_COMMAND_ID.CMD_DEVICE_CONNECT:
                        OnResultToRequestDeviceConnection(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_DEVICE_RECONNECT:
                        OnResultToRequestDeviceConnection(packet);
                        break;

                    case VNPE_COMMAND_ID.CMD_EMAIL_TEST:
                        OnResultToTestEmail(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_WINDOWS_LOGON:
                        OnResultToRequestWindowsLogon(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_LOG_DELETE:
                        OnResultToDeleteLogSearchResults(packet);
                        break;                    
                    // Start and stop replies for the NTP server share one handler. The handler
                    // reads which operation it was from the packet.
                    case VNPE_COMMAND_ID.CMD_NTP_SERVER_START:
                    case VNPE_COMMAND_ID.CMD_NTP_SERVER_STOP:
                        OnResultNtpService(packet);
                        break;
                    case VNPE_COMMAND_ID.CMD_DEVICE_POWER_RESTART:
                        // The body is copied with bounds checks. It starts after the header and is
                        // capped by the declared length, the stated stream length and the real
                        // buffer size.
                        int bodyOffset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                        // The usable byte count is the smaller of the stated stream length and the
                        // actual buffer length, minus the header size, and never below zero. For
                        // example, with a 40-byte header, a stream length of 100 and a 100-byte
                        // buffer, 60 bytes are available.
                        int bodyAvailable = Math.Max(0, Math.Min(packet.PacketStreamLength, packet.PacketStream.Length) - bodyOffset);
                        // Continuing that example, header.length 80 is limited to the 60 available
                        // bytes, so 60 are copied. Both values are widened to long so the unsigned
                        // header length can be compared without overflowing int.
                        byte[] body = new byte[(int)Math.Min((long)header.length, (long)bodyAvailable)];
                        Array.Copy(packet.PacketStream, bodyOffset, body, 0, body.Length);
                        DeviceEventArgs e = new DeviceEventArgs()
                        {
                            Seq = header.sequence,
                            ResponseCode = header.rescode == 0 ? ResponseCode.RestartDevice_OK : ResponseCode.RestartDevice_Failed,
                            Data = body
                        };

                        FireResponse(e);
                        break;

                    //
                    //---------- 아래는 응답 기능이 없습니다 -----------//
                    //
                    case VNPE_COMMAND_ID.CMD_GET_TIMEZONE_INFO:
                    case VNPE_COMMAND_ID.CMD_GET_SETUP_AUTH:
                    case VNPE_COMMAND_ID.CMD_GET_ABS_SETUP_AUTH:
                        // These three setup and timezone queries share one handler.
                        OnRssultMyself(packet);
                        break;
                    // The cases from here on are matched on purpose but take no action. Their
                    // replies only reach the trace line below.
                    case VNPE_COMMAND_ID.CMD_GET_CAPACITY:
                        break;
                    case VNPE_COMMAND_ID.CMD_OBJECT_LIST:
                        break;
                    case VNPE_COMMAND_ID.CMD_SW_UPGRADE:
                        break;
                    case VNPE_COMMAND_ID.CMD_SYSTEM_SHUT_DOWN:
                        break;
                    case VNPE_COMMAND_ID.CMD_SERVICE_RESTART:
                        break;
                    case VNPE_COMMAND_ID.CMD_HEARTBEAT:
                        break;
                    case VNPE_COMMAND_ID.CMD_GET_IV_RULE:
                        break;
                    case VNPE_COMMAND_ID.CMD_PTZ_AREA_ZOOM:
                        break;
                    case VNPE_COMMAND_ID.CMD_PTZ_ZOOM_1x:
                        break;
                    case VNPE_COMMAND_ID.CMD_AREA_ZOOM_HISTORY:
                        break;
                    case VNPE_COMMAND_ID.CMD_PTZ_SWING:
                        break;
                    case VNPE_COMMAND_ID.CMD_PTZ_TOUR:
                        break;
                    case VNPE_COMMAND_ID.CMD_PANORAMA_GET:
                        break;
                    case VNPE_COMMAND_ID.CMD_PANORAMA_CREATE:
                        break;
                    case VNPE_COMMAND_ID.CMD_AREA_ZOOM_ABSOLUTE:
                        break;
                    case VNPE_COMMAND_ID.CMD_PTZ_IMAGE_GET:
                        break;
                    case VNPE_COMMAND_ID.CMD_RET_SETUP_AUTH:
                        break;
                    case VNPE_COMMAND_ID.CMD_GET_EXTERNAL_CONTROL_INFO:
                        break;
                    case VNPE_COMMAND_ID.CMD_EXTERNAL_CONTROL:
                        break;
                    case VNPE_COMMAND_ID.CMD_PTZ_AUTORUN:
                        break;
                    case VNPE_COMMAND_ID.CMD_PTZ_GET_POS:
                        break;
                    case VNPE_COMMAND_ID.CMD_PTZ_SET_POS:
                        break;
                }

                // Every header packet that got past the command-50 check is traced, whether or not
                // a case matched it. An undefined command, sub-command or response value prints as
                // its number.
                SolralixDebug.WriteLine(String.Format("*** OnRes.MCS :\t cmd = {0}, sub_cmd = {1}, res = {2}, len = {3} ***", ((VNPE_COMMAND_ID)header.command).ToString(), ((VNPE_SUB_COMMAND_ID)header.command_sub).ToString(), ((VNPE_RESPONSE_CODE)header.rescode).ToString(), header.length));
            }
        }
        #endregion
    }
}
