/*
 * Links the master client manager to the system control manager, handing each response and event
 * it receives to the wrapped manager and returning that manager's result.
 */
using CommonLib;
using CommonLib.IManager;
using CommonLib.Control;

namespace DllMstrClientMan
{
    public class ISystemInput : IManInput
    {
        public ISystemInput(BaseMan baseMan) : base()
        {
            m_nManType = MAN_TYPE.UNIT_MSTRCTRLMAN;
            m_nDestManType = MAN_TYPE.UNIT_SYSCTRLMAN;
            m_BaseMan = baseMan;
        }

        public override int OnResponse(RequestObj ResObj)
        {
            return m_BaseMan.OnResponse(ResObj);
        }

        public override int OnEvent(EventObj EvtObj)
        {
            return m_BaseMan.OnEvent(EvtObj);
        }
    }
}
