#region Using Directives
using System;
using System.Management;
using System.Diagnostics;
#endregion

namespace CommonLib
{
    //##############################################################
    #region CDiagnostics
    public class CDiagnostics : IDisposable
    {
        public CDiagnostics()
        {
            bStartCounter = 1;
            bStartNetwork = 1;
            szNetCardName = "";
        }

        private static string szNetCardName;

        private static int bStartCounter;
        private static int bStartNetwork;
        private static PerformanceCounter CPUCounter;
        private static PerformanceCounter CPUCounter1;
        private static PerformanceCounter CPUCounter2;
        private static PerformanceCounter MemoryUseCounter;
        private static PerformanceCounter MemoryByteCounter;
        private static PerformanceCounter NetworkBandWidth;
        private static PerformanceCounter NetworkTotal;
        private static PerformanceCounter NetworkSent;
        private static PerformanceCounter NetworkReceived;

        /// <summary>
        /// CPU Processor Time Counter와 Memory Usage/Byte Counter의 초기화
        /// </summary>
        public static void CreateSystemCounter()
        {
            bStartCounter = 0;
            CPUCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
            CPUCounter1 = new PerformanceCounter("Processor", "% Processor Time", "0");
            CPUCounter2 = new PerformanceCounter("Processor", "% Processor Time", "1");

            MemoryUseCounter = new PerformanceCounter("Memory", "% Committed Bytes In Use", "");
            MemoryByteCounter = new PerformanceCounter("Memory", "Committed Bytes", "");
        }

        /// <summary>
        /// NetWork Counter들의 초기화
        /// </summary>
        /// <param name="szAdapterName">랜카드이름</param>
        public static void CreateNetworkCounter(string szAdapterName)
        {
            if(szAdapterName.Trim() != "")
            {
                szNetCardName = szAdapterName;
                bStartNetwork = 0;
                szAdapterName = szAdapterName.Replace("(", "[").Replace(")", "]").Replace("/", "_");
                NetworkBandWidth = new PerformanceCounter("Network Interface", "Current BandWidth", szAdapterName);
                NetworkTotal = new PerformanceCounter("Network Interface", "Bytes Total/sec", szAdapterName);
                NetworkSent = new PerformanceCounter("Network Interface", "Bytes Sent/sec", szAdapterName);
                NetworkReceived = new PerformanceCounter("Network Interface", "Bytes Received/sec", szAdapterName);
            }
        }

        /// <summary>
        /// Counter들의 닫기 호출
        /// </summary>
        public static void CloseCounter()
        {
            if (bStartCounter == 0)
            {
                if (CPUCounter != null) CPUCounter = null;
                if (CPUCounter1 != null) CPUCounter1 = null;
                if (CPUCounter2 != null) CPUCounter2 = null;
                bStartCounter = 1;
            }
            if (bStartNetwork == 0)
            {
                if (MemoryUseCounter != null) MemoryUseCounter = null;
                if (MemoryByteCounter != null) MemoryByteCounter = null;
                if (NetworkBandWidth != null) NetworkBandWidth = null;
                if (NetworkTotal != null) NetworkTotal = null;
                if (NetworkSent != null) NetworkSent = null;
                if (NetworkReceived != null) NetworkReceived = null;
                bStartNetwork = 1;
            }
        }
        
        /// <summary>
        /// CPU 점유율 확인 함수
        /// </summary>
        /// <param name="fCPU1">CPU0점유율</param>
        /// <param name="fCPU2">CPU1점유율</param>
        /// <returns>전체 점유율</returns>
        public static float GetCPURate(ref float fCPU1, ref float fCPU2)
        {
            float fCPU = 0.0f;
            fCPU1 = 0.0f;
            fCPU2 = 0.0f;

            Exception err = null;

            try
            {
                do
                {
                    fCPU = CPUCounter.NextValue();
                    fCPU1 = CPUCounter1.NextValue();
                    fCPU2 = CPUCounter2.NextValue();
                    #region "Through following procedure, the value that can cause an problem can be passed"
                    // 구문을 보정하기 위해서 다음을 추가해주었습니다.
                    // value가 운좋게 되돌아 왔을 때는 바로 빠져나가도록 합니다.
                    // 본 구문에 의해서 message remains in the stack.
                    #endregion
                }
                while (fCPU == 0.0f);
            }
            catch (Exception e)
            {
                err = e;

                Debug.WriteLine( "CPU Processor Time Error : " + err.Message );
            }

            return fCPU;
        }

