/*
 * Defines the integer codes the program's modules share: manager kinds, object and event kinds,
 * log types and filters, codecs, drives, capabilities, backup settings and similar choices. All of
 * them are enums with the default int underlying type. Many enums carry alias members that reuse
 * an earlier member's value, so one value can have several names: a switch may list only one of
 * them as a case, Enum.ToString may return any of them, and Enum.Parse accepts each. Some enums
 * are bit masks combined with |, others plain sequential codes; none carries [Flags], so only the
 * values show which is which. Where no member is 0, default(T) or a zeroed field holds an unnamed
 * value.
 */
namespace CommonLib
{
    /// <summary>
    /// Manager codes 1 to 14 are distinct and NONE is 0, so an unset MAN_TYPE field or
    /// default(MAN_TYPE) reads as NONE. Every alias below resolves to one of 1 to 12. For example,
    /// MAN_TYPE.TCP_MAN == MAN_TYPE.MEDIA_MAN is true because both are 4, so a value stored under
    /// an alias routes exactly like its base member.
    /// </summary>
    public enum MAN_TYPE
    {
        SYSTEM_MAN = 1,
        REMOTE_MAN = 2,
        CLIENT_MAN = 3,
        MEDIA_MAN = 4,
        RECORD_MAN = 5,
        DB_MAN = 6,
        LICENSE_MAN = 7,
        NTP_SERVER_MAN = 8,
        NTP_CLIENT_MAN = 9,
        LCD_MAN = 10,
        HEALTH_CHK_MAN = 11,
		RTSP_MAN = 12,
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        SYS_MAN = SYSTEM_MAN,
        /// <summary>
        /// Aliases share values with their base member, so a switch that lists both MAN_SYS and
        /// SYSTEM_MAN as case labels fails to compile as a duplicate case. MAN_SYS, MAN_STORAGE,
        /// MAN_STREAMING, RTSP_SERVER and several others all mean 1.
        /// </summary>
        MAN_SYS = SYSTEM_MAN,
        UNIT_SYSCTRLMAN = SYSTEM_MAN,
        SYSTEM = SYSTEM_MAN,
        MAN_SYSTEM = SYSTEM_MAN,
        SYS = SYSTEM_MAN,
        MAN_TYPE_CONTROLLER = SYSTEM_MAN,
        NVRDLL_MAN = REMOTE_MAN,
        MAN_MSTR_REMOTE = REMOTE_MAN,
        NVRCLIENT_MAN = CLIENT_MAN,
        UNIT_MSTRCTRLMAN = CLIENT_MAN,
        CLIENT = CLIENT_MAN,
        MAN_DB = DB_MAN,
        MAN_TYPE_DBMANAGER = DB_MAN,
        MAN_LICENSE = LICENSE_MAN,
        MAN_NTP = NTP_SERVER_MAN,
        NTPSERVER = NTP_SERVER_MAN,
        NVRLCD_MAN = LCD_MAN,
        LCD = LCD_MAN,
        MAN_HEALTH_CHK = HEALTH_CHK_MAN,
        HEALTH_CHECK_MAN = HEALTH_CHK_MAN,
        MAN_HEALTH_CHECK = HEALTH_CHK_MAN,
        MAN_STORAGE_SYSTEM = SYSTEM_MAN,
        STRG_SYSTEM = SYSTEM_MAN,
        MAN_STORAGE = SYSTEM_MAN,
        MAN_REMOTE_STORAGE = REMOTE_MAN,
        STRG_CLIENT = CLIENT_MAN,
        STORAGE_CLIENT = CLIENT_MAN,
        MAN_CMA_NETWORK = SYSTEM_MAN,  // 024's sink toward 021 StrgClientMan, whose input carries MAN_TYPE.SYSTEM
        MAN_STREAMING = SYSTEM_MAN,  // requestor of client streams in 024 (021 StrgClientMan, type SYSTEM)
        MAN_DEVICE = MEDIA_MAN,
        TCP_MAN = MEDIA_MAN,  // 024 MediaAgent closes main streams at the device (media) manager
        RTP_MAN = MEDIA_MAN,  // 024 MediaAgent closes low-rate/audio streams at the device (media) manager
        REC_MAN = RECORD_MAN,
        MAN_RECORD = RECORD_MAN,
        MAN_VIDEOREC = RECORD_MAN,
        MAN_CONTROL_SYSTEM = RECORD_MAN,  // 024 sends recording requests (manual record, disk allocation) to the record manager under this name
        MAN_MAIN_SERVICE = DB_MAN,  // 024's input toward the DB manager (023 fetches it as DB_MAN)
        NTP_CLIENT = NTP_CLIENT_MAN,
        MAN_NTPCLIENT = NTP_CLIENT_MAN,
        MAN_BACKUP = NTP_CLIENT_MAN,  // 024 sends the NTP client settings to this input (023 fetches it as NTP_CLIENT)
        MAN_RTSP = RTSP_MAN,
        MAN_TYPE_RTSP = RTSP_MAN,
        /// <summary>
        /// RTSP_SERVER resolves to SYSTEM_MAN (1), not RTSP_MAN (12), so a test for RTSP_MAN or
        /// MAN_RTSP does not match a value stored as RTSP_SERVER.
        /// </summary>
        RTSP_SERVER = SYSTEM_MAN,  // 023 asks 038 for its input under this name; 038 offers it toward MAN_SYS
        // Members the parts use that had no counterpart above.
        CFG_MAN = 13,
        /// <summary>
        /// CFG_MAN (13) and WAS_MAN (14) continue the numbering after RTSP_MAN (12), so a further
        /// manager needs 15 or higher to stay distinct from every existing code.
        /// </summary>
        WAS_MAN = 14,
    }

    /// <summary>
    /// Object categories are numbered 1 to 7 with NONE as 0. They are plain codes, not bits:
    /// IP_SERVER (6) equals UNIT | EVENT (4 | 2), so a value must be compared with == and never
    /// tested with a mask.
    /// </summary>
    public enum BASE_OBJ_TYPE
    {
        REQUEST = 1,
        EVENT = 2,
        MEDIA = 3,
        UNIT = 4,
        CONTROL = 5,
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        BASE_UNIT = UNIT,
        REQ_RES = REQUEST,
        // Members the parts use that had no counterpart above.
        IP_SERVER = 6,
        STORAGE_MNGR = 7,
    }

    /// <summary>
    /// No member has value 2, so (DEVICE_PROTOCOL_TYPE)2 is an unnamed value that Enum.IsDefined
    /// reports as undefined. TCP is 0, which makes it what default(DEVICE_PROTOCOL_TYPE) or any
    /// unassigned field holds.
    /// </summary>
    public enum DEVICE_PROTOCOL_TYPE
    {
        TCP = 0,
        UDP = 1,
        HTTP = 3
    }

    /// <summary>
    /// NONE is 0, STATIC is 1 and the four DDNS variants take 2 to 5, so any DDNS address falls in
    /// the range 2 through 5.
    /// </summary>
    public enum ADDRESS_TYPE
    {
        STATIC = 1,
        PUBLIC_DDNS = 2,
        SAMSUNG_DDNS = 3,
        S1_DDNS = 4,
        IPOLIS_DDNS = 5,
        NONE = 0
    }

