/*
 * Starts and stops Windows services by name, and passes the master service's start and stop on to
 * the service-module manager singleton. The static StartWin32Service and StopWin32Service read the
 * current status through ServiceController. They return true when the service is already in the
 * target state or reaches it, and false on an exception. StartWin32Service also returns false when
 * the service falls back to Stopped. MasterService.OnStart and OnStop call the instance methods
 * StartService and StopService, which catch and log every failure so none escapes into the service
 * host.
 */
using System;
using System.Management;
using System.ServiceProcess;

using DllMstrServiceMan;
using CommonLib.Control;

namespace MasterService
{
    class SystemControl
    {
        /// <summary>
        /// MasterService.InitializeComponent reads this as its ServiceName, so it must match the
        /// installed service.
        /// </summary>
        public static string m_strServiceName = "NET-iware Master";
        /// <summary>
        /// Description : win32 서비스 상태 실행
        /// Argument
        /// string strServiceName : 실행하고자 하는 서비스명
        /// Return : bool
        /// </summary>
        public static bool StartWin32Service(string strServiceName)
        {
            // Any exception, such as querying a service that isn't installed, is logged and gives
            // false.
            try
            {
                ServiceController scActiveService = new ServiceController();
                scActiveService.ServiceName = strServiceName;

                switch (scActiveService.Status)
                {
                    // Every state other than Running leads to a Start call followed by a wait for
                    // Running.
                    case ServiceControllerStatus.Stopped:
                    case ServiceControllerStatus.StartPending:
                    case ServiceControllerStatus.StopPending:
                    case ServiceControllerStatus.ContinuePending:
                    case ServiceControllerStatus.PausePending:
                    case ServiceControllerStatus.Paused:
                        scActiveService.Start();
                        // Waits until the service reports Running, and gives false if it falls
                        // back to Stopped.
                        while (true)
                        {
                            try
                            {
                                // Waits in one-second slices; a timeout throws and moves on to the
                                // status check below.
                                scActiveService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(1));
                                break;
                            }
                            catch (System.ServiceProcess.TimeoutException)
                            {
                                // Status is cached by ServiceController, so Refresh is needed
                                // before reading it again.
                                scActiveService.Refresh();
                                if (scActiveService.Status == ServiceControllerStatus.Stopped)
                                    return false;
                            }
                        }
                        break;
                    // An already running service needs no action and gives true.
                    case ServiceControllerStatus.Running:
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, null, "Service Interactive Change Error : " + ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Description : win32 서비스 상태 중지
        /// Argument
        /// string strServiceName : 중지하고자 하는 서비스명
        /// Return : bool
        /// </summary>
        public static bool StopWin32Service(string strServiceName)
        {
            try
            {
                // Builds a WMI object path such as Win32_Service.Name='X' for the given name.
                String serviceName = String.Format("Win32_Service.Name='{0}'", strServiceName);
                ManagementPath path = new ManagementPath(serviceName);
                if (path != null)
                {
                    ServiceController scActiveService = new ServiceController();
                    scActiveService.ServiceName = strServiceName;
                    switch (scActiveService.Status)
                    {
                        case ServiceControllerStatus.StartPending:
                        case ServiceControllerStatus.StopPending:
                        case ServiceControllerStatus.Running:
                        case ServiceControllerStatus.ContinuePending:
                        case ServiceControllerStatus.PausePending:
                        case ServiceControllerStatus.Paused:
                            // Any state other than Stopped leads to a Stop request.
                            scActiveService.Stop();
                            // Without a timeout this blocks until the service reports Stopped.
                            scActiveService.WaitForStatus(ServiceControllerStatus.Stopped);
                            break;
                        // An already stopped service needs no action and gives true.
                        case ServiceControllerStatus.Stopped:
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, null, "Service Interactive Change Error : " + ex.Message);
                return false;
            }
            return true;
        }
        public SystemControl()
        {
        }

        ~SystemControl()
        {
        }

        /// <summary>
        /// Description : 마스터 서비스 매니저에서 서비스 모듈을 시작 요청
        /// Argument:
        /// Return:
        /// </summary>
        public void StartService()
        {
            // A failure here is only logged, so OnStart still returns and the service stays
            // registered as started.
            try
            {
                // Call master service manager to start service modules
                MstrServiceManager.GetInstance().StartService();
                NVRUtil.OutputDebugString(1, this, "[Start BribeNex ware Master Service]");
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[Fail to start BribeNex ware Master Service]\n # {0}", e.Message));
            }
        }

        /// <summary>
        /// Description : 마스터 서비스 매니저에서 서비스 모듈을 종료 요청
        /// Argument:
        /// Return:
        /// </summary>
        public void StopService()
        {
            // A failure is logged and swallowed so OnStop completes even if the modules fail to
            // stop.
            try
            {
                // Call master service manager to stop service modules
                MstrServiceManager.GetInstance().StopService();
                NVRUtil.OutputDebugString(1, this, "[Stop BribeNex ware Master Service]");
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[Fail to stop BribeNex ware Master Service]\n # {0}", e.Message));
            }
        }

    }
}
