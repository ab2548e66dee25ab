using System.Runtime.InteropServices;

using DllMstrClientMan;

namespace CommonLib.Vnp
{
    /// <summary>
    /// Codes and sizes of the VNP bodies the master's managers build. The object type codes (PT_*)
    /// are the client's VNPE_DEVICE_TYPE numbers (004 Network/NetObj.cs): the "type" a client reads
    /// off every object. The sizes are those of the VNP_*_TAG structs.
    /// </summary>
    public static class VnpManager
    {
        // object types (VNP_OBJ_TYPE)
        public const byte PT_DEVICE_MASTER = VNP_OBJ_TYPE.MASTER;
        public const byte PT_DEVICE_STORAGE = VNP_OBJ_TYPE.STORAGE;
        /// <summary>
        /// PT_DEVICE_CAMERA is the client's DEVICE code (0x0E), not its CAMERA code. The camera is
        /// PT_CAMERA (0x04).
        /// </summary>
        public const byte PT_DEVICE_CAMERA = VNP_OBJ_TYPE.DEVICE;
        public const byte PT_CAMERA = VNP_OBJ_TYPE.CAMERA;
        public const byte PT_ALARM_IN = VNP_OBJ_TYPE.ALARMIN;
        public const byte PT_VIDEO = VNP_OBJ_TYPE.VIDEO;
        public const byte PT_SCHEDULE = VNP_OBJ_TYPE.SCHEDULE;
        public const byte PT_SCHEDULE_LINE = VNP_OBJ_TYPE.SCHEDULE_LINE;
        public const byte PT_HOLIDAY = VNP_OBJ_TYPE.HOLIDAY;
        public const byte PT_USER_GROUP = VNP_OBJ_TYPE.USER_GROUP;
        /// <summary>
        /// PT_STORAGE_SERVER and PT_DEVICE_STORAGE both come to 0x20.
        /// </summary>
        public const byte PT_STORAGE_SERVER = VNP_OBJ_TYPE.NVR;
        public const byte PT_EMAIL = VNP_OBJ_TYPE.EMAIL;
        public const byte PT_RECEIVER = VNP_OBJ_TYPE.EMAIL_RECEIVER;
        public const byte PT_CC = VNP_OBJ_TYPE.EMAIL_CC;
        public const byte PT_BACKUP_SCHEDULE = VNP_OBJ_TYPE.BACKUP_SCHEDULE;
        public const byte PT_BACKUP_SCHEDULE_REMOTE = VNP_OBJ_TYPE.SCHEDULE_REMOTE_BACKUP;
        public const byte PT_EVENT_SOUND = VNP_OBJ_TYPE.EVENT_SOUND;
        public const byte PT_EVENT_SOUND_FILE = VNP_OBJ_TYPE.EVENT_SOUND_FILE;
        public const byte PT_DISK_INFO = VNP_OBJ_TYPE.DISK_INFO;
        public const byte PT_RECORD_INFO = VNP_OBJ_TYPE.RECORD_INFO;
        public const byte PT_NETWORK_INFO = VNP_OBJ_TYPE.NETWORK_INFO;
        public const byte PT_DDNS_INFO = VNP_OBJ_TYPE.DDNS_INFO;
        public const byte PT_SYSTEM_SETTING = VNP_OBJ_TYPE.SYSTEM_SETTING;
        public const byte PT_BACKUP_COMMON = VNP_OBJ_TYPE.BACKUP_INFO;
        public const byte PT_NTP = VNP_OBJ_TYPE.NTP_SERVER;
        /// <summary>
        /// These two codes, and 0x12, 0x44 and 0x45 below, have no VNP_OBJ_TYPE name. They are kept
        /// in step with the client's numbers only here.
        /// </summary>
        public const byte PT_DEVICE_SP_DIR = 0x3A;              // reg_device_sp
        public const byte PT_VENDOR = 0x3B;                     // reg_vendor
        /// <summary>
        /// These three reuse the codes of PT_CAMERA, PT_USER_GROUP and PT_ALARM_IN, so a type code
        /// alone cannot tell them apart.
        /// </summary>
        public const byte PT_CAMERA_ACTIVATE = VNP_OBJ_TYPE.CAMERA;
        public const byte PT_USER_GROUP_ALARM = VNP_OBJ_TYPE.USER_GROUP;
        public const byte PT_SENSOR = VNP_OBJ_TYPE.ALARMIN;
        /// <summary>
        /// 0x12 is also PT_EVENT_COMPLETED_SYNC. The two are read from different fields, type and
        /// event_type.
        /// </summary>
        public const byte PT_SPEAKER = 0x12;                    // alarmout
        public const byte PT_DISK_CAMERA_RECV_BITRATE = 0x44;   // cam_recv_bitrate
        public const byte PT_DISK_CAMERA_REC_EXP_HOUR = 0x45;   // cam_rec_exp_hour

