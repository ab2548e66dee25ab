namespace WEB_CLIENT_CC_WEB.ActiveX
{
    public partial class Live
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    }
}
