/*
 * Shows the four recording sub-tab buttons and keeps the selected page key in the control's Tag,
 * starting with "RecGaldaNorPage" on btn_Galdanor. Each button's Tag holds its own key. A click
 * copies that key to the control's Tag, calls UpdateButton so only the matching button is bold,
 * and then raises TabNavigate with the key as URI when a listener exists. SetLanguage runs on
 * Loaded to fill the four labels from the translation lookup. Both UpdateButton and the click
 * handlers call ToString on Tag values, so DefaultTagString has to run before them.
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
    public partial class RecordingSubTab : UserControl
    {
        /// <summary>
        /// Carries this control as sender and a MainTabNavigateEventArg with only URI set to the
        /// chosen page key.
        /// </summary>
        public event SubTabNavigateEventHandler TabNavigate;

        public RecordingSubTab()
        {
            InitializeComponent();

            // Makes the BribeNex ware page the initial selection; the bold set below must match it.
            DefaultTagString();

            this.btn_Camera.Click += new RoutedEventHandler(btn_Camera_Click);
            this.btn_Event.Click += new RoutedEventHandler(btn_Event_Click);
            this.btn_Galdanor.Click += new RoutedEventHandler(btn_Galdanor_Click);
            this.btn_Schedule.Click += new RoutedEventHandler(btn_Schedule_Click);

            // All four buttons share the normal brush from NaviTab; selection is shown through
            // font weight alone, not color.
            this.btn_Camera.Foreground = NaviTab.NomalSolidBrush;
            this.btn_Event.Foreground = NaviTab.NomalSolidBrush;
            this.btn_Galdanor.Foreground = NaviTab.NomalSolidBrush;
            this.btn_Schedule.Foreground = NaviTab.NomalSolidBrush;

            // Bolds the BribeNex ware button to match the default Tag, since UpdateButton is not
            // called at construction.
            this.btn_Galdanor.FontWeight = FontWeights.Bold;

            this.Loaded += new RoutedEventHandler(RecordingSubTab_Loaded);
        }

        void RecordingSubTab_Loaded(object sender, RoutedEventArgs e)
        {
            SetLanguage();
        }

        public void SetLanguage()
        {
            // Only Content changes here; the Tag keys that drive navigation stay as
            // DefaultTagString set them, so translation never affects selection.
            this.btn_Galdanor.Content = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"); 
            this.btn_Schedule.Content = LangLib_SL.MultilingualOperation.GetTransText("Schedule");
            this.btn_Event.Content = LangLib_SL.MultilingualOperation.GetTransText("Event");
            this.btn_Camera.Content = LangLib_SL.MultilingualOperation.GetTransText("Camera"); 
        }

        private void DefaultTagString()
        {
            this.btn_Camera.Tag = "RecCameraPage";
            this.btn_Event.Tag = "RecEventPage";
            // Spelled "RecGaldaNorPage" with a capital N; UpdateButton matches it exactly, so this
            // key and the first case label must stay identical.
            this.btn_Galdanor.Tag = "RecGaldaNorPage";
            this.btn_Schedule.Tag = "RecSchedulePage";
            this.Tag = this.btn_Galdanor.Tag;

        }

        void btn_Galdanor_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = this.btn_Galdanor.Tag;
            this.UpdateButton();
            SubTabNavigateEventHandler handler = this.TabNavigate;
            // Comes from the clicked button's Tag, so it equals the key just stored in this.Tag.
            string Uri = ((ImageButton)sender).Tag.ToString();
            //META-i ware 오른쪽 탭이 변경되도록 이벤트 추가
            if (handler != null)
            {
                MainTabNavigateEventArg dargs = new MainTabNavigateEventArg();
                dargs.URI = Uri;
                TabNavigate(this, dargs);
            }
        }

        void btn_Schedule_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = this.btn_Schedule.Tag;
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

        void btn_Event_Click(object sender, RoutedEventArgs e)
        {
            this.Tag = this.btn_Event.Tag;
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

        /// <summary>
        /// Resets all four buttons to normal weight before bolding one, so at most one is bold.
        /// Example: clicking Event sets Tag to "RecEventPage", the third case matches, and only
        /// btn_Event becomes bold; a Tag outside the four keys leaves every button normal.
        /// </summary>
        internal void UpdateButton()
        {
            this.btn_Galdanor.FontWeight = FontWeights.Normal;
            this.btn_Schedule.FontWeight = FontWeights.Normal;
            this.btn_Event.FontWeight = FontWeights.Normal;
            this.btn_Camera.FontWeight = FontWeights.Normal;
            switch (this.Tag.ToString())
            {
                case "RecGaldaNorPage":
                    this.btn_Galdanor.FontWeight = FontWeights.Bold;
                    break;
                case "RecSchedulePage":
                    this.btn_Schedule.FontWeight = FontWeights.Bold;
                    break;
                case "RecEventPage":
                    this.btn_Event.FontWeight = FontWeights.Bold;
                    break;
                case "RecCameraPage":
                    this.btn_Camera.FontWeight = FontWeights.Bold;
                    break;
            }
        }
    }
}
