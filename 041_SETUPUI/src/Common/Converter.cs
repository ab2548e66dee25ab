/*
 * Converts between DateTime values, second counts and text, and shifts second counts between UTC
 * and local time using a VNP_RES_TIMEZONE_INFO record. The two shift methods first apply the bias
 * in minutes. They then build that year's daylight start and end through GetTimeFomWeekly, which
 * turns an nth-weekday-of-month rule into seconds since 1970 via DateTimeToTime_t, and apply
 * daylight_bias inside that window. Converter keeps no state, and only the public daylight
 * overloads read DateTime.Now. A camera sort comparison sits alongside.
 */
using System;
using System.Text;
using DataMan.Structs;
using System.Windows;
using SETUP_UI.Common.Language;
using SETUP_UI.Common.Main;
using System.Windows.Controls;

namespace SETUP_UI.Common
{ 
    public class SelectGridChangeDataClearEventArg : EventArgs
    {
        /// <summary>
        /// 값이 같냐 확인
        /// </summary>
        public bool IsEqulsData
        {
            get;
            set;
        }
    }
    public class Converter
    {

        /// <summary>
        /// Copies the Ticks bit pattern into a double instead of converting the number, so the
        /// double only means something when DoubleToDateTime reverses it; Kind is not kept.
        /// </summary>
        public static double DateTimeToDouble(DateTime Time)
        {
            return BitConverter.ToDouble(BitConverter.GetBytes(Time.Ticks), 0);
        }

        public static DateTime DoubleToDateTime(double d)
        {
            return new DateTime(BitConverter.ToInt64(BitConverter.GetBytes(d), 0));
        }

