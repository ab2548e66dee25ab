/*
 * Shows and saves system settings: a sequence delay kept in isolated-storage site settings, plus
 * the overwrite option and IP filter list read from `MainSystem`. `OpenPage` fills the delay combo
 * box, loads the current values and subscribes to `MainSystem` UI events; `ClosePage` removes that
 * subscription. Apply gathers the user-control values into a `SystemSetting` and passes it to
 * `SettingSystem`. A `ResponseObjectList_OK` event reloads the displayed values, and the remaining
 * buttons open separate configuration windows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common;
using ScheduleClassLibrary.Register;

using System.IO.IsolatedStorage;

using LangLib_SL;
using CommonClassLibrary.CommonWindow;
using SETUP_UI.SystemSetup.Setting.Functions;

namespace SETUP_UI.SystemSetup.Setting
{
    public partial class SettingPage : Page, ISubPage
    {
        /// <summary>
        /// A single instance is reused across Apply clicks; each apply overwrites its fields before
        /// it is handed on.
        /// </summary>
        SystemSetting systemSetting = new SystemSetting();
        SettingSystem settingSystem = SettingSystem.Instance();
        MainSystem mainSystem = MainSystem.Instance();

        /// <summary>
        /// Isolated-storage key for the delay in seconds, a multiple of 10 written by
        /// `SetSettingData`.
        /// </summary>
        private const string sequenceKey = "SequenceDelay";

        public SettingPage()
        {
            InitializeComponent();
            btn_NTPServer.Click += new RoutedEventHandler(btn_NTPServer_Click);
            btn_Galdanor.Click += new RoutedEventHandler(btn_Galdanor_Click);
            btn_RestartSetting.Click += new RoutedEventHandler(btn_RestartSetting_Click);
            btn_NTPClient.Click += new RoutedEventHandler(btn_NTPClient_Click);
            btn_Apply.Click += new RoutedEventHandler(btn_Apply_Click);
            SetLanguage();            
        }

        public void SetLanguage()
        {
            uc_OverwriteOption.SetLanguage();
            uc_IpFilter.SetLanguage();
            uc_ToolInitialization.SetLanguage();

            btn_NTPServer.Content = MultilingualOperation.GetTransText("NTP Server");
            btn_NTPClient.Content = MultilingualOperation.GetTransText("NTP Client");
            btn_RestartSetting.Content = MultilingualOperation.GetTransText("Restart setting");
            btn_Galdanor.Content = MultilingualOperation.GetTransText("BribeNex ware Config");
            btn_Apply.Content = MultilingualOperation.GetTransText("Apply");

            tbLanguage.Text = MultilingualOperation.GetTransText("Language");
            tbOverwriteOption.Text = MultilingualOperation.GetTransText("Overwrite Option");
            tbIPFilter.Text = MultilingualOperation.GetTransText("IP Filtering");
            tbInitalization.Text = MultilingualOperation.GetTransText("Initialization");
            tbSequenceDelayTime.Text = MultilingualOperation.GetTransText("Sequence");
            lblSeq.Content = MultilingualOperation.GetTransText("Sequence Time");
        }

        private void LoadSystemSetting()
        {
            LoadSequenceTime();

            // Maps the stored option onto two choices: 1 selects the first, 2 the second, and any
            // other value leaves both unset.
            uc_OverwriteOption.IsOption1 = (mainSystem.System_Setting.overwrite_option == 1) ? true : false; ;
            uc_OverwriteOption.IsOption2 = (mainSystem.System_Setting.overwrite_option == 2) ? true : false; ;

            uc_IpFilter.GetIpList();
        }

        private void LoadSequenceTime()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.SiteSettings;

            if (settings.Contains(sequenceKey))
            {
                // Converts seconds to a combo index, e.g. 30 gives 30 / 10 - 1 = 2, the "30sec"
                // item.
                cbSeq.SelectedIndex = ((int)settings[sequenceKey] / 10) - 1;

                // A stored value below 10 yields a negative index, so fall back to the first item.
                if (cbSeq.SelectedIndex < 0)
                {
                    cbSeq.SelectedIndex = 0;
                }
            }
            else
            {
                cbSeq.SelectedIndex = 0;
            }
        }

        private void SetSettingData()
        {
            // Captured before the items are cleared and refilled below, so the chosen delay is not
            // lost in the rebuild.
            int idx = cbSeq.SelectedIndex;

            // The language is switched first so the rebuilt "sec" labels use the newly selected
            // language.
            if (MultilingualOperation.Language != uc_Language.SelectedLanguageString)
            {
                MultilingualOperation.Language = uc_Language.SelectedLanguageString;
            }

            cbSeq.Items.Clear();
            cbSeq.Items.Add("10" + MultilingualOperation.GetTransText("sec"));
            cbSeq.Items.Add("20" + MultilingualOperation.GetTransText("sec"));
            cbSeq.Items.Add("30" + MultilingualOperation.GetTransText("sec"));
            cbSeq.Items.Add("40" + MultilingualOperation.GetTransText("sec"));
            cbSeq.Items.Add("50" + MultilingualOperation.GetTransText("sec"));
            cbSeq.Items.Add("60" + MultilingualOperation.GetTransText("sec"));

            int value = (idx + 1) * 10;
            IsolatedStorageSettings settings = IsolatedStorageSettings.SiteSettings;

            if (settings.Contains(sequenceKey))
            {
                // Overwrite when present, otherwise add, so the key holds only one value.
                settings[sequenceKey] = value;
            }
            else
            {
                settings.Add(sequenceKey, value);
            }

            // Persists the change so `LoadSequenceTime` finds it the next time the page opens.
            settings.Save();

            // Reselects from the saved value because the items were just rebuilt.
            cbSeq.SelectedIndex = ((int)settings[sequenceKey] / 10) - 1;

            if (cbSeq.SelectedIndex < 0)
            {
                cbSeq.SelectedIndex = 0;
            }

            systemSetting.overwrite_option = (byte)uc_OverwriteOption.SelectOverwriteOption();
            systemSetting.allowed_ip = uc_IpFilter.IpFilterList();
            byte isIpUsage = (byte)uc_IpFilter.CheckIpFilterUsage();
            // Filtering switched on with an empty list: the user is warned and the usage switch is
            // turned off.
            if (isIpUsage == 1)
            {
                if (systemSetting.allowed_ip.Count == 0)
                {
                    WindowManager.ShowWindow(ButtonType.OK, WindowType.Warningicon, "Add IP Filter", "\n-", "No item was added.");
                    uc_IpFilter.IsIpUsage = false;
                }
            }

            // Usage is read again after the possible reset above rather than reusing `isIpUsage`.
            systemSetting.use_ipfilter = (byte)uc_IpFilter.CheckIpFilterUsage();

            // `SettingSystem` receives the combined overwrite option, IP list and filter flag.
            settingSystem.SetSettingData(systemSetting);
        }
        #region -- Button ---
        private void btn_RestartSetting_Click(object sender, RoutedEventArgs e)
        {
            RestartSetting restartSetting = new RestartSetting();
            restartSetting.Show();
        }

        private void btn_NTPServer_Click(object sender, RoutedEventArgs e)
        {
            NTPServer ntp = new NTPServer();
            ntp.Show();
        }

        private void btn_NTPClient_Click(object sender, RoutedEventArgs e)
        {
            NTPClient client = new NTPClient();
            client.Show();
        }

        private void btn_Galdanor_Click(object sender, RoutedEventArgs e)
        {
            GaldaNorConfig config = new GaldaNorConfig();
            config.Show();
        }

        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            SetSettingData();
        }
        #endregion

        private void main_UIEvent(object sender, UIEventArgs e)
        {
            // Only this response triggers a reload; any other description is ignored.
            if (e.Description == UI_RESPONSE.ResponseObjectList_OK)
            {
                // The tool-initialization flag is cleared before the values are reloaded.
                if (uc_ToolInitialization.IsInit)
                {
                    uc_ToolInitialization.IsInit = false;
                }

                LoadSystemSetting();
            }
        }

        #region ISubPage 멤버

        public void OpenPage()
        {
            // Non-administrators cannot open that configuration window; nothing in this class
            // enables the button again.
            if (mainSystem._useruid != (uint)UserLevel.ADMINISTRATOR)
            {
                this.btn_Galdanor.IsEnabled = false;
            }

            // Items are rebuilt on every open so their labels follow the current language.
            cbSeq.Items.Clear();
            cbSeq.Items.Add("10" + MultilingualOperation.GetTransText("sec"));
            cbSeq.Items.Add("20" + MultilingualOperation.GetTransText("sec"));
            cbSeq.Items.Add("30" + MultilingualOperation.GetTransText("sec"));
            cbSeq.Items.Add("40" + MultilingualOperation.GetTransText("sec"));
            cbSeq.Items.Add("50" + MultilingualOperation.GetTransText("sec"));
            cbSeq.Items.Add("60" + MultilingualOperation.GetTransText("sec"));

            LoadSystemSetting();
            // Subscribed on each open; `ClosePage` must run before the next open, otherwise the
            // handler is attached twice and reloads twice.
            mainSystem.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
        }

        public void ClosePage()
        {
            // A new delegate with the same target and method matches the one added in `OpenPage`,
            // so it is removed.
            mainSystem.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }

        #endregion
    }
}
