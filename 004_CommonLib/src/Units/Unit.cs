using System;

namespace CommonLib.Units
{
    [Serializable]
    public class Unit : BaseObj
    {
        public UInt32 m_nUID;
        public UNIT_TYPE m_nType;
        public int m_nDepthP;
        public int m_nDepthL;
        public UInt32 m_nParentPID;
        public UInt32 m_nParentLID;

        public String m_strName;
        public int m_nStatus;
        public String m_strDescription;

        public EVENT_TYPE m_nEventType; //for unit selected info for event

        public void SetUnitStatus(int status)
        {
            m_nStatus = status;
        }

        public void AddUnitStatus(int status)
        {
            // Status is a bit set; this adds the given bits and keeps the others.
            m_nStatus |= status; //OR .. to set flag
        }

        public void SubtractUnitStatus(int status)
        {
            // Clears only the given bits.
            m_nStatus &= ~status; //AND NOT .. to clear flag
        }
    }
}
