/*
 * Static helpers that convert a DateTime to a seconds count since the 1970 epoch, build a version
 * label from the assembly build number and the configured model name, and write a value under a
 * fixed registry key.
 */
using System;
using System.Globalization;
using System.Reflection;
using Microsoft.Win32;
using NiwLib.NiwInfo;

namespace DataMan.Utility
{
    public class Control
    {
        /// <summary>
        /// 날짜 형식을 Local Time_t로 변경
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static long ConvertDateTimeToTimeT(DateTime dateTime)
        {
            long localTimeT = 0;

            if (dateTime.Kind == DateTimeKind.Utc)// UTC Time
            {
                // The epoch borrows the input's millisecond so fractions cancel: 00:01:00.250 UTC
                // gives 60. Math.Abs makes pre-epoch dates positive, and Convert.ToUInt32 throws
                // OverflowException past the uint range.
                DateTime timeTStartTime = new DateTime( 1970, 1, 1, 0, 0, 0, dateTime.Millisecond, DateTimeKind.Utc );

                TimeSpan timeTTimeSpan = dateTime - timeTStartTime;

                localTimeT = Convert.ToUInt32(Math.Abs(timeTTimeSpan.TotalSeconds));
            }
            else // 다른 Time zone.
            {
                // UTC Offset 계산해서 더함.
                if (TimeZone.CurrentTimeZone.IsDaylightSavingTime(dateTime) == true)
                {
                    DaylightTime daylight = TimeZone.CurrentTimeZone.GetDaylightChanges(dateTime.Year);
                    dateTime -= daylight.Delta;
                }

                DateTime timeTStartTime = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Millisecond );
                timeTStartTime = TimeZone.CurrentTimeZone.ToLocalTime(timeTStartTime);

                localTimeT = Convert.ToUInt32(Math.Abs((dateTime - timeTStartTime).TotalSeconds));
            }

            return localTimeT;
        }

        /// <summary>
        /// Release Version의 번호를 가져온다.
        /// </summary>
        /// <returns></returns>
        public static string GetVersion()
        {
            // The build number is counted as days after a fixed base date and printed after the
            // model name as two-digit year, month and day.
            Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            
            DateTime date = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
            date = date.AddDays(assemblyVersion.Build);

            string modelName = GetModelName();
            return string.Format("{0}_v1.23_{1:D02}{2:D02}{3:D02}", modelName, date.Year % 100, date.Month, date.Day);
        }
        
        public static string GetModelName()
        {
            string modelName = NiwInfoManager.IniReadValue( NiwInfoManager.CommonSession, "Model" );
            // An empty INI value falls back to the built-in default model name.
            if (modelName == "")
            {
                return "SNS-SF032";
            }
            return modelName;
        }

        /// <summary>
        /// Returns false instead of throwing on any failure, for example when writing to
        /// HKEY_LOCAL_MACHINE is not permitted.
        /// </summary>
        public static bool SetRegValue(String strName, object nValue)
        {
            try
            {
                String strReg = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Quavilor\\VSS\\BribeNex ware\\Common";
                Registry.SetValue(strReg, strName, nValue);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
