/*
 * Holds NTP time-sync settings: status, set mode, address, date-time fields and schedule values.
 */
using System;
using NiwLib.NiwInfo;

namespace CommonLib.Control
{
    [Serializable]
    public class NTPInfo : BaseObj
    {
        public NTP_SERVER_STATUS m_nServerStatus;
        public NTP_SET_MODE m_nSetMode;
        
        public string m_strAddress;
        public int m_nYear;
        public int m_nMonth;
        public int m_nDay;
        public int m_nHour;
        public int m_nMinute;
        public int m_nSecond;

        public int m_nUseSchedule;
        public int m_nCycle;

        /// <summary>
        /// Sets the mode to ADDRESS, the address to empty, the schedule flag to 0 and the cycle to
        /// 3600. The status and date-time fields keep their values.
        /// </summary>
        public void Initialize()
        {
            m_nSetMode = NTP_SET_MODE.ADDRESS;
            m_strAddress = "";
            m_nUseSchedule = 0;
            m_nCycle = 3600;
        }
    }
}
