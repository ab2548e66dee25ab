/*
 * Settable holder for one time division: start and end offsets as TimeSpan, plus an integer type
 * code.
 */
using System;

namespace WEB_CLIENT_CC.SearchControls.TimelineData
{
    public class DstTimeDivisionTimeData
    {
        public TimeSpan DivisionStartTime { get; set; }
        public TimeSpan DivistionEndTime { get; set; }
        public int DivisiionTimeType { get; set; }

        public DstTimeDivisionTimeData()
        {
        }
    }
}
