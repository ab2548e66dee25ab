using System;
using System.Runtime.InteropServices;
using System.Threading;
using CommonLib;
using CommonLib.Control;

namespace DllRtspMan
{
    /// <summary>
    /// The media thread of a session: hands the queued frames to the RTSP server in turn. Video
    /// larger than RESOLUTION.K1300 goes out as the HD message image, a codec the server cannot
    /// carry as the not-supported message, and the first playback frame past the end time as
    /// the end message (later ones are dropped). Audio the server cannot carry is decoded to PCM
    /// and re-encoded as G.711 through DecoderLib.
    /// </summary>
    public partial class MobileSession
    {
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        bool m_bEndFrameSent;

        /// <summary>
        /// Each pass takes at most one video and one audio frame, so neither queue starves the
        /// other. Each lock is held only for the dequeue, never while sending. The loop sleeps 5 ms
        /// only when both queues were empty, and runs until m_bRun turns false.
        /// </summary>
        public void OnMedia()
        {
            while (m_bRun)
            {
                MediaObjExt video = null;
                MediaObjExt audio = null;
                lock (m_lstVideo)
                {
                    if (m_lstVideo.Count > 0)
                        video = m_lstVideo.Dequeue();
                }
                lock (m_lstAudio)
                {
                    if (m_lstAudio.Count > 0)
                        audio = m_lstAudio.Dequeue();
                }
                if (video == null && audio == null)
                {
                    Thread.Sleep(5);
                    continue;
                }
                if (video != null)
                    SendVideo(video);
                if (audio != null)
                    SendAudio(audio);
            }
        }

        void SetRecTime(MediaObjExt ext)
        {
            // The local frame time is made UTC before the epoch is subtracted. For example,
            // 1970-01-01 00:00:01.250 UTC gives high 1 and low 250.
            TimeSpan t = ext.GetMediaObj().m_tTime.ToUniversalTime() - Epoch;
            // The cast through long drops the fraction of a second, which the low part carries as
            // milliseconds.
            ext.SetRecTimeHigh((uint)(long)t.TotalSeconds);
            ext.SetRecTimeLow((uint)t.Milliseconds);
        }

        void SendVideo(MediaObjExt ext)
        {
            MediaObj medObj = ext.GetMediaObj();
            if (medObj.m_btData == null)
                return;
            SetRecTime(ext);
            int nHigh = (int)ext.GetRecTimeHigh();
            int nLow = (int)ext.GetRecTimeLow();

            // This applies to playback only. m_bEndFrameSent is never cleared here, so the end
            // message goes out at most once. Every frame past the end time is dropped, whether or
            // not the message was sent.
            if (m_StreamType == STREAM_TYPE.STREAM_TYPE_PB && medObj.m_tTime > m_EndTime)
            {
                if (!m_bEndFrameSent && RtspManager.m_EndFrameMsg != null)
                {
                    RTSP_SendMedia(RtspManager.m_EndFrameMsg, RtspManager.m_EndFrameMsg.Length, m_sServerMID, (int)CODEC_TYPE.JPEG, (int)FRAME_TYPE.I, nHigh, nLow, medObj.m_nSpeed);
                    m_bEndFrameSent = true;
                }
                return;
            }

            // The pixel count is compared, not width or height alone. Without a loaded HD message,
            // the large frame is sent as it is.
            if (medObj.m_nWidth * medObj.m_nHeight > RESOLUTION.K1300 && RtspManager.m_HdMsg != null)
            {
                RTSP_SendMedia(RtspManager.m_HdMsg, RtspManager.m_HdMsg.Length, m_sServerMID, (int)CODEC_TYPE.JPEG, (int)FRAME_TYPE.I, nHigh, nLow, medObj.m_nSpeed);
                return;
            }

            int nRet = RTSP_SendMedia(medObj.m_btData, medObj.m_btData.Length, m_sServerMID, (int)medObj.m_nCodecType, (int)medObj.m_nFrameType, nHigh, nLow, medObj.m_nSpeed);
            // The substitute goes out only for I-frames, so there is one message per key frame
            // rather than one per rejected P-frame.
            if (nRet == (int)RTSP_CODE.ERR_INVALID_CODEC && RtspManager.m_NotSupportCodecMsg != null && medObj.m_nFrameType == FRAME_TYPE.I)
            {
                RTSP_SendMedia(RtspManager.m_NotSupportCodecMsg, RtspManager.m_NotSupportCodecMsg.Length, m_sServerMID, (int)CODEC_TYPE.JPEG, (int)FRAME_TYPE.I, nHigh, nLow, medObj.m_nSpeed);
            }
        }

