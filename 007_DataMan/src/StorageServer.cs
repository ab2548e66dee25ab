/*
 * Ties a storage server's control session to two media sessions, one for live media and one for
 * backup data, and passes their responses on to OnResponse. Connect only asks the control session
 * to connect. When the control session answers MediaInfo_OK, the live session is configured from
 * it and connected, and the backup session is reconnected over TCP. The live session's Connect_OK
 * starts a 15-second timer that MediaLink_OK stops; if the timer fires first, OnTimer calls
 * Disconnect. IsConnected gates every RequestXml overload and needs both the control flag and the
 * live-media flag.
 */
using System;
using System.Threading;
using System.Net;
using DataMan.EventArgs;
using DataMan.Structs;
using DataMan.Enumerations;
using DataMan.Utility;

namespace DataMan
{
    internal sealed class StorageServer : Server
    {
        private StorageControlSession _controlSession = null;
        /// <summary>
        /// _mediaSession carries live video, live audio and intercom audio, while _backupSession
        /// receives backup data on the same media port. Both feed OnVideo and OnAudio.
        /// </summary>
        private StorageMediaSession _mediaSession = null;
        private StorageMediaSession _backupSession = null;

        /// <summary>
        /// Kept apart from the control session so that MediaInfo_OK can point both media sessions
        /// at this port; Connect replaces it.
        /// </summary>
        public int _mediaPort;
        public int _multicastPort;
        /// <summary>
        /// Holds the protocol last reported in MediaInfo_OK, even when the live protocol is
        /// afterwards switched to unicast.
        /// </summary>
        public byte _mediaProtocol;

        /// <summary>
        /// Created without a due time, so it stays idle until the live session reports Connect_OK.
        /// </summary>
        Timer timer;
        
        private bool IsConnectedControlSession { get; set; }
        private bool IsConnectedMediaSession { get; set; }
        private bool IsConnectedBackupSession { get; set; }

        public override string UserID
        {
            get { return _controlSession.UserID; }
            set { _controlSession.UserID = value; }
        }

        public override string Password
        {
            get { return _controlSession.Password; }
            set { _controlSession.Password = value; }
        }

        /// <summary>
        /// The backup session plays no part here, so requests can go out while backup data is still
        /// unavailable.
        /// </summary>
        public bool IsConnected
        {
            get 
            {
                if (IsConnectedControlSession && IsConnectedMediaSession) return true;
                else return false;
            } 
        }

        /// <summary>
        /// Returns 0 when no control session exists. MediaInfo_OK copies this id into both media
        /// sessions.
        /// </summary>
        public uint ControlSessionID
        {
            get
            {
                if (_controlSession == null) return 0;
                else return _controlSession.SessionID;
            }
        }

        public byte LiveMediaProtocol
        {
            get
            {
                if (_controlSession == null) return 0;
                else return _controlSession.LiveMediaProtocol;
            }
        }

        public byte SearchMediaProtocol
        {
            get
            {
                if (_controlSession == null) return 0;
                else return _controlSession.SearchMediaProtocol;
            }
        }

        /// <summary>
        /// All three sessions share the address, both media sessions start on mediaPort, and the
        /// timer is created stopped.
        /// </summary>
        public StorageServer(uint serverID, string address, int controlPort, int mediaPort, int multicastPort, string userID, string password, VNPE_MODE clientMode, int allowReconnect) : base(serverID)
        {
            IsConnectedControlSession = false;
            IsConnectedMediaSession = false;
            IsConnectedBackupSession = false;

            if (_controlSession == null)
            {
                _controlSession = new StorageControlSession(address, controlPort, userID, password, clientMode);
                _controlSession.Event += new ControlSession.DeviceEventSink(OnEvent);
                _controlSession.Response += new ControlSession.DeviceEventSink(OnResponseFromControlSession);
            }

            if (_mediaSession == null)
            {
                _mediaSession = new StorageMediaSession(address, mediaPort);
                _mediaSession.Response += new MediaSession.DeviceEventSink(OnResponseFromMediaSession);
                _mediaSession.Video += new MediaSession.MediaEventSink(OnVideo);
                _mediaSession.Audio += new MediaSession.MediaEventSink(OnAudio);
            }

            if (_backupSession == null)
            {
                _backupSession = new StorageMediaSession(address, mediaPort);
                _backupSession.Response += new MediaSession.DeviceEventSink(OnResponseFromBackupSession);
                _backupSession.Video += new MediaSession.MediaEventSink(OnVideo);
                _backupSession.Audio += new MediaSession.MediaEventSink(OnAudio);
            }

            _mediaPort = mediaPort;
            _multicastPort = multicastPort;
            _allowReconnect = allowReconnect;

            timer = new Timer(new TimerCallback(OnTimer));
        }

