/*
 * Address setting kinds: NONE at zero, STATIC, then several DDNS variants.
 */
namespace NiwLib.Units
{
    public enum ADDRESS_TYPE
    {
        NONE,
        STATIC,
        PUBLIC_DDNS,
        QUAVILOR_DDNS,
        S1_DDNS,
        IPOLIS_DDNS
    }
}
