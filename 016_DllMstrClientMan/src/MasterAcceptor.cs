/*
 * Accepts connections on the master's control port and turns each accepted socket into a session
 * registered with the base acceptor. OnAccepted builds a ControlSession when the acceptor was
 * created for that type, adds it, then calls its OnAccepted. Any exception along the way is logged
 * instead of thrown.
 */
using System;

using NetServerLib;

using CommonLib;
using CommonLib.Control;

namespace DllMstrClientMan
{
    class MasterAcceptor : BaseAcceptor
    {
        protected NetServerMan m_ServerMan;

        public MasterAcceptor(Type SessionType, PROTOCOL_TYPE nPtclType, int nPort)
            : base(SessionType, nPtclType, nPort)
        {
            m_ServerMan = null;
        }

        /// <summary>
        /// Unlike the port-only constructor, this one binds the listener to the given address as
        /// well.
        /// </summary>
        public MasterAcceptor(Type SessionType, PROTOCOL_TYPE nPtclType, string strListenAddress, int nPort)
            : base(SessionType, nPtclType, strListenAddress, nPort)
        {
        }

        protected override void OnAccepted(AcceptInfo Info)
        {
            try
            {
                BaseSession Session = null;

                if (SessionType == typeof(ControlSession))
                {
                    Session = new ControlSession(Info.m_Sock, Info.m_nPtclType, Info.m_RemoteEP);
                }

                AddSession(Session);
                Session.OnAccepted();
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, this, ex.ToString());
            }
        }


        public NetServerMan ServerMan
        {
            get { return m_ServerMan; }
            set { m_ServerMan = value; }
        }
    }
}
