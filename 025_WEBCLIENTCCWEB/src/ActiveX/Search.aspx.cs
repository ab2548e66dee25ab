using System;
using System.Net;
using System.Net.Sockets;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Runtime.InteropServices;   //DllImport
using System.Security.Cryptography;
using Microsoft.Win32;

namespace WEB_CLIENT_CC_WEB.ActiveX
{
    /// <summary>
    /// Search Index Page
    /// </summary>    
    public partial class Search : System.Web.UI.Page
    {
        public string InitParams;
        /// <summary>
        /// 해당 클라이언트의 포트 정보는 레지스트리에서 참조한다.
        /// </summary>
        public string PORT = string.Empty;
        /// <summary>
        /// 해당 클라이언트의 아이디 정보는 클라이언트가 보낸 url의 querystring에서 얻어온다.
        /// </summary>
        public string ID = string.Empty;
        /// <summary>
        /// 해당 클라이언트의 비밀번호 정보는 클라이언트가 보낸 url의 querystring에서 얻어온다.
        /// </summary>
        public string PW = string.Empty;
        /// <summary>
        /// 클라이언트가 쓰려는 기능의 셋팅값을 저장해놓는다.
        /// </summary>
        public string MODE = string.Empty;
        /// <summary>
        /// PC의 아이피 정보는 클라이언트가 보낸 IP정보를 참조한다.
        /// </summary>
        public string IPAddress = string.Empty;
        /// <summary>
        /// 각 서버 PC마다의 다른 모델명을 저장해놓는 곳이 레지스트리이다.
        /// </summary>
        public string MODEL = string.Empty;
        /// <summary>
        /// 라이센스 AF 확인용
        /// </summary>
        public string PERMISSION = string.Empty;

        #region POST_LOAD

        /// <summary>
        /// Search index Page_Load(object, EventArgs)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The past expiry and no-cache headers stop browsers from reusing an earlier copy, so
            // the port, model and session values are read again each time.
            Response.Expires = 0;
            Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
            Response.AddHeader("pragma", "no-cache");
            Response.AddHeader("cache-control", "private");
            Response.CacheControl = "no-cache";

            RegistryKey rkey;
            //Installer용 레지스트리에서 검색 포트값 Setting
            rkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Quavilor\\VSS\\BribeNex ware\\Common", false);      //64bit 적용
            // IniSetting is read only when the registry key does not exist. An existing key with
            // missing values produces empty PORT and MODEL.
            if (rkey != null)
            {
                string masterPort = rkey.GetValue("MasterPort", "").ToString();
                PORT = masterPort;    //읽어 온 Port값으로 Setting
                string model = rkey.GetValue("Model", "").ToString();
                MODEL = model;
            }
            else
            {
                PORT = IniSetting.Read("MasterPort");
                MODEL = IniSetting.Read("Model");
            }

            IPAddress = Request.Url.DnsSafeHost;

            // A host beginning with an ASCII letter is resolved, and the last IPv4 address
            // returned becomes IPAddress. Other hosts are kept unchanged.
            if ((IPAddress[0] >= 65 && IPAddress[0] <= 90) || (IPAddress[0] >= 97 && IPAddress[0] <= 122))
            {
                IPHostEntry hentry = Dns.GetHostEntry(IPAddress);
                foreach (IPAddress addr in hentry.AddressList)
                {
                    if (addr.AddressFamily == AddressFamily.InterNetwork)
                    {
                        IPAddress = addr.ToString();
                    }
                }
            } 

            // The session entries come from WebForm1. Absent entries leave the defaults, except
            // PERMISSION, which falls back to "-1".
            if (Session["ID"] != null)
            {
                ID = (string)Session["ID"];
            }
            if (Session["PW"] != null)
            {
              PW = (string)Session["PW"];
            }
            if (Session["MODE"] != null)
            {
              MODE = (string)Session["MODE"];
            }
            if (Session["PERMISSION"] != null)
            {
              PERMISSION = (string)Session["PERMISSION"];
            }
            else
            {
              PERMISSION = "-1";
            }
        }    //Page_Load

        #endregion
    }
}
