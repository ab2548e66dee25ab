/*
 * Turns each accepted connection into a session of the type the acceptor was built with. Control
 * sessions get a larger queue limit. Media sessions also get the protocol and remote endpoint. A
 * session type other than these two creates nothing.
 */
using System;
using System.Net.Sockets;

using NetServerLib;
using CommonLib;
using CommonLib.Control;

namespace DllStrgClientMan
{
    class StorageAcceptor : BaseAcceptor
    {
        public StorageAcceptor(System.Type SessionType, PROTOCOL_TYPE nPtclType, int nPort) : base(SessionType, nPtclType, nPort) { }
        public StorageAcceptor(System.Type SessionType, PROTOCOL_TYPE nPtclType, string strListenAddress, int nPort) : base(SessionType, nPtclType, strListenAddress, nPort) { }

        protected override void OnAccepted(AcceptInfo Info)
        {
            try
            {
                BaseSession bs = null;
                if (SessionType == typeof(ControlSession))
                {
                    bs = new ControlSession(Info.m_Sock);
                    // Only control sessions raise the queue limit to 2560, and media sessions keep
                    // the base default.
                    bs.nMaxQueueCount = 2560;
                    // The session is added to the acceptor before its OnAccepted runs.
                    base.AddSession(bs);
                    bs.OnAccepted();
                }
                else if (SessionType == typeof(MediaSession))
                {
                    bs = new MediaSession(Info.m_Sock, Info.m_nPtclType, Info.m_RemoteEP);
                    base.AddSession(bs);
                    bs.OnAccepted();
                    // Over UDP the acceptor has already read the first datagram, so it is handed to
                    // the session after OnAccepted.
                    if (Info.m_nPtclType == PROTOCOL_TYPE.UDP)
                    {
                        bs.OnReceived(Info.m_RecvPacket);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while creating, registering or feeding a session is logged and not
                // rethrown.
                NVRUtil.OutputDebugString((int)DEBUG_FILTER.ERROR, this, "[EXCEPTION] StorageAcceptor::OnAccepted " + ex.Message);
            }
        }
    }
}
