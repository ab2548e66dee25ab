/*
 * Runs a TCP client that cuts a byte stream into protocol messages and hands them to callbacks,
 * using blocking socket calls spread over three passes instead of async receive and send. Connect
 * opens an IPv4 socket with ConnectAsync and reports the result through FireConnect_Callback. The
 * BeginSend overloads only serialize a packet into queSendList, and OnThreadSend drains that queue
 * in order. OnThreadReceive reads chunks into _buf, gathers them in _packet and picks OnResponse,
 * OnEvent or OnMedia by header type; responses and events are fired at once, while media messages
 * wait in _stateList until OnThread fires them. In backup mode OnThread also pauses reading,
 * through _pendingBeginReceiveSearch and backupWaiter, while a large batch is delivered.
 */
namespace ServerCheck.Network
{
    using DataMan.EventArgs;
    using DataMan.Enumerations;
    using DataMan.Network;
    using DataMan.Structs;
    using DataMan.Utility;
    using Marshal = DataMan.Marshal;
    using NiwDebug = DataMan.Diagnostics.SolralixDebug;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// Holds the parse state of one connection (_packet, _packetComplete, _packetRemains), which
    /// the receive pass and the three message handlers share; all of them run from OnThreadReceive.
    /// </summary>
    internal class TCPConnection : SocketConnection
    {
        #region Properties
        /// <summary>
        /// Chooses how OnMedia queues media messages: MREQ_BACKUP lifts the 255-entry cap and turns
        /// on the receive pause in OnThread. Only the second constructor sets it; the first leaves
        /// the enum's default value.
        /// </summary>
        private VNP_MREQ_MTYPE MediaType { get; set; }

        /// <summary>
        /// Set by Connect and used here only to tag the debug log lines.
        /// </summary>
        private string Address { get; set; }
        private int Port { get; set; }
        #endregion

        #region Fields
        /// <summary>
        /// Set by a handler when the buffered bytes run past the message it just fired, so the
        /// dispatch loop in OnThreadReceive parses the leftover at once instead of waiting for
        /// another read.
        /// </summary>
        private bool _packetRemains;
        /// <summary>
        /// When true, the next receive pass blocks on backupWaiter before reading; EndReceiveSearch
        /// sets it and StartReceiveSearch clears it.
        /// </summary>
        private bool _pendingBeginReceiveSearch;

        /// <summary>
        /// Media messages waiting for OnThread; guarded by workLock because OnMedia adds to it on
        /// the receive pass while OnThread empties it.
        /// </summary>
        private List<StateObject> _stateList = new List<StateObject>();

        private Object workLock = new Object();

        private Worker worker = new Worker();

        /// <summary>
        /// Signaled by OnMedia after queuing, so OnThread can stop waiting before its one-second
        /// timeout.
        /// </summary>
        private AutoResetEvent waiterWait = new AutoResetEvent(false);
        /// <summary>
        /// Releases a receive pass paused on _pendingBeginReceiveSearch; being auto-reset, one Set
        /// lets one wait through.
        /// </summary>
        private AutoResetEvent backupWaiter = new AutoResetEvent(false);

        /// <summary>
        /// Serialized packets waiting for OnThreadSend, kept in the order the BeginSend overloads
        /// queued them.
        /// </summary>
        private Queue<byte[]> queSendList = new Queue<byte[]>();
        private Object sendListLock = new Object();

        /// <summary>
        /// Wakes the send pass when a packet is queued; Connect replaces it with an already
        /// signaled instance.
        /// </summary>
        private AutoResetEvent sendWait = new AutoResetEvent(false);
        private AutoResetEvent sendCompleteWait = new AutoResetEvent(false);
        #endregion

        /// <summary>
        /// Starts the worker and queues its three entry points on the thread pool with this
        /// connection as state; no socket exists until Connect runs.
        /// </summary>
        public TCPConnection()
        {
            this.worker.RequestStart();
            ThreadPool.QueueUserWorkItem(worker.DoWork, this);
            ThreadPool.QueueUserWorkItem(worker.DoSend, this);
            ThreadPool.QueueUserWorkItem(worker.DoReceive, this);
        }

