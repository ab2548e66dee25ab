using System.ServiceProcess;
using DllLogMan;

namespace NiwLogManager
{
    public class LogManagerService : ServiceBase
    {
        private DllLogManager m_LogManager;

        public LogManagerService()
        {
            this.ServiceName = "NET-iware LogManager";
        }

        protected override void OnStart(string[] args)
        {
            m_LogManager = new DllLogManager();
            m_LogManager.StartService();
        }

        protected override void OnStop()
        {
            // m_LogManager is only assigned in OnStart, so OnStop relies on OnStart having run
            // first.
            m_LogManager.StopService();
        }
    }
}
