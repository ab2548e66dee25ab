using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;

using LangLib;
using DllLicenseMan;
using NiwLib.Control.DB;
using NiwLib.Control.Service;
using NiwLib.NiwInfo;
using NiwLib.Units;

namespace ServiceManagerApp
{
    /// <summary>
    /// NiwServiceManager 전반을 관리,제어하는 객체.
    /// Starts and stops the services (through NiwLib's Win32Service), keeps the Settings tab's
    /// options (Config\NiwInfo.ini, section Common: AutoRunService, AutoRunUpdate = Y/N), reads the
    /// UI texts of the configured language and starts the setup tool and the update manager.
    /// </summary>
    public class SystemControl
    {
        public static string m_strWatchdogServiceName = "NET-iware Watchdog";
        public static string m_strMasterServiceName = "NET-iware Master";
        public static string m_strStorageServiceName = "NET-iware Storage";
        private static string m_strLogServiceName = "NET-iware LogManager";

        private const string m_strSetupApp = "SetupApp.exe";
        private const string m_strUpdater = "SyvaVik.exe";
        private const string m_strDefaultRootPassword = "4321";

        /// <summary>The options in force (applied).</summary>
        private ServiceProperties m_Properties;

        /// <summary>The options as set on the Settings tab, written by Apply.</summary>
        private ServiceProperties m_TempProperties;

        /// <summary>The language whose texts are loaded; null until LoadTextList succeeds.</summary>
        private string m_strLanguage;

        public SystemControl()
        {
            // The product keys are read from the master service's program file.
            USBLicense.initFilepathWithoutLogin();

            m_Properties = new ServiceProperties();
            m_Properties.m_bAutoRunService = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "AutoRunService") == "Y";
            m_Properties.m_bAutoRunUpdate = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "AutoRunUpdate") == "Y";

            m_TempProperties = new ServiceProperties();
            m_TempProperties.m_bAutoRunService = m_Properties.m_bAutoRunService;
            m_TempProperties.m_bAutoRunUpdate = m_Properties.m_bAutoRunUpdate;
        }

        public static ServiceControllerStatus GetStatusWin32Service(string strServiceName)
        {
            return Win32Service.IsRunningWin32Service(strServiceName) ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
        }

        /// <summary>
        /// Saves the network drives this user sees to Config\NetworkDriveInfo.txt, one root path a
        /// line (the services do not see a user's network drives).
        /// </summary>
        public static void SaveNetworkDriveInfo()
        {
            try
            {
                File.WriteAllLines(NiwInfoManager.ConfigPath + "NetworkDriveInfo.txt",
                    DriveInfo.GetDrives().Where(drive => drive.DriveType == DriveType.Network).Select(drive => drive.Name).ToArray());
            }
            catch (Exception exp)
            {
                Debug.WriteLine("[EXCEPTION] SystemControl.SaveNetworkDriveInfo() : " + exp.Message);
            }
        }

        public bool IsChangedLanguage()
        {
            return NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "Language") != m_strLanguage;
        }

        public bool LoadTextList()
        {
            string strLanguage = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "Language");
            MultilingualOperation.Language = strLanguage;
            if (MultilingualOperation.Count == 0)
                return false;

            m_strLanguage = strLanguage;
            return true;
        }

        public string GetText(StringID id)
        {
            return Encoding.Default.GetString(MultilingualOperation.GetText((int)id)).TrimEnd('\0');
        }

        public ServiceProperties GetProperties()
        {
            return m_Properties;
        }

        /// <summary>
        /// Starts the log manager, storage and master services, then the watchdog that keeps them
        /// running.
        /// </summary>
        public void StartService()
        {
            foreach (string strServiceName in new string[] { m_strLogServiceName, m_strStorageServiceName, m_strMasterServiceName, m_strWatchdogServiceName })
            {
                int nResult = Win32Service.StartWin32Service(strServiceName);
                if (nResult != 0)
                    Debug.WriteLine(string.Format("SystemControl.StartService() : {0} ({1})", strServiceName, nResult));
            }
        }

        /// <summary>
        /// Stops the watchdog first (it would restart the others), then master, storage and the log
        /// manager.
        /// </summary>
        public void StopService()
        {
            foreach (string strServiceName in new string[] { m_strWatchdogServiceName, m_strMasterServiceName, m_strStorageServiceName, m_strLogServiceName })
            {
                int nResult = Win32Service.StopWin32Service(strServiceName);
                if (nResult != 0)
                    Debug.WriteLine(string.Format("SystemControl.StopService() : {0} ({1})", strServiceName, nResult));
            }
        }

        /// <summary>
        /// Sets the default admin account's password in the master's database back to the factory
        /// default.
        /// </summary>
        public bool ResetRootPassword()
        {
            OLEDBAdapter dbAdapter = new OLEDBAdapter();
            dbAdapter.CreateDBWithFullPath(NiwInfoManager.Path + @"system\" + NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "DBVersion") + ".mdb");

            User user = new User();
            if (dbAdapter.SelectDefaultAdminUser(ref user) != RET_TYPE.SUCCESS || user.m_nUID == 0)
                return false;

            user.m_strPassword = m_strDefaultRootPassword;
            return dbAdapter.UpdateUser(user) == RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// The licence as the master's plain check decides it: the key in the master's program
        /// file must match the key in the USB dongle.
        /// </summary>
        public bool IsLicenseActivated()
        {
            return USBLicense.checkLicense();
        }

        public void ExecuteSetupApp()
        {
            Execute(m_strSetupApp);
        }

        public void ExecuteUpdater()
        {
            Execute(m_strUpdater);
        }

        private void Execute(string strProgram)
        {
            try
            {
                Process.Start(Path.Combine(NiwInfoManager.Path, "Bin", "Service", strProgram));
            }
            catch (Exception exp)
            {
                Debug.WriteLine("[EXCEPTION] SystemControl.Execute(" + strProgram + ") : " + exp.Message);
                MessageBox.Show(GetText(StringID.IDS_NIW_FAIL_RUN_EXE), GetText(StringID.IDS_NIW_ERROR), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void SetTempPropAutoRunService(bool bAutoRun)
        {
            m_TempProperties.m_bAutoRunService = bAutoRun;
        }

        public void SetTempPropAutoRunUpdater(bool bAutoRun)
        {
            m_TempProperties.m_bAutoRunUpdate = bAutoRun;
        }

        /// <summary>
        /// Writes the options set on the Settings tab and puts them in force.
        /// </summary>
        public void Apply()
        {
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "AutoRunService", m_TempProperties.m_bAutoRunService ? "Y" : "N");
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "AutoRunUpdate", m_TempProperties.m_bAutoRunUpdate ? "Y" : "N");

            m_Properties.m_bAutoRunService = m_TempProperties.m_bAutoRunService;
            m_Properties.m_bAutoRunUpdate = m_TempProperties.m_bAutoRunUpdate;
        }
    }
}
