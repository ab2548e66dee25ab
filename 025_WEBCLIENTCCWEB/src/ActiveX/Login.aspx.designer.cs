namespace WEB_CLIENT_CC_WEB.ActiveX
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
