/*
 * Hosts the viewer's top-level page: it owns one DataMan connection and two frames, frmMain for
 * the login, live and search pages and SetupfrmMain for the setup page, and only one frame is
 * visible at a time. Every DataMan Event and Response first goes through a switch that handles
 * connection, session, permission and authority codes here. A second switch then forwards the same
 * event to the page in the frame that Mode selects. Control moves from Connect to the
 * ConnectCompleted event, then StartPage checks a menu radio button, rb_Checked and RecordCheck
 * navigate frmMain, and setup is entered only when a GetSetupAuth or GetMediaAuth response
 * arrives. Members marked ScriptableMember let host-page script query and stop recording.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Navigation;
using System.Windows.Threading;
using DataMan;
using DataMan.Diagnostics;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using DataMan.Utility;
using CommonClassLibrary.CommonWindow;
using Viewer_SL.Session;
using System.Net.NetworkInformation;
using WebViewer.Utility;

namespace Viewer_SL
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Server group passed to Connect, Disconnect and the setup-authority requests, so every
        /// request this page makes on its own initiative targets the same group.
        /// </summary>
        public const int SEVER_GROUP_ID = 2;

        /// <summary>
        /// The single connection object for the page. The constructor subscribes to its Event and
        /// Response, and every page opened in either frame receives this same instance through
        /// RegisterDataMan.
        /// </summary>
        private DataMan.DataMan _DataMan = new DataMan.DataMan();

        /// <summary>
        /// Stays at 4 until a Login response replaces it with max_camera_count. It is handed to
        /// each page and to MessageManager when setup opens.
        /// </summary>
        private int MaxChannel = 4;

        /// <summary>
        /// A value of 0 makes StartPage pick the start page from the permissions. Any other value
        /// is compared with the Enumerations.StartPage members to choose which radio button to
        /// check.
        /// </summary>
        public int Start_Page;
        private DispatcherTimer Record_Stoptimer;

        /// <summary>
        /// Filled as "address / model" from the NVR object in a GetObject response. StartPage
        /// copies whatever this holds at that moment into tbTitle.
        /// </summary>
        private string Title = string.Empty;

        /// <summary>
        /// Taken from the NVR object's version bytes in a GetObject response. It is an empty string
        /// until then, and btnAbout_Click passes it to the host page as it stands.
        /// </summary>
        private string Version = string.Empty;

        /// <summary>
        /// Set to true only on the first ConnectCompleted event, which keeps StartPage from running
        /// again on later ConnectCompleted events. It also gates the reconnect window and the
        /// InvalidId teardown. No code in this class sets it back to false.
        /// </summary>
        private bool IsConnect = false;

        private bool IsWaitWindowOpen = false;

        /// <summary>
        /// Taken from uid in the Login response. It is matched against user objects in user-list
        /// and object-list data to find this user's own permission bits.
        /// </summary>
        private uint UserID;

        /// <summary>
        /// One reconnect window is reused for the whole session. Its IsShow flag is set by this
        /// page before Show and cleared before Close, so repeated reconnect events and restart
        /// notifications open it at most once.
        /// </summary>
        private CommonClassLibrary.ReconnectWindow _ReconnectWindow = new CommonClassLibrary.ReconnectWindow();

        /// <summary>
        /// A bit mask of FU_* permission flags. It is written by the Login response, the
        /// GetObjectList response and the GetUserListACK event, and it is copied into each page
        /// when that page is opened.
        /// </summary>
        public int UserPermission { get; set; }

        /// <summary>
        /// True when the RemoteMonitoring action bit is set in UserPermission. This gates the live
        /// radio button and the fallback targets after a setup-authority loss.
        /// </summary>
        public bool IsEnableLive
        {
            get
            {
                if ((this.UserPermission & (int)FU_ACTION.RemoteMonitoring) != 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True when the MediaETC action bit is set. This gates the search radio button and serves
        /// as the second fallback after live.
        /// </summary>
        public bool IsEnableSearch
        {
            get
            {
                if ((this.UserPermission & (int)FU_ACTION.MediaETC) != 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Setup needs the FU_ACTION.ETC bit plus at least one of the six recording or system
        /// setting bits. For example, if ETC is set but all six are clear, this returns false, and
        /// ETC alone is never enough.
        /// </summary>
        public bool IsEnableSetup
        {
            get
            {
                if ((this.UserPermission & (int)FU_ACTION.ETC) != 0)
                {
                    if ((this.UserPermission & (int)FU_RECORDING.RecordingSetup) == 0 &&
                        (this.UserPermission & (int)FU_RECORDING.RecordingSchedule) == 0 &&
                        (this.UserPermission & (int)FU_RECORDING.RecordingBackUp) == 0 &&
                        (this.UserPermission & (int)FU_RECORDING.RecordingExpertSetting) == 0 &&
                        (this.UserPermission & (int)FU_SYSTEM.DeviceSetting) == 0 &&
                        (this.UserPermission & (int)FU_SYSTEM.NetworkSetting) == 0)
                    {
                        return false;
                    }

                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The second element of the Login response data array. It is handed unchanged to every
        /// page that is opened.
        /// </summary>
        private DataMan.Structs.VNP_RES_TIMEZONE_INFO Timezone_info;

        /// <summary>
        /// Picks where the forwarding switches deliver events: 1 and 2 go to the frmMain page, 3
        /// goes to the SetupfrmMain page, and 0 goes nowhere. Only values 0 to 3 are ever assigned.
        /// </summary>
        private int Mode = 0;
        // 0 : Login,  1 : Live,  2 : Search,  3 : Setup

        private bool _IsSetupMode;

        /// <summary>
        /// Only one of the two frames is shown at a time. Setting this to false first closes the
        /// setup frame's page, if it implements IWebviewer_Page, before hiding that frame.
        /// </summary>
        public bool IsSetupMode
        {
            get
            {
                return _IsSetupMode;
            }

            set
            {
                // The field is stored before the visibility changes, so the getter already reports
                // the new state during the swap.
                _IsSetupMode = value;

                if (_IsSetupMode)
                {
                    frmMain.Visibility = System.Windows.Visibility.Collapsed;
                    SetupfrmMain.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    CommonClassLibrary.IWebviewer_Page pg = SetupfrmMain.Content as CommonClassLibrary.IWebviewer_Page;
                    if (pg != null) pg.Close();                    
                    
                    SetupfrmMain.Visibility = System.Windows.Visibility.Collapsed;
                    frmMain.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        public delegate void DeviceEventSink(object sender, WEB_CLIENT_CC.Structs.UIEventArgs e);

        public event DeviceEventSink Response;

        /// <summary>
        /// Wires the connection callbacks, the three menu radio buttons, navigation, full-screen
        /// changes and the static setup restart event. It then loads the language tables once and
        /// starts with the main frame visible.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();

            this._DataMan.Event += new DataMan.DataMan.DeviceEventSink(this.DataManObj_Event);
            this._DataMan.Response += new DataMan.DataMan.DeviceEventSink(this.DataManObj_Response);

            this.rbLive.Checked += this.rb_Checked;
            this.rbSearch.Checked += this.rb_Checked;
            this.rbSetup.Checked += this.rb_Checked;
            this.btnAbout.Click += new RoutedEventHandler(btnAbout_Click);

            this.frmMain.Navigated += new NavigatedEventHandler(this.frmMain_Navigated);
            
            Application.Current.Host.Content.FullScreenChanged += new EventHandler(this.Content_FullScreenChanged);

            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(this.MainPage_IsEnabledChanged);

            // This subscribes to a static event on the setup page type, so a restart raised from
            // any setup page instance reaches this page.
            SETUP_UI.Setup.OnRestart += new RoutedEventHandler(this.Setup_OnRestart);

            // Language data is initialised only while it is empty, so constructing another page
            // does not load it twice.
            if (LangLib_SL.MultilingualOperation.Count == 0)
                LangLib_SL.MultilingualOperation.Init();
            
            // Runs the setter rather than the field so the frames' visibility is set explicitly,
            // with the main frame shown and the setup frame collapsed.
            IsSetupMode = false;
        }

        /// <summary>
        /// Shows the same reconnect window, with the same translated title and message, as the
        /// Reconnect events in DataManObj_Event. It does this only after a connection has completed
        /// and while the window is not already shown.
        /// </summary>
        private void Setup_OnRestart(object sender, RoutedEventArgs e)
        {
            if (IsConnect == true && _ReconnectWindow.IsShow == false)
            {
                _ReconnectWindow.IsShow = true;

                // Reconnecting ...
                _ReconnectWindow.Title = LangLib_SL.MultilingualOperation.GetTransText("Reconnecting...");
                // Service is restarting. It may take seconds to minutes depending on the server environment.
                _ReconnectWindow.Message = LangLib_SL.MultilingualOperation.GetTransText("Service is restarting. It may take seconds to minutes or longer depending on the environment.");
                _ReconnectWindow.Show();
            }
        }

        /// <summary>
        /// On finalization this sends a media-close request for tile IDs 1 through 9, which is nine
        /// requests, each with its own transaction number from Seq.Increment. After those it
        /// disconnects the server group.
        /// </summary>
        ~MainPage()
        {
            if (this._DataMan != null)
            {
                for (int i = 1; i < 10; ++i)
                {
                    ushort transacton_id = DataMan.Seq.Increment();
                    WEB_CLIENT_CC.GTileContainer.TileInfo tile_info = WEB_CLIENT_CC.GTileContainer.TileInfos.Instance.GetTileInfoToTileID(i);
                    _DataMan.RequestMediaClose(tile_info._mediaID, transacton_id);
                }
                this._DataMan.Disconnect(SEVER_GROUP_ID);
            }
        }

        /// <summary>
        /// Any change that disables the page is reversed at once, so the page stays enabled.
        /// </summary>
        private void MainPage_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the transition to disabled is acted on. The reassignment raises this handler
            // again with IsEnabled true, which does nothing.
            if (!this.IsEnabled)
            {
                this.IsEnabled = true;         
            }
        }

        /// <summary>
        /// Connects asynchronously with a fixed group, a fixed parameter mode and TCP. The outcome
        /// arrives later as the ConnectCompleted event and the Login or Connect responses.
        /// </summary>
        public void Connect(string ip, int port, string id, string pw, bool isWriteLog = true)
        {
            this._DataMan.Connect(SEVER_GROUP_ID, ip, port, id, pw, VNPE_MODE.VNP_MODE_PARAMETER_PANAROMA, ConnectType.TCP, isWriteLog);
        }

        /// <summary>
        /// Every page navigated into frmMain must implement IWebviewer_Page, because frmPage is
        /// used without a null check. Shared state is pushed into the page before Open so the page
        /// starts with the current user, permissions, timezone and channel count.
        /// </summary>
        private void frmMain_Navigated(object sender, NavigationEventArgs e)
        {
            CommonClassLibrary.IWebviewer_Page frmPage = this.frmMain.Content as CommonClassLibrary.IWebviewer_Page;
            frmPage.UserID = UserID;
            frmPage.UserPermission = UserPermission;
            frmPage.TimezoneInfo = Timezone_info;
            frmPage.MaxChannel = MaxChannel;
            frmPage.RegisterDataMan(this._DataMan);
            frmPage.Open();

            // Mode is derived from the type of the new page. Page_Blank matches none of these
            // types, so after an authority response sets Mode to 3 and navigates to Page_Blank,
            // Mode stays 3.
            if (this.frmMain.Content is Login) { this.Mode = 0; }
            else if (this.frmMain.Content is WEB_CLIENT_CC_UI.WEC_CC_UI_PAGE) { this.Mode = 1; }
            else if (this.frmMain.Content is WEB_CLIENT_CC_UI.Page_Search) { this.Mode = 2; }
            else if (this.frmMain.Content is SETUP_UI.Setup) { this.Mode = 3; }
            else if (this.frmMain.Content is WEB_CLIENT_CC_UI.Page_Setup) { this.Mode = 3; }
        }

        /// <summary>
        /// Used as the close callback of error windows. It calls the host page's JavaScript
        /// function named reload.
        /// </summary>
        private void PageReLoad(object sender, CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventArg e)
        {
            HtmlPage.Window.Invoke("reload");
        }

        /// <summary>
        /// Runs in two stages. The first switch reacts to connection, session and permission
        /// events. The second switch, reached after every break, passes the same event to the page
        /// that Mode selects. Exceptions in either stage are written to the debug log and not
        /// rethrown.
        /// </summary>
        private void DataManObj_Event(int serverGroupID, UInt32 serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            try
            {
                switch (e.EventCode)
                {
                    case EventCode.ConnectionClosed:
                        {
                            // Disconnects server group 0 here, not SEVER_GROUP_ID. When the user
                            // confirms the error window, the host page's CloseWindow function is
                            // invoked.
                            _DataMan.Disconnect(0);
                            CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(
                                ButtonType.OK,
                                WindowType.ERROR,
                                delegate(object sender2, SelectedChildWindowExResultEventArg arg)
                                {
                                    HtmlPage.Window.Invoke("CloseWindow");
                                }
                            , new string[] { "The browser is being closed. Please connect again." });
                        }
                        break;
                    // The message shown here says another user forced setup authority. The page
                    // then falls back to live if allowed, otherwise to search. If neither is
                    // allowed, it disconnects, clears the session and reloads the browser page
                    // when the window is closed.
                    case EventCode.ResponseTimeout:
                        {
                            WebViewer.Utility.Utility.CloseAllOpenPopups();

                            if (IsEnableLive == true)
                            {
                                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                                "Other user has obtained the setup permission by force.");
                                // Checking the radio button raises rb_Checked, which routes
                                // through RecordCheck to navigate to the live page.
                                this.rbLive.IsChecked = true;
                            }
                            else if (IsEnableSearch == true)
                            {
                                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                                "Other user has obtained the setup permission by force.");
                                this.rbSearch.IsChecked = true;
                            }
                            else
                            {
                                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                                delegate(object sender2, CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventArg e2)
                                {
                                    HtmlPage.Window.Invoke("reload");
                                }
                                , "Other user has obtained the setup permission by force.");
                                this._DataMan.Disconnect(SEVER_GROUP_ID);
                                SessionManager.ClearAllSession(null);
                            }
                        }
                        break;
                    case EventCode.ReconnectCompleted:
                    case EventCode.ReconnectStarted:
                    case EventCode.ReconnectProgressing:
                        // All three reconnect states only make sure the reconnect window is
                        // visible. Before the first ConnectCompleted they are ignored because
                        // IsConnect is still false.
                        if (IsConnect == true)
                        {
                            if(_ReconnectWindow.IsShow == false)
                            {
                                _ReconnectWindow.IsShow = true;

                                // Reconnecting ...
                                _ReconnectWindow.Title = LangLib_SL.MultilingualOperation.GetTransText("Reconnecting...");
                                // Service is restarting. It may take seconds to minutes depending on the server environment.
                                _ReconnectWindow.Message = LangLib_SL.MultilingualOperation.GetTransText("Service is restarting. It may take seconds to minutes or longer depending on the environment.");
                                _ReconnectWindow.Show();
                            }
                        }
                        break;
                    case EventCode.ReconnectSucceeded:
                    case EventCode.ServiceRestarted:
                        {
                            // The flag is cleared before Close so that a later reconnect event
                            // shows the window again.
                            _ReconnectWindow.IsShow = false;
                            _ReconnectWindow.Close();

                            // In setup mode, authority is requested again after the reconnect. The
                            // GetSetupAuth response then skips its setup branch because Mode is
                            // already 3, and the second switch forwards it to the setup page.
                            if (Mode == 3)
                            {
                                this._DataMan.RequestGetSetupAuth(SEVER_GROUP_ID);
                            }
                        }
                        break;
                    case EventCode.SessionExpired:
                    case EventCode.SessionConnectionChanged:
                        {
                            // Teardown order: leaving setup mode closes the setup page. Then the
                            // code disconnects, clears the session, closes the main page, hides
                            // the reconnect window, hides the menu and popups, returns to Login,
                            // records MODE 0, and shows the error with a reload callback.
                            IsSetupMode = false;

                            this._DataMan.Disconnect(SEVER_GROUP_ID);
                            SessionManager.ClearAllSession(null);

                            CommonClassLibrary.IWebviewer_Page page = frmMain.Content as CommonClassLibrary.IWebviewer_Page;
                            if (page != null)
                            {
                                page.Close();
                            }

                            _ReconnectWindow.IsShow = false;
                            _ReconnectWindow.Close();

                            this.spMenu.Visibility = System.Windows.Visibility.Collapsed;
                            CommonClassLibrary.CommonWindow.WindowManager.ClosePopupWindow();

                            this.frmMain.Navigate(new Uri("/Viewer_SL;component/Login.xaml", UriKind.Relative));
                            SessionManager.SetSession("MODE", "0");

                            CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(PageReLoad, LangLib_SL.MessageManager.MakeMessage(e.ResponseCode, e.Description));
                        }
                        break;

                    case EventCode.GetUserListACK:
                        {
                            // Only the FU_SYSTEM.ETC and FU_ACTION.ETC bits of this user's entry
                            // are synced, and all other local bits are kept. The session value
                            // PERMISSION is rewritten only when one of those two bits differs.
                            List<DataMan.Structs.VNP_BASE_UNIT> data = e.Data as List<DataMan.Structs.VNP_BASE_UNIT>;
                            foreach (DataMan.Structs.VNP_BASE_UNIT item in data)
                            {
                                if (item.type == (int)OBJ_TYPE.OBJ_USER)
                                {
                                    VNP_USER data1 = item as VNP_USER;
                                    if (this.UserID == data1.uid)
                                    {
                                        if ((data1.func_permission & (int)FU_SYSTEM.ETC) != (this.UserPermission & (int)FU_SYSTEM.ETC) ||
                                            (data1.func_permission & (int)FU_ACTION.ETC) != (this.UserPermission & (int)FU_ACTION.ETC))
                                        {
                                            int permission = this.UserPermission;
                                            int newPermission = 0;
                                            // Both ETC bits are cleared first, and each is set
                                            // again only if the server entry has it. For example,
                                            // if the server drops FU_ACTION.ETC but keeps
                                            // FU_SYSTEM.ETC, the result keeps every other bit plus
                                            // FU_SYSTEM.ETC, and IsEnableSetup then returns false.
                                            newPermission = permission & ~((int)FU_SYSTEM.ETC) & ~((int)FU_ACTION.ETC);
                                            if ((data1.func_permission & (int)FU_SYSTEM.ETC) != 0)
                                            {
                                                newPermission |= (int)FU_SYSTEM.ETC;
                                            }
                                            if ((data1.func_permission & (int)FU_ACTION.ETC) != 0)
                                            {
                                                newPermission |= (int)FU_ACTION.ETC;
                                            }

                                            this.UserPermission = newPermission;
                                            SessionManager.SetSession("PERMISSION", this.UserPermission.ToString());
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case EventCode.ConnectCompleted:
                        {
                            // StartPage runs for the first ConnectCompleted only. Later ones, such
                            // as those after a reconnect, leave the current page in place.
                            if (IsConnect == false)
                            {
                                IsConnect = true;

                                StartPage();
                            }
                        }
                        break;
                    // These codes need no handling here. They still reach the active page through
                    // the forwarding switch below.
                    case EventCode.RootFolderCreated:
                    case EventCode.RootFolderDeleted:
                    case EventCode.MediaAdded:
                    case EventCode.MediaUpdated:
                    case EventCode.MediaDeleted:
                    case EventCode.EventAdded:
                    case EventCode.EventUpdated:
                    case EventCode.EventDeleted:
                        break;
                    default:
                        break;
                }

                // Forwards every event, handled above or not, to the page of the current Mode.
                // Mode 0, the login page, receives nothing by this route.
                switch (Mode)
                {
                    case 1:
                    case 2:
                        {
                            CommonClassLibrary.IWebviewer_Page frmPage = this.frmMain.Content as CommonClassLibrary.IWebviewer_Page;
                            if (frmPage != null)
                            {
                                frmPage.dm_Event(serverGroupID, serverID, e);
                            }
                        }
                        break;
                    case 3:
                        {
                            CommonClassLibrary.IWebviewer_Page frmPage = this.SetupfrmMain.Content as CommonClassLibrary.IWebviewer_Page;
                            if (frmPage != null)
                            {
                                frmPage.dm_Event(serverGroupID, serverID, e);
                            }
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                DataMan.Diagnostics.NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", exc.GetBaseException().StackTrace, exc));
            }
        }

        /// <summary>
        /// Response handling follows the same two stages as DataManObj_Event. A case that returns,
        /// rather than breaks, skips forwarding to the active page, and exceptions are logged and
        /// not rethrown.
        /// </summary>
        private void DataManObj_Response(int serverGroupID, UInt32 serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            try
            {
                switch (e.ResponseCode)
                {
                    case ResponseCode.Unauthenticated:
                        // While the reconnect window is open, an unauthenticated reply is ignored,
                        // and the return also skips forwarding to the active page.
                        if (_ReconnectWindow.IsShow == true) return;

                        // An invalid ID after a completed connection ends the session and offers a
                        // reload. Before ConnectCompleted the reply only falls through to
                        // forwarding.
                        if (e.Description == Description.InvalidId && IsConnect == true)
                        {
                            this._DataMan.Disconnect(SEVER_GROUP_ID);
                            SessionManager.ClearAllSession(null);
                            CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                                                        PageReLoad
                                                        , LangLib_SL.MessageManager.MakeMessage(e.ResponseCode, e.Description));
                        }
                        break;
                    case ResponseCode.Login:
                        {
                            // Login data is an object array: index 0 holds the login result and
                            // index 1 holds the timezone info that is read further down.
                            VNP_RES_LOGIN data = (e.Data as object[])[0] as VNP_RES_LOGIN;

                            this.MaxChannel = Convert.ToInt32(data.max_camera_count);

                            this.UserID = Convert.ToUInt32(data.uid);

                            // On a refresh login, which the host marks with an id init parameter,
                            // a permission init parameter narrows the server mask by bitwise AND.
                            // For example, if the parameter is 6 and the server mask is 3, the
                            // result is 2. Without that parameter, the server mask is used as is.
                            if (IsRefreshLogin() == true)
                            {
                                if (Application.Current.Host.InitParams.ContainsKey("permission") == true)
                                    this.UserPermission = Convert.ToInt32(Application.Current.Host.InitParams["permission"]) & Convert.ToInt32(data.func_permission);
                                else
                                    this.UserPermission = Convert.ToInt32(data.func_permission);
                            }
                            else
                            {
                                this.UserPermission = Convert.ToInt32(data.func_permission);
                            }

                            // A user with none of the live, search or setup rights is
                            // disconnected. If InquiryUser is also missing, the break skips the
                            // timezone, the object-list request and the direct forward below.
                            if ((this.IsEnableLive == false) && (this.IsEnableSearch == false) && (this.IsEnableSetup == false))
                            {
                                if((this.UserPermission & (int)FU_CENTER_MANAGEMENT.InquiryUser) == 0)
                                {
                                    this._DataMan.Disconnect(SEVER_GROUP_ID);
                                    break;
                                }
                                else
                                {
                                    this._DataMan.Disconnect(SEVER_GROUP_ID);
                                }
                            }
                            this.Timezone_info = (e.Data as object[])[1] as VNP_RES_TIMEZONE_INFO;

                            // The object list requested here comes back as GetObjectList, which
                            // sets UserPermission again from this user's entry.
                            this._DataMan.RequestObjectList(serverGroupID, DataMan.Seq.Increment());

                            // The login reply goes directly to whatever page frmMain holds,
                            // independent of Mode. The forwarding switch after this case can
                            // deliver it a second time when Mode is 1 or 2.
                            CommonClassLibrary.IWebviewer_Page frmPage = this.frmMain.Content as CommonClassLibrary.IWebviewer_Page;
                            if (frmPage != null)
                            {
                                frmPage.dm_Response(serverGroupID, serverID, e);
                            }
                        }
                        break;
                    case ResponseCode.Connect:
                        // A Connect response is treated as a lost connection unless a reconnect is
                        // under way. The teardown matches SessionExpired, and the final return
                        // skips forwarding.
                        if (_ReconnectWindow.IsShow == true) return;

                        IsSetupMode = false;
                        this._DataMan.Disconnect(SEVER_GROUP_ID);
                        SessionManager.ClearAllSession(null);

                        CommonClassLibrary.IWebviewer_Page page = this.frmMain.Content as CommonClassLibrary.IWebviewer_Page;
                        if (page != null)
                        {
                            page.Close();
                        }

                        _ReconnectWindow.IsShow = false;
                        _ReconnectWindow.Close();

                        this.spMenu.Visibility = System.Windows.Visibility.Collapsed;
                        this.frmMain.Navigate(new Uri("/Viewer_SL;component/Login.xaml", UriKind.Relative));
                        SessionManager.SetSession("MODE", "0");

                        CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                                                        delegate(object sender3, CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventArg e3)
                                                        {
                                                            HtmlPage.Window.Invoke("reload");
                                                        }
                         , LangLib_SL.MessageManager.MakeMessage(e.ResponseCode, e.Description));
                        return;
                    case ResponseCode.GetObject:
                        {
                            List<DataMan.Structs.VNP_BASE_UNIT> data = e.Data as List<DataMan.Structs.VNP_BASE_UNIT>;
                            foreach (DataMan.Structs.VNP_BASE_UNIT item in data)
                            {
                                switch (item.type)
                                {
                                    case (int)OBJ_TYPE.OBJ_NVR:
                                        {
                                            VNP_NVR obItem = item as VNP_NVR;
                                            if (obItem != null)
                                            {
                                                // The NVR entry supplies the title shown by
                                                // StartPage and the version shown by the About
                                                // button. Both are converted from byte arrays.
                                                Title = ObjectByteArrayConverter.ByteArrayToString(obItem.address) + " / " + ObjectByteArrayConverter.ByteArrayToString(obItem.model);
                                                Version = ObjectByteArrayConverter.ByteArrayToString(obItem.version);
                                            }
                                        }
                                        break;
                                    case (int)OBJ_TYPE.OBJ_NETWORK_INFO:
                                        {
                                            VNP_NETWORK_INFO info = item as VNP_NETWORK_INFO;
                                            // Any client connection type other than HTTPS ends the
                                            // login: the code disconnects, clears the session and
                                            // shows the failure text with a reload callback.
                                            if (info.client_connection_type != (int)Enumeration.CONNECTION_TYPE.HTTPS)
                                            {
                                                this._DataMan.Disconnect(SEVER_GROUP_ID);
                                                SessionManager.ClearAllSession(null);

                                                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                                                    PageReLoad
                                                    , "Login has failed.", "\n"
                                                    , "Cannot connect to BribeNex ware service.", "\n"
                                                    , "Please check if the BribeNex ware service is running normally.");
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                    case ResponseCode.GetSetupAuth:
                        {
                            // If setup is already open, nothing here changes. The break still lets
                            // the forwarding switch pass the reply to the setup page.
                            if (this.Mode == 3) break;

                            // Mode is set before navigating to Page_Blank so that
                            // frmMain_Navigated leaves it at 3. The forwarding switch below then
                            // sends this reply to the setup page as well.
                            Mode = 3;
                            CommonClassLibrary.IWebviewer_Page ipage = this.frmMain.Content as CommonClassLibrary.IWebviewer_Page;
                            if (ipage != null)
                            {
                                ipage.Close();
                            }
                            this.frmMain.Navigate(new Uri("/WEB_CLIENT_CC_UI;component/Page_Blank.xaml", UriKind.Relative));
                            
                            IsSetupMode = true;

                            LangLib_SL.MessageManager.maxChannel = MaxChannel;
                            SessionManager.SetSession("MODE", "3");

                            // The setup frame's content must implement IWebviewer_Page, because it
                            // is used without a null check. It receives the same state that
                            // frmMain_Navigated gives to main-frame pages.
                            CommonClassLibrary.IWebviewer_Page frmPage = this.SetupfrmMain.Content as CommonClassLibrary.IWebviewer_Page;
                            frmPage.UserID = this.UserID;
                            frmPage.UserPermission = this.UserPermission;
                            frmPage.TimezoneInfo = this.Timezone_info;
                            frmPage.MaxChannel = this.MaxChannel;
                            frmPage.RegisterDataMan(this._DataMan);
                            frmPage.Open();
                        }
                        break;
                    // The server reports that setup is in use. A Yes answer asks the server to
                    // take authority by force. A No answer falls back according to the host type
                    // and the current Mode.
                    case ResponseCode.GetABSSetupAuth:
                        {
                            CommonClassLibrary.CommonWindow.CommonWindow window = new CommonClassLibrary.CommonWindow.CommonWindow();
                            window.WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware");
                            window.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("It is already being used by other user. Do you still want to proceed?");

                            window.WindowButtonType = ButtonType.YES_NO;
                            window.WindowType = WindowType.QUESTION;
                            window.Closed += delegate(object sender2, EventArgs e2)
                            {
                                CommonClassLibrary.CommonWindow.CommonWindow cw = sender2 as CommonClassLibrary.CommonWindow.CommonWindow;

                                if (cw.DialogResult == true)
                                {
                                    //set authority force                                
                                    this._DataMan.RequestGetABSSetupAuth(SEVER_GROUP_ID);                                   
                                }
                                else
                                {
                                    // In the ActiveX host, if the user has neither live nor search
                                    // rights, the session is cleared first and the browser goes
                                    // back in the completion callback. Otherwise the browser goes
                                    // back at once.
                                    if (IsActiveX() == true)
                                    {
                                        if (IsEnableLive == false && IsEnableSearch == false)
                                        {
                                            SessionManager.ClearAllSession(ClearAllSessionCompleted);
                                            return;
                                        }
                                        HtmlPage.Window.Invoke("HistoryBack");
                                        return;
                                    }

                                    // Modes 0 and 1 fall back to live, and without live rights the
                                    // session ends with a no-permission error and a reload. Mode 2
                                    // returns to search, and Mode 3 returns to live.
                                    if (this.Mode <= 1)
                                    {
                                        if (IsEnableLive == true)
                                        {
                                            this.rbLive.IsChecked = true;
                                        }
                                        else
                                        {
                                            this._DataMan.Disconnect(SEVER_GROUP_ID);
                                            SessionManager.ClearAllSession(null);
                                            CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                                                        PageReLoad
                                                        , "NO PERMISSION");
                                        }
                                        return;
                                    }

                                    if (this.Mode == 2)
                                    {
                                        this.rbSearch.IsChecked = true;
                                        return;
                                    }

                                    if (this.Mode == 3)
                                    {
                                        this.rbLive.IsChecked = true;
                                        return;
                                    }

                                    frmMain.Navigate(new Uri("/Viewer_SL;component/Login.xaml", UriKind.Relative));
                                }
                            };
                            window.Show();
                        }
                        break;
                    // Opens setup like GetSetupAuth does, except that the setup frame is shown
                    // before the main page is closed and MessageManager.maxChannel is not updated.
                    case ResponseCode.GetMediaAuth:
                        {
                            if (this.Mode == 3) break;

                            Mode = 3;
                            IsSetupMode = true;

                            CommonClassLibrary.IWebviewer_Page ipage = this.frmMain.Content as CommonClassLibrary.IWebviewer_Page;
                            if (ipage != null)
                            {
                                ipage.Close();
                            }
                            this.frmMain.Navigate(new Uri("/WEB_CLIENT_CC_UI;component/Page_Blank.xaml", UriKind.Relative)); 
                            SessionManager.SetSession("MODE", "3");

                            CommonClassLibrary.IWebviewer_Page frmPage = this.SetupfrmMain.Content as CommonClassLibrary.IWebviewer_Page;
                            frmPage.UserID = this.UserID;
                            frmPage.UserPermission = this.UserPermission;
                            frmPage.TimezoneInfo = this.Timezone_info;
                            frmPage.MaxChannel = this.MaxChannel;
                            frmPage.RegisterDataMan(this._DataMan);
                            frmPage.Open();
                        }
                        break;
                    case ResponseCode.GetObjectList:
                        {
                            // Unlike GetUserListACK, which syncs two bits, this case replaces the
                            // whole permission mask for this user.
                            List<VNP_BASE_UNIT> data = e.Data as List<VNP_BASE_UNIT>;
                            foreach (DataMan.Structs.VNP_BASE_UNIT item in data)
                            {
                                if (item.type == (int)OBJ_TYPE.OBJ_USER)
                                {
                                    VNP_USER data1 = item as VNP_USER;
                                    if (this.UserID == data1.uid)
                                    {
                                        // The object list sets UserPermission from the server value
                                        // for this user. On a refresh login the "permission" init
                                        // param narrows it as at login.
                                        if (IsRefreshLogin() == true && Application.Current.Host.InitParams.ContainsKey("permission") == true)
                                            this.UserPermission = Convert.ToInt32(Application.Current.Host.InitParams["permission"]) & Convert.ToInt32(data1.func_permission);
                                        else
                                            this.UserPermission = data1.func_permission;
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }

                // Same forwarding as in DataManObj_Event. It is reached after every break but not
                // after the early returns above.
                switch (Mode)
                {
                    case 1:
                    case 2:
                        {
                            CommonClassLibrary.IWebviewer_Page frmPage = this.frmMain.Content as CommonClassLibrary.IWebviewer_Page;
                            if (frmPage != null)
                            {
                                frmPage.dm_Response(serverGroupID, serverID, e);
                            }
                        }
                        break;
                    case 3:
                        {
                            CommonClassLibrary.IWebviewer_Page frmPage = this.SetupfrmMain.Content as CommonClassLibrary.IWebviewer_Page;
                            if (frmPage != null)
                            {
                                frmPage.dm_Response(serverGroupID, serverID, e);
                            }
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                DataMan.Diagnostics.NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", exc.GetBaseException().StackTrace, exc));
            }
        }

        /// <summary>
        /// In full screen the header row shrinks to height 0 to hide the menu bar, and leaving full
        /// screen restores it to 30.
        /// </summary>
        private void Content_FullScreenChanged(object sender, System.EventArgs e)
        {
            if (Application.Current.Host.Content.IsFullScreen == true)
            {
                this.row1.SetValue(RowDefinition.HeightProperty, new GridLength(0));
            }
            else
            {
                this.row1.SetValue(RowDefinition.HeightProperty, new GridLength(30));
            }
        }

        /// <summary>
        /// Passes the version string to the host page's JavaScript function clickMenuAbout. The
        /// string is empty until a GetObject response with an NVR entry arrives.
        /// </summary>
        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            string ver = this.Version;
            ScriptObject clickMenuAbout = (ScriptObject)HtmlPage.Window.GetProperty("clickMenuAbout");
            clickMenuAbout.InvokeSelf(new object[] { ver });
        }

        /// <summary>
        /// The sender's Tag, which is LIVE, SEARCH or SETUP, picks the target. A target equal to
        /// the current Mode is skipped, so checking the active page again does nothing.
        /// </summary>
        private void rb_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;

            string uri = string.Empty;
            string uriWebClient = "/WEB_CLIENT_CC_UI;component/WEB_CLIENT_CC_UI_PAGE.xaml";
            string uriSearch = "/WEB_CLIENT_CC_UI;component/Page_Search.xaml";
            string uriSetup = "/SETUP_UI;component/Setup.xaml";

            // In the ActiveX host, live and search are handed to the host page's GotoLive and
            // GotoSearch functions. Only setup goes through RecordCheck.
            if (IsActiveX() == true)
            {
                uri = "/SETUP_UI;component/Setup.xaml";
                switch ((string)rb.Tag)
                {
                    case "LIVE":
                        {
                            HtmlPage.Window.Invoke("GotoLive");
                        }
                        break;
                    case "SEARCH":
                        {
                            HtmlPage.Window.Invoke("GotoSearch");
                        }
                        break;
                    case "SETUP":
                        {
                            if (this.Mode != 3)
                                RecordCheck(uri, "3");
                        }
                        break;
                }
            }
            else
            {
                switch ((string)rb.Tag)
                {
                    case "LIVE":
                        {
                            if (this.Mode != 1)
                                RecordCheck(uriWebClient,"1");
                        }
                        break;
                    case "SEARCH":
                        {
                            if (this.Mode != 2)
                                RecordCheck(uriSearch, "2");
                        }
                        break;
                    case "SETUP":
                        {
                            if (this.Mode != 3)
                                RecordCheck(uriSetup, "3");                            
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Guards a page switch against active recording. The mode string is "1", "2" or "3". For
        /// "3" the uri is not navigated to here: the code requests setup authority, and the
        /// GetSetupAuth response does the switch. For other modes the code leaves setup mode,
        /// closes the current page, stores MODE and navigates.
        /// </summary>
        private void RecordCheck(string uri, string mode)
        {
            CommonClassLibrary.IWebviewer_Page page = frmMain.Content as CommonClassLibrary.IWebviewer_Page;
            if (page != null)
            {
                // Only an IWebviewer_Page that reports recording leads to the confirmation dialog.
                // Other pages switch without asking.
                bool check = page.IsPageRecordCheck();
                if (check == true)
                {
                    CommonClassLibrary.CommonWindow.CommonWindow cw = new CommonClassLibrary.CommonWindow.CommonWindow();
                    cw.WindowTitle = "";
                    cw.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("Recording will stop.") + "\n" + LangLib_SL.MultilingualOperation.GetTransText("Do you want to continue?");
                    cw.WindowButtonType = ButtonType.YES_NO;
                    cw.WindowType = WindowType.QUESTION;
                    // Everything after the dialog runs in its Closed handler, so the recording
                    // state is checked again at close time, not at open time.
                    cw.Closed += delegate(object s1, EventArgs e2)
                    {
                        // If the page reports that recording can be stopped now, a Yes answer
                        // stops it and switches. Otherwise the switch waits for
                        // IsRecordIframeInputCheck.
                        if (page.IsPageRecordStopCheck() == true)
                        {
                            if (cw.DialogResult == true)
                            {
                                if (mode != "3")
                                {
                                    try
                                    {
                                        // The switch is queued on the dispatcher, so it runs after
                                        // the dialog's Closed handler has returned.
                                        base.Dispatcher.BeginInvoke(() =>
                                        {
                                            IsSetupMode = false;
                                            page.PageRecordStop();
                                            page.Close();
                                            SessionManager.SetSession("MODE", mode);
                                            frmMain.Navigate(new Uri(uri, UriKind.Relative));
                                        });
                                    }
                                    catch (Exception exc)
                                    {
                                        DataMan.Diagnostics.NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", exc.GetBaseException().StackTrace, exc));
                                    }
                                }
                                else
                                {
                                    page.PageRecordStop();
                                    this._DataMan.RequestGetSetupAuth(SEVER_GROUP_ID);
                                }

                            }
                            else
                            {
                                // A No answer re-checks the radio button of the current Mode, so
                                // the menu selection matches the page still shown. With Mode 0, no
                                // button is re-checked.
                                switch (Mode)
                                {
                                    case 1:
                                        this.rbLive.IsChecked = true;
                                        break;
                                    case 2:
                                        this.rbSearch.IsChecked = true;
                                        break;
                                    case 3:
                                        this.rbSetup.IsChecked = true;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            if (cw.DialogResult == true)
                            {
                                // Read once when the dialog closes. If it is already true, the
                                // switch is queued at once. Otherwise a wait window polls it.
                                bool recordInputCheck = page.IsRecordIframeInputCheck();
                                if (mode != "3")
                                {
                                    if (recordInputCheck == true)
                                    {
                                        try
                                        {
                                            base.Dispatcher.BeginInvoke(() =>
                                            {
                                                IsSetupMode = false;
                                                page.PageRecordStop();
                                                page.Close();
                                                SessionManager.SetSession("MODE", mode);
                                                frmMain.Navigate(new Uri(uri, UriKind.Relative));
                                            });
                                        }
                                        catch (Exception exc)
                                        {
                                            DataMan.Diagnostics.NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", exc.GetBaseException().StackTrace, exc));
                                        }
                                    }
                                    else
                                    {
                                        // On each timer tick the wait window asks the page again,
                                        // and it stops its timer once the answer is true.
                                        // Recording stops and the page switch happens only in the
                                        // window's Closed handler.
                                        CommonClassLibrary.CommonWindow.WaitWindow _WaitWindow = new CommonClassLibrary.CommonWindow.WaitWindow();
                                        _WaitWindow.WaitTimerStart();
                                        _WaitWindow.TimerCheckEvent += delegate(object w1, DispatcherTimer w2)
                                        {
                                            _WaitWindow.IsTimerStop = page.IsRecordIframeInputCheck();
                                            if (_WaitWindow.IsTimerStop == true)
                                                _WaitWindow.WaitTimerStop();
                                        };
                                        _WaitWindow.Closed += delegate(object w3, EventArgs w4)
                                        {
                                            base.Dispatcher.BeginInvoke(() =>
                                            {
                                                IsSetupMode = false;
                                                page.PageRecordStop();
                                                page.Close();
                                                SessionManager.SetSession("MODE", mode);
                                                frmMain.Navigate(new Uri(uri, UriKind.Relative));
                                            });
                                        };
                                    }
                                }
                                else
                                {
                                    // For setup, the same wait applies, but the final step stops
                                    // recording and requests setup authority instead of
                                    // navigating.
                                    if (recordInputCheck == true)
                                    {
                                        try
                                        {
                                            base.Dispatcher.BeginInvoke(() =>
                                            {
                                                page.PageRecordStop();
                                                this._DataMan.RequestGetSetupAuth(SEVER_GROUP_ID);
                                            });
                                        }
                                        catch (Exception exc)
                                        {
                                            DataMan.Diagnostics.NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", exc.GetBaseException().StackTrace, exc));
                                        }
                                    }
                                    else
                                    {
                                        CommonClassLibrary.CommonWindow.WaitWindow _WaitWindow = new CommonClassLibrary.CommonWindow.WaitWindow();
                                        _WaitWindow.WaitTimerStart();
                                        _WaitWindow.TimerCheckEvent += delegate(object w1, DispatcherTimer w2)
                                        {
                                            _WaitWindow.IsTimerStop = page.IsRecordIframeInputCheck();
                                            if (_WaitWindow.IsTimerStop == true)
                                                _WaitWindow.WaitTimerStop();
                                        };
                                        _WaitWindow.Closed += delegate(object w3, EventArgs w4)
                                        {
                                            base.Dispatcher.BeginInvoke(() =>
                                            {
                                                page.PageRecordStop();
                                                this._DataMan.RequestGetSetupAuth(SEVER_GROUP_ID);
                                            });
                                        };
                                    }
                                }
                            }
                            else
                            {
                                switch (Mode)
                                {
                                    case 1:
                                        this.rbLive.IsChecked = true;
                                        break;
                                    case 2:
                                        this.rbSearch.IsChecked = true;
                                        break;
                                    case 3:
                                        this.rbSetup.IsChecked = true;
                                        break;
                                }
                            }
                        }
                    };
                    cw.Show();
                }
                else
                {
                    // The page is not recording, so the switch is queued without a dialog. For
                    // setup, authority is requested directly.
                    if (mode != "3")
                    {
                        try
                        {
                            base.Dispatcher.BeginInvoke(() =>
                                                            {
                                                                IsSetupMode = false;
                                                                page.Close();
                                                                SessionManager.SetSession("MODE", mode);
                                                                frmMain.Navigate(new Uri(uri, UriKind.Relative));
                                                            });
                        }
                        catch (Exception exc)
                        {
                            DataMan.Diagnostics.NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", exc.GetBaseException().StackTrace, exc));
                        }
                    }
                    else
                    {
                        this._DataMan.RequestGetSetupAuth(SEVER_GROUP_ID);
                    }
                }
            }

            else
            {
                // With no IWebviewer_Page in frmMain there is no page to close or stop, so the
                // switch happens at once on the current call.
                if (mode != "3")
                {
                    try
                    {
                        IsSetupMode = false;
                        SessionManager.SetSession("MODE", mode);
                        frmMain.Navigate(new Uri(uri, UriKind.Relative));
                    }
                    catch (Exception exc)
                    {
                        DataMan.Diagnostics.NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", exc.GetBaseException().StackTrace, exc));
                    }
                }
                else
                {
                    this._DataMan.RequestGetSetupAuth(SEVER_GROUP_ID);
                }
            }
        }

        /// <summary>
        /// Runs once after the first ConnectCompleted. Checking a radio button raises rb_Checked,
        /// which performs the first navigation. The buttons are then enabled by permission and the
        /// menu is shown.
        /// </summary>
        private void StartPage()
        {
            this.tbTitle.Text = Title;

            // Later checks override earlier ones, so live wins over search and search wins over
            // setup. For example, with search and setup rights but no live right, the start page
            // is SEARCH_PAGE.
            if (Start_Page == 0)
            {
                if (IsEnableSetup == true)
                {
                    Start_Page = (int)Enumerations.StartPage.SETUP_PAGE;
                }
                if (IsEnableSearch == true)
                {
                    Start_Page = (int)Enumerations.StartPage.SEARCH_PAGE;
                }
                if (IsEnableLive == true)
                {
                    Start_Page = (int)Enumerations.StartPage.LIVE_PAGE;
                }
            }

            switch (Start_Page)
            {
                case (int)Enumerations.StartPage.LIVE_PAGE:
                    this.rbLive.IsChecked = true;
                    break;
                case (int)Enumerations.StartPage.SEARCH_PAGE:
                    this.rbSearch.IsChecked = true;
                    break;
                case (int)Enumerations.StartPage.SETUP_PAGE:
                    this.rbSetup.IsChecked = true;
                    break;
            }

            ChangePermission();

            this.spMenu.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Enables each menu radio button only when the matching permission property is true.
        /// </summary>
        private void ChangePermission()
        {
            this.rbLive.IsEnabled = (IsEnableLive == true) ? true : false;
            this.rbSearch.IsEnabled = (IsEnableSearch == true) ? true : false;
            this.rbSetup.IsEnabled = (IsEnableSetup == true) ? true : false;
        }

        /// <summary>
        /// A refresh login is recognised only by the presence of the id init parameter. Its value
        /// is not read here.
        /// </summary>
        private bool IsRefreshLogin()
        {
            if (Application.Current.Host.InitParams.ContainsKey("id") == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the exact string "1" counts as true. A missing parameter or any other value means a
        /// normal browser host.
        /// </summary>
        private bool IsActiveX()
        {
            if (Application.Current.Host.InitParams.ContainsKey("isactivex") == true)
            {
                if (Application.Current.Host.InitParams["isactivex"] == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Completion callback of the asynchronous session clear. It sends the browser back one
        /// history entry after the clear finishes.
        /// </summary>
        private void ClearAllSessionCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            HtmlPage.Window.Invoke("HistoryBack");
        }

        #region JavaScriptable
        /// <summary>
        /// Callable from host-page script. It stops recording on the current main page. When the
        /// page is not yet ready to stop, the method returns at once and the stop happens later,
        /// when the wait window closes.
        /// </summary>
        [ScriptableMember]
        public void ABSRecordingStop()
        {
            CommonClassLibrary.IWebviewer_Page page = frmMain.Content as CommonClassLibrary.IWebviewer_Page;
            if (page != null)
            {
                bool check = page.IsPageRecordCheck();
                if (check == true)
                {
                    bool recordInputCheck = page.IsRecordIframeInputCheck();
                    if (recordInputCheck == false)
                    {
                        // The wait window polls IsRecordIframeInputCheck on its timer. Recording
                        // is stopped only when the window closes.
                        CommonClassLibrary.CommonWindow.WaitWindow _WaitWindow = new CommonClassLibrary.CommonWindow.WaitWindow();
                        _WaitWindow.WaitTimerStart();
                        _WaitWindow.TimerCheckEvent += delegate(object w1, DispatcherTimer w2)
                        {
                            _WaitWindow.IsTimerStop = page.IsRecordIframeInputCheck();
                            if (_WaitWindow.IsTimerStop == true)
                                _WaitWindow.WaitTimerStop();
                        };
                        _WaitWindow.Closed += delegate(object w3, EventArgs w4)
                        {
                            page.PageRecordStop();
                        };
                        return;
                    }
                    page.PageRecordStop();
                }
            }
        }

        /// <summary>
        /// Stops recording on the current main page without any of the readiness checks that
        /// ABSRecordingStop makes.
        /// </summary>
        [ScriptableMember]
        public void RecordingStop()
        {
            CommonClassLibrary.IWebviewer_Page page = frmMain.Content as CommonClassLibrary.IWebviewer_Page;
            if (page != null)
            {
                page.PageRecordStop();
            }
        }

        /// <summary>
        /// Reports false when frmMain holds no IWebviewer_Page. Otherwise it reports the page's own
        /// recording check.
        /// </summary>
        [ScriptableMember]
        public bool IsRecording()
        {
            bool result = false;
            CommonClassLibrary.IWebviewer_Page page = frmMain.Content as CommonClassLibrary.IWebviewer_Page;
            if (page != null)
            {
                result = page.IsPageRecordCheck();
            }
            return result;
        }

        /// <summary>
        /// Returns the page's readiness to stop recording, which is the same check that RecordCheck
        /// and ABSRecordingStop wait on. It returns false when there is no page.
        /// </summary>
        [ScriptableMember]
        public bool IsPossibleRecordingStop()
        {
            bool result = false;
            CommonClassLibrary.IWebviewer_Page page = frmMain.Content as CommonClassLibrary.IWebviewer_Page;
            if (page != null)
            {
                result = page.IsRecordIframeInputCheck();
            }
            return result;
        }

        /// <summary>
        /// Lets host-page script use the same translation tables as the Silverlight UI.
        /// </summary>
        [ScriptableMember]
        public string GetTransText(string eng_msg)
        {
            return LangLib_SL.MultilingualOperation.GetTransText(eng_msg);
        }

        /// <summary>
        /// Disconnects the server group and passes the negation of bSessionKeep as the second
        /// argument, so WindowUnload(true) calls Disconnect with false.
        /// </summary>
        [ScriptableMember]
        public void WindowUnload(bool bSessionKeep)
        {
            this._DataMan.Disconnect(SEVER_GROUP_ID, !bSessionKeep);
        }

        #endregion
    }
}
