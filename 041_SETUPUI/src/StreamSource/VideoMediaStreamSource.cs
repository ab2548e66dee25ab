/*
 * Feeds live H.264 frames for one tile from the shared StreamBuffers store to the media pipeline,
 * one sample per pipeline request. OpenMediaAsync declares the stream and marks the source
 * running. Each GetSampleAsync call goes to PrepareH264Video, which takes one buffered frame and
 * gives it a presentation time relative to the first frame. It reports the frame as a sample and
 * queues that time with the frame's recording time, for GetTimeStamp to drain as playback
 * advances. When the buffer is empty, a background thread polls until a frame arrives, or re-sends
 * a trimmed copy of the last frame to keep the pipeline fed; stopping, or a change of codec, ends
 * the stream once, and CloseMedia clears the shared state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.IO;
using SETUP_UI.Common;
using System.Threading;
using WebViewer.Utility;
using System.Globalization;
using SETUP_UI.Common.Enums;
using System.Collections.Generic;
using System.Diagnostics;

namespace SETUP_UI.StreamSource
{
    /// <summary>
    /// Shared state is touched from the pipeline's request thread, the waiter thread and callers of
    /// GetTimeStamp; _quetimelock guards only the timestamp queue, while frame removal runs under
    /// the tile buffer's own lock.
    /// </summary>
    public class VideoMediaStreamSource : MediaStreamSource
    {
        #region Delegate
        /// <summary>
        /// Raised from PrepareH264Video with the peeked frame when a buffered frame's codec_type is
        /// not 19; that sample request then ends the stream.
        /// </summary>
        public delegate void OnCodecChangedHandler(FrameInfo changedFrame);
        public event OnCodecChangedHandler OnCodecChanged;

        public delegate void OnMediaStartedHandler();
        public event OnMediaStartedHandler OnMediaStarted;
        #endregion

        /// <summary>
        /// Setting true zeroes _startTS, so presentation times from then on count from 0 instead of
        /// 3,000,000 ticks; setting false leaves _startTS as it is.
        /// </summary>
        public bool OneFrameMode
        {
            get
            {
                return _OneFrameMode;
            }
            set
            {
                _OneFrameMode = value;

                if (value == true)
                {
                    _startTS = 0;
                }
            }
        }
        /// <summary>
        /// Presentation-time and recording-time pairs in the order their samples were reported;
        /// filled under _quetimelock by the sample paths and drained by GetTimeStamp(TimeSpan).
        /// </summary>
        Queue<H264TimeStamp> _quetime = new Queue<H264TimeStamp>();
        int maxCount = 20;
        /// <summary>
        /// Initialized true and not reassigned in this class, so frame renumbering and the idle
        /// repeat in WatingPutFrame are active.
        /// </summary>
        bool _speedMode = true;
        object _quetimelock = new object();
        /// <summary>
        /// Width and height are used only as stream attributes in OpenMediaAsync. _startTS begins
        /// at 3,000,000 ticks, which is 0.3 s in the 100-ns units of sample timestamps and is the
        /// time given to the first frame. _timeGap stays 0.
        /// </summary>
        public VideoMediaStreamSource(int tileID, int width, int height, CodecType type)
            : base()
        {
            _emptySampleDict = new Dictionary<MediaSampleAttributeKeys, string>();
            tileID = 1;
            _tileID = tileID;
            _width = width;
            _height = height;
            _videoCodecType = type;
            _timeGap = 0;
            _startTS = 3000000;
        }

        #region GetTimeStamp
        /// <summary>
        /// Returns the number of queued timestamps not yet consumed by GetTimeStamp, or -1 if the
        /// queue is null.
        /// </summary>
        public int GetGetFrameCount()
        {
            if(_quetime!=null)
            {
                        return _quetime.Count;
            }
            return -1;
           
        }

        /// <summary>
        /// Consumes at most one queued entry per call: once the media position in ticks has passed
        /// the oldest entry's presentation time, that entry is dequeued and its rec_time_high is
        /// returned; otherwise the result is 0. Example: with queued pts 3,000,000 and 3,400,000, a
        /// position of 3,200,000 returns the first entry's rec_time_high, and a call at 3,300,000
        /// then returns 0. The result is also 0 once the source is stopped, or on any exception.
        /// </summary>
        public int GetTimeStamp(TimeSpan position)
        {
            long curPos = position.Ticks;
            try
            {
                lock (_quetimelock)
                {
                    if (!_isRunning)
                    {
                        return 0;
                    }
                    if (_quetime != null)
                    {
                        if (_quetime.Count >0)
                        {
                            H264TimeStamp ts = _quetime.Peek();
                            if (curPos > ts.timestamp)
                            {
                                ts = _quetime.Dequeue();

                                return ts.rec_time_high;
                                
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {  
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Copies the queue to an array and returns the presentation time at index, counted from
        /// the oldest entry; returns 0 when the queue is empty.
        /// </summary>
        public long GetTimeStamp(int index)
        {
            if (_quetime != null && _quetime.Count >0)
            {
                H264TimeStamp[] tstamp = _quetime.ToArray();
                return tstamp[index].timestamp;
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Public entry that runs the same teardown the pipeline triggers through CloseMedia.
        /// </summary>
        public void Close()
        {
            CloseMedia();
        }

        protected override void CloseMedia()
        {
            // Cleared first, so the WatingPutFrame loop and PrepareH264Video stop before the join
            // below.
            _isRunning = false;

            lock (_quetimelock)
            {
                if (_quetime != null)
                {
                    _quetime.Clear();
                    _quetime.TrimExcess();
                }
            }

            // Waits for the waiter thread only when its state reports Running, then drops the
            // reference.
            if (_waitFrame != null && _waitFrame.ThreadState == ThreadState.Running)
            {
                _waitFrame.Join();
                _waitFrame = null;
            }

            // Dropping the kept frame and the cached header means nothing stale is repeated;
            // _tempPframe is captured again from the next type 2 frame.
            _previousFrameInfo = null;
            _tempPframe = null;

            _mediaSourceAttributes = null;
            _mediaStreamDescriptions = null;
        }

        /// <summary>
        /// The finalizer clears the running flag, so a waiter thread loop that is still live ends.
        /// </summary>
        ~VideoMediaStreamSource()
        {
            _isRunning = false;
        }

        protected override void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind)
        {

        }

        /// <summary>
        /// Each video request is answered by PrepareH264Video at once, or by recursion after a
        /// frame is dropped, or later from the waiter thread. With a codec other than H.264, res
        /// stays true, so only a stopped source ends the stream here. _IsEnd lets the end-of-stream
        /// sample be reported once for the life of the object.
        /// </summary>
        protected override void GetSampleAsync(MediaStreamType mediaStreamType)
        {
            bool res = true;
            if (mediaStreamType == MediaStreamType.Video && _videoCodecType == CodecType.MEDIA_CODEC_H264)
            {
                res = PrepareH264Video();
            }
            if (!_isRunning || !res)
            {
                try
                {
                    if (!_IsEnd)
                    {
                        _IsEnd = true;

                        // A sample with a null stream and zero size tells the pipeline the stream
                        // has ended; exceptions from reporting it are swallowed.
                        MediaStreamSample mediaStreamSample = new MediaStreamSample(_videoStreamDescription, null, 0, 0, 0,
                            _emptySampleDict);

                        ReportGetSampleCompleted(mediaStreamSample);

                        mediaStreamSample = null;
                    }
                }
                catch (Exception err)
                {

                }
            }
        }

        public void SetMediaElementPostion(long MediaElementPostion)
        {
        }

        public void SetSearchStart()
        {
            _IsMediaStart = false;
        }

        /// <summary>
        /// The first frame after construction or a seek becomes the baseline and gets _startTS.
        /// Later frames get their distance from that baseline plus _timeGap and _startTS, and the
        /// baseline never advances. Example: a first FrameTime of 1,000,000 gives 3,000,000, and a
        /// frame at 1,400,000 gives 400,000 + 0 + 3,000,000 = 3,400,000. A FrameTime of 0 leaves
        /// the baseline unset, so the next frame is treated as first too.
        /// </summary>
        private long GetVideoPT(FrameInfo fInfo)
        {
            if (_previousVideoTS == 0)
            {
                _previousVideoTS = fInfo.FrameTime;
                return _startTS;
            }
            else
            {
                return fInfo.FrameTime - _previousVideoTS + _timeGap + _startTS;
            }
        }

        /// <summary>
        /// Declares a single H.264 stream with a zero duration and seeking disabled, as a live
        /// source. Open completes only if a stream was described, meaning the codec is H.264.
        /// _isRunning is set before open completes is reported, so that the first sample request
        /// finds the source running.
        /// </summary>
        protected override void OpenMediaAsync()
        {
            _videoStreamDescription = null;
            _mediaStreamDescriptions = new List<MediaStreamDescription>();
            _mediaSourceAttributes = new Dictionary<MediaSourceAttributesKeys, string>();

            if (_videoCodecType == CodecType.MEDIA_CODEC_H264)
            {
                Dictionary<MediaStreamAttributeKeys, string> videoStreamAttributes = new Dictionary<MediaStreamAttributeKeys, string>();

                videoStreamAttributes[MediaStreamAttributeKeys.VideoFourCC] = "H264";
                videoStreamAttributes[MediaStreamAttributeKeys.Width] = _width.ToString();
                videoStreamAttributes[MediaStreamAttributeKeys.Height] = _height.ToString();

                _videoStreamDescription = new MediaStreamDescription(MediaStreamType.Video, videoStreamAttributes);
                _mediaStreamDescriptions.Add(_videoStreamDescription);
            }
            _mediaSourceAttributes[MediaSourceAttributesKeys.Duration] = TimeSpan.FromSeconds(0).Ticks.ToString(
                CultureInfo.InvariantCulture);
            _mediaSourceAttributes[MediaSourceAttributesKeys.CanSeek] = false.ToString();
            _isRunning = true;

            if (_mediaStreamDescriptions.Count != 0)
            {
                ReportOpenMediaCompleted(_mediaSourceAttributes, _mediaStreamDescriptions);
            }

            ReportGetSampleProgress(0);
        }

        /// <summary>
        /// Idle poll count for WatingPutFrame; each poll sleeps 5 ms, and the count resets when a
        /// frame arrives or a repeat is sent.
        /// </summary>
        int count = 0;
        /// <summary>
        /// Set by the first keyframe seen; until then PrepareH264Video drops non-key frames. It is
        /// not cleared anywhere in this class.
        /// </summary>
        bool _fisrt_Iframe =false;
        public bool _IsMediaStart;
        /// <summary>
        /// Runs on a background thread that PrepareH264Video starts when the tile buffer is empty,
        /// so one pending sample request is answered later. When a frame appears, it re-enters
        /// GetSampleAsync on this thread and exits. Any exception ends the thread silently.
        /// </summary>
        private void WatingPutFrame()
        {
            try
            {
                while (_isRunning)
                {
                    if (StreamBuffers.Instance.GetVideoCount(_tileID) > 0)
                    {
                        GetSampleAsync(MediaStreamType.Video);
                        count = 0;
                        return;
                    }


                    // After more than four empty polls, about 25 ms, the kept frame is sent again
                    // with a fresh time; if no frame is kept, polling continues.
                    if (_speedMode == true && count >4)
                    {
                        count = 0;
                        if (_previousFrameInfo != null)
                        {
                            var fInfo = _previousFrameInfo;

                            // With a four-byte start code, the low five bits of the next byte are
                            // the H.264 NAL unit type. Types 7 and 8 (sequence and picture
                            // parameter sets) are taken as a keyframe; for example, 0x67 & 0x1F =
                            // 7.
                            if (fInfo.Frame[0] == 0x00 && fInfo.Frame[1] == 0x00 && fInfo.Frame[2] == 0x00 &&
                                        fInfo.Frame[3] == 0x01)
                            {
                                byte c = fInfo.Frame[4];
                                byte b = (byte)(c & 0x1F);

                                bool isIFrame = false;

                                int maxFrame = fInfo.Frame.Length;
                                if (b == 0x07 || b == 0x08)
                                {
                                    isIFrame = true;
                                }
                                // The repeat is stamped with wall-clock ticks, so its presentation
                                // time grows with real time since the baseline frame.
                                fInfo.FrameTime = DateTime.Now.Ticks;

                                long pts = GetVideoPT(fInfo);

                                if (PCount >= 14)
                                {
                                    PCount = 0;
                                }

                                if (isIFrame == true)
                                {
                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = true.ToString();
                                    // A keyframe is resent for frame_size bytes, which can be
                                    // fewer than the array holds.
                                    maxFrame = (int)fInfo.frame_size;
                                }
                                else
                                {
                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = false.ToString();

                                    // prebyte runs from 1 to 15 and wraps to 0 after 15. A repeat
                                    // whose sixth byte is 0x9a or 0x9B gets the next value written
                                    // into bytes 5 and 6, and only its first 9 bytes are sent.
                                    // Other non-key frames with frame_type >= 0 and frame_size > 6
                                    // are sent whole; the rest are sent for frame_size bytes.
                                    prebyte++;
                                    
                                    if (fInfo.frame_type >= 0 && fInfo.frame_size > 6)
                                    {
                                        if (fInfo.Frame[5] == 0x9a || fInfo.Frame[5] == 0x9B)
                                        {
                                            // The stored frame is modified in place, so each later
                                            // repeat renumbers the same bytes again.
                                            SetFrameNum(prebyte, ref fInfo.Frame[5], ref fInfo.Frame[6]);
                                            maxFrame = 9;
                                        }
                                    }
                                    else
                                    {
                                        maxFrame = (int)fInfo.frame_size;
                                    }
                                    
                                    if (prebyte >= 15)
                                    {
                                        prebyte = 0;
                                    }
                                }

                                // The stream length and the sample count passed are both maxFrame.
                                using (MemoryStream fs = new MemoryStream(fInfo.Frame, 0, maxFrame))
                                {
                                    MediaStreamSample vmsSample = new MediaStreamSample(_videoStreamDescription, fs, 0, maxFrame, pts, _emptySampleDict);

                                    ReportGetSampleCompleted(vmsSample);


                                    _LastVideoPT = pts;
                                    _TotalCount++;



                                    // The same object stays kept, so another idle period repeats
                                    // it again.
                                    _previousFrameInfo = fInfo;
                                }
                            }
                            else if (fInfo.Frame[0] == 0x00 && fInfo.Frame[1] == 0x00 &&
                                    fInfo.Frame[2] == 0x01)
                            {
                                // With a three-byte start code, the time comes from
                                // WebviewerTimeStampManager.CurrentTimeStamp, frame_type 1 marks a
                                // keyframe, and the whole array is sent.
                                fInfo.FrameTime = WebviewerTimeStampManager.CurrentTimeStamp;

                                long pts = GetVideoPT(fInfo);

                                if (fInfo.frame_type == 1)
                                {
                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = true.ToString();
                                }
                                else
                                {
                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = false.ToString();
                                }

                                using (MemoryStream fs = new MemoryStream(fInfo.Frame, 0, fInfo.Frame.Length))
                                {
                                    MediaStreamSample vmsSample = new MediaStreamSample(_videoStreamDescription, fs, 0, fInfo.Frame.Length, pts, _emptySampleDict);

                                    ReportGetSampleCompleted(vmsSample);


                                    _LastVideoPT = pts;
                                    _TotalCount++;

                                    _previousFrameInfo = fInfo;
                                }
                                // Only this repeat branch queues its time for GetTimeStamp; the
                                // four-byte repeat above does not.
                                lock (_quetimelock)
                                {
                                    _quetime.Enqueue(new H264TimeStamp() { timestamp = pts, rec_time_high = fInfo.rec_time_high, rec_time_low = fInfo.rec_time_low });
                                }
                            }
                            // The thread ends once the kept frame has been handled; a later
                            // empty-buffer request starts a new poll.
                            return;
                        }
                    }
                    
                    count++;
                    Thread.Sleep(5);
                }
            }
            catch (Exception err)
            {
                
            }
        }

        /// <summary>
        /// Answers one sample request. It returns false when the source is stopped, or when the
        /// next buffered frame's codec_type is not 19, which makes GetSampleAsync end the stream;
        /// otherwise it returns true. All of it runs under the tile buffer's lock, which recursive
        /// GetSampleAsync calls take again on the same thread, since Monitor locks are reentrant.
        /// </summary>
        private bool PrepareH264Video()
        {
            if (_isRunning)
            {
                lock (StreamBuffers.Instance.GetVideoBufferLock(_tileID))
                {
                    if (StreamBuffers.Instance.GetVideoCount(_tileID) > 0)
                    {
                        var fInfo = StreamBuffers.Instance.PeekVideoFrame(_tileID);

                        // The frame is only peeked, so it stays in the buffer for whatever handles
                        // the codec change.
                        if (fInfo.codec_type != 19)
                        {
                            if (OnCodecChanged != null)
                            {
                                OnCodecChanged(fInfo);
                            }
                            return false;
                        }

                        // Dequeues under the same lock that covered the peek and the count check.
                        fInfo = StreamBuffers.Instance.GetVideoFrame(_tileID);
                        if (fInfo.Frame[0] == 0x00 && fInfo.Frame[1] == 0x00 && fInfo.Frame[2] == 0x00 && fInfo.Frame[3] == 0x01)
                        {
                            byte c = fInfo.Frame[4];
                            byte b = (byte)(c & 0x1F);

                            bool isIFrame = false;
                            if (b == 0x07 || b == 0x08)
                            {
                                isIFrame = true;
                            }

                            if (PCount >= 14)
                            {
                                PCount = 0;
                            }
                            if (isIFrame == true)
                            {
                                if (_fisrt_Iframe == false)
                                {
                                    _fisrt_Iframe = true;
                                }

                                _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = true.ToString();
                                // A keyframe restarts the renumbering counter, so the next non-key
                                // frame gets 1.
                                PCount = 0;
                                prebyte = 0;
                            }
                            else
                            {
                                // Before the first keyframe, each non-key frame is dropped and the
                                // next buffered frame is tried by recursion, one call deeper per
                                // dropped frame. An empty buffer hands the request to the waiter
                                // thread.
                                if (_fisrt_Iframe == false)
                                {
                                    GetSampleAsync(MediaStreamType.Video);
                                    return true;
                                }
                                _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = false.ToString();

                                if (_speedMode == true)
                                {
                                    prebyte++;
                                    if (fInfo.frame_type >= 0 && fInfo.frame_size > 6)
                                    {
                                        if (fInfo.Frame[5] == 0x9a || fInfo.Frame[5] == 0x9B)
                                        {
                                            SetFrameNum(prebyte, ref fInfo.Frame[5], ref fInfo.Frame[6]);
                                        }
                                    }
                                    else
                                    {
                                        // In speed mode, frames with a negative frame_type or a
                                        // frame_size of 6 or less are flagged as keyframes.
                                        _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = true.ToString();
                                    }
                                    
                                    if (prebyte >= 15)
                                    {
                                        prebyte = 0;
                                    }
                                }
                            }

                            //저장하기 전에 IFrame+PFrame Header, Body분리
                            if (fInfo.frame_type == 2 && _tempPframe == null)
                            {
                                if (fInfo.frame_size < 9)
                                {
                                    _tempPframe = new byte[fInfo.frame_size];
                                    Array.Copy(fInfo.Frame, _tempPframe, fInfo.frame_size);
                                }
                                else
                                {
                                    _tempPframe = new byte[9];
                                    Array.Copy(fInfo.Frame, _tempPframe, 9);
                                }
                            }

                            long pts = GetVideoPT(fInfo);

                            // The whole array is sent here, not frame_size bytes.
                            using (MemoryStream fs = new MemoryStream(fInfo.Frame))
                            {
                                MediaStreamSample vmsSample = new MediaStreamSample(_videoStreamDescription, fs, 0, fInfo.Frame.Length, pts, _emptySampleDict);
                                
                                ReportGetSampleCompleted(vmsSample);


                                _LastVideoPT = pts;
                                _TotalCount++;

                                // Chooses what WatingPutFrame may repeat: keyframes and type 2
                                // frames themselves, else the cached header copy with frame_size
                                // 9, else nothing, so no repeat happens.
                                if (isIFrame)
                                {
                                    _previousFrameInfo = fInfo;
                                }
                                else
                                {
                                    if (fInfo.frame_type == 2)
                                    {
                                        _previousFrameInfo = fInfo;
                                    }
                                    else if (_tempPframe != null)
                                    {
                                        // Reassigning Frame does not change the array already
                                        // wrapped by the stream for this sample.
                                        fInfo.Frame = _tempPframe;
                                        fInfo.frame_size = 9;

                                        _previousFrameInfo = fInfo;
                                    }
                                    else
                                    {
                                        _previousFrameInfo = null;
                                    }
                                }

                                try
                                {

                                    lock (_quetimelock)
                                    {
                                        _quetime.Enqueue(new H264TimeStamp() { timestamp = pts, rec_time_high = fInfo.rec_time_high, rec_time_low = fInfo.rec_time_low });
                                    }
                                }
                                catch (Exception err)
                                {

                                }

                            }
                        }
                        else if (fInfo.Frame[0] == 0x00 && fInfo.Frame[1] == 0x00 && fInfo.Frame[2] == 0x01)
                        {
                            // The three-byte branch detects keyframes by frame_type 1 instead of
                            // the NAL type, and does no renumbering.
                            if (fInfo.frame_type == 1)
                            {
                                if (_fisrt_Iframe == false)
                                {
                                    
                                    _fisrt_Iframe = true;
                                }
                                _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = true.ToString();
                            }
                            else
                            {
                                if (_fisrt_Iframe == false)
                                {
                                    GetSampleAsync(MediaStreamType.Video);
                                    return true;
                                }

                                _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = false.ToString();
                            }

                            long pts = GetVideoPT(fInfo);

                            using (MemoryStream fs = new MemoryStream(fInfo.Frame))
                            {
                                MediaStreamSample vmsSample = new MediaStreamSample(_videoStreamDescription, fs, 0, fInfo.Frame.Length, pts, _emptySampleDict);

                               
                                ReportGetSampleCompleted(vmsSample);


                                _LastVideoPT = pts;
                                _TotalCount++;

                                if (fInfo.frame_type == 1)
                                {
                                    _previousFrameInfo = fInfo;
                                }
                                else
                                {
                                    if (fInfo.frame_type == 2)
                                    {
                                        _previousFrameInfo = fInfo;
                                    }
                                    else if (_tempPframe != null)
                                    {
                                        fInfo.Frame = _tempPframe;
                                        fInfo.frame_size = 9;

                                        _previousFrameInfo = fInfo;
                                    }
                                    else if (_IsFast)
                                    {
                                        _previousFrameInfo = fInfo;
                                    }
                                    else
                                    {
                                        _previousFrameInfo = null;
                                    }
                                }

                                lock (_quetimelock)
                                {
                                    _quetime.Enqueue(new H264TimeStamp() { timestamp = pts, rec_time_high = fInfo.rec_time_high, rec_time_low = fInfo.rec_time_low });
                                }
                            }
                        }
                        return true;
                    }
                    else
                    {
                        // The request stays open and the waiter thread answers it; each such call
                        // starts a new thread and overwrites _waitFrame.
                        _waitFrame = new Thread(WatingPutFrame);
                        _waitFrame.IsBackground = true;

                        _waitFrame.Name = "[WEB][LIVE][VideoStreamSource] "+ _tileID.ToString() + ", WaitingPutFrame";

                        _waitFrame.Start();

                        return true;
                    }
                }
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Resetting the baseline makes the next frame's presentation time _startTS again;
        /// completion is reported at the requested time, and exceptions are ignored.
        /// </summary>
        protected override void SeekAsync(long seekToTime)
        {
            _previousVideoTS = 0;

            try
            {
                ReportSeekCompleted(seekToTime);
            }
            catch
            {
               
            }
        }

        protected override void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription)
        {
        }
        /// <summary>
        /// Presentation time of the most recent reported frame sample, updated by every sample
        /// path.
        /// </summary>
        public long _LastVideoPT;
        public bool _NextMode;

        /// <summary>
        /// Number of frame samples reported by this object; the end-of-stream sample is not
        /// counted.
        /// </summary>
        public uint _TotalCount;

        public bool _IsFast;

        /// <summary>
        /// Clears bit 0 of frame1 and bits 5 to 7 of frame2. It then copies bit 3 of framenum into
        /// bit 0 of frame1, and bits 0 to 2 into bits 5 to 7 of frame2. Example: framenum 9 (binary
        /// 1001) sets bit 0 of frame1 and ORs 0x20 into frame2; framenum 15 sets bit 0 and ORs in
        /// 0xE0.
        /// </summary>
        void SetFrameNum(byte framenum, ref byte frame1,ref byte frame2)
        {


            frame1 = (byte)((byte)frame1 & 0xfe);
            frame2 = (byte)((byte)frame2 & 0x1f);

            byte tmpnum1 = (byte)((byte)framenum & 0x08); // 8
            byte tmpnum2 = (byte)((byte)framenum & 0x07); // 7

            frame1 = (byte)((byte)frame1 | (byte)((byte)tmpnum1 >> 3));

            frame2 = (byte)((byte)frame2 | (byte)((byte)tmpnum2 << 5));
        }

        /// <summary>
        /// Key for the per-tile buffer, count and lock in StreamBuffers.
        /// </summary>
        private int _tileID;

        /// <summary>
        /// Frame that WatingPutFrame re-sends when the buffer stays empty; null means nothing is
        /// repeated.
        /// </summary>
        private FrameInfo _previousFrameInfo;

        /// <summary>
        /// One dictionary reused for every sample; KeyFrameFlag is rewritten right before each
        /// report.
        /// </summary>
        private Dictionary<MediaSampleAttributeKeys, string> _emptySampleDict;

        /// <summary>
        /// Set when the stream opens, cleared by CloseMedia and the finalizer, and read by the
        /// waiter thread's loop.
        /// </summary>
        private bool _isRunning;

        private Dictionary<MediaSourceAttributesKeys, string> _mediaSourceAttributes;

        private List<MediaStreamDescription> _mediaStreamDescriptions;

        /// <summary>
        /// Frame time of the baseline frame; 0 means no baseline yet.
        /// </summary>
        private long _previousVideoTS;

        private int _timeGap;

        private CodecType _videoCodecType;

        private MediaStreamDescription _videoStreamDescription;

        private int _width;

        private int _height;

        private Thread _waitFrame;

        private int _startTS;

        /// <summary>
        /// Ensures the end-of-stream sample is reported only once.
        /// </summary>
        private bool _IsEnd;

        /// <summary>
        /// Leading bytes of the first type 2 frame, used as a short repeat source.
        /// </summary>
        private byte[] _tempPframe;

        private bool _OneFrameMode;

        byte[] dummyCount = new byte[] { 0x38, 0x58, 0x78, 0x98, 0xb8, 0xd8, 0xf8, 0x18, 0x38, 0x58, 0x78, 0x98, 0xb8, 0xd8 };

        int PCount = 0;

        long _MediaElementPostion;

        /// <summary>
        /// Renumbering counter passed to SetFrameNum; reset by keyframes in the four-byte path.
        /// </summary>
        byte prebyte = 0;
    }
}
