/*
 * Declares int-backed enumerations for string lengths and object limits, database query modes,
 * request and event subcommand codes, result and return codes, service and unit status, capability
 * and stream bit masks, and alarm, time-zone and initialization codes. There is no state and there
 * are no methods. Each member is only a number, so its meaning depends on that number staying
 * fixed once a value has been converted to int. The larger enums combine three things: an
 * implicitly numbered list, aliases that reuse an existing member's value, and later members whose
 * explicit numbers continue where the implicit count stopped. Several enums are bit masks combined
 * with | and tested with &, and none carries the [Flags] attribute.
 */
using System;

namespace CommonLib
{
    /// <summary>
    /// Character lengths, element counts and other limits share this one enum, and each is read by
    /// casting to int. Many members share a value: 128 for URL_LEN, VERSION_LEN, SITE_URL_LEN,
    /// EMAIL_SUBJECT, PATH, LOG_DESCRIPTION, MAX_CAMERA and MAX_DEVICE; 64, 50 and 32 for several
    /// others; 20000 for LOG_SEND_COUNT and MAX_LOG_COUNT. For such a value, Enum.ToString or
    /// Enum.GetName may return any of the sharing names. Editing one member's number never changes
    /// the others.
    /// </summary>
    public enum UNIT_LEN
    {
        NAME_LEN = 64,
        DESC_LEN = 50,
        /// <summary>
        /// 17 characters is exactly six two-digit hex bytes joined by five separators, as in
        /// 00:11:22:33:44:55 (6 × 2 + 5).
        /// </summary>
        MAC_LEN = 17,
        NIC_LEN = 255,
        IP_LEN = 15,         // 개별 IP 주소 길이
        URL_LEN = 128,
        MULTI_IP_LEN = 16,   // 다중 IP 주소 길이
        OID_LEN = 20,
        VENDOR_LEN = 50,
        MODEL_LEN = 50,
        VERSION_LEN = 128,
        DEVICE_ID_LEN = 50,
        DEVICE_PWD_LEN = 50,
        SITE_URL_LEN = 128,
        USER_PWD_LEN = 32,
        USER_ID_LEN = 64,
        LICENSE_LEN = 4000,
        SERIAL_LEN = 16,     // System Serial Number
        ID_LEN = 32,
        PWD_LEN = 32,
        RECORD_TIMETABLE = 336,
        DATE_TIME = 50,
        NVR_VERSION = 32,
        NVR_SYSTEM = 64,
        LAYOUT_CAM_MAX = 16,
        /// <summary>
        /// This is a count of entries rather than a character length, although it sits among the
        /// lengths; NIC_COUNT has the same value, 10.
        /// </summary>
        ALLOWED_IP_COUNT = 10,   // ip filter
        /// <summary>
        /// This is one more than SCHEDULE_REMOTE_BACKUP_DAY_COUNT (7), so arrays sized by these two
        /// members differ by one element.
        /// </summary>
        SCHEDULE_DAY_COUNT = 8,
        EMAIL_SUBJECT = 128,      // email
        PATH = 128,
        PHONE_NUMBER = 32,
        EMAIL_SENDER_ID = 32,
        EMAIL_ADDRESS = 64,
        LOG_SEND_COUNT = 20000,
        /// <summary>
        /// These are counts of objects rather than string lengths, yet they share 128 with the URL
        /// and path lengths above; MAX_USER is 32, the same as ID_LEN and PWD_LEN.
        /// </summary>
        MAX_CAMERA = 128,
        MAX_DEVICE = 128,
        MAX_USER = 32,
        NIC_COUNT = 10,          // Max 10개
        /// <summary>
        /// The plain gap is 3 and the _TO_FUTURE gap is 30, ten times larger; nothing here fixes
        /// their unit.
        /// </summary>
        TIME_CHANGE_IGNORE_GAP = 3, // Timediff Ignore Parameter
        TIME_CHANGE_IGNORE_GAP_TO_FUTURE = 30, // Timediff Ignore Parameter
        /// <summary>
        /// MAX_LOG_COUNT is an exact multiple of MAX_LOG_DELETE_UNIT: 20000 / 1000 = 20 units.
        /// </summary>
        MAX_LOG_COUNT = 20000,
        MAX_LOG_DELETE_UNIT = 1000,
        MIN_SYS_DISK_FREE_SPACE = 2,
        DELETE_LOG_FILE_COUNT = 200,
        /// <summary>
        /// Unlike every other member here, this value is negative: (int)UNIT_LEN.TRIAL_CAM_COUNT
        /// yields -16, so it cannot serve directly as an array length or a loop bound.
        /// </summary>
        TRIAL_CAM_COUNT = -16,
        LOG_DESCRIPTION = 128,
        LOG_WHAT_LEN = 64,
        SCHEDULE_REMOTE_BACKUP_DAY_COUNT = 7,
        IPOLIS_DDNS_ID_LEN = 20,
        PROFILE_TOKEN = 64
    }
    /// <summary>
    /// Members are numbered implicitly from 0 to 3 in declaration order, so NONE is also the value
    /// of an unset field, and reordering the members renumbers them.
    /// </summary>
    public enum RECORD_DELETE_TYPE
    {
        NONE,
        ALL,
        DAY_BEFORE,
        DAY_AFTER_ALL
    }
    /// <summary>
    /// Implicit members run from NONE_MODE = 0 to S_USERGROUP_CAMERA_UGUID = 106 in declaration
    /// order; for example, S_SYSTEM_ROOT = 2 and S_SITE_ALL = 15. The later QM_SELECT_, QM_INSERT_,
    /// QM_UPDATE_ and QM_DELETE_ aliases map onto the S_, I_, U_ and D_ members respectively. No
    /// member carries a separate flag for its kind, only its number.
    /// </summary>
    public enum QUERY_MODE
    {
        NONE_MODE,
        INIT,
        S_SYSTEM_ROOT,
        S_SITE_ROOT,
        S_SCHEDULE_ROOT,
        S_MACRO_ROOT,
        S_USERGROUP_ROOT,
        S_MASTER_SERVER_ALL,
        S_STORAGE_SERVER_ALL,
        S_DEVICE_ALL,
        S_CAMERA_ALL,
        S_CAMERA_ALARM_IN_CUID,
        S_ALARM_IN_ALL,
        S_ALARM_OUT_ALL,
        S_VIDEO_ALL,
        S_SITE_ALL,
        S_MAP_ALL,
        S_LAYOUT_ALL,
        S_MACRO_ALL,
        S_SCHEDULE_RECORD_ALL,
        S_HOLIDAY_ALL,
        S_EMAIL_ALL,
        S_EMAIL_RECEIVER_EUID,
        S_EMAIL_CC_EUID,
        S_EMAIL_CAMERA_EUID,
        S_EMAIL_CAMERA_ALARM_CUID,
        S_BACKUP_SCHEDULE_ALL,
        S_BACKUP_SCHEDULE_CAMERA_BSUID,
        S_BACKUP_REMOTE_ALL,
        S_BACKUP_REMOTE_DEVICE_BRUID,
        S_USERANDGROUP_ALL,
        S_USERGROUP_SITE,
        S_STORAGE_DISK_SUIDNAME,
        S_STORAGE_DISK_SUID,
        S_SCHEDULE_LINE_SUID_WEEK,
        S_EVENT_SOUND_FILE,
        S_LOG_TYPE,
        S_IPFILTER,
        S_WINDOWS_LOGON,
        S_WINDOWS_LOGON_INSTALL,
        /// <summary>
        /// Value 40 begins the insert range I_UNIT to I_IPFILTER (40–68); S_WINDOWS_LOGON_INSTALL
        /// just above it is 39.
        /// </summary>
        I_UNIT,
        I_MASTER_SERVER,
        I_STORAGE_SERVER,
        I_DEVICE,
        I_CAMERA,
        I_CAMERA_ALARM_IN,
        I_ALARM_IN,
        I_ALARM_OUT,
        I_VIDEO,
        I_USER,
        I_SITE_USERGROUP,
        I_SITE,
        I_LAYOUT,
        I_SCHEDULE,
        I_SCHEDULE_LINE,
        I_HOLIDAY,
        I_EMAIL,
        I_EMAIL_RECEIVER,
        I_EMAIL_CC,
        I_EMAIL_CAMERA,
        I_EMAIL_CAMERA_ALARM,
        I_BACKUP_SCHEDULE,
        I_BACKUP_SCHEDULE_CAMERA,
        I_BACKUP_REMOTE,
        I_BACKUP_REMOTE_DEVICE,
        I_LOG,
        I_STORAGE_DISK,
        I_EVENT_SOUND_FILE,
        I_IPFILTER,
        /// <summary>
        /// Value 69 begins the update range U_UNIT to U_WINDOWS_LOGON (69–86).
        /// </summary>
        U_UNIT,
        U_MASTER_SERVER,
        U_STORAGE_SERVER,
        U_DEVICE,
        U_CAMERA,
        U_ALARM_IN,
        U_ALARM_OUT,
        U_VIDEO,
        U_USER,
        U_SITE,
        U_LAYOUT,
        U_SCHEDULE,
        U_HOLIDAY,
        U_EMAIL,
        U_BACKUP_SCHEDULE,
        U_BACKUP_REMOTE,
        U_STORAGE_DISK,
        U_WINDOWS_LOGON,
        /// <summary>
        /// Value 87 begins the delete range D_UNIT_UID to D_LOG_SEARCH (87–96).
        /// </summary>
        D_UNIT_UID,
        D_UNIT_STATUS,
        D_UNIT_TYPE,
        D_SITE_USERGROUP_USERUID,
        D_SITE_USERGROUP_SITEUID,
        D_ALL,
        D_STORAGE_DISK_SUIDNAME,
        D_LOG_DURATION,
        D_IPFILTER,
        D_LOG_SEARCH,
        /// <summary>
        /// Value 97: these select, insert and update members come after the delete range. A range
        /// test such as "below I_UNIT means select" or "87 and above means delete" therefore
        /// misclassifies them.
        /// </summary>
        S_SCHEDULE_REMOTE_BACKUP_ROOT,
        S_SCHEDULE_REMOTE_BACKUP_ALL,
        S_SCHEDULE_LINE_SRBUID_WEEK,
        I_SCHEDULE_REMOTE_BACKUP,
        I_SCHEDULE_REMOTE_BACKUP_LINE,
        U_SCHEDULE_REMOTE_BACKUP,
        /// <summary>
        /// I_USERGROUP (103), I_USERGROUP_CAMERA (104) and U_USERGROUP (105) lie outside the insert
        /// range 40–68 and the update range 69–86.
        /// </summary>
        I_USERGROUP,
        I_USERGROUP_CAMERA,
        U_USERGROUP,
        /// <summary>
        /// Value 106 is the last implicit member. A new member added here without an initializer
        /// would receive 107 and share its value with QM_SELECT_SYSTEM_CFG.
        /// </summary>
        S_USERGROUP_CAMERA_UGUID,
        // Other spellings the parts use for the members above (same values).
        QM_SELECT_SYSTEM_ROOT = S_SYSTEM_ROOT,
        QM_SELECT_MASTER_SERVER_LIST = S_MASTER_SERVER_ALL,
        QM_SELECT_STORAGE_SERVER_LIST = S_STORAGE_SERVER_ALL,
        QM_SELECT_EVENT_SERVER_LIST = S_DEVICE_ALL,
        QM_SELECT_CAMERA_LIST = S_CAMERA_ALL,
        QM_SELECT_ALARM_IN_LIST = S_ALARM_IN_ALL,
        QM_SELECT_ALARM_OUT_LIST = S_ALARM_OUT_ALL,
        QM_SELECT_VIDEO_LIST = S_VIDEO_ALL,
        QM_SELECT_LAYOUT_LIST = S_LAYOUT_ALL,
        QM_SELECT_SITE_LIST = S_SITE_ALL,
        QM_SELECT_SCHEDULE_LIST = S_SCHEDULE_RECORD_ALL,
        QM_SELECT_HOLIDAY_LIST = S_HOLIDAY_ALL,
        QM_SELECT_EMAIL_LIST = S_EMAIL_ALL,
        QM_SELECT_BACKUP_SCHEDULE_LIST = S_BACKUP_SCHEDULE_ALL,
        QM_SELECT_USER_GROUP_LIST_and_USER_LIST = S_USERANDGROUP_ALL,
        QM_SELECT_STORAGE_DISK_LIST_WITH_SUID = S_STORAGE_DISK_SUID,
        QM_SELECT_STORAGE_DISK_WITH_SUID_NAME = S_STORAGE_DISK_SUIDNAME,
        QM_SELECT_EVENT_SOUND_FILE_LIST = S_EVENT_SOUND_FILE,
        QM_SELECT_WINDOWS_LOGON = S_WINDOWS_LOGON,
        QM_SELECT_WINDOWS_LOGON_INSTALL_FROM_WL = S_WINDOWS_LOGON_INSTALL,
        QM_SELECT_LOG_LIST = S_LOG_TYPE,
        QM_SELECT_SCHEDULE_RECORD_REMOTE_BACKUP_LIST = S_SCHEDULE_REMOTE_BACKUP_ALL,
        QM_SELECT_SCHEDULE_LINE_WITH_SUID_AND_WEEK = S_SCHEDULE_LINE_SUID_WEEK,
        QM_SELECT_SCHEDULE_REMOTE_BACKUP_LINE_WITH_SRBUID_AND_WEEK = S_SCHEDULE_LINE_SRBUID_WEEK,
        QM_SELECT_EMAIL_RECEIVER_WITH_EUID = S_EMAIL_RECEIVER_EUID,
        QM_SELECT_EMAIL_CC_WITH_EUID = S_EMAIL_CC_EUID,
        QM_SELECT_EMAIL_CAMERA_WITH_EUID = S_EMAIL_CAMERA_EUID,
        QM_SELECT_EMAIL_CAMERA_ALARM_WITH_CUID = S_EMAIL_CAMERA_ALARM_CUID,
        QM_SELECT_BACKUP_SCHEDULE_CAMERA_WITH_BSUID = S_BACKUP_SCHEDULE_CAMERA_BSUID,
        QM_SELECT_CAMERA_ALARM_WITH_CUID = S_CAMERA_ALARM_IN_CUID,
        QM_SELECT_USER_GROUP_CAMERA_WITH_UGUID = S_USERGROUP_CAMERA_UGUID,
        USER_GROUP_FAMILY = S_USERGROUP_ROOT,
        SITE_FAMILY = S_SITE_ROOT,
        /// <summary>
        /// QM_CREATE_UNIT, QM_INSERT_UNIT and INSERT_INCREASE_UID are three names for 40. A switch
        /// over QUERY_MODE can use only one of them as a case label, because duplicate case values
        /// do not compile.
        /// </summary>
        QM_CREATE_UNIT = I_UNIT,
        QM_INSERT_UNIT = I_UNIT,
        INSERT_INCREASE_UID = I_UNIT,
        QM_CREATE_DEVICE = I_DEVICE,
        QM_INSERT_DEVICE = I_DEVICE,
        QM_INSERT_MASTER_SERVER = I_MASTER_SERVER,
        QM_CREATE_STORAGE_SERVER = I_STORAGE_SERVER,
        QM_INSERT_STORAGE_SERVER = I_STORAGE_SERVER,
        QM_CREATE_CAMERA = I_CAMERA,
        QM_INSERT_CAMERA = I_CAMERA,
        QM_CREATE_CAMERA_ALARM_IN = I_CAMERA_ALARM_IN,
        QM_INSERT_CAMERAALARM_IN = I_CAMERA_ALARM_IN,
        QM_CREATE_ALARM_IN = I_ALARM_IN,
        QM_INSERT_ALARM_IN = I_ALARM_IN,
        QM_CREATE_ALARM_OUT = I_ALARM_OUT,
        QM_INSERT_ALARM_OUT = I_ALARM_OUT,
        QM_CREATE_VIDEO = I_VIDEO,
        QM_INSERT_VIDEO = I_VIDEO,
        QM_CREATE_SITE = I_SITE,
        QM_CREATE_LAYOUT = I_LAYOUT,
        QM_INSERT_USER = I_USER,
        QM_CREATE_USER_GROUP = I_USERGROUP,
        QM_INSERT_USER_CAMERA_GROUP = I_USERGROUP,
        QM_CREATE_USER_GROUP_CAMERA = I_USERGROUP_CAMERA,
        QM_INSERT_USERGROUPCAMERA = I_USERGROUP_CAMERA,
        QM_CREATE_SCHEDULE = I_SCHEDULE,
        QM_INSERT_SCHEDULE = I_SCHEDULE,
        QM_CREATE_SCHEDULE_LINE = I_SCHEDULE_LINE,
        QM_INSERT_SCHEDULE_LINE = I_SCHEDULE_LINE,
        QM_CREATE_HOLIDAY = I_HOLIDAY,
        QM_INSERT_HOLIDAY = I_HOLIDAY,
        QM_CREATE_EMAIL = I_EMAIL,
        QM_INSERT_EMAIL = I_EMAIL,
        QM_CREATE_EMAIL_RECEIVER = I_EMAIL_RECEIVER,
        QM_INSERT_EMAIL_RECEIVER = I_EMAIL_RECEIVER,
        QM_CREATE_EMAIL_CC = I_EMAIL_CC,
        QM_INSERT_EMAIL_CC = I_EMAIL_CC,
        QM_CREATE_EMAIL_CAM = I_EMAIL_CAMERA,
        QM_INSERT_EMAIL_CAMERA = I_EMAIL_CAMERA,
        QM_CREATE_EMAIL_CAMERA_ALARM = I_EMAIL_CAMERA_ALARM,
        QM_INSERT_EMAIL_CAMERA_ALARM = I_EMAIL_CAMERA_ALARM,
        QM_CREATE_REMOTE_BACKUP = I_BACKUP_SCHEDULE,
        QM_INSERT_BACKUP_SCHEDULE = I_BACKUP_SCHEDULE,
        QM_CREATE_BACKUP_SCHEDULE_CAMERA = I_BACKUP_SCHEDULE_CAMERA,
        QM_INSERT_BACKUP_SCHEDULE_CAMERA = I_BACKUP_SCHEDULE_CAMERA,
        QM_CREATE_STORAGE_DISK = I_STORAGE_DISK,
        QM_INSERT_STORAGE_DISK = I_STORAGE_DISK,
        QM_INSERT_EVENT_SOUND_FILE = I_EVENT_SOUND_FILE,
        QM_CREATE_LOG = I_LOG,
        QM_CREATE_SCHEDULE_RECORD_REMOTE_BACKUP = I_SCHEDULE_REMOTE_BACKUP,
        QM_INSERT_SCHEDULE_REMOTE_BACKUP = I_SCHEDULE_REMOTE_BACKUP,
        QM_CREATE_SCHEDULE_REMOTE_BACKUP_LINE = I_SCHEDULE_REMOTE_BACKUP_LINE,
        QM_INSERT_SCHEDULE_REMOTE_BACKUP_LINE = I_SCHEDULE_REMOTE_BACKUP_LINE,
        QM_UPDATE_UNIT = U_UNIT,
        QM_UPDATE_MASTER_SERVER = U_MASTER_SERVER,
        QM_UPDATE_STORAGE = U_STORAGE_SERVER,
        QM_UPDATE_STORAGE_SERVER = U_STORAGE_SERVER,
        QM_UPDATE_EVENT_SERVER = U_DEVICE,
        QM_UPDATE_DEVICE = U_DEVICE,
        QM_UPDATE_CAMERA = U_CAMERA,
        QM_UPDATE_ALARM_IN = U_ALARM_IN,
        QM_UPDATE_ALARM_OUT = U_ALARM_OUT,
        QM_UPDATE_VIDEO = U_VIDEO,
        QM_UPDATE_USER = U_USER,
        QM_UPDATE_USER_GROUP = U_USERGROUP,
        QM_INSERT_USERGROUP = U_USERGROUP,
        QM_UPDATE_SITE = U_SITE,
        QM_UPDATE_LAYOUT = U_LAYOUT,
        QM_UPDATE_SCHEDULE = U_SCHEDULE,
        QM_UPDATE_HOLIDAY = U_HOLIDAY,
        QM_UPDATE_EMAIL = U_EMAIL,
        QM_UPDATE_BACKUP_SCHEDULE = U_BACKUP_SCHEDULE,
        QM_UPDATE_STORAGE_DISK = U_STORAGE_DISK,
        QM_UPDATE_SCHEDULE_RECORD_REMOTE_BACKUP = U_SCHEDULE_REMOTE_BACKUP,
        QM_UPDATE_SCHEDULE_REMOTE_BACKUP = U_SCHEDULE_REMOTE_BACKUP,
        /// <summary>
        /// This alias is 86. It is a different code from QM_SELECT_WINDOWS_LOGON (39) and from
        /// QM_SELECT_WINDOWS_LOGON_FROM_WL (109) in the appended block.
        /// </summary>
        QM_SYNC_WINDOWS_LOGON_FROM_WL = U_WINDOWS_LOGON,
        QM_DELETE_UNIT_WITH_UID = D_UNIT_UID,
        QM_DELETE_UNIT_WITH_STATUS = D_UNIT_STATUS,
        QM_DELETE_UNIT_WITH_TYPE = D_UNIT_TYPE,
        QM_DELETE_ALL = D_ALL,
        QM_DELETE_STORAGE_DISK_WITH_SUID_NAME = D_STORAGE_DISK_SUIDNAME,
        QM_DELETE_LOG_WITH_DURATION = D_LOG_DURATION,
        QM_DELETE_LOG_WITH_SEARCH = D_LOG_SEARCH,
        QM_INITIALIZE = INIT,
        QUERY_MODE_SEL_SCHEDULE_ROOT = S_SCHEDULE_ROOT,
        QUERY_MODE_SEL_MACRO_ROOT = S_MACRO_ROOT,
        QUERY_MODE_SEL_USERGROUP_ROOT = S_USERGROUP_ROOT,
        QUERY_MODE_SEL_STORAGE_SERVER_LIST = S_STORAGE_SERVER_ALL,
        QUERY_MODE_SEL_MASTER_SERVER_LIST = S_MASTER_SERVER_ALL,
        QUERY_MODE_SEL_DEVICE_LIST = S_DEVICE_ALL,
        QUERY_MODE_SEL_CAMERA_LIST = S_CAMERA_ALL,
        QUERY_MODE_SEL_ALARM_OUT_LIST = S_ALARM_OUT_ALL,
        QUERY_MODE_SEL_SITE_LIST = S_SITE_ALL,
        QUERY_MODE_SEL_LAYOUT_LIST = S_LAYOUT_ALL,
        QUERY_MODE_SEL_MACRO_LIST = S_MACRO_ALL,
        QUERY_MODE_SEL_SCHEDULE_LIST = S_SCHEDULE_RECORD_ALL,
        QUERY_MODE_SEL_USERANDGROUP_LIST = S_USERANDGROUP_ALL,
        QUERY_MODE_SEL_USERGROUPANDSITE_LIST = S_USERGROUP_SITE,
        QUERY_MODE_INS_MASTER_SERVER = I_MASTER_SERVER,
        QUERY_MODE_INS_STORAGE_SERVER = I_STORAGE_SERVER,
        QUERY_MODE_INS_DEVICE = I_DEVICE,
        QUERY_MODE_INS_CAMERA = I_CAMERA,
        QUERY_MODE_INS_ALARM_OUT = I_ALARM_OUT,
        QUERY_MODE_INS_USER = I_USER,
        QUERY_MODE_INS_SCHEDULE = I_SCHEDULE,
        QUERY_MODE_UPD_DEVICE = U_DEVICE,
        QUERY_MODE_UPD_CAMERA = U_CAMERA,
        QUERY_MODE_UPD_ALARM_OUT = U_ALARM_OUT,
        QUERY_MODE_UPD_USER = U_USER,
        QUERY_MODE_UPD_SCHEDULE = U_SCHEDULE,
        QUERY_MODE_DEL_UNIT_WITH_UID = D_UNIT_UID,
        QUERY_MODE_DEL_UNIT_WITH_STATUS = D_UNIT_STATUS,
        QUERY_MODE_DEL_USERGROUP_WITH_USER_UID = D_SITE_USERGROUP_USERUID,
        QUERY_MODE_DEL_USERGROUP_WITH_SITE_UID = D_SITE_USERGROUP_SITEUID,
        QUERY_MODE_SEL_SYSTEM_ROOT = S_SYSTEM_ROOT,
        // Members the parts use that had no counterpart above.
        QM_SELECT_SYSTEM_CFG = 107,
        QM_SELECT_LICENSE = 108,
        QM_SELECT_WINDOWS_LOGON_FROM_WL = 109,
        QM_CREATE_SYSTEM_CFG = 110,
        QM_CREATE_LICENSE = 111,
        QM_CREATE_PORT = 112,
        QM_CREATE_PS_DEVICE = 113,
        QM_UPDATE_SYSTEM_CFG = 114,
        QM_UPDATE_LICENSE = 115,
        QM_UPDATE_MONITOR = 116,
        /// <summary>
        /// USER_FAMILY (117) and EVENT_SOUND_DEVICE_FAMILY (118) are new codes, whereas
        /// USER_GROUP_FAMILY (6) and SITE_FAMILY (3) above are aliases of root select modes.
        /// </summary>
        USER_FAMILY = 117,
        EVENT_SOUND_DEVICE_FAMILY = 118,
    }
    /// <summary>
    /// Members are numbered implicitly from NONE = 0 to DISK_LIST_CHANGED = 59; for example,
    /// SINGLE_OBJ = 1, STORAGE_NETWORK = 21 and CAMERA = 25. Many names also appear in SUB_REQ_TYPE
    /// but with other numbers, because that enum has no BACKUP_MANUAL (17 here) or STORAGE_NIC_LIST
    /// (22 here). STORAGE_REGISTER is therefore 18 here but 17 there, and CAMERA is 25 here but 23
    /// there, so an int cast between the two enums does not map same-named members.
    /// </summary>
    public enum SUB_EVENT_TYPE
    {
        NONE,
		/*** 최상위 구분 ***/
		SINGLE_OBJ,
		SINGLE_OBJ_SUBSET,
		SINGLE_OBJ_LIST,
		ALL_OBJ_LIST,
		SERVER_MODE,
		STORAGE,
		DEVICE,
		SITE,
		LAYOUT,
		USERGROUP,
		USER,
		SCHEDULE,
		HOLIDAY,
		EMAIL,
		BACKUP_SCHEDULE,
		BACKUP_REMOTE,
		BACKUP_MANUAL,
		STORAGE_REGISTER,
		STORAGE_DISK_ALLOC,
		STORAGE_RECORD,
		STORAGE_NETWORK,
        STORAGE_NIC_LIST,
        STORAGE_DDNS,
		DEVICE_REGISTER,
		CAMERA,
		CAMERA_AV,
		CAMERA_REC_EVENT,
		CAMERA_RECORD,
		CAMERA_SCHEDULE,
		CAMERA_EVENT,
		CAMERA_DISK,
		EVENT_SOUND,
		EVENT_SOUND_FILE,
		SERVICE_START,
		SERVICE_STOP,
        SYSTEM_SETTING,
        SYSTEM_INITIALIZE,
        SYSTEM_INFORMATION,
        SYSTEM_INFORMATION_START,
        SYSTEM_INFORMATION_END,
        SYSTEM_LOG,
        IMPORT_CFG,
        IMPORT_CFG_DEVICE_REGISTER,
        INIT_SYSTEM,
        VIDEO_INFO,
        CAMERA_ACTIVATE,
        DEVICE_CONNECT,
        DEVICE_DISCONNECT,
        BACKUP_COMMON,
        EVENT_ALARM_PRESET,
        CODEC_ADD,
        CODEC_CHANGED,           
        CODEC_REMOVED,
        SCHEDULE_REMOTE_BACKUP,
        CAMERA_SCHEDULE_REMOTE_BACKUP,
        SCHEDULE_REMOTE_BACKUP_COMMON,
        DISK_CHANGED,
        DEVICE_MACADDR,
        DISK_LIST_CHANGED,  // device_events.cs처럼 이벤트 콜랙션 명이 정해진 곳이 있어 LIST라는 이름을 붙임
        // Other spellings the parts use for the members above (same values).
        EV_NONE = NONE,
        /// <summary>
        /// EVT_SUBCMD_UPDATE_NETWORK_INFO is 21 and EVT_SUBCMD_UPDATE_NICINFO is 22, the values of
        /// STORAGE_NETWORK and STORAGE_NIC_LIST.
        /// </summary>
        EVT_SUBCMD_UPDATE_NETWORK_INFO = STORAGE_NETWORK,
        EVT_SUBCMD_UPDATE_NICINFO = STORAGE_NIC_LIST,
        // Members the parts use that had no counterpart above.
        REQUEST = 60,
        EXCEPT_RECORD_INFO = 61,
        REMOVED_ALLOCATE_DISK = 62,
        SUB_EVENT_ENCODER_RECONNECT = 63,
        UPD_STORAGE_SERVER_WITH_EVENT = 64,
        UPD_VIDEO_INFO_WITH_EVENT = 65,

    }
    /// <summary>
    /// Numbering starts at 1: SYSTEM_ROOT = 1, SCHEDULE_ROOT = 2, MACRO_ROOT = 3, USER_ROOT = 4.
    /// The value 0 has no name and is what an unset field holds. These numbers differ from
    /// QUERY_MODE's S_*_ROOT members; for example, S_SYSTEM_ROOT there is 2.
    /// </summary>
    public enum UNIT_ROOT_UID
    {
        SYSTEM_ROOT = 1,
        SCHEDULE_ROOT,
        MACRO_ROOT,
        USER_ROOT,
    }
    /// <summary>
    /// Members are numbered implicitly from NONE = 0 to ISCSI_DISK_DELETED = 56; for example,
    /// STORAGE_REGISTER = 17, CAMERA = 23, DEVICE_CONNECT = 45 and NTP = 52. Inserting a member
    /// anywhere in this list shifts every later implicit value and each alias that names one, but
    /// not the explicit block starting at 57, which could then overlap.
    /// </summary>
    public enum SUB_REQ_TYPE
    {
		NONE,
		/*** 최상위 구분 ***/
		SINGLE_OBJ,
		SINGLE_OBJ_SUBSET,
		SINGLE_OBJ_LIST,
		ALL_OBJ_LIST,
		SERVER_MODE,
		STORAGE,
		DEVICE,
		SITE,
		LAYOUT,
		USERGROUP,
		USER,
		SCHEDULE,
		HOLIDAY,
		EMAIL,
		BACKUP_SCHEDULE,
		BACKUP_REMOTE,
		STORAGE_REGISTER,
		STORAGE_DISK_ALLOC,
		STORAGE_RECORD,
		STORAGE_NETWORK,
        STORAGE_DDNS,
		DEVICE_REGISTER,
		CAMERA,
        CAMERA_AV,
        CAMERA_REC_EVENT,
		CAMERA_RECORD,
		CAMERA_SCHEDULE,
		CAMERA_EVENT,
		CAMERA_DISK,
        CAMERA_ACTIVATE,
        ALARM_OUT_ACTIVATE,
        EVENT_SOUND,
        EVENT_SOUND_FILE,
        SYSTEM_SETTING,
        SYSTEM_INITIALIZE,
		SYSTEM_INFORMATION,
        SYSTEM_INFORMATION_START,
        SYSTEM_INFORMATION_END,
        SYSTEM_LOG,
        IMPORT_CFG,
        IMPORT_CFG_DEVICE_REGISTER,
        INIT_SYSTEM,
        LOGIN_SESSION,
        VIDEO_INFO,
        DEVICE_CONNECT,
        DEVICE_DISCONNECT,
        BACKUP_COMMON,
        EVENT_ALARM_PRESET,
        SCHEDULE_REMOTE_BACKUP,
        CAMERA_SCHEDULE_REMOTE_BACKUP,
        SCHEDULE_REMOTE_BACKUP_COMMON,
        NTP, 
        DEVICE_MACADDR,
        CAMERA_REC_EXP_HOUR,  //카메라 녹화 기간(예약 기준 녹화 보관 기간)
        ISCSI_DISK_ADDED,
        ISCSI_DISK_DELETED,
		// Other spellings the parts use for the members above (same values).
		REMOTE_DO_NTP_SEVRER = NTP,
		/// <summary>
		/// Req_Subcmd_Device_Connect is 45, the value of DEVICE_CONNECT.
		/// Req_Subcmd_Device_Operation (77) and Req_Subcmd_Storage_UpdateEvtMan (78) in the
		/// appended block are separate codes, not aliases.
		/// </summary>
		Req_Subcmd_Device_Connect = DEVICE_CONNECT,
		Req_Subcmd_Storage_DiskAlloc = STORAGE_DISK_ALLOC,
		Req_Subcmd_Video_Info = VIDEO_INFO,
		SUB_REQ_TYPE_USER = USER,
		SUB_RT_ALARM_PRESET = EVENT_ALARM_PRESET,
		SUB_RT_CAMERA_ACTIVATE = CAMERA_ACTIVATE,
		SUB_RT_CAMERA_AV = CAMERA_AV,
		SUB_RT_CAMERA_BASIC = CAMERA,
		SUB_RT_CAMERA_DISK = CAMERA_DISK,
		SUB_RT_CAMERA_EVENT = CAMERA_EVENT,
		SUB_RT_CAMERA_RECORD = CAMERA_RECORD,
		SUB_RT_CAMERA_REC_EVENT = CAMERA_REC_EVENT,
		SUB_RT_CAMERA_SCHEDULE = CAMERA_SCHEDULE,
		SUB_RT_E_BACKUP_COMMON = BACKUP_COMMON,
		SUB_RT_E_BACKUP_SCHEDULE = BACKUP_SCHEDULE,
		SUB_RT_STORAGE_BASIC = STORAGE,
		SUB_RT_STORAGE_DDNS = STORAGE_DDNS,
		SUB_RT_STORAGE_RECORD = STORAGE_RECORD,
		SUB_RT_STORAGE_REG = STORAGE_REGISTER,
		SUB_RT_SYSTEM_SETTING = SYSTEM_SETTING,
		SUB_RT_USER = USER,
		SUB_RT_USERGROUP = USERGROUP,
		SUB_RT_VIDEOINFO = VIDEO_INFO,
		/// <summary>
		/// 0 is also named UNKNOWN here, so an unset SUB_REQ_TYPE may print as either NONE or
		/// UNKNOWN. USER alone has three more spellings (SUB_REQ_TYPE_USER, SUB_RT_USER, UPD_USER),
		/// all 11.
		/// </summary>
		UNKNOWN = NONE,
		UPD_BACKUP_COMMON = BACKUP_COMMON,
		UPD_CAMERA = CAMERA,
		UPD_CAMERA_ACTIVATE = CAMERA_ACTIVATE,
		UPD_CAMERA_AV = CAMERA_AV,
		UPD_DDNS = STORAGE_DDNS,
		UPD_DEVICE = DEVICE,
		UPD_DEVICE_MAC = DEVICE_MACADDR,
		UPD_RECORD = STORAGE_RECORD,
		UPD_SCHEDULE_REMOTE_BACKUP_COMMON = SCHEDULE_REMOTE_BACKUP_COMMON,
		UPD_STORAGE = STORAGE,
		UPD_SYSTEM_SETTING = SYSTEM_SETTING,
		UPD_USER = USER,
		UPD_VIDEO_INFO = VIDEO_INFO,
		// Members the parts use that had no counterpart above.
		ADD_STORAGE = 57,
		CAMERA_INFO = 58,
		CLIENT_SESSION_INFO = 59,
		CODEC = 60,
		CURR_POSITION_SEARCH = 61,
		DISK_ALLOC_INFO = 62,
		EXCEPT_RECORD_INFO = 63,
		MASTER_MYINFO = 64,
		NTP_BAK = 65,
		NVR_INFO = 66,
		NVR_UPDATE = 67,
		REMOTE_DISCONNECT = 68,
		REQ_DB_INFO_CHANGE_AND_SYNC_LINK = 69,
		REQ_DEVICE_CONNECT_FAIL = 70,
		REQ_DEVICE_DELETE = 71,
		REQ_DEVICE_REMOVE_TO_APP = 72,
		REQ_SCHEDULE_INFO_CHANGE = 73,
		REQ_STORAGE_INFO_CHANGE = 74,
		REQ_SYNC_MAC_DEVICE = 75,
		RESPONSE = 76,
		Req_Subcmd_Device_Operation = 77,
		Req_Subcmd_Storage_UpdateEvtMan = 78,
		SAFE_FAILBACK = 79,
		SAVE_DEVICE = 80,
		SUB_LISTED = 81,
		SUB_REQ_CONNECT_FOR_INFO = 82,
		SUB_REQ_MANAGE_ALARMIN = 83,
		SUB_REQ_MANAGE_ALARMOUT = 84,
		SUB_REQ_MANAGE_BACKUP = 85,
		SUB_REQ_MANAGE_CAMERA = 86,
		SUB_REQ_MANAGE_DVA = 87,
		SUB_REQ_STORAGE_DISK_INFO = 88,
		SUB_REQ_TYPE_BACKUP_DVR_CONFIG = 89,
		SUB_REQ_TYPE_SIREN_FILE_UPLOAD = 90,
		SUB_RT_ALARM_DIRECTOUT = 91,
		SUB_RT_CAMERA_AUXILIARY = 92,
		SUB_RT_CAMERA_DEVICE = 93,
		SUB_RT_CAMERA_DIRECTOR = 94,
		SUB_RT_CAMERA_MACADDRESS = 95,
		SUB_RT_CAMERA_OSD = 96,
		SUB_RT_CAMERA_SWAP = 97,
		SUB_RT_CAMERA_VIDEOLOSS = 98,
		SUB_RT_E_BACKUP_SCHEDULE_CAMERA = 99,
		SUB_RT_E_BACKUP_SCHEDULE_OPTION = 100,
		SUB_RT_STORAGE_DISK = 101,
		SUB_RT_STORAGE_ETC = 102,
		SUB_RT_STORAGE_EVENT = 103,
		SUB_RT_SYSLOG_RECORD = 104,
		SUB_RT_TIMEZONE = 105,
		UNIT = 106,
		UPD_DISK = 107,
		UPD_SERVER = 108,
    }
    /// <summary>
    /// Members are numbered implicitly from NONE = 0 to RECORD_SERVICE_KILL = 96; blank lines and
    /// comments consume no numbers. For example, SERVICE_START = 48, STORAGE_SERVICE_START = 57,
    /// LOG_DELETE = 60, DEVICE_RECONNECT = 62, NTP_SERVER_START = 69 and GET_LICENSE_INFO = 71.
    /// Inserting a member in the middle shifts all later implicit values and their aliases, but not
    /// the explicit block from 97 upward, which would then overlap.
    /// </summary>
    public enum REQ_TYPE
    {
        NONE,
        ADD_OBJECT,         // 바이너리, GUI          
        DELETE_OBJECT,      // 바이너리, GUI
        UPDATE_OBJECT,      // 바이너리, GUI
        GET_OBJECT,         // 바이너리, GUI
        OBJECT_LIST,        // 바이너리, GUI
        STORAGE_CONNECT,    // 바이너리, GUI
        STORAGE_DISCONNECT, // 바이너리, GUI
        STORAGE_AUTOSCAN,
        STORAGE_HEARTBEAT,
        DEVICE_CONNECT,     // 바이너리, GUI
        DEVICE_DISCONNECT,  // 바이너리, GUI
        DEVICE_AUTOSCAN,
        DEVICE_IPINSTALL,
        MEDIA_OPEN,
        MEDIA_CLOSE,
        MEDIA_CONTROL,
        MEDIA_TALK_CONTROL,
        MEDIA_TALK_SEND,
        MANUAL_RECORD,
        SEARCH_CALENDAR,
        SEARCH_TIMERECORD,
        PTZ_CONTROL,
        ALARM_OUT_CONTROL,			// 알람 출력 설정
        SW_UPLOAD,
        CFG_IMPORT,
        CFG_EXPORT,                 // System Config Agent
        QUERY_DB,           // 바이너리, GUI
        CLIENT_LOGIN,       // 바이너리
        CLIENT_LOGOUT,      // 바이너리
        LICENSE_ACTIVATION, // GUI
        INITIALIZE,         // GUI
        SET_SERVER_MODE,    // GUI
        SEND_EMAIL,         // GUI
        SERVICE_RESTART,    // GUI
        SYSTEM_RESTART,     // GUI
        SYSTEM_SHUT_DOWN,   // GUI
        SYSTEM_INIT,        // GUI
        LOG_SEARCH,         // GUI
        BACKUP_CALCULATE,
        BACKUP_MANUAL,      // GUI
        GET_INTERNET_TIME,
        SET_CAMERA_VIDEO_INFO, // GUI
        RECORD_DELETE,
        BACKUP_FTP_TEST,    // GUI
        DDNS_TEST,
        BACKUP_CANCEL,      // GUI
        AUTO_DISK_DISTRIBUTE,
        SERVICE_START,      // GUI
        SERVICE_STOP,       // GUI
        DEVICE_DISCONNECT_AFTER_REGISTER,
        EMAIL_TEST,         // GUI
        WINDOWS_LOGON,
        TEST_DB,            // 바이너리, GUI
        LICENSE_DATE_SET,
        LICENSE_DATE_CHECK,
        LICENSE_DONGLE,
        //
        STORAGE_SERVICE_START,
        STORAGE_SERVICE_STOP,
        STORAGE_SERVICE_RESTART,

