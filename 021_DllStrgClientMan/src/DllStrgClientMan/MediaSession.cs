/*
 * Manages the media connection to the streaming server. MediaSession sets socket buffer sizes on
 * connect. On disconnect it detaches itself from MediaReqData entries with the same parent
 * session, then disconnects that control session. It also reassembles push-to-talk audio packets
 * into one clip and hands it to StrgClientMan as a CTL_MD_TALK request. TalkAudioData is the
 * per-session buffer for that reassembly, used only while nTalkControl is TLK_PTK_AU.
 * MulticastSession turns the session into a UDP endpoint for a multicast group: it opens the
 * socket when the first media ID joins and closes it when the last one leaves, with m_lstMediaID
 * as both membership list and lock.
 */
using System;
using System.Runtime.InteropServices;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using NetServerLib;
using System.Net.Sockets;
using System.Net;
using System.Collections.Generic;
using System.Threading;


namespace DllStrgClientMan
{
    /// <summary>
    /// VSMStreamGW와의 연결 관리
    /// </summary>
    public partial class MediaSession : BaseSession
    {        
        /// <summary>
        /// Collects the payloads of one talk clip in arrival order. m_nCurPos counts the valid
        /// bytes and can be smaller than m_btFrameData.Length after a restart reuses the buffer.
        /// m_nSeqNum is the sequence number of the last appended packet.
        /// </summary>
        protected class TalkAudioData
        {
            public MEDIA_CONTROL m_nControl;
            public int m_nCurPos;
            public int m_nSeqNum;
            public byte[] m_btFrameData;

            public TalkAudioData()
            {
                m_nControl = MEDIA_CONTROL.TLK_PTK_AU_STOP;
                m_nCurPos = 0;
                m_nSeqNum = 0;
                m_btFrameData = null;
            }

            /// <summary>
            /// The first packet allocates exactly its own length. Later packets grow the array to
            /// exactly m_nCurPos plus the new length, copying only the valid bytes, so packets of
            /// 100 and 60 bytes end in a 160-byte array.
            /// </summary>
            public void AppendPacket(byte[] btFrame, int nSeqNum)
            {
                if (m_btFrameData == null)
                {
                    m_btFrameData = new byte[btFrame.Length];
                }
                else
                {
                    int nLen = m_nCurPos + btFrame.Length;
                    if (m_btFrameData.Length < nLen)
                    {
                        byte[] btTemp = new byte[nLen];
                        Buffer.BlockCopy(m_btFrameData, 0, btTemp, 0, m_nCurPos);
                        m_btFrameData = btTemp;
                    }
                }
                Buffer.BlockCopy(btFrame, 0, m_btFrameData, m_nCurPos, btFrame.Length);
                m_nCurPos += btFrame.Length;
                m_nSeqNum = nSeqNum;
            }
        }

        /// <summary>
        /// User 정보
        /// </summary>
        public User m_User;

        /// <summary>
        /// Frame Sequence
        /// </summary>
        protected ushort m_nFrameSequence;
        protected ushort m_nPacketSequence;
        protected int m_nMaxByteRate;
        protected TalkAudioData m_TalkData;
        protected STREAM_TYPE m_nStreamType;
        protected int m_nBandWidthLevel;
        protected uint m_nTickBandWidthLevel;
        protected int m_nBandWidthLevelWeight;
        protected int m_nBandWidthLevelPre;
        /// <summary>
        /// Stored as int but exposed by nBlockSendBufferCnt as uint through casts in both
        /// directions.
        /// </summary>
        protected int m_nBlockSendBufferCnt;

        #region 생성자 & 소멸자

