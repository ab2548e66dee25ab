using System;

namespace CommonLib
{
    /// <summary>
    /// A mix of string lengths, counts and limits. Several names share a value (e.g. NAME_LEN and
    /// USER_ID_LEN are both 64; LOG_SEND_COUNT and MAX_LOG_COUNT are both 20000), so Enum.ToString
    /// on such a value may return either name. Cast to int to use a member as a number.
    /// </summary>
    public enum UNIT_LEN
    {
        NAME_LEN = 64,
        DESC_LEN = 50,
        /// <summary>
        /// 17 characters fit six two-digit hex bytes with five separators, e.g.
        /// "00:11:22:33:44:55".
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
        ALLOWED_IP_COUNT = 10,   // ip filter
        SCHEDULE_DAY_COUNT = 8,
        EMAIL_SUBJECT = 128,      // email
        PATH = 128,
        PHONE_NUMBER = 32,
        EMAIL_SENDER_ID = 32,
        EMAIL_ADDRESS = 64,
        LOG_SEND_COUNT = 20000,
        MAX_CAMERA = 128,
        MAX_DEVICE = 128,
        MAX_USER = 32,
        NIC_COUNT = 10,          // Max 10개
        TIME_CHANGE_IGNORE_GAP = 3, // Timediff Ignore Parameter
        TIME_CHANGE_IGNORE_GAP_TO_FUTURE = 30, // Timediff Ignore Parameter
        MAX_LOG_COUNT = 20000,
        MAX_LOG_DELETE_UNIT = 1000,
        MIN_SYS_DISK_FREE_SPACE = 2,
        DELETE_LOG_FILE_COUNT = 200,
        TRIAL_CAM_COUNT = -16,
        LOG_DESCRIPTION = 128,
        LOG_WHAT_LEN = 64,
        SCHEDULE_REMOTE_BACKUP_DAY_COUNT = 7,
        IPOLIS_DDNS_ID_LEN = 20,
        PROFILE_TOKEN = 64
    }
    /// <summary>
    /// Implicit values 0-3; NONE is the default.
    /// </summary>
    public enum RECORD_DELETE_TYPE
    {
        NONE,
        ALL,
        DAY_BEFORE,
        DAY_AFTER_ALL
    }
    /// <summary>
    /// Values are implicit, from NONE_MODE = 0 up; the S_/I_/U_/D_ prefixes are not numeric ranges.
    /// The members after D_LOG_SEARCH sit at the end so earlier numbers stay stable; keep adding
    /// there.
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
        S_SCHEDULE_REMOTE_BACKUP_ROOT,
        S_SCHEDULE_REMOTE_BACKUP_ALL,
        S_SCHEDULE_LINE_SRBUID_WEEK,
        I_SCHEDULE_REMOTE_BACKUP,
        I_SCHEDULE_REMOTE_BACKUP_LINE,
        U_SCHEDULE_REMOTE_BACKUP,
        I_USERGROUP,
        I_USERGROUP_CAMERA,
        U_USERGROUP,
        S_USERGROUP_CAMERA_UGUID
    }
    /// <summary>
    /// Members take implicit sequential values from NONE = 0. Inserting one mid-list renumbers
    /// every later member, so new members belong at the end.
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

    }
    /// <summary>
    /// Numbering starts at 1, so 0 is not a root UID; the others follow as 2, 3, 4.
    /// </summary>
    public enum UNIT_ROOT_UID
    {
        SYSTEM_ROOT = 1,
        SCHEDULE_ROOT,
        MACRO_ROOT,
        USER_ROOT,
    }
    /// <summary>
    /// Names here match SUB_EVENT_TYPE, but the numbers differ: SUB_EVENT_TYPE has BACKUP_MANUAL at
    /// 17, so STORAGE_REGISTER is 18 there and 17 here. Convert between the two by name, never by
    /// an int cast.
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
    }
    /// <summary>
    /// Values are implicit and sequential from NONE = 0. The comment-only lines take no number, but
    /// any member inserted before RECORD_SERVICE_KILL shifts all that follow.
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

        RECORD_SERVICE_KILL         // 레코딩 서버 강제종료
    }
    public enum SERVER_MODE
    {
        NONE,
        MAIN,
        SUB
    }
    public enum SERVICE_STATUS
    {
        NONE = 0,
        START = 1,
        /// <summary>
        /// START and CONTINUE share the value 1. A switch cannot have both as labels, and
        /// Enum.ToString returns only one name for 1, so parsing a name back may give the other.
        /// </summary>
        CONTINUE = 1,
        PAUSE = 2,
        STOP = 3,
        CLOSE = 4
    }
    public enum RES_CODE
    {
        /// <summary>
        /// The 43xx block counts down from 4406 at the end of the enum to 4353. 4362-4368 are
        /// unused, so a new code must not collide with an existing one.
        /// </summary>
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
        ERR_MAC_ADDRESS = 1028,
            
        ERR_PEND_RESPONSE = 1026,   //- 응답 대기중
        ERR_PEND_REQUEST = 1025,    //- 요청 대기중
        ERR_NO_RESPONSE = 1024,     // No response pending
        ERR_NO_OBJECT = 256,
        /// <summary>
        /// These small values (16-19) are states, not failures. A "value != NOERR means error"
        /// check would also treat them as errors.
        /// </summary>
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
        ERR_DO_START = 517,  // Command의 시작 단계 실패
        ERR_DO_STOP = 516,  // Command의 종료 단계 실패
        ERR_NETWORK = 515,  // 기타 네트워크 오류
        ERR_REMOTE_NOTCONNECT = 514,
        ERR_NOTCONNECT = 513,
        ERR_DISCONNECTED = 512,
        // 일반적인 코드 처리
        ERR_UNKNOWN = 65535,
        /// <summary>
        /// NOERR is 0, so default(RES_CODE) and an unset field read as success. Codes are grouped
        /// by range (16-19, 256, 512-781, 1024-1339, 4353-4406, 65535), not by declaration order;
        /// check both the group and the number before adding one, so no value is duplicated.
        /// </summary>
        NOERR = 0,  // 정상 응답
        ERR_DDNS = 4406,
        ERR_GET_STORAGE_DISK_ALLOC = 4405,
        ERR_NOT_SUPPORT_ONVIF_MODEL = 4404,
        ERR_LOGIN_TIME_MISMATCH = 4403,
        ERR_VERSION_INCOMPATIBLE = 4402,

        ERR_REC_DISK_INVALID = 4401,					// 선택할 녹화 디스크가 없음 (활성화된 디스크 없음, GetRecordDiskUid Function)
        ERR_NO_CHANGED = 4400,							// 변경사항 없음
        ERR_MODEL_CHANGED = 4399,						// Device 변경사항 존재
    }
    public enum RET_TYPE
	{
        /// <summary>
        /// NONE is 1 so that SUCCESS keeps 0. This means default(RET_TYPE) and an uninitialized
        /// field read as SUCCESS, not NONE.
        /// </summary>
        NONE = 1,               // RET_TYPE::SUCCESS 와 RET_TYPE::FAIL 가 정면 충돌 피하기 위해...
        SUCCESS = 0,
        FAIL = -1,
        ERROR = -2
	}
    /// <summary>
    /// Flags: a schedule can combine triggers, e.g. MOTION | ALARM = 6. NONE (0) matches no mask
    /// test.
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
    /// Flags, so a stream can carry more than one kind at once, e.g. LIVE | BACKUP = 0x5.
    /// </summary>
    public enum STREAM_TYPE
    {
        NONE = 0x0,
        LIVE = 0x1 << 0,
        PLAYBACK = 0x1 << 1,
        BACKUP = 0x1 << 2,
        PLAYBACK_DEVICE = 0x1 << 3,
        BACKUP_DEVICE = 0x1 << 4
    }
    /// <summary>
    /// Bit flags: a device's capabilities are OR-ed together, e.g. LIVE | PTZ = 0x21, and tested
    /// with a mask.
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
        /// This is bit 30. Only bit 31, the int sign bit, remains; a capability past that needs a
        /// wider underlying type.
        /// </summary>
        DAY_NIGTH = 0x1 << 30
    }
    public enum UNIT_STATUS
    {
        NONE = 0,						// CommonLib::NONE_STATUS
        CONNECT = 0x1 << 0,				// CommonLib::CONNECT_STATUS
        /// <summary>
        /// TEMP is -1, so every bit is set. A mask test such as (status &amp; X) != 0 is true for
        /// TEMP with any X, so compare TEMP by equality before doing bit tests.
        /// </summary>
        TEMP = -1,						// CommonLib::TMP_STATUS
        /// <summary>
        /// VIDEO_LOSS (bit 7, 128) is a status bit, not a recording bit, and is not part of REC;
        /// REC_VLOSS (bit 5) is the recording one.
        /// </summary>
        VIDEO_LOSS = 0x1 << 7,			// CommonLib::VLOSS_STATUS
        /// <summary>
        /// REC is the union of every REC_* bit: 2+4+8+16+32+64+256+2048 = 2430. Adding a new REC_*
        /// bit means updating this sum, or a mask test against REC will miss it.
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
        REC_AUDIO = 0x1 << 11
    }
    /// <summary>
    /// Sequential codes, not flags, despite the hex notation; OR-ing two of them yields another
    /// member.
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
    /// These are plain codes, not flags. Values after 0x0019 jump to 0x0020, so 0x001A-0x001F are
    /// unused, as are 0x0009-0x000F.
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
        /// Implicit values follow the previous member: LIVE_SESSION_FULL is 0x0037 and NOVIDEO is
        /// 0x0038.
        /// </summary>
        LIVE_SESSION_FULL,
        NOVIDEO
    }

    #region event polling type definition

    public enum CAMERA_POLLING_TYPE
    {
        NONE = 0x00000000,
        
        TAMPERING = 0x00000001,
        IVPASSING = 0x00000002,
        PTZ = 0x00000004,
        REC_ERROR = 0x00000008,
        REC_STATUS = 0x00000010,
        /// <summary>
        /// IMG_MATRIX is 0x11, which is TAMPERING (0x01) | REC_STATUS (0x10), not a bit of its own.
        /// A mask test for either of those also matches IMG_MATRIX, so test it by equality.
        /// </summary>
        IMG_MATRIX = 0x00000011,

        ALL = 0x00000020,
    }



    #endregion

    /// <summary>
    /// Values run implicitly from M_12 = 1 to P_13 = 87 in declaration order. NONE is explicitly 0
    /// even though it is listed last, and any insertion renumbers every zone after it.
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
        NONE = 0
    }

    #region Alarm Action Call definition
	/// <summary>
	/// Flags that can be combined; NORMAL (0) means no bit is set, so test it by equality, not with
	/// a mask.
	/// </summary>
	public enum ALARM_FLAG
	{
		NORMAL = 0x00,
		IN_OPEN = 0x01,
		IN_CLOSE = 0x02,
		VIDEO_LOSS = 0x04,
	}

	/// <summary>
	/// Four nibbles, one bit per output 0-3 in each: open (0x000F), close (0x00F0), activate-open
	/// (0x0F00), activate-close (0xF000). Output n's bit is the nibble base shifted by n, e.g.
	/// OUT2_CLOSE = 0x10 &lt;&lt; 2 = 0x40.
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
	/// Numbering starts at 30 (None); the following members are 31 through 37 in order.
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
    /// Bit flags, listed out of numeric order: EVENT is 0x04, between RECORDING and BACKUP. A full
    /// init is all six bits, 0x3F.
    /// </summary>
    public enum SYSTEM_INIT_TYPE
    {
        NONE = 0x00,
        HARDWARE = 0x01,
        RECORDING = 0x02,
        BACKUP = 0x08,
        NETWORK = 0x10,
        EVENT = 0x04,
        SYSTEM = 0x20

    }
    #endregion

    #region sinkcode for RES_TYPE

    //ResCode
    public enum CS
    {
        SERVER_REQ_PACKET = 0x00000001,
        SERVER_RES_PACKET = 0x00000004
    }

    #endregion

    public enum TIME_CHANGE_OVERWRITE_OPTION
    {
        NONE = 0,
        DELETE = 1,
        REMAIN = 2
    }

    /// <summary>
    /// PRE_ALARM is 0, so it equals default(UNIT_DEFAULT).
    /// </summary>
    public enum UNIT_DEFAULT
    {
        PRE_ALARM = 0,
        POST_ALARM = 10
    }

    public enum REC_FRAME_TYPE
    {
        NONE = 0,
        KEY_FRAME = 1,
        ALL_FRAMES = 2
    }
}