    /// <summary>
    /// Event codes form one sequence, not a bit mask: 1 to 78 in the first block and 79 to 205
    /// appended below. No distinct member reuses a number, so a new event needs 206 or above.
    /// </summary>
    public enum EVENT_TYPE
    {
        MOTION_DETECT = 1,
        VIDEO_LOSS = 2,
        ALARM = 3,
        ALARM_IN = 4,
        ALARM_OUT = 5,
        CODEC_CHANGE = 6,
        VIDEO_LOSS_END = 7,
        SYSTEM_LOG = 8,
        ADD_OBJECT = 9,
        DELETE_OBJECT = 10,
        UPDATE_OBJECT = 11,
        MEDIA_ON = 12,
        MEDIA_OFF = 13,
        MEDIA_CLOSE = 14,
        MEDIA_PLAY = 15,
        MEDIA_PAUSE = 16,
        STORAGE_CONNECT = 17,
        STORAGE_DISCONNECT = 18,
        STORAGE_AUTOSCAN = 19,
        STORAGE_LOG = 20,
        STORAGE_LEAVE = 21,
        DEVICE_CONNECT = 22,
        DEVICE_DISCONNECT = 23,
        DEVICE_AUTOSCAN = 24,
        DEVICE_IPINSTALL = 25,
        DEVICE_LOG = 26,
        CAMERA_ON = 27,
        CAMERA_OFF = 28,
        SERVICE_START = 29,
        SERVICE_STOP = 30,
        SERVICE_RESTART = 31,
        SERVICE_FAIL = 32,
        SERVICE_SHUTDOWN = 33,
        RECORD_START = 34,
        RECORD_STOP = 35,
        RECORD_FAIL = 36,
        BACKUP_START = 37,
        BACKUP_STOP = 38,
        BACKUP_FAIL = 39,
        DISK_FULL = 40,
        DISK_ERASE = 41,
        DISK_FAIL = 42,
        DISK_RECOVER = 43,
        DISK_CHANGED = 44,
        DISK_SPACE_INSUFFICIENT = 45,
        TIME_CHANGED = 46,
        POWER_FAIL = 47,
        LOG = 48,
        LICENSE_INVALID = 49,
        LICENSE_VALID = 50,
        MEDIA_INFO = 51,
        IV_DETECT = 52,
        IV_RULE_INFO = 53,
        PTZ_AREA_ZOOM = 54,
        CODEC_RECONNECT = 55,
		CLIENTMAN_LISTEN_RESTART = 56,
		PANORAMA_CREATED = 57,
        SYSTEM_RESTART = 58,
        NTP_SERVER = 59,
        RET_ABS_SETUP_AUTH = 60,
        AUTH_CHANGED_CAMERA = 61,
		MEDIA_ACCESS_ERROR = 62,
		TRACKING_OCCUR = 63,
		TRACKING_START = 64,
		TRACKING_END = 65,
		FACE_DETECTION_OCCUR = 66,
		FACE_DETECTION_START = 67,
		FACE_DETECTION_END = 68,
		AUDIO_CODEC_CHANGED = 69,
		LOGIN_USER_DELETED = 70,
		HTTP_PORT_CHANGED = 71,
        EXTERNAL_STORAGE_DISCONNECTED = 72,
        EXTERNAL_STORAGE_FAILED = 73,
        AUDIO_DETECT = 74,
        DISCONNECT_VIDEOLOSS = 75,
        ISCSI_DISK_REMOVED = 76,
        ISCSI_DISK_ADDED = 77,
        DISK_FULL_MANUAL = 78,
        /// <summary>
        /// NONE is 0, so a zeroed or unassigned event field reads as NONE rather than as any real
        /// event.
        /// </summary>
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        CASE_CODEC_RECONNECT = CODEC_RECONNECT,
        /// <summary>
        /// CONNECTED and CONNECT_DEVICE equal DEVICE_CONNECT (22), while EVT_DEVICE_CONNECTED is
        /// 79. Likewise EVT_UPDATE_DEVICE_DEL is DELETE_OBJECT (10), not UPDATE_OBJECT (11), and
        /// DEVICE_MD_CHANGED is MOTION_DETECT (1). A handler for the base member therefore also
        /// catches each of these names.
        /// </summary>
        CONNECTED = DEVICE_CONNECT,
        CONNECT_DEVICE = DEVICE_CONNECT,
        CONNECT_STORAGE = STORAGE_CONNECT,
        DEVICE_UPDATE = UPDATE_OBJECT,
        DISCONNECTED = DEVICE_DISCONNECT,
        DISCONNECT_DEVICE = DEVICE_DISCONNECT,
        DISCONNECT_STORAGE = STORAGE_DISCONNECT,
        EVENT_TYPE_ALARM_IN = ALARM_IN,
        EVENT_TYPE_MOTION_DECT = MOTION_DETECT,
        EVENT_TYPE_VIDEO_LOSS = VIDEO_LOSS,
        EVENT_UNIT_UPDATED = UPDATE_OBJECT,
        EVT_ALARMIN = ALARM_IN,
        EVT_DELETED = DELETE_OBJECT,
        EVT_DEVICE_ADDED = ADD_OBJECT,
        EVT_DEVICE_DELETED = DELETE_OBJECT,
        EVT_SERVICE_RESTART = SERVICE_RESTART,
        EVT_SERVICE_START = SERVICE_START,
        EVT_SERVICE_STOP = SERVICE_STOP,
        EVT_STORAGE_LEAVE = STORAGE_LEAVE,
        EVT_UPDATE_DEVICE = UPDATE_OBJECT,
        EVT_UPDATE_DEVICE_DEL = DELETE_OBJECT,
        OBJECT_UPDATE = UPDATE_OBJECT,
        DEVICE_MD_CHANGED = MOTION_DETECT,
        // Members the parts use that had no counterpart above.
        EVT_DEVICE_CONNECTED = 79,  // not DEVICE_CONNECT: 024 lists both as separate cases
        /// <summary>
        /// EVT_DEVICE_DISCONNECTED (80) is likewise separate from DEVICE_DISCONNECT (23), which
        /// DISCONNECTED and DISCONNECT_DEVICE share.
        /// </summary>
        EVT_DEVICE_DISCONNECTED = 80,
        BACKUP_MANUAL_RESPONSE = 81,
        BACKUP_PROGRESS_END = 82,
        BACKUP_PROGRESS_START = 83,
        CAMERA_RECORD_DISK = 84,
        CAMERA_RECORD_EVENT = 85,
        CAMERA_RECORD_SCHEDULE_END = 86,
        CAMERA_RECORD_SCHEDULE_START = 87,
        CHANGED = 88,
        COMP_SYNCHRONIZING = 89,
        DEBUG_INFO = 90,
        DEVICE_DISCOVERY = 91,
        DEVICE_LICENSE_CHANGED = 92,
        DEVICE_LICENSE_EXPIRED = 93,
        DEVICE_MONITORING = 94,
        DEVICE_OVERLOADED = 95,
        DEVICE_RECONNECTING = 96,
        DEVICE_UNDER_NORMAL = 97,
        DEVICE_UNDISCOVERY = 98,
        DISK_ISCSI_RECOVERED = 99,
        DISK_REMOVE_RECOVERED = 100,
        EVENT_DEVICE_CONNECT_FAIL = 101,
        EVENT_SNMP_DISKINSERTED = 102,
        EVENT_SNMP_DISKREMOVED = 103,
        EVENT_TYPE_AID = 104,
        EVENT_TYPE_ALARM_RELEASE = 105,
        EVENT_TYPE_ANPR = 106,
        EVENT_TYPE_SENSOR_TEMPERATURE = 107,
        EVENT_TYPE_SENSOR_VFD = 108,
        EVT_ALARM_IN_CONNECTION_CHANGED = 109,
        EVT_BACKUP_SCHEDULE_CHANGED = 110,
        EVT_CAMERA_AUDIO_OFF = 111,
        EVT_CAMERA_AUDIO_ON = 112,
        EVT_CAMERA_AUDIO_REC_OFF = 113,
        EVT_CAMERA_AUDIO_REC_ON = 114,
        EVT_CAMERA_BASIC_INFO_CHANGED = 115,
        EVT_CAMERA_CONNECTION_INFO_CHANGED = 116,
        EVT_CAMERA_COVERT_OFF = 117,
        EVT_CAMERA_COVERT_ON = 118,
        EVT_CAMERA_DDNS_CHANGED = 119,
        EVT_CAMERA_IVS_INFO_CHANGED = 120,
        EVT_CAMERA_NETWORK_INFO_CHANGED = 121,
        EVT_CAMERA_OP_MODE_CHANGED = 122,
        EVT_CAMERA_PTZ_STATUS_CHANGED = 123,
        EVT_CAMERA_RECORDING_INFO_CHANGED = 124,
        EVT_CAMERA_RECORD_SCHEDULE_UID_CHANGED = 125,
        EVT_CAMERA_RELAY_OUT_INFO_CHANGED = 126,
        EVT_CAMERA_SENSOR_MODE_CHANGED = 127,
        EVT_CAMERA_TALK_INFO_CHANGED = 128,
        EVT_CAMERA_VIDEOINFO = 129,
        EVT_CAMERA_VIDEO_OFF = 130,
        EVT_CAMERA_VIDEO_ON = 131,
        EVT_CHANGE_CAMERA_STATUS = 132,
        EVT_CHANGE_MANUALREC_STATUS = 133,
        EVT_CHANGE_MEDIA_STATUS = 134,
        EVT_CORE_UPGRADE = 135,
        EVT_DEVICE_PERFORMANCE = 136,
        EVT_DEVICE_RECVEVENT_CHANGED = 137,
        EVT_DEVICE_REGISTRATION_CHANGED = 138,
        EVT_DEVICE_UI_CHANGED = 139,
        EVT_EMAIL_CAMERA_CHANGED = 140,
        EVT_EMAIL_CC_CHANGED = 141,
        EVT_EMAIL_GENERAL_CHANGED = 142,
        EVT_EMAIL_RECEIVER_CHANGED = 143,
        EVT_HEARTBEAT_ONLY = 144,
        EVT_HOLIDAY_CHANGED = 145,
        EVT_LOAD = 146,
        EVT_MASTER_EVENT_SOUND_CHANGED = 147,
        EVT_MASTER_NTP_CMD = 148,
        EVT_MASTER_SCHEDULED_RESTART = 149,
        EVT_MASTER_SCHEDULED_RESTART_OPTION = 150,
        EVT_MASTER_SYSTEM_SETTING_CHANGED = 151,
        EVT_MAX_ALARM_IN = 152,
        EVT_MAX_CAMERA = 153,
        EVT_MAX_DEVICE = 154,
        EVT_MAX_HOLIDAY = 155,
        EVT_MAX_SCHEDULE = 156,
        EVT_MAX_SCHEDULE_REMOTE_BACKUP = 157,
        EVT_MAX_STORAGE = 158,
        EVT_MAX_USER_GROUP = 159,
        EVT_MAX_VIDEO = 160,
        EVT_NET_PERFORMANCE = 161,
        EVT_NET_TRAFFIC = 162,
        EVT_PROXY_CLOSED = 163,
        EVT_SAVE_LOG_CHANGED = 164,
        EVT_SAVE_STORAGECONFIG_FAIL = 165,
        EVT_SCHEDULE_LINE_ADDED = 166,
        EVT_SCHEDULE_LINE_CHANGED = 167,
        EVT_SCHEDULE_LINE_DELETED = 168,
        EVT_SCHEDULE_NAME_CHANGED = 169,
        EVT_SCHEDULE_RELATION_CHANGED = 170,
        EVT_STORAGE_NETWORK_CHANGED = 171,
        EVT_STORAGE_PERFORMANCE = 172,
        EVT_STORAGE_RECORDING_CHANGED = 173,
        EVT_STORAGE_REMOTE_CLOSE_LOCALEVENT = 174,
        EVT_SYSTEM_PERFORMANCE = 175,
        EVT_UNLOAD = 176,
        EVT_UPDATE_NETWORK = 177,
        EVT_UPDATE_STORAGECONFIG = 178,
        EVT_USER_CAMERA_CHANGED = 179,
        EVT_USER_GROUP_CHANGED = 180,
        EVT_USER_GROUP_PERMISSION_CHANGED = 181,
        EVT_VIDEO_AUDIO_INFO_CHANGED = 182,
        EVT_VIDEO_OTHER_INFO_CHANGED = 183,
        EVT_VIDEO_PTZ_INFO_CHANGED = 184,
        EVT_VIDEO_VIDEO_INFO_CHANGED = 185,
        EV_UNIT_STATUS_CHANGED = 186,
        FAILOVER_MASTER = 187,
        PROGRAM_EXIT = 188,
        PROGRAM_START = 189,
        RECORD_BACKUP_START = 190,
        RECORD_ERROR_INFO = 191,
        RECORD_EVENTSEARCH_START = 192,
        RECORD_REQUEST_BACKUP = 193,
        RECORD_REQUEST_START = 194,
        RECORD_REQUEST_STOP = 195,
        RECORD_THUMBNAILSEARCH_START = 196,
        RECORD_TIMESEARCH_START = 197,
        RECORD_TIMESEARCH_STOP = 198,
        SCREEN_CAPTURE_IMAGE = 199,
        SCREEN_CAPTURE_PRINT = 200,
        STORAGE_DISK_ALLOC = 201,
        STORAGE_DRIVE_ADDED = 202,
        STORAGE_DRIVE_REMOVED = 203,
        SYNCHRONIZING = 204,
        UPDATING = 205,
    }

