// Stand-in for the Windows Time service (w32time) as DllNTPServerMan drives it through
// ServiceController, which Mono does not implement (its Status throws NotImplementedException).
// It holds only the members the NTP server manager calls. It keeps the service's state in
// memory and changes nothing on this machine: Start and Continue make it Running, Stop makes
// it Stopped. It starts Stopped, as a service that is not running.
using System.ServiceProcess;

namespace Stubs.W32Time
{
    public class W32TimeService
    {
        private ServiceControllerStatus m_status = ServiceControllerStatus.Stopped;

        private readonly string m_strName;

        public W32TimeService(string name)
        {
            m_strName = name;
        }

        public ServiceControllerStatus Status
        {
            get { return m_status; }
        }

        public void Start()
        {
            m_status = ServiceControllerStatus.Running;
        }

        public void Continue()
        {
            m_status = ServiceControllerStatus.Running;
        }

        public void Stop()
        {
            m_status = ServiceControllerStatus.Stopped;
        }

        public void Refresh()
        {
        }

        public void Close()
        {
        }
    }
}
