namespace DataMan.Enumerations
{
    // Codes that travel on the wire keep the numeric values of CommonLib.Network (004 NetObj.cs);
    // codes that file lacks follow its last value. The rest are the client's own result codes.

    public enum VNPE_MODE
    {
        MODE_NONE = 0x0,
        MODE_NET_LIVE = 0x1,
        MODE_NET_SEARCH = 0x2,
        MODE_NET_SETUP = 0x3,
        MODE_NET_BACKUP = 0x4,
        MODE_NET_SWUPDATE = 0x5,
        MODE_BRIBENEX = 0x6,
        MODE_NIW_SETUP = 0x7,
        /// <summary>
        /// Another name for MODE_BRIBENEX, 0x6; Enum.ToString may print either name for that value.
        /// </summary>
        CLIENT_LIVE_PLAYBACK_MODE = MODE_BRIBENEX
    }

    public enum VNPE_COMMAND_ID
    {
        /// <summary>
        /// Codes run without gaps from 0x00 to 0x50; a new code takes the next value after
        /// CMD_GET_PASSWORD.
        /// </summary>
        CMD_NONE = 0x00,
        CMD_LOGIN = 0x01,
        CMD_LOGOUT = 0x02,
        CMD_GET_CAPACITY = 0x03,
        CMD_OBJECT_LIST = 0x04,
        CMD_GET_OBJECT = 0x05,
        CMD_ADD_OBJECT = 0x06,
        CMD_DELETE_OBJECT = 0x07,
        CMD_UPDATE_OBJECT = 0x08,
        CMD_EXOBJECT_LIST = 0x09,
        CMD_DATA_SEARCH_TOKEN = 0x0A,
        CMD_DATA_SEARCH = 0x0B,
        CMD_MEDIA_INFO = 0x0C,
        CMD_MEDIA_REQUEST = 0x0D,
        CMD_MEDIA_TALK_CONTROL = 0x0E,
        CMD_MEDIA_CONTROL = 0x0F,
        CMD_DEVICE_EVENT = 0x10,
        CMD_MENU = 0x11,
        CMD_PTZ = 0x12,
        CMD_PTZ_PWR = 0x13,
        CMD_PRESET = 0x14,
        CMD_AUTOPAN = 0x15,
        CMD_SCAN = 0x16,
        CMD_PATTERN = 0x17,
        CMD_OSD_TEXT = 0x18,
        CMD_OSD_IMAGE = 0x19,
        CMD_HTTP_DOWNLOAD = 0x1A,
        CMD_GET_OBJECT_INFO = 0x1B,
        CMD_MEDIA_LINK = 0x1C,
        CMD_RECORD = 0x1D,
        CMD_ALARM_OUT_CONTROL = 0x1E,
        CMD_AUTO_SCAN = 0x1F,
        CMD_IP_INSTALL = 0x20,
        CMD_CONFIG_IMPORT = 0x21,
        CMD_CONFIG_EXPORT = 0x22,
        CMD_SW_UPGRADE = 0x23,
        CMD_SYSTEM_INIT = 0x24,
        CMD_LOG_SEARCH = 0x25,
        CMD_BACKUP_CALCULATE = 0x26,
        CMD_BACKUP_MANUAL = 0x27,
        CMD_GET_INTERNET_TIME = 0x28,
        CMD_SYSTEM_SHUT_DOWN = 0x29,
        CMD_DELETE_RECORD_DATA = 0x2A,
        CMD_BACKUP_FTP_TEST = 0x2B,
        CMD_DDNS_TEST = 0x2C,
        CMD_BACKUP_CANCEL = 0x2D,
        CMD_AUTO_DISK_DIST = 0x2E,
        CMD_DEVICE_CONNECT = 0x2F,
        CMD_SERVICE_RESTART = 0x30,
        CMD_EMAIL_TEST = 0x31,
        CMD_HEARTBEAT = 0x32,
        CMD_WINDOWS_LOGON = 0x33,
        CMD_LOG_DELETE = 0x34,
        CMD_GET_IV_RULE = 0x35,
        CMD_PTZ_AREA_ZOOM = 0x36,
        CMD_PTZ_ZOOM_1x = 0x37,
        CMD_DEVICE_RECONNECT = 0x38,
        CMD_AREA_ZOOM_HISTORY = 0x39,
        // Not in 004 NetObj.cs: numbered after its last code.
        CMD_NTP_SERVER_START = 0x3A,
        CMD_NTP_SERVER_STOP = 0x3B,
        CMD_DEVICE_POWER_RESTART = 0x3C,
        CMD_PTZ_SWING = 0x3D,
        CMD_PTZ_TOUR = 0x3E,
        CMD_PANORAMA_GET = 0x3F,
        CMD_PANORAMA_CREATE = 0x40,
        CMD_AREA_ZOOM_ABSOLUTE = 0x41,
        CMD_PTZ_IMAGE_GET = 0x42,
        CMD_RET_SETUP_AUTH = 0x43,
        CMD_GET_TIMEZONE_INFO = 0x44,
        CMD_GET_SETUP_AUTH = 0x45,
        CMD_GET_ABS_SETUP_AUTH = 0x46,
        CMD_GET_EXTERNAL_CONTROL_INFO = 0x47,
        CMD_EXTERNAL_CONTROL = 0x48,
        CMD_PTZ_AUTORUN = 0x49,
        CMD_PTZ_GET_POS = 0x4A,
        CMD_PTZ_SET_POS = 0x4B,
        CMD_PTZ_GET_POS_SPEED = 0x4C,
        CMD_PTZ_SET_POS_SPEED = 0x4D,
        CMD_OVERLAP_TRACK_NUM = 0x4E,
        CMD_PING_REQ = 0x4F,
        CMD_GET_PASSWORD = 0x50
    }

