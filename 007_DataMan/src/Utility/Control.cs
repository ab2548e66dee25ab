/*
 * Static helpers that convert a DateTime to seconds since 1970 and build a version string from the
 * assembly build number. The model name and registry accessors return fixed values: empty strings
 * or false.
 */
using System;
using System.Security;
using System.Reflection;


namespace DataMan.Utility
{
    public class Control
    {
        public static long ConvertDateTimeToTimeT(DateTime dateTime)
        {
            var timeT = 0L;

            // For UTC input, the epoch carries the input's milliseconds, so the sub-second part
            // cancels out. The absolute value means dates before 1970 also come out positive. For
            // example, 1970-01-01 00:01:00.500 UTC gives 60.
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                DateTime ConvertTime = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Millisecond, DateTimeKind.Utc);
                TimeSpan convertTimeSpan = dateTime - ConvertTime;
                timeT = Convert.ToUInt32(Math.Abs(convertTimeSpan.TotalSeconds));
            }
            else
            {
                // Other kinds are treated as local time and give a signed result. Convert.ToInt32
                // throws OverflowException outside the int range.
                DateTime ConvertTime = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Millisecond);

                timeT = Convert.ToInt32((dateTime - ConvertTime).TotalSeconds);
            }

            return timeT;
        }

        public static String GetVersion()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            // The build number counts days from 1970-01-01. For example, build 1 becomes
            // 1970-01-02, giving "_v1.23_700102", because GetModelName returns an empty string.
            var buildDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
            buildDateTime = buildDateTime.AddDays(version.Build);
            string strModelName = GetModelName();
            return string.Format("{0}_v1.23_{1:D02}{2:D02}{3:D02}", strModelName, buildDateTime.Year % 100, buildDateTime.Month, buildDateTime.Day);
        }

        public static string GetModelName()
        {
            return "";
        }

        public static String GetRegValue(String strName)
        {
            return "";
        }

        public static Boolean SetRegValue(String strName, Object nValue)
        {
            return false;
        }
    } 
}
