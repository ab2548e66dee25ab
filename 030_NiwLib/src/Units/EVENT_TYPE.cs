/*
 * Event kinds shared across the library, with implicit values counted from NONE at zero, so each
 * member's number is its position: MOTION_DETECT is 1, STORAGE_CONNECT is 17, and
 * LOGIN_USER_DELETED is 70 among 71 members. Because no member has an explicit value, deleting,
 * inserting or reordering a member silently renumbers every member after it, which changes what
 * any stored or exchanged number means. New kinds therefore belong after the last member.
 */
using System;

namespace NiwLib.Units
{
    /// <summary>
    /// Event의 종류를 구분하는 Lib 공용 Type. deprecated 된것 reserved 한 것은 유지할 것!
    /// </summary>
    public enum EVENT_TYPE
    {
        NONE,
        MOTION_DETECT,
        VIDEO_LOSS,
        ALARM,
        ALARM_IN,
        ALARM_OUT,
        CODEC_CHANGE,
        VIDEO_LOSS_END,
        SYSTEM_LOG,
        ADD_OBJECT,
        DELETE_OBJECT,
        UPDATE_OBJECT,
        MEDIA_ON,
        MEDIA_OFF,
        MEDIA_CLOSE,
        MEDIA_PLAY,
        MEDIA_PAUSE,
        STORAGE_CONNECT,
        STORAGE_DISCONNECT,
        STORAGE_AUTOSCAN,
        STORAGE_LOG,
        STORAGE_LEAVE,
        DEVICE_CONNECT,
        DEVICE_DISCONNECT,
        DEVICE_AUTOSCAN,
        DEVICE_IPINSTALL,
        DEVICE_LOG,
        CAMERA_ON,
        CAMERA_OFF,
        SERVICE_START,
        SERVICE_STOP,
        SERVICE_RESTART,
        SERVICE_FAIL,
        SERVICE_SHUTDOWN,
        RECORD_START,
        RECORD_STOP,
        RECORD_FAIL,
        BACKUP_START,
        BACKUP_STOP,
        BACKUP_FAIL,
        DISK_FULL,
        DISK_ERASE,
        DISK_FAIL,
        DISK_RECOVER,
        DISK_CHANGED,
        DISK_SPACE_INSUFFICIENT,
        TIME_CHANGED,
        POWER_FAIL,
        LOG,
        LICENSE_INVALID,
        LICENSE_VALID,
        MEDIA_INFO,
        IV_DETECT,
        IV_RULE_INFO,
        PTZ_AREA_ZOOM,
        CODEC_RECONNECT,
        CLIENTMAN_LISTEN_RESTART,
        PANORAMA_CREATED,
        SYSTEM_RESTART,
        NTP_SERVER,
        RET_ABS_SETUP_AUTH,
        AUTH_CHANGED_CAMERA,
        MEDIA_ACCESS_ERROR,
        TRACKING_OCCUR,	// CHKTRACK
        TRACKING_START,	// CHKTRACK
        TRACKING_END,	// CHKTRACK
        FACE_DETECTION_OCCUR,	//CHKFACE
        FACE_DETECTION_START,	//CHKFACE
        FACE_DETECTION_END,		//CHKFACE
        AUDIO_CODEC_CHANGED,	//CHKAUDIO
        /// <summary>
        /// Last member, value 70; a kind added after it gets 71.
        /// </summary>
        LOGIN_USER_DELETED,
    }
}
