namespace CommonLib
{
    using System;

    public partial class CTimeManager
    {
        /// <summary>
        /// NTP time scale origin, 1900-01-01 00:00:00 UTC. Left unspecified in kind: callers add
        /// the local UTC offset themselves and SetCurrentTime converts back with ToUniversalTime.
        /// </summary>
        private static readonly DateTime m_dtNTPEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);

        /// <summary>
        /// Milliseconds since the NTP origin (as GetMilliSeconds reads a timestamp) to the UTC
        /// date and time.
        /// </summary>
        private DateTime ComputeDate(long milliseconds)
        {
            return m_dtNTPEpoch.AddMilliseconds((double)milliseconds);
        }

        /// <summary>
        /// Writes dtDate (UTC) as a 64-bit NTP timestamp at the given offset of the packet buffer:
        /// 32-bit seconds since 1900, then the 32-bit fraction of a second, both big-endian.
        /// </summary>
        private void SetDate(byte offset, DateTime dtDate)
        {
            ulong milliseconds = (ulong)(dtDate - m_dtNTPEpoch).TotalMilliseconds;
            ulong seconds = milliseconds / 1000;
            ulong fraction = (milliseconds % 1000) * 0x100000000L / 1000;

            for (int i = 3; i >= 0; i--)
            {
                m_aryNTPData[offset + i] = (byte)(seconds & 0xFF);
                seconds >>= 8;
            }
            for (int i = 7; i >= 4; i--)
            {
                m_aryNTPData[offset + i] = (byte)(fraction & 0xFF);
                fraction >>= 8;
            }
        }
    }
}
