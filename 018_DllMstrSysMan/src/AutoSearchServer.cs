/*
 * Answers UDP discovery requests by keeping one asynchronous receive open on the client-to-master
 * port and replying to each datagram that arrives. DoWork binds the socket and posts the first
 * receive. Each completion in ReceiveDataPacket sends a reply and then calls PostReceive to post
 * the next receive. The reply describes this unit: model, storage server name, MAC, IP, control
 * port and HTTP port. It is marshalled from a DataPacketEx and sent from a second,
 * broadcast-enabled socket to the master-to-client port. SysCtrl must be set before requests
 * arrive, and RequestStop closes both sockets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib.IPAutoScan;
using CommonLib;

namespace DllMstrSysMan
{
    class AutoSearchServer
    {
        #region Constant
        /// <summary>
        /// Size of each receive buffer; the datagram's content is never read.
        /// </summary>
        private const int DATA_PACKET_SIZE = 1024;
        private const byte SCAN = 1;
        #endregion

        #region Variable
        /// <summary>
        /// OnResponseOfScan and SendAllNicInfo read the master server, the storage server and the
        /// NIC list from this, so it must be assigned through SysCtrl before DoWork receives a
        /// request.
        /// </summary>
        private SystemControl m_sysCtrl;
        /// <summary>
        /// Bound in DoWork and shared by every receive in the chain; once it is closed, no further
        /// receive is posted.
        /// </summary>
        private Socket m_RecvSock;
        /// <summary>
        /// Unbound socket used only for sending replies, kept apart from the receive socket.
        /// </summary>
        private Socket m_SendSock;
        #endregion

        #region Property
        public SystemControl SysCtrl { set { m_sysCtrl = value; } }
        #endregion

        #region MEMBER - METHOD - PUBLIC - Ctor
        public AutoSearchServer()
        {
            m_RecvSock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);// receive
            // ReuseAddress is set before DoWork's Bind, so the port can be bound even when another
            // socket already uses it.
            m_RecvSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

            // for bypassing packet in multi-NIC
            m_SendSock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);   // transmit
            // Broadcast must be enabled for SendTo to IPAddress.Broadcast to be accepted; without
            // it the reply send throws.
            m_SendSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
        }
        ~AutoSearchServer()
        {
            m_RecvSock.Close();
            m_SendSock.Close();
        }
        #endregion

        #region MEMBER - METHOD - PUBLIC - Work
        /// <summary>
        /// Returns right after posting the first receive; replies are then built and sent on the
        /// receive callback threads.
        /// </summary>
        public void DoWork()
        {
            // Listens on all local IPv4 addresses at the client-to-master port.
            IPEndPoint iepReceive = new IPEndPoint(IPAddress.Any, AUTOSCAN.CLIENT_TO_MASTER);
            EndPoint ep = (EndPoint)iepReceive;

            try
            {
                m_RecvSock.Bind(iepReceive);
                byte[] abytDataPacket = new byte[DATA_PACKET_SIZE];
                // The buffer is passed as the async state so that ReceiveDataPacket gets it back.
                m_RecvSock.BeginReceiveFrom(abytDataPacket, 0, DATA_PACKET_SIZE, SocketFlags.None, ref ep, new AsyncCallback(ReceiveDataPacket), abytDataPacket);
            }
            catch (SocketException e)
            {
                NVRUtil.OutputDebugString(1, this, e.ToString());
                // An aborted operation closes the receive socket; any other socket error, such as
                // a failed Bind, is only logged and leaves no receive outstanding.
                if (e.SocketErrorCode == SocketError.OperationAborted
                    && e.NativeErrorCode == 995)
                {
                    m_RecvSock.Close();
                    return;
                }
            }
        }
        /// <summary>
        /// Each datagram's content is ignored; only the sender address is used. A new receive is
        /// posted after each reply and after any error other than an aborted receive.
        /// </summary>
        private void ReceiveDataPacket(IAsyncResult iar)
        {
            byte[] abytDataPacket = (byte[])iar.AsyncState;
            IPEndPoint iepClient = new IPEndPoint(IPAddress.Any, AUTOSCAN.CLIENT_TO_MASTER);
            EndPoint ep = (EndPoint)iepClient;
            try
            {
                // ep is overwritten with the sender's endpoint.
                m_RecvSock.EndReceiveFrom(iar, ref ep);
                string ip = ((IPEndPoint)ep).Address.ToString();
                OnResponseOfScan(ip);
            }
            catch (SocketException e)
            {
                NVRUtil.OutputDebugString(1, this, e.ToString());
                // An aborted receive closes the socket and returns without posting another
                // receive, which ends the chain.
                if (e.SocketErrorCode == SocketError.OperationAborted
                    && e.NativeErrorCode == 995)
                {
                    m_RecvSock.Close();
                    return;
                }
            }
            catch (Exception e)
            {
                // Errors from building or sending the reply, such as a malformed AutoScanReplyIP
                // or a missing storage server, are logged here and do not stop listening.
                NVRUtil.OutputDebugString(1, this, e.ToString());
            }
            // Reached after a reply or after any error other than an aborted receive, so that one
            // receive stays outstanding.
            PostReceive();
        }
        /// <summary>
        /// Each call uses a fresh buffer and endpoint. If BeginReceiveFrom throws, for example on a
        /// closed socket, the error is logged and no receive is posted, so listening stops.
        /// </summary>
        private void PostReceive()
        {
            try
            {
                EndPoint ep = (EndPoint)new IPEndPoint(IPAddress.Any, AUTOSCAN.CLIENT_TO_MASTER);
                byte[] abytDataPacket = new byte[DATA_PACKET_SIZE];
                m_RecvSock.BeginReceiveFrom(abytDataPacket, 0, DATA_PACKET_SIZE, SocketFlags.None, ref ep, new AsyncCallback(ReceiveDataPacket), abytDataPacket);
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, e.ToString());
            }
        }
        /// <summary>
        /// Response to client that start the auto scan function
        /// </summary>
        /// <param name="ip"></param>
        private void OnResponseOfScan(String ip)
        {
            // The reply is broadcast to the client port, not sent to the sender, so clients on
            // other subnets can also receive it.
            // Running here: INI Common/AutoScanReplyIP (e.g. 127.0.0.1) replaces the LAN broadcast when set.
            string strReplyIP = NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "AutoScanReplyIP");
            // IPAddress.Parse throws on a value that is not an address. The port is always the
            // master-to-client port, whatever port the request came from.
            IPEndPoint iepSend = new IPEndPoint(strReplyIP == "" ? IPAddress.Broadcast : IPAddress.Parse(strReplyIP), AUTOSCAN.MASTER_TO_CLIENT);
            MasterServer ms = this.m_sysCtrl.GetMasterServerFromObjlist();

            string sMac = "";
            string sIp = "";
            // When the first stored NIC has MAC 00:00:00:00:00:00, the live NIC list is searched
            // instead; m_lstNicInfo must hold at least one entry.
            if (ms.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress == "00:00:00:00:00:00")
            {
                List<NicInfo> listNic = new List<NicInfo>();
                // If the lookup fails or returns no NICs, sMac and sIp stay empty and a reply with
                // empty MAC and IP fields is still sent.
                if (RET_TYPE.RET_SUCCESS == this.m_sysCtrl.GetNetworkInfo(ref listNic) && listNic.Count > 0)
                {
                    bool bFind = false;
                    foreach (NicInfo info in listNic)
                    {
                        string region = GetNetIDToThirdDot(ip);
                        string info_region = GetNetIDToThirdDot(info.m_strIPAddress);
                        if (region == info_region)
                        {
                            sMac = info.m_strMACAddress;
                            sIp = info.m_strIPAddress;
                            bFind = true;
                            break;
                        }
                    }

                    if (!bFind)
                    {
                        foreach (NicInfo info in listNic)
                        {
                            string region = GetNetIDToSecondDot(ip);
                            string info_region = GetNetIDToSecondDot(info.m_strIPAddress);
                            if (region == info_region)
                            {
                                sMac = info.m_strMACAddress;
                                sIp = info.m_strIPAddress;
                                bFind = true;
                                break;
                            }
                        }
                    }
                    // When no NIC shares even two octets with the requester, every NIC is
                    // reported, one datagram each, instead of the single reply below.
                    if (!bFind)
                    {
                        SendAllNicInfo(listNic, iepSend);
                        return;
                    }
                }
            }
            else
            {
                // Otherwise the stored first NIC is reported, whatever the requester's subnet.
                sMac = ms.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress;
                sIp = ms.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress;
            }

            DataPacketEx dataPacket = new DataPacketEx();
            // If the unit is missing or is not a StorageServer, ss is null and reading
            // ss.m_strName below throws; ReceiveDataPacket logs the exception.
            StorageServer ss = this.m_sysCtrl.GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            string sName = NVRUtil.GetModelName();
            // The model name ending in _SE is reported without that suffix.
            if (sName == "BRIVAVIK-SF064_SE") sName = "BRIVAVIK-SF064";
            // Strings are copied as Encoding.Default bytes with no terminator, and BlockCopy
            // throws if a string's byte count exceeds its field.
            Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(sName), 0, dataPacket.m_abytModel, 0, System.Text.Encoding.Default.GetByteCount(sName));	/*Model*/
            Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(ss.m_strName), 0, dataPacket.m_abytName, 0, System.Text.Encoding.Default.GetByteCount(ss.m_strName));	/*Name*/
            Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(sMac), 0, dataPacket.m_abytMacAddress, 0, System.Text.Encoding.Default.GetByteCount(sMac));	/*MAC*/
            Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(sIp), 0, dataPacket.m_abytIPAddress, 0, System.Text.Encoding.Default.GetByteCount(sIp));	/*IP*/
            // Ports are cut to 16 bits, so 70000 would be sent as 4464.
            dataPacket.m_nPort = (ushort)ms.m_NetworkInfo.m_nMasterControlPort;
            dataPacket.m_nHTTPPort = (ushort)ss.m_NetworkInfo.m_nHTTPPort;

            // Sized with Marshal.SizeOf so that the marshalled packet fills the buffer exactly.
            byte[] abytBuffer = new byte[System.Runtime.InteropServices.Marshal.SizeOf(dataPacket)];
            ConvertResponse2RawData(dataPacket, ref abytBuffer);
            m_SendSock.SendTo(abytBuffer, iepSend);
            NVRUtil.OutputDebugString(1, this, string.Format("[AutoSearchServer.OnResponseOfScan] model[{0}] name[{1}] mac[{2}] ip[{3}] port[{4}] http_port[{5}]",
                sName, ss.m_strName, sMac, sIp, ms.m_NetworkInfo.m_nMasterControlPort, ss.m_NetworkInfo.m_nHTTPPort));

        }
        /// <summary>
        /// Sends one reply per NIC in list order, reusing one packet object and skipping NICs at
        /// 0.0.0.0. The caller passes a non-empty list. An exception stops the remaining NICs and
        /// is logged.
        /// </summary>
        private void SendAllNicInfo(List<NicInfo> listNic, IPEndPoint iepSend)
        {
            try
            {
                DataPacketEx dataPacket = new DataPacketEx();
                MasterServer ms = this.m_sysCtrl.GetMasterServerFromObjlist();
                string sMac = listNic[0].m_strMACAddress;
                string sIp = listNic[0].m_strIPAddress;

                foreach (NicInfo info in listNic)
                {
                    sMac = info.m_strMACAddress;
                    sIp = info.m_strIPAddress;
                    if (sIp == "0.0.0.0")
                    {
                        NVRUtil.OutputDebugString(1, this, string.Format("[AutoSearchServer.OnResponseOfScan] skip mac[{0}] ip[{1}] port[{2}]",
                                                                          sMac, sIp, ms.m_NetworkInfo.m_nMasterControlPort));
                        continue;
                    }

                    StorageServer ss = this.m_sysCtrl.GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
                    string sName = NVRUtil.GetModelName();
                    if (sName == "BRIVAVIK-SF064_SE") sName = "BRIVAVIK-SF064";
                    Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(sName), 0, dataPacket.m_abytModel, 0, System.Text.Encoding.Default.GetByteCount(sName));	/*Model*/
                    Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(ss.m_strName), 0, dataPacket.m_abytName, 0, System.Text.Encoding.Default.GetByteCount(ss.m_strName));	/*Name*/
                    // Address fields are cleared before copying, so no bytes of the previous
                    // NIC's MAC or IP remain.
                    Array.Clear(dataPacket.m_abytMacAddress, 0, dataPacket.m_abytMacAddress.Length);
                    Array.Clear(dataPacket.m_abytIPAddress, 0, dataPacket.m_abytIPAddress.Length);
                    Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(sMac), 0, dataPacket.m_abytMacAddress, 0, System.Text.Encoding.Default.GetByteCount(sMac));	/*MAC*/
                    Buffer.BlockCopy(System.Text.Encoding.Default.GetBytes(sIp), 0, dataPacket.m_abytIPAddress, 0, System.Text.Encoding.Default.GetByteCount(sIp));	/*IP*/
                    dataPacket.m_nPort = (ushort)ms.m_NetworkInfo.m_nMasterControlPort;
                    dataPacket.m_nHTTPPort = (ushort)ss.m_NetworkInfo.m_nHTTPPort;

                    byte[] abytBuffer = new byte[System.Runtime.InteropServices.Marshal.SizeOf(dataPacket)];
                    ConvertResponse2RawData(dataPacket, ref abytBuffer);
                    m_SendSock.SendTo(abytBuffer, iepSend);
                    NVRUtil.OutputDebugString(1, this, string.Format("[AutoSearchServer.OnResponseOfScan] model[{0}] name[{1}] mac[{2}] ip[{3}] port[{4}] http_port[{5}]",
                        sName, ss.m_strName, sMac, sIp, ms.m_NetworkInfo.m_nMasterControlPort, ss.m_NetworkInfo.m_nHTTPPort));
                }
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, e.ToString());
            }
        }
        private string GetNetIDToSecondDot(string ip)
        {
            int i1 = ip.IndexOf(".");
            int i2 = ip.IndexOf(".", i1 + 1, ip.Length - (i1 + 1));
            return ip.Substring(0, i2);
        }
        private string GetNetIDToThirdDot(string ip)
        {
            int i1 = ip.IndexOf(".");
            int i2 = ip.IndexOf(".", i1 + 1, ip.Length - (i1 + 1));
            int i3 = ip.IndexOf(".", i2 + 1, ip.Length - (i2 + 1));
            return ip.Substring(0, i3);
        }
        /// <summary>
        /// Stop service
        /// </summary>
        public void RequestStop()
        {
            // No stop flag is checked; once the receive socket is closed, the error paths in
            // ReceiveDataPacket and PostReceive post no further receive.
            m_RecvSock.Close();
            m_SendSock.Close();
        }
        /// <summary>
        /// Fills a new packet by marshalling from the start of the pinned array, which must hold at
        /// least Marshal.SizeOf(DataPacketEx) bytes.
        /// </summary>
        private unsafe DataPacketEx GetDataPacketFromBytes(byte[] abytDataPacket)
        {
            DataPacketEx dataPacket = new DataPacketEx();

            fixed (Byte* pTempBuffer = abytDataPacket)
            {
                Object objTempPacket = dataPacket;
                System.Runtime.InteropServices.Marshal.PtrToStructure(((IntPtr)pTempBuffer), objTempPacket);
            }

            return dataPacket;
        }
        /// <summary>
        /// Pins the buffer so its address stays fixed while StructureToPtr writes the marshalled
        /// layout at offset 0. The buffer must be at least the structure's marshalled size.
        /// </summary>
        private unsafe void ConvertResponse2RawData(Object response, ref byte[] abytBuffer)
        {
            fixed (Byte* pAbytBuffer = abytBuffer)
            {
                System.Runtime.InteropServices.Marshal.StructureToPtr(response, ((IntPtr)pAbytBuffer), true);
            }
        }

        private bool HasAlpha(string strAddr)
        {
            foreach (char c in strAddr)
            {
                if (('`' < c && '{' > c) || ('@' < c && '[' > c))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