        // event kinds of an object (its event_type)
        public const byte PT_EVENT_UPDATING = 0x10;
        public const byte PT_EVENT_SYNC = 0x11;
        public const byte PT_EVENT_COMPLETED_SYNC = 0x12;

        // operations
        public const byte PM_CREATE = 1;
        public const byte PM_UPDATE = 2;
        public const byte PM_DELETE = 3;
        public const byte PM_GET = 4;
        public const byte PM_CONFIGURE = 5;
        public const byte PM_REBOOT = 6;
        public const byte PM_SHUT_DOWN = 7;
        public const byte PM_CALC = 8;
        public const byte PM_SHUTDOWN_JINI = 9;
        public const byte PM_CONNECTION = 10;
        public const byte PM_REBOOT_JINI = 11;
        public const byte PM_UPDATE_JSON = 12;
        public const byte PM_CREATE_UPDATE = 13;
        public const byte PM_DELETE_BY_COUNT = 14;
        public const byte PM_PRE_REC_START_ACTIVATE = 15;
        public const byte PM_PRE_REC_STOP_DEACTIVATE = 16;

        // body sizes
        public const uint VNP_UNIT_BODY_SIZE = VNP_SERVER_TAG.SIZE;
        public const uint VNP_CAMERA_BODY_SIZE = VNP_CAMERA_TAG.SIZE;
        /// <summary>
        /// One uint per linked UID.
        /// </summary>
        public const uint VNP_ALARM_IN_ELEMENT_SIZE = 4;        // a linked alarm-in UID
        public const uint VNP_ALARM_IN_BODY_SIZE = VNP_ALARM_TAG.SIZE;
        /// <summary>
        /// Bodies sized as VNP_BASE_UNIT_TAG.SIZE carry only the 93-byte common part.
        /// </summary>
        public const uint VNP_VIDEO_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_CODEC_INFO_SIZE = VNP_VIDEO_INFO_TAG.SIZE;
        public const uint VNP_RESOLUTION_SIZE = VNP_RESOLUTION_INFO_TAG.SIZE;
        public const uint VNP_SPEAKER_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_SCHEDULE_BODY_SIZE = VNP_SCHEDULE_TAG.SIZE;
        public const uint VNP_SCHEDULE_LINE_ELEMENT_SIZE = VNP_SCHEDULE_LINE_TAG.SIZE;
        public const uint VNP_USER_GROUP_BODY_SIZE = VNP_USER_GROUP_TAG.SIZE;
        public const uint VNP_USER_GROUP_ALARM_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_STORAGE_BODY_SIZE = VNP_SERVER_TAG.SIZE;
        public const uint VENDOR_SP_PATH_LENGTH = 256;
        public const uint VNP_VENDOR_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_DEVICE_SP_DIR_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_EVENT_SOUND_BODY_SIZE = VNP_EVENT_SOUND_TAG.SIZE;
        public const uint VNP_DISK_INFO_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_RECORD_INFO_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_NETWORK_INFO_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_DDNS_INFO_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_SYSTEM_SETTING_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_BACKUP_COMMON_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_SCHEDULE_REMOTE_BACKUP_COMMON_BODY_SIZE = VNP_BASE_UNIT_TAG.SIZE;
        public const uint VNP_NTP_BODY_SIZE = VNP_NTP_SERVER_TAG.SIZE;
        public const uint VNP_EMAIL_BODY_SIZE = VNP_EMAIL_TAG.SIZE;
        /// <summary>
        /// The value is a whole receiver entry, 4 + 129 = 133 bytes.
        /// </summary>
        public const uint VNP_EMAIL_ADDRESS_LENGTH = VNP_EMAIL_RECEIVER_TAG.SIZE;
        public const uint VNP_EMAIL_CAMERA_BODY_SIZE = VNP_EMAIL_CAMERA_TAG.SIZE;
        public const uint VNP_BACKUP_SCHEDULE_BODY_SIZE = VNP_BACKUP_SCHEDULE_TAG.SIZE;
        public const uint VNP_SCHEDULE_REMOTE_BACKUP_BODY_SIZE = VNP_SCHEDULE_REMOTE_BACKUP_TAG.SIZE;
    }
}

