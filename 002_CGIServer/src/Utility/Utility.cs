using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using Microsoft.Win32;
using DataMan.Structs;

namespace CGIServer.Utility
{
    /// <summary>Helpers of the CGI page: debug output, random keys, settings, dates and time_t with the master's time zone.</summary>
    public static class Utility
    {
        private static Random _random = new Random();

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public static void printDebugMsg(string message)
        {
            printDebugMsg(0, message);
        }

        public static void printDebugMsg(int level, string message)
        {
            Trace.WriteLine(string.Format("[CGIServer][{0}] {1}", level, message));
        }

        public static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            StringBuilder builder = new StringBuilder(length);
            lock (_random)
            {
                for (int i = 0; i < length; i++)
                    builder.Append(chars[_random.Next(chars.Length)]);
            }
            return builder.ToString();
        }

        /// <summary>A session key: a random non-zero number.</summary>
        public static uint GetRandomKey()
        {
            lock (_random)
                return (uint)_random.Next(1, int.MaxValue);
        }

        /// <summary>
        /// An integer of the installer's [Common] settings: the registry key HKLM\SOFTWARE\Quavilor\VSS\BribeNex ware\Common,
        /// or, where it is absent, Config\NiwInfo.ini [Common] of the install tree (two folders above the web folder), the
        /// file the other programs read. False when neither has it.
        /// </summary>
        public static bool GetRegValue(string name, ref int value)
        {
            string text = null;
            try
            {
                using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Quavilor\\VSS\\BribeNex ware\\Common"))
                {
                    if (rkey != null && rkey.GetValue(name) != null)
                        text = rkey.GetValue(name).ToString();
                }
            }
            catch (Exception ex)
            {
                printDebugMsg(1, string.Format("GetRegValue()::Exception - {0}", ex.Message));
            }

            if (string.IsNullOrEmpty(text))
            {
                string ini = System.IO.Path.GetFullPath(System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "../../Config/NiwInfo.ini"));
                StringBuilder buffer = new StringBuilder(256);
                GetPrivateProfileString("Common", name, "", buffer, buffer.Capacity, ini);
                text = buffer.ToString();
            }

            int parsed;
            if (!int.TryParse(text, out parsed))
                return false;
            value = parsed;
            return true;
        }

        /// <summary>"YYYY/MM/DD" (also "YYYY-MM-DD" or "YYYYMMDD").</summary>
        public static bool ParseDateString(string date, ref int year, ref int month, ref int day)
        {
            if (date == null)
                return false;

            string[] parts = date.Split('/', '-');
            if (parts.Length == 1 && date.Length == 8)
                parts = new string[] { date.Substring(0, 4), date.Substring(4, 2), date.Substring(6, 2) };
            if (parts.Length != 3)
                return false;

            int y, m, d;
            if (!int.TryParse(parts[0], out y) || !int.TryParse(parts[1], out m) || !int.TryParse(parts[2], out d))
                return false;
            if (y < 1970 || m < 1 || m > 12 || d < 1 || d > DateTime.DaysInMonth(y, m))
                return false;

            year = y;
            month = m;
            day = d;
            return true;
        }

        /// <summary>Seconds since 1970-01-01 of the date's wall-clock fields.</summary>
        public static uint DateTimeToTime_t(DateTime time)
        {
            DateTime wall = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
            return (uint)(wall - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        public static DateTime Time_tToDateTime(long time_t)
        {
            return new DateTime(1970, 1, 1).AddSeconds(time_t);
        }

        /// <summary>Local time_t of the master's time zone to UTC: bias (minutes, UTC = local + bias), plus daylight_bias inside daylight saving.</summary>
        public static Int64 LocalTime_tToUtcTime_t(long localTime_t, VNP_RES_TIMEZONE_INFO timezone)
        {
            if (timezone == null)
                return localTime_t;

            long utc = localTime_t + timezone.bias * 60L;
            if (IsDaylightTime(Time_tToDateTime(localTime_t), timezone))
                utc += timezone.daylight_bias * 60L;
            return utc;
        }

        /// <summary>UTC time_t to the master's local time; isDST tells whether daylight saving applies to it.</summary>
        public static Int64 UtcTime_tToLocalTime_t(long utcTime_t, VNP_RES_TIMEZONE_INFO timezone, ref bool isDST)
        {
            isDST = false;
            if (timezone == null)
                return utcTime_t;

            long standard = utcTime_t - timezone.bias * 60L;
            long daylight = standard - timezone.daylight_bias * 60L;
            if (IsDaylightTime(Time_tToDateTime(daylight), timezone))
            {
                isDST = true;
                return daylight;
            }
            return standard;
        }

        /// <summary>Local time inside [daylight start, standard start) of its year (the rule's month, weekday, week 1-5 (5 = last), hour).</summary>
        private static bool IsDaylightTime(DateTime local, VNP_RES_TIMEZONE_INFO timezone)
        {
            if (timezone.daylight_month <= 0 || timezone.standard_month <= 0)
                return false;

            DateTime start = RuleDate(local.Year, timezone.daylight_month, timezone.daylight_dayOfweek, timezone.daylight_day, timezone.daylight_hour);
            DateTime end = RuleDate(local.Year, timezone.standard_month, timezone.standard_dayOfweek, timezone.standard_day, timezone.standard_hour);
            if (start < end)
                return local >= start && local < end;
            return local >= start || local < end;      // southern hemisphere: over the new year
        }

        private static DateTime RuleDate(int year, int month, int dayOfWeek, int week, int hour)
        {
            DateTime first = new DateTime(year, month, 1);
            int offset = ((dayOfWeek - (int)first.DayOfWeek) + 7) % 7;
            DateTime date = first.AddDays(offset + 7 * (Math.Max(week, 1) - 1));
            while (date.Month != month)
                date = date.AddDays(-7);
            return date.AddHours(hour);
        }
    }
}