        //
        LOG_DELETE,
        // 싱글 채널 썸네일 조회
        IV_RULE_INFO,

        DEVICE_RECONNECT,

        PANORAMA_GET,
        PANORAMA_CREATE,
        GET_TIMEZONE_INFO,
        
        // Panasonic 이미지 조회 요구
        PTZ_IMAGE_GET,
        PTZ_IMAGE_GET_START,
        PTZ_IMAGE_GET_STOP,
        NTP_SERVER_START,
        NTP_SERVER_STOP,

        // iPOLiS 시스템 관리 요구
        GET_LICENSE_INFO,
        GET_MODEL,
        GET_VERSION,
        FACTORY_RESET,
        SYSTEM_POWER_OFF,

        GET_MONITORING_PORT_INFO,    // 모니터링 포트 조회 (외부 서비스 연동 관련)
        SET_MONITORING_PORT_INFO,    // 모니터링 포트 설정
        SET_MONITORING_PORT_DDNS,    // 모니터링 포트 DDNS 설정

        GET_SOURCE_PORT_INFO,       // 소스 포트 조회 (외부 서비스 연동 관련)
        SET_SOURCE_PORT_INFO,       // 소스 포트 설정
        
        GET_PDRIVE_WRITE,           // 디비 쓰기 실시간 정보
        
