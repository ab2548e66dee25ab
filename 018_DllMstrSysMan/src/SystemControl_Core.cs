using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib.IManager;

using NiwLib.NiwInfo;

using CabLib;

namespace DllMstrSysMan
{
    // SystemControl.cs의 Partial Class 파일(멤버 변수, 초기화, Request 분배, 공용 함수)
    internal partial class SystemControl
    {
        #region MEMBER - VARIABLE
        private MstrSysManager m_MstrSysManager;

        private IManInput m_IRemoteMan;             // Remote Man (Storage)
        private IManInput m_IDBMan;                 // DB Man
        private IManInput m_INTPServerMan;          // NTP Server Man
        private IManInput m_IHealthChkMan;          // Health Check Man
        private IManInputSink m_IClientMan;         // Client Man (sink of accepted input)
        private IManInputSink m_ILCDMan;            // LCD Man (sink of accepted input)

        /// <summary>
        /// Guarded by lockObjList. It holds one unit per UID, as InsertUnitToObjlist and
        /// LoadObjlistFromDB keep it.
        /// </summary>
        private List<Unit> m_aObjectlist = new List<Unit>();
        /// <summary>
        /// Keyed by session ID (m_lSessionID cast to uint). LOGOUT removes the session from this
        /// list and from the tool list.
        /// </summary>
        private Dictionary<uint, User> m_dicLoginlist = new Dictionary<uint, User>();
        private Dictionary<uint, User> m_dicToolLoginlist = new Dictionary<uint, User>();

        private EmailControl m_EmailControl = new EmailControl();
        private AutoSearchServer m_AutoSearchServer;

        private object lockObjList = new object();
        private object lockSysMan = new object();
        private object lockRecord = new object();
        private object lockActivateCamObj = new object();
        private object lockCreateObj = new object();
        /// <summary>
        /// Serialises copying the storage unit with saving a client's change to it
        /// (OnUpdateStorageSetting, UpdateSimpleUnitWithStorage).
        /// </summary>
        private object lockStorageServer = new object();
        private object lockUpdateUserGroupObj = new object();

        /// <summary>
        /// Auto-reset: each Set releases one waiter, and the event closes again.
        /// </summary>
        private AutoResetEvent m_hDeviceDeleteDoneEvent = new AutoResetEvent(false);
        private AutoResetEvent m_hDeviceDisconnectDoneEvent = new AutoResetEvent(false);

        private bool bStartService = false;
        private bool bIsRemoteConnected = false;
        /// <summary>
        /// False until the licence manager reports a valid licence; until then the watchdog hears
        /// "not activated".
        /// </summary>
        private bool m_bLicenseValid = false;
        private Timer m_WatchdogTimer;              // heartbeat and licence state to the watchdog
        /// <summary>
        /// Starts false, so the first watchdog tick sends the licence.
        /// </summary>
        private bool m_bWatchdogLicenseTurn;
        private bool m_bCfgInit = false;
        private bool m_bCfgImport = false;

        private int m_nRegTraceLevel = 0;
        private DRIVE_INDEX m_AllocateISCSIDisks = DRIVE_INDEX.NONE;
        private RequestObj m_InitReqObject = null;
        private RequestObj m_ImportReqObject = null;
        private ModelCap m_ModelCap = new ModelCap();
        private MODEL_TYPE m_ModelType = 0;
        private LOG_TYPE m_AcceptableLogType = 0;

        /// <summary>
        /// A relative path, resolved against the process's working directory.
        /// </summary>
        private static readonly string CFG_IMPORT_PATH = Path.Combine("config", "import");
        #endregion

        #region Init / Service
        /// <summary>
        /// Takes the manager's inputs (by destination) and sinks (by source) once; the sinks hand
        /// responses and events to whatever input 017 later accepts on them.
        /// </summary>
        public void Init(MstrSysManager sysManager)
        {
            m_MstrSysManager = sysManager;
            m_IRemoteMan = sysManager.GetInput(MAN_TYPE.REMOTE_MAN);
            m_IDBMan = sysManager.GetInput(MAN_TYPE.DB_MAN);
            m_INTPServerMan = sysManager.GetInput(MAN_TYPE.NTP_SERVER_MAN);
            m_IHealthChkMan = sysManager.GetInput(MAN_TYPE.HEALTH_CHECK_MAN);
            m_IClientMan = sysManager.GetInputSink(MAN_TYPE.CLIENT_MAN);
            m_ILCDMan = sysManager.GetInputSink(MAN_TYPE.LCD_MAN);
            m_EmailControl.SysCtrl = this;
        }

        /// <summary>
        /// Loads the object list from the DB, fills the e-mail rules and starts the discovery
        /// responder. Client requests are refused until this has succeeded.
        /// </summary>
        public RET_TYPE InitService()
        {
            // Holding lockSysMan keeps InitService, StopService and a config import from running
            // at the same time.
            lock (lockSysMan)
            {
                string strTrace = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "TraceM");
                // A missing or non-numeric TraceM leaves the trace level at 0, since TryParse
                // writes 0 on failure.
                int.TryParse(strTrace, out m_nRegTraceLevel);

                if (LoadObjlistFromDB() != RET_TYPE.RET_SUCCESS)
                {
                    OutputDebugString(1, "InitService", "LoadObjlistFromDB fail");
                    return RET_TYPE.RET_FAILURE;
                }

                // Cleared first, so a second start does not hold each rule twice.
                m_EmailControl.DeleteEmailAll();
                List<Unit> lstEmail = new List<Unit>();
                GetUnitListFromObjlist(ref lstEmail, UNIT_TYPE.EMAIL);
                foreach (Email email in lstEmail)
                {
                    m_EmailControl.AddEmail(email);
                }

                StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
                if (storage != null)
                {
                    // The accepted log types are rebuilt from the saved filter groups rather than
                    // used as stored, and kept in m_AcceptableLogType.
                    SetAcceptableLogType(storage.m_SystemCfg.m_nSaveLogType, ref storage.m_SystemCfg.m_AcceptableLogType);
                    m_AcceptableLogType = storage.m_SystemCfg.m_AcceptableLogType;
                }

                // A discovery responder that fails to start is only logged; the service still
                // starts.
                try
                {
                    m_AutoSearchServer = new AutoSearchServer();
                    m_AutoSearchServer.SysCtrl = this;
                    m_AutoSearchServer.DoWork();
                }
                catch (Exception e)
                {
                    OutputDebugString(1, "InitService", "AutoSearchServer " + e.Message);
                }

                // Set last: client requests other than MYINFO and GET_SYS_INIT_INFO are refused
                // until the list, the e-mail rules and discovery are set up.
                bStartService = true;
                // Due time 0 sends the first unit at once. The period is HEARTBEAT_TIME shifted
                // left by one, i.e. doubled: 1000 gives a tick every 2000 ms. Since the two kinds
                // of unit alternate, each kind goes out every second tick, four HEARTBEAT_TIMEs
                // apart.
                m_WatchdogTimer = new Timer(OnTimerWatchdog, null, 0, DEF_NETWORK.HEARTBEAT_TIME << 1);
            }
            return RET_TYPE.RET_SUCCESS;
        }

