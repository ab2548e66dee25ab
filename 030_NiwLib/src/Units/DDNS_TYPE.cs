namespace NiwLib.Units
{
    /// <summary>
    /// NONE is 0 when no DDNS provider is set.
    /// </summary>
    public enum DDNS_TYPE
    {
        NONE,		//! DDNS 타입 설정값 없음
        QUAVILOR,	//! Quavilor DDNS
        DYNDNS,		//! DynDNS
        NOIP,		//! NoIP
        CHANGEIP,   //! ChangeIP
        IPOLIS      //! Ipolis
    };
}
