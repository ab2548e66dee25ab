/*
 * ExternalControlList carries a count and a list of ExternalControlUnit entries, each with type,
 * status, index and name. Nothing here ties m_nCount to the list's length.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class ExternalControlList : BaseObj
    {
        /// <summary>
        /// Each new object gets its own zero-filled 10-byte array, while m_aReserved and m_list
        /// start null.
        /// </summary>
        public byte[] m_aOID = new byte[10];
        public UInt32 m_nUID;
        public byte[] m_aReserved;
        public UInt32 m_nCount;
        public List<ExternalControlUnit> m_list;
        public UInt32 m_nParentPID;
    }

    [Serializable]
    public class ExternalControlUnit : BaseObj
    {
        public byte[] m_aOID = new byte[10];
        public UInt32 m_nUID;
        public EXTERNAL_CONTROL_TYPE m_nType;
        public EXTERNAL_AUX_STATUS m_nStatus;
        public UInt16 m_nIndex;
        public string m_strName;
        public UInt32 m_nParentPID;
    }
}
