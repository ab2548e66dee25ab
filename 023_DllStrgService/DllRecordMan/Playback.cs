using System;
using System.Collections.Generic;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;

namespace DllRecordMan
{
    /// <summary>
    /// Playback of one camera's recordings as a stream named by the agent media ID of the open
    /// request: its frames go back to the system manager (OnMedia) at the pace they were
    /// recorded, divided by the speed; it can be paused, stepped, moved to a time, played
    /// forward, or searched forward/backward over I frames.
    /// </summary>
    class Playback
    {
        public readonly uint m_nMediaID;
        public readonly uint m_nUID;

        private readonly RecordMan m_RecordMan;
        private readonly List<RecordFrame> m_lstFrame;
        private readonly object m_Lock = new object();
        private int m_nPos;
        /// <summary>
        /// The sign of MediaCtrl m_nSpeed sets this; m_nSpeed itself always stays 1 or more.
        /// </summary>
        private int m_nDirection = 1;       // 1 forward, -1 backward
        private bool m_bIFrameOnly;
        private int m_nSpeed = 1;
        private bool m_bPause;
        /// <summary>
        /// Volatile because PlayProc reads it outside the lock, while Control, Stop and SendFrame
        /// clear it from other threads.
        /// </summary>
        private volatile bool m_bRun = true;
        private readonly AutoResetEvent m_Wake = new AutoResetEvent(false);
        private uint m_nSeqID;

        public Playback(RecordMan RecordMan, MediaReq MedReq, List<RecordFrame> lstFrame)
        {
            m_RecordMan = RecordMan;
            m_nMediaID = MedReq.m_nAgentMID;
            m_nUID = MedReq.m_nUID;
            m_lstFrame = lstFrame;
            m_bPause = MedReq.m_bPause != 0;
            // A -1 here makes IsEmpty true. The thread below is started anyway, so the caller has
            // to Stop it.
            m_nPos = FindIFrame(MedReq.m_tStart, 1);
            // A background thread, so a playback never keeps the process alive.
            new Thread(PlayProc) { IsBackground = true, Name = "Playback " + m_nMediaID }.Start();
        }

        public bool IsEmpty
        {
            get { return m_nPos < 0; }
        }

        /// <summary>
        /// Index of the first I frame at or after tTime (nDirection 1) or at or before it (-1);
        /// -1 when there is none.
        /// </summary>
        int FindIFrame(DateTime tTime, int nDirection)
        {
            if (nDirection > 0)
            {
                for (int i = 0; i < m_lstFrame.Count; i++)
                    if (m_lstFrame[i].FrameType == FRAME_TYPE.FRAME_TYPE_I && m_lstFrame[i].Time >= tTime)
                        return i;
            }
            else
            {
                for (int i = m_lstFrame.Count - 1; i >= 0; i--)
                    if (m_lstFrame[i].FrameType == FRAME_TYPE.FRAME_TYPE_I && m_lstFrame[i].Time <= tTime)
                        return i;
            }
            return -1;
        }

        int NextPos(int nPos, int nDirection, bool bIFrameOnly)
        {
            // Steps one way from nPos and returns -1 past either end of the list, so the start
            // position itself is never returned.
            for (int i = nPos + nDirection; i >= 0 && i < m_lstFrame.Count; i += nDirection)
            {
                if (bIFrameOnly && (m_lstFrame[i].MediaType != MEDIA_TYPE.MEDIA_TYPE_VIDEO || m_lstFrame[i].FrameType != FRAME_TYPE.FRAME_TYPE_I))
                    continue;
                return i;
            }
            return -1;
        }

