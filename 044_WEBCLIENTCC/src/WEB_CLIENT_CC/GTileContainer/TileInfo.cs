/*
 * Tracks the state of one video tile: its camera and media-session fields, a playback time window,
 * and two one-shot timers. Incoming video frames go through PutVideoFrame. It admits only frames
 * inside the window, forwards them to the shared StreamBuffers store under _tileID, and arms an
 * auto-pause timer near the window edges or on out-of-window frames. Opening media is gated by
 * m_bIsEnableMedia, which OnReponse clears after an open result and sets after a close result, so
 * an open request from OnExexute waits until the previous session is closed. Listeners learn of
 * changes through InfoChange for status and TileFire for auto-pause and media-open, and TileFire
 * can be raised from timer threads as well as the caller's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WEB_CLIENT_CC.Structs;

namespace WEB_CLIENT_CC.GTileContainer
{
    public class TileInfo
    {
        /// <summary>
        /// Holds sequence numbers registered through AddSeq and queried by IsSeq; duplicates are
        /// kept, and the list is emptied only by Init.
        /// </summary>
        List<UInt16> m_listSeq = new List<UInt16>();

        public delegate void InfoChangeHandler(object sender);
        public event InfoChangeHandler InfoChange;

        public delegate void TileFireHandler(object sender, TILE_FIRE evt);
        public event TileFireHandler TileFire;

        public int MediaType { get; set; }
        public int _tileID;
        public int _showtileID;
        public int _cameraID;
        public int _cameraID_Req;
        public UInt32 _mediaSessionID;
        public int _activeIndex;
        public int _mediaID;
        public int _trackID;
        public int _bitrateControl;
        public int _gopSize;
        private TILE_STATUS status = TILE_STATUS.EMPTY;
        /// <summary>
        /// Raises InfoChange only when the value actually differs, so assigning the current status
        /// again sends no notification.
        /// </summary>
        public TILE_STATUS _status
        {
            get
            {
                return status;
            }
            set
            {
                if (status != value)
                {
                    status = value;
                    if (InfoChange != null) InfoChange(this);
                }
            }
        }
        public string _name;
        public bool _click;
        public bool _recording;
        public bool _isMute;
        public bool _isAudio;
        public double _volume;

        public int _ptzcap;
        public int _usercap;

        public long m_nStartTime;
        public long m_nEndTime;
        public long m_nMinTimeOfDay;
        public long m_nMaxTimeOfDay;
        public long m_nLastFrameTime;
        public SEARCH_PLAYSTATE m_ePlayState;
        public SEARCH_PLAYSTATE m_ePrePlayState;
        public int m_nPlaySpeed;
        public int m_nPrePlaySpeed;
        public int m_nNextFrameCount;
        public int m_nTotalFrameCount;
        public int m_nCodecType;
        /// <summary>
        /// Both timers are one-shot. The auto-pause timer calls AutoPause 5000 ms after it is
        /// armed, and the enable-media timer retries MediaOpen after 100 ms while opening is
        /// blocked; their callbacks run on thread-pool threads.
        /// </summary>
        public System.Threading.Timer m_timerAutoPause;
        public System.Threading.Timer m_timerEnableMedia;
        public bool m_bIsEnableMedia;

        public double m_dBufferingFps;
        public long m_nShowFrameTimeUTC;
        public long m_nShowFrameTimeUTC_low;
        public long m_nShowFrameTimeLocal;

        public int m_nCountFpsMode;
        FrameInfo m_frmPreviousFrameInfo;

        public TileInfo()
        {

            Init();
        }

        /// <summary>
        /// Resets playback and media state so the tile can be reused, and sets m_bIsEnableMedia so
        /// the next open fires at once. Setting _status here goes through the property, so
        /// InfoChange fires only when the tile was not already EMPTY, which is never the case when
        /// called from the constructor.
        /// </summary>
        public void Init()
        {
            _cameraID = 0;
            _activeIndex = 0;
            _status = TILE_STATUS.EMPTY;
            _name = "";
            _recording = false;
            _isMute = false;
            _isAudio = false;
            // audio volume is 50% by default
            _volume = 0.5;
            _ptzcap = 0;
            m_nShowFrameTimeLocal = 0;
            m_nStartTime = 0;
            m_nEndTime = 0;
            m_nMinTimeOfDay = 0;
            m_nMaxTimeOfDay = 0;
            m_nLastFrameTime = 0;
            m_ePlayState = SEARCH_PLAYSTATE.NONE;
            m_ePrePlayState = SEARCH_PLAYSTATE.NONE;
            m_nPrePlaySpeed = 0;
            m_nPlaySpeed = 0;
            m_nNextFrameCount = 0;
            m_nCodecType = 0;
            m_nTotalFrameCount = 0;
            // Pending timers are disposed before their references are dropped.
            if (m_timerAutoPause != null) m_timerAutoPause.Dispose();
            m_timerAutoPause = null;
            if (m_timerEnableMedia != null) m_timerEnableMedia.Dispose();
            m_timerEnableMedia = null;
            this.m_listSeq.Clear();
            this.m_listSeq.TrimExcess();
            m_bIsEnableMedia = true;
            m_nCountFpsMode = 0;
            m_frmPreviousFrameInfo = null;
        }
        /// <summary>
        /// Any open result, success or failure, blocks further opens until a close result of either
        /// outcome re-enables them; only a failed open changes the status.
        /// </summary>
        public void OnReponse(TILE_RESPONSECODE res)
        {
            switch (res)
            {
                case TILE_RESPONSECODE.MEDIAOPEN_OK:
                    m_bIsEnableMedia = false;
                    break;
                case TILE_RESPONSECODE.MEDIAOPEN_FAILED:
                    m_bIsEnableMedia = false;
                    _status = TILE_STATUS.MEDIA_FAILED;
                    break;
                case TILE_RESPONSECODE.MEDIACLOSE_OK:
                    m_bIsEnableMedia = true;
                    break;
                case TILE_RESPONSECODE.MEDIACLOSE_FAILED:
                    m_bIsEnableMedia = true;
                    break;
            }
        }
        public void AddSeq(UInt16 seq)
        {
            m_listSeq.Add(seq);
        }

        public bool IsSeq(UInt16 seq)
        {
            bool ret = false;
            ret = m_listSeq.Contains(seq);
            return ret;
        }

        /// <summary>
        /// A MEDIAOPEN request records the camera being requested and clears the session ID before
        /// handing off to MediaOpen, which may defer the actual open.
        /// </summary>
        public void OnExexute(TILE_EXECUTE exec)
        {
            switch (exec)
            {
                case TILE_EXECUTE.MEDIAOPEN:
                    _cameraID_Req = _cameraID;
                    _mediaSessionID = 0;
                    MediaOpen(this);
                    break;

                case TILE_EXECUTE.MEDIACLOSE:
                    break;
            }
        }

        public void PutVideoFrame(FrameInfo frame)
        {
            // The frame is accepted only if rec_time_high lies between m_nMinTimeOfDay and the
            // smaller of m_nEndTime and m_nMaxTimeOfDay; m_nStartTime is not part of this check.
            if ((m_nMinTimeOfDay <= frame.rec_time_high) &&
                (m_nEndTime >= frame.rec_time_high) &&
                (m_nMaxTimeOfDay >= frame.rec_time_high))
            {
                m_frmPreviousFrameInfo = frame;
                StreamBuffers.Instance.PutVideoFrame(_tileID, frame);
                m_nLastFrameTime = frame.rec_time_high;

                // Each accepted frame cancels a pending auto-pause, so playback that keeps
                // delivering frames is not paused.
                if (m_timerAutoPause != null)
                {
                    m_timerAutoPause.Dispose();
                    m_timerAutoPause = null;
                }
                // Within 60 of either edge, the timer is re-armed while playing in any direction.
                // Example: with start 1000 and end 2000, a frame at 1950 meets 2000 - 60 = 1940 <=
                // 1950, so AutoPause fires 5 s later unless another accepted frame cancels it
                // first.
                if ((m_nStartTime + 60) >= frame.rec_time_high ||
                    (m_nEndTime - 60) <= frame.rec_time_high)
                {
                    if (m_ePlayState == SEARCH_PLAYSTATE.FF || m_ePlayState == SEARCH_PLAYSTATE.FR ||
                        m_ePlayState == SEARCH_PLAYSTATE.PLAY || m_ePlayState == SEARCH_PLAYSTATE.REV_PLAY)
                    {
                        if (m_timerAutoPause == null)
                        {
                            m_timerAutoPause = new System.Threading.Timer(new System.Threading.TimerCallback(AutoPause), null, 5000, -1);
                        }
                    }
                }
            }
            else
            {
                // An out-of-window frame starts the timer only if none is pending, so repeated
                // rejected frames do not push the pause back.
                if (m_timerAutoPause == null)
                {
                    m_timerAutoPause = new System.Threading.Timer(new System.Threading.TimerCallback(AutoPause), null, 5000, -1);
                }
            }
        }

        public void PutAudioFrame(FrameInfo frame)
        {
            // 오디오는 큐에 무조건 넣지 않고, Recording이 설정되면 타일의 큐에 무조건 삽고하고
            // Recording이 설정되지 않으면 그냥 골라서 버림
            if (_recording || _click)
            {
                StreamBuffers.Instance.PutAudioFrame(_tileID, frame);
            }
        }

        /// <summary>
        /// 타일에 쌓인 큐의 강졔를 리턴함
        /// </summary>
        public int GetQueueCount()
        {
            // The count is read from the shared StreamBuffers entry for _tileID rather than held
            // in this object.
            return StreamBuffers.Instance.GetVideoCount(_tileID);
        }

        public bool GetIFrameMode()
        {
            return StreamBuffers.Instance.GetOnlyIframe(_tileID);
        }

        /// <summary>
        /// 타일에 쌓인 큐를 자동 Pause 시키도록 이벤트 발생시킴
        /// </summary>
        /// <param name="arg"></param>
        private void AutoPause(Object arg)
        {
            // Runs on a thread-pool thread, so handlers that touch WPF elements must marshal to
            // the UI dispatcher.
            if (TileFire != null) TileFire(this, TILE_FIRE.AUTOPAUSE);
        }

        /// <summary>
        /// Also serves as the retry timer callback, and the arg value is ignored. Any earlier retry
        /// timer is dropped first. Then either TILE_FIRE.MEDIAOPEN is raised, or a new 100 ms
        /// one-shot retry is scheduled, and this repeats until OnReponse receives a close result.
        /// </summary>
        private void MediaOpen(Object arg)
        {
            if (m_timerEnableMedia != null)
            {
                m_timerEnableMedia.Dispose();
                m_timerEnableMedia = null;
            }
            if (m_bIsEnableMedia)
            {
                if (TileFire != null) TileFire(this, TILE_FIRE.MEDIAOPEN);
            }
            else
            {
                if (m_timerEnableMedia == null)
                {
                    m_timerEnableMedia = new System.Threading.Timer(new System.Threading.TimerCallback(MediaOpen), null, 100, -1);
                }
            }
        }

        /// <summary>
        /// Records the new play state and restarts the 5 s auto-pause countdown whatever the state,
        /// replacing any pending one.
        /// </summary>
        public void MediaControl(SEARCH_PLAYSTATE playstate)
        {
            m_ePlayState = playstate;
            if (m_timerAutoPause != null)
            {
                m_timerAutoPause.Dispose();
                m_timerAutoPause = null;
            }
            if (m_timerAutoPause == null)
            {
                m_timerAutoPause = new System.Threading.Timer(new System.Threading.TimerCallback(AutoPause), null, 5000, -1);
            }
        }
    }
}
