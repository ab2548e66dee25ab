/*
 * Fixed numbers shared across the setup UI: a few ids of built-in objects, then buffer lengths and
 * counts. Being const, each value is copied into calling code at build time, so after a change
 * every assembly that uses it must be rebuilt to see the new value.
 */
namespace SETUP_UI.Common.Structs
{
    public static class LenType
    {
        public const int DEFAULT_ADMIN_GROUP_UID = 4;
        public const int LOCAL_STORAGE_UID = 9;
        public const int DEFAULT_ADMIN_UID = 5;
        public const int ROOT_SCHEDULE_UID = 2;
        public const int ROOT_SCHEDULE_REMOTE_BACKUP_UID = 10;
        /// <summary>
        /// Most lengths are one above a round figure, e.g. 65 = 64 + 1 and 33 = 32 + 1.
        /// </summary>
        public const int LEN_DELIMETER = 4;
        public const int LEN_FILE_PATH = 501;
        public const int LEN_NVR_ALLOWED_IP_COUNT = 10;
        public const int LEN_NVR_DAY_WEEK = 8;
        public const int LEN_NVR_DEVICE_PASSWORD = 51;
        public const int LEN_NVR_DEVICE_USER_ID = 51;
        public const int LEN_NVR_EMAIL_ADDRESS = 65;
        public const int LEN_NVR_EMAIL_SUBJECT = 129;
        public const int LEN_NVR_ID = 33;
        /// <summary>
        /// 16 is one more than the 15 characters of the longest dotted IPv4 address,
        /// 255.255.255.255.
        /// </summary>
        public const int LEN_NVR_IP_ADDR = 16;
        public const int LEN_NVR_LAYOUT_CAM_MAX = 16;
        public const int LEN_NVR_LOG_DESC = 65;
        /// <summary>
        /// 18 is one more than the 17 characters of a colon-separated MAC address such as
        /// 00:11:22:33:44:55.
        /// </summary>
        public const int LEN_NVR_MAC_ADDR = 18;
        public const int LEN_NVR_MAX_CHANNEL = 128;
        public const int LEN_NVR_MODEL_NAME = 51;
        public const int LEN_NVR_NIC_COUNT = 10;
        public const int LEN_NVR_NIC_MAX_COUNT = 10;
        public const int LEN_NVR_DEVICE_DDNS_ID = 21;
        public const int LEN_NVR_NIC_NAME = 255;
        public const int LEN_NVR_PASSWORD = 33;
        public const int LEN_NVR_PATH = 640;
        public const int LEN_NVR_PHONE_NUMBER = 33;
        public const int LEN_NVR_STRING = 22;
        public const int LEN_NVR_SYSTEM = 65;
        public const int LEN_NVR_TIME_SERVER_COUNT = 10;
        public const int LEN_NVR_UNIT_DESC = 51;
        public const int LEN_NVR_UNIT_NAME = 65;
        public const int LEN_NVR_URL = 129;
        public const int LEN_NVR_VENDOR_NAME = 51;
        public const int LEN_NVR_VERSION = 129;
        public const int LEN_NVR_PRESET_COUNT = 64;
        /// <summary>
        /// LEN_OBJ_ID and LEN_NVR_OBJID are both 10 but separate; changing one leaves the other
        /// unchanged.
        /// </summary>
        public const int LEN_OBJ_ID = 10;
        public const int LEN_NVR_OBJID = 10;
        /// <summary>
        /// This is 7 while LEN_NVR_DAY_WEEK is 8, so arrays sized by one cannot stand in for the
        /// other.
        /// </summary>
        public const int LEN_NVR_SCHEDULE_REMOTE_DAY_WEEK = 7;
        public const int IV_OBJECT_MAX_CNT = 3;
        public const int IV_OBJECT_STATUS_CNT = 4;
        public const int IV_FULL_OBJECT_STATUS_CNT = 3;
        public const int IV_OBJECT_POINT_CNT = 11;
    }
}
