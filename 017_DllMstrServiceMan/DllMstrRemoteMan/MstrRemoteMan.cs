using System;
using System.Collections.Generic;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;

namespace DllMstrRemoteMan
{
    /// <summary>
    /// Sink of the system manager's input toward the remote manager: its requests reach
    /// MstrRemoteMan.Request; responses and events go back through the accepted input.
    /// </summary>
    public class RemoteManInputSink : IManInputSink
    {
        private DeleRequest m_deleRequest;

        public RemoteManInputSink(MAN_TYPE type, DeleRequest deleRequest)
        {
            m_nManType = MAN_TYPE.REMOTE_MAN;
            m_nDestManType = type;
            m_deleRequest = deleRequest;
        }

        public override int Request(RequestObj ReqObj)
        {
            return m_deleRequest.Invoke(ReqObj);
        }
    }

    /// <summary>
    /// The master's remote manager: one link (StorageSession) to each storage server the system
    /// manager asks it to connect (REQ_CONNECT, sent for every storage of its object list once this
    /// manager reports STORAGE_SERVICE_START). Other storage requests travel on the link of their
    /// m_nStorageUID; the storage's responses and events come back to the system manager, and a
    /// link that logs in or goes away is reported as CONNECT_STORAGE / DISCONNECT_STORAGE.
    /// </summary>
    public class MstrRemoteMan : BaseMan
    {
        private static readonly MstrRemoteMan m_Instance;

        private RemoteManInputSink m_ISysManSink;
        private Dictionary<uint, StorageSession> m_dicSession = new Dictionary<uint, StorageSession>();
        private Timer m_Timer = null;

        static MstrRemoteMan()
        {
            m_Instance = new MstrRemoteMan();
        }

        private MstrRemoteMan()
        {
            m_nManType = MAN_TYPE.REMOTE_MAN;
            m_ISysManSink = new RemoteManInputSink(MAN_TYPE.SYSTEM_MAN, new DeleRequest(this.Request));
        }

        public static MstrRemoteMan GetInstance()
        {
            return m_Instance;
        }

        public static void Release()
        {
            m_Instance.StopService();
        }

        public override int AcceptInput(IManInput input)
        {
            if (input.ManType != MAN_TYPE.SYSTEM_MAN)
                return -1;
            m_lstInputSink.Add(m_ISysManSink);
            m_ISysManSink.AcceptInput(input);
            return 0;
        }

        public override int StartService()
        {
            NVRUtil.OutputDebugString("[Start Service] MstrRemoteMan");
            m_nStatus = SERVICE_STATUS.RUNNING;
            if (m_Timer == null)
                m_Timer = new Timer(OnTimer, null, 1000, DEF_NETWORK.HEARTBEAT_TIME);
            return 0;
        }

        public override int PauseService()
        {
            m_nStatus = SERVICE_STATUS.PAUSE;
            return 0;
        }

        public override int ContinueService()
        {
            m_nStatus = SERVICE_STATUS.RUNNING;
            return 0;
        }

        public override int StopService()
        {
            m_nStatus = SERVICE_STATUS.STOPPED;
            if (m_Timer != null)
            {
                using (AutoResetEvent Wait = new AutoResetEvent(false))
                {
                    m_Timer.Dispose(Wait);
                    Wait.WaitOne();
                }
                m_Timer = null;
            }

            List<StorageSession> lstSession;
            lock (m_dicSession)
            {
                lstSession = new List<StorageSession>(m_dicSession.Values);
                m_dicSession.Clear();
            }
            foreach (StorageSession session in lstSession)
                session.OnDisConnectedEx(0);
            return 0;
        }

        /// <summary>
        /// REQ_CONNECT opens (or keeps) the link to the storage it carries; every other request goes
        /// to the storage of its m_nStorageUID, refused with SERVER_NOT_CONNECTED while that storage
        /// is not logged in.
        /// </summary>
        public override int Request(RequestObj ReqObj)
        {
            if (ReqObj.m_nCommand == REQ_TYPE.REQ_CONNECT)
                return Req_Connect(ReqObj);

            StorageSession session = GetSession(ReqObj.m_nStorageUID);
            if (session == null || !session.bLogin)
            {
                ReqObj.m_nResCode = RES_CODE.SERVER_NOT_CONNECTED;
                return -1;
            }
            return session.SendRequest(ReqObj);
        }

        private int Req_Connect(RequestObj ReqObj)
        {
            StorageServer storage = ReqObj.m_lstData.Count > 0 ? ReqObj.m_lstData[0] as StorageServer : null;
            if (storage == null)
                return -1;

            StorageSession session;
            lock (m_dicSession)
            {
                if (!m_dicSession.TryGetValue(storage.m_nUID, out session))
                {
                    session = new StorageSession(storage);
                    m_dicSession.Add(storage.m_nUID, session);
                }
                else
                {
                    session.Storage = storage;
                }
            }
            session.ConnectStorage();
            return 0;
        }

        public StorageSession GetSession(uint nStorageUID)
        {
            lock (m_dicSession)
            {
                StorageSession session;
                return m_dicSession.TryGetValue(nStorageUID, out session) ? session : null;
            }
        }

        /// <summary>
        /// Until the system manager has asked for a storage link, the service start is announced
        /// (it answers by connecting every storage of its object list); then each link is kept:
        /// reconnected when down, heartbeat when logged in.
        /// </summary>
        private void OnTimer(object state)
        {
            if (m_nStatus != SERVICE_STATUS.RUNNING)
                return;

            List<StorageSession> lstSession;
            lock (m_dicSession)
            {
                lstSession = new List<StorageSession>(m_dicSession.Values);
            }

            if (lstSession.Count == 0)
            {
                RequestObj ResObj = new RequestObj();
                ResObj.m_nCommand = REQ_TYPE.STORAGE_SERVICE_START;
                ResObj.m_nResCode = RES_CODE.SUCCESS;
                m_ISysManSink.OnResponse(ResObj);
                return;
            }

            foreach (StorageSession session in lstSession)
                session.OnTimer();
        }

        /// <summary>
        /// A storage's answer: the requestor entry the asking manager pushed (RequestToRemoting)
        /// is taken off, and the answer goes back to that manager, as 024's OnResponseEx does.
        /// </summary>
        public void OnStorageResponse(RequestObj ResObj)
        {
            MAN_TYPE nManType = MAN_TYPE.NONE;
            uint nSeqID = 0;
            if (ResObj.PopRequestor(ref nManType, ref nSeqID) < 0)
                return;

            IManInputSink InputSink = GetInputSink(nManType);
            if (InputSink != null)
                InputSink.OnResponse(ResObj);
        }

        public void OnStorageEvent(EventObj EvtObj)
        {
            m_ISysManSink.OnEvent(EvtObj);
        }

        public void OnStorageConnected(StorageSession session, StorageServer storage)
        {
            using (EventObj EvtObj = new EventObj())
            {
                EvtObj.m_nCommand = EVENT_TYPE.CONNECT_STORAGE;
                EvtObj.m_nUID = session.nStorageUID;
                EvtObj.m_lstData.Add(storage);
                m_ISysManSink.OnEvent(EvtObj);
            }
        }

        public void OnStorageDisConnected(StorageSession session)
        {
            using (EventObj EvtObj = new EventObj())
            {
                EvtObj.m_nCommand = EVENT_TYPE.DISCONNECT_STORAGE;
                EvtObj.m_nUID = session.nStorageUID;
                EvtObj.m_lstData.Add(session.Storage);
                m_ISysManSink.OnEvent(EvtObj);
            }
        }
    }
}
