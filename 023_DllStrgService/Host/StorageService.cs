using System.ServiceProcess;

namespace NiwStorageService
{
    public class StorageService : ServiceBase
    {
        public StorageService()
        {
            this.ServiceName = "NET-iware Storage";
        }

        protected override void OnStart(string[] args)
        {
            DllStrgService.StorageService.GetInstance().StartService();
        }

        protected override void OnStop()
        {
            // Stopping releases the shared instance; a later OnStart gets one again through
            // GetInstance.
            DllStrgService.StorageService.Release();
        }
    }
}
