/*
 * Serves one accepted control connection for the master, keeping the session's client type,
 * protocol type and current user, and relays its requests to the system manager through the
 * MstrClientMan singleton. The constructor starts a one-shot thread-pool timer that re-arms itself
 * on each tick. Once more than m_nHeartbeatTime timer periods have passed since m_lastTickCount,
 * the timer disconnects the session, unless a configuration import or export is running. On
 * disconnect the timer is stopped and a LOGOUT request is sent. Setup authentication first builds,
 * under a lock on the session, a list of every control session's ID and client type.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using NetServerLib;
using NiwLib.NiwInfo;

using CommonUtil;
using CommonLib;
using CommonLib.Units;
using CommonLib.IManager;
using CommonLib.Control;

namespace DllMstrClientMan
{
    public partial class ControlSession : BaseSession
    {
        /// <summary>
        /// Request, response and event managers, one set per session; the response and event
        /// managers also get the current user in SetCurrentUserGroup.
        /// </summary>
        private RequestManager m_ReqMan;
        private ResponseManager m_ResMan;
        private EventManager m_EvtMan;

        /// <summary>
        /// Ten-byte buffer allocated by the connection constructor; the parameterless constructor
        /// leaves it null.
        /// </summary>
        private byte[] m_aDeviceID;

        /// <summary>
        /// One-shot timer (period 0) that OnTimerHeartBeat re-arms; StopHeartBeatTimer sets it to
        /// null, and the callback checks for that before doing anything.
        /// </summary>
        private Timer m_Timer;
        /// <summary>
        /// Tick count the heartbeat timeout is measured from; set at construction and reset to 0
        /// when the timer stops.
        /// </summary>
        private uint m_lastTickCount;
        /// <summary>
        /// Timeout counted in HEARTBEAT_TIME periods, never below 6 (see InitHeartbeatTime).
        /// </summary>
        private int m_nHeartbeatTime;

        private User m_CurrentUser;

        /// <summary>
        /// Reported to other sessions by GetClientTypeList; while it is ABS_SETTING_CLIENT_TYPE,
        /// every heartbeat tick raises RET_ABS_SETUP_AUTH.
        /// </summary>
        private CLIENT_TYPE m_clientType = CLIENT_TYPE.CONTROL_CLIENT_TYPE;
        private NIW_PROTOCOL_TYPE m_protocolType = NIW_PROTOCOL_TYPE.DXSLIM;
        /// <summary>
        /// Trace level from the INI key TraceM, left at 0 when the key reads empty.
        /// </summary>
        private int m_nRegTraceLevel;

        private int m_nPasswordEncryted;

        /// <summary>
        /// While either flag is set, the heartbeat timeout cannot fire; both are cleared on
        /// disconnect.
        /// </summary>
        private bool m_bCfgImport = false;
        private bool m_bCfgExport = false;

        /// <summary>
        /// Leaves managers, timer and device ID null; only the socket constructor starts the
        /// heartbeat.
        /// </summary>
        public ControlSession()
        {
        }

        /// <summary>
        /// The tick baseline is taken just before the timer starts, so the first timeout counts
        /// from construction.
        /// </summary>
        public ControlSession(Socket  Sock , PROTOCOL_TYPE nPtclType , EndPoint RemoteEP)
            : base(Sock , nPtclType , RemoteEP)
        {
            m_ReqMan = new RequestManager();
            m_ResMan = new ResponseManager();
            m_EvtMan = new EventManager();

            m_aDeviceID = new byte[10];

            m_CurrentUser = null;
            m_nPasswordEncryted = 1;
            InitHeartbeatTime();

            m_nRegTraceLevel = 0;
            string strTraceM = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "TraceM");
            if (strTraceM != "")
            {
                m_nRegTraceLevel = Convert.ToInt32(strTraceM);
            }

            m_lastTickCount = Win32API.GetTickCount();
            OutputDebugString(1, string.Format("[ControlSession.ControlSession] Start HeartBeat Timer! sid[{0}]", nSessID));
            // A due time of HEARTBEAT_TIME with period 0 fires once; OnTimerHeartBeat then either
            // re-arms or disconnects.
            m_Timer = new Timer(OnTimerHeartBeat, this, (int)DEF_NETWORK.HEARTBEAT_TIME, 0);
        }

        #region Override BaseSession Method

        public override void OnConnected(int nErrCode, object state)
        {
            // Both socket buffers are set to 65536 bytes once the connection is established.
            nSendSockBufferSize = 65536;
            nRecvSockBufferSize = 65536;
        }

        public override void OnDisConnected()
        {
            // Order matters: the flags are cleared and the timer is stopped so no callback re-arms
            // it, then LOGOUT goes to the system manager with param 0.
            OutputDebugString(1, string.Format("[ControlSession.OnDisConnected] Disconnected! DoLogout! sid[{0}]", nSessID));
            m_bCfgImport = false;
            m_bCfgExport = false;
            StopHeartBeatTimer();
            DoLogout();
        }

        public override void OnBlockSendBuffer()
        {
        }

        #endregion
        #region Timer

        public void OnTimerHeartBeat(object state)
	    {
            // Copied once because StopHeartBeatTimer can null m_Timer on another thread between
            // this check and the Change call.
            Timer timer = m_Timer;
            if (timer != null)
            {
                uint currentTickCount = Win32API.GetTickCount();

                // Example: with m_nHeartbeatTime 6, the session is dropped once the tick
                // difference exceeds six HEARTBEAT_TIME periods. While a config import or export
                // runs, the timer keeps re-arming instead, and once this branch is taken it is not
                // re-armed.
                if (!m_bCfgImport && !m_bCfgExport && Win32API.GetTickDiff(m_lastTickCount, currentTickCount) > m_nHeartbeatTime * (int)DEF_NETWORK.HEARTBEAT_TIME)
                {
                    OutputDebugString(1, string.Format("OnTimerHeartBeat Session[{0}] DisConnect!", nSessID));
                    // The session is looked up by ID through the manager, so nothing happens if it
                    // is no longer registered.
                    BaseSession session = MstrClientMan.GetInstance().GetSession(m_nSessID);
                    if (session != null)
                    {
                        session.DisConnect();
                    }
                }
                else
                {
                    try
                    {
                        // Period 0 again, so each tick schedules only the next one.
                        timer.Change((int)DEF_NETWORK.HEARTBEAT_TIME, 0);
                    }
                    catch (ObjectDisposedException)
                    {
                        // The timer was stopped meanwhile; there is nothing to re-arm.
                    }
                }

                // according to NVRProtocol, "When retrying ABS_SETUP_AUTH for changing password, to notification retry remotely, should send EVENT_TYPE.RET_ABS_SETUP_AUTH."
                if (m_clientType == CLIENT_TYPE.ABS_SETTING_CLIENT_TYPE)
                {
                    // Runs on every tick, whichever timeout branch was taken above.
                    EventObj evtObj = new EventObj();
                    evtObj.m_nCommand = EVENT_TYPE.RET_ABS_SETUP_AUTH;
                    OnEvent(evtObj);

                    OutputDebugString(1, string.Format("OnEvent Retry RET_ABS_SETUP_AUTH! Session[{0}] ClientType[{1}]@@@@@@@@@@", nSessID, m_clientType));
                }
            }
	    }

        /// <summary>
        /// Reads HeartBeat from the INI common section; an empty value keeps 6 and values below 6
        /// are raised to 6, so 3 becomes 6 while 10 stays 10.
        /// </summary>
        private void InitHeartbeatTime()
        {
            // default
            m_nHeartbeatTime = 6;

            string strHeartbeat = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "HeartBeat");
            if (strHeartbeat != "")
            {
                int nVal = Convert.ToInt32(strHeartbeat);
                m_nHeartbeatTime = nVal;
                if (nVal < 6)
                {
                    m_nHeartbeatTime = 6;
                }
            }
        }

        /// <summary>
        /// Login byte 0 selects DXSLIM and 1 selects CAMSET; any other value leaves the current
        /// protocol type, which starts as DXSLIM.
        /// </summary>
        private void SetProtocolTypeWhenLogin(byte cmd_reserved2)
        {
            if (cmd_reserved2 == 0)
                SetProtocolType(NIW_PROTOCOL_TYPE.DXSLIM);
            else if (cmd_reserved2 == 1)
                SetProtocolType(NIW_PROTOCOL_TYPE.CAMSET);
        }

        private void SetProtocolType(NIW_PROTOCOL_TYPE type)
        {
            m_protocolType = type;
        }

        #endregion

        #region Request To System Manager

        /// <summary>
        /// Sends a bare command for this session with sequence ID 0. The cast keeps only the low 16
        /// bits of the session ID, so 70000 becomes 4464. Returns the system manager's result, or
        /// -1 when no system input is registered.
        /// </summary>
        private int RequestToSystemManager(REQ_TYPE command, int param)
        {
            RequestObj reqObj = new RequestObj();
            reqObj.m_lSessionID = (System.UInt16)nSessID;
            reqObj.m_nSeqID = 0;
            reqObj.m_nCommand = command;
            reqObj.m_nParam = param;

            return MstrClientMan.GetInstance().RequestToSysMan(reqObj);
        }

        private void RequestClientLoginSessionToSysMan(RequestObj reqObj)
        {
            // Collects the IDs of all control sessions into one SessionInfo, replacing whatever
            // data the request carried.
            List<BaseSession> lstSession = new List<BaseSession>();
            MstrClientMan.GetInstance().GetSessionList(lstSession);

            CommonLib.Control.SessionInfo sessionInfo = new SessionInfo();
            reqObj.m_lstData.Clear();
            foreach (ControlSession session in lstSession)
            {
                sessionInfo.m_lstSessionID.Add(session.nSessID);
            }
            reqObj.m_lstData.Add(sessionInfo);
            reqObj.m_nSubCommand = SUB_REQ_TYPE.CLIENT_SESSION_INFO;
            MstrClientMan.GetInstance().RequestToSysMan(reqObj);
            // Reset after the call so the caller's request object does not keep the
            // CLIENT_SESSION_INFO sub-command; its data list still holds the session list.
            reqObj.m_nSubCommand = SUB_REQ_TYPE.NONE;

        }

        #endregion

        #region Utils

        /// <summary>
        /// Keeps the session's own user and both managers' user in step.
        /// </summary>
        private void SetCurrentUserGroup(User ug)
        {
            m_CurrentUser = ug;

            m_ResMan.SetCurrentUserGroup(ug);
            m_EvtMan.SetCurrentUserGroup(m_CurrentUser);
        }

        /// <summary>
        /// Login bytes 6 to 10 map to LOGIN_MODE_1 to LOGIN_MODE_5; any other byte gives
        /// LOGIN_MODE_0.
        /// </summary>
        private LOGIN_MODE GetLOGIN_MODE(byte mode) {
            if (mode == 6) {
                return LOGIN_MODE.LOGIN_MODE_1;
            } else if (mode == 7) {
                return LOGIN_MODE.LOGIN_MODE_2;
            } else if (mode == 8) {
                return LOGIN_MODE.LOGIN_MODE_3;
            } else if (mode == 9) {
                return LOGIN_MODE.LOGIN_MODE_4;
            } else if (mode == 10) {
                return LOGIN_MODE.LOGIN_MODE_5;
            } else {
                return LOGIN_MODE.LOGIN_MODE_0;
            }
        }

        private void DoLogout()
        {
            RequestToSystemManager(REQ_TYPE.LOGOUT, 0);
        }

        #endregion

        // SOC request
        private void ReceiveHeartBeat(RecvPacket packet)
        {
            ResponseHeartBeat(packet);
        }

        #region HeartBeat

        /// <summary>
        /// Dispose(WaitHandle) is not waited on here, so a callback already running can still reach
        /// Change on the disposed timer, which OnTimerHeartBeat catches. The field and tick
        /// baseline are cleared even if disposing throws.
        /// </summary>
        private void StopHeartBeatTimer()
        {
            try
            {
                if (m_Timer != null)
                {
                    WaitHandle wh = new AutoResetEvent(false);
                    m_Timer.Dispose(wh);
                    m_Timer = null;

                    m_lastTickCount = 0;
                }
            }
            catch (Exception ex)
            {
                OutputDebugString(1, string.Format("[ControlSession.StopHeartBeatTimer][EXCEPTION] err->Message[{0}]", ex.Message));
                m_Timer = null;
                m_lastTickCount = 0;
            }
            OutputDebugString(1, string.Format("[ControlSession.StopHeartBeatTimer] Stop HeartBeat Timer! sid[{0}]", nSessID));
        }


        #endregion

        private void OutputDebugString(int level, string debug)
        {
            NVRUtil.OutputDebugString(level, this, debug);
        }

        /// <summary>
        /// Same byte mapping as GetLOGIN_MODE followed by GetClientType2, so both paths give the
        /// same client type for any byte; for example, 8 gives PLAYBACK_CLIENT_TYPE.
        /// </summary>
        private CLIENT_TYPE GetClientType(byte mode)
        {
            switch (mode)
            {
                case 6: return CLIENT_TYPE.ADMIN_CLIENT_TYPE;
                case 7: return CLIENT_TYPE.MONITORING_CLIENT_TYPE;
                case 8: return CLIENT_TYPE.PLAYBACK_CLIENT_TYPE;
                case 9: return CLIENT_TYPE.EMAPMGR_CLIENT_TYPE;
                case 10: return CLIENT_TYPE.CAM_SETTING_CLIENT_TYPE;
                default: return CLIENT_TYPE.CONTROL_CLIENT_TYPE;
            }
        }

        private CLIENT_TYPE GetClientType2(LOGIN_MODE mode)
        {
            switch (mode)
            {
                case LOGIN_MODE.LOGIN_MODE_1: return CLIENT_TYPE.ADMIN_CLIENT_TYPE;
                case LOGIN_MODE.LOGIN_MODE_2: return CLIENT_TYPE.MONITORING_CLIENT_TYPE;
                case LOGIN_MODE.LOGIN_MODE_3: return CLIENT_TYPE.PLAYBACK_CLIENT_TYPE;
                case LOGIN_MODE.LOGIN_MODE_4: return CLIENT_TYPE.EMAPMGR_CLIENT_TYPE;
                case LOGIN_MODE.LOGIN_MODE_5: return CLIENT_TYPE.CAM_SETTING_CLIENT_TYPE;
                default: return CLIENT_TYPE.CONTROL_CLIENT_TYPE;
            }
        }

        /// <summary>
        /// Holds the lock on this session while the client-type list is built and checked, so two
        /// such calls on the same session do not interleave; exceptions are only logged.
        /// </summary>
        private void ManageSetupAuthentication(RequestObj reqObj)
        {
            try
            {
                Monitor.Enter(this);
                GetClientTypeList(reqObj);
                CheckSetupAuthentication(reqObj);
            }
            catch (Exception ex)
            {
                OutputDebugString(1, ex.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Works like ManageSetupAuthentication, but the filled request goes straight to the system
        /// manager.
        /// </summary>
        private void ManageSetupABSAuthentication(RequestObj reqObj)
        {
            try
            {
                Monitor.Enter(this);
                GetClientTypeList(reqObj);
                MstrClientMan.GetInstance().RequestToSysMan(reqObj);
            }
            catch (Exception ex)
            {
                OutputDebugString(1, ex.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Replaces the request data with one SessionInfo per control session, holding its ID and
        /// client type; with no sessions the list ends empty.
        /// </summary>
        private void GetClientTypeList(RequestObj reqObj)
        {
            List<BaseSession> lstSession = new List<BaseSession>();
            MstrClientMan.GetInstance().GetSessionList(lstSession);

            reqObj.m_lstData.Clear();
            foreach (ControlSession session in lstSession)
            {
                SessionInfo sessionInfo = new SessionInfo();
                sessionInfo.m_sessionID = session.nSessID;
                sessionInfo.m_clientType = session.m_clientType;
                reqObj.m_lstData.Add(sessionInfo);
            }
        }
    }
}