namespace DllMstrClientMan
{
    /// <summary>Object type codes on the wire: the client's VNPE_DEVICE_TYPE numbers.</summary>
    public static class VNP_OBJ_TYPE
    {
        public const byte NA = 0x00;
        public const byte DEVICE = 0x0E;
        public const byte CAMERA = 0x04;
        public const byte CAMERA_ALARM = 0x32;
        public const byte EMAIL_CAMERA_ALARM = 0x33;
        public const byte USER = 0x21;
        public const byte ALARMIN = 0x05;
        public const byte VIDEO = 0x06;                 // channel
        public const byte VIDEO_CHANNEL = 0x06;
        public const byte WORKSPACE = 0x08;             // layout
        public const byte MASTER = 0x0D;                // system
        public const byte STORAGE = 0x20;               // NVR
        /// <summary>
        /// STORAGE and NVR share 0x20, as VIDEO and VIDEO_CHANNEL share 0x06. A switch over these
        /// constants cannot have a case for both names of one value.
        /// </summary>
        public const byte NVR = 0x20;
        public const byte SCHEDULE = 0x11;
        public const byte USER_GROUP = 0x22;
        public const byte HOLIDAY = 0x26;
        public const byte DISK_INFO = 0x28;
        public const byte RECORD_INFO = 0x29;
        public const byte NETWORK_INFO = 0x2A;
        public const byte DDNS_INFO = 0x2B;
        public const byte SCHEDULE_LINE = 0x2C;
        public const byte EMAIL = 0x2D;
        public const byte EMAIL_RECEIVER = 0x2E;
        public const byte EMAIL_CC = 0x2F;
        public const byte EMAIL_CAMERA = 0x30;
        public const byte BACKUP_SCHEDULE = 0x31;
        public const byte EVENT_SOUND = 0x34;
        public const byte EVENT_SOUND_FILE = 0x35;
        public const byte SYSTEM_SETTING = 0x36;
        public const byte I_SERVER = 0x37;              // backup_remote
        public const byte BACKUP_INFO = 0x3C;           // backup_common
        public const byte SCHEDULE_REMOTE_BACKUP = 0x3D;
        public const byte SCHEDULE_REMOTE_BACKUP_LINE = 0x3E;
        public const byte NTP_SERVER = 0x42;
        public const byte G_PAGE = 0x09;                // site
        public const byte G_PAGE_ELEMENT = 0x0A;        // site map
    }

    /// <summary>event_type of an object in a body: what the client does with it (add, remove, change).</summary>
    public static class VNP_EVENT_TYPE
    {
        public const byte LOAD = (byte)CommonLib.Network.VNPE_EVENT_TYPE.EVENT_ADD_OBJECT;
        public const byte DELETED = (byte)CommonLib.Network.VNPE_EVENT_TYPE.EVENT_DELETE_OBJECT;
        /// <summary>
        /// UNLOAD and DELETED are one value, so the client treats both as a delete.
        /// </summary>
        public const byte UNLOAD = (byte)CommonLib.Network.VNPE_EVENT_TYPE.EVENT_DELETE_OBJECT;
        public const byte CHANGED = (byte)CommonLib.Network.VNPE_EVENT_TYPE.EVENT_UPDATE_OBJECT;
    }

