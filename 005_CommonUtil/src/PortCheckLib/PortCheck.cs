/*
 * Checks local port usage against a fresh snapshot taken through IPGlobalProperties on each call.
 * GetTcpPort gathers the local ports of active TCP connections plus TCP listeners, and GetUdpPort
 * gathers UDP listeners. The lists can hold duplicates, which does not affect the Contains tests
 * in CheckTcp, CheckUdp and CheckServicePort. ShowPortCheck logs the raw entries. A port reported
 * free can still be taken by another process right after the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using CommonLib;
using CommonLib.Control;

namespace PortCheckLib
{
    public static class PortCheck
    { 
        public static bool CheckTcp(int port)
        {
            // Also true when the port is only the local end of an outgoing connection, not just a
            // listener.
            List<int> usedPortList = GetTcpPort();

            return usedPortList.Contains(port);
        }

        public static bool CheckUdp(int port)
        {
            List<int> usedPortList = GetUdpPort();

            return usedPortList.Contains(port);
        }

        /// <summary>
        /// True when none of the servers' TCP ports (master control, storage control, media,
        /// remote, reserved) is taken, so the services can open them; each taken one is logged.
        /// </summary>
        public static bool CheckServicePort()
        {
            // These are the DEF_NETWORK defaults, not the ports stored in the database, and only
            // TCP is checked.
            int[] ports = { DEF_NETWORK.DEFAULT_CONTROL_MASTER_PORT, DEF_NETWORK.DEFAULT_CONTROL_STORAGE_PORT,
                            DEF_NETWORK.DEFAULT_MEDIA_STORAGE_PORT, DEF_NETWORK.DEFAULT_REMOTE_STORAGE_PORT,
                            DEF_NETWORK.DEFAULT_RESERVED_PORT };
            List<int> usedPortList = GetTcpPort();
            bool bFree = true;
            // The loop does not stop at the first hit, so every taken port is logged.
            foreach (int port in ports)
            {
                if (usedPortList.Contains(port))
                {
                    NVRUtil.OutputDebugString(1, null, "Port in use : " + port.ToString());
                    bFree = false;
                }
            }
            return bFree;
        }

        public static List<int> GetTcpPort()
        {
            List<int> usedPortList = new List<int>();

            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();

            TcpConnectionInformation[] tcpConnInfoArray = properties.GetActiveTcpConnections();

            IPEndPoint[] tcpActiveArray = properties.GetActiveTcpListeners();

            foreach (TcpConnectionInformation tcpInfo in tcpConnInfoArray)
            {
                // A port shared by several connections is added once per connection.
                usedPortList.Add(tcpInfo.LocalEndPoint.Port);
            }

            foreach (IPEndPoint end in tcpActiveArray)
            {
                usedPortList.Add(end.Port);
            }
            
            return usedPortList;
        }

        public static List<int> GetUdpPort()
        {
            List<int> usedPortList = new List<int>();

            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();

            IPEndPoint[] udpActiveArray = properties.GetActiveUdpListeners();

            foreach (IPEndPoint end in udpActiveArray)
            {
                usedPortList.Add(end.Port);
            }

            return usedPortList;
        }

        /// <summary>
        /// Logs a count and then "address : port" lines for TCP connections, TCP listeners and UDP
        /// listeners, in that order, from its own snapshot.
        /// </summary>
        public static void ShowPortCheck()
        {
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();

            TcpConnectionInformation[] tcpConnInfoArray = properties.GetActiveTcpConnections();

            IPEndPoint[] tcpActiveArray = properties.GetActiveTcpListeners();

            IPEndPoint[] udpActiveArray = properties.GetActiveUdpListeners();

            NVRUtil.OutputDebugString(1, null, "tcpConnInfoArray " + tcpConnInfoArray.Length.ToString());

            foreach (TcpConnectionInformation tcpInfo in tcpConnInfoArray)
            {
                string str = string.Format("{0} : {1}", tcpInfo.LocalEndPoint.Address, tcpInfo.LocalEndPoint.Port.ToString());
                NVRUtil.OutputDebugString(1, null, str);
            }

            NVRUtil.OutputDebugString(1, null, "tcpActiveArray " + tcpActiveArray.Length.ToString());

            foreach (IPEndPoint end in tcpActiveArray)
            {
                string str = string.Format("{0} : {1}", end.Address, end.Port.ToString());
                NVRUtil.OutputDebugString(1, null, str);
            }

            NVRUtil.OutputDebugString(1, null, "udpActiveArray " + udpActiveArray.Length.ToString());

            foreach (IPEndPoint end in udpActiveArray)
            {
                string str = string.Format("{0} : {1}", end.Address, end.Port.ToString());
                NVRUtil.OutputDebugString(1, null, str);
            }
        }
    }
}
