/*
 * Serializable BaseObj holding two RECORD_TYPE values, m_nChanged and m_nCurrent.
 */
using System;
using CommonLib.Control;

namespace CommonLib
{
    [Serializable()]
    public class RecordChanged : BaseObj
    {
        public RECORD_TYPE
            m_nChanged,
            m_nCurrent;
    }
}
