/*
 * Builds a row of hyperlink buttons for the sub-pages of one main settings tab and reports a click
 * on any of them as a navigation request. TabIndexItem picks the sub-page names for a main tab
 * index and passes them to CreateLinkButton, which replaces the panel's buttons and stores a page
 * URI in each button's Tag. When a button is clicked, hb_Click raises TabNavigate with the stored
 * main tab number and that button's URI. Because the panel is cleared on every rebuild, the
 * buttons on screen always belong to the tab last passed to TabIndexItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using System.Windows.Browser;
using System.Net.NetworkInformation;


using CommonClassLibrary;
using DataMan_SL;
using SETUP_UI.Common;


namespace SETUP_UI.SubTab
{
    public partial class SubTabContol : UserControl
    {
        /// <summary>
        /// Raised on each sub-tab click. Nothing is raised when there are no subscribers.
        /// </summary>
        public event SubTabNavigateEventHandler TabNavigate;

        /// <summary>
        /// One-based main tab number of the buttons now shown. Every click reports it, so it must
        /// match the panel's current buttons.
        /// </summary>
        private int MaintabIndex = 0;
        private string SubtabUri = string.Empty;

        public SubTabContol()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maps a zero-based main tab index to its sub-page names and a one-based tab number. For
        /// example, index 3 gives tab number 4.
        /// </summary>
        public void TabIndexItem(int Index)
        {
            switch (Index)
            { 
                case 0:

                    string[] nameArray0 = {"Register", "Activation", "Camera", "Video" };
                    CreateLinkButton(nameArray0, 1);

                    break;

                case 1:
                    string[] nameArray1 = { "BribeNex ware", "Schedule", "Event" ,"Camera"};
                    CreateLinkButton(nameArray1, 2);

                    break;

                case 2:
                    string[] nameArray2 = { "Camera", "E-Mail", "Alert Sound", "Preset" };
                    CreateLinkButton(nameArray2, 3);

                    break;

                case 3:
                    string[] nameArray3 = { "Schedule", "Network Drive","Backup" };
                    CreateLinkButton(nameArray3, 4);

                    break;

                case 4:
                    string[] nameArray4 = { "Network", "DDNS"};
                    CreateLinkButton(nameArray4, 5);

                    break;

                case 5:
                    string[] nameArray5 = { "User", "Setting", "Log" };
                    CreateLinkButton(nameArray5, 6);

                    break;

                // For an index outside 0 to 5 nothing is rebuilt, so the previous buttons and
                // MaintabIndex stay as they were.
                default:
                    break;
            }
        }

        /// <summary>
        /// TabNum selects the URI root folder. Only the values 1 to 6, which TabIndexItem passes,
        /// give a folder name; any other value would leave the root empty.
        /// </summary>
        private void CreateLinkButton(string[] NameArray, int  TabNum)
        {
            string tabName = string.Empty;

            if (TabNum == 1) tabName = "HardwareSetup";
            else if (TabNum == 2) tabName = "RecordingSetup";
            else if (TabNum == 3) tabName = "EventSetup";
            else if (TabNum == 4) tabName = "BackUp";
            else if (TabNum == 5) tabName = "NetworkSetup";
            else if (TabNum == 6) tabName = "SystemSetup";

            // Clearing first removes the old buttons, so the item names set below stay unique
            // within the panel.
            LinkPanel.Children.Clear();

            for (int i = 0; i < NameArray.Length; i++)
            {
                string uri = string.Empty;
                string directory = string.Empty;
                HyperlinkButton hb = new HyperlinkButton();
                hb.FontSize = 15;
                hb.Name = "item" + i.ToString();
                hb.Content = NameArray[i];

                // Display names that differ from their folder name are checked first. Every other
                // name is used unchanged as the folder.
                if (NameArray[i] == "BribeNex ware")
                {
                    directory = "GaldaNor";
                    // Names that are not valid folder names are mapped to a directory, e.g.
                    // "/RecordingSetup/GaldaNor/View/GaldaNorPage.xaml".
                    uri = string.Format("/{0}/{1}/View/{1}Page.xaml", tabName, directory);
                }
                else if (NameArray[i] == "E-Mail")
                {
                    directory = "EMail";
                    uri = string.Format("/{0}/{1}/View/{1}Page.xaml", tabName, directory);
                }
                else if (NameArray[i] == "Alert Sound")
                {
                    directory = "AlertSound";
                    uri = string.Format("/{0}/{1}/View/{1}Page.xaml", tabName, directory);
                }
                else if (NameArray[i] == "Network Drive")
                {
                    directory = "NetworkDrive";
                    uri = string.Format("/{0}/{1}/View/{1}Page.xaml", tabName, directory);
                }
                else if (NameArray[i] == "Backup")
                {                   
                    directory = "Manual";
                    uri = string.Format("/{0}/{1}/View/{1}Page.xaml", tabName, directory);
                }
                else
                {
                    // For example, tab 5 with "DDNS" gives
                    // "/NetworkSetup/DDNS/View/DDNSPage.xaml".
                    uri = string.Format("/{0}/{1}/View/{1}Page.xaml", tabName, NameArray[i]);
                }

                // All buttons in one call share the same TabNum, so assigning it inside the loop
                // gives the same result as assigning it once. If NameArray is empty, the loop
                // never runs and the field keeps its old value.
                MaintabIndex = TabNum;
                SubtabUri = uri;
                // The click handler reads the target page from Tag, so each button carries its own
                // URI.
                hb.Tag = uri;                
                hb.Margin = new Thickness(5, 1, 5, 1);
                hb.Click += new RoutedEventHandler(hb_Click);

                LinkPanel.Children.Add(hb);
            }

        }

        void hb_Click(object sender, RoutedEventArgs e)
        {           
            HyperlinkButton hb = sender as HyperlinkButton;

            // The delegate is copied to a local before the null check, so a subscriber removed in
            // between cannot cause a null call.
            SubTabNavigateEventHandler handler = this.TabNavigate;
            string sUri = hb.Tag.ToString();

            if (null != handler)
            {
                MainTabNavigateEventArg eventArgs = new MainTabNavigateEventArg();

                // The tab number comes from the field rather than the clicked button, which is
                // correct only because the panel holds buttons of a single tab.
                eventArgs.Index = MaintabIndex;
                eventArgs.URI = sUri;

                handler(this, eventArgs);
            }
              
        }

    }
}