        public void Control(MediaCtrl Ctrl)
        {
            lock (m_Lock)
            {
                if (Ctrl.m_tStart > new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))
                {
                    int nPos = FindIFrame(Ctrl.m_tStart, 1);
                    if (nPos < 0)
                        nPos = FindIFrame(Ctrl.m_tStart, -1);
                    if (nPos >= 0)
                        m_nPos = nPos;
                }

                // The speed loses its sign and is at least 1. For example, -4 gives speed 4
                // backward, and 0 gives speed 1 forward.
                int nSpeed = Math.Max(1, Math.Abs(Ctrl.m_nSpeed));
                switch (Ctrl.m_nControl)
                {
                    case MEDIA_CONTROL.C_MEDIA_CONTROL_PAUSE:
                        m_bPause = true;
                        break;
                    case MEDIA_CONTROL.PLAY:
                    case MEDIA_CONTROL.SLOW_PLAY:
                        m_bPause = false;
                        m_nDirection = Ctrl.m_nSpeed < 0 ? -1 : 1;
                        m_bIFrameOnly = m_nDirection < 0;
                        m_nSpeed = nSpeed;
                        break;
                    case MEDIA_CONTROL.SEEK:
                        m_bPause = false;
                        m_nDirection = 1;
                        m_bIFrameOnly = true;
                        m_nSpeed = nSpeed;
                        break;
                    case MEDIA_CONTROL.C_MEDIA_CONTROL_BACK_SEARCH:
                        m_bPause = false;
                        m_nDirection = -1;
                        m_bIFrameOnly = true;
                        m_nSpeed = nSpeed;
                        break;
                    case MEDIA_CONTROL.STEP:
                        m_bPause = true;
                        if (m_nPos >= 0)
                        {
                            int nPos = NextPos(m_nPos, Ctrl.m_nSpeed < 0 ? -1 : 1, Ctrl.m_nSpeed < 0);
                            if (nPos >= 0)
                            {
                                m_nPos = nPos;
                                SendFrame(m_lstFrame[nPos]);
                            }
                        }
                        break;
                    case MEDIA_CONTROL.STOP:
                        m_bRun = false;
                        break;
                }
            }
            // Wakes the play thread, so a new position, speed, pause or stop applies without
            // waiting out the current frame delay.
            m_Wake.Set();
        }

        public void Stop()
        {
            m_bRun = false;
            m_Wake.Set();
        }

        void SendFrame(RecordFrame Frame)
        {
            MediaObj MedObj = new MediaObj();
            MedObj.m_nMediaID = m_nMediaID;
            MedObj.m_nUID = m_nUID;
            MedObj.m_nSeqID = m_nSeqID++;
            MedObj.m_nMediaType = Frame.MediaType;
            MedObj.m_nFrameType = Frame.FrameType;
            MedObj.m_nCodecType = Frame.CodecType;
            MedObj.m_tTime = Frame.Time;
            // Negative for backward play.
            MedObj.m_nSpeed = m_nSpeed * m_nDirection;
            MedObj.m_btData = Frame.ReadData();
            // The stream is gone at the system manager (closed): playback ends.
            if (m_RecordMan.SendMedia(MedObj) < 0)
                m_bRun = false;
        }

