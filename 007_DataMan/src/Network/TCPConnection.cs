/*
 * Runs a client TCP connection that sends framed packets and splits the received byte stream back
 * into whole frames. Each receive lands in a shared buffer. The bytes are either used to start a
 * new packet or appended to a partial one. A loop then sends each complete frame to a handler
 * chosen by the header's message type. Response and event frames are passed straight to callbacks.
 * Media frames are queued under a lock and handed to callbacks from the background worker started
 * in the constructors, which can also pause further receives while a large backlog of backup media
 * is delivered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Net;
using System.Net.Sockets;

using DataMan.Diagnostics;
using DataMan.EventArgs;
using DataMan.Enumerations;
using DataMan.Structs;
using DataMan.Utility;

namespace DataMan.Network
{
    internal class TCPConnection : SocketConnection
    {
        /// <summary>
        /// Set by the frame handlers when the stream holds bytes past the frame just delivered; it
        /// keeps the dispatch loop in OnReceive running over the leftover bytes.
        /// </summary>
        private bool _packetRemains = false;

        /// <summary>
        /// When true, BeginReceive blocks on _backupWaiter before posting the next receive, which
        /// holds back incoming backup media until queued frames are delivered.
        /// </summary>
        private bool _pendingBeginReceiveSearch = false;

        /// <summary>
        /// Only the second constructor sets this; the parameterless one leaves the enum's default
        /// value. MREQ_BACKUP removes the 255-item cap on queued media and turns on receive
        /// throttling in OnThread.
        /// </summary>
        private VNP_MREQ_MTYPE MediaType { get; set; }

        /// <summary>
        /// Media frames waiting for delivery: OnMedia adds to this list on the receive path, and
        /// OnThread drains it on the worker. Any access that changes it goes through _thisLock.
        /// </summary>
        private List<StateObject> _stateList = new List<StateObject>();

        private object _thisLock = new object();

        private Worker _worker = new Worker();

        /// <summary>
        /// Signalled by OnMedia after queuing a frame, so OnThread wakes before its one-second
        /// timeout.
        /// </summary>
        private AutoResetEvent _waiter = new AutoResetEvent(false);
        /// <summary>
        /// Released by StartReceiveSearch to let a BeginReceive blocked on it continue.
        /// </summary>
        private AutoResetEvent _backupWaiter = new AutoResetEvent(false);

        public TCPConnection()
        {
            // The worker is marked as started and queued on the thread pool with this connection
            // as its state, before any socket exists.
            _worker.RequestStart();
            ThreadPool.QueueUserWorkItem(new WaitCallback(_worker.DoWork), this);
        }

        public TCPConnection(VNP_MREQ_MTYPE type)
        {
            _worker.RequestStart();
            ThreadPool.QueueUserWorkItem(new WaitCallback(_worker.DoWork), this);

            // Assigned after the worker is queued, so until this line the worker can see the
            // default media type.
            MediaType = type;
        }

        public override void Connect(string address, int port)
        {
            // A fresh 8192-byte receive buffer and a null packet discard any partial frame left
            // from an earlier connection.
            _buf = new byte[8192];
            _packet = null;
            
            // Disconnect stops the worker, so a reconnect starts it again here.
            if(!_worker.IsAlive)
            {
                _worker.RequestStart();
                ThreadPool.QueueUserWorkItem(new WaitCallback(_worker.DoWork), this);
            }

            try
            {
                // Any previous socket is closed before it is replaced.
                if (_socket != null) _socket.Close();


            IPEndPoint ep = new IPEndPoint(IPAddress.Parse(address), port);

            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // This is 16 * 1024 * 4 = 65536 bytes of kernel receive buffer. Each receive call
            // still reads at most _buf.Length bytes.
            _socket.ReceiveBufferSize = 16 * 1024 * 4;

                SocketAsyncEventArgs connArgs = new SocketAsyncEventArgs();
                connArgs.Completed += OnConnect;
                connArgs.UserToken = _socket;
                connArgs.RemoteEndPoint = ep;
                // ConnectAsync returning false means the connect finished synchronously and
                // Completed will not fire. The result is then checked here: if the socket is
                // connected, OnConnect is called directly; otherwise the thrown exception reaches
                // the general catch and reports Connect_Failed.
                if(!_socket.ConnectAsync(connArgs))
                    if(!_socket.Connected)
            {
                throw new Exception();
            }
                    else
                        OnConnect(_socket, connArgs);
            }
            catch (SocketException e)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                if (_socket != null) _socket.Close();
                // A SocketException here is reported as Connect_Failed with Description.Exception.
                // Other exceptions, including the one thrown above, report
                // ConnectionNotEstablished.
                StateObject state = new StateObject { EventArgs = new DeviceEventArgs { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.Exception } };
                FireConnect_Callback(state);
            }
            catch (Exception e)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                if (_socket != null) _socket.Close();
                StateObject state = new StateObject { EventArgs = new DeviceEventArgs { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.ConnectionNotEstablished } };
                FireConnect_Callback(state);
            }
        }

        /// <summary>
        /// Closes the socket and stops the worker without raising a disconnect callback.
        /// </summary>
        public override void Disconnect()
        {
            if (_socket != null) _socket.Close();

            _worker.RequestStop();
        }

        /// <summary>
        /// Same as Disconnect(), but first fires Disconnect_OK with the given description. The
        /// receive and send error paths use this overload.
        /// </summary>
        public override void Disconnect(Description description)
        {
            if (_socket != null) _socket.Close();

            StateObject state = new StateObject { EventArgs = new DeviceEventArgs { ResponseCode = ResponseCode.Disconnect_OK, Description = description } };
            FireDisconnect_Callback(state);

            _worker.RequestStop();
        }

        public override void BeginSend<T>(T packetHeader)
        {
            // A socket that is no longer connected is treated as a failure. The caller gets a
            // disconnect callback instead of an exception.
            if ((_socket != null) && (!_socket.Connected))
            {
                Disconnect(Description.Exception);
                return;
            }

            try
            {
                // The header is serialized through Packet<T>. PacketStream supplies the bytes that
                // are sent.
                Packet<T> packet = new Packet<T>(packetHeader);
                byte[] byteArray = packet.PacketStream;

                SocketAsyncEventArgs sendArgs = new SocketAsyncEventArgs();
                // OnSend disposes the event args when the send completes asynchronously.
                sendArgs.Completed += OnSend;
                sendArgs.SetBuffer(byteArray, 0, byteArray.Length);
                _socket.SendAsync(sendArgs);
            }
            catch (Exception e)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                Disconnect(Description.Exception);
            }
        }

        /// <summary>
        /// Same flow as the header-only overload, with the body serialized after the header.
        /// </summary>
        public override void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody)
        {
            if (!_socket.Connected)
            {
                Disconnect(Description.Exception);
                return;
            }

            try
            {
                Packet<T1, T2> packet = new Packet<T1, T2>(packetHeader, packetBody);
                byte[] byteArray = packet.PacketStream;

                SocketAsyncEventArgs sendArgs = new SocketAsyncEventArgs();
                sendArgs.Completed += OnSend;
                sendArgs.SetBuffer(byteArray, 0, byteArray.Length);
                _socket.SendAsync(sendArgs);
            }
            catch (Exception e)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                Disconnect(Description.Exception);
            }
        }

        /// <summary>
        /// Same as the header-and-body overload, with extendedData passed to the packet so it
        /// becomes part of the sent stream.
        /// </summary>
        public override void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody, byte[] extendedData)
        {
            if (!_socket.Connected)
            {
                Disconnect(Description.Exception);
                return;
            }

            try
            {
                Packet<T1, T2> packet = new Packet<T1, T2>(packetHeader, packetBody, extendedData);
                byte[] byteArray = packet.PacketStream;

                SocketAsyncEventArgs sendArgs = new SocketAsyncEventArgs();
                sendArgs.Completed += OnSend;
                sendArgs.SetBuffer(byteArray, 0, byteArray.Length);
                _socket.SendAsync(sendArgs);
            }
            catch (Exception e)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                Disconnect(Description.Exception);
            }
        }

        protected override void BeginReceive(int size)
        {
            // Once the socket is closed, no receive is posted. This also stops the receive loop
            // after a disconnect from inside OnReceive.
            if (!_socket.Connected) return;
            if(_pendingBeginReceiveSearch)
            {
                // This blocks the calling thread, which can be the thread-pool thread running
                // OnReceive, until StartReceiveSearch signals. That pauses reading from the
                // socket.
                _backupWaiter.WaitOne();
            }

            try
            {
                // Requests are clamped to the buffer size. Every caller in this class passes
                // _buf.Length.
                if (size > _buf.Length) size = _buf.Length;
                SocketAsyncEventArgs recvArgs = new SocketAsyncEventArgs();
                recvArgs.Completed += OnReceive;
                recvArgs.SetBuffer(_buf, 0, size);
                // A false return means the data is already there and Completed will not fire.
                // OnReceive is queued on the thread pool instead of called directly, so
                // back-to-back synchronous completions do not nest deeper on one stack.
                if (!_socket.ReceiveAsync(recvArgs))
                    ThreadPool.QueueUserWorkItem(_ => OnReceive(_socket, recvArgs));
            }
            catch (Exception e)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                Disconnect(Description.Exception);
            }
        }

        private void OnConnect(object sender, SocketAsyncEventArgs s)
        {
            try
            {
                // The error is read before Dispose, because the args object cannot be used
                // afterwards.
                SocketError socketError = s.SocketError;
                s.Dispose();
                if (socketError != SocketError.Success)
                {
                    SolralixDebug.WriteLine("[TCPConnection.OnConnect]" + socketError.ToString());
                    if (_socket != null) _socket.Close();

                    StateObject state = new StateObject { EventArgs = new DeviceEventArgs { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.ConnectionNotEstablished } };
                    FireConnect_Callback(state);
                }
                else
                {
                    StateObject state = new StateObject { EventArgs = new DeviceEventArgs { ResponseCode = ResponseCode.Connect_OK, Description = Description.Default } };
                    FireConnect_Callback(state);
                    // The first receive is posted only after the Connect_OK callback returns, so
                    // no data callbacks can come before it.
                    BeginReceive(_buf.Length);
                }
            }
            catch (SocketException ex)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex));
                if (_socket != null) _socket.Close();

                // The caller waits three seconds before the failure is reported.
                // AddressAlreadyInUse maps to SocketFull, and any other socket error maps to
                // ConnectionNotEstablished.
                Thread.Sleep(3000);

                if(ex.SocketErrorCode == SocketError.AddressAlreadyInUse)
                {
                    StateObject state = new StateObject { EventArgs = new DeviceEventArgs { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.SocketFull } };
                    FireConnect_Callback(state);
                }
                else
                {
                    StateObject state = new StateObject { EventArgs = new DeviceEventArgs { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.ConnectionNotEstablished } };
                    FireConnect_Callback(state);
                }
            }
            catch (Exception e)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                if (_socket != null) _socket.Close();
                StateObject state = new StateObject { EventArgs = new DeviceEventArgs { Seq = 0, ResponseCode = ResponseCode.Connect_Failed, Description = Description.ConnectionNotEstablished } };
                FireConnect_Callback(state);
            }            
        }

        private void OnDisconnect(object sender, SocketAsyncEventArgs s)
        {
            s.Dispose();
        }

        private void OnSend(object sender, SocketAsyncEventArgs s)
        {
            s.Dispose();
        }

        private void OnReceive(object sender, SocketAsyncEventArgs s)
        {
            try
            {
                // The byte count is copied before the args are disposed.
                int bytesTransferred = s.BytesTransferred;
                s.Dispose();
                // Zero bytes from a completed receive means the peer closed its side, so this is
                // reported as a graceful shutdown and no further receive is posted.
                if (bytesTransferred == 0)
                {
                    SolralixDebug.WriteLine("[SP.TCPConnection] graceful shutdown");
                    if (_socket != null) _socket.Close();

                    StateObject state = new StateObject { EventArgs = new DeviceEventArgs { ResponseCode = ResponseCode.Disconnect_OK, Description = Description.GracefulShutdown } };
                    FireDisconnect_Callback(state);                    
                }
                else
                {
                    // After a frame ends exactly at the end of the data, the next chunk starts a
                    // new packet. While a frame is incomplete, including a leftover tail carved
                    // off by a handler, new bytes are appended to it.
                    if (_packetComplete)
                    {
                        _packet = new Packet<VNP_HEADER>(_buf, bytesTransferred);
                    }
                    else if (_packet == null)
                    {
                        _packet = new Packet<VNP_HEADER>(_buf, bytesTransferred);
                    }
                    else
                    {
                        _packet.Append(_buf, bytesTransferred);
                    }

                    // Each handler either delivers one frame and keeps the rest, which sets
                    // _packetRemains, or stops because the data is too short. One receive can
                    // therefore yield several frames. For example, 150 buffered bytes holding a
                    // 120-byte frame deliver that frame, keep 30 bytes, and loop once more over
                    // them.
                    do
                    {
                        VNP_HEADER vnp_header = _packet.PacketHeader;
                        if (vnp_header.type == VNP_MSG_TYPE.CRESP)
                        {
                            OnResponse();
                        }
                        else if (vnp_header.type == VNP_MSG_TYPE.EVT)
                        {
                            OnEvent();
                        }
                        else if (vnp_header.type == VNP_MSG_TYPE.MEDIA)
                        {
                            OnMedia();
                        }
                        else
                        {
                            // An unknown type is rejected only when at least three bytes are
                            // present and they do not start with 'V', 'N', 'P'. Shorter data, or
                            // data with that prefix, just ends the loop and waits for more bytes.
                            if ((_packet.PacketStreamLength >= 3) && !((_packet.PacketStream[0] == 'V') && (_packet.PacketStream[1] == 'N') && (_packet.PacketStream[2] == 'P')))
                            {
                                SolralixDebug.WriteLine("[SP.TCPConnection] Invalid packet");

                                _packet = null;
                                if (_socket != null) _socket.Close();

                                StateObject state = new StateObject { EventArgs = new DeviceEventArgs { ResponseCode = ResponseCode.Disconnect_OK, Description = Description.InvalidPacket } };
                                FireDisconnect_Callback(state);                                
                            }
                            break;
                        }
                    }
                    while (_packetRemains);

                    // The next receive is posted even after an invalid packet closed the socket.
                    // BeginReceive then returns at once because the socket is no longer connected.
                    BeginReceive(_buf.Length);
                }
            }
            catch (Exception e)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));                
                // Any failure while parsing drops the partial packet, closes the socket and
                // reports a disconnect with Description.Exception.
                _packet = null;
                if (_socket != null) _socket.Close();

                StateObject state = new StateObject { EventArgs = new DeviceEventArgs { ResponseCode = ResponseCode.Disconnect_OK, Description = Description.Exception } };
                FireDisconnect_Callback(state);                
            }
        }

        private void OnResponse()
        {
            // Too short to hold the full command header, so the frame's length is not yet known.
            // Clearing both flags ends the dispatch loop, and the next chunk is appended.
            if (_packet.PacketStreamLength < Marshal.SizeOf(typeof(VNP_CMD_HEADER)))
            {
                _packetComplete = false;
                _packetRemains = false;
                return;
            }
            
            VNP_CMD_HEADER header = (VNP_CMD_HEADER)ObjectByteArrayConverter.ByteArrayToObject(_packet.PacketStream, typeof(VNP_CMD_HEADER));
            // The frame size is the fixed header size plus the header's length field. For example,
            // a 20-byte header with length 100 gives a 120-byte frame.
            int listSize = (int)(Marshal.SizeOf(typeof(VNP_CMD_HEADER)) + header.length);
            if (_packet.PacketStreamLength < listSize)
            {
                _packetComplete = false;
                _packetRemains = false;
                return;
            }

            if (_packet.PacketStreamLength == listSize)
            {
                // The frame ends exactly at the end of the data, so the next receive starts a new
                // packet.
                _packetComplete = true;
                _packetRemains = false;

                StateObject state = new StateObject { Packet = new Packet<VNP_CMD_HEADER>(_packet.PacketStream, listSize) };
                FireResponse_Callback(state);                
            }
            else
            {
                _packetComplete = false;
                _packetRemains = true;

                // The callback gets a packet built from only the first listSize bytes. The bytes
                // after it are then copied into a new generic packet, so the loop can read their
                // header type.
                StateObject state = new StateObject { Packet = new Packet<VNP_CMD_HEADER>(_packet.PacketStream, listSize) };
                FireResponse_Callback(state);

                int remains = _packet.PacketStreamLength - listSize;
                byte[] temp = new byte[remains];
                Array.Copy(_packet.PacketStream, listSize, temp, 0, remains);
                _packet = new Packet<VNP_HEADER>(temp, remains);
            }
        }

        /// <summary>
        /// Uses the same length checks and leftover handling as OnResponse, with the event header's
        /// size, and delivers frames through FireEvent_Callback.
        /// </summary>
        private void OnEvent()
        {
            if (_packet.PacketStreamLength < Marshal.SizeOf(typeof(VNP_EVT_HEADER)))
            {
                _packetComplete = false;
                _packetRemains = false;
                return;
            }

            VNP_EVT_HEADER header = (VNP_EVT_HEADER)ObjectByteArrayConverter.ByteArrayToObject(_packet.PacketStream, typeof(VNP_EVT_HEADER));
            int listSize = (int)(Marshal.SizeOf(typeof(VNP_EVT_HEADER)) + header.length);

            if (_packet.PacketStreamLength < listSize)
            {
                _packetComplete = false;
                _packetRemains = false;
                return;
            }

            if (_packet.PacketStreamLength == listSize)
            {
                _packetComplete = true;
                _packetRemains = false;

                StateObject state = new StateObject { Packet = new Packet<VNP_EVT_HEADER>(_packet.PacketStream, listSize) };
                FireEvent_Callback(state);                
            }
            else
            {
                _packetComplete = false;
                _packetRemains = true;

                StateObject state = new StateObject { Packet = new Packet<VNP_EVT_HEADER>(_packet.PacketStream, listSize) };
                FireEvent_Callback(state);

                int remains = _packet.PacketStreamLength - listSize;
                byte[] temp = new byte[remains];
                Array.Copy(_packet.PacketStream, listSize, temp, 0, remains);
                _packet = new Packet<VNP_HEADER>(temp, remains);
            }
        }

        /// <summary>
        /// Uses the same framing as OnResponse. Completed media frames are queued for the worker
        /// instead of being passed to a callback on the receive thread.
        /// </summary>
        private void OnMedia()
        {
            if (_packet.PacketStreamLength < Marshal.SizeOf(typeof(VNP_MEDIA_HEADER)))
            {
                _packetComplete = false;
                _packetRemains = false;
                return;
            }

            VNP_MEDIA_HEADER header = (VNP_MEDIA_HEADER)ObjectByteArrayConverter.ByteArrayToObject(_packet.PacketStream, typeof(VNP_MEDIA_HEADER));
            int listSize = (int)(Marshal.SizeOf(typeof(VNP_MEDIA_HEADER)) + header.length);
            if (_packet.PacketStreamLength < listSize)
            {
                _packetComplete = false;
                _packetRemains = false;
                return;
            }

            if (_packet.PacketStreamLength == listSize)
            {
                _packetComplete = true;
                _packetRemains = false;

                StateObject state = new StateObject { Packet = new Packet<VNP_MEDIA_HEADER>(_packet.PacketStream, listSize) };

                // In backup mode every frame is queued. In any other mode, frames arriving while
                // 255 are already waiting are dropped.
                lock (_thisLock)
                {
                    if (MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP)
                    {
                        _stateList.Add(state);
                    }
                    else
                    {
                        if (_stateList.Count < 255)
                        {
                            _stateList.Add(state);
                        }
                    }
                }
                
                // Wakes OnThread so the queued frame is delivered without waiting out its timeout.
                _waiter.Set();
            }
            else
            {
                _packetComplete = false;
                _packetRemains = true;

                // The frame is queued first, then the tail after listSize becomes the working
                // packet for the next pass of the dispatch loop.
                StateObject state = new StateObject { Packet = new Packet<VNP_MEDIA_HEADER>(_packet.PacketStream, listSize) };

                lock (_thisLock)
                {                
                    if (MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP)
                    {
                        _stateList.Add(state);
                    }
                    else
                    {
                        if (_stateList.Count < 255)
                        {
                            _stateList.Add(state);
                        }
                    }
                }                
                
                _waiter.Set();

                int remain = _packet.PacketStreamLength - listSize;
                byte[] temp = new byte[remain];
                Array.Copy(_packet.PacketStream, listSize, temp, 0, remain);
                _packet = new Packet<VNP_HEADER>(temp, remain);
            }            
        }

        /// <summary>
        /// Waits up to one second for OnMedia's signal, then drains the queue even if nothing
        /// signalled.
        /// </summary>
        public override void OnThread()
        {
            _waiter.WaitOne(1000);

            if (_stateList.Count > 0)
            {
                // The queue is copied and cleared under the lock, and callbacks run afterwards
                // without it. This lets OnMedia keep queuing while slow media callbacks run.
                List<StateObject> _temp = new List<StateObject>();

                lock (_thisLock)
                {
                    _temp.AddRange(_stateList);
                    _stateList.Clear();
                }

                // In backup mode, a drained batch of more than 250 frames makes the next
                // BeginReceive block, so no new data arrives while the batch is delivered.
                if (MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP && _temp.Count > 250)
                {
                    EndReceiveSearch();
                }

                foreach (var l in _temp)
                {
                    FireMedia_Callback(l);                    
                }

                // In backup mode, receiving is released after every drained batch, whether or not
                // it was paused.
                if (MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP)
                {
                    StartReceiveSearch();
                }
            }
        }

        /// <summary>
        /// Sets the event before clearing the flag. An AutoResetEvent that no thread is waiting on
        /// stays signalled until one later WaitOne consumes it.
        /// </summary>
        public override void StartReceiveSearch()
        {
            _backupWaiter.Set();
            _pendingBeginReceiveSearch = false;
        }

        /// <summary>
        /// Only sets the flag. The pause takes effect the next time BeginReceive is entered, and a
        /// receive already posted is not affected.
        /// </summary>
        public override void EndReceiveSearch()
        {
            _pendingBeginReceiveSearch = true;
        }
    }
}
