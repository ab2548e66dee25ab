/*
 * Builds the InitParams string the page hands to its client. The steps run in order: disable
 * caching, find the settings INI file, read the port, resolve the host to an IPv4 address, and
 * take credentials and mode from the Base64 "info" query value or from the session. BUILDTIME adds
 * a version-tagged date taken from the assembly's linker time stamp.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Serialization;
using System.Windows;
using System.Reflection;
using System.Security.Cryptography;

namespace WEB_CLIENT_CC_WEB
{
  public partial class Default : System.Web.UI.Page
  {
    #region DLL import
    /// <summary>
    /// Reads one value from an INI file section into a caller-sized buffer, returning the supplied
    /// default when the key is absent.
    /// </summary>
    [DllImport("kernel32")]
    private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
    #endregion

    /// <summary>
    /// A comma-separated key=value list assembled at the end of Page_Load.
    /// </summary>
    public string InitParams;
    public string PORT = string.Empty;
    public string ID = string.Empty;
    public string PW = string.Empty;
    public string MODE = string.Empty;
    public string IPAddress = string.Empty;
    public string PERMISSION = string.Empty;

    public string BUILDTIME
    {
      get
      {
        DateTime bt = RetrieveLinkerTimestamp();
        // Produces the fixed "_v1.36_" prefix followed by the zero-padded yyyyMMdd link date.
        return string.Format("_v1.36_{0:D4}{1:D2}{2:D2}", bt.Year, bt.Month, bt.Day);
      }
    }

    /// <summary>
    /// Page_Load
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
      Response.Expires = 0;
      Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
      Response.AddHeader("pragma", "no-cache");
      Response.AddHeader("cache-control", "private");
      Response.CacheControl = "no-cache";

      // Get INI File Path
      string registryPath = string.Empty;

      // The first process whose name matches any of the three names decides the INI path; later
      // matches are ignored.
      foreach (Process proc in Process.GetProcesses())
      {
        try { proc.ProcessName.ToString(); } catch (InvalidOperationException) { continue; }   // exited since the list was taken (Mono reads names late)
        if (proc.ProcessName == "NiwMasterService")
        {
          // String.Replace is case-sensitive, so both capitalizations of the service folder are
          // tried. If neither matches, registryPath keeps the executable's own path.
          registryPath = proc.MainModule.FileName.Replace(@"Bin\Service\NiwMasterService.exe", @"Config\NiwInfo.ini");
          registryPath = registryPath.Replace(@"bin\service\NiwMasterService.exe", @"Config\NiwInfo.ini");
          break;
        }
        if (proc.ProcessName == "NiwMasterServiceApp")
        {
          registryPath = proc.MainModule.FileName.Replace(@"Bin\Service\NiwMasterServiceApp.exe", @"Config\NiwInfo.ini");
          registryPath = registryPath.Replace(@"bin\service\NiwMasterServiceApp.exe", @"Config\NiwInfo.ini");
          break;
        }
        if (proc.ProcessName == "NiwMasterServiceApp.vshost")
        {
          registryPath = proc.MainModule.FileName.Replace(@"Bin\Service\NiwMasterServiceApp.vshost.exe", @"Config\NiwInfo.ini");
          registryPath = registryPath.Replace(@"bin\service\NiwMasterServiceApp.vshost.exe", @"Config\NiwInfo.ini");
          break;
        }
      }

      // When no matching process is found, the path falls back to IniSetting.Path.
      if (registryPath == "")
      {
        registryPath = IniSetting.Path;
      }

      if (true)
      {
        //Installer용 레지스트리에서 검색 포트값 Setting
        StringBuilder port = new StringBuilder(2000);
        // A missing key yields the empty default, which later selects port 4505.
        GetPrivateProfileString("Common", "MasterPort", "", port, 2000, registryPath);
        string masterPort = port.ToString();
        // The Length > 1 guards keep Substring from throwing on short values. For "' 4505 '", the
        // first step drops the leading quote, giving " 4505 '". The second step drops the trailing
        // quote, giving " 4505 ", with the spaces kept.
        if (masterPort.Length > 1 && masterPort.Substring(0, 2) == "' ")
        {
          masterPort = masterPort.Substring(1, masterPort.Length - 1);
        }
        if (masterPort.Length > 1 && masterPort.Substring(masterPort.Length - 2, 2) == " '")
        {
          masterPort = masterPort.Substring(0, masterPort.Length - 1);
        }
        if (masterPort != "")
        {
          PORT = masterPort;    //읽어 온 Port값으로 Setting
        }
        else
        {
          PORT = "4505";        // Default Setting
        }

        IPAddress = Request.Url.DnsSafeHost;

        // Only a host starting with an ASCII letter (65–90 or 97–122) is treated as a name and
        // resolved. Numeric hosts are used as they are.
        if ((IPAddress[0] >= 65 && IPAddress[0] <= 90) || (IPAddress[0] >= 97 && IPAddress[0] <= 122))
        {
          IPHostEntry hentry = Dns.GetHostEntry(IPAddress);
          foreach (IPAddress addr in hentry.AddressList)
          {
            // Each IPv4 entry overwrites the previous one, so the last IPv4 address in the list
            // wins; with none, the host name stays.
            if (addr.AddressFamily == AddressFamily.InterNetwork)
            {
              IPAddress = addr.ToString();
            }
          }
        }

        //Base64 Decoding query 파싱하기위해
        string info = Request.QueryString["info"];
        if (info != null)
        {
          // Invalid Base64 throws FormatException here. The decoded UTF-8 text is split on ';'
          // into key=value parts.
          byte[] decbuff = Convert.FromBase64String(info);
          string res = Encoding.UTF8.GetString(decbuff);
          string[] retSpilt = res.Split(';');
          foreach (string str in retSpilt)
          {
            // The checks run in this order and use Contains, so any part holding "id=" is taken as
            // the ID. For "id=abc;pwd=x;mode=Live", this gives ID "abc", PW "x" and MODE "1". Only
            // the mode test ignores case.
            if (str.Contains("id="))
            {
              ID = str.Replace("id=", "");
            }
            else if (str.Contains("pwd="))
            {
              PW = str.Replace("pwd=", "");
            }
            else if (str.ToLower().Contains("mode=live"))
            {
              MODE = "1";
            }
            else if (str.ToLower().Contains("mode=search"))
            {
              MODE = "2";
            }
            else if (str.ToLower().Contains("mode=setup"))
            {
              MODE = "3";
            }
          }
        }
        else
        {
          // Session values are used only when "info" is absent, so on the "info" path PERMISSION
          // stays empty and is not appended.
          if (Session["ID"] != null)
            ID = (string)Session["ID"];
          if (Session["PW"] != null)
            PW = (string)Session["PW"];
          if (Session["MODE"] != null)
            MODE = (string)Session["MODE"];
          if (Session["PERMISSION"] != null)
            PERMISSION = (string)Session["PERMISSION"];
        }

        if (ID != string.Empty)
        {
          // With an ID, for example: "port=4505,id=abc,pw=x,ipaddress=..."; without one, only port
          // and ipaddress are written.
          InitParams = string.Format("port={0},id={1},pw={2},ipaddress={3}", PORT, ID, PW, IPAddress);
        }
        else
        {
          InitParams = string.Format("port={0},ipaddress={1}", PORT, IPAddress);
        }
        // Mode and permission are appended only when non-empty, so clients must accept their
        // absence.
        if (MODE != string.Empty)
        {
          InitParams += string.Format(",mode={0}", MODE);
        }
        if (PERMISSION != string.Empty)
        {
          InitParams += string.Format(",permission={0}", PERMISSION);
        }
      }
    }    //Page_Load

    /// <summary>
    /// 빌드정보를 얻습니다.
    /// </summary>
    /// <returns></returns>
    public static DateTime RetrieveLinkerTimestamp()
    {
      // Locates the assembly that called this method; BUILDTIME therefore reads the file
      // containing this page.
      string filePath = System.Reflection.Assembly.GetCallingAssembly().Location;

      const int c_PeHeaderOffset = 60;
      const int c_LinkerTimestampOffset = 8;

      byte[] b = new byte[2048];
      System.IO.Stream s = null;

      try
      {
        s = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        s.Read(b, 0, 2048);
      }
      finally
      {
        if (s != null)
        {
          s.Close();
        }
      }

      // Follows the PE-header offset stored at byte 60, then reads the time stamp 8 bytes past it.
      // The header must fall within the 2048 bytes read.
      int i = BitConverter.ToInt32(b, c_PeHeaderOffset);
      int secondsSince1970 = BitConverter.ToInt32(b, i + c_LinkerTimestampOffset);
      DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
      dt = dt.AddSeconds(secondsSince1970);
      dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);
      return dt;
    }
  }
}
