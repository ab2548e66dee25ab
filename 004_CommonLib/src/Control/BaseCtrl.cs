/*
 * The document's control types derive from this, which adds a UID and a parent UID to BaseObj.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class BaseCtrl : BaseObj
    {
        public UInt32 m_nUID;
        public UInt32 m_nParentUID;
    }
}
