// Stand-in for the Windows Time service (w32time) as DllNTPServerMan drives it through
// ServiceController, which Mono does not implement (its Status throws NotImplementedException).
// It holds only the members the NTP server manager calls. It keeps the service's state in
// memory and changes nothing on this machine: Start and Continue make it Running, Stop makes
// it Stopped. It starts Stopped, as a service that is not running. As with ServiceController,
// every instance for the same service name sees the one service's state.
using System.Collections.Generic;
using System.ServiceProcess;

namespace Stubs.W32Time
{
    public class W32TimeService
    {
        private static readonly Dictionary<string, ServiceControllerStatus> s_status = new Dictionary<string, ServiceControllerStatus>();

        private readonly string m_strName;

        public W32TimeService(string name)
        {
            m_strName = name;
        }

        public ServiceControllerStatus Status
        {
            get { lock (s_status) { ServiceControllerStatus status; return s_status.TryGetValue(m_strName, out status) ? status : ServiceControllerStatus.Stopped; } }
        }

        private ServiceControllerStatus m_status
        {
            set { lock (s_status) { s_status[m_strName] = value; } }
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
