/*
 * Listens on one port over TCP or UDP and hands each accepted connection, or each first datagram,
 * to a subclass through OnAccepted. StartListen binds a socket and arms one asynchronous accept or
 * receive with the shared callback AC_OnAccepted. That callback filters the connection by the
 * configured listen address and passes an AcceptInfo on, then re-arms from its finally block while
 * m_bStarted is true. StopListen clears m_bStarted before closing the socket, which ends that
 * loop. Subclasses register the sessions they build through AddSession, which forwards to the
 * delegates NetServerMan wires to its session center.
 */
using System;
using System.Net;
using System.Net.Sockets;
using CommonLib.Control;

namespace NetServerLib
{
    public abstract class BaseAcceptor
    {
        private PROTOCOL_TYPE   m_nPtclType = PROTOCOL_TYPE.TCP;
        private Type            m_SessType;

        private Socket          m_Sock;
        private int             m_nPort;

        private string          m_strListenAddress;

        private bool            m_bStarted;

        /// <summary>
        /// Built once in the constructor, and the same delegate instance is passed to every
        /// BeginAccept and BeginReceiveFrom.
        /// </summary>
        AsyncCallback AsyncCallback_OnAccepted;

        /// <summary>
        /// NetServerMan.AddAcceptor points these at its SessionCenter unless the caller has already
        /// set them; only AddSession invokes them.
        /// </summary>
        public Dele_AddSession OnAddSessionEx;
        public Dele_GetNextSessionID GetNextSessionIDEx;

        protected abstract void OnAccepted(AcceptInfo Info);

        public BaseAcceptor(Type SessionType, PROTOCOL_TYPE nPtclType, string strListenAddress, int nPort)
        {
            m_SessType      = SessionType;
            m_nPtclType     = nPtclType;
            m_nPort         = nPort;

            if (strListenAddress != null)
            {
                m_strListenAddress = string.Copy(strListenAddress);
            }

            AsyncCallback_OnAccepted = new AsyncCallback(AC_OnAccepted);
        }

        public BaseAcceptor(Type SessionType, PROTOCOL_TYPE nPtclType, int nPort)
            :this(SessionType, nPtclType, null, nPort)
        {
        }

        ~BaseAcceptor()
        {
            Release();
        }

        public void Release()
        {
            StopListen();
        }

        public void StartListen()
        {
            try
            {
                IPEndPoint LocalEP = null;

                // Closing any earlier socket first turns StartListen into a restart, which
                // BeginAccept's recovery path and the nPort setter both rely on.
                StopListen();
                m_bStarted = true;

                // The socket always binds to all interfaces; m_strListenAddress is not used here
                // and is enforced per connection in AC_OnAccepted instead.
                LocalEP = new IPEndPoint(IPAddress.Any, m_nPort);

                if (m_nPtclType == PROTOCOL_TYPE.TCP)
                {
                    m_Sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // ReuseAddress is set before Bind so that a restart can bind the same port
                    // again.
                    m_Sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                    m_Sock.Bind(LocalEP);
                    // Up to 10 pending connections queue before they are accepted.
                    m_Sock.Listen(10);
                    BeginAccept();
                }
                else if (m_nPtclType == PROTOCOL_TYPE.UDP)
                {
                    m_Sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    m_Sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);

                    m_Sock.Bind(LocalEP);
                    // UDP has no listen or accept, so each received datagram counts as an accept.
                    BeginAccept();
                }
                else
                {
                }
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(string.Format("[EXCEPTION] BaseAcceptor::StartListen() m_nPort[{0}] e[{1}]", m_nPort, e));
            }
        }

        public void StopListen()
        {
            // Cleared before the close so that the pending callback the close completes sees false
            // and does not re-arm.
            m_bStarted = false;

            if (m_Sock != null)
            {
                m_Sock.Close();
            }
            m_Sock = null;
        }

        public void BeginAccept()
        {
            // A missing socket while m_bStarted is still true means listening was lost, so it is
            // rebuilt; StartListen arms the next accept itself, which is why this returns
            // afterwards.
            if (m_Sock == null)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[ERROR] BaseAcceptor::BeginAccept({0}) m_Sock==null, m_bStarted({1})", m_nPtclType, m_bStarted));

                if (m_bStarted)
                {
                    NVRUtil.OutputDebugString(1, this, string.Format("[ERROR] BaseAcceptor::BeginAccept({0}) StartListen", m_nPtclType));
                    StartListen();
                }
                return;
            }

