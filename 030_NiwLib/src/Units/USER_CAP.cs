namespace NiwLib.Units
{
    /// <summary>
    /// User permission bits as stored in the database; same values as CommonLib.USER_CAP.
    /// </summary>
    public enum USER_CAP
    {
        /// <summary>
        /// Values are single bits meant to be OR-ed together. They are stored in the database, so
        /// changing a value changes the meaning of rights already stored.
        /// </summary>
        NONE = 0x0,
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
}
