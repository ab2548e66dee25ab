/*
 * Converts between DateTime, time_t-style counts of seconds since 1970, and display strings. It
 * also shifts time_t values between local time and UTC using a time zone record that holds minute
 * biases and weekly daylight-saving rules. The two zone methods build the daylight start and end
 * for the value's year through DaylightSavaingTimeStartDateTime and
 * DaylightSavaingTimeEndDateTime, and both of those use GetTimeFomWeekly to turn a month, weekday,
 * week ordinal and hour into seconds. DateTimeToTime_t reads only wall-clock fields and never
 * converts by Kind, so every zone offset comes from the bias fields. The class keeps no state.
 */
using System;
using System.Text;
using System.Windows;

namespace WEB_CLIENT_CC.Common
{
    public class Converter
    {
        /// <summary>
        /// Copies the bytes of the 64-bit tick count into a double rather than converting the
        /// number, so the double has no arithmetic meaning; DoubleToDateTime copies the bytes back
        /// to restore the exact ticks.
        /// </summary>
        public static Double DateTimeToDouble(DateTime Time)
        {
            return BitConverter.ToDouble(BitConverter.GetBytes(Time.Ticks), 0);
        }

        /// <summary>
        /// Turns the double's bytes back into a tick count. A double not produced by
        /// DateTimeToDouble can give ticks outside DateTime's range, and the constructor then
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime DoubleToDateTime(double d)
        {
            return new DateTime(BitConverter.ToInt64(BitConverter.GetBytes(d), 0));
        }

        /// <summary>
        /// Counts Seconds forward from 1970-01-01 00:00:00 UTC and returns a Utc-kind DateTime; for
        /// example, 86400 gives 1970-01-02 00:00:00.
        /// </summary>
        public static DateTime Time_tToDateTime(UInt32 Seconds)
        {
            double secs = Convert.ToDouble(Seconds);
            DateTime datetime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            datetime = datetime.AddSeconds(secs);

            return datetime;
        }

