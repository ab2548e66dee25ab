/*
 * Serializable record of one device's identity and addressing (vendor, model, name, MAC, IP, mask,
 * gateway, two ports and a password), plus a response wait time and a result code. Both ports are
 * UInt16, so 0 to 65535.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class DeviceIpInstall : BaseCtrl
    {
        public int m_nResWaitTime;
        public string m_strVendorName;
        public string m_strModelName;
        public string m_strDeviceName;
        public string m_strMACAddress;
        public string m_strIPAddress;
        public string m_strSubnetMask;
        public string m_strGateway;
        public UInt16 m_nPort;
        public UInt16 m_nHttpPort;
        public string m_strPassword;
        public RES_CODE m_nResCode;
    }
}
