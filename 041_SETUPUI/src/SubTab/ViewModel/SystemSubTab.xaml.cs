/*
 * A sub-tab bar with User, Setting and Log buttons. Each button's Tag holds a page name. A click
 * stores that name in the control's own Tag, bolds the matching button through UpdateButton, and
 * raises TabNavigate with the name as URI. The control starts with User selected. Button labels
 * are translated when the control loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI.Common;

using System.Windows.Browser;
using LangLib_SL;

namespace SETUP_UI.SubTab.ViewModel
{
    public partial class SystemSubTab : UserControl
    {
        /// <summary>
        /// Subscribers receive a MainTabNavigateEventArg, as the delegate type requires.
        /// </summary>
        public event SubTabNavigateEventHandler TabNavigate;

        public SystemSubTab()
        {
            InitializeComponent();
            // Must run before any click or UpdateButton, since both read these Tag strings. It
            // comes after InitializeComponent because the buttons come from the XAML.
            DefaultTagString();

            btn_Log.Click+=new RoutedEventHandler(btn_Log_Click);
            btn_Setting.Click+=new RoutedEventHandler(btn_Setting_Click);
            btn_User.Click += new RoutedEventHandler(btn_User_Click);

            btn_Log.Foreground=NaviTab.NomalSolidBrush;
            btn_Setting.Foreground =NaviTab.NomalSolidBrush;
            btn_User.Foreground =NaviTab.NomalSolidBrush;

            // Matches the default selection that DefaultTagString stores in Tag.
            btn_User.FontWeight = FontWeights.Bold;

            this.Loaded += new RoutedEventHandler(SystemSubTab_Loaded);

        }

        void SystemSubTab_Loaded(object sender, RoutedEventArgs e)
        {
            // Labels are set on Loaded, and SetLanguage is public so the text can be refreshed
            // later.
            SetLanguage();
        }

        public void SetLanguage()
        {
            btn_User.Content = MultilingualOperation.GetTransText("User");
            btn_Setting.Content = MultilingualOperation.GetTransText("Setting");
            btn_Log.Content = MultilingualOperation.GetTransText("Log");
        }
        
        /// <summary>
        /// 添加的时候默认选择模式
        /// </summary>
        private void DefaultTagString()
        {
            btn_Log.Tag = "SysLogPage";
            btn_Setting.Tag = "SysSettingPage";
            btn_User.Tag = "SysUserPage";
            // The control's own Tag records the selected page, and UpdateButton switches on it.
            Tag = btn_User.Tag;
        }

        private void btn_User_Click(object sender, RoutedEventArgs e)
        {
            Tag = btn_User.Tag;
            UpdateButton();

            SubTabNavigateEventHandler handler=TabNavigate;
            // The sender is cast to ImageButton, so this handler works only for ImageButton
            // controls.
            String uriStr = ((ImageButton)sender).Tag.ToString();

            // With no subscribers, the highlight still changes but no navigation is raised.
            if (handler != null)
            {
                MainTabNavigateEventArg eventArg = new MainTabNavigateEventArg();
                eventArg.URI = uriStr;
                TabNavigate(this, eventArg);
            }
        }

        private void btn_Setting_Click(object sender, RoutedEventArgs e)
        {
            Tag = btn_Setting.Tag;
            UpdateButton();

            SubTabNavigateEventHandler handler = TabNavigate;
            // Same sequence as the User click: record the selection, restyle, then notify.
            String uriStr = ((ImageButton)sender).Tag.ToString();

            if (handler != null)
            {
                MainTabNavigateEventArg eventArg = new MainTabNavigateEventArg();
                eventArg.URI = uriStr;
                TabNavigate(this, eventArg);
            }
        }

        private void btn_Log_Click(object sender, RoutedEventArgs e)
        {
            Tag = btn_Log.Tag;
            UpdateButton();
            SubTabNavigateEventHandler handler = TabNavigate;
            // Same sequence as the other buttons, with the Log page name as URI.
            String uriStr = ((ImageButton)sender).Tag.ToString();

            if (handler != null)
            {
                MainTabNavigateEventArg eventArg = new MainTabNavigateEventArg();
                eventArg.URI = uriStr;
                TabNavigate(this, eventArg);
            }
        }

        internal void UpdateButton()
        {
            // Reset all three first so that only the selected button ends up bold.
            btn_User.FontWeight = FontWeights.Normal;
            btn_Setting.FontWeight = FontWeights.Normal;
            btn_Log.FontWeight = FontWeights.Normal;

            //通过Tag进行赋值
            switch (Tag.ToString())
            {
                case "SysUserPage":
                    //构造一个Bold字体
                    btn_User.FontWeight = FontWeights.Bold;
                    break;
                case "SysSettingPage":
                    btn_Setting.FontWeight = FontWeights.Bold;
                    break;
                case "SysLogPage":
                    btn_Log.FontWeight = FontWeights.Bold;
                    break;
                // A Tag matching none of the three page names leaves every button normal weight.
                default:
                    break;
            }
        }
    }
}
