/*
 * Defines shared enums, constants and per-session state for serving media over RTSP. A
 * MobileSession takes the next value of a static counter as its ID, creates its video and audio
 * queues, and then starts a thread running OnMedia. AddVidio and AddAudio wrap incoming frames in
 * MediaObjExt and add them to bounded queues under a lock on each queue, and ClearMediaBuffer
 * empties them. Close releases the DecoderLib.dll audio handles and clears m_bRun; the finalizer
 * also calls Close.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using CommonLib;
using CommonLib.IManager;
using CommonLib.Network;
using CommonLib.Control;
using NiwLib;
using CommonLib.Units;
using CommonUtil;
using System.Collections.Generic;

namespace DllRtspMan
{
    public enum MEDIA_COMMAND
    {
        REQUEST = 0x0,
        CONTROL = 0x1,
    }

    public enum RTSP_CODE
    {
        ERR_SUCCESS = 0x0,
        ERR_NO_FRAME = 0x1,
        ERR_BUFFER_OVERFLOW = 0x2,
        ERR_INVALID_CODEC = 0x3
	}

    public enum STREAM_TYPE_INDEX
    {
        PLAYBACK,
        START_TIME,
        END_TIME,
        OVERLAP,
        SCALE
    }

    /// <summary>
    /// 0x01, 0x06, 0x07 and 0x11 are the standard WAVE format tags for PCM, A-law, mu-law and IMA
    /// ADPCM.
    /// </summary>
    public enum WAV_AUDIO_FORMAT : int
    {
        WA_PCM = 0x01,
        WA_PCMA = 0x06,
        WA_PCMU = 0x07,
        WA_IMA_ADPCM = 0x11,
        WA_UNKNOWN = 0x12,
    }

    /// <summary>
    /// With Pack = 1 there is no padding, so the marshaled layout is 1 + 2 + 4 + 4 = 11 bytes in
    /// declared order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class AudioInfo
    {
        public byte nNumChannels;
        public ushort nBitsPerSample;
        public uint nAudioFormat;
        public uint nSamplingFrequency;
    }

    /// <summary>
    /// Queue limits in frames checked by AddVidio (30) and AddAudio (10); they are static and not
    /// readonly, so any code can change them at runtime.
    /// </summary>
    public class BUFFER_SIZE
    {
        public static int VIDEO = 30;
        public static int AUDIO = 10;
    }

    public class RESOLUTION
    {
        /// <summary>
        /// 1280 * 1024 = 1,310,720 pixels.
        /// </summary>
        public static int K1300 = 1280*1024;
    }

    /// <summary>
    /// Each instance copies the next value of the shared static counter, so the first ID is 1; in
    /// an unchecked context the ushort wraps from 65535 to 0.
    /// </summary>
    public class MobileControlSession
    {
        public static ushort m_nSessionNext;
        public ushort m_nSessionID;
        public User m_User;

        public string m_sRtspSession;
        public string m_sRtspCseq;
        public uint m_nCameraIndex;

        public MobileControlSession()
        {
            m_nSessionNext++;
            m_nSessionID = m_nSessionNext;
        }
    }
    public partial class MobileSession
    {
        /// <summary>
        /// Set to true before the media thread starts and set to false by Close.
        /// </summary>
        public bool m_bRun;

        public static ushort m_nSessionNext;
        public uint m_nMID;
        public ushort m_nSessionID;
        public string m_sServerMID;
        public STREAM_TYPE m_StreamType;
        public DateTime m_StartDateTime;
        public DateTime m_EndTime;
        public int m_iOverlapNumber;
        public int m_iPlaybackSpeed;
        public string m_sUrlSuffix;

        public string m_sRtspSession;
        public string m_sRtspCseq;

        public CODEC_TYPE m_CodecVideo;
        public CODEC_TYPE m_CodecAudio;

        /// <summary>
        /// Marshaled sizes of the media header structs, computed once per instance.
        /// </summary>
        public int m_iHeaderSize = Marshal.SizeOf(typeof(MEDIA_VIDEO_HEADER));
        public int m_iHeaderSizeAudio = Marshal.SizeOf(typeof(MEDIA_AUDIO_HEADER));

        public Queue<MediaObjExt> m_lstVideo;
        public Queue<MediaObjExt> m_lstAudio;

        public int m_nFrameRateRecv;
        public double m_dFrameRateCalc;
        public uint m_nMediaObjTimePrev;

        ThreadStart m_ThreadDelegate;
        Thread m_MediaThread;

        /// <summary>
        /// Set when the video queue is full; while it is set, AddVidio drops every frame that is
        /// not an I-frame, so the queue resumes at a key frame.
        /// </summary>
        public bool m_bVideoSkip;
        public bool m_bFirstFrame;

        public MobileSession()
        {
            m_nSessionNext++;
            m_nSessionID = m_nSessionNext;
            m_lstVideo = new Queue<MediaObjExt>();
            m_lstAudio = new Queue<MediaObjExt>();

			m_CodecVideo = CODEC_TYPE.CODEC_UNKNOWN;
			m_CodecAudio = CODEC_TYPE.CODEC_UNKNOWN;
            m_nFrameRateRecv = 0;
            m_nMediaObjTimePrev = 0;
            m_bVideoSkip = false;
            m_bFirstFrame = true;

            m_bRun = true;
            // Queues and flags are initialized before Start, so the thread never sees them unset;
            // the thread is held only in locals, so the session keeps no reference to it.
            ThreadStart threadDelegate = new ThreadStart(OnMedia);
            Thread mediaThread = new Thread(threadDelegate);

            mediaThread.Start();
        }
        /// <summary>
        /// Close zeroes each handle after releasing it, so running it here after an explicit Close
        /// does not release twice.
        /// </summary>
        ~MobileSession()
        {
            Close();
        }
        public void Close()
        {
            if (m_pADecID != IntPtr.Zero)
            {
                DEC_Release(m_pADecID);
                m_pADecID = IntPtr.Zero;
            }
            if (m_pAEncID != IntPtr.Zero)
            {
                DEC_Release(m_pAEncID);
                m_pAEncID = IntPtr.Zero;
            }

            m_bRun = false;
        }

        /// <summary>
        /// Forwards to RtspManager.RTSP_ReturnMediaID and returns its value; an exception is logged
        /// and 0 is returned.
        /// </summary>
        public int RTSP_SendMedia(byte[] pStream, int nSize, string sServerMID, int nCodecType, int nFrameType, int nTimeStampHigh, int nTimeStampLow, int nSpeed)
        {
            int nFrameRate = 0;

            try
            {
                nFrameRate = RtspManager.RTSP_ReturnMediaID(pStream, nSize, sServerMID, nCodecType, nFrameType, nTimeStampHigh, nTimeStampLow, nSpeed);
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(string.Format("[Exception] RTSP_ReturnMediaID sServerMID({0}), nCodecType({1}) e({2})", sServerMID, nCodecType, e));
            }
            return nFrameRate;
        }
        #region AudioDecoder

        /// <summary>
        /// Codec identifiers in DecoderLib's numbering, produced by AudioCodecConv.
        /// </summary>
        public enum DEC_CODEC_TYPE
        {
            DEC_TYPE_PCM = 0x1000,
            DEC_TYPE_IMA_ADPCM = 0x1001,
            DEC_TYPE_G711_PENTA = 0x1002,
            DEC_TYPE_G711_IPCAM = 0x1003,
            DEC_TYPE_G723_SOLO = 0x1004,
            DEC_TYPE_G726_4XXX = 0x1005,
            DEC_TYPE_G726_504X = 0x1006,
            DEC_TYPE_G723_SVR = 0x1007,
            // HISILICON
            DEC_TYPE_DVI4_HISILICON = 0x1008,
            DEC_TYPE_G711U_HISILICON = 0x1009,
            DEC_TYPE_G726_VER = 0x100A,
        }

        /// <summary>
        /// Native decoder and encoder handles; IntPtr.Zero means none is held, and Close releases
        /// whichever are set.
        /// </summary>
        IntPtr m_pADecID = System.IntPtr.Zero;
        IntPtr m_pAEncID = System.IntPtr.Zero;
        CODEC_TYPE m_DecCodecAudio;
        int m_nBitrate;
        byte[] m_btTmpDecFrame;
        byte[] m_btTmpEncFrame;

        [DllImport("DecoderLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern IntPtr DEC_CreateAudio(int nDecType);

        [DllImport("DecoderLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void DEC_Release(IntPtr hDecID);

        /// <summary>
        /// pnOutLength is passed by reference so the native side can write the output length back.
        /// </summary>
        [DllImport("DecoderLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int DEC_DecodeAudio(IntPtr hDecID, IntPtr pInBuf, int nInLength, IntPtr pOutBuf, ref int pnOutLength, int nKbps);

        [DllImport("DecoderLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int DEC_EncodeAudio(IntPtr hDecID, IntPtr pInBuf, int nInLength, IntPtr pOutBuf, ref int pnOutLength);

        /// <summary>
        /// Maps a CODEC_TYPE to a DEC_CODEC_TYPE value. Any type not listed, including video types,
        /// returns 0, which is not a DEC_CODEC_TYPE value. DEC_TYPE_G711_PENTA through G726_504X
        /// map one to one, but DEC_TYPE_G723_SVR, DEC_TYPE_DVI4_HISILICON and
        /// DEC_TYPE_G711U_HISILICON are never returned.
        /// </summary>
        public int AudioCodecConv(CODEC_TYPE nCodecType)
        {
            switch(nCodecType)
            {
                case CODEC_TYPE.CODEC_AUDIO_PCM:
                    return (int)DEC_CODEC_TYPE.DEC_TYPE_PCM;
                case CODEC_TYPE.CODEC_AUDIO_IMA_ADPCM:
                    return (int)DEC_CODEC_TYPE.DEC_TYPE_IMA_ADPCM;
                case CODEC_TYPE.CODEC_AUDIO_G711_PENTA:
                    return (int)DEC_CODEC_TYPE.DEC_TYPE_G711_PENTA;
                case CODEC_TYPE.CODEC_AUDIO_G711_IPCAM:
                    return (int)DEC_CODEC_TYPE.DEC_TYPE_G711_IPCAM;
                case CODEC_TYPE.CODEC_AUDIO_G723_SOLO:
                    return (int)DEC_CODEC_TYPE.DEC_TYPE_G723_SOLO;
                case CODEC_TYPE.CODEC_AUDIO_G726_4XXX:
                    return (int)DEC_CODEC_TYPE.DEC_TYPE_G726_4XXX;
                case CODEC_TYPE.CODEC_AUDIO_G726_504X:
                    return (int)DEC_CODEC_TYPE.DEC_TYPE_G726_504X;
                // DVI4 is an IMA ADPCM variant, so it uses the IMA ADPCM decoder.
                case CODEC_TYPE.CODEC_AUDIO_DVI4_HISILICON:
                    return (int)DEC_CODEC_TYPE.DEC_TYPE_IMA_ADPCM;
                case CODEC_TYPE.CODEC_AUDIO_G726_VER:
                    return (int)DEC_CODEC_TYPE.DEC_TYPE_G726_VER;
            }
            return 0;
        }       
        #endregion AudioDecoder

        #region Helper
        /// <summary>
        /// Reads one anytype struct from the start of rawdatas and returns null when the array is
        /// shorter than its marshaled size. For example, AudioInfo needs 11 bytes. The array is
        /// pinned so the GC cannot move it during PtrToStructure.
        /// </summary>
        public object Memcpy(byte[] rawdatas, System.Type anytype)
        {
            int rawsize = Marshal.SizeOf(anytype);
            if (rawsize > rawdatas.Length)
                return null;
            GCHandle handle = GCHandle.Alloc(rawdatas, GCHandleType.Pinned);
            IntPtr buffer = handle.AddrOfPinnedObject();
            object retobj = Marshal.PtrToStructure(buffer, anytype);
            handle.Free();
            return retobj;
        }
        #endregion Helper
        /// <summary>
        /// Each queue is locked on its own, video first, so the two locks are never held together.
        /// </summary>
        public void ClearMediaBuffer()
        {
            lock (m_lstVideo)
            {
                if (m_lstVideo.Count > 0)
                {
                    m_lstVideo.Clear();
                }
            }
            lock (m_lstAudio)
            {
                if (m_lstAudio.Count > 0)
                {
                    m_lstAudio.Clear();
                }
            }
        }

        /// <summary>
        /// Records the codec of every frame, even a dropped one. Example: when 30 frames are
        /// queued, the next frame is dropped and skip mode starts. Later P-frames are dropped even
        /// after the consumer drains the queue, until an I-frame arrives and fits, which clears
        /// skip mode.
        /// </summary>
        public void AddVidio(ref MediaObj medObj)
        {
            m_CodecVideo = medObj.m_nCodecType;

            if(m_bVideoSkip)
            {
                if(medObj.m_nFrameType != FRAME_TYPE.I)
                    return;
            }

            // The count is read before the lock is taken, so the limit is checked without holding
            // it.
            if (m_lstVideo.Count < BUFFER_SIZE.VIDEO)
            {
                lock (m_lstVideo)
                {
                    // MediaObjExt stamps the tick count when the frame is queued.
                    m_lstVideo.Enqueue(new MediaObjExt(medObj.Copy()));
                    m_bVideoSkip = false;
                }
            }
            else
            {
                m_bVideoSkip = true;
                NVRUtil.OutputDebugString(1, this, string.Format("[RTSP] Video Buffere Full sMID({0})", m_sServerMID));
            }
        }

        /// <summary>
        /// Unlike video there is no skip mode; a frame that arrives while 10 are queued is simply
        /// dropped, with no log.
        /// </summary>
        public void AddAudio(ref MediaObj medObj)
        {
            m_CodecAudio = medObj.m_nCodecType;

            if (m_lstAudio.Count < BUFFER_SIZE.AUDIO)
            {
                lock (m_lstAudio)
                {
                    m_lstAudio.Enqueue(new MediaObjExt(medObj.Copy()));
                }
            }
        }
    }

    /// <summary>
    /// Pairs a frame with the GetTickCount value (milliseconds since boot) taken when it was
    /// wrapped. The recording time high and low halves stay 0 until their setters are called.
    /// </summary>
    public class MediaObjExt
    {
        MediaObj m_MediaObj;
        uint m_tTime;
        uint m_rec_time_high;
        uint m_rec_time_low;

        public MediaObjExt()
        {
            m_tTime = Win32API.GetTickCount();
        }
        public MediaObjExt(MediaObj mediaObj)
        {
            m_tTime = Win32API.GetTickCount();
            m_MediaObj = mediaObj;
        }
        public MediaObj GetMediaObj() { return m_MediaObj; }
        public uint GetTime() { return m_tTime; }

        public uint GetRecTimeHigh() { return m_rec_time_high; }
        public void SetRecTimeHigh(uint time) { m_rec_time_high = time; }
        public uint GetRecTimeLow() { return m_rec_time_low; }
        public void SetRecTimeLow(uint time) { m_rec_time_low = time; }
    }
}
