/*
 * Serializable import fields with object ID bytes, a file name, an int size and an import type,
 * derived from BaseObj rather than BaseCtrl.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class ConfgImport : BaseObj
    {
        public byte[] m_byteOID;
        public string m_strFileName;
        public int m_nFileSize;
        public CFG_IMPORT_TYPE m_CfgImportType;
    }
}
