/*
 * Finds master servers over UDP. SerchMasterServer broadcasts an empty installer packet to the
 * client-to-master port. DoWork binds a second socket on the master-to-client port and starts an
 * asynchronous receive loop in which each callback starts the next receive. A reply whose IP
 * address field is non-empty is raised through Event with the MasterServerAutoScan code. DoWork
 * must run before replies can be received, and both sockets are closed in the finalizer.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using DataMan.Diagnostics;
using DataMan.EventArgs;
using DataMan.InterfaceParams;

namespace DataMan.Utility
{
    class AutoSearchMasterServer
    {
        const int DATA_PACKET_SIZE = 1024;
        const byte SCAN = 1;

        Socket m_RecvSock;
        Socket m_SendSock;

        public event DeviceEventSink Event;

        public AutoSearchMasterServer()
        {
            m_RecvSock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Set before Bind so the port can be shared with other sockets on the host.
            m_RecvSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

            m_SendSock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Enables broadcast; without it SendTo to the broadcast address fails.
            m_SendSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, SCAN);
        }

        ~AutoSearchMasterServer()
        {
            if (m_RecvSock != null)
            {
                m_RecvSock.Close();
            }

            if (m_SendSock != null)
            {
                m_SendSock.Close();
            }
        }

        public void DoWork()
        {
            try
            {
                IPEndPoint ipep = new IPEndPoint(IPAddress.Any, AUTOSCAN.MASTER_TO_CLIENT); //Port - Number
                m_RecvSock.Bind(ipep);

                EndPoint remote = (EndPoint)ipep;

                int size = Marshal.SizeOf(typeof(SOLRALIX_DATAPACKET_IPINSTALLER));
                // The buffer is exactly one marshalled packet long, so each datagram fills at most
                // one packet.
                byte[] data = new byte[Marshal.SizeOf(typeof(SOLRALIX_DATAPACKET_IPINSTALLER))];
                // The buffer goes in as the async state so the callback can read the bytes that
                // were received into it.
                m_RecvSock.BeginReceiveFrom(data, 0, size, SocketFlags.None, ref remote,
                                            new AsyncCallback(ReceiveDataPacket), data);
            }
            catch (SocketException se)
            {
                SolralixDebug.WriteLine(se.ToString());
                // An abort with this native code closes the socket and ends the receive loop.
                if (se.SocketErrorCode == SocketError.OperationAborted && se.NativeErrorCode == 0x3e3)
                {
                    m_RecvSock.Close();
                    return;
                }
            }
        }

        private void ReceiveDataPacket(IAsyncResult iar)
        {
            // Placeholder that EndReceiveFrom replaces with the sender's endpoint.
            IPEndPoint tmpRemoteEP = new IPEndPoint(IPAddress.Any, AUTOSCAN.MASTER_TO_CLIENT);

            EndPoint tmpRemote = (EndPoint)tmpRemoteEP;
            try
            {
                m_RecvSock.EndReceiveFrom(iar, ref tmpRemote);

                string remoteIP = ((IPEndPoint)tmpRemote).Address.ToString();

                int size = Marshal.SizeOf(typeof(SOLRALIX_DATAPACKET_IPINSTALLER));
                byte[] data = new byte[Marshal.SizeOf(typeof(SOLRALIX_DATAPACKET_IPINSTALLER))];

                // The next receive gets a fresh buffer, so the completed one in iar.AsyncState is
                // not overwritten while it is converted.
                m_RecvSock.BeginReceiveFrom(data, 0, size, SocketFlags.None, ref tmpRemote, new AsyncCallback(ReceiveDataPacket), data);

                var dataPacket = (SOLRALIX_DATAPACKET_IPINSTALLER)ObjectByteArrayConverter.ByteArrayToObject((byte[])iar.AsyncState, typeof(SOLRALIX_DATAPACKET_IPINSTALLER));

                // Replies without an IP address string raise no event.
                if (ObjectByteArrayConverter.ByteArrayToString(dataPacket.chIPAddress).Length > 0)
                {
                    Event(0,0, new DeviceEventArgs { EventCode = EventCode.MasterServerAutoScan, Data = dataPacket });
                }
            }
            catch (SocketException se)
            {
                SolralixDebug.WriteLine(se.ToString());
                if (se.SocketErrorCode == SocketError.OperationAborted && se.NativeErrorCode == 0x3e3)
                {
                    m_RecvSock.Close();
                    return;
                }
            }
            catch (Exception)
            {
            }
        }

        public void SerchMasterServer()
        {
            IPEndPoint recipientIP = new IPEndPoint(IPAddress.Broadcast, AUTOSCAN.CLIENT_TO_MASTER);
            SOLRALIX_DATAPACKET_IPINSTALLER sendData = new SOLRALIX_DATAPACKET_IPINSTALLER();
            // The default-initialized packet is serialized into a buffer of the struct's
            // marshalled size before broadcasting.
            byte[] buffer = new byte[Marshal.SizeOf(typeof(SOLRALIX_DATAPACKET_IPINSTALLER))];
            ObjectByteArrayConverter.ObjectToByteArray(sendData, ref buffer);
            m_SendSock.SendTo(buffer, recipientIP);
        }
    }
}