    /// <summary>
    /// Language codes run 1 to 15 with NONE as 0. The values are ordinals only, so converting to or
    /// from any other language identifier needs an explicit per-member mapping.
    /// </summary>
    public enum LANGUAGE_TYPE
    {
        KOR = 1,
        ENG = 2,
        CHA = 3,
        CZ = 4,
        DAN = 5,
        FR = 6,
        GET = 7,
        ITA = 8,
        JAP = 9,
        NL = 10,
        POL = 11,
        RUS = 12,
        SPA = 13,
        TUR = 14,
        BRA = 15,
        NONE = 0
    }

    /// <summary>
    /// Object kinds run 1 to 19 without gaps, with NONE as 0. An int above 19 casts to an unnamed
    /// OBJECT_TYPE that Enum.IsDefined reports as undefined.
    /// </summary>
    public enum OBJECT_TYPE
    {
        STORAGE_SERVER = 1,
        DEVICE = 2,
        CAMERA = 3,
        CAMERA_VIDEO_INFO = 4,
        ALARM_IN = 5,
        SCHEDULE = 6,
        HOLIDAY = 7,
        EMAIL = 8,
        BACKUP_SCHEDULE = 9,
        USER = 10,
        EVENT_SOUND_FILE = 11,
        DISK_INFO = 12,
        DEVICE_SCAN = 13,
        DEVICE_IP_INSTALL = 14,
        SYSTEM_INIT = 15,
        SYSTEM_LOG = 16,
        BACKUP_MANUAL = 17,
        CFG_EXPORT = 18,
        CFG_IMPORT = 19,
        NONE = 0
    }

    public enum CLIENT_TYPE
    {
        NIV = 1,
        TOOL = 2,
        WEB_SETUP = 3,
        WEB_VIEWER = 4,
        UNAUTHORIZED = 5,
        MOBILE_VIEWER = 6,
        NONE = 0,
        // Members the parts use that had no counterpart above.
        CONTROL_CLIENT_TYPE = 7,
        /// <summary>
        /// The client kinds from 7 to 13 extend UNAUTHORIZED (5) and MOBILE_VIEWER (6) without
        /// reusing any number, so each kind stays distinct when stored as an int.
        /// </summary>
        ADMIN_CLIENT_TYPE = 8,
        MONITORING_CLIENT_TYPE = 9,
        PLAYBACK_CLIENT_TYPE = 10,
        EMAPMGR_CLIENT_TYPE = 11,
        CAM_SETTING_CLIENT_TYPE = 12,
        ABS_SETTING_CLIENT_TYPE = 13,
    }

    /// <summary>
    /// Login modes 1 to 5 plus NONE, with later modes appended from 6 to 14. RTSP shares 14 with
    /// EXT_SDK, so once converted to a number an RTSP login and an EXT_SDK login cannot be told
    /// apart.
    /// </summary>
    public enum LOGIN_MODE
    {
        BRIBENEX = 1,
        NIW_SETUP = 2,
        WEB_SETUP = 3,
        WEB_VIEWER = 4,
        MOBILE = 5,
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        LOGIN_MODE_0 = NONE,
        CLIENT = BRIBENEX,
        SETUP_TOOL = NIW_SETUP,
        // Members the parts use that had no counterpart above.
        LOGIN_MODE_1 = 6,
        /// <summary>
        /// The LOGIN_MODE_n names do not match their numbers. LOGIN_MODE_0 is NONE (0), but
        /// LOGIN_MODE_1 is 6 and LOGIN_MODE_5 is 10, so (LOGIN_MODE)n is not LOGIN_MODE_n for any n
        /// from 1 to 5.
        /// </summary>
        LOGIN_MODE_2 = 7,
        LOGIN_MODE_3 = 8,
        LOGIN_MODE_4 = 9,
        LOGIN_MODE_5 = 10,
        CONTROL = 11,
        MINI_CONTROL = 12,
        CLIENT_TOOL = 13,
        EXT_SDK = 14,
        RTSP = EXT_SDK,  // 038 RTSP logins carry the digest that 024 checks for EXT_SDK
    }

    /// <summary>
    /// Members are declared out of numeric order, with IPOLIS (5) listed second. Enum.GetValues
    /// sorts by value, so it does not follow declaration order and lists 5 twice, once for IPOLIS
    /// and once for EIPOLIS.
    /// </summary>
    public enum DDNS_TYPE
    {
        SAMSUNG = 1,
        IPOLIS = 5,
        DYNDNS = 2,
        NOIP = 3,
        CHANGEIP = 4,
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        EIPOLIS = IPOLIS,
        // Members the parts use that had no counterpart above.
        DDNSFOXY = 6,
        /// <summary>
        /// DDNSFOXY, DYNIP and H323 take 6 to 8 after IPOLIS (5), keeping every provider code
        /// distinct.
        /// </summary>
        DYNIP = 7,
        H323 = 8,
    }

    /// <summary>
    /// Mostly single-bit codes: from VIDEO_LOSS (0x4) to NIW_VIDEO_PROFILE_CHANGED (0x10000000),
    /// each member owns one of bits 2 to 28, while LOG_IN (1) and LOG_OUT (2) hold bits 0 and 1.
    /// Declaration order does not follow bit order; for example, RECORD_FAIL (bit 22) precedes
    /// DEVICE_CONNECT (bit 20).
    /// </summary>
    public enum LOG_TYPE
    {
        MOTION_DETECT = 0x00000008,
        VIDEO_LOSS = 0x00000004,
        ALARM = 0x00000010,
        ALARM_IN = 0x00000020,
        ALARM_OUT = 0x00000040,
        SERVICE_START = 0x00000080,
        SERVICE_STOP = 0x00000100,
        SERVICE_FAIL = 0x00000200,
        SERVICE_SHUTDOWN = 0x00000400,
        DISK_FULL = 0x00000800,
        DISK_FAIL = 0x00001000,
        RECORD_START = 0x00002000,
        RECORD_STOP = 0x00004000,
        BACKUP_START = 0x00008000,
        BACKUP_STOP = 0x00010000,
        TIME_CHANGED = 0x00020000,
        BACKUP_FAIL = 0x00040000,
        SYSTEM_RESET = 0x00080000,
        RECORD_FAIL = 0x00400000,
        DEVICE_DISCONNECT = 0x00200000,
        DEVICE_CONNECT = 0x00100000,
        SCHEDULE_SYS_RESTART = 0x01000000,
        AUDIO_DETECT = 0x02000000,
        IV = 0x00800000,
        DISK_REMOVED = 0x04000000,
        DISK_ADDED = 0x08000000,
        NIW_VIDEO_PROFILE_CHANGED = 0x10000000,
        /// <summary>
        /// TEST_DB is 0x10000000 | 0x1, so it carries both the NIW_VIDEO_PROFILE_CHANGED bit and
        /// the LOG_IN bit. A mask test such as (value &amp; LOG_IN) != 0 is true for TEST_DB, so an
        /// exact type must be tested with ==.
        /// </summary>
        TEST_DB = 0x10000001,
        LOG_IN = 1,
        LOG_OUT = 2,
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        CONNECT_DEVICE = DEVICE_CONNECT,
        LOGIN = LOG_IN,
        LOG_NULL = NONE,
        // Members the parts use that had no counterpart above.
        LOG_MINOR_EVT = 0x20000001,  // bits 0-28 are all taken, so new types are 0x20000000 + n (as TEST_DB is 0x10000000 + 1)
        /// <summary>
        /// The 0x20000000 + n codes overlap lower bits: LOG_USR_CFG (0x20000006) contains the
        /// LOG_OUT (0x2) and VIDEO_LOSS (0x4) bits. These members can only be matched by equality,
        /// never combined with | or checked with &amp;. A new one takes the next unused n, which is
        /// 0x20000028.
        /// </summary>
        LOG_INPUT_EVT = 0x20000002,
        LOG_ROOT_CFG = 0x20000003,
        LOG_ROOT_SYS = 0x20000004,
        LOG_ROOT_HW = 0x20000005,
        LOG_USR_CFG = 0x20000006,
        LOG_USR_ERR = 0x20000007,
        LOG_USR_SRCH = 0x20000008,
        LOG_USR_EXP = 0x20000009,
        LOG_USR_ALARM = 0x2000000A,
        LOG_USR_LOGIN = 0x2000000B,
        LOG_USR_SYS = 0x2000000C,
        LOG_USR_STORAGE = 0x2000000D,
        LOG_USR_PLGIN = 0x2000000E,
        LOG_CON_SRV = 0x2000000F,
        LOG_CON_CTN = 0x20000010,
        LOG_CON_VC = 0x20000011,
        LOG_CON_MEDIA = 0x20000012,
        LOG_CON_IPFTR = 0x20000013,
        LOG_CON_RECON = 0x20000014,
        LOG_CON_PARSE = 0x20000015,
        LOG_MOTN_CHG = 0x20000016,
        LOG_INTR_DGT = 0x20000017,
        DISK_RECOVERY_COMPLETELY = 0x20000018,
        MASTER_FAILOVER = 0x20000019,
        PLAYBACK_START = 0x2000001A,
        PLAYBACK_STOP = 0x2000001B,
        PROGRAM_EXIT = 0x2000001C,
        PROGRAM_START = 0x2000001D,
        RECORD_AUTO_BACKUP_START = 0x2000001E,
        RECORD_BACKUP_START = 0x2000001F,
        RECORD_REQUEST_START = 0x20000020,
        RECORD_REQUEST_STOP = 0x20000021,
        RECORD_SCHEDULE_START = 0x20000022,
        RECORD_SCHEDULE_STOP = 0x20000023,
        RECOVER_VIDEO_LOSS_ALLOCATED_DRIVE = 0x20000024,
        SCREEN_IMAGE_CAPTURE = 0x20000025,
        SCREEN_SNAPSHOT = 0x20000026,
        VIDEO_LOSS_ALLOCATED_DRIVE = 0x20000027,
    }

