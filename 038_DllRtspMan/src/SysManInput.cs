/*
 * Adapters that plug the RTSP manager into the manager framework by forwarding each callback to a
 * delegate given at construction. SysManInput passes responses, events and media to its delegates,
 * and RtspManagerInputSink passes requests to its delegate. Both set their own manager type to
 * MAN_TYPE_RTSP.
 */
using CommonLib;
using CommonLib.IManager;
using CommonLib.Control;
using CommonLib.Network;
using DllStrgClientMan;
using CommonLib.Classes;
using CommonLib.Units;

namespace DllRtspMan
{
    public class SysManInput : IManInput
    {
        DeleOnResponse m_deleResponse;
        DeleOnEvent m_deleEvent;
        DeleOnMedia m_deleMedia;

        /// <summary>
        /// With this constructor only OnResponse may be used; the event and media delegates stay
        /// null.
        /// </summary>
        public SysManInput(MAN_TYPE type, DeleOnResponse deleResponse)
        {
            // m_nManType is this side's type, and m_nDestManType is the peer type passed in.
            m_nManType = MAN_TYPE.MAN_TYPE_RTSP;
            m_nDestManType = type;
            m_deleResponse = deleResponse;
        }

        public SysManInput(MAN_TYPE type, DeleOnResponse deleResponse, DeleOnEvent deleEvent, DeleOnMedia deleMedia)
        {
            m_nManType = MAN_TYPE.MAN_TYPE_RTSP;
            m_nDestManType = type;
            m_deleResponse = deleResponse;
            m_deleEvent = deleEvent;
            m_deleMedia = deleMedia;
        }

        #region Callbacks
        public override int OnResponse(RequestObj resObj)
        {
            return m_deleResponse(resObj);
        }

        public override int OnEvent(EventObj eventObj)
        {
            return m_deleEvent(eventObj);
        }

        public override int OnMedia(MediaObj mediaObj)
        {
            return m_deleMedia(mediaObj);
        }
        #endregion
    }

    public class RtspManagerInputSink : IManInputSink
    {
        DeleRequest m_deleRequest;

        public RtspManagerInputSink(DeleRequest deleRequest)
        {
            m_nManType = MAN_TYPE.MAN_TYPE_RTSP;
            m_deleRequest = deleRequest;
        }

        /// <summary>
        /// Returns the delegate's result unchanged.
        /// </summary>
        public override int Request(RequestObj ReqObj)
        {
            return m_deleRequest(ReqObj);
        }
    }
}
