namespace WEB_CLIENT_CC_WEB.ActiveX
{
    public partial class index
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    }
}
