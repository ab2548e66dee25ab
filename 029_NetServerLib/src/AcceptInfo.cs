/*
 * Carries the state of one pending accept or datagram receive from BaseAcceptor into its
 * completion callback and then into OnAccepted: the protocol, the socket, the sender endpoint and,
 * for UDP, the packet holding the received bytes. For TCP the remote endpoint is read live from
 * the socket; for UDP it is whatever endpoint ReceiveFrom filled in.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace NetServerLib
{
    public class AcceptInfo
    {
        public PROTOCOL_TYPE m_nPtclType;
        public Socket m_Sock;
        public EndPoint m_RemoteEP;
        public RecvPacket m_RecvPacket;

        public AcceptInfo (PROTOCOL_TYPE nPtclType, Socket Sock, RecvPacket packet)
        {
            m_nPtclType  = nPtclType;
            m_Sock       = Sock;
            if (nPtclType == PROTOCOL_TYPE.UDP)
            {
                // BeginReceiveFrom and EndReceiveFrom take this field by ref and reject null, so
                // UDP starts with an any-address placeholder that the receive overwrites with the
                // sender.
                m_RemoteEP = new IPEndPoint(IPAddress.Any, 0);
            }
            m_RecvPacket = packet;
        }

        public EndPoint RemoteEndPoint
        {
            get
            {
                if (m_nPtclType == PROTOCOL_TYPE.TCP)
                {
                    return m_Sock.RemoteEndPoint;
                }
                else
                {
                    return m_RemoteEP;
                }
            }
        }
        public EndPoint LocalEndPoint
        {
            get
            {
                if (m_Sock != null)
                {
                    return m_Sock.LocalEndPoint;
                }
                return null;
            }
        }
    }
}
