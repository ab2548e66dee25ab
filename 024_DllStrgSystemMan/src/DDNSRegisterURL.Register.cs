using CommonLib;
using NiwLib.NiwInfo;

/// <summary>
/// Registration with the DDNS service the storage's DDNS settings name.
/// </summary>
partial class DDNSRegisterURL
{
    /// <summary>
    /// Registers (or, for an IPOLIS service that already accepted this storage, keeps alive) the
    /// storage's address; returns the service's error code, 0 on success.
    /// </summary>
    public int RegisterURL()
    {
        switch (m_DDNSInfo.m_nDDNSType)
        {
            case DDNS_TYPE.SAMSUNG:
                return RegisterURLQuavilorDDNS();
            case DDNS_TYPE.DYNDNS:
                return RegisterURLDynDnsDDNS();
            case DDNS_TYPE.NOIP:
                return RegisterURLNoIpDDNS();
            case DDNS_TYPE.CHANGEIP:
                return RegisterURLChangeIpDDNS();
            case DDNS_TYPE.IPOLIS:
                if (m_bConnectedIPolis)
                    return ALiveURLIPolisDDNS();
                return RegisterURLIPolisDDNS();
        }
        return 0;
    }

    /// <summary>
    /// The DDNS server to contact: the "DDNSServer" setting of the Common section when it is set
    /// (tests point it at 127.0.0.1), otherwise the service's own host.
    /// </summary>
    protected static string DDNSHost(string strDefaultHost)
    {
        string strHost = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "DDNSServer");
        return strHost != "" ? strHost : strDefaultHost;
    }
}
