/*
 * Serializable vendor entry: names, a device ID, int flags for MAC presence and update, an address
 * type string, IP, URL and two DDNS strings.
 */
using System;

using CommonLib;

namespace CommonLib.Control
{
    [Serializable]
    public class Vendor : BaseObj
    {
        public string m_strVendorName;
        public string m_strDeviceName;
        public int m_nDeviceID;
        public int m_nExistMAC;
        public int m_nUpdate;
        public string m_strAddressType; //ex) IP, Domain, ...
        public string m_strIP;
        public string m_strURL;
        public string m_strQuavilorDDNS;
        public string m_striPOLiSDDNS;
    }
}