        /// <summary>
        /// Same start-up as the default constructor, plus the media type that decides queuing in
        /// OnMedia and OnThread.
        /// </summary>
        public TCPConnection(VNP_MREQ_MTYPE type)
        {
            this.worker.RequestStart();
            ThreadPool.QueueUserWorkItem(worker.DoWork, this);
            ThreadPool.QueueUserWorkItem(worker.DoSend, this);
            ThreadPool.QueueUserWorkItem(worker.DoReceive, this);

            this.MediaType = type;
        }

        #region Implementation of SocketConnection
        /// <summary>
        /// Resets per-connection state, restarts the worker if it has stopped (both Disconnect
        /// overloads stop it), then starts a non-blocking connect whose outcome is reported through
        /// FireConnect_Callback, either from OnConnect or from the catch blocks below.
        /// </summary>
        public override void Connect(string address, int port)
        {
            // A signaled event lets the first send pass after connecting skip its one-second wait.
            this.sendWait = new AutoResetEvent(true);
            // 8192 bytes is the most a single Receive reads, so longer messages are assembled over
            // several receive passes.
            this._buf = new byte[8192];
            // Dropping any partial message keeps bytes from an earlier connection out of the new
            // stream.
            this._packet = null;

            this.Address = address;
            this.Port = port;

            if (this.worker.IsAlive == false)
            {
                // 쓰레드 워커 시작
                this.worker.RequestStart();
                ThreadPool.QueueUserWorkItem(this.worker.DoWork, this);
                ThreadPool.QueueUserWorkItem(this.worker.DoSend, this);
                ThreadPool.QueueUserWorkItem(this.worker.DoReceive, this);
            }

            try
            {
                // 혹시 소켓이 이미 열려있다면 닫아둔다
                if (this._socket != null)
                {
                    this._socket.Close();
                }

                // IPAddress.Parse takes only a literal address, not a host name; a bad string
                // throws FormatException, which the general catch reports as
                // ConnectionNotEstablished.
                var remoteEP = new IPEndPoint(IPAddress.Parse(address), port);

                this._socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // A 64 KB receive buffer holds incoming data while the receive pass is paused or
                // busy dispatching.
                this._socket.ReceiveBufferSize = 64 * 1024;

                var e = new SocketAsyncEventArgs();
                e.Completed += this.OnConnect;
                e.UserToken = this._socket;
                e.RemoteEndPoint = remoteEP;

                var async = this._socket.ConnectAsync(e);
                // ConnectAsync returns false when it finished at once, and then OnConnect is not
                // raised. This case is only treated as a failure when the socket did not connect;
                // otherwise OnConnect is called here directly.
                if (async == false && this._socket.Connected == false)
                {
                    // This bare exception is caught by the general catch below, which reports
                    // ConnectionNotEstablished.
                    throw new Exception();
                }
                else if (async == false)
                {
                    this.OnConnect(this._socket, e);
                }
            }
            catch (SocketException e)
            {
                // Socket errors while creating or starting the connection are reported with
                // Description.Exception, unlike the general catch, which uses
                // ConnectionNotEstablished.
                NiwDebug.WriteLine(String.Format("[{0}:{1}] Exception : {2}", this.Address, this.Port, e));

                if (this._socket != null)
                {
                    this._socket.Close();
                }

                // 연결 실패 리턴
                this.FireConnect_Callback(new StateObject() { EventArgs = new DeviceEventArgs() { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.Exception } });
            }
            catch (Exception e)
            {
                NiwDebug.WriteLine(String.Format("[{0}:{1}] Exception : {2}", this.Address, this.Port, e));

                if (this._socket != null)
                {
                    this._socket.Close();
                }

                // 연결 실패 리턴
                this.FireConnect_Callback(new StateObject() { EventArgs = new DeviceEventArgs() { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.ConnectionNotEstablished } });
            }
        }

        /// <summary>
        /// Closes the socket and asks the worker to stop, without firing a callback. _socket still
        /// points at the closed socket, so a Receive blocked on it throws and ends in the catch of
        /// OnThreadReceive.
        /// </summary>
        public override void Disconnect()
        {
            if (this._socket != null)
            {
                this._socket.Close();
            }

            this.worker.RequestStop();
        }

        /// <summary>
        /// Used by the send failure paths: it closes the socket, stops the worker so that a later
        /// Connect restarts it, and then reports the given reason with Disconnect_OK.
        /// </summary>
        public override void Disconnect(Description description)
        {
            // Disconnect가 호출됐다는 것은 뭔가 문제있음.
            this.Disconnect();
            this.FireDisconnect_Callback(new StateObject()
            {
                EventArgs = new DeviceEventArgs()
                {
                    ResponseCode = ResponseCode.Disconnect_OK,
                    Description = description
                }
            });
        }