        public RET_TYPE StopService()
        {
            lock (lockSysMan)
            {
                // Cleared first, so requests arriving during the stop get SERVER_NOT_STARTED
                // instead of reading an emptied list.
                bStartService = false;
                bIsRemoteConnected = false;
                if (m_WatchdogTimer != null)
                {
                    m_WatchdogTimer.Dispose();
                    m_WatchdogTimer = null;
                }
                if (m_AutoSearchServer != null)
                {
                    m_AutoSearchServer.RequestStop();
                    m_AutoSearchServer = null;
                }
                lock (lockObjList)
                {
                    m_aObjectlist.Clear();
                }
                // Every session ends; clients must log in again after a restart.
                m_dicLoginlist.Clear();
                m_dicToolLoginlist.Clear();
                m_EmailControl.DeleteEmailAll();
            }
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE LoadObjlistFromDB()
        {
            // Read in this order. When UIDs repeat, the first unit read wins, so an earlier query
            // takes precedence over a later one.
            QUERY_MODE[] aMode = new QUERY_MODE[] {
                QUERY_MODE.QM_SELECT_SYSTEM_ROOT,
                QUERY_MODE.QM_SELECT_LICENSE,
                QUERY_MODE.QM_SELECT_MASTER_SERVER_LIST,
                QUERY_MODE.QM_SELECT_STORAGE_SERVER_LIST,
                QUERY_MODE.QM_SELECT_EVENT_SERVER_LIST,
                QUERY_MODE.QM_SELECT_CAMERA_LIST,
                QUERY_MODE.QM_SELECT_ALARM_IN_LIST,
                QUERY_MODE.QM_SELECT_ALARM_OUT_LIST,
                QUERY_MODE.QM_SELECT_VIDEO_LIST,
                QUERY_MODE.QM_SELECT_SCHEDULE_LIST,
                QUERY_MODE.QM_SELECT_HOLIDAY_LIST,
                QUERY_MODE.QM_SELECT_EMAIL_LIST,
                QUERY_MODE.QM_SELECT_BACKUP_SCHEDULE_LIST,
                QUERY_MODE.QM_SELECT_SCHEDULE_RECORD_REMOTE_BACKUP_LIST,
                QUERY_MODE.QM_SELECT_USER_GROUP_LIST_and_USER_LIST,
                QUERY_MODE.QM_SELECT_EVENT_SOUND_FILE_LIST };

            List<Unit> lstLoad = new List<Unit>();
            foreach (QUERY_MODE mode in aMode)
            {
                RequestDBObj reqDBObj = new RequestDBObj();
                reqDBObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                reqDBObj.m_nQryMode = mode;
                // A failing query ends the load before the list is touched, so the old object list
                // stays as it was.
                if (m_IDBMan.Request(reqDBObj) != (int)RET_TYPE.RET_SUCCESS)
                {
                    OutputDebugString(1, "LoadObjlistFromDB", string.Format("fail [{0}]", mode));
                    return RET_TYPE.RET_FAILURE;
                }
                // Rows that are not Units are dropped.
                foreach (BaseObj obj in reqDBObj.m_lstData)
                {
                    Unit unit = obj as Unit;
                    if (unit != null)
                        lstLoad.Add(unit);
                }
            }

            // The list is cleared and refilled under a single hold of lockObjList, only after
            // every query succeeded. A reader that takes the lock sees the old list or the new
            // one, never a half-loaded one.
            lock (lockObjList)
            {
                m_aObjectlist.Clear();
                foreach (Unit unit in lstLoad)
                {
                    // GetUnitFromObjlist takes lockObjList again; a Monitor lock is reentrant on
                    // the same thread.
                    if (GetUnitFromObjlist(unit.m_nUID) == null)
                        m_aObjectlist.Add(unit);
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }
        #endregion

        #region Request
        /// <summary>
        /// Requests from the client and LCD managers. The answer goes back in reqObj itself
        /// (m_nResCode, m_lstData); requests handed on to the storage are answered later through
        /// OnResponse.
        /// </summary>
        public RET_TYPE Request(ref RequestObj reqObj)
        {
            RET_TYPE nRet = RET_TYPE.RET_SUCCESS;

            NVRUtil.WriteTraceToFile(String.Format("Request Start [{0}:{1}]", reqObj.m_nCommand, reqObj.m_nSubCommand), m_nRegTraceLevel, 1);

            // Before InitService has succeeded, or after StopService, only MYINFO and
            // GET_SYS_INIT_INFO are served.
            if (!bStartService && reqObj.m_nCommand != REQ_TYPE.MYINFO && reqObj.m_nCommand != REQ_TYPE.GET_SYS_INIT_INFO)
            {
                reqObj.m_nResCode = RES_CODE.SERVER_NOT_STARTED;
                return RET_TYPE.RET_FAILURE;
            }

            // Preset to SUCCESS, because handlers set a code only when they fail.
            reqObj.m_nResCode = RES_CODE.SUCCESS;
            try
            {
                switch (reqObj.m_nCommand)
                {
                    case REQ_TYPE.MYINFO:
                        nRet = ClientConnectionInfo(reqObj);
                        break;

                    case REQ_TYPE.GET_SYS_INIT_INFO:
                        // 2: the front panel is fitted (INI Common "LCDPort" names its serial line).
                        reqObj.m_nParam = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "LCDPort") != "" ? 2 : 0;
                        break;

                    case REQ_TYPE.GET_CHANNEL_INFO:
                    case REQ_TYPE.POST_CHANNEL_INFO:
                    case REQ_TYPE.POST_DYNIP_INFO:
                        nRet = ChannelInfoFromLCD(reqObj);
                        break;

                    case REQ_TYPE.FACTORY_RESET:
                        {
                            SystemInitialize sysInit = new SystemInitialize();
                            sysInit.m_InitType = SYSTEM_INIT_TYPE.HARDWARE | SYSTEM_INIT_TYPE.RECORDING | SYSTEM_INIT_TYPE.EVENT
                                               | SYSTEM_INIT_TYPE.BACKUP | SYSTEM_INIT_TYPE.NETWORK | SYSTEM_INIT_TYPE.SYSTEM;
                            reqObj.m_lstData.Add(sysInit);
                            nRet = SystemInitEx(reqObj);
                        }
                        break;

                    case REQ_TYPE.POWER_REBOOT:
                    case REQ_TYPE.POWER_SHUTDOWN:
                        // The local storage runs on this machine: it restarts or shuts it down.
                        reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                        nRet = RequestToRemoting(reqObj);
                        break;

                    case REQ_TYPE.REQ_GETIOBANDWIDTHTINFO:
                        if (m_IHealthChkMan.Request(reqObj) != (int)RET_TYPE.RET_SUCCESS)
                            nRet = RET_TYPE.RET_FAILURE;
                        break;

                    case REQ_TYPE.SERVASSIGN:
                    case REQ_TYPE.SERVASSIGN_OPERATION:
                    case REQ_TYPE.SERVCEASE:
                    case REQ_TYPE.SERVCEASE_OPERATION:
                        // The NTP manager's result is read from m_nResCode, not from the call's
                        // return value.
                        m_INTPServerMan.Request(reqObj);
                        if (reqObj.m_nResCode != RES_CODE.SUCCESS)
                            nRet = RET_TYPE.RET_FAILURE;
                        break;

                    case REQ_TYPE.LOGIN:
                        if (reqObj.m_nSubCommand == SUB_REQ_TYPE.CLIENT_SESSION_INFO)
                            nRet = ClientLoginSession(ref reqObj);
                        else
                            nRet = ClientLogin(ref reqObj);
                        break;

                    case REQ_TYPE.LOGOUT:
                        // The session may be in either list; removing a key that is absent does
                        // nothing.
                        m_dicLoginlist.Remove((uint)reqObj.m_lSessionID);
                        m_dicToolLoginlist.Remove((uint)reqObj.m_lSessionID);
                        break;

                    case REQ_TYPE.REQ_OBJECT_INFO:
                        nRet = GetObjectInfo(reqObj);
                        break;

                    case REQ_TYPE.GET:
                        // The list is copied under the lock, but the units in the copy are the
                        // same objects the list holds.
                        lock (lockObjList) { reqObj.m_lstData.Clear(); reqObj.m_lstData.AddRange(m_aObjectlist); }
                        break;

                    case REQ_TYPE.GET_TIMEZONE_INFO:
                        GetTimeZoneInfo(reqObj);
                        break;

                    case REQ_TYPE.CREATE_OBJECT:
                    case REQ_TYPE.DELETE_OBJECT:
                        nRet = RequestUnitToStorage(reqObj);
                        break;

                    case REQ_TYPE.UPDATE_OBJECT:
                    case REQ_TYPE.REQ_UPDATE_UNIT:
                    case REQ_TYPE.REQ_RT_UPDATE_UNIT:
                        nRet = UpdateUnit(reqObj);
                        break;

                    case REQ_TYPE.REQ_UNIT_STATUS_INFO:
                        {
                            // m_lstData[0] carries both the UID to look up and the status to set.
                            Unit unit = GetUnitFromObjlist(((Unit)reqObj.m_lstData[0]).m_nUID);
                            if (unit == null)
                            {
                                reqObj.m_nResCode = RES_CODE.NOT_FOUND;
                                nRet = RET_TYPE.RET_FAILURE;
                                break;
                            }
                            nRet = UpdateUnitFamilyWithResponse(reqObj, ref unit, 0, false, (UNIT_STATUS)((Unit)reqObj.m_lstData[0]).m_nStatus);
                        }
                        break;

                    case REQ_TYPE.DISCONNECT_TO_UNIT:
                        nRet = DisconnectToUnit(reqObj);
                        break;

                    case REQ_TYPE.CONNECT_DEVICE:
                    case REQ_TYPE.RECONNECT_DEVICE:
                        nRet = ConnectToDevice(reqObj);
                        break;

                    case REQ_TYPE.REQ_CONFIG_EXPORT:
                        nRet = ExportNVRConfig(reqObj);
                        break;

                    case REQ_TYPE.REQ_CONFIG_IMPORT:
                    case REQ_TYPE.REQ_CONFIG_IMPORT_COMPLETE_CFG:
                        nRet = ImportNVRConfig(reqObj);
                        break;

                    case REQ_TYPE.REQ_SYSTEM_INIT:
                        nRet = SystemInitEx(reqObj);
                        break;

                    case REQ_TYPE.REQ_INITIALIZE_DEFAULT_CFG:
                        {
                            RequestDBObj reqDBObj = new RequestDBObj();
                            reqDBObj.m_nQryMode = QUERY_MODE.QM_INITIALIZE;
                            // After the DB is reset to its defaults, the object list is read back
                            // from it.
                            if (m_IDBMan.Request(reqDBObj) != (int)RET_TYPE.RET_SUCCESS)
                                nRet = RET_TYPE.RET_FAILURE;
                            else
                                nRet = LoadObjlistFromDB();
                        }
                        break;

                    case REQ_TYPE.REQ_LOG_GET:
                    case REQ_TYPE.LOG_DELETE:
                        {
                            RequestDBObj reqDBObj = new RequestDBObj();
                            reqDBObj.m_nQryMode = reqObj.m_nCommand == REQ_TYPE.LOG_DELETE ? QUERY_MODE.QM_DELETE_LOG_WITH_SEARCH : QUERY_MODE.QM_SELECT_LOG_LIST;
                            reqDBObj.m_qryObj = reqObj.m_lstData[0];
                            if (m_IDBMan.Request(reqDBObj) != (int)RET_TYPE.RET_SUCCESS)
                            {
                                reqObj.m_nResCode = RES_CODE.DB_ERROR;
                                nRet = RET_TYPE.RET_FAILURE;
                                break;
                            }
                            // The query object in m_lstData is replaced by what the DB returned.
                            reqObj.m_lstData.Clear();
                            reqObj.m_lstData.AddRange(reqDBObj.m_lstData);
                        }
                        break;

                    default:
                        // Anything else is the storage's business.
                        nRet = RequestToRemoting(reqObj);
                        break;
                }
            }
            catch (Exception e)
            {
                OutputDebugString(1, "Request", string.Format("{0} {1}", reqObj.m_nCommand, e));
                reqObj.m_nResCode = RES_CODE.SYSTEM_MANAGER_ERROR;
                nRet = RET_TYPE.RET_FAILURE;
            }

            // A failure whose handler set no code still reports one.
            if (nRet != RET_TYPE.RET_SUCCESS && reqObj.m_nResCode == RES_CODE.SUCCESS)
                reqObj.m_nResCode = RES_CODE.SYSTEM_MANAGER_ERROR;

            NVRUtil.WriteTraceToFile(String.Format("Request End [{0}:{1}] Res[{2}]", reqObj.m_nCommand, reqObj.m_nSubCommand, reqObj.m_nResCode), m_nRegTraceLevel, 1);
            return nRet;
        }

        private RET_TYPE GetObjectInfo(RequestObj reqObj)
        {
            Unit unit = GetUnitFromObjlist(((Unit)reqObj.m_lstData[0]).m_nUID);
            if (unit == null)
            {
                reqObj.m_nResCode = RES_CODE.NOT_FOUND;
                return RET_TYPE.RET_FAILURE;
            }
            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(unit);
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The front panel's network and DDNS settings are those of the local storage, which runs on
        /// this machine and applies them. A change is saved (DB, object list, clients told) and handed
        /// on to the storage as a client's network or DDNS change is; an IP address or subnet mask
        /// that is not one is refused. Saved is what the panel reports, connected storage or not.
        /// </summary>
        private RET_TYPE ChannelInfoFromLCD(RequestObj reqObj)
        {
            StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            if (storage == null)
            {
                reqObj.m_nResCode = RES_CODE.NOT_FOUND;
                return RET_TYPE.RET_FAILURE;
            }
            if (reqObj.m_nCommand == REQ_TYPE.GET_CHANNEL_INFO)
            {
                reqObj.m_lstData.Clear();
                reqObj.m_lstData.Add(storage.m_NetworkInfo);
                return RET_TYPE.RET_SUCCESS;
            }

            RequestObj updReq = new RequestObj();
            updReq.m_nCommand = REQ_TYPE.REQ_UPDATE_UNIT;
            updReq.m_nResCode = RES_CODE.SUCCESS;
            // Answered through reqObj by this method, so SendEventObjListWithResponse sends no
            // separate response for it.
            updReq.m_bSyncResponse = true;
            updReq.m_lstData.Add(storage);
            if (reqObj.m_nCommand == REQ_TYPE.POST_CHANNEL_INFO)
            {
                // Only the first NIC of the panel's data is read, and only the local storage's
                // first NIC is changed.
                NicInfo nic = ((NetworkInfo)reqObj.m_lstData[0]).m_lstNicInfo[0];
                System.Net.IPAddress addr;
                // The dot count is checked first because IPAddress.TryParse also takes short
                // forms: "10.1" parses as 10.0.0.1. Only the IP address and the subnet mask are
                // checked; gateway and DNS are taken as sent.
                if (nic.m_strIPAddress.Split('.').Length != 4 || !System.Net.IPAddress.TryParse(nic.m_strIPAddress, out addr)
                    || nic.m_strSubnetMask.Split('.').Length != 4 || !System.Net.IPAddress.TryParse(nic.m_strSubnetMask, out addr))
                {
                    reqObj.m_nResCode = RES_CODE.E_INVALID_PARAMETER;
                    return RET_TYPE.RET_FAILURE;
                }
                // The storage unit in the object list is changed in place before it is saved; the
                // update request carries that same object.
                NicInfo storageNic = storage.m_NetworkInfo.m_lstNicInfo[0];
                storageNic.m_strIPAddress = nic.m_strIPAddress;
                storageNic.m_strSubnetMask = nic.m_strSubnetMask;
                storageNic.m_strGateway = nic.m_strGateway;
                storageNic.m_strFirstDNS = nic.m_strFirstDNS;
                updReq.m_nSubCommand = SUB_REQ_TYPE.SUB_RT_STORAGE_ETC;
            }
            else
            {
                DDNSInfo ddns = (DDNSInfo)reqObj.m_lstData[0];
                storage.m_DDNSInfo.m_nUseDDNS = ddns.m_nUseDDNS;
                storage.m_DDNSInfo.m_nDDNSType = ddns.m_nDDNSType;
                storage.m_DDNSInfo.m_strHostName = ddns.m_strHostName;
                storage.m_DDNSInfo.m_strPassword = ddns.m_strPassword;
                updReq.m_nSubCommand = SUB_REQ_TYPE.SUB_RT_STORAGE_DDNS;
            }
            RET_TYPE ret = OnUpdateSimpleUnit(updReq);
            // The panel gets the save's result code, whatever the storage answers later.
            reqObj.m_nResCode = updReq.m_nResCode;
            if (ret == RET_TYPE.RET_SUCCESS)
            {
                if (updReq.m_nSubCommand == SUB_REQ_TYPE.SUB_RT_STORAGE_DDNS)
                    updReq.m_lstData = new List<BaseObj> { storage.m_DDNSInfo };    // the storage takes the DDNS setting alone
                updReq.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                RequestToRemoting(updReq);
            }
            return ret;
        }

        /// <summary>
        /// Create and delete go to the storage first; its answer (OnResponse) changes the object
        /// list and the DB. A delete of a unit the list does not hold is refused here; a delete
        /// names only the uid, and the storage gets the unit the list holds.
        /// </summary>
        private RET_TYPE RequestUnitToStorage(RequestObj reqObj)
        {
            // For a delete, only the UID of m_lstData[0] is read; the storage gets the unit the
            // list holds.
            Unit unit = reqObj.m_lstData[0] as Unit;
            if (reqObj.m_nCommand == REQ_TYPE.DELETE_OBJECT)
            {
                unit = GetUnitFromObjlist(unit.m_nUID);
                if (unit == null)
                {
                    reqObj.m_nResCode = RES_CODE.NOT_FOUND;
                    return RET_TYPE.RET_FAILURE;
                }
                reqObj.m_lstData[0] = unit;
            }
            // 0 means no storage was named, and the request goes to the local storage.
            if (reqObj.m_nStorageUID == 0)
                reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            return RequestToRemoting(reqObj);
        }
        #endregion

        #region Object list
        /// <summary>
        /// Linear search under lockObjList. It returns the first unit with the UID, or null when
        /// there is none.
        /// </summary>
        public Unit GetUnitFromObjlist(uint nUID)
        {
            lock (lockObjList)
            {
                foreach (Unit unit in m_aObjectlist)
                {
                    if (unit.m_nUID == nUID)
                        return unit;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends to lstUnit without clearing it. InitUserEx relies on this to gather users and
        /// groups into one list.
        /// </summary>
        public RET_TYPE GetUnitListFromObjlist(ref List<Unit> lstUnit, UNIT_TYPE type)
        {
            lock (lockObjList)
            {
                foreach (Unit unit in m_aObjectlist)
                {
                    if (unit.m_nType == type)
                        lstUnit.Add(unit);
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        public MasterServer GetMasterServerFromObjlist()
        {
            lock (lockObjList)
            {
                foreach (Unit unit in m_aObjectlist)
                {
                    if (unit is MasterServer)
                        return unit as MasterServer;
                }
            }
            return null;
        }

        private RET_TYPE InsertUnitToObjlist(Unit unit)
        {
            lock (lockObjList)
            {
                // A unit whose UID is already listed is refused, so the list never holds two units
                // with the same UID.
                if (GetUnitFromObjlist(unit.m_nUID) != null)
                    return RET_TYPE.RET_FAILURE;
                m_aObjectlist.Add(unit);
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Replaces the entry with the same UID by the given object (same object: nothing to do).
        /// </summary>
        private RET_TYPE UpdateUnitToObjlist(Unit unit)
        {
            lock (lockObjList)
            {
                // Only an existing UID is replaced. An unknown UID fails and nothing is added;
                // callers that want insert-or-replace fall back to InsertUnitToObjlist.
                for (int i = 0; i < m_aObjectlist.Count; i++)
                {
                    if (m_aObjectlist[i].m_nUID == unit.m_nUID)
                    {
                        m_aObjectlist[i] = unit;
                        return RET_TYPE.RET_SUCCESS;
                    }
                }
            }
            return RET_TYPE.RET_FAILURE;
        }

        private RET_TYPE DeleteUnitFromObjlist(uint nUID)
        {
            lock (lockObjList)
            {
                for (int i = 0; i < m_aObjectlist.Count; i++)
                {
                    if (m_aObjectlist[i].m_nUID == nUID)
                    {
                        m_aObjectlist.RemoveAt(i);
                        return RET_TYPE.RET_SUCCESS;
                    }
                }
            }
            return RET_TYPE.RET_FAILURE;
        }

        private Unit GetParentPFromObjlist(uint nUID)
        {
            Unit unit = GetUnitFromObjlist(nUID);
            if (unit == null)
                return null;
            return GetUnitFromObjlist(unit.m_nParentPID);
        }

        private Unit GetParentLFromObjlist(uint nUID)
        {
            Unit unit = GetUnitFromObjlist(nUID);
            if (unit == null)
                return null;
            return GetUnitFromObjlist(unit.m_nParentLID);
        }

        /// <summary>
        /// Every unit below nUID in the physical tree (children, grandchildren ...).
        /// </summary>
        public void GetPhysicalChildFromObjlist(ref List<Unit> lstUnit, uint nUID)
        {
            // Children are gathered under the lock and walked after it is released, so lockObjList
            // is held for one level at a time. The result is depth first: each child is followed
            // by its whole subtree.
            List<Unit> lstChild = new List<Unit>();
            lock (lockObjList)
            {
                foreach (Unit unit in m_aObjectlist)
                {
                    // A unit whose parent is itself is skipped; otherwise it would be its own
                    // child and the recursion would never end.
                    if (unit.m_nParentPID == nUID && unit.m_nUID != nUID)
                        lstChild.Add(unit);
                }
            }
            foreach (Unit child in lstChild)
            {
                lstUnit.Add(child);
                GetPhysicalChildFromObjlist(ref lstUnit, child.m_nUID);
            }
        }

        /// <summary>
        /// The device itself first, then its physical children.
        /// </summary>
        private void GetDeviceFamilyFromObjlist(ref List<Unit> lstUnit, uint nDeviceUID)
        {
            Unit device = GetUnitFromObjlist(nDeviceUID);
            if (device == null)
                return;
            lstUnit.Add(device);
            GetPhysicalChildFromObjlist(ref lstUnit, nDeviceUID);
        }

        private void GetActivatedCameraListFromObjlist(ref List<Camera> lstCamera)
        {
            lock (lockObjList)
            {
                foreach (Unit unit in m_aObjectlist)
                {
                    Camera cam = unit as Camera;
                    if (cam != null && cam.m_bActivated != 0)
                        lstCamera.Add(cam);
                }
            }
        }

        /// <summary>
        /// Only units of the given type are compared. The OID must match byte for byte, and a null
        /// OID finds nothing.
        /// </summary>
        private Unit GetUnitWithOIDFromObjlist(byte[] byteOID, UNIT_TYPE type)
        {
            if (byteOID == null)
                return null;
            lock (lockObjList)
            {
                foreach (Unit unit in m_aObjectlist)
                {
                    if (unit.m_nType != type)
                        continue;
                    byte[] oid = null;
                    if (unit is Camera) oid = ((Camera)unit).m_byteOID;
                    else if (unit is AlarmIn) oid = ((AlarmIn)unit).m_byteOID;
                    else if (unit is AlarmOut) oid = ((AlarmOut)unit).m_byteOID;
                    else if (unit is Video) oid = ((Video)unit).m_byteOID;
                    else if (unit is Device) oid = ((Device)unit).m_byteOID;
                    if (oid != null && oid.SequenceEqual(byteOID))
                        return unit;
                }
            }
            return null;
        }

        private Camera GetCameraFromObjlist(byte[] byteOID)
        {
            return GetUnitWithOIDFromObjlist(byteOID, UNIT_TYPE.CAMERA) as Camera;
        }

        private AlarmIn GetAlarmInFromObjlist(byte[] byteOID)
        {
            return GetUnitWithOIDFromObjlist(byteOID, UNIT_TYPE.ALARM_IN) as AlarmIn;
        }

        private AlarmOut GetAlarmOutFromObjlist(byte[] byteOID)
        {
            return GetUnitWithOIDFromObjlist(byteOID, UNIT_TYPE.ALARM_OUT) as AlarmOut;
        }

        private Video GetVideoFromObjlist(byte[] byteOID)
        {
            return GetUnitWithOIDFromObjlist(byteOID, UNIT_TYPE.VIDEO) as Video;
        }

        /// <summary>
        /// 0 when no device, camera, video or alarm-in has this OID.
        /// </summary>
        private uint GetUIDWithOIDFromObjlist(byte[] byteOID)
        {
            // Searched in this order, alarm outputs included; the first type with a match wins.
            foreach (UNIT_TYPE type in new UNIT_TYPE[] { UNIT_TYPE.DEVICE, UNIT_TYPE.CAMERA, UNIT_TYPE.VIDEO, UNIT_TYPE.ALARM_IN, UNIT_TYPE.ALARM_OUT })
            {
                Unit unit = GetUnitWithOIDFromObjlist(byteOID, type);
                if (unit != null)
                    return unit.m_nUID;
            }
            return 0;
        }

        private User GetUserWithNameFromObjlist(string strName)
        {
            List<Unit> lstUser = new List<Unit>();
            GetUnitListFromObjlist(ref lstUser, UNIT_TYPE.USER);
            foreach (User user in lstUser)
            {
                if (user.m_strName == strName)
                    return user;
            }
            return null;
        }

        /// <summary>
        /// Groups are User objects too, and the foreach casts each one.
        /// </summary>
        private User GetUserGroupWithNameFromObjlist(string strName)
        {
            List<Unit> lstUser = new List<Unit>();
            GetUnitListFromObjlist(ref lstUser, UNIT_TYPE.USER_GROUP);
            foreach (User user in lstUser)
            {
                if (user.m_strName == strName)
                    return user;
            }
            return null;
        }

        /// <summary>
        /// ERROR when another unit of the same type already has this name.
        /// </summary>
        private RET_TYPE CheckDuplicateName(Unit unitReq)
        {
            List<Unit> lstUnit = new List<Unit>();
            GetUnitListFromObjlist(ref lstUnit, unitReq.m_nType);
            foreach (Unit unit in lstUnit)
            {
                // The unit itself is left out, so keeping one's own name passes. Names compare
                // case-sensitively.
                if (unit.m_nUID != unitReq.m_nUID && unit.m_strName == unitReq.m_strName)
                    return RET_TYPE.RET_ERROR;
            }
            return RET_TYPE.RET_SUCCESS;
        }
        #endregion

        #region DB
        private QUERY_MODE GetCreateQueryMode(Unit unit)
        {
            switch (unit.m_nType)
            {
                case UNIT_TYPE.CAMERA: return QUERY_MODE.QM_CREATE_CAMERA;
                case UNIT_TYPE.STORAGE_SERVER: return QUERY_MODE.QM_CREATE_STORAGE_SERVER;
                case UNIT_TYPE.ALARM_IN: return QUERY_MODE.QM_CREATE_ALARM_IN;
                case UNIT_TYPE.ALARM_OUT: return QUERY_MODE.QM_CREATE_ALARM_OUT;
                case UNIT_TYPE.VIDEO: return QUERY_MODE.QM_CREATE_VIDEO;
                case UNIT_TYPE.SCHEDULE: return QUERY_MODE.QM_CREATE_SCHEDULE;
                case UNIT_TYPE.HOLIDAY: return QUERY_MODE.QM_CREATE_HOLIDAY;
                case UNIT_TYPE.EMAIL: return QUERY_MODE.QM_CREATE_EMAIL;
                case UNIT_TYPE.BACKUP_SCHEDULE: return QUERY_MODE.QM_CREATE_REMOTE_BACKUP;
                case UNIT_TYPE.SCHEDULE_REMOTE_BACKUP: return QUERY_MODE.QM_CREATE_SCHEDULE_RECORD_REMOTE_BACKUP;
                case UNIT_TYPE.USER:
                // Users and groups share one create query. Any type not listed here is created as
                // a device.
                case UNIT_TYPE.USER_GROUP: return QUERY_MODE.QM_CREATE_USER_GROUP;
                case UNIT_TYPE.EVENT_SOUND_FILE: return QUERY_MODE.QM_INSERT_EVENT_SOUND_FILE;
                default: return QUERY_MODE.QM_CREATE_DEVICE;
            }
        }

        private QUERY_MODE GetUpdateQueryMode(Unit unit)
        {
            switch (unit.m_nType)
            {
                case UNIT_TYPE.CAMERA: return QUERY_MODE.QM_UPDATE_CAMERA;
                case UNIT_TYPE.STORAGE_SERVER: return QUERY_MODE.QM_UPDATE_STORAGE;
                case UNIT_TYPE.UNIT_MASTER: return QUERY_MODE.QM_UPDATE_MASTER_SERVER;
                case UNIT_TYPE.ALARM_IN: return QUERY_MODE.QM_UPDATE_ALARM_IN;
                case UNIT_TYPE.ALARM_OUT: return QUERY_MODE.QM_UPDATE_ALARM_OUT;
                case UNIT_TYPE.VIDEO: return QUERY_MODE.QM_UPDATE_VIDEO;
                case UNIT_TYPE.SCHEDULE: return QUERY_MODE.QM_UPDATE_SCHEDULE;
                case UNIT_TYPE.HOLIDAY: return QUERY_MODE.QM_UPDATE_HOLIDAY;
                case UNIT_TYPE.EMAIL: return QUERY_MODE.QM_UPDATE_EMAIL;
                case UNIT_TYPE.BACKUP_SCHEDULE: return QUERY_MODE.QM_UPDATE_BACKUP_SCHEDULE;
                case UNIT_TYPE.SCHEDULE_REMOTE_BACKUP: return QUERY_MODE.QM_UPDATE_SCHEDULE_RECORD_REMOTE_BACKUP;
                case UNIT_TYPE.USER:
                case UNIT_TYPE.USER_GROUP: return QUERY_MODE.QM_UPDATE_USER_GROUP;
                case UNIT_TYPE.LICENSE_UPDATE: return QUERY_MODE.QM_UPDATE_LICENSE;
                // Types not listed here are updated as event servers.
                default: return QUERY_MODE.QM_UPDATE_EVENT_SERVER;
            }
        }

        private RET_TYPE RequestToDB(QUERY_MODE mode, BaseObj qryObj, ref RequestDBObj reqDBObj)
        {
            // reqDBObj is always replaced by a new object with its own sequence ID, even when the
            // request fails.
            reqDBObj = new RequestDBObj();
            reqDBObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            reqDBObj.m_nQryMode = mode;
            reqDBObj.m_qryObj = qryObj;
            if (m_IDBMan.Request(reqDBObj) != (int)RET_TYPE.RET_SUCCESS)
            {
                OutputDebugString(1, "RequestToDB", string.Format("fail [{0}]", mode));
                return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The DB gives the new unit its UID (written into unit).
        /// </summary>
        private RET_TYPE CreateUnitToDB(ref Unit unit)
        {
            RequestDBObj reqDBObj = null;
            if (RequestToDB(GetCreateQueryMode(unit), unit, ref reqDBObj) != RET_TYPE.RET_SUCCESS)
                return RET_TYPE.RET_FAILURE;
            // The DB hands back the stored object. unit is replaced only when that object is a
            // Unit; otherwise the caller's object stays.
            if (reqDBObj.m_qryObj is Unit)
                unit = reqDBObj.m_qryObj as Unit;
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE UpdateUnitToDB(Unit unit)
        {
            RequestDBObj reqDBObj = null;
            return RequestToDB(GetUpdateQueryMode(unit), unit, ref reqDBObj);
        }

        private RET_TYPE DeleteUnitFromDB(Unit unit)
        {
            RequestDBObj reqDBObj = null;
            return RequestToDB(QUERY_MODE.QM_DELETE_UNIT_WITH_UID, unit, ref reqDBObj);
        }

        /// <summary>
        /// Deletes the device and every unit below it from the DB, children first.
        /// </summary>
        private RET_TYPE DeleteDeviceFamilyFromDB(Unit device)
        {
            List<Unit> lstFamily = new List<Unit>();
            GetDeviceFamilyFromObjlist(ref lstFamily, device.m_nUID);
            if (lstFamily.Count == 0)
                lstFamily.Add(device);
            // The family list holds each unit before all of its descendants. Walked backwards, it
            // deletes every unit only after everything below it. A device the list does not hold
            // is deleted alone. The first DB failure stops the walk, and units already deleted
            // stay deleted.
            for (int i = lstFamily.Count - 1; i >= 0; i--)
            {
                if (DeleteUnitFromDB(lstFamily[i]) != RET_TYPE.RET_SUCCESS)
                    return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE GetDiskInfoFromDB(ref List<BaseObj> lstDiskInfo, StorageServer storage)
        {
            RequestDBObj reqDBObj = null;
            if (RequestToDB(QUERY_MODE.QM_SELECT_STORAGE_DISK_LIST_WITH_SUID, storage, ref reqDBObj) != RET_TYPE.RET_SUCCESS)
                return RET_TYPE.RET_FAILURE;
            lstDiskInfo.AddRange(reqDBObj.m_lstData);
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE DeleteDiskInfoFromDB(DiskInfo diskInfo)
        {
            RequestDBObj reqDBObj = null;
            return RequestToDB(QUERY_MODE.QM_DELETE_STORAGE_DISK_WITH_SUID_NAME, diskInfo, ref reqDBObj);
        }

        /// <summary>
        /// Writes one log row when the log type is among the accepted ones (logins always).
        /// obj: the unit, user or event the log is about.
        /// </summary>
        private RET_TYPE InsertLog(LOG_TYPE type, object obj, int nParam)
        {
            Log log = new Log();
            log.m_nType = type;
            // Stamped in UTC.
            log.m_nTime = DateTime.UtcNow;
            return InsertLog(log, obj, nParam);
        }

        private RET_TYPE InsertLog(Log log, object obj, int nParam)
        {
            Unit unit = obj as Unit;
            EventObj evtObj = obj as EventObj;
            // For an event, the log names the unit the event's UID points to, not the event
            // itself.
            if (evtObj != null)
                unit = GetUnitFromObjlist(evtObj.m_nUID);
            // A user goes in the user column; any other unit goes in the what column.
            if (unit is User)
                log.m_strUser = unit.m_strName;
            else if (unit != null)
                log.m_strWhat = unit.m_strName;
            // 0 means no parameter, so a parameter value of 0 writes no description.
            if (nParam != 0)
                log.m_strDescription = nParam.ToString();
            // The log table takes no empty (null) text: what the row does not tell is "".
            log.m_strDescription = log.m_strDescription ?? "";
            log.m_strUser = log.m_strUser ?? "";
            log.m_strWhat = log.m_strWhat ?? "";
            log.m_strBefore = log.m_strBefore ?? "";
            log.m_strAfter = log.m_strAfter ?? "";

            RequestDBObj reqDBObj = null;
            return RequestToDB(QUERY_MODE.QM_CREATE_LOG, log, ref reqDBObj);
        }

        /// <summary>
        /// Rebuilds the accepted log types from the filter groups chosen for saving.
        /// </summary>
        private void SetAcceptableLogType(LOG_FILTER_TYPE saveLogType, ref LOG_TYPE acceptableLogType)
        {
            LOG_TYPE logType = LOG_TYPE.LOG_NULL;
            // Each filter group counts only with all its bits set, and the result replaces the old
            // value. With no group chosen, nothing but LOG_NULL is accepted.
            if ((saveLogType & LOG_FILTER_TYPE.MINOR_EVT) == LOG_FILTER_TYPE.MINOR_EVT)
                logType |= LOG_TYPE.LOG_MINOR_EVT;
            if ((saveLogType & LOG_FILTER_TYPE.INPUT_EVT) == LOG_FILTER_TYPE.INPUT_EVT)
                logType |= LOG_TYPE.LOG_INPUT_EVT;
            if ((saveLogType & LOG_FILTER_TYPE.MOTN_EVT) == LOG_FILTER_TYPE.MOTN_EVT)
                logType |= LOG_TYPE.LOG_MOTN_CHG;
            if ((saveLogType & LOG_FILTER_TYPE.ROOT_LOG) == LOG_FILTER_TYPE.ROOT_LOG)
                logType |= LOG_TYPE.LOG_ROOT_CFG | LOG_TYPE.LOG_ROOT_SYS | LOG_TYPE.LOG_ROOT_HW;
            if ((saveLogType & LOG_FILTER_TYPE.USE_LOG) == LOG_FILTER_TYPE.USE_LOG)
                logType |= LOG_TYPE.LOG_USR_CFG | LOG_TYPE.LOG_USR_ERR | LOG_TYPE.LOG_USR_SRCH | LOG_TYPE.LOG_USR_EXP
                         | LOG_TYPE.LOG_USR_ALARM | LOG_TYPE.LOG_USR_LOGIN | LOG_TYPE.LOG_USR_SYS | LOG_TYPE.LOG_USR_STORAGE | LOG_TYPE.LOG_USR_PLGIN;
            if ((saveLogType & LOG_FILTER_TYPE.CONN_EVT) == LOG_FILTER_TYPE.CONN_EVT)
                logType |= LOG_TYPE.LOG_CON_SRV | LOG_TYPE.LOG_CON_CTN | LOG_TYPE.LOG_CON_IPFTR | LOG_TYPE.LOG_CON_MEDIA
                         | LOG_TYPE.LOG_CON_PARSE | LOG_TYPE.LOG_CON_RECON | LOG_TYPE.LOG_CON_VC;
            if ((saveLogType & LOG_FILTER_TYPE.SYSTM_EVT) == LOG_FILTER_TYPE.SYSTM_EVT)
                logType |= LOG_TYPE.LOG_INTR_DGT;
            acceptableLogType = logType;
        }
        #endregion

        #region Event / Response helpers
        /// <summary>
        /// Event to clients (and the LCD) for one object.
        /// </summary>
        private RET_TYPE SendObjectEvent(BaseObj obj, EVENT_TYPE evtType, uint nParam, SUB_EVENT_TYPE subEvtType = SUB_EVENT_TYPE.EV_NONE)
        {
            List<BaseObj> lstObj = new List<BaseObj>();
            lstObj.Add(obj);
            return SendObjectListEvent(lstObj, evtType, nParam, subEvtType);
        }

        private RET_TYPE SendObjectListEvent(List<BaseObj> lstObj, EVENT_TYPE evtType, uint nParam, SUB_EVENT_TYPE subEvtType)
        {
            // The event object is disposed when this block ends.
            using (EventObj evtObj = new EventObj())
            {
                evtObj.m_nCommand = evtType;
                evtObj.m_nSubCommand = subEvtType;
                evtObj.m_nParam = (int)nParam;
                evtObj.m_tEvent = DateTime.UtcNow;
                // The event is tagged with the UID of the first object when that object is a unit;
                // the rest travel only in m_lstData.
                if (lstObj.Count > 0 && lstObj[0] is Unit)
                    evtObj.m_nUID = ((Unit)lstObj[0]).m_nUID;
                evtObj.m_lstData.AddRange(lstObj);
                // When the clients cannot be told, the LCD is not told either.
                if (EventToClient(evtObj) != RET_TYPE.RET_SUCCESS)
                    return RET_TYPE.RET_FAILURE;
                EventToLCD(evtObj);
            }
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE SendObjectListEvent(List<Unit> lstUnit, EVENT_TYPE evtType, uint nParam, SUB_EVENT_TYPE subEvtType)
        {
            return SendObjectListEvent(lstUnit.Cast<BaseObj>().ToList(), evtType, nParam, subEvtType);
        }

        /// <summary>
        /// Answers the requestor and tells every client about the changed object.
        /// </summary>
        private RET_TYPE SendEventWithResponse(RequestObj reqObj, BaseObj obj, EVENT_TYPE evtType)
        {
            List<BaseObj> lstObj = new List<BaseObj>();
            lstObj.Add(obj);
            return SendEventObjListWithResponse(reqObj, lstObj, evtType);
        }

        private RET_TYPE SendEventObjListWithResponse(RequestObj reqObj, List<BaseObj> lstObj, EVENT_TYPE evtType)
        {
            // A request the caller answers itself (m_bSyncResponse) gets no separate response.
            if (!reqObj.m_bSyncResponse && reqObj.m_Requestor.Count > 0)
                ResponseToRequestor(reqObj);
            return SendObjectListEvent(lstObj, evtType, 0, SUB_EVENT_TYPE.EV_NONE);
        }

        private void WriteLogToFile(string strLog)
        {
            NVRUtil.WriteTraceToFile(strLog, m_nRegTraceLevel, 3);
        }

        private void OutputDebugString(int nLevel, string strFunc, string strMsg = "", object obj = null)
        {
            // A null strFunc logs the message alone.
            NVRUtil.OutputDebugString(nLevel, this, strFunc == null ? strMsg : string.Format("[{0}] {1}", strFunc, strMsg));
        }

        private void OutputDebugString(DEBUG_TYPE type, string strFunc, string strMsg)
        {
            // Errors log at level 1, everything else at level 2.
            OutputDebugString(type == DEBUG_TYPE.ERROR ? 1 : 2, strFunc, strMsg);
        }

        private void OutputDebugString(VIEW_COLOR color, string strFunc, string strMsg)
        {
            // The colour is not used; the level is always 2.
            OutputDebugString(2, strFunc, strMsg);
        }

        private void PlayEventSound(EventObj eventObj)
        {
            // The event sound is played by the clients that get the event.
        }
        #endregion

        #region Unit create / delete (storage answers)
        /// <summary>
        /// Storage confirmed a create: DB (gives the UID), object list, answer and event.
        /// </summary>
        private RET_TYPE OnCreateUnit(RequestObj resObj)
        {
            List<BaseObj> lstCreated = new List<BaseObj>();
            foreach (BaseObj obj in resObj.m_lstData)
            {
                Unit unit = obj as Unit;
                if (unit == null)
                    continue;
                // A unit already listed is skipped as a repeated answer. A unit with UID 0 has not
                // been numbered by the DB yet and is always created.
                if (GetUnitFromObjlist(unit.m_nUID) != null && unit.m_nUID != 0)
                    continue;
                // DB first, because it gives the UID the list and the e-mail children need. A
                // failure returns with earlier units already created and no event sent.
                if (CreateUnitToDB(ref unit) != RET_TYPE.RET_SUCCESS)
                {
                    resObj.m_nResCode = RES_CODE.ERR_DB_ERROR;
                    return RET_TYPE.RET_FAILURE;
                }
                if (InsertUnitToObjlist(unit) != RET_TYPE.RET_SUCCESS)
                {
                    resObj.m_nResCode = RES_CODE.ERR_SYSTEM_UNKNOWN;
                    return RET_TYPE.RET_FAILURE;
                }
                if (unit.m_nType == UNIT_TYPE.EMAIL)
                {
                    // The DB gives the rule its UID; its receivers, CCs and cameras are written under it.
                    Email email = (Email)unit;
                    foreach (Unit child in email.m_lstReceiver.Cast<Unit>().Concat(email.m_lstCC).Concat(email.m_lstCamera))
                        child.m_nParentLID = email.m_nUID;
                    if (UpdateUnitToDB(email) != RET_TYPE.RET_SUCCESS)
                    {
                        resObj.m_nResCode = RES_CODE.ERR_DB_ERROR;
                        return RET_TYPE.RET_FAILURE;
                    }
                    m_EmailControl.AddEmail(email);
                }
                lstCreated.Add(unit);
            }
            resObj.m_lstData.Clear();
            resObj.m_lstData.AddRange(lstCreated);
            // A new user becomes the storage's account once it has its UID.
            List<Unit> lstUser = lstCreated.OfType<User>().Where(u => u.m_nType == UNIT_TYPE.USER).Cast<Unit>().ToList();
            // OfType<User>() also yields groups; the type test keeps users only.
            if (lstUser.Count > 0)
                SendUsersToStorage(lstUser, resObj.m_nStorageUID);
            return SendObjectListEvent(lstCreated, EVENT_TYPE.ADD_OBJECT, 0, SUB_EVENT_TYPE.EV_NONE);
        }

        /// <summary>
        /// Storage confirmed a delete: the unit and its physical children leave the DB and the list.
        /// </summary>
        private RET_TYPE OnDeleteUnit(RequestObj resObj)
        {
            List<BaseObj> lstDeleted = new List<BaseObj>();
            foreach (BaseObj obj in resObj.m_lstData)
            {
                Unit unit = obj as Unit;
                if (unit == null)
                    continue;
                List<Unit> lstFamily = new List<Unit>();
                GetDeviceFamilyFromObjlist(ref lstFamily, unit.m_nUID);
                // Same order as DeleteDeviceFamilyFromDB: the deepest units go first, each leaving
                // the DB before the list. A unit no longer in the list has an empty family and is
                // passed over. A DB failure returns with the units before it already gone and no
                // event sent.
                for (int i = lstFamily.Count - 1; i >= 0; i--)
                {
                    if (DeleteUnitFromDB(lstFamily[i]) != RET_TYPE.RET_SUCCESS)
                    {
                        resObj.m_nResCode = RES_CODE.ERR_DB_ERROR;
                        return RET_TYPE.RET_FAILURE;
                    }
                    DeleteUnitFromObjlist(lstFamily[i].m_nUID);
                    if (lstFamily[i].m_nType == UNIT_TYPE.EMAIL)
                        m_EmailControl.DeleteEmail(lstFamily[i] as Email);
                    // A removed camera is also taken out of every e-mail rule.
                    if (lstFamily[i].m_nType == UNIT_TYPE.CAMERA)
                        RemoveCameraInEmail(lstFamily[i].m_nUID);
                    lstDeleted.Add(lstFamily[i]);
                }
            }
            return SendObjectListEvent(lstDeleted, EVENT_TYPE.DELETE_OBJECT, 0, SUB_EVENT_TYPE.EV_NONE);
        }

        /// <summary>
        /// A create the storage refused leaves nothing behind on the master.
        /// </summary>
        private RET_TYPE DeleteGarbageUnit(RequestObj resObj)
        {
            foreach (BaseObj obj in resObj.m_lstData)
            {
                Unit unit = obj as Unit;
                // A unit with UID 0 was never numbered by the DB, so there is nothing to remove.
                if (unit == null || unit.m_nUID == 0)
                    continue;
                if (GetUnitFromObjlist(unit.m_nUID) == null)
                    continue;
                // Results are ignored; whatever of the unit exists is removed.
                DeleteUnitFromDB(unit);
                DeleteUnitFromObjlist(unit.m_nUID);
            }
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE OnAddUnitWithEvent(EventObj evtObj)
        {
            foreach (BaseObj obj in evtObj.m_lstData)
            {
                Unit unit = obj as Unit;
                // Units already listed are skipped, so a repeated event adds nothing twice.
                if (unit == null || GetUnitFromObjlist(unit.m_nUID) != null)
                    continue;
                if (CreateUnitToDB(ref unit) != RET_TYPE.RET_SUCCESS)
                    return RET_TYPE.RET_FAILURE;
                InsertUnitToObjlist(unit);
            }
            // Passed on to the clients only when every new unit was saved.
            return EventToClient(evtObj);
        }

        private RET_TYPE OnDeleteUnitWithEvent(EventObj evtObj)
        {
            foreach (BaseObj obj in evtObj.m_lstData)
            {
                Unit unit = obj as Unit;
                if (unit == null || GetUnitFromObjlist(unit.m_nUID) == null)
                    continue;
                DeleteUnitFromDB(unit);
                DeleteUnitFromObjlist(unit.m_nUID);
            }
            return EventToClient(evtObj);
        }

        /// <summary>
        /// Storage answers an internal unit request: the units it reports are taken over.
        /// </summary>
        private RET_TYPE OnGetUnit(RequestObj resObj)
        {
            foreach (BaseObj obj in resObj.m_lstData)
            {
                Unit unit = obj as Unit;
                if (unit == null)
                    continue;
                // Insert or update by UID: the storage's report replaces what the master holds.
                if (GetUnitFromObjlist(unit.m_nUID) == null)
                {
                    if (CreateUnitToDB(ref unit) != RET_TYPE.RET_SUCCESS)
                        return RET_TYPE.RET_FAILURE;
                    InsertUnitToObjlist(unit);
                }
                else
                {
                    if (UpdateUnitToDB(unit) != RET_TYPE.RET_SUCCESS)
                        return RET_TYPE.RET_FAILURE;
                    UpdateUnitToObjlist(unit);
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE OnGetStorageDiskAllocError(RequestObj resObj)
        {
            // m_nParam2 becomes the log description; 0 leaves it empty.
            InsertLog(LOG_TYPE.VIDEO_LOSS_ALLOCATED_DRIVE, null, resObj.m_nParam2);
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE DeleteDevice(RequestObj reqObj)
        {
            // 0 means the local storage, as in RequestUnitToStorage.
            if (reqObj.m_nStorageUID == 0)
                reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            return RequestToRemoting(reqObj);
        }

        /// <summary>
        /// Stops the service and starts it again, so the object list is reloaded from the DB.
        /// </summary>
        private void RestartService()
        {
            // Queued to a pool thread, so it runs apart from the caller. Between the stop and the
            // start, the object list is empty and requests other than MYINFO and GET_SYS_INIT_INFO
            // get SERVER_NOT_STARTED.
            ThreadPool.QueueUserWorkItem(delegate (object state)
            {
                m_MstrSysManager.StopService();
                m_MstrSysManager.StartService();
            });
        }
        #endregion

        #region Unit update (storage answers / events)
        private RET_TYPE OnUpdateServerMode(RequestObj resObj) { return OnUpdateSimpleUnit(resObj); }
        private RET_TYPE OnUpdateStorageServer(RequestObj resObj)
        {
            return OnUpdateStorageSetting(resObj, (storage, setting) =>
            {
                storage.m_strName = ((StorageServer)setting).m_strName;
                storage.m_strDescription = ((StorageServer)setting).m_strDescription;
            });
        }
        private RET_TYPE OnUpdateStorageDisk(RequestObj resObj)
        {
            foreach (DiskInfo disk in resObj.m_lstData.OfType<DiskInfo>())
            {
                StorageServer storage = GetUnitFromObjlist(disk.m_nStorageUID) as StorageServer;
                if (storage == null)
                    continue;
                // Disks are matched by name. A disk whose storage is not in the list is skipped.
                for (int i = 0; i < storage.m_lstDiskInfo.Count; i++)
                {
                    if (storage.m_lstDiskInfo[i].m_strName == disk.m_strName)
                        storage.m_lstDiskInfo[i] = disk;
                }
                if (UpdateUnitToDB(storage) != RET_TYPE.RET_SUCCESS)
                {
                    resObj.m_nResCode = RES_CODE.ERR_DB_ERROR;
                    return RET_TYPE.RET_FAILURE;
                }
                // One response and one event per disk.
                SendEventWithResponse(resObj, disk, EVENT_TYPE.EVENT_UNIT_UPDATED);
            }
            return RET_TYPE.RET_SUCCESS;
        }
        private RET_TYPE OnUpdateStorageRecord(RequestObj resObj) { return OnUpdateStorageSetting(resObj, (storage, setting) => storage.m_RecordInfo = (RecordInfo)setting); }
        private RET_TYPE OnUpdateStorageDDNS(RequestObj resObj) { return OnUpdateStorageSetting(resObj, (storage, setting) => storage.m_DDNSInfo = (DDNSInfo)setting); }
        private RET_TYPE OnUpdateSystemSetting(RequestObj resObj) { return OnUpdateStorageSetting(resObj, (storage, setting) => storage.m_SystemCfg = ((StorageServer)setting).m_SystemCfg); }
        private RET_TYPE OnUpdateBackupCommon(RequestObj resObj) { return OnUpdateStorageSetting(resObj, (storage, setting) => storage.m_BackupInfo = (BackupInfo)setting); }

        /// <summary>
        /// The storage answers a setting it was sent alone with that setting (the name and description,
        /// and the system setting, with the unit as sent): it goes onto the storage unit, which is
        /// kept, answered and sent to the clients. Writing back a whole unit would undo a client's
        /// change saved meanwhile; the copy and a client's change run one after the other under
        /// lockStorageServer.
        /// </summary>
        private RET_TYPE OnUpdateStorageSetting(RequestObj resObj, Action<StorageServer, BaseObj> setSetting)
        {
            lock (lockStorageServer)
            {
                // resObj.m_nStorageUID must name a StorageServer in the list. The setting goes
                // onto a copy, not onto the listed unit.
                StorageServer storage = ((StorageServer)GetUnitFromObjlist(resObj.m_nStorageUID)).Copy();
                setSetting(storage, resObj.m_lstData[0]);
                // The whole unit replaces the setting in the answer, so the clients receive the
                // unit.
                resObj.m_lstData[0] = storage;
                return OnUpdateSimpleUnit(resObj);
            }
        }
        private RET_TYPE OnUpdateScheduleRemoteBackupCommon(RequestObj resObj) { return OnUpdateSimpleUnit(resObj); }

        private RET_TYPE OnUpdateStorageServerWithEvent(EventObj evtObj)
        {
            foreach (Unit unit in evtObj.m_lstData.OfType<Unit>())
            {
                if (UpdateUnitToObjlist(unit) != RET_TYPE.RET_SUCCESS)
                    return RET_TYPE.RET_FAILURE;
            }
            return EventToClient(evtObj);
        }

        private RET_TYPE OnUpdateCameraWithEvent(EventObj evtObj)
        {
            foreach (Camera cam in evtObj.m_lstData.OfType<Camera>())
            {
                if (UpdateUnitToObjlist(cam) != RET_TYPE.RET_SUCCESS)
                    return RET_TYPE.RET_FAILURE;
            }
            return EventToClient(evtObj);
        }

        private RET_TYPE UpdateSimpleUnitWithEvent(Unit unit)
        {
            if (UpdateUnitToDB(unit) != RET_TYPE.RET_SUCCESS)
                return RET_TYPE.RET_FAILURE;
            if (UpdateUnitToObjlist(unit) != RET_TYPE.RET_SUCCESS)
                return RET_TYPE.RET_FAILURE;
            // The unit itself carries the event type the clients get.
            unit.m_nEventType = EVENT_TYPE.OBJECT_UPDATE;
            return SendObjectEvent(unit, EVENT_TYPE.OBJECT_UPDATE, 0);
        }

        /// <summary>
        /// Saves the change on the master, then hands it to the storage that runs the unit (the
        /// setting alone, when the storage takes it so).
        /// </summary>
        private RET_TYPE UpdateSimpleUnitWithStorage(RequestObj reqObj, BaseObj setting = null)
        {
            // Only the save runs under lockStorageServer; the storage request goes out after the
            // lock is released.
            lock (lockStorageServer)
            {
                if (OnUpdateSimpleUnit(reqObj) != RET_TYPE.RET_SUCCESS)
                    return RET_TYPE.RET_FAILURE;
            }
            // The copy gets a fresh sequence ID and no requestor, so an answer that passes through
            // SendEventObjListWithResponse sends no response for it, and reqObj stays as the
            // caller left it.
            RequestObj newReqObj = reqObj.Copy();
            if (setting != null)
                newReqObj.m_lstData = new List<BaseObj> { setting };
            newReqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            newReqObj.m_Requestor.Clear();
            // Always the local storage, whatever reqObj named.
            newReqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            return RequestToRemoting(newReqObj);
        }

        private RET_TYPE UpdateDeviceObjlistWithResponse(RequestObj resObj)
        {
            lock (lockObjList)
            {
                // Insert-or-update under one hold of lockObjList: a reader that takes the lock
                // sees all units of the answer or none.
                foreach (Unit unit in resObj.m_lstData.OfType<Unit>())
                {
                    if (UpdateUnitToObjlist(unit) != RET_TYPE.RET_SUCCESS)
                        InsertUnitToObjlist(unit);
                }
            }
            return SendEventObjListWithResponse(resObj, resObj.m_lstData, EVENT_TYPE.CONNECTED);
        }

        private RET_TYPE UpdateDeviceObjlistWithEvent(EventObj evtObj, bool bConnected)
        {
            lock (lockObjList)
            {
                foreach (Unit unit in evtObj.m_lstData.OfType<Unit>())
                {
                    // The first unit not in the list stops the update; units before it are already
                    // replaced.
                    if (UpdateUnitToObjlist(unit) != RET_TYPE.RET_SUCCESS)
                        return RET_TYPE.RET_FAILURE;
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE UpdateStorageMaxPreRecTimeToStorage(StorageServer storage)
        {
            return UpdateStorageToStorage(storage);
        }

        private RET_TYPE UpdateUser(RequestObj reqObj)
        {
            User reqUser = reqObj.m_lstData[0] as User;
            User user = GetUnitFromObjlist(reqUser.m_nUID) as User;
            if (user == null)
            {
                reqObj.m_nResCode = RES_CODE.USER_NOT_FOUND_IN_OBJLIST;
                return RET_TYPE.RET_FAILURE;
            }
            // A rename is refused when another user already has the name. Groups are not checked
            // here.
            if (reqUser.m_strName != user.m_strName && GetUserWithNameFromObjlist(reqUser.m_strName) != null)
            {
                reqObj.m_lstData[0] = user;     // the answer carries the user as it stays
                reqObj.m_nResCode = RES_CODE.DUPLICATED_NAME;
                return RET_TYPE.RET_FAILURE;
            }
            return OnUpdateSimpleUnit(reqObj);
        }

        private RET_TYPE UpdateUserGroup(RequestObj reqObj)
        {
            Unit unit = GetUnitFromObjlist(((Unit)reqObj.m_lstData[0]).m_nUID);
            if (unit == null)
            {
                reqObj.m_nResCode = RES_CODE.USER_NOT_FOUND_IN_OBJLIST;
                return RET_TYPE.RET_FAILURE;
            }
            User reqUser = reqObj.m_lstData[0] as User;
            Unit reqUnit = reqUser;
            // reqUnit is passed by reference and may be replaced by the callee.
            return UpdateUnitFamilyWithResponse(reqObj, ref reqUnit, 0, false, UNIT_STATUS.DUP_NONE);
        }

        private RET_TYPE UpdateEventSound(RequestObj reqObj) { return UpdateSimpleUnitWithStorage(reqObj); }
        private RET_TYPE UpdateStorageNetwork(RequestObj reqObj) { return UpdateSimpleUnitWithStorage(reqObj); }
        /// <summary>
        /// The storage takes the DDNS setting alone.
        /// </summary>
        private RET_TYPE UpdateStorageDDNS(RequestObj reqObj) { return UpdateSimpleUnitWithStorage(reqObj, ((StorageServer)reqObj.m_lstData[0]).m_DDNSInfo); }
        private RET_TYPE UpdateSystemSetting(RequestObj reqObj)
        {
            StorageServer storage = reqObj.m_lstData[0] as StorageServer;
            if (storage != null)
            {
                // Recomputed before saving, so the saved unit carries it. The master's filter
                // changes even when the save then fails.
                SetAcceptableLogType(storage.m_SystemCfg.m_nSaveLogType, ref storage.m_SystemCfg.m_AcceptableLogType);
                m_AcceptableLogType = storage.m_SystemCfg.m_AcceptableLogType;
            }
            return UpdateSimpleUnitWithStorage(reqObj);
        }
        private RET_TYPE UpdateScheduleRemoteBackupCommon(RequestObj reqObj) { return UpdateSimpleUnitWithStorage(reqObj); }
        private RET_TYPE UpdateSystemLog(RequestObj reqObj) { return UpdateSystemSetting(reqObj); }
        private RET_TYPE UpdateDevice(RequestObj reqObj) { return UpdateSimpleUnitWithStorage(reqObj); }
        private RET_TYPE UpdateCameraRecEvent(RequestObj reqObj) { return UpdateSimpleUnitWithStorage(reqObj); }
        private RET_TYPE UpdateAlarmPreset(RequestObj reqObj) { return UpdateSimpleUnitWithStorage(reqObj); }
        private RET_TYPE UpdateCameraRecord(RequestObj reqObj) { return UpdateSimpleUnitWithStorage(reqObj); }
        private RET_TYPE UpdateAlarmOutActivate(RequestObj reqObj) { return UpdateSimpleUnitWithStorage(reqObj); }
        private RET_TYPE UpdateNTPClientInfo(RequestObj reqObj) { return UpdateSimpleUnitWithStorage(reqObj); }

        private RET_TYPE UpdateCameraSchedule(RequestObj reqObj)
        {
            if (OnUpdateSimpleUnit(reqObj) != RET_TYPE.RET_SUCCESS)
                return RET_TYPE.RET_FAILURE;
            // The schedule is saved first. Then each camera goes to the storage in turn, stopping
            // at the first one that cannot be sent.
            foreach (Camera cam in reqObj.m_lstData.OfType<Camera>())
            {
                if (UpdateCameraScheduleToStorage(cam, 0) != RET_TYPE.RET_SUCCESS)
                    return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE RequestVideoInfoOnConnect(RequestObj resObj)
        {
            // One request per camera, all to the local storage; the first failure stops the rest.
            foreach (Camera cam in resObj.m_lstData.OfType<Camera>())
            {
                RequestObj reqObj = new RequestObj();
                reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                reqObj.m_nCommand = REQ_TYPE.UPDATE_OBJECT;
                reqObj.m_nSubCommand = SUB_REQ_TYPE.Req_Subcmd_Video_Info;
                reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                reqObj.m_lstData.Add(cam);
                if (RequestToRemoting(reqObj) != RET_TYPE.RET_SUCCESS)
                    return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        private bool IsChangedRecFPS(Camera reqCam, Camera cam)
        {
            // && binds before ||, and "differs and is greater" is just "greater". The result is
            // true when the requested normal rate is above the stored normal maximum, or the
            // requested event rate above the stored event maximum. Normal 30 against a maximum of
            // 25 gives true; event 15 against 15 gives false.
            return reqCam.m_Record.m_NormalRecFPS != cam.m_Record.m_NormalMaxRecFPS && reqCam.m_Record.m_NormalRecFPS > cam.m_Record.m_NormalMaxRecFPS
                || reqCam.m_Record.m_EventRecFPS > cam.m_Record.m_EventMaxRecFPS;
        }

        /// <summary>
        /// Caps the record frame rates at the camera's maxima; true when a cap was applied.
        /// nMaxFPS below 0 keeps the camera's own maxima.
        /// </summary>
        private bool SetMaxCameraRecFPSWhenChangeResolution(Camera cam, int nMaxFPS)
        {
            // A negative nMaxFPS keeps the maxima, while 0 caps both rates to 0.
            if (nMaxFPS >= 0)
            {
                cam.m_Record.m_NormalMaxRecFPS = nMaxFPS;
                cam.m_Record.m_EventMaxRecFPS = nMaxFPS;
            }
            bool bChanged = false;
            if (cam.m_Record.m_NormalRecFPS > cam.m_Record.m_NormalMaxRecFPS)
            {
                cam.m_Record.m_NormalRecFPS = cam.m_Record.m_NormalMaxRecFPS;
                bChanged = true;
            }
            if (cam.m_Record.m_EventRecFPS > cam.m_Record.m_EventMaxRecFPS)
            {
                cam.m_Record.m_EventRecFPS = cam.m_Record.m_EventMaxRecFPS;
                bChanged = true;
            }
            return bChanged;
        }

        private RET_TYPE ChangeRecordFPSToStorage(Camera cam)
        {
            RequestObj reqObj = new RequestObj();
            reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            reqObj.m_nCommand = REQ_TYPE.UPDATE_OBJECT;
            reqObj.m_nSubCommand = SUB_REQ_TYPE.SUB_RT_CAMERA_RECORD;
            reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            reqObj.m_lstData.Add(cam);
            return RequestToRemoting(reqObj);
        }

        private void SetCameraPreRec(uint maxPreRecTime, List<Unit> lstCamera)
        {
            foreach (Camera cam in lstCamera)
            {
                // Each pre-record time is capped separately: with a maximum of 5, 10 becomes 5 and
                // 3 stays 3. Every camera is written to the DB, changed or not, and lstCamera must
                // hold Cameras only.
                if (cam.m_Record.m_nMotionPreRecTime > maxPreRecTime) cam.m_Record.m_nMotionPreRecTime = maxPreRecTime;
                if (cam.m_Record.m_nAlarmPreRecTime > maxPreRecTime) cam.m_Record.m_nAlarmPreRecTime = maxPreRecTime;
                if (cam.m_Record.m_nVlossPreRecTime > maxPreRecTime) cam.m_Record.m_nVlossPreRecTime = maxPreRecTime;
                if (cam.m_Record.m_nAudioPreRecTime > maxPreRecTime) cam.m_Record.m_nAudioPreRecTime = maxPreRecTime;
                if (cam.m_Record.m_nIVPreRecTime > maxPreRecTime) cam.m_Record.m_nIVPreRecTime = maxPreRecTime;
                UpdateUnitToDB(cam);
            }
        }

        /// <summary>
        /// The more cameras record, the shorter the pre-record buffer each may keep (seconds).
        /// </summary>
        private uint GetMaxPreRecordTime(int nActivatedCameraCount)
        {
            // 1 to 16 cameras get 10 s, 17 to 32 get 5 s, more get 3 s. A count of 0 or less also
            // gets 10 s.
            if (nActivatedCameraCount <= 16) return 10;
            if (nActivatedCameraCount <= 32) return 5;
            return 3;
        }

        private int GetActivatedCameraInfo(StorageServer storage)
        {
            List<Camera> lstCamera = new List<Camera>();
            GetActivatedCameraListFromObjlist(ref lstCamera);
            int nCount = 0;
            // Slots are cleared first, so a camera no longer activated leaves no UID behind.
            for (int i = 0; i < storage.m_arrActivatedCamUID.Length; i++)
                storage.m_arrActivatedCamUID[i] = 0;
            foreach (Camera cam in lstCamera)
            {
                // Activation index N (1-based) is slot N-1, as everywhere else; the slot's record
                // expiry hours are the camera's days before its recordings are removed.
                if (cam.m_nActivationIndex >= 1 && cam.m_nActivationIndex <= storage.m_arrActivatedCamUID.Length)
                {
                    storage.m_arrActivatedCamUID[cam.m_nActivationIndex - 1] = cam.m_nUID;
                    // Index 1 fills slot 0; 7 days give 168 hours.
                    storage.m_arrActivatedCamRecHour[cam.m_nActivationIndex - 1] = (uint)cam.m_Record.m_nAutoRemoveDay * 24;
                }
                // Counted even when its index has no slot, so the count can exceed the slots
                // filled.
                nCount++;
            }
            return nCount;
        }

        private int GetActivatedAlarmOutInfo(StorageServer storage)
        {
            List<Unit> lstAlarmOut = new List<Unit>();
            GetUnitListFromObjlist(ref lstAlarmOut, UNIT_TYPE.ALARM_OUT);
            int nCount = 0;
            foreach (AlarmOut aout in lstAlarmOut)
            {
                if (aout.m_bActivated != 0)
                    nCount++;
            }
            return nCount;
        }

        /// <summary>
        /// Cameras keep only record disks the local storage still has.
        /// </summary>
        private void UpdateCameraValidDisk()
        {
            StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            if (storage == null)
                return;
            DRIVE_INDEX valid = DRIVE_INDEX.NONE;
            foreach (DiskInfo disk in storage.m_lstDiskInfo)
            {
                // The drive letter is the first character of the disk name. Removed disks and
                // unnamed ones add no bit.
                if (disk.m_nDiskStatus != DISK_STATUS.REMOVED && !string.IsNullOrEmpty(disk.m_strName))
                    valid |= ConvertDiskNameToDriveIndex(disk.m_strName.Substring(0, 1));
            }
            List<Camera> lstCamera = new List<Camera>();
            GetActivatedCameraListFromObjlist(ref lstCamera);
            // The AND drops each drive the storage no longer has. With C and E present (bits 0 and
            // 2, 0b101), a camera set to C, D and E (0b111) keeps 0b101. Only activated cameras
            // change, and only in memory.
            foreach (Camera cam in lstCamera)
                cam.m_Record.m_RecDisk &= valid;
        }

        private void InitializeAllocateISCSIDisks()
        {
            StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            m_AllocateISCSIDisks = DRIVE_INDEX.NONE;
            if (storage == null)
                return;
            foreach (DiskInfo disk in storage.m_lstDiskInfo)
            {
                if (disk.m_nDiskStatus == DISK_STATUS.DISK_STATUS_USING && !string.IsNullOrEmpty(disk.m_strName))
                    m_AllocateISCSIDisks |= ConvertDiskNameToDriveIndex(disk.m_strName.Substring(0, 1));
            }
            // Disks in use, less those marked as removed from the allocation.
            m_AllocateISCSIDisks &= ~storage.m_RemovedAllocateDisk;
        }

        /// <summary>
        /// Drive letter C..Z to its bit (C = bit 0).
        /// </summary>
        private DRIVE_INDEX ConvertDiskNameToDriveIndex(string strName)
        {
            if (string.IsNullOrEmpty(strName))
                return DRIVE_INDEX.NONE;
            char c = char.ToUpper(strName[0]);
            if (c < 'C' || c > 'Z')
                return DRIVE_INDEX.NONE;
            // C gives 1, D gives 2, E gives 4, Z gives 1 << 23. Lower-case letters count too;
            // anything outside C..Z gives NONE.
            return (DRIVE_INDEX)(1 << (c - 'C'));
        }

        private string ConvertDriveIndexToDiskNameEx(int nDriveIndex)
        {
            // The lowest set bit wins: 0b110 gives "D". With no bit among the 24, the result is
            // "".
            for (int i = 0; i < 24; i++)
            {
                if ((nDriveIndex & (1 << i)) != 0)
                    return ((char)('C' + i)).ToString();
            }
            return "";
        }

        private void RemoveCameraInEmail(uint nCameraUID)
        {
            List<Unit> lstEmail = new List<Unit>();
            GetUnitListFromObjlist(ref lstEmail, UNIT_TYPE.EMAIL);
            foreach (Email email in lstEmail)
            {
                // Only rules that held the camera are written to the DB and passed to
                // m_EmailControl.
                if (email.m_lstCamera.RemoveAll(cam => cam.m_nUID == nCameraUID) > 0)
                {
                    UpdateUnitToDB(email);
                    m_EmailControl.UpdateEmail(email);
                }
            }
        }

        private void RemoveCamerasInBackupSchedule(List<Unit> lstCamera)
        {
            List<Unit> lstBackup = new List<Unit>();
            GetUnitListFromObjlist(ref lstBackup, UNIT_TYPE.BACKUP_SCHEDULE);
            foreach (BackupSchedule bs in lstBackup)
            {
                // A schedule is written only when it lost a camera.
                if (bs.m_lstCameraUID.RemoveAll(uid => lstCamera.Exists(cam => cam.m_nUID == uid)) > 0)
                    UpdateUnitToDB(bs);
            }
        }

        /// <summary>
        /// With one NIC in use, the second NIC entry of the local storage is cleared.
        /// </summary>
        private void SetNetworkNICwithModel()
        {
            StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            if (storage == null)
                return;
            // Changed in memory only; nothing is written to the DB here.
            if (storage.m_NetworkInfo.m_nNicUseCount == 1 && storage.m_NetworkInfo.m_lstNicInfo.Count > 1)
                storage.m_NetworkInfo.m_lstNicInfo[1].m_strIPAddress = "0.0.0.0";
        }

        /// <summary>
        /// The storage always accepts its own addresses: 0.0.0.0 joins the allowed list when the
        /// IP filter is on.
        /// </summary>
        private void AddAnyAddressToStorageSysNic(StorageServer storage)
        {
            // Added at most once, and only while the filter is on.
            if (storage.m_SystemCfg.m_nUseIPFilter != 0 && !storage.m_SystemCfg.m_lstAllowedIP.Contains("0.0.0.0"))
                storage.m_SystemCfg.m_lstAllowedIP.Add("0.0.0.0");
        }

        private RET_TYPE SetPeerIPofDefaultStorageServer(string strIPAddress)
        {
            StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            if (storage == null)
                return RET_TYPE.RET_FAILURE;
            // Null, empty and already listed addresses are ignored. The list is kept in memory
            // only.
            if (!string.IsNullOrEmpty(strIPAddress) && !storage.m_lstPeerAddress.Contains(strIPAddress))
                storage.m_lstPeerAddress.Add(strIPAddress);
            return RET_TYPE.RET_SUCCESS;
        }

        private void GetTimeZoneInfo(RequestObj reqObj)
        {
            NIWTimeZoneInfo tzInfo = new NIWTimeZoneInfo();
            // Windows' sign: the bias is UTC minus local time, in minutes, taken from the standard
            // offset whatever the season. UTC+09:00 gives -540; UTC-05:00 gives 300.
            tzInfo.m_Bias = (int)-TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes;
            // Summer time as Windows' TIME_ZONE_INFORMATION holds it, from the machine's rule in
            // force now or next: month, day of week, week of the month (5 = last), hour.
            TimeZoneInfo.AdjustmentRule rule = TimeZoneInfo.Local.GetAdjustmentRules()
                .FirstOrDefault(r => r.DaylightDelta != TimeSpan.Zero && r.DateEnd >= DateTime.Today);
            // The rule taken is the first in the machine's list with a real shift that has not yet
            // ended. Without one, the summer-time fields keep their defaults.
            if (rule != null)
            {
                // Same sign as the bias: a one-hour shift gives -60.
                tzInfo.m_DaylightBias = (int)-rule.DaylightDelta.TotalMinutes;
                GetTransitionRule(rule.DaylightTransitionStart, rule.DateStart.Year, out tzInfo.m_DaylightMonth, out tzInfo.m_DaylightDayOfweek, out tzInfo.m_DaylightDay, out tzInfo.m_DaylightHour);
                GetTransitionRule(rule.DaylightTransitionEnd, rule.DateEnd.Year, out tzInfo.m_StandardMonth, out tzInfo.m_StandardDayOfweek, out tzInfo.m_StandardDay, out tzInfo.m_StandardHour);
            }
            reqObj.m_lstData.Add(tzInfo);
        }

        /// <summary>
        /// A fixed-date transition (Mono's rules from the zone file, one per year) as the weekday
        /// rule of that month; the hour is rounded (Mono ends summer time at 02:59:59).
        /// </summary>
        private void GetTransitionRule(TimeZoneInfo.TransitionTime time, int nYear, out int nMonth, out int nDayOfWeek, out int nWeek, out int nHour)
        {
            nMonth = time.Month;
            nDayOfWeek = (int)time.DayOfWeek;
            nWeek = time.Week;
            if (time.IsFixedDateRule)
            {
                // The weekday of the fixed date in the rule's year stands in for the rule's
                // DayOfWeek, which a fixed-date rule does not use.
                nDayOfWeek = (int)new DateTime(nYear, time.Month, time.Day).DayOfWeek;
                // Week 5 means the last such weekday of the month: a day with fewer than seven
                // days after it. For March 25 (31 days), 25 + 7 = 32 > 31 gives 5; March 24 gives
                // (24 - 1) / 7 + 1 = 4; March 10 gives 2.
                nWeek = time.Day + 7 > DateTime.DaysInMonth(nYear, time.Month) ? 5 : (time.Day - 1) / 7 + 1;
            }
            // TimeOfDay holds a DateTime, and its own TimeOfDay is the clock time. 02:59:59 is
            // 2.9997 hours and rounds to 3; 02:00 stays 2.
            nHour = (int)Math.Round(time.TimeOfDay.TimeOfDay.TotalHours);
        }
        #endregion

        /// <summary>
        /// The master answers on the storage's first NIC: its IP and MAC become the master's NIC 1.
        /// </summary>
        private void SyncMasterNic1InfoFromStorageNicInfo(MasterServer master, StorageServer storage)
        {
            // A storage without NICs leaves the master unchanged. A missing list or entry on the
            // master's side is created, and only name, IP and MAC are copied.
            if (storage.m_NetworkInfo.m_lstNicInfo == null || storage.m_NetworkInfo.m_lstNicInfo.Count == 0)
                return;
            NicInfo nic = storage.m_NetworkInfo.m_lstNicInfo[0];
            if (master.m_NetworkInfo.m_lstNicInfo == null)
                master.m_NetworkInfo.m_lstNicInfo = new List<NicInfo>();
            if (master.m_NetworkInfo.m_lstNicInfo.Count == 0)
                master.m_NetworkInfo.m_lstNicInfo.Add(new NicInfo());
            master.m_NetworkInfo.m_lstNicInfo[0].m_strNIC = nic.m_strNIC;
            master.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress = nic.m_strIPAddress;
            master.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress = nic.m_strMACAddress;
        }

        /// <summary>
        /// Video sources per camera in a device family (videos / cameras).
        /// </summary>
        private int GetDeviceVideoSourceCount(List<BaseObj> lstData)
        {
            int nCamera = lstData.Count(o => o is Camera);
            int nVideo = lstData.Count(o => o is Video);
            // Integer division: 8 videos on 4 cameras give 2, 5 on 2 give 2, and no camera gives
            // 0.
            return nCamera == 0 ? 0 : nVideo / nCamera;
        }

        #region Login checks
        /// <summary>
        /// With the IP filter on, only addresses in the allowed list may log in (loopback always).
        /// </summary>
        private RET_TYPE CheckIPFilter(string strClientIP)
        {
            StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            // With no local storage, or with the filter off, every address passes.
            if (storage == null || storage.m_SystemCfg.m_nUseIPFilter == 0)
                return RET_TYPE.RET_SUCCESS;
            // The address must match the allowed list as an exact string; only the IPv4 loopback
            // text passes without it. Each refusal writes a log row.
            if (strClientIP == "127.0.0.1" || storage.m_SystemCfg.m_lstAllowedIP.Contains(strClientIP))
                return RET_TYPE.RET_SUCCESS;
            InsertLog(LOG_TYPE.LOG_CON_IPFTR, null, 0);
            return RET_TYPE.RET_FAILURE;
        }

        /// <summary>
        /// Each login mode needs its function permission: the tools need setup rights.
        /// </summary>
        private RET_TYPE CheckUserPermission(USER_CAP permission, LOGIN_MODE loginMode)
        {
            switch (loginMode)
            {
                case LOGIN_MODE.CLIENT_TOOL:
                case LOGIN_MODE.SETUP_TOOL:
                    // Every bit of SETUP_LOGIN must be set.
                    if ((permission & USER_CAP.SETUP_LOGIN) != USER_CAP.SETUP_LOGIN)
                        return RET_TYPE.RET_FAILURE;
                    break;
                case LOGIN_MODE.CONTROL:
                case LOGIN_MODE.CLIENT:
                case LOGIN_MODE.MINI_CONTROL:
                    break;
                // An unknown login mode is refused.
                default:
                    return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }
        #endregion

        #region License
        /// <summary>
        /// Licence manager's verdict. A changed licence carries the channel count in m_nParam; an
        /// expired (or tampered) one makes logins fail until a valid one arrives.
        /// </summary>
        private RET_TYPE OnEventLicense(EventObj evtObj)
        {
            // Any other licence event marks the licence invalid.
            if (evtObj.m_nCommand == EVENT_TYPE.DEVICE_LICENSE_CHANGED)
            {
                MasterServer master = GetMasterServerFromObjlist();
                // The DB is written only when the count changes, and its result is not checked.
                if (master != null && master.m_regInfo.m_nMaxDeviceCount != evtObj.m_nParam)
                {
                    master.m_regInfo.m_nMaxDeviceCount = evtObj.m_nParam;
                    UpdateUnitToDB(master);
                }
                // Reported to the watchdog on the next licence tick.
                m_bLicenseValid = true;
            }
            else
            {
                m_bLicenseValid = false;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The master's heartbeat and its licence state to the watchdog, as the storage sends its
        /// heartbeat (pipe WatchDogU, else WatchDogA); one unit a tick, in turn, since the
        /// watchdog's pipe takes one message at a time and drops one sent right behind another.
        /// </summary>
        private void OnTimerWatchdog(object state)
        {
            object unit;
            // The assignment flips the turn and the if tests the new value. The turn starts false,
            // so the first tick sends the licence, the next one the heartbeat, and so on in turn.
            if (m_bWatchdogLicenseTurn = !m_bWatchdogLicenseTurn)
            {
                PipeLibrary.LicenseUnit license = new PipeLibrary.LicenseUnit();
                license.IsActivated = m_bLicenseValid;
                unit = license;
            }
            else
            {
                PipeLibrary.MasterHeartBeatUnit heartBeat = new PipeLibrary.MasterHeartBeatUnit();
                heartBeat.time = NiwLib.Win32API.ExternClass.GetTickCount();
                unit = heartBeat;
            }
            byte[] data = PipeLibrary.PipeUtility.ObjectManager.ObjectToBytes(unit);
            // Only a missing WatchDogU pipe leads to WatchDogA. Any other send result just ends
            // the tick, and the next tick carries the other kind of unit.
            if (PipeLibrary.NiwPipe.Send("WatchDogU", data) == PipeLibrary.PipeErrCode.E_NOT_FOUND_PIPE)
                PipeLibrary.NiwPipe.Send("WatchDogA", data);
        }
        #endregion

        #region E-mail
        /// <summary>
        /// The storage that owns the camera sends the mail (REQ_SEND_EMAIL).
        /// </summary>
        public RET_TYPE SendEmail(Email email, uint nStorageUID)
        {
            RequestObj reqObj = new RequestObj();
            reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            reqObj.m_nCommand = REQ_TYPE.REQ_SEND_EMAIL;
            reqObj.m_nStorageUID = nStorageUID;
            // Preset as "no response yet".
            reqObj.m_nResCode = RES_CODE.NONE_RES;
            reqObj.m_lstData.Add(email);
            return RequestToRemoting(reqObj);
        }
        #endregion

        #region Disks (Linux: DriveInfo instead of WMI)
        public List<DiskInfo> GetAllDiskInfo()
        {
            List<DiskInfo> lstDisk = new List<DiskInfo>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                DiskInfo disk = new DiskInfo();
                disk.m_strName = drive.Name;
                switch (drive.DriveType)
                {
                    case DriveType.Removable: disk.m_nDriveType = DRIVE_TYPE.REMOVABLE; break;
                    case DriveType.Network: disk.m_nDriveType = DRIVE_TYPE.REMOTE; break;
                    // Anything neither removable nor network, such as fixed, CD-ROM or RAM drives,
                    // counts as local.
                    default: disk.m_nDriveType = DRIVE_TYPE.LOCAL; break;
                }
                lstDisk.Add(disk);
            }
            return lstDisk;
        }

        public IEnumerable<string> GetUsbDiskList()
        {
            return DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable).Select(d => d.Name.Substring(0, 1));
        }

        public RET_TYPE GetNetworkInfo(ref List<NicInfo> lstNic)
        {
            // Loopback is skipped. Every other NIC is appended to lstNic, which is not cleared
            // first.
            foreach (System.Net.NetworkInformation.NetworkInterface nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                    continue;
                NicInfo info = new NicInfo();
                info.m_strNIC = nic.Description;
                byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                // Upper-case hex pairs joined by colons, e.g. 00:1A:2B:3C:4D:5E. A NIC without a
                // MAC gives "".
                info.m_strMACAddress = string.Join(":", mac.Select(b => b.ToString("X2")));
                // The first IPv4 address of the NIC; a NIC without one reports 0.0.0.0.
                info.m_strIPAddress = "0.0.0.0";
                foreach (var addr in nic.GetIPProperties().UnicastAddresses)
                {
                    if (addr.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        info.m_strIPAddress = addr.Address.ToString();
                        break;
                    }
                }
                lstNic.Add(info);
            }
            return RET_TYPE.RET_SUCCESS;
        }
        #endregion

        #region Config export / import / init
        RET_TYPE ExportRecordingCfg(string strConfigPath, ArrayList fileList)
        {
            // Deleted first so nothing of an earlier export survives in the file. A delete error
            // is logged and the export goes on.
            try { File.Delete(strConfigPath + "Recording.ini"); }
            catch (Exception ex) { OutputDebugString(1, "ExportRecordingCfg", ex.Message); }
            IniFile ini = new IniFile(strConfigPath + "Recording.ini");

            List<Unit> lstSchedule = new List<Unit>();
            GetUnitListFromObjlist(ref lstSchedule, UNIT_TYPE.SCHEDULE);
            List<Unit> lstCamera = new List<Unit>();
            GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.CAMERA);
            string strOID = "";
            int nSchedule = 0;
            foreach (ScheduleRecord schedule in lstSchedule)
            {
                nSchedule++;
                // Sections are numbered from 1 in list order, not by UID. A camera is tied to its
                // schedule through the "CameraOID n" keys of that schedule's section.
                string strSec = string.Format("SCHEDULE {0}", nSchedule);
                ini.IniWriteValue(strSec, "Name", schedule.m_strName);
                ini.IniWriteValue(strSec, "Description", schedule.m_strDescription);
                for (int nLine = 0; nLine < 8; nLine++)
                {
                    int nCounter = 0;
                    foreach (ScheduleLine line in schedule.m_aScheduleLineList[nLine])
                    {
                        string strLineSec = string.Format("SCHEDULE LINE {0}_{1}_{2}", nSchedule, nLine + 1, ++nCounter);
                        ini.IniWriteValue(strLineSec, "ScheduleUID", line.m_nParentLID.ToString());
                        ini.IniWriteValue(strLineSec, "DayOfWeek", line.m_nDayOfWeek.ToString());
                        ini.IniWriteValue(strLineSec, "StartHour", line.m_nStartHour.ToString());
                        ini.IniWriteValue(strLineSec, "StartMin", line.m_nStartMin.ToString());
                        ini.IniWriteValue(strLineSec, "EndHour", line.m_nEndHour.ToString());
                        ini.IniWriteValue(strLineSec, "EndMin", line.m_nEndMin.ToString());
                        ini.IniWriteValue(strLineSec, "ScheduleType", ((int)line.m_ScheduleType).ToString());
                    }
                }
                int nCam = 0;
                foreach (Camera cam in lstCamera)
                {
                    // nCam counts only this schedule's cameras, so its keys run 1, 2, 3 without
                    // gaps.
                    if (cam.m_Record.m_nScheduleUID != schedule.m_nUID) continue;
                    NVRUtil.ConvertbyteOIDTostrOID(ref strOID, cam.m_byteOID);
                    ini.IniWriteValue(strSec, string.Format("CameraOID {0}", ++nCam), strOID);
                }
            }

            List<Unit> lstHoliday = new List<Unit>();
            GetUnitListFromObjlist(ref lstHoliday, UNIT_TYPE.HOLIDAY);
            int nHoliday = 0;
            foreach (Holiday holiday in lstHoliday)
            {
                string strSec = string.Format("HOLIDAY {0}", ++nHoliday);
                ini.IniWriteValue(strSec, "Name", holiday.m_strName);
                ini.IniWriteValue(strSec, "Description", holiday.m_strDescription);
                // Dates are written as time_t values.
                ini.IniWriteValue(strSec, "Date", NVRUtil.ConvertDateTimeToTimeT(holiday.m_tDate).ToString());
                ini.IniWriteValue(strSec, "CycleType", ((int)holiday.m_nCycleType).ToString());
                ini.IniWriteValue(strSec, "CycleCount", holiday.m_nCycleCount.ToString());
                ini.IniWriteValue(strSec, "RangeStart", NVRUtil.ConvertDateTimeToTimeT(holiday.m_tRangeStart).ToString());
                ini.IniWriteValue(strSec, "RangeType", ((int)holiday.m_nRangeType).ToString());
                ini.IniWriteValue(strSec, "RangeCount", holiday.m_nRangeCount.ToString());
                ini.IniWriteValue(strSec, "RangeEnd", NVRUtil.ConvertDateTimeToTimeT(holiday.m_tRangeEnd).ToString());
            }

            int nCamera = 0;
            foreach (Camera cam in lstCamera)
            {
                string strSec = string.Format("CAMERA {0}", ++nCamera);
                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, cam.m_byteOID);
                ini.IniWriteValue(strSec, "OID", strOID);
                ini.IniWriteValue(strSec, "MotionPreRecTime", cam.m_Record.m_nMotionPreRecTime.ToString());
                ini.IniWriteValue(strSec, "MotionPostRecTime", cam.m_Record.m_nMotionPostRecTime.ToString());
                ini.IniWriteValue(strSec, "AlarmPreRecTime", cam.m_Record.m_nAlarmPreRecTime.ToString());
                ini.IniWriteValue(strSec, "AlarmPostRecTime", cam.m_Record.m_nAlarmPostRecTime.ToString());
                ini.IniWriteValue(strSec, "VlossPreRecTime", cam.m_Record.m_nVlossPreRecTime.ToString());
                ini.IniWriteValue(strSec, "VlossPostRecTime", cam.m_Record.m_nVlossPostRecTime.ToString());
                ini.IniWriteValue(strSec, "IVPreRecTime", cam.m_Record.m_nIVPreRecTime.ToString());
                ini.IniWriteValue(strSec, "IVPostRecTime", cam.m_Record.m_nIVPostRecTime.ToString());
                ini.IniWriteValue(strSec, "AudioPreRecTime", cam.m_Record.m_nAudioPreRecTime.ToString());
                ini.IniWriteValue(strSec, "AudioPostRecTime", cam.m_Record.m_nAudioPostRecTime.ToString());
                ini.IniWriteValue(strSec, "NormalRecFPS", cam.m_Record.m_NormalRecFPS.ToString());
                ini.IniWriteValue(strSec, "NormalRecFrameType", ((int)cam.m_Record.m_NormalRecFrameType).ToString());
                ini.IniWriteValue(strSec, "EventRecFPS", cam.m_Record.m_EventRecFPS.ToString());
                ini.IniWriteValue(strSec, "EventRecFrameType", ((int)cam.m_Record.m_EventRecFrameType).ToString());
                ini.IniWriteValue(strSec, "AutoRemoveDay", cam.m_Record.m_nAutoRemoveDay.ToString());
                ini.IniWriteValue(strSec, "RecDisk", ((int)cam.m_Record.m_RecDisk).ToString());
            }
            // Written only per schedule, holiday or camera: without any there is no file to pack
            // (the import skips a file the cab lacks).
            if (File.Exists(strConfigPath + "Recording.ini"))
                fileList.Add(new string[] { strConfigPath + "Recording.ini", "Recording.ini" });
            return RET_TYPE.RET_SUCCESS;
        }

        RET_TYPE ExportEventCfg(string strConfigPath, ArrayList fileList)
        {
            try { File.Delete(strConfigPath + "Event.ini"); }
            catch (Exception ex) { OutputDebugString(1, "ExportEventCfg", ex.Message); }
            IniFile ini = new IniFile(strConfigPath + "Event.ini");
            string strOID = "";

            List<Unit> lstCamera = new List<Unit>();
            GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.CAMERA);
            int nCamera = 0;
            foreach (Camera cam in lstCamera)
            {
                string strSec = string.Format("CAMERA {0}", ++nCamera);
                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, cam.m_byteOID);
                ini.IniWriteValue(strSec, "OID", strOID);
                ini.IniWriteValue(strSec, "EventDuration", cam.m_nEventDuration.ToString());
                int nAlarm = 0;
                // Linked alarm inputs are named by OID. A UID no longer listed is skipped without
                // leaving a gap in the numbering.
                foreach (uint uid in cam.m_lstLinkedAlarmInUID)
                {
                    AlarmIn ain = GetUnitFromObjlist(uid) as AlarmIn;
                    if (ain == null) continue;
                    NVRUtil.ConvertbyteOIDTostrOID(ref strOID, ain.m_byteOID);
                    ini.IniWriteValue(strSec, string.Format("AlarmInOID {0}", ++nAlarm), strOID);
                }
            }

            List<Unit> lstAlarmIn = new List<Unit>();
            GetUnitListFromObjlist(ref lstAlarmIn, UNIT_TYPE.ALARM_IN);
            int nAlarmIn = 0;
            foreach (AlarmIn ain in lstAlarmIn)
            {
                string strSec = string.Format("ALARM_IN {0}", ++nAlarmIn);
                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, ain.m_byteOID);
                ini.IniWriteValue(strSec, "OID", strOID);
                ini.IniWriteValue(strSec, "Preset", ain.m_nPreset.ToString());
            }

            List<Unit> lstEmail = new List<Unit>();
            GetUnitListFromObjlist(ref lstEmail, UNIT_TYPE.EMAIL);
            int nEmail = 0;
            foreach (Email email in lstEmail)
            {
                string strSec = string.Format("EMAIL {0}", ++nEmail);
                ini.IniWriteValue(strSec, "Name", email.m_strName);
                ini.IniWriteValue(strSec, "Description", email.m_strDescription);
                ini.IniWriteValue(strSec, "SenderName", email.m_strSenderName);
                ini.IniWriteValue(strSec, "SenderAddress", email.m_strSenderAddr);
                ini.IniWriteValue(strSec, "SenderServer", email.m_strSenderServer);
                ini.IniWriteValue(strSec, "SenderID", email.m_strSenderID);
                ini.IniWriteValue(strSec, "SenderPassword", email.m_strSenderPwd);
                ini.IniWriteValue(strSec, "Subject", email.m_strSubject);
                ini.IniWriteValue(strSec, "SMTPPort", email.m_nSMTPPort.ToString());
                ini.IniWriteValue(strSec, "UseSSL", email.m_bUseSSL.ToString());
                ini.IniWriteValue(strSec, "UseAuthentication", email.m_nUseAuthentication.ToString());
                int nCam = 0;
                foreach (Camera cam in email.m_lstCamera)
                {
                    // "EMAIL CAMERA 2_1" is the first camera of the second rule.
                    string strCamSec = string.Format("EMAIL CAMERA {0}_{1}", nEmail, ++nCam);
                    NVRUtil.ConvertbyteOIDTostrOID(ref strOID, cam.m_byteOID);
                    ini.IniWriteValue(strCamSec, "OID", strOID);
                    ini.IniWriteValue(strCamSec, "EventType", ((int)cam.m_EmailEventType).ToString());
                }
            }
            StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            if (storage != null)
            {
                ini.IniWriteValue("ALERT SOUND", "DeviceEventSound", storage.m_EventSound.m_strDeviceEventSound);
                ini.IniWriteValue("ALERT SOUND", "RecordEventSound", storage.m_EventSound.m_strRecordEventSound);
                ini.IniWriteValue("ALERT SOUND", "UseEventSoundType", ((int)storage.m_EventSound.m_UseEventSoundType).ToString());
            }
            // Written only per camera, alarm input, e-mail rule or alert sound, as Recording.ini.
            if (File.Exists(strConfigPath + "Event.ini"))
                fileList.Add(new string[] { strConfigPath + "Event.ini", "Event.ini" });
            return RET_TYPE.RET_SUCCESS;
        }

        RET_TYPE ExportBackupCfg(string strConfigPath, ArrayList fileList)
        {
            try { File.Delete(strConfigPath + "Backup.ini"); }
            catch (Exception ex) { OutputDebugString(1, "ExportBackupCfg", ex.Message); }
            IniFile ini = new IniFile(strConfigPath + "Backup.ini");
            // Unlike Recording.ini and Event.ini, Backup.ini is always packed.
            fileList.Add(new string[] { strConfigPath + "Backup.ini", "Backup.ini" });
            string strOID = "";

            List<Unit> lstBackup = new List<Unit>();
            GetUnitListFromObjlist(ref lstBackup, UNIT_TYPE.BACKUP_SCHEDULE);
            int nBackup = 0;
            foreach (BackupSchedule bs in lstBackup)
            {
                string strSec = string.Format("BACKUP SCHEDULE {0}", ++nBackup);
                ini.IniWriteValue(strSec, "Name", bs.m_strName);
                ini.IniWriteValue(strSec, "Description", bs.m_strDescription);
                ini.IniWriteValue(strSec, "CycleType", ((int)bs.m_nCycleType).ToString());
                ini.IniWriteValue(strSec, "BackupDayOfWeek", ((int)bs.m_nBackupDayOfWeek).ToString());
                ini.IniWriteValue(strSec, "BackupTime", NVRUtil.ConvertDateTimeToTimeT(bs.m_tBackupTime).ToString());
                ini.IniWriteValue(strSec, "RangeStartDayOfWeek", ((int)bs.m_nRangeStartDayOfWeek).ToString());
                ini.IniWriteValue(strSec, "RangeStartTime", NVRUtil.ConvertDateTimeToTimeT(bs.m_tRangeStartTime).ToString());
                ini.IniWriteValue(strSec, "RangeEndDayOfWeek", ((int)bs.m_nRangeEndDayOfWeek).ToString());
                ini.IniWriteValue(strSec, "RangeEndTime", NVRUtil.ConvertDateTimeToTimeT(bs.m_tRangeEndTime).ToString());
                ini.IniWriteValue(strSec, "ServerType", ((int)bs.m_nServerType).ToString());
                ini.IniWriteValue(strSec, "NASID", bs.m_strNASID);
                ini.IniWriteValue(strSec, "NASPwd", bs.m_strNASPassword);
                ini.IniWriteValue(strSec, "Path", bs.m_strPath);
                ini.IniWriteValue(strSec, "DrivePath", bs.m_strDrivePath);
                ini.IniWriteValue(strSec, "ProgressType", ((int)bs.m_nProgressType).ToString());
                int nCam = 0;
                foreach (uint uid in bs.m_lstCameraUID)
                {
                    Camera cam = GetUnitFromObjlist(uid) as Camera;
                    if (cam == null) continue;
                    NVRUtil.ConvertbyteOIDTostrOID(ref strOID, cam.m_byteOID);
                    ini.IniWriteValue(strSec, string.Format("CameraOID {0}", ++nCam), strOID);
                }
            }

            StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            if (storage != null)
            {
                ini.IniWriteValue("SRBCommon", "FileSize", storage.m_SRBackupInfo.m_nFileSize.ToString());
                ini.IniWriteValue("SRBCommon", "MinFreeSpace", storage.m_SRBackupInfo.m_nMinFreeSpace.ToString());
                ini.IniWriteValue("SRBCommon", "UseAutoRemoveFile", storage.m_SRBackupInfo.m_nUseAutoRemoveFile.ToString());
                ini.IniWriteValue("SRBCommon", "AutoRemoveDay", storage.m_SRBackupInfo.m_nAutoRemoveDay.ToString());
                ini.IniWriteValue("SRBCommon", "UseOverwrite", storage.m_SRBackupInfo.m_nUseOverwrite.ToString());
                ini.IniWriteValue("SRBCommon", "RetryCycle", storage.m_SRBackupInfo.m_nRetryCycle.ToString());
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Unpacks the exported .cab into config\import and applies the parts asked for (all when
        /// none is named). The DB and the object list take the imported values.
        /// </summary>
        private RET_TYPE ImportNVRConfig(RequestObj reqObj)
        {
            string strFileName = null;
            CFG_IMPORT_TYPE importType = CFG_IMPORT_TYPE.NONE;
            ConfgImport confImport = reqObj.m_lstData[0] as ConfgImport;
            if (confImport != null)
            {
                strFileName = confImport.m_strFileName;
                importType = confImport.m_CfgImportType;
            }
            else
            {
                strFileName = ((CfgImport)reqObj.m_lstData[0]).m_strFileName;
            }
            // A name not found as given is looked for among the exports in config/export.
            if (!File.Exists(strFileName) && File.Exists(Path.Combine("config", "export", strFileName)))
                strFileName = Path.Combine("config", "export", strFileName);

            lock (lockSysMan)
            {
                // Marks the import as running for as long as lockSysMan is held here.
                m_bCfgImport = true;
                try
                {
                    // Emptied first, so no file left from an earlier import is applied.
                    if (Directory.Exists(CFG_IMPORT_PATH))
                        Directory.Delete(CFG_IMPORT_PATH, true);
                    Directory.CreateDirectory(CFG_IMPORT_PATH);
                    CabFile cab = new CabFile();
                    // A file that cannot be unpacked is refused as a bad parameter.
                    if (!cab.ExtractFromCab(strFileName, CFG_IMPORT_PATH))
                    {
                        reqObj.m_nResCode = RES_CODE.E_INVALID_PARAMETER;
                        return RET_TYPE.RET_FAILURE;
                    }

                    // No part named means every part the cab holds. A part whose .ini is missing
                    // is skipped.
                    bool bAll = importType == CFG_IMPORT_TYPE.NONE;
                    List<string> extractedFiles = new List<string>();
                    RET_TYPE ret = RET_TYPE.RET_SUCCESS;
                    // Parts run in this order: hardware, recording (schedules, holidays, cameras),
                    // event, backup, system, network. They stop at the first failure, and parts
                    // already applied stay in the DB.
                    if ((bAll || (importType & CFG_IMPORT_TYPE.HARDWARE) != 0) && File.Exists(Path.Combine(CFG_IMPORT_PATH, "Hardware.ini")))
                        ret = ImportHardwareNVRCfgEx(CFG_IMPORT_PATH);
                    if (ret == RET_TYPE.RET_SUCCESS && (bAll || (importType & CFG_IMPORT_TYPE.RECORDING) != 0) && File.Exists(Path.Combine(CFG_IMPORT_PATH, "Recording.ini")))
                        ret = ImportRecordingScheduleCfgEx(CFG_IMPORT_PATH) == RET_TYPE.RET_SUCCESS
                            && ImportRecordingHolidayCfgEx(CFG_IMPORT_PATH) == RET_TYPE.RET_SUCCESS
                            && ImportRecordingCameraCfgEx(CFG_IMPORT_PATH) == RET_TYPE.RET_SUCCESS ? RET_TYPE.RET_SUCCESS : RET_TYPE.RET_FAILURE;
                    if (ret == RET_TYPE.RET_SUCCESS && (bAll || (importType & CFG_IMPORT_TYPE.EVENT) != 0) && File.Exists(Path.Combine(CFG_IMPORT_PATH, "Event.ini")))
                        ret = ImportEventCfgEx(CFG_IMPORT_PATH, extractedFiles);
                    if (ret == RET_TYPE.RET_SUCCESS && (bAll || (importType & CFG_IMPORT_TYPE.BACKUP) != 0) && File.Exists(Path.Combine(CFG_IMPORT_PATH, "Backup.ini")))
                        ret = ImportBackupCfgEx(CFG_IMPORT_PATH);
                    if (ret == RET_TYPE.RET_SUCCESS && (bAll || (importType & CFG_IMPORT_TYPE.SYSTEM) != 0) && File.Exists(Path.Combine(CFG_IMPORT_PATH, "System.ini")))
                        ret = ImportSystemCfgEx(CFG_IMPORT_PATH);
                    if (ret == RET_TYPE.RET_SUCCESS && (bAll || (importType & CFG_IMPORT_TYPE.NETWORK) != 0) && File.Exists(Path.Combine(CFG_IMPORT_PATH, "Network.ini")))
                        ret = ImportNetworkCfgEx(CFG_IMPORT_PATH);
                    if (ret != RET_TYPE.RET_SUCCESS)
                    {
                        reqObj.m_nResCode = RES_CODE.DB_UPDATE_FAILED;
                        return RET_TYPE.RET_FAILURE;
                    }

                    // The storage takes the new configuration; its answer ends the import.
                    m_ImportReqObject = reqObj.Copy();
                    RequestObj storageReq = new RequestObj();
                    storageReq.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                    storageReq.m_nCommand = REQ_TYPE.RITS_IMPORT_CFG;
                    storageReq.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                    storageReq.m_lstData.Add(GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID));
                    // m_ImportReqObject, the caller's request kept as a copy, is answered in
                    // OnImportCfgFromStorage once the storage replies. The send's own result is
                    // not checked.
                    RequestToRemoting(storageReq);
                }
                finally
                {
                    m_bCfgImport = false;
                }
            }
            // Read back after lockSysMan is released.
            return ReloadObjlistKeepingStorage();
        }

        /// <summary>
        /// The object list read back from the DB after an import or init. The storage stays logged in:
        /// the unit read back keeps its status, disks and activated cameras.
        /// </summary>
        private RET_TYPE ReloadObjlistKeepingStorage()
        {
            // Taken before the reload, because the unit read back from the DB lacks the live
            // status and disks. The local storage must be in both lists.
            StorageServer storage = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            if (LoadObjlistFromDB() != RET_TYPE.RET_SUCCESS)
                return RET_TYPE.RET_FAILURE;
            StorageServer loaded = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            loaded.m_nStatus = storage.m_nStatus;
            // The disk list object is shared between the old unit and the new one.
            loaded.m_lstDiskInfo = storage.m_lstDiskInfo;
            // Recomputes the activated-camera slots from the reloaded cameras.
            GetActivatedCameraInfo(loaded);
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>The storage's name and description of Hardware.ini ([NVR]).</summary>
        private RET_TYPE ImportHardwareNVRCfgEx(string strExtractPath)
        {
            IniFile iniCfg = new IniFile(strExtractPath + @"\Hardware.ini");
            // Works on a copy, so when the DB write fails the listed unit is unchanged.
            StorageServer storage = (GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer).Copy();
            string str = iniCfg.IniReadValue("NVR", "Name");
            // "fail" is what IniReadValue gives here for a missing key; the value then stays as it
            // was.
            if (str != "fail") storage.m_strName = str;
            str = iniCfg.IniReadValue("NVR", "Description");
            if (str != "fail") storage.m_strDescription = str;
            if (UpdateUnitToDB(storage) != RET_TYPE.RET_SUCCESS)
                return RET_TYPE.RET_FAIL;
            return UpdateUnitToObjlist(storage);
        }

        private RET_TYPE ImportNetworkNetworkCfgEx(string strExtractPath)
        {
            IniFile iniCfg = new IniFile(strExtractPath + @"\Network.ini");
            StorageServer storage = (GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer).Copy();
            string str = iniCfg.IniReadValue("NETWORK", "HTTPPort");
            // A value that is not a number makes Convert.ToInt32 throw FormatException out of the
            // import.
            if (str != "fail") storage.m_NetworkInfo.m_nHTTPPort = Convert.ToInt32(str);
            str = iniCfg.IniReadValue("NETWORK", "RTSPPort");
            if (str != "fail") storage.m_NetworkInfo.m_nRTSPPort = Convert.ToInt32(str);
            str = iniCfg.IniReadValue("NETWORK", "MaxUserCount");
            if (str != "fail") storage.m_NetworkInfo.m_nMaxUserCount = Convert.ToInt32(str);
            str = iniCfg.IniReadValue("NETWORK", "MulticastAddr");
            if (str != "fail") storage.m_NetworkInfo.m_strMulticastAddress = str;
            str = iniCfg.IniReadValue("NETWORK", "MulticastPort");
            if (str != "fail") storage.m_NetworkInfo.m_nMulticastPort = Convert.ToInt32(str);
            str = iniCfg.IniReadValue("NETWORK", "MulticastTTL");
            if (str != "fail") storage.m_NetworkInfo.m_nMulticastTTL = Convert.ToInt32(str);
            if (UpdateUnitToDB(storage) != RET_TYPE.RET_SUCCESS)
                return RET_TYPE.RET_FAIL;
            return UpdateUnitToObjlist(storage);
        }

        private void OnInitCfgFromStorage(bool bFail)
        {
            m_bCfgInit = false;
            // Requests are served again, whatever the storage answered.
            bStartService = true;
            // Only after a successful init is the list reloaded and the units sent to the storage
            // again.
            if (!bFail)
            {
                ReloadObjlistKeepingStorage();
                SendUnitsToStorageAgain();
            }
            if (m_InitReqObject != null)
            {
                m_InitReqObject.m_nResCode = bFail ? RES_CODE.DB_UPDATE_FAILED : RES_CODE.SUCCESS;
                ResponseToRequestor(m_InitReqObject);
                // Cleared after answering, so the request is answered only once.
                m_InitReqObject = null;
            }
        }

        private void OnImportCfgFromStorage(bool bFail)
        {
            m_bCfgImport = false;
            if (!bFail)
                SendUnitsToStorageAgain();
            if (m_ImportReqObject != null)
            {
                m_ImportReqObject.m_nResCode = bFail ? RES_CODE.DB_UPDATE_FAILED : RES_CODE.SUCCESS;
                ResponseToRequestor(m_ImportReqObject);
                m_ImportReqObject = null;
            }
        }

        private RET_TYPE OnStorageServiceStart(RequestObj resObj)
        {
            return ConnectToStorages();
        }

        private RET_TYPE RequestCfgInitToStorage()
        {
            RequestObj reqObj = new RequestObj();
            reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            reqObj.m_nCommand = REQ_TYPE.RITS_INIT_CFG_WITH_RESPONSE;
            reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            // The first item of the client's init request, when there is one, goes along to the
            // storage.
            if (m_InitReqObject != null && m_InitReqObject.m_lstData.Count > 0)
                reqObj.m_lstData.Add(m_InitReqObject.m_lstData[0]);
            return RequestToRemoting(reqObj);
        }

        /// <summary>
        /// Users and groups other than the defaults leave the DB and the list.
        /// </summary>
        RET_TYPE InitUserEx()
        {
            List<Unit> lstUser = new List<Unit>();
            GetUnitListFromObjlist(ref lstUser, UNIT_TYPE.USER);
            GetUnitListFromObjlist(ref lstUser, UNIT_TYPE.USER_GROUP);
            foreach (Unit user in lstUser)
            {
                // The default administrator and its group are never deleted.
                if (user.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_UID || user.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID)
                    continue;
                if (DeleteUnitFromDB(user) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
                // Removed from the DB and the list only; the storage is not told here.
                DeleteUnitFromObjlist(user.m_nUID);
            }
            return RET_TYPE.RET_SUCCESS;
        }

        RET_TYPE InitSystemEx()
        {
            List<Unit> lstStorage = new List<Unit>();
            GetUnitListFromObjlist(ref lstStorage, UNIT_TYPE.UNIT_TYPE_STORAGE);
            foreach (StorageServer storage in lstStorage)
            {
                // Credentials, log settings and the NTP server go back to their defaults; the
                // users follow.
                storage.m_SystemCfg.m_strWindowsID = "";
                storage.m_SystemCfg.m_strWindowsPassword = "";
                storage.m_SystemCfg.InitializeLog();
                storage.m_NTPInfo.m_nSetMode = NTP_SET_MODE.NTP_SET_MODE_LOCAL;
                storage.m_NTPInfo.m_strAddress = "";
                if (UpdateUnitToDB(storage) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return InitUserEx();
        }

        RET_TYPE InitNetworkEx()
        {
            List<Unit> lstStorage = new List<Unit>();
            GetUnitListFromObjlist(ref lstStorage, UNIT_TYPE.UNIT_TYPE_STORAGE);
            foreach (StorageServer storage in lstStorage)
            {
                storage.m_DDNSInfo.m_nUseDDNS = 0;
                storage.m_DDNSInfo.m_strHostName = "";
                storage.m_DDNSInfo.m_strID = "";
                storage.m_DDNSInfo.m_strPassword = "";
                if (UpdateUnitToDB(storage) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        RET_TYPE InitScheduleBackupEx()
        {
            List<Unit> lstBackup = new List<Unit>();
            GetUnitListFromObjlist(ref lstBackup, UNIT_TYPE.BACKUP_SCHEDULE);
            foreach (Unit bs in lstBackup)
            {
                // DB only: the object list keeps the schedules until it is read back from the DB.
                if (DeleteUnitFromDB(bs) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        RET_TYPE InitScheduleRemoteBackupEx()
        {
            List<Unit> lstSRB = new List<Unit>();
            GetUnitListFromObjlist(ref lstSRB, UNIT_TYPE.SCHEDULE_REMOTE_BACKUP);
            foreach (Unit srb in lstSRB)
            {
                if (DeleteUnitFromDB(srb) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            List<Unit> lstCamera = new List<Unit>();
            GetUnitListFromObjlist(ref lstCamera, UNIT_TYPE.CAMERA);
            foreach (Camera cam in lstCamera)
            {
                // Cameras are unlinked from the deleted schedules; only linked cameras are
                // written.
                if (cam.m_nScheduleRemoteBackupUID == 0) continue;
                cam.m_nScheduleRemoteBackupUID = 0;
                if (UpdateUnitToDB(cam) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        RET_TYPE InitNetworkBackupEx()
        {
            List<Unit> lstStorage = new List<Unit>();
            GetUnitListFromObjlist(ref lstStorage, UNIT_TYPE.UNIT_TYPE_STORAGE);
            foreach (StorageServer storage in lstStorage)
            {
                storage.m_SRBackupInfo.m_nUseAutoRemoveFile = 0;
                storage.m_SRBackupInfo.m_nUseOverwrite = 0;
                if (UpdateUnitToDB(storage) != RET_TYPE.RET_SUCCESS) return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }
        #endregion
    }

    #region Local enums and constants
    /// <summary>
    /// Bits: a value can combine several record kinds, e.g. 0x01 | 0x08 = 0x09 for schedule and
    /// event.
    /// </summary>
    enum EVENT_RECORD_BITMASK
    {
        RECORD_SCHEDULE = 0x01,
        RECORD_REQUEST = 0x02,
        RECORD_LOOP = 0x04,
        RECORD_EVENT = 0x08,
        RECORD_MANUAL = 0x10,
        RECORD_BACKUP = 0x20,
        RECORD_EVENT_BACKUP = 0x40
    }

    enum LOG_LEVEL
    {
        LL_ERROR = 1,
        LL_DEBUG = 2
    }

    enum VIDEOON
    {
        OFF = 0,
        ON = 1
    }

    enum CAMERA_CAP
    {
        AUDIO_IN = 0x01,
        AUDIO_OUT = 0x02
    }

    enum EVENT_CREATE_TYPE
    {
        NONE = 0,
        CREATE_DEVICE_EVENT = 1,
        DISK_ERROR_EVENT = 2,
        DISK_INSERT_EVENT = 3
    }

    enum STATUS_TYPE
    {
        NONE = 0,
        VIDEO_OFF = 0x0400
    }

    static class DebugLevel
    {
        public const int CURR_DEBUG_LEVEL = 2;
    }

    static class TRACE_LEVEL
    {
        public const int LEVEL_3 = 3;
    }

    static class Common_DEF
    {
        public const int PICTURE_OFF = 0;
        public const int AUDIO_OFF = 0;
        public const int AUDIO_ON = 1;
    }

    static class DEF_UNIT_STATUS
    {
        /// <summary>
        /// The status as an int, for comparison with int fields.
        /// </summary>
        public const int STATUS_UNIT_CONNECTED = (int)UNIT_STATUS.CONNECTED;
    }

    static class STORAGE_STS
    {
        /// <summary>
        /// A single bit, tested and set with &amp; and |.
        /// </summary>
        public const int STORAGE_STS_REGISTERED = 0x1000;
    }

    // Commands only the master and its storages use (sent through the remote manager): a unit
    // change, which the storage takes as the master's update of a unit.
    static class SYNC_REQ_TYPE
    {
        public const REQ_TYPE SYNC_UNIT = REQ_TYPE.UPDATE_OBJECT;
    }

    static class SYNC_SUB_REQ_TYPE
    {
        /// <summary>
        /// These values travel in requests and events between the master and its storages, so both
        /// sides have to use the same numbers.
        /// </summary>
        public const SUB_REQ_TYPE SYNC_SUB_CAMERA_SCHEDULE_UPDATE = (SUB_REQ_TYPE)0x7101;
        public const SUB_REQ_TYPE SYNC_SUB_CAMERA_SCHEDULE_REMOTE_BACKUP_UPDATE = (SUB_REQ_TYPE)0x7102;
        /// <summary>
        /// An alias with the same value as UPD_CAMERA_ACTIVATE.
        /// </summary>
        public const SUB_REQ_TYPE SYNC_SUB_CAMERA_ACTIVATED = SUB_REQ_TYPE.UPD_CAMERA_ACTIVATE;
    }

    static class SYNC_SUB_EVENT_TYPE
    {
        public const SUB_EVENT_TYPE SYNC_SUB_VIDEO_INFO_GET = (SUB_EVENT_TYPE)0x7201;
        public const SUB_EVENT_TYPE SYNC_SUB_CAMERA_ACTIVATED = (SUB_EVENT_TYPE)0x7202;
        public const SUB_EVENT_TYPE SYNC_SUB_CAMERA_DEACTIVATED = (SUB_EVENT_TYPE)0x7203;
        public const SUB_EVENT_TYPE SYNC_SUB_DEVICE_CONTROL_CONNECT_STATUS = (SUB_EVENT_TYPE)0x7204;
        public const SUB_EVENT_TYPE SYNC_SUB_ALL_CAMERA_FOR_PUBLIC_AUTH_CHANGED = (SUB_EVENT_TYPE)0x7205;
    }

    static class CLIENT_REQ_TYPE
    {
        public const REQ_TYPE CLIENT_DEVICE_CONTROL = (REQ_TYPE)0x7301;
        public const REQ_TYPE CLIENT_DEVICE_DISCONNECT = (REQ_TYPE)0x7302;
    }

    static class CLIENT_SUB_REQ_TYPE
    {
        public const SUB_REQ_TYPE CLIENT_SUB_DEVICE_CONNECT = (SUB_REQ_TYPE)0x7401;
    }
    #endregion
}

namespace CommonLib
{
    // Written as CommonLib.X by the 018 pieces; only 018 uses them.
    enum VIEW_COLOR
    {
        LIGHT_BLUE,
        LIGHT_ORANGE
    }

    static class NET_DEBUG_LEVEL
    {
        public const int LEV_ERROR = 1;
    }
}