    public enum VNPE_DEVICE_TYPE
    {
        VNP_OTYPE_NONE = 0x00,
        VNP_OTYPE_DVR = 0x01,
        VNP_OTYPE_ENCODER = 0x02,
        VNP_OTYPE_IPDOME = 0x03,
        VNP_OTYPE_CAMERA = 0x04,
        VNP_OTYPE_ALARM_IN = 0x05,
        VNP_OTYPE_CHANNEL = 0x06,
        VNP_OTYPE_REPLAY = 0x07,
        VNP_OTYPE_LAYOUT = 0x08,
        VNP_OTYPE_SITE = 0x09,
        VNP_OTYPE_SITE_MAP = 0x0A,
        VNP_OTYPE_LOGICAL = 0x0B,
        VNP_OTYPE_PHYSICAL = 0x0C,
        VNP_OTYPE_SYSTEM = 0x0D,
        VNP_OTYPE_DEVICE = 0x0E,
        VNP_OTYPE_ROOT = 0x0F,
        VNP_OTYPE_ALL = 0x10,
        VNP_OTYPE_SCHEDULE = 0x11,
        VNP_OTYPE_ALARM_OUT = 0x12,
        /// <summary>
        /// 0x13 to 0x1F are unused; the types resume at 0x20.
        /// </summary>
        VNP_OTYPE_NVR = 0x20,
        VNP_OTYPE_USER = 0x21,
        VNP_OTYPE_USER_GROUP = 0x22,
        VNP_OTYPE_SYSTEM_ROOT = 0x23,
        VNP_OTYPE_SCHEDULE_ROOT = 0x24,
        VNP_OTYPE_USERGROUP_ROOT = 0x25,
        VNP_OTYPE_HOLIDAY = 0x26,
        VNP_OTYPE_NVR_XNS_INFO = 0x27,
        VNP_OTYPE_NVR_DISK_INFO = 0x28,
        VNP_OTYPE_NVR_RECORD_INFO = 0x29,
        VNP_OTYPE_NVR_NETWORK_INFO = 0x2A,
        VNP_OTYPE_NVR_DDNS_INFO = 0x2B,
        VNP_OTYPE_SCHEDULE_LINE = 0x2C,
        VNP_OTYPE_EMAIL = 0x2D,
        VNP_OTYPE_EMAIL_RECEIVER = 0x2E,
        VNP_OTYPE_EMAIL_CC = 0x2F,
        VNP_OTYPE_EMAIL_CAMERA = 0x30,
        VNP_OTYPE_BACKUP_SCHEDULE = 0x31,
        VNP_OTYPE_CAMERA_ALARM = 0x32,
        VNP_OTYPE_EMAIL_CAMERA_ALARM = 0x33,
        VNP_OTYPE_EVENT_SOUND = 0x34,
        VNP_OTYPE_EVENT_SOUND_FILE = 0x35,
        VNP_OTYPE_SYSTEM_SETTING = 0x36,
        VNP_OTYPE_BACKUP_REMOTE = 0x37,
        VNP_OTYPE_SYSTEM_IPFILTER = 0x38,
        VNP_OTYPE_NVR_ROOT = 0x39,
        VNP_OTYPE_REG_DEVICE_SP = 0x3A,
        VNP_OTYPE_REG_VENDOR = 0x3B,
        VNP_OTYPE_BACKUP_COMMON = 0x3C,
        VNP_OTYPE_SCHEDULE_REMOTE_BACKUP = 0x3D,
        VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_LINE = 0x3E,
        VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_ROOT = 0x3F,
        VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_COMMON = 0x40,
        VNP_OTYPE_NIW = 0x41,
        // Not in 004 NetObj.cs. 67 is the type ParseXmlList stamps on a user group's cameras.
        VNP_OTYPE_NTP = 0x42,
        VNP_OTYPE_USER_CAMERA = 0x43,
        VNP_OTYPE_CAM_RECV_BITRATE = 0x44,
        VNP_OTYPE_CAM_REC_EXP_HOUR = 0x45,
        VNP_OTYPE_DISK_MGR_CAM = 0x46,
        VNP_OTYPE_SCH_ALARM_CAM = 0x47,
        /// <summary>
        /// Same constant as VNP_OTYPE_EMAIL_CAMERA_ALARM (0x33), so a switch cannot list both names
        /// as cases.
        /// </summary>
        VNP_OTYPE_EMAIL_CAMERA_ALRAM = VNP_OTYPE_EMAIL_CAMERA_ALARM
    }

