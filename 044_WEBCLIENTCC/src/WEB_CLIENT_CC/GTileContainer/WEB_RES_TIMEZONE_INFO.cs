/*
 * Holds a time zone record as public int fields: a base bias, plus month, day of week, day, hour
 * and bias for standard time and for daylight saving time.
 */
namespace WEB_CLIENT_CC.GTileContainer
{
    public class WEB_RES_TIMEZONE_INFO
    {
        // 오프셋
        public int bias;

        // 표준시
        public int standard_month;
        public int standard_dayOfweek;
        public int standard_day;
        public int standard_hour;
        public int standard_bias;

        // 서머타임 설정
        public int daylight_month;
        public int daylight_dayOfweek;
        public int daylight_day;
        public int daylight_hour;
        public int daylight_bias;
    }    
}