    /// <summary>What changed in an object-update event (the body's sub_event).</summary>
    public static class VNP_SUB_EVENT_TYPE
    {
        public const byte NONE = 0;
        public const byte DEVICE_SP_i_REG_CHANED = 1;
        public const byte DEVICE_UI_CHANGED = 2;
        public const byte DEVICE_RECVEVENT_CHANGED = 3;
        public const byte DEVICE_ADDED = 4;
        public const byte DEVICE_DELETED = 5;
        public const byte STORAGE_NETWORK_CHANGED = 6;
        public const byte STORAGE_RECORDING_CHANGED = 7;
        public const byte CAMERA_BASIC_INFO_CHANGD = 8;
        public const byte CAMERA_NETWORK_INFO_CHANGD = 9;
        public const byte CAMERA_CONNECTION_INFO_CHANGD = 10;
        public const byte CAMERA_RECORDING_INFO_CHANGD = 11;
        public const byte CAMERA_TALK_INFO_CHANGD = 12;
        public const byte CAMERA_RELAY_OUT_INFO_CHANGD = 13;
        public const byte CAMERA_IVS_INFO_CHANGED = 14;
        public const byte ALARM_IN_INFO_CHANGED = 15;
        public const byte CAMERA_DDNS_CHANGED = 16;
        public const byte VIDEO_OTHER_INFO_CHANGED = 17;
        public const byte VIDEO_VIDEO_INFO_CHANGED = 18;
        public const byte VIDEO_PTZ_INFO_CHANGED = 19;
        public const byte VIDEO_AUDIO_INFO_CHANGED = 20;
        public const byte SCHEDULE_NAME_CHANGED = 21;
        public const byte SCHEDULE_LINE_ADDED = 22;
        public const byte SCHEDULE_LINE_CHANGED = 23;
        public const byte SCHEDULE_LINE_DELETED = 24;
        public const byte SCHEDULE_RELATION_CHANGED = 25;
        public const byte HOLIDAY_CHANGED = 26;
        public const byte EMAIL_GENERAL_CHANGED = 27;
        public const byte EMAIL_RECEIVER_CHANGED = 28;
        public const byte EMAIL_CC_CHANGED = 29;
        public const byte EMAIL_CAMERA_CHANGED = 30;
        public const byte BACKUP_SCHEDULE_CHANGED = 31;
        public const byte USER_GROUP_CHANGED = 32;
        public const byte USER_CAMERA_CHANGED = 33;
        public const byte MASTER_SYSTEM_SETTING_CHANGED = 34;
        public const byte USER_GROUP_PERMISSION_CHANGED = 35;
        public const byte SAVE_LOG_CHANGED = 36;
        public const byte EVENT_SOUND_CMD = 37;
        public const byte MASTER_SCHEDULED_RESTART_OPTION = 38;
        public const byte MASTER_SCHEDULED_RESTART = 39;
        public const byte MASTER_NTP_CMD = 40;
    }

    /// <summary>Live remote-audio parameters of an event.</summary>
    public static class VNP_EVENT_PARAM
    {
        public const byte LIVE_REMOTE_AUDIO_ON = 1;
        public const byte LIVE_REMOTE_AUDIO_OFF = 2;
        public const byte LIVE_REMOTE_AUDIO_FORCE2ME = 3;
    }

    /// <summary>Event ids of the "max object" events (the object kind they concern).</summary>
    public static class VNP_COMMAND_EVENT_ID
    {
        /// <summary>
        /// Each id is widened from the byte type code of its object kind; for example, CAMERA is
        /// 0x0004.
        /// </summary>
        public const ushort DEVICE = VNP_OBJ_TYPE.DEVICE;
        public const ushort STORAGE = VNP_OBJ_TYPE.STORAGE;
        public const ushort CAMERA = VNP_OBJ_TYPE.CAMERA;
        public const ushort ALARM_IN = VNP_OBJ_TYPE.ALARMIN;
        public const ushort VIDEO = VNP_OBJ_TYPE.VIDEO;
        public const ushort SCHEDULE = VNP_OBJ_TYPE.SCHEDULE;
        public const ushort HOLIDAY = VNP_OBJ_TYPE.HOLIDAY;
        public const ushort USER_GROUP = VNP_OBJ_TYPE.USER_GROUP;
        public const ushort SCHEDULE_REMOTE_BACKUP = VNP_OBJ_TYPE.SCHEDULE_REMOTE_BACKUP;
    }

    /// <summary>Result codes of a response header (rescode), the client's VNPE_RESPONSE_CODE.</summary>
    public static class VNP_RES_CODE
    {
        public const uint SUCCESS = 0x0000;
        public const uint OBJNOTEXIST = 0x0002;
        public const uint PARAM_INVALID = 0x0304;
        public const uint UNAUTHORIZED_USER_ACCT = 0x0405;
        public const uint DBERR = 0x0504;
        public const uint USERNOFOUND = 0x1101;
        public const uint PASSWDINVALID = 0x1102;
        public const uint USER_COUNT_EXCEEDED = 0x1103;
        public const uint NAME_DUPLICATED = 0x120E;
        public const uint DO_NOT_HAVE_AUTHORITY = 0x1300;
        public const uint OBJ_FAIL_TO_SEND = 0x1301;
        public const uint BANNED_USER_ACCT = 0x1309;
        public const uint VERSION_MISMATCH = 0x1318;
        public const uint SERVER_INVALID_LICENSE = 0x1319;
        public const uint SERVER_SERVICE_NOT_ACTIVE = 0x131A;
    }

