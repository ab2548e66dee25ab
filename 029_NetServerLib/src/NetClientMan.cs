/*
 * Thin facade over a SessionCenter that registers, looks up and removes sessions by ID, parent ID
 * or type. Its constructor also sets the process-wide thread pool to between 5 and 15 worker and
 * I/O threads, which affects every thread-pool user in the process.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace NetServerLib
{

public class NetClientMan
    {
        private SessionCenter m_SessCenter;

        #region [Constructor & Destructor]
        public NetClientMan()
        {
            m_SessCenter = new SessionCenter();
            ThreadPool.SetMinThreads(5, 5);
            ThreadPool.SetMaxThreads(15, 15);
        }
        ~NetClientMan() { }
        #endregion

        #region [Public Functions]
        /// <summary>
        /// Does nothing, and Continue only calls it, so sessions removed by Stop or Pause are not
        /// restored.
        /// </summary>
        public int Start()
        {
            return 0;
        }

        /// <summary>
        /// Stop and Pause both delete every registered session.
        /// </summary>
        public int Stop()
        {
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

        public void AddSession(BaseSession Sess)
        {
            m_SessCenter.AddSession(Sess);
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
        public List<BaseSession> GetSessionListWithType(Type SessType)
        {
            return m_SessCenter.GetSessionListWithType(SessType);
        }

        /// <summary>
        /// Passes through to SessionCenter; each Lock needs a matching Unlock.
        /// </summary>
        public void Lock()
        {
            m_SessCenter.Lock();
        }
        public void Unlock()
        {
            m_SessCenter.Unlock();
        }
        #endregion
 
    }

} // namespace NetServerLib