        // 서버 DB 설정정보 획득됨으로써 설정가능 여부 체크
        GET_SETUP_AUTH,      // 설정 권한 가져오기
	    RET_SETUP_AUTH,     // 설정 권한 요청
        GET_ABS_SETUP_AUTH,      // 설정 권한 가져오기

        // 이벤트 시각화
        EVENT_SCHEDULE_AUTH_AFTER_UPDATE_USERGROUP,  // 이벤트 전달할 때 스케쥴만 따짐.

        GET_EXTERNAL_CONTROL_INFO, // 서브프로그램과 연동할 때 iPOLiS서버의 IP를 조회하기 위해서(ipolis_basic.dll)
        EXTERNAL_CONTROL,          // 외부 E/S 장치를 이용한 팬-틸트 제어, 오디오 재생

        PTZ_GET_POS,                // 팬-틸트-줌 값을 얻는다.
        PTZ_SET_POS,                // 팬-틸트-줌 설정
        DEVICE_POWER_RESTART,       // 키보드 연동 관련 장치 전원 껐다 켜기
        PTZ_GET_POS_SPEED,          // 팬-틸트-줌 값과 속도를 얻는다.
        PTZ_SET_POS_SPEED,          // 팬-틸트-줌 설정 + 속도 설정

        OVERLAP_TRACK_NUM,          // 겹침객체 검색
        DAY_NIGHT_GET,              // 주/야간 기능 값 얻기
        DAY_NIGHT_SET,              // 주/야간 기능 값 설정

