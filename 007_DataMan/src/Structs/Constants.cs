using DataMan.Enumerations;

namespace DataMan.Structs
{
    /// <summary>Object types under their URL-style names (values of VNPE_DEVICE_TYPE).</summary>
    public static class VNUrls
    {
        /// <summary>
        /// Each value is a VNPE_DEVICE_TYPE member cast to byte so it compares directly with
        /// VNP_BASE_UNIT.type. The casts are constant expressions, so a member above 255 stops the
        /// build instead of wrapping.
        /// </summary>
        public static class TYPE
        {
            /// <summary>
            /// The name on the left need not match the enum member on the right, and only the right
            /// side sets the value. Renaming a constant leaves its number unchanged.
            /// </summary>
            public const byte VN_CAMERA_SERVER = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_DVR;
            public const byte VN_RECORDING_SERVER = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_ENCODER;
            public const byte VN_LIVE_SERVER = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_IPDOME;
            public const byte VN_LIVE_RECORD_SERVER = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NIW;
            public const byte VN_CAMERA = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA;
            public const byte VN_ALARM_IN = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_ALARM_IN;
            public const byte VN_VIDEO = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_CHANNEL;
            public const byte VN_LAYOUT = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_LAYOUT;
            public const byte VN_RECORD_SCHEDULE = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE;
            public const byte VN_ALARM_OUT = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_ALARM_OUT;
            public const byte VN_NVR = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NVR;
            public const byte VN_USER = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_USER;
            public const byte VN_USER_GROUP = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_USER_GROUP;
            public const byte VN_HOLIDAY = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_HOLIDAY;
            public const byte VN_DISKINFO = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DISK_INFO;
            public const byte VN_RECORD_SCHEDULE_LINE = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_LINE;
            public const byte VN_EMAIL = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL;
            public const byte VN_EMAIL_TO = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_RECEIVER;
            public const byte VN_EMAIL_CC = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CC;
            public const byte VN_EMAIL_CAMERA = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA;
            public const byte VN_BACKUP_SCHEDULE = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_SCHEDULE;
            public const byte VN_EVENT_SOUND = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EVENT_SOUND;
            public const byte VN_EVENT_SOUND_FILE = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EVENT_SOUND_FILE;
            public const byte VN_REMOTE_BACKUP = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_REMOTE;
            public const byte VN_IPFILTER = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_SYSTEM_IPFILTER;
            public const byte VN_DEVICE_SP = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_REG_DEVICE_SP;
            public const byte VN_LIST_VENDOR = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_REG_VENDOR;
            public const byte VN_BACKUP_COMMON = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_COMMON;
            public const byte VN_REMOTEBACKUP_SCHEDULE_LINE = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_LINE;
            public const byte VN_NTP = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NTP;
        }
    }

    public static class VNP
    {
        public static class VNET
        {
            /// <summary>
            /// Held as int, unlike the byte constants in this file.
            /// </summary>
            public const int RESPONSE_OK = (int)VNPE_RESPONSE_CODE.RES_SUCCESS;
            /// <summary>reserved1 of a reply that answers the client's own object change.</summary>
            public const int CHANGE_OBJ = 17;
        }

        /// <summary>Sub-command and object types of a user-session change reply and of device changes.</summary>
        public static class OID_BASE
        {
            /// <summary>
            /// OID_SESSION comes from VNPE_SUB_COMMAND_ID and the rest come from VNPE_DEVICE_TYPE.
            /// Its number can therefore equal one of theirs and still mean something else.
            /// </summary>
            public const byte OID_SESSION = (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_USER;
            public const byte OID_SID = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_USER;
            public const byte OID_CAM = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_USER_CAMERA;
            /// <summary>
            /// OID_DEVICE through OID_DEVICE_POST use the same enum members as
            /// VNUrls.TYPE.VN_CAMERA_SERVER through VN_LIVE_RECORD_SERVER. The two sets share
            /// values, so one switch cannot list both as case labels.
            /// </summary>
            public const byte OID_DEVICE = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_DVR;
            public const byte OID_DEVICE_IP = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_ENCODER;
            public const byte OID_DEVICE_NAME = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_IPDOME;
            public const byte OID_DEVICE_POST = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NIW;
            public const byte OID_DDNS = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DDNS_INFO;
        }
    }

    /// <summary>Progress of a file transfer (config import/export, firmware) for one object.</summary>
    public class FileTransfer
    {
        /// <summary>
        /// Same uint type as VNP_BASE_UNIT.uid.
        /// </summary>
        public uint uid;
        /// <summary>
        /// This is an int here and in VNP_CONFIG_EXPORT, but a uint in VNP_BACKUP_MANUAL.
        /// </summary>
        public int progress;
    }
}
