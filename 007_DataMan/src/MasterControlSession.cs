/*
 * Drives a client session over the MasterControl interface. The constructor attaches this class's
 * handlers to a TCPConnection. Connect opens the socket, and OnConnect answers a successful
 * connect by sending the login request. Each outgoing request is a VNP_CMD_HEADER tagged with the
 * MasterControl interface type and, after login, the current SessionID. An XML or raw byte body
 * may follow the header, and its size goes into header.length. Incoming packets reach OnResponse,
 * which dispatches by command id and, for some commands, by sub-command id to result handlers that
 * report to listeners through FireResponse.
 */
#define VERSION_1_0_3_1
#define BETA_VER_1_0_2
#define DDDOMEREAD
#define VERSION_1_0_5
#define RELEASE
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DataMan.Diagnostics;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using DataMan.Information;
using DataMan.Network;
using DataMan.Utility;

namespace DataMan
{
    #region MasterControlSession

    /// <summary>
    /// VNP MasterControl 프로토콜의 Session을 구현하는 클래스입니다.
    /// </summary>
    sealed partial class MasterControlSession : ControlSession
    {
        #region Properties

        /// <summary>
        /// Fixed at construction. Authenticate sends it as a single byte in the login request's
        /// mode attribute.
        /// </summary>
        public VNPE_MODE ClientMode
        {
            get;
            private set;
        }
        private object _thisLock = new object();
        /// <summary>
        /// Cached object list. The NTP update path in OnResponse looks up the VN_SYSTEM_NTP entry
        /// here, and ObjectList returns this same instance rather than a copy, so callers see later
        /// changes to it.
        /// </summary>
        private List<VNP_BASE_UNIT> _objList = new List<VNP_BASE_UNIT>();
        private List<VideoInfo> _videoInfoList = new List<VideoInfo>();
        private Dictionary<uint, List<uint>> authCamera = new Dictionary<uint, List<uint>>();

        public List<VNP_BASE_UNIT> ObjectList
        {
            get
            {
                return _objList;
            }
        }

        #endregion Properties

        #region Public Features

        #region Constructor

        /// <summary>
        /// MasterControlSession 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        public MasterControlSession(string address, int port, string userID, string password, VNPE_MODE clientMode)
            : base(address, port, userID, password)
        {
            this.ClientMode = clientMode;
            // A TCPConnection is created and the five callbacks attached only when no connection
            // exists yet. An existing connection is kept as is, and its handlers are not
            // registered a second time.
            if (_socketConnection == null)
            {
                _socketConnection = new TCPConnection();
                _socketConnection.Connect_Callback += new SocketConnection.SocketEventSink(OnConnect);
                _socketConnection.Disconnect_Callback += new SocketConnection.SocketEventSink(OnDisconnect);
                _socketConnection.Send_Callback += new SocketConnection.SocketEventSink(OnSend);
                _socketConnection.Response_Callback += new SocketConnection.SocketEventSink(OnResponse);
                _socketConnection.Event_Callback += new SocketConnection.SocketEventSink(OnEvent);
            }
        }

        #endregion Constructor

        #region Command

        /// <summary>
        /// 서버에 접속 요청하는 과정을 수행합니다.
        /// 완료되면 OnConnect함수가 호출됩니다.
        /// </summary>
        public void Connect()
        {
            // The connect runs asynchronously. Its outcome arrives through OnConnect, which fires
            // it to listeners and calls Authenticate on Connect_OK.
            string _ip = this.Address;
            _socketConnection.Connect(_ip, this.Port);
        }

