/*
 * Keeps the product's Windows services running and restarts them when their status reports go
 * stale or the network setup changes. The constructor connects two named pipes to
 * niwPipe_OnReceive, which stores the latest heartbeat, NIC and license reports in niwStatus. It
 * also sets up a separate storage heartbeat checker whose repeated failures kill the storage
 * process. StartService writes the OS NIC list to a file and arms a 5-second timer. Each
 * OnTimerWatchdog tick starts any stopped log, storage or master service, handles start error
 * codes, then calls CheckServiceStatus and restarts services on a negative result. Retry delays
 * and the timer stopping depend on errCount, installErrCount and bKeepTimer in the tick's finally
 * block.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Collections.Generic;
using NiwLib.NiwInfo;
using NiwLib.Diagnostics;
using ServerCheck;
using NiwLib.Diagnostics.NIW;
using NiwLib.Units;
using WebViewer;
using NiwLib.Control.Service;
using NiwLib.Win32API;
using PipeLibrary;
using PipeLibrary.PipeUtility;
using CommonLib.Control;
using CommonLib;
using PortCheckLib;


namespace WatchDogService
{
    /// <summary>
    /// System Control Module
    /// </summary>
    sealed class SystemControl
    {
        #region Constants

        /// <summary>
        /// Must match the ServiceName used by the installer and by the service class.
        /// </summary>
        public const string ServiceName = "NET-iware Watchdog";
        public const string MasterServiceName = "NET-iware Master";
        public const string StorageServiceName = "NET-iware Storage";
        public const string RecordServiceName = "BribeNex ware Record";
        public const string LogServiceName = "NET-iware LogManager";

        #endregion

        #region Private Members

        /// <summary>
        /// Created idle in the constructor. StartService arms it, and OnTimerWatchdog changes its
        /// period or stops it depending on start errors.
        /// </summary>
        private Timer m_hWatchdogTimer;
        /// <summary>
        /// Snapshot of the OS NIC list from the previous CheckServiceStatus call. It stays null
        /// until the first call that gets past the NIC and heartbeat checks.
        /// </summary>
        private List<NicInfo> m_lstNicInfo;
        private bool m_isStartStorage;
        private bool m_isStartMaster;

        #endregion

        #region Private Properties

        /// <summary>
        /// Onwatchdog Timer event occured.
        /// </summary>
        private bool OnTimerLock { get; set; }

        /// <summary>
        /// Counts storage start failures with code -2. The second such failure stops the timer and
        /// asks for a reboot popup. Other non-zero start codes reset it to 0.
        /// </summary>
        private int errCount ;
        /// <summary>
        /// Counts storage start failures with codes -1 and -3. It is never reset here, so once
        /// non-zero it keeps the finally block from restoring the 5-second period.
        /// </summary>
        private int installErrCount ;

        #endregion

        /// <summary>
        /// Policy Server Object
        /// </summary>
        private PolicyServer m_policyServer = new PolicyServer();

        /// <summary>
        /// int the result code
        /// </summary>
        private int m_nResCode;


        NiwPipe niwPipeA = new NiwPipe("WatchDogA", false, 1);
        NiwPipe niwPipeU = new NiwPipe("WatchDogU", true, 1);
        /// <summary>
        /// Latest reports received over the pipes. It is replaced with a fresh instance after a
        /// restart so old heartbeat times are not checked again.
        /// </summary>
        NiwStatus niwStatus = new NiwStatus();

        private StrgServerChecker strgServerChecker;
        /// <summary>
        /// Consecutive failed storage heartbeat checks. It is guarded by the lock on
        /// strgServerChecker.
        /// </summary>
        private int m_nStrgServerCheckerErrCount;

        /// <summary>
        /// Construct
        /// </summary>
        public SystemControl()
        {
            // Both pipes feed the same handler, so a report updates niwStatus whichever pipe it
            // arrives on.
            niwPipeA.OnReceive += new NiwPipe.ByteHandler(niwPipe_OnReceive);
            niwPipeU.OnReceive += new NiwPipe.ByteHandler(niwPipe_OnReceive);

            // HeartBeat 확인 Timer
            try
            {
                // If HeartBeatTime is missing or not an integer, the catch below uses 180000
                // instead, which its comment gives as 180 seconds.
                int heartbeatTime = int.Parse(NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "HeartBeatTime"));
                strgServerChecker = new StrgServerChecker(heartbeatTime, 20000, 10000, 3);
            }//설정을 실패하면 기본값 180초
            catch (Exception)
            { strgServerChecker = new StrgServerChecker(180000, 20000, 10000, 3); }

            strgServerChecker.Event += new StrgServerChecker.EventSink(StrgServerCheckerEvent);
            m_nStrgServerCheckerErrCount = 0;
            OnTimerLock = false;
            // This constructor overload leaves the timer with no due time, so it does not fire
            // until StartService calls Change.
            m_hWatchdogTimer = new Timer(OnTimerWatchdog);
        }

        /// <summary>
        /// Destruct
        /// </summary>
        ~SystemControl()
        {
            if (m_hWatchdogTimer != null)
            {
                // Disabling the timer before Dispose stops further callbacks from being queued
                // while it is released.
                m_hWatchdogTimer.Change(Timeout.Infinite, -1);
                m_hWatchdogTimer.Dispose();
                m_hWatchdogTimer = null;
            }
        }

        private void StrgServerCheckerEvent(CheckEventArgs e)
        {

            // The lock makes the counter update and the kill decision one step when checker events
            // overlap.
            lock (strgServerChecker)
            {
                NiwLib.Units.NVRUtil.OutputDebugString("StrgServerCheck Result : " + e.ResponseCode + " ErrCnt:" + m_nStrgServerCheckerErrCount);

                if (e.ResponseCode == false)
                {
                    m_nStrgServerCheckerErrCount++;

                    // Only the fourth consecutive failure triggers the kill. For example, failures
                    // 1 to 3 just count up, and the fourth kills NiwStorageService.exe and resets
                    // the count, so another kill needs four more failures. Any successful response
                    // resets the count.
                    if (m_nStrgServerCheckerErrCount > 3)
                    {
                        m_nStrgServerCheckerErrCount = 0;
                        NiwLib.Units.NVRUtil.OutputDebugString("[Fail] StrgServerCheck HeartBeat TimeOut : KillWin32Process NiwStorageService.exe");
                        Win32Service.KillWin32Process("NiwStorageService.exe");
                    }
                }
                else
                { m_nStrgServerCheckerErrCount = 0; }
            }

        }

        // 20162020 NiwStatus Event
        void niwPipe_OnReceive(byte[] array)
        {
            // Payloads of any type other than the five handled below are ignored.
            object obj = PipeLibrary.PipeUtility.ObjectManager.BytesToObject(array);
            if (obj is MasterHeartBeatUnit)
            {
                MasterHeartBeatUnit masterHeartBeatUnit = obj as MasterHeartBeatUnit;
                niwStatus.MasterHeartBeatUnit = masterHeartBeatUnit;
            }
            else if (obj is StorageHeartBeatUnit)
            {
                StorageHeartBeatUnit storageHeartBeatUnit = obj as StorageHeartBeatUnit;
                niwStatus.StorageHeartBeatUnit = storageHeartBeatUnit;
                // A storage report with DoRestartRecord set kills the record service process.
                if (storageHeartBeatUnit.DoRestartRecord)
                { Win32Service.KillWin32Process("NiwRecordService.exe"); }
            }
            else if (obj is RecordHeartBeatUnit)
            {
                RecordHeartBeatUnit recordHeartBeatUnit = obj as RecordHeartBeatUnit;
                niwStatus.RecordHeartBeatUnit = recordHeartBeatUnit;
            }
            else if (obj is NicInfoUnit)
            {
                NicInfoUnit nicInfoUnit = obj as NicInfoUnit;
                niwStatus.NicInfoUnit = nicInfoUnit;
            }
            else if (obj is LicenseUnit)
            {
                LicenseUnit licenseUnit = obj as LicenseUnit;
                niwStatus.LicenseUnit = licenseUnit;
            }

        }

        /// <summary>
        /// Start Service
        /// </summary>
        public void StartService()
        {
            m_isStartStorage = false;
            m_isStartMaster = false;

            // Port and policy server failures are only logged, and startup goes on.
            if (PortCheck.CheckServicePort() == false)
            { NiwLib.Units.NVRUtil.OutputDebugString("Fail : PortCheck.CheckServicePort"); }

            if (m_policyServer.Start() == false)
            { NiwLib.Units.NVRUtil.OutputDebugString("Fail : m_policyServer.Start()"); }

            Dictionary<string, string> dicNicInfo = new Dictionary<string, string>();
            if (Directory.Exists(NiwInfoManager.ConfigPath) == false)
            { Directory.CreateDirectory(NiwInfoManager.ConfigPath); }

            List<NicInfo> lstNicInfo = new List<NicInfo>();
            CommonLib._SystemInfo.GetNicInfoListFromOS(ref lstNicInfo);
            string key, value;
            // Each line of the NIC file holds DHCP flag, MAC, NIC name, IP, subnet mask and
            // gateway, separated by '|'. Entries are keyed by MAC address.
            foreach (NicInfo nicInfo in lstNicInfo)
            {
                key = nicInfo.m_strMACAddress;
                value = string.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                    nicInfo.m_nUseDHCP, nicInfo.m_strMACAddress, nicInfo.m_strNIC, nicInfo.m_strIPAddress, nicInfo.m_strSubnetMask, nicInfo.m_strGateway);
                // Dictionary.Add throws on a duplicate MAC. The exception leaves StartService
                // before the file is written and the timer is armed.
                dicNicInfo.Add(key, value);
            }

            // The file is overwritten on every start.
            File.WriteAllLines(NiwInfoManager.NICInfoPath, dicNicInfo.Values);

            // The first tick comes 5 seconds after start, then every 5 seconds.
            m_hWatchdogTimer.Change(5 * 1000, 5 * 1000);
            NiwLib.Units.NVRUtil.OutputDebugString("Start NET-iware Watchdog Service");

            // HeartBeat 확인 Timer
            strgServerChecker.StartTimer(0);
        }

        /// <summary>
        /// Stop Service
        /// </summary>
        public void StopService()
        {
            // Only stops future ticks. A tick that is already running finishes, and its finally
            // block can arm the timer again.
            m_hWatchdogTimer.Change(Timeout.Infinite, -1);

            if (m_policyServer.Stop() == false)
            { NiwLib.Units.NVRUtil.OutputDebugString("Fail : m_policyServer.Stop()"); }

            // HeartBeat 확인 Timer
            strgServerChecker.StopTimer();
            NiwLib.Units.NVRUtil.OutputDebugString("Stop NET-iware Watchdog Service");
        }

        /// <summary>
        /// Onwatchdog Timer event occured.
        /// </summary>
        private void OnTimerWatchdog(Object sender)
        {
            // Timer callbacks can overlap, for example during the 5-second sleep of a restart. A
            // tick that starts while another is still running is logged and dropped.
            if (OnTimerLock == true)
            {
                NIWDebug.WriteLine("[WatchDogService] Processing WahtchdogTimer");
                return;
            }
            OnTimerLock = true;
            int status = 0;
            bool bKeepTimer = false;
            try
            {
                // The policy server is restarted if it has stopped. Its result is not checked.
                if (m_policyServer.Status == PolicyStatus.Policy_Stopped)
                {
                    m_policyServer.Start();
                }

                if (Win32Service.IsRunningWin32Service(LogServiceName) == false)
                {
                    if ((status = Win32Service.StartWin32Service(LogServiceName)) != 0)
                    {
                        NIWDebug.WriteLine("[WatchDogService] LogService Can't start - ErrCode." + status.ToString());

                        switch (status)
                        {
                            // Code -4 kills the log manager process so a later tick can start the
                            // service again.
                            case -4:
                                Win32Service.KillWin32Process("NiwLogManager.exe");
                                break;
                        }

                    }
                }

                if (Win32Service.IsRunningWin32Service(StorageServiceName) == false)
                {
                    if ((status = Win32Service.StartWin32Service(StorageServiceName)) != 0)
                    {
                        NIWDebug.WriteLine("[WatchDogService] StorageService Can't start - ErrCode." + status.ToString());

                        switch (status)
                        {
                            // access is denied
                            case -4:
                                Win32Service.KillWin32Process("NiwStorageService.exe");
                                break;
                            // missing db file.
                            case -2:
                                // Keeps the finally block from putting back the 5-second period,
                                // so the interval set below or the stopped timer stays in effect.
                                bKeepTimer = true;
                                Win32Service.KillWin32Process("SetupApp.exe");
                                // The second -2 failure stops the timer for good and asks
                                // ServiceExecutor to show a reboot popup.
                                if (errCount >= 1)
                                {
                                    m_hWatchdogTimer.Change(Timeout.Infinite, -1); // stop timer
                                    SendMessageToServiceExecutor("/Popup:Reboot");
                                }
                                else
                                {
                                    errCount++;
                                    NIWDebug.WriteLine("[WatchDogService] ErrCode.Exception ErrCount : " + errCount.ToString());
                                    try
                                    {
                                        Int32 i = 0;
                                        String str;
                                        str = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "PendingTime");
                                        i = int.Parse(str);
                                        Debug.Write("PendingTime : " + i.ToString());
                                        // A positive PendingTime becomes both delay and period in
                                        // milliseconds. For example, 60000 retries every minute,
                                        // while 0 or a negative value falls back to 300000 ms,
                                        // which is 5 minutes.
                                        if (i > 0)
                                        {
                                            m_hWatchdogTimer.Change(i, i);
                                        }
                                        else
                                        {
                                            m_hWatchdogTimer.Change(300000, 300000);// 5 min
                                        }
                                    }
                                    catch
                                    {
                                        m_hWatchdogTimer.Change(300000, 300000);// 5 min
                                    }
                                    // Leaves through the finally block, which does not rearm the
                                    // timer because bKeepTimer is set.
                                    return;
                                }
                                return;
                            // ServiceDb file not found.
                            // ServiceDb file access is denied.
                            case -3:
                            case -1:
                                // A second -1 or -3 failure stops the timer. Because
                                // installErrCount stays non-zero, the finally block never rearms
                                // it.
                                if (installErrCount >= 1)
                                {
                                    m_hWatchdogTimer.Change(Timeout.Infinite, -1); // stop timer
                                    Win32Service.KillWin32Process("SetupApp.exe");
                                    SendMessageToServiceExecutor("/Popup:Reboot");
                                }
                                else
                                {
                                    installErrCount++;
                                    try
                                    {
                                        Int32 i = 0;
                                        String str;
                                        str = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "PendingTime");
                                        i = int.Parse(str);
                                        // Unlike the -2 case, PendingTime is used here without a
                                        // positive check. Only a parse or Change exception falls
                                        // back to 5 minutes.
                                        m_hWatchdogTimer.Change(i, i);
                                    }
                                    catch
                                    {
                                        m_hWatchdogTimer.Change(300000, 300000);// 5 min
                                    }
                                    // installErrCount is now non-zero, so the finally block keeps
                                    // the PendingTime interval.
                                    return;
                                }
                                break;
                            case 1053:
                                Win32Service.KillWin32Process("SetupApp.exe");
                                break;
                            // service which current user is invalid.
                            case 1069:
                                // The service's logon account is set again from the database, with
                                // LocalSystem as the fallback if that fails.
                                Diagnostics.LogOnUtil.CheckServiceLogonUser(StorageServiceName);
                                break;
                        }

                        // Reached only for failure codes that break out of the switch, so one
                        // unrelated failure clears an earlier -2 count.
                        errCount = 0;
                    }
                    else
                    {
                        // These flags are set when the watchdog itself starts the service and are
                        // cleared in StartService.
                        if (m_isStartStorage == false)
                        {
                            m_isStartStorage = true;
                        }
                    }
                }

                if (Win32Service.IsRunningWin32Service(MasterServiceName) == false)
                {
                    if ((status = Win32Service.StartWin32Service(MasterServiceName)) != 0)
                    {
                        NIWDebug.WriteLine("[WatchDogService] MasterService Can't start - ErrCode." + status.ToString());

                        switch (status)
                        {
                            // Code -4 kills the master process so a later start attempt can
                            // succeed.
                            case -4:
                                Win32Service.KillWin32Process("NiwMasterService.exe");
                                break;
                        }
                    }
                    else
                    {
                        if (m_isStartMaster == false)
                        {
                            m_isStartMaster = true;
                        }
                    }
                }

                // Non-negative results are license states. Negative results mean a restart is
                // needed.
                if ((status = CheckServiceStatus()) >= 0)
                {
                    // Whether this marker file exists records the last license state, so each
                    // change is logged only once.
                    string strLicenseLogPath = NiwInfoManager.Path + "licencing_inactivated.log"; // Linux: the install root for c:\
                    switch (status)
                    {
                        case 0:
                            // When the license is activated, the marker is deleted and the
                            // activation is logged.
                            if (File.Exists(strLicenseLogPath))
                            {
                                CommonLib.Control.NVRUtil.OutputDebugString(1, this, "[NET-iware Service Licensing : Activated]");
                                File.Delete(strLicenseLogPath);
                            }
                            break;
                        case 1:
                            // When the license is inactivated, an empty marker is created and
                            // closed at once.
                            if (File.Exists(strLicenseLogPath) == false)
                            {
                                CommonLib.Control.NVRUtil.OutputDebugString(1, this, "[NET-iware Service Licensing : Inactivated]");
                                StreamWriter writer = File.CreateText(strLicenseLogPath);
                                writer.Close();
                            }
                            break;
                    }
                }
                else
                {
                    switch (status)
                    {
                        case -1:
                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, "[Restart NET-iware Service : Changed NIC's Address]");
                            break;
                        case -2:
                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, "[Restart NET-iware Service : Not founded NIC]");
                            break;
                        case -3:
                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, "[Restart NET-iware Service : No Heartbeat from Master Service]");
                            break;
                        case -4:
                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, "[Restart NET-iware Service : No Heartbeat from Storage Service]");
                            break;
                        default:
                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, "[Restart NET-iware Service : Unknown Error]");
                            break;
                    }


                    // Only the service whose heartbeat is stale is restarted. For example, -3
                    // restarts Master alone and -4 restarts Storage alone, while -1, -2 and -5
                    // restart both. Storage is started before Master after a 5-second pause.
                    if (status != -4)
                    { Win32Service.StopWin32Service(MasterServiceName); }
                    if (status != -3)
                    { Win32Service.StopWin32Service(StorageServiceName); }
                    Thread.Sleep(5 * 1000);

                    // 20162020 NiwStatus init
                    niwStatus = new NiwStatus();

                    if (status != -3)
                    { Win32Service.StartWin32Service(StorageServiceName); }
                    if (status != -4)
                    { Win32Service.StartWin32Service(MasterServiceName); }
                }
            }
            catch (Exception e)
            {
                // Exceptions only go to debug output. The finally block still runs, so the lock
                // flag is always cleared.
                Debug.WriteLine(e);
            }
            finally
            {
                // Resets the timer to fire 5 seconds from now after a normal tick. It is skipped
                // while a retry interval or a stopped state must be kept.
                if (!bKeepTimer && errCount < 3 && installErrCount == 0)
                {
                    m_hWatchdogTimer.Change(5 * 1000, 5 * 1000);
                }

                OnTimerLock = false;
            }
        }
        #region Check Service Status
        /// <summary>
        /// Check the status for each service
        /// </summary>
        private int CheckServiceStatus()
        {
            // Return codes: 1 means license not activated; -1 means a configured NIC's IP changed;
            // -2 means a configured NIC is missing; -3, -4 and -5 mean a stale Master, Storage or
            // Record heartbeat; 0 means OK.
            List<NicInfo> lstNicInfo = new List<NicInfo>();
            
            // The license check comes first, so an inactive license hides all network and
            // heartbeat problems.
            if (!niwStatus.LicenseUnit.IsActivated)
            { return 1; }
            CommonLib._SystemInfo.GetNicInfoListFromOS(ref lstNicInfo);
            // The first configured NIC is checked only if its MAC is set and non-zero. It must be
            // in the OS list with the same IP; otherwise m_nResCode is set to 1 for an IP change
            // or 3 for a missing NIC.
            if (niwStatus.NicInfoUnit.nNicUseCount >= 1 && niwStatus.NicInfoUnit.strMacAddress1.Length > 0 && niwStatus.NicInfoUnit.strMacAddress1 != "00:00:00:00:00:00")
            {
                bool finded = false;
                foreach (NicInfo nicInfo in lstNicInfo)
                {
                    if (nicInfo.m_strMACAddress == niwStatus.NicInfoUnit.strMacAddress1)
                    {
                        if (nicInfo.m_strIPAddress != niwStatus.NicInfoUnit.strIPAddress1)
                        {
                            m_nResCode = 1;
                            return -1;
                        }
                        else
                        {
                            finded = true;
                            break;
                        }
                    }
                    
                }
                if (!finded)
                {
                    m_nResCode = 3;
                    return -2;
                }
            
            }
            // The second configured NIC is checked the same way, with m_nResCode 2 for an IP
            // change.
            if (niwStatus.NicInfoUnit.nNicUseCount >= 1 && niwStatus.NicInfoUnit.strMacAddress2.Length > 0 &&  niwStatus.NicInfoUnit.strMacAddress2 != "00:00:00:00:00:00")
            {
                bool finded = false;
                foreach (NicInfo nicInfo in lstNicInfo)
                {
                    if (nicInfo.m_strMACAddress == niwStatus.NicInfoUnit.strMacAddress2 )
                    {
                        if (nicInfo.m_strIPAddress != niwStatus.NicInfoUnit.strIPAddress2)
                        {
                            m_nResCode = 2;
                            return -1;
                        }
                        else
                        {
                            finded = true; 
                            break;
                        }
                    }
                }
                if (!finded)
                {
                    m_nResCode = 3;
                    return -2;
                }
            }
            // Heartbeat times are compared with the tick count in milliseconds. A time of 0 means
            // no report has arrived yet, so that check is skipped.
            uint tick = NiwLib.Win32API.ExternClass.GetTickCount();
            // Master is stale after 5 minutes, Storage after 30 and Record after 2. For example, a
            // tick of 1,000,000 and a Master time of 650,000 give 350,000, which is over 300,000,
            // so the result is -3.
            if (niwStatus.MasterHeartBeatUnit.time != 0 && tick - niwStatus.MasterHeartBeatUnit.time > 5 * 60 * 1000)
            { return -3; }
            if (niwStatus.StorageHeartBeatUnit.time != 0 && tick - niwStatus.StorageHeartBeatUnit.time > 30 * 60 * 1000)
            { return -4; }
            if (niwStatus.RecordHeartBeatUnit.time != 0 && tick - niwStatus.RecordHeartBeatUnit.time > 2 * 60 * 1000)
            { return -5; }
            // From here on, the result is always 0. Changes in the OS NIC list are only passed on
            // to the storage service, and services are not restarted.
            if (m_lstNicInfo == null)
            {
                m_lstNicInfo = lstNicInfo;
            }
            else
            {
                
                // A different adapter count counts as a change. The snapshot is replaced, and a
                // NicInfoUnit with bSignalToStorage set is sent to the StorageA pipe.
                if (lstNicInfo.Count != m_lstNicInfo.Count)
                {
                    m_lstNicInfo = lstNicInfo;
                    NicInfoUnit unit = new NicInfoUnit();
                    unit.bSignalToStorage = true;

                    byte[] data = ObjectManager.ObjectToBytes(unit);
                    NiwPipe.Send("StorageA", data);

                }
                else
                {
                    // With the same count, each current adapter must match a previous MAC with the
                    // same IP. The first unmatched MAC or changed IP counts as a change.
                    bool bChanged = false;
                    foreach (NicInfo nicInfo in lstNicInfo)
                    {
                        bool bMatch = false;
                        foreach (NicInfo _nic in m_lstNicInfo)
                        {
                            if (nicInfo.m_strMACAddress == _nic.m_strMACAddress)
                            {
                                bMatch = true;
                                if (nicInfo.m_strIPAddress != _nic.m_strIPAddress)
                                {
                                    bChanged = true;
                                    break;
                                }
                            }
                        }
                        if (!bMatch || bChanged)
                        {
                            bChanged = true;
                            break;
                        }
                    }
                    if (bChanged)
                    {
                        m_lstNicInfo = lstNicInfo;
                        NicInfoUnit unit = new NicInfoUnit();
                        unit.bSignalToStorage = true;

                        byte[] data = ObjectManager.ObjectToBytes(unit);
                        NiwPipe.Send("StorageA", data);
                    }
                }
            }
            
            return 0;
        }
        #endregion

        #region Send Message To ServiceExecutor
        /// <summary>
        /// Sends a text command to the ServiceExecutor program over loopback TCP port 7998. If no
        /// window titled ServiceExecutor exists, the program is started from the install path
        /// first.
        /// </summary>
        private void SendMessageToServiceExecutor(string strCmd)
        {
            try
            {
                IntPtr hWnd = NiwLib.Win32API.ExternClass.FindWindow(null, "ServiceExecutor");
                if (hWnd == IntPtr.Zero)
                {
                    string strBasePath = NiwInfoManager.Path;
                    string strFilePath = strBasePath + @"Bin\Service\ServiceExecutor.exe";
                    string strPath = strFilePath;
                    NiwLib.Control.Application.ApplicationLoader.PROCESS_INFORMATION pi;

                    // The connection below is tried right after this launch.
                    NiwLib.Control.Application.ApplicationLoader.StartProcessAndBypassUAC(strPath, out pi);
                }

                IPEndPoint endpoint = null;
                Socket s = null;

                try
                {
                    endpoint = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 7998);
                    s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                    s.Connect(endpoint);
                    ASCIIEncoding asen = new ASCIIEncoding();
                    byte[] sendBuffer = asen.GetBytes(strCmd);

                    s.Send(sendBuffer);
                    s.Close();
                }
                catch
                {
                    if (s != null)
                    { s.Close(); }
                    s = null;
                    return;
                }
            }
            catch
            { }
        }

        #endregion
    }
}
