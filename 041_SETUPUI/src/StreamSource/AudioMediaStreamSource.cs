/*
 * Streams G.711 audio from a shared per-tile frame buffer to the media pipeline as 8 kHz mono
 * 16-bit PCM. OpenMediaAsync describes the stream and sets the running flag. Each GetSampleAsync
 * request takes one frame under the buffer's lock, decodes it as mu-law or A-law by codec type,
 * and reports it with a timestamp relative to the first frame. When the buffer is empty, a
 * background thread polls every 5 ms and reissues the request once a frame arrives. After Close or
 * CloseMedia clears the flag, the next request reports a single end-of-stream sample.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Media;

using SETUP_UI.Common;
using SETUP_UI.Common.Enums;
using g711audio;

namespace SETUP_UI.StreamSource
{
    public class AudioMediaStreamSource : MediaStreamSource
    {
        /// <summary>
        /// Selects which tile's buffer in StreamBuffers this source reads from.
        /// </summary>
        private int _tileID = 0;
        /// <summary>
        /// Read by both sample requests and the polling thread, so clearing it stops delivery and
        /// ends the polling loop.
        /// </summary>
        private bool _isRunning = false;

        /// <summary>
        /// Zero means no frame has been timed yet; the first frame's time becomes the base for
        /// later timestamps.
        /// </summary>
        private long _previousAudioTS = 0;

        private CodecType _audioCodecType = CodecType.MDEIA_CODEC_NONE;

        private Thread _waitFrame = null;
        
        /// <summary>
        /// Makes sure the end-of-stream sample is reported once, even if more requests arrive after
        /// stopping.
        /// </summary>
        private bool _IsEnd = false;
		private MediaStreamDescription _audioStreamDescription;

        /// <summary>
        /// A single empty attribute dictionary shared by every sample this source reports.
        /// </summary>
        private Dictionary<MediaSampleAttributeKeys, string> _emptySampleDict = new Dictionary<MediaSampleAttributeKeys, string>();
        private Dictionary<MediaSourceAttributesKeys, string> _mediaSourceAttributes = null;
        private List<MediaStreamDescription> _mediaStreamDescriptions = null;

        public AudioMediaStreamSource(int tileID, CodecType audioCodecType, int audioBufferLength)
        {
            this._audioCodecType = audioCodecType;
            this._tileID = tileID;

            // Clamps the requested length to 15..1000, e.g. 10 becomes 15, 2000 becomes 1000 and
            // 200 is kept.
            if (audioBufferLength < 15)
            {
                this.AudioBufferLength = 15;
            }
            else if (audioBufferLength > 1000)
            {
                this.AudioBufferLength = 1000;
            }
            else
            {
                this.AudioBufferLength = audioBufferLength;
            }
        }

        public void Close()
        {
            // Clearing the flag first lets the polling loop leave its while condition, so the Join
            // below can return.
            this._isRunning = false;

            if (this._waitFrame != null
                    && this._waitFrame.ThreadState == ThreadState.Running)
            {
                this._waitFrame.Join();
                this._waitFrame = null;
            }
        }

        /// <summary>
        /// Pipeline-driven close; it stops delivery the same way Close does.
        /// </summary>
        protected override void CloseMedia()
        {
            this._isRunning = false;

            if (this._waitFrame != null
                    && this._waitFrame.ThreadState == ThreadState.Running)
            {
                this._waitFrame.Join();
                this._waitFrame = null;
            }
        }

        ~AudioMediaStreamSource()
        {
            this._isRunning = false;
        }

        /// <summary>
        /// Gives a frame's time relative to the first timed frame: the first call stores its time
        /// and returns 0; a later frame 200000 ticks after it returns 200000, which is 20 ms in 100
        /// ns ticks.
        /// </summary>
        private long GetAudioPT(FrameInfo fInfo)
        {
            long timestampSucked = 0;
            if (this._previousAudioTS == 0)
            {
                this._previousAudioTS = fInfo.FrameTime;
                return timestampSucked;
            }

            return (fInfo.FrameTime - this._previousAudioTS);
        }

        protected override void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind)
        {
        }

        /// <summary>
        /// For audio requests, tries to deliver or defer a frame; a request for any other stream
        /// type leaves check true, so nothing is reported unless the source has stopped.
        /// </summary>
        protected override void GetSampleAsync(MediaStreamType mediaStreamType)
        {
            bool check = true;

            if (mediaStreamType == MediaStreamType.Audio)
            {
                check = this.PrepareG711Audio();
            }

            if (this._isRunning == false || check == false)
            {
                try
                {
                    if (!this._IsEnd)
                    {
                        this._IsEnd = true;
                        // Gets a sample.
                        MediaStreamSample sample = new MediaStreamSample(this._audioStreamDescription, null, 0, 0, 0, _emptySampleDict);
                        // Reports that the samples end.
                        this.ReportGetSampleCompleted(sample);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Only the two G.711 codec types add a stream description; for any other type the list
        /// stays empty and the open is never reported as completed.
        /// </summary>
        protected override void OpenMediaAsync()
        {
            _mediaStreamDescriptions = new List<MediaStreamDescription>();
            _mediaSourceAttributes = new Dictionary<MediaSourceAttributesKeys, string>();

            if (this._audioCodecType == CodecType.MEDIA_CODEC_G711_PENTA
                || this._audioCodecType == CodecType.MEDIA_CODEC_G711_IPCAM)
            {
                // Init state
                this._audioStreamDescription = null;

                // Stream description
                Dictionary<MediaStreamAttributeKeys, string> streamAttributes = 
                    new Dictionary<MediaStreamAttributeKeys, string>();

                // Set the WaveFormatEx values using the WaveFormatExtensible class
                WaveFormatExtensible wfx = new WaveFormatExtensible
                {
                    FormatTag = 1,
                    Channels = 1,
                    SamplesPerSec = 8000,
                    AverageBytesPerSecond = 16000,
                    BlockAlign = 1 * 16 / 8,
                    BitsPerSample = 16,
                    Size = 0
                };

                // The wave format goes to the pipeline as a hex string: 8000 samples/s × 2 bytes ×
                // 1 channel gives 16000 bytes/s and a block of 2 bytes.
                streamAttributes[MediaStreamAttributeKeys.CodecPrivateData] = wfx.ToHexString();
                this._audioStreamDescription = new MediaStreamDescription(MediaStreamType.Audio, streamAttributes);
                _mediaStreamDescriptions.Add(this._audioStreamDescription);
            }

            // The source reports a duration of zero ticks and no seeking.
            _mediaSourceAttributes[MediaSourceAttributesKeys.Duration] =
            TimeSpan.FromSeconds(0).Ticks.ToString(CultureInfo.InvariantCulture);
            _mediaSourceAttributes[MediaSourceAttributesKeys.CanSeek] = false.ToString();

            // Set before reporting, so sample requests that follow the stream description are served.
            this._isRunning = true;

            if (_mediaStreamDescriptions.Count > 0)
            {
                this.ReportOpenMediaCompleted(_mediaSourceAttributes, _mediaStreamDescriptions);
            }

            this.ReportGetSampleProgress(0);
        }

        /// <summary>
        /// Runs on the background thread. Once a frame appears, it answers the pending request by
        /// calling GetSampleAsync from this thread, then exits; it also exits when the source
        /// stops.
        /// </summary>
        private void WatingPutFrame()
        {
            while (this._isRunning)
            {
                if (StreamBuffers.Instance.GetAudioCount(_tileID) > 0)
                {
                    GetSampleAsync(MediaStreamType.Audio);
                    break;
                }
                else
                {
                    Thread.Sleep(5);
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns false only when the source has stopped; it returns true both when a sample was
        /// reported and when the wait was handed to the polling thread.
        /// </summary>
        private bool PrepareG711Audio()
        {
            if (this._isRunning)
            {
                // Holding the tile's buffer lock keeps the count check and the frame read together
                // against other users of the same lock.
                lock (StreamBuffers.Instance.GetAudioBufferLock(this._tileID))
                {
                    if (StreamBuffers.Instance.GetAudioCount(this._tileID) > 0)
                    {
                        FrameInfo fInfo = StreamBuffers.Instance.GetAudioFrame(_tileID);
                        byte[] pcm_data = new byte[fInfo.frame_size];
                        // IPCAM frames are decoded as mu-law and PENTA frames as A-law; each
                        // decoder replaces pcm_data through its out parameter.
                        if (this._audioCodecType == CodecType.MEDIA_CODEC_G711_IPCAM)
                        {
                            MuLawDecoder.MuLawDecode(fInfo.Frame, out pcm_data);
                        }
                        else if (this._audioCodecType == CodecType.MEDIA_CODEC_G711_PENTA)
                        {
                            ALawDecoder.ALawDecode(fInfo.Frame, out pcm_data);
                        }

                        // The frame time is overwritten with the wall clock at dequeue, so sample
                        // timestamps follow delivery time.
                        fInfo.FrameTime = DateTime.Now.Ticks;
                        long pt = GetAudioPT(fInfo);

                        using (MemoryStream audioStream = new MemoryStream(pcm_data))
                        {
                            MediaStreamSample sample =
                                new MediaStreamSample(this._audioStreamDescription, audioStream, 0, pcm_data.Length, pt, 0, _emptySampleDict);
                            this.ReportGetSampleCompleted(sample);
                        }

                        return true;
                    }
                    else
                    {
                        // Each request that finds the buffer empty starts a new polling thread;
                        // returning true keeps GetSampleAsync from reporting end of stream.
                        this._waitFrame = new Thread(
                            new ThreadStart(this.WatingPutFrame));
                        this._waitFrame.Name = "[WEB][SETUP][AudioStreamSource] " + this._tileID + ", WaitingPutFrame";
                        this._waitFrame.IsBackground = true;
                        this._waitFrame.Start();

                        return true;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        protected override void SeekAsync(long seekToTime)
        {
            // Resetting the base makes the next delivered frame's timestamp start again at 0.
            this._previousAudioTS = 0;
            
            this.ReportSeekCompleted(seekToTime);
        }

        protected override void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription)
        {
        }
    }
}
