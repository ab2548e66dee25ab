using System;
using System.Net;
using System.Net.Sockets;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Win32;

namespace WEB_CLIENT_CC_WEB.ActiveX
{
    /// <summary>
    /// Login : 이게 진입부 파일이다 
    /// </summary>    
    public partial class Login : System.Web.UI.Page
    {

        /// <summary>
        /// 해당 클라이언트의 포트 정보는 레지스트리에서 참조한다.
        /// </summary>
        public string PORT = string.Empty;
        /// <summary>
        /// PC의 아이피 정보는 클라이언트가 보낸 IP정보를 참조한다.
        /// </summary>
        public string IPAddress = string.Empty;

        #region POST_LOAD

        /// <summary>
        /// Login index Page_Load(obejct, EventArgs)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            RegistryKey rkey;
            string masterPort;
            //Installer용 레지스트리에서 검색 포트값 Setting
            rkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Quavilor\\VSS\\BribeNex ware\\Common", false);      //64bit 적용
            // The registry wins over IniSetting. An existing key without MasterPort yields an
            // empty PORT instead of falling back to the INI value.
            if (rkey != null)
            {
                masterPort = rkey.GetValue("MasterPort", "").ToString();
                PORT = masterPort;    //읽어 온 Port값으로 Setting 32
            }
            else
            {
                PORT = IniSetting.Read("MasterPort");
            }

            IPAddress = Request.Url.DnsSafeHost;

            // Only hosts starting with A-Z or a-z go through DNS. If several IPv4 addresses come
            // back, the last one overwrites the earlier ones.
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
        }    //Page_Load

        #endregion
    }
}
