/*
 * Declares the shared enumerations passed between the client's layers: media and codec kinds,
 * login and tree responses, PTZ capabilities and commands, playback states, UI modes, permissions,
 * container and tile commands, UI response codes, screen division, save actions, camera status and
 * time source. None of these types has behavior. Callers rely on their numeric values, so
 * reordering unnumbered members changes what earlier values mean.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace WEB_CLIENT_CC.Structs
{
    /// <summary>
    /// MEDIA_UNKNOWN and MEDIA_UPGRADE are both 0, so they are the same value: comparisons cannot
    /// tell them apart, and one switch cannot label both.
    /// </summary>
    public enum MediaType : int
    {
        MEDIA_AUDIO         = 0x02,
        MEDIA_VIDEO         = 0x01,
        MEDIA_UNKNOWN       = 0x00,
        MEDIA_UPGRADE       = 0x00,

    }
    /// <summary>
    /// Uses the same numbers as XNSE_MEDIA_CODEC_TYPE and adds SILVERLIGHT_NOT at 0x14. Audio
    /// members again continue from 0x41, reaching G726_VER at 0x49.
    /// </summary>
    public enum CodecType : int
    {
        MEDIA_CODEC_UNKNOWN = 0x00,
        MEDIA_CODEC_JPEG = 0x01,
        MEDIA_CODEC_MJPEG = 0x02,
        MEDIA_CODEC_MPEG = 0x03,
        MEDIA_CODEC_MPEG_ASP = 0x04,
        MEDIA_CODEC_MPEG_PENTA = 0x11,
        MEDIA_CODEC_MPEG_SOLO = 0x12,
		MEDIA_CODEC_H264 = 0x13,
		MEDIA_CODEC_SILVERLIGHT_NOT = 0x14,

        // Audio
        MEDIA_CODEC_PCM = 0x41,
        MEDIA_CODEC_ADPCM,
        MEDIA_CODEC_G711_PENTA,
        MEDIA_CODEC_G711_IPCAM,
        MEDIA_CODEC_G723_SOLO,
        MEDIA_CODEC_G726_4XXX,
        MEDIA_CODEC_G726_504X,
        MEDIA_CODEC_ADPCM_IMA,
		MEDIA_CODEC_G726_VER,
    }
	public enum RESPONSE_TREE
	{
		OBJECT_ALL = 0x00,
		OBJECT_CHANGE = 0x01,
	}
	public enum RESPONSE_LOGIN
	{
		UNKNOWN			= 0x00,			// Unknown Error
		LOGIN_OK		= 0x01,			// Login Successed
		WRONGID			= 0x02,			// Id is wrong
		WRONGPASSWD		= 0x03,			// password is wrong
		NOTCONNECT		= 0x04,			// Now Server in not activity status
		NOTPERMISSIONS	= 0x05,			// If user has no permission to login.
		USERFULL		= 0x06,			// Connectable user is maximum count.
		USERNOTFOUND	= 0x07,			// getConnectedUserCount(username) return 0
		/// <summary>
		/// TIMEOUT is 0x08, the last value in the sequence.
		/// </summary>
		TIMEOUT			= 0x08,
	}

	/// <summary>
	/// Plain indexes from 0 to 4, not bit values, so they cannot be combined the way PTZ_CAP2
	/// values can.
	/// </summary>
	public enum PTZ_ACTIONS : int
	{
		tour	= 0,
		scan	= 1,
		pattern	= 2,
		swing	= 3,
		preset	= 4,
	}

    #region /// ===============  [ PTZ Type ] =====================
    #region //=====[ PTZ Control Enum Type ]

    /// <summary>
    /// Each capability occupies its own bit, so a device's set is an OR of members and is tested
    /// with AND; for example, pan, tilt and zoom together give 0x7.
    /// </summary>
    [Flags]
    public enum PTZ_CAP2
    {
        CAP_PTZ_NONE            = 0x00000000,
        CAP_PTZ_PAN             = 0x00000001,
        CAP_PTZ_TILT            = 0x00000002,
        CAP_PTZ_ZOOM            = 0x00000004,
        CAP_PTZ_IRIS            = 0x00000008,
        CAP_PTZ_FOCUS           = 0x00000010,
        CAP_PTZ_POWER           = 0x00000020,   //! Power on/off Camera or Wiper
        CAP_PTZ_PRESET          = 0x00000040,   //! PTZ Preset : set/go/clear
        CAP_PTZ_FUNCTION        = 0x00000080,   //! PTZ Additional Function
        CAP_PTZ_MENU            = 0x00000100,   //! PTZ Menu
        CAP_PTZ_BRIGHTNESS      = 0x00000200,   //! brightness
        CAP_PTZ_CONTRAST        = 0x00000400,   //! contrast
		CAP_PTZ_SPEED			= 0x00000800,   //! PT Speed
		CAP_PTZ_FREE_MOVE		= 0x00001000,
		CAP_PTZ_SPEED_ZOOM		= 0x00002000,
		CAP_PTZ_AREA_ZOOM		= 0x00004000,	//! Digital PTZ
		CAP_PTZ_AUTOPAN			= 0x00008000,
		CAP_PTZ_SCAN			= 0x00010000,
		CAP_PTZ_PATTERN			= 0x00020000,
		CAP_PTZ_SWING			= 0x00040000,
		CAP_PTZ_TOUR			= 0x00080000,
    }
    // Define PTZ_CMD
    public enum PTZ_CMD
    {
        /// <summary>
        /// Values are positional from PTZ_STOP at 0, so PTZ_ZOOM_IN is 9 and PTZ_SPEED_ZOOM_OUT is
        /// 18; a default PTZ_CMD is a stop.
        /// </summary>
        PTZ_STOP = 0,
        PTZ_UP,
        PTZ_DOWN,
        PTZ_LEFT,
        PTZ_RIGHT,
        PTZ_UP_LEFT,
        PTZ_UP_RIGHT,
        PTZ_DOWN_LEFT,
        PTZ_DOWN_RIGHT,
        PTZ_ZOOM_IN,
        PTZ_ZOOM_OUT,
        PTZ_FOCUS_NEAR,
        PTZ_FOCUS_FAR,
        PTZ_FOCUS_STOP,
        PTZ_IRIS_OPEN,
        PTZ_IRIS_CLOSE,
		PTZ_FREE_MOVE,
		PTZ_SPEED_ZOOM_IN,
		PTZ_SPEED_ZOOM_OUT,
    }
    // Define MENU_DIRECTION
    public enum MENU_DIRECTION : int
    {
        /// <summary>
        /// Starts at 1, so 0 is unnamed; PTZ_MENU_OFF ends at 8.
        /// </summary>
        PTZ_MENU_UP = 1,
        PTZ_MENU_DOWN,
        PTZ_MENU_LEFT,
        PTZ_MENU_RIGHT,
        PTZ_MENU_ENTER,
        PTZ_MENU_CANCEL,
        PTZ_MENU_ON,
        PTZ_MENU_OFF,
    };

    #endregion
    #endregion

    #region /// ===============  [ Search Play State ] =====================
    #region //=====[ Search Play State Enum Type ]

	/// <summary>
	/// Every member is explicitly numbered from NONE at 0 to SEEK at 10, so reordering the lines
	/// does not change the values.
	/// </summary>
	public enum SEARCH_PLAYSTATE
	{
		NONE			= 0,
		FF				= 1,
		FR				= 2,
		PAUSE			= 3,
		NEXT			= 4,
		PREV			= 5,
		FIRST			= 6,
		LAST			= 7,
		PLAY			= 8,
		REV_PLAY		= 9,
		SEEK			= 10
	}
    #endregion
    #endregion

    #region /// ===============  [ Screen Layout ] =====================
    #region //=====[ User Interface State Enum Type ]

    public enum UI_MODE : int
    {
        NONE        = 0,
        LIVE        = 1,
        SEARCH      = 2,
        SETUP       = 3,
        ABOUT       = 4,
    }

    /// <summary>
    /// Bit values are combined per user; for example, LIVE plus SEARCH is 0x3, and NONE (0) grants
    /// no menu.
    /// </summary>
    [Flags]
    public enum TOPMENU_PERMISSON : int
    {
        NONE        = 0x0000,
        LIVE        = 0x0001,
        SEARCH      = 0x0002,
        SETUP       = 0x0004,
        PTZ         = 0x0008,
    }

    #endregion
    #endregion

    #region //---- Enum Type Collection

    public enum SEQ_CMD : int
    {
        SEQUENCE,
        NEXT,
        PREVIOUS,
        SEQUENCETIME
    }

	/// <summary>
	/// Shares DROP at 0 and DRAG at 1 with TILE_CMD, but the two enums diverge afterwards
	/// (TILE_CLICK and DELETE are both 2), so casting a value from one to the other changes its
	/// meaning.
	/// </summary>
	public enum CONTAINNER_CMD
	{
		DROP = 0,
		DRAG,
		TILE_CLICK,
		TILE_DELETE,
		TILE_GOTO1X,
		TILE_AREAZOOM_START,
		TILE_AREAZOOM_STOP,
		TILE_POWERPTZ_START,
		TILE_POWERPTZ_STOP,
		TILE_REFRESH,
		TILE_EVENTCONFIRM,
		TILE_SEARCH_COMPLETE,
		TILE_ONEMODE,
		TILE_MULTIMODE,
	}

	public enum TILE_CMD
	{
		DROP = 0,
		DRAG,
		DELETE,
		GOTO1X,
		AREAZOOM_START,
		AREAZOOM_STOP,
		POWERPTZ_START,
		POWERPTZ_STOP,
		AREAZOOM_MODE_START,
		AREAZOOM_MODE_STOP,
		EVENTCONFIRM,
		SEARCH_COMPLETE,
	}
	/// <summary>
	/// Only None is numbered; the others follow by position, so MEDIAOPEN_OK is 5 and
	/// MEDIAOPEN_FAILED is 6. Adding a member in the middle renumbers every later response.
	/// </summary>
	public enum UI_RESPONSE
	{
		None = 0,
		LOGIN_CONTROL,
		CAMERATREE_CONTROL,
		SEQ_CHANGED,
		OBJECTLIST_OK,
		MEDIAOPEN_OK,
		MEDIAOPEN_FAILED,
		MEDIACLOSE_OK,
		MEDIA_DISCONNECTED,
		MEDIA_NOTSUPPORTCODEC,
		MEDIA_COVERT,
		MEDIA_VIDEO_OFF,
		TIMECHANGED,
		SELECTTILE_CHANGED,
		TILEINFO_CHANGED,
		DAYSEARCH_OK,
		MODECHANGED,
		DIVISIONCHANGED,
		SEQUENCE_START,
		SEQUENCE_STOP,
		GETTIMELINELIST_OK,
		TIMELINESEARCH_OK,
		MEDIA_PLAYREADY,
		OBJECTCHANGED,
		CAMERACHANGED,
		MESSAGESHOW,
		GETOPENTILETIMELINE,
		RECORD_START,
		RECORD_STOP,
		RECORD_STOP_CHECK,
		Preset_OK,
		VIDEOLOSS,
		MEDIA_ACCESS_ERROR,
		DeviceAreaZoomEvent,
		GETVIDEOPLAYSTATE_OK,
		DSTTIMESELECTED_OK,
		DispatcherTimerTick_Ok,
		SETOPENTILETIMELINEDATASAVE,
		RECORDTIME,
		DSTDATA,
		NVR_DISCONNECT,
		NVR_CONNECT,
		DEVICE_EVENTHAPPEN,
		DEVICE_ALLEVENTCONFIRM,
		DEVICE_EVENTCONFIRM,
		SEARCH_COMPLETE,
		CAMERA_DROP,
		LIVE_NEXT,
		LIVE_PREVIOUS,
		USER_PERMISSION_CHANGE,
		USER_GROUP_PERMISSION_CHANGE,
		FIRSTLASTTIME_OK,
		AUTOPAUSE_OK,
		RECORDIFRAMEINPUT,
		WAITWONDOWCLOSE,
		OverlapTrackNum_OK,
		OverlapTrackNum_Failed,
		Preset_Duplicated,
		IFrameOnlyModeChanged,
		WarningVBRMode
	}

    /// <summary>
    /// The number in each name is not its value: MODE_1 is 0, MODE_4 is 1, MODE_9 is 2 and
    /// MODE_FULL is 3.
    /// </summary>
    public enum DIVISION_MODE : int
    {
        MODE_1,
        MODE_4,
        MODE_9,
        MODE_FULL,
    }

    public enum SAVE_CMD : int
    {
        CAPTURE,
        PRINT,
        RECORD_START,
        RECORD_STOP
    }

    /// <summary>
    /// NONE is 0, so an unset format selects neither JPG nor BMP.
    /// </summary>
    public enum SAVE_IMG : int
    {
        NONE    = 0x00,
        JPG     = 0x01,
        BMP     = 0x02,
    }
	/// <summary>
	/// UNKNOWN is 0, so a default status counts as unknown rather than connected.
	/// </summary>
	public enum CAMERA_STATUS : int
	{
		UNKNOWN			= 0x00, //! CAMERA_STATUS_UNKNOWN,
		CONNECT			= 0x01, //! CAMERA_STATUS_CONNECTED,
		DISCONNECT		= 0x02, //! CAMERA_STATUS_DISCONNECT,
		COVERT			= 0x03, //! CAMERA_STATUS_COVERTMODE,
		VIDEO_OFF		= 0x04, //! CAMERA_STATUS_VIDEOLOSS,
	}

    /// <summary>
    /// PC_TIME is 0 and therefore the default time source.
    /// </summary>
    public enum TIME_MODE : int
    {
        PC_TIME,
        NVR_TIME,
    }

    #endregion
}