        /// <summary>
        /// 생성자
        /// </summary>
        public MediaSession(Socket Sock, PROTOCOL_TYPE nPtclType, EndPoint RemoteEP)
            : base(Sock, nPtclType, RemoteEP)
        {
            m_nFrameSequence = 0;
            m_nPacketSequence = 0;
            m_nMaxByteRate = 0;
            m_TalkData = null;
            m_nBlockSendBufferCnt = 0;
            m_nStreamType = 0;
            // m_TalkData is first set to null and then replaced, so it is not null once
            // construction finishes.
            m_TalkData = new TalkAudioData();
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public MediaSession(Socket Sock)
            : base(Sock)
        {
            m_nFrameSequence = 0;
            m_nPacketSequence = 0;
            m_nMaxByteRate = 0;
            m_TalkData = null;
            m_nBlockSendBufferCnt = 0;
            // This constructor sets TCP itself; the other one takes the protocol from its caller.
            this.m_nPtclType   = PROTOCOL_TYPE.TCP;
            m_nStreamType = 0;
            m_TalkData = new TalkAudioData();
        }

        #endregion

        #region 핵심함수

        /// <summary>
        /// Writes the 14-byte header: 'V','N','P', product code 0, the type at offset 4, 1 at
        /// offset 6, 0 at offset 7, and 0 from offset 8 to 13. The caller must provide at least 14
        /// writable bytes.
        /// </summary>
        public static unsafe void MakeVnpHeader(vnp_header_tag* pHeader, ushort nType)
        {
            *(sbyte*)pHeader = 86; //'V';
            *(sbyte*)((byte*)pHeader + 1) = 78; //'N';
            *(sbyte*)((byte*)pHeader + 2) = 80; //'P';
            *(sbyte*)((byte*)pHeader + 3) = 0; // ProductCode
            *(ushort*)((byte*)pHeader + 4) = nType;
            *(sbyte*)((byte*)pHeader + 6) = 1;
            *(sbyte*)((byte*)pHeader + 7) = 0;
            *(int*)((byte*)pHeader + 8) = 0;
            *(ushort*)((byte*)pHeader + 12) = 0;   // top of the 14-byte header's CRC
        }

        /// <summary>
        /// 연결된후 처리
        /// </summary>
        public override void OnConnected(int nErrCode, Object state)
        {
            // m_nParentSessID is the key OnDisConnected uses to find the requests and the control
            // session tied to this media connection.
            m_nParentSessID = 0;
            m_nFrameSequence = 0;
            m_nPacketSequence = 0;
            MediaCenter.GetInstance().CalibrateBandWidth();
            //send/recv socket buffer 조정
            this.nSendSockBufferSize = (1024 * 512);
            this.nRecvSockBufferSize = (1024 * 64);
        }

        /// <summary>
        /// 연결끊김
        /// </summary>
        public override void OnDisConnected()
        {
            //Media Request Object들의 Session ID 제거
            foreach(MediaReqData Req in MediaCenter.GetInstance().GetMediaRequestListWithSessID(m_nParentSessID))
            {
                // Each request is locked while its m_MediaSess is checked and cleared. STREAM_TYPE
                // is tested as bit flags: a request loses its session if any of its stream-type
                // bits is also set in this session's type, so with the type still 0 as the
                // constructors leave it, no request is cleared.
                Monitor.Enter(Req);
                if ((Req.m_nStreamType & m_nStreamType) != 0)
                {
                    Req.m_MediaSess = null;
                }
                Monitor.Exit(Req);
            }

            // Losing the media connection also disconnects the control session with the same
            // parent ID, if StrgClientMan still returns one.
            BaseSession CtrlSess = StrgClientMan.GetInstance().GetSession(m_nParentSessID);
            if (CtrlSess != null)
            {
                NVRUtil.OutputDebugString(string.Format("[MediaSession::OnDisConnected] ControlSession({0}) Disconnect ", m_nParentSessID));
                CtrlSess.DisConnect();
            }
        }

        protected unsafe void BeginSendEx(MEDIA_HEADER* pHeader, byte[] btFrame)
        {
            // Sends from offset 0, taking the count from the 32-bit value at byte offset 20 of the
            // header.
            BeginSendEx(pHeader, btFrame, 0, *(int*)((byte*)pHeader + 20));
        }

        protected bool CheckMediaAuthority(MediaObj MedObj)
        {
            // Decides by this session's m_User and the media object's UID.
            return ControlSession.CheckMediaAuthority(m_User, MedObj.m_nUID);
        }

        protected unsafe void DispatchAudioPacket(MEDIA_HEADER* pHeader, byte[] btFrame)
        {
            // Packets that arrive while talk is not in the TLK_PTK_AU state are ignored.
            if (m_TalkData.m_nControl != MEDIA_CONTROL.TLK_PTK_AU)
                return;

            TalkAudioData TalkCtrl = m_TalkData;
            // Bit 0 of nFlags[3] starts a clip by rewinding the write position. Any other packet
            // is appended only if its sequence number is one past the last appended one. After
            // packet 7, packet 8 is accepted and 9 is dropped, and later packets keep being
            // dropped until 8 or a new start packet arrives.
            if ((byte)(pHeader->nFlags[3] & 1) == 1)
                TalkCtrl.m_nCurPos = 0;
            else if (TalkCtrl.m_nSeqNum + 1 != pHeader->nSeqID)
                return;

            m_TalkData.AppendPacket(btFrame, pHeader->nSeqID);

            // Bit 1 of nFlags[3] marks the last packet; a packet with both bits set is a complete
            // one-packet clip.
            if ((byte)(pHeader->nFlags[3] & 2) == 2)
            {
                MediaTalkCtrl TalkCtrl1 = new MediaTalkCtrl();
                // Ten OID bytes are read starting one byte past the start of the header.
                Marshal.Copy(new IntPtr((byte*)pHeader + 1), TalkCtrl1.m_btOID, 0, 10);
                Unit UnitObj = ObjectCenter.GetInstance().GetObject(TalkCtrl1.m_btOID);
                // The clip is dropped when the OID does not resolve to a registered unit, because
                // GetObject returns null for an unknown OID.
                if (UnitObj == null)
                    return;
                TalkCtrl1.m_nUID = UnitObj.m_nUID;
                TalkCtrl1.m_nControl = MEDIA_CONTROL.TLK_PTK_AU_END;
                TalkCtrl = m_TalkData;
                byte[] btDataOri = TalkCtrl.m_btFrameData;
                int nLength = TalkCtrl.m_nCurPos;

                // The buffer can be longer than the clip when a restart reused a larger array, so
                // only the first m_nCurPos bytes are copied. When the lengths match, the array
                // itself is handed on without a copy.
                if (nLength < btDataOri.Length)
                {
                    byte[] btDataShift = new byte[nLength];
                    Buffer.BlockCopy(btDataOri, 0, btDataShift, 0, nLength);
                    TalkCtrl1.m_btFrameData = btDataShift;
                }
                else
                {
                    TalkCtrl1.m_btFrameData = btDataOri;
                }

                RequestObj Req = new RequestObj();
                // The cast to ushort keeps only the low 16 bits of the session ID.
                Req.m_lSessionID = (ushort)m_nSessID;
                Req.m_nCommand = REQ_TYPE.CTL_MD_TALK;
                Req.m_lstData.Add(TalkCtrl1);
                StrgClientMan.GetInstance().Request(Req);
            }
        }
        #endregion
    
        #region 속성

        public int nMaxByteRate
        {
            get { return m_nMaxByteRate; }
            set { m_nMaxByteRate = value; }
        }

        public STREAM_TYPE nStreamType
        {
            get { return m_nStreamType; }
        }

        public MEDIA_CONTROL nTalkControl
        {
            // Write-only; DispatchAudioPacket reads the stored value to decide whether to collect
            // audio.
            set { m_TalkData.m_nControl = value; }
        }

        public int nBandWidthLevel
        {
            get { return m_nBandWidthLevel; }
            set
            {
                // Same bookkeeping as MediaReqData.nBandWidthLevel, but done through the clamping
                // properties, so the repeat weight stays within 1 to 60 and the previous level is
                // at least 1.
                if (nBandWidthLevelPre == value)
                    nBandWidthLevelWeight = nBandWidthLevelWeight + 1;
                else
                    nBandWidthLevelWeight = 1;

                nBandWidthLevelPre = nBandWidthLevel;
                m_nBandWidthLevel = ((value > 0) ? value : 1);
            }
        }

        public int nBandWidthLevelWeight
        {
            get { return m_nBandWidthLevelWeight; }
            // Example: setting 0 stores 1 and setting 75 stores 60.
            set { m_nBandWidthLevelWeight = ((value <= 0) ? 1 : (((value > 60) ? 60 : value))); }
        }

        public int nBandWidthLevelPre
        {
            get { return m_nBandWidthLevelPre; }
            set { m_nBandWidthLevelPre = ((value > 0) ? value : 1); }
        }

        public uint nTickBandWidthLevel
        {
            get { return m_nTickBandWidthLevel; }
            set { m_nTickBandWidthLevel = value; }
        }

        public uint nBlockSendBufferCnt
        {
            get { return (uint)m_nBlockSendBufferCnt; }
            set { m_nBlockSendBufferCnt = (int)value; }
        }
        #endregion
    }


