/*
 * Opens a TCP media connection to a storage server, links it to the session with a media-link
 * command, and reassembles incoming video and audio packets into frames that are passed on in
 * order. Connect creates the connection and hooks its callbacks. OnConnect sends Authenticate
 * after Connect_OK, and OnResponse routes the CMD_MEDIA_LINK reply to OnResultToAuthenticate.
 * OnMedia takes a lock and dispatches each media packet to OnVideo or OnAudio, which keep one
 * partly assembled frame list per media session. A static timer shared by all instances logs and
 * resets the frame counters every five seconds. Outgoing audio needs StartAudioTransfer before
 * SendAudioFrame.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;

using DataMan.Structs;
using DataMan.Network;
using DataMan.Utility;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Diagnostics;

namespace DataMan
{
    sealed class StorageMediaSession : MediaSession
    {
        #region Fields
        /// <summary>
        /// These are the media_type values in VNP_MEDIA_HEADER that OnMedia tells apart; packets
        /// with any other value are ignored.
        /// </summary>
        private const byte MEDIA_TYPE_VIDEO = 1;
        private const byte MEDIA_TYPE_AUDIO = 2;
        private const byte MEDIA_TYPE_SNAPSHOT = 3;

        /// <summary>
        /// Holds the camera ID bytes set by StartAudioTransfer, which are stamped on every outgoing
        /// audio frame. The array is stored by reference, not copied.
        /// </summary>
        byte[] _cameraID2;
        /// <summary>
        /// This is the sequence number for outgoing audio frames and advances once per
        /// SendAudioFrame call. In an unchecked context it wraps from 65535 to 0.
        /// </summary>
        ushort _frameSequence;
        /// <summary>
        /// Each entry holds the incomplete frames of one media session and is found by matching
        /// MediaID against the packet's media_session.
        /// </summary>
        protected List<VideoStreamList> _videoStreamLists = new List<VideoStreamList>(1024);
        protected List<AudioStreamList> _audioStreamLists = new List<AudioStreamList>(1024);

        /// <summary>
        /// Lets only one media callback at a time touch the stream lists.
        /// </summary>
        Object _thisLock = new Object();

        /// <summary>
        /// Records whether receive search is currently running, so OnVideo calls StartReceiveSearch
        /// or EndReceiveSearch only when the state changes. It starts as true.
        /// </summary>
        bool _receiveSearch = true;
        #endregion

        #region Properties
        /// <summary>
        /// Returns false until Connect has created the connection.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                if (_socketConnection == null)
                    return false;

                return _socketConnection.IsConnection;
            }
        }

        public byte MediaProtocol{ get; set; }
        public byte MediaType { get; set; }
        #endregion

        #region Constructors
        public StorageMediaSession(String address, Int32 port)
            : base(address, port)
        {
            Address = address;

            // The timer is static, so only the first session created starts it and later sessions
            // share it. It first fires after 5000 ms and then every 5000 ms.
            if (timer == null)
            {
                timer = new Timer(OnTimer);
                timer.Change(5000, 5000);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only the TCP protocol is accepted; any other MediaProtocol throws ArgumentException.
        /// MediaType must be set before the first call because it is passed to the TCPConnection
        /// constructor. The connection and its handlers are created once, so calling Connect again
        /// reconnects without subscribing the callbacks a second time.
        /// </summary>
        public void Connect()
        {
            if (MediaProtocol == (Byte)VNP_MREQ_PROTOCOL.TCP)
            {
                if (_socketConnection == null)
                {
                    _socketConnection = new TCPConnection((VNP_MREQ_MTYPE)MediaType);
                    _socketConnection.Connect_Callback += new SocketConnection.SocketEventSink(OnConnect);
                    _socketConnection.Disconnect_Callback += new SocketConnection.SocketEventSink(OnDisconnect);
                    _socketConnection.Send_Callback += new SocketConnection.SocketEventSink(OnSend);
                    _socketConnection.Response_Callback += new SocketConnection.SocketEventSink(OnResponse);
                    _socketConnection.Media_Callback += new SocketConnection.SocketEventSink(OnMedia);
                }
            }
            else
                throw new ArgumentException();

            String addr = Address;

            _socketConnection.Connect(addr, Port);
        }

        /// <summary>
        /// Sends a version 2.0 CMD_MEDIA_LINK command whose header length is the marshalled size of
        /// the VNP_MEDIA_LINK body, tagged with the current SessionID. The body carries MediaType,
        /// and the reply comes back through OnResponse.
        /// </summary>
        protected void Authenticate()
        {
            VNP_CMD_HEADER req = new VNP_CMD_HEADER()
            {
                majorversion = 2,
                minorversion = 0,
                type = (byte)VNPE_CMD_TYPE.DATA,
                command = (Int32)VNPE_COMMAND_ID.CMD_MEDIA_LINK,
                length = (uint)Marshal.SizeOf(typeof(VNP_MEDIA_LINK)),
                session = SessionID
            };

            VNP_MEDIA_LINK media = new VNP_MEDIA_LINK()
            {
                mtype = MediaType
            };

            _socketConnection.BeginSend<VNP_CMD_HEADER, VNP_MEDIA_LINK>(req, media);
        }

        /// <summary>
        /// Sends a request to end the media session
        /// </summary>
        public void Disconnect()
        {
            // Calling Disconnect before Connect does nothing.
            if (_socketConnection == null)
                return;

            _socketConnection.Disconnect();
        }

        /// <summary>
        /// Called when the socket connection has been established with the server
        /// </summary>
        /// <param name="state"></param>
        private void OnConnect(StateObject state)
        {
            // Listeners receive every connect result, success or failure, before authentication
            // begins.
            FireResponse(state.EventArgs);

            if (state.EventArgs.ResponseCode == ResponseCode.Connect_OK)
                Authenticate();
        }

        /// <summary>
        /// Called when the socket connection has terminated with the server
        /// </summary>
        /// <param name="state"></param>
        private void OnDisconnect(StateObject state)
        {
            FireResponse(state.EventArgs);
        }

        /// <summary>
        /// Called when the socket has completed a send operation
        /// </summary>
        /// <param name="state">A StateObject containing the socket and other relevant objects</param>
        private void OnSend(StateObject state)
        {
        }

        private void OnResponse(StateObject state)
        {
            // Packets without a command header are ignored.
            Packet<VNP_CMD_HEADER> packet = state.Packet as Packet<VNP_CMD_HEADER>;
            if (packet == null)
                return;

            VNP_CMD_HEADER cmdHeader = packet.PacketHeader;

            // Ping requests are dropped before they reach the log below.
            if (cmdHeader.command == (Int32)Enumerations.VNPE_COMMAND_ID.CMD_PING_REQ)
                return;
            VNPE_COMMAND_ID command = (VNPE_COMMAND_ID)cmdHeader.command;

            if (command == VNPE_COMMAND_ID.CMD_MEDIA_LINK)
            {
                // The link reply always produces an Authenticate event first. When the result is
                // OK, MediaLink_OK follows, so a successful link raises two events in that order.
                OnResultToAuthenticate(packet);
                if ((VNPE_RESPONSE_CODE)cmdHeader.rescode == VNPE_RESPONSE_CODE.OK)
                FireResponse(new DeviceEventArgs()
                {
                    Seq = cmdHeader.sequence,
                    ResponseCode = ResponseCode.MediaLink_OK,
                    Command = cmdHeader.command,
                    SubCommand = cmdHeader.command_sub,
                });
            }
            
            // Every non-ping command response is logged, including commands this class does not
            // otherwise handle.
            Diagnostics.SolralixDebug.WriteLine(String.Format("*** OnRes.SMS :\t cmd = {0}, sub_cmd = {1}, res = {2}, len = {3} ***", 
                ((VNPE_COMMAND_ID)cmdHeader.command).ToString(),
                ((VNPE_SUB_COMMAND_ID)cmdHeader.command_sub).ToString(),
                ((VNPE_RESPONSE_CODE)cmdHeader.rescode).ToString(),
                cmdHeader.length));
        }

        /// <summary>
        /// These counters are shared by all sessions. OnVideo and OnAudio add to them, and OnTimer
        /// reports and resets them.
        /// </summary>
        private static Timer timer;
        private static double videoFrameCount;
        private static double audioFrameCount;
        private static double vidoeFrameLength;
        private static double audioFrameLength;
        /// <summary>
        /// Logs only when frames arrived in the last interval, then zeroes all counters. For
        /// example, 120 video frames and 40 audio frames log a total of 160.
        /// </summary>
        private void OnTimer(object state)
        {
            double count = videoFrameCount + audioFrameCount;
            if (count > 0)
                Diagnostics.SolralixDebug.WriteLine(String.Format(
                    "[5 sec] {0} images received. (Video({1}, {3} bytes), Audio({2}, {4} bytes))"
                    , count, videoFrameCount, audioFrameCount, vidoeFrameLength, audioFrameLength));

            videoFrameCount = 0;
            audioFrameCount = 0;
            vidoeFrameLength = 0;
            audioFrameLength = 0;
        }

        /// <summary>
        /// An OK result reports Authenticate_OK and then calls ChangeNetworkEndPoint.
        /// FAIL_CONNECTION_OVER and FAIL_MEDIA_LOGIN report Authenticate_Failed and leave the
        /// socket open. Any other code reports the same failure and also disconnects.
        /// </summary>
        protected void OnResultToAuthenticate(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER cmdHeader = packet.PacketHeader;

            if ((VNPE_RESPONSE_CODE)cmdHeader.rescode == VNPE_RESPONSE_CODE.OK)
            {
                FireResponse(new DeviceEventArgs()
                {
                    Seq = cmdHeader.sequence,
                    ResponseCode = ResponseCode.Authenticate_OK,
                    Command = cmdHeader.command,
                    SubCommand = cmdHeader.command_sub
                });

                _socketConnection.ChangeNetworkEndPoint();
            }
            else if (((VNPE_RESPONSE_CODE)cmdHeader.rescode == VNPE_RESPONSE_CODE.FAIL_CONNECTION_OVER) ||
                ((VNPE_RESPONSE_CODE)cmdHeader.rescode == VNPE_RESPONSE_CODE.FAIL_MEDIA_LOGIN))
            {
                FireResponse(new DeviceEventArgs()
                {
                    Seq = cmdHeader.sequence,
                    ResponseCode = ResponseCode.Authenticate_Failed,
                    Command = cmdHeader.command,
                    SubCommand = cmdHeader.command_sub
                });
            }
            else
            {
                FireResponse(new DeviceEventArgs()
                {
                    Seq = cmdHeader.sequence,
                    ResponseCode = ResponseCode.Authenticate_Failed,
                    Command = cmdHeader.command,
                    SubCommand = cmdHeader.command_sub
                });

                Disconnect();
            }
        }

        /// <summary>
        /// Packets that are not media packets are ignored. A snapshot is delivered at once as a
        /// single VideoStream, without going through the reassembly lists.
        /// </summary>
        protected void OnMedia(StateObject state)
        {
            var packet = state.Packet as Packet<VNP_MEDIA_HEADER>;

            if (packet != null)
            {
                VNP_MEDIA_HEADER packetHeader = packet.PacketHeader;

                lock (_thisLock)
                {
                    if (packetHeader.media_type == MEDIA_TYPE_VIDEO)
                    {
                        OnVideo(packet);
                    }
                    else if (packetHeader.media_type == MEDIA_TYPE_AUDIO)
                    {
                        OnAudio(packet);
                    }
                    else if (packetHeader.media_type == MEDIA_TYPE_SNAPSHOT)
                    {
                        VideoStream videoStream = new VideoStream(packet);
                        FireVideo(videoStream);
                    }
                }
            }
        }

        /// <summary>
        /// A packet joins the frame with the same frame_sequence in its session's list, or starts a
        /// new frame inserted in sorted order. Frames are then released from the front of the list.
        /// </summary>
        protected void OnVideo(Packet<VNP_MEDIA_HEADER> packet)
        {
            VNP_MEDIA_HEADER packetHeader = packet.PacketHeader;

            VideoStreamList videoStreamList;

            videoFrameCount++;
            vidoeFrameLength += packet.PacketStreamLength;

            videoStreamList = _videoStreamLists.Find(item => item.MediaID == packetHeader.media_session);

            if (videoStreamList != null)
            {
                int index = videoStreamList.FindIndex(
                    videoStream => videoStream.FrameSequence == packetHeader.frame_sequence);

                // A frame with this sequence already exists, so the packet is added to it.
                if (index != -1)
                    videoStreamList[index].AddVideoPacket(packet);
                else
                {
                    VideoStream videoStream = new VideoStream();
                    videoStream.AddVideoPacket(packet);
                    videoStreamList.InsertSorted(videoStream);
				}

                // While the head frame is incomplete, everything before the first complete frame
                // with FrameType 1 is dropped. For example, with [A incomplete, B complete type 0,
                // C complete type 1], index is 2, so A and B are removed and C becomes the head.
                // If no such frame exists yet, the list waits for more packets.
                while (videoStreamList.Count > 0)
                {
                    if (videoStreamList[0].StreamComplete)
                        break;

                    index = videoStreamList.FindIndex(
                        videoStream => (videoStream.FrameType == 1) && (videoStream.StreamComplete));

                    if (index == -1)
                        break;

                    // The index here equals the number of frames being dropped.
                    SolralixDebug.WriteLine(String.Format("[NVR.SP] drops {0} incomplete video streams.", index));

                    videoStreamList.RemoveRange(0, index);
                }

                // Fires complete frames from the front in order and stops at the first incomplete
                // one. For example, [C complete, D complete, E incomplete] delivers C and D and
                // keeps E.
                int count = videoStreamList.Count;
                int subIndex = 0;
                for (; subIndex < count; subIndex++)
                {
                    VideoStream videoStream = videoStreamList[subIndex];

                    if (videoStream.StreamComplete == false)
                        break;
                    FireVideo(videoStream);
                }
                videoStreamList.RemoveRange(0, subIndex);

                return;
            }


            // No list exists for this session yet. A frame that is already complete is delivered
            // directly and no list is created, so later packets of the session take this path
            // until an incomplete frame arrives.
            VideoStream newVideoStream = new VideoStream();
            newVideoStream.AddVideoPacket(packet);

            if (newVideoStream.StreamComplete)
            {
                int length = FireVideo(newVideoStream);

                // For MediaType 4, a frame where FireVideo returns more than 50 ends receive
                // search. Any other outcome restarts receive search if it had been ended.
                if ((MediaType == 4) && (length > 50))
                {
                    if (_receiveSearch)
                    {
                        _receiveSearch = false;
                        _socketConnection.EndReceiveSearch();
                    }
                }
                else
                {
                    if (_receiveSearch == false)
                    {
                        _receiveSearch = true;
                        _socketConnection.StartReceiveSearch();
                    }
                }
            }
            else
            {
                // An incomplete first frame starts a new list for its session.
                VideoStreamList videoStreamList2 = new VideoStreamList();
                videoStreamList2.InsertSorted(newVideoStream);
                _videoStreamLists.Add(videoStreamList2);
            }
        }

        /// <summary>
        /// Works the same way as OnVideo, with two differences: any complete frame serves as the
        /// resynchronisation point, and receive search is never toggled.
        /// </summary>
        protected void OnAudio(Packet<VNP_MEDIA_HEADER> packet)
        {
            audioFrameCount++;
            audioFrameLength += packet.PacketStreamLength;

            VNP_MEDIA_HEADER packetHeader = packet.PacketHeader;


            AudioStreamList audioStreamList;

            audioStreamList = _audioStreamLists.Find(item => item.MediaID == packetHeader.media_session);

            if (audioStreamList != null)
            {
                int index = audioStreamList.FindIndex(
                    audioStream => audioStream.FrameSequence == packetHeader.frame_sequence);

                if (index != -1)
                    audioStreamList[index].AddAudioPacket(packet);
                else
                {
                    AudioStream audioStream = new AudioStream();
                    audioStream.AddAudioPacket(packet);
                    audioStreamList.InsertSorted(audioStream);
                }

                while (audioStreamList.Count > 0)
                {
                    if (audioStreamList[0].StreamComplete)
                        break;

                    // Unlike video, the first complete frame of any type ends the dropped range.
                    index = audioStreamList.FindIndex(
                      audioStream => audioStream.StreamComplete);

                    if (index == -1)
                        break;

                    string strLog = String.Format("[NVR.SP] drops {0} incomplete audio streams.", index);
                    SolralixDebug.WriteLine(strLog);

                    audioStreamList.RemoveRange(0, index);
                }

                int count = audioStreamList.Count;
                int subIndex = 0;
                for (; subIndex < count; subIndex++)
                {
                    AudioStream audioStream = audioStreamList[subIndex];

                    if (audioStream.StreamComplete == false)
                        break;
                    FireAudio(audioStream);
                }

                audioStreamList.RemoveRange(0, subIndex);

                return;
            }


            AudioStream newAudioStream = new AudioStream();

            newAudioStream.AddAudioPacket(packet);

            if (newAudioStream.StreamComplete)
                FireAudio(newAudioStream);
            else
            {
                AudioStreamList newAudioStreamList = new AudioStreamList();
                newAudioStreamList.InsertSorted(newAudioStream);
                _audioStreamLists.Add(newAudioStreamList);
            }
        }
        #endregion Methods

        #region Methods of MediaServer
        public void BeginReceiveSearchBackup()
        {
            if (_socketConnection != null)
                _socketConnection.StartReceiveSearch();
        }

        /// <summary>
        /// Returns false before Connect has created the connection; otherwise it returns the
        /// connection's result.
        /// </summary>
        public Boolean StartMulticast(Int32 multicastPort)
        {
            if (_socketConnection == null)
                return false;

            return _socketConnection.StartMulticast(multicastPort);
        }

        /// <summary>
        /// Before Connect, this does nothing.
        /// </summary>
        public void JoinMulticastGroup(IPAddress multicastAddress)
        {
            if (_socketConnection == null)
                return;

            _socketConnection.JoinMulticastGroup(multicastAddress);
        }

        /// <summary>
        /// Before Connect, this does nothing.
        /// </summary>
        public void DropMulticastGroup(IPAddress multicastAddress)
        {
            if (_socketConnection == null)
                return;

            _socketConnection.DropMulticastGroup(multicastAddress);
        }
        #endregion Methods

        #region Methods for Tx AudioStream
        public void StartAudioTransfer(byte[] cameraID2)
        {
            _cameraID2 = cameraID2;
        }

        /// <summary>
        /// TransferSize is 0 for TCP and 1024 otherwise. GetAudioBytes hands out payloads until it
        /// returns null, and each payload is sent with the transfer's PacketHeader. Connect must
        /// have run first, because _socketConnection is used without a null check.
        /// </summary>
        public void SendAudioFrame(byte[] frame)
        {
            AudioTransfer audioTransfer = new AudioTransfer()
            {
                TransferSize = (MediaProtocol == (Byte)VNP_MREQ_PROTOCOL.TCP ? 0 : 1024)
            };

            audioTransfer.SetAudioFrame(_cameraID2, _frameSequence++, frame);

            Byte[] payload = audioTransfer.GetAudioBytes();

            while (payload != null)
            {
                _socketConnection.BeginSend<VNP_MEDIA_HEADER, Byte[]>(audioTransfer.PacketHeader, payload);
                payload = audioTransfer.GetAudioBytes();
            }
        }
        #endregion
    }
}