    /// <summary>
    /// Filter bits combine with |; for example, MOTION | ALARM is 0x0C. SYSTEM through AUDIO fill
    /// bits 0 to 10, with IV at bit 8 declared after RECORD at bit 9, and the aliases below reuse
    /// those same bits.
    /// </summary>
    public enum LOG_FILTER_TYPE
    {
        SYSTEM = 0x00000001,
        NETWORK = 0x00000002,
        MOTION = 0x00000004,
        ALARM = 0x00000008,
        VIDEO_LOSS = 0x00000010,
        BACKUP = 0x00000020,
        SETUP = 0x00000040,
        USER = 0x00000080,
        RECORD = 0x00000200,
        IV = 0x00000100,
		AUDIO = 0x00000400,
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        SYSTM_EVT = SYSTEM,
        CONN_EVT = NETWORK,
        MOTN_EVT = MOTION,
        INPUT_EVT = ALARM,
        USE_LOG = USER,
        // Members the parts use that had no counterpart above.
        MINOR_EVT = 0x1 << 11,
        /// <summary>
        /// MINOR_EVT, DEV_LOG and ROOT_LOG take bits 11, 12 and 13, the next free bits after AUDIO
        /// (bit 10).
        /// </summary>
        DEV_LOG = 0x1 << 12,
        ROOT_LOG = 0x1 << 13,
        /// <summary>
        /// ALL is 0x3FFF, bits 0 to 13, which equals the OR of every filter from SYSTEM (bit 0) to
        /// ROOT_LOG (bit 13). A filter added at bit 14 would fall outside ALL unless ALL is widened
        /// to 0x7FFF.
        /// </summary>
        ALL = 0x3FFF,
    }

    /// <summary>
    /// Six zones plus NONE as 0. The values are ordinals, not hour offsets (EST is 1, PST is 4), so
    /// no offset can be computed from them.
    /// </summary>
    public enum TIME_ZONE_TYPE
    {
        EST = 1,
        CST = 2,
        MST = 3,
        PST = 4,
        AST = 5,
        HST = 6,
        NONE = 0
    }

    public enum DATE_FORMAT_TYPE
    {
        YYYYMMDD = 1,
        MMDDYYYY = 2,
        DDMMYYYY = 3,
        NONE = 0
    }

    public enum DATE_DELEMETER_TYPE
    {
        SLASH = 1,
        DOT = 2,
        HYPHEN = 3,
        NONE = 0
    }

    /// <summary>
    /// No member is 0, so default(NTP_SET_MODE) or a zeroed field is an unnamed value that matches
    /// neither ADDRESS nor MANUAL. NTP_SET_MODE_LOCAL takes 3, after MANUAL (2).
    /// </summary>
    public enum NTP_SET_MODE
    {
        ADDRESS = 1,
        MANUAL = 2,
        // Other spellings the parts use for the members above (same values).
        TIME_SERVER_AUTO = ADDRESS,
        TIME_SERVER_MANUAL = MANUAL,
        // Members the parts use that had no counterpart above.
        NTP_SET_MODE_LOCAL = 3,
    }

    /// <summary>
    /// STOP is 0, so an NTP_SERVER_STATUS that was never assigned reads as STOP.
    /// </summary>
    public enum NTP_SERVER_STATUS
    {
        STOP = 0,
        START = 1,
    }

    /// <summary>
    /// MON is 1 through SUN 7, unlike System.DayOfWeek, where Sunday is 0 and Monday 1. Casting
    /// DayOfWeek.Monday gives MON, but DayOfWeek.Sunday gives NONE (0), so Sunday needs its own
    /// mapping to 7.
    /// </summary>
    public enum DAY_WEEK_TYPE
    {
        MON = 1,
        TUE = 2,
        WED = 3,
        THU = 4,
        FRI = 5,
        SAT = 6,
        SUN = 7,
        NONE = 0
    }

    public enum HOLIDAY_CYCLE_TYPE
    {
        DAY = 1,
        WEEK = 2,
        MONTH = 3,
        YEAR = 4,
        NONE = 0
    }

    public enum HOLIDAY_RANGE_TYPE
    {
        UNLIMITED = 1,
        COUNT = 2,
        END = 3,
        NONE = 0
    }

    public enum MEDIA_TYPE
    {
        VIDEO = 1,
        AUDIO = 2,
        BACKUP_END = 3,
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        MEDIA_TYPE_VIDEO = VIDEO,
        MEDIA_TYPE_AUDIO = AUDIO,
    }

    /// <summary>
    /// WVNP is 0, so it is also the value of any unassigned NIW_PROTOCOL_TYPE; no NONE member marks
    /// an unset protocol.
    /// </summary>
    public enum NIW_PROTOCOL_TYPE
    {
        WVNP = 0,
        WXML = 1,
        // Other spellings the parts use for the members above (same values).
        PTCL_XML = WXML,
        // Members the parts use that had no counterpart above.
        DXSLIM = 2,
        /// <summary>
        /// The appended members continue as plain codes from 2 to 5 after WXML (1), so they cannot
        /// be combined in one field. For example, NIW_PROTOCOL_IPv4 | DXSLIM is 4 | 2 = 6, which
        /// has no name.
        /// </summary>
        CAMSET = 3,
        NIW_PROTOCOL_IPv4 = 4,
        NIW_PROTOCOL_IPv6 = 5,
    }

    /// <summary>
    /// Transport codes run 1 to 6 and are not bits. CLIENT_PTCL_UDP_MULTICAST, PTCL_MULTICAST and
    /// UDP_MULTICAST are all 3 and compare equal, and NONE (0) is what an unassigned field holds.
    /// </summary>
    public enum CLIENT_PROTOCOL_TYPE
    {
        TCP = 1,
        UDP_UNICAST = 2,
        UDP_MULTICAST = 3,
        UDP_MOBILE = 4,
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        CLIENT_PTCL_TCP = TCP,
        CLIENT_PTCL_UDP_MULTICAST = UDP_MULTICAST,
        PTCL_MULTICAST = UDP_MULTICAST,
        // Members the parts use that had no counterpart above.
        PROTOCOL_RTSP = 5,
        CLIENT_PROTOCOL_DRCABLE = 6,
	}

	/// <summary>
	/// BY_CLIENT and BY_MYSELF are 1 and 2, so a zeroed close reason reads as NONE.
	/// </summary>
	public enum MEDIA_CLOSE_TYPE
	{
		BY_CLIENT = 1,
		BY_MYSELF = 2,
		NONE = 0
	}

	/// <summary>
	/// Values 56, 14 and 2 are neither sequential nor zero-based, and no member is 0.
	/// default(TRACK_BLOCK) therefore has no name, and iteration must use Enum.GetValues rather
	/// than a numeric range.
	/// </summary>
	public enum TRACK_BLOCK
	{
		BLOCK_1X1 = 56,
		BLOCK_4X4 = 14,
		MOUSE = 2
	}

