/*
 * Runs the process as a Windows service that hosts one WatchDogService instance.
 */
using System.ServiceProcess;

namespace WatchDogService
{
    static class Program
    {
        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new WatchDogService() 
			};
            // Blocks until the service control manager stops the service.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
