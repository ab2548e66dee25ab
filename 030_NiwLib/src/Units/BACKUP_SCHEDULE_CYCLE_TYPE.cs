/*
 * Backup schedule cycle: NONE, DAY or WEEK, valued 0 to 2.
 */
namespace NiwLib.Units
{
    public enum BACKUP_SCHEDULE_CYCLE_TYPE
    {
        NONE,
        DAY,
        WEEK
    };
}
