/*
 * Buffers incoming video and audio frames in two bounded queues, each guarded by its own lock,
 * between the code that puts received frames in and the code that takes them out for playback. A
 * reset flag gates video, so after an overflow, Clear or an I-frame-only mode change, queuing
 * resumes only at a frame with frame_type 1. Frames go to a CAviSave recorder as they are
 * dequeued, not as they arrive. Recording state changes only through the recorder's events, which
 * are re-raised as this class's Record events.
 */
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Windows.Browser;

using DataMan.Structs;
using WEB_CLIENT_CC.MediaManager;

namespace WEB_CLIENT_CC.GTileContainer
{
    public class StreamBuffer
    {
        public int _tileID;       // 할당된 타일의 ID => 디버그용
       
        private const int MAX_VIDEO_BUFFER = 60;      ///< 초당 15fps => 60/15=4초 저장
        private const int MAX_AUDIO_BUFFER = 60;      ///< 초당 15fps => 60/15=4초 저장   
        private uint _audioCodec = 0;
        private uint _videoCodec = 0;

        /// <summary>
        /// Separate locks let the audio and video paths run without blocking each other; no method
        /// here holds both at once.
        /// </summary>
        private object _vbufferlock = new object();
        private object _abufferlock = new object();

        private Queue<FrameInfo> _videoframeQueue;
        private Queue<FrameInfo> _audioframeQueue;

        public uint _CurRecTime = 0;

        /// <summary>
        /// When true, PutVideoFrame drops every video frame until one with frame_type 1 arrives, so
        /// the queue restarts on such a frame.
        /// </summary>
        private bool m_bBufReset = false;

        private CAviSave m_pAviSave = null;
        /// <summary>
        /// Set true only by the START_RECORD_OK event and cleared by StopRecord or a failure or
        /// limit event; while false, dequeued frames are not written.
        /// </summary>
        private bool m_bRec = false;

        public event RecordStarted RecordStart;
        public event RecordStoped RecordStop;
        public event RecordTimechanged RecordTime;
        public event RecordIframeInput RecordIframe;

        #region 생성자, 소멸자
		public StreamBuffer()
		{
            _videoframeQueue = new Queue<FrameInfo>();
            _audioframeQueue = new Queue<FrameInfo>();
        }

        /// <summary>
        /// Also sets m_bBufReset, so video queuing resumes only at the next frame_type 1 frame;
        /// frameLastIframe is kept, so GetVideoFrame can still return it.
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
        #endregion

