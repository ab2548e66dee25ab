/*
 * Wraps a NetServerMan that owns the network sessions and acceptors, forwarding service control,
 * listening, and acceptor and session management straight to it. Only GetSessionWithParentSessID
 * and UpdateUser add logic of their own. The first narrows a parent's child sessions to a media
 * session carrying the requested stream type. The second replaces the user object on each control
 * or media session of that user while the server manager is locked.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using NetServerLib;
using CommonUtil;
using CommonLib;
using CommonLib.Units;

namespace DllStrgClientMan
{
    public class SessionCenter : IDisposable
    {
        protected NetServerMan      m_ServerMan = null;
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


        public int StartListen(String strListenAddress)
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


        public void DeleteSessionAll()
        {
            m_ServerMan.DeleteSessionAll();
        }

        public BaseSession GetSession(uint nSessID)
        {
            return m_ServerMan.GetSession(nSessID);
        }

        /// <summary>
        /// Returns the first child of the parent whose exact type is MediaSession and whose
        /// nStreamType has every bit of nType set. A session flagged with two stream types
        /// therefore matches a request for either one. Returns null when the list is null or
        /// nothing matches.
        /// </summary>
        public BaseSession GetSessionWithParentSessID(uint nParentSessID, STREAM_TYPE nType)
        {
            List<BaseSession> lstSess = m_ServerMan.GetSessionListWithParentSessID(nParentSessID);
            if (lstSess != null)
            {
                foreach (BaseSession Sess in lstSess)
                {
                    if (Sess.GetType() != typeof(MediaSession))
                        continue;

                    if ((((MediaSession)Sess).nStreamType & nType) == nType)
                        return Sess;
                }
            }
            
            return null;   
        }

        
        public List<BaseSession> GetSessionListWithParentSessID(uint nParentSessID)
        {
            return m_ServerMan.GetSessionListWithParentSessID(nParentSessID);
        }


        public List<BaseSession> GetSessionListWithType(Type SessType)
        {
            return m_ServerMan.GetSessionListWithType(SessType);
        }

        public void UpdateUser(User user)
        {
            // Holds the server manager's lock for the whole scan and replacement. Lock and Unlock
            // below expose the same lock to callers.
            m_ServerMan.Lock();
            // The type argument is null here and the loop checks types itself. Only sessions whose
            // exact type is ControlSession or MediaSession are updated.
            List<BaseSession> lstSess = m_ServerMan.GetSessionListWithType(null);
            if (lstSess != null)
            {
                foreach (BaseSession Sess in lstSess)
                {
                    if (Sess.GetType() == typeof(ControlSession))
                    {
                        if (((ControlSession)Sess).m_User.m_nUID == user.m_nUID)
                            ((ControlSession)Sess).m_User = user.Copy();
                    }
                    else if (Sess.GetType() == typeof(MediaSession))
                    {
                        if (((MediaSession)Sess).m_User.m_nUID == user.m_nUID)
                            ((MediaSession)Sess).m_User = user.Copy();
                    }
                }
            }
            m_ServerMan.Unlock();
        }

        public void Lock()
        {
            m_ServerMan.Lock();
        }

        public void Unlock()
        {
            m_ServerMan.Unlock();
        }

        /// <summary>
        /// An empty hook for subclasses to override. Dispose() calls it with true and then
        /// suppresses finalization.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
