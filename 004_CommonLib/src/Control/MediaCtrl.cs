using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    /// <summary>
    /// Values are not in numeric order: SLOW_PLAY is 2 while SEEK is 3, and the TALK codes start at
    /// 0x10.
    /// </summary>
    public enum MEDIA_CONTROL
    {
        STOP = 0x00000000,
        PLAY = 0x00000001,
        SEEK = 0x00000003,
        STEP = 0x00000004,
        SLOW_PLAY = 0x00000002,
        TALK_SEND = 0x00000012,
        TALK_STOP = 0x00000011,
        TALK_START = 0x00000010,
        // Other spellings the parts use for the members above (same values).
        CONTROL_PLAY = PLAY,  // 038: play at m_nSpeed
        CONTROL_PLAY_SPEED = SEEK,  // 038: sent with the new m_tStart/m_tEnd to reposition playback
        // 021 ControlSession/MediaSession names (talk: a media session collects audio while its
        // control is TLK_PTK_AU, the value the control session sets on C_MEDIA_CONTROL_START_TALK).
        C_MEDIA_CONTROL_FORWARD_PLAY = PLAY,
        C_MEDIA_CONTROL_FORWARD_SEARCH = SEEK,
        C_MEDIA_CONTROL_FRAME = STEP,
        C_MEDIA_CONTROL_START_TALK = TALK_START,
        C_MEDIA_CONTROL_STOP_TALK = TALK_STOP,
        TLK_PTK_AU = TALK_START,
        TLK_PTK_AU_END = TALK_SEND,
        TLK_PTK_AU_STOP = TALK_STOP,
        // Members 021 uses that had no counterpart above.
        C_MEDIA_CONTROL_PAUSE = 0x00000005,
        C_MEDIA_CONTROL_BACK_SEARCH = 0x00000006,
    }

    [Serializable]
    public class MediaCtrl : BaseCtrl
    {
        public UInt32 m_nVideoUID;
        /// <summary>
        /// One control can act on several media streams at once, as in synchronized playback when
        /// m_isSyncMode is set.
        /// </summary>
        public List<UInt32> m_lstMediaID = new List<UInt32>();
        public MEDIA_CONTROL m_nControl;
        public int m_nSpeed;
        public bool m_isSyncMode;
        public DateTime m_tStart;
        public DateTime m_tEnd;
        public UInt32 m_nRecID;
        public int m_nTrackID;
    }
}
