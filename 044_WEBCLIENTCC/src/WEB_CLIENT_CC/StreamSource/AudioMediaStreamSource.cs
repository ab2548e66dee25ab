/*
 * Plays live audio for one tile through the Silverlight MediaStreamSource pipeline, taking encoded
 * frames from that tile's StreamBuffers queue and returning decoded PCM samples. OpenMediaAsync
 * declares one non-seekable 8000 Hz mono 16-bit PCM stream and marks the source running. Each
 * audio sample request then decodes one queued frame with the codec named in the frame itself. If
 * the queue is empty, a background thread polls until a frame arrives and repeats the request.
 * Clearing the running flag makes the next request or poll report a single end-of-stream sample.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;

using AudioCodec;
using g711audio;

using DataMan.Diagnostics;

using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.GTileContainer;

using WebViewer.Utility;

namespace WEB_CLIENT_CC.StreamSource
{
    /// <summary>
    /// Represents a custom implementation of the MediaStreamSource class that plays decoded audio frames from the stream buffers.
    /// </summary>
    public class AudioMediaStreamSource : MediaStreamSource
    {
        #region Private Variables
        private int _tileID;
        /// <summary>
        /// Set by OpenMediaAsync and cleared by Close, CloseMedia and the finalizer; it is the only
        /// condition that ends the polling loop.
        /// </summary>
        private bool _isRunning;
        /// <summary>
        /// Time of the first frame since open or seek, with 0 meaning none seen yet; sample
        /// timestamps are measured from it.
        /// </summary>
        private long _previousAudioTS;
        private CodecType _audioCodecType;
        private Thread _waitFrame;
        /// <summary>
        /// Ensures the end-of-stream sample is reported once, whether it comes from GetSampleAsync
        /// or the polling thread.
        /// </summary>
        private bool _IsEnd;

        private MediaStreamDescription _audioStreamDescription;

        private Dictionary<MediaSampleAttributeKeys, string> _emptySampleDict;
        private Dictionary<MediaSourceAttributesKeys, string> _mediaSourceAttributes;
        private List<MediaStreamDescription> _mediaStreamDescriptions;

        /// <summary>
        /// The info word of the last dynamic G726 frame; a change triggers reconfiguring and
        /// resetting G726Decoder.
        /// </summary>
        private long _oldG726AudioInfo;
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="AudioMediaStreamSource"/> class.
        /// </summary>
        /// <param name="tileID">The tile whose audio buffer is read.</param>
        /// <param name="audioCodecType">The audio codec type.</param>
        /// <param name="audioBufferLength">Length of the audio buffer.</param>
        public AudioMediaStreamSource(int tileID, CodecType audioCodecType, int audioBufferLength)
        {
            // The requested buffer length is clamped to 15..1000 before it is assigned: 5 becomes
            // 15, 2000 becomes 1000, and 200 stays 200.
            _emptySampleDict = new Dictionary<MediaSampleAttributeKeys, string>();

            _audioCodecType = audioCodecType;
            _tileID = tileID;

            //AudioBufferLength 조정
            if (audioBufferLength < 15)
                AudioBufferLength = 15;
            else if (audioBufferLength > 1000)
                AudioBufferLength = 1000;
            else
                AudioBufferLength = audioBufferLength;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AudioMediaStreamSource"/> class.
        /// </summary>
        /// <param name="tileID">The tile whose audio buffer is read.</param>
        /// <param name="audioBufferLength">Length of the audio buffer.</param>
        public AudioMediaStreamSource(int tileID, int audioBufferLength)
        {
            _emptySampleDict = new Dictionary<MediaSampleAttributeKeys, string>();

            _tileID = tileID;

            //AudioBufferLength 조정
            if (audioBufferLength < 15)
                AudioBufferLength = 15;
            else if (audioBufferLength > 1000)
                AudioBufferLength = 1000;
            else
                AudioBufferLength = audioBufferLength;

            // This overwrites the clamped value, so this constructor always ends with an
            // AudioBufferLength of 1000.
            AudioBufferLength = 1000;
        }

        /// <summary>
        /// Only clears the flag: a waiting poll thread leaves its loop and ends the stream, and the
        /// next sample request does the same.
        /// </summary>
        public void Close()
        {
            _isRunning = false;
        }

        #endregion

        #region Private Methods

        protected override void CloseMedia()
        {
            _isRunning = false;
        }

        ~AudioMediaStreamSource()
        {
            _isRunning = false;
        }

        /// <summary>
        /// The first frame after open or seek returns 0 and stores its time. Later frames return
        /// their time minus that stored time, because the value is set only while it is 0. Example:
        /// a first frame at 1000 and a later one at 1040 give 40.
        /// </summary>
        private long GetAudioPT(FrameInfo fInfo)
        {
            long sampleDurationMs = 0;
            if (_previousAudioTS == 0)
            {
                _previousAudioTS = fInfo.FrameTime;
                return sampleDurationMs;
            }

            return (fInfo.FrameTime - _previousAudioTS);
        }

        protected override void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind)
        {
        }

        /// <summary>
        /// Requests for other stream types skip decoding and get no reply while running. A failed
        /// decode or a stopped source reports a sample with a null stream, which the pipeline takes
        /// as end of stream.
        /// </summary>
        protected override void GetSampleAsync(MediaStreamType mediaStreamType)
        {
            bool isSuccess = true;

            if (mediaStreamType == MediaStreamType.Audio)
            {
                {
                    isSuccess = PrepareG711Audio();
                }
            }

            if (!_isRunning || !isSuccess)
            {
                try
                {
                    if (!_IsEnd)
                    {
                        _IsEnd = true;

                        MediaStreamSample msEnd = new MediaStreamSample(_audioStreamDescription, null, 0, 0, 0, _emptySampleDict);
                        ReportGetSampleCompleted(msEnd);
                    }
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex));
                }
                
            }
        }

        protected override void OpenMediaAsync()
        {
            _mediaStreamDescriptions = new List<MediaStreamDescription>();
            _mediaSourceAttributes = new Dictionary<MediaSourceAttributesKeys, string>();

            // Init Audio Stream Description
            _audioStreamDescription = null;

            Dictionary<MediaStreamAttributeKeys, string> streamAttributes = new Dictionary<MediaStreamAttributeKeys, string>();
            // Codec private data is a hex wave-format header for 16-bit, one-channel PCM at 8000
            // samples per second; every decoded frame is reported under this one description.
            streamAttributes[MediaStreamAttributeKeys.CodecPrivateData] = new WaveFormatExtensible
            {
                BitsPerSample = 16,
                Channels = 1,
                FormatTag = 1,
                SamplesPerSec = 8000,
                Size = 0,
                AverageBytesPerSecond = 8000 * 1,
                BlockAlign = 2
            }.ToHexString();

            {
                _audioStreamDescription = new MediaStreamDescription(MediaStreamType.Audio, streamAttributes);
                _mediaStreamDescriptions.Add(_audioStreamDescription);
            }

            // No Controlling Time
            _mediaSourceAttributes[MediaSourceAttributesKeys.Duration] = TimeSpan.FromSeconds(0).Ticks.ToString(CultureInfo.InvariantCulture);
            _mediaSourceAttributes[MediaSourceAttributesKeys.CanSeek] = (false).ToString();

            // Running is set before the open is reported, so that the first sample request finds
            // the source running.
            _isRunning = true;

            if (_mediaStreamDescriptions.Count > 0)
            {
                ReportOpenMediaCompleted(_mediaSourceAttributes, _mediaStreamDescriptions);
            }

            ReportGetSampleProgress(0);
        }

        /// <summary>
        /// Runs on a background thread started when a request finds the queue empty. It checks the
        /// tile's audio count every 5 ms. On the first frame it re-runs GetSampleAsync from this
        /// thread to answer the pending request, then exits. If the source stops first, it reports
        /// the end-of-stream sample instead.
        /// </summary>
        private void WatingPutFrame()
        {
            while (_isRunning)
            {
                if (StreamBuffers.Instance.GetAudioCount(_tileID) > 0)
                {
                    GetSampleAsync(MediaStreamType.Audio);
                    return;
                }
                Thread.Sleep(5);
            }
            try
            {
                if (!_IsEnd)
                {
                    _IsEnd = true;
                    MediaStreamSample msEnd = new MediaStreamSample(_audioStreamDescription, null, 0, 0, 0, _emptySampleDict);
                    ReportGetSampleCompleted(msEnd);
                }
            }
            catch (Exception ex)
            {
                NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex));
            }
        }

        /// <summary>
        /// The tile's audio buffer lock is held across the count check, the dequeue and the report.
        /// The method returns false, which ends the stream, when not running, when the dequeued
        /// frame is null, or when its codec_type is not handled here.
        /// </summary>
        private bool PrepareG711Audio()
        {
            bool isResult = false;

            if (_isRunning)
            {
                lock (StreamBuffers.Instance.GetAudioBufferLock(_tileID))
                {
                    if (StreamBuffers.Instance.GetAudioCount(_tileID) > 0)
                    {
                        FrameInfo fInfo = StreamBuffers.Instance.GetAudioFrame(_tileID);    //큐에서 어디오 프레임 추출
                        if (fInfo == null)
                            return false;

                        byte[] bytesDecode = null;

                        if (fInfo.codec_type == (int)CodecType.CODECTYPE_ULAW)
                        {
                            //프레임 ULAW 음원 디코딩...
                            MuLawDecoder.MuLawDecode(fInfo.Frame, out bytesDecode);
                        }
                        else if (fInfo.codec_type == (int)CodecType.CODECTYPE_G711)
                        {
                            // CODECTYPE_G711 is decoded as A-law, while CODECTYPE_ULAW has its own
                            // μ-law branch.
                            ALawDecoder.ALawDecode(fInfo.Frame, out bytesDecode);
                        }
                        else if (fInfo.codec_type == (int)CodecType.CODECTYPE_PCM)
                        {
                            bytesDecode = fInfo.Frame;
                        }
                        else if (fInfo.codec_type == (int)CodecType.CODECTYPE_ADPCM)
                        {
                            ADPCM_IMA_Decoder.ADPCM_IMADecode(fInfo.Frame, out bytesDecode);
                        }
                        else if (fInfo.codec_type == (int)CodecType.CODECTYPE_G726SHARP)
                        {
                            G726Shr504xDecoder.G726Shr504xDecode(fInfo.Frame, out bytesDecode);
                        }
                        else if (fInfo.codec_type == (int)CodecType.CODECTYPE_G726)
                        {
                            G726Decoder.G726Decode(fInfo.Frame, out bytesDecode, 32);
                        }
                        else if (fInfo.codec_type == (int)CodecType.CODECTYPE_G726_DYNAMIC)
                        {
                            //프레임 Dynamic 음원 디코딩...
                            if (fInfo.G726AudioInfo != 0)
                            {
                                // A non-zero info word is split into fields: the low two bits go
                                // to ChangeAudioSetting, and the 0xF00 field divided by 32 is the
                                // third decode argument. For example, 0x201 gives bitInfo 1 and
                                // 0x200 / 32 = 16. A zero word falls back to the fixed argument
                                // 32, as for plain G726.
                                int bitInfo = (int)(fInfo.G726AudioInfo & 0x3);

                                int clockInfo = (int)(fInfo.G726AudioInfo & 0xF0);
                                // 연산시 오류로 int형을 그냥 넣어주는게 아니라, 
                                // 형변환을 해 줘야 오류가 일어나지 않음.
                                int samplinrateInfo = (int)(fInfo.G726AudioInfo & 0xF00);

                                // The decoder is reconfigured and reset only when the info word
                                // changes, so frames with the same settings are decoded without a
                                // reset.
                                if (_oldG726AudioInfo != fInfo.G726AudioInfo)
                                {
                                    G726Decoder.ChangeAudioSetting(bitInfo);
                                    G726Decoder.InitDecoder();
                                }

                                G726Decoder.G726Decode(fInfo.Frame, out bytesDecode, (int)(samplinrateInfo / 32));

                                _oldG726AudioInfo = fInfo.G726AudioInfo;
                            }
                            else
                            {
                                G726Decoder.G726Decode(fInfo.Frame, out bytesDecode, 32);
                            }
                        }
                        else
                        {
                            return false;
                        }

                        // The frame's own time is replaced by the current
                        // WebviewerTimeStampManager value, so sample times follow decode time.
                        fInfo.FrameTime = WebviewerTimeStampManager.CurrentTimeStamp;
                        long sampleDurationMs = GetAudioPT(fInfo);

                        using (var stream = new MemoryStream(bytesDecode))
                        {
                            // The fifth argument is the sample timestamp, relative to the first
                            // frame; the sixth, the duration, is 0.
                            MediaStreamSample msAudio = new MediaStreamSample(_audioStreamDescription, stream, 0, bytesDecode.Length, sampleDurationMs, 0, _emptySampleDict);
                            ReportGetSampleCompleted(msAudio);
                           
                        }
                        isResult = true;
                    }
                    else
                    {
                        // Each request that finds the queue empty starts its own polling thread;
                        // returning true keeps GetSampleAsync from ending the stream while it
                        // waits.
                        _waitFrame = new Thread(WatingPutFrame) { IsBackground = true, Name = "[WEB][LIVE][AudioStreamSource] " + _tileID.ToString() + ", WaitingPutFrame" };
                        _waitFrame.Start();
                        isResult = true;
                    }
                }

            }
            else
            {
                
                return false; 
            }
            return isResult;
        }

        /// <summary>
        /// CanSeek is reported as false, but a seek still resets the timestamp base, so the next
        /// frame is stamped 0.
        /// </summary>
        protected override void SeekAsync(long seekToTime)
        {
            _previousAudioTS = 0;

            ReportSeekCompleted(seekToTime);
        }

        protected override void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription)
        {
        }
        #endregion
    }
}
