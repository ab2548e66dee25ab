/*
 * Shows the four hardware sub-tab buttons (Register, Activation, Camera, Video) and tracks the
 * selected one through the control's Tag, which holds a page key such as "HwCameraPage". A click
 * writes the button's key into Tag, calls UpdateButton to restyle the buttons, and raises
 * TabNavigate carrying that key as URI. Register is the starting selection: DefaultTagString sets
 * its key as Tag and the constructor bolds its button. Labels are filled from the translation
 * lookup on Loaded.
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
    public partial class HardwareSubTab : UserControl
    {
        /// <summary>
        /// Listeners receive this control as sender and the selected page key in URI; the event is
        /// skipped when nothing is subscribed.
        /// </summary>
        public event SubTabNavigateEventHandler TabNavigate;
        public HardwareSubTab()
        {
            InitializeComponent();

            // Must precede the click wiring, because each click handler and UpdateButton call
            // ToString on Tag values that this method supplies.
            DefaultTagString();

            this.btn_Activation.Click += new RoutedEventHandler(btn_Activation_Click);
            this.btn_Camera.Click += new RoutedEventHandler(btn_Camera_Click);
            this.btn_Register.Click += new RoutedEventHandler(btn_Register_Click);
            this.btn_Video.Click += new RoutedEventHandler(btn_Video_Click);

            this.btn_Register.Foreground = NaviTab.NomalSolidBrush;
            this.btn_Activation.Foreground = NaviTab.NomalSolidBrush;
            this.btn_Camera.Foreground = NaviTab.NomalSolidBrush;
            this.btn_Video.Foreground = NaviTab.NomalSolidBrush;

            // Set directly because UpdateButton is not run at construction; must agree with the
            // Tag chosen in DefaultTagString.
            this.btn_Register.FontWeight = FontWeights.Bold;

            this.Loaded += new RoutedEventHandler(HardwareSubTab_Loaded);
        }

        void HardwareSubTab_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguage();
        }

        /// <summary>
        /// Runs each time the Loaded event fires, so the four labels are re-read from the
        /// translation lookup on every load.
        /// </summary>
        public void SetLanguage()
        {
            this.btn_Register.Content = LangLib_SL.MultilingualOperation.GetTransText("Register"); 
            this.btn_Activation.Content = LangLib_SL.MultilingualOperation.GetTransText("Activation");
            this.btn_Camera.Content = LangLib_SL.MultilingualOperation.GetTransText("Camera");
            this.btn_Video.Content = LangLib_SL.MultilingualOperation.GetTransText("Video");
        }

        private void DefaultTagString()
        {
            this.btn_Activation.Tag = "HwActivationPage";
            this.btn_Camera.Tag = "HwCameraPage";
            this.btn_Register.Tag = "HwRegisterPage";
            this.btn_Video.Tag = "HwVideoPage";
            this.Tag = this.btn_Register.Tag;
        }

        /// <summary>
        /// Being public, it can be called from outside the control after Tag is changed. It clears
        /// bold on all four buttons first, then bolds the one whose key equals Tag; an unmatched
        /// key leaves all four normal.
        /// </summary>
        public void UpdateButton()
        {
            this.btn_Register.FontWeight = FontWeights.Normal;
            this.btn_Activation.FontWeight = FontWeights.Normal;
            this.btn_Camera.FontWeight = FontWeights.Normal;
            this.btn_Video.FontWeight = FontWeights.Normal;
           
               // The match is exact and case-sensitive, so these keys must be spelled as in
               // DefaultTagString; for instance, Tag "HwVideoPage" selects btn_Video.
               switch (this.Tag.ToString())
                {
                    case "HwActivationPage":
                        this.btn_Activation.FontWeight = FontWeights.Bold;
                        break;
                    case "HwCameraPage":
                        this.btn_Camera.FontWeight = FontWeights.Bold;
                        break;
                    case "HwRegisterPage":
                        this.btn_Register.FontWeight = FontWeights.Bold;
                        break;
                    case "HwVideoPage":
                        this.btn_Video.FontWeight = FontWeights.Bold;
                        break;
                 }
        }

        void btn_Register_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = this.btn_Register.Tag;
            this.UpdateButton();
            SubTabNavigateEventHandler handler = this.TabNavigate;
            // Reads the key back from the clicked button; the cast throws if the sender is not an
            // ImageButton.
            string Uri = ((ImageButton)sender).Tag.ToString();
            //META-i ware 오른쪽 탭이 변경되도록 이벤트 추가
            if (handler != null)
            {
                MainTabNavigateEventArg dargs = new MainTabNavigateEventArg();
                dargs.URI = Uri;
                TabNavigate(this, dargs);
            }
        }

        void btn_Activation_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = this.btn_Activation.Tag;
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

        void btn_Camera_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = this.btn_Camera.Tag;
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

        void btn_Video_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = this.btn_Video.Tag;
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
    }
}