        /// <summary>
        /// Only serializes and queues the packet. The bytes go out later on the send pass, so a
        /// failure on the wire is reported through the disconnect callback and not to the caller
        /// here.
        /// </summary>
        public override void BeginSend<T>(T packetHeader)
        {
            try
            {
                var packet = new Packet<T>(packetHeader);
                var data = packet.PacketStream;

                // Enqueue and Set run under the same lock that OnThreadSend uses for Dequeue and
                // Clear, because Queue is not thread-safe.
                lock (this.sendListLock)
                {
                    this.queSendList.Enqueue(data);
                    this.sendWait.Set();
                }
            }
            catch (Exception e)
            {
                // A packet that cannot be built is treated as fatal for the whole connection.
                NiwDebug.WriteLine(String.Format("[{0}:{1}] Exception : {2}", this.Address, this.Port, e));

                this.Disconnect(Description.Exception);
            }
        }

        // when send packet body is exist
        public override void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody)
        {
            try
            {
                // Queued the same way as the header-only overload, with the body passed to Packet
                // as well.
                var packet = new Packet<T1, T2>(packetHeader, packetBody);
                var data = packet.PacketStream;

                lock (this.sendListLock)
                {
                    this.queSendList.Enqueue(data);
                    this.sendWait.Set();
                }
            }
            catch (Exception e)
            {
                NiwDebug.WriteLine(String.Format("[{0}:{1}] Exception : {2}", this.Address, this.Port, e));

                this.Disconnect(Description.Exception);
            }
        }