        void SendAudio(MediaObjExt ext)
        {
            MediaObj medObj = ext.GetMediaObj();
            if (medObj.m_btData == null)
                return;
            SetRecTime(ext);
            int nHigh = (int)ext.GetRecTimeHigh();
            int nLow = (int)ext.GetRecTimeLow();

            // G.711 passes through without decoding.
            if (medObj.m_nCodecType == CODEC_TYPE.CODEC_AUDIO_G711_IPCAM)
            {
                RTSP_SendMedia(medObj.m_btData, medObj.m_btData.Length, m_sServerMID, (int)medObj.m_nCodecType, (int)FRAME_TYPE.NONE, nHigh, nLow, medObj.m_nSpeed);
                return;
            }

            // The decoder is rebuilt whenever the audio codec changes. The G.711 encoder is
            // created once and kept.
            if (m_pADecID == IntPtr.Zero || m_DecCodecAudio != medObj.m_nCodecType)
            {
                if (m_pADecID != IntPtr.Zero)
                {
                    DEC_Release(m_pADecID);
                    m_pADecID = IntPtr.Zero;
                }
                m_DecCodecAudio = medObj.m_nCodecType;
                m_pADecID = DEC_CreateAudio(AudioCodecConv(medObj.m_nCodecType));
                if (m_pAEncID == IntPtr.Zero)
                    m_pAEncID = DEC_CreateAudio((int)DEC_CODEC_TYPE.DEC_TYPE_G711_IPCAM);
            }
            // A failed creation leaves m_pADecID zero, so the next frame tries again and logs
            // again.
            if (m_pADecID == IntPtr.Zero || m_pAEncID == IntPtr.Zero)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[RTSP] Audio codec not supported sMID({0}) codec({1})", m_sServerMID, medObj.m_nCodecType));
                return;
            }

            // There is room for four times the input plus 64; for example, 160 input bytes give
            // 704. Both buffers only ever grow, and they are reused across frames.
            int nDecSize = medObj.m_btData.Length * 4 + 64;
            if (m_btTmpDecFrame == null || m_btTmpDecFrame.Length < nDecSize)
                m_btTmpDecFrame = new byte[nDecSize];
            if (m_btTmpEncFrame == null || m_btTmpEncFrame.Length < nDecSize)
                m_btTmpEncFrame = new byte[nDecSize];

            // The buffers are pinned so the native calls see fixed addresses. The finally frees
            // them on the early returns too.
            GCHandle hIn = GCHandle.Alloc(medObj.m_btData, GCHandleType.Pinned);
            GCHandle hDec = GCHandle.Alloc(m_btTmpDecFrame, GCHandleType.Pinned);
            GCHandle hEnc = GCHandle.Alloc(m_btTmpEncFrame, GCHandleType.Pinned);
            int nEncLen = 0;
            try
            {
                // nDecLen goes in as the capacity and comes back as the decoded length. nEncLen
                // does the same below.
                int nDecLen = m_btTmpDecFrame.Length;
                if (DEC_DecodeAudio(m_pADecID, hIn.AddrOfPinnedObject(), medObj.m_btData.Length, hDec.AddrOfPinnedObject(), ref nDecLen, m_nBitrate) < 0)
                    return;
                nEncLen = m_btTmpEncFrame.Length;
                if (DEC_EncodeAudio(m_pAEncID, hDec.AddrOfPinnedObject(), nDecLen, hEnc.AddrOfPinnedObject(), ref nEncLen) < 0)
                    return;
            }
            finally
            {
                hIn.Free();
                hDec.Free();
                hEnc.Free();
            }
            // The result is copied out because m_btTmpEncFrame is overwritten by the next frame.
            byte[] btEnc = new byte[nEncLen];
            Buffer.BlockCopy(m_btTmpEncFrame, 0, btEnc, 0, nEncLen);
            RTSP_SendMedia(btEnc, nEncLen, m_sServerMID, (int)CODEC_TYPE.CODEC_AUDIO_G711_IPCAM, (int)FRAME_TYPE.NONE, nHigh, nLow, medObj.m_nSpeed);
        }
    }
}
