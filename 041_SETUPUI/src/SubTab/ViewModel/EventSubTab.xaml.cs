/*
 * Shows four sub-tab buttons for the event settings area and turns a click into a navigation
 * request for the matching page. Each button keeps its page name in Tag, and the control's own Tag
 * holds the name of the selected page. UpdateButton reads that name to decide which button is
 * bold. A click first records the selection and restyles the buttons, then raises TabNavigate with
 * the page name as URI, so listeners are told only after the buttons already show the new state.
 * Camera is the selection when the control is built.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LangLib_SL;

using SETUP_UI.Common;

namespace SETUP_UI.SubTab.ViewModel
{
    public partial class EventSubTab : UserControl
    {

        public EventSubTab()
        {
            InitializeComponent();
            // Tags have to exist before any click arrives, because every click handler and
            // UpdateButton read them. This call also makes Camera the starting selection, which
            // matches the bold weight set below.
            DefaultTagString();
            btn_AlertSound.Click += new RoutedEventHandler(btn_AlertSound_Click);
            btn_Camera.Click += new RoutedEventHandler(btn_Camera_Click);
            btn_Email.Click += new RoutedEventHandler(btn_Email_Click);
            btn_Preset.Click += new RoutedEventHandler(btn_Preset_Click);
            btn_AlertSound.Foreground = NaviTab.NomalSolidBrush;
            btn_Camera.Foreground = NaviTab.NomalSolidBrush;
            btn_Email.Foreground = NaviTab.NomalSolidBrush;
            btn_Preset.Foreground = NaviTab.NomalSolidBrush;
            btn_Camera.FontWeight = FontWeights.Bold;

            // Translation runs on Loaded rather than in the constructor, so the button text is
            // refreshed each time the control is loaded.
            Loaded += new RoutedEventHandler(EventSubTab_Loaded);
        }

        void EventSubTab_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguage();
        }

        /// <summary>
        /// Public, so the button text can be re-translated after a language change without
        /// reloading the control.
        /// </summary>
        public void SetLanguage()
        {
            btn_Camera.Content = MultilingualOperation.GetTransText("Camera");
            btn_Email.Content = MultilingualOperation.GetTransText("E-mail");
            btn_AlertSound.Content = MultilingualOperation.GetTransText("Alert Sound");
            btn_Preset.Content = MultilingualOperation.GetTransText("Preset");
        }

        /// <summary>
        /// Raised after a button click with the clicked button's Tag string as URI. With no
        /// subscriber, a click still moves the bold weight but no navigation happens.
        /// </summary>
        public event SubTabNavigateEventHandler TabNavigate;

        /// <summary>
        /// These strings are also the case labels in UpdateButton. Renaming one here without the
        /// matching label leaves no button bold for that page.
        /// </summary>
        void DefaultTagString()
        {
            btn_AlertSound.Tag = "EvtAlertSoundPage";
            btn_Camera.Tag = "EvtCameraPage";
            btn_Email.Tag = "EvtEmailPage";
            btn_Preset.Tag = "EvtPreSetPage";
            this.Tag = btn_Camera.Tag;
        }

        void btn_Camera_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = btn_Camera.Tag;
            UpdateButton();
            SubTabNavigateEventHandler handler = this.TabNavigate;
            // The page name comes from the clicked button's Tag, e.g. "EvtCameraPage", which is
            // the same string just stored in this.Tag.
            string mainTabName = ((FrameworkElement)((ImageButton)sender)).Tag.ToString();
            if (handler != null)
            {
                MainTabNavigateEventArg args = new MainTabNavigateEventArg();
                args.URI = mainTabName;
                TabNavigate(this, args);
            }
        }

        void btn_Email_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = btn_Email.Tag;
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

        void btn_AlertSound_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = btn_AlertSound.Tag;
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

        void btn_Preset_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = btn_Preset.Tag;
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
        /// Resets all four buttons to normal weight, then bolds the one whose tag string equals
        /// this.Tag. If this.Tag holds any other string, every button stays normal. Being internal,
        /// it can also be called from elsewhere in the assembly after Tag is set.
        /// </summary>
        internal void UpdateButton()
        {
            btn_Camera.FontWeight = FontWeights.Normal;
            btn_Email.FontWeight = FontWeights.Normal;
            btn_AlertSound.FontWeight = FontWeights.Normal;
            btn_Preset.FontWeight = FontWeights.Normal;

            switch (this.Tag.ToString())
            {
                case "EvtCameraPage":
                    btn_Camera.FontWeight = FontWeights.Bold;
                    break;
                case "EvtEmailPage":
                    btn_Email.FontWeight = FontWeights.Bold;
                    break;
                case "EvtPreSetPage":
                    btn_Preset.FontWeight = FontWeights.Bold;
                    break;
                case "EvtAlertSoundPage":
                    btn_AlertSound.FontWeight = FontWeights.Bold;
                    break;

            }
        }
    }
}