        /// <summary>
        /// CPU 점유율 확인 함수
        /// </summary>
        /// <returns>전체 점유율</returns>
        public static float GetCPURate()
        {
            float fCPU = 0.0f;

            Exception err = null;

            try
            {
                do
                {
                    fCPU = CPUCounter.NextValue();
                    // 구문을 보정하기 위해서 다음을 추가해주었습니다.
                    // value가 운좋게 되돌아 왔을 때는 바로 빠져나가도록 합니다.
                    // 본 구문에 의해서 message remains in the stack.
                }
                while (fCPU == 0.0f);
            }
            catch (Exception e)
            {
                err = e;

                Debug.WriteLine( "CPU Processor Time Error : " + err.Message);
            }

            return fCPU;
        }

        /// <summary>
        /// HDD 및 메모리 용량 확인 함수
        /// </summary>
        /// <param name="ulUsedBytes">메모리 사용량</param>
        /// <returns>메모리 사용률</returns>
        public static float GetMemoryUseRate(ref ulong ulUsedBytes)
        {
            float fUsed = 0.0f;
            ulUsedBytes = 0;

            Exception err = null;

            try
            {
                do
                {
                    fUsed = MemoryUseCounter.NextValue();
                    ulUsedBytes = (ulong)MemoryByteCounter.NextValue();
                }
                while (fUsed == 0.0f || ulUsedBytes == 0);
            }
            catch (Exception e)
            {
                err = e;

                Debug.WriteLine("Memory Usage Rate Error : " + err.Message);
            }

            return fUsed;
        }

        /// <summary>
        /// Network use of the adapter as a percentage of its link speed (bits per second sent and
        /// received against Current BandWidth).
        /// </summary>
        public static void GetNetworkBandWidth(ref float fBandWidth)
        {
            fBandWidth = 0.0f;
            if (bStartNetwork != 1 && szNetCardName != "")
            {
                try
                {
                    float fLinkSpeed = NetworkBandWidth.NextValue();
                    float fBytes = NetworkTotal.NextValue();
                    if (fLinkSpeed > 0.0f)
                    {
                        fBandWidth = fBytes * 8 * 100 / fLinkSpeed;
                    }
                }
                catch (Exception e)
                {
                    Debug.WriteLine("Network Interface BandWidth Error : " + e.Message);
                }
            }
        }

        /// <summary>
        /// 네트웍 사용량
        /// </summary>
        /// <param name="ulTotal">전체사용량</param>
        /// <param name="ulSent">보낸양</param>
        /// <param name="ulReceived">받은양</param>
        public static void GetNetworkBytes(ref ulong ulTotal, ref ulong ulSent, ref ulong ulReceived)
        {
            Exception err = null;

            ulTotal = 0;
            ulSent = 0;
            ulReceived = 0;
            // eobs_agent.exe가 비정상종료 되었을 경우 다시시작 되면 NetworkBandWidth 변수가 NULL이 될 수 있으므로 체크
            if (bStartNetwork != 1 && szNetCardName != "")
            {
                try
                {
                    do
                    {
                        ulTotal = (ulong)NetworkTotal.NextValue();
                        ulSent = (ulong)NetworkSent.NextValue();
                        ulReceived = (ulong)NetworkReceived.NextValue();
                    }
                    while (ulTotal == 0);
                }
                catch (Exception e)
                {
                    err = e;

                    Debug.WriteLine("Network Interface Use (Byte) Error : " + err.Message);
                }
            }
        }

        /// <summary>
        /// Fan 상태 확인 함수
        /// </summary>
        /// <param name="nActive">GPU Fan의 Active Cooling 여부 (1 : Active Cooling Use, 0 : Active Cooling Not Use)</param>
        /// <returns>GPU Fan Status Information {Unknown(0), Other(1), OK(2), Degraded(3), Stressed(4), Predictive Failure(5), Error(6), Non-Recoverable Error (7), Starting(8), Stopping(9), Service(10), No Contact(11), Lost Communication(12), Stopped(13)}</returns>
        public static int GetFanStatus(ref int nActive)
        {
            ObjectQuery ojq = new ObjectQuery("SELECT ActiveCooling, Availability, Status, StatusInfo FROM Win32_Fan");

            ManagementObjectSearcher search = new ManagementObjectSearcher(ojq);
            ManagementObjectCollection moc = search.Get();

            int nStatusInfo = 0;

            foreach (ManagementObject wmi in moc)
            {
                nActive = (wmi["ActiveCooling"].ToString().ToUpper() == "TRUE") ? 1 : 0;
                nStatusInfo = (int)wmi["StatusInfo"];
                break;
            }

            return nStatusInfo;
        }

