using System;
using System.Collections.Generic;
using System.Threading;

using NetServerLib;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;

namespace DllStrgClientMan
{
    /// <summary>
    /// Requests of the RTSP manager arrive here; they carry the RTSP requestor so that the
    /// answer goes back to it.
    /// </summary>
    class RtspInputSink : IManInputSink
    {
        public RtspInputSink(StrgClientMan baseMan)
        {
            m_nManType = MAN_TYPE.SYSTEM;
            m_nDestManType = MAN_TYPE.MAN_RTSP;
            m_BaseMan = baseMan;
        }

        public override int Request(RequestObj ReqObj)
        {
            ReqObj.PushRequestor(MAN_TYPE.MAN_RTSP, ReqObj.m_nSeqID);
            return m_BaseMan.Request(ReqObj);
        }
    }

    /// <summary>
    /// The storage's client manager: owns the acceptors of the control and media ports and their
    /// sessions, passes the sessions' requests to the system manager and routes the answers,
    /// events and frames back to the sessions (and to the RTSP manager).
    /// </summary>
    public partial class StrgClientMan : BaseMan
    {
        public static StrgClientMan m_Instance = new StrgClientMan();

        protected SessionCenter m_SessCenter;
        protected NetworkInfo m_NetworkInfo;
        protected BANDWIDTH_TYPE m_nBandWidthType;
        protected Timer m_Timer;

        public static StrgClientMan GetInstance()
        {
            return m_Instance;
        }

        public static void Release()
        {
            MediaCenter.Release();
        }

        private StrgClientMan()
        {
            m_nManType = MAN_TYPE.STORAGE_CLIENT;
            // Input toward the system manager, and the one the RTSP manager takes.
            m_lstInput.Add(new ISystemInput(this, MAN_TYPE.STRG_SYSTEM));
            m_lstInput.Add(new ISystemInput(this, MAN_TYPE.STRG_CLIENT));

            m_SessCenter = new SessionCenter();
            m_nBandWidthType = BANDWIDTH_TYPE.BANDWIDTH_DIRECT;
        }

        #region Properties

        public CLIENT_PROTOCOL_TYPE nProtocolType
        {
            // No setting (NONE, as a storage row without ProtocolType reads) means TCP.
            get { return (m_NetworkInfo == null || m_NetworkInfo.m_nProtocolType == CLIENT_PROTOCOL_TYPE.NONE) ? CLIENT_PROTOCOL_TYPE.CLIENT_PTCL_TCP : m_NetworkInfo.m_nProtocolType; }
        }

        public int nMediaPort
        {
            get { return m_NetworkInfo == null ? DEF_NETWORK.DEFAULT_MEDIA_STORAGE_PORT : m_NetworkInfo.m_nStorageMediaPort; }
        }

        public int nControlPort
        {
            get { return m_NetworkInfo == null ? DEF_NETWORK.DEFAULT_CONTROL_STORAGE_PORT : m_NetworkInfo.m_nStorageControlPort; }
        }

        public BANDWIDTH_TYPE nBandWidthType
        {
            get { return m_nBandWidthType; }
        }

        #endregion

        #region BaseMan

        public override int StartService()
        {
            NVRUtil.OutputDebugString("6-[Start Service] StrgClientMan");
            m_nStatus = SERVICE_STATUS.START;
            m_SessCenter.StartService();
            AddAcceptors();
            m_SessCenter.StartListen(null);
            m_Timer = new Timer(OnTimer, this, 10 * 1000, 10 * 1000);
            return 0;
        }

        public override int PauseService()
        {
            m_nStatus = SERVICE_STATUS.PAUSE;
            m_SessCenter.PauseService();
            return 0;
        }

        public override int ContinueService()
        {
            m_nStatus = SERVICE_STATUS.START;
            m_SessCenter.ContinueService();
            return 0;
        }

        public override int StopService()
        {
            m_nStatus = SERVICE_STATUS.STOP;
            Timer timer = m_Timer;
            m_Timer = null;
            if (timer != null)
                timer.Dispose();
            m_SessCenter.StopListen();
            m_SessCenter.DeleteSessionAll();
            m_SessCenter.StopService();
            RequestRtsp(REQ_TYPE.REQ_EVENTLOG_UNREGISTER_POLICY, null);
            return 0;
        }

        /// <summary>
        /// The RTSP manager's input: its requests come in through a sink of type MAN_RTSP, which
        /// also carries answers, events and frames back to it.
        /// </summary>
        public override int AcceptInput(IManInput Input)
        {
            if (Input == null)
                return -1;

            IManInputSink sink = new RtspInputSink(this);
            m_lstInputSink.Add(sink);
            sink.AcceptInput(Input);
            return 0;
        }

        /// <summary>
        /// A session's (or the RTSP manager's) request to the system manager; its answer comes back
        /// through OnResponse.
        /// </summary>
        public override int Request(RequestObj ReqObj)
        {
            IManInput input = GetInput(MAN_TYPE.STRG_SYSTEM);
            if (input == null)
                return -1;

            ReqObj.PushRequestor(MAN_TYPE.MAN_STREAMING, ReqObj.m_nSeqID);
            return input.Request(ReqObj);
        }

        #endregion

        #region Sessions

        protected void AddAcceptors()
        {
            m_SessCenter.DeleteAcceptorAll();
            m_SessCenter.AddAcceptor(new StorageAcceptor(typeof(ControlSession), PROTOCOL_TYPE.TCP, nControlPort));
            m_SessCenter.AddAcceptor(new StorageAcceptor(typeof(MediaSession), PROTOCOL_TYPE.TCP, nMediaPort));
            m_SessCenter.AddAcceptor(new StorageAcceptor(typeof(MediaSession), PROTOCOL_TYPE.UDP, nMediaPort));
        }

        public BaseSession GetSession(uint nSessID)
        {
            return m_SessCenter.GetSession(nSessID);
        }

        public List<BaseSession> GetSessionListWithType(Type SessType)
        {
            List<BaseSession> lst = m_SessCenter.GetSessionListWithType(SessType);
            return lst == null ? new List<BaseSession>() : new List<BaseSession>(lst);
        }

        public List<BaseSession> GetSessionListWithParentSessID(uint nParentSessID)
        {
            List<BaseSession> lst = m_SessCenter.GetSessionListWithParentSessID(nParentSessID);
            return lst == null ? new List<BaseSession>() : new List<BaseSession>(lst);
        }

        public BaseSession GetSessionWithParentSessID(uint nParentSessID, STREAM_TYPE nType)
        {
            return m_SessCenter.GetSessionWithParentSessID(nParentSessID, nType);
        }

        /// <summary>Control sessions whose client stopped sending heartbeats are closed.</summary>
        protected void OnTimer(object state)
        {
            foreach (BaseSession session in GetSessionListWithType(typeof(ControlSession)))
            {
                if (((ControlSession)session).IsExpiredHeartBeat())
                    session.DisConnect();
            }
        }

        #endregion
    }
}
