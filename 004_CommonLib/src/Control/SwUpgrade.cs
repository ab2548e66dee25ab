/*
 * Serializable upgrade fields (unit type, file name, size and progress) with the BaseCtrl UIDs; it
 * has the same shape as CfgImport without m_nParam.
 */
using System;
using CommonLib;

namespace CommonLib.Control
{
    [Serializable]
    public class SwUpgrade : BaseCtrl
    {
        public UNIT_TYPE m_nUnitType;
        public string m_strFileName;
        public UInt32 m_nFileSize;
        public UInt32 m_nProgress;
    }
}
