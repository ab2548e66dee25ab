/*
 * Hosts the setup screen: a main tab control with six areas (hardware, recording, event, backup,
 * network, system), each with a sub-tab strip and frames that hold the individual setup pages.
 * Host-facing properties and device callbacks are forwarded to the shared MainSystem singleton,
 * which also raises UI events back here. Most navigation goes through the parameterless
 * NaviPage(): it collapses every frame, closes the page in the frame shown last, reads the
 * selected main tab and that tab's sub-tab Tag, and shows and opens the matching frame, which it
 * keeps in the frame field. Open and Close bracket each use of the page by subscribing and
 * unsubscribing the MainSystem and language-change handlers. The permission bitmask decides which
 * tabs are enabled and which tab is selected on load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Windows.Navigation;
using DataMan;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structure;
using LangLib_SL;

using CommonClassLibrary;

namespace SETUP_UI
{
    public partial class Setup : Page, IWebviewer_Page
    {
        /// <summary>
        /// Bitmask of Permission flags; SetMenu and Setup_Loaded test it one bit per main tab.
        /// </summary>
        private int userPermission = 0;
        /// <summary>
        /// Shared singleton: every property setter and device callback here writes into it, so
        /// state set through this page is visible to whatever else uses MainSystem.Instance().
        /// </summary>
        private SETUP_UI.Common.Main.MainSystem mainSystem = SETUP_UI.Common.Main.MainSystem.Instance();
        /// <summary>
        /// Frame currently shown, or null before the first navigation or when the sub-tab Tag
        /// matches no page; Open, Close and NaviPage use it to reach the active ISubPage.
        /// </summary>
        private System.Windows.Controls.Frame frame = null;

        /// <summary>
        /// Static, so one subscription list is shared by every Setup instance rather than kept per
        /// page.
        /// </summary>
        public static event RoutedEventHandler OnRestart;

        /// <summary>
        /// Raises OnRestart with null sender and null arguments, so handlers cannot tell which page
        /// or control asked for the restart.
        /// </summary>
        public static void Restart()
        {
            OnRestart(null, null);
        }

        public DataMan.DataMan _DataMan { get; set; }

        /// <summary>
        /// Write-only pass-through; the value lives only in MainSystem, so nothing reads it back
        /// from this page.
        /// </summary>
        public uint UserID
        {
            set
            {
                mainSystem._useruid = value;
            }
        }

        /// <summary>
        /// The setter both records the mask in MainSystem and re-applies SetMenu at once, so
        /// changing permissions while the page is shown enables or disables tabs immediately.
        /// </summary>
        public int UserPermission
        {
            get 
            { 
                return userPermission; 
            }
            set
            {
                userPermission = value;
                mainSystem._userPermission = userPermission;
                // SetMenu runs on every assignment, even when the value is unchanged.
                SetMenu(userPermission);
            }
        }

        /// <summary>
        /// Forwarded unchanged to MainSystem; this page keeps no copy.
        /// </summary>
        public DataMan.Structs.VNP_RES_TIMEZONE_INFO TimezoneInfo
        {
            set
            {
                mainSystem.SetTimeZoneInfo(value);
            }
        }

        /// <summary>
        /// Stored straight into MainSystem's maxChannel field with no range check here.
        /// </summary>
        public int MaxChannel
        {
            set 
            {
                mainSystem.maxChannel = value;
            }
        }

        /// <summary>
        /// Device events from DataMan are relayed to MainSystem; the null test only skips the call,
        /// so events that arrive without a MainSystem are dropped silently.
        /// </summary>
        public void dm_Event(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            if(mainSystem != null)
                mainSystem.dm_Event(serverGroupID, serverID, e);
        }

        /// <summary>
        /// Same relay as dm_Event, for device responses instead of unsolicited events.
        /// </summary>
        public void dm_Response(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            if (mainSystem != null)
                mainSystem.dm_Response(serverGroupID, serverID, e);
        }

        public void RegisterDataMan(DataMan.DataMan dataman)
        {
            mainSystem.RegisterDataMan(dataman);
        }

        public void UnregisterDataMan()
        {
            mainSystem.UnregisterDataMan();
        }

        /// <summary>
        /// Only builds the XAML tree and defers all wiring to Setup_Loaded, because the named
        /// controls and frames are used there.
        /// </summary>
        public Setup()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(Setup_Loaded);
        }

        /// <summary>
        /// Re-translates the main tab headers, then the six sub-tab strips, then every setup page
        /// in every frame, so a language change reaches pages that are not currently visible too.
        /// Each cast assumes the frame's Content is the page type named for it.
        /// </summary>
        void MultilingualOperation_LanguageChanged(object sender, EventArgs e)
        {
            this.SetLanguage();

            this.hardwareSubTab1.SetLanguage();
            this.recordingSubTab1.SetLanguage();
            this.eventSubTab1.SetLanguage();
            this.backupSubTab1.SetLanguage();
            this.networkSubTab1.SetLanguage();
            this.systemSubTab1.SetLanguage();

            //////////////////////////
            SETUP_UI.HardwareSetup.Register.RegisterPage registerPage = this.cfHardwareRegister.Content as SETUP_UI.HardwareSetup.Register.RegisterPage;
            registerPage.SetLanguage();

            SETUP_UI.HardwareSetup.Activation.ActivationPage activationPage = this.cfHardwareActivatrion.Content as SETUP_UI.HardwareSetup.Activation.ActivationPage;
            activationPage.SetLanguage();

            SETUP_UI.HardwareSetup.Camera.CameraPage cameraPage = this.cfHardwareCamera.Content as SETUP_UI.HardwareSetup.Camera.CameraPage;
            cameraPage.SetLanguage();

            SETUP_UI.HardwareSetup.Video.VideoPage videoPage = this.cfHardwareVideo.Content as SETUP_UI.HardwareSetup.Video.VideoPage;
            videoPage.SetLanguage();
            //////////////////////////

            SETUP_UI.RecordingSetup.GaldaNor.GaldaNorPage galdanorPage = this.cfRecordingServer.Content as SETUP_UI.RecordingSetup.GaldaNor.GaldaNorPage;
            galdanorPage.SetLanguage();

            SETUP_UI.RecordingSetup.Schedule.SchedulePage schedulePage = this.cfRecordingSchedule.Content as SETUP_UI.RecordingSetup.Schedule.SchedulePage;
            schedulePage.SetLanguage();

            SETUP_UI.RecordingSetup.Event.EventPage eventPage = this.cfRecordingEvent.Content as SETUP_UI.RecordingSetup.Event.EventPage;
            eventPage.SetLanguage();

            SETUP_UI.RecordingSetup.Camera.CameraPage cameraRecordingPage = this.cfRecordingCamera.Content as SETUP_UI.RecordingSetup.Camera.CameraPage;
            cameraRecordingPage.SetLanguage();
            //////////////////////////

            SETUP_UI.EventSetup.Camera.CameraPage cameraEventPage = this.cfEventCamera.Content as SETUP_UI.EventSetup.Camera.CameraPage;
            cameraEventPage.SetLanguage();

            SETUP_UI.EventSetup.EMail.EMailPage emailPage = this.cfEventEMail.Content as SETUP_UI.EventSetup.EMail.EMailPage;
            emailPage.SetLanguage();

            SETUP_UI.EventSetup.AlertSound.AlertSoundPage alertSoundPage = this.cfEventSound.Content as SETUP_UI.EventSetup.AlertSound.AlertSoundPage;
            alertSoundPage.SetLanguage();

            SETUP_UI.EventSetup.PreSet.PreSetPage preSetPage = this.cfEventPreset.Content as SETUP_UI.EventSetup.PreSet.PreSetPage;
            preSetPage.SetLanguage();
            //////////////////////////
            
            SETUP_UI.BackUp.Schedule.SchedulePage bakSchedulePage = this.cfBackupSchedule.Content as SETUP_UI.BackUp.Schedule.SchedulePage;
            bakSchedulePage.SetLanguage();

            SETUP_UI.BackUp.NetworkDrive.NetworkDrivePage networkBackupPage = this.cfBackupNetwork.Content as SETUP_UI.BackUp.NetworkDrive.NetworkDrivePage;
            networkBackupPage.SetLanguage();

            //////////////////////////

            SETUP_UI.NetworkSetup.Network.NetworkPage networkPage = this.cfNetworkInterface.Content as SETUP_UI.NetworkSetup.Network.NetworkPage;
            networkPage.SetLanguage();

            SETUP_UI.NetworkSetup.DDNS.DDNSPage ddnsPage = this.cfNetworkDdns.Content as SETUP_UI.NetworkSetup.DDNS.DDNSPage;
            ddnsPage.SetLanguage();

            //////////////////////////

            SETUP_UI.SystemSetup.User.UserPage userPage = this.cfSystemUser.Content as SETUP_UI.SystemSetup.User.UserPage;
            userPage.SetLanguage();

            SETUP_UI.SystemSetup.Setting.SettingPage settingPage = this.cfSystemSetting.Content as SETUP_UI.SystemSetup.Setting.SettingPage;
            settingPage.SetLanguage();

            SETUP_UI.SystemSetup.Log.LogPage logPage = this.cfSystemLog.Content as SETUP_UI.SystemSetup.Log.LogPage;
            logPage.SetLanguage();
        }

        /// <summary>
        /// Subscribes with remove-then-add: removing a delegate that is not attached does nothing,
        /// so calling Open repeatedly, or after Setup_Loaded already subscribed, leaves exactly one
        /// subscription of each handler.
        /// </summary>
        public void Open()
        {
            mainSystem.UIEvent -= new MainSystem.UIEventSink(this.main_UIEvent);
            mainSystem.UIEvent += new MainSystem.UIEventSink(this.main_UIEvent);
            MultilingualOperation.LanguageChanged -= new EventHandler(MultilingualOperation_LanguageChanged);
            MultilingualOperation.LanguageChanged += new EventHandler(MultilingualOperation_LanguageChanged);

            // A frame remembered from an earlier session is reopened as it was, so the user
            // returns to the last page; only the first Open runs full navigation.
            if(frame != null)
            {
                ISubPage subPage = frame.Content as ISubPage;
                if (subPage != null)
                    subPage.OpenPage();
            }
            else
                NaviPage();
        }

        /// <summary>
        /// Closes the active page first, then asks MainSystem to release media and setup
        /// authorization and to drop DataMan, and only then unsubscribes. The frame field is kept,
        /// so the next Open reopens the same page.
        /// </summary>
        public void Close()
        {
            if (frame != null)
            {
                ISubPage subPage = frame.Content as ISubPage;
                if (subPage != null)
                    subPage.ClosePage();
            }

            // The argument 1 is passed through to MainSystem as is.
            mainSystem.RequestMediaClose(1);
            mainSystem.RetSetupAuth();
            mainSystem.UnregisterDataMan();

            mainSystem.UIEvent -= new MainSystem.UIEventSink(this.main_UIEvent);
            MultilingualOperation.LanguageChanged -= new EventHandler(MultilingualOperation_LanguageChanged);
        }

        /// <summary>
        /// Jumps to a given main tab and sub-page: the sub-page name is stored in that area's
        /// sub-tab Tag, which the parameterless NaviPage later reads. The default of -1 does
        /// nothing. Example: NaviPage(0, "HwVideoPage") sets hardwareSubTab1.Tag to "HwVideoPage",
        /// then selects tab 0.
        /// </summary>
        private void NaviPage(int nMainPage = -1, string strSubPage = "")
        {
            if (nMainPage > -1)
            {
                switch (nMainPage)
                {
                    case 0:
                        hardwareSubTab1.Tag = strSubPage;
                        hardwareSubTab1.UpdateButton();
                        break;
                    case 1:
                        recordingSubTab1.Tag = strSubPage;
                        recordingSubTab1.UpdateButton();
                        break;
                    case 2:
                        eventSubTab1.Tag = strSubPage;
                        eventSubTab1.UpdateButton();
                        break;
                    case 3:
                        backupSubTab1.Tag = strSubPage;
                        backupSubTab1.UpdateButton();
                        break;
                    case 4:
                        networkSubTab1.Tag = strSubPage;
                        networkSubTab1.UpdateButton();
                        break;
                    case 5:
                        systemSubTab1.Tag = strSubPage;
                        systemSubTab1.UpdateButton();
                        break;
                    default:
                        break;
                }

                // Selecting the tab fires the SelectionChanged handler from Setup_Loaded when the
                // index changes, and that handler runs NaviPage() to show the frame named by the
                // Tag just set.
                MainTab.SelectedIndex = nMainPage;
            }
        }

        /// <summary>
        /// Shows the page for the current main tab and sub-tab. Open calls this overload, since C#
        /// prefers a candidate that needs no default arguments over NaviPage(int, string).
        /// </summary>
        private void NaviPage()
        {
            // mn is the main tab index; sn is the sub-page name taken from that tab's sub-tab Tag.
            int mn = -1;
            string sn = "";

            // Pre Processing
            cfHardwareRegister.Visibility = Visibility.Collapsed;
            // Hiding all nineteen frames first means that at most one frame is visible afterwards,
            // and none if the name is unknown.
            cfHardwareActivatrion.Visibility = Visibility.Collapsed;
            cfHardwareCamera.Visibility = Visibility.Collapsed;
            cfHardwareVideo.Visibility = Visibility.Collapsed;

            cfRecordingServer.Visibility = Visibility.Collapsed;
            cfRecordingSchedule.Visibility = Visibility.Collapsed;
            cfRecordingEvent.Visibility = Visibility.Collapsed;
            cfRecordingCamera.Visibility = Visibility.Collapsed;

            cfEventCamera.Visibility = Visibility.Collapsed;
            cfEventEMail.Visibility = Visibility.Collapsed;
            cfEventSound.Visibility = Visibility.Collapsed;
            cfEventPreset.Visibility = Visibility.Collapsed;

            cfBackupSchedule.Visibility = Visibility.Collapsed;
            cfBackupNetwork.Visibility = Visibility.Collapsed;

            cfNetworkInterface.Visibility = Visibility.Collapsed;
            cfNetworkDdns.Visibility = Visibility.Collapsed;

            cfSystemUser.Visibility = Visibility.Collapsed;
            cfSystemSetting.Visibility = Visibility.Collapsed;
            cfSystemLog.Visibility = Visibility.Collapsed;
            //--

            if (frame != null)
            {
                // The previous page is closed before the new one is chosen, even when the same
                // frame will be opened again.
                ISubPage subPage = frame.Content as ISubPage;
                if (subPage != null)
                    subPage.ClosePage();
            }

            // Index values 0 to 5 follow the same tab order as in NaviPage(int, string) and
            // SetMenu; any other index leaves sn empty.
            mn = MainTab.SelectedIndex;

            switch(mn)
            {
                case 0:
                    sn = hardwareSubTab1.Tag.ToString();
                    break;
                case 1:
                    sn = recordingSubTab1.Tag.ToString();
                    break;
                case 2:
                    sn = eventSubTab1.Tag.ToString();
                    break;
                case 3:
                    sn = backupSubTab1.Tag.ToString();
                    break;
                case 4:
                    sn = networkSubTab1.Tag.ToString();
                    break;
                case 5:
                    sn = systemSubTab1.Tag.ToString();
                    break;
                default:
                    break;
            }

            // Clearing frame first means an unknown or empty name leaves no active frame, so later
            // Open and Close calls skip the sub-page step.
            frame = null;
            // Tag strings must match these literals exactly; they are the only link between a
            // sub-tab button and its frame.
            switch (sn)
            {
                case "HwRegisterPage":
                    frame = cfHardwareRegister;
                    break;
                case "HwActivationPage":
                    frame = cfHardwareActivatrion;
                    break;
                case "HwCameraPage":
                    frame = cfHardwareCamera;
                    break;
                case "HwVideoPage":
                    frame = cfHardwareVideo;
                    break;

                case "RecCameraPage":
                    frame = cfRecordingCamera;
                    break;
                case "RecEventPage":
                    frame = cfRecordingEvent;
                    break;
                case "RecGaldaNorPage":
                    frame = cfRecordingServer;
                    break;
                case "RecSchedulePage":
                    frame = cfRecordingSchedule;
                    break;

                case "EvtAlertSoundPage":
                    frame = cfEventSound;
                    break;
                case "EvtCameraPage":
                    frame = cfEventCamera;
                    break;
                case "EvtEmailPage":
                    frame = cfEventEMail;
                    break;
                case "EvtPreSetPage":
                    frame = cfEventPreset;
                    break;

                case "BakNetworkDrivePage":
                    frame = cfBackupNetwork;
                    break;
                case "BakSchedulePage":
                    frame = cfBackupSchedule;
                    break;

                case "NetNetworkPage":
                    frame = cfNetworkInterface;
                    break;
                case "NetDDNSPage":
                    frame = cfNetworkDdns;
                    break;

                case "SysLogPage":
                    frame = cfSystemLog;
                    break;
                case "SysSettingPage":
                    frame = cfSystemSetting;
                    break;
                case "SysUserPage":
                    frame = cfSystemUser;
                    break;
                default:
                    break;
            }

            if (frame != null)
            {
                // destnation seting
                if (frame.Content == null)
                {
                    // The frame has not loaded its page yet, so showing and opening wait for
                    // Navigated. The handler reads the frame field when it fires, not the frame it
                    // was attached to, so it acts on whatever frame is current at that moment.
                    frame.Navigated += delegate(object obj, NavigationEventArgs nea)
                    {
                        if (frame != null)
                        {
                            frame.Visibility = Visibility.Visible;
                            ISubPage subPage = frame.Content as ISubPage;
                            if (subPage != null)
                                subPage.OpenPage();
                        }
                    };
                }
                else
                {
                    // Post processing
                    frame.Visibility = Visibility.Visible;
                    // The page is already loaded, so it is shown and opened at once.
                    ISubPage subPage = frame.Content as ISubPage;
                    if (subPage != null)
                        subPage.OpenPage();
                }
            }
        }

        /// <summary>
        /// Reacts to UI notifications raised by MainSystem.
        /// </summary>
        void main_UIEvent(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                case UI_RESPONSE.DISKFull:
                    /*
                    {0}: drive is full
                    */
                    string txtInfo = MultilingualOperation.GetTransText("{0}: drive is full");
                    // e.Data is cast to string and fills the {0} slot of the translated message.
                    CommonWindow.WindowManager.ShowErrWindow(new string[] { string.Format(txtInfo, (string)e.Data) });
                    break;

                case UI_RESPONSE.WaitStart_Event:
                    // While MainSystem reports a wait in progress, a zero mask disables every tab
                    // and sub-tab strip.
                    SetMenu(0);
                    break;

                case UI_RESPONSE.WaitEnd_Event:
                    // Re-applies the stored mask, so tabs disabled during the wait come back
                    // exactly as the user's permissions allow.
                    SetMenu(UserPermission);
                    break;
            }
        }

        /// <summary>
        /// Wires navigation and picks the starting tab. Its subscriptions to MainSystem and
        /// language changes use the same remove-then-add pattern as Open, so the two do not double
        /// up.
        /// </summary>
        private void Setup_Loaded(object sender, RoutedEventArgs e)
        {
            mainSystem.UIEvent -= new MainSystem.UIEventSink(this.main_UIEvent);
            mainSystem.UIEvent += new MainSystem.UIEventSink(this.main_UIEvent);
            MultilingualOperation.LanguageChanged -= new EventHandler(MultilingualOperation_LanguageChanged);
            MultilingualOperation.LanguageChanged += new EventHandler(MultilingualOperation_LanguageChanged);

            // Main Tab style binding
            MainTab.SelectionChanged += delegate(object obj, SelectionChangedEventArgs sce)
            {
                // Any main tab change re-runs full navigation, including changes made by
                // NaviPage(int, string).
                NaviPage();
            };

            // Tab event handler
            hardwareSubTab1.TabNavigate += delegate(object obj, MainTabNavigateEventArg sce)
            {
                // Each sub-tab strip raises TabNavigate after the user picks a sub-page; the
                // handler ignores the event data and re-reads the Tag in NaviPage().
                NaviPage();
            };

            recordingSubTab1.TabNavigate += delegate(object obj, MainTabNavigateEventArg sce)
            {
                NaviPage();
            };

            eventSubTab1.TabNavigate += delegate(object obj, MainTabNavigateEventArg sce)
            {
                NaviPage();
            };

            backupSubTab1.TabNavigate += delegate(object obj, MainTabNavigateEventArg sce)
            {
                NaviPage();
            };

            networkSubTab1.TabNavigate += delegate(object obj, MainTabNavigateEventArg sce)
            {
                NaviPage();
            };

            systemSubTab1.TabNavigate += delegate(object obj, MainTabNavigateEventArg sce)
            {
                NaviPage();
            };

            // Menu Navi
            cfRecordingServer.Navigated += delegate(object obj, NavigationEventArgs nav)
            {
                // Each time the recording-server frame navigates, a click handler is attached to
                // its video-setting button; the click jumps to the hardware tab's video page
                // through NaviPage(0, "HwVideoPage").
                SETUP_UI.RecordingSetup.GaldaNor.GaldaNorPage galdanorPage = cfRecordingServer.Content as SETUP_UI.RecordingSetup.GaldaNor.GaldaNorPage;
                galdanorPage.btnVideoSetting.Click += delegate(object btn, RoutedEventArgs rer)
                {
                    NaviPage(0, "HwVideoPage");
                };
            };

            // The checks run from System up to Recording and each match overwrites the last, so
            // the earliest tab the user may use wins. Example: a mask with EVENT and SYSTEM set
            // selects tab_event.
            object selectTabFirst = null;

            if ((UserPermission & (int)Permission.SYSTEM) != 0)
            {
                selectTabFirst = tab_system;
            }
            if ((UserPermission & (int)Permission.NETWORK) != 0)
            {
                selectTabFirst = tab_network;
            }
            if ((UserPermission & (int)Permission.BACKUP) != 0)
            {
                selectTabFirst = tab_backup;
            }
            if ((UserPermission & (int)Permission.EVENT) != 0)
            {
                selectTabFirst = tab_event;
            }
            if ((UserPermission & (int)Permission.RECORDING) != 0)
            {
                selectTabFirst = tab_recording;
            }
            if ((UserPermission & (int)Permission.HARDWARE) != 0)
            {
                // With hardware permission the default tab is left selected, and the register page
                // is shown and opened when its frame finishes navigating.
                cfHardwareRegister.Navigated += delegate(object obj, NavigationEventArgs nea)
                {
                    this.cfHardwareRegister.Visibility = Visibility.Visible;
                    SETUP_UI.HardwareSetup.Register.RegisterPage registerPage = cfHardwareRegister.Content as SETUP_UI.HardwareSetup.Register.RegisterPage;
                    registerPage.OpenPage();
                };
            }
            else
            {
                // Without hardware permission the chosen tab is selected instead; if no bit
                // matched it is null, and an error window reports that no permission is held.
                MainTab.SelectedItem = selectTabFirst;
                if (null == selectTabFirst)
                {
                    CommonWindow.WindowManager.ShowErrWindow(new string[] { "NO PERMISSION" });
                }
            }

            // Headers are translated last, after the handlers and the starting tab are set up.
            SetLanguage();
        }

        /// <summary>
        /// Only the six main tab headers are set here; sub-tabs and pages translate themselves in
        /// their own SetLanguage.
        /// </summary>
        private void SetLanguage()
        {
            /*
            Hardware
            Recording
            Event
            Backup
            Network
            System
            */

            this.tab_hardware.Header = MultilingualOperation.GetTransText("Hardware");
            this.tab_recording.Header = MultilingualOperation.GetTransText("Recording");
            this.tab_event.Header = MultilingualOperation.GetTransText("Event");
            this.tab_backup.Header = MultilingualOperation.GetTransText("Backup");
            this.tab_network.Header = MultilingualOperation.GetTransText("Network");
            this.tab_system.Header = MultilingualOperation.GetTransText("System");
        }


        /// <summary>
        /// These IWebviewer_Page members return fixed values whatever the page state.
        /// </summary>
        public bool IsPageRecordCheck()
        {
            return false;
        }

        public bool IsPageRecordStopCheck()
        {
            return true;
        }

        public bool IsRecordIframeInputCheck()
        {
            return true;
        }

        public void PageRecordStop()
        {
        }

        /// <summary>
        /// Enables each main tab together with its sub-tab strip when the matching permission bit
        /// is set, and disables both otherwise. Example: HARDWARE | EVENT enables two areas and
        /// disables the other four; 0 disables all six.
        /// </summary>
        private void SetMenu(int permission)
        {
            if ((permission & (int)Permission.HARDWARE) != 0)
            {
                this.tab_hardware.IsEnabled = true;
                this.hardwareSubTab1.IsEnabled = true;
            }
            else
            {
                this.tab_hardware.IsEnabled = false;
                this.hardwareSubTab1.IsEnabled = false;
            }

            if ((permission & (int)Permission.RECORDING) != 0)
            {
                this.tab_recording.IsEnabled = true;
                this.recordingSubTab1.IsEnabled = true;
            }
            else
            {
                this.tab_recording.IsEnabled = false;
                this.recordingSubTab1.IsEnabled = false;
            }

            if ((permission & (int)Permission.EVENT) != 0)
            {
                this.tab_event.IsEnabled = true;
                this.eventSubTab1.IsEnabled = true;
            }
            else
            {
                this.tab_event.IsEnabled = false;
                this.eventSubTab1.IsEnabled = false;
            }

            if ((permission & (int)Permission.BACKUP) != 0)
            {
                this.tab_backup.IsEnabled = true;
                this.backupSubTab1.IsEnabled = true;
            }
            else
            {
                this.tab_backup.IsEnabled = false;
                this.backupSubTab1.IsEnabled = false;
            }

            if ((permission & (int)Permission.NETWORK) != 0)
            {
                this.tab_network.IsEnabled = true;
                this.networkSubTab1.IsEnabled = true;
            }
            else
            {
                this.tab_network.IsEnabled = false;
                this.networkSubTab1.IsEnabled = false;
            }

            if ((permission & (int)Permission.SYSTEM) != 0)
            {
                this.tab_system.IsEnabled = true;
                this.systemSubTab1.IsEnabled = true;
            }
            else
            {
                this.tab_system.IsEnabled = false;
                this.systemSubTab1.IsEnabled = false;
            }
        }
    }
}
