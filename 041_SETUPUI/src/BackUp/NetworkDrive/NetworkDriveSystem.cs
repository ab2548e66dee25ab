/*
 * Keeps one shared instance, held in a nested class, that moves the network backup settings
 * between MainSystem's Backup_Common and NetworkBackUp objects. Reading copies auto-delete
 * duration, retry count, retry cycle and the auto-delete flag into a new NetworkBackUp. Writing
 * copies those four values back and reports the change to MainSystem.
 */
using System.Windows;
using System.Windows.Controls;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structs;


namespace SETUP_UI.BackUp.NetworkDrive
{
    public class NetworkDriveSystem 
    {
        public static NetworkDriveSystem Instance()
        {
            return Nested.instance; 
        }
        MainSystem main = MainSystem.Instance();
        #region 백업

        public NetworkBackUp GetNetwrokBackup()
        {
            // Each call builds a new NetworkBackUp from the current four values.
            return new NetworkBackUp()
                       {autodel_duration = main.Backup_Common.autodel_duration, retry_count = main.Backup_Common.retry_count, retry_cycle = main.Backup_Common.retry_cycle, use_autodel = main.Backup_Common.use_autodel};
        }

        public void SetNetworkBackUpData(NetworkBackUp networkBackUp)
        {
            var backup = main.Backup_Common;
                 backup.autodel_duration = networkBackUp.autodel_duration;
                 backup.retry_count = networkBackUp.retry_count;
                 backup.retry_cycle = networkBackUp.retry_cycle;
                 backup.use_autodel = networkBackUp.use_autodel;

                 // Runs only after all four fields are assigned, so the reported object holds
                 // every new value.
                 main.Dataman_ChangeObject(backup, Enums.SetupObjectType.BackupNetwrok_type);
        }
        #endregion

        private class Nested
        {
            private Nested()
            {
            }

            internal static readonly NetworkDriveSystem instance = new NetworkDriveSystem();
        }
    }
}
