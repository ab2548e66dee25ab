/*
 * Serializable import fields: unit type, file name, UInt32 size, progress and one int parameter,
 * plus the BaseCtrl UIDs.
 */
using System;
using CommonLib;

namespace CommonLib.Control
{
    [Serializable]
    public class CfgImport : BaseCtrl
    {
        public UNIT_TYPE m_nUnitType;
        public string m_strFileName;
        public UInt32 m_nFileSize;
        public UInt32 m_nProgress;
        public int m_nParam;
    }
}
