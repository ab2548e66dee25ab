/*
 * Shows two sub-tab buttons, Network and DDNS, for the network settings area. Each button keeps
 * its page name in Tag, and the control's Tag holds the selected page. A click stores that name
 * and bolds the matching button through UpdateButton, then raises TabNavigate with the name as
 * URI. The Network button starts selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using SETUP_UI.Common;
using LangLib_SL;

namespace SETUP_UI.SubTab.ViewModel
{
    public partial class NetworkSubTab : UserControl
    {

        public NetworkSubTab()
        {
            InitializeComponent();
            // Tags must be set before any click can arrive. This call also makes Network the
            // starting selection, consistent with the bold weight set below.
            DefaultTagString();
            btn_DDNS.Click += new RoutedEventHandler(btn_DDNS_Click);
            btn_Network.Click += new RoutedEventHandler(btn_Network_Click);
            btn_DDNS.Foreground = NaviTab.NomalSolidBrush;
            btn_Network.Foreground = NaviTab.NomalSolidBrush;
            btn_Network.FontWeight = FontWeights.Bold;

            Loaded += new RoutedEventHandler(NetworkSubTab_Loaded);
        }

        void NetworkSubTab_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguage();
        }

        public void SetLanguage()
        {
            // The button named btn_Network shows the translated "Interface" text.
            btn_Network.Content = MultilingualOperation.GetTransText("Interface");
            btn_DDNS.Content = MultilingualOperation.GetTransText("DDNS");
        }

        public event SubTabNavigateEventHandler TabNavigate;
        void DefaultTagString()
        {
            btn_Network.Tag = "NetNetworkPage";
            btn_DDNS.Tag = "NetDDNSPage";
            this.Tag = btn_Network.Tag;
        }

        void btn_Network_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = btn_Network.Tag;
            UpdateButton();
            SubTabNavigateEventHandler handler = this.TabNavigate;
            // URI is the sender's Tag, so for this button it is "NetNetworkPage".
            string mainTabName = ((FrameworkElement)((ImageButton)sender)).Tag.ToString();
            if (handler != null)
            {
                MainTabNavigateEventArg args = new MainTabNavigateEventArg();
                args.URI = mainTabName;
                TabNavigate(this, args);
            }
        }

        void btn_DDNS_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = btn_DDNS.Tag;
            UpdateButton();
            SubTabNavigateEventHandler handler = this.TabNavigate;
            string mainTabName = ((FrameworkElement)((ImageButton)sender)).Tag.ToString();
            if (handler != null)
            {
                MainTabNavigateEventArg args = new MainTabNavigateEventArg();
                args.URI = mainTabName;
                TabNavigate(this, args);
            }
        }

        /// <summary>
        /// Clears both buttons, then bolds the one matching this.Tag. A Tag that matches neither
        /// case leaves both normal, so the case strings must stay identical to those in
        /// DefaultTagString.
        /// </summary>
        internal void UpdateButton()
        {
            btn_Network.FontWeight = FontWeights.Normal;
            btn_DDNS.FontWeight = FontWeights.Normal;

            switch (this.Tag.ToString())
            {
                case "NetNetworkPage":
                    btn_Network.FontWeight = FontWeights.Bold;
                    break;
                case "NetDDNSPage":
                    btn_DDNS.FontWeight = FontWeights.Bold;
                    break;
            }
        }
    }
}
