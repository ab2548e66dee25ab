namespace CommonLib
{
    /// <summary>
    /// Flag values are single bits so a user's rights can be combined with bitwise OR and tested
    /// with AND; NONE (0) grants nothing.
    /// </summary>
    public enum USER_CAP
    {
        NONE = 0x0,
        /// <summary>
        /// BACKUP_MANUAL sits at 0x80, between the SEARCH and SETUP bits, so the bits are not
        /// ordered by the member order shown.
        /// </summary>
        BACKUP_MANUAL = 0x80,
        SETUP_CONFIGURATION = 0x80000,
        SETUP_INITIALIZE = 0x40000,
        SETUP_USERGROUP_ADD_DEL = 0x20000,
        SETUP_USERGROUP_CAMERA_AUTH = 0x10000,
        SETUP_DEVICE_ADD_DEL = 0x8000,
        SETUP_SYSTEM = 0x4000,
        SETUP_NETWORK = 0x2000,
        SETUP_BACKUP = 0x1000,
        SETUP_EVENT = 0x800,
        SETUP_RECORDING = 0x400,
        SETUP_HARDWARE = 0x200,
        SETUP_LOGIN = 0x100,
        SEARCH_COVERT = 0x40,
        SEARCH_BACKUP = 0x20,
        SEARCH_LOGIN = 0x10,
        LIVE_COVERT = 0x8,
        LIVE_PTZ = 0x4,
        LIVE_MONITORING = 0x2,
        LIVE_LOGIN = 0x1,
    }
    /// <summary>
    /// Values run 1 to 9 in hex and then continue in decimal from 10, so the sequence has no gap.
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
    public enum VIDEO_SOURCE
    {
        NONE = 0,
        VIDEO_1 = 1,
        VIDEO_2 = 2,
        VIDEO_3 = 3,
        VIDEO_4 = 4,
        VIDEO_5 = 5,
        VIDEO_6 = 6,
        VIDEO_7 = 7,
        VIDEO_8 = 8,
        VIDEO_9 = 9,
        VIDEO_10 = 10,
    }
    /// <summary>
    /// Bits mark which fields of a video setting changed, so several changes can be sent together,
    /// e.g. CHANGE_CODEC | CHANGE_BITRATE = 0x0011.
    /// </summary>
    public enum VIDEO_CHANGE_TYPE
    {
        NONE = 0,
        CHANGE_CODEC = 0x0001,
        CHANGE_FRAME_RATE = 0x0002,
        CHANGE_QUALITY = 0x0004,
        CHANGE_RESOLUTION = 0x0008,
        CHANGE_BITRATE = 0x0010,
        CHANGE_BITRATE_CONTROL = 0x0020,
        CHANGE_GOP_SIZE = 0x0040
    }
}
