/*
 * Receives UDP datagrams on a bound multicast socket and hands media packets to subscribers from a
 * separate worker thread; connecting and sending go through an inner UDPConnection whose callbacks
 * are re-raised as this object's own. OnReceive parses each datagram's header, queues media
 * packets in _stateList under _thisLock and signals _waiter. OnThread takes the whole queue in one
 * batch and fires FireMedia_Callback for each entry outside the lock. StartMulticast must run
 * before JoinMulticastGroup or DropMulticastGroup, and Connect before BeginSend, because they
 * create the socket and the inner connection those methods use.
 */
#region 引用声明 ???
using System;
using System.Net;
using System.Net.Sockets;
using System.IO.Pipes;
using System.Collections.Generic;
using System.Threading;
#endregion

namespace DataMan.Network
{
    /// <summary>
    /// 组播
    /// </summary>
    class MulticastConnection : SocketConnection
    {
        #region 字段

        /// <summary>
        /// Created in Connect; BeginSend, Disconnect and ChangeNetworkEndPoint all use it, so each
        /// needs Connect to have run first.
        /// </summary>
        UDPConnection _UDPConnection; // UDP连接
        Thread _thread; // 线程
        /// <summary>
        /// Starts as the local any-address endpoint used for Bind; each EndReceiveFrom then
        /// overwrites it with the datagram's source.
        /// </summary>
        EndPoint _sender; // 发送方
        /// <summary>
        /// Queue shared by the receive callback and OnThread; it is touched only under _thisLock,
        /// apart from the quick Count check in OnThread.
        /// </summary>
        List<StateObject> _stateList = new List<StateObject>(); // 状态对象列表
        Object _thisLock = new Object(); // 此锁
        Worker _worker = new Worker(); // 工作方
        /// <summary>
        /// Set once per queued media packet. Because it is an AutoResetEvent, several Sets before a
        /// wait collapse into one wake-up; OnThread takes the whole queue at once, so no packet is
        /// lost.
        /// </summary>
        AutoResetEvent _waiter = new AutoResetEvent(false); // 自动复位事件

        #endregion

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public MulticastConnection()
        {
            // The thread is created and started only here, with this instance as its argument.
            // Once RequestStop and Join have run, in Disconnect, CloseWorker or an error path,
            // this object has no way to start it again.
            _thread = new Thread(new ParameterizedThreadStart(_worker.DoWork));
            _thread.Start(this);
        }

        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="address">地址</param>
        /// <param name="port">端口</param>
        public override void Connect(String address, int port)
        {
            _UDPConnection = new UDPConnection();
            // The inner connection's callbacks go to the private StateObject handlers below, which
            // re-raise them through this object's Fire..._Callback methods.
            _UDPConnection.Connect_Callback += new SocketEventSink(OnConnect);
            _UDPConnection.Disconnect_Callback += new SocketEventSink(OnDisconnect);
            _UDPConnection.Send_Callback += new SocketEventSink(OnSend);
            _UDPConnection.Response_Callback += new SocketEventSink(OnResponse);
            _UDPConnection.Media_Callback += new SocketEventSink(OnMedia);
            _UDPConnection.Connect(address, port);
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public override void Disconnect()
        {
            // Order: the inner UDP connection first, then the multicast socket, then the worker;
            // Join blocks until the worker thread exits.
            _UDPConnection.Disconnect();

            if (_socket != null)
            {
                _socket.Close();
            }

            _worker.RequestStop();
            _thread.Join();
        }

        /// <summary>
        /// 改变网络连接点
        /// </summary>
        public override void ChangeNetworkEndPoint()
        {
            _UDPConnection.ChangeNetworkEndPoint();
        }

        /// <summary>
        /// 开始组播
        /// </summary>
        /// <param name="multicastPort">组播端口</param>
        /// <returns></returns>
        public override bool StartMulticast(int multicastPort)
        {
            try
            {
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // A 65536-byte receive buffer, and ReuseAddress so other sockets can bind the same
                // multicast port.
                _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, 65536);
                _socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                _sender = new IPEndPoint(IPAddress.Any, multicastPort);
                _socket.Bind(_sender);
                // Receiving starts at once with the full buffer; group membership is added
                // separately through JoinMulticastGroup.
                BeginReceive(_buf.Length);

                return true;
            }
            catch (Exception e)
            {
                DataMan.Diagnostics.NiwDebug.WriteLine(e.ToString());

                // On failure the socket is closed and the worker stopped, so this instance no
                // longer dispatches media even if StartMulticast is called again.
                if (_socket != null)
                {
                    _socket.Close();
                }

                _worker.RequestStop();
                _thread.Join();

                return false;
            }
        }

        /// <summary>
        /// 关闭工作
        /// </summary>
        public override void CloseWorker()
        {
            _worker.RequestStop();
            _thread.Join();
        }