        /// <summary>
        /// Value 96 is the last implicit member. AUTO_REG_NIW_SERVER = 97 follows it, so a new
        /// member added here without an initializer would share 97.
        /// </summary>
        RECORD_SERVICE_KILL,         // 레코딩 서버 강제종료
        // Other spellings the parts use for the members above (same values).
        ADD = ADD_OBJECT,
        CONNECT_DEVICE = DEVICE_CONNECT,
        CREATE = ADD_OBJECT,
        CREATE_OBJECT = ADD_OBJECT,
        CTL_MD_TALK = MEDIA_TALK_CONTROL,
        C_REQ_TYPE_ALARM_OUT = ALARM_OUT_CONTROL,
        C_REQ_TYPE_EXTERNAL_CONTROL = EXTERNAL_CONTROL,
        C_REQ_TYPE_GET_DAY_NIGHT_INFO = DAY_NIGHT_GET,
        C_REQ_TYPE_GET_EXTERNAL_CAPABILITY = GET_EXTERNAL_CONTROL_INFO,
        C_REQ_TYPE_GET_IV_RULE = IV_RULE_INFO,
        C_REQ_TYPE_GET_PTZ_POS = PTZ_GET_POS,
        C_REQ_TYPE_GET_PTZ_POS_SPEED = PTZ_GET_POS_SPEED,
        C_REQ_TYPE_OVERLAPTRACK_SEARCH = OVERLAP_TRACK_NUM,
        C_REQ_TYPE_SET_DAY_NIGHT_INFO = DAY_NIGHT_SET,
        C_REQ_TYPE_SET_PTZ_POS = PTZ_SET_POS,
        C_REQ_TYPE_SET_PTZ_POS_SPEED = PTZ_SET_POS_SPEED,
        DELETE = DELETE_OBJECT,
        GET = GET_OBJECT,
        LOGIN = CLIENT_LOGIN,
        LOGOUT = CLIENT_LOGOUT,
        /// <summary>
        /// POWER_REBOOT, REBOOT and REQ_SYSTEM_RESTART are all 35, and POWER_SHUTDOWN and SHUT_DOWN
        /// are 36. REBOOT_MASTER (150) and SHUT_DOWN_MASTER (197) below are separate codes.
        /// </summary>
        POWER_REBOOT = SYSTEM_RESTART,
        POWER_SHUTDOWN = SYSTEM_SHUT_DOWN,
        REBOOT = SYSTEM_RESTART,
        RECONNECT_DEVICE = DEVICE_RECONNECT,
        REQ_ADD = ADD_OBJECT,
        REQ_CONFIG_EXPORT = CFG_EXPORT,
        REQ_CONFIG_IMPORT = CFG_IMPORT,
        REQ_DDNS_TEST = DDNS_TEST,
        REQ_DEL = DELETE_OBJECT,
        REQ_EMAIL_TEST = EMAIL_TEST,
        REQ_GET = GET_OBJECT,
        REQ_LOG_GET = LOG_SEARCH,
        REQ_MANUAL_RECORD = MANUAL_RECORD,
        REQ_MEDIA_CLOSE = MEDIA_CLOSE,
        REQ_MEDIA_CONTROL = MEDIA_CONTROL,
        REQ_MEDIA_OPEN = MEDIA_OPEN,
        REQ_MEDIA_PTZ_CTL = PTZ_CONTROL,
        REQ_SEND_EMAIL = SEND_EMAIL,
        REQ_SERVICE_RESTART = SERVICE_RESTART,
        REQ_SERVICE_START = SERVICE_START,
        REQ_SERVICE_STOP = SERVICE_STOP,
        REQ_STORAGE_CONNECT = STORAGE_CONNECT,
        REQ_STORAGE_HEARTBEAT = STORAGE_HEARTBEAT,
        REQ_SW_UPLOAD = SW_UPLOAD,
        REQ_SYSTEM_INIT = SYSTEM_INIT,
        REQ_SYSTEM_RESTART = SYSTEM_RESTART,
        /// <summary>
        /// REQ_TYPE_START and REQ_SERVICE_START both equal SERVICE_START (48), not
        /// STORAGE_SERVICE_START (57); REQ_TYPE_STOP likewise equals SERVICE_STOP (49).
        /// </summary>
        REQ_TYPE_START = SERVICE_START,
        REQ_TYPE_STOP = SERVICE_STOP,
        /// <summary>
        /// SERVASSIGN and SERVCEASE alias NTP_SERVER_START (69) and NTP_SERVER_STOP (70).
        /// SERVASSIGN_OPERATION (195) and SERVCEASE_OPERATION (196) below are separate codes.
        /// </summary>
        SERVASSIGN = NTP_SERVER_START,
        SERVCEASE = NTP_SERVER_STOP,
        SHUT_DOWN = SYSTEM_SHUT_DOWN,
        UPDATE = UPDATE_OBJECT,
        // Members the parts use that had no counterpart above.
        AUTO_REG_NIW_SERVER = 97,
        BACKUP_DELETE = 98,
        BACKUP_EXPORT = 99,
        BACKUP_RESTORE = 100,
        BACKUP_SCHEDULE = 101,
        BACKUP_STATUS = 102,
        BLOCK_CHECK_DISK = 103,
        BROADCASTING = 104,
        CALC_ALL_AVAILABLE = 105,
        CHECK_MIGRATE_DB = 106,
        CREATE_UPDATE = 107,
        C_REQ_TYPE_CHECK_ID = 108,
        C_REQ_TYPE_HEART_BEAT = 109,
        C_REQ_TYPE_MEDIA_CONTROL = 110,
        C_REQ_TYPE_RECORD = 111,
        C_REQ_TYPE_TALK_CONTROL = 112,
        DEACTIVATE_CAMERA = 113,
        DELETE_CAMERA = 114,
        DELETE_DB = 115,
        DELETE_FORCE = 116,
        DELETE_SINGLE_BY_COUNT = 117,
        DEVICE = 118,
        DISCONNECT_TO_UNIT = 119,
        EXCEPT_RECORD_INFO = 120,
        EXCLUDE_ACTIVATED_CAMERA_LIST = 121,
        EXCLUDE_ALARM_LIST = 122,
        EXCLUDE_BAD_SECTOR = 123,
        EXCLUDE_CAMERA_ALARM_LIST = 124,
        EXCLUDE_CAMERA_LIST = 125,
        EXCLUDE_CHILD_IFNO = 126,
        EXCLUDE_DISK_LIST = 127,
        EXCLUDE_EMAIL_LIST = 128,
        EXCLUDE_EMPTY_LIST = 129,
        EXCLUDE_LIST = 130,
        EXCLUDE_SCHEDULE_LINE_LIST = 131,
        EXCLUDE_UNIT_LIST = 132,
        EXCLUDE_USER_GROUP_INFO = 133,
        GET_CHANNEL_INFO = 134,
        GET_DDNSINFO = 135,
        GET_SYS_INIT_INFO = 136,
        HISTORY = 137,
        INFO_ENCODER_RECONNECT = 138,
        INFO_REPORT = 139,
        MANAGE_LIST = 140,
        MYINFO = 141,
        NETWORK_SET = 142,
        NORMAL_SIZE = 143,
        POST_CHANNEL_INFO = 144,
        POST_DDNSINFO = 145,
        POST_DYNIP_INFO = 146,
        PRE_REC_START_ACTIVATE = 147,
        PRE_REC_STOP_DEACTIVATE = 148,
        READ_ONLY_USER_LIST = 149,
        REBOOT_MASTER = 150,
        RECORD_CAMERA = 151,
        REQ_BACKUP_CONFIG = 152,
        REQ_CONFIG_CHECK_CAMERA_CHANGE = 153,
        REQ_CONFIG_IMPORT_COMPLETE_CFG = 154,
        REQ_CONFIG_IMPORT_HWPLATFORM_CFG = 155,
        REQ_CONFIG_IMPORT_START_WIZARD_COMPLETE_CFG = 156,
        REQ_CONFIG_IMPORT_START_WIZARD_IP_CAM_CFG = 157,
        REQ_CONFIG_SYNC = 158,
        REQ_CONNECT = 159,
        REQ_CONTROL_CHANGE = 160,
        REQ_DEVICE_CHANGE = 161,
        REQ_DEV_AUTO_REGIST = 162,
        REQ_DEV_REGIST = 163,
        REQ_DEV_REMOVE = 164,
        REQ_DEV_UPDATE = 165,
        REQ_EVENTLOG_REGISTER_POLICY = 166,
        REQ_EVENTLOG_UNREGISTER_POLICY = 167,
        REQ_EVENT_TRIGGER = 168,
        REQ_GETIOBANDWIDTHTINFO = 169,
        REQ_INITIALIZE_DEFAULT_CFG = 170,
        REQ_OBJECT_INFO = 171,
        REQ_REGISTER_STORAGE = 172,
        REQ_RESTART_SERVICE = 173,
        REQ_RT_MSTR_REG_IP = 174,
        REQ_RT_START_CLIENT_MGR = 175,
        REQ_RT_STOP_RECORD_CAMERA = 176,
        REQ_RT_UPDATE_UNIT = 177,
        REQ_SERVICE_FORCE_RESTART = 178,
        REQ_SET = 179,
        REQ_SIREN_SET = 180,
        REQ_SWITCH_KEY_UPDATE_KEY_FILE = 181,
        REQ_SYSTEM_LOGOFF = 182,
        REQ_SYSTEM_LOGON = 183,
        REQ_UNIT_STATUS_INFO = 184,
        REQ_UPDATE_UNIT = 185,
        REQ_UPD_STORAGE = 186,
        REQ_USER_AUTHENTIC = 187,
        RITS_IMPORT_CFG = 188,
        RITS_INIT_CFG_WITH_RESPONSE = 189,
        SAVE = 190,
        SAVE_IP_CAMERA = 191,
        SEARCH_IP_CAMERA = 192,
        SEARCH_IP_DEVICE = 193,
        SEARCH_TIME_SERVER = 194,
        SERVASSIGN_OPERATION = 195,
        SERVCEASE_OPERATION = 196,
        SHUT_DOWN_MASTER = 197,
        UNIT = 198,
        UPDATE_JSON = 199,
        UPDATE_RETURN_ID = 200,
        UPDATE_STORAGE = 201,
        UPDATE_UNIT = 202,
        VIDEO_RELAY_START = 203,
        VIDEO_RELAY_STOP = 204,
        VIDEO_STATISTICS = 205,
    }
    /// <summary>
    /// NONE, MAIN and SUB are implicitly 0, 1 and 2, and the appended NORMAL, NVR and
    /// SERVER_MODE_CLIENT continue at 3 to 5. An unset field therefore reads as NONE.
    /// </summary>
    public enum SERVER_MODE
    {
        NONE,
        MAIN,
        SUB,
        // Members the parts use that had no counterpart above.
        NORMAL = 3,
        NVR = 4,
        SERVER_MODE_CLIENT = 5,
    }
    /// <summary>
    /// START and CONTINUE share 1, and RUNNING and SERVICE_RUNNING alias it, so the value 1 alone
    /// cannot separate a start from a continue. STARTING (5) and STOPPING (6) are appended after
    /// CLOSE (4).
    /// </summary>
    public enum SERVICE_STATUS
    {
        NONE = 0,
        START = 1,
        CONTINUE = 1,
        PAUSE = 2,
        STOP = 3,
        CLOSE = 4,
        // Other spellings the parts use for the members above (same values).
        RUNNING = START,
        SERVICE_RUNNING = START,
        PAUSED = PAUSE,
        SERVICE_PAUSED = PAUSE,
        STOPPED = STOP,
        SERVICE_STOPPED = STOP,
        RELEASE = CLOSE,
        // Members the parts use that had no counterpart above.
        STARTING = 5,
        STOPPING = 6,
    }
    /// <summary>
    /// Every value is explicit and the list is not in numeric order. There are descending blocks at
    /// 4353–4398, 1280–1339, 1024–1038, 768–781 and 512–517, plus 4399–4406 placed near NOERR, new
    /// codes 4407–4467 at the end, and ERR_UNKNOWN at 65535 (0xFFFF), the highest code. The
    /// compiler accepts a value that duplicates another, so check a new code against every block.
    /// default(RES_CODE) is 0, which is NOERR.
    /// </summary>
    public enum RES_CODE
    {
        ERR_MAC_CHANGED = 4398,     // Master에서 HTTP 요청에 사용할 네트워크 정보가 반환되지 않음(Storage의 MAC 주소가 변경됨, Storage의 MAC 주소에 대한 IP 할당 문제, Master에 등록된 Storage의 문제등에 기인)
        ERR_REVERSE_SEQUENCE = 4397,// 상하한 프로파일의 년월일시분초 최대 최소 설정이 뒤집힘
        ERR_BANDWIDTH_LIMIT_FULL = 4396,
        ERR_BACKUP_USER_FULL = 4395,
        ERR_PARTIAL_SUCCESS = 4394,
        ERR_NOT_SUPPORT_MODEL = 4393,
        ERR_INVALID_NETWORK_DRIVE_PATH = 4392,
        ERR_INVALID_USB_HDD_PATH = 4391,
		ERR_CAMERA_AUTHORITY = 4390,	// 카메라 사용권한 리밋 넘어섬 
		ERR_DRIVE_PATH = 4389,  //- 마운트된 스토리지 경로에 드라이브 문자가 있을 경우
        ERR_IPOLIS_DDNS_ID_NOT_FOUND = 4388,    // 아이폴리스 디디엔에서 사용할 ID를 찾지 못했을 경우
        ERR_NTP_HOST_NOT_FOUND = 4387,          //- ntp-server가 현재 서버를 찾지 못했을 경우
        ERR_NTP_TIMEOUT = 4386,                 //- ntp-server가 현재 서버의 응답에 실패했을 경우
        ERR_NTP_SERVICE_DISABLED = 4385,        //- ntp-client에 대해서 서비스 비활성화일 경우
        ERR_DISK_NO_MORE_FREE_SPACE = 4384,     // 녹화시 디스크 여유공간 부족
        ERR_MIN_DISK_SPACE_INSUFFICIENT = 4383,     // 부팅 시 시스템 디스크 여유공간 최소치 부족
        ERR_UPLOAD_USER_FULL = 4382,                // 전송 가용 사용자수 초과
        ERR_MEDIA_SERVICE_UNAVAILABLE = 4381,
        ERR_SYSTEM_RESTART = 4380,                  // 재부팅 중
        ERR_EMAIL_SEND_FAIL = 4379,                 // 이메일 전송 실패
        ERR_REC_START_NO_DISK = 4378,               // 불활성화 상태의 디스크를 이용해 녹화할 수 없음
        ERR_DUPLICATE_OBJECT = 4377,                // 이미 존재하는 객체
        ERR_MINIMUM_REC_TIME = 4376,                // 최소 녹화 시간 미충족...
        ERR_CONFLICT_NAME = 4375,                   // 객체 명의 중복    
        ERR_USER_FULL = 4374,                       // 사용 가용 사용자수 초과
        ERR_USER_GROUP_FULL = 4373,                 // 사용자 그룹 설정 가능수 초과
        ERR_DEVICE_FULL = 4372,                     // 스토리지에 등록가능한 장치수 초과
        ERR_LOGOUT_NOT_EXIST = 4371,                // 로그인하지 않은 클라이언트를 로그아웃 처리하려고 함
        ERR_LOGOUT_INVAILID_PASSWORD = 4370,        // 비밀번호가 맞지 않음
        ERR_LOGOUT_INVAILID_ID = 4369,              // 로그아웃하려는 아이디가 유효 아이디가 아님
        /// <summary>
        /// 4361 is followed directly by 4369 in this block; 4362 to 4368 have no member.
        /// </summary>
        ERR_LOGIN_COM_VERSION_FAIL = 4361,          // 통신 Program Version mismatch
        ERR_LOGIN_PERMISSION_FAIL = 4360,
        ERR_LOGIN_IPFILTER = 4359,
        ERR_LOGIN_SERVER_MODE = 4358,
        ERR_LOGIN_NEW_SESSION = 4357,
        ERR_LOGIN_CONFLICT = 4356,                  // 로그인한 사용자 목록에 이미 존재함
        ERR_LOGIN_FULL = 4355,                      // 최대 사용자수 초과
        ERR_LOGIN_PW = 4354,                        // 사용자 pw 유효성 검사 실패
        ERR_LOGIN_ID = 4353,                        // 사용자 id 유효성 검사 실패

