using System;
using System.Collections.Generic;

using NetServerLib;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;

namespace DllStrgClientMan
{
    public partial class StrgClientMan
    {
        /// <summary>
        /// The system manager's answer: to the RTSP manager when it asked, else to the control
        /// session that sent the request.
        /// </summary>
        public override int OnResponse(RequestObj ResObj)
        {
            if (ResObj.PeekLastManType() == MAN_TYPE.MAN_RTSP)
            {
                MAN_TYPE nManType = MAN_TYPE.NONE;
                uint nSeqID = 0;
                ResObj.PopRequestor(ref nManType, ref nSeqID);
                IManInputSink sink = GetInputSink(MAN_TYPE.MAN_RTSP);
                return sink == null ? -1 : sink.OnResponse(ResObj);
            }

            ControlSession session = GetSession(ResObj.m_lSessionID) as ControlSession;
            if (session == null)
                return -1;
            return session.OnResponse(ResObj);
        }

        /// <summary>
        /// Units the system manager publishes (cameras, devices, users) are kept for the sessions;
        /// a changed user replaces the one of its sessions; network settings move the listeners.
        /// </summary>
        public override int OnEvent(EventObj EvtObj)
        {
            switch (EvtObj.m_nCommand)
            {
                case EVENT_TYPE.EVT_UPDATE_DEVICE:
                    foreach (BaseObj Obj in EvtObj.m_lstData)
                    {
                        Unit unit = Obj as Unit;
                        if (unit == null)
                            continue;
                        ObjectCenter.GetInstance().UpdateObject(unit);
                        if (unit is User)
                            UpdateUser((User)unit);
                    }
                    break;

                case EVENT_TYPE.EVT_UPDATE_DEVICE_DEL:
                    foreach (BaseObj Obj in EvtObj.m_lstData)
                    {
                        Unit unit = Obj as Unit;
                        if (unit != null)
                            ObjectCenter.GetInstance().DeleteObject(unit.m_nUID);
                    }
                    break;

                case EVENT_TYPE.EVT_UPDATE_NETWORK:
                    if (EvtObj.m_lstData.Count > 0 && EvtObj.m_lstData[0] is NetworkInfo)
                    {
                        int nCtrlPort = nControlPort, nMediaPortOld = nMediaPort;
                        m_NetworkInfo = (NetworkInfo)EvtObj.m_lstData[0];
                        if (m_nStatus == SERVICE_STATUS.START && (nCtrlPort != nControlPort || nMediaPortOld != nMediaPort))
                        {
                            m_SessCenter.StopListen();
                            AddAcceptors();
                            m_SessCenter.StartListen(null);
                        }
                        // The RTSP server (re)starts on the storage's network settings (its RTSP port).
                        RequestRtsp(REQ_TYPE.REQ_EVENTLOG_REGISTER_POLICY, m_NetworkInfo);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// A frame of a stream a client opened goes to that client's media session; frames of
        /// streams the RTSP manager opened go to it.
        /// </summary>
        public override int OnMedia(MediaObj MedObj)
        {
            MediaReqData ReqData = MediaCenter.GetInstance().GetMediaRequest(MedObj.m_nMediaID);
            if (ReqData == null)
            {
                IManInputSink sink = GetInputSink(MAN_TYPE.MAN_RTSP);
                return sink == null ? -1 : sink.OnMedia(MedObj);
            }

            MediaSession session = ReqData.m_MediaSess;
            if (session == null || !session.IsConnected)
                return -1;
            return session.SendMedia(ReqData, MedObj);
        }

        /// <summary>Starts (REGISTER, with the network settings) or stops (UNREGISTER) the RTSP manager's server.</summary>
        protected void RequestRtsp(REQ_TYPE nCommand, NetworkInfo networkInfo)
        {
            IManInput input = GetInput(MAN_TYPE.STRG_CLIENT);
            if (input == null)
                return;
            RequestObj ReqObj = new RequestObj();
            ReqObj.m_nCommand = nCommand;
            if (networkInfo != null)
                ReqObj.m_lstData.Add(networkInfo);
            input.Request(ReqObj);
        }

        /// <summary>Sessions of a changed user take the new copy (camera list, rights), keeping the name they logged in with.</summary>
        protected void UpdateUser(User user)
        {
            foreach (BaseSession session in GetSessionListWithType(typeof(ControlSession)))
            {
                ControlSession CtrlSess = (ControlSession)session;
                if (CtrlSess.m_User.m_nUID == user.m_nUID && CtrlSess.m_User.m_nUID != 0)
                {
                    CtrlSess.m_User.m_lstAuthCameraUID = new List<uint>(user.m_lstAuthCameraUID);
                    CtrlSess.m_User.m_nFuncPermission = user.m_nFuncPermission;
                }
            }
        }
    }
}