        bool m_bOnlyIframe = false;
        /// <summary>
        /// I 프레임만 출력
        /// </summary>
        /// <param name="bIframe"></param>
        /// <returns>변경 여부</returns>
		public bool SetOnlyIframe(bool bIframe)
		{
			// Switching the mode either way sets m_bBufReset, so PutVideoFrame discards frames
			// until the next frame_type 1 one; setting the same value again returns false and
			// leaves the buffer alone.
			if (m_bOnlyIframe != bIframe)
			{
				m_bBufReset = true;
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
        /// The lock getters let callers hold a queue's lock across several calls; C# lock is
        /// re-entrant on one thread, so these methods still work while it is held.
        /// </summary>
        public object GetVideoBufferLock()
        {
            return _vbufferlock;
        }

        public object GetAudioBufferLock()
        {
            return _abufferlock;
        }

        /// <summary>
        /// Last dequeued frame with frame_type 1; it stands in for skipped frames and for an empty
        /// queue, is null until the first such frame, and survives Clear.
        /// </summary>
        private FrameInfo frameLastIframe;
        public FrameInfo GetVideoFrame()
        {
            lock (_vbufferlock)
            {
                if (_videoframeQueue.Count > 0)
                {
                    FrameInfo pFrame = _videoframeQueue.Dequeue();

                    // Every dequeued frame is recorded, including those the I-frame-only mode
                    // hides, so the recording keeps the full stream.
                    if (m_bRec) RecordVideo(pFrame);

                    if (pFrame.frame_type == 1)
                        frameLastIframe = pFrame;	// I프레임 => 보류, iframe 만 옵션에 필요함

                    // Example with I-frame-only mode on and queue I1, P1, P2: three calls return
                    // I1, I1, I1, each still removing one frame; with the mode off they return I1,
                    // P1, P2.
                    if(!m_bOnlyIframe || (m_bOnlyIframe && pFrame.frame_type == 1))
				        return pFrame;              // I 프레임만 보거나 P 프레임일 경우   2008.7.7
				    else
					    return frameLastIframe;
                }
                // An empty queue repeats the last key frame, or null before any arrived, so a
                // caller polling faster than frames arrive keeps a picture.
                return frameLastIframe; 
            }
        }    

        public FrameInfo GetAudioFrame()
        {
            lock (_abufferlock)
            {
                if (_audioframeQueue.Count > 0)
                {
                    FrameInfo pFrame = _audioframeQueue.Dequeue();
                    if (m_bRec) RecordAudio(pFrame);
                    return pFrame;
                }
                // Unlike video, an empty audio queue yields null.
                return null;
            }
        }
        
        /// <summary>
        /// 사용자 호출 함수, 비디오 프레임을 읽어냄
        /// </summary>
        public FrameInfo PeekVideoFrame()
        {
            // Peeking leaves the frame queued, so it is neither recorded nor filtered by the
            // I-frame-only mode.
            lock (_vbufferlock)
            {
                if (_videoframeQueue.Count > 0)
                    return _videoframeQueue.Peek();
                return null;
            }
        }

        public FrameInfo PeekAudioFrame()
        {
            lock (_abufferlock)
            {
                if (_audioframeQueue.Count > 0)
                    return _audioframeQueue.Peek();
                return null;
            }
        }

        public void PutVideoFrame(FrameInfo frame)
        {
            int nCount;
            
            lock (_vbufferlock)
            {
                // Afterwards _videoCodec always equals this frame's codec_type, even if the frame
                // is then dropped; StartRecord passes that value on.
                if(_videoCodec == 0 || _videoCodec != frame.codec_type)
                    _videoCodec = frame.codec_type;

                nCount = _videoframeQueue.Count;
                // Worked case: with 59 frames queued this frame can be queued; with 60 the whole
                // queue is cleared, this frame dropped and m_bBufReset set.
                if (MAX_VIDEO_BUFFER > nCount)
                {
                    // A frame_type 1 frame both lifts the reset and is queued by the check below.
                    if(m_bBufReset == true && frame.frame_type == 1) // k프레임 리셋
                    {
                        m_bBufReset = false;
                    }

                    if (m_bBufReset == false)
                        _videoframeQueue.Enqueue(frame);
                }
                else
                {
					_videoframeQueue.Clear();
					m_bBufReset = true;
                }
            }
        }

        public void PutAudioFrame(FrameInfo frame)
        {
            int nCount; 

            lock (_abufferlock)
            {
                nCount = _audioframeQueue.Count;
                // Audio overflow clears the queue and drops this frame, but with no reset gate the
                // next audio frame is queued at once; _audioCodec updates only for queued frames.
                if (MAX_AUDIO_BUFFER > nCount)
                {
                    if(_audioCodec == 0 || _audioCodec != frame.codec_type)
                        _audioCodec = frame.codec_type;

                    _audioframeQueue.Enqueue(frame);
                }
                else
                {
                    _audioframeQueue.Clear();
                }
            }
        }

        public void StartRecord(System.IO.Stream fs, string fileName, System.Windows.Threading.Dispatcher UIDispatcher)         //file save 기능
        {
            // m_bRec turns true only when the recorder later reports START_RECORD_OK, so frames
            // dequeued before that event are not recorded.
            if (m_bRec == true) return;

            m_pAviSave = new CAviSave();
            m_pAviSave.AviSaveEvent += new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
            m_pAviSave.IframeInput += new CAviSave.IframeInputEventHandler(m_pAviSave_IframeInput);
            // The codecs passed come from the latest frames put in; after Clear and before any new
            // frame they are 0.
            m_pAviSave.InitAviFile(_videoCodec, _audioCodec, fileName, fs, UIDispatcher);       
        }

        void m_pAviSave_IframeInput(object sender, bool IsInput)
        {
            if (RecordIframe != null)
            {
                RecordIframe(this,IsInput);
            }
        }

        void m_pAviSave_AviSaveEvent(object sender, AVISAVE_EVENT cmd, object arg)
        {
            switch (cmd)
            {
                case AVISAVE_EVENT.START_RECORD_OK:
                    if (RecordStart != null) RecordStart(this);
                    m_bRec = true;
                    break;
                case AVISAVE_EVENT.START_RECORD_ERROR:
                    if (RecordStop != null) RecordStop(this, AVISAVE_EVENT.START_RECORD_ERROR, null);
                    m_bRec = false;
                    break;

                // m_bRec is already false here because StopRecord cleared it; dropping the
                // recorder lets the next StartRecord create a new one.
                case AVISAVE_EVENT.STOP_RECORD_OK:
                    if (RecordStop != null) RecordStop(this, AVISAVE_EVENT.STOP_RECORD_OK, null);
                    m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
                    m_pAviSave = null;                    
                    break;
                case AVISAVE_EVENT.STOP_RECORD_ERROR:
                    m_bRec = false;
                    if (RecordStop != null)
                    {
                        RecordStop(this, AVISAVE_EVENT.STOP_RECORD_ERROR, (string)arg);
                    }
                    m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
                    m_pAviSave = null;
                    break;

                // HDD and time limits, resolution and codec changes end recording alike: listeners
                // get the reason, m_bRec is cleared, and the recorder is unhooked and released.
                case AVISAVE_EVENT.STOP_RECORD_HDD_LIMIT:
                    if (RecordStop != null) RecordStop(this, AVISAVE_EVENT.STOP_RECORD_HDD_LIMIT, null);
                    m_bRec = false;

                    m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
                    m_pAviSave = null;
                    break;

                case AVISAVE_EVENT.STOP_RECORD_TIME_LIMIT:
                    if (RecordStop != null) RecordStop(this, AVISAVE_EVENT.STOP_RECORD_TIME_LIMIT, null);
                    m_bRec = false;

                    m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
                    m_pAviSave = null;
                    break;

                case AVISAVE_EVENT.CHANGE_RESOLUTION:
                    if (RecordStop != null) RecordStop(this, AVISAVE_EVENT.CHANGE_RESOLUTION, null);
                    m_bRec = false;

                    m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
                    m_pAviSave = null;
                    break;

                case AVISAVE_EVENT.CHANGE_CODEC:
                    if (RecordStop != null) RecordStop(this, AVISAVE_EVENT.CHANGE_CODEC, null);
                    m_bRec = false;

                    m_pAviSave.AviSaveEvent -= new CAviSave.AviSaveEventHandler(m_pAviSave_AviSaveEvent);
                    m_pAviSave = null;
                    break;

                // arg must be a boxed uint, or the unboxing cast throws.
                case AVISAVE_EVENT.TIME_RECORD:
                    if (RecordTime != null) RecordTime(this, (uint)arg);
                    break;
            }
        }

        public void StopRecord()
        {
            // Clearing m_bRec before CloseAviFile stops further frame writes; m_pAviSave stays set
            // until the recorder answers with a stop event.
            if (m_bRec == false) return;
            m_bRec = false;

            m_pAviSave.CloseAviFile( AVISAVE_CLOSE.USER );
        }

        private void RecordVideo(FrameInfo pVideo)
        {
            if (m_bRec == false) return;

            m_pAviSave.WriteVideoFrame(pVideo);
            
            // Checked again after the write: if a stop event has been handled by now, m_bRec is
            // false and m_pAviSave is null, so the padding writes below must not run.
            if (m_bRec == false) return;

            // After each real frame, frame_rate codes 0, 1 and 2 add five, four and three empty
            // frames copying its codec, size, rec_time_high and TimeStamp; other codes add none.
            if (pVideo.frame_rate == 0)
            {
                //32fps -> 1fps 오디오 프레임이 비디오 프레임보다 체감상 휠씬 빠름
                FrameInfo dummyFrame = new FrameInfo();
                dummyFrame.codec_type = pVideo.codec_type;
                dummyFrame.frame_width = pVideo.frame_width;
                dummyFrame.frame_height = pVideo.frame_height;
                dummyFrame.rec_time_high = pVideo.rec_time_high;
                dummyFrame.TimeStamp = pVideo.TimeStamp;

                dummyFrame.frame_size = 0;
                dummyFrame.Frame = new byte[0];

                m_pAviSave.WriteVideoFrame(dummyFrame);
                m_pAviSave.WriteVideoFrame(dummyFrame);
                m_pAviSave.WriteVideoFrame(dummyFrame);
                m_pAviSave.WriteVideoFrame(dummyFrame);
                m_pAviSave.WriteVideoFrame(dummyFrame);

            }
            else if (pVideo.frame_rate == 1)
            {
                //16fps -> 1fps 오디오 프레임이 비디오 프레임보다 체감상 휠씬 빠름
                FrameInfo dummyFrame = new FrameInfo();
                dummyFrame.codec_type = pVideo.codec_type;
                dummyFrame.frame_width = pVideo.frame_width;
                dummyFrame.frame_height = pVideo.frame_height;
                dummyFrame.rec_time_high = pVideo.rec_time_high;
                dummyFrame.TimeStamp = pVideo.TimeStamp;

                dummyFrame.frame_size = 0;
                dummyFrame.Frame = new byte[0];

                m_pAviSave.WriteVideoFrame(dummyFrame);
                m_pAviSave.WriteVideoFrame(dummyFrame);
                m_pAviSave.WriteVideoFrame(dummyFrame);
                m_pAviSave.WriteVideoFrame(dummyFrame);
            }
            else if (pVideo.frame_rate == 2)
            {
                //11fps -> 1fps 오디오 프레임이 비디오 프레임보다 체감상 휠씬 빠름
                FrameInfo dummyFrame = new FrameInfo();
                dummyFrame.codec_type = pVideo.codec_type;
                dummyFrame.frame_width = pVideo.frame_width;
                dummyFrame.frame_height = pVideo.frame_height;
                dummyFrame.rec_time_high = pVideo.rec_time_high;
                dummyFrame.TimeStamp = pVideo.TimeStamp;

                dummyFrame.frame_size = 0;
                dummyFrame.Frame = new byte[0];

                m_pAviSave.WriteVideoFrame(dummyFrame);
                m_pAviSave.WriteVideoFrame(dummyFrame);
                m_pAviSave.WriteVideoFrame(dummyFrame);
            }           
        }

        private void RecordAudio(FrameInfo pVideo)
        {
            // Audio frames are written as they are, with no padding frames.
            if (m_bRec == false) return;

            m_pAviSave.WriteAudioFrame(pVideo);
        }
	}
}
