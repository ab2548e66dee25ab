using System;
using System.Net.Sockets;
using CommonLib;
using CommonLib.Control;
using NetServerLib;
using PipeLibrary.PipeUtility;

namespace DllStrgRemoteMan
{
    /// <summary>
    /// One master connected to the storage's remote port. Each message is a 38-byte VNP command
    /// header (type 1 request, 2 response, 3 event; length = body bytes) followed by the
    /// serialized RequestObj or EventObj. Requests from the master go to StrgRemoteMan.Request;
    /// until a storage connect has been answered with success, every other request is answered
    /// with INVALID_CLIENT. Responses and events of this storage go back to the master.
    /// </summary>
    public class RemoteSession : BaseSession
    {
        public const int HEADER_SIZE = 38;
        public const ushort TYPE_REQUEST = 1, TYPE_RESPONSE = 2, TYPE_EVENT = 3;

        private uint m_nStorageUID = 0;
        private bool m_bLogin = false;

        public RemoteSession(Socket Sock)
            : base(Sock)
        {
        }

        /// <summary>
        /// The UID the master gave this storage (taken from the master's requests); responses
        /// are routed to the session by it.
        /// </summary>
        public uint nStorageUID
        {
            get { return m_nStorageUID; }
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

        protected override bool IsDoneRecvPacket(RecvPacket packet)
        {
            if (packet.PacketLength == 0 && packet.RecvLength >= HEADER_SIZE)
                packet.PacketLength = HEADER_SIZE + (int)BitConverter.ToUInt32(packet.Buffer, 22);
            return packet.PacketLength > 0 && packet.RecvLength >= packet.PacketLength;
        }

        public override void OnReceived(RecvPacket packet)
        {
            byte[] btBody = new byte[packet.PacketLength - HEADER_SIZE];
            Buffer.BlockCopy(packet.Buffer, HEADER_SIZE, btBody, 0, btBody.Length);

            RequestObj ReqObj = ObjectManager.BytesToObject(btBody) as RequestObj;
            if (ReqObj == null || BitConverter.ToUInt16(packet.Buffer, 4) != TYPE_REQUEST)
                return;

            m_nStorageUID = ReqObj.m_nStorageUID;
            if (!m_bLogin && ReqObj.m_nCommand != REQ_TYPE.REQ_STORAGE_CONNECT && ReqObj.m_nCommand != REQ_TYPE.REQ_REGISTER_STORAGE)
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_CLIENT;
                OnResponse(ReqObj);
                return;
            }

            StrgRemoteMan.GetInstance().Request(ReqObj);
        }

        public int OnResponse(RequestObj ResObj)
        {
            if ((ResObj.m_nCommand == REQ_TYPE.REQ_STORAGE_CONNECT || ResObj.m_nCommand == REQ_TYPE.REQ_REGISTER_STORAGE))
                m_bLogin = ResObj.m_nResCode == RES_CODE.RES_SUCCESS;

            return Send(new SendPacket(m_Sock, MakePacket(TYPE_RESPONSE, ResObj.m_nSeqID, m_nStorageUID, (int)ResObj.m_nCommand, (int)ResObj.m_nResCode, ResObj))) < 0 ? -1 : 0;
        }

        /// <summary>
        /// Events go to the master; the local close event only closes the link, and a storage
        /// leave closes it after telling the master.
        /// </summary>
        public int OnEvent(EventObj EvtObj)
        {
            if (EvtObj.m_nCommand != EVENT_TYPE.EVT_STORAGE_REMOTE_CLOSE_LOCALEVENT)
            {
                if (!m_bLogin)
                    return -1;
                Send(new SendPacket(m_Sock, MakePacket(TYPE_EVENT, 0, m_nStorageUID, (int)EvtObj.m_nCommand, 0, EvtObj)));
                if (EvtObj.m_nCommand != EVENT_TYPE.EVT_STORAGE_LEAVE)
                    return 0;
            }
            OnDisConnectedEx(0);
            return 0;
        }

        public override void OnConnected(int nErrCode, Object state)
        {
        }

        public override void OnDisConnected()
        {
            m_bLogin = false;
        }

        public override void OnSent(SendPacket packet)
        {
        }

        public override void OnBlockSendBuffer()
        {
        }
    }
}
