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
        TALK_START = 0x00000010
    }

    [Serializable]
    public class MediaCtrl : BaseCtrl
    {
        public UInt32 m_nVideoUID;
        /// <summary>
        /// One control can act on several media streams at once, as in synchronized playback when
        /// m_isSyncMode is set.
        /// </summary>
        public List<UInt32> m_lstMediaID;
        public MEDIA_CONTROL m_nControl;
        public int m_nSpeed;
        public bool m_isSyncMode;
        public DateTime m_tStart;
        public DateTime m_tEnd;
        public UInt32 m_nRecID;
        public int m_nTrackID;
    }
}
