/*
 * Declares an enum of camera status image kinds, a struct laid out with the field names and order
 * of C's struct tm, and the user permission bit values.
 */
using System.Security;

namespace WebViewer.Utility
{
    public enum IMAGE
    {
        CAMERA_CONNECT_ACTIVATED,
        CAMERA_CONNECT_DEACTIVATED,
        CAMERA_CONNECT_MANUAL_RECORD,
        CAMERA_CONNECT_SCHEDULE_RECORD,
        CAMERA_CONNECT_MANUAL_SCHEDULE_RECORD,
        CAMERA_DICONNECT_ACTIVATED,
        CAMERA_DICONNECT_DEACTIVATED,
        CAMERA_PTZ_CONNECT_ACTIVATED,
        CAMERA_PTZ_CONNECT_DEACTIVATED,
        CAMERA_PTZ_CONNECT_MANUAL_RECORD,
        CAMERA_PTZ_CONNECT_SCHEDULE_RECORD,
        CAMERA_PTZ_CONNECT_MANUAL_SCHEDULE_RECORD,
        CAMERA_PTZ_DICONNECT_ACTIVATED,
        CAMERA_PTZ_DICONNECT_DEACTIVATED
    }

    /// <summary>
    /// Nine int fields in the same names and order as C's struct tm.
    /// </summary>
    internal struct TM
    {
        public int tm_sec;
        public int tm_min;
        public int tm_hour;
        public int tm_mday;
        public int tm_mon;
        public int tm_year;
        public int tm_wday;
        public int tm_yday;
        public int tm_isdst;
    }

    /// <summary>
    /// Each permission occupies its own bit, so a set of permissions is an OR of values: LIVE_LOGIN
    /// | LIVE_PTZ is 0x0005. A member is granted when value &amp; flag equals flag. Without a Flags
    /// attribute, ToString on a combination such as 0x0005 yields "5" rather than member names.
    /// </summary>
    public enum VNPE_USER_PERMISSION
    {
        USER_PERMISSION_NONE = 0x0000,

        LIVE_LOGIN = 0x0001,
        LIVE_MONITORING = 0x0002,
        LIVE_PTZ = 0x0004,
        LIVE_COVERT = 0x0008,

        SEARCH_LOGIN = 0x0010,
        SEARCH_BACKUP = 0x0020,
        SEARCH_COVERT = 0x0040,

        BACKUP_MANUAL = 0x0080,

        SETUP_LOGIN = 0x0100,
        SETUP_HARDWARE = 0x0200,
        SETUP_RECORDING = 0x0400,
        SETUP_EVENT = 0x0800,
        SETUP_BACKUP = 0x1000,
        SETUP_NETWORK = 0x2000,
        SETUP_SYSTEM = 0x4000
    }
}
