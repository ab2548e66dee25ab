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
            float MasterValue = MasterPC.NextValue();
            float StorageValue = StoragePC.NextValue();

            return (int)(MasterValue + StorageValue);
        }
        #endregion Methods
    }
}
