/*
 * A settings panel lets the user pick which of six areas to initialize and then start the
 * initialization. Six boolean dependency properties, one per area, are summed into a bit mask
 * (Hardware 1, Recording 2, Event 4, Backup 8, Network 16, System 32), and IsInitAll sets or
 * clears all six at once. The Initialization button rejects an empty mask and passes a non-empty
 * one to the SettingSystem singleton. It then sets IsInit, stores SequenceDelay = 10 in site
 * isolated storage when System is chosen, and calls Setup.Restart. The constructor disables the
 * checkboxes and the button unless MainSystem's _useruid is 5.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;

namespace SETUP_UI.SystemSetup.Setting
{
    /// <summary>
    /// Initialization 的摘要描述。
    /// </summary>
    public partial class ToolInitialization : UserControl
    {
        #region 私有成員

        /// <summary>
        /// Fetched once when the control is created; btn_Initialization_Click passes the selection
        /// mask to it.
        /// </summary>
        private SettingSystem settingSystem = SettingSystem.Instance();
        /// <summary>
        /// Key of the entry in IsolatedStorageSettings.SiteSettings that the button writes when
        /// System is among the chosen areas.
        /// </summary>
        private const string sequenceKey = "SequenceDelay";
        #endregion

        #region 建構函式
        /// <summary>
        /// 初始化 Initialization 的新執行個體。
        /// </summary>
        public ToolInitialization()
        {
            InitializeComponent();

            // Any _useruid other than 5 disables every checkbox and the Initialization button, so
            // that user can view the panel but not start an initialization; the value is read only
            // here, so a later change to it does not re-enable them.
            MainSystem pMainSystem = MainSystem.Instance();
            if (pMainSystem._useruid != 5)
            {
                cb_All.IsEnabled = false;
                cb_Hardware.IsEnabled = false;
                cb_Recording.IsEnabled = false;
                cb_Event.IsEnabled = false;
                cb_Backup.IsEnabled = false;
                cb_Network.IsEnabled = false;
                cb_System.IsEnabled = false;
                btn_Initialization.IsEnabled = false;

            }

            // The handler is wired even when the button was disabled above; a disabled button
            // raises no Click, so it never runs in that case.
            btn_Initialization.Click += new RoutedEventHandler(btn_Initialization_Click);

            this.SetLanguage();
        }
        #endregion

        #region 函式

        /// <summary>
        /// Labels are looked up by their English text through MultilingualOperation.GetTransText.
        /// </summary>
        public void SetLanguage()
        {
            cb_All.Content = LangLib_SL.MultilingualOperation.GetTransText("All");
            cb_Hardware.Content = LangLib_SL.MultilingualOperation.GetTransText("Hardware");
            cb_Recording.Content = LangLib_SL.MultilingualOperation.GetTransText("Recording");
            cb_Event.Content = LangLib_SL.MultilingualOperation.GetTransText("Event");
            cb_Backup.Content = LangLib_SL.MultilingualOperation.GetTransText("Backup");
            cb_Network.Content = LangLib_SL.MultilingualOperation.GetTransText("Network");
            cb_System.Content = LangLib_SL.MultilingualOperation.GetTransText("System");
            btn_Initialization.Content = LangLib_SL.MultilingualOperation.GetTransText("Initialization");
        }
        #endregion



        #region Bool
        /// <summary>
        /// 取得或設定是否已經完成 System 的初始化
        /// </summary>
        public bool IsInit
        {
            // Defaults to false and is set true by btn_Initialization_Click after SetInitData is
            // called; its change handler does nothing.
            get { return (bool)GetValue(IsInitProperty); }
            set { SetValue(IsInitProperty, value); }
        }


        /// <summary>
        /// 取得或設定是否進行 All 的初始化
        /// </summary>
        public bool IsInitAll
        {
            // Changing this drives all six area flags through OnIsInitAllChanged, but the six
            // flags never write back to it.
            get { return (bool)GetValue(IsInitAllProperty); }
            set { SetValue(IsInitAllProperty, value); }
        }



        /// <summary>
        /// 取得或設定是否進行 Hardware 的初始化
        /// </summary>
        public bool IsInitHardware
        {
            // Adds 1 to the mask in SystemInitSetting when true.
            get { return (bool)GetValue(IsInitHardwareProperty); }
            set { SetValue(IsInitHardwareProperty, value); }
        }

        /// <summary>
        /// 取得或設定是否進行 Recording 的初始化
        /// </summary>
        public bool IsInitRecording
        {
            // Adds 2 to the mask when true.
            get { return (bool)GetValue(IsInitRecordingProperty); }
            set { SetValue(IsInitRecordingProperty, value); }
        }

        /// <summary>
        /// 取得或設定是否進行 Event 的初始化
        /// </summary>
        public bool IsInitEvent
        {
            // Adds 4 to the mask when true.
            get { return (bool)GetValue(IsInitEventProperty); }
            set { SetValue(IsInitEventProperty, value); }
        }

        /// <summary>
        /// 取得或設定是否進行 Backup 的初始化
        /// </summary>
        public bool IsInitBackup
        {
            // Adds 8 to the mask when true.
            get { return (bool)GetValue(IsInitBackupProperty); }
            set { SetValue(IsInitBackupProperty, value); }
        }

        /// <summary>
        /// 取得或設定是否進行 Network 的初始化
        /// </summary>
        public bool IsInitNetwork
        {
            // Adds 16 to the mask when true.
            get { return (bool)GetValue(IsInitNetworkProperty); }
            set { SetValue(IsInitNetworkProperty, value); }
        }

        /// <summary>
        /// 取得或設定是否進行 System 的初始化
        /// </summary>
        public bool IsInitSystem
        {
            // Adds 32 to the mask when true, and also triggers the SequenceDelay write in
            // btn_Initialization_Click.
            get { return (bool)GetValue(IsInitSystemProperty); }
            set { SetValue(IsInitSystemProperty, value); }
        }

        /// <summary>
        /// Folds the six flags into a mask by adding a distinct power of two for each set flag, so
        /// the sum equals a bitwise OR: Hardware plus Network gives 1 + 16 = 17, all six give 63,
        /// and none gives 0. The return type is uint, and the caller casts it to int, which holds
        /// 63 without loss.
        /// </summary>
        private uint SystemInitSetting()
        {
            uint uiIsInitSetting = 0;

            if (this.IsInitHardware)
            {
                uiIsInitSetting += 1;
            }
            if (this.IsInitRecording)
            {
                uiIsInitSetting += 2;
            }
            if (this.IsInitEvent)
            {
                uiIsInitSetting += 4;
            }
            if (this.IsInitBackup)
            {
                uiIsInitSetting += 8;
            }
            if (this.IsInitNetwork)
            {
                uiIsInitSetting += 16;
            }
            if (this.IsInitSystem)
            {
                uiIsInitSetting += 32;
            }

            return uiIsInitSetting;
        }

        #endregion
        #region DependencyProperty

        /// <summary>
        /// Identifies the IsInit property.
        /// </summary>
        public static readonly DependencyProperty IsInitProperty =
            DependencyProperty.Register(
                "IsInit", typeof(bool), typeof(ToolInitialization),
                new PropertyMetadata(false, OnIsInitChanged));

        /// <summary>
        /// Identifies the IsInitAll property.
        /// </summary>
        public static readonly DependencyProperty IsInitAllProperty =
            DependencyProperty.Register(
                "IsInitAll", typeof(bool), typeof(ToolInitialization),
                new PropertyMetadata(false, OnIsInitAllChanged));

        /// <summary>
        /// Identifies the IsInitHardware property.
        /// </summary>
        public static readonly DependencyProperty IsInitHardwareProperty =
            DependencyProperty.Register(
                "IsInitHardware", typeof(bool), typeof(ToolInitialization),
                new PropertyMetadata(false, OnIsInitHardwareChanged));

        /// <summary>
        /// Identifies the IsInitRecording property.
        /// </summary>
        public static readonly DependencyProperty IsInitRecordingProperty =
            DependencyProperty.Register(
                "IsInitRecording", typeof(bool), typeof(ToolInitialization),
                new PropertyMetadata(false, OnIsInitRecordingChanged));

        /// <summary>
        /// Identifies the IsInitEvent property.
        /// </summary>
        public static readonly DependencyProperty IsInitEventProperty =
            DependencyProperty.Register(
                "IsInitEvent", typeof(bool), typeof(ToolInitialization),
                new PropertyMetadata(false, OnIsInitEventChanged));

        /// <summary>
        /// Identifies the IsInitBackup property.
        /// </summary>
        public static readonly DependencyProperty IsInitBackupProperty =
            DependencyProperty.Register(
                "IsInitBackup", typeof(bool), typeof(ToolInitialization),
                new PropertyMetadata(false, OnIsInitBackupChanged));

        /// <summary>
        /// Identifies the IsInitNetwork property.
        /// </summary>
        public static readonly DependencyProperty IsInitNetworkProperty =
            DependencyProperty.Register(
                "IsInitNetwork", typeof(bool), typeof(ToolInitialization),
                new PropertyMetadata(false, OnIsInitNetworkChanged));

        /// <summary>
        /// Identifies the IsInitSystem property.
        /// </summary>
        public static readonly DependencyProperty IsInitSystemProperty =
            DependencyProperty.Register(
                "IsInitSystem", typeof(bool), typeof(ToolInitialization),
                new PropertyMetadata(false, OnIsInitSystemChanged));
        #endregion

        #region 虛擬函式
        /// <summary>
        /// Called after the IsInit property changes.
        /// </summary>
        protected virtual void OnIsInitChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Called after the IsInitAll property changes.
        /// </summary>
        protected virtual void OnIsInitAllChanged(DependencyPropertyChangedEventArgs e)
        {
            // The six flags follow All in both directions, so unticking All also clears every area
            // that was picked on its own. Clearing one area does not clear All, so All can read
            // true while some flag is false.
            bool bIsInitAll = (bool)e.NewValue;

            if (bIsInitAll == true)
            {
                IsInitHardware = true;
                IsInitRecording = true;
                IsInitEvent = true;
                IsInitBackup = true;
                IsInitNetwork = true;
                IsInitSystem = true;
            }
            else
            {
                IsInitHardware = false;
                IsInitRecording = false;
                IsInitEvent = false;
                IsInitBackup = false;
                IsInitNetwork = false;
                IsInitSystem = false;
            }
        }

        /// <summary>
        /// Called after the IsInitHardware property changes.
        /// </summary>
        protected virtual void OnIsInitHardwareChanged(DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Called after the IsInitRecording property changes.
        /// </summary>
        protected virtual void OnIsInitRecordingChanged(DependencyPropertyChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// Called after the IsInitEvent property changes.
        /// </summary>
        protected virtual void OnIsInitEventChanged(DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Called after the IsInitBackup property changes.
        /// </summary>
        protected virtual void OnIsInitBackupChanged(DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Called after the IsInitNetwork property changes.
        /// </summary>
        protected virtual void OnIsInitNetworkChanged(DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Called after the IsInitSystem property changes.
        /// </summary>
        protected virtual void OnIsInitSystemChanged(DependencyPropertyChangedEventArgs e)
        {
          
        }
        #endregion

        #region 事件
        /// <summary>
        /// Provides class handling for the IsInit property changed event.
        /// </summary>
        private static void OnIsInitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Casts the owner back and forwards to the overridable instance method; the same
            // pattern repeats for every property below.
            ToolInitialization target = (ToolInitialization)d;
            target.OnIsInitChanged(e);
        }

        /// <summary>
        /// Provides class handling for the IsInitAll property changed event.
        /// </summary>
        private static void OnIsInitAllChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolInitialization target = (ToolInitialization)d;
            // OnIsInitAllChanged is the only forwarding target with a body; the other instance
            // handlers are empty.
            target.OnIsInitAllChanged(e);
        }

        /// <summary>
        /// Provides class handling for the IsInitHardware property changed event.
        /// </summary>
        private static void OnIsInitHardwareChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolInitialization target = (ToolInitialization)d;
            target.OnIsInitHardwareChanged(e);
        }

        /// <summary>
        /// Provides class handling for the IsInitRecording property changed event.
        /// </summary>
        private static void OnIsInitRecordingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolInitialization target = (ToolInitialization)d;
            target.OnIsInitRecordingChanged(e);
        }

        /// <summary>
        /// Provides class handling for the IsInitEvent property changed event.
        /// </summary>
        private static void OnIsInitEventChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolInitialization target = (ToolInitialization)d;
            target.OnIsInitEventChanged(e);
        }

        /// <summary>
        /// Provides class handling for the IsInitBackup property changed event.
        /// </summary>
        private static void OnIsInitBackupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolInitialization target = (ToolInitialization)d;
            target.OnIsInitBackupChanged(e);
        }

        /// <summary>
        /// Provides class handling for the IsInitNetwork property changed event.
        /// </summary>
        private static void OnIsInitNetworkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolInitialization target = (ToolInitialization)d;
            target.OnIsInitNetworkChanged(e);
        }

        /// <summary>
        /// Provides class handling for the IsInitSystem property changed event.
        /// </summary>
        private static void OnIsInitSystemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToolInitialization target = (ToolInitialization)d;
            target.OnIsInitSystemChanged(e);
        }
        #endregion


        private void btn_Initialization_Click(object sender, RoutedEventArgs e)
        {
            // The mask is at most 63, so the cast to int cannot change its value.
            int uiInitSetting = (int)this.SystemInitSetting();

            // With nothing ticked the mask is 0, so an error window is shown and nothing is sent
            // or restarted.
            if (uiInitSetting == 0)
            {
                string errMsg = LangLib_SL.MultilingualOperation.GetTransText("Please select at least one item.");
                WindowManager.ShowErrWindow(errMsg);
                return;
            }

            // For example, with Recording and Backup ticked the value sent here is 2 + 8 = 10.
            settingSystem.SetInitData(uiInitSetting);

            // IsInit is set only after SetInitData returns, so an exception from that call leaves
            // it unchanged.
            this.IsInit = true;

                // The SequenceDelay entry is written only when the System bit (32) is in the mask;
                // the branch updates an existing entry or adds a new one, storing the int 10
                // either way, before Setup.Restart runs.
                if (IsInitSystem)
                {
                    IsolatedStorageSettings settings = IsolatedStorageSettings.SiteSettings;
                    if (settings.Contains(sequenceKey))
                    { settings[sequenceKey] = 10; }
                    else
                    { settings.Add(sequenceKey, 10); }
                }
            // Runs on every accepted click, whatever areas were chosen, as the last step after the
            // mask and the storage entry have been handed off.
            Setup.Restart();
        }


    }
}
