using System.Collections.Generic;
using System.Net.NetworkInformation;
using System; 

namespace DataMan
{
    /// <summary>
    /// PortCheck contains methods to check if a multicast port is in use already (non-SDK / external applications)
    /// </summary>
    public static class PortCheck
    {
        /// <summary>
        /// Checks if the current port is in use by any current UDP connections.
        /// </summary>
        /// <param name="port"></param>
        /// <returns>True if the port is in use by another application</returns>
        public static bool CheckUdp(int port)
        {
            // This sees only active UDP listeners on the local machine, so a port bound after this
            // call is not detected.
            return GetUdpPort().Contains(port);
        }

        /// <summary>
        /// Gets list of all ports being used in TCP connections.
        /// </summary>
        /// <returns>Returns a list of ports in use.</returns>
        public static List<int> GetTcpPort()
        {
            //	Get list of ports in use:
            List<int> ports = new List<int>();

            // Only listening TCP endpoints are gathered, not established connections. A port can
            // appear more than once, for example once for IPv4 and once for IPv6.
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            System.Net.IPEndPoint[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpListeners();
            foreach (System.Net.IPEndPoint tcpConnInfo in tcpConnInfoArray)
            {
                ports.Add(tcpConnInfo.Port);
            }

            return ports;
        }

        /// <summary>
        /// Gets list of all ports being used in UDP connections.
        /// </summary>
        /// <returns>Returns a list of ports in use.</returns>
        public static List<int> GetUdpPort()
        {
            // Get list of ports in use:
            List<int> ports = new List<int>();

            // Each call takes a fresh snapshot of the listener table, so the list can be stale as
            // soon as it is returned. Duplicate ports are possible.
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            System.Net.IPEndPoint[] udpConnInfoArray = ipGlobalProperties.GetActiveUdpListeners();
            foreach (System.Net.IPEndPoint udpConnInfo in udpConnInfoArray)
            {
                ports.Add(udpConnInfo.Port);
            }

            return ports;
        }

    }
}
