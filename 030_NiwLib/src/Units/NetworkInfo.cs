using System;

namespace NiwLib.Units
{
    /// <summary>
    /// The server ports NiwLib's OLEDBAdapter reads and writes.
    /// </summary>
    [Serializable]
    public class NetworkInfo
    {
        public int m_nMasterControlPort;
        public int m_nStorageRemotePort;
        public int m_nStorageControlPort;
        public int m_nStorageMediaPort;
        public int m_nReservedPort;
    }
}
