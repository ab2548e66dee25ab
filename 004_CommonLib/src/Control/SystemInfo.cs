/*
 * Serializable network identity: MAC address, NIC and IP address strings.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class SystemInfo : BaseObj
    {
        public string m_strMACAddress;
        public string m_strNIC;
        public string m_strIPAddress;
    }
}
