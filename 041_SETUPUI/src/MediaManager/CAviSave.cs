/*
 * Writes an AVI recording in RIFF form. InitAviFile reserves a zero-filled header area of
 * MOVI_START_POS bytes on the caller's stream and fills the header structures in memory.
 * WriteVideoFrame and WriteAudioFrame then append '00dc' video, '01dc' timestamp-text and '02wb'
 * audio chunks under one lock, and record a 16-byte idx1 entry for each chunk in a MemoryStream.
 * CloseAviFile appends idx1 from that memory index. If play time was measured, ModifyAviHeader
 * then seeks to the start and rewrites the real headers, with a JUNK chunk as padding so the movi
 * list begins exactly at MOVI_START_POS. Play time comes from frame timestamps through
 * CheckSkipFrameCount, and start, stop, time and error notices go out through AviSaveEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

using System.Windows.Threading;
using System.Text;
using DataMan.Diagnostics;
using SETUP_UI.Common;

namespace SETUP_UI.MediaManager
{
    /// <summary>
    /// Holds the state of one recording at a time. InitAviFile must run first, frames are then
    /// appended, and CloseAviFile ends the recording. The frame writers and CloseAviFile all return
    /// early while m_bRec is false, and they serialize their writes on _writeLock.
    /// </summary>
    public class CAviSave
    {
        /// <summary>
        /// Backing delegate for AviSaveEvent; the class invokes it directly after a null check.
        /// </summary>
        private AviSaveEventHandler ps;
        public event AviSaveEventHandler AviSaveEvent
        {
            // Lock-free subscribe: it combines with a snapshot and publishes only if ps still
            // equals that snapshot. Otherwise it retries with the value CompareExchange returned,
            // so concurrent adds or removes are not lost.
            add
            {
                AviSaveEventHandler h1 = this.ps;
                AviSaveEventHandler h2;
                do
                {
                    h2 = h1;
                    AviSaveEventHandler h3 = (AviSaveEventHandler)Delegate.Combine(h2, value);
                    h1 = Interlocked.CompareExchange<AviSaveEventHandler>(ref this.ps, h3, h2);
                } while (h1 != h2);
            }
            // Same compare-and-swap loop as add. Removing a handler that was never added yields
            // the same list, so the exchange succeeds on the first pass and nothing changes.
            remove
            {
                AviSaveEventHandler h1 = this.ps;
                AviSaveEventHandler h2;
                do
                {
                    h2 = h1;
                    AviSaveEventHandler h3 = (AviSaveEventHandler)Delegate.Remove(h2, value);
                    h1 = Interlocked.CompareExchange<AviSaveEventHandler>(ref this.ps, h3, h2);
                } while (h1 != h2);
            }
        }

        /*---------------------------------------------------------------
         * DEFINES 
        ---------------------------------------------------------------*/
        public delegate void AviSaveEventHandler(object sender, AVISAVE_EVENT cmd, object arg);

        /// <summary>
        /// Codec numbers compared with the codecs passed to InitAviFile and with
        /// FrameInfo.codec_type; only these values select FourCCs and audio format fields in
        /// UpdateVideoCodecInfo.
        /// </summary>
        private const uint STREAM_CODEC_TYPE_H264 = 19;
        private const uint STREAM_CODEC_TYPE_MJPEG = 2;
        private const uint STREAM_CODEC_TYPE_G726 = 70;
        private const uint STREAM_CODEC_TYPE_G711 = 68;
        private const uint STREAM_CODEC_TYPE_G723 = 69;
        /// <summary>
        /// Compared with FrameInfo.frame_type: matching video frames are indexed as keyframes, all
        /// others as normal frames.
        /// </summary>
        private const ulong FRAME_TYPE_I = 1;

        /*---------------------------------------------------------------
         * 매크로함수
          --------------------------------------------------------------*/
        public UInt32 MAKEFOURCC(char ch0, char ch1, char ch2, char ch3)//(((DWORD)(BYTE)(ch0) | ((DWORD)(BYTE)(ch1) << 8) |((DWORD)(BYTE)(ch2) << 16) | ((DWORD)(BYTE)(ch3) << 24 ))
        {
            // Packs the low byte of each character with ch0 in the least significant byte, e.g.
            // 'a','v','i','h' gives 0x68697661, so a little-endian write puts the letters in
            // order.
            return (uint)((byte)ch0 | ((uint)(byte)ch1 << 8) | ((uint)(byte)ch2 << 16) | ((uint)(byte)ch3 << 24));
        }
        public static int LENGTH_ALIGN_4_BYTE(int x)
        {
            // Rounds up to a multiple of 4 by adding 3 and clearing the two low bits, e.g. 1001
            // gives 1004 and 1004 stays 1004.
            return (((x) + 3) & ~3);
        }

        /*---------------------------------------------------------------
         * 내부 전역/멤버 변수
        ---------------------------------------------------------------*/
        protected int m_nMID;

        /// <summary>
        /// Codec numbers from InitAviFile; the video one is also checked against every incoming
        /// video frame.
        /// </summary>
        protected uint m_videocodectype;
        protected uint m_audiocodectype;

        /// <summary>
        /// All header structures, both output streams and the running frame counts and play time
        /// for the current recording.
        /// </summary>
        public sAviInfo m_AviInfo;
        /// <summary>
        /// True from InitAviFile until the first video frame is written. WriteAudioFrame drops
        /// audio while it is set, so the movi list starts with video.
        /// </summary>
        protected bool m_bIsFirstFrame;
        /// <summary>
        /// Set to 1 by InitAviFile and to 0 once the first video and text chunks are written.
        /// </summary>
        protected Int32 m_bAviFileHeaderOnly;

        /// <summary>
        /// Frame size of the recording, 0 until the first video frame fixes it.
        /// </summary>
        protected int m_nWidth;
        protected int m_nHeight;
        /// <summary>
        /// Largest rec_time_high seen by WriteVideoFrame since InitAviFile.
        /// </summary>
        protected int m_FrameTime;

        /// <summary>
        /// Ring-buffer state for CheckSkipFrameCount: FrameCount is the next slot (0 to 4) in
        /// PreFrameTimestamp, which holds recent timestamps, and PreTime is the rec_time_high of
        /// the last call.
        /// </summary>
        public int FrameCount;
        /// <summary>
        /// Set to the timestamp of each frame whose interval was added to play_time.
        /// </summary>
        public UInt32 FirstFrameTimestamp;
        public int PreTime;
        public UInt32[] PreFrameTimestamp = new UInt32[5];

        string idxfile;

        /// <summary>
        /// Dispatcher used to close the AVI stream and raise error events asynchronously.
        /// </summary>
        private Dispatcher _UIDispatcher;
        /// <summary>
        /// Serializes frame writes and closing, so a chunk and its index entry are never
        /// interleaved with another write or with the idx1 copy.
        /// </summary>
        object _writeLock = new object();

        /// <summary>
        /// True between a successful InitAviFile and the next close or write error.
        /// </summary>
        bool m_bRec;

        /*---------------------------------------------------------------
         * 생성자
        ---------------------------------------------------------------*/
        /*-----------------------------------
        * CAviSave::CAviSave 
        -----------------------------------*/
        public CAviSave()
        {
            // Only in-memory state is prepared here; nothing is written until InitAviFile supplies
            // a stream.
            m_nMID = 0;
            m_bIsFirstFrame = true;
            m_nWidth = 0;
            m_nHeight = 0;
            m_AviInfo = new sAviInfo();
            m_AviInfo.idx_fp = null;
            m_AviInfo.avi_fp = null;
            m_AviInfo.pcb_data = null;
            m_AviInfo.audio_codec = 0;
            m_FrameTime = 0;
        }

        /// <summary>
        /// Writes 4 bytes in BitConverter's platform byte order, which matches RIFF's little-endian
        /// layout only on little-endian machines.
        /// </summary>
        public void write_int(Stream fp, int Value)
        {
            byte[] bytes = new byte[4];
            bytes = BitConverter.GetBytes(Value);
            fp.Write(bytes, 0, bytes.Length);
        }


        public void write_short(Stream fp, short Value)
        {
            byte[] bytes = new byte[2];
            bytes = BitConverter.GetBytes(Value);
            fp.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// UTF-16 stores each character as low byte then high byte, so bytes 0, 2, 4 and 6 are the
        /// low bytes of the first four characters. The string must have at least four characters,
        /// and any beyond four are ignored.
        /// </summary>
        public void write_fourcc(Stream fp, string fourcc)
        {

            UnicodeEncoding unicode = new UnicodeEncoding();
            byte[] encodedBytes = unicode.GetBytes(fourcc);
            byte[] fourccB = new byte[4];
            fourccB[0] = encodedBytes[0];
            fourccB[1] = encodedBytes[2];
            fourccB[2] = encodedBytes[4];
            fourccB[3] = encodedBytes[6];
            fp.Write(fourccB, 0, fourccB.Length);
        }

        #region Audio Handling
        /// <summary>
        /// Adds each accepted interval between this timestamp and the previous one to
        /// m_AviInfo.play_time. It returns how many frames to skip against a 30 per second
        /// reference, treating timestamps as milliseconds through the 1000/interval step. A nonzero
        /// ClearFlag only resets the ring and returns 0. WriteVideoFrame ignores the return value
        /// and relies on the play_time update.
        /// </summary>
        public int CheckSkipFrameCount(UInt32 FrameTimestamp, int CurrentTime, int ClearFlag)
        {
            UInt32 temp = 0;
            Int32 nStart;
            //0보다 큰 시작.
            Int32 nResult = 0;
            //결과값

            float FrameRate = 30;

            if (ClearFlag == 0)
            {
                //처음이라면?
                if (PreFrameTimestamp[1] == PreFrameTimestamp[2]
                    && PreFrameTimestamp[2] == PreFrameTimestamp[3]
                    && PreFrameTimestamp[3] == PreFrameTimestamp[4])
                {
                    PreFrameTimestamp[FrameCount % 5] = FrameTimestamp;
                    PreTime = CurrentTime;
                    FrameCount = (++FrameCount) % 5;
                }
                else
                {
                    // (FrameCount + 4) % 5 is the slot written last, e.g. FrameCount 2 reads slot
                    // 1.
                    UInt32 PreFrameTime = PreFrameTimestamp[(FrameCount + 4) % 5];

                    if (FrameTimestamp > PreFrameTime)
                    {
                        // An interval over 5000, or a rec_time_high gap over 5, counts as a break.
                        // The frame is stored and FrameCount advances once, but no play time is
                        // added and 0 is returned.
                        if ((FrameTimestamp - PreFrameTime > 5000) || (CurrentTime > PreTime + 5))
                        {
                            nResult = 0;
                            PreFrameTimestamp[FrameCount % 5] = FrameTimestamp;
                            PreTime = CurrentTime;
                            FrameCount = (++FrameCount) % 5;
                            return nResult;
                        }

                        // Example: previous 1000 and current 1033 add 33 to play_time and set
                        // FrameRate to 33.
                        m_AviInfo.play_time = m_AviInfo.play_time + (FrameTimestamp - PreFrameTime);
                        FirstFrameTimestamp = FrameTimestamp;
                        PreTime = CurrentTime;
                        FrameRate = FrameTimestamp - PreFrameTime;
                    }
                    else
                    {
                        // The counter wrapped or did not advance. E.g. previous 0xFFFFFF00 and
                        // current 0x10 give 0xFF + 0x10 = 271. An equal timestamp gives
                        // 0xFFFFFFFF, which fails the 5000 test and is handled as a break.
                        temp = (UInt32)(0xFFFFFFFF - PreFrameTime + FrameTimestamp);
                        if ((temp > 5000) || CurrentTime > (PreTime + 5))
                        {
                            nResult = 0;
                            PreFrameTimestamp[FrameCount % 5] = FrameTimestamp;
                            FrameCount = (++FrameCount) % 5;
                            PreTime = CurrentTime;
                            return nResult;
                        }
                        m_AviInfo.play_time += (UInt32)temp;
                        FirstFrameTimestamp = FrameTimestamp;
                        PreTime = CurrentTime;
                        FrameRate = (float)temp;
                    }
                }

                // Stores the current timestamp in the next slot for the following call.
                PreFrameTimestamp[FrameCount % 5] = FrameTimestamp;
                FrameCount = (++FrameCount) % 5;

                // An interval above 2000 is replaced by the smallest rising step between adjacent
                // slots 0 to 4 that is below it, so one long gap does not set the estimate.
                if (FrameRate > 2000 || FrameRate == 0)
                {
                    for (nStart = 0; nStart < 4; nStart++)
                    {
                        if (PreFrameTimestamp[nStart + 1] > PreFrameTimestamp[nStart])
                        {
                            FrameRate = ((float)PreFrameTimestamp[nStart + 1] - PreFrameTimestamp[nStart] < FrameRate) ? (float)(PreFrameTimestamp[nStart + 1] - PreFrameTimestamp[nStart]) : FrameRate;
                        }
                    }
                }

                // Turns the interval into frames per second rounded up, e.g. 100 gives 1000/100 +
                // 0.99 = 10.99.
                if (FrameRate != 0) FrameRate = 1000 / FrameRate + 0.99f;
                else FrameRate = 30;

                // Truncated skip count: 10.99 gives (int)(30/10.99 - 1) = 1. A 33 interval gives
                // 31.29 and (int)(-0.04) = 0.
                nResult = (FrameRate < 1) ? 29 : (int)(30 / FrameRate - 1);
            }
            else
            {
                // Reset: all five slots equal again, so the next call takes the seeding path.
                PreFrameTimestamp[0] = PreFrameTimestamp[1] = PreFrameTimestamp[2] = PreFrameTimestamp[3] = PreFrameTimestamp[4] = 0;
                FrameCount = 0;
                FirstFrameTimestamp = 0;
            }

            return nResult;
        }

        /// <summary>
        /// Picks FourCCs and audio format fields from the codec numbers stored by InitAviFile; a
        /// codec number not listed here leaves the matching fields as they were.
        /// </summary>
        private void UpdateVideoCodecInfo()
        {

            if (m_videocodectype == STREAM_CODEC_TYPE_H264)
            {
                m_AviInfo.video_sh.fccHandler = MAKEFOURCC('h', '2', '6', '4');
                m_AviInfo.vh.biCompression = MAKEFOURCC('H', '2', '6', '4');
            }
            else if (m_videocodectype == STREAM_CODEC_TYPE_MJPEG)
            {
                m_AviInfo.video_sh.fccHandler = MAKEFOURCC('M', 'J', 'P', 'G');
                m_AviInfo.vh.biCompression = MAKEFOURCC('M', 'J', 'P', 'G');
            }

            if (m_audiocodectype == STREAM_CODEC_TYPE_G726)
            {
                m_AviInfo.audio_codec = STREAM_CODEC_TYPE_G726;

                m_AviInfo.audio_sh.fccHandler = MAKEFOURCC('G', '7', '2', '6');
                m_AviInfo.ah.wFormatTag = 0x45;	//wFormatType = 0x0045
                m_AviInfo.ah.nBlockAlign = 320;
                m_AviInfo.ah.cbSize = 0x00;
                m_AviInfo.audio_sh.dwScale = 320;
                m_AviInfo.audio_sh.dwRate = 4000;//8000*2/4
            }
            else if (m_audiocodectype == STREAM_CODEC_TYPE_G711)
            {
                m_AviInfo.audio_codec = STREAM_CODEC_TYPE_G711;

                m_AviInfo.audio_sh.fccHandler = MAKEFOURCC('G', '7', '1', '1');
                m_AviInfo.ah.wFormatTag = 0x0007;
                m_AviInfo.ah.nBlockAlign = 1;
                m_AviInfo.ah.cbSize = 0x0002;
                if (m_AviInfo.pcb_data == null)
                {
                    m_AviInfo.pcb_data = new byte[2];
                }
                m_AviInfo.pcb_data[0] = 0x10;
                m_AviInfo.pcb_data[1] = 0x01;

                m_AviInfo.audio_sh.dwScale = 2052;
                m_AviInfo.audio_sh.dwRate = 4096;
                m_AviInfo.ah.nSamplesPerSec = 8000;
                m_AviInfo.ah.nAvgBytesPerSec = 8000;
                m_AviInfo.ah.wBitsPerSample = 8;
            }
            else if (m_audiocodectype == STREAM_CODEC_TYPE_G723)
            {
                m_AviInfo.audio_codec = STREAM_CODEC_TYPE_G723;

                m_AviInfo.audio_sh.fccHandler = MAKEFOURCC('G', '7', '2', '3');
                m_AviInfo.ah.wFormatTag = 0x0014;
                m_AviInfo.ah.nBlockAlign = 30 * 40;
                m_AviInfo.ah.cbSize = 0x0;

                m_AviInfo.audio_sh.dwScale = 30 * 4000;
                m_AviInfo.audio_sh.dwRate = 30 * 20000;
            }
        }

        /// <summary>
        /// Arguments are height then width. Copies the first frame's size into the main header,
        /// into the video and text rectangles (cut to Int16) and into the bitmap header, whose
        /// biSizeImage assumes 3 bytes per pixel, e.g. 640x480 gives 921600.
        /// </summary>
        public void UpdateVideoInfo(int h, int w)
        {
            m_AviInfo.avih.dwWidth = (UInt32)w;
            m_AviInfo.avih.dwHeight = (UInt32)h;

            m_AviInfo.video_sh.rcFrame.right = (Int16)w;
            m_AviInfo.video_sh.rcFrame.bottom = (Int16)h;

            m_AviInfo.txt_sh.rcFrame.right = (Int16)w;
            m_AviInfo.txt_sh.rcFrame.bottom = (Int16)h;

            m_AviInfo.vh.biWidth = (int)w;
            m_AviInfo.vh.biHeight = (int)h;
            m_AviInfo.vh.biSizeImage = (UInt32)(3 * w * h);
        }

        /// <summary>
        /// Fills the 56-byte avih body. dwStreams starts at 3 for video, text and audio and is
        /// lowered by ModifyAviHeader when no audio was written; the timing fields stay 0 until
        /// then.
        /// </summary>
        public int InitAviMainHeader()
        {
            m_AviInfo.avih.fcc = MAKEFOURCC('a', 'v', 'i', 'h');
            m_AviInfo.avih.cb = 56;

            m_AviInfo.avih.dwMicroSecPerFrame = 0;
            m_AviInfo.avih.dwMaxBytesPerSec = 0;
            m_AviInfo.avih.dwPaddingGranularity = 0;
            m_AviInfo.avih.dwFlags = avilibe_h.AVIF_ISINTERLEAVED | avilibe_h.AVIF_HASINDEX;
            m_AviInfo.avih.dwTotalFrames = 0;
            m_AviInfo.avih.dwInitialFrames = 0;
            m_AviInfo.avih.dwStreams = 3;
            m_AviInfo.avih.dwSuggestedBufferSize = 0;
            m_AviInfo.avih.dwWidth = 0;
            m_AviInfo.avih.dwHeight = 0;
            m_AviInfo.avih.dwReserved[0] = 0;
            m_AviInfo.avih.dwReserved[1] = 0;
            m_AviInfo.avih.dwReserved[2] = 0;
            m_AviInfo.avih.dwReserved[3] = 0;

            return 1;
        }

        /// <summary>
        /// Stream header and 40-byte bitmap header for video; size, rate and length are filled in
        /// later by UpdateVideoInfo and ModifyAviHeader. fccHandler and biCompression are not
        /// touched here, so the values from UpdateVideoCodecInfo remain.
        /// </summary>
        public int InitVideoStream()
        {
            m_AviInfo.video_sh.fcc = MAKEFOURCC('s', 't', 'r', 'h');
            m_AviInfo.video_sh.cb = 56;
            m_AviInfo.video_sh.fccType = MAKEFOURCC('v', 'i', 'd', 's');	// stream typg video
            m_AviInfo.video_sh.dwFlags = 0x00;
            m_AviInfo.video_sh.wPriority = 0;
            m_AviInfo.video_sh.wLanguage = 0x00;
            m_AviInfo.video_sh.dwInitialFrames = 0x00;
            m_AviInfo.video_sh.dwScale = 0x00;
            m_AviInfo.video_sh.dwRate = 0x00;
            m_AviInfo.video_sh.dwStart = 0x00;
            m_AviInfo.video_sh.dwLength = 0x00;
            m_AviInfo.video_sh.dwSuggestedBufferSize = 0x0;
            m_AviInfo.video_sh.dwQuality = 10000; // 10000
            m_AviInfo.video_sh.dwSampleSize = 0x00;
            m_AviInfo.video_sh.rcFrame.left = 0x00;
            m_AviInfo.video_sh.rcFrame.top = 0x00;
            m_AviInfo.video_sh.rcFrame.right = 0x00;	//가로로 width  * (2^16/width)
            m_AviInfo.video_sh.rcFrame.bottom = 0x00;	//세로로 height * (2^16/height)

            m_AviInfo.vh.biSize = 40;
            m_AviInfo.vh.biWidth = 0x00;
            m_AviInfo.vh.biHeight = 0x00;
            m_AviInfo.vh.biPlanes = 0x01;
            m_AviInfo.vh.biBitCount = 24;
            m_AviInfo.vh.biSizeImage = 0x00;
            m_AviInfo.vh.biXPelsPerMeter = 0x00;
            m_AviInfo.vh.biYPelsPerMeter = 0x00;
            m_AviInfo.vh.biClrUsed = 0x00;
            m_AviInfo.vh.biClrImportant = 0x00;

            return 1;
        }

        /// <summary>
        /// Header for the text stream that carries one date-time string per video frame; its strf
        /// body is the 4-byte th block.
        /// </summary>
        public int InitTxtStream()
        {
            m_AviInfo.txt_sh.fcc = MAKEFOURCC('s', 't', 'r', 'h');
            m_AviInfo.txt_sh.cb = 56;

            m_AviInfo.txt_sh.fccType = MAKEFOURCC('t', 'x', 't', 's');
            m_AviInfo.txt_sh.fccHandler = MAKEFOURCC('d', 'r', 'a', 'w');
            m_AviInfo.txt_sh.dwFlags = 0x00;
            m_AviInfo.txt_sh.wPriority = 0;
            m_AviInfo.txt_sh.wLanguage = 0x00;
            m_AviInfo.txt_sh.dwInitialFrames = 0x00;
            m_AviInfo.txt_sh.dwScale = 0x00;
            m_AviInfo.txt_sh.dwRate = 0x00;
            m_AviInfo.txt_sh.dwStart = 0x00;
            m_AviInfo.txt_sh.dwLength = 0x00;
            m_AviInfo.txt_sh.dwSuggestedBufferSize = 0x20;
            m_AviInfo.txt_sh.dwQuality = 10000; // 10000
            m_AviInfo.txt_sh.dwSampleSize = 0x00;
            m_AviInfo.txt_sh.rcFrame.left = 0x00;
            m_AviInfo.txt_sh.rcFrame.top = 200;
            m_AviInfo.txt_sh.rcFrame.right = 0x00;	//가로로 width  * (2^16/width)
            m_AviInfo.txt_sh.rcFrame.bottom = 0x00;	//세로로 height * (2^16/height)

            m_AviInfo.th.DataSize = 4;

            return 1;
        }

        /// <summary>
        /// Audio stream header and 18-byte format block, with 8000 samples per second, one channel
        /// and 8 bits per sample as defaults.
        /// </summary>
        public int InitAudioStream()
        {
            m_AviInfo.audio_sh.fcc = MAKEFOURCC('s', 't', 'r', 'h');
            m_AviInfo.audio_sh.cb = 56;
            m_AviInfo.audio_sh.fccType = MAKEFOURCC('a', 'u', 'd', 's');	// stream typg audio
            m_AviInfo.pcb_data = null;
            m_AviInfo.ah.cbSize = 0x00;

            m_AviInfo.audio_sh.fccHandler = 0x00;
            m_AviInfo.audio_sh.dwFlags = 0x00;
            m_AviInfo.audio_sh.wPriority = 0;
            m_AviInfo.audio_sh.wLanguage = 0x00;
            m_AviInfo.audio_sh.dwInitialFrames = 0x00;
            m_AviInfo.audio_sh.dwStart = 0x00;
            m_AviInfo.audio_sh.dwLength = 0x6900;
            m_AviInfo.audio_sh.dwSuggestedBufferSize = 0x8000;
            m_AviInfo.audio_sh.dwQuality = 0x0;
            m_AviInfo.audio_sh.dwSampleSize = 0x01;
            m_AviInfo.audio_sh.rcFrame.left = 0x00;				// rcFrame이 DWORDformat일 경우 노이즈 발생
            m_AviInfo.audio_sh.rcFrame.top = 0x00;
            m_AviInfo.audio_sh.rcFrame.right = 0x00;
            m_AviInfo.audio_sh.rcFrame.bottom = 0x00;

            m_AviInfo.ah.nChannels = 0x01;
            m_AviInfo.ah.nSamplesPerSec = 8000;
            m_AviInfo.ah.nAvgBytesPerSec = 8000;
            m_AviInfo.ah.wBitsPerSample = 0x08;

            return 1;
        }

        /// <summary>
        /// Writes the RIFF header and the start of the hdrl list at the current position, 88 bytes
        /// in all. The RIFF size comes from ModifyAviHeader. The hdrl size written here is the
        /// previous JunkPos and is corrected at offset 16 by InsertJunkHeader.
        /// </summary>
        public int WriteAviMainHeader()
        {
            write_fourcc(m_AviInfo.avi_fp, "RIFF");
            write_int(m_AviInfo.avi_fp, m_AviInfo.FileSize);
            write_fourcc(m_AviInfo.avi_fp, "AVI ");
            write_fourcc(m_AviInfo.avi_fp, "LIST");

            write_int(m_AviInfo.avi_fp, m_AviInfo.JunkPos);

            write_fourcc(m_AviInfo.avi_fp, "hdrl");
            m_AviInfo.avi_fp.Write(m_AviInfo.avih.GetByte(), 0, 64);

            return 1;
        }

        /// <summary>
        /// 116 is the strl body: 4 for 'strl', 64 for the strh chunk, 8 for the strf tag and size,
        /// and 40 for the bitmap header; 124 bytes are written in all.
        /// </summary>
        public int WriteVideoStream()
        {
            write_fourcc(m_AviInfo.avi_fp, "LIST");
            write_int(m_AviInfo.avi_fp, 116);
            write_fourcc(m_AviInfo.avi_fp, "strl");
            m_AviInfo.avi_fp.Write(m_AviInfo.video_sh.GetByte(), 0, 64);
            write_fourcc(m_AviInfo.avi_fp, "strf");
            write_int(m_AviInfo.avi_fp, 40);
            m_AviInfo.avi_fp.Write(m_AviInfo.vh.GetByte(), 0, 40);

            return 1;
        }

        public int WriteAudioStream()
        {
            write_fourcc(m_AviInfo.avi_fp, "LIST");

            // A nonzero cbSize appends pcb_data after the 18-byte format block; exactly two bytes
            // are copied, so pcb_data must hold at least two.
            if (m_AviInfo.ah.cbSize != 0)
            {
                //	g726 audio       
                write_int(m_AviInfo.avi_fp, 92 + m_AviInfo.ah.cbSize);	//92
                write_fourcc(m_AviInfo.avi_fp, "strl");
                m_AviInfo.avi_fp.Write(m_AviInfo.audio_sh.GetByte(), 0, 64);
                write_fourcc(m_AviInfo.avi_fp, "strf");
                write_int(m_AviInfo.avi_fp, 18 + m_AviInfo.ah.cbSize);
                m_AviInfo.avi_fp.Write(m_AviInfo.ah.GetByte(), 0, 18);
                m_AviInfo.avi_fp.Write(m_AviInfo.pcb_data, 0, 2);
            }
            else
            {
                // 94 = 4 for 'strl' + 64 for strh + 8 for the strf tag and size + 18 for the
                // format block.
                write_int(m_AviInfo.avi_fp, 94);//94
                write_fourcc(m_AviInfo.avi_fp, "strl");
                m_AviInfo.avi_fp.Write(m_AviInfo.audio_sh.GetByte(), 0, 64);
                write_fourcc(m_AviInfo.avi_fp, "strf");
                write_int(m_AviInfo.avi_fp, 18);
                m_AviInfo.avi_fp.Write(m_AviInfo.ah.GetByte(), 0, 18);
            }
            return 1;
        }

        /// <summary>
        /// Reserves MOVI_START_POS zero bytes so that, with the stream starting at 0, the first
        /// chunk lands at MOVI_START_POS; ModifyAviHeader overwrites this area at close.
        /// </summary>
        public int WriteTempHeader()
        {
            for (int i = 0; i < AVISAVE_DEFINE.MOVI_START_POS; i++)
            {
                m_AviInfo.avi_fp.WriteByte(0x00); //헤더가 될 공간을 MOVI_START_POS 만큼 할당한다.
            }

            return 1;
        }

        /// <summary>
        /// Called at the position just after the last stream list. The JUNK chunk (8 + junkSize
        /// bytes) and the 12-byte LIST movi header together end exactly at MOVI_START_POS, so the
        /// movi fourcc sits at MOVI_START_POS - 4, the base of every idx1 offset.
        /// </summary>
        public int InsertJunkHeader()
        {
            int headerSize = (int)m_AviInfo.avi_fp.Position; //파일의 현재 offset을 헤더 시작 offset으로 한다.

            int junkSize = AVISAVE_DEFINE.MOVI_START_POS - 12 - headerSize - 8; //헤더 할당 공간에서 나머지 부분을 JUNK data로 채운다.
            // The hdrl list size counts from the hdrl fourcc at offset 20 up to the JUNK chunk.
            // E.g. the video and text lists alone end the header at 300, giving 280.
            m_AviInfo.JunkPos = (int)m_AviInfo.avi_fp.Position - 20;
            write_fourcc(m_AviInfo.avi_fp, "JUNK");
            write_int(m_AviInfo.avi_fp, junkSize);
            for (int i = 0; i < junkSize; i++)
            {
                m_AviInfo.avi_fp.WriteByte(0x00);
            }

            write_fourcc(m_AviInfo.avi_fp, "LIST");

            // DataEndPos is the movi list size computed in CloseAviFile.
            write_int(m_AviInfo.avi_fp, m_AviInfo.DataEndPos);

            write_fourcc(m_AviInfo.avi_fp, "movi");

            // Offset 16 is the size field of the LIST hdrl; its value is known only once the end
            // of the header has been reached.
            m_AviInfo.avi_fp.Position = 16;
            write_int(m_AviInfo.avi_fp, m_AviInfo.JunkPos);

            return 1;
        }

        /// <summary>
        /// 80 = 4 for 'strl' + 64 for strh + 8 for the strf tag and size + 4 for the th block.
        /// </summary>
        public int WriteTextStream()
        {
            write_fourcc(m_AviInfo.avi_fp, "LIST");
            write_int(m_AviInfo.avi_fp, 80);
            write_fourcc(m_AviInfo.avi_fp, "strl");
            m_AviInfo.avi_fp.Write(m_AviInfo.txt_sh.GetByte(), 0, 64);
            write_fourcc(m_AviInfo.avi_fp, "strf");
            write_int(m_AviInfo.avi_fp, 4);
            m_AviInfo.avi_fp.Write(m_AviInfo.th.GetByte(), 0, 4);

            return 1;
        }

        /// <summary>
        /// Appends one 16-byte idx1 entry (chunk id, flags, offset from the movi fourcc, data size)
        /// to the in-memory index; CloseAviFile copies these entries in 16-byte units.
        /// </summary>
        public int write_index(String dwChunkId,
                    int dwKey,
                    int dwOffset,
                    int dwSize)
        {
            write_fourcc(m_AviInfo.idx_fp, dwChunkId);
            write_int(m_AviInfo.idx_fp, dwKey);
            write_int(m_AviInfo.idx_fp, dwOffset);
            write_int(m_AviInfo.idx_fp, dwSize);

            return 1;
        }

        #endregion Audio Handling

        /*---------------------------------------------------------------
          * 외부에서 필요로 하는 함수
         ---------------------------------------------------------------*/
        public void InitAviFile(uint videocodec, uint audiocodec, string fileName, System.IO.Stream fs,
            Dispatcher UIDispatcher)
        {
            // Chunk offsets are taken from the stream's absolute position, so the stream is
            // expected at position 0. Any exception, for example from the reserve write, raises
            // START_RECORD_ERROR without setting m_bRec.
            try
            {

                _UIDispatcher = UIDispatcher;
                m_videocodectype = videocodec;
                m_audiocodectype = audiocodec;
                m_bIsFirstFrame = true;
                m_nWidth = 0;
                m_nHeight = 0;

                m_FrameTime = 0;
                m_AviInfo.avi_fp = fs;
                // Swaps the last three characters for idx, e.g. rec.avi becomes rec.idx; fileName
                // needs at least three characters.
                idxfile = fileName.Substring(0, fileName.Length - 3);
                idxfile += "idx";

                // The index is built in memory and only appended to the AVI file by CloseAviFile.
                m_AviInfo.idx_fp = new System.IO.MemoryStream();

                UpdateVideoCodecInfo();
                
                InitAviMainHeader();
                InitVideoStream();
                InitTxtStream();
                InitAudioStream();

                // Reserves the header area now so frames can be appended right after it.
                WriteTempHeader();

                m_AviInfo.t_frame_count = 0;
                m_AviInfo.v_frame_count = 0;
                m_AviInfo.a_frame_count = 0;
                m_AviInfo.play_time = 0;

                m_bAviFileHeaderOnly = 1;
                // START_RECORD_OK fires before this call sets m_bRec, so frames written from
                // inside the handler are ignored.
                if (ps != null) ps(this, AVISAVE_EVENT.START_RECORD_OK, null);

                m_bRec = true;
            }
            catch (Exception)
            {
                if (ps != null) ps(this, AVISAVE_EVENT.START_RECORD_ERROR, null);
            }
        }

        /// <summary>
        /// Runs after idx1 has been appended, so the position is the end of the file. It returns 0
        /// without rewriting anything when no video frame exists. Otherwise it fills counts and
        /// rates, seeks to 0 and rewrites the whole header area, ending with InsertJunkHeader.
        /// </summary>
        public int ModifyAviHeader()
        {
            Stream target_fp = m_AviInfo.avi_fp;

            /* 0x00E7C2: AVI 파일청크 사이즈는 0x00E7C8 - 8 = 0x00E7C0 */
            m_AviInfo.FileSize = (int)(target_fp.Position - 8);

            if (m_AviInfo.v_frame_count <= 0) return 0;

            // With play_time 10000 and 300 frames this gives 10000 * 1000 / 300 = 33333.
            m_AviInfo.avih.dwMicroSecPerFrame = (UInt32)((m_AviInfo.play_time * 1000 / m_AviInfo.v_frame_count));
            // video_sh.dwScale is the play time in milliseconds and dwRate is the frame count
            // times 1000, so rate divided by scale is frames per second.
            m_AviInfo.video_sh.dwScale = (UInt32)(m_AviInfo.play_time);
            m_AviInfo.txt_sh.dwScale = (UInt32)(m_AviInfo.play_time);	// text stream header 수정
            // When audio exists, scale 1 and the rate of 8000 below declare 8000 units per second
            // for the audio stream.
            if (m_AviInfo.a_frame_count > 0) m_AviInfo.audio_sh.dwScale = 1;
            m_AviInfo.avih.dwTotalFrames = m_AviInfo.v_frame_count;
            m_AviInfo.video_sh.dwRate = m_AviInfo.v_frame_count * 1000;

            m_AviInfo.txt_sh.dwRate = m_AviInfo.t_frame_count * 1000;	// text stream header 수정

            m_AviInfo.audio_sh.dwRate = 8000;	// audio stream header 수정
            m_AviInfo.video_sh.dwLength = m_AviInfo.v_frame_count;
            m_AviInfo.txt_sh.dwLength = m_AviInfo.t_frame_count;	// text stream header 수정
            // Integer division: 300000 / 10000 = 30, so 640x480 gives 640 * 480 * 30 = 9216000.
            m_AviInfo.avih.dwMaxBytesPerSec = m_AviInfo.avih.dwWidth * m_AviInfo.avih.dwHeight * (m_AviInfo.video_sh.dwRate / m_AviInfo.video_sh.dwScale);	// avi header 수정

            if (m_AviInfo.a_frame_count == 0) m_AviInfo.avih.dwStreams = 2;

            // Rewrites over the zero reserve from offset 0. The sections must be written in this
            // order because each follows the last, and InsertJunkHeader sizes the padding from the
            // final position.
            target_fp.Position = 0;

            WriteAviMainHeader();
            WriteVideoStream();
            WriteTextStream(); 	// text stream header 수정

            // The audio strl is written only when at least one audio chunk exists. Otherwise
            // dwStreams is lowered from 3 to 2 before the main header is written.
            float audio_time = m_AviInfo.a_frame_count * 80;

            if (audio_time != 0)
            {
                WriteAudioStream();
            }

            InsertJunkHeader();

            return 1;
        }

        /// <summary>
        /// Finishes the recording. It appends idx1 from the memory index, rewrites the headers when
        /// play time was measured, schedules the AVI stream close on the dispatcher, closes the
        /// index and raises the event matching closer. Once m_bRec is cleared, a further call
        /// returns at once, so WriteVideoFrame can call it while holding the same reentrant lock.
        /// </summary>
        public void CloseAviFile(AVISAVE_CLOSE closer)
        {
            lock (_writeLock)
            try
            {
                if (m_bRec == false)
                    return;


                Stream target_fp = m_AviInfo.avi_fp;

                m_bRec = false;

                byte[] buff = new byte[16];

                // Index size in bytes, 16 per entry.
                int i = (int)m_AviInfo.idx_fp.Position;

                // Size of the movi list, from the movi fourcc at MOVI_START_POS - 4 to the end of
                // the last chunk; InsertJunkHeader writes it as the LIST size.
                m_AviInfo.DataEndPos = (int)(target_fp.Position - AVISAVE_DEFINE.MOVI_START_POS + 4);

                write_fourcc(target_fp, "idx1");

                write_int(target_fp, i);
                m_AviInfo.idx_fp.Position = 0;
                // i is a multiple of 16, so the loop copies whole entries.
                while (i > 0)
                {
                    m_AviInfo.idx_fp.Read(buff, 0, 16);
                    target_fp.Write(buff, 0, 16);
                    i -= 16;
                }
                // Without measured play time the reserved header stays zero-filled. play_time
                // grows only once a second video frame with an accepted interval arrives, and this
                // check also keeps video_sh.dwScale, the divisor in ModifyAviHeader, nonzero.
                if (m_AviInfo.play_time > 0)
                {
                    ModifyAviHeader();

                    if (m_AviInfo.avi_fp != null)
                        _UIDispatcher.BeginInvoke(() =>
                        {
                            m_AviInfo.avi_fp.Close();
                        });
                }
                else
                {
                    if (m_AviInfo.avi_fp != null)
                        _UIDispatcher.BeginInvoke(() =>
                        {
                            m_AviInfo.avi_fp.Close();
                        });
                }

                if (m_AviInfo.idx_fp != null)
                    m_AviInfo.idx_fp.Close();

                if (m_AviInfo.pcb_data != null)
                {
                    m_AviInfo.pcb_data = null;
                }

                // CLOSE ends without an event, and UNKNOWN_ERROR has no case here, so it raises
                // nothing on success either.
                switch (closer)
                {
                    case AVISAVE_CLOSE.USER:
                        if (ps != null) ps(this, AVISAVE_EVENT.STOP_RECORD_OK, null);
                        break;
                    case AVISAVE_CLOSE.TIME_LIMIT:
                        if (ps != null) ps(this, AVISAVE_EVENT.STOP_RECORD_TIME_LIMIT, null);
                        break;
                    case AVISAVE_CLOSE.HDD_LIMIT:
                        if (ps != null) ps(this, AVISAVE_EVENT.STOP_RECORD_HDD_LIMIT, null);
                        break;
                    case AVISAVE_CLOSE.CHANGE_RESOLUTION:
                        if (ps != null) ps(this, AVISAVE_EVENT.CHANGE_RESOLUTION, null);
                        break;
                    case AVISAVE_CLOSE.CHANGE_CODEC:
                        if (ps != null) ps(this, AVISAVE_EVENT.CHANGE_CODEC, null);
                        break;
                    case AVISAVE_CLOSE.CLOSE:                        
                        break;
                }
            }
            catch (Exception)
            {                
                // On failure only the user, time, disk and unknown-error closers report
                // STOP_RECORD_ERROR; codec, resolution and CLOSE failures raise nothing.
                switch (closer)
                {
                    case AVISAVE_CLOSE.USER:
                    case AVISAVE_CLOSE.TIME_LIMIT:
                    case AVISAVE_CLOSE.HDD_LIMIT:
                    case AVISAVE_CLOSE.UNKNOWN_ERROR:
                        if (ps != null) ps(this, AVISAVE_EVENT.STOP_RECORD_ERROR, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Appends one '02wb' chunk, indexed as a keyframe with its offset from the movi fourcc.
        /// Audio is dropped until the first video frame and whenever Frame is null.
        /// </summary>
        public void WriteAudioFrame(FrameInfo pAudioFrame)
        {
            if (m_bRec == false)
                return;

            try
            {
                lock(_writeLock)
                {
                    byte[] pbyData = pAudioFrame.Frame;                    
                    if (m_bIsFirstFrame == true || pbyData == null) return;
                    m_AviInfo.a_frame_count++;

                    //	audio chunk write                    
                    write_index("02wb", ((int)AVI_INDEX_TYPE.AVIIF_KEYFRAME), (int)(m_AviInfo.avi_fp.Position - AVISAVE_DEFINE.MOVI_START_POS + 4), (int)pAudioFrame.frame_size);
                    write_fourcc(m_AviInfo.avi_fp, "02wb");
                    write_int(m_AviInfo.avi_fp, (int)pAudioFrame.frame_size);
                    // frame_size bytes are copied from Frame, so Frame must hold at least that
                    // many; audio chunks get no 4-byte padding.
                    m_AviInfo.avi_fp.Write(pbyData, 0, (int)pAudioFrame.frame_size);
                }
            }
            catch (Exception e)
            {
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e)); 
                // On any failure the streams are closed and STOP_RECORD_ERROR is raised with the
                // message, all on the dispatcher; m_bRec stays true until that runs.
                _UIDispatcher.BeginInvoke(() =>
                {
                    m_bRec = false;
                    if(m_AviInfo.avi_fp!=null)
                        m_AviInfo.avi_fp.Close();
                    if(m_AviInfo.idx_fp!=null)
                        m_AviInfo.idx_fp.Close();
                    if (ps != null) ps(this, AVISAVE_EVENT.STOP_RECORD_ERROR, e.Message);
                });
                
            }           
        }

        /// <summary>
        /// Appends a padded '00dc' video chunk and a 32-byte '01dc' text chunk holding the frame's
        /// date-time, each with an idx1 entry, and updates play time. A codec or size change, or
        /// play time past MAX_PLAYTIME, closes the recording with the matching closer.
        /// </summary>
        public void WriteVideoFrame(FrameInfo pVideoFrame)
        {
            if (m_bRec == false)
                return;

            try
            {
                lock (_writeLock)
                {
                    if (m_videocodectype != pVideoFrame.codec_type)
                    {
                        CloseAviFile(AVISAVE_CLOSE.CHANGE_CODEC);
                        return;
                    }

                    // The first video frame fixes the frame size written into the headers.
                    if (m_nHeight == 0 || m_nWidth == 0)
                    {
                        UpdateVideoInfo(pVideoFrame.frame_height, pVideoFrame.frame_width);

                        m_nHeight = pVideoFrame.frame_height;
                        m_nWidth = pVideoFrame.frame_width;
                    }

                    if (m_nHeight != pVideoFrame.frame_height || m_nWidth != pVideoFrame.frame_width)
                    {
                        CloseAviFile(AVISAVE_CLOSE.CHANGE_RESOLUTION);
                        return;
                    }

                    byte[] pbyData = pVideoFrame.Frame;
                    UInt32 play_time_old = m_AviInfo.play_time;

                    // rec_time_high serves both as the wall-clock seconds for gap detection and as
                    // the Unix time shown in the text chunk.
                    CheckSkipFrameCount((UInt32)pVideoFrame.TimeStamp, (int)pVideoFrame.rec_time_high, 0);

                    UInt32 dwVideoBufferLen = (UInt32)LENGTH_ALIGN_4_BYTE((int)pVideoFrame.frame_size);

                    // TIME_RECORD fires only when this frame's interval was added; its argument is
                    // the total play_time.
                    if (m_AviInfo.play_time != play_time_old)
                    {
                        if (ps != null) ps(this, AVISAVE_EVENT.TIME_RECORD, m_AviInfo.play_time);
                    }
                    m_bIsFirstFrame = false;

                    if (m_FrameTime < pVideoFrame.rec_time_high)
                    {
                        m_FrameTime = (int)pVideoFrame.rec_time_high;
                    }

                    String time = time_tToString((int)pVideoFrame.rec_time_high);

                    m_AviInfo.v_frame_count++;

                    //	video chunk write

                    if (pVideoFrame.frame_type == FRAME_TYPE_I)
                    {
                        // The +4 makes the offset relative to the movi fourcc at MOVI_START_POS -
                        // 4, so the first chunk gets offset 4.
                        write_index("00dc", ((int)AVI_INDEX_TYPE.AVIIF_KEYFRAME), (int)(m_AviInfo.avi_fp.Position - AVISAVE_DEFINE.MOVI_START_POS + 4), (int)dwVideoBufferLen);
                    }
                    else
                    {
                        write_index("00dc", ((int)AVI_INDEX_TYPE.AVIIF_NORMAL), (int)(m_AviInfo.avi_fp.Position - AVISAVE_DEFINE.MOVI_START_POS + 4), (int)dwVideoBufferLen);
                    }
                    write_fourcc(m_AviInfo.avi_fp, "00dc");
                    write_int(m_AviInfo.avi_fp, (int)dwVideoBufferLen);
                    m_AviInfo.avi_fp.Write(pbyData, 0, (int)pbyData.Length);

                    //video frame의 실제 사이즈를 4 BYTE로 맞추기 위해서 추가 데이터 입력
                    UInt32 additionalSize = dwVideoBufferLen - (UInt32)pbyData.Length;
                    // Pads with zeros up to the aligned size declared in the chunk header, e.g.
                    // 1001 data bytes get 3 zero bytes.
                    if (additionalSize > 0)
                    {
                        byte[] frameExtraData = new byte[additionalSize];
                        m_AviInfo.avi_fp.Write(frameExtraData, 0, frameExtraData.Length);
                    }

                    //	text chunk write
                    byte[] timeData = ToBytes(time);
                    // The text chunk declares 32 bytes; the date string is 19 bytes, so 13 zero
                    // bytes follow it.
                    write_index("01dc", (int)AVI_INDEX_TYPE.AVIIF_NORMAL, (int)(m_AviInfo.avi_fp.Position - AVISAVE_DEFINE.MOVI_START_POS + 4), 24);
                    write_fourcc(m_AviInfo.avi_fp, "01dc");
                    write_int(m_AviInfo.avi_fp, 32);
                    m_AviInfo.avi_fp.Write(timeData, 0, timeData.Length);

                    //text frame의 실제 사이즈를 32 BYTE(고정 사이즈)로 맞추기 위해서 추가 데이터 입력
                    UInt32 timeadditionalSize = 32 - (UInt32)timeData.Length;
                    if (timeadditionalSize > 0)
                    {
                        byte[] timeFrameExtraData = new byte[timeadditionalSize];
                        m_AviInfo.avi_fp.Write(timeFrameExtraData, 0, timeFrameExtraData.Length);
                    }

                    // Counts one text chunk per video frame, matching v_frame_count.
                    m_AviInfo.t_frame_count++;

                    m_bAviFileHeaderOnly = 0;

                    // Checked after the chunks are written, so the frame that crosses MAX_PLAYTIME
                    // stays in the file.
                    if (m_AviInfo.play_time > AVISAVE_DEFINE.MAX_PLAYTIME)
                    {
                        CloseAviFile(AVISAVE_CLOSE.TIME_LIMIT);
                        return;
                    }
                }
            }
            catch (System.IO.IOException e)
            {
                // Only IOException is handled here, and other exceptions propagate to the caller;
                // as in WriteAudioFrame, cleanup and STOP_RECORD_ERROR run on the dispatcher.
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                _UIDispatcher.BeginInvoke(() =>
                {
                    m_bRec = false;
                    if (m_AviInfo.avi_fp != null)
                        m_AviInfo.avi_fp.Close();
                    if (m_AviInfo.idx_fp != null)
                        m_AviInfo.idx_fp.Close();
                    if (ps != null) ps(this, AVISAVE_EVENT.STOP_RECORD_ERROR, e.Message);
                });
            }
            
        }

        #region Audio handling
        /// <summary>
        /// Treats the value as seconds since 1970-01-01 with no time-zone change and formats it as
        /// 19 characters, e.g. 86400 gives 1970-01-02 00:00:00.
        /// </summary>
        string time_tToString(int time_t)
        {
            DateTime dt = new DateTime(1970, 1, 1);
            DateTime result = dt.AddSeconds(time_t);
            return String.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", result.Year, result.Month, result.Day, result.Hour, result.Minute, result.Second);
        }

        /// <summary>
        /// UTF-8 stores this ASCII date string at one byte per character.
        /// </summary>
        private byte[] ToBytes(string s)
        {
            return System.Text.Encoding.UTF8.GetBytes(s);
          
        }

        #endregion Audio handling
    }
}
