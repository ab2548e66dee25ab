/*
 * Address kinds numbered from 1, so 0 matches no member. The DDNS values differ from IpAddressType
 * (Quavilor 3 here, 3 there too, but iPOLiS 4 here versus 2), so converting between them needs a
 * mapping, not a cast.
 */
namespace SETUP_UI.HardwareSetup.Register.ViewModel
{
    internal enum ADDRESS_TYPE
    {
        ADD_TYPE_IP = 1,
        ADD_TYPE_URL = 2,
        ADD_TYPE_DDNS_QUAVILOR = 3,
        ADD_TYPE_DDNS_IPOLIS = 4
    }
}