        // Win32_Fan Query
        /// <summary>
        /// Win32_Fan Query
        /// </summary>
        /// <param name="nActive">ActiveCooling</param>
        /// <param name="nAvailability">Availability</param>
        /// <param name="nStatusInfo">StatusInfo</param>
        /// <returns>Status</returns>
        public static string GetFanStatus(ref int nActive, ref int nAvailability, ref int nStatusInfo)
        {
            ObjectQuery ojq = new ObjectQuery("SELECT ActiveCooling, Availability, Status, StatusInfo FROM Win32_Fan");

            ManagementObjectSearcher search = new ManagementObjectSearcher(ojq);
            ManagementObjectCollection moc = search.Get();

            string strStatus = "";

            foreach (ManagementObject wmi in moc)
            {
                nActive = (wmi["ActiveCooling"].ToString().ToUpper() == "TRUE") ? 1 : 0;
                nAvailability = (int)wmi["Availability"];
                strStatus = (string)wmi["Status"];
                nStatusInfo = (int)wmi["StatusInfo"];
                break;
            }

            return strStatus;
        }

        /// <summary>
        /// TemperatureProbe Query
        /// </summary>
        public static int GetTemperature()
        {
            ObjectQuery ojq = new ObjectQuery("SELECT Tolerance, Status, StatusInfo FROM Win32_TemperatureProbe");

            ManagementObjectSearcher search = new ManagementObjectSearcher(ojq);
            ManagementObjectCollection moc = search.Get();

            int nTolerance = 0;

            foreach (ManagementObject wmi in moc)
            {
                nTolerance = (int)wmi["Tolerance"];
                break;
            }

            return nTolerance;
        }

        // Win32_TemperatureProbe Query
        public static string GetTemperature(ref int nTolerance, ref int nStatusInfo)
        {
            ObjectQuery ojq = new ObjectQuery("SELECT Tolerance, Status, StatusInfo FROM Win32_TemperatureProbe");

            ManagementObjectSearcher search = new ManagementObjectSearcher(ojq);
            ManagementObjectCollection moc = search.Get();

            string strStatus = "";

            foreach (ManagementObject wmi in moc)
            {
                nTolerance = (int)wmi["Tolerance"];
                strStatus = (string)wmi["Status"];
                nStatusInfo = (int)wmi["StatusInfo"];
                break;
            }

            return strStatus;
        }

        #region IDisposable 멤버

        //###작성요령
        //클래스 내에서 관리되지 않는 자원을 사용하면 Dispose~ 를 선언해야 됨.
        //managed 상태에선 GC에 의해 자원이 정리되나 unmanaged 상태일 경우 코드에 의해 자원을 정리해주 있어야 한다.
        //ie..OS에서 자원을 가져오는 static 메서드,API 메서드를 통한 자원정리에 사용함
        //인터페이스를 상속받음으로서 멤버 구현할 수 있음
        //외부적으로 커밋 할 수 있는 Dispose() 생성, 
        //Dispose(bool)를 통하여 커밋되기 전의 자원에 대한 정리,
        //내부적으로 커밋 할 수 있는 Finalize() 생성
        //소멸자를 통하여 Finalize() 가 호출되지만 비 확정적(non-deterministic) 이므로
        //내부에서 Dispose() 메서드를 호출하여 자원을 바로 해제한다.
        #region Dispose & Finalization 구현
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] Boolean disposing)
        {
        }

        /// <summary>
        /// CDiagnostics 클래스의 모든 관리되지 않는 사용되는 자원을 선언한 곳에서 명시적으로 해제할 수 있도록 합니다. 
        /// Dispose() 해제가 가능함(사용편의성을 위하여 명시적으로 자원을 해제해 줄 수 있도록 구현)
        /// </summary>
        public void Dispose()
        {
            // 이 코드를 변경하지 마십시오. Dispose(bool disposing) 메서드 안에 정리 코드를 입력하십시오.
            Dispose(true);
            GC.SuppressFinalize(this);
        }		
        #endregion

        #endregion
    }
    #endregion

}
