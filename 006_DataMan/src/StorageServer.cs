/*
 * Manages one storage server through a control session and two media sessions, one for live video
 * and one for search backup. Connect starts only the control session. When it reports
 * MediaInfo_OK, the handler configures and connects the live session with the negotiated protocol
 * and reconnects the backup session over UDP in search mode. A one-shot timer started when the
 * live session connects disconnects everything unless MediaLink_OK arrives within 15 seconds.
 * IsConnected needs both the control and live flags, and every RequestXml overload is dropped
 * silently until then. Media open and close responses for multicast streams join or leave the
 * group on the live session.
 */
using System.Threading;
using System.Net;

using DataMan.EventArgs;
using DataMan.Enumerations;
using DataMan.Structs;

namespace DataMan
{
	internal sealed class StorageServer : Server
	{
		private StorageControlSession _controlSession;
		private StorageMediaSession _mediaSession;	// live
		private StorageMediaSession _backupSession;	// search backup image
		/// <summary>
		/// Media port used by both media sessions. Connect replaces it, while _multicastPort keeps
		/// the constructor value.
		/// </summary>
		public int _mediaPort;
		public int _multicastPort;
		/// <summary>
		/// Records the protocol from the last MediaInfo_OK. The TCP fallback there changes only the
		/// control session's LiveMediaProtocol, not this field.
		/// </summary>
		public byte _mediaProtocol;

