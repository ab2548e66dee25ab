using System;
using System.IO;
using System.Reflection;
using NiwLib.NiwInfo;

namespace CommonLib.Control
{
    public partial class NVRUtil
    {
        /// <summary>
        /// Levels for OutputDebugString: an error goes out from log level 2 on, a debug line only
        /// from level 4 on (the default, INI "Log" Level=4).
        /// </summary>
        public const int LOG_PRINT_FLAG_ERROR = 1;
        public const int LOG_PRINT_FLAG_DEBUG = 3;

        private static readonly DateTime m_dtTimeTEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// time_t (seconds since 1970-01-01 UTC) to a DateTime of the asked kind: Utc gives the UTC
        /// time, Local the local time, Unspecified the UTC time without a kind.
        /// </summary>
        public static DateTime ConvertTimeTToDateTime(int tTime, DateTimeKind kind)
        {
            DateTime dtUtc = m_dtTimeTEpoch.AddSeconds(tTime);
            switch (kind)
            {
                case DateTimeKind.Local:
                    return dtUtc.ToLocalTime();
                case DateTimeKind.Unspecified:
                    return DateTime.SpecifyKind(dtUtc, DateTimeKind.Unspecified);
                default:
                    return dtUtc;
            }
        }

        /// <summary>
        /// DateTime to time_t; a value without kind counts as local time.
        /// </summary>
        public static int ConvertDateTimeToTimeT(DateTime dtTime)
        {
            return ConvertDateTimeToTimeT(dtTime, DateTimeKind.Local);
        }

        /// <summary>
        /// DateTime to time_t, kind saying what the value holds: Utc takes it as UTC whatever its
        /// own kind, otherwise it is converted by its own kind (local when unspecified).
        /// </summary>
        public static int ConvertDateTimeToTimeT(DateTime dtTime, DateTimeKind kind)
        {
            DateTime dtUtc = (kind == DateTimeKind.Utc) ? DateTime.SpecifyKind(dtTime, DateTimeKind.Utc) : dtTime.ToUniversalTime();
            return (int)Math.Floor((dtUtc - m_dtTimeTEpoch).TotalSeconds);
        }

        /// <summary>
        /// "Version : " followed by the version of this library.
        /// </summary>
        public static String GetVersion()
        {
            return "Version : " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Appends the line, stamped with the time, to Log\Trace.log under the install folder.
        /// </summary>
        public static void WriteTraceToFile(String strTrace)
        {
            string strDir = System.IO.Path.Combine(NiwInfoManager.Path, "Log");
            try
            {
                Directory.CreateDirectory(strDir);
            }
            catch (Exception e)
            {
                OutputDebugString(e.Message);
                return;
            }
            WriteLine(System.IO.Path.Combine(strDir, "Trace.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + strTrace);
        }

        /// <summary>
        /// Writes the trace line only when its level is within the configured trace level (INI
        /// "TraceM"; 0 writes nothing).
        /// </summary>
        public static void WriteTraceToFile(String strTrace, int nTraceLevel, int nLevel)
        {
            if (nLevel <= nTraceLevel)
            {
                WriteTraceToFile(strTrace);
            }
        }
    }
}
