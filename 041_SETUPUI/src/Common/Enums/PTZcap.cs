/*
 * PTZ capability bits, one per feature from pan (0x1) to tour (0x80000), so a camera's whole
 * capability set fits in one int and can be tested with AND or HasFlag.
 */
using System;

namespace SETUP_UI.Common.Enums
{
    /// <summary>
    /// With [Flags], ToString prints combined values as member lists, e.g. 0x03 prints as
    /// "CAP_PTZ_PAN, CAP_PTZ_TILT".
    /// </summary>
    [Flags]
    public enum PTZcap
    {
        CAP_PTZ_NONE = 0x00000000,
	    CAP_PTZ_PAN = 0x00000001,
	    CAP_PTZ_TILT = 0x00000002,
	    CAP_PTZ_ZOOM = 0x00000004,
	    CAP_PTZ_IRIS = 0x00000008,
	    CAP_PTZ_FOCUS = 0x00000010,
	    CAP_PTZ_POWER = 0x00000020,
	    CAP_PTZ_PRESET = 0x00000040,
	    CAP_PTZ_FUNCTION = 0x00000080,
	    CAP_PTZ_MENU = 0x00000100,
	    CAP_PTZ_BRIGHTNESS = 0x00000200,
	    CAP_PTZ_CONTRAST = 0x00000400,
	    CAP_PTZ_SPEED = 0x00000800,
    	CAP_PTZ_FREE_MOVE = 0x00001000,
    	CAP_PTZ_SPEED_ZOOM = 0x00002000,
    	CAP_PTZ_AREA_ZOOM = 0x00004000,
    	CAP_PTZ_AUTOPAN = 0x00008000,
	    CAP_PTZ_SCAN = 0x00010000,
	    CAP_PTZ_PATTERN = 0x00020000,
	    CAP_PTZ_SWING = 0x00040000,
	    CAP_PTZ_TOUR = 0x00080000,
    }
}
