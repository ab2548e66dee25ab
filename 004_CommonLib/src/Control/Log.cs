/*
 * One serializable log entry: an ID, a type, three DateTime stamps, and user, what, before, after
 * and description strings.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class Log : BaseObj
    {
        public UInt32 m_nLogID;
        public LOG_TYPE m_nType;
        public DateTime m_nTime;
        public DateTime m_nStartTime;
        public DateTime m_nEndTime;
        public string m_strUser;
        public string m_strWhat;
        public string m_strBefore;
        public string m_strAfter;
        public string m_strDescription;
    }
}
