/*
 * Records a live stream of video and audio frames into an AVI (RIFF) file, with a text stream
 * carrying a timestamp for each video frame. InitAviFile fills the in-memory header structures in
 * m_AviInfo, reserves MOVI_START_POS zero bytes at the start of the file, and sets m_bRec.
 * WriteVideoFrame and WriteAudioFrame then append chunks after the reserved area. Each chunk also
 * gets a 16-byte idx1 entry in a memory stream. CloseAviFile appends that index, works out frame
 * rates and lengths from play_time and the frame counts, and rewrites the headers over the
 * reserved area through ModifyAviHeader, padding with a JUNK chunk so the 'movi' list ends exactly
 * at MOVI_START_POS. All writing and closing share m_AviInfo and the stream position under
 * _writeLock, and lifecycle changes are reported through AviSaveEvent.
 */
using avilibe_h;
using DataMan.Diagnostics;
using g711audio;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using WEB_CLIENT_CC.GTileContainer;

namespace WEB_CLIENT_CC.MediaManager
{
    /// <summary>
    /// Holds one recording at a time. InitAviFile must run before any frame write, and CloseAviFile
    /// ends the recording by clearing m_bRec, after which the write methods return at once until
    /// InitAviFile is called again.
    /// </summary>
    public class CAviSave
    {
        /// <summary>
        /// Receives a lifecycle code and an optional argument: the elapsed play_time for
        /// TIME_RECORD, or an exception message when a write fails.
        /// </summary>
        public delegate void AviSaveEventHandler(object sender, AVISAVE_EVENT cmd, object arg);
        /// <summary>
        /// The flag is false while the recorder is still waiting for its first accepted video frame
        /// and true for each frame after that.
        /// </summary>
        public delegate void IframeInputEventHandler(object sender, bool IsInput);

        private const bool IsAudioToPCM = true;

        /// <summary>
        /// Backing delegate for AviSaveEvent; it is read directly wherever an event is raised.
        /// </summary>
        private AviSaveEventHandler dr;
        /// <summary>
        /// Backing delegate for IframeInput.
        /// </summary>
        private IframeInputEventHandler ds;
        /// <summary>
        /// Set by InitAviFile to the file name with its last three characters replaced by "idx";
        /// the index itself is kept in the MemoryStream idx_fp.
        /// </summary>
        private string idxfile;

        /// <summary>
        /// Shared state of the current recording: both output streams, the header structures
        /// rewritten at close, the frame counters and play_time.
        /// </summary>
        public sAviInfo m_AviInfo;                      //avi file structure info
        protected int m_nMID;                            //manager id
        protected uint m_videocodectype;                 //video codec type for avi save
        protected uint m_audiocodectype;                 //audio codec type for avi save
        protected int m_bAviFileHeaderOnly;              //0 is no 
        /// <summary>
        /// Stays true until WriteVideoFrame accepts a starting frame. While it is true, audio
        /// frames are dropped, and CloseAviFile uses it to decide whether the headers need
        /// rewriting.
        /// </summary>
        protected bool m_bIsFirstFrame;                   //check first progressive frame flag
        protected int m_nWidth;                          //first progressive frame width
        protected int m_nHeight;                         //first progressive frame height
        /// <summary>
        /// Keeps the largest rec_time_high seen across video frames.
        /// </summary>
        protected int m_FrameTime;     //frame time
        /// <summary>
        /// Used only as the write index into the five-slot PreFrameTimestamp ring and kept modulo
        /// 5; it does not count written frames.
        /// </summary>
        public int FrameCount;
        /// <summary>
        /// Set to the latest timestamp whose difference was added to play_time.
        /// </summary>
        public uint FirstFrameTimestamp;
        /// <summary>
        /// Second value passed in with the previous frame; a jump of more than 5 from it stops the
        /// next interval from counting toward play_time.
        /// </summary>
        public int PreTime;
        /// <summary>
        /// Ring of the last five video timestamps. It is used to find the previous timestamp and,
        /// when an interval looks implausible, the smallest recent gap between frames.
        /// </summary>
        public uint[] PreFrameTimestamp = new uint[5];
        /// <summary>
        /// Last G726AudioInfo value seen on a G726Long frame; the decoder is reconfigured whenever
        /// a new non-zero value differs from it.
        /// </summary>
        long _oldG726AudioInfo = 0;
        /// <summary>
        /// Dispatcher passed in by InitAviFile. Streams are closed and some events are raised
        /// through it when the caller is on another thread.
        /// </summary>
        private System.Windows.Threading.Dispatcher _UIDispatcher;
        /// <summary>
        /// True between a successful InitAviFile and the first close. Every write checks it under
        /// _writeLock.
        /// </summary>
        private bool m_bRec;
        /// <summary>
        /// Serializes frame writes and CloseAviFile so chunks and index entries stay in the same
        /// order. The write methods call CloseAviFile while holding it, which works because C# lock
        /// is re-entrant on the same thread.
        /// </summary>
        private object _writeLock = new object();
        /// <summary>
        /// Subscribing and unsubscribing use a compare-and-swap loop: the combined delegate is
        /// stored only if dr still holds the value read at the start, otherwise the loop retries.
        /// This keeps concurrent add and remove calls from overwriting each other.
        /// </summary>
        public event AviSaveEventHandler AviSaveEvent
        {
            add
            {
                AviSaveEventHandler aviSaveEventHandler = this.dr;
                AviSaveEventHandler aviSaveEventHandler2;
                do
                {
                    aviSaveEventHandler2 = aviSaveEventHandler;
                    AviSaveEventHandler value2 = (AviSaveEventHandler)Delegate.Combine(aviSaveEventHandler2, value);
                    // CompareExchange returns the value dr had before the call; when it differs
                    // from aviSaveEventHandler2, another thread changed dr in between, so the loop
                    // runs again with the newer delegate.
                    aviSaveEventHandler = System.Threading.Interlocked.CompareExchange<AviSaveEventHandler>(ref this.dr, value2, aviSaveEventHandler2);
                }
                while (aviSaveEventHandler != aviSaveEventHandler2);
            }
            remove
            {
                AviSaveEventHandler aviSaveEventHandler = this.dr;
                AviSaveEventHandler aviSaveEventHandler2;
                do
                {
                    aviSaveEventHandler2 = aviSaveEventHandler;
                    AviSaveEventHandler value2 = (AviSaveEventHandler)Delegate.Remove(aviSaveEventHandler2, value);
                    aviSaveEventHandler = System.Threading.Interlocked.CompareExchange<AviSaveEventHandler>(ref this.dr, value2, aviSaveEventHandler2);
                }
                while (aviSaveEventHandler != aviSaveEventHandler2);
            }
        }
        /// <summary>
        /// Uses the same lock-free retry loop as AviSaveEvent, on the ds field.
        /// </summary>
        public event IframeInputEventHandler IframeInput
        {
            add
            {
                IframeInputEventHandler iframeInputEventHandler = this.ds;
                IframeInputEventHandler iframeInputEventHandler2;
                do
                {
                    iframeInputEventHandler2 = iframeInputEventHandler;
                    IframeInputEventHandler value2 = (IframeInputEventHandler)Delegate.Combine(iframeInputEventHandler2, value);
                    iframeInputEventHandler = System.Threading.Interlocked.CompareExchange<IframeInputEventHandler>(ref this.ds, value2, iframeInputEventHandler2);
                }
                while (iframeInputEventHandler != iframeInputEventHandler2);
            }
            remove
            {
                IframeInputEventHandler iframeInputEventHandler = this.ds;
                IframeInputEventHandler iframeInputEventHandler2;
                do
                {
                    iframeInputEventHandler2 = iframeInputEventHandler;
                    IframeInputEventHandler value2 = (IframeInputEventHandler)Delegate.Remove(iframeInputEventHandler2, value);
                    iframeInputEventHandler = System.Threading.Interlocked.CompareExchange<IframeInputEventHandler>(ref this.ds, value2, iframeInputEventHandler2);
                }
                while (iframeInputEventHandler != iframeInputEventHandler2);
            }
        }

        #region function

        #region avi header write function

        /// <summary>
        /// Packs four characters into a little-endian FOURCC code using only the low byte of each.
        /// For example 'a','v','i','h' gives 0x68697661, so 'a' becomes the first byte in the file.
        /// </summary>
        public uint MAKEFOURCC(char ch0, char ch1, char ch2, char ch3)
        {
            return (uint)((byte)ch0 | (byte)ch1 << 8 | (byte)ch2 << 16 | (byte)ch3 << 24);
        }

        /// <summary>
        /// Rounds up to the next multiple of 4. For example 1001 becomes 1004 and 1004 stays 1004,
        /// which keeps each video chunk's data 4-byte aligned.
        /// </summary>
        public static int LENGTH_ALIGN_4_BYTE(int x)
        {
            return (x + 3) & ~3;
        }


