/*
 * Serializable time-zone rule held as plain ints. It has a base bias, then a standard-time part
 * and a daylight-time part, each given by month, day of week, day, hour and bias.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class NIWTimeZoneInfo : BaseObj
    {
        public int m_Bias;
        public int m_StandardMonth;
        public int m_StandardDayOfweek;
        public int m_StandardDay;
        public int m_StandardHour;
        public int m_StandardBias;
        public int m_DaylightMonth;
        public int m_DaylightDayOfweek;
        public int m_DaylightDay;
        public int m_DaylightHour;
        public int m_DaylightBias;
    }
}
