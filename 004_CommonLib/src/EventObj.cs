using System;
using System.Collections.Generic;

namespace CommonLib
{
    /// <summary>
    /// An event sent from a manager to the managers that accepted its input (OnEvent).
    /// </summary>
    [Serializable]
    public class EventObj : BaseObj, IDisposable
    {
        public EVENT_TYPE m_nCommand;
        public SUB_EVENT_TYPE m_nSubCommand;
        public uint m_nUID;
        public int m_nParam;
        public int m_nParam2;
        public uint m_lSessionID;
        public DateTime m_tEvent;
        public string m_strLogMsg;

        public List<BaseObj> m_lstData;

        public EventObj()
        {
            m_nBaseType = BASE_OBJ_TYPE.EVENT;
            m_tEvent = DateTime.UtcNow;
            m_strLogMsg = "";
            m_lstData = new List<BaseObj>();
        }

        /// <summary>
        /// Own data list with the same items.
        /// </summary>
        public EventObj Copy()
        {
            EventObj copy = (EventObj)this.MemberwiseClone();
            copy.m_lstData = new List<BaseObj>(m_lstData);
            return copy;
        }

        public void Dispose()
        {
            m_lstData.Clear();
        }
    }
}
