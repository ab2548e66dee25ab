/*
 * Feeds H.264 frames for one tile from the shared StreamBuffers queue to the media pipeline as
 * samples with computed presentation times. When the pipeline asks for a sample, GetSampleAsync
 * calls PrepareH264Video. That method peeks and dequeues a frame under the tile's buffer lock,
 * flags key frames and reports the sample. It also records the sample's times in a queue that
 * GetTimeStamp(TimeSpan) later drains against the playback position. When no frame is buffered, a
 * background thread running WatingPutFrame polls every 5 ms and re-enters GetSampleAsync once a
 * frame arrives; in SEARCH mode it may instead resend the last kept frame. A codec change or a
 * stopped source ends the stream with one empty sample, and Close or CloseMedia stop production by
 * clearing _isRunning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;

using DataMan.Diagnostics;

using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.GTileContainer;
using WebViewer.Utility;

namespace WEB_CLIENT_CC.StreamSource
{
	/// <summary>
	/// One instance serves one tile and one UI_MODE fixed at construction. LIVE and SETUP take the
	/// same path, while SEARCH adds frame repetition and alternative timing. Any other mode makes
	/// PrepareH264Video return false, so the first sample request ends the stream.
	/// </summary>
	public class VideoMediaStreamSource : MediaStreamSource
	{
		private int _tileID;
		/// <summary>
		/// Frame kept for repeating. It is set after each reported sample by the rules in
		/// PrepareH264Video and resent by WatingPutFrame in SEARCH mode while the buffer stays
		/// empty.
		/// </summary>
		private FrameInfo _previousFrameInfo;	// 이전 프레임 정보를 저장하기 위해서 사용..ㅠㅠ

		/// <summary>
		/// Set by SetMediaElementPostion when OnMediaStarted fires; SetSearchStart clears it so the
		/// event can fire again.
		/// </summary>
		public bool _IsMediaStart;
		/// <summary>
		/// Presentation time of the last reported sample; the _NextMode branch of GetVideoPT adds
		/// 3000000 ticks to it.
		/// </summary>
		public long _LastVideoPT;
		/// <summary>
		/// In SEARCH mode, makes GetVideoPT space samples a fixed 3000000 ticks apart and stops
		/// WatingPutFrame from repeating frames.
		/// </summary>
		public bool _NextMode;
		/// <summary>
		/// Count of reported samples, including repeats; in OneFrameMode it sets the presentation
		/// time as _TotalCount * 500000.
		/// </summary>
		public UInt32 _TotalCount;
		/// <summary>
		/// In SEARCH mode, keeps a plain non-key frame as _previousFrameInfo when no nine-byte
		/// P_SETUP copy exists yet, so that frame can be repeated.
		/// </summary>
		public bool _IsFast;

		/// <summary>
		/// Consecutive empty polls in WatingPutFrame; reset to 0 whenever a frame is found or a
		/// repeat becomes due.
		/// </summary>
		private int count = 0 ;
        private bool _fisrt_Iframe = false;
		/// <summary>
		/// Attribute dictionary shared by every reported sample, including the end-of-stream one.
		/// KeyFrameFlag is rewritten before each report, so it describes only the sample being
		/// reported at that moment.
		/// </summary>
		private Dictionary<MediaSampleAttributeKeys, string> _emptySampleDict;
		/// <summary>
		/// Cleared by Close, CloseMedia and the finalizer; the poll loops and GetSampleAsync check
		/// it to stop producing samples.
		/// </summary>
		private bool _isRunning = false;
		private Dictionary<MediaSourceAttributesKeys, string> _mediaSourceAttributes;
		private List<MediaStreamDescription> _mediaStreamDescriptions;
		/// <summary>
		/// FrameTime of the first frame after open or seek, used as the baseline in GetVideoPT; 0
		/// means no baseline has been taken yet.
		/// </summary>
		private long _previousVideoTS = 0;
		/// <summary>
		/// Ticks added to each relative time: 0 for LIVE and SETUP, left at its default 0 for
		/// SEARCH, and 10000000 for other modes.
		/// </summary>
		private int _timeGap;
		private CodecType _videoCodecType;
		private MediaStreamDescription _videoStreamDescription;

		private int _width, _height;

		/// <summary>
		/// Most recent polling thread; each empty request starts a new one and overwrites this
		/// reference.
		/// </summary>
		private Thread _waitFrame;

		private UI_MODE _mode;

		/// <summary>
		/// Presentation time given to the first sample after a baseline is taken, and the offset
		/// added to the samples that follow.
		/// </summary>
		private int _startTS;
        /// <summary>
        /// Ensures the end-of-stream sample is reported at most once.
        /// </summary>
        private bool _IsEnd = false;
        private byte[] _tempPframe; // P_setup 프레임이 나왔을때 전 I or P 프레임 정보를 유지하기 위해 
        private bool _OneFrameMode;
        private long _MediaElementPostion = 0;
        /// <summary>
        /// PCount counts non-key frames since the last SPS/PPS; when one arrives, PMaxCount takes
        /// that count and PCount restarts at 0.
        /// </summary>
        private int PCount;
        private int PMaxCount;
        /// <summary>
        /// Running number written into non-key frames by SetFrameNum. It is incremented before use,
        /// so it runs 1 to 15 and then restarts at 1, and each SPS/PPS resets it to 0.
        /// </summary>
        private byte prebyte;

        public bool OneFrameMode
        {
            get { return _OneFrameMode; }
            // Turning the mode on zeroes _startTS, so OneFrameMode presentation times start from
            // 0; turning it off does not restore the earlier value.
            set 
            { 
                _OneFrameMode = value;
                if(value == true)
                    _startTS = 0;
            }
        }

		/// <summary>
		/// FIFO of reported presentation times, oldest first, each paired with its frame's clock
		/// fields; it is guarded by _quetimelock.
		/// </summary>
		private Queue<H264TimeStamp> _quetime = new Queue<H264TimeStamp>();
		/// <summary>
		/// Empty polls allowed before a SEARCH repeat. Starting from count 0 with the value 20, the
		/// repeat is due on the 22nd check, after 21 sleeps of 5 ms. OneFrameMode sets it to 0 and
		/// nothing here raises it again.
		/// </summary>
		private int maxCount=20;
		private bool _speedMode = true;

		private object _quetimelock = new object();
		 
		/// <summary>
		/// Raised with the peeked frame when the buffered codec is not H.264. The frame stays in
		/// the buffer, and the stream then ends.
		/// </summary>
		public event OnCodecChangedHandler OnCodecChanged;
		/// <summary>
		/// Raised by SetMediaElementPostion in SEARCH mode, once each time SetSearchStart re-arms
		/// it.
		/// </summary>
		public event OnMediaStartedHandler OnMediaStarted;
		byte[] dummyCount = new byte[] { 0x38, 0x58, 0x78, 0x98, 0xb8, 0xd8, 0xF8, 0x18, 0x38, 0x58, 0x78, 0x98, 0xb8, 0xd8 };

		/// <summary>
		/// No buffers are touched here; OpenMediaAsync builds the stream description later from the
		/// width, height and codec given.
		/// </summary>
		public VideoMediaStreamSource( int tileID, int width, int  height, CodecType type, UI_MODE mode )
            : base()
        {
			_emptySampleDict = new Dictionary<MediaSampleAttributeKeys, string>();
			_tileID = tileID;
			_width = width;
			_height = height;
			_videoCodecType = type;
			_mode = mode;
			// Times are in 100-nanosecond ticks, the unit of MediaStreamSample timestamps, so
			// 3000000 is 0.3 s and 10000000 is 1 s.
			switch ( mode )
			{
				case UI_MODE.LIVE:
				case UI_MODE.SETUP:
					_timeGap = 0;
					_startTS = 3000000;
					break;
				case UI_MODE.SEARCH:
					_startTS = 10000000;
					break;
				default:
					_timeGap = 10000000;
					_startTS = 0;
					break;
			}
		}

		/// <summary>
		/// Returns the number of timestamp entries not yet drained by GetTimeStamp(TimeSpan), or -1
		/// only if the queue is null.
		/// </summary>
		public int GetGetFrameCount()
		{
		    if(_quetime != null)
		    {
		        return _quetime.Count;
		    }
		    else
		    {
		        return -1;
		    }
		}

		/// <summary>
		/// Maps a playback position back to frame clock data. Under the lock, it removes and
		/// returns the oldest entry only once the position is strictly past that entry's
		/// presentation time. Example: with a head timestamp of 3400000, position 3400001 returns
		/// the entry and position 3400000 returns null. Only one entry is consumed per call, so a
		/// caller that polls less often than frames arrive needs several calls to catch up. It
		/// returns null when stopped, when the queue is empty or on any exception.
		/// </summary>
		public FrameTime GetTimeStamp(TimeSpan position)
		{
			try
            {
			    long comparePosition = position.Ticks;
			    lock (_quetimelock)
			    {
			        if (!_isRunning)
			        {
			            return null;
			        }

			        if (_quetime != null && _quetime.Count > 0)
			        {
						H264TimeStamp current = _quetime.Peek();
			            if (comparePosition > current.timestamp)
			            {
							current = _quetime.Dequeue();
							return new FrameTime() { m_nGMTime = current.gmttime, m_nLocalTime = current.localtime ,m_nGMTime_low = current.gmttime_low};

			            }
			        }
			    }
			}
			catch (Exception)
            {
				return null;
            }
			return null;
		}

		/// <summary>
		/// Reads the presentation time at index in oldest-first order from a copy of the queue
		/// without removing it. The index must be below the current count, and an empty queue gives
		/// 0.
		/// </summary>
		public long GetTimeStamp(int index)
		{
			if (_quetime != null && _quetime.Count > 0)
			{
				H264TimeStamp[] timestamplist = _quetime.ToArray();
				return timestamplist[index].timestamp;
			}
			return 0;
		}

		/// <summary>
		/// Empties the queue so that later positions are matched only against samples reported
		/// afterwards.
		/// </summary>
		public void ClearAllTimeStamp()
		{
			lock (_quetimelock)
			{
				_quetime.Clear();
			}
		}
		
        /// <summary>
        /// Stops the source: clearing _isRunning ends the poll loops and makes the next sample
        /// request report end of stream. The join happens only if the thread's state reads exactly
        /// Running. A thread inside Sleep reports WaitSleepJoin and is not waited for; it ends on
        /// its own at its next check.
        /// </summary>
        public void Close()
        {
            _isRunning = false;
            if (_waitFrame != null && _waitFrame.ThreadState == System.Threading.ThreadState.Running)
            {
                _waitFrame.Join();
                _waitFrame = null;
            }
        }

		/// <summary>
		/// Called by the media pipeline on close. It stops production, drops all queued timestamps
		/// and releases the kept frame state; OpenMediaAsync creates new descriptions and
		/// attributes afresh.
		/// </summary>
		protected override void CloseMedia()
        {
			_isRunning = false;
			lock ( _quetimelock )
			{
				if ( _quetime != null )
				{
					_quetime.Clear();
					_quetime.TrimExcess();
				}
			}

            if (_waitFrame != null && _waitFrame.ThreadState == System.Threading.ThreadState.Running)
            {
                _waitFrame.Join();
                _waitFrame = null;
            }
            _previousFrameInfo = null;
            _tempPframe = null;
			_mediaSourceAttributes = null;
            _mediaStreamDescriptions = null;
		}

		/// <summary>
		/// Only clears the flag, so any polling thread still using this instance stops at its next
		/// check.
		/// </summary>
		~VideoMediaStreamSource()
		{
			_isRunning = false;
		}

		protected override void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind)
		{
		}

		/// <summary>
		/// Entry point for each sample request from the pipeline. It is also called by the polling
		/// thread and by PrepareH264Video itself when frames are dropped. For a video request with
		/// H.264, a frame is produced or a poll is started. If the source is stopped or
		/// PrepareH264Video fails, one sample with a null stream is reported, which the pipeline
		/// treats as end of stream. While running, requests for other stream types or codecs get no
		/// reply.
		/// </summary>
		protected override void GetSampleAsync(MediaStreamType mediaStreamType)
		{
			bool result = true;
			if ( mediaStreamType == MediaStreamType.Video && _videoCodecType == CodecType.MEDIA_CODEC_H264 )
				result = PrepareH264Video();
			
			if ( !_isRunning || !result )
			{
				try
				{    
					// _IsEnd keeps the end sample from being reported twice when several requests
					// arrive after the stop.
					if ( !_IsEnd )
					{
						_IsEnd = true;
						MediaStreamSample emptyFrameSample = new MediaStreamSample( _videoStreamDescription, null, 0, 0, 0, _emptySampleDict );
						ReportGetSampleCompleted( emptyFrameSample );
						emptyFrameSample = null;
					}
				}
				catch ( Exception e )
				{
					NiwDebug.WriteLine( string.Format( "Exception : {0} - {1}", e.GetBaseException().StackTrace, e ) );
				}
			}
		}
		


		/// <summary>
		/// Produces at most one sample per call. It returns false for a codec change, for a stopped
		/// source and for any mode other than LIVE, SETUP or SEARCH, and GetSampleAsync then ends
		/// the stream. True covers a reported sample, a dropped frame and a started poll thread.
		/// </summary>
		private bool PrepareH264Video()
		{
            if (_mode == UI_MODE.LIVE || _mode == UI_MODE.SETUP)
            {
                if (_isRunning == true)
                {
                    // The tile's buffer lock is held across the peek and the dequeue, so the frame
                    // checked for its codec is the one taken. Dropping a frame re-enters
                    // GetSampleAsync on the same thread, which can take this lock again because
                    // Monitor locks are re-entrant.
                    lock (StreamBuffers.Instance.GetVideoBufferLock(_tileID))
                    {
                        if (StreamBuffers.Instance.GetVideoCount(_tileID) > 0)
                        {
                            FrameInfo info = StreamBuffers.Instance.PeekVideoFrame(_tileID);
                            // Peeking leaves the frame with the other codec in the buffer for
                            // whoever handles the codec change.
                            if (info.codec_type != (int)CodecType.MEDIA_CODEC_H264)
                            {
                                if (OnCodecChanged != null)
                                {
                                    OnCodecChanged.Invoke(info);
                                }
                                return false;
                            }
                            info = StreamBuffers.Instance.GetVideoFrame(_tileID);

                            // An empty dequeue despite a positive count is handled the same way as
                            // an empty buffer.
                            if (info == null)
                            {
                                _waitFrame = new Thread( WatingPutFrame );
                                _waitFrame.IsBackground = true;
                                _waitFrame.Name = "[WEB][LIVE][VideoStreamSource] " + _tileID + ", WaitingPutFrame";
                                _waitFrame.Start();

                                return true;
                            }
                            // Four-byte Annex B start code. The NAL type is the low five bits of
                            // the next byte, and types 7 and 8 (SPS and PPS) mark a key frame; for
                            // example, byte 0x67 & 0x1f gives 7.
                            if (info.Frame[0] == 0 && info.Frame[1] == 0 && info.Frame[2] == 0 && info.Frame[3] == 1)
                            {
                                byte nal = info.Frame[4];
                                byte nalType = (byte)(nal & 0x1f);

                                bool isissps = false;
                                if (nalType == 7 || nalType == 8)
                                    isissps = true;
                                if (isissps)
                                {
                                    if (_fisrt_Iframe == false)
                                    {
                                        _fisrt_Iframe = true;
                                    }
                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = true.ToString();
                                    PMaxCount = PCount;
                                    PCount = 0;
                                    prebyte = 0;
                                }
                                else
                                {
                                    // Before any key frame has passed, this frame is discarded and
                                    // the next one is fetched recursively, so playback starts at a
                                    // decodable frame.
                                    if (_fisrt_Iframe == false)
                                    {
                                        GetSampleAsync(MediaStreamType.Video);
                                        return true;
                                    }

                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = false.ToString();
                                    // Non-key frames whose byte 5 holds one of the two accepted
                                    // values get prebyte written into their header bits by
                                    // SetFrameNum. The two values differ only in bit 0, which
                                    // SetFrameNum rewrites, so a renumbered frame still matches
                                    // later. A frame with a negative frame_type or at most 6 bytes
                                    // is flagged as a key frame instead; the size check also
                                    // guards the read of byte 6.
                                    if (_speedMode)
                                    {
                                        prebyte++;
                                        if (info.frame_type >= 0 && info.frame_size > 6)
                                        {
                                            if (info.Frame[5] == 154 || info.Frame[5] == 155)
                                            {
                                                SetFrameNum(prebyte, ref info.Frame[5], ref info.Frame[6]);
                                            }
                                        }
                                        else
                                        {
                                            _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = true.ToString();
                                        }
                                        if (prebyte >= 15)
                                            prebyte = 0;
                                    }
                                    PCount++;
                                }

                                // Only the first P_SETUP frame is kept. Its first nine bytes, or
                                // the whole frame if shorter, are copied and stay in place until
                                // CloseMedia.
                                if (info.frame_type == (int)La5FrameType.P_SETUP && _tempPframe == null)
                                {
                                    if (info.frame_size < 9)
                                    {
                                        _tempPframe = new byte[info.frame_size];
                                        Array.Copy(info.Frame, _tempPframe, (int)info.frame_size);
                                    }
                                    else
                                    {
                                        _tempPframe = new byte[9];
                                        Array.Copy(info.Frame, _tempPframe, 9);
                                    }
                                }
                                // The stream wraps info.Frame itself, so the bytes edited by
                                // SetFrameNum above are what the sample carries.
                                using (MemoryStream msOut = new MemoryStream(info.Frame))
                                {
									long localPostion = GetVideoPT(info);
                                    MediaStreamSample mediaStreamSample = new MediaStreamSample( _videoStreamDescription, msOut, 0, info.Frame.Length, localPostion, _emptySampleDict );

                                    ReportGetSampleCompleted( mediaStreamSample );
									_LastVideoPT = localPostion;
                                    _TotalCount++;
                                    // Chooses the frame to keep for repeating. SPS/PPS and P_SETUP
                                    // frames are kept as they are. Other frames are kept with
                                    // their data swapped for the nine-byte P_SETUP copy and
                                    // frame_size set to 9 once such a copy exists; otherwise
                                    // nothing is kept. The swap happens after the report, so the
                                    // sample already sent still wraps the full original array.
                                    if (isissps)
                                    {
                                        _previousFrameInfo = info;
                                    }
                                    else if (info.frame_type == (int)La5FrameType.P_SETUP)
                                    {
                                        _previousFrameInfo = info;
                                    }
                                    else if (_tempPframe != null)
                                    {
                                        info.Frame = _tempPframe;
                                        info.frame_size = 9;

                                        _previousFrameInfo = info;
                                    }
                                    else
                                    {
                                        _previousFrameInfo = null;
                                    }
                                    try
                                    {
                                        // Each reported sample gets one entry pairing its
                                        // presentation time with PrintTimeStamp, rec_time_high and
                                        // rec_time_low, for use by GetTimeStamp(TimeSpan).
                                        // Exceptions here are swallowed because the sample has
                                        // already been reported.
                                        lock (_quetimelock)
                                        {
											_quetime.Enqueue( new H264TimeStamp() { timestamp = localPostion, localtime = info.PrintTimeStamp, gmttime = info.rec_time_high, gmttime_low = info.rec_time_low } );
                                        }
                                    }
                                    catch (Exception) { }
                                }


                            }
                            else if (info.Frame[0] == 0 && info.Frame[1] == 0 && info.Frame[2] == 1)
                            {
                                // Three-byte start code: here frame_type from the buffer, not the
                                // NAL header, decides whether this is a key frame, and no
                                // renumbering is done.
                                if (info.frame_type == (int)La5FrameType.I)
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
                                using (MemoryStream msOut = new MemoryStream(info.Frame))
                                {
									long localPostion = GetVideoPT(info);
                                    MediaStreamSample mediaStreamSample = new MediaStreamSample( _videoStreamDescription, msOut, 0, info.Frame.Length, localPostion, _emptySampleDict );

                                    ReportGetSampleCompleted( mediaStreamSample );
									_LastVideoPT = localPostion;
                                    _TotalCount++;
                                    // In LIVE mode, frames of either type are kept.
                                    if (info.frame_type == (int)La5FrameType.I)
                                    {
                                        _previousFrameInfo = info;
                                    }
                                    else
                                    {
                                        _previousFrameInfo = info;
                                    }
                                    lock (_quetimelock)
                                    {
										_quetime.Enqueue( new H264TimeStamp() { timestamp = localPostion, localtime = info.PrintTimeStamp, gmttime = info.rec_time_high, gmttime_low = info.rec_time_low } );
                                    }
                                }
                            }
                            // A frame with neither start code is consumed without reporting a
                            // sample, and the call still returns true.
                            return true;
                        }
                        // 가지고 있는 프레임이 없으면 Thread를 하나 생성해서 프레임이 올때까지 대기하다가 
                        // 들어오면 GetSampleAsync를 불러준다.
                        _waitFrame = new Thread(WatingPutFrame);
                        _waitFrame.IsBackground = true;
                        _waitFrame.Name = "[WEB][LIVE][VideoStreamSource] " + _tileID + ", WaitingPutFrame";
                        _waitFrame.Start();
                        return true;
                    }
                }
            }
            else if (_mode == UI_MODE.SEARCH)
            {
                // SEARCH follows the LIVE steps with three differences: the P_SETUP copy is always
                // nine bytes long, _IsFast can keep a plain frame, and non-I three-byte frames
                // clear the kept frame.
                if (_isRunning == true)
                {
                    lock (StreamBuffers.Instance.GetVideoBufferLock(_tileID))
                    {
                        if (StreamBuffers.Instance.GetVideoCount(_tileID) > 0)
                        {
                            FrameInfo nowFrame = StreamBuffers.Instance.PeekVideoFrame(_tileID);
                            if (nowFrame.codec_type != (int)CodecType.MEDIA_CODEC_H264)
                            {
                                if (OnCodecChanged != null)
                                {
                                    OnCodecChanged.Invoke(nowFrame);
                                }
                                return false;
                            }
                            nowFrame = StreamBuffers.Instance.GetVideoFrame(_tileID);

                            if (nowFrame == null)
                            {
                                _waitFrame = new Thread(WatingPutFrame);
                                _waitFrame.IsBackground = true;
                                _waitFrame.Name = "[WEB][LIVE][VideoStreamSource] " + _tileID + ", WaitingPutFrame";
                                _waitFrame.Start();

                                return true;
                            }
                            if (nowFrame.Frame[0] == 0 && nowFrame.Frame[1] == 0 && nowFrame.Frame[2] == 0 && nowFrame.Frame[3] == 1)
                            {
                                byte nal = nowFrame.Frame[4];
                                byte nalType = (byte)(nal & 0x1f);

                                bool isissps = false;
                                if (nalType == 7 || nalType == 8)
                                    isissps = true;
                                if (isissps)
                                {
                                    if (_fisrt_Iframe == false)
                                    {
                                        _fisrt_Iframe = true;
                                    }
                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = true.ToString();
                                    PMaxCount = PCount;
                                    PCount = 0;
                                    prebyte = 0;
                                }
                                else
                                {
                                    if (_fisrt_Iframe == false)
                                    {
                                        GetSampleAsync(MediaStreamType.Video);
                                        return true;
                                    }

                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = false.ToString();
                                    if (_speedMode)
                                    {
                                        prebyte++;
                                        if (nowFrame.frame_type >= 0 && nowFrame.frame_size > 6)
                                        {
                                            if (nowFrame.Frame[5] == 154 || nowFrame.Frame[5] == 155)
                                            {
                                                SetFrameNum(prebyte, ref nowFrame.Frame[5], ref nowFrame.Frame[6]);
                                            }
                                        }
                                        else
                                        {
                                            _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] = true.ToString();
                                        }
                                        if (prebyte >= 15)
                                            prebyte = 0;
                                    }
                                    PCount++;
                                }

                                // The copy array is always nine bytes long; for a shorter frame,
                                // its tail stays zero.
                                if (nowFrame.frame_type == (int)La5FrameType.P_SETUP && _tempPframe == null)
                                {
                                    _tempPframe = new byte[9];
                                    Array.Copy(nowFrame.Frame, _tempPframe, nowFrame.Frame.Length > 9 ? 9 : nowFrame.Frame.Length);

                                }


                                using (MemoryStream msOut = new MemoryStream(nowFrame.Frame))
                                {
									long localPostion = GetVideoPT(nowFrame);
                                    MediaStreamSample mediaStreamSample = new MediaStreamSample( _videoStreamDescription, msOut, 0, nowFrame.Frame.Length, localPostion, _emptySampleDict );

                                    ReportGetSampleCompleted( mediaStreamSample );
									_LastVideoPT = localPostion;
                                    _TotalCount++;
                                    if (isissps)
                                    {
                                        _previousFrameInfo = nowFrame;
                                    }
                                    else if (nowFrame.frame_type == (int)La5FrameType.P_SETUP)
                                    {
                                        _previousFrameInfo = nowFrame;
                                    }
                                    else if (_tempPframe != null)
                                    {
                                        nowFrame.Frame = _tempPframe;
                                        nowFrame.frame_size = 9;

                                        _previousFrameInfo = nowFrame;
                                    }
                                    else if (_IsFast)
                                    {
                                        // With no nine-byte copy yet, fast search keeps the full
                                        // frame so that WatingPutFrame can repeat it.
                                        _previousFrameInfo = nowFrame;
                                    }
                                    else
                                    {
                                        _previousFrameInfo = null;
                                    }
                                    lock (_quetimelock)
                                    {
										_quetime.Enqueue( new H264TimeStamp() { timestamp = localPostion, localtime = nowFrame.PrintTimeStamp, gmttime = nowFrame.rec_time_high, gmttime_low = nowFrame.rec_time_low } );
                                    }
                                }
                            }
                            else if (nowFrame.Frame[0] == 0 && nowFrame.Frame[1] == 0 && nowFrame.Frame[2] == 1)
                            {
                                if (nowFrame.frame_type == (int)La5FrameType.I)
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
                                using (MemoryStream msOut = new MemoryStream(nowFrame.Frame))
                                {
									long localPostion = GetVideoPT(nowFrame);
                                    MediaStreamSample mediaStreamSample = new MediaStreamSample( _videoStreamDescription, msOut, 0, nowFrame.Frame.Length, localPostion, _emptySampleDict );

                                    ReportGetSampleCompleted( mediaStreamSample );
									_LastVideoPT = localPostion;
                                    _TotalCount++;
                                    if (nowFrame.frame_type == (int)La5FrameType.I)
                                    {
                                        _previousFrameInfo = nowFrame;
                                    }
                                    else
                                    {
                                        _previousFrameInfo = null;
                                    }
                                    lock (_quetimelock)
                                    {
										_quetime.Enqueue( new H264TimeStamp() { timestamp = localPostion, localtime = nowFrame.PrintTimeStamp, gmttime = nowFrame.rec_time_high, gmttime_low = nowFrame.rec_time_low } );
                                    }
                                }
                            }
                            return true;
                        }
                        // 가지고 있는 프레임이 없으면 Thread를 하나 생성해서 프레임이 올때까지 대기하다가 
                        // 들어오면 GetSampleAsync를 불러준다.
                        _waitFrame = new Thread(WatingPutFrame);
                        _waitFrame.IsBackground = true;
                        _waitFrame.Name = "[WEB][LIVE][VideoStreamSource] " + _tileID + ", WaitingPutFrame";
                        _waitFrame.Start();
                        return true;
                    }
                }
            }

            return false;
		}

		/// <summary>
		/// Receives the playback position in ticks. In SEARCH mode, OnMediaStarted fires once the
		/// position reaches 1000000 ticks (0.1 s) in OneFrameMode, or 10000000 ticks (1 s)
		/// otherwise. With _startTS at 10000000, a normal search therefore fires when playback
		/// reaches the first sample.
		/// </summary>
		public void SetMediaElementPostion(long MediaElementPostion)
		{
			_MediaElementPostion = MediaElementPostion;
            if(_mode == UI_MODE.SEARCH)
            {
                if (OneFrameMode)
                {
                    if (_MediaElementPostion >= (TimeSpan.FromSeconds(0.1).Ticks) && _IsMediaStart == false)
                    {
                        if (OnMediaStarted != null)
                        {
                            OnMediaStarted.Invoke();
                        }
                        _IsMediaStart = true;
                    }
                }
                else
                {
                    if (_MediaElementPostion >= (TimeSpan.FromSeconds(1.0).Ticks) && _IsMediaStart == false)
                    {
                        if (OnMediaStarted != null)
                        {
                            OnMediaStarted.Invoke();
                        }
                        _IsMediaStart = true;
                    }
                }
            }

		}

		public void SetSearchStart()
		{
			_IsMediaStart = false;
		}

		/// <summary>
		/// Computes a sample's presentation time. The first frame after open or seek sets the
		/// baseline and gets _startTS. Later frames get their FrameTime distance from the baseline
		/// plus _timeGap and _startTS. Example in LIVE: a baseline of 1000000 and a FrameTime of
		/// 1400000, with _timeGap 0 and _startTS 3000000, gives 3400000.
		/// </summary>
		private long GetVideoPT( FrameInfo fInfo )
		{
			if ( _mode == UI_MODE.LIVE || _mode == UI_MODE.SETUP )
			{
				if ( _previousVideoTS == 0 )
				{
					_previousVideoTS = fInfo.FrameTime;
					return _startTS;
				}
				else
				{
					long videopts = (fInfo.FrameTime - _previousVideoTS) + _timeGap + _startTS;
					return videopts;
				}
			}
			else if ( _mode == UI_MODE.SEARCH )
			{
				if ( _previousVideoTS == 0 )
				{
					_previousVideoTS = fInfo.FrameTime;
					return _startTS;
				}
				else
				{
					// After the first frame, _NextMode and then OneFrameMode take precedence over
					// the baseline formula. Example: a _LastVideoPT of 13000000 gives 16000000. In
					// OneFrameMode, a _TotalCount of 4 gives 2000000, which is 0.2 s per sample;
					// the uint-by-int product is computed as long.
					if ( _NextMode )
						return _LastVideoPT + 3000000;
                    else if (_OneFrameMode)
                    {
                        return _TotalCount * 500000;
                    }
					else
					{
						long videopts = (fInfo.FrameTime - _previousVideoTS) + _timeGap + _startTS;
						return videopts;
					}
				}
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// The reported duration is zero and seeking is disabled. Open completes only for H.264.
		/// _isRunning is set before open completes is reported, so that the first sample request
		/// finds the source running.
		/// </summary>
		protected override void OpenMediaAsync()
		{
			// Descriptions and attributes are built anew on every open, and the same
			// _videoStreamDescription is later passed with every sample.
			_videoStreamDescription = null;
			_mediaStreamDescriptions = new List<MediaStreamDescription>();
			_mediaSourceAttributes = new Dictionary<MediaSourceAttributesKeys, string>();
			if ( _videoCodecType == CodecType.MEDIA_CODEC_H264 )
			{
				Dictionary<MediaStreamAttributeKeys, string> videoStreamAttributes = new Dictionary<MediaStreamAttributeKeys, string>();
				videoStreamAttributes[MediaStreamAttributeKeys.VideoFourCC] = "H264";
				videoStreamAttributes[MediaStreamAttributeKeys.Width] = _width.ToString();
				videoStreamAttributes[MediaStreamAttributeKeys.Height] = _height.ToString();
				_videoStreamDescription = new MediaStreamDescription( MediaStreamType.Video, videoStreamAttributes );
				_mediaStreamDescriptions.Add( _videoStreamDescription );
			}

			// The duration is written as the tick count 0 in invariant culture; together with
			// CanSeek set to false, the source is presented as having no known length.
			_mediaSourceAttributes[MediaSourceAttributesKeys.Duration] = ( TimeSpan.FromSeconds( 0 ).Ticks ).ToString( System.Globalization.CultureInfo.InvariantCulture );
			_mediaSourceAttributes[MediaSourceAttributesKeys.CanSeek] = false.ToString();

			_isRunning = true;

			if ( _mediaStreamDescriptions.Count != 0 )
			{
				// Report that the source has been initialized.
				ReportOpenMediaCompleted( _mediaSourceAttributes, _mediaStreamDescriptions );
			}

			// This progress report is made even when open did not complete, that is, for a codec
			// other than H.264.
			ReportGetSampleProgress( 0.0 );
		}

		/// <summary>
		/// Getsamplealync 에서 else him  메소드 항상 실행 되도록 timer thread
		/// </summary>
		private void WatingPutFrame()
		{
			// Runs on a background thread: exceptions end it silently, and it stops once
			// _isRunning is cleared.
			try
            {
                // LIVE and SETUP only wait. The buffer count is checked every 5 ms, and when a
                // frame appears, GetSampleAsync answers the pending request from this thread.
                if (_mode == UI_MODE.LIVE || _mode == UI_MODE.SETUP)
				{
					while (_isRunning)
					{
						if (StreamBuffers.Instance.GetVideoCount(_tileID) > 0)
						{
							GetSampleAsync(MediaStreamType.Video);
                            count = 0;
							return;
						}
						else
						{
							count++;
                            System.Threading.Thread.Sleep(5);
						}
					}
                }
                else if (_mode == UI_MODE.SEARCH)
                {
                    // SEARCH also waits, but after maxCount empty polls it answers the pending
                    // request by resending _previousFrameInfo with a fresh time. It skips the
                    // resend when _NextMode is set or no frame is kept.
                    while (_isRunning)
                    {
                        if (StreamBuffers.Instance.GetVideoCount(_tileID) > 0)
                        {
                            GetSampleAsync(MediaStreamType.Video);
                            count = 0;
                            return;
                        }
                        else
                        {
                            // OneFrameMode lowers maxCount to 0, so a repeat is due after a single
                            // 5 ms sleep instead of 21.
                            if (_OneFrameMode)
                            {
                                maxCount = 0;
                            }

                            if (count > maxCount)
                            {
                                count = 0;
                                if (_speedMode)
                                {
                                    if (_NextMode == false )
                                    {
                                        // With nothing kept or _NextMode set, polling simply goes
                                        // on; count has already been reset, so the full wait
                                        // starts over.
                                        if (_previousFrameInfo != null)
                                        {
                                            FrameInfo info = _previousFrameInfo;
                                            
                                            if (info.Frame[0] == 0 && info.Frame[1] == 0 && info.Frame[2] == 0 &&
                                                info.Frame[3] == 1)
                                            {
                                                byte nal = info.Frame[4];
                                                byte nalType = (byte)(nal & 0x1f);

                                                bool isissps = false;
                                                if (nalType == 7 || nalType == 8)
                                                    isissps = true;
                                                // The repeat is stamped with the current time from
                                                // WebviewerTimeStampManager, so the baseline formula
                                                // in GetVideoPT measures from that time rather than
                                                // from the original frame time.
                                                info.FrameTime = WebviewerTimeStampManager.CurrentTimeStamp;
                                                if (isissps)
                                                {
                                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] =
                                                        true.ToString();
                                                }
                                                else
                                                {
                                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] =
                                                        false.ToString();
                                                    // Each repeated non-key frame gets the next running
                                                    // number, so consecutive repeats of one frame carry
                                                    // different numbers.
                                                    prebyte++;
                                                    if (info.frame_type >= 0 && info.frame_size > 6)
                                                    {
                                                        if (info.Frame[5] == 154 || info.Frame[5] == 155)
                                                        {
                                                            SetFrameNum(prebyte, ref info.Frame[5], ref info.Frame[6]);
                                                        }
                                                    }
                                                    if (prebyte >= 15)
                                                        prebyte = 0;
                                                }
                                                long TimeStamp = GetVideoPT(info);
                                                // The kept frame is read in full. A frame replaced by
                                                // the nine-byte copy is therefore nine bytes long.
                                                int frameLength = info.Frame.Length;
                                                using (MemoryStream msOut = new MemoryStream(info.Frame, 0, frameLength))
                                                {
                                                    MediaStreamSample mediaStreamSample = new MediaStreamSample(_videoStreamDescription, msOut, 0, frameLength, TimeStamp, _emptySampleDict);

                                                    ReportGetSampleCompleted(mediaStreamSample);
                                                    _LastVideoPT = TimeStamp;
                                                    _TotalCount++;
                                                    // The same object stays kept, so a later empty
                                                    // stretch repeats it again.
                                                    _previousFrameInfo = info;
                                                }
                                                lock (_quetimelock)
                                                {
                                                    _quetime.Enqueue(new H264TimeStamp()
                                                    {
                                                        timestamp = TimeStamp,
                                                        localtime = info.PrintTimeStamp,
                                                        gmttime = info.rec_time_high,
                                                        gmttime_low = info.rec_time_low
                                                    });
                                                }
                                                // The thread ends after one repeat; if the buffer is
                                                // still empty at the next request, that request
                                                // starts a new poll.
                                                return;
                                            }
                                            else if (info.Frame[0] == 0 && info.Frame[1] == 0 && info.Frame[2] == 1)
                                            {
                                                // For three-byte frames, key status again comes from
                                                // frame_type, and no renumbering is done.
                                                if (info.frame_type == (int)La5FrameType.I)
                                                {
                                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] =
                                                        true.ToString();
                                                }
                                                else
                                                {
                                                    _emptySampleDict[MediaSampleAttributeKeys.KeyFrameFlag] =
                                                        false.ToString();
                                                }
                                                info.FrameTime = WebviewerTimeStampManager.CurrentTimeStamp;

                                                long TimeStamp = GetVideoPT(info);
                                                using (MemoryStream msOut = new MemoryStream(info.Frame, 0, info.Frame.Length))
                                                {
                                                    MediaStreamSample mediaStreamSample = new MediaStreamSample(_videoStreamDescription, msOut, 0, info.Frame.Length, TimeStamp, _emptySampleDict);

                                                    ReportGetSampleCompleted(mediaStreamSample);
                                                    _LastVideoPT = TimeStamp;
                                                    _TotalCount++;
                                                    _previousFrameInfo = info;

                                                }
                                                lock (_quetimelock)
                                                {
                                                    _quetime.Enqueue(new H264TimeStamp()
                                                    {
                                                        timestamp = TimeStamp,
                                                        localtime = info.PrintTimeStamp,
                                                        gmttime = info.rec_time_high,
                                                        gmttime_low = info.rec_time_low
                                                    });
                                                }
                                                return;
                                            }
                                        }
                                    }

                                }
                            }
                            count++;
                            System.Threading.Thread.Sleep(5);
                        }
                    }
                }
			}
			catch (Exception)
			{
				
				
			}

		}
		/// <summary>
		/// Seeking only drops the baseline, so the next frame gets _startTS again; buffered frames
		/// and queued timestamps are left as they are.
		/// </summary>
		protected override void SeekAsync(long seekToTime)
		{
			_previousVideoTS = 0;
			ReportSeekCompleted(seekToTime);
		}

		/// <summary>
		/// Only one video stream exists, so switching streams is refused.
		/// </summary>
		protected override void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription)
		{

			throw new NotSupportedException();
		}

		/// <summary>
		/// Writes a 4-bit number into two header bytes. Bit 3 of framenum goes to bit 0 of frame1,
		/// bits 0 to 2 go to bits 5 to 7 of frame2, and all other bits are kept. Example: framenum
		/// 13 (binary 1101) with frame1 0x9A and frame2 0xFF gives frame1 0x9B and frame2 0xBF.
		/// Bits of framenum above bit 3 are dropped.
		/// </summary>
		private void SetFrameNum(byte framenum, ref byte frame1, ref byte frame2)
		{
			frame1 = (byte)(frame1 & 0xFE);
			frame2 = (byte)(frame2 & 0x1F);
			byte highBit = (byte)(framenum & 0x08);
			byte lowBits = (byte)(framenum & 0x07);
			frame1 = (byte)(frame1 | (byte)(highBit >> 3));
			frame2 = (byte)(frame2 | (byte)(lowBits << 5));
		}

		/// <summary>
		/// Receives the frame whose codec is not H.264; that frame is still at the head of the tile
		/// buffer.
		/// </summary>
		public delegate void OnCodecChangedHandler(FrameInfo changedFrame);
		public delegate void OnMediaStartedHandler();
	}
}
