/*
 * Controls a Windows web server service and the HTTP port in its configuration file. StopService
 * and StartService start a hidden cmd running NET stop or NET start for the service in
 * WebServiceName and return without waiting. A caller that needs the new state can poll
 * IsRunningWin32Service. The port helpers find the configuration file under the ApachePath value
 * read from the INI file, then read or rewrite its Listen line with a regular expression.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.ServiceProcess;
using System.Management;

using System.IO;
using System.Text.RegularExpressions;
using CommonLib.Control;
using NiwLib.NiwInfo;

namespace CommonUtil
{
    public static class WebViewerSetting
    {
         public static void StopService()
        {
            Process p = new Process()
            {
                StartInfo = { FileName = "cmd", Arguments = "/c NET stop " + WebServiceName, WindowStyle = ProcessWindowStyle.Hidden }
            };
            p.Start();
        }

        public static void StartService()
        {
            Process p = new Process()
            {
                StartInfo = { FileName = "cmd", Arguments = "/c NET start " + WebServiceName, WindowStyle = ProcessWindowStyle.Hidden }
            };
            p.Start();
        }

        public static int GetHTTPPort()
         {
             string path = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "ApachePath");
             path = path + @"\conf\BribeNex_ware_webserver.conf";
             
             return GetHTTPPort(path);
         }

        public static bool SetHTTPPort(int port)
         {
             string path = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "ApachePath");
             path = path + @"\conf\BribeNex_ware_webserver.conf";

             return SetHTTPPort(path, port);
         }

        /// <summary>
        /// Matches "Listen" only right after a CRLF, so a Listen on the first line or in a file
        /// with LF-only endings is missed. With no match the value is empty, Convert.ToInt32 throws
        /// and -1 is returned. For "\r\nListen 8080" the replace leaves " 8080", which converts to
        /// 8080.
        /// </summary>
        public static int GetHTTPPort(string path)
        {
            try
            {
                //Read the file into a string
                string streamStr = File.ReadAllText(path);

                //MatchSearch 
                Match matchStr = Regex.Match(streamStr, @"\r\nListen \d*");

                string mStr = matchStr.Value.Replace("\r\nListen", "");

                return Convert.ToInt32(mStr);
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, null, e.ToString() + "[HTTP]");
            }

            return -1;
        }

        /// <summary>
        /// Regex.Replace rewrites every matching Listen line, not only the first; with no match the
        /// file is written back unchanged and true is still returned.
        /// </summary>
        public static bool SetHTTPPort(string path , int  port)
        {
            try
            {
                //Read the file into a string
                string streamStr = File.ReadAllText(path);

                streamStr = Regex.Replace(streamStr, @"\r\nListen \d*", string.Format("\r\nListen {0}", port));

                //Write file into System 
                File.WriteAllText(path, streamStr);

                return true;
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, null, e.ToString() + "[HTTP]");
            }

            return false;
        }

        public static bool IsRunningWin32Service()
        {
             return IsRunningWin32Service(WebServiceName);
        }

        /// <summary>
        /// Names are compared exactly and case-sensitively. StartPending counts as running, and a
        /// missing service or any other status returns false.
        /// </summary>
        public static bool IsRunningWin32Service(string strServiceName)
        {
            var serviceList = ServiceController.GetServices().Where(obj => obj.ServiceName == strServiceName);

            if (serviceList.Count() > 0)
            {
                switch (serviceList.First<ServiceController>().Status)
                {
                    case ServiceControllerStatus.StartPending:
                    case ServiceControllerStatus.Running:
                        {
                            return true;
                        }
                    case ServiceControllerStatus.Stopped:
                    case ServiceControllerStatus.Paused:
                    default:
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Passed unquoted to cmd, so it must not contain spaces.
        /// </summary>
        static string WebServiceName = "BribeNex_ware_webserver";
    }
}
