using System.ServiceProcess;
using DllLicenseMan;

namespace MasterService
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    static void Main()
    {
            // The license file path is set before the service starts running.
            USBLicense.initFilepath();
        ServiceBase[] ServicesToRun;
        ServicesToRun = new ServiceBase[] { 
        new MasterService() };
        ServiceBase.Run(ServicesToRun);
    }
  }
}
