/*
 * Runs a manager that sits between remote storage sessions accepted over TCP and the local storage
 * manager. Requests arriving through Request are either handled here or forwarded to MAN_STORAGE
 * with this manager pushed as requestor. Responses come back through OnResponse and are routed by
 * storage UID to the matching RemoteSession via OnResponseEx. Events are dropped, sent to one
 * session, or broadcast to every session. The TCP acceptor is rebuilt on the current remote port
 * after service start, system init, config import or a successful listed update, and Dispose waits
 * for the timer callback before returning.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.ExceptionServices;
using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using CommonUtil;

using CommonLib.IManager;
using NetServerLib;

namespace DllStrgRemoteMan
{
    /// <summary>
    /// Input adapter placed in the manager's input list, typed as remote storage with storage as
    /// its destination; responses and events it receives are handed straight back to the owning
    /// manager.
    /// </summary>
    internal class ISystemInput : IManInput
    {
        public ISystemInput(BaseMan baseMan)
        {
            base.m_nManType = MAN_TYPE.MAN_REMOTE_STORAGE;
            m_nDestManType = MAN_TYPE.MAN_STORAGE;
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

    /// <summary>
    /// Acceptor that builds a RemoteSession for each accepted socket, but only when it was created
    /// with the RemoteSession type; for any other type an accepted socket gets no session.
    /// </summary>
    internal class RemoteAcceptor : BaseAcceptor
    {
        public RemoteAcceptor(Type SessionType, PROTOCOL_TYPE nPtclType, int nPort)
            : base(SessionType, nPtclType, nPort)
        { }

        public RemoteAcceptor(Type SessionType, PROTOCOL_TYPE nPtclType, string strListenAddress, int nPort)
            : base(SessionType, nPtclType, strListenAddress, nPort)
        { }



        protected override void OnAccepted(AcceptInfo Info)
        {
            try
            {
                BaseSession session = null;

                if (SessionType == typeof(RemoteSession))
                {
                    session = new RemoteSession(Info.m_Sock);
                    // Each accepted session gets a queue limit of 2560 entries.
                    session.nMaxQueueCount = 256 * 10;
                    // The session is added to the acceptor before its own accept handling runs.
                    AddSession(session);
                    ((RemoteSession)session).OnAccepted();
                }


            }
            catch (Exception e)
            {
                // Any exception while creating the session is logged at level 1 and not rethrown.
                NVRUtil.OutputDebugString(1, this, e.Message + "\n->StorageAcceptor::OnAccepted에서 예외발생!");
            }
        }
    }

    enum REMOTE_STAT
    {
        STAT_INIT = 0,
        STAT_CONNECTING = 1,
        STAT_CONNECTED = 2,
        STAT_DISCONNECTING = 3,
        STAT_DISCONNECTED = 4,
    }
	public partial class StrgRemoteMan : BaseMan       
	{
        public static StrgRemoteMan m_Instance = null;
        public SessionCenter m_SessCenter           = null;
        protected NetworkInfo m_NetworkInfo         = null;
        /// <summary>
        /// Created in StartService with a due time of 1000 ms and period 0, so the callback fires
        /// once per Change or creation rather than repeating.
        /// </summary>
        public Timer m_Timer                        = null;
        /// <summary>
        /// Gains one entry, stamped with local time, for each RES_STORAGE_OBJECT response whose
        /// result is a successful device connect.
        /// </summary>
        public List<RequestObjTime> m_lstDeviceConnect = null;
   

        /// <summary>
        /// Returns the default remote storage port until Evt_ServiceStart copies in a NetworkInfo;
        /// after that it returns that object's storage remote port.
        /// </summary>
        public int nRemotePort 
        {
            get
            {
                return m_NetworkInfo == null ? DEF_NETWORK.DEFAULT_REMOTE_STORAGE_PORT : m_NetworkInfo.m_nStorageRemotePort;
            }
        }

        public static StrgRemoteMan GetInstance()
        {
            return m_Instance;
        }

        public static void Release()
        {
        }

        /// <summary>
        /// When disposing, unmanaged cleanup runs first and the finally block makes sure base
        /// disposal still happens if that cleanup throws; the finalizer path only disposes the
        /// base.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                try
                {
                    DisposeUnManagedObjs();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Builds the single instance the first time the type is touched, which is what GetInstance
        /// later returns.
        /// </summary>
        static StrgRemoteMan()
        {
            NVRUtil.OutputDebugString("5-[Constructor] StrgRemoteMan");
            m_Instance = new StrgRemoteMan();
        }

        /// <summary>
        /// Registers exactly one input adapter and creates the session center and device-connect
        /// list; if any step throws before fInit is set, the base is disposed in the finally block.
        /// </summary>
        private StrgRemoteMan()
        {
            m_NetworkInfo = null;
            bool fInit = false;
            try
            {
                m_nManType = MAN_TYPE.MAN_REMOTE_STORAGE;

                //이 단위매니저가 특정 단위매니저와 연동을 시작하면 여기에 매핑됨.
                IManInput ReqMultiplex = new ISystemInput(this);
                m_lstInput.Add(ReqMultiplex);

                m_SessCenter = new SessionCenter();
                m_lstDeviceConnect = new List<RequestObjTime>();

                fInit = true;
            }
            finally
            {
                if (!fInit)
                    base.Dispose(true);

            }
        }

        /// <summary>
        /// Sessions are deleted before the input list is cleared, and the list is cleared while
        /// holding this object's monitor.
        /// </summary>
        private void DisposeUnManagedObjs()
        {
            m_SessCenter.DeleteSessionAll();

            Monitor.Enter(this);
            m_lstInput.Clear();
            Monitor.Exit(this);

            if (m_Timer != null)
            {
                m_Timer.Change(0, 0);
 
                using (AutoResetEvent Wait = new AutoResetEvent(false))
                {
                    // Timer.Dispose(WaitHandle) signals only after pending callbacks finish, so
                    // waiting without timeout guarantees no OnTimer call is still running once
                    // m_Timer is set to null.
                    m_Timer.Dispose(Wait);
                    Wait.WaitOne(Timeout.Infinite, false);
                }
                m_Timer = null;
            }
        }

		public override int Request(RequestObj ReqObj)
		{
			switch(ReqObj.m_nCommand)
			{
				// Connect and register requests whose first item is a StorageServer go to
				// Req_StorageConnect; other first-item types break out to the forward below.
				case REQ_TYPE.REQ_STORAGE_CONNECT:
                case REQ_TYPE.REQ_REGISTER_STORAGE:
                    // An empty data list is rejected with -1 instead of being forwarded.
                    if (ReqObj.m_lstData.Count == 0)
                    {
                        return -1;
                    }
                    else if ((ReqObj.m_lstData[0] as Unit).GetType() == typeof(StorageServer))
                    {
                        return Req_StorageConnect(ReqObj);
                    }
                    break;
                case REQ_TYPE.REQ_UPD_STORAGE:
                    return Req_UpdateObject(ReqObj);

                // A heartbeat is not sent to the storage manager; it is handed to the session for
                // its storage UID as if it were a response.
                case REQ_TYPE.REQ_STORAGE_HEARTBEAT:
                    return Req_StorageHeartBeat(ReqObj);


                case REQ_TYPE.REQ_CONFIG_IMPORT:
                    return Req_ConfigImport(ReqObj);

                // Both restart commands share one handler, which checks the command itself to
                // decide whether to stop listening first.
                case REQ_TYPE.REQ_SYSTEM_RESTART:
                case REQ_TYPE.REQ_RESTART_SERVICE:
                    return Req_ServiceRestart(ReqObj);

                case REQ_TYPE.REQ_SYSTEM_INIT:
                    return Req_SystemInit(ReqObj);

					
            }

            // Any request not returned above is forwarded to the storage manager, including
            // connect or register requests whose first item is not a StorageServer. The caller
            // always gets 0, whatever the forward returns. This manager is pushed as requestor,
            // so that the answer comes back here and on to the master.
            ReqObj.PushRequestor(m_nManType, GetNextSeqID());
            RequestEx(ReqObj, MAN_TYPE.MAN_STORAGE);
            return 0;
		}

		public override int OnResponse(RequestObj ResObj)
		{
			int nRet = -1;

			switch(ResObj.m_nCommand)
			{
				case RES_TYPE.RES_STORAGE_CONNECT:
                    // Non-StorageServer data reaches the same OnResponseEx call below, and the
                    // restart check there only applies to RES_RESTART_SERVICE, so the result is
                    // the same either way.
                    if (ResObj.m_lstData[0].GetType() == typeof(StorageServer))
                    {
                        return Res_StorageConnect(ResObj);
                    }
                    break;

                case RES_TYPE.RES_REGISTER_STORAGE:
                    return Res_StorageConnect(ResObj);

                case RES_TYPE.RES_UPD_STORAGE:
                    return Res_UpdateObject(ResObj);

                //Request Objects From Storage
				case RES_TYPE.RES_STORAGE_OBJECT:
                    Unit unit = ResObj.m_lstData[0] as Unit;

                    if (unit.GetType() == typeof(Device))
                    {
                        Device device = (Device)unit;
                        NVRUtil.OutputDebugString(2, this, Utility.NiwFormat("[RES] CMD[{0}],SUB_CMD[{1}],SEQ[{2}],StrgUID[{3}],UID[{4}],IP[{5}] : RES[{6}]",
                            ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nStorageUID, device.m_nUID, device.m_strAddress, ResObj.m_nResCode));
                    }
                    else
                    {
                        NVRUtil.OutputDebugString(2, this, Utility.NiwFormat("[RES] CMD[{0}],SUB_CMD[{1}],SEQ[{2}],StrgUID[{3}], UID[{4}] : RES[{5}]",
                            ResObj.m_nCommand, ResObj.m_nSubCommand, ResObj.m_nSeqID, ResObj.m_nStorageUID, unit.m_nUID, ResObj.m_nResCode));
                    }

                    // Only successful device connects are recorded; after logging, every
                    // RES_STORAGE_OBJECT response is also forwarded to its session below.
                    if (ResObj.m_nResCode == RES_CODE.RES_DEVICE_CONNECT_SUCCESS)
                    {
                        DateTime crntTime = DateTime.Now;
                        m_lstDeviceConnect.Add(new RequestObjTime(ResObj, crntTime));
                    }
                    break;

                case RES_TYPE.RES_CONFIG_IMPORT:
                    return Res_ConfigImport(ResObj);

                case RES_TYPE.REQ_SYSTEM_INIT:
                    return Res_SystemInit(ResObj);

                // Restart responses need no local handling here and fall through to be forwarded
                // to the session.
                case RES_TYPE.RES_RESTART_SERVICE:
                case RES_TYPE.RES_SYSTEM_RESTART:
                    break;
            }

            nRet = OnResponseEx(ResObj);
            // If forwarding a restart-service response fails, for example because no session
            // matches the storage UID, the service is stopped and restarted on the calling thread
            // after a one-second pause.
            if( nRet != 0 && ResObj.m_nCommand == RES_TYPE.RES_RESTART_SERVICE )
            {
                GetInstance().StopService();
                Thread.Sleep(1000);
                GetInstance().StartService();
            }
            return nRet;
		}

		public override int OnEvent(EventObj EvtObj)
		{
			switch(EvtObj.m_nCommand)
			{
                // Performance and traffic events are swallowed with 0 and never reach any session.
                case EVENT_TYPE.EVT_STORAGE_PERFORMANCE:
                case EVENT_TYPE.EVT_SYSTEM_PERFORMANCE:
                case EVENT_TYPE.EVT_DEVICE_PERFORMANCE:
                case EVENT_TYPE.EVT_NET_PERFORMANCE:
                case EVENT_TYPE.EVT_NET_TRAFFIC:
                    return 0;

                case EVENT_TYPE.EVT_STORAGE_LEAVE:
                    return Evt_StorageLeave(EvtObj);

                case EVENT_TYPE.EVT_SERVICE_START:
                case EVENT_TYPE.EVT_CORE_UPGRADE:
                    return Evt_ServiceStart(EvtObj);
			}

            // Every other event is broadcast to all sessions.
            return OnEventEx(EvtObj);
		}
        
        /// <summary>
        /// Marks the manager running, starts the session center and arms the one-shot timer for one
        /// second later.
        /// </summary>
        public override int StartService()
        {
            NVRUtil.OutputDebugString("5-[Start Service] StrgRemoteMan");
            m_nStatus = SERVICE_STATUS.RUNNING;
            m_SessCenter.StartService();
            m_Timer = new Timer(OnTimer, this, 1000, 0);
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
            m_nStatus = SERVICE_STATUS.RUNNING;
            m_SessCenter.ContinueService();
            return 0;
        }

        /// <summary>
        /// Listening stops first so no new sessions arrive while each existing session gets a local
        /// close event carrying its storage UID; the session center is stopped only after all of
        /// them have been notified.
        /// </summary>
        public override int StopService()
        {
            DateTime dtStart = DateTime.Now;
            NVRUtil.OutputDebugString(Utility.NiwFormat("[Stop Service (StrgRemoteMan_1) - Start] : {0}", dtStart));

            m_nStatus = SERVICE_STATUS.STOPPED;

            m_SessCenter.StopListen();

            foreach (BaseSession session in m_SessCenter.GetSessionList())
            {
                EventObj evtobj = new EventObj();
                evtobj.m_nCommand = EVENT_TYPE.EVT_STORAGE_REMOTE_CLOSE_LOCALEVENT;
                evtobj.m_nUID = ((RemoteSession)session).nStorageUID;
                ((RemoteSession)session).OnEvent(evtobj);
            }

            m_SessCenter.StopService();

            DateTime dtEnd = DateTime.Now;
            NVRUtil.OutputDebugString(Utility.NiwFormat("[Stop Service (StrgRemoteMan_1) - End] : {0}", dtEnd));

            return 0;
        }

		/// <summary>
		/// Other managers cannot attach an input here; every attempt returns -1.
		/// </summary>
		public override int AcceptInput(  IManInput rInput )
		{
			return -1;
		}

		/// <summary>
		/// Looks up the registered input for the destination manager type and returns -1 when none
		/// is registered; otherwise it returns that input's result.
		/// </summary>
		public int RequestEx( RequestObj ReqObj,MAN_TYPE nDestManType)
		{
			IManInput ReqMultiplex = null;
			ReqMultiplex = base.GetInput(nDestManType);

			if(ReqMultiplex == null)
				return -1;

			return ReqMultiplex.Request(ReqObj);
		}

		/// <summary>
		/// Returns 0 when a session exists for the response's storage UID and takes the response
		/// without throwing, regardless of what the session does with it.
		/// </summary>
		public int OnResponseEx(RequestObj ResObj)
		{
			RemoteSession target = null;

			UInt32 nResult = 0;;
			try
			{
                target = (RemoteSession)m_SessCenter.GetSessionWithStorageUID(ResObj.m_nStorageUID);
                if (target == null)
                {
                    // With no session for the storage UID, the storage facility code is OR'd with
                    // the not-exist code and returned as a negative or positive int depending on
                    // the high bit.
                    return (int)(nResult = (UInt32)(FACILITY_CODE.FC_STORAGE | (RES_CODE.RES_NOT_EXIST_STORAGE)));
                }

                target.OnResponse(ResObj);
			}
			catch (Exception e)
			{
				NVRUtil.OutputDebugString(1, this, e.Message + Utility.NiwFormat("  ->StrgRemoteMan::OnResponseEx(CMD:{0})에서 예외발생!", ResObj.m_nCommand));
                // A session that throws while handling the response is disconnected and removed
                // from the center, and the exception code is returned.
                target.DisConnect();
                m_SessCenter.DeleteSession(ResObj.m_nStorageUID);
				nResult = (UInt32)(FACILITY_CODE.FC_STORAGE | (RES_CODE.RES_EXCEPTION));
				return (int)nResult;
			}

			return 0;
		}

        /// <summary>
        /// Delivers the event to every session in the center; the return value is 0 unless a
        /// session throws.
        /// </summary>
        public int OnEventEx(EventObj EvtObj)
        {
            foreach (BaseSession session in m_SessCenter.GetSessionList())
            {
                ((RemoteSession)session).OnEvent(EvtObj);
            }
            return 0;
        }
		/// <summary>
		/// Unlike the default forward in Request, this returns the storage manager's own result,
		/// and -1 when no storage input is registered.
		/// </summary>
		public int Req_StorageConnect( RequestObj ReqObj)
		{
			IManInput ReqMultiplex = null;
			ReqMultiplex         = GetInput(MAN_TYPE.MAN_STORAGE);
			if(ReqMultiplex == null)
				return -1;
			ReqObj.PushRequestor(m_nManType, GetNextSeqID());
			return ReqMultiplex.Request(ReqObj);
		}
        
        public int Req_StorageHeartBeat(RequestObj ReqObj)
        {
            return OnResponseEx(ReqObj);
        }        
        
        /// <summary>
        /// For a system restart, listening stops and the session is answered with success before
        /// the request is forwarded, so the remote side gets its reply before storage restarts;
        /// both restart commands are then forwarded and the storage result returned.
        /// </summary>
        public int Req_ServiceRestart(RequestObj ReqObj)
        {
            if (ReqObj.m_nCommand == REQ_TYPE.REQ_SYSTEM_RESTART)
            {
                m_SessCenter.StopListen();
                ReqObj.m_nResCode = RES_CODE.RES_SUCCESS;
                OnResponseEx(ReqObj);
            }
            return RequestEx(ReqObj, MAN_TYPE.MAN_STORAGE);
        }
        
		public int Res_StorageConnect( RequestObj ResObj)
		{
			return OnResponseEx(ResObj);
		}

        public int Res_UpdateObject(RequestObj ResObj)
		{
			if (ResObj.m_lstData.Count == 0)
			{
				return -1;
			}
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_LISTED)
            {
                if (ResObj.m_nResCode == RES_CODE.RES_SUCCESS)
                {
                    m_SessCenter.DeleteAcceptorAll();
                    m_SessCenter.AddAcceptor(new RemoteAcceptor(typeof(RemoteSession), PROTOCOL_TYPE.TCP, nRemotePort));
                    m_SessCenter.StartListen();
                    return 0;
                }
                else
                {
                    m_SessCenter.StartListen();
                }
            }
            NVRUtil.OutputDebugString(2, this, Utility.NiwFormat("[RES] Noble Res_UpdateObject SEQ[{0}]", ResObj.m_nSeqID));
			return OnResponseEx(ResObj); 
		}

        /// <summary>
        /// Answers the session first, then replaces all acceptors with a single one on the current
        /// remote port and resumes listening; the session lookup result is what gets returned.
        /// </summary>
        public int Res_SystemInit(RequestObj ResObj)
        {
            int nResults = OnResponseEx(ResObj);
            m_SessCenter.DeleteAcceptorAll();
            m_SessCenter.AddAcceptor(new RemoteAcceptor(typeof(RemoteSession), PROTOCOL_TYPE.TCP, nRemotePort));
            m_SessCenter.StartListen();
            return nResults;
        }

        /// <summary>
        /// Follows the same order as Res_SystemInit: answer the session, rebuild the single
        /// acceptor, then listen.
        /// </summary>
        public int Res_ConfigImport(RequestObj ResObj)
        {
            int nResults = OnResponseEx(ResObj);
            m_SessCenter.DeleteAcceptorAll();
            m_SessCenter.AddAcceptor(new RemoteAcceptor(typeof(RemoteSession), PROTOCOL_TYPE.TCP, nRemotePort));
            m_SessCenter.StartListen();
            return nResults;
        }

        /// <summary>
        /// Sends the leave event only to the session for that storage server's UID; returns -1 for
        /// empty data, a non-StorageServer first item or no matching session.
        /// </summary>
        public int Evt_StorageLeave(EventObj EvtObj)
        {
            if (EvtObj.m_lstData.Count == 0)
                return -1;

            Unit ArcvSvr = EvtObj.m_lstData[0] as Unit;
            if (!(ArcvSvr.GetType() == typeof(StorageServer)))
                return -1;

            RemoteSession remoteSession = (RemoteSession)m_SessCenter.GetSessionWithStorageUID(ArcvSvr.m_nUID);

            if (remoteSession != null)
            {
                remoteSession.OnEvent(EvtObj);
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Acceptors are deleted and the NetworkInfo copied before the new acceptor is built,
        /// because nRemotePort reads that copy; moving the copy after AddAcceptor would bind the
        /// old port. Listening is not started here.
        /// </summary>
        public int Evt_ServiceStart(EventObj EvtObj)
        {
            if (EvtObj.m_lstData.Count == 0)
                return -1;

            if (EvtObj.m_lstData.Count > 0 && EvtObj.m_lstData[0].GetType() == typeof(NetworkInfo))
            {
                m_SessCenter.DeleteAcceptorAll();
                m_NetworkInfo = ((NetworkInfo)EvtObj.m_lstData[0]).Copy();
                m_SessCenter.AddAcceptor(new RemoteAcceptor(typeof(RemoteSession), PROTOCOL_TYPE.TCP, nRemotePort));
            }

            // A core-upgrade event is additionally broadcast to every session; the method returns
            // 0 even when no NetworkInfo was supplied.
            if (EvtObj.m_nCommand == EVENT_TYPE.EVT_CORE_UPGRADE)
            {
                foreach (BaseSession session in m_SessCenter.GetSessionList())
                {
                    ((RemoteSession)session).OnEvent(EvtObj);
                }
            }

            return 0;
        }
    }
}