        /// <summary>
        /// Builds a REQ_LOGIN XML document and sends it as the body of a CMD_LOGIN header.
        /// header.session is left at its default, unlike the later requests that carry SessionID.
        /// IsPassword only chooses whether is_password_encryption is sent as 1 or 0. The server's
        /// reply is routed by OnResponse to OnResultToAuthenticate.
        /// </summary>
        public void Authenticate(bool IsPassword = true)
        {
            XMLHelper request = new XMLHelper("REQ_LOGIN");
            request.SetAttribute("id", this.UserID);
            request.SetAttribute("password", Encrypt.EncryptString(this.Password));
            request.SetAttribute("ip_addr", Address);
            request.SetAttribute("mode", (byte)this.ClientMode);
            request.SetAttribute("com_majorversion", (byte)DataManInfo.com_majorversion);
            request.SetAttribute("com_minorversion", (byte)DataManInfo.com_minorversion);
            request.SetAttribute("is_password_encryption", IsPassword ? 1 : 0);
            // IsWriteLog is shared static state that Disconnect's REQ_LOGOUT also reads and
            // clears. Whichever of the two requests is built first after it is set is the only one
            // that asks for the log to be saved.
            request.SetAttribute("is_save_login_log", DataManInfo.IsWriteLog ? 1 : 0);
            request.PrintDocument();

            DataManInfo.IsWriteLog = false;  // 한번 저장했으면 서버에러로 인해 재접속하는 경우 로그를 저장하지 않음
            // header.length must equal the serialized body size so the receiver knows where this
            // message ends.
            byte[] body = request.XmlToArray();
            VNP_CMD_HEADER header = new VNP_CMD_HEADER();
            header.command = (byte)VNPE_COMMAND_ID.CMD_LOGIN;
            header.length = (uint)body.Length;
            header.reserved2 = (byte)VNPE_INTERFACE_TYPE.VNPE_MASTERCONTROL_IF;
            header.headerCRC = 1;
            // Header and body are queued together, and sending completes through the OnSend
            // callback.
            this._socketConnection.BeginSend<VNP_CMD_HEADER, byte[]>(header, body);
        }

        /// <summary>
        /// 서버에 재접속 요청하는 과정을 수행합니다.
        /// 완료되면 OnDisconnect함수가 호출됩니다.
        /// </summary>
        public void Reconnect()
        {
            // Only closes the socket, passing Description.Exception as the reason. Nothing in this
            // method connects again, and the disconnect outcome reaches listeners through
            // OnDisconnect.
            this._socketConnection.Disconnect(Description.Exception);
        }

        /// <summary>
        /// 서버에 로그아웃 요청하는 과정을 수행합니다.
        /// 완료되면 OnDisconnect함수가 호출됩니다.
        /// </summary>
        public void Disconnect()
        {
            // Unlike the login request, the REQ_LOGOUT header carries the current SessionID.
            XMLHelper request = new XMLHelper("REQ_LOGOUT");
            request.SetAttribute("is_save_login_log", DataManInfo.IsWriteLog ? 1 : 0);
            request.PrintDocument();

            DataManInfo.IsWriteLog = false;  // 한번 저장했으면 서버에러로 인해 재접속하는 경우 로그를 저장하지 않음

            byte[] body = request.XmlToArray();
            VNP_CMD_HEADER header = new VNP_CMD_HEADER();
            header.command = (byte)VNPE_COMMAND_ID.CMD_LOGOUT;
            header.length = (uint)body.Length;
            header.session = this.SessionID;
            header.reserved2 = (byte)VNPE_INTERFACE_TYPE.VNPE_MASTERCONTROL_IF;
            this._socketConnection.BeginSend<VNP_CMD_HEADER, byte[]>(header, body);
            this._socketConnection.Disconnect();
            // The timer is stopped here and again in OnDisconnect when the socket reports the
            // disconnect.
            KillTimer();
        }

        /// <summary>
        /// Request a packet to the server under VNP MasterControl protocol.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, ushort seq)
        {
            // Header-only request: length stays at its default, so no body follows. The response
            // handlers shown copy the reply header's sequence into Seq of their event args, which
            // lets callers pair replies with the seq they passed.
            VNP_CMD_HEADER request = new VNP_CMD_HEADER();
            request.command = (byte)cmdID;
            request.session = this.SessionID;
            request.sequence = seq;
            request.reserved2 = (byte)VNPE_INTERFACE_TYPE.VNPE_MASTERCONTROL_IF;
            this._socketConnection.BeginSend<VNP_CMD_HEADER>(request);
        }

        /// <summary>
        /// Same as the enum overload below but takes the sub-command as a raw byte, so values
        /// outside VNPE_SUB_COMMAND_ID can be sent.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, byte vnpe_sub_command_id, ushort seq)
        {
            VNP_CMD_HEADER request = new VNP_CMD_HEADER();
            request.command = (byte)cmdID;
            request.command_sub = vnpe_sub_command_id;
            request.session = this.SessionID;
            request.sequence = seq;
            request.reserved2 = (byte)VNPE_INTERFACE_TYPE.VNPE_MASTERCONTROL_IF;
            this._socketConnection.BeginSend<VNP_CMD_HEADER>(request);
        }

