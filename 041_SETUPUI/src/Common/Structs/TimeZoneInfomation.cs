using System.Runtime.InteropServices;
namespace SETUP_UI.Common.Structs
{
    /// <summary>
    /// TIME_ZONE_INFORMATION는 [시스템 날짜/시간 설정]의 시간대 하위 정보에 대한 정보입니다.
    /// 시간대의 표준 시간이나 오프셋 정보 등. (광역표준시 +9).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public class TimeZoneInfomation
    {
        /// <summary>
        /// Pack=1 with sequential layout puts these eleven ints back to back in this order, 44
        /// bytes in all. Reordering or adding fields changes that byte image.
        /// </summary>
        public int bias;                 //협정 세계시(UTC) - 시간대 UTC(분)
        public int standard_month;       // 표준시 시작 월
        public int standard_dayOfweek;   // 표준시 시작 주
        public int standard_day;         // 표준시 시작 요일
        public int standard_hour;        // 표준시 시작 시간
        public int standard_bias;        // 표준시 시작 일광 절약 시간
        public int daylight_month;       // 일광 절약 시간대 시작 월
        public int daylight_dayOfweek;   // 일광 절약 시간대 시작 주
        public int daylight_day;         // 일광 절약 시간대 시작 요일
        public int daylight_hour;        // 일광 절약 시간대 시작 시간
        public int daylight_bias;        // 일광 절약 시간대 시작 일광 절약 시간
    }
}
