/*
 * Buffers a tile's incoming video and audio frames in two bounded queues, each behind its own
 * lock, and can record them to an AVI file through CAviSave. Producers call PutVideoFrame and
 * PutAudioFrame, and consumers call GetVideoFrame and GetAudioFrame, which also pass each dequeued
 * frame to the writer while recording is on. StartRecord only creates and initialises the writer.
 * Recording begins when the writer reports START_RECORD_OK, and stop events from the writer
 * release it and are forwarded through RecordStop.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI.Common.MediaManager;
using System.Windows.Threading;


namespace SETUP_UI.Common
{
    public delegate void RecordStarted(object obj);
    public delegate void RecordStoped(object obj, AVISAVE_EVENT reason, object arg);
    public delegate void RecordTimechanged(object obj, uint time);


    public class StreamBuffer
    {
        /// <summary>
        /// Queue caps: when a queue already holds this many frames, the next put empties it instead
        /// of enqueuing.
        /// </summary>
        private const int MAX_VIDEO_BUFFER = 60;
        private const int MAX_AUDIO_BUFFER = 60;

        public event RecordStarted RecordStart;
        public event RecordStoped RecordStop;
        public event RecordTimechanged RecordTime;

        public int _tileID;

        uint _audioCodec;
        uint _videoCodec;

        public uint _CurRecTime;

        Queue<FrameInfo>    _videoframeQueue;
        Queue<FrameInfo>    _audioframeQueue;

        object _vbufferlock = new object();
        object _abufferlock = new object();

        /// <summary>
        /// While set, PutVideoFrame drops video frames until one with frame_type 1 arrives.
        /// </summary>
        bool m_bBufReset = false;	    // 버퍼 초기화 요청..
        bool m_bOnlyIframe = false;	    // I-frame만 Queueing 하도록..

        CAviSave	m_pAviSave = null;

        /// <summary>
        /// True from the writer's START_RECORD_OK event until a stop, and frames are written to the
        /// file only while it is set.
        /// </summary>
        private bool m_bRec = false;

        public StreamBuffer()
        {
            _videoframeQueue = new Queue<FrameInfo>();
            _audioframeQueue = new Queue<FrameInfo>();
        }

        /// <summary>
        /// Empties both queues and forgets both codecs. The reset flag makes the video queue
        /// restart at the next frame_type 1 frame, while audio resumes with the next put.
        /// </summary>
        public void Clear()
        {
            lock (_vbufferlock)
            {
                _videoCodec = 0;

                _videoframeQueue.Clear();
                _videoframeQueue.TrimExcess();

                m_bBufReset = true;
            }

            lock (_abufferlock)
            {
                _audioCodec = 0;

                _audioframeQueue.Clear();
                _audioframeQueue.TrimExcess();
            }
        }

        ~StreamBuffer()
        {
            _videoframeQueue.Clear();
            _audioframeQueue.Clear();
        }

        /// <summary>
        /// Returns true only when the mode actually changes. A change also sets the reset flag, so
        /// the video queue refills starting from a frame_type 1 frame.
        /// </summary>
        public bool SetOnlyIframe(bool bIframe)    
        {
	        if( m_bOnlyIframe != bIframe )
	        {
		        // 플래그 값이 바뀌면 버퍼 초기화...
		        m_bBufReset = true;
		        // 혹 만에 하나 i-frame대기 시간이 길어지면...
		        m_bOnlyIframe = bIframe;

		        return true;
	        }

	        m_bOnlyIframe = bIframe;
	        return false;
        }

        public bool GetOnlyIframe() 
        {
	        return m_bOnlyIframe;
        }

        public int GetVideoCount()
        {
            return _videoframeQueue.Count;
        }

        public int GetAudioCount()
        {
            return _audioframeQueue.Count;
        }

        /// <summary>
        /// Exposes the internal lock objects so callers can hold the same lock across several calls
        /// on a queue.
        /// </summary>
        public object GetVideoBufferLock( )
		{
			return _vbufferlock;
		}

		public object GetAudioBufferLock( )
		{
			return _abufferlock;
		}

		/// <summary>
		/// Dequeues the oldest video frame, or returns null when the queue is empty. While
		/// recording, the frame is written to the AVI file here, so only frames that consumers take
		/// out are recorded.
		/// </summary>
		public FrameInfo GetVideoFrame( )
		{
			lock (_vbufferlock)
			{
				if (_videoframeQueue.Count > 0)
				{
					FrameInfo item = _videoframeQueue.Dequeue();
					if( m_bRec )
					{
						RecordVideo(item);
					}
					return item;
				}
				else
					return null;
			}
		}

		public FrameInfo GetAudioFrame()
		{
			lock (_abufferlock)
			{
				if (_audioframeQueue.Count > 0)
				{
					FrameInfo item = _audioframeQueue.Dequeue();
					if( m_bRec )
					{
						RecordAudio(item);
					}
					return item;
				}
				else
					return null;
			}
		}

        /// <summary>
        /// Unlike GetVideoFrame, peeking leaves the frame queued and does not record it.
        /// </summary>
        public FrameInfo PeekVideoFrame()
        {
            lock (_vbufferlock)
            {
                if (_videoframeQueue.Count > 0)
                {
                    return _videoframeQueue.Peek();
                }
                else
                    return null;
            }
        }

        public FrameInfo PeekAudioFrame()
        {
            lock (_abufferlock)
            {
                if (_audioframeQueue.Count > 0)
                {
                    return _audioframeQueue.Peek();
                }
                else
                    return null;
            }
        }

		public void PutVideoFrame(FrameInfo frame)
		{
			lock (_vbufferlock)
			{
				// The codec is taken from every frame offered, even one dropped below, and
				// StartRecord passes the latest value to the writer.
				if (_videoCodec == 0 || _videoCodec != frame.codec_type)
				{
					_videoCodec = frame.codec_type;
				}

				int id = _videoframeQueue.Count;
				// Example: with 60 frames queued, the next put clears the queue, drops that frame
				// and sets the reset flag. Later frames are dropped until a frame_type 1 frame
				// clears the flag and becomes the new first frame.
				if (MAX_VIDEO_BUFFER <= id)
				{
					// invalid frame
					_videoframeQueue.Clear();
					m_bBufReset = true;
				}
				else
				{
					if (m_bBufReset && 1 == frame.frame_type)
					{
						m_bBufReset = false;
					}

					if( !m_bBufReset )
					{
						// In only-I-frame mode, any frame whose type is not 1 is discarded.
						if (!m_bOnlyIframe || (m_bOnlyIframe && 1 == frame.frame_type))
						{
							_videoframeQueue.Enqueue(frame);
						}
					}
				}
			}
		}

		public void PutAudioFrame(FrameInfo frame)
		{
			lock (_abufferlock)
			{
				int id = _audioframeQueue.Count;
				// Audio overflow empties the queue and drops the current frame but sets no reset
				// flag, so the next audio frame is queued normally.
				if (MAX_AUDIO_BUFFER <= id)
				{
					// invalid frame
					_audioframeQueue.Clear();
				}
				else
				{
					if (_audioCodec == 0 || _audioCodec != frame.codec_type)
					{
						_audioCodec = frame.codec_type;
					}

					_audioframeQueue.Enqueue(frame);
				}
			}
		}

		/// <summary>
		/// Does nothing if already recording. Otherwise it creates a new writer with the codecs
		/// seen so far, which are 0 if no frame has arrived since construction or Clear, and leaves
		/// m_bRec to be set by the writer's event.
		/// </summary>
		public void StartRecord(Stream fs, string fileName, System.Windows.Threading.Dispatcher UIDispatcher)
		{
			if( m_bRec )
			{
				return;
			}

			m_pAviSave = new CAviSave();
			m_pAviSave.AviSaveEvent += new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);

			m_pAviSave.InitAviFile(_videoCodec, _audioCodec, fileName, fs, UIDispatcher);

		}

		/// <summary>
		/// START_RECORD_OK raises RecordStart and enables writing. START_RECORD_ERROR reports a
		/// stop and leaves writing off. Each STOP_ and CHANGE_ case raises RecordStop with that
		/// event as the reason, then unsubscribes and drops the writer. TIME_RECORD forwards arg as
		/// a uint.
		/// </summary>
		void m_pAviSave_AviSaveEvent(object sender, AVISAVE_EVENT cmd, object arg)
		{
			switch(cmd)
			{
			case AVISAVE_EVENT.START_RECORD_OK:
				{
					if( RecordStart != null )
					{
						RecordStart(this);
					}
					m_bRec = true;
				}
				break;

			case AVISAVE_EVENT.START_RECORD_ERROR:
				{
					if( RecordStop != null )
					{
						RecordStop(this, AVISAVE_EVENT.START_RECORD_ERROR, null);
					}
					m_bRec = false;
				}
				break;

			case AVISAVE_EVENT.STOP_RECORD_OK:
				{
					if( RecordStop != null )
					{
						RecordStop(this, AVISAVE_EVENT.STOP_RECORD_OK, null);
					}
					m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
					m_pAviSave = null;
				}
				break;

			case AVISAVE_EVENT.STOP_RECORD_ERROR:
				{
					m_bRec = false;
					if( RecordStop != null )
					{
						// Only this case passes the writer's argument, cast to string, on to
						// RecordStop listeners.
						RecordStop(this, AVISAVE_EVENT.STOP_RECORD_ERROR, (string)arg);
					}
					m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
					m_pAviSave = null;
				}
				break;

			case AVISAVE_EVENT.STOP_RECORD_HDD_LIMIT:
				{
					if( RecordStop != null )
					{
                        RecordStop(this, AVISAVE_EVENT.STOP_RECORD_HDD_LIMIT, null);
					}
					m_bRec = false;
					m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
					m_pAviSave = null;
				}
				break;

			case AVISAVE_EVENT.STOP_RECORD_TIME_LIMIT:
				{
					if( RecordStop != null )
					{
                        RecordStop(this, AVISAVE_EVENT.STOP_RECORD_TIME_LIMIT, null);
					}
					m_bRec = false;
					m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
					m_pAviSave = null;
				}
				break;

			case AVISAVE_EVENT.CHANGE_RESOLUTION:
				{
					if( RecordStop != null )
					{
                        RecordStop(this, AVISAVE_EVENT.CHANGE_RESOLUTION, null);
					}
					m_bRec = false;
					m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
					m_pAviSave = null;
				}
				break;

			case AVISAVE_EVENT.CHANGE_CODEC:
				{
					if( RecordStop != null )
					{
                        RecordStop(this, AVISAVE_EVENT.CHANGE_CODEC, null);
					}
					m_bRec = false;
					m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
					m_pAviSave = null;
				}
				break;

			case AVISAVE_EVENT.TIME_RECORD:
				{
					if( RecordTime != null )
					{
						RecordTime(this, (uint)arg);
					}
				}
				break;
			}
		}

		/// <summary>
		/// Clears m_bRec before asking the writer to close, so frames dequeued while it closes are
		/// no longer written. The writer is released later, when its STOP_RECORD_OK event arrives.
		/// </summary>
		public void StopRecord()
		{
			if( !m_bRec)
			{
				return;
			}

			m_bRec = false;
			m_pAviSave.CloseAviFile(AVISAVE_CLOSE.USER);
		}

		void RecordVideo(FrameInfo pVideo)
		{
			if( !m_bRec )
			{
				return;
			}

			m_pAviSave.WriteVideoFrame(pVideo);
		}

		void RecordAudio(FrameInfo pVideo)
		{
			if( !m_bRec )
			{
				return;
			}

			m_pAviSave.WriteAudioFrame(pVideo);
		}
	}
}