        /// <summary>
        /// Decodes the whole array as UTF-8.
        /// </summary>
        public static string ByteArrayToString(byte[] bytes)
        {
            return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Builds the fields as a UTC DateTime and subtracts the 1970 origin; DateTime subtraction
        /// ignores Kind, so the two compare directly. Example: 1970, 1, 2, 0, 0, 0 gives 86400.
        /// Invalid fields, such as month 13, throw from the DateTime constructor.
        /// </summary>
        public static UInt32 DateTimeToTime_t(int Year, int Month, int Day, int Hour, int Minute, int Second)
        {
            DateTime originTime = new DateTime(1970, 1, 1, 0, 0, 0);
            DateTime specTime = new DateTime(Year, Month, Day, Hour, Minute, Second, DateTimeKind.Utc);
            TimeSpan span = (specTime - originTime);
            UInt32 retTime = Convert.ToUInt32(Math.Abs(span.TotalSeconds));

            return retTime;
        }

        public static UInt32 DateTimeToTime_t(DateTime Time)
        {
            DateTime originTime = new DateTime(1970, 1, 1, 0, 0, 0);
            // Copies only year through second, dropping milliseconds and Kind, so a local and a
            // UTC DateTime with the same clock reading give the same count; no zone shift happens
            // here.
            DateTime specTime = new DateTime(Time.Year, Time.Month, Time.Day, Time.Hour, Time.Minute, Time.Second);
            TimeSpan span = (specTime - originTime);
            UInt32 retTime = Convert.ToUInt32(Math.Abs(span.TotalSeconds));

            return retTime;
        }

        /// <summary>
        /// Passes a TM's fields straight to DateTimeToTime_t, so tm_mon is read as a 1-based month
        /// and tm_year as a full year, the way GetTimeFomWeekly fills them.
        /// </summary>
        private static int Mktime(TM tm)
        {
            Int32 time = (Int32)DateTimeToTime_t(tm.tm_year, tm.tm_mon, tm.tm_mday, tm.tm_hour, tm.tm_min, tm.tm_sec);
            return time;
        }

        public static string DatetimeToString(DateTime dt)
        {
            // Produces zero-padded 24-hour text such as 2012-09-10 08:05:03, and fractions of a
            // second are dropped.
            return string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        public static string Time_tToString(int time_t)
        {
            DateTime datetime;
            // Counts seconds from 1970-01-01 with no zone shift and formats them like
            // DatetimeToString; 3600 gives 1970-01-01 01:00:00.
            DateTime OriTime = new DateTime(1970, 1, 1);
            datetime = OriTime.AddSeconds(time_t);

            return string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second);
        }

        public static string TimeSpanToString(TimeSpan ts)
        {
            // Uses only the Hours component, so whole days are not shown: a span of 1 day 2 hours
            // prints 02:00:00.
            return string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// Returns the time_t of 23:59:59 on the same calendar day, with no zone shift. Example:
        /// 90000 is 1970-01-02 01:00:00, so the result is 86400 + 86399 = 172799.
        /// </summary>
        public static int Time_tToMaxTime_tOfDay(int time_t)
        {
            int ret = 0;

            DateTime datetime = new DateTime(1970, 1, 1).AddSeconds(time_t);
            DateTime dt = new DateTime(datetime.Year, datetime.Month, datetime.Day, 23, 59, 59);

            ret = (int)Converter.DateTimeToTime_t(dt);

            return ret;
        }

        /// <summary>
        /// Works like the maximum version but returns 00:00:00 of that day, so 90000 gives 86400.
        /// </summary>
        public static int Time_tToMinTime_tOfDay(int time_t)
        {
            int ret = 0;

            DateTime datetime = new DateTime(1970, 1, 1).AddSeconds(time_t);
            DateTime dt = new DateTime(datetime.Year, datetime.Month, datetime.Day, 0, 0, 0);

            ret = (int)Converter.DateTimeToTime_t(dt);

            return ret;
        }

        /// <summary>
        /// description; Local Time을 UTCTime로 변환해주기 위한 함수
        /// </summary>
        /// <param name="LocalTime_t"></param>
        /// <param name="timezone_info"></param>
        /// <returns></returns>
        public static long LocalTime_tToUtcTime_t(long LocalTime_t, GTileContainer.WEB_RES_TIMEZONE_INFO timezone_info)
        {
            long retvalue = 0;

            // bias is in minutes, and UTC equals local plus bias; a bias of -540 subtracts 32400
            // seconds. This gives standard-time UTC before any daylight shift.
            retvalue = LocalTime_t + (timezone_info.bias * 60);

            int year = Getyear((UInt32)retvalue); //얻고자 하는 서머타임의 시작시간과 끝시간의 해를 구한다.
            // standardDT is built from the daylight_* fields, so it holds the daylight start.
            // daylightDT is built from the standard_* fields, so it holds the end minus one hour.
            // A rule whose month and day are both non-positive yields a default DateTime with year
            // 1.
            DateTime standardDT = DaylightSavaingTimeStartDateTime(year, timezone_info.daylight_month, timezone_info.daylight_dayOfweek, timezone_info.daylight_day, timezone_info.daylight_hour);
            DateTime daylightDT = DaylightSavaingTimeEndDateTime(year, timezone_info.standard_month, timezone_info.standard_dayOfweek, timezone_info.standard_day, timezone_info.standard_hour);

            DateTime retsettime = Converter.Time_tToDateTime((UInt32)retvalue); // 임시시간

            //서머타임의 시작시간과 끝시간의 년 월을 비교해 서머타임을 적용할지를 판단한다.
            if (standardDT.Month > daylightDT.Month)
            {
                // A start month later than the end month means the daylight period crosses the new
                // year, for example start October and end April. A time in October or later pairs
                // with the end in the next year, and a time in April or earlier pairs with the
                // start in the previous year. Months between the two leave an empty range.
                if (retsettime.Month >= standardDT.Month)
                {
                    daylightDT = daylightDT.AddYears(1); //서머타임 시작과 끝 시간의 년을 동일하게 해준다.
                }
                else if (retsettime.Month <= daylightDT.Month)
                {
                    standardDT = standardDT.AddYears(-1); //서머타임 시작과 끝 시간의 년을 동일하게 해준다.
                }
            }

            Int64 daylight_starttime = 0;
            Int64 daylight_endtime = 0;
            // Year 1 on both bounds means there is no rule, and the bounds then stay 0.
            if (standardDT.Year != 1 || daylightDT.Year != 1)
            {
                daylight_starttime = Converter.DateTimeToTime_t(standardDT);
                daylight_endtime = Converter.DateTimeToTime_t(daylightDT);


                // The rule bounds are local wall-clock times; adding bias*60 puts them on the same
                // standard-time UTC scale as retvalue so that the range test compares like with
                // like.
                if (timezone_info.daylight_month > 0 && timezone_info.daylight_day > 0)
                {
                    daylight_starttime = Converter.DateTimeToTime_t(standardDT) + (timezone_info.bias * 60);
                    daylight_endtime = Converter.DateTimeToTime_t(daylightDT) + (timezone_info.bias * 60);
                }
            }

            // Inside the half-open range [start, end), the daylight bias is also applied; a
            // daylight_bias of -60 subtracts another 3600 seconds.
            if (timezone_info.daylight_month > 0 && timezone_info.daylight_day > 0 && retvalue >= daylight_starttime && retvalue < daylight_endtime)
            {
                retvalue = retvalue + (timezone_info.daylight_bias * 60);
            }

            return retvalue;
        }

        /// <summary>
        ///  UTC Time_t를  Local Time_t로 변환
        /// </summary>
        /// <param name="UtcTime_t"></param>
        /// <param name="timezone_info"></param>
        /// <returns></returns>
        public static long UtcTime_tToLocalTime_t(long UtcTime_t, GTileContainer.WEB_RES_TIMEZONE_INFO timezone_info)
        {
            long retvalue = 0;

            // Reverses the bias, since local standard time is UTC minus bias*60, so a bias of -540
            // adds 32400 seconds. retvalue is now on the local scale, which is why the range test
            // below uses the bounds without bias.
            retvalue = UtcTime_t - (timezone_info.bias * 60);

            int year = Getyear((UInt32)retvalue); //얻고자 하는 서머타임의 시작시간과 끝시간의 해를 구한다.
            DateTime standardDT = DaylightSavaingTimeStartDateTime(year, timezone_info.daylight_month, timezone_info.daylight_dayOfweek, timezone_info.daylight_day, timezone_info.daylight_hour);
            DateTime daylightDT = DaylightSavaingTimeEndDateTime(year, timezone_info.standard_month, timezone_info.standard_dayOfweek, timezone_info.standard_day, timezone_info.standard_hour);

            DateTime retsettime = Converter.Time_tToDateTime((UInt32)retvalue); // 임시시간

            //서머타임의 시작시간과 끝시간의 년 월을 비교해 서머타임을 적용할지를 판단한다.
            if (standardDT.Month > daylightDT.Month)
            {
                // Uses the same new-year pairing as LocalTime_tToUtcTime_t.
                if (retsettime.Month >= standardDT.Month)
                {
                    daylightDT = daylightDT.AddYears(1); //서머타임 시작과 끝 시간의 년을 동일하게 해준다.
                }
                else if (retsettime.Month <= daylightDT.Month)
                {
                    standardDT = standardDT.AddYears(-1); //서머타임 시작과 끝 시간의 년을 동일하게 해준다.
                }
            }

            Converter.UtcDaylightSavaingTimeStartDateTime(standardDT.Year, timezone_info);

            Converter.UtcDaylightSavaingTimeEndDateTime(daylightDT.Year, timezone_info);

            // The bounds are compared without bias because retvalue is already local. The end
            // bound is one hour before the standard-switch rule time, and subtracting a
            // daylight_bias of -60 moves the result forward 3600 seconds.
            if (timezone_info.daylight_month > 0 && timezone_info.daylight_day > 0 && retvalue >= Converter.DateTimeToTime_t(standardDT) && retvalue < Converter.DateTimeToTime_t(daylightDT))
            {
                retvalue = retvalue - (timezone_info.daylight_bias * 60);
            }

            return retvalue;
        }

        /// UtcTimeZone과 LocalTimeZone에서 서머타임 시작시간과 끝시간을 구함
        public static DateTime UtcDaylightSavaingTimeStartDateTime(int Year, GTileContainer.WEB_RES_TIMEZONE_INFO timezone_info)
        {
            // A default DateTime (year 1) is returned only when month and day are both
            // non-positive.
            if (timezone_info.daylight_month <= 0 && timezone_info.daylight_day <= 0)
                return new DateTime();

            uint retTime = 0;

            // The rule time is first counted as if the local wall clock were UTC, and adding
            // bias*60 then gives the actual UTC instant of the daylight start.
            int retMakeTime = GetTimeFomWeekly(Year, timezone_info.daylight_month, timezone_info.daylight_dayOfweek, timezone_info.daylight_day, timezone_info.daylight_hour);

            retTime = (uint)(retMakeTime + (timezone_info.bias * 60));

            DateTime retDateTime = Converter.Time_tToDateTime(retTime);

            return retDateTime;
        }

        public static DateTime UtcDaylightSavaingTimeEndDateTime(int Year, GTileContainer.WEB_RES_TIMEZONE_INFO timezone_info)
        {
            if (timezone_info.standard_month <= 0 && timezone_info.standard_day <= 0)
                return new DateTime();

            uint retTime = 0;

            // Uses the standard_* fields but otherwise works like the start version; unlike
            // DaylightSavaingTimeEndDateTime, no hour is subtracted here.
            int retMakeTime = GetTimeFomWeekly(Year, timezone_info.standard_month, timezone_info.standard_dayOfweek, timezone_info.standard_day, timezone_info.standard_hour);

            retTime = (uint)(retMakeTime + (timezone_info.bias * 60));

            DateTime retDateTime = Converter.Time_tToDateTime(retTime);

            return retDateTime;
        }

        /// <summary>
        /// [LocalTimeZone에서 서머타임 시작시간을 구함]
        /// </summary>
        /// <param name="daylightyear"></param>
        /// <param name="daylightmonth"></param>
        /// <param name="daylightdayOfweek"></param>
        /// <param name="daylightday"></param>
        /// <param name="daylighthour"></param>
        /// <returns></returns>
        public static DateTime DaylightSavaingTimeStartDateTime(int daylightyear, int daylightmonth, int daylightdayOfweek, int daylightday, int daylighthour)
        {
            // Returns a default DateTime (year 1) to mark a missing rule, and
            // LocalTime_tToUtcTime_t tests for that year.
            if (daylightmonth <= 0 && daylightday <= 0)
                return new DateTime();

            int retMakeTime = GetTimeFomWeekly(daylightyear, daylightmonth, daylightdayOfweek, daylightday, daylighthour);

            // The seconds are the rule's local wall-clock time counted as UTC, so the Utc-kind
            // result carries local clock fields rather than a true UTC instant.
            DateTime retDateTime = Converter.Time_tToDateTime((uint)retMakeTime);

            return retDateTime;
        }

        /// <summary>
        /// [서머타임끝나는 Year,Month,DayOfWeek,Day,Hour 합침]
        /// </summary>
        /// <returns></returns>
        public static DateTime DaylightSavaingTimeEndDateTime(int standardyear, int standardmonth, int standarddayOfweek, int standardday, int standardhour)
        {
            if (standardmonth <= 0 && standardday <= 0)
                return new DateTime();

            // For a standard switch at 03:00, the returned end is 02:00, which the callers use as
            // an exclusive upper bound.
            int retMakeTime = GetTimeFomWeekly(standardyear, standardmonth, standarddayOfweek, standardday, standardhour);

            DateTime retDateTime = Converter.Time_tToDateTime((uint)retMakeTime);
            retDateTime = retDateTime.AddHours(-1); //서머타임이 끝나는 시간에서 1시간을 빼어 서머타임이 끝난 시각을 구한다.

            return retDateTime;
        }

        /// <summary>
        /// [입력받은 Time_t타입의 시간에서 Year을 구하여 돌려줌]
        /// </summary>
        /// <param name="time_t"></param>
        /// <returns></returns>
        private static int Getyear(uint time_t)
        {
            // Reads the calendar year of a time_t counted from 1970 UTC.
            DateTime datetime = Converter.Time_tToDateTime(time_t);
            return datetime.Year;
        }

        /// <summary>
        /// [WEB_RES_TIMEZONE_INFO의 월, 요일, 날짜, 시를 이용하여 주어진 년에 대한 시간을 구함]
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="Mon"></param>
        /// <param name="Week"></param>
        /// <param name="WDay"></param>
        /// <param name="Hour"></param>
        /// <returns></returns>
        private static int GetTimeFomWeekly(int Year, int Mon, int Week, int WDay, int Hour)
        {
            int time_t = 0;
            TM t = new TM();
            // Mon must be 1 to 12, or this constructor throws ArgumentOutOfRangeException.
            DateTime tdate = new DateTime(Year, Mon, 1);
            DayOfWeek nWeek = tdate.DayOfWeek;//해당년도 해당달의 첫 요일을 구함
            // Week is cast to DayOfWeek, where 0 is Sunday and 6 is Saturday; WDay is the week
            // ordinal, multiplied by 7 below.
            DayOfWeek nWantedDayOfWeekly = (DayOfWeek)Week;//월과 요일 날짜, 시간을 구하고자 하는 일
            int nMonthOfMaxDay = System.DateTime.DaysInMonth(Year, Mon);//해당월의 마지막 일

            // Makes the ordinal zero-based. Example: March 2012 starts on Thursday (4). For the
            // second Sunday (Week 0, WDay 2), the else branch gives 7 + 0 + 2 + 2 = 11, so March
            // 11.
            WDay -= 1;

            t.tm_year = Year;
            t.tm_mon = Mon;

            //구하고자 하는 요일에서 첫째주 첫요일을 뺀 나머지와 해당주차의 주수를 곱해 그 월의 서머타임 적용 날자를 구한다.
            if (nWantedDayOfWeekly >= nWeek)
                t.tm_mday = ((WDay * 7) + Week - (int)nWeek + 1);
            else
                t.tm_mday = ((WDay * 7) + Week + (6 - (int)nWeek) + 2);  //일요일(nWeek=0) 이면 6, 월요일(nWeek=1) 이면 5, 화요일 이면 4(3+2)		

            // A day past the month's end steps back seven days, so ordinal 5 yields the last such
            // weekday. Example: October 2012 starts on Monday; the fifth Sunday gives 28 + 0 + 5 +
            // 2 = 35, which exceeds 31 and becomes 28.
            if (t.tm_mday > nMonthOfMaxDay)
                t.tm_mday = t.tm_mday - 7;

            t.tm_hour = Hour;
            t.tm_min = 0;
            t.tm_sec = 0;
            t.tm_isdst = 0;

            // Counts the rule's date and hour as UTC seconds with no zone applied; callers add the
            // bias where they need a true UTC value.
            time_t = (int)DateTimeToTime_t(t.tm_year, t.tm_mon, t.tm_mday, t.tm_hour, t.tm_min, t.tm_sec);

            return time_t;
        }

    }
}