    /// <summary>Indexes of a schedule's line lists: the days, then the holiday list.</summary>
    public enum SCHEDULE_INDEX
    {
        /// <summary>
        /// HOLIDAY follows SAT, so index 7 is the holiday list and MAX is 8.
        /// </summary>
        SUN = 0, MON, TUE, WED, THU, FRI, SAT, HOLIDAY,
        MAX,
        /// <summary>
        /// MAX_CAL equals MAX: the seven days plus the holiday list.
        /// </summary>
        MAX_CAL = MAX
    }

    /// <summary>A schedule's line-list count (days and holiday).</summary>
    public static class DEF_SCHEDULE
    {
        /// <summary>
        /// Both constants come to 8.
        /// </summary>
        public const int HOUR_OF_WEEK = (int)SCHEDULE_INDEX.MAX;
        public const int DAY_OF_WEEK = (int)SCHEDULE_INDEX.MAX_CAL;
    }

    public enum NIC_NO
    {
        ONE = 0,
        TWO = 1
    }

    public static class NETWORK
    {
        /// <summary>
        /// NIC indexes start at 0.
        /// </summary>
        public const int FIRST_NIC = (int)NIC_NO.ONE;
        public const int SECOND_NIC = (int)NIC_NO.TWO;
    }

    /// <summary>Camera status bit: the logged-in user may not see this camera.</summary>
    public enum CAMERAUNIT_STATUS : ushort
    {
        /// <summary>
        /// This is the same bit as SCHEDULE_STATUS.NO_AUTH_CAM, set in the status word of different
        /// object kinds.
        /// </summary>
        NO_AUTH_CAM = 0x0400
    }

    /// <summary>Schedule status bit: a camera of the schedule is not the user's.</summary>
    public enum SCHEDULE_STATUS : ushort
    {
        NO_AUTH_CAM = 0x0400
    }

    /// <summary>Unit capability bit: the camera reports a frame rate per resolution.</summary>
    public enum UNIT_CAP2
    {
        /// <summary>
        /// unchecked keeps the bit pattern if EX_FRAMERATE lies above int.MaxValue. Without it,
        /// such a constant would not compile.
        /// </summary>
        AVAILABLE_SUPPORT_FRAMERATE_CH = unchecked((int)CommonLib.UNIT_CAP.EX_FRAMERATE)
    }

    public static class MediaProperty
    {
        public const int MAX_FPS = 30;
    }

    /// <summary>Channel count of a storage (size of its activated-camera arrays).</summary>
    public static class UnitSize
    {
        /// <summary>
        /// This also sets CamInfo.MAX_COUNT_CAMERA.
        /// </summary>
        public const int MAX_CHANNEL = 128;
    }

    public static class CamInfo
    {
        public const int MAX_COUNT_CAMERA = UnitSize.MAX_CHANNEL;
    }

    /// <summary>Debug levels of NVRUtil.OutputDebugString.</summary>
    public static class LogLevel
    {
        public const int IS_ERR = 1;
        public const int IS_DETAIL_INFO = 3;
    }