    /// <summary>
    /// JPEG through H264 use 0x1 to 0x7, and the audio codecs start at 0x1001, so (value &amp;
    /// 0x1000) != 0 separates the audio members; for example, G711_PENTA is 0x1003 and H264 is 0x7.
    /// The values are codes, not bits. CODEC_AUDIO_DVI4_HISILICON continues the audio block at
    /// 0x100A, leaving 0x100B as the next free audio code.
    /// </summary>
    public enum CODEC_TYPE
    {
        JPEG = 0x00000001,
        MJPEG = 0x00000002,
        MPEG = 0x00000003,
        MPEG_ASP = 0x00000004,
        MPEG_PENTA = 0x00000005,
        MPEG_SOLO = 0x00000006,
        H264 = 0x00000007,
        PCM = 0x00001001,
        ADPCM = 0x00001002,
        G711_PENTA = 0x00001003,
        G711_IPCAM = 0x00001004,
        G723_SOLO = 0x00001005,
        G726_4XXX = 0x00001006,
        G726_504X = 0x00001007,
        ADPCM_IMA = 0x00001008,
        G726_VER = 0x00001009,
        /// <summary>
        /// NONE is 0 and CODEC_UNKNOWN is the same value, so an unset codec field reads as either
        /// name.
        /// </summary>
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        CODEC_UNKNOWN = NONE,
        CODEC_AUDIO_PCM = PCM,
        CODEC_AUDIO_IMA_ADPCM = ADPCM_IMA,
        CODEC_AUDIO_G711_PENTA = G711_PENTA,
        CODEC_AUDIO_G711_IPCAM = G711_IPCAM,
        CODEC_AUDIO_G723_SOLO = G723_SOLO,
        CODEC_AUDIO_G726_4XXX = G726_4XXX,
        CODEC_AUDIO_G726_504X = G726_504X,
        CODEC_AUDIO_G726_VER = G726_VER,
        // Members the parts use that had no counterpart above.
        CODEC_AUDIO_DVI4_HISILICON = 0x100A,
    }

    /// <summary>
    /// I_FRAME is 1, so a zeroed FRAME_TYPE is NONE rather than an I-frame. I, FRAME_TYPE_I and
    /// I_FRAME all compare equal.
    /// </summary>
    public enum FRAME_TYPE
    {
        I_FRAME = 1,
        P_FRAME = 2,
        B_FRAME = 3,
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        FRAME_TYPE_I = I_FRAME,
        I = I_FRAME,
        FRAME_TYPE_P = P_FRAME,
    }

    /// <summary>
    /// Numbering diverges from CAMERA_RESOLUTION after D1: here XGA is 6 and SXGA is 7, while there
    /// SXGA is 6 and there is no XGA. A direct cast of CAMERA_RESOLUTION.SXGA therefore yields XGA,
    /// so conversion must go member by member.
    /// </summary>
    public enum RESOLUTION_TYPE
    {
        QCIF = 1,
        CIF = 2,
        HALF_D1 = 3,
        VGA = 4,
        D1 = 5,
        XGA = 6,
        SXGA = 7,
        UXGA = 8,
        QXGA = 9,
        QVGA = 10,
        HALF_VGA = 11,
        Horizon = 12,
        Vertical = 13,
        NONE = 0
    }

    /// <summary>
    /// BW_128K to BW_UNLIMITED rise with rate from 1 to 13, but the appended BANDWIDTH_LINE5M to
    /// BANDWIDTH_LINE80M take 14 to 18. Numeric order then no longer follows rate: BANDWIDTH_LINE5M
    /// (14) is larger than BW_1000M (12) and BW_UNLIMITED (13).
    /// </summary>
    public enum BANDWIDTH_TYPE
    {
        BW_128K = 1,
        BW_256K = 2,
        BW_512K = 3,
        BW_1M = 4,
        BW_2M = 5,
        BW_4M = 6,
        BW_8M = 7,
        BW_16M = 8,
        BW_32M = 9,
        BW_64M = 10,
        BW_100M = 11,
        BW_1000M = 12,
        BW_UNLIMITED = 13,
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        BANDWIDTH_LINE128K = BW_128K,
        BANDWIDTH_LINE256K = BW_256K,
        BANDWIDTH_LINE512K = BW_512K,
        BANDWIDTH_LINE1M = BW_1M,
        BANDWIDTH_LINE2M = BW_2M,
        BANDWIDTH_LINE100M = BW_100M,
        BANDWIDTH_LINE1G = BW_1000M,
        BANDWIDTH_DIRECT = BW_UNLIMITED,
        // Members the parts use that had no counterpart above.
        BANDWIDTH_LINE5M = 14,
        BANDWIDTH_LINE10M = 15,
        BANDWIDTH_LINE18M = 16,
        BANDWIDTH_LINE40M = 17,
        BANDWIDTH_LINE80M = 18,
    }

    public enum BITRATE_CONTROL_TYPE
    {
        VBR = 1,
        CBR = 2,
        NONE = 0
    }

    /// <summary>
    /// BR_64K (1) to BR_UNLIMITED (19) rise with rate, so within this enum a larger value means a
    /// higher rate. It shares no numbering with BANDWIDTH_TYPE; for example, BR_1M is 5 while BW_1M
    /// is 4.
    /// </summary>
    public enum BITRATE_TYPE
    {
        BR_64K = 1,
        BR_128K = 2,
        BR_256K = 3,
        BR_512K = 4,
        BR_1M = 5,
        BR_2M = 6,
        BR_4M = 7,
        BR_6M = 8,
        BR_8M = 9,
        BR_10M = 10,
        BR_12M = 11,
        BR_16M = 12,
        BR_24M = 13,
        BR_32M = 14,
        BR_48M = 15,
        BR_64M = 16,
        BR_96M = 17,
        BR_128M = 18,
        BR_UNLIMITED = 19,
        NONE = 0
    }

    /// <summary>
    /// Values 0 to 6 follow the order of System.IO.DriveType (Unknown, NoRootDirectory, Removable,
    /// Fixed, Network, CDRom, Ram). Casting DriveType.Fixed therefore gives LOCAL_DISK (3), not
    /// FIXED (7), which lies outside that range along with CAPTURE_DRIVE (8).
    /// </summary>
    public enum DRIVE_TYPE
    {
        UNKNOWN = 0,
        NO_ROOT_DIRECTORY = 1,
        REMOVABLE_DISK = 2,
        LOCAL_DISK = 3,
        NETWORK_DRIVE = 4,
        COMPACT_DISC = 5,
        RAM_DISK = 6,
        FIXED = 7,
        // Other spellings the parts use for the members above (same values).
        LOCAL = LOCAL_DISK,
        DRIVE_LOCAL = LOCAL_DISK,
        REMOVABLE = REMOVABLE_DISK,
        REMOTE = NETWORK_DRIVE,
        // Members the parts use that had no counterpart above.
        CAPTURE_DRIVE = 8,
    }

    public enum DRIVE_INDEX
    {
        NONE = 0,
        A = 0x00000001,
        B = 0x00000002,
        C = 0x00000004,
        D = 0x00000008,
        E = 0x00000010,
        F = 0x00000020,
        G = 0x00000040,
        H = 0x00000080,
        J = 0x00000200,
        I = 0x00000100,
        K = 0x00000400,
        L = 0x00000800,
        M = 0x00001000,
        N = 0x00002000,
        O = 0x00004000,
        P = 0x00008000,
        Q = 0x00010000,
        R = 0x00020000,
        S = 0x00040000,
        T = 0x00080000,
        U = 0x00100000,
        V = 0x00200000,
        W = 0x00400000,
        X = 0x00800000,
        Y = 0x01000000,
        Z = 0x02000000,
        // Other spellings the parts use for the members above (same values).
        DRIVE_INDEX_NONE = NONE,
        // Members the parts use that had no counterpart above.
        INTERNAL = 0x1 << 26,
        HDD0 = 0x1 << 27,
        USB = 0x1 << 28,
        DRIVE_INDEX_UNDEFINED = 0x1 << 29,
    }

    /// <summary>
    /// FORMATTED is 1 and the zero member is DISK_FORAMT_NONE, so an unset status reads as neither
    /// formatted nor unformatted. DONE, FORMATED and FORMAT_COMPLETE are all 1.
    /// </summary>
    public enum FORMAT_STATUS
    {
        FORMATTED = 1,
        UNFORMATTED = 2,
        FORMATTING = 3,
        DISK_FORAMT_NONE = 0,
        // Other spellings the parts use for the members above (same values).
        DONE = FORMATTED,
        FORMATED = FORMATTED,
        FORMAT_COMPLETE = FORMATTED,
    }

    /// <summary>
    /// Disk states run 1 to 6 with DISK_STATUS_NONE as 0, and the aliases collapse onto three
    /// values. DISK_STATUS_USING and DISK_STS_RECORDING are ALLOCATE (1), DISK_STS_MOUNT is RELEASE
    /// (2), and DISK_STATUS_RESERVED, DISK_NORMAL and E_READY are FREE (3), so a check for FREE
    /// matches each of those names.
    /// </summary>
    public enum DISK_STATUS
    {
        ALLOCATE = 1,
        RELEASE = 2,
        FREE = 3,
        SYSTEM = 4,
        DISK_STATUS_NONE = 0,
        // Other spellings the parts use for the members above (same values).
        DISK_STATUS_USING = ALLOCATE,
        DISK_STS_RECORDING = ALLOCATE,
        DISK_STS_MOUNT = RELEASE,
        DISK_STATUS_RESERVED = FREE,
        DISK_NORMAL = FREE,
        E_READY = FREE,
        // Members the parts use that had no counterpart above.
        DISABLE = 5,
        /// <summary>
        /// DIABLE and DISABLE both hold 5 and compare equal; REMOVED (6) is the next free code.
        /// </summary>
        DIABLE = DISABLE,
        REMOVED = 6,
    }