        /// <summary>
        /// Reads the value as seconds since 1970-01-01 UTC and returns a Utc-kind DateTime.
        /// </summary>
        public static DateTime Time_tToDateTime(UInt32 Seconds)
        {
            double seconds = Convert.ToDouble(Seconds);
            DateTime dateTime = new DateTime(1970, 01, 01, 0, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
            return dateTime;
        }

        /// <summary>
        /// Decodes the whole array as UTF-8, so trailing zero bytes stay in the string.
        /// </summary>
        public static String ByteArrayToString(byte[] bytes)
        {
            return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }

        ///<summary>
        /// .Net 의 DateTime을 유닉스 타임 형식으로 변환해준다.
        /// </summary>
        /// <param name="Year">년</param>
        /// <param name="Month">월</param>
        /// <param name="Day">일</param>
        /// <returns>유닉스 형식의 시간을 반환한다.</returns>
        public static UInt32 DateTimeToTime_t(Int32 Year, Int32 Month, Int32 Day, Int32 Hour, Int32 Minute, Int32 Second)
        {
            // The base is Unspecified and dtStart is Utc, but subtraction ignores Kind. Math.Abs
            // gives the distance from the base in either direction, and Convert.ToUInt32 rounds
            // and throws OverflowException beyond the UInt32 range.
            DateTime dtBase = new DateTime(1970, 01, 01, 0, 0, 0);

            var dtStart = new DateTime(Year, Month, Day, Hour, Minute, Second, DateTimeKind.Utc);
            TimeSpan ts = dtStart - dtBase;
            UInt32 time_t = Convert.ToUInt32(Math.Abs(ts.TotalSeconds));

            return time_t;
        }

        public static UInt32 DateTimeToTime_t(DateTime Time)
        {
            DateTime dtBase = new DateTime(1970, 01, 01, 0, 0, 0);

            // Only the date is kept, so any time on the day after the base gives 86400.
            var dtStart = new DateTime(Time.Year, Time.Month, Time.Day);
            TimeSpan ts = dtStart - dtBase;
            UInt32 time_t = Convert.ToUInt32(Math.Abs(ts.TotalSeconds));

            return time_t;
        }

        public static String DatetimeToString(DateTime dt)
        {
            // Zero-pads each field, so month 3 prints as 03.
            return String.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}",
                                    dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        ///<summary>
        /// 2000년 1월 1일 기준 초 단위 시간을 yyyy-MM-dd HH:mm:ss 형태로 변환해준다.
        /// </summary>
        /// <param name="time_t">초</param>
        /// <returns>문자열</returns>
        public static String Time_tToString(int time_t)
        {
            // The base here is 2000-01-01, not 1970: 90061 seconds is 1 day 1 h 1 min 1 s, giving
            // 2000-01-02 01:01:01.
            DateTime dtStart = new DateTime(2000, 1, 1);
            var dt = dtStart.AddSeconds(time_t);

            return String.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}",
                                    dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }
        /// <summary>
        /// LocalTime을 UniversalTime으로 바꿔줍니다
        /// </summary>
        public static long LocalTime_tToUtcTime_t(long LocalTime_t, VNP_RES_TIMEZONE_INFO timezone_info)
        {
                long nRet = 0;
                // The bias is in minutes with UTC = local + bias, so a bias of -540 turns local
                // 32400 into UTC 0. The year of the daylight rule is taken from this shifted
                // value.
                nRet = LocalTime_t + timezone_info.bias * 60;

                DateTime daylight = Converter.DaylightSavaingTimeStartDateTime(Time_tToYear(nRet), timezone_info.daylight_month, timezone_info.daylight_dayOfweek, timezone_info.daylight_day, timezone_info.daylight_hour);
                DateTime standard = Converter.DaylightSavaingTimeEndDateTime(Time_tToYear(nRet), timezone_info.standard_month, timezone_info.standard_dayOfweek, timezone_info.standard_day, timezone_info.standard_hour);
               
                // The daylight window is compared against the converted value and built for the
                // year of that value. Both
                // month and day must be positive for daylight saving to apply.
                if (timezone_info.daylight_month > 0 && timezone_info.daylight_day > 0 && nRet >= Convert.ToInt64(Converter.DateTimeToTime_t(daylight)) && nRet < Convert.ToInt64(Converter.DateTimeToTime_t(standard)))
                {
                    // DateTimeToTime_t(DateTime) keeps only the date, so the window edges are
                    // midnight of the start and end days, not their hours.
                    nRet = nRet + timezone_info.daylight_bias * 60;
                }

                return nRet;
        }
        /// <summary>
        /// UniversalTime을 LocalTime으로 바꿔줍니다
        /// </summary>
        public static long UtcTime_tToLocalTime_t(long UtcTime_t, VNP_RES_TIMEZONE_INFO timezone_info)
        {
            long nRet = 0;
            // Mirror of the local-to-UTC step: with a bias of -540, UTC 0 becomes local 32400, and
            // the window is then tested on that local value.
            nRet = UtcTime_t - timezone_info.bias * 60;

            DateTime daylight = Converter.DaylightSavaingTimeStartDateTime(Time_tToYear(nRet), timezone_info.daylight_month, timezone_info.daylight_dayOfweek, timezone_info.daylight_day, timezone_info.daylight_hour);
            DateTime standard = Converter.DaylightSavaingTimeEndDateTime(Time_tToYear(nRet), timezone_info.standard_month, timezone_info.standard_dayOfweek, timezone_info.standard_day, timezone_info.standard_hour);
            
            if (timezone_info.daylight_month > 0 && timezone_info.daylight_day > 0 && nRet >= Convert.ToInt64(Converter.DateTimeToTime_t(daylight)) && nRet < Convert.ToInt64(Converter.DateTimeToTime_t(standard)))
            {
                nRet = nRet - timezone_info.daylight_bias * 60;
            }
            return nRet;
        }

        /// <summary>  
        /// 써머타임 시작 시간을 체크합니다  
        /// </summary>  
        public static DateTime DaylightSavaingTimeStartDateTime(Int32 daylightmonth, Int32 daylightdayOfweek, Int32 daylightday, Int32 daylighthour)
        {
            return DaylightSavaingTimeStartDateTime(DateTime.Now.Year, daylightmonth, daylightdayOfweek, daylightday, daylighthour);
        }

        private static DateTime DaylightSavaingTimeStartDateTime(Int32 year, Int32 daylightmonth, Int32 daylightdayOfweek, Int32 daylightday, Int32 daylighthour)
        {
            // When month and day are both non-positive there is no rule, and DateTime(1,1,1) is
            // returned as a marker.
            if (daylightmonth <= 0 && daylightday <= 0)
            {
                return new DateTime(1, 1, 1, 0, 0, 0);
            }


            // GetTimeFomWeekly yields seconds since 1970 read as UTC, which are turned back here
            // into a Utc-kind DateTime.
            Int32 nTimeT = GetTimeFomWeekly(year, daylightmonth, daylightdayOfweek, daylightday, daylighthour);
            var dt = Converter.Time_tToDateTime((uint)nTimeT);
            return dt;

        }
        /// <summary>  
        /// 써머타임 끝 시간을 체크합니다  
        /// </summary>  
        public static DateTime DaylightSavaingTimeEndDateTime(Int32 standardmonth, Int32 standarddayOfweek, Int32 standardday, Int32 standardhour)
        {
            return DaylightSavaingTimeEndDateTime(DateTime.Now.Year, standardmonth, standarddayOfweek, standardday, standardhour);
        }

