/*
 * Progress state of a scheduled backup, valued 0 to 2 from NONE.
 */
namespace NiwLib.Units
{
    public enum BACKUP_SCHEDULE_PROGRESS_TYPE
    {
        NONE,
        COMPELETED,
        NOT_COMPELETED
    };
}
