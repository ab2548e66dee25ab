/*
 * Registers the watchdog as a Windows service that starts automatically at boot and runs under the
 * LocalSystem account when the assembly is processed by the service installer tools.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceProcess;
using System.Configuration.Install;

namespace WatchDogService
{
    [RunInstaller(true)]
    public class WatchDogInstaller : Installer
    {
        public WatchDogInstaller()
        {
            ServiceProcessInstaller process = new ServiceProcessInstaller();
            ServiceInstaller service =  new ServiceInstaller();
        
            process.Account = ServiceAccount.LocalSystem;
            process.Username = null;
            process.Password = null;

            service.Description = "Watchdog service to manage NET-iware software";
            service.DisplayName = "NET-iware Watchdog Service";
            // Must match the ServiceName in WatchDogService and SystemControl.ServiceName, or the
            // installed service won't match the running one.
            service.ServiceName = "NET-iware Watchdog";
            service.StartType = ServiceStartMode.Automatic;

            this.Installers.AddRange(new Installer[] { service,process});
        }
    }
}