    /// <summary>
    /// Capability bits 0 to 5, combined with |. For example, PLAY | PAUSE | SEEK is 0x0D, and a
    /// single capability is tested with (caps &amp; SEEK) != 0.
    /// </summary>
    public enum PLAY_CAP
    {
        PLAY = 1,
        SLOW_PLAY = 2,
        PAUSE = 4,
        SEEK = 8,
        FSTEP = 0x10,
        BSTEP = 0x20,
        NONE = 0
    }

    /// <summary>
    /// Two byte-wide groups of bits. F1 to F128 fill bits 0 to 7, and each Bn is its Fn shifted
    /// left by 8; for example, F8 is 0x08 and B8 is 0x800. Mask 0xFF selects the F members and
    /// 0xFF00 the B members, and in each group bit k pairs with the number 2^k in the name.
    /// </summary>
    public enum PLAY_SPEED_CAP
    {
        F1 = 0x00000001,
        F2 = 0x00000002,
        F4 = 0x00000004,
        F8 = 0x00000008,
        F16 = 0x00000010,
        F32 = 0x00000020,
        F64 = 0x00000040,
        F128 = 0x00000080,
        B1 = 0x00000100,
        B2 = 0x00000200,
        B4 = 0x00000400,
        B8 = 0x00000800,
        B16 = 0x00001000,
        B32 = 0x00002000,
        B64 = 0x00004000,
        B128 = 0x00008000,
        NONE = 0
    }
    /// <summary>
    /// One PTZ capability bit per member, bits 0 to 24, combined with |; for example, PAN | TILT |
    /// ZOOM is 0x7. PTZ_NONE and NONE are both 0, meaning no capability.
    /// </summary>
    public enum PTZ_CAP
    {
        PAN = (1 << 0),
        TILT = (1 << 1),
        ZOOM = (1 << 2),
        IRIS = (1 << 3),
        FOCUS = (1 << 4),
        POWER = (1 << 5),
        PRESET = (1 << 6),
        FUNCTION = (1 << 7),
        MENU = (1 << 8),
        BRIGHTNESS = (1 << 9),
        CONTRAST = (1 << 10),
        SPEED = (1 << 11),
        FREE_MOVE = (1 << 12),
        SPEED_ZOOM = (1 << 13),
        AREA_ZOOM = (1 << 14),
        AUTOPAN = (1 << 15),
        SCAN = (1 << 16),
        PATTERN = (1 << 17),
        SWING = (1 << 18),
        TOUR = (1 << 19),
        AUTORUN = (1 << 20),
        GET_POS = (1 << 21),
        SET_POS = (1 << 22),
        GET_POS_SPEED = (1 << 23),
        SET_POS_SPEED = (1 << 24),
        NONE = 0,
        // Other spellings the parts use for the members above (same values).
        PTZ_NONE = NONE,
    }

    /// <summary>
    /// Implicit numbering starts at 0, so AUDIO_IN is 0 and NONE is 2. Unlike most enums here,
    /// default(AUDIO_TYPE) and any unassigned field read as AUDIO_IN, not NONE. The same holds for
    /// the three enums below, whose NONE is also 2.
    /// </summary>
    public enum AUDIO_TYPE
    {
        AUDIO_IN = 0,
        AUDIO_OUT,
        NONE
    }

    public enum ALARM_IN_TYPE
    {
        ALARM_IN_OPEN = 0,
        ALARM_IN_CLOSE,
        NONE
    }

    public enum ALARM_OUT_TYPE
    {
        ALARM_OUT_OPEN = 0,
        ALARM_OUT_CLOSE,
        NONE
    }

    public enum EXTERNAL_AUX_TYPE
    {
        AUX_HIGH = 0,
        AUX_LOW,
        NONE
    }
    /// <summary>
    /// AUX is 1 and no member is 0, so a zeroed EXTERNAL_CONTROL_TYPE has no name.
    /// EXTERNAL_AUX_STATUS below likewise starts with ON at 1 and OFF at 2, with nothing at 0.
    /// </summary>
    public enum EXTERNAL_CONTROL_TYPE
    {
        AUX = 1,
    }

    public enum EXTERNAL_AUX_STATUS
    {
        ON = 1,
        OFF = 2,
    }



    /// <summary>
    /// Capability identifiers, not bits, grouped by numeric range: 10001 to 10006 for the broad
    /// areas, 20001 to 20019 for the entries under the headings below, and 30001 to 30034 after
    /// them. SETUP (1) and MANUAL_BACKUP (2) sit outside these ranges, and OR-ing two identifiers
    /// yields a meaningless number.
    /// </summary>
    public enum MODEL_CAP
    {
        NONE = 0,
		HARDWARE  = 10001,
        SETUP = 0x00000001,
        MANUAL_BACKUP = 0x00000002,
        RECORD = 10002,
        EVENT = 10003,
        BACKUP = 10004,
        NETWORK = 10005,
        SYSTEM = 10006,

        // 상세 능력치
		// 하드워어
		HW_REGISTER = 20001,
		HW_ACTIVATE = 20002,
		HW_CAMERA = 20003,
		HW_VIDEO = 20004,

        // 녹화
		REC_NIW = 20005,
		REC_SCHEDULE = 20006,
		REC_EVENT = 20007,
		REC_CAMERA = 20008,

        // 이벤트
		EVT_CAMERA = 20009,
		EVT_EMAIL = 20010,
		EVT_ALERT = 20011,
		EVT_PRESET = 20012,

        // 백업
		BACK_SCHEDULE = 20013,
		BACK_NAS = 20014,

        // 네트워크
		NET_NETWORK = 20015,
		NET_DDNS = 20016,

        // 언어 및 시스템
		SYS_USER = 20017,
		SYS_SET = 20018,
		SYS_LOG = 20019,

		// 변경되 권한
		DATETIME = 30001,
		HW_FIRMWARE_UPDATE = 30002,
		HW_SHOW_DEVICEPAGE = 30003,
		HW_IP_INSTALL = 30004,
		NET_NIC1 = 30005,
		NET_NIC2 = 30006,
		NET_REMOTE = 30007,
		NET_DDNS_IPOLIS = 30008,
		NET_DDNS_SAMSUNG = 30009,
		NET_DDNS_PUBLIC = 30010,
		SYS_USERGROUP_ADD = 30011,
		SYS_USERGROUP_DELETE = 30012,
		SYS_USERGROUP_MODIFY = 30013,
		SYS_USER_AUTHENTICATION = 30014,
		SYS_LANGUAGE = 30015,
		SYS_DATE_FORMAT = 30016,
		SYS_WIN_LOGON = 30017,
		SYS_OVERWRITE_OPTION = 30018,
		SYS_IP_FILTER = 30019,
		SYS_INITIALIZE = 30020,
		SYS_UPDATER = 30021,
		SYS_SCHEDULE_RESTART = 30022,
		SYS_CONFIG = 30023,
		SYS_LOG_SYSTEM = 30024,
		SYS_LOG_USER = 30025,
		SYS_LOG_BACKUP = 30026,
		SYS_LOG_RECORDING = 30027,
		SYS_LOG_MOTION = 30028,
		SYS_LOG_ALARM = 30029,
		SYS_LOG_VIDEOLOSS = 30030,
		SYS_LOG_IV = 30031,
        /// <summary>
        /// The MAN_BACK_MEDIA entries close the 30000 range at 30034, so a further entry there
        /// takes 30035. NET_DDNS_QUAVILOR below reuses 30009 from NET_DDNS_SAMSUNG.
        /// </summary>
        MAN_BACK_MEDIA_USB_HDD = 30032,
        MAN_BACK_MEDIA_DVD = 30033,
		MAN_BACK_MEDIA_FLASH = 30034,
        // Other spellings the parts use for the members above (same values).
        NET_DDNS_QUAVILOR = NET_DDNS_SAMSUNG,
    }

	/// <summary>
	/// No member is 0, so an unassigned MODEL_CAP_VALUE is unnamed and matches none of SUPPORT (1),
	/// NOT_SUPPORT (2) or DISABLE (3).
	/// </summary>
	public enum MODEL_CAP_VALUE
	{
		SUPPORT = 1,
		NOT_SUPPORT = 2,
		DISABLE = 3
	}


	/// <summary>
	/// No member is 0, so a zeroed MODEL_TYPE is unnamed; the appended LITE_ARM and ULTRA take 4
	/// and 5, after SNS_SB000 (3).
	/// </summary>
	public enum MODEL_TYPE
	{
		SNS_SF000 = 1,
        SRN_0000 = 2,
		SNS_SB000 = 3,
		// Members the parts use that had no counterpart above.
		LITE_ARM = 4,
		ULTRA = 5,
	}

    /// <summary>
    /// Bits 0 to 8 combined with | and declared out of order (ALARM is bit 1, VIDEOLOSS bit 2, IV
    /// bit 6). For example, MOTION | HDD_FULL is 0x9, and NONE (0) selects nothing.
    /// </summary>
    public enum EVENT_SOUND_TYPE
    {
        NONE = 0x00000000,
        MOTION = 0x00000001,
        VIDEOLOSS = 0x00000004,
        ALARM = 0x00000002,
		IV = 0x00000040,
        HDD_FULL = 0x00000008,
        HDD_FAIL = 0x00000010,
        POWER_FAIL = 0x00000020,
		AUDIO = 0x00000080,
        DEVICE_DISCONNECT = 0x00000100,
        // Other spellings the parts use for the members above (same values).
        EVENT_SOUND_TYPE_NONE = NONE,
    }

