/*
 * Manages a media connection to a device. StorageMediaSession picks a TCP, UDP or multicast
 * SocketConnection from MediaProtocol, turns a host name into an IPv4 address and connects. Socket
 * callbacks then drive the flow: a successful connect sends a MEDIA_LINK authentication request,
 * and its reply raises Authenticate_OK or Authenticate_Failed through the Response event. Incoming
 * media packets are grouped into per-session lists of frames ordered by sequence. Only complete
 * frames reach the Video or Audio events, and incomplete frames ahead of a usable one are dropped.
 * Sending audio needs StartAudioTransfer before SendAudioFrame.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;

using DataMan.EventArgs;
using DataMan.Network;
using DataManStructs;

namespace DataMan
{
    /// <summary>
    /// Holds the endpoint and session number that every session shares; the connection field stays
    /// null until a subclass creates one in Connect.
    /// </summary>
    abstract class Session
    {
        protected SocketConnection _socketConnection = null;

        public string Address { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Copied into the header of the MEDIA_LINK request sent by Authenticate.
        /// </summary>
        public ushort SessionID { get; set; }

        public Session(string address, int port)
        {
            Address = address;
            Port = port;
        }
    }

    /// <summary>
    /// Adds the three events through which sessions report connection results and deliver media
    /// frames to subscribers.
    /// </summary>
    abstract class MediaSession : Session
    {
        public MediaSession( string address, int port ) : base( address, port ) {}

        public delegate void DeviceEventSink(DeviceEventArgs e);
        /// <summary>
        /// Media handlers return an int; OnVideo reads the video handler's result as a receive
        /// interval, while audio results are ignored.
        /// </summary>
        public delegate int  MediaEventSink(MediaEventArgs e);

        public event DeviceEventSink Response;
        public event MediaEventSink Video;
        public event MediaEventSink Audio;

        protected void FireResponse(DeviceEventArgs e)
        {
            if (Response != null)
            {
                Response(e);
            }
        }

        /// <summary>
        /// Returns the handler's result, or -1 when nobody is subscribed; with several subscribers
        /// the multicast delegate returns the last handler's value.
        /// </summary>
        protected int FireVideo(MediaStream mediaStream)
        {
            if (Video != null)
            {
                return Video(new MediaEventArgs(){MediaStream = mediaStream});
            }

            return -1;
        }

        protected void FireAudio(MediaStream mediaStream)
        {
            if (Audio != null)
            {
                Audio(new MediaEventArgs(){MediaStream = mediaStream});
            }
        }
    }

    class StorageMediaSession :MediaSession
    {
        #region Fields
        /// <summary>
        /// Set by StartAudioTransfer and stamped on every outgoing audio frame; it is null until
        /// then.
        /// </summary>
        byte[] _cameraID2;
        /// <summary>
        /// Taken and then incremented for each sent audio frame, so the first frame is 0; under
        /// default unchecked arithmetic it wraps from 65535 back to 0.
        /// </summary>
        ushort _frameSequence;
        #endregion

        #region Properties
        public bool IsConnection
        {
            get { return _socketConnection != null && _socketConnection.IsConnection; }
        }

        public byte MediaProtocol { get; set; }
        public byte MediaType { get; set; }
        #endregion

        public StorageMediaSession(string address, int port) : base(address, port) 
        {
            Address = address;
        }

        /// <summary>
        /// Creates the connection only when none exists, choosing UNICAST→TCP, SNS_UDP→UDP or
        /// MULTICAST→multicast, and wires all five callbacks to this session. Any other
        /// MediaProtocol throws ArgumentException before connecting. An existing connection is
        /// reused as is, even if MediaProtocol has changed since it was built.
        /// </summary>
        public void Connect()
        {
            if (MediaProtocol == (byte)VNP_MEDIA_TYPE.UNICAST)
            {
                if (_socketConnection == null)
                {
                    _socketConnection = new TCPConnection();
                    _socketConnection.Connect_Callback += new SocketConnection.SocketEventSink(OnConnect);
                    _socketConnection.Disconnect_Callback += new SocketConnection.SocketEventSink(OnDisconnect);
                    _socketConnection.Send_Callback += new SocketConnection.SocketEventSink(OnSend);
                    _socketConnection.Response_Callback += new SocketConnection.SocketEventSink(OnResponse);
                    _socketConnection.Media_Callback += new SocketConnection.SocketEventSink(OnMedia);
                }
            }
            else if (MediaProtocol == (byte)VNP_MEDIA_TYPE.SNS_UDP)
            {
                if (_socketConnection == null)
                {
                    _socketConnection = new UDPConnection();
                    _socketConnection.Connect_Callback += new SocketConnection.SocketEventSink(OnConnect);
                    _socketConnection.Disconnect_Callback += new SocketConnection.SocketEventSink(OnDisconnect);
                    _socketConnection.Send_Callback += new SocketConnection.SocketEventSink(OnSend);
                    _socketConnection.Response_Callback += new SocketConnection.SocketEventSink(OnResponse);
                    _socketConnection.Media_Callback += new SocketConnection.SocketEventSink(OnMedia);
                }
            }
            else if (MediaProtocol == (byte)VNP_MEDIA_TYPE.MULTICAST)
            {
                if (_socketConnection == null)
                {
                    _socketConnection = new MulticastConnection();
                    _socketConnection.Connect_Callback += new SocketConnection.SocketEventSink(OnConnect);
                    _socketConnection.Disconnect_Callback += new SocketConnection.SocketEventSink(OnDisconnect);
                    _socketConnection.Send_Callback += new SocketConnection.SocketEventSink(OnSend);
                    _socketConnection.Response_Callback += new SocketConnection.SocketEventSink(OnResponse);
                    _socketConnection.Media_Callback += new SocketConnection.SocketEventSink(OnMedia);
                }
            }
            else
            {
                throw new ArgumentException();
            }

            // An address starting with a letter is treated as a host name and resolved through
            // DNS, and the first IPv4 entry is used. For example, a name resolving to an IPv6 and
            // then an IPv4 address connects to the IPv4 one. If no entry is IPv4, the name is
            // passed on unchanged. An empty Address throws on the index.
            string strAddress = Address;
            if ((Address[0] >= 'A' && Address[0] <= 'Z') || (Address[0] >= 'a' && Address[0] <= 'z'))
            {
                IPHostEntry ipHostEntry = Dns.GetHostEntry(Address);
                for (int i = 0; i < ipHostEntry.AddressList.Length; i++)
                {
                    if (ipHostEntry.AddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        strAddress = ipHostEntry.AddressList[i].ToString();
                        break;
                    }
                }
            }

            // The outcome arrives later through Connect_Callback, handled by OnConnect, not from
            // this call.
            _socketConnection.Connect(strAddress, Port);
        }

        /// <summary>
        /// Sends a version 2.0 MEDIA_LINK request whose length field is the marshalled size of the
        /// body, carrying SessionID and the requested MediaType. OnConnect calls it only after
        /// Connect_OK, and OnResultToAuthenticate handles the reply.
        /// </summary>
        protected void Authenticate()
        {
            VNP_CMD_HEADER request = new VNP_CMD_HEADER()
            {
                majorversion = 2,
                minorversion = 0,
                type = (byte)VNP_HEADER_TYPE.REQUEST,
                command = (byte)VNPE_COMMAND_ID.MEDIA_LINK,
                length = (uint)Marshal.SizeOf(typeof(VNP_MEDIA_LINK)),
                session = SessionID
            };


            VNP_MEDIA_LINK packet = new VNP_MEDIA_LINK()
            {
                mtype = MediaType
            };

            _socketConnection.BeginSend<VNP_CMD_HEADER, VNP_MEDIA_LINK>(request, packet);
        }

        /// <summary>
        /// Only suppresses finalization; releasing the connection still requires Disconnect.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unhooks the callbacks first so no events reach this session during teardown. It
        /// disconnects only if still connected, stops the worker and clears the field so the next
        /// Connect builds a fresh connection. A second call finds null and returns.
        /// </summary>
        public void Disconnect()
        {
            if (_socketConnection == null) return;
            {
                _socketConnection.Connect_Callback -= new SocketConnection.SocketEventSink(OnConnect);
                _socketConnection.Disconnect_Callback -= new SocketConnection.SocketEventSink(OnDisconnect);
                _socketConnection.Send_Callback -= new SocketConnection.SocketEventSink(OnSend);
                _socketConnection.Response_Callback -= new SocketConnection.SocketEventSink(OnResponse);
                _socketConnection.Media_Callback -= new SocketConnection.SocketEventSink(OnMedia);

                if (_socketConnection.IsConnection)
                {
                    _socketConnection.Disconnect();
                }

                _socketConnection.CloseWorker();
                _socketConnection = null;
            }
        }

        /// <summary>
        /// Stops the worker but keeps the connection object and its callbacks, unlike Disconnect.
        /// </summary>
        public void CloseWorker()
        {
            if (_socketConnection == null) return;
            _socketConnection.CloseWorker();
        }

        /// <summary>
        /// These multicast pass-throughs do nothing, or return false, when Connect has not created
        /// a connection.
        /// </summary>
        public bool StartMulticast(int multicastPort)
        {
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

        /// <summary>
        /// Must be called before SendAudioFrame, which uses this identifier for every frame.
        /// </summary>
        public void StartAudioTransfer( byte[] cameraID2 )
        {
            _cameraID2 = cameraID2;
        }

        /// <summary>
        /// Needs a connection from Connect. Over UNICAST the transfer size is 0, otherwise
        /// DEFAULT_TRANSFER_SIZE. GetAudioBytes is called until it returns null, and each buffer it
        /// yields is sent with the transfer's PacketHeader.
        /// </summary>
        public void SendAudioFrame( byte[] frame )
        {
            AudioTransfer transfer = new AudioTransfer(){
                TransferSize = MediaProtocol == (byte)VNP_MEDIA_TYPE.UNICAST ?
                         0 : (int)VNP_NETWORK_CONST.DEFAULT_TRANSFER_SIZE};
            transfer.SetAudioFrame(_cameraID2, _frameSequence++, frame);

            byte[] buffer = transfer.GetAudioBytes();
            while (buffer != null)
            {
                _socketConnection.BeginSend<VNP_MEDIA_HEADER, byte[]>(transfer.PacketHeader, buffer);
                buffer = transfer.GetAudioBytes();
            }
        }

        #region SocketConnection Event Callback Functions

        /// <summary>
        /// Relays the connect result before starting authentication, so subscribers see the connect
        /// event ahead of any authentication event.
        /// </summary>
        private void OnConnect(StateObject state)
        {
            FireResponse(state.EventArgs);
            if (state.EventArgs.ResponseCode == ResponseCode.Connect_OK)
            {
                Authenticate();
            }
        }

        private void OnDisconnect(StateObject state)
        {
            FireResponse(state.EventArgs);
        }

        private void OnSend(StateObject state)
        {
        }

        /// <summary>
        /// Only packets with a command header are handled, and only MEDIA_LINK replies trigger an
        /// action; every handled reply is also logged.
        /// </summary>
        private void OnResponse(StateObject state)
        {
            Packet<VNP_CMD_HEADER> packet = state.Packet as Packet<VNP_CMD_HEADER>;
            if( packet != null )
            {
                VNP_CMD_HEADER packetHeader = packet.PacketHeader;
                switch( packetHeader.command )
                {
                    case (byte)VNPE_COMMAND_ID.MEDIA_LINK:
                        OnResultToAuthenticate(packet);
                        break;
                }

                DataMan.Diagnostics.NiwDebug.WriteLine(string.Format("*** DataMan.StorageMediaSession:\t command = {0}, rescode = {1}, length = {2} ***", 
                        ((VNPE_COMMAND_ID)packetHeader.command).ToString(), ((VNPE_RESPONSE_CODE)packetHeader.rescode).ToString(), packetHeader.length));

            }
        }
        #endregion

        #region Command to Result Method

        /// <summary>
        /// NONE_ERROR reports Authenticate_OK and switches the network endpoint. INVALID_LICENSE
        /// and CONNECTION_LIMIT report failure but keep the connection. Any other code reports
        /// failure and disconnects. Each event carries the reply's sequence number.
        /// </summary>
        protected void OnResultToAuthenticate(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER packetHeader = packet.PacketHeader;

            if (packetHeader.rescode == (byte)VNPE_RESPONSE_CODE.NONE_ERROR )
            {
                FireResponse(new DeviceEventArgs() { Seq = packetHeader.sequence, ResponseCode = ResponseCode.Authenticate_OK });

                _socketConnection.ChangeNetworkEndPoint();
                return;
            }

            if (packetHeader.rescode == (byte)VNPE_RESPONSE_CODE.INVALID_LICENSE ||
                 packetHeader.rescode == (byte)VNPE_RESPONSE_CODE.CONNECTION_LIMIT)
            {
                FireResponse(new DeviceEventArgs() { Seq = packetHeader.sequence, ResponseCode = ResponseCode.Authenticate_Failed });
                return;
            }

            FireResponse(new DeviceEventArgs() { Seq = packetHeader.sequence, ResponseCode = ResponseCode.Authenticate_Failed });
            Disconnect();
        }

        #endregion

        #region Media Callback Method
        /// <summary>
        /// Runs under _thisLock so callbacks from different threads cannot change the stream lists
        /// at the same time. Playback video skips reassembly: one VideoStream is built from the
        /// single packet and fired. Other media types are ignored.
        /// </summary>
        protected void OnMedia(StateObject state)
        {
            Packet<VNP_MEDIA_HEADER> packet = state.Packet as Packet<VNP_MEDIA_HEADER>;
            if( packet != null )
            {
                VNP_MEDIA_HEADER packetHeader = packet.PacketHeader;

                lock (_thisLock)
                {
                    if (packetHeader.media_type == (byte)VNPE_MEDIA_TYPE.VIDEO)
                        OnVideo(packet);
                    else if (packetHeader.media_type == (byte)VNPE_MEDIA_TYPE.AUDIO)
                        OnAudio(packet);
                    else if (packetHeader.media_type == (byte)VNPE_MEDIA_TYPE.PLAYBACK_VIDEO)
                    {
                        VideoStream videoStream = new VideoStream(packet);
                        FireVideo(videoStream);
                    }
                }
            }
        }
        /// <summary>
        /// One list per media session id, each holding that session's frames in sequence order
        /// until they can be delivered.
        /// </summary>
        protected List<VideoStreamList> _videoStreamLists = new List<VideoStreamList>();
                
        protected void OnVideo(Packet<VNP_MEDIA_HEADER> packet)
        {
            VNP_MEDIA_HEADER packetHeader = packet.PacketHeader;

            VideoStreamList videoStreamList = _videoStreamLists.Find(item => item.MediaID == packetHeader.media_session);
            if (videoStreamList != null)
            {
                // A packet joins the frame with the same frame_sequence, or starts a new frame
                // inserted in order.
                int index = videoStreamList.FindIndex(videoStream => videoStream.FrameSequence == packetHeader.frame_sequence);
                if (index != -1)
                {
                    videoStreamList[index].AddVideoPacket(packet);
                }
                else
                {
                    VideoStream videoStream = new VideoStream();
                    videoStream.AddVideoPacket(packet);
                    videoStreamList.InsertSorted(videoStream);
                }

                // If the head frame is incomplete but a later complete key frame exists,
                // everything before that key frame is dropped. For example, [3 incomplete, 4
                // incomplete, 5 complete key] loses 3 and 4 and resumes at 5. Without such a key
                // frame the list waits for more packets.
                while (videoStreamList.Count > 0)
                {
                    if (videoStreamList[0].StreamComplete) break;

                    index = videoStreamList.FindIndex(videoStream => 
                        videoStream.FrameType == (byte)VNPE_MEDIA_FTYPE.KEY && videoStream.StreamComplete);
                    if (index == -1) break;

                    string info = string.Format("drops {0} incomplete video streams.", index);
                    DataMan.Diagnostics.NiwDebug.WriteLine(info);

                    videoStreamList.RemoveRange(0, index);
                }

                // Fires the leading run of complete frames in order and removes only those. For
                // example, [complete, complete, incomplete, complete] fires two frames and keeps
                // the last two.
                int videoStreamCount = videoStreamList.Count;
                int i=0;
                for (; i<videoStreamCount; i++ )
                {
                    VideoStream stream = videoStreamList[i];
                    if( !stream.StreamComplete ) break;
                    
                    FireVideo(stream);
                }

                videoStreamList.RemoveRange(0, i);

            }
            else
            {
                // For a session with no list, a frame complete in one packet is fired at once;
                // otherwise a new list is started for that session.
                VideoStream stream = new VideoStream();
                stream.AddVideoPacket(packet);

                if (stream.StreamComplete)
                {
                    // For forward-search sessions, an interval above RECEIVE_CONTINUITY ends
                    // search receiving. Any other case, non-search sessions included, starts it.
                    // _receiveSearch makes each call happen only when the state changes.
                    int receiveInterval = FireVideo(stream);

                    if (MediaType == (byte)VNP_MSESSION_TYPE.SESSION_SEARCH_FWD &&
                        receiveInterval > (int)VNP_NETWORK_CONST.RECEIVE_CONTINUITY)
                    {
                        if (_receiveSearch)
                        {
                            _receiveSearch = false;
                            _socketConnection.EndReceiveSearch();
                        }
                    }
                    else
                    {
                        if (!_receiveSearch)
                        {
                            _receiveSearch = true;
                            _socketConnection.StartReceiveSearch();
                        }
                    }
                }
                else
                {
                    VideoStreamList newStreamList = new VideoStreamList();
                    newStreamList.InsertSorted(stream);
                    _videoStreamLists.Add(newStreamList);
                }
            }
        }

        private object _thisLock = new object();
        /// <summary>
        /// Starts true, so the first StartReceiveSearch call in OnVideo happens only after an
        /// EndReceiveSearch.
        /// </summary>
        private bool _receiveSearch = true;

        /// <summary>
        /// Calls StartReceiveSearch directly without updating _receiveSearch.
        /// </summary>
        public void BeginReceiveSearchBackup()
        {
            _socketConnection.StartReceiveSearch();
        }

        protected List<AudioStreamList> _audioStreamLists = new List<AudioStreamList>();
        /// <summary>
        /// Works like OnVideo, but any later complete frame ends a gap, with no key-frame
        /// requirement.
        /// </summary>
        protected void OnAudio(Packet<VNP_MEDIA_HEADER> packet)
        {
            VNP_MEDIA_HEADER packetHeader = packet.PacketHeader;

            AudioStreamList audioStreamList = _audioStreamLists.Find(item => item.MediaID == packetHeader.media_session);
            if (audioStreamList != null)
            {
                int index = audioStreamList.FindIndex(audioStream => audioStream.FrameSequence == packetHeader.frame_sequence);
                if (index != -1)
                {
                    audioStreamList[index].AddAudioPacket(packet);
                }
                else
                {
                    AudioStream audioStream = new AudioStream();
                    audioStream.AddAudioPacket(packet);
                    audioStreamList.InsertSorted(audioStream);
                }

                while (audioStreamList.Count > 0)
                {
                    if (audioStreamList[0].StreamComplete) break;

                    index = audioStreamList.FindIndex(audioStream => audioStream.StreamComplete);
                    if (index == -1) break;

                    string info = string.Format("drops {0} incomplete audio streams.", index);
                    DataMan.Diagnostics.NiwDebug.WriteLine(info);

                    audioStreamList.RemoveRange(0, index);
                }

                int audioStreamCount = audioStreamList.Count;
                int i=0;
                for (; i<audioStreamCount; i++ )
                {
                    AudioStream stream = audioStreamList[i];
                    if( !stream.StreamComplete ) break;

                    FireAudio(stream);
                }

                audioStreamList.RemoveRange(0, i);
            }
            else
            {
                AudioStream stream = new AudioStream();
                stream.AddAudioPacket(packet);

                if (stream.StreamComplete)
                {
                    FireAudio(stream);
                }
                else
                {
                    AudioStreamList newStreamList = new AudioStreamList();
                    newStreamList.InsertSorted(stream);
                    _audioStreamLists.Add(newStreamList);
                }
            }
        }
        #endregion
    }
}
