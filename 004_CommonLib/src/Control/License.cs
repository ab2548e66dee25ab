/*
 * Serializable license fields: start and end dates held as strings, MAC, server type, serial,
 * device and client counts, and three feature switches stored as int rather than bool.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class License : BaseObj
    {
        public string m_strStartDate;
        public string m_strEndDate;
        public string m_strMACAddress;
        public UNIT_TYPE m_nServerType;
        public string m_strSerialNumber;
        public int m_nDeviceCount;
        public int m_nClientCount;
        public int m_bMacro;
        public int m_bMap;
        public int m_bATMPOS;
    }
}