    /// <summary>The same object types under the names the setup code uses.</summary>
    public enum VNP_OBJECT_TYPE
    {
        /// <summary>
        /// Each member takes its number from VNPE_DEVICE_TYPE, so a cast between the two enums
        /// keeps the object type: CAMERA is 0x04 in both.
        /// </summary>
        CAMERA = VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA,
        MEDIA_PATH = VNPE_DEVICE_TYPE.VNP_OTYPE_CHANNEL,
        NVR = VNPE_DEVICE_TYPE.VNP_OTYPE_NVR,
        USER = VNPE_DEVICE_TYPE.VNP_OTYPE_USER,
        DISK_INFO = VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DISK_INFO,
        NETWORK_INFO = VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_NETWORK_INFO
    }

    public enum VNPE_OBJECT_TYPE
    {
        CAMERA = VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA,
        EVENT_ALARM = VNPE_DEVICE_TYPE.VNP_OTYPE_ALARM_IN,
        SCHEDULE = VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE,
        NVR = VNPE_DEVICE_TYPE.VNP_OTYPE_NVR,
        SCHEDULE_LINE = VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_LINE,
        EMAIL = VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL,
        EMAIL_RECEIVER = VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_RECEIVER,
        EMAIL_CC = VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CC,
        EMAIL_CAMERA = VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA,
        EMAIL_CAMERA_ALARM = VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA_ALARM,
        /// <summary>
        /// Takes 0x42 from VNP_OTYPE_NTP.
        /// </summary>
        VN_SYSTEM_NTP = VNPE_DEVICE_TYPE.VNP_OTYPE_NTP
    }

    /// <summary>Object types as 002 CGIServer names them.</summary>
    public enum VNPE_BASE_TYPE
    {
        T_CAMERA = VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA,
        T_NVR = VNPE_DEVICE_TYPE.VNP_OTYPE_NVR,
        /// <summary>
        /// T_USER_A is the user type 0x21; T_USER_G is the user-group type 0x22.
        /// </summary>
        T_USER_A = VNPE_DEVICE_TYPE.VNP_OTYPE_USER,
        T_USER_G = VNPE_DEVICE_TYPE.VNP_OTYPE_USER_GROUP,
        T_NETWORK_INFO = VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_NETWORK_INFO
    }

    /// <summary>Object kinds of the cached-model updates (CMU); they name the object types.</summary>
    public enum VNPE_CMU_MODEL
    {
        CMU_OBJ_CAMERA = VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA,
        CMU_OBJ_DEVICE_SETUP = VNPE_DEVICE_TYPE.VNP_OTYPE_DEVICE,
        CMU_OBJ_SCHEDULE = VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE,
        CMU_OBJ_HOLIDAY = VNPE_DEVICE_TYPE.VNP_OTYPE_HOLIDAY,
        CMU_OBJ_SCHEDULE_DETAIL = VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_LINE,
        CMU_OBJ_EMAIL = VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL,
        /// <summary>
        /// Holds the value of VNP_OTYPE_EMAIL_RECEIVER, 0x2E, so it matches a receiver object
        /// whatever the name says.
        /// </summary>
        CMU_OBJ_EMAIL_DAYOFWEEK = VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_RECEIVER,
        CMU_OBJ_EMAIL_CAMERA = VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA,
        CMU_OBJ_EMAIL_CAMERA_ALARM = VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA_ALARM,
        CMU_OBJ_SCHEDULE_REMOTE_BACKUP = VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP,
        CMU_OBJ_SCHEDULE_REMOTE_BACKUP_DETAIL = VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_REMOTE_BACKUP_LINE
    }

