namespace SETUP_UI.HardwareSetup.Register
{
    /// <summary>
    /// Address type numbering used by device registration; zero means none. Values differ from
    /// IpAddressType and ADDRESS_TYPE.
    /// </summary>
    internal enum VNPE_DEVICE_ADDR_TYPE
    {
	    TYPE_NONE		= 0,
	    STATIC_IP		= 1,	// static IP
        QUAVILOR_DDNS	= 2,	// Quavilor DDNS
        S1_DDNS			= 3,	// Quavilor S1 DDNS
	    URL				= 4,	// URL
	    IPOLIS_DDNS		= 5
    }
}