        ERR_IV_NOT_SUPPORTED_RESOLUTION = 1339,
        ERR_IV_NOT_ACTIVATED = 1338,  //- 고급분석 비활성화
        ERR_IV_NOT_SUPPORTED_FUNCTION = 1337,  //  고급분석 미지원
        ERR_DEVICE_MODEL_MISMATCH = 1336,

        // 클라이언트로의 Response
        ERR_WINDOWS_LOGON_FAIL = 1335,

        // For Query_DB Response Message
        ERR_SEARCH_TOKEN_FAILED = 1334,  //- Search Token Request 실패
        ERR_SEARCH_TOKEN_ALREADY_EXIST = 1333,  //- Search Token Count MAX값 초과

        ERR_BACKUP_NOT_ENOUGH_SPACE = 1332,
        ERR_CONNECT_DENIED = 1331,
        ERR_CANCEL_DENIED = 1330,
        ERR_USER_CANCEL = 1329, // 백업 취소 요청에 의한 실패
        ERR_BACKUP_FAIL = 1328, // 백업 실패
        ERR_DDNS_BANNED = 1327,
        ERR_DDNS_NO_AUTHORITY = 1326,
        ERR_DDNS_NO_CHANGE = 1325,
        ERR_CAMERA_ACTIVATE = 1324,
        ERR_DISCONNECT_DEVICE_FAILED = 1323,
        ERR_DISCONNECT_STORAGE_SERVER_FAILED = 1322,
        ERR_REMOVE_DEVICE_FAILED = 1321,
        ERR_REMOVE_STORAGE_FAILED = 1320,
        ERR_MEDIA_CLOSE_FAILED = 1319,

