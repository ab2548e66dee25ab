/*
 * Bits picking which setting groups to reset, hardware (0x01) to system (0x20); recording plus
 * event is 0x06.
 */
namespace SETUP_UI.Common.Enums
{
    public enum SystemInit
    {
        SYSTEM_INIT_NONE,
	    SYSTEM_INIT_HARDWARE = 0x00000001,
	    SYSTEM_INIT_RECORDING = 0x00000002,
	    SYSTEM_INIT_EVENT = 0x00000004,
	    SYSTEM_INIT_BACKUP = 0x00000008,
	    SYSTEM_INIT_NETWORK = 0x00000010,
	    SYSTEM_INIT_SYSTEM = 0x00000020,
    }
}
