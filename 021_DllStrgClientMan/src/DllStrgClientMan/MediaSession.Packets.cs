using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

using CommonLib;
using CommonLib.Control;
using CommonLib.Network;
using CommonLib.Units;
using NetServerLib;

namespace DllStrgClientMan
{
    /// <summary>
    /// The packet side of the media session: the client links it to its control session with
    /// CMD_MEDIA_LINK, then receives frames (VNP media header, frame header, frame bytes) and
    /// sends push-to-talk audio.
    /// </summary>
    public partial class MediaSession
    {
        protected const int CMD_HEADER_SIZE = 38;
        protected const int MEDIA_HEADER_SIZE = 28;
        protected const byte MEDIA_TYPE_VIDEO = 1;
        protected const byte MEDIA_TYPE_AUDIO = 2;
        // Media types of CMD_MEDIA_LINK: the live (and playback) connection and the backup one.
        protected const byte MEDIA_LINK_LIVE = 1;

        /// <summary>The camera of the talk audio being received (in its first piece only).</summary>
        protected byte[] m_btTalkOID;

        protected override bool IsDoneRecvPacket(RecvPacket packet)
        {
            if (packet.PacketLength == 0)
            {
                if (packet.RecvLength < MEDIA_HEADER_SIZE)
                    return false;
                if (BitConverter.ToUInt16(packet.Buffer, 4) == (ushort)DATA_TYPE.VNP_PTM)
                    packet.PacketLength = MEDIA_HEADER_SIZE + (int)BitConverter.ToUInt32(packet.Buffer, 23);
                else if (packet.RecvLength >= CMD_HEADER_SIZE)
                    packet.PacketLength = CMD_HEADER_SIZE + (int)BitConverter.ToUInt32(packet.Buffer, 22);
                else
                    return false;
            }
            return packet.RecvLength >= packet.PacketLength;
        }

        /// <summary>
        /// A link request or a talk-audio piece. Over UDP the acceptor hands in the first datagram
        /// as it came.
        /// </summary>
        public override unsafe void OnReceived(RecvPacket packet)
        {
            try
            {
                fixed (byte* pBuf = packet.Buffer)
                {
                    ushort nType = *(ushort*)(pBuf + 4);
                    if (nType == (ushort)DATA_TYPE.VNP_PTM)
                    {
                        vnp_media_header_tag* pMedia = (vnp_media_header_tag*)pBuf;
                        int nLength = (int)pMedia->length;
                        byte[] btPiece = new byte[nLength];
                        Marshal.Copy((IntPtr)(pBuf + MEDIA_HEADER_SIZE), btPiece, 0, nLength);
                        if (pMedia->media_type == MEDIA_TYPE_AUDIO)
                            OnTalkAudio(pMedia, btPiece);
                        return;
                    }

                    cmd_header_tag* pHeader = (cmd_header_tag*)pBuf;
                    if (pHeader->command == (byte)VNPE_COMMAND_ID.CMD_MEDIA_LINK)
                        Req_MediaLink(pHeader, pBuf + CMD_HEADER_SIZE);
                }
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, this, "[EXCEPTION] MediaSession::OnReceived " + ex);
            }
        }

        /// <summary>
        /// Binds this connection to the client's control session (the header's session); refused
        /// when that session is unknown.
        /// </summary>
        protected unsafe void Req_MediaLink(cmd_header_tag* pHeader, byte* pBody)
        {
            ControlSession CtrlSess = StrgClientMan.GetInstance().GetSession(pHeader->session) as ControlSession;
            if (CtrlSess != null && CtrlSess.m_User.m_nUID != 0)
            {
                m_nParentSessID = CtrlSess.nSessID;
                m_User = CtrlSess.m_User;
                m_nStreamType = (pHeader->nPacketTotalSize > 0 && *pBody != MEDIA_LINK_LIVE)
                              ? STREAM_TYPE.BACKUP
                              : (STREAM_TYPE.LIVE | STREAM_TYPE.PLAYBACK | STREAM_TYPE.MEDIA_STREAM_VIDEO);
                pHeader->rescode = 0;

                // Streams opened before the link now have their session.
                foreach (MediaReqData ReqData in MediaCenter.GetInstance().GetMediaRequestListWithSessID(m_nParentSessID))
                {
                    if (ReqData.m_MediaSess == null && (ReqData.m_nStreamType & m_nStreamType) != 0)
                        ReqData.m_MediaSess = this;
                }
                MediaCenter.GetInstance().CalibrateBandWidth();
            }
            else
            {
                pHeader->rescode = 0x1300;
            }

            MakeVnpHeader((vnp_header_tag*)pHeader, (ushort)DATA_TYPE.VNP_PTR);
            pHeader->nPacketTotalSize = 0;
            byte[] aBuff = new byte[CMD_HEADER_SIZE];
            Marshal.Copy((IntPtr)pHeader, aBuff, 0, CMD_HEADER_SIZE);
            BeginSend(new SendPacket(m_Sock, aBuff));
        }