        private static DateTime DaylightSavaingTimeEndDateTime(Int32 year, Int32 standardmonth, Int32 standarddayOfweek, Int32 standardday, Int32 standardhour)
        {
            if (standardmonth <= 0 && standardday <= 0)
            {
                return new DateTime(1, 1, 1, 0, 0, 0);
            }

            Int32 nTimeT = GetTimeFomWeekly(year, standardmonth, standarddayOfweek, standardday, standardhour);
            var dt = Converter.Time_tToDateTime((uint)nTimeT);
            // The end is returned one hour before the rule's hour, so hour 3 becomes 02:00.
            dt = dt.AddHours(-1);
            return dt;
        }

        private static Int32 Time_tToYear(long time_t)
        {
            // Gives the UTC calendar year of a seconds-since-1970 value, which is used to choose
            // which year's rule to build.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(time_t).Year;
        }

        /// <summary>
        /// Mon is the month, and Week is cast to DayOfWeek as the weekday (0 is Sunday). WDay is
        /// the 1-based occurrence, made 0-based below so that WDay * 7 adds whole weeks, and Hour
        /// is the hour; minutes and seconds are zero.
        /// </summary>
        private static Int32 GetTimeFomWeekly(Int32 Year, Int32 Mon, Int32 Week, Int32 WDay, Int32 Hour)
        {
            Int32 Dst = 0;
           
                TM myTime = default(TM);
                DateTime tempTime = new DateTime(Year, Mon, 1);
                DayOfWeek startDayOfweek = tempTime.DayOfWeek;
                DayOfWeek week = (DayOfWeek)Week;
                Int32 nDaysMonth = DateTime.DaysInMonth(Year, Mon);

                WDay--;
                myTime.tm_year = Year;
                myTime.tm_mon = Mon;

                // Both branches give the first matching weekday plus whole weeks. A month starting
                // on Wednesday (3) with Week 0 and WDay 2 takes the else branch: 7 + 0 + 3 + 2 =
                // 12, its second Sunday.
                if (week >= startDayOfweek)
                {
                    myTime.tm_mday = WDay * 7 + Week - (Int32)startDayOfweek + 1;
                }
                else
                {
                    myTime.tm_mday = WDay * 7 + Week + (6 - (Int32)startDayOfweek) + 2;
                }

                // An occurrence past the month end steps back a week, so occurrence 5 acts as the
                // last one: in that month with 30 days, 33 becomes 26.
                if (myTime.tm_mday > nDaysMonth)
                {
                    myTime.tm_mday = myTime.tm_mday - 7;
                }

                myTime.tm_hour = Hour;
                myTime.tm_min = 0;
                myTime.tm_sec = 0;
                myTime.tm_isdst = 0;

                Dst = (Int32)DateTimeToTime_t(myTime.tm_year, myTime.tm_mon, myTime.tm_mday, myTime.tm_hour, myTime.tm_min, myTime.tm_sec);
            

            return Dst;
        }

        /// <summary>
        /// u16ActivateIndex 데이터로 정렬 
        /// </summary>
        public static int CompareVNPCAMERAByIndex(VNP_BASE_UNIT x, VNP_BASE_UNIT y)
        {
            // Sorts by activate_index ascending, with null before any unit and two nulls equal.
            // Non-null arguments must be VNP_CAMERA, because the as casts otherwise leave x1 or y1
            // null.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                return -1;
            }
            else
            {
                VNP_CAMERA x1 = x as VNP_CAMERA;
                VNP_CAMERA y1 = y as VNP_CAMERA;

                if (y == null)
                {
                    return 1;
                }

                int retval = x1.activate_index.CompareTo(y1.activate_index);

                if (retval != 0)
                {
                    return retval;
                }
                else
                {
                    return x1.activate_index.CompareTo(y1.activate_index);
                }
            }
        }       
     
    }
   
}
