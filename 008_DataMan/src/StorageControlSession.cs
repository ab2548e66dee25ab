/*
 * Runs a client control session with a recording or streaming server over a binary
 * request/response protocol. Each public request method fills a VNP_CMD_HEADER with the command,
 * payload length, SessionID and a sequence number, fills a request struct, and hands both to the
 * TCP connection's BeginSend. Replies come back through OnResponse, which picks a result handler
 * from the header's command (and sub-command for searches); the handler parses the payload after
 * the header and raises a DeviceEventArgs through FireResponse. Server-pushed notifications go
 * through OnEvent and FireEvent instead. The session starts with Connect, which leads to
 * Authenticate once the socket connects; a successful login stores SessionID, starts the heartbeat
 * timer and asks for media info, so every later request depends on that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;

using DataMan.Diagnostics;
using DataMan.EventArgs;
using DataMan.InterfaceParams;
using DataMan.Network;
using DataMan.Utility;
using DataManStructs;
using DataMan.Information;

namespace DataMan
{	
	/// <summary>
	/// Builds on ControlSession, which supplies SessionID, Seq, Port, UserID, Password, the shared
	/// _socketConnection and the FireResponse, FireEvent, SetTimer and KillTimer members used
	/// throughout. Requests are fire-and-forget: no method here waits for its reply. A caller
	/// matches a result to its request by the Seq value echoed in the fired event.
	/// </summary>
	class StorageControlSession : ControlSession
	{
		#region Private Methods & Properties
		/// <summary>
		/// Counter that supplies the low 16 bits of each media ID built in RequestMediaOpen. It is
		/// incremented before use, so the first ID ends in 1. Being UInt16, it wraps from 65535
		/// back to 0 in an unchecked context.
		/// </summary>
		private UInt16 _mediaCount = 0;
		/// <summary>
		/// Names of export files requested but not yet answered. RequestConfigExport adds a name
		/// and the export result handler removes it. A successful reply is written to disk only if
		/// its name is still in the list, so each request's file is written at most once. All
		/// access is under a lock on the list itself.
		/// </summary>
		private readonly List<String> _pendingExportFiles = new List<String>();
		#endregion
		#region Protected Methods
		#endregion
		#region Public Properties
		/// <summary>
		/// Login mode, set once in the constructor and sent in the login request built by
		/// Authenticate.
		/// </summary>
		public Byte ClientMode { get; private set; }
		/// <summary>
		/// Transport for live streams, used by media open and close when mediaType is 1.
		/// OnResultToRequestMediaInfo overwrites it once the server reports its protocol.
		/// </summary>
		public Byte LiveMediaProtocol { get; set; }
		/// <summary>
		/// Transport for every mediaType other than 1. When the server reports multicast,
		/// OnResultToRequestMediaInfo sets this to UDP while the live protocol stays multicast.
		/// </summary>
		public Byte SearchMediaProtocol { get; set; }
		public Boolean IsConnected { get; set; }
		#endregion
		#region Constructor
		/// <summary>
		/// Creates the session and, only if the base constructor left no connection, creates a
		/// TCPConnection and wires all five of its callbacks to this class. Connect and every
		/// request method use _socketConnection without checking it for null.
		/// </summary>
		public StorageControlSession(String address, Int32 port, String userID, String password, Byte clientMode)
			: base(address, port, userID, password)
		{
			// Address is set again here because Connect and Authenticate both read it.
			Address = address;
			ClientMode = clientMode;

			// Callbacks are attached only to a connection created here. A connection supplied by
			// the base class would not route its replies to these handlers.
			if (_socketConnection == null)
			{
				_socketConnection = new global::DataMan.Network.TCPConnection();
				_socketConnection.Connect_Callback += OnConnect;
				_socketConnection.Disconnect_Callback += OnDisconnect;
				_socketConnection.Send_Callback += OnSend;
				_socketConnection.Response_Callback += OnResponse;
				_socketConnection.Event_Callback += OnEvent;
			}
		}

		/// <summary>
		/// Opens the TCP connection to Address and Port. Authentication follows on its own when
		/// OnConnect sees Connect_OK. A name is resolved through DNS first, so the connection is
		/// always given an address string.
		/// </summary>
		public void Connect()
		{
			String hostairName = Address;
			if (!(!((hostairName[0] >= 'A') && (hostairName[0] <= 'Z')) && !((hostairName[0] >= 'a') && (hostairName[0] <= 'z'))))
			{
				System.Net.IPHostEntry host = System.Net.Dns.GetHostEntry(hostairName);
				// The first IPv4 entry wins. If DNS returns only IPv6 addresses, the host name
				// itself is passed on unchanged.
				for (Int32 i = 0; i < host.AddressList.Length; i++)
				{
					if (host.AddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
					{
						hostairName = host.AddressList[i].ToString();
						break;
					}
				}
			}
			_socketConnection.Connect(hostairName, Port);
		}
		#endregion
		#region Destructor
		/// <summary>
		/// Only suppresses finalization and releases nothing itself. To close the socket, call
		/// Disconnect, or CloseWorker to close it right away.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
		#endregion
		#region Protected Methods

		/// <summary>
		/// Sends the login request. It runs from OnConnect right after the socket reports
		/// Connect_OK, and its reply is handled by OnResultToAuthenticate. The header carries no
		/// session field because the server assigns SessionID only in its reply.
		/// </summary>
		protected void Authenticate()
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_AUTHENTICATE;
			// The payload length is the marshalled size of the login struct, since no extra bytes
			// follow it.
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_REQ_LOGIN));
			cmdHeader.sequence = Seq.Increment();

			UInt16 comMajorVersion = DataManInfo.com_majorversion;
			UInt16 comMinorVersion = DataManInfo.com_minorversion;

			VNP_REQ_LOGIN data = new VNP_REQ_LOGIN();
			data.mode = ClientMode;
			// The library's communication version is narrowed to a byte per part, so only the low
			// 8 bits of each UInt16 reach the server.
			data.com_majorversion = (Byte)comMajorVersion;
			data.com_minorversion = (Byte)comMinorVersion;

			// Address, user ID and password are encoded with the system default code page and
			// copied into the struct's fixed arrays. Any bytes left over stay zero. An encoding
			// longer than the target array makes Array.Copy throw ArgumentException before
			// anything is sent.
			Byte[] addr = System.Text.Encoding.Default.GetBytes(Address);
			Array.Copy(addr, data.ip_addr, addr.Length);
			Byte[] uid = System.Text.Encoding.Default.GetBytes(UserID);
			Array.Copy(uid, data.id, uid.Length);
			Byte[] pwd = System.Text.Encoding.Default.GetBytes(Password);
			Array.Copy(pwd, data.password, pwd.Length);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_REQ_LOGIN>(cmdHeader, data);
		}

		/// <summary>
		/// Asks the server to end the session and stops the heartbeat right away. The socket itself
		/// is closed only when the reply reaches OnResultToDisconnect. OnResultToAuthenticate also
		/// calls this when a login is rejected for a reason other than version mismatch or
		/// connection limit.
		/// </summary>
		public void Disconnect()
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_DISCONNECT;
			cmdHeader.length = 0;
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			// A header-only request, so the length is 0 and nothing follows the header.
			_socketConnection.BeginSend<VNP_CMD_HEADER>(cmdHeader);

			// The timer is stopped after sending so that no heartbeat goes out on a session that
			// is closing.
			KillTimer();
		}

		/// <summary>
		/// Closes the socket and its worker at once without telling the server, then stops the
		/// heartbeat. Unlike Disconnect, it does not wait for a reply.
		/// </summary>
		public void CloseWorker()
		{
			_socketConnection.Disconnect();
			_socketConnection.CloseWorker();

			KillTimer();
		}

		/// <summary>
		/// Asks for the server's media settings. OnResultToAuthenticate calls it right after login,
		/// and its reply sets LiveMediaProtocol and SearchMediaProtocol, which media open and close
		/// then use.
		/// </summary>
		public void RequestMediaInfo()
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_MEDIA_INFO;
			cmdHeader.length = 0;
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			_socketConnection.BeginSend<VNP_CMD_HEADER>(cmdHeader);
		}

		#region Configuration & Firmware
		/// <summary>
		/// Uploads a configuration file to the unit described by obj. The whole file is read into
		/// memory and sent after the VNP_CONFIG_IMPORT struct in one packet. A missing file throws
		/// FileNotFoundException before anything is sent. items goes into the struct's item field
		/// unchanged. Progress and the result come back through OnResultToRequestConfigImport.
		/// </summary>
		public void RequestConfigImport(VNP_BASE_UNIT obj, Byte[] filePath, UInt32 items)
		{
			// filePath is used twice: converted to a string to open the local file, and copied raw
			// into file_name so the server sees the same bytes.
			FileInfo configFile = new FileInfo(DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(filePath));
			if (!configFile.Exists)
			{
				throw new FileNotFoundException("The file was not found.", configFile.FullName);
			}
			FileStream configStream = configFile.OpenRead();

			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_CONFIG_IMPORT;
			// The length covers the struct plus the file. For example, a 4096-byte file gives
			// sizeof(VNP_CONFIG_IMPORT) + 4096.
			cmdHeader.length = (UInt32)(System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_IMPORT)) + configStream.Length);
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			VNP_CONFIG_IMPORT data = new VNP_CONFIG_IMPORT();
			data.type = obj.type;
			data.file_size = (UInt32)configStream.Length;
			data.item = items;
			// The object ID is copied only for type 32 from a VNP_NVR, or for types 65, 1, 2 and 3
			// from a VNP_DEVICE. For any other type, or when the cast fails, oid stays at its
			// default.
			if (obj.type == 32)
			{
				VNP_NVR nvr = obj as VNP_NVR;
				if (nvr != null)
					Array.Copy(nvr.oid, data.oid, nvr.oid.Length);
			}
			else if (obj.type == 65 || obj.type == 1 || obj.type == 2 || obj.type == 3)
			{
				VNP_DEVICE device = obj as VNP_DEVICE;
				if (device != null)
					Array.Copy(device.oid, data.oid, device.oid.Length);
			}
			Array.Copy(filePath, data.file_name, filePath.Length);

			// The buffer is sized to the file length, which must fit in an Int32 array. One Read
			// call fills it.
			Byte[] fileContents = new Byte[configStream.Length];
			configStream.Read(fileContents, 0, fileContents.Length);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_CONFIG_IMPORT>(cmdHeader, data, fileContents);
			// The stream is closed only after BeginSend returns, because the bytes were already
			// copied into fileContents.
			configStream.Close();
		}

		/// <summary>
		/// Asks the server for a configuration file. The reply, handled by
		/// OnResultToRequestConfigExport, carries the file contents, which are then written to the
		/// path given here. Only the request struct is sent, with no trailing data.
		/// </summary>
		public void RequestConfigExport(VNP_BASE_UNIT obj, Byte[] filePath)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_CONFIG_EXPORT;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			VNP_CONFIG_EXPORT data = new VNP_CONFIG_EXPORT();
			data.type = obj.type;
			// Same type rule as the import: type 32 takes the oid from a VNP_NVR, and types 65, 1,
			// 2 and 3 take it from a VNP_DEVICE.
			if (obj.type == 32)
			{
				VNP_NVR nvr = obj as VNP_NVR;
				if (nvr != null)
					Array.Copy(nvr.oid, data.oid, nvr.oid.Length);
			}
			else if (obj.type == 65 || obj.type == 1 || obj.type == 2 || obj.type == 3)
			{
				VNP_DEVICE device = obj as VNP_DEVICE;
				if (device != null)
					Array.Copy(device.oid, data.oid, device.oid.Length);
			}
			Array.Copy(filePath, data.file_name, filePath.Length);

			// The name is recorded before sending, so a fast reply cannot arrive before the entry
			// exists. The reply handler finds it by converting the echoed file_name back to a
			// string, so the match works only if both conversions give the same text.
			lock (_pendingExportFiles)
			{
				_pendingExportFiles.Add(DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(filePath));
			}

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_CONFIG_EXPORT>(cmdHeader, data);
		}

		/// <summary>
		/// Uploads a firmware file the same way RequestConfigImport uploads a configuration: the
		/// struct followed by the whole file in one packet, with the oid chosen by obj.type. The
		/// caller supplies the sequence number and can match it against the Seq of the progress and
		/// result events from OnResultToRequestFirmwareUpgrade.
		/// </summary>
		public void RequestFirmwareUpgrade(VNP_BASE_UNIT obj, Byte[] filePath, UInt16 seq)
		{
			FileInfo firmwareFile = new FileInfo(DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(filePath));
			if (!firmwareFile.Exists)
			{
				throw new FileNotFoundException("The file was not found.", firmwareFile.FullName);
			}
			FileStream firmwareStream = firmwareFile.OpenRead();

			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_SW_UPGRADE;
			// The length is the struct size plus the firmware size, and file_size below repeats
			// the file part alone.
			cmdHeader.length = (UInt32)(System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_SW_UPGRADE)) + firmwareStream.Length);
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_SW_UPGRADE data = new VNP_SW_UPGRADE();
			data.type = obj.type;
			data.file_size = (UInt32)firmwareStream.Length;
			if (obj.type == 32)
			{
				VNP_NVR nvr = obj as VNP_NVR;
				if (nvr != null)
					Array.Copy(nvr.oid, data.oid, nvr.oid.Length);
			}
			else if (obj.type == 65 || obj.type == 1 || obj.type == 2 || obj.type == 3)
			{
				VNP_DEVICE device = obj as VNP_DEVICE;
				if (device != null)
					Array.Copy(device.oid, data.oid, device.oid.Length);
			}
			Array.Copy(filePath, data.file_name, filePath.Length);

			Byte[] fileContents = new Byte[firmwareStream.Length];
			firmwareStream.Read(fileContents, 0, fileContents.Length);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_SW_UPGRADE>(cmdHeader, data, fileContents);
			firmwareStream.Close();
		}
		#endregion
		
		/// <summary>
		/// Opens a live or recorded stream and returns the new media ID through mediaID before any
		/// reply arrives. mediaType 1 selects LiveMediaProtocol, and any other value selects
		/// SearchMediaProtocol. The start and end times plus recordingIndex set the recorded range.
		/// The call only sends the request; the OK or failure arrives later through
		/// OnResultToRequestMediaOpenAndClose.
		/// </summary>
		public void RequestMediaOpen(UInt32 cameraID, Byte[] cameraID2, UInt32 profile, ref UInt32 mediaID, Int32 mediaType, Int32 startTime, Int32 endTime, Int32 recordingIndex, UInt16 seq)
		{
			// The ID puts the session's low 16 bits above a 16-bit per-session counter. For
			// example, SessionID 3 with _mediaCount going from 0 to 1 gives (3 << 16) + 1 =
			// 0x00030001 = 196609. After 65535 opens the counter wraps and IDs repeat.
			mediaID = (UInt32)(((this.SessionID & 0xFFFF) << 16) + ((this._mediaCount += 1) & 0xFFFF));

			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();

			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_MEDIA_REQUEST;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_MEDIA_REQUEST));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_MEDIA_REQUEST data = new VNP_MEDIA_REQUEST();
			// cmd 0 marks an open and RequestMediaClose sends 1. The reply handler uses this value
			// to choose between the MediaOpen and MediaClose result codes.
			data.cmd = 0;
			data.mtype = (Byte)mediaType;
			data.protocol = (mediaType == 1) ? (Byte)this.LiveMediaProtocol : (Byte)this.SearchMediaProtocol;
			// cameraID2 is the unit ID copied into the fixed unit_id array. It must not be longer
			// than that array. The cameraID parameter is not sent.
			Array.Copy(cameraID2, data.unit_id, cameraID2.Length);
			data.time_start = startTime;
			data.time_end = endTime;
			data.record_id = (UInt32)recordingIndex;
			data.media_session_id = mediaID;
			// profile is narrowed to a byte, so only its low 8 bits reach the server.
			data.profile_id = (Byte)profile;

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_MEDIA_REQUEST>(cmdHeader, data);

			SolralixDebug.WriteLine("[StorageControlSession.RequestMediaOpen] The request completed successfully.");
		}

		/// <summary>
		/// Closes a stream opened by RequestMediaOpen. mediaID must be the value that call
		/// returned, and mediaType must pick the same protocol that was used to open it. No times,
		/// record ID or profile are sent.
		/// </summary>
		public void RequestMediaClose(UInt32 cameraID, Byte[] cameraID2, UInt32 mediaID, Int32 mediaType, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_MEDIA_REQUEST;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_MEDIA_REQUEST));
			cmdHeader.session = (UInt32)this.SessionID;
			cmdHeader.sequence = seq;

			VNP_MEDIA_REQUEST data = new VNP_MEDIA_REQUEST();
			data.cmd = 1;
			data.mtype = (Byte)mediaType;
			data.protocol = (mediaType == 1) ? (Byte)this.LiveMediaProtocol : (Byte)this.SearchMediaProtocol;
			Array.Copy(cameraID2, data.unit_id, cameraID2.Length);
			data.media_session_id = mediaID;

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_MEDIA_REQUEST>(cmdHeader, data);

			SolralixDebug.WriteLine("[StorageControlSession.RequestMediaClose] The request completed successfully.");
		}
		
		/// <summary>
		/// Controls playback of an open stream, such as seek, speed and sync mode, with seekType as
		/// the sub-action in the struct's cmd. No reply handler exists for this command, so
		/// OnResponse only logs its result.
		/// </summary>
		public void RequestMediaControl(UInt32 mediaID, Byte seekType, Int32 seekTime, Int32 recordingIndex, SByte playbackSpeed, UInt32 syncRequired)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_SEARCH_CONTROL;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_SEARCH_CONTROL));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			VNP_SEARCH_CONTROL data = new VNP_SEARCH_CONTROL();
			data.cmd = seekType;
			// The signed speed is reinterpreted as a byte, so -2 is sent as 254. A negative
			// seekTime likewise wraps to a large UInt32.
			data.speed = (Byte)playbackSpeed;
			data.time_pos = (UInt32)seekTime;
			data.record_id = (UInt32)recordingIndex;
			data.mode = syncRequired;
			// Only the first slot of the media_session_id array is filled, so the command targets
			// one stream.
			data.media_session_id[0] = mediaID;

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_SEARCH_CONTROL>(cmdHeader, data);
		}
		#region Recording
		/// <summary>
		/// Starts manual recording on one unit by sending mode 1. The reply handler reads mode back
		/// to choose StartRecording or StopRecording results. cameraID is not sent.
		/// </summary>
		public void StartRecording(UInt32 cameraID, Byte[] cameraID2)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_RECORD;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_RECORD));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			VNP_RECORD data = new VNP_RECORD();
			Array.Copy(cameraID2, data.unit_id, cameraID2.Length);
			data.record_type = (UInt32)ManualVideoType.VIDEO_RECORDING_TYPE_MANUAL;
			data.mode = 1;

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_RECORD>(cmdHeader, data);
		}

		/// <summary>
		/// Stops manual recording with mode 0, which is otherwise identical to StartRecording.
		/// </summary>
		public void StopRecording(UInt32 cameraID, Byte[] cameraID2)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_RECORD;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_RECORD));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			VNP_RECORD data = new VNP_RECORD();
			Array.Copy(cameraID2, data.unit_id, cameraID2.Length);
			data.record_type = (UInt32)ManualVideoType.VIDEO_RECORDING_TYPE_MANUAL;
			data.mode = 0;

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_RECORD>(cmdHeader, data);
		}
		#endregion
		#region Search Master
		/// <summary>
		/// Asks for (state true, sub-command 16) or gives up (false, 17) search control of the
		/// server. The request is header only. The reply handler turns sub-command 16 back into
		/// true in the event's Data.
		/// </summary>
		public void RequestSearchAuthority(Boolean state, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_SEARCH_START_STOP;
			cmdHeader.command_sub = (state) ? (Byte)16 : (Byte)17;
			cmdHeader.length = 0;
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			_socketConnection.BeginSend<VNP_CMD_HEADER>(cmdHeader);
		}

		/// <summary>
		/// Asks which days hold recordings for the listed units between startTime and endTime. The
		/// payload is the VNP_QUERY_TIME struct followed by a 10-byte slot for each unit.
		/// Sub-command 1 sends the reply to OnResultToRequestDaySearch.
		/// </summary>
		public void RequestDaySearch(List<Byte[]> cameraID2List, Int32 mediaType, Int32 startTime, Int32 endTime, Byte[] timezone, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_SEARCH;
			cmdHeader.command_sub = 1;	// day search
			// For example, three units make the length sizeof(VNP_QUERY_TIME) + 30, matching the
			// devices array built below.
			cmdHeader.length = (UInt32)(System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_QUERY_TIME)) + 10 * cameraID2List.Count);
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_QUERY_TIME data = new VNP_QUERY_TIME();
			// mode is 1 only when mediaType equals the AUDIO_VIDEO bit. The VIDEO bit and every
			// other value both give 0.
			data.mode = (Byte)((mediaType == (0x00000001 << (Int32)MediaType.AUDIO_VIDEO)) ? 1 : ((mediaType == (0x00000001 << (Int32)MediaType.VIDEO)) ? 0 : 0));
			data.time_start = startTime;
			data.time_end = endTime;
			data.count = (UInt16)cameraID2List.Count;
			// timezone must fit data.time_zone, or CopyTo throws ArgumentException.
			timezone.CopyTo(data.time_zone, 0);
			Byte[] devices = new Byte[10 * cameraID2List.Count];
			Int32 aux = 0;
			// Unit IDs go at offsets 0, 10, 20 and so on. An ID shorter than 10 bytes leaves zero
			// padding, and an ID longer than 10 overwrites the next slot, or throws at the last
			// one. An empty list sends the struct alone with count 0.
			foreach (Byte[] uidBytes in cameraID2List)
			{
				uidBytes.CopyTo(devices, aux);
				aux += 10;
			}

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_QUERY_TIME>(cmdHeader, data, devices);
		}
		
		/// <summary>
		/// Same request layout as RequestDaySearch, but with sub-command 2, so the reply reaches
		/// OnResultToRequestTimeSearch. That handler adds the header's daylight field to its event.
		/// </summary>
		public void RequestTimeSearch(List<Byte[]> cameraID2List, Int32 mediaType, Int32 startTime, Int32 endTime, Byte[] timezone, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_SEARCH;
			cmdHeader.command_sub = 2;	// time search
			cmdHeader.length = (UInt32)(System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_QUERY_TIME)) + 10 * cameraID2List.Count);
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_QUERY_TIME data = new VNP_QUERY_TIME();
			data.mode = (Byte)((mediaType == (0x00000001 << (Int32)MediaType.AUDIO_VIDEO)) ? 1 : ((mediaType == (0x00000001 << (Int32)MediaType.VIDEO)) ? 0 : 0));
			data.time_start = startTime;
			data.time_end = endTime;
			data.count = (UInt16)cameraID2List.Count;
			timezone.CopyTo(data.time_zone, 0);
			Byte[] devices = new Byte[10 * cameraID2List.Count];
			Int32 aux = 0;
			foreach (Byte[] uidBytes in cameraID2List)
			{
				uidBytes.CopyTo(devices, aux);
				aux += 10;
			}

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_QUERY_TIME>(cmdHeader, data, devices);
		}
		
		/// <summary>
		/// Searches for events of one source type. The payload layout matches the other searches,
		/// and sub-command 3 routes the reply to OnResultToRequestEventSearch. eventType is
		/// expected to be a single bit, one left shift of an AnalyticsSystemType source.
		/// </summary>
		public void RequestEventSearch(List<Byte[]> cameraUIDList, Int32 mediaType, Int32 eventType, Int32 startTime, Int32 endTime, Byte[] timezone, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_SEARCH;
			cmdHeader.command_sub = 3;	// event search
			cmdHeader.length = (UInt32)(System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_QUERY_TIME)) + 10 * cameraUIDList.Count);
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_QUERY_TIME data = new VNP_QUERY_TIME();
			data.mode = (Byte)((mediaType == (0x00000001 << (Int32)MediaType.AUDIO_VIDEO)) ? 1 : ((mediaType == (0x00000001 << (Int32)MediaType.VIDEO)) ? 0 : 0));
			data.time_start = startTime;
			data.time_end = endTime;
			data.count = (UInt16)cameraUIDList.Count;
			// Each recognised source bit maps to one iv_type flag, for example the Manual bit to
			// 0x02 and the Ivs bit to 0x01. Any other value, including a mask with more than one
			// bit, leaves iv_type at 0.
			switch (eventType)
			{
			case 0x0001 << (Int32)AnalyticsSystemType.EventSource_SlotInput: data.iv_type = 0x20; break;
			case 0x0001 << (Int32)AnalyticsSystemType.EventSource_MultiInput: data.iv_type = 0x10; break;
			case 0x0001 << (Int32)AnalyticsSystemType.EventSource_LocalInput: data.iv_type = 0x08; break;
			case 0x0001 << (Int32)AnalyticsSystemType.EventSource_NetInput: data.iv_type = 0x04; break;
			case 0x0001 << (Int32)AnalyticsSystemType.EventSource_Manual: data.iv_type = 0x02; break;
			case 0x0001 << (Int32)AnalyticsSystemType.EventSource_Ivs: data.iv_type = 0x01; break;
			default: data.iv_type = 0; break;
			}
			// When a flag was found, type is set to the Ivs bit and the exact source is carried in
			// iv_type. Otherwise eventType is passed through unchanged. For example, the SlotInput
			// bit gives iv_type 0x20 and type equal to the Ivs bit.
			data.type = (UInt32)((data.iv_type == 0) ? eventType : 0x0001 << (Int32)AnalyticsSystemType.EventSource_Ivs);
			timezone.CopyTo(data.time_zone, 0);
			Byte[] devices = new Byte[10 * cameraUIDList.Count];
			Int32 aux = 0;
			foreach (Byte[] uid in cameraUIDList)
			{
				uid.CopyTo(devices, aux);
				aux += 10;
			}

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_QUERY_TIME>(cmdHeader, data, devices);
		}

		#endregion
		#region Analytic Events
		/// <summary>
		/// Asks for the analytics rules of one unit, identified by cameraID, which must fit
		/// unit_id. The reply goes to OnResultToRequestGetIVRule.
		/// </summary>
		public void RequestGetIVRule(Byte[] cameraID, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_IV_RULE_INFO;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_IV_RULE_INFO));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_IV_RULE_INFO data = new VNP_IV_RULE_INFO();
			cameraID.CopyTo(data.unit_id, 0);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_IV_RULE_INFO>(cmdHeader, data);
		}
		#endregion
		#region Camera Controls

		#region PTZ
		/// <summary>
		/// Sends a PTZ menu command in which direction is used directly as the header sub-command,
		/// with only the unit ID as payload. Sequence numbers come from Seq.Increment, so the
		/// caller does not choose them.
		/// </summary>
		public void PTZMenuControl(Byte[] cameraUID, Byte direction)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_PTZ_CONTROL;
			cmdHeader.command_sub = direction;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_PTZ_UNIT));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			VNP_PTZ_UNIT data = new VNP_PTZ_UNIT();
			cameraUID.CopyTo(data.unit_id, 0);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_PTZ_UNIT>(cmdHeader, data);
		}

		/// <summary>
		/// Continuous PTZ move: direction goes in the sub-command and speed in the payload's value.
		/// The result is raised as PTZControl_OK on success.
		/// </summary>
		public void PTZControl(Byte[] cameraUID, Byte direction, Int32 speed)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_PTZ_CONTROL_VALUE;
			cmdHeader.command_sub = direction;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_PTZ_VALUE));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			VNP_PTZ_VALUE data = new VNP_PTZ_VALUE();
			data.value = speed;
			cameraUID.CopyTo(data.unit_id, 0);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_PTZ_VALUE>(cmdHeader, data);
		}
		#endregion
		#region Power PTZ
		/// <summary>
		/// Sends absolute pan/tilt (x, y) and zoom values for one unit in a single request.
		/// </summary>
		public void PowerPTZ(Byte[] cameraUID, Int32 x, Int32 y, UInt32 zoom)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_POWER_PTZ_CONTROL;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_PTZ_PWR));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			VNP_PTZ_PWR data = new VNP_PTZ_PWR();
			data.x = x;
			data.y = y;
			data.zoom = zoom;
			cameraUID.CopyTo(data.unit_id, 0);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_PTZ_PWR>(cmdHeader, data);
		}

		/// <summary>
		/// Resets one unit's zoom to 1x, with only the unit ID as payload. No reply handler exists
		/// for this command, so OnResponse only logs its result.
		/// </summary>
		public void PowerPTZ_Zoom1x(Byte[] cameraUID)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_POWER_PTZ_ZOOM_1X;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_PTZ_UNIT));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			VNP_PTZ_UNIT data = new VNP_PTZ_UNIT();
			cameraUID.CopyTo(data.unit_id, 0);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_PTZ_UNIT>(cmdHeader, data);
		}

		/// <summary>
		/// Asks the unit to zoom into the rectangle from (x1, y1) to (x2, y2). tw and th are sent
		/// as the tile width and height so the device can scale those coordinates. The unit ID goes
		/// into m_sObjectID.
		/// </summary>
		public void PowerPTZ_AreaZoom(Byte[] cameraUID, Int32 x1, Int32 y1, Int32 x2, Int32 y2, Int32 tw, Int32 th)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_POWER_PTZ_AREA_ZOOM;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_AREA_ZOOM));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = Seq.Increment();

			VNP_AREA_ZOOM data = new VNP_AREA_ZOOM();
			data.m_nX1 = x1;
			data.m_nX2 = x2;
			data.m_nY1 = y1;
			data.m_nY2 = y2;
			data.m_nTileHeight = th;
			data.m_nTileWidth = tw;
			cameraUID.CopyTo(data.m_sObjectID, 0);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_AREA_ZOOM>(cmdHeader, data);
		}
		#endregion
		#region Preset
		/// <summary>
		/// Preset command: action is the header sub-command, index is narrowed to a byte, and name
		/// is optional. The reply handler returns the action with the payload in a Preset object.
		/// AutoPan, Scan and Pattern below build the same VNP_PTZ_UNIT payload and differ only in
		/// the command ID.
		/// </summary>
		public void Preset(Byte[] cameraUID, Byte action, Int32 index, String name, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_PTZ_PRESET;
			cmdHeader.command_sub = action;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_PTZ_UNIT));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_PTZ_UNIT data = new VNP_PTZ_UNIT();
			data.index = (Byte)index;
			cameraUID.CopyTo(data.unit_id, 0);
			// name must not be null. Its encoded bytes are copied one at a time, so a name longer
			// than data.name throws IndexOutOfRangeException. An empty name leaves the array all
			// zero.
			if (name.Length > 0)
			{
				Byte[] source = System.Text.Encoding.Default.GetBytes(name);
				Int32 i = 0;
				foreach (Byte Byte in source)
				{
					data.name[i++] = Byte;
				}
			}

			SolralixDebug.WriteLine("<<<<<<< StorageControlSession.Preset()");
			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_PTZ_UNIT>(cmdHeader, data);
		}
		#endregion
		#region Auto-Pan
		/// <summary>
		/// Auto-pan command with the same payload rules as Preset. The success reply is raised as
		/// AutoPan_OK with the raw payload.
		/// </summary>
		public void AutoPan(Byte[] cameraUID, Byte action, Int32 index, String name, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_PTZ_AUTO_PAN;
			cmdHeader.command_sub = action;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_PTZ_UNIT));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_PTZ_UNIT data = new VNP_PTZ_UNIT();
			data.index = (Byte)index;
			cameraUID.CopyTo(data.unit_id, 0);
			if (name.Length > 0)
			{
				Byte[] source = System.Text.Encoding.Default.GetBytes(name);
				Int32 i = 0;
				foreach (Byte Byte in source)
				{
					data.name[i++] = Byte;
				}
			}

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_PTZ_UNIT>(cmdHeader, data);
		}
		#endregion
		#region Scan
		/// <summary>
		/// Scan command with the same payload rules as Preset. The success reply is raised as
		/// Scan_OK.
		/// </summary>
		public void Scan(Byte[] cameraUID, Byte action, Int32 index, String name, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_PTZ_SCAN;
			cmdHeader.command_sub = action;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_PTZ_UNIT));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_PTZ_UNIT data = new VNP_PTZ_UNIT();
			data.index = (Byte)index;
			cameraUID.CopyTo(data.unit_id, 0);
			if (name.Length > 0)
			{
				Byte[] source = System.Text.Encoding.Default.GetBytes(name);
				Int32 i = 0;
				foreach (Byte Byte in source)
				{
					data.name[i++] = Byte;
				}
			}

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_PTZ_UNIT>(cmdHeader, data);
		}
		#endregion
		#region Patter
		/// <summary>
		/// Pattern command with the same payload rules as Preset. The success reply is raised as
		/// Pattern_OK.
		/// </summary>
		public void Pattern(Byte[] cameraUID, Byte action, Int32 index, String name, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_PTZ_PATTERN;
			cmdHeader.command_sub = action;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_PTZ_UNIT));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_PTZ_UNIT data = new VNP_PTZ_UNIT();
			data.index = (Byte)index;
			cameraUID.CopyTo(data.unit_id, 0);
			if (name.Length > 0)
			{
				Byte[] source = System.Text.Encoding.Default.GetBytes(name);
				Int32 i = 0;
				foreach (Byte Byte in source)
				{
					data.name[i++] = Byte;
				}
			}

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_PTZ_UNIT>(cmdHeader, data);
		}
		#endregion
		#endregion
		/// <summary>
		/// Turns one alarm output on (event_status 1) or off (0), identified by alarmOutUID, which
		/// must fit oid.
		/// </summary>
		public void RequestAlarmOutControl(Byte[] alarmOutUID, Boolean state, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_MANUAL_EVENT;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_ALARM_OUT));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_ALARM_OUT data = new VNP_ALARM_OUT();
			data.event_status = (state) ? 1 : 0;
			alarmOutUID.CopyTo(data.oid, 0);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_ALARM_OUT>(cmdHeader, data);
		}

		/// <summary>
		/// Starts or stops two-way audio with one unit. The flag is sent inverted: state true sends
		/// cmd 0 and false sends cmd 1.
		/// </summary>
		public void Talk(Byte[] cameraUID, Boolean state, UInt16 seq)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_TALK;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_MEDIA_TALK));
			cmdHeader.session = (UInt32)SessionID;
			cmdHeader.sequence = seq;

			VNP_MEDIA_TALK data = new VNP_MEDIA_TALK();
			data.cmd = (Byte)(state ? 0 : 1);
			cameraUID.CopyTo(data.unit_id, 0);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_MEDIA_TALK>(cmdHeader, data);
		}

		#region Event Handlers

		/// <summary>
		/// Forwards the connect result to listeners first, then starts login only on Connect_OK. A
		/// failed connect raises its event and stops there.
		/// </summary>
		private void OnConnect(StateObject state)
		{
			this.FireResponse(state.EventArgs);
			if (state.EventArgs.ResponseCode == ResponseCode.Connect_OK)
				Authenticate();
		}

		/// <summary>
		/// Stops the heartbeat before raising the event, so no heartbeat is attempted on a closed
		/// socket.
		/// </summary>
		private void OnDisconnect(StateObject state)
		{
			this.KillTimer();

			this.FireResponse(state.EventArgs);
		}

		private void OnSend(StateObject state)
		{
			Packet<VNP_CMD_HEADER> aux = state.Packet as Packet<VNP_CMD_HEADER>;
			if (aux != null)
			{
				VNP_CMD_HEADER _temp =
					aux.PacketHeader;
			}
		}

		/// <summary>
		/// Routes each reply by its header command. Search replies are further split by the
		/// sub-command sent with the request: 1 for day, 2 for time, 3 for event, and any other
		/// value is dropped. Commands listed with a bare break, and any command not listed, raise
		/// no event. Every reply that parses as a command packet is logged after dispatch, whatever
		/// its command.
		/// </summary>
		private void OnResponse(StateObject state)
		{
			Packet<VNP_CMD_HEADER> aux = state.Packet as Packet<VNP_CMD_HEADER>;
			if (aux != null)
			{
				VNP_CMD_HEADER hdr = aux.PacketHeader;
				switch ((VNPE_COMMAND_ID)hdr.command)
				{
				case VNPE_COMMAND_ID.VNP_CMDID_AUTHENTICATE: OnResultToAuthenticate(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_DISCONNECT: OnResultToDisconnect(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_MEDIA_INFO: OnResultToRequestMediaInfo(aux); break;

				case VNPE_COMMAND_ID.VNP_CMDID_CONFIG_IMPORT: OnResultToRequestConfigImport(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_CONFIG_EXPORT: OnResultToRequestConfigExport(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_SW_UPGRADE: OnResultToRequestFirmwareUpgrade(aux); break;

				case VNPE_COMMAND_ID.VNP_CMDID_MEDIA_REQUEST: OnResultToRequestMediaOpenAndClose(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_RECORD: OnResultToStartAndStopRecording(aux); break;

				case VNPE_COMMAND_ID.VNP_CMDID_SEARCH_START_STOP: OnResultToRequestSearchAuthority(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_SEARCH:
					if (hdr.command_sub == 1) OnResultToRequestDaySearch(aux);
					else if (hdr.command_sub == 2) OnResultToRequestTimeSearch(aux);
					else if (hdr.command_sub == 3) OnResultToRequestEventSearch(aux);
					break;

				case VNPE_COMMAND_ID.VNP_CMDID_PTZ_CONTROL: OnResultToPTZMenuControl(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_PTZ_CONTROL_VALUE: OnResultToPTZControl(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_POWER_PTZ_CONTROL: OnResultToPowerPTZ(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_PTZ_PRESET: OnResultToPreset(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_PTZ_AUTO_PAN: OnResultToAutoPan(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_PTZ_SCAN: OnResultToScan(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_PTZ_PATTERN: OnResultToPattern(aux); break;

				case VNPE_COMMAND_ID.VNP_CMDID_MANUAL_EVENT: OnResultToRequestAlarmOutControl(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_TALK: OnResultToTalk(aux); break;

				case VNPE_COMMAND_ID.VNP_CMDID_HEARTBEAT: break;

				case VNPE_COMMAND_ID.VNP_CMDID_IV_RULE_INFO: OnResultToRequestGetIVRule(aux); break;
				case VNPE_COMMAND_ID.VNP_CMDID_IV_RULE_INFO_SET: break;

				case VNPE_COMMAND_ID.VNP_CMDID_ALARM_CONTROL: break;
				case VNPE_COMMAND_ID.VNP_CMDID_DEVICE_INFO: break;
				case VNPE_COMMAND_ID.VNP_CMDID_DEVICE_INFO_SET: break;
				case VNPE_COMMAND_ID.VNP_CMDID_IPINSTALL: break;
				case VNPE_COMMAND_ID.VNP_CMDID_IPINSTALL_SET: break;
				case VNPE_COMMAND_ID.VNP_CMDID_MOTION_EVENT: break;
				case VNPE_COMMAND_ID.VNP_CMDID_HEARTBEAT_INTERVAL: break;
				case VNPE_COMMAND_ID.VNP_CMDID_HEARTBEAT_INTERVAL_SET: break;
				case VNPE_COMMAND_ID.VNP_CMDID_ALARM_OUTPUT: break;
				case VNPE_COMMAND_ID.VNP_CMDID_ALARM_OUTPUT_CHECK: break;
				case VNPE_COMMAND_ID.VNP_CMDID_QUERY_TIMEZONE: break;
				case VNPE_COMMAND_ID.VNP_CMDID_PARSER: break;
				}
				SolralixDebug.WriteLine(String.Format("*** DataMan.StorageControlSession:\t command = {0}, rescode = {1}, length = {2} ***", ((VNPE_COMMAND_ID)hdr.command).ToString(), ((VNPE_RESPONSE_CODE)hdr.rescode).ToString(), hdr.length));
			}
		}

		#region Response Handlers

		/// <summary>
		/// A successful login stores the server's session ID, which every later header sends. It
		/// then passes the login payload (hdr.length bytes after the header) to listeners, starts
		/// the heartbeat timer, and requests media info, in that order.
		/// </summary>
		protected void OnResultToAuthenticate(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_CONNECTION_SUCCESSFUL)
			{
				this.SessionID = hdr.session;

				// The payload size is taken from hdr.length, so PacketStream must hold at least
				// the header plus that many bytes, or Array.Copy throws.
				Byte[] TransData = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.Authenticate_OK,
					Data = TransData
				});

				this.SetTimer();

				RequestMediaInfo();
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_VERSION_MISMATCH ||
					 hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_MAX_CONNECTION)
			{
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.Authenticate_Failed
				});
			}
			else
			{
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.Authenticate_Failed
				});

				this.Disconnect();
			}
		}

		/// <summary>
		/// Closes the socket and its worker whatever result code the server returns, since both
		/// branches do the same. The heartbeat was already stopped by Disconnect.
		/// </summary>
		protected void OnResultToDisconnect(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				this._socketConnection.Disconnect();
				this._socketConnection.CloseWorker();
			}
			else
			{
				this._socketConnection.Disconnect();
				this._socketConnection.CloseWorker();
			}
		}

		/// <summary>
		/// Parses VNP_MEDIA_INFO from right after the header and sets the two transport properties
		/// used by media open and close.
		/// </summary>
		protected void OnResultToRequestMediaInfo(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_MEDIA_INFO))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_MEDIA_INFO info = (VNP_MEDIA_INFO)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_MEDIA_INFO));

				// TCP or UDP applies to both live and recorded media. Multicast applies only to
				// live media, and recorded media then uses UDP. Any other protocol value leaves
				// both properties unchanged, while the event still reports MediaInfo_OK.
				if (info.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_TCP ||
					info.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_UDP)
				{
					LiveMediaProtocol = info.protocol;
					SearchMediaProtocol = info.protocol;
				}
				else if (info.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_MULTICAST)
				{
					LiveMediaProtocol = info.protocol;
					SearchMediaProtocol = (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_UDP;
				}

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.MediaInfo_OK,
					Data = info
				});
			}
			else
			{
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.MediaInfo_Failed
				});
			}
		}

		/// <summary>
		/// Every branch parses the VNP_CONFIG_IMPORT echoed after the header, so listeners always
		/// get the unit's object ID. Success reports progress 100. Invalid file, in-progress and
		/// other codes report the server's own progress value with InvalidFile, InProgress or a
		/// plain failure.
		/// </summary>
		protected void OnResultToRequestConfigImport(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_IMPORT))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_CONFIG_IMPORT cfg = (VNP_CONFIG_IMPORT)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_CONFIG_IMPORT));
				FileTransfer fileTrans = new FileTransfer();
				fileTrans._progress = 100;
				Array.Copy(cfg.oid, fileTrans._objectID2, cfg.oid.Length);
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.ConfigImport_OK,
					Data = fileTrans
				});
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_INVAILD_FILE)
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_IMPORT))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_CONFIG_IMPORT cfg = (VNP_CONFIG_IMPORT)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_CONFIG_IMPORT));
				FileTransfer fileTrans = new FileTransfer();
				fileTrans._progress = cfg.progress;
				Array.Copy(cfg.oid, fileTrans._objectID2, cfg.oid.Length);
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.ConfigImport_Failed,
					Description = Description.InvalidFile,
					Data = fileTrans
				});
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_IN_PROGRESS)
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_IMPORT))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_CONFIG_IMPORT cfg = (VNP_CONFIG_IMPORT)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_CONFIG_IMPORT));
				FileTransfer fileTrans = new FileTransfer();
				fileTrans._progress = cfg.progress;
				Array.Copy(cfg.oid, fileTrans._objectID2, cfg.oid.Length);
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.ConfigImport_InProgress,
					Data = fileTrans
				});
			}
			else
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_IMPORT))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_CONFIG_IMPORT cfg = (VNP_CONFIG_IMPORT)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_CONFIG_IMPORT));
				FileTransfer fileTrans = new FileTransfer();
				fileTrans._progress = cfg.progress;
				Array.Copy(cfg.oid, fileTrans._objectID2, cfg.oid.Length);
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.ConfigImport_Failed,
					Data = fileTrans
				});
			}
		}

		/// <summary>
		/// On success the file contents follow the echoed VNP_CONFIG_EXPORT struct and are written
		/// to the path named in it, but only if that path is still pending. The pending entry is
		/// removed on success or failure but kept while the export is still in progress.
		/// </summary>
		protected void OnResultToRequestConfigExport(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_CONFIG_EXPORT cfg = (VNP_CONFIG_EXPORT)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_CONFIG_EXPORT));
				String exportFile = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(cfg.file_name);
				Boolean requested;
				lock (_pendingExportFiles)
				{
					// Remove returns false for a name that was never requested or was already
					// answered, so a repeated success reply is reported as ConfigExport_Failed
					// instead of writing the file again.
					requested = _pendingExportFiles.Remove(exportFile);
				}
				if (requested)
				{
					// The data starts after the command header and the struct. Its length is
					// hdr.length minus the struct size: for example, hdr.length =
					// sizeof(VNP_CONFIG_EXPORT) + 2048 writes 2048 bytes.
					WriteFile(exportFile, packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)) + System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT)), (Int32)(hdr.length - System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT))));
					FileTransfer fileTrans = new FileTransfer();
					fileTrans._progress = 100;
					Array.Copy(cfg.oid, fileTrans._objectID2, cfg.oid.Length);
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.ConfigExport_OK,
						Data = fileTrans
					});
				}
				else
				{
					FileTransfer fileTrans = new FileTransfer();
					fileTrans._progress = 0;
					Array.Copy(cfg.oid, fileTrans._objectID2, cfg.oid.Length);
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.ConfigExport_Failed,
						Data = fileTrans
					});
				}
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_IN_PROGRESS)
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_CONFIG_EXPORT cfg = (VNP_CONFIG_EXPORT)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_CONFIG_EXPORT));
				FileTransfer fileTrans = new FileTransfer();
				fileTrans._progress = 0;
				Array.Copy(cfg.oid, fileTrans._objectID2, cfg.oid.Length);
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.ConfigExport_InProgress,
					Data = fileTrans
				});
			}
			else
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_CONFIG_EXPORT cfg = (VNP_CONFIG_EXPORT)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_CONFIG_EXPORT));
				// A failed export drops its pending name, so a later reply for it is not written.
				lock (_pendingExportFiles)
				{
					_pendingExportFiles.Remove(DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(cfg.file_name));
				}
				FileTransfer fileTrans = new FileTransfer();
				fileTrans._progress = 0;
				Array.Copy(cfg.oid, fileTrans._objectID2, cfg.oid.Length);
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.ConfigExport_Failed,
					Data = fileTrans
				});
			}
		}

		/// <summary>
		/// Reports firmware upload status with the unit's object ID. Success reports progress 100,
		/// while in-progress and failure report the server's progress value.
		/// </summary>
		protected void OnResultToRequestFirmwareUpgrade(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_SW_UPGRADE))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_SW_UPGRADE fw = (VNP_SW_UPGRADE)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_SW_UPGRADE));
				FileTransfer fileTrans = new FileTransfer();
				fileTrans._progress = 100;
				Array.Copy(fw.oid, fileTrans._objectID2, fw.oid.Length);
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.FirmwareUpgrade_OK,
					Data = fileTrans
				});
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_IN_PROGRESS)
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_SW_UPGRADE))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_SW_UPGRADE fw = (VNP_SW_UPGRADE)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_SW_UPGRADE));
				FileTransfer fileTrans = new FileTransfer();
				fileTrans._progress = fw.progress;
				Array.Copy(fw.oid, fileTrans._objectID2, fw.oid.Length);
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.FirmwareUpgrade_InProgress,
					Data = fileTrans
				});
			}
			else
			{
				Byte[] TransData = new Byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_SW_UPGRADE))];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), TransData, 0, TransData.Length);
				VNP_SW_UPGRADE fw = (VNP_SW_UPGRADE)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(TransData, typeof(VNP_SW_UPGRADE));
				FileTransfer fileTrans = new FileTransfer();
				fileTrans._progress = fw.progress;
				Array.Copy(fw.oid, fileTrans._objectID2, fw.oid.Length);
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.FirmwareUpgrade_Failed,
					Data = fileTrans
				});
			}
		}

		/// <summary>
		/// Parses the echoed VNP_MEDIA_REQUEST for every result code, so even failures carry the
		/// unit, media ID and type. The echoed cmd decides whether a MediaOpen or MediaClose code
		/// is raised, and the rescode decides OK or failure. Video loss and media full add a
		/// Description.
		/// </summary>
		protected void OnResultToRequestMediaOpenAndClose(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			VNP_MEDIA_REQUEST res = (VNP_MEDIA_REQUEST)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(
				packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), typeof(VNP_MEDIA_REQUEST));

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				MediaItem _Item = new MediaItem();
				Array.Copy(res.unit_id, _Item._cameraID2, res.unit_id.Length);
				_Item._mediaID = res.media_session_id;
				_Item._mediaType = res.mtype;
				// Multicast address, port and ID are copied only for multicast. For TCP and UDP
				// they are set to 0, and for any other protocol they keep the MediaItem defaults.
				// The same block repeats in each branch below.
				if (res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_TCP || res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_UDP)
				{
					_Item._multicastMediaID = 0;
					_Item._multicastAddress = 0;
					_Item._multicastPort = 0;
				}
				else if (res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_MULTICAST)
				{
					_Item._multicastMediaID = res.multicast_media_id;
					_Item._multicastAddress = res.multicast_ip;
					_Item._multicastPort = res.multicast_port;
				}

				if (res.cmd == 0)
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.MediaOpen_OK,
						Data = _Item
					});
				}
				else
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.MediaClose_OK,
						Data = _Item
					});
				}
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_ERRCODE_MEDIA_NOT_FOUND_VIDEO)
			{
				MediaItem _Item = new MediaItem();
				Array.Copy(res.unit_id, _Item._cameraID2, res.unit_id.Length);
				_Item._mediaID = res.media_session_id;
				_Item._mediaType = res.mtype;
				if (res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_TCP || res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_UDP)
				{
					_Item._multicastMediaID = 0;
					_Item._multicastAddress = 0;
					_Item._multicastPort = 0;
				}
				else if (res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_MULTICAST)
				{
					_Item._multicastMediaID = res.multicast_media_id;
					_Item._multicastAddress = res.multicast_ip;
					_Item._multicastPort = res.multicast_port;
				}

				if (res.cmd == 0)
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.MediaOpen_Failed,
						Description = Description.VideoLoss,
						Data = _Item
					});
				}
				else
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.MediaClose_Failed,
						Description = Description.VideoLoss,
						Data = _Item
					});
				}
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_ERRCODE_MEDIA_FULL)
			{
				MediaItem _Item = new MediaItem();
				Array.Copy(res.unit_id, _Item._cameraID2, res.unit_id.Length);
				_Item._mediaID = res.media_session_id;
				_Item._mediaType = res.mtype;
				if (res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_TCP || res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_UDP)
				{
					_Item._multicastMediaID = 0;
					_Item._multicastAddress = 0;
					_Item._multicastPort = 0;
				}
				else if (res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_MULTICAST)
				{
					_Item._multicastMediaID = res.multicast_media_id;
					_Item._multicastAddress = res.multicast_ip;
					_Item._multicastPort = res.multicast_port;
				}

				if (res.cmd == 0)
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.MediaOpen_Failed,
						Description = Description.MediaFull,
						Data = _Item
					});
				}
				else
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.MediaClose_Failed,
						Description = Description.MediaFull,
						Data = _Item
					});
				}
			}
			else
			{
				MediaItem _Item = new MediaItem();
				Array.Copy(res.unit_id, _Item._cameraID2, res.unit_id.Length);
				_Item._mediaID = res.media_session_id;
				_Item._mediaType = res.mtype;
				if (res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_TCP || res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_UDP)
				{
					_Item._multicastMediaID = 0;
					_Item._multicastAddress = 0;
					_Item._multicastPort = 0;
				}
				else if (res.protocol == (Byte)MediaProtocol.VNP_MEDIA_PROTOCOL_MULTICAST)
				{
					_Item._multicastMediaID = res.multicast_media_id;
					_Item._multicastAddress = res.multicast_ip;
					_Item._multicastPort = res.multicast_port;
				}
				if (res.cmd == 0)
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.MediaOpen_Failed,
						Data = _Item
					});
				}
				else
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.MediaClose_Failed,
						Data = _Item
					});
				}
			}
		}

		/// <summary>
		/// The echoed VNP_RECORD's mode (1 start, otherwise stop) picks the Start or Stop result.
		/// The rescode picks OK or a failure with a disk, too-short-session or generic reason.
		/// Success is tested against the literal 0.
		/// </summary>
		protected void OnResultToStartAndStopRecording(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			VNP_RECORD rec = (VNP_RECORD)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(
				packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), typeof(VNP_RECORD));

			if (hdr.rescode == 0)
			{
				if (rec.mode == 1)
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.StartRecording_OK,
						Data = rec
					});
				}
				else
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.StopRecording_OK,
						Data = rec
					});
				}
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_NO_ALLOCATED_DISKS)
			{
				if (rec.mode == 1)
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.StartRecording_Failed,
						Description = Description.NoAllocatedDisks,
						Data = rec
					});
				}
				else
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.StopRecording_Failed,
						Description = Description.NoAllocatedDisks,
						Data = rec
					});
				}
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_ERRCODE_SESSION_INFO_CONNECTION_TIME_TOO_SHORT)
			{
				if (rec.mode == 1)
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.StartRecording_Failed,
						Description = Description.RecordingTimeTooShort,
						Data = rec
					});
				}
				else
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.StopRecording_Failed,
						Description = Description.RecordingTimeTooShort,
						Data = rec
					});
				}
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_NO_MORE_DISKS_SPACE)
			{
				if (rec.mode == 1)
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.StartRecording_Failed,
						Description = Description.DiskNoMoreFreeSpace,
						Data = rec
					});
				}
				else
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.StopRecording_Failed,
						Description = Description.DiskNoMoreFreeSpace,
						Data = rec
					});
				}
			}
			else
			{
				if (rec.mode == 1)
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.StartRecording_Failed,
						Data = rec
					});
				}
				else
				{
					this.FireResponse(new DeviceEventArgs()
					{
						Seq = hdr.sequence,
						ResponseCode = ResponseCode.StopRecording_Failed,
						Data = rec
					});
				}
			}
		}

		/// <summary>
		/// Data is true when the echoed sub-command is 16, the value RequestSearchAuthority sends
		/// for taking search control. An already existing authority is reported separately from a
		/// failure.
		/// </summary>
		protected void OnResultToRequestSearchAuthority(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.SearchAuthority_OK,
					Data = (hdr.command_sub == 16) ? true : false
				});
			}
			else if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_RESTORE_EXISTED)
			{
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.SearchAuthority_Already_Existed,
					Data = (hdr.command_sub == 16) ? true : false
				});
			}
			else
			{
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.SearchAuthority_Failed,
					Data = (hdr.command_sub == 16) ? true : false
				});
			}
		}

		/// <summary>
		/// Only success raises an event, carrying the raw result bytes. Other codes raise nothing,
		/// so a caller waiting on this sequence gets no answer.
		/// </summary>
		protected void OnResultToRequestDaySearch(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] resultList = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.DaySearch_OK,
					Data = resultList
				});
			}
		}

		/// <summary>
		/// Same as the day search handler, but also passes the header's reserved2 field as
		/// Daylight.
		/// </summary>
		protected void OnResultToRequestTimeSearch(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] resultList = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.TimeSearch_OK,
					Daylight = hdr.reserved2,
					Data = resultList
				});
			}
		}

		/// <summary>
		/// Raises only on success, with the raw event-search results of hdr.length bytes.
		/// </summary>
		protected void OnResultToRequestEventSearch(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] resultList = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.EventSearch_OK,
					Data = resultList
				});
			}
		}

		/// <summary>
		/// The PTZ result handlers below share one shape: on success they copy hdr.length payload
		/// bytes and raise the matching OK code. Any other code raises nothing.
		/// </summary>
		protected void OnResultToPTZMenuControl(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] resultList = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.PTZMenuControl_OK,
					Data = resultList
				});
			}
		}

		protected void OnResultToPTZControl(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] resultList = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.PTZControl_OK,
					Data = resultList
				});
			}
		}

		protected void OnResultToPowerPTZ(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] resultList = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.PowerPTZ_OK,
					Data = resultList
				});
			}
		}

		protected void OnResultToPreset(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] resultList = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);
				// The Preset event pairs the echoed sub-command (the action) with the payload.
				// preset._data must be at least hdr.length bytes or CopyTo throws.
				Preset preset = new Preset();
				preset._action = (Byte)hdr.command_sub;
				resultList.CopyTo(preset._data, 0);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.Preset_OK,
					Data = preset
				});
			}
		}

		protected void OnResultToAutoPan(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] resultList = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.AutoPan_OK,
					Data = resultList
				});
			}
		}

		protected void OnResultToScan(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] resultList = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.Scan_OK,
					Data = resultList
				});
			}
		}

		protected void OnResultToPattern(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] resultList = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.Pattern_OK,
					Data = resultList
				});
			}
		}

		/// <summary>
		/// On success the payload is passed back as the alarm output's ID bytes. Other codes raise
		/// nothing.
		/// </summary>
		protected void OnResultToRequestAlarmOutControl(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				Byte[] outUID = new Byte[hdr.length];
				Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), outUID, 0, outUID.Length);

				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.AlarmOutControl_OK,
					Data = outUID
				});
			}
		}

		/// <summary>
		/// Unlike most control handlers, this one raises an event for failure too, with no payload
		/// either way.
		/// </summary>
		protected void OnResultToTalk(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			if (hdr.rescode == (UInt16)VNPE_RESPONSE_CODE.VNP_RESCODE_COMMON_SUCCESSFUL)
			{
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.Talk_OK
				});
			}
			else
			{
				this.FireResponse(new DeviceEventArgs()
				{
					Seq = hdr.sequence,
					ResponseCode = ResponseCode.Talk_Failed
				});
			}
		}

		protected void OnResultToHeartbeat(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			switch ((VNPE_COMMAND_ID)hdr.command)
			{
			case VNPE_COMMAND_ID.VNP_CMDID_HEARTBEAT_INTERVAL_SET: break;
			}
		}

		/// <summary>
		/// Raises Get_IV_Rule_OK with the raw rule bytes, whatever the result code.
		/// </summary>
		protected void OnResultToRequestGetIVRule(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER hdr = packet.PacketHeader;

			Byte[] resultList = new Byte[hdr.length];
			Array.Copy(packet.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_CMD_HEADER)), resultList, 0, resultList.Length);

			this.FireResponse(new DeviceEventArgs()
			{
				Seq = hdr.sequence,
				ResponseCode = ResponseCode.Get_IV_Rule_OK,
				Data = resultList
			});
		}

		#endregion

		/// <summary>
		/// Handles packets the server pushes on its own, which start with a VNP_EVT_HEADER instead
		/// of a command header. Each handled event copies hdr.length bytes after that header and
		/// raises them through FireEvent with a matching EventCode. Media info change is parsed
		/// into a VNP_MEDIA_INFO struct instead, and several event IDs are ignored.
		/// </summary>
		protected void OnEvent(StateObject state)
		{
			Packet<VNP_EVT_HEADER> aux = state.Packet as Packet<VNP_EVT_HEADER>;
			if (aux != null)
			{
				VNP_EVT_HEADER hdr = aux.PacketHeader;

				switch ((VNPE_EVENT_ID)hdr.event_id)
				{
				case VNPE_EVENT_ID.VNP_EVENTID_ALARM_INPUT: break;
				case VNPE_EVENT_ID.VNP_EVENTID_MDVIDEO_INPUT: break;
				case VNPE_EVENT_ID.VNP_EVENTID_VIDEO_INPUT: break;
				case VNPE_EVENT_ID.VNP_EVENTID_VIDEO_SEG_INPUT: break;
				case VNPE_EVENT_ID.VNP_EVENTID_DEVICE_CONTROL: break;

				case VNPE_EVENT_ID.VNP_EVENTID_PTZ_AREA_ZOOM:
					{
						Byte[] resultList = new Byte[hdr.length];
						Array.Copy(aux.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_EVT_HEADER)), resultList, 0, resultList.Length);
						FireEvent(new DeviceEventArgs()
						{
							EventCode = EventCode.DeviceAreaZoomEvent,
							Data = resultList
						});
					}
					break;

				case VNPE_EVENT_ID.VNP_EVENTID_PTZ_AUTO_SCAN:
					{
						Byte[] resultList = new Byte[hdr.length];
						Array.Copy(aux.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_EVT_HEADER)), resultList, 0, resultList.Length);
						FireEvent(new DeviceEventArgs()
						{
							EventCode = EventCode.DeviceAutoScan,
							Data = resultList
						});
					}
					break;

				case VNPE_EVENT_ID.VNP_EVENTID_DEVICE_STATUS:
					{
						Byte[] resultList = new Byte[hdr.length];
						Array.Copy(aux.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_EVT_HEADER)), resultList, 0, resultList.Length);
						FireEvent(new DeviceEventArgs()
						{
							EventCode = EventCode.DeviceEvent,
							Data = resultList
						});
					}
					break;

				case VNPE_EVENT_ID.VNP_EVENTID_DEVICE_INSTALL:
					{
						Byte[] resultList = new Byte[hdr.length];
						Array.Copy(aux.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_EVT_HEADER)), resultList, 0, resultList.Length);
						FireEvent(new DeviceEventArgs()
						{
							EventCode = EventCode.DeviceIpInstall,
							Data = resultList
						});
					}
					break;

				case VNPE_EVENT_ID.VNP_EVENTID_IV_RULE_INFO_EVENT:
					{
						Byte[] resultList = new Byte[hdr.length];
						Array.Copy(aux.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_EVT_HEADER)), resultList, 0, resultList.Length);
						FireEvent(new DeviceEventArgs()
						{
							EventCode = EventCode.IV_RULE_INFO,
							Data = resultList
						});
					}
					break;

				case VNPE_EVENT_ID.VNP_EVENTID_MEDIA_INFO:
					{
						Byte[] resultList = new Byte[hdr.length];
						Array.Copy(aux.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_EVT_HEADER)), resultList, 0, resultList.Length);
						FireEvent(new DeviceEventArgs()
						{
							EventCode = EventCode.MediaEvent,
							Data = resultList
						});
					}
					break;

				case VNPE_EVENT_ID.VNP_EVENTID_MEDIA_INFO_CHANGE:
					{
						// Parsed straight from the stream at the event header's size, so the
						// payload is assumed to be exactly a VNP_MEDIA_INFO. The transport
						// properties are not updated here.
						VNP_MEDIA_INFO resultList = (VNP_MEDIA_INFO)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject(
						aux.PacketStream, System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_EVT_HEADER)), typeof(VNP_MEDIA_INFO));
						FireEvent(new DeviceEventArgs()
						{
							EventCode = EventCode.MediaInfoChangeEvent,
							Data = resultList
						});
					}
					break;

				case VNPE_EVENT_ID.VNP_EVENTID_VIDEO_LOSS_STATUS: break;
				}
			}
		}

		/// <summary>
		/// Heartbeat started by SetTimer after login and stopped by KillTimer on disconnect. Each
		/// tick sends the current UTC time as time_t with the session ID. The header's sequence is
		/// not set, so heartbeats do not use Seq, and their replies are dropped in OnResponse.
		/// </summary>
		protected override void OnTimer(Object sender, ElapsedEventArgs e)
		{
			VNP_CMD_HEADER cmdHeader = new VNP_CMD_HEADER();
			cmdHeader.majorversion = 2;
			cmdHeader.minorversion = 0;
			cmdHeader.type = (Byte)VNPE_TYPE.VNP_TYPE_REQUEST;
			cmdHeader.command = (UInt16)VNPE_COMMAND_ID.VNP_CMDID_HEARTBEAT;
			cmdHeader.length = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(VNP_HEARTBEAT));
			cmdHeader.session = (UInt32)this.SessionID;

			VNP_HEARTBEAT cmdBody = new VNP_HEARTBEAT();
			cmdBody.heartbeat_time = (UInt32)DataMan.Utility.Control.ConvertDateTimeToTimeT(DateTime.UtcNow);

			_socketConnection.BeginSend<VNP_CMD_HEADER, VNP_HEARTBEAT>(cmdHeader, cmdBody);
		}

		#endregion
		#endregion
	}
}