		/// <summary>
		/// Set only by the response handlers below and cleared at the start of Connect and
		/// Disconnect.
		/// </summary>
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
		/// True only when both the control and live media sessions report connected. The backup
		/// session is not considered.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				if (IsConnectedControlSession)
					if (IsConnectedMediaSession)
						return true;
				return false;
			}
		}

		/// <summary>
		/// Returns 0 when there is no control session, as the two protocol getters below do.
		/// </summary>
		public uint ControlSessionID
		{
			get
			{
				if (_controlSession == null)
					return 0;
				return _controlSession.SessionID;
			}
		}

		public byte LiveMediaProtocol
		{
			get
			{
				if (_controlSession == null)
					return 0;
				return _controlSession.LiveMediaProtocol;
			}
		}

		public byte SearchMediaProtocol
		{
			get
			{
				if (_controlSession == null)
					return 0;
				return _controlSession.SearchMediaProtocol;
			}
		}

		/// <summary>
		/// Created with no due time, so it does not fire until OnResponseFromMediaSession arms it.
		/// </summary>
		private Timer timer = null;

		/// <summary>
		/// The three sessions are created once and reused by every later Connect. Both media
		/// sessions share the address, media port and the OnVideo and OnAudio handlers, so frames
		/// from either reach the same sinks.
		/// </summary>
		public StorageServer(uint serverID, string address, int controlPort, int mediaPort, int multicastPort, string userID, string password, VNPE_MODE clientMode, int allowReconnect)
			: base(serverID)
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
		/// Only the control session is started here. The media sessions are connected later by the
		/// MediaInfo_OK response.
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
		/// Flags are cleared first, so IsConnected turns false at once. The control session is
		/// asked to disconnect, while both media sessions are disconnected directly.
		/// </summary>
		public override void Disconnect()
		{
			IsConnectedControlSession = false;
			IsConnectedMediaSession = false;
			IsConnectedBackupSession = false;
			
			if (_controlSession != null)
			{
				_controlSession.RequestDisconnect();
			}
			if (_mediaSession != null)
			{
				_mediaSession.Disconnect();
			}
			if (_backupSession != null)
			{
				_backupSession.Disconnect();
			}
		}

		/// <summary>
		/// Each RequestXml overload forwards only while IsConnected holds. Otherwise nothing is
		/// sent and no error is raised.
		/// </summary>
		public void RequestXml(VNPE_COMMAND_ID cmdID, ushort seq)
		{
			if (IsConnected)
				_controlSession.RequestXml(cmdID, seq);
		}

		public void RequestXml(VNPE_COMMAND_ID cmdID, byte vnpe_sub_command_id, ushort seq)
		{
			if (IsConnected)
				_controlSession.RequestXml(cmdID, vnpe_sub_command_id, seq);
		}

		public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, ushort seq)
		{
			if (IsConnected)
				_controlSession.RequestXml(cmdID, subCmdID, seq);
		}
		public void RequestXml(VNPE_COMMAND_ID cmdID, byte[] body, ushort seq)
		{
			if (IsConnected)
				_controlSession.RequestXml(cmdID, body, seq);
		}

		public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, byte[] body, ushort seq)
		{
			if (IsConnected)
				_controlSession.RequestXml(cmdID, subCmdID, body, seq);
		}

		public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SEARCH_SUBCMD subCmdID, byte[] body, ushort seq)
		{
			if (IsConnected)
				_controlSession.RequestXml(cmdID, subCmdID, body, seq);
		}

		public void RequestXml(VNPE_COMMAND_ID cmdID, byte[] body, byte[] data, ushort seq)
		{
			if (IsConnected)
				_controlSession.RequestXml(cmdID, body, data, seq);
		}
		public void RequestXml(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, byte[] body, byte[] data, ushort seq)
		{
			if (IsConnected)
				_controlSession.RequestXml(cmdID, subCmdID, body, data, seq);
		}

		public override void OnEvent(DeviceEventArgs e)
		{
			switch (e.EventCode)
			{
				case EventCode.MediaInfoChangeEvent:
					VNP_MEDIA_INFO mediaInfo = e.Data as VNP_MEDIA_INFO;
					break;
			}
			// Every event reaches the base handler, whatever the switch matched.
			base.OnEvent(e);
		}

		private void OnResponseFromControlSession(DeviceEventArgs e)
		{
			switch (e.ResponseCode)
			{
				case ResponseCode.Connect_OK:
				case ResponseCode.Authenticate_OK:
					// Either Connect_OK or Authenticate_OK marks the control session connected
					// before the base handler sees the response.
					IsConnectedControlSession = true;
					base.OnResponse(e);
					break;

				case ResponseCode.Connect_Failed:
				case ResponseCode.Authenticate_Failed:
				case ResponseCode.Disconnect_OK:
					IsConnectedControlSession = false;
					base.OnResponse(e);
					break;

				// The live session inherits the control session's address and session ID, the
				// media port and the protocol from the server's media info.
				case ResponseCode.MediaInfo_OK:
					VNP_MEDIA_INFO mediaInfo = e.Data as VNP_MEDIA_INFO;

					_mediaSession.Address = _controlSession.Address;
					_mediaSession.Port = _mediaPort;
					_mediaSession.SessionID = _controlSession.SessionID;
					_mediaSession.MediaProtocol = mediaInfo.protocol;
					_mediaProtocol = mediaInfo.protocol;
					_mediaSession.MediaType = (byte)VNPE_MEDIATYPE.VNPE_MT_LIVE;
					_mediaSession.Connect();

					// Multicast falls back to TCP in two cases. With _multicastPort 0,
					// LiveMediaProtocol becomes TCP without trying. With port 5000 and a failed
					// StartMulticast, it also becomes TCP. The live session has already been
					// connected with the multicast protocol either way.
					if (mediaInfo.protocol == (byte)VNPE_MEDIAPROTOCOLTYPE.VNPE_MEDIAPROTOCOL_UDP_MULTICAST)
					{
						if (_multicastPort > 0)
						{
							if (_mediaSession.StartMulticast(_multicastPort))
							{
							}
							else
							{
								_controlSession.LiveMediaProtocol = (byte)VNPE_MEDIAPROTOCOLTYPE.VNPE_MEDIAPROTOCOL_TCP;
							}
						}
						else
						{
							_controlSession.LiveMediaProtocol = (byte)VNPE_MEDIAPROTOCOLTYPE.VNPE_MEDIAPROTOCOL_TCP;
						}
					}

					// The backup session is torn down and reconnected on every MediaInfo_OK. It
					// always uses UDP and search media type, whatever protocol the live session
					// got.
					if (_backupSession != null)
					{
						_backupSession.Disconnect();
						string address = _backupSession.Address;
						int port = _backupSession.Port;
						_backupSession.Address = _controlSession.Address;
						_backupSession.Port = _mediaPort;
						_backupSession.SessionID = _controlSession.SessionID;
						_backupSession.MediaProtocol = (byte)VNPE_MEDIAPROTOCOLTYPE.VNPE_MEDIAPROTOCOL_UDP;
						_backupSession.MediaType = (byte)VNPE_MEDIATYPE.VNPE_MT_SEARCH;
						_backupSession.Connect();
					}
					base.OnResponse(e);
					break;

				case ResponseCode.MediaOpen_OK:
				case ResponseCode.MediaClose_OK:
					InterfaceParams.MediaItem item = e.Data as InterfaceParams.MediaItem;
					// A nonzero multicast media ID marks a multicast stream. Opening joins its
					// group on the live session, and closing leaves it.
					if (item._multicastMediaID != 0)
					{
						if (e.ResponseCode == ResponseCode.MediaOpen_OK)
							_mediaSession.JoinMulticastGroup(new IPAddress(item._multicastAddress));
						else
							_mediaSession.DropMulticastGroup(new IPAddress(item._multicastAddress));
					}
					base.OnResponse(e);
					break;

				default:
					base.OnResponse(e);
					break;
			}
		}

		/// <summary>
		/// Responses from the live session. Connect_OK starts the 15000 ms one-shot timeout without
		/// telling the base handler. MediaLink_OK cancels the timer and only then marks the session
		/// connected. Authenticate_OK and unlisted codes go no further.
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
					base.OnResponse(e);
					break;

				case ResponseCode.MediaLink_OK:
					timer.Change(Timeout.Infinite, Timeout.Infinite);
					IsConnectedMediaSession = true;
					base.OnResponse(e);
					break;
				case ResponseCode.Authenticate_OK:
					break;
			}
		}

		/// <summary>
		/// Only connection failures and disconnects from the backup session reach the base handler.
		/// Its successful responses change no state.
		/// </summary>
		private void OnResponseFromBackupSession(DeviceEventArgs e)
		{
			switch (e.ResponseCode)
			{
				case ResponseCode.Connect_Failed:
				case ResponseCode.Authenticate_Failed:
				case ResponseCode.Disconnect_OK:
					base.OnResponse(e);
					break;
			}
		}

		/// <summary>
		/// Runs on a timer thread 15 seconds after the live session connects. If MediaLink_OK has
		/// not arrived by then, the whole server, control session included, is disconnected.
		/// </summary>
		private void OnTimer(object sender)
		{
			if (!IsConnectedMediaSession)
				Disconnect();
		}

		public void BeginReceiveSearchBackup()
		{
			if (_backupSession != null)
				_backupSession.BeginReceiveSearchBackup();
		}

		/// <summary>
		/// Audio is always sent through the live media session, never the backup session.
		/// </summary>
		public void StartAudioTransfer(byte[] oid)
		{
			_mediaSession.StartAudioTransfer(oid);
		}

		public void SendAudioFrame(byte[] frame)
		{
			_mediaSession.SendAudioFrame(frame);
		}
	}
}
