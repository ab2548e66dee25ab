using System;

namespace CGIServer.Enumerations
{
    /// <summary>The request a CGI query asks for (CGIHandle.GetCMDType).</summary>
    public enum CGIE_CMD_TYPE
    {
        UNDEFINE = 0,
        MOBILESESSION_ADD,
        MOBILESESSION_DEL,
        CAMERA_VIEW,
        PROFILE_VIEW,
        PTZ_CONTROL,
        CALENDAR_SEARCH,
        OVERLAP_COUNT,
        TIMELINE_SEARCH1,
        TIMELINE_SEARCH2,
        SYSTEM_INFO_VIEW,
        ADMIN_INFO_VIEW,
        USER_INFO_VIEW,
        GROUP_INFO_VIEW,
        ACCESS_INFO_VIEW,
    }

    /// <summary>
    /// PTZ commands as flags: move/zoom/focus and move2/zoom2/focus2 are OR-ed together, so "move=up&amp;move2=stop"
    /// gives PTZ_UP_STOP (move, then stop after a second).
    /// </summary>
    [Flags]
    public enum CGIE_PTZ_TYPE : uint
    {
        PTZ_UP = 0x001,
        PTZ_DOWN = 0x002,
        PTZ_LEFT = 0x004,
        PTZ_RIGHT = 0x008,
        ZOOM_IN = 0x010,
        ZOOM_OUT = 0x020,
        FOCUS_NEAR = 0x040,
        FOCUS_FAR = 0x080,
        STOP = 0x100,

        PTZ_IN = ZOOM_IN,
        PTZ_OUT = ZOOM_OUT,
        PTZ_NEAR = FOCUS_NEAR,
        PTZ_FAR = FOCUS_FAR,
        PTZ_STOP = STOP,

        PTZ_UP_STOP = PTZ_UP | STOP,
        PTZ_DOWN_STOP = PTZ_DOWN | STOP,
        PTZ_LEFT_STOP = PTZ_LEFT | STOP,
        PTZ_RIGHT_STOP = PTZ_RIGHT | STOP,
        PTZ_IN_STOP = ZOOM_IN | STOP,
        PTZ_OUT_STOP = ZOOM_OUT | STOP,
        PTZ_NEAR_STOP = FOCUS_NEAR | STOP,
        PTZ_FAR_STOP = FOCUS_FAR | STOP,
    }

    /// <summary>chN_codec of the profile view (not written when UNDEFINE).</summary>
    public enum CGIE_PROFILE_CODEC_TYPE
    {
        UNDEFINE = -1,
        CODEC_MJPEG = 0,
        CODEC_MPEG4 = 1,
        CODEC_H264 = 2,
    }

    /// <summary>chN_ptz of the profile view.</summary>
    public enum CGIE_PROFILE_PTZ_CAP
    {
        PTZ_DISABLE = 0,
        PTZ_ENABLE = 1,
    }

    /// <summary>chN_video of the camera view.</summary>
    public enum CGIE_CAMERA_VIDEO_STATUS
    {
        VIDEO_OFF = 0,
        VIDEO_ON = 1,
        COVERT_ALL = 2,
    }

    /// <summary>chN_audio of the camera view.</summary>
    public enum CGIE_CAMERA_AUDIO_STATUS
    {
        AUDIO_OFF = 0,
        AUDIO_ON = 1,
    }
}
