/*
 * Camera events for email as bits: EVENT_NONE is 0, the named bits are 0x01, 0x04 and 0x08.
 */
namespace SETUP_UI.Common.Enums
{
    public enum EmailCameraEvent
    {
        EVENT_NONE,
	    EVENT_MOTION = 0x00000001,
	    EVENT_VIDEOLOSS = 0x00000004,
	    EVENT_IV = 0x00000008,
    }
}
