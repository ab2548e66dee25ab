/*
 * Runs the system manager as a process-wide singleton that connects other managers to one
 * SystemControl. The private constructor registers inputs for the remote, DB, license, NTP server
 * and health check managers, and sinks for the client and LCD managers. All of these are bound to
 * this class's Request, OnResponse and OnEvent, which forward to the shared SystemControl. The
 * service overrides start and stop that SystemControl. The static constructor must build the
 * instance before it initializes SystemControl with it.
 */
using System;
using System.Linq;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib.IManager;
using CommonLib;

namespace DllMstrSysMan
{
    public class MstrSysManager : BaseMan
    {
        #region MEMBER - VARIABLE
        /// <summary>
        /// Created once in the static constructor; it stays null if construction throws.
        /// </summary>
        private static readonly MstrSysManager m_MstrSysManager;
        /// <summary>
        /// Static but assigned by the private constructor, so it exists before the static
        /// constructor calls Init.
        /// </summary>
        private static SystemControl m_sysCtrl;

        /// <summary>
        /// Inputs toward other managers; m_IRemoteMan is the only one given an event delegate.
        /// </summary>
        private IManInput m_IRemoteMan;     // Remote Man
        private IManInput m_IDBMan;         // DB Man (Nvrdll DB Run -> Mstrsysman Db)
        private IManInput m_ILicenseMan;    // License Man
        private IManInput m_INTPServerMan;  // NTPServer Man
        private IManInput m_IHealthChkMan;  // Health Check Man
        /// <summary>
        /// Sinks through which the client and LCD managers send requests into this manager.
        /// </summary>
        private SysManInputSink m_IClientManSink;     // Man added from other component - ClientMan
        private SysManInputSink m_ILCDManSink;     //  Man added from other component - LCDMan
        #endregion

        #region MEMBER - METHOD - PUBLIC - Ctor
        /// <summary>
        /// The order matters: constructing the instance creates m_sysCtrl, and Init then receives
        /// that instance. Any exception is logged and swallowed, so GetInstance may return null, or
        /// an instance whose SystemControl was not initialized.
        /// </summary>
        static MstrSysManager()
        {
            try
            {
                m_MstrSysManager = new MstrSysManager();
                m_sysCtrl.Init(m_MstrSysManager);
            }
            catch (Exception e)
            {
                string strErr = String.Format("### DllMstrSysMan::MstrSysManager::MstrSysManager [{0}] ###\n", e.Message);
                NVRUtil.OutputDebugString(1, null, strErr);
            }
        }

        private MstrSysManager()
            : base()
        {
            this.m_nManType = MAN_TYPE.SYS_MAN;

            // Add other Man(actually WinForm Class).
            m_IRemoteMan = new SysManInput(MAN_TYPE.NVRDLL_MAN, new DeleOnResponse(this.OnResponse), new DeleOnEvent(this.OnEvent));
            this.m_lstInput.Add(m_IRemoteMan);
            m_IDBMan = new SysManInput(MAN_TYPE.DB_MAN, new DeleOnResponse(this.OnResponse));
            this.m_lstInput.Add(m_IDBMan);
            m_ILicenseMan = new SysManInput(MAN_TYPE.LICENSE_MAN, new DeleOnResponse(this.OnResponse));
            this.m_lstInput.Add(m_ILicenseMan);
            m_INTPServerMan = new SysManInput(MAN_TYPE.NTP_SERVER_MAN, new DeleOnResponse(this.OnResponse));
            this.m_lstInput.Add(m_INTPServerMan);
            m_IHealthChkMan = new SysManInput(MAN_TYPE.HEALTH_CHECK_MAN, new DeleOnResponse(this.OnResponse));
            this.m_lstInput.Add(m_IHealthChkMan);

            // Add IManInput in IManager's sink.
            m_IClientManSink = new SysManInputSink(MAN_TYPE.NVRCLIENT_MAN, new DeleRequest(this.Request));
            this.m_lstInputSink.Add(m_IClientManSink);
            m_ILCDManSink = new SysManInputSink(MAN_TYPE.NVRLCD_MAN, new DeleRequest(this.Request));
            this.m_lstInputSink.Add(m_ILCDManSink);

            // Created last; the static constructor relies on it being set when this constructor
            // returns.
            m_sysCtrl = new SystemControl();
        }
        /// <summary>
        /// The static constructor has run before this returns; the result is null if construction
        /// failed.
        /// </summary>
        public static MstrSysManager GetInstance()
        {
            return m_MstrSysManager;
        }
        #endregion

