/*
 * Event sound flags, one bit each from 0x001 to 0x100, so any mix fits in one int; motion plus
 * alarm gives 0x03.
 */
namespace SETUP_UI.Common.Enums
{
    public enum EventSoundType
    {
        EVENT_SOUND_NONE,
	    EVENT_SOUND_MOTION = 0x00000001,
	    EVENT_SOUND_ALARM = 0x00000002,
	    EVENT_SOUND_VIDEOLOSS = 0x00000004,
	    EVENT_SOUND_HDD_FULL = 0x00000008,
	    EVENT_SOUND_HDD_FAIL = 0x00000010,
	    EVENT_SOUND_POWER_FAIL = 0x00000020,
	    EVENT_SOUND_IV = 0x00000040,
	    EVENT_SOUND_AUDIO = 0x00000080,
        EVENT_SOUND_DISCONNECT = 0x00000100,
    }
}
