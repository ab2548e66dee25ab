/*
 * Wraps one socket as a session that either connects out or starts on an already connected socket,
 * reads bytes into growing RecvPacket buffers, and sends SendPacket objects either synchronously
 * or through a queue of asynchronous sends. Receiving is a loop: BeginReceive posts a read,
 * AC_BeginReceive appends the bytes, DispatchPacket cuts out each complete message the derived
 * class recognises and hands it to OnReceived, and then the next read is posted. Sending is
 * serialised by m_SendEvent: whoever takes it owns the socket's send side, AC_BeginSend chains
 * queued packets, and the event is set again when the queue runs dry or an error occurs. Failures
 * funnel into OnDisConnectedEx, which closes the socket, empties both queues, reports the session
 * ID for removal and raises OnDisConnected once per connection.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;
using CommonLib.Control;

namespace NetServerLib
{
/// <summary>
/// Derived classes supply message framing and the event handlers; the base owns the socket, the
/// queues, the send gate and the byte-rate buckets.
/// </summary>
public abstract class BaseSession
    {
        /// <summary>
        /// Upper bound on one asynchronous TCP send or receive call, and the size DispatchPacket
        /// shrinks an oversized receive buffer back to (262144 bytes is 256 KiB).
        /// </summary>
        private const int MAX_BUFFER_LENGTH = 262144;

        protected bool m_bConnected;
        /// <summary>
        /// Set once OnDisConnected has been raised, so repeated failures on the same connection
        /// notify only once; Connect clears it.
        /// </summary>
        protected bool m_bNotifiedDisConnect;
        /// <summary>
        /// Process-wide counter behind session IDs, read and advanced only under m_lockSessID.
        /// </summary>
        private static uint m_nNextSessID = 0;
        private static object m_lockSessID = new object();
        protected uint m_nSessID;
        protected uint m_nParentSessID;

        protected Socket m_Sock;
        protected PROTOCOL_TYPE m_nPtclType = PROTOCOL_TYPE.TCP;
        protected EndPoint m_RemoteEP;
        protected string m_strRemoteAddress = "";

        protected Queue<RecvPacket> m_RecvQueue;
        /// <summary>
        /// Queue depth at which OnBlockSendBuffer is raised; the protocol-aware constructor sets
        /// 256 for TCP and 32768 for UDP.
        /// </summary>
        protected int m_nMaxQueueCount = 256;

        protected Queue<SendPacket> m_SendQueue;
        /// <summary>
        /// Send gate: signalled means no send is in flight. Taking it with WaitOne grants exclusive
        /// use of the socket's send side, and each send exit path shown sets it again.
        /// </summary>
        protected AutoResetEvent m_SendEvent;

        /// <summary>
        /// Five one-second buckets of sent bytes, indexed by uptime seconds modulo 5;
        /// m_nSentBytePos is the bucket for the current second.
        /// </summary>
        protected int[] m_arSentByteRate = new int[5];
        protected int m_nSentBytePos = 0;

        /// <summary>
        /// Created once in the constructor and reused for every asynchronous send and receive.
        /// </summary>
        protected AsyncCallback AsyncCallback_BeginSend;
        protected AsyncCallback AsyncCallback_BeginReceive;

        /// <summary>
        /// Invoked with the session ID on every OnDisConnectedEx call, before the one-time
        /// OnDisConnected notification.
        /// </summary>
        public Dele_DeleteSession OnDeleteSession;
        // 가벼운 CPU ticks 함수
        [DllImport("kernel32.dll")]
        public static extern uint GetTickCount();

        /// <summary>
        /// Returns true when packet holds a complete message; DispatchPacket keeps calling it and
        /// extracting PacketLength bytes until it returns false.
        /// </summary>
        protected abstract bool IsDoneRecvPacket(RecvPacket packet);
        public abstract void OnConnected(int nErrCode, Object state);
        public abstract void OnDisConnected();
        public abstract void OnReceived(RecvPacket packet);
        public abstract void OnSent(SendPacket packet);
        /// <summary>
        /// Raised when the send queue reaches m_nMaxQueueCount or a synchronous Send finds the
        /// socket not writable; a handler may drain the queue, and BeginSend checks whether it did.
        /// </summary>
        public abstract void OnBlockSendBuffer();

        /// <summary>
        /// Releases what a derived session holds; the socket itself is closed by DisConnect.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Yields IDs in 1..65535 and skips 0 on wrap: after 65535 the counter becomes 65536 %
        /// 65536 = 0 and is reset to 1, so IDs repeat after 65535 sessions.
        /// </summary>
        private static uint GetNextSessionID()
        {
            uint uiNextSessionID = 0;
            Monitor.Enter(m_lockSessID);
            if ((m_nNextSessID = (m_nNextSessID + 1) % 65536) == 0)
                m_nNextSessID = 1;

            uiNextSessionID = m_nNextSessID;
            Monitor.Exit(m_lockSessID);
            return uiNextSessionID;
        }

        #region [Constructor & Dispose]
        /// <summary>
        /// The send gate starts signalled so the first sender can take it without waiting.
        /// </summary>
        public BaseSession()
        {
            m_nSessID = GetNextSessionID();

            m_RecvQueue = new Queue<RecvPacket>();
            m_SendQueue = new Queue<SendPacket>();
            m_SendEvent = new AutoResetEvent(true);

            AsyncCallback_BeginSend = new AsyncCallback(AC_BeginSend);
            AsyncCallback_BeginReceive = new AsyncCallback(AC_BeginReceive);
        }

        /// <summary>
        /// For a socket that already has a peer: only the text form of its remote address is filled
        /// in, and m_RemoteEP stays null. A null socket leaves just the defaults.
        /// </summary>
        public BaseSession(Socket Sock)
            : this()
        {
            if (Sock == null)
                return;

            m_Sock = Sock;
            if (Sock.RemoteEndPoint != null)
                m_strRemoteAddress = string.Format("{0}:{1}", ((IPEndPoint)Sock.RemoteEndPoint).Address.ToString(), ((IPEndPoint)Sock.RemoteEndPoint).Port);
        }

        /// <summary>
        /// A non-null RemoteEP is cast to IPEndPoint, so it must be one. UDP sessions get a much
        /// deeper send queue, 256 * 128 = 32768 packets.
        /// </summary>
        public BaseSession(Socket Sock, PROTOCOL_TYPE nPtclType, EndPoint RemoteEP)
            : this()
        {
            m_Sock = Sock;
            m_nPtclType = nPtclType;
            
            if (RemoteEP != null)
            {
                m_RemoteEP = RemoteEP;
                m_strRemoteAddress = string.Format("{0}:{1}", ((IPEndPoint)RemoteEP).Address.ToString(), ((IPEndPoint)RemoteEP).Port);
            }

            m_nMaxQueueCount = (nPtclType==PROTOCOL_TYPE.TCP) ? 256 : (256*128)/*32768*/;
        }

        /// <summary>
        /// Finalization closes the socket and empties the queues if the owner never did.
        /// </summary>
        ~BaseSession()
        {
            DisConnect();
            ClearQueue();
        }
        #endregion

        #region [Protected Functions]
        /// <summary>
        /// Cuts the first PacketLength bytes out of packet into a new RecvPacket and leaves the
        /// remaining bytes at the front of packet's buffer. It is reached after IsDoneRecvPacket
        /// returned true; ExtractPacketBuffer yields null when fewer than nLen bytes have arrived.
        /// </summary>
        protected RecvPacket ExtractRecvPacket(RecvPacket packet)
        {
            int nLen = packet.PacketLength;
            // nLen의 길이가 올바르지 않아 슬립에 빠지는 문제 방어;
            if (nLen <= 0) return null;

            RecvPacket targetPacket = packet.ExtractPacketBuffer(nLen);
            targetPacket.PacketLength = nLen;
            packet.PacketLength = 0;
            return targetPacket;
        }
        #endregion

        #region [Sock In/Out BaseSession]
        /// <summary>
        /// Replaces socket, protocol and endpoint without touching m_strRemoteAddress or the queue
        /// limit.
        /// </summary>
        public void SetSessionInfo(Socket Sock, PROTOCOL_TYPE nPtclType, EndPoint RemoteEP)
        {
            m_Sock = Sock;
            m_nPtclType = nPtclType;
            m_RemoteEP = RemoteEP;
        }

        /// <summary>
        /// Adds sent bytes to the bucket for the current second. Before adding, each bucket after
        /// the last used one up to the current one is zeroed. Example: last position 1 at uptime 12
        /// s gives position 2, so bucket 2 is cleared and then incremented; at 14 s the position is
        /// 4, so buckets 3 and 4 are cleared.
        /// </summary>
        public void SumSentByteCount(int nBitCount)
        {
            int nOldPos = m_nSentBytePos;

            // 일정 시간이 지나면 이전에 byte 송신 정보는 삭제;
            m_nSentBytePos = (int)((GetTickCount() / 1000) % m_arSentByteRate.Length);
            while (nOldPos != m_nSentBytePos)
            {
                nOldPos = (nOldPos + 1) % m_arSentByteRate.Length;
                m_arSentByteRate[nOldPos] = 0;
            }

            m_arSentByteRate[m_nSentBytePos] += nBitCount;
        }

        /// <summary>
        /// Averages bytes per second over the four buckets other than the one still filling.
        /// Example: buckets 100, 200, 300, 400 plus a current 50 give 1000 / 4 = 250. The sum is a
        /// long so adding the ints cannot overflow.
        /// </summary>
        public int GetSentByteRate()
        {
            long ulAllSent = 0;

            // 현재 byte송신 bucket을 제외;
            for (int ix = 0; ix < m_arSentByteRate.Length; ix++)
            {
                if (m_nSentBytePos != ix)
                    ulAllSent += m_arSentByteRate[ix];
            }

            // 측정하고 나온 나머지 bucket으로 나뉜다;
            return (int)(ulAllSent / (m_arSentByteRate.Length - 1));
        }

        /// <summary>
        /// Casting returns null when m_RemoteEP is null and throws if it is another EndPoint type.
        /// </summary>
        public IPEndPoint GetRemoteIPEndPoint()
        {
            return ((IPEndPoint)m_RemoteEP);
        }

        /// <summary>
        /// Marks the session connected, clears the rate buckets, raises OnConnected with code 0,
        /// then posts the first receive into a 1600-byte buffer. m_bConnected must be set before
        /// BeginReceive, which otherwise tears the session down.
        /// </summary>
        public void OnAccepted()
        {
            m_bConnected = true;
            int ix = 0;
            for (ix = 0; ix < m_arSentByteRate.Length; ix++)
                m_arSentByteRate[ix] = 0;

            OnConnected(0, null);
            RecvPacket packet = new RecvPacket(m_Sock, 1600, m_RemoteEP);
            BeginReceive(packet);
        }

        /// <summary>
        /// Starts an asynchronous IPv4 TCP connect and returns 0 once it is under way; the outcome
        /// arrives later through AC_Connect and OnConnected. A failure before the connect is
        /// issued, such as an unparsable address, raises OnConnected(-1, state) and returns -1.
        /// </summary>
        public int Connect(string strAddress, int nPort, Object state)
        {
            DisConnect();
            // Re-arms the one-time disconnect notification for the new connection.
            m_bNotifiedDisConnect = false;

            try
            {
                m_RemoteEP = new IPEndPoint(IPAddress.Parse(strAddress), nPort);
                m_strRemoteAddress = string.Format("{0}:{1}", strAddress, nPort);
                m_Sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                NVRUtil.OutputDebugString(1, this, string.Format("[BaseSession::Connect] m_Sock.BeginConnect ip[{0}]", m_strRemoteAddress));

                m_Sock.BeginConnect(m_RemoteEP, new AsyncCallback(AC_Connect), state);
            }
            catch (Exception err)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[BaseSession::Connect][EXCEPTION] ip[{0}] err.Message[{1}]", m_strRemoteAddress, err.Message));

                DisConnect();
                OnConnected(-1, state);
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// On success it resets the send gate, marks the session connected, raises OnConnected(0,
        /// state) and starts receiving into an 8162-byte buffer; on failure it closes the socket
        /// and passes the socket error code, or -1 for other exceptions, to OnConnected.
        /// </summary>
        public void AC_Connect(IAsyncResult ar)
        {
            Object state = ar.AsyncState;
            try
            {
                m_Sock.EndConnect(ar);
                // 첫 Connect 할 때 WaitOne(~) 이벤트가 발생하는 경우가 필요;
                m_SendEvent.WaitOne(500, false);
                // WaitOne takes the gate if it is free or waits up to 500 ms for an in-flight send
                // to release it; Set then leaves it signalled either way, so the new connection
                // starts with an open gate.
                m_SendEvent.Set();

                m_bConnected = true;
                NVRUtil.OutputDebugString(1, this, string.Format("[BaseSession.AC_Connect] Connected! ip[{0}]", m_strRemoteAddress));
                OnConnected(0, state);

                RecvPacket packet = new RecvPacket(m_Sock, 8162, m_RemoteEP);
                BeginReceive(packet);
            }
            catch (SocketException err)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[BaseSession.AC_Connect][EXCEPTION] ip[{0}] err.ErrorCode[{1}] err.Message[{2}]", m_strRemoteAddress, err.ErrorCode, err.Message));

                DisConnect();
                OnConnected(err.ErrorCode, state);
            }
            catch (Exception err)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[BaseSession.AC_Connect][EXCEPTION] ip[{0}] err.Message[{1}]", m_strRemoteAddress, err.Message));

                DisConnect();
                OnConnected(-1, state);
            }
        }

        /// <summary>
        /// The inner catch logs a failing Close, and the finally clears the socket and the
        /// connected flag regardless; a second call finds no socket and only clears the flag again.
        /// </summary>
        public void DisConnect()
        {
            try
            {
                try
                {
                    if (m_Sock != null)
                        m_Sock.Close();
                }
                catch (Exception err)
                {
                    NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::DisConnect[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(-1)] : " + err.Message);
                }
            }
            finally
            {
                m_Sock = null;
                m_bConnected = false;
            }
        }

        /// <summary>
        /// Common teardown for the failure paths. Closing, clearing and OnDeleteSession run on each
        /// call; OnDisConnected is raised only on the first call after Connect reset
        /// m_bNotifiedDisConnect. nErrCode is only logged.
        /// </summary>
        public void OnDisConnectedEx(int nErrCode)
        {
            DisConnect();
            ClearQueue();

            if (OnDeleteSession != null)
                OnDeleteSession(m_nSessID);

            if (!m_bNotifiedDisConnect)
            {
                m_bNotifiedDisConnect = true;
                NVRUtil.OutputDebugString(1, this, string.Format("[BaseSession.OnDisConnectedEx] ip[{0}] errCode[{1}]", m_strRemoteAddress, nErrCode));

                OnDisConnected();
            }
        }

        /// <summary>
        /// Each queue is locked on itself, the same object the push and pop helpers lock.
        /// </summary>
        private void ClearQueue()
        {
            Monitor.Enter(m_SendQueue);
            m_SendQueue.Clear();
            Monitor.Exit(m_SendQueue);

            Monitor.Enter(m_RecvQueue);
            m_RecvQueue.Clear();
            Monitor.Exit(m_RecvQueue);
        }
        #endregion

        #region [Sock Send & Receive]
        /// <summary>
        /// Synchronous send that loops until the whole packet is written and returns the total
        /// bytes sent, or -1. It needs the send gate; if the gate stays taken for 5 seconds nothing
        /// is written and the current SentLength is returned.
        /// </summary>
        public int Send(SendPacket packet)
        {
            if (!m_bConnected || m_Sock == null)
                return -1;

            int nSentLength = 0;
            try
            {
                if (m_SendEvent.WaitOne(5000, false))
                {
                    while (!packet.IsDone())
                    {
                        // Polls 10 microseconds for writability. When not writable,
                        // OnBlockSendBuffer runs, the loop quits if that handler disconnected the
                        // session, and otherwise it waits 10 ms before retrying.
                        if (m_Sock.Poll(10, SelectMode.SelectWrite) == false)
                        {
                            OnBlockSendBuffer();
                            if (m_bConnected == false)
                                break;
                            Thread.Sleep(10);
                        }
                        else if ((nSentLength = m_Sock.Send(packet.Buffer, packet.SentLength, packet.RestLength, SocketFlags.None)) > 0)
                        {
                            packet.SentLength += nSentLength;
                            SumSentByteCount(nSentLength);
                        }
                        else
                        {
                            // A zero-byte send is treated as a lost connection; the gate is
                            // released before teardown so other senders are not left waiting on
                            // it.
                            m_SendEvent.Set();
                            OnDisConnectedEx(-1);
                            return -1;
                        }
                    }
                    m_SendEvent.Set();
                }
            }
            catch (Exception err)
            {
                NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::Send[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(-1)] : " + err.Message);

                m_SendEvent.Set();
                OnDisConnectedEx(-1);

                return -1;
            }

            return packet.SentLength;
        }

        /// <summary>
        /// Queues a packet for asynchronous sending. If the gate is free this call takes it and
        /// starts the send chain at the head of the queue; otherwise a send is already running and
        /// the packet is appended for AC_BeginSend to pick up. Returns false only when not
        /// connected or nothing could be started; socket errors tear the session down and still
        /// return true.
        /// </summary>
        public bool BeginSend(SendPacket packet)
        {
            if (!m_bConnected || m_Sock == null)
            {
                NVRUtil.OutputDebugString(1, this, "!!!! NetServerLib::BaseSession::BeginSend() m_bConnected[" + m_bConnected + "] || m_Sock[" + m_Sock + "] !!!!");
                return false;
            }

            try
            {
                if (m_SendEvent.WaitOne(0, false))
                {
                    int ix = m_SendQueue.Count;
                    // With the gate free but the queue full, the new packet is not queued; only
                    // OnBlockSendBuffer runs, and the head of the existing queue is sent.
                    if (ix >= m_nMaxQueueCount)
                        OnBlockSendBuffer();
                    else
                        PushSendQueue(packet);

                    // BeginSend(0) returns false when there is no packet to send; the gate must
                    // then be set again or no later sender could take it.
                    if (BeginSend(0) == false)
                    {
                        m_SendEvent.Set();
                        return false;
                    }
                }
                else
                {
                    // m_nMaxQueueCount 보다;
                    int ix = m_SendQueue.Count;
                    // Example with the TCP limit of 256: at 256 queued packets OnBlockSendBuffer
                    // runs; if the handler removed nothing, the oldest queued packet is discarded,
                    // so the count returns to 256 after the push.
                    if (ix >= m_nMaxQueueCount)
                    {
                        OnBlockSendBuffer();
                        // OnBlockSendBuffer의 이벤트에서 PopSendQueue하는 경우는;
                        // block으로 판단하지 않음;
                        if (ix == m_SendQueue.Count)
                            PopSendQueue();
                    }

                    PushSendQueue(packet);
                }

            }
            catch (SocketException err)
            {
                NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::BeginSend[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(" + err.ErrorCode + ")] : " + err.Message);

                OnDisConnectedEx(err.ErrorCode);
            }
            catch (Exception err)
            {
                NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::BeginSend[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(-1)] : " + err.Message);
                OnDisConnectedEx(-1);
            }

            return true;
        }

        /// <summary>
        /// Pops the next queued packet and starts its asynchronous send, returning false when the
        /// queue is empty or the packet has nothing left so the caller releases the gate. A TCP
        /// chunk is capped at MAX_BUFFER_LENGTH: 300000 remaining bytes start with a 262144-byte
        /// send and AC_BeginSend sends the rest. UDP sends the remainder as one datagram to
        /// m_RemoteEP.
        /// </summary>
        private bool BeginSend(int nTimeOut)
        {
            SendPacket packet = PopSendQueue();

            if (packet == null || packet.RestLength == 0)
                return false;

            if (m_nPtclType == PROTOCOL_TYPE.TCP)
            {
                int nRestLength = packet.RestLength;
                m_Sock.BeginSend(packet.Buffer, packet.SentLength, (nRestLength < MAX_BUFFER_LENGTH) ? nRestLength : MAX_BUFFER_LENGTH,
                    SocketFlags.None, AsyncCallback_BeginSend, packet);
            }
            else if (m_nPtclType == PROTOCOL_TYPE.UDP || m_nPtclType == PROTOCOL_TYPE.UDP_MULTICAST)
            {
                m_Sock.BeginSendTo(packet.Buffer, packet.SentLength, packet.RestLength,
                    SocketFlags.None, m_RemoteEP, AsyncCallback_BeginSend, packet);
            }

            return true;
        }

        /// <summary>
        /// The gate stays taken across the whole chain of sends: a finished packet raises OnSent
        /// and starts the next queued one, and the gate is set only when the queue is empty, on
        /// error, or when the session has already disconnected.
        /// </summary>
        private void AC_BeginSend(IAsyncResult ar)
        {
            if (!m_bConnected || m_Sock == null)
            {
                m_SendEvent.Set();
                return;
            }

            try
            {
                SendPacket packet = (SendPacket)ar.AsyncState;
                int nSent = 0;

                if (m_nPtclType == PROTOCOL_TYPE.TCP)
                {
                    // EndSend runs on the packet's own socket; a zero result is treated as a
                    // closed connection.
                    if ((nSent = packet.Sock.EndSend(ar)) > 0)
                    {
                        packet.SentLength += nSent;
                        SumSentByteCount(nSent);
                    }
                    else
                    {
                        m_SendEvent.Set();
                        OnDisConnectedEx(-1);
                        return;
                    }

                    if (packet.IsDone())
                    {
                        OnSent(packet);
                        if (!BeginSend(10))
                            m_SendEvent.Set();
                    }
                    else
                    {
                        // The remainder of a partial TCP send is posted at once, without the
                        // MAX_BUFFER_LENGTH cap applied to the first chunk.
                        m_Sock.BeginSend(packet.Buffer, packet.SentLength, packet.RestLength,
                            SocketFlags.None, AsyncCallback_BeginSend, packet);
                    }
                }
                else if (m_nPtclType == PROTOCOL_TYPE.UDP || m_nPtclType == PROTOCOL_TYPE.UDP_MULTICAST)
                {
                    nSent = packet.Sock.EndSendTo(ar);
                    // A datagram must go out whole; a short send tears down the session.
                    if (nSent != packet.Length)
                    {
                        m_SendEvent.Set();
                        OnDisConnectedEx(-1);
                        return;
                    }

                    packet.SentLength += nSent;
                    SumSentByteCount(nSent);
                    OnSent(packet);
                    if (!BeginSend(10))
                        m_SendEvent.Set();

                }
            }
            catch (SocketException err)
            {
                NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::AC_BeginSend[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(" + err.ErrorCode + "] : " + err.Message);

                m_SendEvent.Set();

                OnDisConnectedEx(err.ErrorCode);
            }
            catch (Exception err)
            {
                NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::AC_BeginSend[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(-1)] : " + err.Message);

                m_SendEvent.Set();
                OnDisConnectedEx(-1);
            }
        }

        // 버퍼 연속 Receive(just once recursive);
        public void BeginReceive(RecvPacket packet)
        {
            // Posts one read into the free space of packet. For TCP a full buffer first grows by
            // 2048 bytes, e.g. Length 1600 with 1600 received becomes 3648 with 2048 free, and one
            // read is capped at MAX_BUFFER_LENGTH. For UDP the sender is written into
            // packet.m_RemoteEP. Other protocol types post nothing.
            if (!m_bConnected || m_Sock == null)
            {
                OnDisConnectedEx(-1);
                return;
            }

            try
            {
                if (m_nPtclType == PROTOCOL_TYPE.TCP)
                {
                    int nRestLength = packet.RestLength;
                    if (nRestLength == 0)
                    {
                        packet.Length = packet.Length + 2048;
                        nRestLength = packet.RestLength;
                    }

                    m_Sock.BeginReceive(packet.Buffer, packet.RecvLength, (nRestLength < MAX_BUFFER_LENGTH) ? nRestLength : MAX_BUFFER_LENGTH,
                        SocketFlags.None, AsyncCallback_BeginReceive, packet);
                }
                else if (m_nPtclType == PROTOCOL_TYPE.UDP)
                {
                    m_Sock.BeginReceiveFrom(packet.Buffer, packet.RecvLength, packet.RestLength,
                        SocketFlags.None, ref packet.m_RemoteEP, AsyncCallback_BeginReceive, packet);
                }
            }
            catch (SocketException err)
            {
                NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::BeginReceive[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(" + err.ErrorCode + ")] : " + err.Message);

                OnDisConnectedEx(err.ErrorCode);
            }
            catch (Exception err)
            {
                NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::BeginReceive[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(-1)] : " + err.Message);
                OnDisConnectedEx(-1);
            }
        }

        /// <summary>
        /// For TCP the bytes are appended, complete messages are dispatched and the next read
        /// reuses the same packet, so partial data carries over; a zero-byte read means the peer
        /// closed. For UDP, datagrams from another address or port are ignored but the loop
        /// continues. A null packet or socket ends the loop without teardown.
        /// </summary>
        private void AC_BeginReceive(IAsyncResult ar)
        {
            RecvPacket packet = null;
            int nReaded = 0;

            if (!m_bConnected || m_Sock == null)
            {
                OnDisConnectedEx(-1);
                return;
            }

            try
            {
                if ((packet = (RecvPacket)ar.AsyncState) == null)
                    return;

                if (packet.Sock == null)
                {
                    return;
                }

                if (m_nPtclType == PROTOCOL_TYPE.TCP)
                {
                    if ((nReaded = packet.Sock.EndReceive(ar)) > 0)
                    {
                        packet.RecvLength += nReaded;
                        DispatchPacket(packet);
                        BeginReceive(packet);
                    }
                    else
                    {
                        OnDisConnectedEx(-1);
                    }
                }
                else if (m_nPtclType == PROTOCOL_TYPE.UDP)
                {
                    EndPoint RemoteEP = new IPEndPoint(0, 0);
                    if ((nReaded = packet.Sock.EndReceiveFrom(ar, ref RemoteEP)) > 0)
                    {
                        // Address and port are compared with m_RemoteEP, which must be non-null
                        // here; otherwise the exception path tears the session down.
                        if (((IPEndPoint)m_RemoteEP).Address.ToString() == ((IPEndPoint)RemoteEP).Address.ToString() &&
                            ((IPEndPoint)m_RemoteEP).Port == ((IPEndPoint)RemoteEP).Port)
                        {
                            packet.RecvLength += nReaded;

                            DispatchPacket(packet);
                        }

                        BeginReceive(packet);
                    }
                    else
                    {
                        OnDisConnectedEx(-1);
                    }
                }
            }
            catch (SocketException err)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[BaseSession.AC_BeginReceive][EXCEPTION] sid[{0}] ip[{1}] err.ErrorCode[{2}] err.Message[{3}]", m_nSessID, m_strRemoteAddress, err.ErrorCode, err.Message));

                OnDisConnectedEx(err.ErrorCode);
            }
            catch (Exception err)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[BaseSession.AC_BeginReceive][EXCEPTION] sid[{0}] ip[{1}] err.Message[{2}]", m_nSessID, m_strRemoteAddress, err.Message));
                OnDisConnectedEx(-1);
            }
        }

        /// <summary>
        /// Drops the packet if the session disconnected before it was handed over.
        /// </summary>
        private void WC_OnRecevied(Object state)
        {
            if (m_bConnected)
                OnReceived((RecvPacket)state);
        }

        /// <summary>
        /// Delivers each complete message in order on the calling thread; since it runs inside the
        /// receive completion, the next read is posted only after all OnReceived handlers return.
        /// </summary>
        public void DispatchPacket(RecvPacket packet)
        {
            while (IsDoneRecvPacket(packet) == true)
            {
                RecvPacket extractRecvPacket = ExtractRecvPacket(packet);

                if (extractRecvPacket != null)
                    OnReceived(extractRecvPacket);

                // Shrinks a buffer that a large message grew past MAX_BUFFER_LENGTH once it is
                // mostly empty. Example: Length 300000, 1000 bytes received, 299000 free gives a
                // new 262144-byte buffer holding those 1000 bytes.
                if (packet.Length>MAX_BUFFER_LENGTH && packet.RestLength>65536 && packet.RecvLength<MAX_BUFFER_LENGTH){
                    packet.Length=MAX_BUFFER_LENGTH;
                }
            }
        }
        #endregion

        #region [Queueing Send & Receive]
        private void PushSendQueue(SendPacket packet)
        {
            Monitor.Enter(m_SendQueue);
            m_SendQueue.Enqueue(packet);
            Monitor.Exit(m_SendQueue);
        }

        /// <summary>
        /// Returns null when the queue is empty, which BeginSend(int) treats as nothing to send.
        /// </summary>
        private SendPacket PopSendQueue()
        {
            SendPacket packet = null;
            Monitor.Enter(m_SendQueue);
            if (m_SendQueue.Count > 0)
                packet = m_SendQueue.Dequeue();

            Monitor.Exit(m_SendQueue);

            return packet;
        }

        private void PushRecvQueue(RecvPacket packet)
        {
            Monitor.Enter(m_RecvQueue);
            m_RecvQueue.Enqueue(packet);
            Monitor.Exit(m_RecvQueue);
        }

        /// <summary>
        /// Returns null when the queue is empty.
        /// </summary>
        public RecvPacket PopRecvQueue()
        {
            RecvPacket packet = null;
            Monitor.Enter(m_RecvQueue);
            if (m_RecvQueue.Count > 0)
                packet = m_RecvQueue.Dequeue();

            Monitor.Exit(m_RecvQueue);

            return packet;
        }
        #endregion

        /// <summary>
        /// Setting it replaces the generated ID; the new value is what OnDeleteSession and the log
        /// lines report.
        /// </summary>
        public uint nSessID
        {
            get { return m_nSessID; }
            set { m_nSessID = value; }
        }
        public uint nParentSessID
        {
            get { return m_nParentSessID; }
            set { m_nParentSessID = value; }
        }

        public bool IsConnected
        {
            get { return m_bConnected; }
        }

        /// <summary>
        /// Reads and writes the socket directly, so it needs a live socket, unlike the buffer-size
        /// properties that check for null.
        /// </summary>
        public int nSendSockTimeOut
        {
            get { return m_Sock.SendTimeout; }
            set { m_Sock.SendTimeout = value; }
        }

        /// <summary>
        /// Returns 0 when there is no socket or the option cannot be read; errors are only logged.
        /// </summary>
        public int nSendSockBufferSize
        {
            get
            {
                int nBufferSize = 0;

                try
                {

                    if (m_Sock != null)
                        nBufferSize = (int)m_Sock.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer);
                }
                catch (Exception err)
                {
                    NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::nSendSockBufferSize[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(-1)] : " + err.Message);
                }

                return nBufferSize;
            }
            set
            {
                try
                {
                    // Sizes below 8192 are raised to 8192; for example 4096 sets 8192.
                    int _nBufferSize = value > 8192 ? value : 8192;
                    m_Sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, _nBufferSize);
                }
                catch (Exception err)
                {
                    NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::nSendSockBufferSize[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(-1)] : " + err.Message);
                }
            }
        }

        public int nRecvSockBufferSize
        {
            get
            {
                int nBufferSize = 0;
                try
                {
                    if (m_Sock != null)
                        nBufferSize = (int)m_Sock.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer);
                }
                catch (Exception err)
                {
                    NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::nRecvSockBufferSize[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(-1)] : " + err.Message);
                }

                return nBufferSize;
            }
            set
            {
                try
                {
                    // Same 8192-byte floor as the send buffer.
                    int _nBufferSize = value > 8192 ? value : 8192;
                    m_Sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, _nBufferSize);
                }
                catch (Exception err)
                {
                    NVRUtil.OutputDebugString(1, this, "[EXCEPTION] BaseSession::nRecvSockBufferSize[SID(" + m_nSessID + "),IP(" + m_strRemoteAddress + "),ErrCode(-1)] : " + err.Message);
                }
            }
        }

        public int nMaxQueueCount
        {
            get { return m_nMaxQueueCount; }
            set { m_nMaxQueueCount = value; }
        }

        public int nRecvQueueCount
        {
            get { return m_RecvQueue.Count; }
        }
        public int nSendQueueCount
        {
            get { return m_SendQueue.Count; }
        }
    }
    
} // namespace NetServerLib