    /// <summary>
    /// Bit flags: MASTER | PLAY is 3, which has no name of its own.
    /// </summary>
    public enum MODULE_INFO_TYPE
    {
        NONE = 0,
        MASTER = (1 << 0),
        PLAY = (1 << 1)
    }

    /// <summary>
    /// Import selection bits 0 to 6, combined with |. For example, HARDWARE | NETWORK is 0x11 and
    /// SITE_INFO is 0x40, and all seven together make 0x7F.
    /// </summary>
    public enum CFG_IMPORT_TYPE
    {
        NONE = 0x00000000,
        HARDWARE = 0x00000001,
        RECORDING = 0x00000002,
        EVENT = 0x00000004,
        BACKUP = 0x00000008,
        NETWORK = 0x00000010,
        SYSTEM = 0x00000020,
        // Members the parts use that had no counterpart above.
        SITE_INFO = 0x1 << 6,
    }


    /// <summary>
    /// NORMAL shares 0 with NONE and WARNING shares 1 with WARNING_WRITE_BANDWIDTH_EXCEED, so an
    /// unset option reads as NORMAL.
    /// </summary>
    public enum DISPLAY_OPTION
    {
        NONE = 0,
        WARNING_WRITE_BANDWIDTH_EXCEED = 1,
        // Other spellings the parts use for the members above (same values).
        NORMAL = NONE,
        WARNING = WARNING_WRITE_BANDWIDTH_EXCEED,
    }

	/// <summary>
	/// Bits 0 to 6 combined with |; for example, ENTERING | EXITING is 0x6, and NONE (0) selects no
	/// type.
	/// </summary>
	public enum IV_EVENT_TYPE
	{
		NONE = 0x00000000,
		PASSING = 0x00000001,
		ENTERING = 0x00000002,
		EXITING = 0x00000004,
		APPEARING = 0x00000008,
		DISAPPEARING = 0x00000010,
		SCENE_CHANGE = 0x00000020,
		FACE_DETECTION = 0x00000040
	}



    /// <summary>
    /// SUCCESS is 0, so default(EMAIL_RESULT) or an unassigned result field reads as SUCCESS.
    /// </summary>
    public enum EMAIL_RESULT
    {
        SUCCESS = 0,
        EMAIL_FORMAT_ERROR = 1,
        SMTP_SEND_FAILURE = 2,
		SMTP_SERVER_NOT_DEFINE = 3,
        UNKNOWN_ERROR = 4
    }

    public enum MEDIA_DATA_TYPE
    {
        NONE = 0,
        LIVE = 1,
        RECORD = 2,
        VIEW3D = 3
    }

    /// <summary>
    /// Implicit values 0 to 2 make OSD_DISPLAY_TIME the default.
    /// </summary>
    public enum OSD_DISPLAY_TYPE
    {
        OSD_DISPLAY_TIME = 0,
        OSD_DISPLAY_CAMERA_NAME,
        OSD_DISPLAY_CAMERA_LOCK
    }

	/// <summary>
	/// MAX (5) is one past the last mode DUAL (4), which equals the number of values from NONE to
	/// DUAL.
	/// </summary>
	public enum VIEW_3D_TYPE
	{
		NONE = 0,
		ONE_MANY = 1,
        SINGLE_SHOT = 2,
        SPIN_RECORD = 3,
        DUAL = 4,
		MAX = 5
	}

	public enum NIW_CAM_TYPE
	{
		NONE = 0,
		FIXED = 1,
		PTZ = 2,
		IP_TEM = 3,
		JOYSTICK = 4
	}

	public enum PTZ_CLICK_TYPE
	{
		NONE = 0,
		IMME_FIXED_BOX = 1,
		IMME_DYNAMIC_BOX = 2
	}
    public enum BACKUP_FILE_TYPE
    {
        NONE = 0,
        REC1 = 1,
        SEC = 2,
    }
    public enum BACKUP_TYPE
    {
        NONE = 0,
        MOVIE = 1,
        PICTURE = 2,
    }


    /// <summary>
    /// Implicit numbering makes SPOT_MULTI_MODE 0 and FULL_MODE 1. WIZARD_MODE below likewise makes
    /// SETUP_WIZARD 0 and thus its default.
    /// </summary>
    public enum SWITCH_PRI_MODE
    {
        SPOT_MULTI_MODE = 0,
        FULL_MODE
    }

    public enum WIZARD_MODE
    {
        SETUP_WIZARD = 0,
        BACKUP_WIZARD
    }

    /// <summary>
    /// FIX_DIVIDE, DYNAMIC_DIVIDE and MOBILE are 1, 2 and 4, each a distinct bit, and no member is
    /// 3. Nothing marks the enum as flags, so 1 | 2 = 3 is an unnamed value.
    /// </summary>
    public enum FRAME_DIVISION_TYPE
    {
        NONE = 0,
        FIX_DIVIDE = 1,
        DYNAMIC_DIVIDE = 2,
        MOBILE = 4
    }

    /// <summary>
    /// DISCONNECTED is 0, so a device whose status was never set reads as disconnected.
    /// DEVICE_SUBNET_STATUS below likewise defaults to CONFLICT (0).
    /// </summary>
    public enum DEVICE_CONNECT_STATUS
    {
        DISCONNECTED = 0,
        CONNECTED
    }

    public enum DEVICE_SUBNET_STATUS
    {
        CONFLICT = 0,
        MATCHED
    }
    public enum STARTUP_DEFINE_TYPE_
    {
        AFTER_INITIALIZE,
        BEFOR_ACTIVATE,
        AFTER_ACTIVATE
    }

    /// <summary>
    /// Levels rise from VERY_LOW (1) to VERY_HIGH (5), and the aliases reuse those numbers; for
    /// example, HIGH_COMPRESSION equals LOW (2) and SUPER_HIGH_COMPRESSION equals VERY_LOW (1).
    /// </summary>
    public enum CAMERA_QUALITY
    {
        VERY_LOW = 1,
        LOW = 2,
        NORMAL = 3,
        HIGH = 4,
        VERY_HIGH = 5,
		NONE = 0,
        // Other spellings the parts use for the members above (same values).
        QUALITY_EXCELLENT = VERY_HIGH,
        HIGH_COMPRESSION = LOW,
        SUPER_HIGH_COMPRESSION = VERY_LOW,
    }
    /// <summary>
    /// RESPONSE_PORT is 1 and NOTIFY_PORT takes 2 from implicit numbering; no member is 0.
    /// </summary>
    public enum WANT_PORT_TYPE
    {
        RESPONSE_PORT = 1,
        NOTIFY_PORT,
    }

    /// <summary>
    /// EXCUTE_WITH_VALUE is 0 and therefore the default. CHECK_TYPE below mirrors this layout, with
    /// CHECK_WITH_VALUE at 0.
    /// </summary>
    public enum DATABASE_EXCUTE_TYPE
    {
        EXCUTE_WITH_VALUE = 0,
        EXCUTE_WITH_VOID,
    }

    /// <summary>
    /// No member is 0, so a zeroed DB_TYPE matches none of MASTER, STORAGE or LOG.
    /// </summary>
    public enum DB_TYPE
    {
        MASTER = 1,
        STORAGE = 2,
        LOG = 3
    }

    public enum CHECK_TYPE
    {
        CHECK_WITH_VALUE = 0,
        CHECK_WITH_VOID,
    }

    /// <summary>
    /// Holds numeric settings rather than choices, so a value is cast to int before use. For
    /// example, (int)NIW_SERVICE_CONSTANS.NIW_HTTP_PORT is 7001 and BUFFER_SIZE is 1024.
    /// </summary>
    public enum NIW_SERVICE_CONSTANS
    {
        NIW_HTTP_PORT = 7001,
        NIW_NOTIFY_UDP_PORT = 16018,
        NIW_VIDEO_UDP_PORT = 17000,
        /// <summary>
        /// Shares 17000 with NIW_VIDEO_UDP_PORT, which makes the two names aliases: a switch cannot
        /// list both, and ToString on 17000 may give either name. The _RY pair below shares 18000
        /// in the same way.
        /// </summary>
        NIW_AUDIO_UDP_PORT = 17000,
        NIW_VIDEO_UDP_PORT_RY = 18000,
        NIW_AUDIO_UDP_PORT_RY = 18000,
        BUFFER_SIZE = 1024
    }

    public enum CAMERA_AUTH_INFO
    {
        AUTH = 1,
        UNAUTH = 2,
        NONE = 0
    }

    /// <summary>
    /// PRIMARY is 0, so an unassigned option reads as PRIMARY rather than STANDALONE.
    /// </summary>
    public enum RMDB_INST_OPTION
    {
        PRIMARY = 0,
        STANDBY = 1,
        STANDALONE = 2
    }

    /// <summary>
    /// STOPPED is 0 through implicit numbering, so a fresh RECORD_STATUS field starts as STOPPED.
    /// </summary>
    public enum RECORD_STATUS
    {
        STOPPED,
        RECORDING,
        TIME_SHIFT
    }
    public enum ALWAYS_EXEC_RECORD_TYPE
    {
        CONTINUE = 0,
        PARTIAL
    }

