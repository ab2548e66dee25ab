using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace WEB_CLIENT_CC_UI
{
    public partial class App : Application
    {

        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Lets page script reach this object's scriptable members under the name
            // "WEB_CLIENT_CC_UI".
            HtmlPage.RegisterScriptableObject("WEB_CLIENT_CC_UI", this);
            this.RootVisual = new WEB_CLIENT_CC_UI.WEC_CC_UI_PAGE();
        }

        private void Application_Exit(object sender, EventArgs e)
        {
            // A new page is set as the root here, so CloseAppCount runs on that new instance, not
            // on the page shown during the session.
            this.RootVisual = new WEB_CLIENT_CC_UI.WEC_CC_UI_PAGE();
            ((WEC_CC_UI_PAGE)this.RootVisual).CloseAppCount();
        }
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // If the app is running outside of the debugger then report the exception using
            // the browser's exception mechanism. On IE this will display it a yellow alert 
            // icon in the status bar and Firefox will display a script error.
            if (!Debugger.IsAttached)
            {

                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                // For production applications this error handling should be replaced with something that will 
                // report the error to the website and stop the application.
                e.Handled = true;
                // Deferred so the script error is thrown outside the exception handler.
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            // Any failure while reporting to the page is swallowed, so reporting can never throw
            // again.
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Double quotes and CRLF would break the JavaScript string literal built below, so
                // they are replaced before Eval.
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");

                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
