using System;

namespace WEB_CLIENT_CC.GTileContainer
{
    public static class SYSTEM_DEFINE
    {
        /// <summary>
        /// A layout never has more than 9 tiles.
        /// </summary>
        public const Int32 MAX_TILE = 9;

        public const Double H264_FIRSTTIMESTAMP_LIVE = 0.5;  //라이브에서 1Frame 에서 넘어가는 시간의 틱
        public const Double H264_FIRSTTIMESTAMP_SEARCH = 1;  //검색에서 1Frame 에서 넘어가는 시간의 틱
        public const Double H264_FIRSTTIMESTAMP_SEARCH_ONE = 0.1;  //Mic지원에서 검색에서 1Frame 에서 넘어가는 시간의 틱
        /// <summary>
        /// Refresh count threshold used by the tiles.
        /// </summary>
        public const Int32 AUTOREFRESH_COUNT = 155520;

        /// <summary>
        /// About 19 MB; the size cap for the internal FIFO buffer.
        /// </summary>
        public const Int32 MAXMANAGEDMEM_SIZE = 19000000; //내부 fifo 버퍼 max size 제한, 

        

    }//static class System_define
    public enum TILE_EXECUTE
    {
        NONE = 0,
        MEDIAOPEN = 1,
        MEDIACLOSE = 2
    }

    public enum TILE_FIRE
    {
        NONE = 0,
        AUTOPAUSE = 1,
        MEDIAOPEN = 2
    }

    public enum TILE_RESPONSECODE
    {
        NONE = 0,
        MEDIAOPEN_OK = 1,
        MEDIAOPEN_FAILED = 2,
        MEDIACLOSE_OK = 3,
        MEDIACLOSE_FAILED=4
    }

    public enum TILE_STATUS
    {
        EMPTY = 0,
        MEDIA_OK = 1,
        MEDIA_FAILED = 2,
        CODEC_NOTSUPPORT = 3,
        DISCONNECTED = 4,
        VIDEOLOSS = 5,
        MEDIA_PLAYREADY = 6,
        COVERT = 7,
        RESOLUTION_NOTSUPPORT = 8,
        VIDEO_OFF = 9
    }
    //SD (State Define:공통 상태 정의)
    public enum XNS_SDK_SP   //예약어정의에 따른 System Vendor Code에 의한 구분
    {
        DEVICE_IPCAM = 5,  //1,2번 제품 포함되어 있음
        DEVICE_SSNP = 8,
        DEVICE_IPCAM2 = 9   //Mic input 지원 Device
    }

    public enum Lang
    {
        CHA = 0, KOR = 1, ENG = 2
    }
    public enum VNPE_DEVICE_ADDR_TYPE
    {
        TYPE_NONE = 0,  ///< Custom connect-type
        STATIC_IP = 1,      ///< Static IP connect-type 
        QUAVILOR_DDNS = 2,  ///< QuavilorDDNS connect-type
        S1_DDNS = 3,    ///< S1 DDNS connect type
        URL = 4,        ///< URL connect type(rtsp)
        IPOLIS_DDNS = 5    ///< iPOLiS DDNS connect type
    }
    /// <summary>
    /// Bit flags; ALL (0xFFFF) sets every bit, so a mask can combine several types.
    /// </summary>
    public enum VNPE_RECORD_TYPE
    {
        VNPE_RTYPE_NONE = 0x0000,              ///< Unknown
        VNPE_RTYPE_PANIC = 0x0001,             ///< Panic event
        VNPE_RTYPE_MOTION = 0x0002,            ///< Motion event
        VNPE_RTYPE_ALARM = 0x0004,             ///< Alarm event
        VNPE_RTYPE_VIDEOLOSS = 0x0008,         ///< Videoloss event
        VNPE_RTYPE_MANUAL = 0x0010,            ///< Manual recording: Record button
        VNPE_RTYPE_SCHEDULE = 0x0020,          ///< Schedule recording
        VNPE_RTYPE_EVENT = 0x0040,             ///< Event
        VNPE_RTYPE_BOOKMARK = 0x0080,          ///< Bookmark
        VNPE_RTYPE_IV_EVENT = 0x0100,          ///< IV(Intelligent Video) Event
        VNPE_RTYPE_TRACKING = 0x0200,          ///< Tacking bookmark
        VNPE_RTYPE_FACE_DETECTION = 0x0400,    ///< Face detecion
        VNPE_RTYPE_NETWORK_DISCONNECT = 0x0800,///< Network disconnect
        VNPE_RTYPE_NORMAL = 0x1000,            ///< Normal
        VNPE_RTYPE_AUDIO_DETECTION = 0x2000,   ///< Audio_Detection
        VNPE_RTYPE_ALL = 0xFFFF                ///< All       
    }
    /// <summary>
    /// Frame types with the same values as MPEG_FRAME_TYPE in MediaManager, minus the backup-end
    /// marker.
    /// </summary>
    public enum MPEG_FRAME_TYPE2      //미디어 타입 (일반)
    {
        MPEG_UNKNOWN = 0,
        MPEG_IVOP = 1,
        MPEG_PVOP = 2,
        MPEG_BVOP = 3
    }
    public enum CAMERA_CHANGEINFO
    {
        UNKNOWN = 0,
        MODIFY = 1,
        DELETE = 2,
        ADD = 3
    };
}
