/*
 * Selects YESTERDAY or TODAY data for a scheduled backup; NONE is zero.
 */
namespace NiwLib.Units
{
    public enum BACKUP_SCHEDULE_TARGET_DATA_TYPE
    {
        NONE,
        YESTERDAY,
        TODAY
    };
}
