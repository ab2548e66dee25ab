/*
 * Shows whether the NTP server service is running and lets the user start or stop it. On load it
 * subscribes to MainSystem.UIEvent and reads the current state from SettingSystem.GetNtpData2. On
 * unload it unsubscribes. Start and Stop send a request through SettingSystem.RequestNtpServerType
 * and disable both buttons. Only a later NtpServer_OK event re-enables one button, according to
 * the status it reports. The status text, server address and button flags are dependency
 * properties, and the address is filled once in the constructor from the system setting's NIC
 * bytes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI.Common.Main;
using SETUP_UI.Common;
using DataMan.Structs;
using DataMan.Utility;
using SETUP_UI.SystemSetup.Setting;

namespace SETUP_UI
{
    public partial class NTPServer : ChildWindow
    {
        #region WindowsApp Global Variable

        /// <summary>
        /// Shared singletons: settingSystem reads NTP data and sends start/stop requests, while
        /// main supplies the system setting and raises the UI events this window handles.
        /// </summary>
        private SettingSystem settingSystem = SettingSystem.Instance();
        private MainSystem main = MainSystem.Instance();
        #endregion

        #region WindowApp's Variable

        /// <summary>
        /// Its change callback forwards to the overridable instance hook OnNtpServerStatusChanged.
        /// </summary>
        public static readonly DependencyProperty NtpServerStatusProperty =
        DependencyProperty.Register("NtpServerStatus", typeof(string), typeof(NTPServer), new PropertyMetadata("", OnNtpServerStatusChanged));


        public static readonly DependencyProperty NtpServerIpAddressProperty =
        DependencyProperty.Register("NtpServerIpAddress", typeof(string), typeof(NTPServer), new PropertyMetadata("", OnNtpServerIpAddressChanged));

        /// <summary>
        /// Both button flags default to false until SetServerState or main_UIEvent assigns them.
        /// </summary>
        public static readonly DependencyProperty StartButtonStatusProperty =
                DependencyProperty.Register("StartButtonStatus", typeof(bool), typeof(NTPServer), new PropertyMetadata(false));


        public static readonly DependencyProperty StopButtonStatusProperty =
                DependencyProperty.Register("StopButtonStatus", typeof(bool), typeof(NTPServer), new PropertyMetadata(false));
        #endregion

        #region Window Initialise

        public NTPServer()
        {
            InitializeComponent();
            // The subscription to main lives in the Loaded/Unloaded pair, so the handler is
            // detached when the window is unloaded.
            Loaded += new RoutedEventHandler(NTPServer_Loaded);
            Unloaded += new RoutedEventHandler(NTPServer_Unloaded);

            this.btn_Start.Click += new System.Windows.RoutedEventHandler(btn_Start_Click);
            this.btn_Stop.Click += new System.Windows.RoutedEventHandler(btn_Stop_Click);
            this.btn_Close.Click += new System.Windows.RoutedEventHandler(btn_Close_Click);


            // Captions are translated before the address is read, so the window never shows
            // untranslated labels.
            SetLanguage();
            VNP_SYSTEM_SETTING setting = main.GetSetting();
            if (setting != null)
            {
                // Copies the 16 bytes at offset 562 of system_nic and converts them to the address
                // string; if GetSetting returns null, the address keeps its empty default.
                byte[] backupNtpServerIpAddress = new byte[16];
                Array.Copy(setting.system_nic, 562, backupNtpServerIpAddress, 0, 16);
                NtpServerIpAddress = ObjectByteArrayConverter.ByteArrayToString(backupNtpServerIpAddress);

            }
        }

        #endregion


        #region Window control method

        public void SetLanguage()
        {
            // Each caption passes its English key through GetTransText, so the displayed text
            // follows the current language.
            Title = LangLib_SL.MultilingualOperation.GetTransText("NTP Server");
            tbServiceStatus.Text = LangLib_SL.MultilingualOperation.GetTransText("Service Status");
            tbNTPServerAddress.Text = LangLib_SL.MultilingualOperation.GetTransText("NTP Server Address");
            btn_Start.Content = LangLib_SL.MultilingualOperation.GetTransText("Start");
            btn_Stop.Content = LangLib_SL.MultilingualOperation.GetTransText("Stop");
            btn_Close.Content = LangLib_SL.MultilingualOperation.GetTransText("Close");
        }

        // Executes when the window is unloaded.
        void NTPServer_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Delegates compare equal by target and method, so this new delegate instance removes
            // the one added in NTPServer_Loaded.
            main.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }

        #endregion



        #region Public methods

        #region WindowApp Global Variable's accessors

        public bool StartButtonStatus
        {
            get { return (bool)GetValue(StartButtonStatusProperty); }
            set { SetValue(StartButtonStatusProperty, value); }
        }

        public bool StopButtonStatus
        {
            get { return (bool)GetValue(StopButtonStatusProperty); }
            set { SetValue(StopButtonStatusProperty, value); }
        }



        public String NtpServerStatus
        {
            get { return (String)GetValue(NtpServerStatusProperty); }
            set { SetValue(NtpServerStatusProperty, value); }
        }

        public String NtpServerIpAddress
        {
            get { return (String)GetValue(NtpServerIpAddressProperty); }
            set { SetValue(NtpServerIpAddressProperty, value); }
        }
     

        #endregion
        #endregion

        /// <summary>
        /// Maps the stored server_status: 0 means stopped, so the status reads the translated
        /// "Stop" and only Start is enabled; any other value reads "Start" and only Stop is
        /// enabled.
        /// </summary>
        private void SetServerState()
        {
            VNP_NTP ntp_data = settingSystem.GetNtpData2();

            if (ntp_data.server_status == 0)
            {
               NtpServerStatus = LangLib_SL.MultilingualOperation.GetTransText("Stop");
                StartButtonStatus = true;
                StopButtonStatus = false;
            }
            else
            {
                NtpServerStatus = LangLib_SL.MultilingualOperation.GetTransText("Start");
                StartButtonStatus = false;
                StopButtonStatus = true;
               
            }
        }


        #region WindowApp Global Variable's event

        /// <summary>
        /// These instance hooks are empty here, and a subclass can override them to react to
        /// property changes.
        /// </summary>
        protected virtual void OnNtpServerStatusChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnNtpServerIpAddressChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// This static callback is registered in PropertyMetadata and routes the change to the
        /// instance hook of the window whose property changed.
        /// </summary>
        private static void OnNtpServerStatusChanged(
        DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as NTPServer).OnNtpServerStatusChanged(e);
        }

       
        private static void OnNtpServerIpAddressChanged(
          DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as NTPServer).OnNtpServerIpAddressChanged(e);
        }

        #endregion

        #region 由MainSystem Class派發出來使用者要求動作的Event



        /// <summary>
        /// Only NtpServer_OK is acted on, and its VNP_NTP_SERVER payload uses the same mapping as
        /// SetServerState; for example, status 1 shows "Start" and enables only Stop.
        /// </summary>
        void main_UIEvent(object sender, UIEventArgs e)
        {
            if (e.Description == UI_RESPONSE.NtpServer_OK)
            {
                VNP_NTP_SERVER data = e.Data as VNP_NTP_SERVER;
                if (data.status == 0)
                {
                    NtpServerStatus = LangLib_SL.MultilingualOperation.GetTransText("Stop");
                    StartButtonStatus = true;
                    StopButtonStatus = false;
                }
                else
                {
                    NtpServerStatus = LangLib_SL.MultilingualOperation.GetTransText("Start");
                    StartButtonStatus = false;
                    StopButtonStatus = true;
                }
            }
        }
        #endregion


        #region UI Event method

        // Executes when the window is loaded.
        void NTPServer_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The handler is subscribed before the state is read, so responses to later requests
            // update this window.
            main.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
            SetServerState();
        }


        #region btn event

        private void btn_Start_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons stay disabled while the request is pending, and they return only when
            // main_UIEvent receives NtpServer_OK.
            StartButtonStatus = false;
            StopButtonStatus = false;
            // The Start button sends 1.
            settingSystem.RequestNtpServerType(1);
        }

        private void btn_Stop_Click(object sender, RoutedEventArgs e)
        {
            StartButtonStatus = false;
            StopButtonStatus = false;
            // The Stop button sends 0, matching server_status 0, which the code treats as stopped.
            settingSystem.RequestNtpServerType(0);
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the ChildWindow with a positive result.
            this.DialogResult = true;
        }

        #endregion

        #endregion
    }
}
