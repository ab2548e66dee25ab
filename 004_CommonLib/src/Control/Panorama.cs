/*
 * Request and response pair keyed by object ID bytes; the response adds a creation time held as a
 * string.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class PanoramaReq : BaseObj
    {
        public byte[] m_byteOID;
    }

    [Serializable]
    public class PanoramaRes : BaseObj
    {
        public byte[] m_byteOID;
        public string m_strCreateTime;
    }
}
