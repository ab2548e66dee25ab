/*
 * Power-of-two members combine as bit flags, e.g. MOTION|ALARM equals 6.
 */
namespace NiwLib.Units
{
    public enum BACKUP_SCHEDULE_BACKUP_OPTION_TYPE
    {
        NONE = 0,
        CONTINUOUS = 1,
        MOTION = 2,
        ALARM = 4,
        VIDEOLOSS = 8,
        AUDIO = 16
    };
}
