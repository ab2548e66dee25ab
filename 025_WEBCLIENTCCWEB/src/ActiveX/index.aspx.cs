/*
 * Serves the index page and does no server-side work beyond telling the browser and proxies not to
 * cache the response.
 */
using System;
using System.Net.Sockets;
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
    /// index Page
    /// </summary>    
    public partial class index : System.Web.UI.Page
    {
        #region POST_LOAD

        /// <summary>
        /// index Page_Load(obejct, EventArgs)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
          Response.Expires = 0;
          // Setting the expiry one second in the past, together with the no-cache headers, makes
          // each visit fetch a fresh copy.
          Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
          Response.AddHeader("pragma", "no-cache");
          Response.AddHeader("cache-control", "private");
          Response.CacheControl = "no-cache";
    }    //Page_Load

        #endregion
    }
}