        /// <summary>
        /// Request a packet to the server under VNP MasterControl protocol.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, ushort seq)
        {
            VNP_CMD_HEADER request = new VNP_CMD_HEADER();
            request.command = (byte)cmdID;
            request.command_sub = (byte)subCmdID;
            request.session = this.SessionID;
            request.sequence = seq;
            request.reserved2 = (byte)VNPE_INTERFACE_TYPE.VNPE_MASTERCONTROL_IF;
            this._socketConnection.BeginSend<VNP_CMD_HEADER>(request);
        }

        /// <summary>
        /// Request a packet to the server under VNP MasterControl protocol.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, byte[] body, ushort seq)
        {
            // length is the body's byte count. A null body throws at body.Length before anything
            // is queued.
            VNP_CMD_HEADER request = new VNP_CMD_HEADER();
            request.command = (byte)cmdID;
            request.session = this.SessionID;
            request.sequence = seq;
            request.length = (uint)body.Length;
            request.reserved2 = (byte)VNPE_INTERFACE_TYPE.VNPE_MASTERCONTROL_IF;
            this._socketConnection.BeginSend<VNP_CMD_HEADER, byte[]>(request, body);
        }

        /// <summary>
        /// Request a packet to the server under VNP MasterControl protocol.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, byte[] body, ushort seq)
        {
            VNP_CMD_HEADER request = new VNP_CMD_HEADER();
            request.command = (byte)cmdID;
            request.command_sub = (byte)subCmdID;
            request.session = this.SessionID;
            request.sequence = seq;
            request.length = (uint)body.Length;
            request.reserved2 = (byte)VNPE_INTERFACE_TYPE.VNPE_MASTERCONTROL_IF;
            this._socketConnection.BeginSend<VNP_CMD_HEADER, byte[]>(request, body);
        }

        /// <summary>
        /// Request a packet to the server under VNP MasterControl protocol.
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, byte[] body, byte[] data, ushort seq)
        {
            // length covers both arrays. For example, a 40-byte body and 100 bytes of data give
            // length 140. Both arrays are passed to BeginSend after the header, in that order.
            VNP_CMD_HEADER request = new VNP_CMD_HEADER();
            request.command = (byte)cmdID;
            request.command_sub = (byte)subCmdID;
            request.session = this.SessionID;
            request.sequence = seq;
            request.length = (uint)(body.Length + data.Length);
            request.reserved2 = (byte)VNPE_INTERFACE_TYPE.VNPE_MASTERCONTROL_IF;
            this._socketConnection.BeginSend<VNP_CMD_HEADER, byte[]>(request, body, data);
        }

        #endregion Command

        #endregion Public Features

        #region Private Features

        #region Connection Event Handler

        /// <summary>
        /// The connect result is fired to listeners whatever it is. Login follows only on
        /// Connect_OK, so a failed connect never sends REQ_LOGIN.
        /// </summary>
        private void OnConnect(StateObject state)
        {
            this.FireResponse(state.EventArgs);

            if (state.EventArgs.ResponseCode == ResponseCode.Connect_OK)
                this.Authenticate(true);
        }

        /// <summary>
        /// Stops the timer first, then forwards the disconnect result to listeners.
        /// </summary>
        private void OnDisconnect(StateObject state)
        {
            KillTimer();
            this.FireResponse(state.EventArgs);
        }

        #endregion Connection Event Handler

        #region SocketConnection Callback

        /// <summary>
        /// 클라이언트에서 서버로 전송한 패킷이 메시지 큐를 통하여 정상적으로 전송된 후 호출되는 함수입니다.
        /// </summary>
        private void OnSend(StateObject state)
        {
            Packet<VNP_CMD_HEADER> _send = state.Packet as Packet<VNP_CMD_HEADER>;
            if (_send != null)
            {
                VNP_CMD_HEADER _sendHeader = _send.PacketHeader;
            }
        }

