/*
 * Runs one storage media connection and reassembles its incoming frames. Connect builds a TCP, UDP
 * or multicast connection from MediaProtocol, wires its callbacks to this class and connects. A
 * Connect_OK event triggers Authenticate, whose reply reaches OnResponse and
 * OnResultToAuthenticate and is reported through FireResponse. Media packets go through OnMedia,
 * which under a lock routes them by media_type to OnVideo or OnAudio. These gather packets into
 * streams per media session and frame sequence, and fire complete streams in order. Static
 * counters shared by every session are added to by those handlers, then logged and cleared every
 * five seconds by one shared timer.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using DataMan.Structs;
using DataMan.Serialization;
using DataMan.Network;
using DataMan.Enumerations;
using DataMan.Diagnostics;
using DataMan.Configuration;
using DataMan.EventArgs;

namespace DataMan
{
	internal sealed class StorageMediaSession : MediaSession
	{
		/// <summary>
		/// These are shared by all sessions: OnVideo and OnAudio add to them, and OnTimer logs and
		/// zeroes them every five seconds.
		/// </summary>
		private static double videoFrameCount = 0;
		private static double audioFrameCount = 0;
		private static double vidoeFrameLength = 0;
		private static double audioFrameLength = 0;

		private static Timer timer = null;

		private byte _mediaProtocol = 0;
		private byte _mediaType = 0;

		/// <summary>
		/// False until Connect has created a connection; after that it follows that connection's
		/// IsConnection.
		/// </summary>
		public bool IsConnected
		{
			get { return _socketConnection != null && _socketConnection.IsConnection; }
		}

		/// <summary>
		/// Must be set before Connect, because it picks the TCP, UDP or multicast connection;
		/// SendAudioFrame also sizes its chunks by it.
		/// </summary>
		public byte MediaProtocol
		{
			get { return this._mediaProtocol; }
			set { this._mediaProtocol = value; }
		}
		/// <summary>
		/// Sent in the media-link request by Authenticate and passed to the connection for TCP; it
		/// also selects the NVR_SEARCH handling in OnVideo.
		/// </summary>
		public byte MediaType
		{
			get { return this._mediaType; }
			set { this._mediaType = value; }
		}
		
		public StorageMediaSession(string address, int port) : base( address, port)
		{
			base.Address = address;
			// The timer is static, so only the first session creates it; it first fires after 5000
			// ms and then every 5000 ms.
			if (timer == null)
			{
				timer = new Timer(new TimerCallback(OnTimer));
				timer.Change(5000, 5000);
			}
		}

		#region member variables
		/// <summary>
		/// Held by OnMedia so that reassembly from concurrent media callbacks does not interleave.
		/// </summary>
		private object _thisLock = new object();
		/// <summary>
		/// There is one reassembly list per media session, matched by MediaID; lists are added in
		/// OnVideo and OnAudio and are not removed in this class, so an emptied list keeps routing
		/// its session's packets.
		/// </summary>
		protected List<VideoStreamList> _videoStreamLists = new List<VideoStreamList>(1024);
		protected List<AudioStreamList> _audioStreamLists = new List<AudioStreamList>(1024);
		/// <summary>
		/// Tracks whether search receiving is on, so that OnVideo calls EndReceiveSearch and
		/// StartReceiveSearch only when that state changes.
		/// </summary>
		private bool _receiveSearch = true;
		#endregion

		#region method connect / disconnect

		/// <summary>
		/// An existing connection is reused, and callbacks are attached only when it is first
		/// created, so repeated Connect calls do not stack handlers; an unknown protocol throws
		/// ArgumentException before anything is sent.
		/// </summary>
		public void Connect()
		{
			if (this.MediaProtocol == (byte)VNPE_Protocols.TCP)
			{
				if (this._socketConnection == null)
				{
					this._socketConnection = new TCPConnection(
						(VNP_MREQ_MTYPE)this.MediaType
						);
					this._socketConnection.Connect_Callback += new SocketConnection.SocketEventSink(OnConnect);
					this._socketConnection.Disconnect_Callback += new SocketConnection.SocketEventSink(OnDisconnect);
					this._socketConnection.Send_Callback += new SocketConnection.SocketEventSink(OnSend);
					this._socketConnection.Response_Callback += new SocketConnection.SocketEventSink(OnResponse);
					this._socketConnection.Media_Callback += new SocketConnection.SocketEventSink(OnMedia);
				}
			}
			else if (this.MediaProtocol == (byte)VNPE_Protocols.UDP)
			{
				if(this._socketConnection == null)
				{
					this._socketConnection = new UDPConnection();
					this._socketConnection.Connect_Callback += new SocketConnection.SocketEventSink(OnConnect);
					this._socketConnection.Disconnect_Callback += new SocketConnection.SocketEventSink(OnDisconnect);
					this._socketConnection.Send_Callback += new SocketConnection.SocketEventSink(OnSend);
					this._socketConnection.Response_Callback += new SocketConnection.SocketEventSink(OnResponse);
					this._socketConnection.Media_Callback += new SocketConnection.SocketEventSink(OnMedia);
				}
			}
			else if (this.MediaProtocol == (byte)VNPE_Protocols.MULTICAST_UDP)
			{
				if (this._socketConnection == null)
				{
					this._socketConnection = new MulticastConnection();
					this._socketConnection.Connect_Callback += new SocketConnection.SocketEventSink(OnConnect);
					this._socketConnection.Disconnect_Callback += new SocketConnection.SocketEventSink(OnDisconnect);
					this._socketConnection.Send_Callback += new SocketConnection.SocketEventSink(OnSend);
					this._socketConnection.Response_Callback += new SocketConnection.SocketEventSink(OnResponse);
					this._socketConnection.Media_Callback += new SocketConnection.SocketEventSink(OnMedia);
				}
			}

			else
			{
				throw new ArgumentException();
			}

			string strConAddr = this.Address;
			// An address starting with a letter is taken as a host name and replaced by its first
			// IPv4 address; if it has none, the name is passed on unchanged. An empty Address
			// throws IndexOutOfRangeException here.
			if( (strConAddr[0]>='A'&&strConAddr[0]<='Z') || (strConAddr[0]>='a'&&strConAddr[0]<='z') )
			{
				IPHostEntry tmpHostEntry = Dns.GetHostEntry(strConAddr);
				for( int i=0; i<tmpHostEntry.AddressList.Length; i++)
				{
					if( tmpHostEntry.AddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
					{
						strConAddr = tmpHostEntry.AddressList[i].ToString();
						break;
					}
				}
			}
			this._socketConnection.Connect(strConAddr, this.Port);				
		}
		/// <summary>
		/// Sends a version 2.0 CMD_MEDIA_LINK request whose length field is the marshalled size of
		/// VNP_MEDIA_LINK; the payload carries only MediaType, and the header reuses the base
		/// SessionID. The reply arrives in OnResponse.
		/// </summary>
		protected void Authenticate()
		{
			VNP_CMD_HEADER headerVnp = new VNP_CMD_HEADER();
			headerVnp.majorversion = 2;
			headerVnp.minorversion = 0;
			headerVnp.type = (ushort)VNPE_MessageType.Type_Request;
			headerVnp.command = (int)VNPE_COMMAND_ID.CMD_MEDIA_LINK;
			headerVnp.length = (uint)Marshal.SizeOf(typeof(VNP_MEDIA_LINK));
			headerVnp.session = base.SessionID;

			VNP_MEDIA_LINK mediaLink = new VNP_MEDIA_LINK();
			mediaLink.mtype = this.MediaType;

			_socketConnection.BeginSend(headerVnp, mediaLink);
		}
		public void Disconnect()
		{
			if (_socketConnection == null) return;
			_socketConnection.Disconnect();
		}
		
		private void OnConnect(StateObject state)
		{
			// The connect result is forwarded first for every outcome; authentication follows only
			// on Connect_OK.
			FireResponse(state.EventArgs);
			if (state.EventArgs.ResponseCode == ResponseCode.Connect_OK)
			{
				// 1. 인증
				Authenticate();
			}
		}
		private void OnDisconnect(StateObject state)
		{
			FireResponse(state.EventArgs);
		}
		#endregion
		#region method send / response / media

		private void OnSend(StateObject state)
		{

		}
		private void OnResponse(StateObject state)
		{
			Packet<VNP_CMD_HEADER> packet = state.Packet as Packet<VNP_CMD_HEADER>;
			if (packet != null)
			{
				VNP_CMD_HEADER packetHeader = packet.PacketHeader;
				// Command 50 is dropped before both the switch and the log line below.
				if (packetHeader.command == 50) return;

				VNPE_COMMAND_ID cmd = (VNPE_COMMAND_ID)packetHeader.command;
				switch (cmd)
				{
					case VNPE_COMMAND_ID.CMD_MEDIA_LINK:
						// On rescode 0 this fires Authenticate_OK and then MediaLink_OK below, so
						// listeners see two events in that order; any other code fires only
						// Authenticate_Failed.
						this.OnResultToAuthenticate(packet);

						if (packetHeader.rescode == 0)
						this.FireResponse(new DeviceEventArgs()
						{
							Seq = packetHeader.sequence,
							ResponseCode = ResponseCode.MediaLink_OK,
							Command = packetHeader.command,
							SubCommand = packetHeader.command_sub
						});
						break;
				}
				// Every command other than CMD_MEDIA_LINK only reaches this log.
				SolralixDebug.WriteLine(string.Format(
					"*** OnRes.SMS :\t cmd = {0}, sub_cmd = {1}, res = {2}, len = {3} ***",
					((VNPE_COMMAND_ID)packetHeader.command).ToString(),
					((VNPE_SUB_COMMAND_ID)packetHeader.command_sub).ToString(),
					((VNPE_RESPONSE_CODE)packetHeader.rescode).ToString(),
					packetHeader.length));
			}
		}

		private void OnTimer(object state)
		{
			// For example, 120 video and 40 audio frames log 160 images; a quiet interval logs
			// nothing, but the counters are still reset.
			double frameCount = videoFrameCount + audioFrameCount;
			if (frameCount > 0)
			{
				SolralixDebug.WriteLine(string.Format(
					"[5 sec] {0} images received. (Video({1}, {3} bytes), Audio({2}, {4} bytes))", 
					frameCount,
					videoFrameCount, audioFrameCount,
					vidoeFrameLength, audioFrameLength));
			}

			videoFrameCount = 0;
			audioFrameCount = 0;
			vidoeFrameLength = 0;
			audioFrameLength = 0;
		}

		/// <summary>
		/// Maps rescode to events. Code 0 fires Authenticate_OK and calls ChangeNetworkEndPoint,
		/// while 4353 and 4105 fire Authenticate_Failed but keep the connection. Any other code
		/// fires Authenticate_Failed and then disconnects.
		/// </summary>
		protected void OnResultToAuthenticate(Packet<VNP_CMD_HEADER> packet)
		{
			VNP_CMD_HEADER packetHeader = packet.PacketHeader;

			if (packetHeader.rescode == 0) // success
			{
				FireResponse(new DeviceEventArgs()
				{
					Seq = packetHeader.sequence,
					ResponseCode = ResponseCode.Authenticate_OK,
					Command = packetHeader.command,
					SubCommand = packetHeader.command_sub
				});

				// 그룹 요청 시, 연결을 맺을 수 있기 때문에 차단을 푼다.
				_socketConnection.ChangeNetworkEndPoint();
			}
			else if (packetHeader.rescode == 4353 || // 100 connection exist.
				packetHeader.rescode == 4105) // 1 잘못된 사용자 ID 혹은 password가 틀린 경우 
			{
				FireResponse(new DeviceEventArgs()
				{
					Seq = packetHeader.sequence,
					ResponseCode = ResponseCode.Authenticate_Failed,
					Command = packetHeader.command,
					SubCommand = packetHeader.command_sub
				});
			}
			else  // 기타
			{
				FireResponse(new DeviceEventArgs()
				{ 
					Seq = packetHeader.sequence,
					ResponseCode = ResponseCode.Authenticate_Failed,
					Command = packetHeader.command,
					SubCommand = packetHeader.command_sub
				});

				Disconnect();
			}
		}
		protected void OnMedia(StateObject state)
		{
			Packet<VNP_MEDIA_HEADER> packet = state.Packet as Packet<VNP_MEDIA_HEADER>;
			if (packet != null)
			{
				VNP_MEDIA_HEADER packetHeader = packet.PacketHeader;

				// object locking
				lock (_thisLock)
				{
					// Types 1 and 2 are reassembled, type 3 is wrapped whole in a VideoStream and
					// fired at once, and any other type is dropped.
					if (packetHeader.media_type == 1)
					{
						OnVideo(packet);
					}
					else if (packetHeader.media_type == 2)
					{
						OnAudio(packet);
					}
					else if (packetHeader.media_type == 3)
					{
						VideoStream event_stream = new VideoStream(packet);
						FireVideo(event_stream);
					}
				}
			}
		}
		/// <summary>
		/// Adds a video packet to its session's list by frame_sequence, trims incomplete streams
		/// from the head, then fires complete streams from the front.
		/// </summary>
		protected void OnVideo(Packet<VNP_MEDIA_HEADER> packet)
		{
			VNP_MEDIA_HEADER packetHeader = packet.PacketHeader;
			
			videoFrameCount ++;
			vidoeFrameLength += packet.PacketStreamLength;

			// A session gets a list only when its first stream was not complete on its first
			// packet.
			VideoStreamList videoStreamList
				= _videoStreamLists.Find(delegate(VideoStreamList item)
						{
							return item.MediaID == packetHeader.media_session;
						});

			// VideoStreamList가 존재할 경우. 
			if (videoStreamList != null)
			{
				int index
					= videoStreamList.FindIndex(delegate(VideoStream videoStream)
							{
								return (videoStream.FrameSequence == packetHeader.frame_sequence);
							});
				if (index != -1)
				{
					// 동일한 FrameSequence가 있을 경우 Add VideoPacket
					videoStreamList[index].AddVideoPacket(packet);
				}
				else
				{
					// 동일한 FrameSequence가 없을 경우 VideoStream 생성 및 정렬하여 삽입
					VideoStream videoStream = new VideoStream();
					videoStream.AddVideoPacket(packet);
					videoStreamList.InsertSorted(videoStream);
				}

				// 완성된 첫번째 비디오 아이템이 나올때까지 VideoStreamList의 맨 앞부분 삭제
				while (videoStreamList.Count > 0)
				{
					// When the head is incomplete, everything before the first complete FrameType
					// 1 stream is dropped; that stream becomes the head, so the loop ends. Without
					// such a stream, the list waits unchanged. Example: [5 incomplete, 6 complete
					// type 2, 7 complete type 1, 8 complete, 9 incomplete] drops 5 and 6.
					if (videoStreamList[0].StreamComplete)
					{
						break;
					}

					// 첫번째 비디오 아이템이 완성되지 않은 경우는, 그 뒤에 정상영상
					// I-frame이 있는지 검사하여 있을 경우는 그 앞까지 모두 제거한다.
					index = videoStreamList.FindIndex(delegate(VideoStream videoStream)
							{
								return (videoStream.FrameType == 1)&&(videoStream.StreamComplete);
							});
					if (index != -1)
					{
						SolralixDebug.WriteLine(string.Format("[NVR.SP] drops {0} incomplete video streams.", index));
						videoStreamList.RemoveRange(0, index);
					}
					else
					{
						break;
					}
				}

				// 완성된 첫번째 비디오 아이템 이후 완성되지 않은 아이템이 나올때 까지 Fire하고 꺼낸다
				int count = videoStreamList.Count;
				// Continuing the example, 7 and 8 are fired, i stops at 2 on stream 9, and only 9
				// remains.
				int i = 0;
				for (; i < count; i++ )
				{
					VideoStream videoStream = videoStreamList[i];
					if (videoStream.StreamComplete)
						FireVideo(videoStream);
					else
						break;
				}
				videoStreamList.RemoveRange(0, i);

			}
			// VideoStreamList가 존재하지 않을 경우 
			else
			{
				// VideoStream 생성
				VideoStream videoStream = new VideoStream();
				videoStream.AddVideoPacket(packet);

				// 바로 완료되면 바로 Fire, 
				if (videoStream.StreamComplete)
				{
					// A stream that is complete on its first packet is fired without a list. In
					// NVR_SEARCH mode, a FireVideo result above 50 stops search receiving; any
					// other result or mode restarts it if it was stopped.
					int resultCode = FireVideo(videoStream);
					if( MediaType == (byte)VNPE_Stream_Type.NVR_SEARCH && resultCode > 50 )
					{
						if( _receiveSearch )
						{
							_receiveSearch = false;
							_socketConnection.EndReceiveSearch();
						}
					}
					else
					{
						if( !_receiveSearch )
						{
							_receiveSearch = true;
							_socketConnection.StartReceiveSearch();
						}
					}
				}
				// 그렇지 않으면 VSL을 신규로 만드는 작업 추가
				else
				{
					VideoStreamList newVideoStreamList = new VideoStreamList();
					newVideoStreamList.InsertSorted(videoStream);
					_videoStreamLists.Add(newVideoStreamList);
				}
			}
		}
		/// <summary>
		/// Uses the same reassembly as OnVideo, except that any complete stream, not only FrameType
		/// 1, can become the new head.
		/// </summary>
		protected void OnAudio(Packet<VNP_MEDIA_HEADER> packet)
		{
			VNP_MEDIA_HEADER packetHeader = packet.PacketHeader;

			audioFrameCount ++;
			audioFrameLength += packet.PacketStreamLength;
			{
				// AudioStreamList 찾기
				AudioStreamList audioStreamList
					= _audioStreamLists.Find(delegate(AudioStreamList item)
							{
								return item.MediaID == packetHeader.media_session;
							});

				if (audioStreamList != null)
				{
					// AudioStreamList 안의 AudioStream 찾기
					int index
						= audioStreamList.FindIndex(delegate(AudioStream audioStream)
								{
									return (audioStream.FrameSequence == packetHeader.frame_sequence);
								});
					if (index != -1)
					{
						// 동일한 FrameSequence가 있을 경우 Add AudioPacket
						audioStreamList[index].AddAudioPacket(packet);
					}
					else
					{
						// 동일한 FrameSequence가 없을 경우, AudioStream 생성 후
						// 정렬하여 AudioStreamList에 추가
						AudioStream audioStream = new AudioStream();
						audioStream.AddAudioPacket(packet);
						// InsertSorted orders by FrameSequence, so streams fire in sequence order
						// rather than arrival order.
						audioStreamList.InsertSorted(audioStream);
					}

					// "완성된 첫번째 오디오 아이템(StreamComplete가 true인 아이템)"이
					// 나올때까지 AudioStreamList의 맨 앞부분 삭제
					while (audioStreamList.Count > 0)
					{
						if (audioStreamList[0].StreamComplete)
						{
							break;
						}

						// The head is incomplete here, so index is at least 1 and each pass
						// removes items.
						index = audioStreamList.FindIndex(delegate(AudioStream audioStream)
								{
									return audioStream.StreamComplete;
								});
						if (index != -1)
						{
							string log = string.Format("[NVR.SP] drops {0} incomplete audio streams.", index);
							SolralixDebug.WriteLine(log);
							audioStreamList.RemoveRange(0, index);
						}
						else
						{
							break;
						}
					}

					// 완성된 첫번째 오디오 아이템 이후 완성되지 않은 아이템이 나올때 
					// 까지 Fire하고 꺼낸다
					int count = audioStreamList.Count;
					int i = 0;
					for (; i < count; i++ )
					{
						AudioStream audioStream = audioStreamList[i];
						if (audioStream.StreamComplete)
							FireAudio(audioStream);
						else
							break;
					}
					audioStreamList.RemoveRange(0, i);

				}
				else
				{
					// AudioStreamList가 없을 경우, AudioStream 생성
					AudioStream audioStream = new AudioStream();
					audioStream.AddAudioPacket(packet);

					// AudioStream이 complete될 경우 바로 Fire
					if (audioStream.StreamComplete)
					{
						FireAudio(audioStream);
					}
					// complete되지 않을 경우, AudioSteamList를 신규로 만들어 추가
					else
					{
						// InsertSorted copies this stream's MediaID into the new list, which lets
						// later packets of the session find it in the lookup above.
						AudioStreamList newAudioStreamList = new AudioStreamList();
						newAudioStreamList.InsertSorted(audioStream);
						_audioStreamLists.Add(newAudioStreamList);
					}
				}


			}
		}
		#endregion

		#region method additional
		/// <summary>
		/// Passes through to StartReceiveSearch without updating _receiveSearch, and does nothing
		/// before Connect.
		/// </summary>
		public void BeginReceiveSearchBackup()
		{
			if (_socketConnection != null)
				_socketConnection.StartReceiveSearch();
		}
		public bool StartMulticast(int multicastPort)
		{
			// Returns false when Connect has not created a connection.
			if (_socketConnection == null) return false;
			return _socketConnection.StartMulticast(multicastPort);
		}
		public void JoinMulticastGroup(IPAddress multicastAddress)
		{
			if (_socketConnection == null) return;
			_socketConnection.JoinMulticastGroup(multicastAddress);
		}
		public void DropMulticastGroup(IPAddress multicastAddress)
		{
			if (_socketConnection == null) return;
			_socketConnection.DropMulticastGroup(multicastAddress);
		}
		#endregion

		#region method for audio TTX
		private ushort _frameSequence = 0;
		private byte[] _cameraID2 = null;
		/// <summary>
		/// Must be called before SendAudioFrame, because the stored ID goes into every frame sent.
		/// </summary>
		public void StartAudioTransfer(byte[] cameraID2)
		{
			_cameraID2 = cameraID2;
		}
		/// <summary>
		/// Requires a connection, since _socketConnection is used without a null check.
		/// TransferSize is 0 for TCP and 1024 otherwise. GetAudioBytes is called until it returns
		/// null, and each chunk is sent with the same PacketHeader. _frameSequence rises by one per
		/// frame and wraps from 65535 to 0.
		/// </summary>
		public void SendAudioFrame(byte[] frame)
		{
			AudioTransfer audioTransfer = new AudioTransfer();
			audioTransfer.TransferSize = (this.MediaProtocol == (byte)VNPE_Protocols.TCP) 
				? 0 
				: 1024;

			audioTransfer.SetAudioFrame(_cameraID2, _frameSequence++, frame);

			byte[] bytes = audioTransfer.GetAudioBytes();
			while (bytes != null)
			{
				_socketConnection.BeginSend(audioTransfer.PacketHeader, bytes);
				bytes = audioTransfer.GetAudioBytes();
			}
		}
		#endregion
	}
}

namespace DataMan.Utility
{
	/// <summary>
	/// Holds the auto-scan multicast group address and four port numbers as public static fields,
	/// so they can be changed at runtime.
	/// </summary>
	public class AUTOSCAN
	{
		public static string IP_ADDRESS = "224.94.0.1";
		public static int MASTER_TO_CLIENT = 9045;
		public static int CLIENT_TO_MASTER = 9046;
		public static int STORAGE_TO_MASTER = 9047;
		public static int MASTER_TO_STORAGE = 9048;
	}
}