    /// <summary>
    /// VSMStreamGW에서 사용하는 멀티캐스트 용 EndPoint
    /// </summary>
    public class MulticastSession : MediaSession
    {
        /// <summary>
        /// Media IDs that share this multicast socket; the list also serves as the lock for
        /// membership changes and lookups.
        /// </summary>
        public List<uint> m_lstMediaID;
        public uint m_nMulticastMID;
        public string m_strMulticastIP;
        public ushort m_nMulticastPort;
        public ushort m_nTtl;
        /// <summary>
        /// m_nBandWidthLevel and m_nTickBandWidthLevel hide the base class fields of the same
        /// names, and the new properties below use them. Code that holds this object as a
        /// MediaSession reads and writes the base values instead.
        /// </summary>
        public int m_nBandWidthLevel;
        public uint m_nTickBandWidthLevel;
        public int m_nIFrameSkipCount;

        #region 생성자 & 소멸자

        public MulticastSession(Socket Sock)
            : base(Sock)
        {
            // Starts at the library default TTL and is replaced by the TTL passed to
            // CreateMulticastSocket.
            m_nTtl = (ushort)DEF_NETWORK.DEFAULT_MULTICAST_TTL;
            m_nBandWidthLevel = 1;
            m_nTickBandWidthLevel = 0;
            m_nIFrameSkipCount = 0;
            m_nPtclType = PROTOCOL_TYPE.MULTICAST;
            m_nMulticastMID = 0;
            m_lstMediaID = new List<uint>();
        }

