/*
 * Serializable request that carries a single SYSTEM_INIT_TYPE value.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class SystemInitialize : BaseObj
    {
        public SYSTEM_INIT_TYPE m_InitType;
    }
}
