/*
 * Protocol constants as int enums: a session mode, command IDs, event IDs, event parameters, event
 * types, IV rule kinds, IV event kinds and object types. Most are plain sequential numbers; only
 * VNPE_IV_EVENT_TYPE has single-bit values that combine with OR. Several enums number the same
 * idea differently, so converting between them takes a name lookup or an explicit map, not a cast.
 * An unset field of any of these types reads as its member with value 0, where such a member
 * exists.
 */
namespace CommonLib.Network
{
    /// <summary>
    /// Values 0x0 to 0x7 run without gaps, and MODE_NONE is what an unset field holds.
    /// </summary>
    public enum VNPE_MODE
    {
        MODE_NONE = 0x0,
        MODE_NET_LIVE = 0x1,
        MODE_NET_SEARCH = 0x2,
        MODE_NET_SETUP = 0x3,
        MODE_NET_BACKUP = 0x4,
        MODE_NET_SWUPDATE = 0x5,
        MODE_BRIBENEX = 0x6,
        MODE_NIW_SETUP = 0x7
    }

    /// <summary>
    /// IDs run from 0x00 to 0x39 without gaps, so a received value below 0 or above 0x39 has no
    /// named member. Enum.IsDefined can test that before dispatching.
    /// </summary>
    public enum VNPE_COMMAND_ID
    {
        /// <summary>
        /// Zero, so a request whose command was never set reads as CMD_NONE.
        /// </summary>
        CMD_NONE = 0x00000000,
        CMD_LOGIN = 0x00000001,
        CMD_LOGOUT = 0x00000002,
        CMD_GET_CAPACITY = 0x00000003,
        CMD_OBJECT_LIST = 0x00000004,
        CMD_GET_OBJECT = 0x00000005,
        CMD_ADD_OBJECT = 0x00000006,
        CMD_DELETE_OBJECT = 0x00000007,
        CMD_UPDATE_OBJECT = 0x00000008,
        CMD_EXOBJECT_LIST = 0x00000009,
        CMD_DATA_SEARCH_TOKEN = 0x0000000A,
        CMD_DATA_SEARCH = 0x0000000B,
        CMD_MEDIA_INFO = 0x0000000C,
        CMD_MEDIA_REQUEST = 0x0000000D,
        CMD_MEDIA_TALK_CONTROL = 0x0000000E,
        CMD_MEDIA_CONTROL = 0x0000000F,
        /// <summary>
        /// Shares its name stem with VNPE_EVENT_ID.EVENT_DEVICE_EVENT but not its value: it is 0x10
        /// here and 0 there.
        /// </summary>
        CMD_DEVICE_EVENT = 0x00000010,
        CMD_MENU = 0x00000011,
        CMD_PTZ = 0x00000012,
        CMD_PTZ_PWR = 0x00000013,
        CMD_PRESET = 0x00000014,
        CMD_AUTOPAN = 0x00000015,
        CMD_SCAN = 0x00000016,
        CMD_PATTERN = 0x00000017,
        CMD_OSD_TEXT = 0x00000018,
        CMD_OSD_IMAGE = 0x00000019,
        CMD_HTTP_DOWNLOAD = 0x0000001A,
        CMD_GET_OBJECT_INFO = 0x0000001B,
        CMD_MEDIA_LINK = 0x0000001C,
        CMD_RECORD = 0x0000001D,
        CMD_ALARM_OUT_CONTROL = 0x0000001E,
        CMD_AUTO_SCAN = 0x0000001F,
        CMD_IP_INSTALL = 0x00000020,
        CMD_CONFIG_IMPORT = 0x00000021,
        CMD_CONFIG_EXPORT = 0x00000022,
        CMD_SW_UPGRADE = 0x00000023,
        CMD_SYSTEM_INIT = 0x00000024,
        CMD_LOG_SEARCH = 0x00000025,
        CMD_BACKUP_CALCULATE = 0x00000026,
        CMD_BACKUP_MANUAL = 0x00000027,
        CMD_GET_INTERNET_TIME = 0x00000028,
        CMD_SYSTEM_SHUT_DOWN = 0x00000029,
        CMD_DELETE_RECORD_DATA = 0x0000002A,
        CMD_BACKUP_FTP_TEST = 0x0000002B,
        CMD_DDNS_TEST = 0x0000002C,
        CMD_BACKUP_CANCEL = 0x0000002D,
        CMD_AUTO_DISK_DIST = 0x0000002E,
        CMD_DEVICE_CONNECT = 0x0000002F,
        CMD_SERVICE_RESTART = 0x00000030,
        CMD_EMAIL_TEST = 0x00000031,
        CMD_HEARTBEAT = 0x00000032,
        CMD_WINDOWS_LOGON = 0x00000033,
        CMD_LOG_DELETE = 0x00000034,
        CMD_GET_IV_RULE = 0x00000035,
        CMD_PTZ_AREA_ZOOM = 0x00000036,
        CMD_PTZ_ZOOM_1x = 0x00000037,
        CMD_DEVICE_RECONNECT = 0x00000038,
        CMD_AREA_ZOOM_HISTORY = 0x00000039
    }
    /// <summary>
    /// Event IDs run from 0x00 to 0x14 without gaps. EVENT_DEVICE_EVENT is 0, so an unset event ID
    /// reads as a device event; this enum has no "none" member.
    /// </summary>
    public enum VNPE_EVENT_ID
    {
        EVENT_DEVICE_EVENT = 0x00000000,
        EVENT_OBJECT_LIST = 0x00000001,
        EVENT_MEDIA_STATUS = 0x00000002,
        EVENT_DEVICE_CONNECT = 0x00000003,
        EVENT_DEVICE_DISCONNECT = 0x00000004,
        EVENT_OBJECT_STATUS = 0x00000005,
        EVENT_MEDIA_EVENT = 0x00000006,
        EVENT_OBJECT_ADD = 0x00000007,
        EVENT_OBJECT_UPDATE = 0x00000008,
        EVENT_OBJECT_DELETE = 0x00000009,
        EVENT_NVR_AUTOSCAN = 0x0000000A,
        EVENT_DEVICE_AUTOSCAN = 0x0000000B,
        EVENT_DEVICE_IPINSTALL = 0x0000000C,
        EVENT_LOG = 0x0000000D,
        EVENT_MEDIA_INFO = 0x0000000E,
        EVENT_DISK_FULL = 0x0000000F,
        EVENT_DISK_FAIL = 0x00000010,
        EVENT_DISK_SPACE_INSUFFICIENT = 0x00000011,
        EVENT_LICENSE_INVALID = 0x00000012,
        EVENT_IV_RULE_INFO = 0x00000013,
        EVENT_AREA_ZOOM = 0x00000014
    }
    /// <summary>
    /// Parameters run from 0x00 to 0x39 without gaps. Their numbering differs from VNPE_EVENT_TYPE:
    /// motion is 0x01 here but 0x00 there, and alarm out is 0x05 here but 0x03 there. A cast
    /// between the two enums therefore lands on the wrong member.
    /// </summary>
    public enum VNPE_EVENT_PARAM
    {
        /// <summary>
        /// Zero means no parameter; VNPE_EVENT_TYPE has no such member, because its zero is motion.
        /// </summary>
        EVT_PARAM_NONE = 0x00000000,
        EVT_PARAM_MOTION_DETECT = 0x00000001,
        EVT_PARAM_VIDEO_LOSS = 0x00000002,
        EVT_PARAM_ALARM = 0x00000003,
        EVT_PARAM_ALARM_IN = 0x00000004,
        EVT_PARAM_ALARM_OUT = 0x00000005,
        EVT_PARAM_CODEC_CHANGE = 0x00000006,
        EVT_PARAM_VIDEO_LOSS_END = 0x00000007,
        EVT_PARAM_SYSTEM_LOG = 0x00000008,
        EVT_PARAM_ADD_OBJECT = 0x00000009,
        EVT_PARAM_DELETE_OBJECT = 0x0000000A,
        EVT_PARAM_UPDATE_OBJECT = 0x0000000B,
        /// <summary>
        /// The media members on, off, close, play and pause are in the same order in both enums.
        /// They are 0x0C to 0x10 here and 0x0A to 0x0E in VNPE_EVENT_TYPE, so within that block the
        /// difference is always 2.
        /// </summary>
        EVT_PARAM_MEDIA_ON = 0x0000000C,
        EVT_PARAM_MEDIA_OFF = 0x0000000D,
        EVT_PARAM_MEDIA_CLOSE = 0x0000000E,
        EVT_PARAM_MEDIA_PLAY = 0x0000000F,
        EVT_PARAM_MEDIA_PAUSE = 0x00000010,
        EVT_PARAM_STORAGE_CONNECT = 0x00000011,
        EVT_PARAM_STORAGE_DISCONNECT = 0x00000012,
        EVT_PARAM_STORAGE_AUTOSCAN = 0x00000013,
        EVT_PARAM_STORAGE_LOG = 0x00000014,
        EVT_PARAM_STORAGE_LEAVE = 0x00000015,
        EVT_PARAM_DEVICE_CONNECT = 0x00000016,
        EVT_PARAM_DEVICE_DISCONNECT = 0x00000017,
        EVT_PARAM_DEVICE_AUTOSCAN = 0x00000018,
        EVT_PARAM_DEVICE_IPINSTALL = 0x00000019,
        EVT_PARAM_DEVICE_LOG = 0x0000001A,
        EVT_PARAM_CAMERA_ON = 0x0000001B,
        EVT_PARAM_CAMERA_OFF = 0x0000001C,
        EVT_PARAM_SERVICE_START = 0x0000001D,
        EVT_PARAM_SERVICE_STOP = 0x0000001E,
        EVT_PARAM_SERVICE_RESTART = 0x0000001F,
        EVT_PARAM_SERVICE_FAIL = 0x00000020,
        EVT_PARAM_SERVICE_SHUTDOWN = 0x00000021,
        EVT_PARAM_RECORD_START = 0x00000022,
        EVT_PARAM_RECORD_STOP = 0x00000023,
        EVT_PARAM_RECORD_FAIL = 0x00000024,
        EVT_PARAM_BACKUP_START = 0x00000025,
        EVT_PARAM_BACKUP_STOP = 0x00000026,
        EVT_PARAM_BACKUP_FAIL = 0x00000027,
        EVT_PARAM_DISK_FULL = 0x00000028,
        EVT_PARAM_DISK_ERASE = 0x00000029,
        EVT_PARAM_DISK_FAIL = 0x0000002A,
        EVT_PARAM_DISK_RECOVER = 0x0000002B,
        EVT_PARAM_DISK_CHANGED = 0x0000002C,
        EVT_PARAM_DISK_SPACE_INSUFFICIENT = 0x0000002D,
        EVT_PARAM_TIME_CHANGED = 0x0000002E,
        EVT_PARAM_POWER_FAIL = 0x0000002F,
        EVT_PARAM_LOG = 0x00000030,
        EVT_PARAM_LICENSE_INVALID = 0x00000031,
        EVT_PARAM_LICENSE_VALID = 0x00000032,
        EVT_PARAM_MEDIA_INFO = 0x00000033,
        EVT_PARAM_IV_DETECT = 0x00000034,
        EVT_PARAM_IV_RULE_INFO = 0x00000035,
        EVT_PARAM_PTZ_AREA_ZOOM = 0x00000036,
        EVT_PARAM_CODEC_RECONNECT = 0x00000037,
        EVT_PARAM_CLIENTMAN_LISTEN_RESTART = 0x00000038,
        EVT_PARAM_PANORAMA_CREATED = 0x00000039
    }
    /// <summary>
    /// Types run from 0 to 0x12 without gaps. EVENT_MOTION is 0, so an unset type reads as motion.
    /// Each trailing comment gives the value in decimal with a text label.
    /// </summary>
    public enum VNPE_EVENT_TYPE
    {
        EVENT_MOTION = 0x00000000,     //0:."alarm_det    "
        EVENT_VIDEO_LOSS = 0x00000001,     //1:."videoloss    "
        EVENT_ALARM = 0x00000002,     //2:."alarm        "
        EVENT_ALARM_OUT = 0x00000003,     //3:."alarm_out    "
        EVENT_CODEC_CHANGE = 0x00000004,    //4:."codec_change "
        EVENT_VIDEO_LOSS_END = 0x00000005,     //5:."video_loss_end"
        EVENT_SYSTEM_LOG = 0x00000006,     //6:."system_log   "
        EVENT_ADD_OBJECT = 0x00000007,     //7:."add_object   "
        EVENT_DELETE_OBJECT = 0x00000008,     //8:."delete_object"
        EVENT_UPDATE_OBJECT = 0x00000009,     //9:."upadte_object"
        EVENT_MEDIA_ON = 0x0000000A,     //10:."mediaon       "
        EVENT_MEDIA_OFF = 0x0000000B,     //11:."mediaoff      "
        EVENT_MEDIA_CLOSE = 0x0000000C,     //12:."mediaclose    "
        EVENT_MEDIA_PLAY = 0x0000000D,     //13:."mediaplay     "
        EVENT_MEDIA_PAUSE = 0x0000000E,     //14:."mediapause    "
        EVENT_IV = 0x0000000F,     //15:"."iv"
        /// <summary>
        /// Record start and stop are 0x10 and 0x11 here, while EVT_PARAM_RECORD_START and
        /// EVT_PARAM_RECORD_STOP are 0x22 and 0x23, so the two enums do not line up here either.
        /// </summary>
        EVENT_REC_START = 0x00000010,     //16:RecStart
        EVENT_REC_STOP = 0x00000011,     //17:RecStop 
        EVENT_AREA_ZOOM = 0x00000012     //18:AreaZoom 
    }
    /// <summary>
    /// Declared internal, so code outside this assembly cannot name these rule kinds. Values 0 to 3
    /// run without gaps.
    /// </summary>
    internal enum VNPE_IV_RULE_TYPE
    {
        IV_RULE_LINE = 0x00000000,     //	라인검출 설정
        IV_RULE_AREA = 0x00000001,     //	블록검출 설정(특정영역 검출)
        IV_RULE_FULL = 0x00000002,     //	전체검출 설정
        IV_RULE_SIZEFILTER = 0x00000003,     //	크기검출 필터즈(Minimum Size and Maximum Size Filter)
    }
    /// <summary>
    /// Each member is one bit, so several combine with OR: EVT_IV_PASSING|EVT_IV_EXITING is 0x05,
    /// and (value &amp; EVT_IV_ENTERING) != 0 tests for one of them. There is no zero member, so an
    /// unset field holds an unnamed 0. The enum lacks [Flags], so ToString of a combination prints
    /// the number, such as "5".
    /// </summary>
    public enum VNPE_IV_EVENT_TYPE
    {
        /// <summary>
        /// Shifting any of these bits left by 3 gives the matching IV bit in CAMERA_EVENT_TYPE. For
        /// example, 0x01 &lt;&lt; 3 is 0x0008 (IV_PASSING) and 0x20 &lt;&lt; 3 is 0x0100
        /// (IV_SCENE_CHANGE).
        /// </summary>
        EVT_IV_PASSING = 0x00000001,     //	통과
        EVT_IV_ENTERING = 0x00000002,     //	진입
        EVT_IV_EXITING = 0x00000004,     //	진출
        EVT_IV_APPEARING = 0x00000008,     //	출현
        EVT_IV_DISAPPEARING = 0x00000010,     //	소멸
        EVT_IV_SCENE_CHANGE = 0x00000020,     //  화면변화
    }
    /// <summary>
    /// Object types run without gaps from 0x00 to 0x12 and from 0x20 to 0x41. Values 0x13 to 0x1F
    /// have no member. Each trailing comment gives the value in decimal with a text label.
    /// </summary>
    public enum VNPE_DEVICE_TYPE
    {
        /// <summary>
        /// Zero, so an unset object type reads as none.
        /// </summary>
        VNP_OTYPE_NONE = 0x00000000,     //     0:."none          "
        VNP_OTYPE_DVR = 0x00000001,     //     1:."dvr           "
        VNP_OTYPE_ENCODER = 0x00000002,     //     2:."encoder       "
        VNP_OTYPE_IPDOME = 0x00000003,     //     3:."ipdome        "
        VNP_OTYPE_CAMERA = 0x00000004,     //     4:."camera        "
        VNP_OTYPE_ALARM_IN = 0x00000005,     //     5:."alarmin       "
        VNP_OTYPE_CHANNEL = 0x00000006,	//     6:."channel       "
        VNP_OTYPE_REPLAY = 0x00000007,     //	7:."replay		   "
        VNP_OTYPE_LAYOUT = 0x00000008,     //     8:."layout        "
        VNP_OTYPE_SITE = 0x00000009,     //     9:."site          "
        VNP_OTYPE_SITE_MAP = 0x0000000A,     //     10:."sitemap       "
        VNP_OTYPE_LOGICAL = 0x0000000B,     //     11:."logical       "
        VNP_OTYPE_PHYSICAL = 0x0000000C,     //     12:."physical      "
        VNP_OTYPE_SYSTEM = 0x0000000D,     //     13:."system        "
        VNP_OTYPE_DEVICE = 0x0000000E,     //     14:."device        "
        VNP_OTYPE_ROOT = 0x0000000F,     //     15:."root          "
        /// <summary>
        /// An ordinary value (16), not a mask of the other members, so an equality test with it
        /// matches only itself.
        /// </summary>
        VNP_OTYPE_ALL = 0x00000010,     //     16:."all           "
        VNP_OTYPE_SCHEDULE = 0x00000011,     //	17:."schedule      "
        VNP_OTYPE_ALARM_OUT = 0x00000012,     //	18:."alarmout      "
        /// <summary>
        /// First value after the gap that leaves 0x13 to 0x1F unused.
        /// </summary>
        VNP_OTYPE_NVR = 0x00000020,     //     32:."NVR           "
        VNP_OTYPE_USER = 0x00000021,     //	33:."user          "
        VNP_OTYPE_USER_GROUP = 0x00000022,     //	34:."usergroup     "
        VNP_OTYPE_SYSTEM_ROOT = 0x00000023,     //	35:."systemroot    "
        VNP_OTYPE_SCHEDULE_ROOT = 0x00000024,     //	36:."scheduleroot  "
        VNP_OTYPE_USERGROUP_ROOT = 0x00000025,     //	37:."usergrouproot '
        VNP_OTYPE_HOLIDAY = 0x00000026,     //	38:."holiday       "
        VNP_OTYPE_NVR_XNS_INFO = 0x00000027,     //	39:."xns_info      "
        VNP_OTYPE_NVR_DISK_INFO = 0x00000028,     //	40:."disk          "
        VNP_OTYPE_NVR_RECORD_INFO = 0x00000029,     //	41:."record        "
        VNP_OTYPE_NVR_NETWORK_INFO = 0x0000002A,     //	42:."network       "
        VNP_OTYPE_NVR_DDNS_INFO = 0x0000002B,     //	43:."ddns          "
        VNP_OTYPE_SCHEDULE_LINE = 0x0000002C,     //	44:."schedule_line "
        VNP_OTYPE_EMAIL = 0x0000002D,     //	45:."email         "
        VNP_OTYPE_EMAIL_RECEIVER = 0x0000002E,     //	46:."email_receiver"
        VNP_OTYPE_EMAIL_CC = 0x0000002F,     //	47:."email_cc      "
        VNP_OTYPE_EMAIL_CAMERA = 0x00000030,     //	48:."email_camera  "
        VNP_OTYPE_BACKUP_SCHEDULE = 0x00000031,     //	49:."backup_sched  "
        VNP_OTYPE_CAMERA_ALARM = 0x00000032,     //  50:."camera_alarm  "
        VNP_OTYPE_EMAIL_CAMERA_ALARM = 0x00000033,     //  51:."email_cam_alrm"
        VNP_OTYPE_EVENT_SOUND = 0x00000034,     //	52:."event_sound    ",
        VNP_OTYPE_EVENT_SOUND_FILE = 0x00000035,	//	53:."event_sound_file",
        VNP_OTYPE_SYSTEM_SETTING = 0x00000036,     //	54:."system_setting ",
        VNP_OTYPE_BACKUP_REMOTE = 0x00000037,     //	55:."backup_remote  "
        VNP_OTYPE_SYSTEM_IPFILTER = 0x00000038,     // 56:."ipfilter       "
        VNP_OTYPE_NVR_ROOT = 0x00000039,     // 57:."nvrroot         "
        VNP_OTYPE_REG_DEVICE_SP = 0x0000003A,     // 58:."reg_device_sp   "
        VNP_OTYPE_REG_VENDOR = 0x0000003B,     // 59:."reg_vendor      "
        VNP_OTYPE_BACKUP_COMMON = 0x0000003C,     // 60:."backup_common   "
        VNP_OTYPE_SCHEDULE_REMOTE_BACKUP = 0x0000003D,     // 61:."schedule_remote_backup   "
        VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_LINE = 0x0000003E,     // 62:."schedule_remote_backup_line   "
        VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_ROOT = 0x0000003F,     // 63:."schedule_remote_backup_root   "
        VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_COMMON = 0x00000040,     // 64:."schedule_remote_backup_common   "
        VNP_OTYPE_NIW = 0x00000041,     // 65:."niw   "
    }
}
