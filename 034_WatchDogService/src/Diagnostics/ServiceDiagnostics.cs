/*
 * Reports one combined load figure for the master and storage service processes. Two static
 * counters read the privileged processor time of each process.
 */
using System;
using System.Diagnostics;

namespace WatchDogService.Diagnostics
{
    public static class ServiceDiagnostics
    {
        static string MasterProcessName = "NiwMasterService";
        static string StorageProcessName = "NiwStorageService";

        #region Methods..

        //PerformanceCounter creation
        private static PerformanceCounter MasterPC = new PerformanceCounter("Process", "% Privileged Time", MasterProcessName);
        private static PerformanceCounter StoragePC = new PerformanceCounter("Process", "% Privileged Time", StorageProcessName);
        public static int SumRunningService()
        {
            float MasterValue = ReadValue(MasterPC);
            float StorageValue = ReadValue(StoragePC);

            // The two readings are added and truncated to int. A process whose counter cannot be
            // read contributes 0.
            return (int)(MasterValue + StorageValue);
        }

        private static float ReadValue(PerformanceCounter pc)
        {
            try
            {
                return pc.NextValue();
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException, such as when no running process has the counter's
                // instance name, is turned into 0 instead of failing the caller.
                return 0;
            }
        }
        #endregion Methods
    }
}