        ERR_MEDIA_OPEN_FAILED = 1318,
        ERR_INSERT_DEVICE_FAILED = 1317,
        ERR_INSERT_STORAGE_FAILED = 1316,
        ERR_OBJECT_LIST_FAILED = 1315,
        ERR_LICENSE_ACTIVATION_INVALID = 1314,
        ERR_LICENSE_ACTIVATION_EXPIRED = 1313,
        ERR_LICENSE_ACTIVATION_SYSTEM = 1312,
        ERR_SYSTEM = 1311,                  // system error
        ERR_PTZ_ACCESS_CONFLICTED2 = 1310,
        ERR_PTZ_ACCESS_CONFLICTED = 1309,   // ptz가 콘트롤 중...
        ERR_PTZ_NOT_SUPPORTED = 1308,       // ptz 미지원
        ERR_FILE_NOT_FOUND = 1307,

        //GOOD Response
        ERR_NO_FILE = 1306,
        ERR_FALSE = 1305,
        ERR_TRUE = 1304,

        //FILE ERROR
        ERR_NO_FILE_END = 1303,
        ERR_FILE_ERROR = 1302,
        ERR_BEYOND_FILE_END = 1301,
        ERR_BEYOND_FILE_START = 1300,
        ERR_REQUEST_VLOSS = 1299,
        ERR_CREATE_FILE = 1298,
        ERR_CREATE_DIRECTORY = 1297,
        ERR_DISK_FULL = 1296,
        ERR_NO_OLDEST_FILE = 1295,
        ERR_EXPORT = 1294,
        ERR_IMPORT = 1293,
        ERR_UPLOAD = 1292,
        ERR_INVALID_VERSION = 1291,
        ERR_INVALID_FILE = 1290,
        ERR_FILEOPEN = 1289,         // 서버단에서 파일 열기 실패

        ERR_SEND_EVENT = 1288,
        ERR_DB_ERROR = 1287,
        ERR_VERSION_NOT_SUPPORTED = 1286,  // 버전 비일치로 인한 작업 만료
        ERR_DEVICE_NOT_SUPPORTED = 1285,   // 모델 비일치로 인한 작업 만료

        // Storage의 파일 전송시 발생할 수 있는 응답
        ERR_UNSUPPORTED_MEDIA_TYPE = 1284,
        ERR_MEDIA_SKIPPED_BY_BANDWIDTH_LIMIT = 1283, // 네트워크 사용량 한도 초과 - 해당 프레임을 보낼 수 없음...
        ERR_MEDIA_LIMIT_FULL = 1282, // 동시 최대 medja 개수 초과시..
        ERR_MEDIA_AUTHORITY = 1281, //  Media에서 가져오는 경우 - 접근권한 없음....
        ERR_MEDIA_USER_FULL = 1280,

        /// <summary>
        /// This is the top of the 1024–1038 block; 1039 to 1279 have no member.
        /// </summary>
        ERR_UPLOAD_ING = 1038,
        ERR_UPLOAD_DEVICE_FAIL = 1037,    // response to UPLOAD_CONFIRM_REQ;
        ERR_UPLOAD_FILESIZE = 1036,
        ERR_NO_HEARTBEAT = 1035,
        ERR_INVALID_MAC = 1034,
        ERR_MAC_CONFLICTED = 1033,
        ERR_ADDRESS_CONFLICTED = 1032,
        // CommonLib::Query에서 사용 중임
        ERR_BANNED = 1031,
        ERR_AUTHORITY = 1030,
        // 서버로 부터 클라이언트의 강제 로그 아웃
        ERR_LOGOUT_BY_ADMIN = 1029,
        // 새로운 IP 할당시 모든 에러 사항을 수집
        ERR_ADDRESS = 1027,
        /// <summary>
        /// ERR_ADDRESS (1027) is declared before ERR_MAC_ADDRESS (1028), so within this block the
        /// declaration order is not descending.
        /// </summary>
        ERR_MAC_ADDRESS = 1028,
            
        ERR_PEND_RESPONSE = 1026,   //- 응답 대기중
        ERR_PEND_REQUEST = 1025,    //- 요청 대기중
        ERR_NO_RESPONSE = 1024,     // No response pending
        /// <summary>
        /// Only NOERR (0) and 16 to 19 lie below this value, so those five are the only codes under
        /// 256.
        /// </summary>
        ERR_NO_OBJECT = 256,
        RES_VIDEO_COVERT = 19,
        RES_VIDEO_LOSS = 18,
        WAITING_RESPONSE = 17,
        FILE_TRANSFERRING = 16,
        // Client 소프트웨어에서 사용 중인 코드...
        ERR_INVALID_OBJECT = 781,
        ERR_INVALID_CRC_DATA = 780,
        ERR_INVALID_CRC_HEADER = 779,
        ERR_INVALID_RANGE = 778,                // 요청 Pos 및 범위가 파일 최종 값을 벗어남.
        ERR_INVALID_REQUEST = 777,          // DDL 상 INVALID한 요청
        ERR_INVALID_RESPONSE = 776,      // DDL 상 INVALID한 응답
        ERR_INVALID_PARAMETER = 775,
        ERR_INVALID_FORMAT = 774,           // 전송실패의 가능성 있다...다시 하자...
        ERR_INVALID_DATA = 773,         // DDL 상 INVALID한 데이터
        ERR_INVALID_HEADER = 772,
        ERR_INVALID_PACKET_LENGTH = 771,
        ERR_INVALID_SESSION = 770,
        ERR_RECV_PACKET = 769,  // 소켓 수신 오류
        ERR_SEND_PACKET = 768,  // 소켓 송신 오류
        /// <summary>
        /// Block 512–517, the lowest of the multi-code error blocks.
        /// </summary>
        ERR_DO_START = 517,  // Command의 시작 단계 실패
        ERR_DO_STOP = 516,  // Command의 종료 단계 실패
        ERR_NETWORK = 515,  // 기타 네트워크 오류
        ERR_REMOTE_NOTCONNECT = 514,
        ERR_NOTCONNECT = 513,
        ERR_DISCONNECTED = 512,
        // 일반적인 코드 처리
        ERR_UNKNOWN = 65535,
        /// <summary>
        /// Zero is also named ACK, NONE, NONE_RES, RES_OK, RES_SUCCESS and SUCCESS. A result that
        /// was never set and a successful one hold the same value, and ToString may print any of
        /// the seven names.
        /// </summary>
        NOERR = 0,  // 정상 응답
        ERR_DDNS = 4406,
        ERR_GET_STORAGE_DISK_ALLOC = 4405,
        ERR_NOT_SUPPORT_ONVIF_MODEL = 4404,
        ERR_LOGIN_TIME_MISMATCH = 4403,
        ERR_VERSION_INCOMPATIBLE = 4402,

