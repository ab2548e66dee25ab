/*
 * Starts the Silverlight viewer and routes it either straight into a server connection or to the
 * login page, depending on the host's init parameters. On startup a MainPage becomes the root
 * visual and is exposed to page script, and the init parameters supply the address, port,
 * credentials and start mode. Per-app isolated settings are then copied once into the per-site
 * store. Unhandled exceptions are marked handled when no debugger is attached and re-raised as a
 * JavaScript error in the hosting page.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Viewer_SL
{
	public partial class App : Application
	{
		public App() {
			// Handlers are attached before InitializeComponent so that startup and errors raised
			// while loading are both caught.
			this.Startup += this.Application_Startup;
			UnhandledException += new EventHandler<ApplicationUnhandledExceptionEventArgs>(Application_UnhandledException);

			InitializeComponent();
		}

		private void Application_Startup(object sender, StartupEventArgs e) {
			Application.Current.Host.Content.FullScreenOptions = FullScreenOptions.StaysFullScreenWhenUnfocused;

			RootVisual = new MainPage();
			// Page script reaches the MainPage through this registered name.
			System.Windows.Browser.HtmlPage.RegisterScriptableObject("WEB_CLIENT_CC_UI", RootVisual);
			
			// An "id" init parameter means auto-connect; without it the Login page is shown
			// instead.
			if (Application.Current.Host.InitParams.ContainsKey("id")) {
				string SETUP_USER_ID = "";
				string SETUP_USER_PWD = "";
				string SETUP_IPADDR;
				
				if (Application.Current.Host.InitParams.ContainsKey("ipaddress")) {
					SETUP_IPADDR = Application.Current.Host.InitParams["ipaddress"];
				} else {
					SETUP_IPADDR = "127.0.0.1";
				}
				
				// Unlike ipaddress, port has no default, so this lookup needs a "port" key.
				int SETUP_PORT = Convert.ToInt32(Application.Current.Host.InitParams["port"]);

				//InitParam을 이런형태로 읽어와야 에러가 안남...읽어온 결과는 동일함
				string temp = System.Windows.Browser.HtmlPage.Plugin.GetProperty("InitParams").ToString();
				// Each comma-separated entry is matched by substring, so "id=abc" gives "abc"; if
				// several entries match, the last one wins.
				string[] Attr = temp.Split(',');
				
				foreach (string attrD in Attr)
				{
					if (attrD.Contains("id="))
					{
						SETUP_USER_ID = attrD.Replace("id=", "");
					}
					if (attrD.Contains("pw="))
					{
						SETUP_USER_PWD = attrD.Replace("pw=", "");
					}
				}

				if (System.Windows.Browser.HtmlPage.BrowserInformation.UserAgent.IndexOf("MSIE") != -1)//Internet Explorer 에서는 false 다른 브라우저에서는 true
				{
					((MainPage)RootVisual).Connect(SETUP_IPADDR, SETUP_PORT, SETUP_USER_ID, SETUP_USER_PWD, false);
				}
				else
				{
					((MainPage)RootVisual).Connect(SETUP_IPADDR, SETUP_PORT, SETUP_USER_ID, SETUP_USER_PWD, true);
				}

				// Start_Page is set after Connect has already been called.
				if(Application.Current.Host.InitParams.ContainsKey("mode"))
				{
					((MainPage)RootVisual).Start_Page = Convert.ToInt32(Application.Current.Host.InitParams["mode"]);
				}
			} else {				
				((MainPage)RootVisual).frmMain.Navigate(new Uri("/Viewer_SL;component/Login.xaml", UriKind.Relative));
				if(Application.Current.Host.InitParams.ContainsKey("mode"))
				{
					((MainPage)RootVisual).Start_Page = Convert.ToInt32(Application.Current.Host.InitParams["mode"]);
				}
			}

            if (!System.IO.IsolatedStorage.IsolatedStorageFile.IsEnabled)
                return;

            // If this is the first time running, copy any existing per-app settings
            // to the per-site collection.
            if (System.IO.IsolatedStorage.IsolatedStorageSettings.SiteSettings.Count == 0 &&
                System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings.Count > 0)
            {
                // SiteSettings is empty here, so every app key is copied without overwriting
                // anything.
                foreach (var pair in System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings)
                {
                    System.IO.IsolatedStorage.IsolatedStorageSettings.SiteSettings[pair.Key] = pair.Value;
                }

                // Saving persists the copy, so SiteSettings is no longer empty and this block is
                // skipped on later runs.
                System.IO.IsolatedStorage.IsolatedStorageSettings.SiteSettings.Save();
            }
		}

		private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e) {
			// With a debugger attached, the exception is left unhandled so the debugger can break
			// on it.
			if (!Debugger.IsAttached) {
				e.Handled = true;
				Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
			}
		}


		private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e) {
			try {
				string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
				// Double quotes become single quotes and CRLF becomes a literal \n so the text
				// fits inside the JavaScript string literal below.
				errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", "\\n");

				// Any failure while reporting is swallowed, so the error report can never raise a
				// second exception.
				System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight Application " + errorMsg + "\");");
			}
			catch (Exception) {
			}
		}

    }
}
