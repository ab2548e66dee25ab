using System.ServiceProcess;

namespace NiwStorageService
{
    /// <summary>
    /// Service program of the storage (recording) server, the Windows service "NET-iware Storage"
    /// (process NiwStorageService.exe) that the watchdog starts; run here by mono-service.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] { new StorageService() };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
