/*
 * Owns the acceptors and the SessionCenter that holds every live session. AddAcceptor wires each
 * acceptor's session delegates to the center, and Start and Stop switch all acceptors on or off
 * together. Stop also disconnects and drops every session. RunReceiveThread drains the sessions'
 * receive queues under the center's lock, and Lock and Unlock expose that same lock to other
 * threads.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using CommonLib.Control;

namespace NetServerLib
{
    public class NetServerMan
    {
        private SessionCenter           m_SessCenter;

        private bool                    m_bStarted;

        /// <summary>
        /// At most one acceptor per session type, protocol and port, because AddAcceptor replaces
        /// any earlier match.
        /// </summary>
        private List<BaseAcceptor>      m_lstAcceptor;
        private Thread                  m_RecvThread;

        public NetServerMan()
        {
            m_SessCenter    = new SessionCenter();
            m_lstAcceptor   = new List<BaseAcceptor>();

            // These limits apply to the whole process's thread pool, which also runs every async
            // accept and receive callback.
            ThreadPool.SetMinThreads(5, 5);
            ThreadPool.SetMaxThreads(15, 15);
        }

        ~NetServerMan()
        {
            StopReceiveThread();
            DeleteAcceptorAll();
        }

        public int Start()
        {
            // Setting the flag first means acceptors added later through AddAcceptor start
            // listening straight away.
            m_bStarted = true;
            for (int i = 0; i < m_lstAcceptor.Count; i++)
            {
                BaseAcceptor Acceptor = m_lstAcceptor[i];
                Acceptor.StartListen();
            }
            return 0;
        }

        public int Stop()
        {
            m_bStarted      = false;
            // Stop shuts the acceptors down before disconnecting and removing every session; Pause
            // is identical, and Continue just calls Start again.
            StopListen();
            m_SessCenter.DeleteSessionAll();
            return 0;
        }

        public int Pause()
        {
            return Stop();
        }

        public int Continue()
        {
            return Start();
        }

        /// <summary>
        /// Unlike Start, this leaves m_bStarted unchanged, so acceptors added afterwards follow the
        /// earlier state.
        /// </summary>
        public int StartListen()
        {
            for (int i = 0; i < m_lstAcceptor.Count; i++)
            {
                BaseAcceptor Acceptor = m_lstAcceptor[i];
                Acceptor.StartListen();
            }
            return 0;
        }

        public int StopListen()
        {
            try
            {
                foreach (BaseAcceptor a in m_lstAcceptor)
                {
                    a.StopListen();
                }
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(e.Message + string.Format("\n->NetServerMan::StopListen Acceptable Exception"));
            }

            return 0;
        }

        public void AddAcceptor(BaseAcceptor Acceptor)
        {
            // A previous acceptor with the same key is stopped and removed first, so the new one
            // can bind the same port.
            BaseAcceptor A = GetAcceptor(Acceptor.SessionType, Acceptor.nProtocolType, Acceptor.nPort);
            if(A!=null)
            {
                A.StopListen();
                DeleteAcceptor(A.SessionType, A.nProtocolType, A.nPort);
            }

            // Delegates that are already set are kept, so a caller can route sessions somewhere
            // other than this manager's center.
            if(Acceptor.OnAddSessionEx == null)
            {
                Acceptor.OnAddSessionEx = new Dele_AddSession(m_SessCenter.AddSessionEx);
            }
            if(Acceptor.GetNextSessionIDEx == null)
            {
                Acceptor.GetNextSessionIDEx = new Dele_GetNextSessionID(m_SessCenter.GetNextSessionID);
            }

            if(m_bStarted)
            {
                Acceptor.StartListen();
            }

            // The acceptor is added after it has been started; for a fresh key, a failed bind
            // leaves it listed but not listening.
            m_lstAcceptor.Add(Acceptor);
        }
        public void DeleteAcceptor(Type SessionType, PROTOCOL_TYPE nPtclType, int nPort)
        {
            foreach(BaseAcceptor m_A in m_lstAcceptor)
            {
                if(    m_A.SessionType == SessionType
                    && m_A.nProtocolType == nPtclType
                    && m_A.nPort == nPort)
                {
                    // Returning right after Remove keeps the foreach from advancing over the
                    // changed list; only the first match goes, and it is not stopped here.
                    m_lstAcceptor.Remove(m_A);
                    return;
                }
            }
        }

        public void DeleteAcceptorAll()
        {
            // Walking backwards keeps RemoveAt from shifting entries that have not been visited
            // yet; each acceptor stops listening before it leaves the list.
            for(int i=m_lstAcceptor.Count-1;i>=0;i--)
            {
                BaseAcceptor A = m_lstAcceptor[i];
                A.Release();
                m_lstAcceptor.RemoveAt(i);
            }
        }
        private BaseAcceptor GetAcceptor(Type SessionType, PROTOCOL_TYPE nPtclType, int nPort)
        {
            foreach(BaseAcceptor m_A in m_lstAcceptor)
            {
                if(    m_A.SessionType == SessionType
                    && m_A.nProtocolType == nPtclType
                    && m_A.nPort == nPort)
                {
                    return m_A;
                }
            }
            return null;
        }

        public void DeleteSession(uint nSessID)
        {
            m_SessCenter.DeleteSession(nSessID);
        }

        public void DeleteSessionAll()
        {
            m_SessCenter.DeleteSessionAll();
        }

        public BaseSession GetSession(uint nSessID)
        {
            return m_SessCenter.GetSession(nSessID);
        }

        public BaseSession GetSessionWithParentSessID(uint nParentSessID)
        {
            return m_SessCenter.GetSessionWithParentSessID(nParentSessID);
        }

        public List<BaseSession> GetSessionListWithParentSessID(uint nParentSessID)
        {
            return m_SessCenter.GetSessionListWithParentSessID(nParentSessID);
        }

        public List<BaseSession> GetSessionListWithType(Type SessType)
        {
            return m_SessCenter.GetSessionListWithType(SessType);
        }

        // 다른 스레드에서 사용하는 메소드
        public void Lock()
        {
            m_SessCenter.Lock();
        }
        public void Unlock()
        {
            m_SessCenter.Unlock();
        } 

        // 패킷 수신 Thread에서 일괄 처리
        private void RunReceiveThread()
        {
            try
            {
                // Each pass takes at most one packet from each session, about once per
                // millisecond.
                while (m_bStarted)
                {
                    Thread.Sleep(1);

                    // The session lock is held across the whole pass, including OnReceived.
                    // Monitor is reentrant, so OnReceived can call the lookup methods on this
                    // thread, while other threads block until Unlock.
                    m_SessCenter.Lock();

                    foreach (BaseSession Session in m_SessCenter.lstSession)
                    {
                        RecvPacket packet = Session.PopRecvQueue();
                        if (packet != null)
                        {
                            Session.OnReceived(packet);
                        }
                    }

                    m_SessCenter.Unlock();
                }
            }
            catch (ThreadAbortException e)
            {
                NVRUtil.OutputDebugString(1, this, e.Message + string.Format("  ->NetServerMan::RunReceiveThread에서 예외발생!"));
            }
        }

        private void StopReceiveThread()
        {
            if (m_RecvThread != null)
            {
                // Waits 10 ms for the loop to see m_bStarted false, and aborts the thread only if
                // it is still alive after that.
                Thread.Sleep(10);

                if (m_RecvThread.IsAlive)
                {
                    m_RecvThread.Abort();
                }
                m_RecvThread = null;
            }
        }
    }
}