        #endregion

        #region 핵심 함수
        public int CreateMulticastSocket(string strAddress, ushort nPort, ushort nTtl)
        {
            Exception OccurException = null;
            EndPoint LocalEP = null;

            // Any earlier socket is closed first, so a second call with another group replaces the
            // old socket.
            CloseMulticastSocket();

            m_strMulticastIP = string.Copy(strAddress);
            m_nMulticastPort = nPort;
            m_nTtl = nTtl;
            try
            {
                LocalEP = new IPEndPoint(IPAddress.Any, 0);

                Socket Sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                m_Sock = Sock;
                // Bound to any local address on a port the system picks; the group address and
                // port are only stored as m_RemoteEP.
                Sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
                m_Sock.Bind(LocalEP);

                m_RemoteEP = new IPEndPoint(IPAddress.Parse(strAddress), nPort);
                // Set only after every earlier step succeeds; after an exception it keeps the
                // false value CloseMulticastSocket gave it.
                m_bConnected = true;
            }
            catch (Exception ex)
            {
                OccurException = ex;

                NVRUtil.OutputDebugString(1, this, ex.Message + "\n->MulticastSession::CreateMulticastSocket에서 예외발생!");
            }
            // Returns 0 on both paths; a failure shows only in the debug output and in
            // m_bConnected.
            return 0;
        }