        /// <summary>
        /// Only the control session connects here; the media sessions wait for MediaInfo_OK. The
        /// address, port and credentials given here replace those given to the constructor.
        /// </summary>
        public override void Connect(string address, int controlPort, int mediaPort, string userID, string password)
        {
            IsConnectedControlSession = false;
            IsConnectedMediaSession = false;
            IsConnectedBackupSession = false;

            _mediaPort = mediaPort;
            _controlSession.Address = address;
            _controlSession.Port = controlPort;
            _controlSession.UserID = userID;
            _controlSession.Password = password;

            _controlSession.RequestConnect();
        }
        
        /// <summary>
        /// The timer is stopped first, so the timeout check is not left running against sessions
        /// that are being closed.
        /// </summary>
        public override void Disconnect()
        {
            timer.Change(Timeout.Infinite, Timeout.Infinite);

            IsConnectedControlSession = false;
            IsConnectedMediaSession = false;
            IsConnectedBackupSession = false;

            if (_controlSession != null)
                _controlSession.RequestDisconnect();

            if (_mediaSession != null)
                _mediaSession.Disconnect();

            if (_backupSession != null)
                _backupSession.Disconnect();
        }

        #region RequestXml methods
        /// <summary>
        /// Only request for Storage server
        /// </summary>
        public void RequestXml(VNPE_COMMAND_ID cmdID, UInt16 seq)
        {
            if (IsConnected) _controlSession.RequestXml(cmdID, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, byte vnpe_sub_command_id, UInt16 seq)
        {
            if (IsConnected) _controlSession.RequestXml(cmdID, vnpe_sub_command_id, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, UInt16 seq)
        {
            if (IsConnected) _controlSession.RequestXml(cmdID, subCmdID, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, byte[] body, UInt16 seq)
        {
            if (IsConnected) _controlSession.RequestXml(cmdID, body, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, byte[] body, UInt16 seq)
        {
            if (IsConnected) _controlSession.RequestXml(cmdID, subCmdID, body, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SEARCH_SUBCMD subCmdID, byte[] body, UInt16 seq)
        {
            if (IsConnected) _controlSession.RequestXml(cmdID, subCmdID, body, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, byte[] body, byte[] data, UInt16 seq)
        {
            if (IsConnected) _controlSession.RequestXml(cmdID, body, data, seq);
        }
        public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, byte[] body, byte[] data, UInt16 seq)
        {
            if (IsConnected) _controlSession.RequestXml(cmdID, subCmdID, body, data, seq);
        }
        #endregion RequestXml methods
        
        #region Event handlers
        public override void OnEvent(DeviceEventArgs e)
        {
            base.OnEvent(e);
        }

        /// <summary>
        /// Connect and authenticate results set the control flag before being forwarded. The
        /// media-related codes below also act on the media sessions before forwarding.
        /// </summary>
        private void OnResponseFromControlSession(DeviceEventArgs e)
        {            
            switch (e.ResponseCode)
            {
                case ResponseCode.Connect_OK:
                case ResponseCode.Authenticate_OK:
                    IsConnectedControlSession = true;
                    OnResponse(e);
                    break;

                case ResponseCode.Connect_Failed:
                case ResponseCode.Authenticate_Failed:
                case ResponseCode.Disconnect_OK:
                    IsConnectedControlSession = false;
                    OnResponse(e);
                    break;

                case ResponseCode.MediaInfo_OK:
                    VNP_MEDIA_INFO vnpMediaInfo = e.Data as VNP_MEDIA_INFO;
                    // The live session takes the control session's address and session id, the
                    // stored media port and the protocol sent in the media info, and connects as a
                    // live-media link.
                    _mediaSession.Address = _controlSession.Address;
                    _mediaSession.Port = _mediaPort;
                    _mediaSession.SessionID = _controlSession.SessionID;
                    _mediaSession.MediaProtocol = vnpMediaInfo.protocol;
                    _mediaProtocol = vnpMediaInfo.protocol;
                    _mediaSession.MediaType = (byte)MediaType.VN_MEDIA_LIVE;
                    _mediaSession.Connect();

                    // When multicast is offered, it is used only if a positive multicast port is
                    // set and StartMulticast succeeds; otherwise the control session's live
                    // protocol is set to unicast. Example: with _multicastPort 0, the protocol
                    // goes straight to unicast and StartMulticast is not tried.
                    if (vnpMediaInfo.protocol == (byte)MediaProtocol.VN_MEDIA_PROTOCOL_MULTICAST)
                    {
                        if (_multicastPort > 0)
                        {
                            if (!_mediaSession.StartMulticast(_multicastPort))
                            {
                                _controlSession.LiveMediaProtocol = (byte)MediaProtocol.VN_MEDIA_PROTOCOL_UNICAST;
                            }
                        }
                        else
                        {
                            _controlSession.LiveMediaProtocol = (byte)MediaProtocol.VN_MEDIA_PROTOCOL_UNICAST;
                        }                        
                    }

                    // For backup data receiver
                    if (_backupSession != null)
                    {
                        // The backup session is closed before being pointed at the control
                        // session's address and id. It always uses TCP with the backup media type.
                        _backupSession.Disconnect();

                        string address = _backupSession.Address;
                        int port = _backupSession.Port;

                        _backupSession.Address = _controlSession.Address;
                        _backupSession.Port = _mediaPort;
                        _backupSession.SessionID = _controlSession.SessionID;
                        _backupSession.MediaProtocol = (byte)MediaProtocol.VN_MEDIA_PROTOCOL_TCP;
                        _backupSession.MediaType = (byte)MediaType.VN_MEDIA_BACKUP;

                        _backupSession.Connect();
                    }

                    OnResponse(e);
                    break;

                case ResponseCode.MediaOpen_OK:
                case ResponseCode.MediaClose_OK:
                    global::DataMan.InterfaceParams.MediaItem item = e.Data as global::DataMan.InterfaceParams.MediaItem;
                    // A nonzero _multicastMediaID marks a multicast stream: opening it joins the
                    // group at _multicastAddress and closing it leaves that group.
                    if (item._multicastMediaID != 0)
                    {
                        if (e.ResponseCode == ResponseCode.MediaOpen_OK)
                            _mediaSession.JoinMulticastGroup(new IPAddress(item._multicastAddress));
                        else
                            _mediaSession.DropMulticastGroup(new IPAddress(item._multicastAddress));
                    }
                    OnResponse(e);
                    break;

                default:
                    OnResponse(e);
                    break;
            }
        }

        /// <summary>
        /// Only the live session's results reach here. Connect_OK is not forwarded; it starts the
        /// 15-second wait for MediaLink_OK, and only MediaLink_OK marks the media side connected.
        /// Codes without a case are dropped.
        /// </summary>
        private void OnResponseFromMediaSession(DeviceEventArgs e)
        {
            switch (e.ResponseCode)
            {
                case ResponseCode.Connect_OK:
                    timer.Change(15000, Timeout.Infinite);
                    break;

                case ResponseCode.Connect_Failed:
                case ResponseCode.Authenticate_Failed:
                case ResponseCode.Disconnect_OK:
                    IsConnectedMediaSession = false;
                    OnResponse(e);
                    break;

                case ResponseCode.Authenticate_OK:
                    break;

                case ResponseCode.MediaLink_OK:
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    IsConnectedMediaSession = true;
                    OnResponse(e);
                    break;

            }
        }

        /// <summary>
        /// The backup session forwards only failures and Disconnect_OK. Its success codes are
        /// swallowed and never change IsConnected.
        /// </summary>
        private void OnResponseFromBackupSession(DeviceEventArgs e)
        {
            switch (e.ResponseCode)
            {
                case ResponseCode.Connect_OK:
                    break;

                case ResponseCode.Connect_Failed:
                    OnResponse(e);
                    break;

                case ResponseCode.Authenticate_OK:
                    break;

                case ResponseCode.Authenticate_Failed:
                    OnResponse(e);
                    break;

                case ResponseCode.Disconnect_OK:
                    OnResponse(e);
                    break;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread 15 seconds after the live Connect_OK. If MediaLink_OK has
        /// not arrived by then, the whole server is disconnected, control session included.
        /// </summary>
        private void OnTimer(object sender)
        {
            if (IsConnectedMediaSession == false)
            {
                Disconnect();
            }
        }
        #endregion Event handlers
        
        /// <summary>
        /// Backup data is received on _backupSession, which MediaInfo_OK connects.
        /// </summary>
        public void BeginReceiveSearchBackup()
        {
            if (_backupSession != null)
                _backupSession.BeginReceiveSearchBackup();
        }

        #region  Intercom
        /// <summary>
        /// Intercom audio goes out over the live media session, not over the control session.
        /// </summary>
        public void StartAudioTransfer(byte[] oid)
        {
            _mediaSession.StartAudioTransfer(oid);
        }

        public void SendAudioFrame(byte[] frame)
        {
            _mediaSession.SendAudioFrame(frame);
        }
        #endregion Intercom
    }
}