    public enum VNPE_EVENT_TYPE
    {
        /// <summary>
        /// Event codes run from 0x00 without gaps; EVENT_MOTION is 0, so a zeroed event field reads
        /// as motion.
        /// </summary>
        EVENT_MOTION = 0x00,
        EVENT_VIDEO_LOSS = 0x01,
        EVENT_ALARM = 0x02,
        EVENT_ALARM_OUT = 0x03,
        EVENT_CODEC_CHANGE = 0x04,
        EVENT_VIDEO_LOSS_END = 0x05,
        EVENT_SYSTEM_LOG = 0x06,
        EVENT_ADD_OBJECT = 0x07,
        EVENT_DELETE_OBJECT = 0x08,
        EVENT_UPDATE_OBJECT = 0x09,
        EVENT_MEDIA_ON = 0x0A,
        EVENT_MEDIA_OFF = 0x0B,
        EVENT_MEDIA_CLOSE = 0x0C,
        EVENT_MEDIA_PLAY = 0x0D,
        EVENT_MEDIA_PAUSE = 0x0E,
        EVENT_IV = 0x0F,
        EVENT_REC_START = 0x10,
        EVENT_REC_STOP = 0x11,
        EVENT_AREA_ZOOM = 0x12
    }

    /// <summary>Status bits of an object (VNP_BASE_UNIT.status).</summary>
    public enum VNPE_DEVICE_STATUS
    {
        /// <summary>
        /// Bits, tested with &amp; and combined with |: a status of 0x0005 means activated and
        /// master-deleted.
        /// </summary>
        VNP_OSTATUS_ACTIVATE = 0x0001,
        VNP_OSTATUS_NOVIDEO = 0x0002,
        VNP_OSTATUS_MASTER_DELETE = 0x0004
    }

    /// <summary>Sub-command of a command header (command_sub).</summary>
    public enum VNPE_SUB_COMMAND_ID
    {
        /// <summary>
        /// Values count up by one from 0, so CMD_SUB_CAMERA is 10 and CMD_SUB_DISK_CHANGED is 35;
        /// inserting a member renumbers every later one.
        /// </summary>
        CMD_SUB_NONE = 0,
        CMD_SUB_ALL_OBJ_LIST,
        CMD_SUB_NVR,
        CMD_SUB_NVR_REGISTER,
        CMD_SUB_NVR_RECORD,
        CMD_SUB_NVR_NETWORK,
        CMD_SUB_NVR_DDNS,
        CMD_SUB_NVR_DISK_ALLOC,
        CMD_SUB_DEVICE,
        CMD_SUB_DEVICE_REGISTER,
        CMD_SUB_CAMERA,
        CMD_SUB_CAMERA_ACTIVATE,
        CMD_SUB_CAMERA_AV,
        CMD_SUB_CAMERA_REC_EVENT,
        CMD_SUB_CAMERA_SCHEDULE,
        CMD_SUB_CAMERA_EVENT,
        CMD_SUB_CAMERA_RECORD,
        CMD_SUB_CAMERA_DISK,
        CMD_SUB_CAMERA_REC_EXP_HOUR,
        CMD_SUB_VIDEO_INFO,
        CMD_SUB_SCHEDULE,
        CMD_SUB_HOLIDAY,
        CMD_SUB_EMAIL,
        CMD_SUB_BACKUP_SCHEDULE,
        CMD_SUB_BACKUP_COMMON,
        CMD_SUB_SCHEDULE_REMOTE_BACKUP,
        CMD_SUB_EVENT_SOUND,
        CMD_SUB_EVENT_ALARM_PRESET,
        CMD_SUB_USERGROUP,
        CMD_SUB_USER,
        CMD_SUB_SYSTEM_SETTING,
        CMD_SUB_SYSTEM_LOG,
        CMD_SUB_SYSTEM_NTP,
        CMD_SUB_STORAGE_SERVER,
        CMD_SUB_ENCODER_SERVER,
        CMD_SUB_DISK_CHANGED
    }