        public void CloseMulticastSocket()
        {
            m_bConnected = false;
            m_RemoteEP = null;

            // Closing through a local copy and then nulling the field means a second call does not
            // touch any socket.
            Socket Sock = m_Sock;
            if (Sock != null)
                Sock.Close();
            m_Sock = null;
        }

        public int AddMulticastMemberShip(MediaReq MedReq)
        {
            bool bValidID = true;
            Monitor.Enter(m_lstMediaID);

            // Only the first media ID opens the socket and joins the group, so later IDs share the
            // first request's address, port and TTL. An exception here, including a null m_Sock
            // after a failed creation, is logged and the ID is still added.
            if(m_lstMediaID.Count == 0)
            {
                try
                {
                    CreateMulticastSocket(MedReq.m_strMulticastIP, MedReq.m_nMulticastPort, MedReq.m_nTtl);
                    m_Sock.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, m_nTtl);
                    m_Sock.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(System.Net.IPAddress.Parse(m_strMulticastIP)));
                }
                catch (Exception excep)
                {
                    NVRUtil.OutputDebugString(1, this, excep.Message + "\n->MulticastSession::AddMulticastMemberShip에서 예외발생!");
                }
            }

            // Comparing against true adds the ID only when it is not listed yet; IsValidMediaID
            // takes the same lock again, which Monitor allows for the thread that owns it.
            // m_nMulticastMID always takes the latest request's value.
            if(IsValidMediaID(MedReq.m_nMediaID) != bValidID)
                m_lstMediaID.Add(MedReq.m_nMediaID);
            m_nMulticastMID = MedReq.m_nMulticastMID;

            Monitor.Exit(m_lstMediaID);
            return 0;
        }

        public int DropMulticastMemberShip(MediaReq MedReq)
        {
            Monitor.Enter(m_lstMediaID);

            // Remove takes out the first matching ID and does nothing if it is absent. If the list
            // is then empty, the group is left and the socket closed, even when the list was
            // already empty before the call.
            m_lstMediaID.Remove(MedReq.m_nMediaID);

            if (m_lstMediaID.Count == 0)
            {
                try
                {
                    // With no socket the drop is skipped; CloseMulticastSocket handles a null
                    // socket itself.
                    if(m_Sock != null)
                        m_Sock.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(System.Net.IPAddress.Parse(m_strMulticastIP)));
                    CloseMulticastSocket();
                }
                catch (Exception excep)
                {
                    NVRUtil.OutputDebugString(1, this, excep.Message + "\n->MulticastSession::DropMulticastMemberShip에서 예외발생!");
                }
            }

            Monitor.Exit(m_lstMediaID);
            return 0;
        }

        public bool IsValidMediaID(uint nMediaID)
        {
            Monitor.Enter(m_lstMediaID);

            // Linear search under the list lock; the lock is released on both the found and the
            // not-found path.
            foreach (uint nID in m_lstMediaID)
            {
                if (nID == nMediaID)
                {
                    Monitor.Exit(m_lstMediaID);
                    return true;
                }
            }

            Monitor.Exit(m_lstMediaID);
            return false;
        }
        #endregion

        #region 속성

        /// <summary>
        /// These properties hide the base ones rather than override them: through a MediaSession
        /// reference, the base setter and its weight bookkeeping run instead of this plain clamp to
        /// at least 1.
        /// </summary>
        public new int nBandWidthLevel
        {
            get { return m_nBandWidthLevel; }
            set { m_nBandWidthLevel = (value > 0) ? value : 1; }
        }

        public new uint nTickBandWidthLevel
        {
            get { return m_nTickBandWidthLevel; }
            set { m_nTickBandWidthLevel = value; }
        }

        public new int nIFrameSkipCount
        {
            get { return m_nIFrameSkipCount; }
            set
            {
                // Negative counts are stored as 0.
                int nTemp = ((value < 0) ? 0 : value);
                m_nIFrameSkipCount = nTemp;
            }
        }
        #endregion
    }
}
