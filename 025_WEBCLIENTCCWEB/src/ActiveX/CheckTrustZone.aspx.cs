/*
 * Serves its page without server-side work; Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WEB_CLIENT_CC_WEB.ActiveX
{
  public partial class CheckTrustZone : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {

    }
  }
}
