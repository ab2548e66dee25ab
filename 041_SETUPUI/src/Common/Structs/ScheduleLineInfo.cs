/*
 * Holds one schedule line: a day of week, start and end hour and minute as bytes, and an int type.
 */
using DataMan.Types;


namespace SETUP_UI.Common.Structs
{
    public class ScheduleLineInfo : Baseunit
    {
        public byte dayofweek;
        public byte start_hour;
        public byte start_minute;
        public byte end_hour;
        public byte end_minute;
        public int type;

        public ScheduleLineInfo()
        {

        }
    }
}
