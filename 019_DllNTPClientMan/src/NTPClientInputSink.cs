/*
 * Input sink marked as the NTP client's, aimed at a chosen destination manager; each Request is
 * passed to the supplied delegate and its result returned.
 */
using CommonLib;
using CommonLib.IManager;
using CommonLib.Message;

namespace DllNTPClientMan
{
    public class NTPClientInputSink : IManInputSink
    {
        private DeleRequest m_deleRequest;

        public NTPClientInputSink(MAN_TYPE type, DeleRequest deleRequest)
        {
            m_nManType = MAN_TYPE.MAN_NTPCLIENT;
            m_nDestManType = type;
            m_deleRequest = deleRequest;
        }
        public override int Request(RequestObj ReqObj)
        {
            return m_deleRequest(ReqObj);
        }
    }
}