    // Binary VNP object bodies (packed); only their sizes and the fields the code touches are used.

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct VNP_BASE_UNIT_TAG
    {
        /// <summary>
        /// With Pack = 1 there is no padding, so SIZE is the plain sum of the fields: 4 + 10 + 1 +
        /// 1 + 65 + 2 + 2 + 4 + 4 = 93. Adding or resizing a field means changing SIZE by hand;
        /// nothing compares it with the layout.
        /// </summary>
        public const uint SIZE = 93;
        public uint uid;
        public fixed byte oid[10];
        public byte type;
        public byte sub_type;
        public fixed byte name[65];
        public ushort status;
        public ushort event_type;
        public uint parent_l_uid;
        public uint parent_p_uid;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct VNP_CAMERA_TAG
    {
        /// <summary>
        /// The 13 extra bytes are six byte flags, the 4-byte current_disk and three video-source
        /// bytes: 6 + 4 + 3.
        /// </summary>
        public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 13;
        public uint uid;
        public fixed byte oid[10];
        public byte type;
        public byte sub_type;
        public fixed byte name[65];
        public ushort status;
        public ushort event_type;
        public uint parent_l_uid;
        public uint parent_p_uid;
        public byte video_on;
        public byte covert_on;
        public byte audio_on;
        public byte ptz_cap;
        public byte is_activated;
        public byte activate_index;
        public uint current_disk;
        public byte live_video_source;
        public byte live_video_source2;
        public byte record_video_source;
    }

    /// <summary>The camera body as ResponseManager names it: its status word is m_nFlags.</summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = (int)VNP_CAMERA_TAG.SIZE)]
    public struct vnp_camera_tag
    {
        /// <summary>
        /// Offset 81 is uid 4 + oid 10 + type 1 + sub_type 1 + name 65, which lands on the status
        /// word of VNP_CAMERA_TAG. The offset must move if any earlier field changes.
        /// </summary>
        [FieldOffset(81)] public ushort m_nFlags;
    }

    /// <summary>
    /// 93 + 256 + 24 = 373 bytes.
    /// </summary>
    public static class VNP_SERVER_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 2 * 128 + 6 * 4; }
    /// <summary>
    /// 93 + 591 = 684 bytes.
    /// </summary>
    public static class VNP_DEVICE_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 4 + 64 + 64 + 32 + 4 + 18 + 128 + 4 + 4 + 64 + 65 + 64 + 4 + 4 + 64 + 4; }
    public static class VNP_ALARM_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 4 + 2; }
    public static class VNP_VIDEO_INFO_TAG { public const uint SIZE = 4 + 1 + 1 + 27; }
    public static class VNP_RESOLUTION_INFO_TAG { public const uint SIZE = 2 + 2 + 4 + 6 * 4; }
    public static class VNP_SCHEDULE_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 8 * 4; }
    /// <summary>
    /// 1 + 4 + 4 = 9 bytes per line.
    /// </summary>
    public static class VNP_SCHEDULE_LINE_TAG { public const uint SIZE = 1 + 4 * 1 + 4; }
    public static class VNP_HOLIDAY_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 4 + 1 + 4 + 4 + 1 + 4 + 4; }
    /// <summary>
    /// 93 + 667 = 760 bytes.
    /// </summary>
    public static class VNP_EMAIL_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 129 + 4 + 4 + 4 + 65 + 129 + 129 + 4 + 65 + 129 + 4 + 1; }
    public static class VNP_EMAIL_RECEIVER_TAG { public const uint SIZE = 4 + 129; }
    public static class VNP_EMAIL_CC_TAG { public const uint SIZE = 4 + 129; }
    public static class VNP_EMAIL_CAMERA_TAG { public const uint SIZE = 4 + 4 + 1; }
    public static class VNP_EMAIL_ALARM_IN_TAG { public const uint SIZE = 4; }
    public static class VNP_EVENT_SOUND_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 256 + 256 + 1; }
    public static class VNP_EVENT_SOUND_FILE_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 256; }
    /// <summary>
    /// 93 + 1171 = 1264 bytes.
    /// </summary>
    public static class VNP_BACKUP_SCHEDULE_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 1 + 1 + 4 + 1 + 4 + 1 + 4 + 1 + 256 + 256 + 65 + 65 + 4 * 128; }
    public static class VNP_SCHEDULE_REMOTE_BACKUP_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 8 * 4; }
    public static class VNP_SCHEDULE_REMOTE_BACKUP_LINE_TAG { public const uint SIZE = 1 + 4 * 1 + 4; }
    /// <summary>
    /// 93 + 365 = 458 bytes.
    /// </summary>
    public static class VNP_USER_GROUP_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 65 + 4 + 4 + 1 + 129 + 129 + 33; }
    public static class VNP_USER_CAMERA_TAG { public const uint SIZE = 4; }
    /// <summary>
    /// 93 + 143 = 236 bytes.
    /// </summary>
    public static class VNP_NTP_SERVER_TAG { public const uint SIZE = VNP_BASE_UNIT_TAG.SIZE + 1 + 1 + 129 + 2 + 5 + 1 + 4; }
}
