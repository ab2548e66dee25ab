using System;
using System.Threading;
using CommonLib;

namespace DllMediaMan
{
    partial class MediaCenter
    {
        /// <summary>
        /// Frame and timer times are counted from this Unix epoch, in UTC.
        /// </summary>
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// One queued video frame as a MediaObj of its session: frames out of GOP order are
        /// dropped, the camera time is calibrated against this clock. The native header is freed.
        /// </summary>
        unsafe MediaObj ConvVideoMediaObj(MediaHeader pMov)
        {
            // The finally frees the native header on every path: dropped frames, a missing session
            // and exceptions alike.
            try
            {
                MediaSession pMedia = GetMediaSession(pMov.m_nMID);
                if (pMedia == null)
                    return null;

                xns_video_header2_tag* pVideo = pMov.m_pVideo;
                // A frame out of GOP order is dropped before it is counted or timed.
                if (!pMedia.IsValidFrameSequence(pVideo->m_nFrameType, pVideo->m_nGOPSize, pVideo->m_nPGroupCount, pVideo->m_nSequence))
                    return null;

                uint nRecTimeHigh = 0, nRecTimeLow = 0;
                // The last argument is true for video and false for audio (see the audio
                // conversion).
                pMedia.CalibrateRecTime(pVideo->m_nRecTime, pVideo->m_nTimeStamp, ref nRecTimeHigh, ref nRecTimeLow, pMedia.m_nUID, true);
                pMedia.m_nVideoCnt++;

                MediaObj MedObj = new MediaObj();
                MedObj.m_nMediaID = pMov.m_nMID;
                MedObj.m_nUID = pMedia.m_nUID;
                MedObj.m_nSeqID = pVideo->m_nSequence;
                MedObj.m_nMediaType = MEDIA_TYPE.MEDIA_TYPE_VIDEO;
                MedObj.m_nFrameType = pVideo->m_nFrameType == 1 ? FRAME_TYPE.FRAME_TYPE_I : FRAME_TYPE.FRAME_TYPE_P;
                MedObj.m_nCodecType = (CODEC_TYPE)pVideo->m_nCodecType;
                MedObj.m_nWidth = pVideo->m_nWidth;
                MedObj.m_nHeight = pVideo->m_nHeight;
                MedObj.m_nFrameRate = pVideo->m_nFrameRate;
                // Calibrated seconds plus milliseconds since the epoch. Example: 60 and 500 give
                // 1970-01-01 00:01:00.500 UTC.
                MedObj.m_tTime = Epoch.AddSeconds(nRecTimeHigh).AddMilliseconds(nRecTimeLow);
                MedObj.m_btData = pMov.m_btFrameData;
                return MedObj;
            }
            finally
            {
                pMov.Clear();
            }
        }

        unsafe MediaObj ConvAudioMediaObj(MediaHeader pMov)
        {
            try
            {
                MediaSession pMedia = GetMediaSession(pMov.m_nMID);
                if (pMedia == null)
                    return null;

                xns_audio_header2_tag* pAudio = pMov.m_pAudio;
                uint nRecTimeHigh = 0, nRecTimeLow = 0;
                pMedia.CalibrateRecTime(pAudio->m_nRecTime, pAudio->m_nTimeStamp, ref nRecTimeHigh, ref nRecTimeLow, pMedia.m_nUID, false);
                pMedia.m_nAudioCnt++;

                MediaObj MedObj = new MediaObj();
                MedObj.m_nMediaID = pMov.m_nMID;
                MedObj.m_nUID = pMedia.m_nUID;
                MedObj.m_nSeqID = pAudio->m_nSequence;
                MedObj.m_nMediaType = MEDIA_TYPE.MEDIA_TYPE_AUDIO;
                MedObj.m_nCodecType = (CODEC_TYPE)pAudio->m_nCodecType;
                MedObj.m_tTime = Epoch.AddSeconds(nRecTimeHigh).AddMilliseconds(nRecTimeLow);
                MedObj.m_btData = pMov.m_btFrameData;
                return MedObj;
            }
            finally
            {
                pMov.Clear();
            }
        }

        /// <summary>
        /// Once a second: when this clock jumped (more than 2 s forward or any step back) every
        /// video session takes a new recording-time base.
        /// </summary>
        void OnTimer()
        {
            while (m_bMediaThread)
            {
                // Whole seconds since the epoch, held in an int, so it works only up to early
                // 2038.
                int tCurTime = (int)(DateTime.UtcNow - Epoch).TotalSeconds;
                // The first pass only records the time. With a 1 s sleep, a step of up to 2 s
                // counts as normal; 3 s or more forward, or any step back, counts as a clock
                // change.
                if (m_tCurTimePre != 0 && (tCurTime < m_tCurTimePre || tCurTime - m_tCurTimePre > 2))
                {
                    MediaSessionTimeChanged();
                }
                // Updated on every pass, so one jump triggers one change.
                m_tCurTimePre = tCurTime;
                Thread.Sleep(1000);
            }
        }
    }
}
