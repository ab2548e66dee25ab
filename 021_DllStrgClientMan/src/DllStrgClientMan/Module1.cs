using System;
using System.Runtime.InteropServices;

namespace DllStrgClientMan
{
    /// <summary>
    /// The C runtime time-zone calls left from the C++/CLI original, answered from TimeZoneInfo:
    /// _tzset reloads the zone, __timezone points at the seconds west of UTC of standard time,
    /// __daylight at 1 when the zone has daylight saving time.
    /// </summary>
    internal static unsafe class Module1
    {
        private static readonly int* m_pTimezone = (int*)Marshal.AllocHGlobal(sizeof(int));
        private static readonly int* m_pDaylight = (int*)Marshal.AllocHGlobal(sizeof(int));

        public static void _tzset()
        {
            TimeZoneInfo.ClearCachedData();
            TimeZoneInfo zone = TimeZoneInfo.Local;
            *m_pTimezone = -(int)zone.BaseUtcOffset.TotalSeconds;
            *m_pDaylight = zone.SupportsDaylightSavingTime ? 1 : 0;
        }

        public static int* __timezone() { return m_pTimezone; }
        public static int* __daylight() { return m_pDaylight; }
    }
}