    /// <summary>
    /// Result code of a response header (rescode); 0 is success. The values the result handlers
    /// test as numbers (0x0002 ... 0x1228) are given here under their names; the others follow.
    /// </summary>
    public enum VNPE_RESPONSE_CODE
    {
        /// <summary>
        /// RES_SUCCESS, RES_NOERR and OK are all 0, so a success check against any of them gives
        /// the same result.
        /// </summary>
        RES_SUCCESS = 0x0000,
        RES_OBJNOTEXIST = 0x0002,
        RES_NOTCONNECTED = 0x0201,
        RES_NETWORK_ERR = 0x0203,
        RES_PARAM_INVALID = 0x0304,
        RES_MAC_MISMATCH = 0x0403,
        RES_UNAUTHORIZED_USER_ACCT = 0x0405,
        RES_MAC_DUPLICATED = 0x0406,
        RES_NOT_SUPPORT_MODEL = 0x0503,
        RES_DBERR = 0x0504,
        RES_DEVICE_MISMATCH = 0x0529,
        RES_USERNOFOUND = 0x1101,
        RES_PASSWDINVALID = 0x1102,
        RES_USER_COUNT_EXCEEDED = 0x1103,
        RES_USER_ALREADY_CONNECTED = 0x1104,
        RES_FILE_TRANSFERRING = 0x1203,
        RES_NAME_DUPLICATED = 0x120E,
        RES_LOGIN_TIME_MISMATCH = 0x1227,
        RES_NOT_SUPPORT_ONVIF_MODEL = 0x1228,
        RES_DO_NOT_HAVE_AUTHORITY = 0x1300,
        /// <summary>
        /// Values count on from 0x1300: this one is 0x1301 and RES_SERVER_SERVICE_NOT_ACTIVE is
        /// 0x131A. An explicit code placed in that range would share a value with one of them.
        /// </summary>
        RES_OBJ_FAIL_TO_SEND,
        RES_OBJ_FAIL_TO_RECV,
        RES_OBJ_PARTIAL_CHANGED,
        RES_FAIL_NETWORK,
        RES_MAC_CONFLICTED,
        RES_VALUE_DUPLICATED,
        RES_DDNS_CON_FAIL,
        RES_DDNS_ID_NOT_FOUND,
        RES_BANNED_USER_ACCT,
        RES_LOGON_FAIL_WINDOWS,
        RES_BACKUP_FAIL,
        RES_BACKUP_NOT_ENOUGH_SPACE,
        RES_BACKUP_USER_FULL,
        RES_BKP_DRIVE_FULL,
        RES_BKP_DRIVE_NOT_ENOUGH_SPACE,
        RES_BKP_DRIVE_PATH_INVALID,
        RES_BKP_USBHDD_PATH_INVALID,
        RES_BKP_NETWORKHDD_PATH_INVALID,
        RES_BANDWIDTH_LIMIT_FULL,
        RES_USER_CANCEL,
        RES_WILL_BE_SERVERREBOOTED,
        FAIL_CONNECTION_OVER,
        FAIL_MEDIA_LOGIN,
        RES_VERSION_MISMATCH,
        RES_SERVER_INVALID_LICENSE,
        RES_SERVER_SERVICE_NOT_ACTIVE,
        /// <summary>
        /// Aliases of 0, placed after the counted members so the count stays the same.
        /// </summary>
        RES_NOERR = RES_SUCCESS,
        OK = RES_SUCCESS
    }

    /// <summary>Header field reserved2: the interface a request is meant for.</summary>
    public enum VNPE_INTERFACE_TYPE
    {
        VNPE_MASTERCONTROL_IF = 1
    }

    public enum VNPE_SEARCH_SUBCMD
    {
        /// <summary>
        /// 4 to 15 are unused; the authority pair starts at 16.
        /// </summary>
        CALENDAR_SEARCH = 1,
        DAYTIME_SEARCH = 2,
        EVENT_SEARCH = 3,
        AUTHORITY_OPEN = 16,
        AUTHORITY_CLOSE = 17
    }

    public enum VNPE_PTZ_CONTROL
    {
        /// <summary>
        /// PTZ_STOP is 0 and the rest count on by one: PTZ_UP is 1 and PTZ_FOCUS_FAR is 8.
        /// </summary>
        PTZ_STOP = 0,
        PTZ_UP,
        PTZ_DOWN,
        PTZ_LEFT,
        PTZ_RIGHT,
        PTZ_ZOOMIN,
        PTZ_ZOOMOUT,
        PTZ_FOCUS_NEAR,
        PTZ_FOCUS_FAR
    }

