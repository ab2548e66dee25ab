/*
 * Holiday repeat cycle from DAY to YEAR; NONE is zero.
 */
namespace NiwLib.Units
{
    public enum HOLIDAY_CYCLE_TYPE
    {
        NONE,
        DAY,
        WEEK,
        MONTH,
        YEAR
    }
}
