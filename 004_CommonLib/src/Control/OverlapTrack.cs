/*
 * Serializable time range with a list of UInt32 track values, null until assigned, plus the
 * BaseCtrl UIDs.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class OverlapTrack : BaseCtrl
    {
        public DateTime m_tStart;
        public DateTime m_tEnd;
        public List<UInt32> m_lstTrackValue;
    }
}
