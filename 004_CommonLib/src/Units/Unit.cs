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

        public Unit()
        {
            // Marks the object as a unit for the m_nBaseType checks of the managers; the names
            // start empty, as the database layer binds them as they are.
            m_nBaseType = BASE_OBJ_TYPE.UNIT;
            m_strName = "";
            m_strDescription = "";
        }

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

        // Callers pass the status as UNIT_STATUS or uint; these hand it to the int forms.
        public void SetUnitStatus(UNIT_STATUS status) { SetUnitStatus((int)status); }
        public void AddUnitStatus(UNIT_STATUS status) { AddUnitStatus((int)status); }
        public void AddUnitStatus(uint status) { AddUnitStatus((int)status); }
        public void SubtractUnitStatus(UNIT_STATUS status) { SubtractUnitStatus((int)status); }
        public void SubtractUnitStatus(uint status) { SubtractUnitStatus((int)status); }
    }
}
