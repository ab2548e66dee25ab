/*
 * Serializable export fields: object ID bytes, unit type, two file names and a UInt32 file size,
 * plus the BaseCtrl UIDs.
 */
using System;
using CommonLib;

namespace CommonLib.Control
{
    [Serializable]
    public class CfgExport : BaseCtrl
    {
        public byte[] m_byteOID;
        public UNIT_TYPE m_nUnitType;
        public string m_strFileName;
        public string m_strFileName2;
        public UInt32 m_nFileSize;
    }
}