    public enum VNPE_PTZ_COMMAND_SUB
    {
        SCAN_PRESET_STOP = 0
    }

    /// <summary>Recording kinds of a timeline segment, as bits: shock 1, alarm 2, motion 4.</summary>
    public enum VNPE_REC_TYPE
    {
        /// <summary>
        /// DUAL is 0, not a mix of bits; alarm with motion (6) has no name and casts to an unnamed
        /// value.
        /// </summary>
        VNPE_REC_DUAL = 0,
        VNPE_REC_SHOCK = 1,
        VNPE_REC_ALARM = 2,
        VNPE_REC_SHOCK_ALARM = 3,
        VNPE_REC_MOTION = 4,
        VNPE_REC_SHOCK_MOTION = 5,
        VNPE_REC_SHOCK_ALARM_MOTION = 7
    }

    /// <summary>VNP_TIMELINE.record_type as 002 casts it (values as VNPE_REC_TYPE).</summary>
    public enum VNPE_RECORD_TYPE
    {
    }

    public enum VNPE_WINMSG_TYPE
    {
        VNP_NETWORK_CLIENT_CLOSE = 1
    }

    public enum XNSE_MTYPE
    {
        XNSE_MTYPE_LIVE_VIDEO = 1,
        XNSE_MTYPE_PLAYBACK_VIDEO = 2,
        XNSE_MTYPE_XNS_LIVE_VIDEO = 3,
        XNSE_MTYPE_XNS_PLAYBACK_VIDEO = 4
    }

    public enum XNSE_MCMD
    {
        XMDE_MCMD_MEDIA_START = 1,
        XMDE_MCMD_MEDIA_STOP = 2
    }

    public enum XNSE_RTYPE
    {
        /// <summary>
        /// Single bits, OR-ed for several kinds: MOTION | ALARM is 0x000C.
        /// </summary>
        XNSE_RTYPE_NONE = 0x0000,
        XNSE_RTYPE_NORMAL = 0x0001,
        XNSE_RTYPE_PANIC = 0x0002,
        XNSE_RTYPE_MOTION = 0x0004,
        XNSE_RTYPE_ALARM = 0x0008,
        XNSE_RTYPE_VIDEOLOSS = 0x0010,
        XNSE_RTYPE_MANUAL = 0x0020,
        XNSE_RTYPE_SCHEDULE = 0x0040,
        XNSE_RTYPE_EVENT = 0x0080,
        XNSE_RTYPE_BOOKMARK = 0x0100,
        XNSE_RTYPE_IV_EVENT = 0x0200,
        XNSE_RTYPE_TRACKING = 0x0400,
        XNSE_RTYPE_FACE_DECTION = 0x0800,
        XNSE_RTYPE_NETWORK_DISCONNECT = 0x1000
    }

    /// <summary>Event kinds of an event search: the record kinds (XNSE_RTYPE) and the IV kinds.</summary>
    public enum XNSE_IV_EVENT
    {
        XNSE_RTYPE_NONE = XNSE_RTYPE.XNSE_RTYPE_NONE,
        XNSE_RTYPE_NORMAL = XNSE_RTYPE.XNSE_RTYPE_NORMAL,
        XNSE_RTYPE_PANIC = XNSE_RTYPE.XNSE_RTYPE_PANIC,
        XNSE_RTYPE_MOTION = XNSE_RTYPE.XNSE_RTYPE_MOTION,
        XNSE_RTYPE_ALARM = XNSE_RTYPE.XNSE_RTYPE_ALARM,
        XNSE_RTYPE_VIDEOLOSS = XNSE_RTYPE.XNSE_RTYPE_VIDEOLOSS,
        XNSE_RTYPE_MANUAL = XNSE_RTYPE.XNSE_RTYPE_MANUAL,
        XNSE_RTYPE_SCHEDULE = XNSE_RTYPE.XNSE_RTYPE_SCHEDULE,
        XNSE_RTYPE_EVENT = XNSE_RTYPE.XNSE_RTYPE_EVENT,
        XNSE_RTYPE_BOOKMARK = XNSE_RTYPE.XNSE_RTYPE_BOOKMARK,
        XNSE_RTYPE_IV_EVENT = XNSE_RTYPE.XNSE_RTYPE_IV_EVENT,
        XNSE_RTYPE_TRACKING = XNSE_RTYPE.XNSE_RTYPE_TRACKING,
        XNSE_RTYPE_FACE_DECTION = XNSE_RTYPE.XNSE_RTYPE_FACE_DECTION,
        XNSE_RTYPE_NETWORK_DISCONNECT = XNSE_RTYPE.XNSE_RTYPE_NETWORK_DISCONNECT,
        /// <summary>
        /// The IV bits start at 0x10000, above the highest XNSE_RTYPE bit (0x1000), so one value
        /// can hold both sets without overlap.
        /// </summary>
        XNSE_IV_EVENT_OBJECT_SIZE = 0x10000,
        XNSE_IV_EVENT_OBJECT_DIRECTION = 0x20000,
        XNSE_IV_EVENT_OBJECT_SPEED = 0x40000,
        XNSE_IV_EVENT_DWELL_TIME = 0x80000,
        XNSE_IV_EVENT_STOPPED_OBJECT = 0x100000,
        XNSE_IV_EVENT_COUNTING = 0x200000
    }

