using System;
using System.Collections.Generic;
using System.Threading;
using CommonLib;
using CommonLib.Control;

namespace DllStrgClientMan
{
    public partial class MediaCenter
    {
        /// <summary>
        /// Every second: streams whose control session is gone are closed at the system manager
        /// and dropped, and the bandwidth shares are worked out again. The one-shot timer is armed
        /// again at the end.
        /// </summary>
        public void OnTimer_MediaCheck(object state)
        {
            try
            {
                foreach (MediaReqData ReqData in GetMediaRequestListAllSess())
                {
                    if (StrgClientMan.GetInstance().GetSession(ReqData.m_nSessID) is ControlSession)
                        continue;

                    MediaReq req = new MediaReq();
                    req.m_nUID = ReqData.m_nUID;
                    req.m_nMediaID = ReqData.m_nMediaID;
                    req.m_aOID = ReqData.m_aOID;
                    req.m_nStreamType = ReqData.m_nStreamType;

                    RequestObj request = new RequestObj();
                    request.m_nCommand = REQ_TYPE.REQ_MEDIA_CLOSE;
                    request.m_nSeqID = StrgClientMan.GetInstance().GetNextSeqID();
                    request.m_lstData.Add(req);

                    DeleteMediaRequest(ReqData.m_nMediaID, true);
                    StrgClientMan.GetInstance().Request(request);
                }

                CalibrateBandWidth();
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(NVRUtil.LOG_PRINT_FLAG_ERROR, this, "MediaCenter::OnTimer_MediaCheck " + e.Message);
            }
            finally
            {
                Timer timer = m_Timer;
                if (timer != null)
                {
                    try { timer.Change(1000, 0); }
                    catch (ObjectDisposedException) { }
                }
            }
        }
    }
}
