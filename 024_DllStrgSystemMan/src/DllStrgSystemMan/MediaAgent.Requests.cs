using CommonLib;
using CommonLib.Control;

namespace DllStrgSystemMan
{
    partial class MediaAgent
    {
        /// <summary>
        /// Adds the requester's token. The stream itself is opened once: the first request goes on
        /// to the device manager (live) or the record manager (playback) and its answer comes back
        /// through MediaProvider.Res_MediaOpen; later requests on an open stream are answered here.
        /// </summary>
        public int Req_MediaOpen(RequestObj ReqObj)
        {
            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];
            MedReq.m_nAgentMID = m_nAgentMID;

            AddMediaToken(MedReq, ReqObj.PeekLastManType());

            if (m_bMediaOpened)
            {
                ReqObj.m_nResCode = RES_CODE.RES_OK;
                return StrgSystemMan.GetInstance().OnResponseEx(ReqObj);
            }

            m_bMediaOpened = true;
            m_tLastMediaReceived = CommonUtil.Win32API.GetTickCount();
            if (MedReq.m_aOID == null)
                MedReq.m_aOID = m_btUID;

            if (MedReq.m_nStreamType == STREAM_TYPE.STREAM_TYPE_PB || MedReq.m_nStreamType == STREAM_TYPE.STREAM_TYPE_PB_DOWNLOAD)
                return StrgSystemMan.GetInstance().RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);

            return StrgSystemMan.GetInstance().RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
        }

        /// <summary>
        /// Play, pause, seek and speed of the stream go to the manager that delivers it; the
        /// stream is named there by this agent's media ID.
        /// </summary>
        public int Req_MediaControl(RequestObj ReqObj)
        {
            MediaCtrl MedCtrl = (MediaCtrl)ReqObj.m_lstData[0];
            MedCtrl.m_lstMediaID[0] = m_nAgentMID;

            if (m_nStreamType == STREAM_TYPE.STREAM_TYPE_PB || m_nStreamType == STREAM_TYPE.STREAM_TYPE_PB_DOWNLOAD)
                return StrgSystemMan.GetInstance().RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);

            return StrgSystemMan.GetInstance().RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
        }
    }
}