    public enum ALWAYS_EXEC_REASON_TYPE
    {
        AUTHENTICATION_CHANGED = 0,
        CAMERA_DELETED,
    }

    public enum LOG_DESCRIPTION_TYPE
    {
        LOG_DESCRIPTION_SERVER = 0,
        LOG_DESCRIPTION_CLIENT,
        LOG_DESCRIPTION_UNKNOWN
    }

	public enum SPI_ACTION_TYPE
	{
        SPI_WRITE_DATA = 0,
        SPI_READ_DATA = 1
	}

	/// <summary>
	/// Profile bits 0 to 3, combined with |; for example, DEFAULT | RECORD is 0x5.
	/// </summary>
	public enum CAMERA_PROFILE_MODE
	{
		NONE = 0,
		DEFAULT = 0x01,
		EMAIL_FTP = 0x02,
		RECORD = 0x04,
		CBR_ONLY = 0x08
	}

	/// <summary>
	/// Shares names with RESOLUTION_TYPE but is numbered differently from SXGA onward: SXGA is 6
	/// here and 7 there, XGA is absent, and _320x240 takes 9. Converting between the two enums
	/// needs a member-by-member map.
	/// </summary>
	public enum CAMERA_RESOLUTION
	{
		NONE = 0,
		QCIF = 1,
		CIF = 2,
		HALF_D1 = 3,
		VGA = 4,
		D1 = 5,
		SXGA = 6,
		UXGA = 7,
		QXGA = 8,
		// Other spellings the parts use for the members above (same values).
		_640x480 = VGA,
		RESOLUTION_1280_1024 = SXGA,
		// Members the parts use that had no counterpart above.
		_320x240 = 9,
	}

	/// <summary>
	/// COLOR is 0 through implicit numbering, so it is the default mode.
	/// </summary>
	public enum DAY_NIGHT_MODE
	{
		COLOR,
		BW,
		AUTO
	}
	public enum NIW_VIDEO_PROFILE
	{
		NONE = 0,
		LIVE_1 = 1,
		LIVE_2 = 2,
		RECORD = 3
	}

    /// <summary>
    /// COMMAND_TYPE_GET is 0 and the default; SET and MMC follow as 1 and 2.
    /// </summary>
    public enum COMMAND_TYPE
    {
        COMMAND_TYPE_GET = 0,
        COMMAND_TYPE_SET,
        COMMAND_TYPE_MMC,
    }

    /// <summary>
    /// DEBUG_TYPE_NONE is 3, not 0, so an unassigned DEBUG_TYPE reads as DEBUG_TYPE_RELEASE. ERROR
    /// (4) and DEBUG_DEVICE_MSG (5) continue after NONE.
    /// </summary>
    public enum DEBUG_TYPE
    {
        DEBUG_TYPE_RELEASE = 0,
        DEBUG_TYPE_TRACE,
        DEBUG_TYPE_DEBUG,
        DEBUG_TYPE_NONE,
        // Members the parts use that had no counterpart above.
        ERROR = 4,
        DEBUG_DEVICE_MSG = 5,
    }

    /// <summary>
    /// PRECHECK_OK is 0, so an unassigned precheck result reads as OK.
    /// </summary>
    public enum BACKUP_NAS_PRECHECK_CODE
    {
        PRECHECK_OK = 0,
        PRECHECK_UNMOUNTED,
        PRECHECK_WRITEFAIL
    }

    public enum BACKUP_NAS_NOTIFY_TYPE
    {
        BKNAS_NOTIFY_NONE = 0,
        BKNAS_NOTIFY_ENOUGH,
        BKNAS_NOTIFY_SPILL
    }
    /// <summary>
    /// Option bits 0 to 4, combined with |. For example, MOTION | ALARM is 0x6, and all five
    /// together make 0x1F.
    /// </summary>
    public enum BACKUP_SCHEDULE_BACKUP_OPTION_TYPE
    {
        NONE = 0,
        CONTINUOUS = 0x00000001,
        MOTION = 0x00000002,
        ALARM = 0x00000004,
        VIDEOLOSS = 0x00000008,
        AUDIO = 0x00000010
    }

    public enum BACKUP_SCHEDULE_CYCLE_TYPE
    {
        NONE = 0,
        DAY = 0x00000001,
        WEEK = 0x00000002,
    }

    /// <summary>
    /// USB_HDD and NAS are 1 and 2, with LOCAL and REMOTE as their second names; 3, both bits
    /// together, has no name.
    /// </summary>
    public enum BACKUP_SCHEDULE_SERVER_TYPE
    {
        NONE = 0,
        USB_HDD = 0x00000001,
        NAS = 0x00000002,
        // Other spellings the parts use for the members above (same values).
        LOCAL = USB_HDD,
        REMOTE = NAS,
    }

    public enum BACKUP_SCHEDULE_TARGET_DATA_TYPE
    {
        NONE = 0,
        YESTERDAY = 0x00000001,
        TODAY = 0x00000002,
    }

    /// <summary>
    /// Plain codes, not bits: START (3) equals COMPELETED | NOT_COMPELETED (1 | 2), so a progress
    /// value must be compared with == and never masked.
    /// </summary>
    public enum BACKUP_SCHEDULE_PROGRESS_TYPE
    {
        NONE = 0,
        COMPELETED = 0x00000001,
        NOT_COMPELETED = 0x00000002,
        // Members the parts use that had no counterpart above.
        START = 3,
        END = 4,
    }

    /// <summary>
    /// Option bits: DELETE | OVERWRITE is 3, which has no name of its own.
    /// </summary>
    public enum BACKUP_REMOTE_OPTION_TYPE
    {
        NONE = 0,
        DELETE = 0x00000001,
        OVERWRITE = 0x00000002,
    }

    /// <summary>
    /// Sequential codes from 1 to 0x11, written in hex but not bits. For example, DVD (2) | USB (3)
    /// gives 3, which is USB, so compare with ==.
    /// </summary>
    public enum BACKUP_DEVICE_TYPE
    {
        NONE = 0,
        REMOTE_HDD = 0x00000001,
        DVD = 0x00000002,
        USB = 0x00000003,
        FIXED_DISK = 0x00000004,
        REMOVABLE_DISK = 0x00000005,
        CDROM = 0x00000006,
        CDR = 0x00000007,
        CDRW = 0x00000008,
        DVDROM = 0x00000009,
        DVDRAM = 0x0000000A,
        DVDPLUSR = 0x0000000B,
        DVDPLUSRW = 0x0000000C,
        DVDPLUSR_DUALLAYER = 0x0000000D,
        DVDDASHR = 0x0000000E,
        DVDDASHRW = 0x0000000F,
        DVDDASHR_DUALLAYER = 0x00000010,
        DISK = 0x00000011,
    }
    /// <summary>
    /// Each BJ_n holds the value n, from BJ_1 = 1 to BJ_83 = 83, with NONE as 0. (BACKUP_JOB)n
    /// therefore names job n for n up to 83, and any larger n is unnamed.
    /// </summary>
    public enum BACKUP_JOB
    {
        NONE = 0,
        BJ_1 = 1,
        BJ_2 = 2,
        BJ_3 = 3,
        BJ_4 = 4,
        BJ_5 = 5,
        BJ_6 = 6,
        BJ_7 = 7,
        BJ_8 = 8,
        BJ_9 = 9,
        BJ_10 = 10,
        BJ_11 = 11,
        BJ_12 = 12,
        BJ_13 = 13,
        BJ_14 = 14,
        BJ_15 = 15,
        BJ_16 = 16,
        BJ_17 = 17,
        BJ_18 = 18,
        BJ_19 = 19,
        BJ_20 = 20,
        BJ_21 = 21,
        BJ_22 = 22,
        BJ_23 = 23,
        BJ_24 = 24,
        BJ_25 = 25,
        BJ_26 = 26,
        BJ_27 = 27,
        BJ_28 = 28,
        BJ_29 = 29,
        BJ_30 = 30,
        BJ_31 = 31,
        BJ_32 = 32,
        BJ_33 = 33,
        BJ_34 = 34,
        BJ_35 = 35,
        BJ_36 = 36,
        BJ_37 = 37,
        BJ_38 = 38,
        BJ_39 = 39,
        BJ_40 = 40,
        BJ_41 = 41,
        BJ_42 = 42,
        BJ_43 = 43,
        BJ_44 = 44,
        BJ_45 = 45,
        BJ_46 = 46,
        BJ_47 = 47,
        BJ_48 = 48,
        BJ_49 = 49,
        BJ_50 = 50,
        BJ_51 = 51,
        BJ_52 = 52,
        BJ_53 = 53,
        BJ_54 = 54,
        BJ_55 = 55,
        BJ_56 = 56,
        BJ_57 = 57,
        BJ_58 = 58,
        BJ_59 = 59,
        BJ_60 = 60,
        BJ_61 = 61,
        BJ_62 = 62,
        BJ_63 = 63,
        BJ_64 = 64,
        BJ_65 = 65,
        BJ_66 = 66,
        BJ_67 = 67,
        BJ_68 = 68,
        BJ_69 = 69,
        BJ_70 = 70,
        BJ_71 = 71,
        BJ_72 = 72,
        BJ_73 = 73,
        BJ_74 = 74,
        BJ_75 = 75,
        BJ_76 = 76,
        BJ_77 = 77,
        BJ_78 = 78,
        BJ_79 = 79,
        BJ_80 = 80,
        BJ_81 = 81,
        BJ_82 = 82,
        BJ_83 = 83,
    }
}