        void PlayProc()
        {
            while (m_bRun)
            {
                RecordFrame Frame = null, Next = null;
                int nSpeed;
                lock (m_Lock)
                {
                    // When paused or past the end, nothing is sent and the thread polls once a
                    // second or on a wake.
                    if (!m_bPause && m_nPos >= 0)
                    {
                        Frame = m_lstFrame[m_nPos];
                        int nNext = NextPos(m_nPos, m_nDirection, m_bIFrameOnly);
                        Next = nNext >= 0 ? m_lstFrame[nNext] : null;
                        // The position moves on before the frame is sent, so a Control call made
                        // during the send acts on the next loop.
                        m_nPos = nNext;
                    }
                    nSpeed = m_nSpeed;
                }

                if (Frame == null)
                {
                    m_Wake.WaitOne(1000);
                    continue;
                }

                // Sent outside the lock, so reading the frame data and OnMedia never block
                // Control.
                SendFrame(Frame);
                if (Next != null)
                {
                    // The wait is the recorded gap divided by the speed, capped at 1 s. For
                    // example, frames 40 ms apart at speed 2 wait 20 ms, and a 5 s gap waits 1000
                    // ms. Abs keeps backward gaps positive. After the last frame there is no wait.
                    double dWait = Math.Abs((Next.Time - Frame.Time).TotalMilliseconds) / nSpeed;
                    m_Wake.WaitOne((int)Math.Min(1000, dWait));
                }
            }
        }
    }

    public partial class RecordMan
    {
        private readonly Dictionary<uint, Playback> m_dicPlayback = new Dictionary<uint, Playback>();

        internal int SendMedia(MediaObj MedObj)
        {
            IManInputSink Sink = GetInputSink(MAN_TYPE.STRG_SYSTEM);
            // -1 when the system manager has no sink, which makes SendFrame end the playback.
            return Sink != null ? Sink.OnMedia(MedObj) : -1;
        }

        /// <summary>
        /// Opens playback of the camera (MediaReq m_nUID) from the first I frame at or after
        /// m_tStart, up to m_tEnd when it is set; NOT_FOUND when nothing is recorded there.
        /// </summary>
        int Req_PlaybackOpen(RequestObj ReqObj)
        {
            // m_lstData[0] must be a MediaReq, or the cast throws.
            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];
            List<RecordFrame> lstFrame = ReadFrames(MedReq.m_nUID);
            // The end bound applies only when m_tEnd is later than m_tStart; otherwise play runs
            // to the last recorded frame.
            if (MedReq.m_tEnd > MedReq.m_tStart)
                lstFrame = lstFrame.FindAll(f => f.Time <= MedReq.m_tEnd);

            Playback Play = new Playback(this, MedReq, lstFrame);
            if (Play.IsEmpty)
            {
                // Stops the thread the constructor already started.
                Play.Stop();
                ReqObj.m_nResCode = RES_CODE.NOT_FOUND;
                return OnResponseEx(ReqObj);
            }

            Playback Old = null;
            // A new open with the same agent media ID replaces the running playback. The old one
            // is stopped outside the lock.
            lock (m_dicPlayback)
            {
                m_dicPlayback.TryGetValue(MedReq.m_nAgentMID, out Old);
                m_dicPlayback[MedReq.m_nAgentMID] = Play;
            }
            if (Old != null)
                Old.Stop();

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return OnResponseEx(ReqObj);
        }

        int Req_PlaybackClose(RequestObj ReqObj)
        {
            // Every MediaReq in the list is closed. IDs with no playback are skipped, and the
            // answer is always RES_OK.
            foreach (BaseObj Obj in ReqObj.m_lstData)
            {
                MediaReq MedReq = Obj as MediaReq;
                if (MedReq == null)
                    continue;
                Playback Play = null;
                lock (m_dicPlayback)
                {
                    if (m_dicPlayback.TryGetValue(MedReq.m_nAgentMID, out Play))
                        m_dicPlayback.Remove(MedReq.m_nAgentMID);
                }
                if (Play != null)
                    Play.Stop();
            }

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// MediaCtrl of a playback (m_lstMediaID[0] = its agent media ID).
        /// </summary>
        int Req_PlaybackControl(RequestObj ReqObj)
        {
            MediaCtrl Ctrl = (MediaCtrl)ReqObj.m_lstData[0];
            Playback Play = null;
            lock (m_dicPlayback)
            {
                // Only the first media ID is used, and the others are ignored.
                if (Ctrl.m_lstMediaID != null && Ctrl.m_lstMediaID.Count > 0)
                    m_dicPlayback.TryGetValue(Ctrl.m_lstMediaID[0], out Play);
            }

            if (Play == null)
            {
                ReqObj.m_nResCode = RES_CODE.NOT_FOUND;
                return OnResponseEx(ReqObj);
            }

            Play.Control(Ctrl);
            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return OnResponseEx(ReqObj);
        }

        void StopPlaybackAll()
        {
            Playback[] arrPlay;
            // Copied and cleared under the lock, then stopped outside it.
            lock (m_dicPlayback)
            {
                arrPlay = new Playback[m_dicPlayback.Count];
                m_dicPlayback.Values.CopyTo(arrPlay, 0);
                m_dicPlayback.Clear();
            }
            foreach (Playback Play in arrPlay)
                Play.Stop();
        }
    }
}
