using System;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using NetServerLib;
using PipeLibrary.PipeUtility;

namespace DllMstrRemoteMan
{
    /// <summary>
    /// The master's link to one storage server's remote port. Each message is a 38-byte VNP
    /// command header (type 1 request, 2 response, 3 event; length = body bytes) followed by the
    /// serialized RequestObj or EventObj, as the storage's RemoteSession frames it. The link logs
    /// in with the storage's user and password (REQ_STORAGE_CONNECT) before anything else is sent.
    /// </summary>
    public class StorageSession : BaseSession
    {
        public const int HEADER_SIZE = 38;
        public const ushort TYPE_REQUEST = 1, TYPE_RESPONSE = 2, TYPE_EVENT = 3;

        private StorageServer m_Storage;
        private bool m_bConnecting = false;
        private bool m_bLogin = false;
        private DateTime m_tLastRecv = DateTime.Now;

        public StorageSession(StorageServer storage)
        {
            m_Storage = storage;
        }

        public uint nStorageUID
        {
            get { return m_Storage.m_nUID; }
        }

        public bool bLogin
        {
            get { return m_bLogin; }
        }

        public StorageServer Storage
        {
            get { return m_Storage; }
            set { m_Storage = value; }
        }

        public DateTime tLastRecv
        {
            get { return m_tLastRecv; }
        }

        public static byte[] MakePacket(ushort nType, uint nSeqID, uint nStorageUID, int nCommand, int nResCode, object Body)
        {
            byte[] btBody = ObjectManager.ObjectToBytes(Body);
            byte[] btPacket = new byte[HEADER_SIZE + btBody.Length];
            btPacket[0] = (byte)'V'; btPacket[1] = (byte)'N'; btPacket[2] = (byte)'P';
            BitConverter.GetBytes(nType).CopyTo(btPacket, 4);
            btPacket[14] = (byte)nCommand;
            BitConverter.GetBytes((ushort)nSeqID).CopyTo(btPacket, 16);
            BitConverter.GetBytes(nStorageUID).CopyTo(btPacket, 18);
            BitConverter.GetBytes((uint)btBody.Length).CopyTo(btPacket, 22);
            BitConverter.GetBytes((uint)nResCode).CopyTo(btPacket, 26);
            Buffer.BlockCopy(btBody, 0, btPacket, HEADER_SIZE, btBody.Length);
            return btPacket;
        }

        /// <summary>
        /// Opens the link unless it is open or opening: the local storage is on this machine, any
        /// other one is reached at its first NIC's address; the port is its remote port.
        /// </summary>
        public void ConnectStorage()
        {
            if (m_bConnected || m_bConnecting)
                return;

            string strAddress = m_Storage.m_nUID == DEF_NETWORK.LOCAL_STORAGE_UID || m_Storage.m_NetworkInfo.m_lstNicInfo.Count == 0
                ? DEF_NETWORK.LOCAL_ADDRESS : m_Storage.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress;
            int nPort = m_Storage.m_NetworkInfo.m_nStorageRemotePort != 0 ? m_Storage.m_NetworkInfo.m_nStorageRemotePort : DEF_NETWORK.DEFAULT_REMOTE_STORAGE_PORT;

            m_bConnecting = true;
            Connect(strAddress, nPort, null);
        }

        public int SendRequest(RequestObj ReqObj)
        {
            return Send(new SendPacket(m_Sock, MakePacket(TYPE_REQUEST, ReqObj.m_nSeqID, nStorageUID, (int)ReqObj.m_nCommand, (int)ReqObj.m_nResCode, ReqObj))) < 0 ? -1 : 0;
        }

        /// <summary>
        /// Every 5 s while logged in: a heartbeat the storage echoes. A storage silent for six
        /// periods is taken as gone.
        /// </summary>
        public void OnTimer()
        {
            if (!m_bLogin)
            {
                ConnectStorage();
                return;
            }

            if ((DateTime.Now - m_tLastRecv).TotalMilliseconds > DEF_NETWORK.HEARTBEAT_TIME * 6)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[StorageSession] heartbeat lost StrgUID[{0}]", nStorageUID));
                OnDisConnectedEx(-1);
                return;
            }

            RequestObj ReqObj = new RequestObj();
            ReqObj.m_nCommand = REQ_TYPE.REQ_STORAGE_HEARTBEAT;
            ReqObj.m_nStorageUID = nStorageUID;
            SendRequest(ReqObj);
        }

        protected override bool IsDoneRecvPacket(RecvPacket packet)
        {
            if (packet.PacketLength == 0 && packet.RecvLength >= HEADER_SIZE)
                packet.PacketLength = HEADER_SIZE + (int)BitConverter.ToUInt32(packet.Buffer, 22);
            return packet.PacketLength > 0 && packet.RecvLength >= packet.PacketLength;
        }

        public override void OnConnected(int nErrCode, Object state)
        {
            m_bConnecting = false;
            if (nErrCode != 0)
                return;

            m_tLastRecv = DateTime.Now;
            RequestObj ReqObj = new RequestObj();
            ReqObj.m_nCommand = REQ_TYPE.REQ_STORAGE_CONNECT;
            ReqObj.m_nStorageUID = nStorageUID;
            ReqObj.m_lstData.Add(m_Storage.Copy());
            SendRequest(ReqObj);
        }

        public override void OnReceived(RecvPacket packet)
        {
            m_tLastRecv = DateTime.Now;

            byte[] btBody = new byte[packet.PacketLength - HEADER_SIZE];
            Buffer.BlockCopy(packet.Buffer, HEADER_SIZE, btBody, 0, btBody.Length);
            object Body = ObjectManager.BytesToObject(btBody);

            switch (BitConverter.ToUInt16(packet.Buffer, 4))
            {
                case TYPE_RESPONSE:
                    RequestObj ResObj = Body as RequestObj;
                    if (ResObj == null)
                        return;
                    if (ResObj.m_nCommand == REQ_TYPE.REQ_STORAGE_CONNECT)
                    {
                        OnLogin(ResObj);
                        return;
                    }
                    if (ResObj.m_nCommand == REQ_TYPE.REQ_STORAGE_HEARTBEAT)
                        return;
                    MstrRemoteMan.GetInstance().OnStorageResponse(ResObj);
                    break;

                case TYPE_EVENT:
                    EventObj EvtObj = Body as EventObj;
                    if (EvtObj != null)
                        MstrRemoteMan.GetInstance().OnStorageEvent(EvtObj);
                    break;
            }
        }

        /// <summary>
        /// The storage checks the user and password it was sent; a refused login closes the link
        /// (it is tried again on the next timer tick).
        /// </summary>
        private void OnLogin(RequestObj ResObj)
        {
            if (ResObj.m_nResCode != RES_CODE.RES_SUCCESS)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[StorageSession] login refused StrgUID[{0}] RES[{1}]", nStorageUID, ResObj.m_nResCode));
                OnDisConnectedEx(0);
                return;
            }

            m_bLogin = true;
            StorageServer storage = ResObj.m_lstData.Count > 0 ? ResObj.m_lstData[0] as StorageServer : null;
            MstrRemoteMan.GetInstance().OnStorageConnected(this, storage ?? m_Storage.Copy());
        }

        public override void OnDisConnected()
        {
            m_bConnecting = false;
            if (!m_bLogin)
                return;
            m_bLogin = false;
            MstrRemoteMan.GetInstance().OnStorageDisConnected(this);
        }

        public override void OnSent(SendPacket packet)
        {
        }

        public override void OnBlockSendBuffer()
        {
        }
    }
}
