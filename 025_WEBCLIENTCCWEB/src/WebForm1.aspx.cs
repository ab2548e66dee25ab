using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WEB_CLIENT_CC_WEB
{
  public partial class WebForm1 : System.Web.UI.Page
  {
    /// <summary>
    /// Stores any supplied ID, PW, MODE and PERMISSION in session for the other pages. A request
    /// with no query string at all clears all four. Response.End sends nothing further.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
      Response.Expires = 0;
      if (Request.QueryString["ID"] != null)
      {
        Session["ID"] = Request.QueryString["ID"];
      }
      if (Request.QueryString["PW"] != null)
      {
        Session["PW"] = Request.QueryString["PW"];
      }
      if (Request.QueryString["MODE"] != null)
      {
        Session["MODE"] = Request.QueryString["MODE"];
      }
      if (Request.QueryString["PERMISSION"] != null)
      {
        Session["PERMISSION"] = Request.QueryString["PERMISSION"];
      }
      if (Request.QueryString.Count == 0)
      {
        Session["ID"] = null;
        Session["PW"] = null;
        Session["MODE"] = null;
        Session["PERMISSION"] = null;
      }
      Response.End();
    }
  }
}
