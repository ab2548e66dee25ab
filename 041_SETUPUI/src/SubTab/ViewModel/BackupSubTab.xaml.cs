/*
 * Shows three backup sub-tab buttons and keeps the current selection as a page key in the
 * control's own Tag. Each button carries its page key in its Tag. A click copies that key to the
 * control's Tag, calls UpdateButton to bold only the matching button, and raises TabNavigate with
 * the key as the event argument's URI. DefaultTagString must run before any click or UpdateButton
 * call, since both call ToString on Tag values and a null Tag would throw. Button labels are
 * translated when the control is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI.Common;

namespace SETUP_UI.SubTab.ViewModel
{
    public partial class BackupSubTab : UserControl
    {
        /// <summary>
        /// Raised on every button click with a MainTabNavigateEventArg whose URI is the clicked
        /// button's page key; only URI is filled in.
        /// </summary>
        public event SubTabNavigateEventHandler TabNavigate;

        public BackupSubTab()
        {
            InitializeComponent();

            DefaultTagString();

            this.btn_Manual.Click += new RoutedEventHandler(btn_Manual_Click);
            this.btn_NetworkDrive.Click += new RoutedEventHandler(btn_NetworkDrive_Click);
            this.btn_Schedule.Click += new RoutedEventHandler(btn_Schedule_Click);

            this.btn_Schedule.Foreground = NaviTab.NomalSolidBrush;
            this.btn_NetworkDrive.Foreground = NaviTab.NomalSolidBrush;
            this.btn_Manual.Foreground = NaviTab.NomalSolidBrush;

            // Bolds Schedule directly so the initial look matches the default Tag set by
            // DefaultTagString.
            this.btn_Schedule.FontWeight = FontWeights.Bold;

            this.Loaded += new RoutedEventHandler(BackupSubTab_Loaded);
        }

        void BackupSubTab_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguage();
        }

        /// <summary>
        /// Sets the Schedule and Network Drive labels from the translation lookup; called from
        /// Loaded.
        /// </summary>
        public void SetLanguage()
        {
            this.btn_Schedule.Content = LangLib_SL.MultilingualOperation.GetTransText("Schedule");
            this.btn_NetworkDrive.Content = LangLib_SL.MultilingualOperation.GetTransText("Network Drive"); 
        }

        private void DefaultTagString()
        {
            this.btn_Manual.Tag = "BakManualPage";
            this.btn_NetworkDrive.Tag = "BakNetworkDrivePage";
            this.btn_Schedule.Tag = "BakSchedulePage";
            this.Tag = this.btn_Schedule.Tag;
        }

        void btn_Schedule_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = this.btn_Schedule.Tag;
            this.UpdateButton();
            SubTabNavigateEventHandler handler = this.TabNavigate;
            // The cast requires the sender to be an ImageButton; its Tag is the same key just
            // copied into this.Tag.
            string Uri = ((ImageButton)sender).Tag.ToString();
            //META-i ware 오른쪽 탭이 변경되도록 이벤트 추가
            if (handler != null)
            {
                MainTabNavigateEventArg dargs = new MainTabNavigateEventArg();
                dargs.URI = Uri;
                TabNavigate(this, dargs);
            }
        }

        void btn_NetworkDrive_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = this.btn_NetworkDrive.Tag;
            this.UpdateButton();
            SubTabNavigateEventHandler handler = this.TabNavigate;
            string Uri = ((ImageButton)sender).Tag.ToString();
            //META-i ware 오른쪽 탭이 변경되도록 이벤트 추가
            if (handler != null)
            {
                MainTabNavigateEventArg dargs = new MainTabNavigateEventArg();
                dargs.URI = Uri;
                TabNavigate(this, dargs);
            }
        }

        void btn_Manual_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = this.btn_Manual.Tag;
            this.UpdateButton();
            SubTabNavigateEventHandler handler = this.TabNavigate;
            string Uri = ((ImageButton)sender).Tag.ToString();
            //META-i ware 오른쪽 탭이 변경되도록 이벤트 추가
            if (handler != null)
            {
                MainTabNavigateEventArg dargs = new MainTabNavigateEventArg();
                dargs.URI = Uri;
                TabNavigate(this, dargs);
            }
        }

        /// <summary>
        /// Resets all three buttons to normal and then bolds the one whose key equals this.Tag, so
        /// at most one is bold; a key matching no case leaves all three normal. Example: after a
        /// Network Drive click, Tag is "BakNetworkDrivePage", the third case matches, and only
        /// btn_NetworkDrive turns bold.
        /// </summary>
        internal void UpdateButton()
        {
            this.btn_Manual.FontWeight = FontWeights.Normal;
            this.btn_Schedule.FontWeight = FontWeights.Normal;
            this.btn_NetworkDrive.FontWeight = FontWeights.Normal;
           
            switch (this.Tag.ToString())
            {
                 case "BakManualPage":
                        this.btn_Manual.FontWeight = FontWeights.Bold;
                        break;
                 case "BakSchedulePage":
                        this.btn_Schedule.FontWeight = FontWeights.Bold;
                        break;
                 case "BakNetworkDrivePage":
                        this.btn_NetworkDrive.FontWeight = FontWeights.Bold;
                        break;
             }
        }
    }
}
