/*
 * Recording trigger bits 0x01 to 0x20, 0 meaning none; continuous plus motion is 0x03.
 */
namespace SETUP_UI.Common.Enums
{
    public enum SCHEDULE_EVENT_TYPE
    {
        SCHEDULE_EVENT_NONE = 0x00,
	    CONTINUOUS = 0x01,
	    MOTION = 0x02,
	    ALARM = 0x04,
        VIDEOLOSS = 0x08,
        IV = 0x10,
        AD = 0x20,
    }
}
