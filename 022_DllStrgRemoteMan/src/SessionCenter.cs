using System;
using System.Collections.Generic;
using NetServerLib;

namespace DllStrgRemoteMan
{
    /// <summary>
    /// The remote manager's listeners and master sessions, over NetServerMan (as 021's
    /// SessionCenter); sessions are also found by the storage UID they serve.
    /// </summary>
    public class SessionCenter
    {
        protected NetServerMan m_ServerMan = null;

        public SessionCenter()
        {
            m_ServerMan = new NetServerMan();
        }

        public int StartService()
        {
            return m_ServerMan.Start();
        }

        public int PauseService()
        {
            return m_ServerMan.Pause();
        }

        public int ContinueService()
        {
            return m_ServerMan.Continue();
        }

        public int StopService()
        {
            return m_ServerMan.Stop();
        }

        public int StartListen()
        {
            return m_ServerMan.StartListen();
        }

        public int StopListen()
        {
            return m_ServerMan.StopListen();
        }

        public void AddAcceptor(BaseAcceptor newAcceptor)
        {
            m_ServerMan.AddAcceptor(newAcceptor);
        }

        public void DeleteAcceptorAll()
        {
            m_ServerMan.DeleteAcceptorAll();
        }

        public List<BaseSession> GetSessionList()
        {
            // An empty list replaces a null result, so callers can loop over it without a check.
            return m_ServerMan.GetSessionListWithType(null) ?? new List<BaseSession>();
        }

        /// <summary>
        /// Only RemoteSession entries are matched and other session kinds are skipped. The first
        /// match wins, and null means no session serves that UID.
        /// </summary>
        public BaseSession GetSessionWithStorageUID(uint nStorageUID)
        {
            foreach (BaseSession session in GetSessionList())
            {
                RemoteSession remote = session as RemoteSession;
                if (remote != null && remote.nStorageUID == nStorageUID)
                    return remote;
            }
            return null;
        }

        /// <summary>
        /// Closes and removes the session of that storage UID.
        /// </summary>
        public void DeleteSession(uint nStorageUID)
        {
            // An unknown UID does nothing. A found session is disconnected first, then removed
            // from the server manager by its session ID.
            BaseSession session = GetSessionWithStorageUID(nStorageUID);
            if (session == null)
                return;
            session.DisConnect();
            m_ServerMan.DeleteSession(session.nSessID);
        }

        public void DeleteSessionAll()
        {
            m_ServerMan.DeleteSessionAll();
        }
    }
}
