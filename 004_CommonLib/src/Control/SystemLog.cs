/*
 * Serializable log query and result: storage UID, start and end times, a filter, and a list of Log
 * entries that is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class SystemLog : BaseObj
    {
        public UInt32 m_nStorageUID;
        public DateTime m_tStart;
        public DateTime m_tEnd;
        public LOG_FILTER_TYPE m_LogFilter;
        public List<Log> m_lstLog;
    }
}
