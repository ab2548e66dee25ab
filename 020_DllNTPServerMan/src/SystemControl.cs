/*
 * Configures the Windows Time service to act as an NTP server and starts or stops it on command.
 * The constructor opens a handle to the service and writes three registry areas under w32time:
 * AnnounceFlags in Config, NtpServer and Type in Parameters, and Enabled under
 * TimeProviders\NtpServer. Request then maps assign commands to StartService and cease commands to
 * StopService, storing the RES_CODE in the request. After each control call, both paths poll the
 * status once a second, up to MaxCount times, using the shared statusCount. m_bRestartPending
 * makes the first successful start after construction stop an already running service before
 * starting it.
 */
using System;
using System.ServiceProcess;
using CommonLib;
using CommonLib.Control;
using CommonLib.Utility;
using CommonLib.Container;
using System.Threading;
using System.Net.NetworkInformation;
using CommonLib.Parser.NVR;
using Microsoft.Win32;

namespace DllNTPServerMan
{
    internal sealed class SystemControl
    {
        private static readonly string m_strWinTimeServiceName = "Windows Time";

        /// <summary>
        /// Written as the NtpServer value under Parameters, next to Type set to strType.
        /// </summary>
        private const string strServerAddr = "Peers";
        private const string strType = "NTP";
        private Stubs.W32Time.W32TimeService m_Service; // Linux: stand-in for ServiceController (stubs/w32time)
        /// <summary>
        /// Upper bound on one-second polls after a control call, which caps each wait at about five
        /// seconds.
        /// </summary>
        private const int MaxCount = 5;
        /// <summary>
        /// Reset to zero before every poll loop in the start, continue and stop paths.
        /// </summary>
        private int statusCount;
        /// <summary>
        /// Starts true and becomes false only after a Start from Stopped completes without an
        /// exception. A Continue from Paused leaves it unchanged.
        /// </summary>
        private bool m_bRestartPending = true;

        private const int m_AnnounceFlag = 5;

        //NTP Server 사용 여부(Yes default: 1, No: 0)
        private const int m_Enabled = 0x1;

        
        #region Constructor/Destructor
        /// <summary>
        /// init_W32time sits outside the try, so the registry writes are attempted even if creating
        /// the service object threw.
        /// </summary>
        public SystemControl()
        {
            try
            {
                m_Service = new Stubs.W32Time.W32TimeService(m_strWinTimeServiceName);
                statusCount = 0;
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(e.Message);
            }

            init_W32time();
        }