        /// <summary>
        /// 4399 to 4401 sit directly above ERR_MAC_CHANGED (4398) in number, although they are
        /// declared here.
        /// </summary>
        ERR_REC_DISK_INVALID = 4401,					// 선택할 녹화 디스크가 없음 (활성화된 디스크 없음, GetRecordDiskUid Function)
        ERR_NO_CHANGED = 4400,							// 변경사항 없음
        ERR_MODEL_CHANGED = 4399,						// Device 변경사항 존재
        // Other spellings the parts use for the members above (same values).
        ACK = NOERR,
        DB_ERROR = ERR_DB_ERROR,
        DUPLICATED_NAME = ERR_CONFLICT_NAME,
        ERR_INCORRECT_NTP_ADDRESS = ERR_NTP_HOST_NOT_FOUND,
        ERR_NTP_TIME_OUT = ERR_NTP_TIMEOUT,
        ERR_SYSTEM_UNKNOWN = ERR_UNKNOWN,
        E_INVALID_PARAMETER = ERR_INVALID_PARAMETER,
        INVALID_PARAM_RES = ERR_INVALID_PARAMETER,
        NONE = NOERR,
        NONE_RES = NOERR,
        NOT_CHANGED_DATA = ERR_NO_CHANGED,
        NOT_FOUND = ERR_NO_OBJECT,
        OUT_OF_MAXIMUM_CLIENTS = ERR_USER_FULL,
        RESULT_UNDEFINED_REQUEST = ERR_INVALID_REQUEST,
        RES_OK = NOERR,
        RES_SUCCESS = NOERR,
        SUCCESS = NOERR,
        VIDEOSIGNAL_OFF_RES = RES_VIDEO_LOSS,
        // Members the parts use that had no counterpart above.
        CAMERA_NOT_ACTIVATED_RES = 4407,
        CLIENT_SEND_FAIL = 4408,
        DATABASE_ACCESS_FAIL = 4409,
        DB_UPDATE_FAILED = 4410,
        DUPLICATED_NAME_DEVICE = 4411,
        ERR_BACKUP_SCHEDULE_INVALID_PATH_CHAR = 4412,
        ERR_BACKUP_SCHEDULE_ROOT_PATH = 4413,
        ERR_BACKUP_SCHEDULE_WRONG_TYPE = 4414,
        ERR_DUPLICATED_EMAIL = 4415,
        EXCEPTION_IN_RES = 4416,
        FAIL_TO_CHECK = 4417,
        INTERNAL_SERVER_ERROR = 4418,
        INVALID_CLIENT = 4419,
        INVALID_LICENSE = 4420,
        INVALID_LOGIN_MODE = 4421,
        INVALID_PWD_RES = 4422,
        INVALID_USER_RES = 4423,
        LOGIN_DIFF_COMVERSION = 4424,
        LOGIN_IP_FILTERING = 4425,
        NOT_ACTIVATED_RES = 4426,
        NOT_FOUND_DEV_RES = 4427,
        NOT_FOUND_NIC_RES = 4428,
        NO_SUCH_USER_NAME = 4429,
        NO_USER_LIST = 4430,
        NTPSERVER_FAIL = 4431,
        OPT_CLOSED_RES = 4432,
        PARAMETER_INVALID_NOT_CONNECT_UNIT = 4433,
        PARAMETER_NO_CHANGE_DATA_IN_REQUEST = 4434,
        PASSWORD_NOT_MATCHED = 4435,
        RESULT_PROMOTION_MODEL_LIMIT = 4436,
        RES_ALREADY_STOPPED = 4437,
        RES_CAM_INFO_CHG_SAME = 4438,
        RES_DEVICE_CONNECT_DUPLICATE = 4439,
        RES_DEVICE_CONNECT_MAX = 4440,
        RES_DEVICE_CONNECT_SUCCESS = 4441,
        RES_DISK_ALLOC_FAILED = 4442,
        RES_DRIVE_DISCONNECTED = 4443,
        RES_ERR = 4444,
        RES_ERR_FORBIDDEN = 4445,
        RES_ERR_INSUFFICENT_DEVICE_BANDWIDTH = 4446,
        RES_ERR_INVALID_UNIT_TYPE = 4447,
        RES_ERR_NOT_FOUND_CAMERA = 4448,
        RES_ERR_STRG_RECORDING = 4449,
        RES_EXCEPTION = 4450,
        RES_FAIL_MASTER_IS_NULL = 4451,
        RES_FAIL_NOT_CAM_AUTHORIZED = 4452,
        RES_FAIL_STRUCTURE = 4453,
        RES_FAIL_UPDATE_DB_FOR_MASTER = 4454,
        RES_INTERNAL_ERROR = 4455,
        RES_INVALID_UID = 4456,
        RES_MANUFACTURE_MODEL_DIFFERENT = 4457,
        RES_NOT_ENABLED = 4458,
        RES_NOT_EXIST_STORAGE = 4459,
        RES_NO_LICENSE = 4460,
        RES_SUCCESS_REGMASTERIP = 4461,
        RES_SUCCESS_START_CLIENT_MGR = 4462,
        SERVER_NOT_CONNECTED = 4463,
        SERVER_NOT_STARTED = 4464,
        SESSION_NOT_RDY_RES = 4465,
        SYSTEM_MANAGER_ERROR = 4466,
        USER_NOT_FOUND_IN_OBJLIST = 4467,
    }
    /// <summary>
    /// SUCCESS is 0 and every failure is negative, from FAIL (-1) down to MSTR_SYS_INVALID_UNIT
    /// (-13), so value &lt; 0 separates failures. NONE is the only positive member.
    /// default(RET_TYPE) is SUCCESS, not NONE.
    /// </summary>
    public enum RET_TYPE
	{
        NONE = 1,               // RET_TYPE::SUCCESS 와 RET_TYPE::FAIL 가 정면 충돌 피하기 위해...
        SUCCESS = 0,
        FAIL = -1,
        ERROR = -2,
        // Other spellings the parts use for the members above (same values).
        RET_SUCCESS = SUCCESS,
        RT_SUCCESS = SUCCESS,
        RT_OK = SUCCESS,
        OK = SUCCESS,
        RESULT_SUCCESS = SUCCESS,
        RET_FAIL = FAIL,
        RET_FAILURE = FAIL,
        FAILURE = FAIL,
        RESULT_FAIL = FAIL,
        RET_ERROR = ERROR,
        RT_ERROR = ERROR,
        // Members the parts use that had no counterpart above.
        RET_DB_FAIL = -3,
        RET_INTERNAL_FAIL = -4,
        RET_NOT_AVAILABLE = -5,
        RET_QUERY_FAIL = -6,
        RET_SQL_FAIL = -7,
        RET_SQL_SERVICE_EMPTY = -8,
        RET_ERROR_DB_RECORDSET = -9,
        RET_ERROR_INPUT_VALUE = -10,
        RT_ERROR_DBMAN_OLEDB = -11,
        MSTR_INTERNAL_ERROR = -12,
        MSTR_SYS_INVALID_UNIT = -13,
	}
    /// <summary>
    /// Each member except NONE occupies its own bit (1, 2, 4, 8, 16, 32), so schedules combine with
    /// | and are tested with &amp;; for example, MOTION | ALARM = 6. The enum has no [Flags]
    /// attribute, so ToString on such a combination returns "6" rather than the member names.
    /// </summary>
    public enum SCHEDULE_TYPE
    {
        //  default None
        NONE = 0,
        //  Continue is default operation
        CONTINUOUS = 0x01 << 0,
        //  Motion의 시작 Flag
        MOTION = 0x01 << 1,
        //  Alarm-In의 시작 Flag
        ALARM = 0x01 << 2,
        //  Video Loss의 시작 Flag
        VIDEOLOSS = 0x01 << 3,
        IV = 0x01 << 4,
        AUDIO = 0x01 << 5,
    }
    /// <summary>
    /// LIVE through BACKUP_DEVICE take bits 0 to 4 (1 to 16) and combine with |; for example, LIVE
    /// | PLAYBACK = 3. LIVE has four aliases and PLAYBACK and BACKUP have one each, so Enum.GetName
    /// on these values may return an alias.
    /// </summary>
    public enum STREAM_TYPE
    {
        NONE = 0x0,
        LIVE = 0x1 << 0,
        PLAYBACK = 0x1 << 1,
        BACKUP = 0x1 << 2,
        PLAYBACK_DEVICE = 0x1 << 3,
        BACKUP_DEVICE = 0x1 << 4,
        // Other spellings the parts use for the members above (same values).
        STREAM_NONE = NONE,
        STREAM_TYPE_LIVE = LIVE,
        MEDIA_TYPE_LIVE = LIVE,
        STREAM_MAIN = LIVE,
        STREAM_MAIN_VIDEO = LIVE,
        STREAM_TYPE_PB = PLAYBACK,
        STREAM_TYPE_PB_DOWNLOAD = BACKUP,
        // Members the parts use that had no counterpart above.
        STREAM_MPEG = 0x1 << 5,
        STREAM_PROTOCOL = 0x1 << 6,
        STREAM_LOWRATE_VIDEO = 0x1 << 7,
        STREAM_ADUIO = 0x1 << 8,
        VIDEO = 0x1 << 9,
        STRM_TYPE_VIDEO = VIDEO,
        MEDIA_STREAM_VIDEO = VIDEO,
    }
    /// <summary>
    /// One bit per capability, from LIVE (bit 0) upward. A device's set is the OR of its bits; for
    /// example, LIVE | PTZ | IV = 1 + 32 + 32768 = 32801, and a capability is present when (caps
    /// &amp; UNIT_CAP.PTZ) != 0.
    /// </summary>
    public enum UNIT_CAP // Device에서 제공하는 Capability
    {
        NONE = 0,
        LIVE = 0x1 << 0,
        SEARCH = 0x1 << 1,
        SEARCH_DEVICE = 0x1 << 2,
        LISTEN = 0x1 << 3,
        TALK = 0x1 << 4,
        PTZ = 0x1 << 5,
        REPLAY = 0x1 << 6,
        SW_UPLOAD = 0x1 << 7,
        CFG_IMPORT = 0x1 << 8,
        CFG_EXPORT = 0x1 << 9,
        ALARM_OUT_CONTROL = 0x1 << 10,
        TIMEZONE = 0x1 << 11,
        BACKUP = 0x1 << 12,
        BACKUP_DEVICE = 0x1 << 13,
        VIDEO_SETTING = 0x1 << 14,
        IV = 0x1 << 15,
        REC_STATUS = 0x1 << 16,
        REC_CONTROL = 0x1 << 17,
        PEOPLE_COUNT = 0x1 << 18,
        PANORAMA = 0x1 << 19,
        FACE_DETECTION = 0x1 << 20,
        TRACKING = 0x1 << 21,
        EXTERNAL_AUX = 0x1 << 22,
        POWER_RESTART = 0x1 << 23,
        OVERLAP_TRACK_SEARCH = 0x1 << 24,
        IV_RULE = 0x1 << 25, 
        GET_VIDEO_INFO_EX = 0x1 << 26,
        SET_VIDEO_INFO_EX = 0x1 << 27,
        ATC = 0x1 << 28,
        AUDIO_DETECTION = 0x1 << 29,
        /// <summary>
        /// Bit 30 (0x40000000) is the highest bit below the sign bit. EX_FRAMERATE after it takes
        /// bit 31: the literal 0x80000000 is a uint outside int's range, hence the unchecked cast,
        /// and the member's value is int.MinValue (-2147483648). Any set containing it is negative,
        /// so test that bit with &amp; rather than with comparisons such as caps &gt; 0.
        /// </summary>
        DAY_NIGTH = 0x1 << 30,
        // Members the parts use that had no counterpart above.
        EX_FRAMERATE = unchecked((int)0x80000000),
    }
    /// <summary>
    /// Members are mostly single bits combined with |. TEMP, however, is -1, which has every bit
    /// set, so (TEMP &amp; x) != 0 for any nonzero x and a bit test cannot tell TEMP from a status
    /// carrying that bit; compare TEMP with == instead.
    /// </summary>
    public enum UNIT_STATUS
    {
        NONE = 0,						// CommonLib::NONE_STATUS
        CONNECT = 0x1 << 0,				// CommonLib::CONNECT_STATUS
        TEMP = -1,						// CommonLib::TMP_STATUS
        VIDEO_LOSS = 0x1 << 7,			// CommonLib::VLOSS_STATUS
        /// <summary>
        /// 2430 = 2 + 4 + 8 + 16 + 32 + 64 + 256 + 2048, the union of REC_MANUAL, REC_CONTINUE,
        /// REC_MOTION, REC_ALARM, REC_VLOSS, REC_NORMAL, REC_IV and REC_AUDIO. It leaves out bit 7
        /// (VIDEO_LOSS, 128), so (status &amp; REC) != 0 means at least one of those eight
        /// recording bits is set.
        /// </summary>
        REC = 2430,
        REC_MANUAL = 0x1 << 1,			// CommonLib::MANUAL_RECSTATUS
        REC_CONTINUE = 0x1 << 2,            // CommonLib::CONTINUE_RECSTATUS
        REC_MOTION = 0x1 << 3,              // CommonLib::MOTION_RECSTATUS
        REC_ALARM = 0x1 << 4,               // CommonLib::ALARM_RECSTATUS
        REC_VLOSS = 0x1 << 5,               // CommonLib::VLOSS_RECSTATUS
        REC_NORMAL = 0x1 << 6,              // CommonLib::NORMAL_RECSTATUS
        REC_IV = 0x1 << 8,					// CommonLib::IV_RECSTATUS
        DEACTIVATE = 0x1 << 9,			// CommonLib::DEACTIVATE_STATUS
        UNAUTHORIZED = 0x1 << 10,			// CommonLib::UNAUTHORIZED_STATUS
        REC_AUDIO = 0x1 << 11,
        // Other spellings the parts use for the members above (same values).
        CONNECTED = CONNECT,
        UNIT_STATUS_CONNECT = CONNECT,
        /// <summary>
        /// DISCONNECTED is 0, the same as NONE. A status that lacks CONNECT but carries another bit
        /// does not equal DISCONNECTED, so (status &amp; CONNECT) == 0 is the test for not
        /// connected.
        /// </summary>
        DISCONNECTED = NONE,
        DUP_NONE = NONE,
        ERROR_UNAUTH = UNAUTHORIZED,
        UNIT_STATUS_DISABLE = DEACTIVATE,
        UNIT_STATUS_REC_ALARM = REC_ALARM,
        // Members the parts use that had no counterpart above.
        ACTIVATED = 0x1 << 12,
        UNIT_STATUS_ACTIVATED = ACTIVATED,
        FAILED = 0x1 << 13,
        IDLE = 0x1 << 14,
        REC_BACKUP = 0x1 << 15,
        REC_EVENT = 0x1 << 16,
        UNIT_STATUS_REC_EVENT = REC_EVENT,
        REC_EVENT_BACKUP = 0x1 << 17,
        REC_LOOP = 0x1 << 18,
        REC_REQUEST = 0x1 << 19,
        REC_SCHEDULE = 0x1 << 20,
        UNIT_STATUS_REC_SCHEDULE = REC_SCHEDULE,
        UNIT_STATUS_REC_ARM = 0x1 << 21,  // new bits; REC (2430) keeps its value and does not cover them
        UNIT_STATUS_REC_PRE_EVENT = 0x1 << 22,
        UNIT_STATUS_REC_PRE_SCHEDULE = 0x1 << 23,
        UNIT_STATUS_SERVICE_CONNECTED = 0x1 << 24,
        UNIT_STATUS_SHUTDOWN = 0x1 << 25,
        UNIT_STATUS_UNKNOWN = 0x1 << 26,
        UNIT_STATUS_NORMAL_CONNECTED = 0x1 << 27,  // 038 CheckCamera: a state of its own (live refused for bandwidth), not CONNECT, which every connected camera carries
    }
    /// <summary>
    /// These are sequential codes, not bits: IMPORT_CFG (0x03) equals MANUAL_REC | RECORD_DEL, and
    /// PTZ_CONTROL (0x05) equals MANUAL_REC | EXPORT_CFG. Compare them with == and do not combine
    /// them with |.
    /// </summary>
    public enum CONTROL_TYPE
    {
		NONE        = 0x00,
		MANUAL_REC  = 0x01,
		RECORD_DEL  = 0x02,
		IMPORT_CFG  = 0x03,
		EXPORT_CFG  = 0x04,
        PTZ_CONTROL = 0x05,
		LICENSE_ACTIVATION = 0x06
    }
    /// <summary>
    /// The values are hexadecimal even where they read like decimals: 0x0010 is 16 and 0x0020 is
    /// 32. As a result, 9 to 15 and 26 to 31 have no member; VIDEOLOSS_RECORDING_START is 0x19 = 25
    /// and VIDEOLOSS_RECORDING_STOP is 0x20 = 32.
    /// </summary>
    public enum CAMERA_EVENT_TYPE
    {
        NONE = 0x0000,
        CONNECTED = 0x0001,
        TEMP_DEVICE_CONNECTED = 0x0002,
        REQUEST_GET_CODEC = 0x0003,
        DEACTIVATED = 0x0004,
        TEMP_DEVICE_DISCONNECTED = 0x0005,
        DISCONNECTED = 0x0006,