        /// <summary>
        /// 서버로부터 요청 결과 및 이벤트를 수신한 경우 호출되는 함수입니다.
        /// </summary>
        private void OnResponse(StateObject state)
        {
            // Packets that are not Packet<VNP_CMD_HEADER> are dropped with no event and no trace.
            Packet<VNP_CMD_HEADER> response = state.Packet as Packet<VNP_CMD_HEADER>;
            if (response == null)
                return;

            VNP_CMD_HEADER header = response.PacketHeader;

            // CMD_GET_IV_RULE responses leave here before dispatch. Unlike every other command,
            // they also skip the debug trace at the end of this method.
            switch (header.command)
            {
                case (byte)VNPE_COMMAND_ID.CMD_GET_IV_RULE:
                    return;
            };

            // Main dispatch on the command id. Most cases hand the whole packet to a result
            // handler, and some inspect command_sub first.
            switch ((VNPE_COMMAND_ID)header.command)
            {
                case VNPE_COMMAND_ID.CMD_LOGIN:
                    this.OnResultToAuthenticate(response);
                    break;

                case VNPE_COMMAND_ID.CMD_LOGOUT:
                    this.OnResultToDisconnect(response);
                    break;

                // Only three sub-commands are routed. A CMD_GET_OBJECT reply with any other
                // sub-command fires nothing and is only traced.
                case VNPE_COMMAND_ID.CMD_GET_OBJECT:
                    switch ((VNPE_SUB_COMMAND_ID)header.command_sub)
                    {
                        case VNPE_SUB_COMMAND_ID.CMD_SUB_ALL_OBJ_LIST:
                            this.OnResultToRequestObjectList(response);
                            break;
                        case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DISK_ALLOC:
                            this.OnResultToRequestDiskInfoList(response);
                            break;
                        case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_REC_EXP_HOUR:
                            this.OnRequestRecAbleInfoList(response);
                            break;
                    }
                    break;

                // Storage-server and encoder-server scans have separate handlers. Other
                // sub-commands are ignored.
                case VNPE_COMMAND_ID.CMD_AUTO_SCAN:
                    if (header.command_sub == (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_STORAGE_SERVER)
                        this.OnResultToRequestStorageServerAutoScan(response);
                    else if (header.command_sub == (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_ENCODER_SERVER)
                        this.OnResultToRequestDeviceAutoScan(response);
                    break;

                // Only the encoder-server sub-command has a handler here.
                case VNPE_COMMAND_ID.CMD_IP_INSTALL:
                    if (header.command_sub == (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_ENCODER_SERVER)
                        this.OnResultToRequestDeviceIpInstall(response);
                    break;

                case VNPE_COMMAND_ID.CMD_CONFIG_IMPORT:
                    this.OnResultToRequestConfigImport(response);
                    break;

                case VNPE_COMMAND_ID.CMD_CONFIG_EXPORT:
                    this.OnResultToRequestConfigExport(response);
                    break;

                case VNPE_COMMAND_ID.CMD_SYSTEM_INIT:
                    this.OnResultToRequestSystemInitialization(response);
                    break;

                case VNPE_COMMAND_ID.CMD_LOG_SEARCH:
                    this.OnResultToRequestLogSearch(response);
                    break;

                case VNPE_COMMAND_ID.CMD_GET_INTERNET_TIME:
                    this.OnResultToRequestInternetTime(response);
                    break;

                case VNPE_COMMAND_ID.CMD_ADD_OBJECT:
                    this.OnResultToCreateObject(response);
                    break;

                case VNPE_COMMAND_ID.CMD_DELETE_OBJECT:
                    this.OnResultToDeleteObject(response);
                    break;

                // Object updates branch again on sub-command. Video settings, schedule or disk
                // changes, and NTP have their own paths, and every other sub-command falls to the
                // default handler.
                case VNPE_COMMAND_ID.CMD_UPDATE_OBJECT:
                    {
                        switch ((VNPE_SUB_COMMAND_ID)header.command_sub)
                        {
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_VIDEO_INFO:
                                this.OnResultToChangeVideoSettings(response);
                                break;
                            // Schedule and disk-change updates share one handler.
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_SCHEDULE:
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_DISK_CHANGED:
                                    this.OnResultToChangeObject_NoDisk(response);
                                    break;
                            // NTP updates are handled inline. Success and network-failure replies
                            // both carry object data, and any other response code fires nothing.
                            case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_NTP:
                                if ((VNPE_RESPONSE_CODE)header.rescode == VNPE_RESPONSE_CODE.RES_SUCCESS)
                                {
                                    List<VNP_BASE_UNIT> _tObjList = new List<VNP_BASE_UNIT>();
                                    List<VideoInfo> _tUnitList = new List<VideoInfo>();

                                    // The body starts right after the fixed-size header, so the
                                    // offset is the marshalled header size and the length is the
                                    // rest of the stream. For example, with a 24-byte header and a
                                    // 100-byte stream, 76 bytes are parsed.
                                    ParseList(ref _tObjList, ref _tUnitList, response.PacketStream,
                                        Marshal.SizeOf(typeof(VNP_CMD_HEADER)), response.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                                    // An empty parse result fires no event even though the reply
                                    // was a success.
                                    if(_tObjList.Count > 0)
                                    {
                                        // The parsed NTP object takes server_status from the
                                        // cached VN_SYSTEM_NTP object before the cache is updated.
                                        // The status already held in _objList is kept instead of
                                        // the one in the reply.
                                        VNP_NTP _base = _tObjList[0] as VNP_NTP;
                                        VNP_NTP _find = ObjectByteArrayConverter.Find(_objList, obj=> (obj).type == (uint)VNPE_OBJECT_TYPE.VN_SYSTEM_NTP )as VNP_NTP;
                                        _base.server_status = _find.server_status;

                                        // Merges the parsed objects into the cache, passing the
                                        // sub-command along. The listeners fired next therefore
                                        // see an updated ObjectList.
                                        UpdateObjectList(_tObjList, _tUnitList, header.command_sub);
                                        // Listeners get the parsed list itself as Data, not the
                                        // cached copy.
                                        FireResponse(new DeviceEventArgs()
                                        {
                                            Seq = header.sequence, ResponseCode = ResponseCode.ChangeObject_OK,
                                            Data = _tObjList
                                        });
                                    }
                                }
                                    
                                else if((VNPE_RESPONSE_CODE)header.rescode == VNPE_RESPONSE_CODE.RES_FAIL_NETWORK)
                                {
                                    // Mirrors the success branch: the cache is still updated and
                                    // server_status carried over. Listeners get
                                    // ChangeObject_Failed with NetworkError instead of
                                    // ChangeObject_OK.
                                    List<VNP_BASE_UNIT> _tObjList = new List<VNP_BASE_UNIT>();
                                    List<VideoInfo> _tUnitList = new List<VideoInfo>();

                                    ParseList(ref _tObjList, ref _tUnitList, response.PacketStream,
                                        Marshal.SizeOf(typeof(VNP_CMD_HEADER)), response.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                                    if (_tObjList.Count > 0)
                                    {
                                        VNP_NTP _base = _tObjList[0] as VNP_NTP;
                                        VNP_NTP _find = ObjectByteArrayConverter.Find(_objList, obj => (obj).type == (uint)VNPE_OBJECT_TYPE.VN_SYSTEM_NTP) as VNP_NTP;
                                        _base.server_status = _find.server_status;

                                        UpdateObjectList(_tObjList, _tUnitList, header.command_sub);
                                        FireResponse(new DeviceEventArgs()
                                        {
                                            Seq = header.sequence,
                                            ResponseCode = ResponseCode.ChangeObject_Failed,
                                            Description = Description.NetworkError,
                                            Data = _tObjList
                                        });
                                    }
                                }

                                break;

                            default:
                                // Any other update sub-command goes to the general change handler.
                                this.OnResultToChangeObject(response);
                                break;
                        }
                        break;
                    }

                case VNPE_COMMAND_ID.CMD_DDNS_TEST:
                    this.OnResultToTestDDNS(response);
                    break;

                case VNPE_COMMAND_ID.CMD_BACKUP_FTP_TEST:
                    this.OnResultToTestFTPBackup(response);
                    break;

                case VNPE_COMMAND_ID.CMD_BACKUP_CALCULATE:
                    this.OnResultToCalculateManualBackupSize(response);
                    break;

                case VNPE_COMMAND_ID.CMD_BACKUP_MANUAL:
                    this.OnResultToRequestManualBackup(response);
                    break;

                case VNPE_COMMAND_ID.CMD_BACKUP_CANCEL:
                    this.OnResultToCancelManualBackup(response);
                    break;

                case VNPE_COMMAND_ID.CMD_DELETE_RECORD_DATA:
                    this.OnResultToDeleteRecordingFiles(response);
                    break;

                case VNPE_COMMAND_ID.CMD_AUTO_DISK_DIST:
                    this.OnResultToRequestAutoDiskDistribution(response);
                    break;

                case VNPE_COMMAND_ID.CMD_DEVICE_CONNECT:
                    this.OnResultToRequestDeviceConnection(response);
                    break;

                // Connect and reconnect replies share one handler, which cannot tell them apart by
                // this dispatch alone.
                case VNPE_COMMAND_ID.CMD_DEVICE_RECONNECT:
                    this.OnResultToRequestDeviceConnection(response);
                    break;

                // Replies to this run of commands, through CMD_HEARTBEAT and CMD_GET_IV_RULE
                // below, reach no handler and fire no event. They are only traced at the end.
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

                case VNPE_COMMAND_ID.CMD_EMAIL_TEST:
                    OnResultToTestEmail(response);
                    break;

                case VNPE_COMMAND_ID.CMD_WINDOWS_LOGON:
                    OnResultToRequestWindowsLogon(response);
                    break;

                case VNPE_COMMAND_ID.CMD_LOG_DELETE:
                    OnResultToDeleteLogSearchResults(response);
                    break;

                case VNPE_COMMAND_ID.CMD_HEARTBEAT:
                    break;

                case VNPE_COMMAND_ID.CMD_GET_IV_RULE:
                    break;

                // Start and stop of the NTP service share one result handler.
                case VNPE_COMMAND_ID.CMD_NTP_SERVER_START:
                case VNPE_COMMAND_ID.CMD_NTP_SERVER_STOP:
                    OnResultNtpService(response);
                    break;

                case VNPE_COMMAND_ID.CMD_DEVICE_POWER_RESTART:
                    // The copied body is bounded both by header.length and by the bytes actually
                    // received past the header. available is the smaller of PacketStreamLength and
                    // the array length, minus the header size, floored at 0. For example, with a
                    // 24-byte header, a stream length of 60 and header.length 50: available is 36,
                    // so 36 bytes are copied.
                    int headerSize = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                    int available = Math.Max(0, Math.Min(response.PacketStreamLength, response.PacketStream.Length) - headerSize);
                    int bodyLength = header.length > (uint)available ? available : (int)header.length;
                    byte[] body = new byte[bodyLength];
                    System.Array.Copy(response.PacketStream, headerSize, body, 0, body.Length);
                    // Any response code other than RES_SUCCESS is reported as
                    // Device_Power_Restart_Failed. The raw body goes out as Data either way.
                    DeviceEventArgs _eventArgs = new DeviceEventArgs()
                    {
                        Seq = header.sequence,
                        ResponseCode = ((VNPE_RESPONSE_CODE)header.rescode == VNPE_RESPONSE_CODE.RES_SUCCESS ? ResponseCode.Device_Power_Restart_OK : ResponseCode.Device_Power_Restart_Failed),
                        Data = body
                    };

                    FireResponse(_eventArgs);
                    break;

                // PTZ, area zoom, panorama, setup-auth return and external-control replies reach
                // no handler here and fire no event.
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
                // Time-zone and both setup-auth queries share the OnRssultMyself handler.
                case VNPE_COMMAND_ID.CMD_GET_TIMEZONE_INFO:
                case VNPE_COMMAND_ID.CMD_GET_SETUP_AUTH:
                case VNPE_COMMAND_ID.CMD_GET_ABS_SETUP_AUTH:
                    OnRssultMyself(response);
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

            // Traces every reply that got past the CMD_GET_IV_RULE early return, including
            // unhandled ones. Enum ToString prints the plain number when a byte matches no enum
            // member.
            SolralixDebug.WriteLine(string.Format("*** OnRes.MCS :\t cmd = {0}, sub_cmd = {1}, res = {2}, len = {3} ***",
                ((VNPE_COMMAND_ID)header.command).ToString(),
                ((VNPE_SUB_COMMAND_ID)header.command_sub).ToString(),
                ((VNPE_RESPONSE_CODE)header.rescode).ToString(),
                header.length));
        }

        #endregion SocketConnection Callback
                
        #endregion Private Features
    }

    #endregion MasterControlSession
}
