/*
 * Stream-setting change flags, one bit per setting, so several fit in one int; codec plus bitrate
 * gives 0x01 | 0x40 = 0x41.
 */
namespace SETUP_UI.Common.Enums
{
    public enum ChangeType
    {
        CHANGE_CODEC = 0x00000001,
	    CHANGE_FRAME_RATE = 0x00000002,
        CHANGE_QUALITY = 0x00000004,
	    CHANGE_RESOLUTION = 0x00000008,
	    CHANGE_COMPRESSION = 0x00000010,
	    CHANGE_BITRATECONTROL = 0x00000020,
	    CHANGE_BITRATE = 0x00000040,
	    CHANGE_GOPSIZE = 0x00000080,
    }
}
