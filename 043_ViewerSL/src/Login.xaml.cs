/*
 * Implements the login page. On Enter or the login button, it resets the stored tile and layout
 * settings, works out the host and port, and asks the registered DataMan to connect with the typed
 * ID and password. It then locks the inputs until a reply arrives. Replies come back through
 * dm_Response: R_DONE reads the login reply and either rejects an account without usable
 * permissions or stores a session, while R_FAIL and R_NOT_CONNECTED show an error dialog.
 * funcLoginEnd unlocks the inputs, and RegisterDataMan must run before any login attempt because
 * funcLoginStart calls through _DataMan.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Navigation;
using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;
using DataMan;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using LangLib_SL;
using Viewer_SL.Session;

namespace Viewer_SL
{
	public partial class Login : Page, IWebviewer_Page
	{
		private int maxChannel;

		/// <summary>
		/// Set by RegisterDataMan and cleared by UnregisterDataMan; funcLoginStart and the
		/// R_NOT_CONNECTED branch both call through it without a null check.
		/// </summary>
		public DataMan.DataMan _DataMan { get; set; }

		public uint UserID { get; set; }

		/// <summary>
		/// Bit mask taken from func_permission in the login reply; the IsEnable properties below
		/// each test individual bits of it.
		/// </summary>
		public int UserPermission { get; set; }

		public VNP_RES_TIMEZONE_INFO TimezoneInfo { get; set; }

		public int MaxChannel
		{
			set
			{
				this.maxChannel = value;
			}
		}

		public bool IsEnableLive
		{
			get
			{
				// For example, a permission value of 17 (1 + 16) makes both IsEnableLive and
				// IsEnableSearch true.
				return (this.UserPermission & 1) != 0;
			}
		}

		public bool IsEnableSearch
		{
			get
			{
				return (this.UserPermission & 16) != 0;
			}
		}

		public bool IsEnableSetup
		{
			get
			{
				// Needs bit 256 plus at least one of the bits 512 through 16384; a value of 256
				// alone gives false, while 1280 (256 + 1024) gives true.
				if ((this.UserPermission & 256) != 0)
				{
					if ((this.UserPermission & 512) != 0 || (this.UserPermission & 1024) != 0 || (this.UserPermission & 2048) != 0 ||
					    (this.UserPermission & 4096) != 0 || (this.UserPermission & 8192) != 0 || (this.UserPermission & 16384) != 0)
					{
						return true;
					}
				}
				return false;
			}
		}

		public Login()
		{
			this.InitializeComponent();
			// Init runs before the GetTransText calls that follow, which fill in the label and
			// button texts.
			MultilingualOperation.Init();
			base.KeyDown += this.Login_KeyDown;
			this.btnLogin.Click += this.BTN_LOGIN_Click;
			this.tbId.Focus();
			this.tbLogin.Text = MultilingualOperation.GetTransText("Login");
			this.tbkId.Text = MultilingualOperation.GetTransText("ID");
			this.tbkPassword.Text = MultilingualOperation.GetTransText("Password");
			this.btnLogin.Content = MultilingualOperation.GetTransText("Login");
			this.TB_PW.KeyDown += this.TB_PW_KeyDown;
			this.TB_PW.PasswordChanged += this.TB_PW_PasswordChanged;
		}

		private void TB_PW_PasswordChanged(object sender, RoutedEventArgs e)
		{
			CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventHandler args = null;
			PasswordBox passwordBox = sender as PasswordBox;
			// Quotes are removed as they are typed; assigning Password raises this handler again,
			// but that second pass finds no quote and does nothing.
			if (passwordBox.Password.Contains("'"))
			{
				passwordBox.Password = passwordBox.Password.Replace("'", "");
				passwordBox.Focus();
				if (args == null)
				{
					// Puts focus back in the password box once the error dialog is closed.
					args = delegate(object sender2, SelectedChildWindowExResultEventArg e2)
						{
							passwordBox.Focus();
						};
				}
				WindowManager.ShowErrWindow(args, new[]
					{
						MultilingualOperation.GetTransText("Can not use the single quotation mark(\').")
					});
			}
		}

		private void TB_PW_KeyDown(object sender, KeyEventArgs e)
		{
			CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventHandler args = null;
			var pb = sender as PasswordBox;
			// Pressing Ctrl in the password box shows an error dialog; the key event itself is not
			// marked handled.
			if (e.Key == Key.Ctrl)
			{
				if (args == null)
				{
					args = delegate(object sender2, SelectedChildWindowExResultEventArg e2)
						{
							pb.Focus();
						};
				}
				WindowManager.ShowErrWindow(args, new[]
					{
						MultilingualOperation.GetTransText("An invalid character or key\u00A0was entered.")
					});
			}
		}

		public void dm_Event(int serverGroupID, uint serverID, DeviceEventArgs e)
		{
		}

		public void dm_Response(int serverGroupID, uint serverID, DeviceEventArgs e)
		{
			CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventHandler args = null;
			CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventHandler args2 = null;
			CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventHandler args3 = null;
			// R_SUCCESS, and any code not tested below, falls through without any action.
			var responseCode = e.ResponseCode;
			if (responseCode != ResponseCode.R_SUCCESS)
			{
				if (responseCode != ResponseCode.R_FAIL)
				{
					if (responseCode == ResponseCode.R_DONE)
					{
						// The first element of the reply's object array holds the login reply; it
						// is read through dynamic, so its field names are resolved at run time.
						VNP_RES_LOGIN loginResponse = (e.Data as object[])[0] as dynamic;
						this.MaxChannel = Convert.ToInt32(loginResponse.max_camera_count);
						this.UserID = Convert.ToUInt32(loginResponse.uid);
						this.UserPermission = Convert.ToInt32(loginResponse.func_permission);
						// The camera count is also copied into the static
						// MessageManager.maxChannel for use outside this page.
						MessageManager.maxChannel = Convert.ToInt32(loginResponse.max_camera_count);
						// An account lacking live, search and setup rights is rejected; the dialog
						// callback clears both fields so the user has to retype them.
						if (!this.IsEnableLive && !this.IsEnableSearch && !this.IsEnableSetup)
						{
							if (args == null)
							{
								args = delegate(object sender2, SelectedChildWindowExResultEventArg e2)
									{
										this.tbId.Text = "";
										this.TB_PW.Password = "";
										this.tbId.Focus();
										this.tbId.SelectAll();
									};
							}
							WindowManager.ShowErrWindow(args, new[]
								{
									"User Authentication failed.",
									"\n",
									"The user account was restricted from access."
								});
							this.funcLoginEnd();
						}
						else
						{
							// On success the inputs stay disabled, because funcLoginEnd is not
							// called here.
							IDictionary<string, string> dictionary = new Dictionary<string, string>();
							dictionary.Add("ID", this.tbId.Text);
							dictionary.Add("PW", this.TB_PW.Password);
							dictionary.Add("PERMISSION", this.UserPermission.ToString());
							// The session holds the ID, the password text and the permission value
							// as a decimal string; the second argument is passed as null.
							SessionManager.SetSession(dictionary, null);
						}
					}
					else if (responseCode == ResponseCode.R_NOT_CONNECTED)
					{
						// Unlocks the inputs, then drops the connection opened under the same
						// group number 2 that funcLoginStart passes to Connect.
						this.funcLoginEnd();
						this._DataMan.Disconnect(2);
						WindowManager.ShowErrWindow(new[]
							{
								"Login has failed.",
								"Cannot connect to BribeNex ware service.",
								"Please check if the BribeNex ware service is running normally."
							});
					}
				}
				else
				{
					Description description = e.Description;
					// Each listed Description unlocks the inputs and shows its own message; any
					// other description shows no dialog and leaves the inputs locked.
					switch (description)
					{
						case Description.NOT_INSIDE_IP_FILTERING_ADDRESS:
							{
								this.funcLoginEnd();
								WindowManager.ShowErrWindow(new[]
									{
										"User Authentication failed.",
										"\n",
										"The address does not fall in the range specified by the IP filter."
									});
								break;
							}
						case Description.INCORRECT_PASSWORD:
							{
								this.funcLoginEnd();
								if (args2 == null)
								{
									// Focuses and selects the password so the user can retype it
									// directly after closing the dialog.
									args2 = delegate(object sender2, SelectedChildWindowExResultEventArg e2)
										{
											this.TB_PW.Focus();
											this.TB_PW.SelectAll();
										};
								}
								WindowManager.ShowErrWindow(args2, new[]
									{
										"User Authentication failed.",
										"\n",
										"The password is incorrect."
									});
								break;
							}
						case Description.SERVER_CONNECT_FAILED:
							{
								this.funcLoginEnd();
								WindowManager.ShowErrWindow(new[]
									{
										"User Authentication failed.",
										"\n",
										"Can not connect to the server."
									});
								break;
							}
						case Description.USER_ID_NOT_EXIST:
							{
								this.funcLoginEnd();
								if (args3 == null)
								{
									// Focuses and selects the ID so a mistyped name can be
									// overwritten.
									args3 = delegate(object sender2, SelectedChildWindowExResultEventArg e2)
										{
											this.tbId.Focus();
											this.tbId.SelectAll();
										};
								}
								WindowManager.ShowErrWindow(args3, new[]
									{
										"User Authentication failed.",
										"\n",
										"Can not find the user ID."
									});
								break;
							}
						case Description.EXCEEDED_MAXIMUM_NUMBER_OF_USERS:
							{
								this.funcLoginEnd();
								WindowManager.ShowErrWindow(new[]
									{
										"User Authentication failed.",
										"\n",
										"It exceeds the maximum number of users."
									});
								break;
							}
						case Description.USER_LOCKED:
							{
								this.funcLoginEnd();
								WindowManager.ShowErrWindow(new[]
									{
										"User Authentication failed.",
										"\n",
										"The user account was restricted from access."
									});
								break;
							}
						case Description.RTSP_MAX_CONNECT:
							{
								this.funcLoginEnd();
								WindowManager.ShowErrWindow(new[]
									{
										"User Authentication failed.",
										"\n",
										"The license is invalid."
									});
								break;
							}
					}
				}
			}
		}

		public void RegisterDataMan(DataMan.DataMan dataman)
		{
			this._DataMan = dataman;
		}

		public void UnregisterDataMan()
		{
			this._DataMan = null;
		}

		private void Login_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter from any control on the page starts a login; first, a bound TextBox or
			// PasswordBox pushes its current text to the source, because by default Silverlight
			// only updates TextBox bindings on focus loss.
			if (e.Key == Key.Enter)
			{
				if (e.OriginalSource is TextBox)
				{
					var textBox = e.OriginalSource as TextBox;
					BindingExpression bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
					if (bindingExpression != null)
					{
						bindingExpression.UpdateSource();
					}
				}
				else if (e.OriginalSource is PasswordBox)
				{
					var passwordBox = e.OriginalSource as PasswordBox;
					BindingExpression bindingExpression2 = passwordBox.GetBindingExpression(PasswordBox.PasswordProperty);
					if (bindingExpression2 != null)
					{
						bindingExpression2.UpdateSource();
					}
				}
				this.funcLoginStart();
			}
		}

		private void BTN_LOGIN_Click(object sender, RoutedEventArgs e)
		{
			this.funcLoginStart();
		}

		private void funcLoginStart()
		{
			CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventHandler args = null;
			try
			{
				// Reading SiteSettings throws when application storage is disabled; the outer
				// catch then shows the instruction dialog and stops before any connection is made.
				IsolatedStorageSettings siteSettings = IsolatedStorageSettings.SiteSettings;
				try
				{
					// Each key is first set through the indexer, and Add is tried only if that
					// throws; tile info is reset to nine entries of -1.
					siteSettings["TileInfo"] = new[]
						{
							-1, -1, -1, -1, -1, -1, -1, -1, -1
						};
				}
				catch (Exception)
				{
					siteSettings.Add(
						"TileInfo",
						new[]
							{
								-1, -1, -1, -1, -1, -1, -1, -1, -1
							});
				}
				try
				{
					siteSettings["SelectedTile"] = 0;
				}
				catch (Exception)
				{
					siteSettings.Add("SelectedTile", 0);
				}
				try
				{
					siteSettings["IsSequencing"] = false;
				}
				catch (Exception)
				{
					siteSettings.Add("IsSequencing", false);
				}
				try
				{
					siteSettings["DivisionMode"] = WEB_CLIENT_CC.Structs.DIVISION_MODE.DIVISION_4;
				}
				catch (Exception)
				{
					siteSettings.Add("DivisionMode", WEB_CLIENT_CC.Structs.DIVISION_MODE.DIVISION_4);
				}
			}
			catch (Exception)
			{
				// The callback is empty, so closing the dialog does nothing more.
				WindowManager.ShowErrWindow(
					delegate
						{
						},
					new[]
						{
							MultilingualOperation.GetTransText(
								"Please enable application storage on silverlight configuration before you start the webviewer.\n(Microsoft Silverlight Configuration - Application Storage - Enable application storage)")
						});

				return;
			}
			// Uses the "ipaddress" init parameter when present, otherwise the host the application
			// was loaded from.
			string host = Application.Current.Host.InitParams.ContainsKey("ipaddress")
				? Convert.ToString(Application.Current.Host.InitParams["ipaddress"])
				: Application.Current.Host.Source.Host;
			var port = 0;
			string portParam;
			// A missing or empty "port" parameter falls back to the source port; a non-numeric
			// value makes Convert.ToInt32 throw.
			if (Application.Current.Host.InitParams.TryGetValue("port", out portParam) && portParam != "")
			{
				port = Convert.ToInt32(portParam);
			}
			else
			{
				port = Application.Current.Host.Source.Port;
			}
			// The ID field can carry a host after a quote: "user'hostname" becomes the ID "user"
			// and the host "hostname".
			if (this.tbId.Text.Contains("'"))
			{
				string[] array = this.tbId.Text.Split(new[]
					{
						'\''
					});
				if (array.Length > 0)
				{
					this.tbId.Text = array[0].Trim();
					host = array[1].Trim();
				}
			}
			if (this.tbId.Text.Contains("'"))
			{
				if (args == null)
				{
					args = delegate(object sender2, SelectedChildWindowExResultEventArg e2)
						{
							this.tbId.Focus();
							this.tbId.SelectAll();
						};
				}
				WindowManager.ShowErrWindow(
					args,
					new[]
						{
							MultilingualOperation.GetTransText(
								"Can not use the single quotation mark(\').")
						});
				// Returning here leaves the inputs enabled, since they are only locked after
				// Connect is called.
				return;
			}
			string.Format(
				"[2][{0}][NIW.WEB] : Connect to {1}:{2} ({3})",
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
				host,
				port,
				this.tbId.Text);
			// The result arrives later through dm_Response; group number 2 is also the one that
			// the R_NOT_CONNECTED branch disconnects.
			this._DataMan.Connect(
				2,
				host,
				port,
				this.tbId.Text,
				this.TB_PW.Password,
				VNPE_MODE.VIEW_ONLY,
				ConnectType.WEB);
			// The inputs stay locked and the loading indicator stays visible until funcLoginEnd
			// runs.
			this.tbId.IsEnabled = false;
			this.TB_PW.IsEnabled = false;
			this.btnLogin.IsEnabled = false;
			this.lbLoading.Opacity = 1.0;
		}

		/// <summary>
		/// Public, so code outside this page can also unlock the form.
		/// </summary>
		public void funcLoginEnd()
		{
			this.tbId.IsEnabled = true;
			this.TB_PW.IsEnabled = true;
			this.btnLogin.IsEnabled = true;
			this.lbLoading.Opacity = 0.0;
		}

		protected override void OnNavigatedFrom(NavigationEventArgs e)
		{
		}

		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			// Each time the page is shown, the cursor starts in the ID field.
			this.tbId.Focus();
		}

		public void Open()
		{
		}

		public void Close()
		{
		}

		/// <summary>
		/// These IWebviewer_Page members return fixed answers, because this page has no recording
		/// state of its own.
		/// </summary>
		public bool IsPageRecordStopCheck()
		{
			return true;
		}

		public bool IsPageRecordCheck()
		{
			return false;
		}

		public bool IsRecordIframeInputCheck()
		{
			return true;
		}

		public void PageRecordStop()
		{
		}
	}
}