        // when send packet body is exist and extended data is binary
        public override void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody, byte[] extendedData)
        {
            try
            {
                // Same queuing again, with the extra binary data handed to Packet.
                var packet = new Packet<T1, T2>(packetHeader, packetBody, extendedData);
                var data = packet.PacketStream;

                lock (this.sendListLock)
                {
                    this.queSendList.Enqueue(data);
                    this.sendWait.Set();
                }
            }
            catch (Exception e)
            {
                NiwDebug.WriteLine(String.Format("[{0}:{1}] Exception : {2}", this.Address, this.Port, e));

                this.Disconnect(Description.Exception);
            }
        }

        protected override void BeginReceive(int size)
        {
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Finishes a connect, either on a pool thread as the Completed handler or called directly
        /// from Connect. The error code is read before the event args are disposed, and the args
        /// are not used again afterwards.
        /// </summary>
        private void OnConnect(Object sender, SocketAsyncEventArgs s)
        {
            try
            {
                var errorCode = s.SocketError;
                s.Dispose();

                if (errorCode != SocketError.Success)
                {
                    NiwDebug.WriteLine(String.Format("[{0}:{1}] Exception : {2}", this.Address, this.Port, errorCode));

                    if (this._socket != null)
                    {
                        this._socket.Close();
                    }

                    // 연결 실패 리턴
                    this.FireConnect_Callback(new StateObject() { EventArgs = new DeviceEventArgs() { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.ConnectionNotEstablished } });
                    return;
                }

                // 연결 성공 리턴
                this.FireConnect_Callback(new StateObject() { EventArgs = new DeviceEventArgs() { ResponseCode = ResponseCode.Connect_OK, Description = Description.Default } });

                this.BeginReceive(this._buf.Length);
            }
            catch (SocketException e)
            {
                NiwDebug.WriteLine(String.Format("[{0}:{1}] Exception : {2}", this.Address, this.Port, e));

                if (this._socket != null)
                {
                    this._socket.Close();
                }

                // Waits three seconds before reporting this failure, which holds up the thread
                // that runs OnConnect.
                System.Threading.Thread.Sleep(3000);

                // 연결 실패 리턴
                if (e.SocketErrorCode == SocketError.AddressAlreadyInUse)
                {
                    // AddressAlreadyInUse is reported as SocketFull; any other socket error is
                    // reported as ConnectionNotEstablished.
                    this.FireConnect_Callback(new StateObject() { EventArgs = new DeviceEventArgs() { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.SocketFull } });
                }
                else
                {
                    this.FireConnect_Callback(new StateObject() { EventArgs = new DeviceEventArgs() { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.ConnectionNotEstablished } });
                }
            }
            catch (Exception e)
            {
                NiwDebug.WriteLine(String.Format("[{0}:{1}] Exception : {2}", this.Address, this.Port, e));

                if (this._socket != null)
                {
                    this._socket.Close();
                }

                // 연결 실패 리턴
                this.FireConnect_Callback(new StateObject() { EventArgs = new DeviceEventArgs() { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.ConnectionNotEstablished } });
            }
        }

        private void OnDisconnect(Object sender, SocketAsyncEventArgs s)
        {
            s.Dispose();
        }

        private void OnSend(Object sender, SocketAsyncEventArgs s)
        {
        }

        private void OnReceive(Object sender, SocketAsyncEventArgs s)
        {
        }
        #endregion

        #region Recv Available Operations
        /// <summary>
        /// Frames one response message at the head of _packet, with three outcomes. Too few bytes:
        /// wait for the next read. Exactly one message: fire it and mark it complete, so the next
        /// read starts a new packet. More than one: fire the first, keep the rest as the new
        /// _packet and set _packetRemains.
        /// </summary>
        private void OnResponse()
        {
            // Structure 최소 길이보다 짧다면 리셋
            if (this._packet.PacketStreamLength < Marshal.SizeOf(typeof (VNP_CMD_HEADER)))
            {
                this._packetComplete = false;
                this._packetRemains = false;
                return;
            }

            // The header is read from the stream before its length is checked, which is why the
            // size test above has to come first.
            var outer = (VNP_CMD_HEADER) ObjectByteArrayConverter.ByteArrayToObject(this._packet.PacketStream, typeof (VNP_CMD_HEADER));
            var headerLen = Marshal.SizeOf(typeof (VNP_CMD_HEADER));
            // Adding in long keeps a large length field from wrapping around int. The check below
            // then drops any total that is smaller than the header or above int.MaxValue.
            var totalLen = (long)headerLen + outer.length;

            if (totalLen < headerLen || totalLen > int.MaxValue)
            {
                this.DropInvalidPacket();
                return;
            }

            // Example with a 16-byte header and a length of 100: expectedLen is 116. With 80 bytes
            // buffered the handler waits; with 116 it fires one message; with 150 it fires one and
            // carries 34 bytes over.
            var expectedLen = (int)totalLen;

            // 아직 요청한 사이즈보다 적다면 다음으로 진행
            if (this._packet.PacketStreamLength < expectedLen)
            {
                this._packetComplete = false;
                this._packetRemains = false;
                return;
            }

            // 패킷의 끝부분이라면 리셋
            if (this._packet.PacketStreamLength == expectedLen)
            {
                this._packetComplete = true;
                this._packetRemains = false;
                this.FireResponse_Callback(new StateObject()
                    {
                        Packet = new Packet<VNP_CMD_HEADER>(this._packet.PacketStream, expectedLen)
                    });
            }
            else
            {
                this._packetComplete = false;
                this._packetRemains = true;

                this.FireResponse_Callback(new StateObject()
                    {
                        Packet = new Packet<VNP_CMD_HEADER>(this._packet.PacketStream, expectedLen)
                    });

                // The leftover starts at expectedLen and is wrapped again as a generic VNP_HEADER
                // packet, so the dispatch loop can read its type.
                var remainsSize = this._packet.PacketStreamLength - expectedLen;
                var remains = new byte[remainsSize];

                Array.Copy(this._packet.PacketStream, expectedLen, remains, 0, remainsSize);

                this._packet = new Packet<VNP_HEADER>(remains, remainsSize);
            }
        }

        /// <summary>
        /// Same framing as OnResponse, but for the event header, and delivery goes through
        /// FireEvent_Callback.
        /// </summary>
        private void OnEvent()
        {
            // Structure 최소 길이보다 짧다면 리셋
            if (this._packet.PacketStreamLength < Marshal.SizeOf(typeof (VNP_EVT_HEADER)))
            {
                this._packetComplete = false;
                this._packetRemains = false;
                return;
            }

            var outer = (VNP_EVT_HEADER) ObjectByteArrayConverter.ByteArrayToObject(this._packet.PacketStream, typeof (VNP_EVT_HEADER));
            var headerLen = Marshal.SizeOf(typeof (VNP_EVT_HEADER));
            var totalLen = (long)headerLen + outer.length;

            if (totalLen < headerLen || totalLen > int.MaxValue)
            {
                this.DropInvalidPacket();
                return;
            }

            var expectedLen = (int)totalLen;

            // 아직 요청한 사이즈보다 적다면 다음으로 진행
            if (this._packet.PacketStreamLength < expectedLen)
            {
                this._packetComplete = false;
                this._packetRemains = false;
                return;
            }

            // 패킷의 끝부분이라면 리셋
            if (this._packet.PacketStreamLength == expectedLen)
            {
                this._packetComplete = true;
                this._packetRemains = false;
                this.FireEvent_Callback(new StateObject()
                    {
                        Packet = new Packet<VNP_EVT_HEADER>(this._packet.PacketStream, expectedLen)
                    });
            }
            else
            {
                this._packetComplete = false;
                this._packetRemains = true;

                this.FireEvent_Callback(new StateObject()
                    {
                        Packet = new Packet<VNP_EVT_HEADER>(this._packet.PacketStream, expectedLen)
                    });

                var remainsSize = this._packet.PacketStreamLength - expectedLen;
                var remains = new byte[remainsSize];

                Array.Copy(this._packet.PacketStream, expectedLen, remains, 0, remainsSize);

                this._packet = new Packet<VNP_HEADER>(remains, remainsSize);
            }
        }

        /// <summary>
        /// Same framing as OnResponse, but for the media header. Finished messages are queued in
        /// _stateList for OnThread instead of being fired here, so media callbacks do not hold up
        /// reading.
        /// </summary>
        private void OnMedia()
        {
            // Structure 최소 길이보다 짧다면 리셋
            if (this._packet.PacketStreamLength < Marshal.SizeOf(typeof (VNP_MEDIA_HEADER)))
            {
                this._packetComplete = false;
                this._packetRemains = false;
                return;
            }

            var outer = (VNP_MEDIA_HEADER) ObjectByteArrayConverter.ByteArrayToObject(this._packet.PacketStream, typeof (VNP_MEDIA_HEADER));
            var headerLen = Marshal.SizeOf(typeof (VNP_MEDIA_HEADER));
            var totalLen = (long)headerLen + outer.length;

            if (totalLen < headerLen || totalLen > int.MaxValue)
            {
                this.DropInvalidPacket();
                return;
            }

            var expectedLen = (int)totalLen;

            // 아직 요청한 사이즈보다 적다면 다음으로 진행
            if (this._packet.PacketStreamLength < expectedLen)
            {
                this._packetComplete = false;
                this._packetRemains = false;
                return;
            }

            // 패킷의 끝부분이라면 리셋
            if (this._packet.PacketStreamLength == expectedLen)
            {
                this._packetComplete = true;
                this._packetRemains = false;

                var stateObject = new StateObject
                    {
                        Packet = new Packet<VNP_MEDIA_HEADER>(this._packet.PacketStream, expectedLen)
                    };

                // Outside backup mode the list is capped at 255 entries, and any further media
                // messages are dropped until OnThread empties it. Backup mode keeps every message
                // and relies on the receive pause in OnThread instead.
                lock (this.workLock)
                {
                    // Backup 끝지점 까지는 리스트의 수 체크 무시
                    if (this.MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP)
                    {
                        this._stateList.Add(stateObject);
                    }
                    else
                    {
                        if (this._stateList.Count < 255)
                            this._stateList.Add(stateObject);
                    }
                }

                // Wakes OnThread so queued media is delivered without waiting for its timeout.
                this.waiterWait.Set();
            }
            else
            {
                this._packetComplete = false;
                this._packetRemains = true;

                var stateObject = new StateObject
                    {
                        Packet = new Packet<VNP_MEDIA_HEADER>(this._packet.PacketStream, expectedLen)
                    };

                lock (this.workLock)
                {
                    if (this.MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP)
                    {
                        this._stateList.Add(stateObject);
                    }
                    else
                    {
                        if (this._stateList.Count < 255)
                            this._stateList.Add(stateObject);
                    }
                }

                this.waiterWait.Set();


                // Same carry-over as in OnResponse: the bytes after the queued message become the
                // new _packet.
                var remainsSize = this._packet.PacketStreamLength - expectedLen;
                var remains = new byte[remainsSize];

                Array.Copy(this._packet.PacketStream, expectedLen, remains, 0, remainsSize);

                this._packet = new Packet<VNP_HEADER>(remains, remainsSize);
            }
        }

        /// <summary>
        /// Called when a header's length field is out of range. The stream can no longer be framed,
        /// so all parse state is cleared, the socket is closed and the loss is reported as
        /// InvalidPacket. Clearing _packetRemains also ends the dispatch loop.
        /// </summary>
        private void DropInvalidPacket()
        {
            NiwDebug.WriteLine(String.Format("[{0}:{1}] Invalid packet", this.Address, this.Port));

            this._packetComplete = false;
            this._packetRemains = false;
            this._packet = null;

            if (this._socket != null)
            {
                this._socket.Close();
            }

            this.FireDisconnect_Callback(new StateObject()
            {
                EventArgs = new DeviceEventArgs()
                {
                    ResponseCode = ResponseCode.Disconnect_OK,
                    Description = Description.InvalidPacket
                }
            });
        }
        #endregion

        #region Thread Entry
        /// <summary>
        /// One pass of media delivery: wait up to a second for OnMedia's signal, take every queued
        /// message and fire each in arrival order.
        /// </summary>
        public override void OnThread()
        {
            this.waiterWait.WaitOne(1000);

            List<StateObject> newList;

            if (this._stateList.Count > 0)
            {
                newList = new List<StateObject>();

                // Moving the contents out under the lock lets the callbacks run without holding
                // workLock, so a slow callback does not block OnMedia.
                lock (this.workLock)
                {
                    newList.AddRange(this._stateList);
                    this._stateList.Clear();
                }

                // In backup mode a batch of more than 250 pauses reading before delivery starts.
                // The pause takes hold when the receive pass next begins, and StartReceiveSearch
                // below lifts it once the batch is done.
                if (this.MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP && newList.Count > 250)
                {
                    this.EndReceiveSearch();
                }

                foreach (var state in newList)
                {
                    FireMedia_Callback(state);
                }

                if (this.MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP)
                {
                    // Runs after every non-empty backup batch, whether or not a pause was set, so
                    // the pause flag is cleared here.
                    this.StartReceiveSearch();
                }
            }
        }

        /// <summary>
        /// One pass of sending: wait up to a second for a queued packet, then send the queue in
        /// order until it is empty or the connection fails.
        /// </summary>
        public void OnThreadSend()
        {
            this.sendWait.WaitOne(1000);

            // Until Connect has created a socket, queued packets are kept as they are.
            if (this._socket == null)
            {
                return;
            }

            while (this.queSendList.Count > 0)
            {
                // A dropped connection ends the session. Disconnect reports it, and the unsent
                // packets are thrown away rather than kept for a later connection.
                if (!this._socket.Connected)
                {
                    this.Disconnect(Description.Exception);
                    lock (this.sendListLock)
                    {
                        this.queSendList.Clear();
                    }
                    return;
                }

                try
                {
                    byte[] sendData = null;
                    lock (this.sendListLock)
                    {
                        sendData = this.queSendList.Dequeue();
                    }

                    // In blocking mode Send waits until the whole array has been taken by the
                    // socket, so packets go out one after another in queue order.
                    this._socket.Send(sendData);
                }
                catch (Exception e)
                {
                    NiwDebug.WriteLine(e);

                    this.Disconnect(Description.Exception);
                    lock (this.sendListLock)
                    {
                        this.queSendList.Clear();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// One pass of receiving: read one chunk of up to 8192 bytes, add it to the message being
        /// assembled and dispatch as many whole messages as the buffer now holds.
        /// </summary>
        public void OnThreadReceive()
        {
            // 소켓이 연결돼있지 않을 경우의 대기 시간
            if (this._socket == null || !this._socket.Connected)
            {
                // The short sleep keeps the pass from spinning while no socket is connected.
                Thread.Sleep(100);
                return;
            }

            if (this._pendingBeginReceiveSearch)
            {
                // Blocks with no timeout until StartReceiveSearch signals. This stops reads from
                // the socket while OnThread delivers a large backup batch.
                this.backupWaiter.WaitOne();
            }

            // A local copy lets the catch block tell whether Connect put in a new socket while
            // this Receive was blocked.
            var socket = this._socket;

            try
            {
                // Blocks until data arrives, the peer closes, or another thread closes the socket;
                // in the last case it throws into the catch below.
                var bytesRecv = socket.Receive(this._buf);

                // Zero bytes means the peer has shut down its side of the connection.
                if (bytesRecv == 0)
                {
                    NiwDebug.WriteLine("bytesRecv == 0");
                    if (this._socket != null)
                    {
                        this._socket.Close();
                    }

                    this.FireDisconnect_Callback(new StateObject()
                    {
                        EventArgs = new DeviceEventArgs()
                        {
                            ResponseCode = ResponseCode.Disconnect_OK,
                            Description = Description.GracefulShutdown
                        }
                    });
                }
                else
                {
                    // OnReceive에서 _packet 의 길이에 따라 패킷 시작,끝 지점인지를 체크하므로
                    // 패킷 시작,끝 지점일 경우에는 새로 할당해주고 그렇지 않을경우는 기존
                    // 패킷에 합쳐준다.
                    if (this._packetComplete)
                    {
                        this._packet = new Packet<VNP_HEADER>(this._buf, bytesRecv);
                    }
                    else
                    {
                        // _packet is null on the first read after Connect and after an invalid
                        // packet or a receive error.
                        if (this._packet == null)
                        {
                            this._packet = new Packet<VNP_HEADER>(this._buf, bytesRecv);
                        }
                        else
                        {
                            this._packet.Append(this._buf, bytesRecv);
                        }
                    }

                    do
                    {
                        // The type field of the header at the head of the buffer selects the
                        // handler: 2 for a response, 3 for an event, 4 for media.
                        var before = this._packet.PacketHeader;

                        if (before.type == 2)
                        {
                            this.OnResponse();
                        }
                        else if (before.type == 3)
                        {
                            this.OnEvent();
                        }
                        else if (before.type == 4)
                        {
                            this.OnMedia();
                        }
                        else
                        {
                            // With fewer than 3 bytes, or a stream that starts with the characters
                            // V, N, P, the bytes are kept and more data is awaited. Any other
                            // start means the stream is out of step, so the connection is dropped.
                            if (this._packet.PacketStreamLength < 3 ||
                                (this._packet.PacketStream[0] == 'V' &&
                                 this._packet.PacketStream[1] == 'N' &&
                                 this._packet.PacketStream[2] == 'P'))
                            {
                                break;
                            }

                            NiwDebug.WriteLine(String.Format("[{0}:{1}] Invalid packet", this.Address, this.Port));

                            this._packet = null;

                            if (this._socket != null)
                            {
                                this._socket.Close();
                            }

                            this.FireDisconnect_Callback(new StateObject()
                            {
                                EventArgs = new DeviceEventArgs()
                                {
                                    ResponseCode = ResponseCode.Disconnect_OK,
                                    Description = Description.InvalidPacket
                                }
                            });

                            break;
                        }
                    } while (this._packetRemains);

                    this.BeginReceive(this._buf.Length);
                }
            }
            catch (Exception e)
            {
                NiwDebug.WriteLine(String.Format("[{0}:{1}] Exception : {2}", this.Address, this.Port, e));

                // A socket replaced by Connect meanwhile belongs to the new connection.
                if (socket != this._socket)
                {
                    return;
                }

                // Any partial message is thrown away, since the stream it belonged to has ended.
                this._packet = null;

                if (this._socket != null)
                {
                    this._socket.Close();
                }

                this.FireDisconnect_Callback(new StateObject()
                {
                    EventArgs = new DeviceEventArgs()
                    {
                        ResponseCode = ResponseCode.Disconnect_OK,
                        Description = Description.Exception
                    }
                });
            }
        }
        #endregion

        #region Receive Search
        /// <summary>
        /// Releases a paused receive pass and clears the pause flag. The event is auto-reset, so a
        /// Set with no waiter stays pending and lets the next wait through at once.
        /// </summary>
        public override void StartReceiveSearch()
        {
            this.backupWaiter.Set();

            this._pendingBeginReceiveSearch = false;
        }

        /// <summary>
        /// Only raises the flag. The receive pass checks it when a pass begins, so a Receive that
        /// is already blocked is not interrupted.
        /// </summary>
        public override void EndReceiveSearch()
        {
            this._pendingBeginReceiveSearch = true;
        }
        #endregion
    }
}