        #region MEMBER - METHOD - PUBLIC - Virtual
        public void Release()
        {
        }

        /// <summary>
        /// About service control
        /// </summary>
        public override int StartService()
        {
            // Returns SystemControl's InitService result cast to int.
            return (int)m_sysCtrl.InitService();
        }
        public override int StopService()
        {
            NVRUtil.OutputDebugString(1, this,
                                       string.Format("[Stop Service - Start]"));
            // The result of SystemControl.StopService is not checked, and 0 is always returned.
            m_sysCtrl.StopService();
            NVRUtil.OutputDebugString(1, this,
                                        string.Format("[Stop Service - End]"));
            return 0;
        }
        /// <summary>
        /// Pause and continue do nothing and report 0.
        /// </summary>
        public override int PauseService()
        {
            return 0;
        }
        public override int ContinueService()
        {
            return 0;
        }
        #endregion
        #region MEMBER - METHOD - PUBLIC
        /// <summary>
        /// Sends REQ_INITIALIZE_DEFAULT_CFG with no data; the Request result is ignored and 0 is
        /// returned.
        /// </summary>
        public int InitializeDB()
        {
            REQ_TYPE reqType = REQ_TYPE.REQ_INITIALIZE_DEFAULT_CFG;
            RequestObj request = new RequestObj();
            request.m_nCommand = reqType;
            Request(request);
            return 0;
        }
        public int TestDB()
        {
            REQ_TYPE reqType = REQ_TYPE.REQ_CONFIG_IMPORT_COMPLETE_CFG;
            RequestObj request = new RequestObj();
            ConfgImport confImport = new ConfgImport();
            confImport.m_strFileName = "nvr_export_cfg.cab";
            // Starting from NONE and OR-ing SITE_INFO leaves SITE_INFO as the only import flag.
            confImport.m_CfgImportType = CFG_IMPORT_TYPE.NONE;
            confImport.m_CfgImportType |= CFG_IMPORT_TYPE.SITE_INFO;
            request.m_lstData.Add(confImport);
            request.m_nCommand = reqType;
            Request(request);
            return 0;
        }
        public int Test()
        {
            RequestObj request = new RequestObj();
            request.m_nCommand = REQ_TYPE.REQ_CONFIG_EXPORT;
            // The command is set just above, so the REQ_CONFIG_EXPORT case runs and the request
            // carries a CfgExport naming nvr_export_cfg.cab.
            switch (request.m_nCommand)
            {
                case REQ_TYPE.REQ_CONFIG_EXPORT:
                    CfgExport cfgExport = new CfgExport();
                    cfgExport.m_strFileName = "nvr_export_cfg.cab";
                    request.m_lstData.Add(cfgExport);
                    break;
                case REQ_TYPE.REQ_LOG_GET:
                    SystemLog syslog = new SystemLog();
                    syslog.m_LogFilter = LOG_FILTER_TYPE.ALL;
                    syslog.m_tStart = new DateTime(2008, 7, 8, 1, 0, 0);
                    syslog.m_tEnd = new DateTime(2008, 7, 8, 23, 59, 59);
                    request.m_lstData.Add(syslog);
                    break;
                case REQ_TYPE.REQ_SIREN_SET:
                    EventSoundFile evtSndFile = new EventSoundFile();
                    evtSndFile.m_strFileName = "filename.wma";
                    request.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_TYPE_SIREN_FILE_UPLOAD;
                    request.m_lstData.Add(evtSndFile); 
                    break;
                case REQ_TYPE.REQ_BACKUP_CONFIG:
                    BackupSchedule backupSchedule = new BackupSchedule();
                    backupSchedule.m_nUID = 8;
                    request.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_TYPE_BACKUP_DVR_CONFIG;
                    request.m_lstData.Add(backupSchedule);
                    break;
                case REQ_TYPE.REQ_SYSTEM_LOGON:
                    User user = new User();
                    user.m_nType = UNIT_TYPE.OBJ_SYSTEM_ADMIN;
                    request.m_lstData.Add(user);
                    request.m_nSubCommand = SUB_REQ_TYPE.SUB_REQ_TYPE_USER;
                    break;
                case REQ_TYPE.REQ_SYSTEM_LOGOFF:
                    break;
                case REQ_TYPE.REQ_CONFIG_CHECK_CAMERA_CHANGE:
                    break;
                case REQ_TYPE.REQ_CONFIG_SYNC:
                    StorageServer ss = new StorageServer();
                    ss.m_nUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                    request.m_lstData.Add(ss);
                    break;
                case REQ_TYPE.REQ_OBJECT_INFO:
                    Device device = new Device();
                    device.m_nUID = 10;
                    request.m_lstData.Add(device); 
                    break;
                case REQ_TYPE.REQ_CONFIG_IMPORT_HWPLATFORM_CFG :
                    break;
                case REQ_TYPE.REQ_CONFIG_IMPORT_START_WIZARD_COMPLETE_CFG :
                    break;
                case REQ_TYPE.REQ_CONFIG_IMPORT_START_WIZARD_IP_CAM_CFG:
                    break;
                case REQ_TYPE.REQ_SWITCH_KEY_UPDATE_KEY_FILE:
                    User user_info = new User();
                    user_info.m_strPassword = "4321";
                    request.m_lstData.Add(user_info);
                    break;
            }
            // The Request result is discarded and Test returns 0.
            Request(request);
            return 0;
        }
        #endregion

