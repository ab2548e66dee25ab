/*
 * Tracks the per-stream state of one media session and turns device timestamps into recording
 * times. IsValidFrameSequence checks each video frame against the last accepted sequence number
 * and the frame's position in the GOP. CalibrateRecTime maps a millisecond timestamp onto a
 * wall-clock base, giving whole seconds plus milliseconds, and nudges or resets that base when it
 * drifts from the reference time. TimeChanged clears the base so the next CalibrateRecTime call
 * rebuilds it. CalibrateRecTime locks on the session object itself; the frame check takes no lock.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using CommonLib;
using CommonLib.SocketPacket;
using CommonLib.Alarm;
using CommonLib.Control;
using CommonLib.Units;
using NiwLib.Util;
using CommonLib.Profile;
using CommonLib.Handle;

namespace DllMediaMan
{
    class MediaSession : IDisposable
    {
        public uint m_nMediaID;
        public uint m_nDeviceUID;
        public uint m_nUID;
        public uint m_nVideoUID;
        public byte[] m_aOID;
        public STREAM_TYPE m_nStreamType;
        public uint m_nStatus;
        public ushort m_nVideoSequence;
        public ushort m_nAudioSequence;
        /// <summary>
        /// Base second for computed recording times; 0 means no base has been set yet.
        /// </summary>
        public uint m_nStartRecTime;
        public uint m_nStartCamRecTime;
        public int m_nStartCamRecTimeGap;
        public uint m_nStartTimeStamp;
        /// <summary>
        /// Millisecond correction added to every computed time. It moves by 4 per call while the
        /// time drifts and is cleared on each rebase.
        /// </summary>
        public int m_nStartTimeStampAdj;
        public uint m_nLastTimeStamp;
        /// <summary>
        /// Sequence of the last frame accepted by IsValidFrameSequence; a rejected frame leaves it
        /// unchanged.
        /// </summary>
        public uint m_nLastXnsVideoSequence;
        /// <summary>
        /// Frames counted since the last type 1 frame, which resets it to 1.
        /// </summary>
        public ushort m_nFrameCount;
        public bool m_bCovert;
        public bool m_bVideoOn;
        public bool m_bAudioOn;
        public uint m_nReplaySequencePre;
        public bool m_bReplaySequenceErr;
        public bool m_bTimeReverse;
        public string m_sName;
        public uint m_nVideoCnt;
        public uint m_nAudioCnt;

        public uint m_nReplaySequenceSkipCnt;
        public uint m_nReplaySequenceDropCnt;
        public uint m_nTimeReverseCnt;
        public uint m_nTimeLongDelayCnt;

        public MediaSession()
        {
            m_nMediaID = 0;
            m_nDeviceUID = 0;
            m_nUID = 0;
            m_nVideoUID = 0;
            m_nStreamType = 0;
            m_nStatus = 0;
            m_nVideoSequence = 0;
            m_nAudioSequence = 0;
            m_nStartRecTime = 0;
            m_nStartCamRecTime = 0;
            m_nStartCamRecTimeGap = 0;
            m_nStartTimeStamp = 0;
            m_nStartTimeStampAdj = 0;            
            m_nLastTimeStamp = 0;
            m_nLastXnsVideoSequence = 0;
            m_nFrameCount = 0;
            m_bCovert = false;
            m_bVideoOn = true;
            m_bAudioOn = true;
            m_nReplaySequencePre = 0;
            m_bReplaySequenceErr = false;
            m_bTimeReverse = false;
            m_aOID = new byte[10];
            m_sName = "";
            m_nTimeReverseCnt = 0;
            m_nTimeLongDelayCnt = 0;
        }

        /// <summary>
        /// Type 1 always passes and restarts the count. Type 2 fails when the sequence gap since
        /// the last accepted frame exceeds nPGroupCount, and type 3 fails when it exceeds 1. Either
        /// also fails when the count has already reached nGOPSize, and the count is incremented
        /// only when the gap test passes. For example, last 100, nSequence 103 and nPGroupCount 2
        /// give a gap of 3, so the frame fails. Any other type fails.
        /// </summary>
        public bool IsValidFrameSequence(ushort nFrameType, ushort nGOPSize, ushort nPGroupCount, uint nSequence)
        {
            bool ret = true;
            switch (nFrameType)
            {
                case 1:
                    {
                        m_nFrameCount = 1;
                    }
                    break;
                case 2:
                    {
                        // The subtraction is unsigned, so a sequence lower than the last one wraps
                        // to a huge gap and fails.
                        if (nSequence - m_nLastXnsVideoSequence > nPGroupCount || m_nFrameCount++ >= nGOPSize)
                        {
                            ret = false;
                            return ret;
                        }
                    }
                    break;
                case 3:
                    {                        
                        if ((nSequence - m_nLastXnsVideoSequence) > 1 || m_nFrameCount++ >= nGOPSize)
                        {
                            ret = false;
                            return ret;
                        }
                    }
                    break;
                default:
                    return false;
            }
            m_nLastXnsVideoSequence = nSequence;
            return ret;
        }

        public void TimeChanged()
        {
            m_nStartRecTime = 0;
        }

        public unsafe bool CalibrateRecTime(
            uint nRecTime, uint nTimeStamp, ref uint nRecTimeHigh, ref uint nRecTimeLow, uint uid, bool bVideo)
        {
            // Without a camera time there is nothing to build a base from, so this returns false
            // before taking the lock.
            if (nRecTime == 0 && m_nStartRecTime == 0)
            {
                return false;
            }
            Monitor.Enter(this);
            // Current UTC time as whole seconds since the Unix epoch.
            uint tickCount = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            if (m_nStartRecTime == 0)
            {
                // Live sessions use local time as the base and replay sessions use the camera's
                // recording time.
                m_nStartRecTime = ((m_nStreamType == STREAM_TYPE.STREAM_TYPE_LIVE) ? tickCount : nRecTime);
                m_nStartCamRecTime = nRecTime;
                m_nStartCamRecTimeGap = (int)((uint)tickCount - nRecTime);
                m_nStartTimeStamp = nTimeStamp;
                m_nLastTimeStamp = nTimeStamp;
                m_nStartTimeStampAdj = 0;
            }

            // Example: base 1000 s, start timestamp 5000, current 7500 and adjustment 0 give
            // 1002500 ms, so high is 1002 and low is 500. The sum is computed as a long, so a
            // timestamp below the start gives an earlier time rather than wrapping.
            long nRecTimeMs = ((long)this.m_nStartRecTime * 1000L + nTimeStamp - this.m_nStartTimeStamp) + this.m_nStartTimeStampAdj;

            long nRecTimeSec = nRecTimeMs / 1000L;
            nRecTimeHigh = (uint)nRecTimeSec;
            nRecTimeLow = (uint)(nRecTimeMs - (nRecTimeSec * 1000L));

            if (nRecTime != 0)
            {
                // Live compares with local time; replay compares with the camera's recording time.
                uint refTime = (m_nStreamType == STREAM_TYPE.STREAM_TYPE_LIVE) ? tickCount : nRecTime;
                if (refTime > nRecTimeHigh) // adjust calibration time.
                {
                    // Shifts the base by 4 ms per frame to pull the computed second back toward
                    // the reference time.
                    this.m_nStartTimeStampAdj += 4;
                }
                else if (refTime < nRecTimeHigh)
                {
                    this.m_nStartTimeStampAdj -= 4;
                }

                uint tempTimestamp = this.m_nLastTimeStamp;
                // A jump of more than 2000 ms since the last timestamp is only counted and logged;
                // on its own it does not force a rebase.
                if ((tempTimestamp + 2000) < nTimeStamp)
                {
                    m_nTimeLongDelayCnt++;
                    object[] args = { tempTimestamp, nTimeStamp, nRecTimeHigh, tickCount, uid, bVideo, System.DateTime.Now };

                    NVRUtil.OutputDebugString(5,
                    this, string.Format("@@@@@ CalibrateRecTime Log(m_nLastTimeStamp+2000) < nTimeStamp) m_nLastTimeStamp[{0}] nTimeStamp[{1}] nRecTimeHigh[{2}] tCurTime[{3}] UID[{4}] IsVideo[{5}] Now[{6}]",
                                args));
                }               

                // Within one second of the reference time and not going backward, the base is kept.
                if (tempTimestamp <= nTimeStamp && refTime <= (nRecTimeHigh + 1) && refTime >= (nRecTimeHigh - 1))
                {
                    this.m_nLastTimeStamp = nTimeStamp;
                    Monitor.Exit(this);
                    return true;
                }
                else if (tempTimestamp > nTimeStamp)          // time reverse.
                {

                    m_nTimeReverseCnt++;
                    object[] args = { tempTimestamp, nTimeStamp, nRecTimeHigh, tickCount, uid, bVideo, System.DateTime.Now};

                    NVRUtil.OutputDebugString(5,
                    this, string.Format("@@@@@ CalibrateRecTime reset (m_nLastTimeStamp > nTimeStamp) m_nLastTimeStamp[{0}] nTimeStamp[{1}] nRecTimeHigh[{2}] tCurTime[{3}] UID[{4}] IsVideo[{5}] Now[{6}]",
                                args));
                }
                else if (refTime > (nRecTimeHigh + 1))       // time is jumped
                {
                    object[] args = { tempTimestamp, nTimeStamp, nRecTimeHigh, tickCount, uid, bVideo };

                    NVRUtil.OutputDebugString(5,
                    this, string.Format("@@@@@ CalibrateRecTime reset (tCurTime > nRecTimeHigh+1) m_nLastTimeStamp[{0}] nTimeStamp[{1}] nRecTimeHigh[{2}] tCurTime[{3}] UID[{4}] IsVideo[{5}]",
                                args));
                }
                else if (refTime < (nRecTimeHigh - 1))       // time is jumped back
                {
                    object[] args = { tempTimestamp, nTimeStamp, nRecTimeHigh, tickCount, uid, bVideo};

                    NVRUtil.OutputDebugString(5,
                    this, string.Format("@@@@@ CalibrateRecTime reset (tCurTime < nRecTimeHigh-1) m_nLastTimeStamp[{0}] nTimeStamp[{1}] nRecTimeHigh[{2}] tCurTime[{3}] UID[{4}] IsVideo[{5}]",
                                args));
                }

                // Every other case (the timestamp went backward, or the reference is more than a
                // second away) rebases on the reference time and the current timestamp. The output
                // is then that whole second with 0 ms, and the 4 ms adjustment made above is
                // discarded.
                this.m_nStartRecTime = (this.m_nStreamType == STREAM_TYPE.STREAM_TYPE_LIVE) ? tickCount : nRecTime;
                this.m_nStartTimeStamp = nTimeStamp;
                this.m_nLastTimeStamp = nTimeStamp;

                nRecTimeHigh = this.m_nStartRecTime;
                nRecTimeLow = 0;

                this.m_nStartTimeStampAdj = 0;

                Monitor.Exit(this);
                return true;
            }
            // With nRecTime 0 and an existing base, the computed time is returned with no drift
            // check, and m_nLastTimeStamp is not updated.
            Monitor.Exit(this);
            return true;
        }

        protected virtual void Dispose(bool t)
        {
        }


        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion




    }
}
