/*
 * Holds one schedule entry with a day, four short time fields, a start or end type and six on/off
 * flags, which two read-only properties condense into a count and a bit mask.
 */
namespace ScheduleClassLibrary
{
    public enum ScheduleItemType
    {
        None = 0,
        Start = 1,
        End = 2
    }

    public sealed class ScheduleItem
    {
        public int Index { get; set; }
        public short DayOfWeek { get; set; }
        public short sHour { get; set; }
        public short sMin { get; set; }
        public short eHour { get; set; }
        public short eMin { get; set; }

        public ScheduleItemType Type { get; set; }

        public bool IsContinuous { get; set; }
        public bool IsMotion { get; set; }
        public bool IsSensor { get; set; }
        public bool IsVideoLoss { get; set; }
        public bool IsIV { get; set; }
        public bool IsAD { get; set; }


        /// <summary>
        /// Counts set flags, 0 to 6.
        /// </summary>
        public int StatusCount
        {
            get { return (IsContinuous ? 1 : 0) + (IsMotion ? 1 : 0) + (IsSensor ? 1 : 0) + (IsVideoLoss ? 1 : 0) + (IsIV ? 1 : 0) + (IsAD ? 1 : 0); }
        }

        /// <summary>
        /// Gives each flag its own bit from 1 to 32, so the result runs 0 to 63; IsMotion plus
        /// IsSensor gives 2 + 4 = 6.
        /// </summary>
        public int Status
        {
            get { return (IsContinuous ? 1 : 0) + (IsMotion ? 2 : 0) + (IsSensor ? 4 : 0) + (IsVideoLoss ? 8 : 0) + (IsIV ? 16 : 0) + (IsAD ? 32 : 0); }
        }
    }
}