        #region MEMBER - METHOD - PUBLIC - Override
        /// <summary>
        /// Accept an input of Man
        /// </summary>
        /// <param name="input">IManInput</param>
        /// <returns></returns>
        public override int AcceptInput(IManInput input)
        {
            // A client or LCD input is added to m_lstInputSink through the matching prebuilt sink
            // and handed to that sink. Any other manager type returns -1 and changes nothing.
            switch (input.ManType)
            {
                case MAN_TYPE.NVRCLIENT_MAN:
                    this.m_lstInputSink.Add(m_IClientManSink);
                    m_IClientManSink.AcceptInput(input);
                    break;
                case MAN_TYPE.NVRLCD_MAN:
                    this.m_lstInputSink.Add(m_ILCDManSink);
                    m_ILCDManSink.AcceptInput(input);
                    break;
                default:
                    return -1;
            }

            return 0;
        }

        /// <summary>
        /// API to process user's Request (IManager.Request → Man.Request → SystemControl.Request)
        /// </summary>
        /// <param name="reqObj">RequestObj</param>
        /// <returns></returns>
        public override int Request(RequestObj reqObj)
        {
            // reqObj is passed by ref to SystemControl, but it is a by-value parameter here, so a
            // replaced object is not seen by this method's caller.
            return (int)m_sysCtrl.Request(ref reqObj);
        }
        /// <summary>
        /// API to send a ResponseObj(SystemControl → Man → IManager.OnResponse)
        /// </summary>
        /// <param name="resObj">ResponseObj</param>
        /// <returns></returns>
        public override int OnResponse(RequestObj resObj)
        {
            // Called through the inputs' response delegates and forwarded to SystemControl.
            return (int)m_sysCtrl.OnResponse(resObj);
        }
        /// <summary>
        /// API to send a Event(SystemControl → Man → IManager.OnEvent)
        /// </summary>
        /// <param name="eventObj">EventObj</param>
        /// <returns></returns>
        public override int OnEvent(EventObj eventObj)
        {
            // Reached through m_IRemoteMan's event delegate, the only input built with one.
            return (int)m_sysCtrl.OnEvent(eventObj);
        }
        #endregion
    }
}
