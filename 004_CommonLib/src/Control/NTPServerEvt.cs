/*
 * Serializable event pairing object ID bytes with an NTP server status.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class NTPServerEvt : BaseObj
    {
        public byte[] m_byteOID;
        public NTP_SERVER_STATUS m_nStatus;
    }
}