    public enum XNSE_IV_EVENT_TYPE
    {
        /// <summary>
        /// Each bit shifted left by 16 gives the matching XNSE_IV_EVENT bit, e.g. OBJECT_SPEED 0x04
        /// &lt;&lt; 16 = 0x40000.
        /// </summary>
        XNSE_IV_EVENT_TYPE_OBJECT_SIZE = 0x01,
        XNSE_IV_EVENT_TYPE_OBJECT_DIRECT = 0x02,
        XNSE_IV_EVENT_TYPE_OBJECT_SPEED = 0x04,
        XNSE_IV_EVENT_TYPE_DWELL_TIME = 0x08,
        XNSE_IV_EVENT_TYPE_OBJECT_STOPPED = 0x10,
        XNSE_IV_EVENT_TYPE_COUNTING = 0x20
    }

    public enum CODEC_TYPE
    {
        MJPEG = 0,
        MPEG4_SP = 1,
        MPEG4_ASP = 2,
        H264 = 3
    }

    public enum SearchMode
    {
        VIDEO = 0,
        ARCHIVE = 1
    }

    public enum RecordMode
    {
        MANUAL_DISABLE = 0,
        MANUAL_ENABLE = 1
    }

    /// <summary>Video profile of a camera (VNP_CAMERA.live_video_source[] / record_video_source).</summary>
    public enum VideoSource
    {
        Live = 0,
        Live2 = 1,
        Record = 2,
        /// <summary>
        /// Aliases of Live (0); ToString of 0 may give any of the three names.
        /// </summary>
        Mainstream = Live,
        SOURCE_LIVE = Live
    }

    /// <summary>How a server group was started and how it reconnects (ServerGroup).</summary>
    public enum ConnectType
    {
        Connect = 0,
        Register,
        Event,
        Disconnect,
        /// <summary>
        /// TCP is another name for Connect, 0.
        /// </summary>
        TCP = Connect
    }

    /// <summary>Media session kinds (StorageMediaSession.MediaType, sent in VNP_MEDIA_LINK.mtype).</summary>
    public enum MediaType
    {
        /// <summary>
        /// Starts at 1, so 0 has no name.
        /// </summary>
        VN_MEDIA_LIVE = 1,
        VN_MEDIA_BACKUP = 2
    }

    /// <summary>Media transport from MEDIA_INFO.protocol.</summary>
    public enum MediaProtocol
    {
        // The values of the storage's CLIENT_PROTOCOL_TYPE (021 sends it as MEDIA_INFO protocol).
        VN_MEDIA_PROTOCOL_TCP = 1,
        /// <summary>
        /// UNICAST and TCP are both 1, so a received value cannot tell them apart.
        /// </summary>
        VN_MEDIA_PROTOCOL_UNICAST = VN_MEDIA_PROTOCOL_TCP,
        VN_MEDIA_PROTOCOL_UDP = 2,
        VN_MEDIA_PROTOCOL_MULTICAST = 3
    }

