/*
 * Exposes the Windows logon ID and password as two string dependency properties for XAML binding.
 * It reads them from the shared SettingSystem instance when the control fires Loaded. Each
 * property change goes through a static metadata callback that forwards to a protected virtual
 * hook of the same name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Resources;
using SETUP_UI.Common;
using SETUP_UI.Common.Structs;

namespace SETUP_UI.SystemSetup.Setting
{
    public partial class WindowsLogonAccount : UserControl
    {
        /// <summary>
        /// Shared singleton, so every instance of this control reads the same login settings
        /// source.
        /// </summary>
        SettingSystem setting = SettingSystem.Instance();
        public WindowsLogonAccount()
        {
            InitializeComponent();
            // Loading the data here rather than in the constructor means the properties are
            // refreshed each time Loaded fires.
            this.Loaded += new RoutedEventHandler(WindowsLogonAccount_Loaded);
        }
        /************************DpendenceProperty***********************/
        public string LogonAccountUserID
        {
            get { return (string)GetValue(LogonAccountUserIDProperty); }
            set { SetValue(LogonAccountUserIDProperty, value); }
        }
        /// <summary>
        /// The default is an empty string, so bindings see "" rather than null until GetAccountData
        /// runs.
        /// </summary>
        public static readonly DependencyProperty LogonAccountUserIDProperty =
            DependencyProperty.Register("LogonAccountUserID", typeof(string), typeof(WindowsLogonAccount),
            new PropertyMetadata("", OnLogonAccountUserIDChanged));

        public string LogonAccountUserPassword
        {
            get { return (string)GetValue(LogonAccountUserPasswordProperty); }
            set { SetValue(LogonAccountUserPasswordProperty, value); }
        }
        public static readonly DependencyProperty LogonAccountUserPasswordProperty =
            DependencyProperty.Register("LogonAccountUserPassword", typeof(string), typeof(WindowsLogonAccount),
            new PropertyMetadata("", OnLogonAccountUserPasswordChanged));

        private void GetAccountData()
        {
            // The returned settings object is used without a null check, so GetLoginData must
            // return an instance.
            SystemSetting setTing = setting.GetLoginData();
            this.LogonAccountUserID = setTing.windows_logon_id;
            this.LogonAccountUserPassword = setTing.windows_logon_pwd;
        }

        /// <summary>
        /// Empty by default; a derived control overrides this to react when the ID changes.
        /// </summary>
        protected virtual void OnLogonAccountUserIDChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnLogonAccountUserPasswordChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// PropertyMetadata needs a static callback, so this casts the owner and forwards to the
        /// virtual instance overload.
        /// </summary>
        private static void OnLogonAccountUserIDChanged(
           DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WindowsLogonAccount)d).OnLogonAccountUserIDChanged(e);
        }

        private static void OnLogonAccountUserPasswordChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WindowsLogonAccount)d).OnLogonAccountUserPasswordChanged(e);
        }

        private void WindowsLogonAccount_Loaded(object sender, RoutedEventArgs e)
        {
            GetAccountData();
        }
    }
}
