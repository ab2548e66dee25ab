/*
 * Keeps the list of live sessions and issues their 16-bit IDs. Every method locks on the list
 * itself, and Lock and Unlock take that same monitor, so a caller holding Lock excludes every
 * other thread's use of the center. The lookups scan the list linearly and return the first match,
 * or build a new list of all matches. AddSessionEx gives each session a callback into
 * DeleteSession so that it can remove itself.
 */
using System;
using System.Collections.Generic;

namespace NetServerLib
{
    class SessionCenter
    {
        private List<BaseSession>   m_lstSession;
        /// <summary>
        /// The last ID handed out; it starts at 0, so the first ID issued is 1.
        /// </summary>
        uint                        m_nNextSessID;

        public SessionCenter()
        {
            m_lstSession            = new List<BaseSession>();
        }

        ~SessionCenter()
        {
            DeleteSessionAll();
        }

        /// <summary>
        /// Steps on from the last ID and skips any ID a current session holds. For example, with a
        /// last ID of 4 and sessions holding 5 and 6, the loop tries 5 and 6 and returns 7, which
        /// it also stores.
        /// </summary>
        public uint GetNextSessionID()
        {
            uint    i = 0;
            bool    bSessionExist = true;

            lock (m_lstSession)
            {
                i = m_nNextSessID;
                while (bSessionExist)
                {
                    bSessionExist = false;

                    // IDs wrap within 1 to 65535 and skip 0: from 65535, the increment gives
                    // 65536, which is 0 modulo 65536, so it becomes 1.
                    if ((i = (++i) % 65536) == 0)
                    {
                        i = 1;
                    }

                    foreach (BaseSession Session in m_lstSession)
                    {
                        if (Session.nSessID == i)
                        {
                            bSessionExist = true;
                            break;
                        }
                    }
                }
                m_nNextSessID = i;
            }
            return i;
        }

        public void AddSession(BaseSession session)
        {
            lock (m_lstSession)
            {
                m_lstSession.Add(session);
            }
        }

        public void AddSessionEx(BaseSession session)
        {
            lock (m_lstSession)
            {
                // Only AddSessionEx sets this callback, so sessions added through AddSession
                // cannot remove themselves.
                session.OnDeleteSession = new Dele_DeleteSession(DeleteSession);
                m_lstSession.Add(session);
            }
        }

        public void DeleteSession(uint nSessID)
        {
            lock (m_lstSession)
            {
                foreach (BaseSession Session in m_lstSession)
                {
                    if (Session.nSessID == nSessID)
                    {
                        // Returning right after Remove avoids advancing the enumerator over the
                        // changed list; only the first session with the ID is removed.
                        m_lstSession.Remove(Session);
                        return;
                    }
                }
            }
        }

        public void DeleteSessionAll()
        {
            lock (m_lstSession)
            {
                // Iterating backwards keeps RemoveAt from shifting unvisited entries; each session
                // is disconnected before it leaves the list.
                for (int i = m_lstSession.Count-1; i >=0; i--)
                {
                    BaseSession Session = m_lstSession[i];
                    Session.DisConnect();
                    Session = null;
                    m_lstSession.RemoveAt(i);
                }
            }
        }

        public BaseSession GetSession(uint nSessID)
        {
            lock (m_lstSession)
            {
                foreach (BaseSession Session in m_lstSession)
                {
                    if (Session.nSessID == nSessID)
                    {
                        return Session;
                    }
                }
            }
            return null;
        }

        public BaseSession GetSessionWithParentSessID(uint nParentSessID)
        {
            lock (m_lstSession)
            {
                foreach (BaseSession Session in m_lstSession)
                {
                    if (Session.nParentSessID == nParentSessID)
                    {
                        return Session;
                    }
                }
            }
            return null;
        }

        public List<BaseSession> GetSessionListWithParentSessID(uint nParentSessID)
        {
            List<BaseSession> lstSession = new List<BaseSession>();

            lock (m_lstSession)
            {
                foreach (BaseSession Session in m_lstSession)
                {
                    if (Session.nParentSessID == nParentSessID)
                    {
                        lstSession.Add(Session);
                    }
                }
            }

            return lstSession;
        }

        public List<BaseSession> GetSessionListWithType(Type SessType)
        {
            List<BaseSession> lstSession = new List<BaseSession>();

            lock (m_lstSession)
            {
                foreach (BaseSession Session in m_lstSession)
                {
                    // A null type returns every session; otherwise the match is on the exact
                    // runtime type, so subclasses of SessType are not included.
                    if (SessType == null)
                    {
                        lstSession.Add(Session);
                    }
                    else if (Session.GetType() == SessType)
                    {
                        lstSession.Add(Session);
                    }
                }
            }

            return lstSession;
        }

        // 다른 스레드에서 사용하는 메소드
        public void Lock()
        {
            // Locks the same object as the lock statements above, so it can be nested with them on
            // one thread; each Lock needs an Unlock on the same thread, because Monitor.Exit
            // throws otherwise.
            System.Threading.Monitor.Enter(m_lstSession);
        }
        public void Unlock()
        {
            System.Threading.Monitor.Exit(m_lstSession);
        } 

        /// <summary>
        /// Returns the live list, not a copy, so callers should enumerate it only between Lock and
        /// Unlock, as RunReceiveThread does.
        /// </summary>
        public List<BaseSession> lstSession
        {
            get
            {
                return m_lstSession;
            }
        }
    }
}