        /// <summary>
        /// Only sets first-frame state and clears the stream references; nothing can be written
        /// until InitAviFile assigns the streams.
        /// </summary>
        public CAviSave()
        {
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
        /// Writes the 4-byte integer in machine byte order, which matches the little-endian layout
        /// AVI expects on little-endian hosts.
        /// </summary>
        public void write_int(Stream fp, int Value)
        {
            byte[] arrByte = new byte[4];

            // GetBytes returns a new array, so the buffer allocated above is replaced.
            arrByte = BitConverter.GetBytes(Value);

            fp.Write(arrByte, 0, arrByte.Length);
        }

        public void write_short(Stream fp, short Value)
        {
            byte[] arrByte = new byte[2];

            arrByte = BitConverter.GetBytes(Value);

            fp.Write(arrByte, 0, arrByte.Length);
        }

        /// <summary>
        /// Writes a four-character chunk ID as four single bytes. The string must have at least
        /// four characters, or the indexing below throws IndexOutOfRangeException.
        /// </summary>
        public void write_fourcc(Stream fp, string fourcc)
        {
            byte[] InputByte, OutputByte = new byte[4];
            UnicodeEncoding uencoding = new UnicodeEncoding();

            // UTF-16 little-endian puts each ASCII character's byte at an even index followed by a
            // zero byte. For example "RIFF" becomes R,0,I,0,F,0,F,0, so indices 0, 2, 4 and 6 hold
            // the four characters.
            InputByte = uencoding.GetBytes(fourcc);

            OutputByte[0] = InputByte[0];
            OutputByte[1] = InputByte[2];
            OutputByte[2] = InputByte[4];
            OutputByte[3] = InputByte[6];

            fp.Write(OutputByte, 0, OutputByte.Length);
        }

        /// <summary>
        /// Adds the gap between this video timestamp and the previous one to play_time, unless the
        /// gap is too large, and returns a skip count derived from the frame interval. A non-zero
        /// ClearFlag resets the ring instead and returns 0. Worked example: after a first timestamp
        /// of 1000, a frame at 1033 adds 33 to play_time and the interval gives a skip count of 0.
        /// </summary>
        public int CheckSkipFrameCount(uint FrameTimestamp, int CurrentTime, int ClearFlag)
        {
            uint TimestampDiff = 0, TempFrameCount=0;
            int j;
            int nSkipCount = 0;
            float fFrameDivide = 30;
            if (ClearFlag == 0)
            {
                // Warm-up: while slots 1 to 4 are still equal, there is no usable previous
                // timestamp, so nothing is added to play_time. The branch then also falls through
                // to the recording step at the end, so the first timestamp fills two consecutive
                // slots: starting from zeros with t=1000, slots 0 and 1 both hold 1000, FrameCount
                // becomes 2, and the next call leaves warm-up.
                if (PreFrameTimestamp[1] == PreFrameTimestamp[2] && PreFrameTimestamp[2] == PreFrameTimestamp[3] && PreFrameTimestamp[3] == PreFrameTimestamp[4])
                {
                    PreFrameTimestamp[FrameCount % 5] = FrameTimestamp;
                    PreTime = CurrentTime;
                    FrameCount = (FrameCount + 1) % 5;
                }
                else
                {
                    // (FrameCount + 4) % 5 is the slot written last, i.e. the previous frame's
                    // timestamp.
                    TempFrameCount = PreFrameTimestamp[(FrameCount + 4) % 5];
                    if (FrameTimestamp > TempFrameCount)
                    {
                        // A gap over 5000 timestamp units, or more than 5 units of CurrentTime
                        // since the last call, is treated as a discontinuity. The timestamp is
                        // stored and the method returns 0 without adding anything to play_time.
                        if (FrameTimestamp - TempFrameCount > 5000 || CurrentTime - PreTime > 5)
                        {
                            nSkipCount = 0;
                            PreFrameTimestamp[FrameCount % 5] = FrameTimestamp;
                            PreTime = CurrentTime;
                            FrameCount = (FrameCount + 1) % 5;
                            return nSkipCount;
                        }
                        // Only intervals that pass the check above accumulate into play_time,
                        // which ModifyAviHeader later converts to rates and lengths.
                        m_AviInfo.play_time += FrameTimestamp - TempFrameCount;
                        FirstFrameTimestamp = FrameTimestamp;
                        PreTime = CurrentTime;
                        fFrameDivide = (float)(FrameTimestamp - TempFrameCount);
                    }
                    else
                    {
                        // A timestamp that is not larger is treated as a 32-bit wraparound. For
                        // example, previous 4294967290 and new 10 give 4294967295 - 4294967290 +
                        // 10 = 15. An equal timestamp gives uint.MaxValue, so it fails the 5000
                        // check and is not counted.
                        TimestampDiff = uint.MaxValue - TempFrameCount + FrameTimestamp;
                        if (TimestampDiff > 5000 || CurrentTime - PreTime > 5)
                        {
                            nSkipCount = 0;
                            PreFrameTimestamp[FrameCount % 5] = FrameTimestamp;
                            FrameCount = (FrameCount + 1) % 5;
                            PreTime = CurrentTime;
                            return nSkipCount;
                        }
                        m_AviInfo.play_time += TimestampDiff;
                        FirstFrameTimestamp = FrameTimestamp;
                        PreTime = CurrentTime;
                        fFrameDivide = (float)TimestampDiff;
                    }
                }

                // Common recording step: stores this timestamp in the current slot and advances
                // the ring index modulo 5.
                PreFrameTimestamp[FrameCount % 5] = FrameTimestamp;
                FrameCount = (FrameCount + 1) % 5;
                // An interval above 2000 or of zero is not trusted as a frame period, so the
                // smallest positive gap between neighbouring slots that is below it is used
                // instead. For example, a 2500 gap with slots 1000,1033,1066,... falls back to 33.
                if (fFrameDivide > 2000 || fFrameDivide == 0)
                {
                    // Slots are compared in array order rather than time order, so the pair that
                    // spans the ring's write position can give a negative difference, which the >
                    // test skips.
                    for (j = 0; j < 4;j++)
                    {
                        if (PreFrameTimestamp[j + 1] > PreFrameTimestamp[j])
                        {
                            if (PreFrameTimestamp[j + 1] - PreFrameTimestamp[j] < fFrameDivide)
                            {
                                fFrameDivide = PreFrameTimestamp[j + 1] - PreFrameTimestamp[j];
                            }
                        }
                    }
                }
                // Converts the interval into a rounded-up frames-per-unit value and the skip count
                // below into (30 / fps) - 1. For example, 33 gives 1000/33 + 0.99 = 31.29 and a
                // count of 0; 100 gives 10.99 and a count of 1; 2500 gives 1.39 and a count of 20.
                if (fFrameDivide != 0)
                {
                    fFrameDivide = 1000/fFrameDivide + 0.99f;
                }
                else
                {
                    fFrameDivide = 30;

                }
                // 1프레임 미만이면 29, 그외에는 30/프레임수 -1
                nSkipCount = (int)((fFrameDivide < 1) ? 29 : 30 / fFrameDivide - 1);
            }
            else
            {
                // Reset path: clears the ring, its index and FirstFrameTimestamp, and returns 0
                // without touching play_time.
                PreFrameTimestamp[0] = 0;
                PreFrameTimestamp[1] = 0;
                PreFrameTimestamp[2] = 0;
                PreFrameTimestamp[3] = 0;
                PreFrameTimestamp[4] = 0;
                FrameCount = 0;
                FirstFrameTimestamp = 0;
            }
            return nSkipCount;
        }


        /// <summary>
        /// Fills the codec-dependent parts of the video and audio stream headers from
        /// m_videocodectype and m_audiocodectype. It must run after InitVideoStream and
        /// InitAudioStream, which reset these fields.
        /// </summary>
        private void UpdateVideoCodecInfo()
        {
            // Only H.264 and MJPEG set a handler and compression code; any other video codec keeps
            // the zero values from InitVideoStream.
            if (m_videocodectype == (uint)VIDEO_CODEC._Enc_Frm_Type_H264)
            {
                m_AviInfo.video_sh.fccHandler = MAKEFOURCC('h', '2', '6', '4');
                m_AviInfo.vh.biCompression = MAKEFOURCC('H', '2', '6', '4');
            }
            else if (m_videocodectype == (uint)VIDEO_CODEC._Enc_Frm_Type_MJPG)
            {
                m_AviInfo.video_sh.fccHandler = MAKEFOURCC('M', 'J', 'P', 'G');
                m_AviInfo.vh.biCompression = MAKEFOURCC('M', 'J', 'P', 'G');
            }

            // The branches below each set the format tag, block alignment, scale and rate for one
            // source audio codec. Those fields then pass to the PCM settings that follow the last
            // branch.
            if (m_audiocodectype == (uint)AUDIO_CODEC.G726Cir160Audio_Codec.ADec_G726Cir160)
            {
                m_AviInfo.audio_codec = (uint)AUDIO_CODEC.G726Cir160Audio_Codec.ADec_G726Cir160;
                m_AviInfo.audio_sh.fccHandler = MAKEFOURCC('G', '7', '2', '6');
                m_AviInfo.ah.wFormatTag = 0x45;
                m_AviInfo.ah.nBlockAlign = 320;
                m_AviInfo.ah.cbSize = 0;
                m_AviInfo.audio_sh.dwScale = 320;
                m_AviInfo.audio_sh.dwRate = 4000;
            }
            else if (m_audiocodectype == (uint)AUDIO_CODEC.MULAWG711Audio_Codec.ADec_G711MuLaw)
            {
                m_AviInfo.audio_codec = (uint)AUDIO_CODEC.MULAWG711Audio_Codec.ADec_G711MuLaw;
                m_AviInfo.audio_sh.fccHandler = MAKEFOURCC('G', '7', '1', '1');
                m_AviInfo.audio_sh.dwScale = 2052;
                m_AviInfo.audio_sh.dwRate = 4096;
                m_AviInfo.audio_sh.dwSampleSize = 1;

                // pcb_data carries the 2 extra format bytes that WriteAudioStream appends only
                // when ah.cbSize is non-zero. InitAudioStream set it to null, so a fresh array is
                // made here.
                if (m_AviInfo.pcb_data == null)
                {
                    m_AviInfo.pcb_data = new byte[2];
                }
                m_AviInfo.pcb_data[0] = 0x10;
                m_AviInfo.pcb_data[1] = 0x01;

                m_AviInfo.ah.wFormatTag = 7;
                m_AviInfo.ah.nChannels = 1;
                m_AviInfo.ah.nSamplesPerSec = 8000;
                m_AviInfo.ah.nAvgBytesPerSec = 8000;
                m_AviInfo.ah.nBlockAlign = 1;
                m_AviInfo.ah.wBitsPerSample = 8;
                m_AviInfo.ah.cbSize = 0;

            }
            else if (m_audiocodectype == (uint)AUDIO_CODEC.G723Audio_Codec.ADec_G723)
            {
                m_AviInfo.audio_codec = (uint)AUDIO_CODEC.G723Audio_Codec.ADec_G723;
                m_AviInfo.audio_sh.fccHandler = MAKEFOURCC('G', '7', '2', '3');
                m_AviInfo.ah.wFormatTag = 0x14;
                m_AviInfo.ah.nBlockAlign = 1200;
                m_AviInfo.ah.cbSize = 0;
                m_AviInfo.audio_sh.dwScale = 120000;
                m_AviInfo.audio_sh.dwRate = 600000;
            }
            else if (m_audiocodectype == (uint)AUDIO_CODEC.ADPCM_IMAAudio_Codec.ADec_ADPCM_IMA)
            {
                m_AviInfo.audio_codec = (uint)AUDIO_CODEC.ADPCM_IMAAudio_Codec.ADec_ADPCM_IMA;
                m_AviInfo.audio_sh.fccHandler = MAKEFOURCC('\0', '\0', '\0', '\0');
                m_AviInfo.audio_sh.dwScale = 128;
                m_AviInfo.audio_sh.dwRate = 2000;
                m_AviInfo.audio_sh.dwSampleSize = 256;

                m_AviInfo.ah.wFormatTag = 0x011;
                m_AviInfo.ah.nChannels = 1;
                m_AviInfo.ah.nSamplesPerSec = 8000;
                m_AviInfo.ah.nAvgBytesPerSec = 3965;
                m_AviInfo.ah.nBlockAlign = 256;
                m_AviInfo.ah.wBitsPerSample = 4;
                m_AviInfo.ah.cbSize = 2;
                if (m_AviInfo.pcb_data == null)
                {
                    m_AviInfo.pcb_data = new byte[2];
                }
                m_AviInfo.pcb_data[0] = 0xF9;
                m_AviInfo.pcb_data[1] = 0x01;
            }

            // Runs after whichever branch matched and sets the audio stream to 16-bit mono PCM at
            // 8000 Hz (16000 bytes per second, 2-byte blocks), with cbSize 0. This matches
            // WriteAudioFrame, which decodes every codec it handles to PCM before writing.
            m_AviInfo.audio_codec = (uint)AUDIO_CODEC.PCMAudio_Codec.ADec_PCM;
            m_AviInfo.audio_sh.fccHandler = 1;
            m_AviInfo.audio_sh.dwScale = 2052;
            m_AviInfo.audio_sh.dwRate = 4096;
            m_AviInfo.audio_sh.dwSampleSize = 2;

            if (m_AviInfo.pcb_data == null)
            {
                m_AviInfo.pcb_data = new byte[2];
            }
            m_AviInfo.pcb_data[0] = 0x10;
            m_AviInfo.pcb_data[1] = 0x01;

            // Writing cbSize as 0 makes WriteAudioStream take the plain 18-byte format path, so
            // pcb_data is not written to the file.
            m_AviInfo.ah.wFormatTag = 0x01;
            m_AviInfo.ah.nChannels = 1;
            m_AviInfo.ah.nSamplesPerSec = 8000;
            m_AviInfo.ah.nAvgBytesPerSec = 16000;
            m_AviInfo.ah.nBlockAlign = 2;
            m_AviInfo.ah.wBitsPerSample = 16;
            m_AviInfo.ah.cbSize = 0;
        }

        /// <summary>
        /// Takes height before width. It copies the first accepted frame's size into the main
        /// header, the video and text frame rectangles, and the bitmap header. Rectangle fields are
        /// cast to short, so the size must fit in 16 bits.
        /// </summary>
        public void UpdateVideoInfo(int h, int w)
        {
            m_AviInfo.avih.dwWidth = (uint)w;
            m_AviInfo.avih.dwHeight = (uint)h;

            m_AviInfo.video_sh.rcFrame.right = (short)w;
            m_AviInfo.video_sh.rcFrame.bottom = (short)h;

            m_AviInfo.txt_sh.rcFrame.right = (short)w;
            m_AviInfo.txt_sh.rcFrame.bottom = (short)h;

            m_AviInfo.vh.biWidth = w;
            m_AviInfo.vh.biHeight = h;
            // Size of one uncompressed 24-bit frame. For example 640 x 480 gives 921600.
            m_AviInfo.vh.biSizeImage = (uint)(3 * w*h);
        }

        /// <summary>
        /// Fills the 'avih' chunk with placeholders. Frame timing, total frames, byte rate and
        /// dimensions are filled in later by UpdateVideoInfo and ModifyAviHeader.
        /// </summary>
        public int InitAviMainHeader()
        {
            //info "avih"
            m_AviInfo.avih.fcc = MAKEFOURCC('a', 'v', 'i', 'h');
            // cb is the chunk's payload size. The 8-byte FOURCC and size plus 56 bytes give the 64
            // bytes that WriteAviMainHeader copies.
            m_AviInfo.avih.cb = 56;
            m_AviInfo.avih.dwMicroSecPerFrame = 0;
            m_AviInfo.avih.dwMaxBytesPerSec = 0;
            m_AviInfo.avih.dwPaddingGranularity = 0;
            m_AviInfo.avih.dwFlags = avilibe_h.AVIF_ISINTERLEAVED | avilibe_h.AVIF_HASINDEX;
            m_AviInfo.avih.dwTotalFrames = 0;
            m_AviInfo.avih.dwInitialFrames = 0;
            // video, audio, DVR DATA , 3개로 만드는데...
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
        /// Sets up the video 'strh' and its 40-byte bitmap 'strf'. Scale, rate, length and frame
        /// size stay zero until UpdateVideoInfo and ModifyAviHeader set them.
        /// </summary>
        public int InitVideoStream()
        {
            //info "strh"
            m_AviInfo.video_sh.fcc = MAKEFOURCC('s', 't', 'r', 'h');
            m_AviInfo.video_sh.cb = 56;
            m_AviInfo.video_sh.fccType = MAKEFOURCC('v', 'i', 'd', 's');

            m_AviInfo.video_sh.dwFlags = 0;
            m_AviInfo.video_sh.wPriority = 1;
            m_AviInfo.video_sh.wLanguage = 0;
            m_AviInfo.video_sh.dwInitialFrames = 0;
            // dwRate / dwScale is the frame rate; both are set from play_time and v_frame_count
            // when the file is closed.
            m_AviInfo.video_sh.dwScale = 0;
            m_AviInfo.video_sh.dwRate = 0;
            m_AviInfo.video_sh.dwStart = 0;
            m_AviInfo.video_sh.dwLength = 0;
            m_AviInfo.video_sh.dwSuggestedBufferSize = 0;
            m_AviInfo.video_sh.dwQuality = 10000;
            m_AviInfo.video_sh.dwSampleSize = 0;
            m_AviInfo.video_sh.rcFrame.left = 0;
            m_AviInfo.video_sh.rcFrame.top = 0;
            m_AviInfo.video_sh.rcFrame.right = 0;
            m_AviInfo.video_sh.rcFrame.bottom = 0;
            //strf
            m_AviInfo.vh.biSize = 40;
            m_AviInfo.vh.biWidth = 0;
            m_AviInfo.vh.biHeight = 0;
            m_AviInfo.vh.biPlanes = 1;
            m_AviInfo.vh.biBitCount = 24;
            m_AviInfo.vh.biSizeImage = 0;
            m_AviInfo.vh.biXPelsPerMeter = 0;
            m_AviInfo.vh.biYPelsPerMeter = 0;
            m_AviInfo.vh.biClrUsed = 0;
            m_AviInfo.vh.biClrImportant = 0;
            return 1;
        }

        /// <summary>
        /// Sets up the text stream that carries one timestamp chunk per video frame; its scale,
        /// rate and length are filled in at close from play_time and t_frame_count.
        /// </summary>
        public int InitTxtStream()
        {

            //info "strh"
            m_AviInfo.txt_sh.fcc = MAKEFOURCC('s', 't', 'r', 'h');
            m_AviInfo.txt_sh.cb = 56;
            m_AviInfo.txt_sh.fccType = MAKEFOURCC('t', 'x', 't', 's');
            m_AviInfo.txt_sh.fccHandler = MAKEFOURCC('d', 'r', 'a', 'w');

            m_AviInfo.txt_sh.dwFlags = 0;
            m_AviInfo.txt_sh.wPriority = 0;
            m_AviInfo.txt_sh.wLanguage = 0;
            m_AviInfo.txt_sh.dwInitialFrames = 0;
            m_AviInfo.txt_sh.dwScale = 0;
            m_AviInfo.txt_sh.dwRate = 0;
            m_AviInfo.txt_sh.dwStart = 0;
            m_AviInfo.txt_sh.dwLength = 0;
            m_AviInfo.txt_sh.dwSuggestedBufferSize = 32;
            m_AviInfo.txt_sh.dwQuality = 10000;
            m_AviInfo.txt_sh.dwSampleSize = 0;
            m_AviInfo.txt_sh.rcFrame.left = 0;
            // The text rectangle starts 200 units down; its right and bottom edges are later set
            // to the frame size by UpdateVideoInfo.
            m_AviInfo.txt_sh.rcFrame.top = 200;
            m_AviInfo.txt_sh.rcFrame.right = 0;
            m_AviInfo.txt_sh.rcFrame.bottom = 0;
            //strf
            m_AviInfo.th.DataSize = 4;
            return 1;
        }

        /// <summary>
        /// Resets the audio stream header to defaults before UpdateVideoCodecInfo applies
        /// codec-specific values; clearing pcb_data and cbSize here drops any extra format bytes
        /// from a previous recording.
        /// </summary>
        public int InitAudioStream()
        {
            //info "strh"
            m_AviInfo.audio_sh.fcc = MAKEFOURCC('s', 't', 'r', 'h');
            m_AviInfo.audio_sh.cb = 56;
            m_AviInfo.audio_sh.fccType = MAKEFOURCC('a', 'u', 'd', 's');

            m_AviInfo.pcb_data = null;
            m_AviInfo.ah.cbSize = 0;
            m_AviInfo.audio_sh.fccHandler = MAKEFOURCC('\0', '\0', '\0', '\0');
            m_AviInfo.audio_sh.dwFlags = 0;
            m_AviInfo.audio_sh.wPriority = 0;
            m_AviInfo.audio_sh.wLanguage = 0;
            m_AviInfo.audio_sh.dwInitialFrames = 0;
            m_AviInfo.audio_sh.dwStart = 0;
            // Placeholder length; ModifyAviHeader replaces it with 8000 times the whole seconds of
            // play_time.
            m_AviInfo.audio_sh.dwLength = 26880;

            m_AviInfo.audio_sh.dwSuggestedBufferSize = 0x8000;

            m_AviInfo.audio_sh.dwQuality = 0;
            m_AviInfo.audio_sh.dwSampleSize = 1;
            m_AviInfo.audio_sh.rcFrame.left = 0;
            m_AviInfo.audio_sh.rcFrame.top = 0;
            m_AviInfo.audio_sh.rcFrame.right = 0;
            m_AviInfo.audio_sh.rcFrame.bottom = 0;
            //strf
            m_AviInfo.ah.nChannels = 1;
            m_AviInfo.ah.nSamplesPerSec = 8000;
            m_AviInfo.ah.nAvgBytesPerSec = 8000;
            m_AviInfo.ah.wBitsPerSample = 8;

            return 1;
        }
        #endregion

        /// <summary>
        /// Writes the RIFF header and the start of the 'hdrl' list at position 0. FileSize is set
        /// by ModifyAviHeader before this call. The hdrl size written here is the previous JunkPos
        /// and is patched by InsertJunkHeader once the real header length is known.
        /// </summary>
        public int WriteAviMainHeader()
        {
            write_fourcc(m_AviInfo.avi_fp, "RIFF");
            // RIFF size excludes the 8 bytes of "RIFF" and the size field itself, hence file
            // length - 8 in ModifyAviHeader.
            write_int(m_AviInfo.avi_fp, m_AviInfo.FileSize);
            write_fourcc(m_AviInfo.avi_fp, "AVI ");
            write_fourcc(m_AviInfo.avi_fp, "LIST");
            // Sits at file offset 16 (RIFF 4 + size 4 + "AVI " 4 + "LIST" 4), which is the offset
            // InsertJunkHeader seeks back to.
            write_int(m_AviInfo.avi_fp, m_AviInfo.JunkPos);
            write_fourcc(m_AviInfo.avi_fp, "hdrl");
            // 64 bytes: the avih FOURCC and size (8) plus its 56-byte payload.
            m_AviInfo.avi_fp.Write(m_AviInfo.avih.GetByte(), 0, 64);
            return 1;
        }

        //------------------------------------------------------------------------------
        //  서브 함수 : Avi 파일에 Video 스트림의 헤더를 쓴다.
        //------------------------------------------------------------------------------
        public int WriteVideoStream()
        {
            // List size 116 = "strl" 4 + strh 64 + "strf" 4 + size 4 + bitmap header 40.
            write_fourcc(m_AviInfo.avi_fp, "LIST");
            write_int(m_AviInfo.avi_fp, 116);
            write_fourcc(m_AviInfo.avi_fp, "strl");
            m_AviInfo.avi_fp.Write(m_AviInfo.video_sh.GetByte(), 0, 64);
            write_fourcc(m_AviInfo.avi_fp, "strf");
            write_int(m_AviInfo.avi_fp, 40);
            m_AviInfo.avi_fp.Write(m_AviInfo.vh.GetByte(), 0, 40);
            return 1;
        }

        //------------------------------------------------------------------------------
        //  서브 함수 : Avi 파일에 Audio 스트림의 헤더를 쓴다.
        //------------------------------------------------------------------------------
        public int WriteAudioStream()
        {
            // List size 0x5e = 94 = "strl" 4 + strh 64 + "strf" 4 + size 4 + 18-byte audio format;
            // extra format bytes from cbSize are added to both the list and 'strf' sizes.
            write_fourcc(m_AviInfo.avi_fp, "LIST");
            if (m_AviInfo.ah.cbSize != 0)
            {
                // This path writes exactly 2 bytes of pcb_data, matching the cbSize of 2 and the
                // 2-byte arrays set in UpdateVideoCodecInfo.
                write_int(m_AviInfo.avi_fp, 0x5e + m_AviInfo.ah.cbSize);
                write_fourcc(m_AviInfo.avi_fp, "strl");
                m_AviInfo.avi_fp.Write(m_AviInfo.audio_sh.GetByte(), 0, 64);
                write_fourcc(m_AviInfo.avi_fp, "strf");
                write_int(m_AviInfo.avi_fp, 0x12 + m_AviInfo.ah.cbSize);
                m_AviInfo.avi_fp.Write(m_AviInfo.ah.GetByte(), 0, 18);
                m_AviInfo.avi_fp.Write(m_AviInfo.pcb_data, 0, 2);
            }
            else
            {
                write_int(m_AviInfo.avi_fp, 0x5e);
                write_fourcc(m_AviInfo.avi_fp, "strl");
                m_AviInfo.avi_fp.Write(m_AviInfo.audio_sh.GetByte(), 0, 64);
                write_fourcc(m_AviInfo.avi_fp, "strf");
                write_int(m_AviInfo.avi_fp, 0x12);
                m_AviInfo.avi_fp.Write(m_AviInfo.ah.GetByte(), 0, 18);
            }
            return 1;
        }

        /// <summary>
        /// Reserves the header area with MOVI_START_POS zero bytes from the stream's current
        /// position. Chunk offsets and the header rewrite in ModifyAviHeader assume the area starts
        /// at position 0, so the stream passed to InitAviFile must be at its start.
        /// </summary>
        public int WriteTempHeader()
        {
            int i;
            // Without this reservation, the first frame chunks would start where the headers must
            // later be rewritten.
            for (i = 0; i < AVISAVE_DEFINE.MOVI_START_POS; i++)
                m_AviInfo.avi_fp.WriteByte(0);

            return 1;
        }

        /// <summary>
        /// Called right after the stream headers are rewritten. It pads with a JUNK chunk so that
        /// the "LIST", size and "movi" that follow end exactly at MOVI_START_POS, where the first
        /// frame chunk was written. It then patches the hdrl list size.
        /// </summary>
        public int InsertJunkHeader()
        {
            int nGap;
            int nCurPos;
            int i;

            // Example with audio present: 12 (RIFF/AVI) + 8 (LIST, size) + 4 (hdrl) + 64 (avih) +
            // 124 (video) + 88 (text) + 102 (audio) puts the position at 402, so the gap is
            // MOVI_START_POS - 422.
            nCurPos = (int)m_AviInfo.avi_fp.Position;
            // Junk 헤더의 데이터 크기는 전체 영역 - 현재 쓰여진 영역 - JunkFourCC(4Byte) - Junk DataSize(4Byte)
            nGap = AVISAVE_DEFINE.MOVI_START_POS - 12 - nCurPos - 8;

            // The hdrl list content runs from offset 20 (after "LIST" and its size) up to this
            // JUNK chunk. With the position at 402, JunkPos is 382.
            m_AviInfo.JunkPos = (int)m_AviInfo.avi_fp.Position - 20;

            write_fourcc(m_AviInfo.avi_fp, "JUNK");
            write_int(m_AviInfo.avi_fp, nGap);
            // After these zeros the position is MOVI_START_POS - 12, which leaves exactly room for
            // the 12 bytes of the movi list header.
            for (i = 0; i < nGap; i++)
                m_AviInfo.avi_fp.WriteByte(0);

            // The movi list size comes from DataEndPos, which CloseAviFile sets before the idx1
            // chunk is appended.
            write_fourcc(m_AviInfo.avi_fp, "LIST");
            // Example: if the last frame chunk ended at MOVI_START_POS + 5000, DataEndPos is 5004,
            // counting the "movi" FOURCC plus all chunk bytes.
            write_int(m_AviInfo.avi_fp, m_AviInfo.DataEndPos);

            write_fourcc(m_AviInfo.avi_fp, "movi");

            // Seeks back to the hdrl LIST size field at offset 16 and writes the real header
            // length. This leaves the stream positioned at 20, not at the end of the file.
            m_AviInfo.avi_fp.Position = 16;
            write_int(m_AviInfo.avi_fp, m_AviInfo.JunkPos);


            return 1;
        }

        /// <summary>
        /// Writes the text stream's 'strl': list size 0x50 = 80 = "strl" 4 + strh 64 + "strf" 4 +
        /// size 4 + 4 format bytes.
        /// </summary>
        public int WriteTextStream()
        {
            write_fourcc(m_AviInfo.avi_fp, "LIST");
            write_int(m_AviInfo.avi_fp, 0x50);
            write_fourcc(m_AviInfo.avi_fp, "strl");
            m_AviInfo.avi_fp.Write(m_AviInfo.txt_sh.GetByte(), 0, 64);
            write_fourcc(m_AviInfo.avi_fp, "strf");
            write_int(m_AviInfo.avi_fp, 4);
            m_AviInfo.avi_fp.Write(m_AviInfo.th.GetByte(), 0, 4);
            return 1;
        }

        /// <summary>
        /// Appends one 16-byte idx1 entry to the in-memory index: chunk ID, flags, offset and size.
        /// Callers pass flag 0x10, the AVI key-frame flag, for I-frames and audio.
        /// </summary>
        public int write_index(string dwChunkId, int dwKey, int dwOffset, int dwSize)
        {
            // Offsets given by callers are Position - MOVI_START_POS + 4, i.e. measured from the
            // "movi" FOURCC at MOVI_START_POS - 4, so the first chunk after it has offset 4.
            write_fourcc(m_AviInfo.idx_fp, dwChunkId);
            write_int(m_AviInfo.idx_fp, dwKey);
            write_int(m_AviInfo.idx_fp, dwOffset);
            write_int(m_AviInfo.idx_fp, dwSize);
            return 1;
        }
        #endregion

        /// <summary>
        /// Starts a recording on fs. It records the codecs and dispatcher, builds the header
        /// structures in order, reserves the header area, and zeroes the counters. On success it
        /// raises START_RECORD_OK and sets m_bRec; on any exception it raises START_RECORD_ERROR
        /// and m_bRec is left unchanged.
        /// </summary>
        public void InitAviFile(uint videocodec, uint audiocodec, string fileName, System.IO.Stream fs, System.Windows.Threading.Dispatcher UIDispatcher)
        {
            try
            {
                _UIDispatcher = UIDispatcher;
                m_videocodectype = videocodec;
                m_audiocodectype = audiocodec;
                m_nWidth = 0;
                m_nHeight = 0;

                m_bIsFirstFrame = true;
                m_FrameTime = 0;


                // The caller's stream receives all chunk data. CloseAviFile closes it, so the
                // caller should not close it while recording.
                m_AviInfo.avi_fp = fs;

                //idx.file 명은 오로지.
                //avi 떼고 idx가 붙어 정해 진다.
                idxfile = fileName.Substring(0, fileName.Length - 3);
                // For example "clip.avi" becomes "clip.idx". A name shorter than 3 characters
                // makes Substring throw, which ends in START_RECORD_ERROR.
                idxfile = idxfile + "idx";

                // The index is kept in memory and copied into the AVI file as the idx1 chunk at
                // close, so it grows by 16 bytes per chunk written.
                m_AviInfo.idx_fp = new MemoryStream();


                //---------------------------------------------------------
                //클래스 멤버 변수에 m_AviInfo 셋팅
                //MainHeader - Video/Audio CodecName - pb_data 등을 셋
                //---------------------------------------------------------
                InitAviMainHeader();
                InitVideoStream();
                InitTxtStream();
                InitAudioStream();
                // Must follow InitAudioStream and InitVideoStream, because those reset the fields
                // this call overrides.
                UpdateVideoCodecInfo();

                // Header 부분을 Temp로 Write 하지만.. 나중에 정보를 쓰려면 자리를 채워주지 않으면 나오지 않음.
                WriteTempHeader();

                // These counters and play_time drive all the rates and lengths that
                // ModifyAviHeader computes at close.
                m_AviInfo.t_frame_count = 0;
                m_AviInfo.v_frame_count = 0;
                m_AviInfo.a_frame_count = 0;
                m_AviInfo.play_time = 0;

                m_bAviFileHeaderOnly = 1;

                // The success event is raised before m_bRec is set, so handlers run while frame
                // writes still return at once.
                if (dr != null)
                {
                    dr(this, AVISAVE_EVENT.START_RECORD_OK, null);
                }
                m_bRec = true;
            }
            catch (Exception)
            {
                // Reached if any step above throws. The stream is neither closed nor reset here,
                // and m_bRec keeps its previous value.
                if (dr != null)
                {
                    dr(this, AVISAVE_EVENT.START_RECORD_ERROR, null);
                }
            }
        }

        /// <summary>
        /// Computes the final header values from the counters and rewrites every header from
        /// position 0. It returns 0 without rewriting anything if no video frame was counted. Must
        /// run after the idx1 chunk is appended, because FileSize is taken from the current end
        /// position.
        /// </summary>
        public int ModifyAviHeader()
        {
            Stream f;
            float a_time;
            uint v_time;

            f = m_AviInfo.avi_fp;

            // Only used as a non-zero test, so the audio 'strl' is written only if at least one
            // audio chunk exists; each audio frame adds 2 to a_frame_count.
            a_time = ((float)m_AviInfo.a_frame_count * 80.0000f);
            v_time = m_AviInfo.play_time;

            // Taken before the early return below, so FileSize is updated even when no headers are
            // rewritten.
            m_AviInfo.FileSize = (int)f.Position - 8;

            // 사용할 수 없는 프레임 레이트닷~~!
            if (m_AviInfo.v_frame_count <= 0) return 0;


            //avi header 수정

            m_AviInfo.avih.dwMicroSecPerFrame = m_AviInfo.play_time * 1000 / (m_AviInfo.v_frame_count);
            // Example: play_time 10000 and 300 video frames give 33333 microseconds per frame,
            // video dwScale 10 and dwRate 300, i.e. 30 frames per second. CloseAviFile raises
            // play_time to at least 1000 once a frame is accepted, which keeps this scale at 1 or
            // more.
            m_AviInfo.video_sh.dwScale = m_AviInfo.play_time / 1000;
            m_AviInfo.txt_sh.dwScale = m_AviInfo.play_time / 1000;

            if (m_AviInfo.a_frame_count > 0)
            {
                // Audio timing becomes 8000 samples per 1 scale unit, matching the 8000 Hz PCM
                // written by WriteAudioFrame.
                m_AviInfo.audio_sh.dwScale = 1;

            }

            m_AviInfo.avih.dwTotalFrames = m_AviInfo.v_frame_count;
            m_AviInfo.video_sh.dwRate = m_AviInfo.v_frame_count;
            m_AviInfo.txt_sh.dwRate = m_AviInfo.t_frame_count;
            m_AviInfo.audio_sh.dwRate = 8000;

            m_AviInfo.video_sh.dwLength = m_AviInfo.v_frame_count;
            m_AviInfo.txt_sh.dwLength = m_AviInfo.t_frame_count;
            // Uses whole seconds of play_time. For example, 10000 gives 8000 * 10 = 80000 samples.
            m_AviInfo.audio_sh.dwLength = m_AviInfo.audio_sh.dwRate * (m_AviInfo.play_time / 1000);

            // Width x height x frames per second. For example 640 x 480 x (300 / 10) = 9216000.
            // The division is by video dwScale, which is 0 only if play_time is under 1000.
            m_AviInfo.avih.dwMaxBytesPerSec = (m_AviInfo.avih.dwWidth * m_AviInfo.avih.dwHeight) * (m_AviInfo.video_sh.dwRate / m_AviInfo.video_sh.dwScale);

            // Rewrites the headers over the zero area reserved by WriteTempHeader; the order below
            // must match the stream numbers used in chunk IDs (00 video, 01 text, then audio).
            f.Position = 0;

            WriteAviMainHeader();
            WriteVideoStream();
            WriteTextStream();
            // When no audio chunk was written, the audio 'strl' is omitted and the JUNK chunk
            // below absorbs the extra space.
            if (a_time != 0) WriteAudioStream();
            // Must come last: it uses the current position to size the JUNK padding and then
            // patches the hdrl size at offset 16.
            InsertJunkHeader();

            return 1;
        }



        /// <summary>
        /// Ends the recording. Under _writeLock it appends the index, rewrites the headers if any
        /// frame was recorded, closes both streams, and raises an event matching the reason. If
        /// nothing is recording, it returns without raising any event, so a second close does
        /// nothing.
        /// </summary>
        public void CloseAviFile(AVISAVE_CLOSE closer)
        {
            int nRemainIndex;
            byte[] arrByte = new byte[16];

            //동기화 처리해서 다른곳을 호출보다 먼저 실행 되도록 한다.
            lock (_writeLock)
            {
                try
                {
                    // Also covers a close requested after a write failure has already scheduled
                    // m_bRec = false on the dispatcher.
                    if (!m_bRec)
                    {
                        return;
                    }
                    //---------------------------------------------------
                    //이제는 저장중이 아니니까
                    //m_bRec를 FALSE 로 바꿈
                    //---------------------------------------------------
                    m_bRec = false;

                    //---------------------------------------------------
                    //IDX 파일의 현재 WriteIndex()실행중 저장한 만큼.
                    //크기를 nRemainIndex 변수에 담는다.
                    //---------------------------------------------------
                    nRemainIndex = (int)m_AviInfo.idx_fp.Position;
                    // Measured before "idx1" is appended, so the movi list covers the "movi"
                    // FOURCC plus every frame chunk but not the index.
                    m_AviInfo.DataEndPos = (int)(m_AviInfo.avi_fp.Position - AVISAVE_DEFINE.MOVI_START_POS) + 4;
                    write_fourcc(m_AviInfo.avi_fp, "idx1");
                    // The idx1 size is the in-memory index length. For example, 3 entries give 48,
                    // and the loop below copies 16 bytes three times.
                    write_int(m_AviInfo.avi_fp, nRemainIndex);
                    m_AviInfo.idx_fp.Position = 0;
                    // Copies whole 16-byte entries; the index length is a multiple of 16 because
                    // write_index writes exactly four 4-byte values per entry.
                    while (nRemainIndex > 0)
                    {
                        m_AviInfo.idx_fp.Read(arrByte, 0, 16);
                        m_AviInfo.avi_fp.Write(arrByte, 0, 16);
                        nRemainIndex -= 16;
                    }


                    //---------------------------------------------------
                    //Frame이 있을 때만 header를 수정한다.
                    //---------------------------------------------------
                    if ((m_AviInfo.play_time > 0) ||
                        (m_bIsFirstFrame == false))
                    {
                        // A recording shorter than one second is stretched to 1000 so
                        // ModifyAviHeader gets a video scale of at least 1.
                        if (m_bIsFirstFrame == false && (m_AviInfo.play_time <= 1000))
                        {
                            m_AviInfo.play_time = 1000;
                        }

                        //---------------------------------------------------
                        //최종적으로 계산된 play_time으로 header를 수정한다.
                        //---------------------------------------------------
                        ModifyAviHeader();

                        //---------------------------------------------------
                        //수정한 avi_fp header 부분을 write 한다음 닫음.
                        //---------------------------------------------------
                        if (m_AviInfo.avi_fp != null)
                        {
                            // Streams are closed directly on the dispatcher's thread; from any
                            // other thread the close is queued with BeginInvoke, so it runs after
                            // this method returns.
                            if (_UIDispatcher.CheckAccess())
                            {
                                m_AviInfo.avi_fp.Close();
                            }
                            else
                            {
                                Stream aviStream = m_AviInfo.avi_fp;
                                _UIDispatcher.BeginInvoke(() =>
                                {
                                    aviStream.Close();
                                });
                            }
                        }
                    }
                    else
                    {
                        //---------------------------------------------------
                        //Frame이 없다면
                        //WriteTempHeader()로
                        //AVI_MOVI_START_POS 만큼의 빈 공간을 만들어 놓은 상태임.
                        //---------------------------------------------------
                        if (m_AviInfo.avi_fp != null)
                        {
                            // No frames were written: the file keeps only the zero header area and
                            // the idx1 chunk and is closed without a header rewrite.
                            if (_UIDispatcher.CheckAccess())
                            {
                                m_AviInfo.avi_fp.Close();
                            }
                            else
                            {
                                Stream aviStream = m_AviInfo.avi_fp;
                                _UIDispatcher.BeginInvoke(() =>
                                {
                                    aviStream.Close();
                                });
                            }
                        }
                    }


                    //---------------------------------------------------
                    //IDX 스트림까지 닫는다.
                    //---------------------------------------------------

                    if (m_AviInfo.idx_fp != null)
                    {
                        if (_UIDispatcher.CheckAccess())
                        {
                            m_AviInfo.idx_fp.Close();
                        }
                        else
                        {
                            Stream idxStream = m_AviInfo.idx_fp;
                            _UIDispatcher.BeginInvoke(() =>
                            {
                                idxStream.Close();
                            });
                        }
                    }
                    // Releases the extra audio format bytes; InitAudioStream and
                    // UpdateVideoCodecInfo create them again for the next recording.
                    if (m_AviInfo.pcb_data != null)
                    {
                        m_AviInfo.pcb_data = null;
                    }
                    // Only TIME_LIMIT is raised through the dispatcher. The other reasons raise
                    // their event on the calling thread, which may be the thread delivering
                    // frames.
                    switch (closer)
                    {
                        case AVISAVE_CLOSE.USER:
                            if (dr != null)
                            {
                                dr(this, AVISAVE_EVENT.STOP_RECORD_OK, null);
                            }
                            break;
                        // TIME_LIMIT comes from WriteVideoFrame while _writeLock is held, and
                        // queuing the handler lets it run after the lock is released.
                        case AVISAVE_CLOSE.TIME_LIMIT:
                            if (dr != null)
                            {
                                _UIDispatcher.BeginInvoke(() =>
                                {
                                    dr(this, AVISAVE_EVENT.STOP_RECORD_TIME_LIMIT, null);
                                });
                            }
                            break;
                        case AVISAVE_CLOSE.HDD_LIMIT:
                            if (dr != null)
                            {
                                dr(this, AVISAVE_EVENT.STOP_RECORD_HDD_LIMIT, null);
                            }
                            break;
                        case AVISAVE_CLOSE.CHANGE_RESOLUTION:
                            if (dr != null)
                            {
                                dr(this, AVISAVE_EVENT.CHANGE_RESOLUTION, null);
                            }
                            break;
                        case AVISAVE_CLOSE.CHANGE_CODEC:
                            if (dr != null)
                            {
                                dr(this, AVISAVE_EVENT.CHANGE_CODEC, null);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // After a failure, m_bRec may already be false and the streams may be left
                    // open.
                    NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex));
                    // Failures while closing for CHANGE_RESOLUTION or CHANGE_CODEC are only
                    // logged; the four reasons listed here raise STOP_RECORD_ERROR.
                    switch (closer)
                    {
                        case AVISAVE_CLOSE.USER:
                        case AVISAVE_CLOSE.TIME_LIMIT:
                        case AVISAVE_CLOSE.HDD_LIMIT:
                        case AVISAVE_CLOSE.UNKNOWN_ERROR:
                            if (dr != null)
                            {
                                dr(this, AVISAVE_EVENT.STOP_RECORD_ERROR, null);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 오디오 프레임을 디코딩하여 AVI 파일에 기록한다.
        /// 첫 I-Frame이 기록되기 전에는 아무일도 안함.
        /// </summary>
        /// <param name="pAudioFrame">기록할 오디오 프레임</param>
        public void WriteAudioFrame(FrameInfo pAudioFrame)
        {
            byte[] cdata;
            int i;

            // Shares the lock with video writes and closing, so audio chunks interleave with whole
            // video-plus-text chunk groups and never land inside one.
            lock (_writeLock)
            {
                // Frames arriving before InitAviFile or after a close are dropped here.
                if (!m_bRec) return;
                cdata = null;

                /* DATA부분 처리 : 오디오 디코딩 처리 */
                for (i = 0; i < 2; i++)
                {
                    try
                    {
                        // The loop runs twice but decodes only once. The second pass reuses the
                        // decoded PCM and writes it again under a different chunk ID.
                        if (cdata == null)
                        {
                            // Each supported codec is turned into PCM; a codec type that matches
                            // none of these branches leaves cdata null, and the frame is dropped
                            // below.
                            if (pAudioFrame.codec_type == (uint)AUDIO_CODEC.MULAWG711Audio_Codec.ADec_G711MuLaw)
                            {
                                MuLawDecoder.MuLawDecode(pAudioFrame.Frame, out cdata);

                            }
                            else if (pAudioFrame.codec_type == (uint)AUDIO_CODEC.ALAWG711Audio_Codec.ADec_G711ALaw)
                            {
                                ALawDecoder.ALawDecode(pAudioFrame.Frame, out cdata);
                            }
                            else if (pAudioFrame.codec_type == (uint)AUDIO_CODEC.PCMAudio_Codec.ADec_PCM)
                            {
                                cdata = pAudioFrame.Frame;
                            }
                            else if (pAudioFrame.codec_type == (uint)AUDIO_CODEC.ADPCM_IMAAudio_Codec.ADec_ADPCM_IMA)
                            {
                                AudioCodec.ADPCM_IMA_Decoder.ADPCM_IMADecode(pAudioFrame.Frame, out cdata);
                            }
                            else if (pAudioFrame.codec_type == (uint)AUDIO_CODEC.G726Shr504xAudio_Codec.ADec_G726Shr504x)
                            {
                                AudioCodec.G726Shr504xDecoder.G726Shr504xDecode(pAudioFrame.Frame, out cdata);
                            }
                            else if (pAudioFrame.codec_type == (uint)AUDIO_CODEC.G726Cir160Audio_Codec.ADec_G726Cir160)
                            {
                                AudioCodec.G726Decoder_ForAVI.G726Decode(pAudioFrame.Frame, out cdata, 32);

                            }
                            else if (pAudioFrame.codec_type == (uint)AUDIO_CODEC.G726LongAudio_Codec.ADec_G726Long)
                            {
                                // A non-zero G726AudioInfo carries the decoder setting in its low
                                // 2 bits and an interval size in bits 8 to 11. A zero value
                                // decodes with 32, like the G726Cir160 branch.
                                if (pAudioFrame.G726AudioInfo != 0)
                                {
                                    int G726IntervalSize = 0;

                                    // Example: 0x502 gives an interval of 0x500 = 1280, so len =
                                    // 1280 / 32 = 40 and the setting is 0x502 & 3 = 2.
                                    G726IntervalSize = (int)(pAudioFrame.G726AudioInfo & 0xF00);

                                    // The decoder is reconfigured and reinitialized only when the
                                    // info changes. Since the saved value starts at 0, the first
                                    // non-zero value always triggers this.
                                    if (_oldG726AudioInfo != pAudioFrame.G726AudioInfo)
                                    {
                                        AudioCodec.G726Decoder_ForAVI.ChangeAudioSetting((int)(pAudioFrame.G726AudioInfo & 3));
                                        AudioCodec.G726Decoder_ForAVI.InitDecoder();
                                    }
                                    int len = G726IntervalSize / 32;
                                    AudioCodec.G726Decoder_ForAVI.G726Decode(pAudioFrame.Frame, out cdata, (int)len);
                                    _oldG726AudioInfo = pAudioFrame.G726AudioInfo;
                                }
                                else
                                {
                                    AudioCodec.G726Decoder_ForAVI.G726Decode(pAudioFrame.Frame, out cdata, 32);
                                }
                            }
                        }

                        /* I-Frame이 아니면 , 데이터 payload가 없으면 아무일도 안함 */
                        if (m_bIsFirstFrame == true) return;
                        if (cdata == null) return;

                        // Counted on both passes, so each audio frame adds 2. ModifyAviHeader
                        // tests this counter only for non-zero.
                        m_AviInfo.a_frame_count++;

                        // Pass 0 writes the chunk as "01wb" and pass 1 writes the same PCM as
                        // "02wb". Both get a key-frame index entry whose offset is taken before
                        // the chunk header is written.
                        if ((i % 2) == 0)
                        {
                            write_index("01wb", 0x00000010, (int)(m_AviInfo.avi_fp.Position - AVISAVE_DEFINE.MOVI_START_POS + 4), cdata.Length);
                            write_fourcc(m_AviInfo.avi_fp, "01wb");
                        }
                        else
                        {
                            write_index("02wb", 0x00000010, (int)(m_AviInfo.avi_fp.Position - AVISAVE_DEFINE.MOVI_START_POS + 4), cdata.Length);
                            write_fourcc(m_AviInfo.avi_fp, "02wb");
                        }
                        // The chunk size is the PCM byte count with no alignment padding, unlike
                        // video chunks.
                        write_int(m_AviInfo.avi_fp, cdata.Length);
                        m_AviInfo.avi_fp.Write(cdata, 0, cdata.Length);
                    }
                    catch (Exception exception)
                    {
                        // Any decode or write failure ends the recording: it is logged, then the
                        // streams are closed and STOP_RECORD_ERROR is raised with the exception
                        // message through the dispatcher.
                        NiwDebug.WriteLine("[WEB][MEDIA_MANAGER] WriteAudioFrame() {0}, {1}",
                            exception.GetType().Name, exception.ToString());

                        // m_bRec is cleared only when the dispatcher runs this, so writes on other
                        // threads can still proceed until then.
                        _UIDispatcher.BeginInvoke(() =>
                        {
                            m_bRec = false;

                            if (m_AviInfo.avi_fp != null)
                            {
                                m_AviInfo.avi_fp.Close();
                            }
                            if (m_AviInfo.idx_fp != null)
                            {
                                m_AviInfo.idx_fp.Close();
                            }

                            if (dr != null)
                            {

                                dr(this, AVISAVE_EVENT.STOP_RECORD_ERROR, exception.Message);
                            }
                        });
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Appends one video chunk ("00dc") and one timestamp text chunk ("01dc") per frame. It
        /// first waits for a starting frame, then stops the recording on a codec change, a
        /// resolution change or when play_time exceeds MAX_PLAYTIME.
        /// </summary>
        public void WriteVideoFrame(FrameInfo pVideoFrame)
        {
            byte r;
            byte[] fdata;
            uint cdwFrameSize, cdwFillSize;
            string time_str;
            byte[] chanel_info_buffer, chanel_null_buffer;
            uint chanel_null_size;

            // Held across the whole frame, including nested CloseAviFile calls, so no audio chunk
            // can fall between the video chunk and its text chunk.
            lock (_writeLock)
            {
                if (!m_bRec) return;

                try
                {
                    /*I-Frame 찾기 */
                    if (m_bIsFirstFrame == true)
                    {
                        // Reports false for every frame seen while still waiting for a starting
                        // frame.
                        if (ds != null)
                            ds(this, false);

                        // Only frame_type 1 can start a recording; any other frame is discarded
                        // while waiting.
                        if (pVideoFrame.frame_type == 1)
                        {
                            //19는 H264 스트리밍 압축 타입
                            if (pVideoFrame.codec_type == (uint)VIDEO_CODEC._Enc_Frm_Type_H264)
                            {
                                // H.264 frame with a 4-byte start code: the NAL unit type is the
                                // low 5 bits of the next byte, and recording starts only on type 7
                                // (sequence parameter set) or 8 (picture parameter set), so the
                                // file opens with decoder setup data.
                                if ((pVideoFrame.Frame[0] == 0x00) &&
                                    (pVideoFrame.Frame[1] == 0x00) &&
                                    (pVideoFrame.Frame[2] == 0x00) &&
                                    (pVideoFrame.Frame[3] == 0x01))
                                {
                                    // Example: a byte of 0x67 gives 0x67 & 0x1F = 7, which starts
                                    // the recording; 0x65 gives 5, and the frame is discarded.
                                    r = (byte)((byte)pVideoFrame.Frame[4] & 0x1F);
                                    if ((r == 0x07) || (r == 0x08))
                                    {
                                        m_bIsFirstFrame = false;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else if ((pVideoFrame.Frame[0] == 0x00) &&
                                         (pVideoFrame.Frame[1] == 0x00) &&
                                         (pVideoFrame.Frame[2] == 0x01))
                                {

                                    m_bIsFirstFrame = false;
                                }
                            }
                            //2는 M-JPEG 압축 타입
                            else if (pVideoFrame.codec_type == (uint)VIDEO_CODEC._Enc_Frm_Type_MJPG)
                            {
                                // MJPEG frames are independently decodable, so any type-1 frame
                                // starts the recording.
                                m_bIsFirstFrame = false;
                                if (ds != null)
                                    ds(this, false);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Reports true for each frame once recording has started.
                        if (ds != null)
                            ds(this, true);
                    }

                    //----------------------------------------
                    //저장하려는 Frame Type과
                    //현재 Frame Type 이 다르면
                    //녹화를 멈춘다....
                    //----------------------------------------
                    if (m_videocodectype != pVideoFrame.codec_type)
                    {
                        CloseAviFile(AVISAVE_CLOSE.CHANGE_CODEC);
                        return;
                    }
                    //-----------------------------------------------
                    //m_nHeight, m_nWidth 가 0이면 현재 프레임 크기로 설정
                    //-----------------------------------------------
                    if (m_nHeight == 0 || m_nWidth == 0)
                    {
                        // The first accepted frame fixes the resolution written into every header.
                        UpdateVideoInfo(pVideoFrame.frame_height, pVideoFrame.frame_width);
                        m_nHeight = pVideoFrame.frame_height;
                        m_nWidth = pVideoFrame.frame_width;
                    }

                    // Checked after the codec test. A different size ends the recording with
                    // CHANGE_RESOLUTION, and this frame is not written.
                    if (m_nHeight != (int)pVideoFrame.frame_height ||
                        m_nWidth != (int)pVideoFrame.frame_width)
                    {
                        CloseAviFile(AVISAVE_CLOSE.CHANGE_RESOLUTION);
                        return;
                    }

                    // The payload is written as is; CheckSkipFrameCount's return value is not
                    // used, so no frames are skipped here.
                    fdata = pVideoFrame.Frame;

                    /* Video Write */
                    uint a_time = m_AviInfo.play_time;

                    // Empty frames do not advance play_time.
                    if (fdata.Length > 0)
                    {
                        CheckSkipFrameCount((uint)pVideoFrame.TimeStamp, pVideoFrame.rec_time_high, 0);
                    }

                    // The declared chunk size is aligned from frame_size, not from the payload
                    // length. For example, frame_size 1001 gives 1004, and 3 zero bytes follow the
                    // data.
                    cdwFrameSize = (uint)LENGTH_ALIGN_4_BYTE((int)pVideoFrame.frame_size);
                    // TIME_RECORD is raised only when play_time advanced for this frame, and the
                    // argument is the new play_time boxed as a uint.
                    if (m_AviInfo.play_time != a_time)
                    {
                        if (dr != null)
                        {
                            dr(this, AVISAVE_EVENT.TIME_RECORD, m_AviInfo.play_time);
                        }
                    }
                    if (m_FrameTime < pVideoFrame.rec_time_high)
                    {
                        m_FrameTime = pVideoFrame.rec_time_high;
                    }
                    // rec_time_high is interpreted as seconds since 1970 for the text chunk.
                    time_str = time_tToString(pVideoFrame.rec_time_high);
                    m_AviInfo.v_frame_count++;

                    // Video Write
                    if (pVideoFrame.frame_type == (ulong)FRAME_TYPE.VideoI_FrameType)
                    {
                        // I-frames get the key-frame flag 0x10 in the index; other frames get 0.
                        // In both cases the offset points at the chunk header about to be written.
                        write_index("00dc", 0x00000010, (int)(m_AviInfo.avi_fp.Position - AVISAVE_DEFINE.MOVI_START_POS + 4), (int)cdwFrameSize);
                    }
                    else
                    {
                        write_index("00dc", 0x00000000, (int)(m_AviInfo.avi_fp.Position - AVISAVE_DEFINE.MOVI_START_POS + 4), (int)cdwFrameSize);
                    }
                    write_fourcc(m_AviInfo.avi_fp, "00dc");

                    write_int(m_AviInfo.avi_fp, (int)cdwFrameSize);
                    m_AviInfo.avi_fp.Write(fdata, 0, fdata.Length);
                    // Zero padding fills from the payload length up to the aligned size.
                    cdwFillSize = cdwFrameSize - (uint)fdata.Length;
                    if (cdwFillSize > 0)
                    {
                        chanel_null_buffer = new byte[cdwFillSize];
                        m_AviInfo.avi_fp.Write(chanel_null_buffer, 0, chanel_null_buffer.Length);
                    }

                    // 시간정보 텍스트 
                    chanel_info_buffer = ToBytes(time_str);
                    // Text chunk: a 19-byte timestamp such as "2000-01-01 00:00:00" is written,
                    // then zero-padded to the declared 32 bytes.
                    write_index("01dc", 0x00000000, (int)(m_AviInfo.avi_fp.Position - AVISAVE_DEFINE.MOVI_START_POS + 4), 24);
                    write_fourcc(m_AviInfo.avi_fp, "01dc");
                    write_int(m_AviInfo.avi_fp, 32);
                    m_AviInfo.avi_fp.Write(chanel_info_buffer, 0, (int)chanel_info_buffer.Length);
                    // Computed as an unsigned value. The formatted string has 19 bytes for
                    // four-digit years, so this is 13.
                    chanel_null_size = (uint)(32 - chanel_info_buffer.Length);
                    if (chanel_null_size > 0)
                    {
                        chanel_null_buffer = new byte[chanel_null_size];
                        m_AviInfo.avi_fp.Write(chanel_null_buffer, 0, chanel_null_buffer.Length);
                    }

                    // One text chunk per video frame, so t_frame_count tracks v_frame_count.
                    m_AviInfo.t_frame_count++;

                    m_bAviFileHeaderOnly = 0;


                    // Checked after the frame is written, so the frame that crosses MAX_PLAYTIME
                    // is included before the TIME_LIMIT close.
                    if (m_AviInfo.play_time > AVISAVE_DEFINE.MAX_PLAYTIME)
                    {
                        CloseAviFile(AVISAVE_CLOSE.TIME_LIMIT);
                        return;

                    }
                }
                catch (Exception exception)
                {
                    NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", exception.GetBaseException().StackTrace, exception));

                    // As with audio, the failure closes the streams and raises STOP_RECORD_ERROR
                    // through the dispatcher. m_bRec stays true until the queued action runs.
                    _UIDispatcher.BeginInvoke(() =>
                    {
                        m_bRec = false;

                        if (m_AviInfo.avi_fp != null)
                        {
                            m_AviInfo.avi_fp.Close();
                        }
                        if (m_AviInfo.idx_fp != null)
                        {
                            m_AviInfo.idx_fp.Close();
                        }

                        if (dr != null)
                        {

                            dr(this, AVISAVE_EVENT.STOP_RECORD_ERROR, exception.Message);
                        }
                    });
                    return;
                }
            }
        }

        /// <summary>
        /// 초 단위의 time_t 형태젹인 값을 YYYY-MM-DD HH24:MI:SS 형태의 문자열로 변환
        /// </summary>
        /// <param name="time_t">time_t 형태의 초단위 시간</param>
        /// <returns>YYYY-MM-DD HH24:MI:SS 형태의 시각 문자열</returns>
        private string time_tToString(int time_t)
        {
            // The epoch is created without a time zone, so the text shows the value exactly as
            // given, with no local-time conversion.
            System.DateTime dtStandardized = new System.DateTime(1970, 1, 1);
            System.DateTime dtCalced;


            // Example: 0 gives "1970-01-01 00:00:00" and 86400 gives "1970-01-02 00:00:00".
            dtCalced = dtStandardized.AddSeconds(time_t);
            return string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}",
                        dtCalced.Year, dtCalced.Month, dtCalced.Day,
                        dtCalced.Hour, dtCalced.Minute, dtCalced.Second);
        }

        /// <summary>
        /// 문자열을 바이트 배열로 변환함 
        /// </summary>
        /// <param name="s">바이트 배열로 바꿀 문자열</param>
        /// <returns>s를 바이트배열로 바꾼 결과</returns>
        private byte[] ToBytes(string s)
        {
            // The formatted timestamp is ASCII, so each character becomes one byte, giving 19
            // bytes for WriteVideoFrame to pad.
            return Encoding.UTF8.GetBytes(s);
        }

    }
}
