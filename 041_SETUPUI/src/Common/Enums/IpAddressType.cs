/*
 * Ways a device address is given, with explicit values 0 to 3 from Static_IP.
 */
namespace SETUP_UI.Common.Enums
{
    public enum IpAddressType
    {
        Static_IP = 0,
        URL = 1,
	    iPOLiS_DDNS = 2,
	    Quavilor_DDNS = 3,
    }
}
