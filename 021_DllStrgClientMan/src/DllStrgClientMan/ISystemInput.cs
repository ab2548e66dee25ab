/*
 * Two thin adapters tie the system manager to a BaseMan. ISystemInput passes responses, events and
 * media to it, while ISystemInputSink passes requests to it. Both mark SYSTEM as their own type.
 */
using CommonLib;
using CommonLib.IManager;

namespace DllStrgClientMan
{
    public class ISystemInput : IManInput
    {
        public ISystemInput(BaseMan baseMan, MAN_TYPE destType)
        {
            m_nManType = MAN_TYPE.SYSTEM;
            // The caller picks the destination here, whereas the sink below always targets
            // STORAGE_CLIENT.
            m_nDestManType = destType;
            m_BaseMan = baseMan;
        }

        public override int OnResponse(RequestObj ResObj) { return m_BaseMan.OnResponse(ResObj); }
        public override int OnEvent(EventObj EvtObj) { return m_BaseMan.OnEvent(EvtObj); }
        public override int OnMedia(MediaObj MedObj) { return m_BaseMan.OnMedia(MedObj); }
    }

    class ISystemInputSink : IManInputSink
    {
        public ISystemInputSink(BaseMan baseMan)
        {
            m_nManType = MAN_TYPE.SYSTEM;
            m_nDestManType = MAN_TYPE.STORAGE_CLIENT;
            m_BaseMan = baseMan;
        }

        public override int Request(RequestObj ReqObj) { return m_BaseMan.Request(ReqObj); }
    }
}
