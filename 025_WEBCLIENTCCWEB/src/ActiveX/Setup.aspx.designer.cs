namespace WEB_CLIENT_CC_WEB.ActiveX
{
    public partial class Setup
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
