namespace NiwLib.Units
{
    /// <summary>
    /// Unit kinds as stored in the database; same values as CommonLib.UNIT_TYPE.
    /// </summary>
    public enum UNIT_TYPE
    {
        NONE = 0x0,
        DVR = 0x1,
        ENCODER = 0x2,
        IPCAM = 0x3,
        CAMERA = 0x4,
        VIDEO = 0x5,
        LAYOUT = 0x6,
        SITE = 0x7,
        SCHEDULE = 0x8,
        SCHEDULE_LINE = 0x9,
        /// <summary>
        /// These values are stored, so renumbering a member changes what saved rows mean. From here
        /// on they are written in decimal, continuing after 0x9.
        /// </summary>
        ALARM_IN = 10,
        ALARM_OUT = 11,
        HOLIDAY = 12,
        MACRO = 13,
        MACRO_ROOT = 14,
        MASTER_SERVER = 15,
        STORAGE_SERVER = 16,
        USER = 17,
        USER_GROUP = 18,
        SYSTEM_ROOT = 19,
        SCHEDULE_ROOT = 20,
        USER_ROOT = 21,
        EMAIL = 22,
        BACKUP_SCHEDULE = 23,
        DEVICE = 24,
        EVENT_SOUND_FILE = 25,
        BACKUP_REMOTE = 26,
        SCHEDULE_REMOTE_BACKUP = 27,
        SCHEDULE_REMOTE_BACKUP_LINE = 28,
        SCHEDULE_REMOTE_BACKUP_ROOT = 29,
        NIW = 30,
        NTP = 31,
    }
}
