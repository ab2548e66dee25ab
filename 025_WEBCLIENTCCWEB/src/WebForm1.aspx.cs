/*
 * Stores login fields from the request in session state for later pages, and clears them when the
 * request carries no values; the page sends no content and ends the response once the session is
 * updated.
 */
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
    protected void Page_Load(object sender, EventArgs e)
    {
      // Zero expiry marks the response as already expired, so it is not reused from cache.
      Response.Expires = 0;
      // The clients post the values as a form (the login stays out of the URL); a query string is taken too.
      System.Collections.Specialized.NameValueCollection values = Request.Form.Count > 0 ? Request.Form : Request.QueryString;
      if (values["ID"] != null)
      {
        Session["ID"] = values["ID"];
      }
      if (values["PW"] != null)
      {
        Session["PW"] = values["PW"];
      }
      if (values["MODE"] != null)
      {
        Session["MODE"] = values["MODE"];
      }
      if (values["PERMISSION"] != null)
      {
        Session["PERMISSION"] = values["PERMISSION"];
      }
      // Only an empty request clears the session; a request with just some fields leaves the other
      // fields as they were.
      if (values.Count == 0)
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
