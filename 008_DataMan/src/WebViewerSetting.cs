/*
 * Controls the web server's Windows service and its listening port. Start and stop run a hidden
 * cmd process with NET start or NET stop. The port is read from or rewritten in a conf file
 * located under the ApachePath INI setting. Service state is queried through ServiceController.
 */
using System;
using System.ServiceProcess;
using System.Management;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.IO;
using DataMan;
using NiwLib.NiwInfo;

namespace DataMan
{
    public static class WebViewerSetting
    {
        static string WebServiceName = "BribeNex_ware_webserver";

        public static void StopService()
        {
            Process p = new Process();
            p.StartInfo.FileName = "cmd";
            p.StartInfo.Arguments = "/c NET stop " + WebServiceName;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // Returns as soon as the process starts, without waiting or checking the exit code, so
            // the service may still be stopping afterwards.
            p.Start();
        }

        public static void StartService()
        {
            Process p = new Process();
            p.StartInfo.FileName = "cmd";
            p.StartInfo.Arguments = "/c NET start " + WebServiceName;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.Start();

        }

        public static int GetHTTPPort()
        {
            String apachePath = NiwInfoManager.IniReadValue( NiwInfoManager.CommonSession, "ApachePath" );
            // The conf path is the INI value with a fixed suffix appended; an empty value leaves a
            // relative path.
            apachePath += @"\conf\BribeNex_ware_webserver.conf";

            return GetHTTPPort(apachePath);
        }


        public static bool SetHTTPPort(int port)
        {
            String apachePath = NiwInfoManager.IniReadValue( NiwInfoManager.CommonSession, "ApachePath" );
            apachePath += @"\conf\BribeNex_ware_webserver.conf";

            return SetHTTPPort(apachePath, port);
        }


        public static int GetHTTPPort(String path)
        {

            try
            {
                String text = File.ReadAllText(path);

                // Matches the first Listen directive at the start of a CRLF-terminated line. For
                // example, "\r\nListen 8080" leaves " 8080", which Convert.ToInt32 parses as 8080.
                // With LF-only endings nothing matches, the empty string fails to parse, and -1 is
                // returned.
                Match match = Regex.Match(text, @"\r\nListen \d*");
                String httpPort = match.Value.Replace("\r\nListen", "");

                return Convert.ToInt32(httpPort);
            }
            catch (Exception exception)
            {
                DataMan.Diagnostics.NiwDebug.WriteLine(exception);
            }

            return -1;
        }

        public static bool SetHTTPPort(String path, int port)
        {
            try
            {
                String text = File.ReadAllText(path);
                // Every matching Listen line gets the same port. With no match the file is
                // rewritten unchanged and true is still returned.
                text = Regex.Replace(text, @"\r\nListen \d*", string.Format("\r\nListen {0}", port));

                File.WriteAllText(path, text);

                return true;
            }
            catch (Exception exception)
            {
                DataMan.Diagnostics.NiwDebug.WriteLine(exception);
            }

            return false;
        }

        public static bool IsRunningWin32Service()
        {
            return IsRunningWin32Service(WebServiceName);
        }

        /// <summary>
        /// StartPending counts as running. An unknown service name or a failed query raises an
        /// exception that is swallowed, giving false.
        /// </summary>
        public static bool IsRunningWin32Service(String strServiceName)
        {
            try
            {
                String path = string.Format("Win32_Service.Name='{0}'", strServiceName);
                ManagementPath win32Service = new ManagementPath(path);
                if (win32Service != null)
                {
                    using (ServiceController controller = new ServiceController())
                    {
                        controller.ServiceName = strServiceName;
                        switch (controller.Status)
                        {
                            case ServiceControllerStatus.StartPending:
                            case ServiceControllerStatus.Running:
                                return true;
                        }
                    }
                }
            }
                // Ignore error
            catch
            {
            }
            return false;
        }
    }
}
