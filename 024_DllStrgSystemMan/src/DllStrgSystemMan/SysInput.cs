using CommonLib;
using CommonLib.IManager;

namespace DllStrgSystemMan
{
    /// <summary>
    /// The input StrgSystemMan offers to one destination manager: responses, events and media
    /// coming back from that manager go into StrgSystemMan.
    /// </summary>
    class ISysInput : IManInput
    {
        public ISysInput(BaseMan baseMan, MAN_TYPE nDestManType)
        {
            m_BaseMan = baseMan;
            m_nManType = baseMan.ManType;
            m_nDestManType = nDestManType;
        }

        public override int OnResponse(RequestObj ResObj) { return m_BaseMan.OnResponse(ResObj); }
        public override int OnEvent(EventObj EvtObj) { return m_BaseMan.OnEvent(EvtObj); }
        public override int OnMedia(MediaObj MedObj) { return m_BaseMan.OnMedia(MedObj); }
    }

    /// <summary>
    /// StrgSystemMan's end of another manager's input: requests of that manager come to
    /// StrgSystemMan.Request.
    /// </summary>
    class ISysInputSink : IManInputSink
    {
        public ISysInputSink(BaseMan baseMan, MAN_TYPE nDestManType)
        {
            m_BaseMan = baseMan;
            m_nManType = baseMan.ManType;
            m_nDestManType = nDestManType;
        }

        public override int Request(RequestObj ReqObj) { return m_BaseMan.Request(ReqObj); }
    }
}
