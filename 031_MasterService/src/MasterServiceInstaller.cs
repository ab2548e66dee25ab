/*
 * Registers the Windows service with .NET's installer framework: the constructor builds a process
 * installer that runs it as LocalSystem and a service installer with manual start, the name from
 * SystemControl.m_strServiceName, a display name and a description, then adds both to Installers
 * so they are applied together.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;

namespace MasterService
{
    /// <summary>
    /// RunInstaller(true) lets InstallUtil find and run this installer.
    /// </summary>
    [RunInstaller(true)]
    public class MasterServiceInstaller : Installer
    {
        public MasterServiceInstaller()
        {
            ServiceProcessInstaller logonserviceProcessInstaller = new ServiceProcessInstaller();
            ServiceInstaller logonserviceInstaller = new ServiceInstaller();

            // Service will run under system account
            logonserviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            // Username and Password only apply to the User account type, so they stay null for
            // LocalSystem.
            logonserviceProcessInstaller.Password = null;
            logonserviceProcessInstaller.Username = null;

            // Service will have Start Type of Manual
            logonserviceInstaller.StartType = ServiceStartMode.Manual;

            logonserviceInstaller.ServiceName = SystemControl.m_strServiceName; ;
            logonserviceInstaller.DisplayName = "NET-iware Master Service";
            logonserviceInstaller.Description = "Master service of NET-iware software";
            Installers.AddRange(new Installer[] { 
                logonserviceInstaller, logonserviceProcessInstaller });
        }
        private void OnAfterInstall(object sender, InstallEventArgs e)
        { }
    }
}