        /// <summary>
        /// A talk-audio piece as the client sends it (the camera OID, then the audio, in the first
        /// piece) turned into the MEDIA_HEADER DispatchAudioPacket reads. Over TCP a frame comes in
        /// one piece, so the first piece is also the last.
        /// </summary>
        protected unsafe void OnTalkAudio(vnp_media_header_tag* pMedia, byte[] btPiece)
        {
            MEDIA_HEADER Header = new MEDIA_HEADER();
            byte[] btFrame = btPiece;
            if (pMedia->is_extension == 1)
            {
                if (btPiece.Length < 10)
                    return;
                Marshal.Copy(btPiece, 0, (IntPtr)Header.aOID, 10);
                m_btTalkOID = new byte[10];
                Buffer.BlockCopy(btPiece, 0, m_btTalkOID, 0, 10);
                btFrame = new byte[btPiece.Length - 10];
                Buffer.BlockCopy(btPiece, 10, btFrame, 0, btFrame.Length);
                Header.nFlags[3] = (byte)(m_nPtclType == PROTOCOL_TYPE.TCP ? 3 : 1);
            }
            else if (m_btTalkOID != null)
            {
                Marshal.Copy(m_btTalkOID, 0, (IntPtr)Header.aOID, 10);
            }
            Header.nSeqID = pMedia->packet_sequence;
            Header.nLength = btFrame.Length;
            DispatchAudioPacket(&Header, btFrame);
        }

        public override void OnSent(SendPacket packet)
        {
        }

        public override void OnBlockSendBuffer()
        {
            m_nBlockSendBufferCnt++;
            NVRUtil.OutputDebugString(1, this, string.Format("[ERROR] Media Send Buffer Full (SID {0}, {1})", m_nSessID, m_nBlockSendBufferCnt));
        }

        /// <summary>Drops the queued, not yet started packets of one media ID.</summary>
        public void ClearMediaSendQueue(uint nMediaID)
        {
            Monitor.Enter(m_SendQueue);
            SendPacket[] arPacket = m_SendQueue.ToArray();
            m_SendQueue.Clear();
            foreach (SendPacket packet in arPacket)
            {
                if (packet.SentLength == 0 && BitConverter.ToUInt16(packet.Buffer, 4) == (ushort)DATA_TYPE.VNP_PTM
                    && BitConverter.ToUInt32(packet.Buffer, 14) == nMediaID)
                    continue;
                m_SendQueue.Enqueue(packet);
            }
            Monitor.Exit(m_SendQueue);
        }

        protected unsafe void BeginSendEx(MEDIA_HEADER* pHeader, byte[] btFrame, int nOffset, int nLength)
        {
            byte[] aBuff = new byte[nLength];
            Buffer.BlockCopy(btFrame, nOffset, aBuff, 0, nLength);
            BeginSend(new SendPacket(m_Sock, aBuff));
        }

        /// <summary>
        /// Sends one frame of a stream of this session as one media packet: the VNP media header
        /// (media session = the client's media ID), the video or audio frame header and the bytes.
        /// Frames of cameras outside the user's camera list are not sent.
        /// </summary>
        public unsafe int SendMedia(MediaReqData ReqData, MediaObj MedObj)
        {
            if (CheckMediaAuthority(MedObj) == false || MedObj.m_btData == null)
                return -1;

            bool bVideo = MedObj.m_nMediaType == MEDIA_TYPE.MEDIA_TYPE_VIDEO;
            int nFrameHeader = bVideo ? Marshal.SizeOf(typeof(MEDIA_VIDEO_HEADER)) : Marshal.SizeOf(typeof(MEDIA_AUDIO_HEADER));
            int nData = MedObj.m_btData.Length;
            byte[] aBuff = new byte[MEDIA_HEADER_SIZE + nFrameHeader + nData];
            int tTime = NVRUtil.ConvertDateTimeToTimeT(MedObj.m_tTime, DateTimeKind.Utc);
            ushort nFrameSeq = (ushort)(bVideo ? ReqData.m_nVideoCnt++ : ReqData.m_nAudioCnt++);

            fixed (byte* pBuf = aBuff)
            {
                MakeVnpHeader((vnp_header_tag*)pBuf, (ushort)DATA_TYPE.VNP_PTM);
                vnp_media_header_tag* pMedia = (vnp_media_header_tag*)pBuf;
                pMedia->media_session = ReqData.m_nMediaID;
                pMedia->media_type = bVideo ? MEDIA_TYPE_VIDEO : MEDIA_TYPE_AUDIO;
                pMedia->frame_sequence = nFrameSeq;
                pMedia->packet_sequence = m_nPacketSequence++;
                pMedia->length = (uint)(nFrameHeader + nData);
                pMedia->is_extension = 1;

                if (bVideo)
                {
                    MEDIA_VIDEO_HEADER* pVideo = (MEDIA_VIDEO_HEADER*)(pBuf + MEDIA_HEADER_SIZE);
                    pVideo->stream_type = 1;
                    pVideo->frame_type = (byte)MedObj.m_nFrameType;
                    pVideo->codec_type = (byte)MedObj.m_nCodecType;
                    pVideo->frame_width = (ushort)MedObj.m_nWidth;
                    pVideo->frame_height = (ushort)MedObj.m_nHeight;
                    pVideo->frame_size = (uint)nData;
                    pVideo->rec_time_high = (uint)tTime;
                    pVideo->rec_time_low = (uint)MedObj.m_tTime.Millisecond;
                }
                else
                {
                    MEDIA_AUDIO_HEADER* pAudio = (MEDIA_AUDIO_HEADER*)(pBuf + MEDIA_HEADER_SIZE);
                    pAudio->stream_type = 2;
                    pAudio->codec_type = (byte)MedObj.m_nCodecType;
                    pAudio->frame_size = (uint)nData;
                    pAudio->rec_time_high = (uint)tTime;
                    pAudio->rec_time_low = (uint)MedObj.m_tTime.Millisecond;
                }
            }
            Buffer.BlockCopy(MedObj.m_btData, 0, aBuff, MEDIA_HEADER_SIZE + nFrameHeader, nData);

            ReqData.SumSentByteCount(aBuff.Length);
            return BeginSend(new SendPacket(m_Sock, aBuff)) ? 0 : -1;
        }
    }
}