        /// <summary>
        /// 加入组播组
        /// </summary>
        /// <param name="multicastAddress">组播地址</param>
        public override void JoinMulticastGroup(IPAddress multicastAddress)
        {
            try
            {
                // IPAddress.Any lets the system choose the local interface. Errors, including a
                // call made before StartMulticast, are only logged, so the caller cannot tell
                // whether joining worked.
                _socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(multicastAddress, IPAddress.Any));
            }
            catch (Exception e)
            {
                DataMan.Diagnostics.NiwDebug.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// 退出组播组
        /// </summary>
        /// <param name="multicastAddress">组播地址</param>
        public override void DropMulticastGroup(IPAddress multicastAddress)
        {
            try
            {
                // Dropping membership gives only the group address; as with joining, failures are
                // logged and not reported.
                _socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(multicastAddress));
            }
            catch (Exception e)
            {
                DataMan.Diagnostics.NiwDebug.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// 开始发送
        /// </summary>
        /// <param name="packetHeader">包头</param>
        public override void BeginSend<T>(T packetHeader)
        {
            _UDPConnection.BeginSend<T>(packetHeader);
        }

        /// <summary>
        /// 开始发送
        /// </summary>
        /// <param name="packetHeader">包头</param>
        /// <param name="packetBody">包体</param>
        public override void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody)
        {
            _UDPConnection.BeginSend<T1, T2>(packetHeader, packetBody);
        }

        /// <summary>
        /// 开始发送
        /// </summary>
        /// <param name="packetHeader">包头</param>
        /// <param name="packetBody">包体</param>
        /// <param name="extendedData">数据</param>
        public override void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody, byte[] extendedData)
        {
            _UDPConnection.BeginSend<T1, T2>(packetHeader, packetBody, extendedData);
        }

        /// <summary>
        /// 开始接收
        /// </summary>
        /// <param name="size">大小</param>
        protected override void BeginReceive(int size)
        {
            try
            {
                // Sizes larger than the buffer are clamped; for example, if _buf holds 4096 bytes,
                // a request for 8192 reads at most 4096.
                if (size > _buf.Length)
                {
                    size = _buf.Length;
                }

                _socket.BeginReceiveFrom(_buf, 0, size, SocketFlags.None, ref _sender, new AsyncCallback(OnReceive), null);
            }
            catch (Exception e)
            {
                DataMan.Diagnostics.NiwDebug.WriteLine(e.ToString());

                if (_socket != null)
                {
                    _socket.Close();
                }

                _worker.RequestStop();
                _thread.Join();
            }
        }

        /// <summary>
        /// 与回调相关的方法
        /// </summary>

        protected override void OnConnect(IAsyncResult ar)
        {
        }

        protected override void OnDisconnect(IAsyncResult ar)
        {
        }

        protected override void OnSend(IAsyncResult ar)
        {
        }

        protected override void OnReceive(IAsyncResult ar)
        {
            try
            {
                // ref _sender receives the source endpoint of this datagram.
                int bytesRead = _socket.EndReceiveFrom(ar, ref _sender);

                // A zero-length read is treated like a closed socket: the socket is closed, the
                // worker stopped, and no new receive is started.
                if (bytesRead == 0)
                {
                    if (_socket != null)
                    {
                        _socket.Close();
                    }

                    _worker.RequestStop();
                    _thread.Join();
                }
                else
                {
                    // Only the first bytesRead bytes of _buf are parsed. Request and Response
                    // packets are read and dropped; only Media packets are queued.
                    Packet<DataManStructs.VNP_HEADER> packet = new Packet<DataManStructs.VNP_HEADER>(_buf, bytesRead);
                    DataManStructs.VNP_HEADER packetHeader = packet.PacketHeader;

                    switch (packetHeader.type)
                    {
                        case (Byte)PacketType.Request:
                            {
                                break;
                            }

                        case (Byte)PacketType.Response:
                            {
                                break;
                            }

                        case (Byte)PacketType.Media:
                            {
                                StateObject state = new StateObject();
                                state.Packet = new Packet<DataManStructs.VNP_MEDIA_HEADER>(packet.PacketStream, packet.PacketStreamLength);

                                lock (_thisLock)
                                {
                                    _stateList.Add(state);
                                }

                                // Signalled after the lock is released, so OnThread can take the
                                // queue without waiting on _thisLock.
                                _waiter.Set();
                            }
                            break;

                        default:
                            break;
                    }

                    // Re-arming only here keeps one receive pending at a time; an exception
                    // anywhere above ends receiving the same way a zero-length read does.
                    BeginReceive(_buf.Length);
                }
            }
            catch (Exception e)
            {
                DataMan.Diagnostics.NiwDebug.WriteLine(e.ToString());

                if (_socket != null)
                {
                    _socket.Close();
                }

                _worker.RequestStop();
                _thread.Join();
            }
        }

        protected override void OnResponse()
        {
        }

        protected override void OnEvent()
        {
        }

        protected override void OnMedia()
        {
        }

        /// <summary>
        /// 与回调相关的方法
        /// </summary>

        private void OnConnect(StateObject state)
        {
            // These private handlers only re-raise the inner UDPConnection's callbacks, so
            // subscribers never need to reach the inner connection.
            FireConnect_Callback(state);
        }

        private void OnDisconnect(StateObject state)
        {
            FireDisconnect_Callback(state);
        }

        private void OnSend(StateObject state)
        {
            FireSend_Callback(state);
        }

        private void OnResponse(StateObject state)
        {
            FireResponse_Callback(state);
        }

        private void OnMedia(StateObject state)
        {
            FireMedia_Callback(state);
        }

        /// <summary>
        /// 与线程相关的方法
        /// </summary>
        public override void OnThread()
        {
            // Waits at most 1000 ms, so each call returns within about a second even when no
            // packet arrives.
            _waiter.WaitOne(1000, false);

            // Count is read without the lock as a cheap check; a packet added just after it is
            // picked up on the next call.
            if (_stateList.Count > 0)
            {
                List<StateObject> l = new List<StateObject>();

                // The queue is copied and cleared under the lock, and callbacks run afterwards, so
                // a slow subscriber does not block OnReceive on _thisLock.
                lock (_thisLock)
                {
                    l.AddRange(_stateList);
                    _stateList.Clear();
                }

                foreach (StateObject state in l)
                {
                    FireMedia_Callback(state);
                }
            }
        }

        #endregion
    }
}
