/*
 * Wires a fixed set of manager singletons together and drives their lifecycle in a set order. Init
 * obtains every manager and links them through AcceptInput, with MstrSysManager in the middle.
 * StartService starts the database first, and StopService stops it last. Pause and continue act on
 * only four managers. Nearly every method ignores the managers' results and returns RET_SUCCESS.
 */
namespace DllMstrServiceMan
{
    using CommonLib;
    using CommonLib.Control;
    using DllDBMan;
    using DllHealthChkMan;
    using DllLCDMan;
    using DllLicenseMan.SystemControls;
    using DllMstrClientMan;
    using DllMstrRemoteMan;
    using DllMstrSysMan;
    using DllNTPServerMan;

    internal class SystemControl
    {
        public SystemControl()
        {
        }

        public RET_TYPE ContinueService()
        {
            // Resumes the same four managers, in the same order, that PauseService pauses. LCD,
            // licence, NTP and health-check managers are left as they are.
            CommonLib.IManager.BaseMan instance = (CommonLib.IManager.BaseMan) MstrSysManager.GetInstance();
            instance.ContinueService();
            instance = MstrClientMan.GetInstance();
            instance.ContinueService();
            instance = MstrRemoteMan.GetInstance();
            instance.ContinueService();
            instance = DBManager.GetInstance();
            instance.ContinueService();
            return RET_TYPE.RET_SUCCESS;
        }

        public RET_TYPE Init()
        {
            // Every singleton is obtained before any AcceptInput call, so each manager already
            // exists when the links are made.
            MstrClientMan.GetInstance();
            LCDMan.GetInstance();
            MstrSysManager.GetInstance();
            MstrRemoteMan.GetInstance();
            DBManager.GetInstance();
            LicenseMan.GetInstance();
            NTPServerManager.GetInstance();
            HealthChkManager.GetInstance();
            // MstrSysManager takes input from two sources, the client manager and the LCD manager,
            // each asked for its MAN_SYS input.
            CommonLib.IManager.BaseMan instance = (CommonLib.IManager.BaseMan) MstrSysManager.GetInstance();
            MAN_TYPE type2 = MAN_TYPE.MAN_SYS;
            instance.AcceptInput(MstrClientMan.GetInstance().GetInput(type2));
            instance = MstrSysManager.GetInstance();
            type2 = MAN_TYPE.MAN_SYS;
            instance.AcceptInput(LCDMan.GetInstance().GetInput(type2));
            // From here the flow reverses: each downstream manager accepts the input
            // MstrSysManager gives for that manager's own MAN_TYPE. For example, the remote
            // manager receives MstrSysManager's MAN_MSTR_REMOTE input.
            instance = MstrRemoteMan.GetInstance();
            type2 = MAN_TYPE.MAN_MSTR_REMOTE;
            instance.AcceptInput(MstrSysManager.GetInstance().GetInput(type2));
            instance = DBManager.GetInstance();
            type2 = MAN_TYPE.MAN_DB;
            instance.AcceptInput(MstrSysManager.GetInstance().GetInput(type2));
            instance = LicenseMan.GetInstance();
            type2 = MAN_TYPE.MAN_LICENSE;
            instance.AcceptInput(MstrSysManager.GetInstance().GetInput(type2));
            instance = NTPServerManager.GetInstance();
            type2 = MAN_TYPE.MAN_NTP;
            instance.AcceptInput(MstrSysManager.GetInstance().GetInput(type2));
            instance = HealthChkManager.GetInstance();
            type2 = MAN_TYPE.MAN_HEALTH_CHK;
            instance.AcceptInput(MstrSysManager.GetInstance().GetInput(type2));
            // Setting the name at the end of Init puts it in place before StartService starts the
            // database manager, as long as Init ran first. MstrServiceManager's static constructor
            // ensures this.
            DBManager.GetInstance().DBName = "NIW_DB";
            return RET_TYPE.RET_SUCCESS;
        }

        public RET_TYPE InitializeDB()
        {
            // The database is initialised through the system manager rather than through DBManager
            // directly.
            MstrSysManager.GetInstance().InitializeDB();
            return RET_TYPE.RET_SUCCESS;
        }

        public RET_TYPE PauseService()
        {
            // The order is system, client, remote, then database.
            CommonLib.IManager.BaseMan instance = (CommonLib.IManager.BaseMan) MstrSysManager.GetInstance();
            instance.PauseService();
            instance = MstrClientMan.GetInstance();
            instance.PauseService();
            instance = MstrRemoteMan.GetInstance();
            instance.PauseService();
            instance = DBManager.GetInstance();
            instance.PauseService();
            return RET_TYPE.RET_SUCCESS;
        }

        public RET_TYPE Release()
        {
            // Client, LCD and remote managers are released through static Release methods. The
            // system and DB managers are released through their instances.
            MstrClientMan.Release();
            LCDMan.Release();
            MstrSysManager.GetInstance().Release();
            MstrRemoteMan.Release();
            DBManager.GetInstance().Release();
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The database starts first and the system manager after it. A failure of either aborts
        /// the remaining starts with RET_FAILURE. The licence manager runs its check right after
        /// the system manager is up, before clients are accepted. Return values of the other
        /// managers are not checked.
        /// </summary>
        public RET_TYPE StartService()
        {
            CommonLib.IManager.BaseMan instance = DBManager.GetInstance();
            if ((RET_TYPE)instance.StartService() != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAILURE;
            }
            // The remote manager starts between the database and the system manager.
            MstrRemoteMan.GetInstance().StartService();
            instance = (CommonLib.IManager.BaseMan) MstrSysManager.GetInstance();
            if ((RET_TYPE)instance.StartService() != RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAILURE;
            }
            LicenseMan.GetInstance().StartService();
            MstrClientMan.GetInstance().StartService();
            LCDMan.GetInstance().StartService();
            NTPServerManager.GetInstance().StartService();
            HealthChkManager.GetInstance().StartService();
            return RET_TYPE.RET_SUCCESS;
        }

        public RET_TYPE StopService()
        {
            // The health-check, NTP and licence managers are stopped first, and the database
            // manager is stopped last. This mirrors its first place in StartService. Results are
            // ignored, so the method always returns RET_SUCCESS.
            HealthChkManager.GetInstance().StopService();
            NTPServerManager.GetInstance().StopService();
            LicenseMan.GetInstance().StopService();
            CommonLib.IManager.BaseMan instance = (CommonLib.IManager.BaseMan) MstrSysManager.GetInstance();
            instance.StopService();
            instance = MstrClientMan.GetInstance();
            instance.StopService();
            instance = LCDMan.GetInstance();
            instance.StopService();
            instance = MstrRemoteMan.GetInstance();
            instance.StopService();
            instance = DBManager.GetInstance();
            instance.StopService();
            return RET_TYPE.RET_SUCCESS;
        }

        public RET_TYPE Test()
        {
            // The test is run by the system manager, and its result is ignored.
            MstrSysManager.GetInstance().Test();
            return RET_TYPE.RET_SUCCESS;
        }

        public RET_TYPE TestDB()
        {
            // Like Test, this delegates to the system manager and always returns RET_SUCCESS.
            MstrSysManager.GetInstance().TestDB();
            return RET_TYPE.RET_SUCCESS;
        }
    }
}
