/*
 * Serializable delete request naming a camera by UID and by OID bytes, with a date and a delete
 * type.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class RecordDeleteInfo : BaseObj
    {
        public UInt32 m_nCameraUID;
        public byte[] m_byteCameraOID;
        public DateTime m_tDate;
        public RECORD_DELETE_TYPE m_deleteType;
    }
}
