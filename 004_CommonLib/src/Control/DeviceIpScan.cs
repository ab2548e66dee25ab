/*
 * Serializable scan entry with the same identity and address fields as DeviceIpInstall. It uses a
 * scan wait time instead, adds model type, UUID and an install flag, and has no password or result
 * code.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class DeviceIpScan : BaseCtrl
    {
        public int m_nScanWaitTime;
        public string m_strVendorName;
        public string m_strModelName;
        public string m_strDeviceName;
        public string m_strMACAddress;
        public string m_strIPAddress;
        public string m_strSubnetMask;
        public string m_strGateway;
        public UInt16 m_nPort;
        public UInt16 m_nHttpPort;
        public bool m_bIpInstall;
        public string m_strModelType;
        public string m_strUUID;
    }
}
