/*
 * Describes a device unit: its identity, vendor and model strings, address and ports, login and
 * connection flags. The constructor sets the fields to empty or zero defaults, Copy makes a
 * shallow copy, and Dispose follows the standard dispose pattern.
 */
using System;

namespace CommonLib.Units
{
    [Serializable]
    public class Device : Unit, IDisposable
    {
        public Byte[] m_byteOID;

        public UNIT_CAP m_nUnitCap;
        public String m_strVendorName;
        public String m_strModelName;
        public String m_strVersion;
        public String m_strMACAddress;

        public int m_nAddressType;
        public String m_strAddress; //device ip
        public int m_nDevicePort; // device port
        public int m_nHttpPort; //http port

        public String m_strUserID;
        public String m_strPassword;

        public int m_nEnc;
        public int m_nPriority;
        public int m_nActivateCameraCount;

        public bool m_bReconnect;
        public String m_strDDNSID;
        public String m_strDisplayName;

        public int m_nProtocolType;

        public Device()
        {
            m_nUnitCap = UNIT_CAP.NONE;
            m_strVendorName = "";
            m_strModelName = "";
            m_strVersion = "";
            m_strMACAddress = "";

            m_nAddressType = 0;
            m_strAddress = "";
            m_nDevicePort = 0;
            m_nHttpPort = 0;

            m_strUserID = "";
            m_strPassword = "";

            m_nEnc = 0;
            // Ten bytes, the size that NVRUtil's OID converters accept.
            m_byteOID = new byte[10];

            m_nActivateCameraCount = 0;
            m_bReconnect = false;
            m_strDDNSID = "";
            m_strDisplayName = "";

            m_nProtocolType = 0;
        }

        //Cloning Support
        public Device Copy()
        {
            // The copy is shallow and shares m_byteOID, so writing into its bytes also changes the
            // original.
            return (Device)this.MemberwiseClone();
        }
        //Cloning Support

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Dispose(true) does nothing in this class, and a subclass can override it.
        /// SuppressFinalize then skips finalization for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