        ~SystemControl()
        {
            m_Service.Close();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// The three writes are independent. A failure is only logged, the next write is still
        /// tried, and nothing is reported to the caller.
        /// </summary>
        private void init_W32time()
        {
            if (Set_W32TimeConfig() == RET_TYPE.FAIL)
                NVRUtil.OutputDebugString("Set_W32TimeConfig() Fail");
            if (Set_W32TimeParameters() == RET_TYPE.FAIL)
                NVRUtil.OutputDebugString("Set_W32TimeParameters() Fail");
            if (Set_W32TimeNtpServer() == RET_TYPE.FAIL)
                NVRUtil.OutputDebugString("Set_W32TimeNtpServer() Fail");
           
        }

        private RET_TYPE Set_W32TimeConfig()
        {
            // W32time 서비스에서 NTP 서버로 동작할 수 있도록 AnnounceFlags 값을 5로 설정
            RegistryKey localKey = Registry.LocalMachine;
            try
            {
                localKey = localKey.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\w32time\\Config", true);
                // OpenSubKey with writable true returns null for a missing key. Throwing here
                // sends that case into the catch, which logs and returns FAIL.
                if (localKey == null)
                {
                    throw new Exception();
                }
                // Stored as a DWORD rather than the default inferred kind.
                localKey.SetValue("AnnounceFlags", m_AnnounceFlag, RegistryValueKind.DWord);

            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(String.Format("### DllNTPServerMan::SetW32TimeReg [{0}] ###\n", e.Message));
                return RET_TYPE.FAIL;
            }
            finally
            {
                if (localKey != null)
                    localKey.Close();
            }
            return RET_TYPE.OK;
        }
        private RET_TYPE Set_W32TimeParameters()
        {
            RegistryKey localKey = Registry.LocalMachine;
            try
            {
                localKey = localKey.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\w32time\\Parameters", true);
                if (localKey == null)
                {
                    throw new Exception();
                }
                // Without an explicit kind, these string values are stored as registry strings.
                localKey.SetValue("NtpServer", strServerAddr);
                localKey.SetValue("Type", strType);

            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(String.Format("### DllNTPServerMan::SetW32TimeReg [{0}] ###\n", e.Message));
                return RET_TYPE.FAIL;
            }
            finally
            {
                if (localKey != null)
                    localKey.Close();
            }
            return RET_TYPE.OK;
        }
        private RET_TYPE Set_W32TimeNtpServer()
        {
            RegistryKey localKey = Registry.LocalMachine;
            try
            {
                localKey = localKey.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\w32time\\TimeProviders\\NtpServer", true);
                if (localKey == null)
                {
                    throw new Exception();
                }
                // Stored as a DWORD; the value comes from the constant declared with the existing
                // comment above.
                localKey.SetValue("Enabled", m_Enabled, RegistryValueKind.DWord);

            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(String.Format("### DllNTPServerMan::SetW32TimeReg [{0}] ###\n", e.Message));
                return RET_TYPE.FAIL;
            }
            finally
            {
                if (localKey != null)
                    localKey.Close();
            }
            return RET_TYPE.OK;
        }

        /// <summary>
        /// Running returns SUCCESS right away once the service has been started since the registry
        /// setup; before that a Running service is stopped first. Stopped leads to Start, and Paused
        /// leads to Continue. Any other state, such as a pending one, returns SUCCESS without a
        /// control call.
        /// </summary>
        private RES_CODE StartService()
        {
            try
            {
                // After a successful stop, Status is read again below. If the service has not
                // reached Stopped within the poll limit, no branch matches and the method returns
                // SUCCESS without calling Start.
                if (m_Service.Status == ServiceControllerStatus.Running && m_bRestartPending)
                {
                    if (StopService() != RES_CODE.SUCCESS)
                        return RES_CODE.NTPSERVER_FAIL;
                }
                if (m_Service.Status == ServiceControllerStatus.Running)
                {
                    return RES_CODE.SUCCESS;
                }
                else if (m_Service.Status == ServiceControllerStatus.Stopped)
                {
                    try
                    {
                        statusCount = 0;
                        m_Service.Start();
                        m_Service.Refresh(); //갱신
                        NVRUtil.OutputDebugString(m_Service.Status.ToString());
                        // The loop ends at Running or after five polls. Either way it falls
                        // through to the success log and clears m_bRestartPending, so a slow start
                        // is still counted as started.
                        while (m_Service.Status != ServiceControllerStatus.Running && statusCount < MaxCount)
                        {
                            m_Service.Refresh();
                            statusCount++;
                            Thread.Sleep(1000);
                        }
                        m_bRestartPending = false;
                        NVRUtil.OutputDebugString("Start_Success");
                    }
                    catch (Exception e)
                    {
                        // The native error code is checked only to log it when it equals 1058.
                        // Every exception here returns NTPSERVER_FAIL.
                        if ((e.InnerException as System.ComponentModel.Win32Exception).NativeErrorCode == 1058)
                        {
                            NVRUtil.OutputDebugString((e.InnerException as System.ComponentModel.Win32Exception).NativeErrorCode.ToString());
                        }
                        return RES_CODE.NTPSERVER_FAIL;
                    }
                }
                else if (m_Service.Status == ServiceControllerStatus.Paused)
                {
                    try
                    {
                        statusCount = 0;
                        m_Service.Continue();
                        m_Service.Refresh(); //갱신
                        NVRUtil.OutputDebugString(m_Service.Status.ToString());
                        // Same bounded poll as the Start path. Reaching the limit without Running
                        // still logs success.
                        while (m_Service.Status != ServiceControllerStatus.Running && statusCount < MaxCount)
                        {
                            m_Service.Refresh();
                            statusCount++;
                            Thread.Sleep(1000);
                        }
                        NVRUtil.OutputDebugString("Continue_Success");
                    }
                    catch (Exception e)
                    {
                        if ((e.InnerException as System.ComponentModel.Win32Exception).NativeErrorCode == 1058)
                        {
                            NVRUtil.OutputDebugString((e.InnerException as System.ComponentModel.Win32Exception).NativeErrorCode.ToString());
                        }
                        return RES_CODE.NTPSERVER_FAIL;
                    }
                }
            }
            catch (Exception e)
            {
                if ((e.InnerException as System.ComponentModel.Win32Exception).NativeErrorCode == 1058)
                {
                    NVRUtil.OutputDebugString((e.InnerException as System.ComponentModel.Win32Exception).NativeErrorCode.ToString());
                }

                return RES_CODE.NTPSERVER_FAIL;
            }
            return RES_CODE.SUCCESS;
        }
        /// <summary>
        /// Only a Running service is stopped. Any other status, including Stopped or Paused, logs
        /// Stop_Success and returns SUCCESS.
        /// </summary>
        private RES_CODE StopService()
        {
            try
            {
                if (m_Service.Status == ServiceControllerStatus.Running)
                {
                    statusCount = 0;
                    m_Service.Stop();
                    m_Service.Refresh(); //갱신
                    NVRUtil.OutputDebugString(m_Service.Status.ToString());
                    // Stops waiting after five polls even if the status is still pending. The
                    // caller then sees SUCCESS.
                    while (m_Service.Status != ServiceControllerStatus.Stopped && statusCount < MaxCount)
                    {
                        m_Service.Refresh();
                        statusCount++;
                        Thread.Sleep(1000);
                    }
                }
                NVRUtil.OutputDebugString("Stop_Success");
            }
            catch (Exception e)
            {
                if ((e.InnerException as System.ComponentModel.Win32Exception).NativeErrorCode == 1058)
                {
                    NVRUtil.OutputDebugString((e.InnerException as System.ComponentModel.Win32Exception).NativeErrorCode.ToString());
                }
                return RES_CODE.NTPSERVER_FAIL;
            }
            return RES_CODE.SUCCESS;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Commands other than the four listed leave m_nResCode unchanged. The return is OK in
        /// every case, so callers must read m_nResCode for the outcome.
        /// </summary>
        public RET_TYPE Request(ref RequestObj reqObj)
        {
            switch (reqObj.m_nCommand)
            {                              
                case REQ_TYPE.SERVASSIGN:
                case REQ_TYPE.SERVASSIGN_OPERATION:
                    {
                        reqObj.m_nResCode = this.StartService();
                        break;
                    }
                case REQ_TYPE.SERVCEASE:
                case REQ_TYPE.SERVCEASE_OPERATION:
                    {
                        reqObj.m_nResCode = this.StopService();
                        break;
                    }
            }
            return RET_TYPE.OK;
        }
        #endregion

       
    }
}
