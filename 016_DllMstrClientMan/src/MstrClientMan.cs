/*
 * Runs the master's control-client network service as a singleton manager between connected
 * control sessions and the system control manager. StartService asks the system manager for the
 * master's network information, keeps it, and listens on the control port through a MasterAcceptor
 * that creates a ControlSession per connection. Sessions send requests upward through
 * RequestToSysMan. Responses come back through OnResponse to the session with the matching ID, and
 * events go through OnEvent to every other session. A REQ_RT_MSTR_REG_IP response rebuilds the
 * listener from the stored master information.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Runtime.ExceptionServices;

using NetServerLib;

using CommonLib;
using CommonLib.Units;
using CommonLib.IManager;
using CommonLib.Control;

namespace DllMstrClientMan
{
	public class MstrClientMan : BaseMan
    {
        /// <summary>
        /// Created once when the type initializes; GetInstance returns it and Release does nothing,
        /// so the instance lives for the whole process.
        /// </summary>
        public static MstrClientMan m_Instance = new MstrClientMan();


        public static MstrClientMan GetInstance()
        {
            return m_Instance;
        }

        public static void Release()
        {
        }


        protected NetServerMan m_ServerMan;
        protected MasterServer m_Master;

        protected int m_nMediaPort;
        protected int m_nCtrlPort;

        /// <summary>
        /// If any step throws before bean is set, the finally block calls the base Dispose(true),
        /// not this class's override, so dt is skipped and the exception still propagates.
        /// </summary>
        private MstrClientMan()
        {
            bool bean = false;

            try
            {
                m_nManType = MAN_TYPE.UNIT_MSTRCTRLMAN;

                IManInput iSystemInput = new ISystemInput(this);
                m_lstInput.Add(iSystemInput);

                // Process-wide limits for worker and I/O threads, which also run the sessions'
                // heartbeat timer callbacks.
                ThreadPool.SetMinThreads(5, 5);
                ThreadPool.SetMaxThreads(15, 15);

                m_ServerMan = new NetServerMan();

                bean = true;
            }
            finally
            {
                if (!bean)
                {
                    base.Dispose(true);
                }
            }
        }

        #region Dispose

        /// <summary>
        /// Marks the service released, then clears both input lists under the lock on this
        /// instance.
        /// </summary>
        private void dt()
        {
            m_nStatus = SERVICE_STATUS.RELEASE;
            Monitor.Enter(this);
            m_lstInput.Clear();
            m_lstInputSink.Clear();
            Monitor.Exit(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool t)
        {
            if (t)
            {
                try
                {
                    dt();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }


        #endregion


        #region BaseMan Method

        public override int OnMedia(MediaObj MedObj)
        {
            return 0;
        }

        public override int StartService()
        {
            m_nStatus = SERVICE_STATUS.START;

            // The request is used synchronously: after RequestToSysMan returns, whatever object
            // sits at index 0 is taken as the master's info, so the system manager must have
            // filled or replaced it by then.
            RequestObj ReqObj = new RequestObj();
            MasterServer NewMaster = new MasterServer();

            ReqObj.m_nCommand = REQ_TYPE.MYINFO;
            ReqObj.m_nSubCommand = SUB_REQ_TYPE.MASTER_MYINFO;
            ReqObj.m_lstData.Add(NewMaster);

            RequestToSysMan(ReqObj);

            MasterServer Master = (MasterServer)ReqObj.m_lstData[0];
            m_Master = Master;

            // Existing acceptors are removed so only the one added below remains.
            m_ServerMan.DeleteAcceptorAll();

            // Only the first NIC is used: if its MAC string is all zeros the acceptor gets just
            // the control port, otherwise it also binds to that NIC's IP address.
            if (Master.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress == "00:00:00:00:00:00")
            {
                m_ServerMan.AddAcceptor(new MasterAcceptor(typeof(ControlSession), PROTOCOL_TYPE.NIW, Master.m_NetworkInfo.m_nMasterControlPort));
            }
            else
            {
                NetworkInfo NetInfo = Master.m_NetworkInfo;
                m_ServerMan.AddAcceptor(new MasterAcceptor(typeof(ControlSession), PROTOCOL_TYPE.NIW, NetInfo.m_lstNicInfo[0].m_strIPAddress, NetInfo.m_nMasterControlPort));
            }

            NetworkInfo info = Master.m_NetworkInfo;
            NVRUtil.OutputDebugString(1, this, string.Format("[MstrClientMan.StartService] m_ServerMan->AddAcceptor mac[{0}] ip[{1}] port[{2}]", Master.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress, info.m_lstNicInfo[0].m_strIPAddress, info.m_nMasterControlPort));
            m_ServerMan.Start();
            return 0;
        }

        /// <summary>
        /// Pause, continue and stop record the status before forwarding to the server manager, and
        /// each returns 0.
        /// </summary>
        public override int PauseService()
        {
            m_nStatus = SERVICE_STATUS.PAUSE;
            m_ServerMan.Pause();
            return 0;
        }

        public override int ContinueService()
        {
            m_nStatus = SERVICE_STATUS.START;
            m_ServerMan.Continue();
            return 0;
        }

        public override int StopService()
        {
            NVRUtil.OutputDebugString(1, this, string.Format("[Stop Service - Start]"));
            m_nStatus = SERVICE_STATUS.STOP;
            m_ServerMan.Stop();
            NVRUtil.OutputDebugString(1, this, string.Format("[Stop Service - End]"));
            return 0;
        }

        /// <summary>
        /// Returns 0 without storing the input.
        /// </summary>
        public override int AcceptInput(IManInput Input)
        {
            return 0;
        }

        /// <summary>
        /// The system manager's late answer to a session's request (a create or delete the storage
        /// has confirmed): to the session that asked.
        /// </summary>
        public override int OnResponse(RequestObj ResObj)
        {
            // The master's address changed: listen on the new one.
            if (ResObj.m_nCommand == REQ_TYPE.REQ_RT_MSTR_REG_IP)
                return RestartListen();

            // The as-cast yields null for an unknown ID or a non-control session; either way the
            // response is dropped with -1.
            ControlSession session = GetSession(ResObj.m_lSessionID) as ControlSession;
            if (session == null)
                return -1;
            session.OnResponse(ResObj);
            return 0;
        }

        /// <summary>The system manager's events: to every session but the one they came from.</summary>
        public override int OnEvent(EventObj EvtObj)
        {
            SendEventToClientsWithoutRequestor(EvtObj);
            return 0;
        }

        #endregion

        /// <summary>
        /// Uses m_Master as it stands, so it listens on a new address only if that object already
        /// holds it. Returns 0 even when no master info has been loaded.
        /// </summary>
        public int RestartListen()
        {
            if (m_Master == null)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("RestartListen() m_Master is null!! @@@@@"));
                return 0;
            }

            // Listening stops before the acceptors are replaced and restarts only after the new
            // one is added.
            m_ServerMan.StopListen();

            m_ServerMan.DeleteAcceptorAll();
            if (m_Master.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress == "00:00:00:00:00:00")
            {
                m_ServerMan.AddAcceptor(new MasterAcceptor(typeof(ControlSession), PROTOCOL_TYPE.NIW, m_Master.m_NetworkInfo.m_nMasterControlPort));
            }
            else
            {
                NetworkInfo NetInfo = m_Master.m_NetworkInfo;
                m_ServerMan.AddAcceptor(new MasterAcceptor(typeof(ControlSession), PROTOCOL_TYPE.NIW, NetInfo.m_lstNicInfo[0].m_strIPAddress, NetInfo.m_nMasterControlPort));
            }

            m_ServerMan.StartListen();

            return 0;
        }

        /// <summary>
        /// Stamps the request with this manager's type and a fresh sequence ID before passing it to
        /// the system manager's input. Returns that input's result, or -1 if no such input is
        /// registered.
        /// </summary>
        public int RequestToSysMan(RequestObj reqObj)
        {
            IManInput iinput = GetInput(MAN_TYPE.UNIT_SYSCTRLMAN);

            if (iinput != null)
            {
                reqObj.PushRequestor(m_nManType, GetNextSeqID());
                return iinput.Request(reqObj);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, copying from a snapshot of the
        /// server's control sessions.
        /// </summary>
        public void GetSessionList(List<BaseSession> lstSession)
        {
            List<BaseSession> lstBaseSession = new List<BaseSession>(m_ServerMan.GetSessionListWithType(typeof(ControlSession)));
            foreach (ControlSession session in lstBaseSession)
            {
                lstSession.Add(session);
            }
        }

        public BaseSession GetSession(uint nSessID)
        {
            return m_ServerMan.GetSession(nSessID);
        }

        protected void SendEventToClientsWithoutRequestor(EventObj EvtObj)
        {
            // Iterates a copy of the session list and skips the source session, so an event from
            // session 3 reaches sessions 1, 2 and 4.
            foreach (ControlSession ssn in new List<BaseSession>(m_ServerMan.GetSessionListWithType(typeof(ControlSession))))
            {
                if (EvtObj.m_lSessionID != ssn.nSessID)
                {
                    ssn.OnEvent(EvtObj);
                }
            }
        }

        /// <summary>
        /// Delivers to the first session in the given list whose ID matches, then stops; with no
        /// match nothing is sent.
        /// </summary>
        protected void SendEventToClient(uint sessionID, EventObj EvtObj, List<BaseSession> lstSession)
        {
            foreach (ControlSession ssn in lstSession)
            {
                if (sessionID == ssn.nSessID)
                {
                    ssn.OnEvent(EvtObj);
                    break;
                }
            }
        }
    }
}
