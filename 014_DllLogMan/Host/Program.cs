using System.ServiceProcess;

namespace NiwLogManager
{
    /// <summary>
    /// Service program of the log manager (014 DllLogManager), run by mono-service as the service
    /// "NET-iware LogManager" (process NiwLogManager.exe).
    /// </summary>
    static class Program
    {
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] { new LogManagerService() };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