    /// <summary>Result of a request as the client reports it (DeviceEventArgs.ResponseCode).</summary>
    public enum ResponseCode
    {
        /// <summary>
        /// Values count up by one from None = 0, so inserting a member in the middle renumbers
        /// every later one.
        /// </summary>
        None = 0,
        Connect_OK,
        Connect_Failed,
        Disconnect_OK,
        Authenticate_OK,
        Authenticate_Failed,
        ObjectList_OK,
        ObjectList_Failed,
        DiskInfoList_OK,
        DiskInfoList_Failed,
        RecExpHourInfo_OK,
        RecExpHourInfo_Failed,
        CreateObject_OK,
        CreateObject_Failed,
        ChangeObject_OK,
        ChangeObject_Failed,
        DeleteObject_OK,
        DeleteObject_Failed,
        ChangeVideoSettings_OK,
        ChangeVideoSettings_Failed,
        ConfigImport_OK,
        ConfigImport_InProgress,
        ConfigImport_Failed,
        ConfigExport_OK,
        ConfigExport_InProgress,
        ConfigExport_Failed,
        FirmwareUpgrade_OK,
        FirmwareUpgrade_InProgress,
        FirmwareUpgrade_Failed,
        SystemInitialization_OK,
        SystemInitialization_Failed,
        LogSearch_OK,
        LogSearch_Failed,
        DeleteLogSearchDataBase_OK,
        DeleteLogSearchDataBase_FAILED,
        InternetTime_OK,
        InternetTime_Failed,
        SyncSystemTime_OK,
        SyncSystemTime_Failed,
        RequestWindowsLogon_OK,
        RequestWindowsLogon_Failed,
        TestEmail_OK,
        TestEmail_Failed,
        TestDDNS_OK,
        TestDDNS_Failed,
        TestFTPBackup_OK,
        TestFTPBackup_Failed,
        CalculateManualBackupSize_OK,
        CalculateManualBackupSize_Failed,
        ManualBackup_OK,
        ManualBackup_InProgress,
        ManualBackup_Canceled,
        ManualBackup_Failed,
        CancelManualBackup_OK,
        CancelManualBackup_Failed,
        DeleteRecordingFiles_OK,
        DeleteRecordingFiles_Failed,
        AutoDiskDistribution_OK,
        AutoDiskDistribution_Failed,
        DeviceConnection_OK,
        DeviceConnection_Failed,
        Device_Power_Restart_OK,
        Device_Power_Restart_Failed,
        StorageServerAutoScan_OK,
        StorageServerAutoScan_Failed,
        DeviceAutoScan_OK,
        DeviceAutoScan_Failed,
        DeviceIpInstall_OK,
        DeviceIpInstall_Failed,
        MediaInfo_OK,
        MediaInfo_Failed,
        MediaLink_OK,
        MediaOpen_OK,
        MediaOpen_Failed,
        MediaClose_OK,
        MediaClose_Failed,
        MediaControl_OK,
        MediaControl_Failed,
        SearchAuthority_OK,
        SearchAuthority_Failed,
        DaySearch_OK,
        DaySearch_Failed,
        TimeSearch_OK,
        TimeSearch_Failed,
        EventSearch_OK,
        EventSearch_Failed,
        OverlapTrackNum_OK,
        OverlapTrackNum_Failed,
        TimezoneInfo_OK,
        TimezoneInfo_Failed,
        GetPassword_OK,
        GetPassword_Failed,
        Preset_OK,
        DisconnectTimeout,

        // The names 002 CGIServer uses for the same codes.
        CONNECT_OK = Connect_OK,
        CONNECT_FAIL = Connect_Failed,
        AUTHENTICATE_OK = Authenticate_OK,
        AUTHENTICATE_FAIL = Authenticate_Failed,
        OBJECTLIST_OK = ObjectList_OK,
        OBJECTLIST_FAIL = ObjectList_Failed,
        DAYSEARCH_OK = DaySearch_OK,
        DAYSEARCH_FAIL = DaySearch_Failed,
        TIMESEARCH_OK = TimeSearch_OK,
        TIMESEARCH_FAIL = TimeSearch_Failed,
        SEARCH_RESPNSE_OK = EventSearch_OK,
        SEARCH_RESPNSE_FAIL = EventSearch_Failed,
        SEARCH_AUTHORITY_OK = SearchAuthority_OK,
        RESPONSE_TIMEZONE_OK = TimezoneInfo_OK,
        RESPONSE_TIMEZONE_FAIL = TimezoneInfo_Failed,
        OVERLAPTRACKNUM_OK = OverlapTrackNum_OK,
        OVERLAPTRACKNUM_FAIL = OverlapTrackNum_Failed,
        GETPASSWORD_OK = GetPassword_OK,
        GETPASSWORD_FAIL = GetPassword_Failed,
        DISCONNECT_TIMEOUT = DisconnectTimeout
    }
}