        AUTHORIZE_REJECT = 0x0007,
        RECORD_REJECT = 0x0008,

        CODEC_DENIED=0x0010,
        CODEC_CHANGED = 0x0011,
        CODEC_NORMAL = 0x0012,
        MANUAL_RECORDING_START = 0x0013,
        MANUAL_RECORDING_STOP = 0x0014,
        CONTINUOUS_RECORDING_START = 0x0015,
        CONTINUOUS_RECORDING_STOP = 0x0016,
        MOTION_RECORDING_START = 0x0017,
        MOTION_RECORDING_STOP = 0x0018,
        VIDEOLOSS_RECORDING_START = 0x0019,
        VIDEOLOSS_RECORDING_STOP = 0x0020,
        ALARM_RECORDING_START = 0x0021,
        ALARM_RECORDING_STOP = 0x0022,
        IVALARM_RECORDING_START = 0x0023,
        IVALARM_RECORDING_STOP = 0x0024,
        AUDIOALARM_RECORDING_START = 0x0025,
        AUDIOALARM_RECORDING_STOP = 0x0026,
        NORMAL_HDD_FULL = 0X0027,
        NORMAL_HDD_RECYCLE = 0X0028,
        NORMAL_HDD_ERROR = 0X0029,
        ALARM_HDD_FULL = 0X0030,
        ALARM_HDD_RECYCLE = 0X0031,
        ALARM_HDD_ERROR = 0X0032,
        RECORD_ERROR = 0X0033,
        STATUS_NOT_FOUND = 0x0034,
        // live 종료시 발생
        LIVE_TIMEOUT = 0x0035,
        LIVE_CHANNEL_FULL = 0X0036,
        /// <summary>
        /// Having no initializers, LIVE_SESSION_FULL and NOVIDEO continue from LIVE_CHANNEL_FULL
        /// (0x36 = 54) as 55 and 56.
        /// </summary>
        LIVE_SESSION_FULL,
        NOVIDEO
    }

    #region event polling type definition

    /// <summary>
    /// TAMPERING through REC_STATUS take one bit each (1, 2, 4, 8, 16) and may be combined into a
    /// polling mask with |.
    /// </summary>
    public enum CAMERA_POLLING_TYPE
    {
        NONE = 0x00000000,
        
        TAMPERING = 0x00000001,
        IVPASSING = 0x00000002,
        PTZ = 0x00000004,
        REC_ERROR = 0x00000008,
        REC_STATUS = 0x00000010,
        /// <summary>
        /// 0x11 is 17, which is TAMPERING | REC_STATUS. A check (mask &amp; IMG_MATRIX) ==
        /// IMG_MATRIX is therefore also true whenever both of those bits are set, so IMG_MATRIX is
        /// distinguished only by ==.
        /// </summary>
        IMG_MATRIX = 0x00000011,

        /// <summary>
        /// ALL is its own bit, 0x20 = 32, not the union 0x1F of the members above, so a mask
        /// holding only ALL has none of their bits set.
        /// </summary>
        ALL = 0x00000020,
    }



    #endregion

    /// <summary>
    /// Zones are numbered from 1 in list order, five per row: M_12 = 1, M_00_1 = 32, P_01_1 = 34
    /// and P_13 = 87. Inserting or removing a zone anywhere renumbers every later member.
    /// </summary>
    public enum TIMEZONE_TYPE
    {
        M_12 = 1, M_11, M_10, M_09, M_08_1,
        M_08_2, M_07_1, M_07_2, M_07_3, M_07_4,
        M_06_1, M_06_2, M_06_3, M_06_4, M_06_5,
        M_05_1, M_05_2, M_05_3, M_0430, M_04_1,
        M_04_2, M_04_3, M_04_4, M_0330, M_03_1,
        M_03_2, M_03_3, M_03_4, M_02, M_01_1,
        M_01_2, M_00_1, M_00_2, P_01_1, P_01_2,
        P_01_3, P_01_4, P_01_5, P_02_1, P_02_2,
        P_02_3, P_02_4, P_02_5, P_02_6, P_02_7,
        P_02_8, P_02_9, P_03_1, P_03_2, P_03_3,
        P_03_4, P_03_5, P_0330, P_04_1, P_04_2,
        P_04_3, P_04_4, P_0430, P_05_1, P_05_2,
        P_0530_1, P_0530_2, P_0545, P_06_1, P_06_2,
        P_0630, P_07_1, P_07_2, P_08_1, P_08_2,
        P_08_3, P_08_4, P_08_5, P_09_1, P_09_2,
        P_09_3, P_0930_1, P_0930_2, P_10_1, P_10_2,
        P_10_3, P_10_4, P_10_5, P_11, P_12_1,
        P_12_2, P_13,
        /// <summary>
        /// NONE is pinned to 0 by its initializer; being declared last does not give it 88.
        /// </summary>
        NONE = 0
    }

    #region Alarm Action Call definition
	/// <summary>
	/// NORMAL (0) means no bit is set. IN_OPEN (1), IN_CLOSE (2) and VIDEO_LOSS (4) can be
	/// combined; for example, IN_OPEN | VIDEO_LOSS = 5.
	/// </summary>
	public enum ALARM_FLAG
	{
		NORMAL = 0x00,
		IN_OPEN = 0x01,
		IN_CLOSE = 0x02,
		VIDEO_LOSS = 0x04,
	}

	/// <summary>
	/// Four nibbles, one per action in the order OPEN, CLOSE, ACTIVATE_OPEN, ACTIVATE_CLOSE, each
	/// holding one bit for each of outputs 0 to 3. Output n under action k is 1 &lt;&lt; (4k + n);
	/// for example, OUT2_ACTIVATE_OPEN = 1 &lt;&lt; (8 + 2) = 0x400. No member is 0, so an unset
	/// field has no name.
	/// </summary>
	public enum ALARM_OUT_FLAG
	{
		OUT0_OPEN = 0x01,
		OUT1_OPEN = 0x02,
		OUT2_OPEN = 0x04,
		OUT3_OPEN = 0x08,
		OUT0_CLOSE = 0x0010,
		OUT1_CLOSE = 0x0020,
		OUT2_CLOSE = 0x0040,
		OUT3_CLOSE = 0x0080,
		OUT0_ACTIVATE_OPEN = 0x0100,
		OUT1_ACTIVATE_OPEN = 0x0200,
		OUT2_ACTIVATE_OPEN = 0x0400,
		OUT3_ACTIVATE_OPEN = 0x0800,
		OUT0_ACTIVATE_CLOSE = 0x1000,
		OUT1_ACTIVATE_CLOSE = 0x2000,
		OUT2_ACTIVATE_CLOSE = 0x4000,
		OUT3_ACTIVATE_CLOSE = 0x8000,
	}
    
	/// <summary>
	/// None is 30 and the rest follow implicitly, from AUTHORITY (31) to TRANSPORT (37). The
	/// default value 0 is not None, so an unset NS_ALERT field holds an unnamed value.
	/// </summary>
	public enum NS_ALERT
    {
        None = 30,      //- 수신할 수 있는 이벤트 없음
        AUTHORITY,
        RECO_AGENT,
        LINK,
        STREAMING,
        DISK,
        CLIENT,
        TRANSPORT,
    }
    #endregion

    #region system initialize type definition

    /// <summary>
    /// Each category has one bit, but they are declared out of numeric order (EVENT 0x04 comes
    /// after NETWORK 0x10). All six together make 0x3F = 63, and HARDWARE | NETWORK = 0x11 = 17.
    /// </summary>
    public enum SYSTEM_INIT_TYPE
    {
        NONE = 0x00,
        HARDWARE = 0x01,
        RECORDING = 0x02,
        BACKUP = 0x08,
        NETWORK = 0x10,
        EVENT = 0x04,
        SYSTEM = 0x20,
        // Other spellings the parts use for the members above (same values).
        SYSTEM_INIT_TYPE_HARDWARE = HARDWARE,
        SYSTEM_INIT_TYPE_RECORDING = RECORDING,
        SYSTEM_INIT_TYPE_EVENT = EVENT,
        SYSTEM_INIT_TYPE_BACKUP = BACKUP,
        SYSTEM_INIT_TYPE_NETWORK = NETWORK,
        SYSTEM_INIT_TYPE_SYSTEM = SYSTEM,

    }
    #endregion

    #region sinkcode for RES_TYPE

    //ResCode
    public enum CS
    {
        /// <summary>
        /// SERVER_REQ_PACKET is bit 0 (1) and SERVER_RES_PACKET is bit 2 (4); bit 1 has no member.
        /// </summary>
        SERVER_REQ_PACKET = 0x00000001,
        SERVER_RES_PACKET = 0x00000004
    }

    #endregion

    /// <summary>
    /// These are plain codes 0 to 2, not bits, and NONE is also the value of an unset field.
    /// </summary>
    public enum TIME_CHANGE_OVERWRITE_OPTION
    {
        NONE = 0,
        DELETE = 1,
        REMAIN = 2
    }

    /// <summary>
    /// PRE_ALARM is 0 and POST_ALARM is 10; no unit is fixed here, so these are read only as the
    /// numbers an (int) cast yields.
    /// </summary>
    public enum UNIT_DEFAULT
    {
        PRE_ALARM = 0,
        POST_ALARM = 10
    }

    /// <summary>
    /// ALL_I_FRAME aliases KEY_FRAME (1) and REC_FRAME_TYPE_BOTH aliases ALL_FRAMES (2). The codes
    /// are sequential, so KEY_FRAME | ALL_FRAMES gives 3, which names no member.
    /// </summary>
    public enum REC_FRAME_TYPE
    {
        NONE = 0,
        KEY_FRAME = 1,
        ALL_FRAMES = 2,
        // Other spellings the parts use for the members above (same values).
        ALL_I_FRAME = KEY_FRAME,
        REC_FRAME_TYPE_BOTH = ALL_FRAMES,
    }
}