            try
            {
                if (m_nPtclType == PROTOCOL_TYPE.TCP)
                {
                    AcceptInfo info = new AcceptInfo(PROTOCOL_TYPE.TCP, m_Sock, null);
                    m_Sock.BeginAccept(AsyncCallback_OnAccepted, info);
                }
                else if (m_nPtclType == PROTOCOL_TYPE.UDP)
                {
                    // Each UDP receive gets its own packet, because the packet travels with the
                    // AcceptInfo into OnAccepted; bytes land in its buffer from RecvLength onward,
                    // for up to RestLength bytes.
                    RecvPacket packet = new RecvPacket(m_Sock, 1600);
                    AcceptInfo info = new AcceptInfo(PROTOCOL_TYPE.UDP, m_Sock, packet);
                    info.m_Sock = m_Sock;
                    m_Sock.BeginReceiveFrom(packet.Buffer, packet.RecvLength, packet.RestLength, SocketFlags.None, ref info.m_RemoteEP, AsyncCallback_OnAccepted, info);
                }
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[EXCEPTION] BaseAcceptor::BeginAccept({0}) {1}", m_nPtclType, e.Message));
                // Any failure to arm the accept or receive tears the socket down and rebuilds it
                // through StartListen.
                StartListen();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread for each completed accept or datagram. The next accept is
        /// armed only in the finally block, after OnAccepted has returned.
        /// </summary>
        void AC_OnAccepted(IAsyncResult ar)
        {
            AcceptInfo info = (AcceptInfo)ar.AsyncState;

            try
            {
                if (m_nPtclType == PROTOCOL_TYPE.TCP)
                {
                    // From here on info.m_Sock is the accepted connection rather than the
                    // listening socket.
                    info.m_Sock            = info.m_Sock.EndAccept(ar);
                    EndPoint LocalEndPoint = info.LocalEndPoint;
                    EndPoint RemoteEP      = info.m_Sock.RemoteEndPoint;

		            if(m_strListenAddress == null || m_strListenAddress == "" || m_strListenAddress == ((IPEndPoint)LocalEndPoint).Address.ToString() || "127.0.0.1" == ((IPEndPoint)LocalEndPoint).Address.ToString())
                    {
                        info.m_RemoteEP     = info.m_Sock.RemoteEndPoint;

                        NVRUtil.OutputDebugString(string.Format("[ACCEPTED] LISTEN({0}:{1}), REMOTE({2}:{3})",
                                                                                    m_strListenAddress == null ? "" : m_strListenAddress, nPort, 
                                                                                    ((IPEndPoint)RemoteEP).Address.ToString(), ((IPEndPoint)RemoteEP).Port));

		                OnAccepted(info);
		            }
                    else
                    {
			            info.m_Sock.Close();
                        NVRUtil.OutputDebugString(1, this, string.Format("[ACCEPT DENIED] LISTEN({0}:{1}), REMOTE({2}:{3})",
                                                                                    m_strListenAddress==null?"":m_strListenAddress, nPort,
                                                                                    ((IPEndPoint)RemoteEP).Address.ToString(), ((IPEndPoint)RemoteEP).Port));
		            }
	            }
                else if (m_nPtclType == PROTOCOL_TYPE.UDP)
                {
                    if (info.m_RemoteEP == null)
                    {
                        info.m_RemoteEP = new IPEndPoint(IPAddress.Any, 0);
                    }

                    // The ref argument receives the sender's endpoint, which becomes the session's
                    // peer through AcceptInfo.RemoteEndPoint.
                    int nBytesRecv      = info.m_Sock.EndReceiveFrom(ar, ref info.m_RemoteEP);

                    // new UDP port
                    IPEndPoint NewLocalEP       = null;
                    // Unlike the TCP check, this tests the sender. With no listen address, or a
                    // loopback sender, the new socket binds to any interface; otherwise it binds
                    // to the listen address.
                    if (m_strListenAddress == null || m_strListenAddress == "" || "127.0.0.1" == ((IPEndPoint)(info.m_RemoteEP)).Address.ToString())
                    {
                        NewLocalEP              = new IPEndPoint(IPAddress.Any, 0);
                    }
                    else
                    {
                        NewLocalEP              = new IPEndPoint(IPAddress.Parse(m_strListenAddress), 0);
                    }

                    info.m_RecvPacket.RecvLength    = nBytesRecv;
                    // Port 0 lets the OS pick a free port. The new socket replaces the listener in
                    // info, so OnAccepted gets its own socket while the listener keeps receiving.
                    info.m_Sock                     = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    info.m_Sock.Bind(NewLocalEP);

                    OnAccepted(info);
                }
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[ACCEPT DENIED] LISTEN({0},{1}) {2}", nPort, m_nPtclType, e.Message));

                // For UDP, info.m_Sock can only be the newly bound socket here, since it is
                // replaced only after the receive has completed.
                if (info.m_Sock != null)
                {
                    info.m_Sock.Close();
                }
            }
            finally
            {
                // Re-arms only while listening, so after StopListen the callback that the close
                // completes ends the loop.
                if (m_bStarted)
                {
                    BeginAccept();
                }
            }
        }

        /// <summary>
        /// The session is first added to the list and only then given its ID; either step is
        /// skipped when its delegate is null.
        /// </summary>
        public void AddSession(BaseSession session)
        {
            if (OnAddSessionEx != null)
            {
                OnAddSessionEx(session);
            }
            if (GetNextSessionIDEx != null)
            {
                session.nSessID = GetNextSessionIDEx();
            }
        }

        public Type SessionType
        {
            get
            {
                return m_SessType;
            }
        }

        public int nPort
        {
            get
            {
                return m_nPort;
            }
            set
            {
                // Setting the same port does nothing; a new port while started restarts listening
                // on that port at once.
                if(m_nPort != value)
                {
                    m_nPort = value;

                    if(m_bStarted)
                    {
					    StartListen();
                    }
                }
            }
        }
        public PROTOCOL_TYPE nProtocolType
        {
            get
            {
                return m_nPtclType;
            }
        }
    }
}
