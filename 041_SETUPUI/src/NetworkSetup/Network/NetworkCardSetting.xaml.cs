/*
 * Code-behind for a control where the user picks one or two network cards and a transfer bandwidth
 * limit. NetworkInfoData reads the packed card records and the saved network settings from the
 * shared MainSystem. It fills both card combo boxes from one list and preselects the cards whose
 * MAC addresses match the saved ones. The dependency properties are linked through change
 * callbacks: the bandwidth code sets the display text and the no-limit flag, the no-limit flag
 * turns the bandwidth input on or off and swaps in a marker code, and the second card's usage flag
 * turns its selector on or off. Callers read the chosen cards back through the two MAC accessors.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan;
using SETUP_UI.Common.Main;
using DataMan.Structs;
using DataMan.Utility;
using DataMan.Enums;
using SETUP_UI.Common;
using SETUP_UI.Common.Structs;
using SETUP_UI.SystemSetup.Setting;
using DataMan.Interface;
using LangLib_SL;

#pragma warning disable 1591

namespace SETUP_UI.NetworkSetup.Network
{
    public partial class NetworkCardSetting : UserControl
    {
        /// <summary>
        /// Only IsUsageNetworkCard2, NetworkBandwidth and IsUsageNoLimit register change callbacks.
        /// A callback does not run for a default value, so IsUsageNoLimit starting at true does not
        /// by itself disable the bandwidth input.
        /// </summary>
        public static readonly DependencyProperty IsUsageNetworkCard1Property =
                DependencyProperty.Register("IsUsageNetworkCard1",
                typeof(Boolean), typeof(NetworkCardSetting), new PropertyMetadata(true, null));

        public static readonly DependencyProperty IsUsageNetworkCard1EnableProperty =
                DependencyProperty.Register("IsUsageNetworkCard1Enable",
                typeof(Boolean), typeof(NetworkCardSetting), new PropertyMetadata(false, null));

        public static readonly DependencyProperty IsUsageNetworkCard2Property =
                DependencyProperty.Register("IsUsageNetworkCard2",
                typeof(Boolean), typeof(NetworkCardSetting), new PropertyMetadata(false, new PropertyChangedCallback(OnIsUsageNetworkCard2Changed)));

        /// <summary>
        /// Holds a bandwidth code, not a rate. Codes 1 to 11 map to labels, and 13 marks no limit.
        /// The default is 0, so setting it to 0 later raises no callback.
        /// </summary>
        public static readonly DependencyProperty NetworkBandwidthProperty =
                DependencyProperty.Register("NetworkBandwidth",
                typeof(double), typeof(NetworkCardSetting), new PropertyMetadata(0d, new PropertyChangedCallback(OnNetworkBandwidthChanged)));

        public static readonly DependencyProperty IsNetworkBandwidthEnableProperty =
                DependencyProperty.Register("IsNetworkBandwidthEnable",
                typeof(Boolean), typeof(NetworkCardSetting), new PropertyMetadata(false, null));

        public static readonly DependencyProperty IsUsageNoLimitProperty =
                DependencyProperty.Register("IsUsageNoLimit",
                typeof(Boolean), typeof(NetworkCardSetting), new PropertyMetadata(true, new PropertyChangedCallback(OnIsUsageNoLimitChanged)));

        public static readonly DependencyProperty NetworkBandwidthDisplayValueProperty =
                DependencyProperty.Register("NetworkBandwidthDisplayValue",
                typeof(String), typeof(NetworkCardSetting), new PropertyMetadata("", null));

        public static readonly DependencyProperty IsNetworkCard1EnableProperty =
                DependencyProperty.Register("IsNetworkCard1Enable",
                typeof(Boolean), typeof(NetworkCardSetting), new PropertyMetadata(true, null));

        public static readonly DependencyProperty IsNetworkCard2EnableProperty =
                DependencyProperty.Register("IsNetworkCard2Enable",
                typeof(Boolean), typeof(NetworkCardSetting), new PropertyMetadata(false, null));

        private NetworkSystem networkSystem = NetworkSystem.Instance();
        private SettingSystem settingSystem = SettingSystem.Instance();
        /// <summary>
        /// NetworkInfoData reads Network_Info and System_Setting from this object.
        /// </summary>
        private MainSystem main = MainSystem.Instance();

        public NetworkCardSetting()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, because it writes to named elements that exist only
            // once the markup is loaded.
            SetLanguage();
        }

        public Boolean IsUsageNetworkCard1
        {
            get { return (bool)GetValue(IsUsageNetworkCard1Property); }
            set { SetValue(IsUsageNetworkCard1Property, value); }
        }

        public Boolean IsUsageNetworkCard1Enable
        {
            get { return (bool)GetValue(IsUsageNetworkCard1EnableProperty); }
            set { SetValue(IsUsageNetworkCard1EnableProperty, value); }
        }

        public Boolean IsUsageNetworkCard2
        {
            get { return (bool)GetValue(IsUsageNetworkCard2Property); }
            set { SetValue(IsUsageNetworkCard2Property, value); }
        }

        public double NetworkBandwidth
        {
            get { return (double)GetValue(NetworkBandwidthProperty); }
            set { SetValue(NetworkBandwidthProperty, value); }
        }

        public Boolean IsNetworkBandwidthEnable
        {
            get { return (bool)GetValue(IsNetworkBandwidthEnableProperty); }
            set { SetValue(IsNetworkBandwidthEnableProperty, value); }
        }

        public Boolean IsUsageNoLimit
        {
            get { return (bool)GetValue(IsUsageNoLimitProperty); }
            set { SetValue(IsUsageNoLimitProperty, value); }
        }

        public String NetworkBandwidthDisplayValue
        {
            get { return (String)GetValue(NetworkBandwidthDisplayValueProperty); }
            set { SetValue(NetworkBandwidthDisplayValueProperty, value); }
        }

        public Boolean IsNetworkCard1Enable
        {
            get { return (Boolean)GetValue(IsNetworkCard1EnableProperty); }
            set { SetValue(IsNetworkCard1EnableProperty, value); }
        }

        public Boolean IsNetworkCard2Enable
        {
            get { return (Boolean)GetValue(IsNetworkCard2EnableProperty); }
            set { SetValue(IsNetworkCard2EnableProperty, value); }
        }

        /// <summary>
        /// Returns the MAC of the record selected in the first combo box. It reads the bound
        /// NetworkCardSource item, not the displayed name.
        /// </summary>
        public string SelectNetworkCard1MacAddr()
        {
            string netCard1Mac = String.Empty;

            NetworkCardSource networkCardItem1 = (NetworkCardSource)cb_NetworkCard1.SelectedItem;
            netCard1Mac = networkCardItem1.NetworkCardMac;

            return netCard1Mac;
        }

        public string SelectNetworkCard2MacAddr()
        {
            string netCard2Mac = String.Empty;

            NetworkCardSource networkCardItem2 = (NetworkCardSource)cb_NetworkCard2.SelectedItem;
            // The second selector can be empty, for example after single-card use resets its index
            // to -1. In that case an empty string is returned.
            if (networkCardItem2 != null)
            {
                netCard2Mac = networkCardItem2.NetworkCardMac;
            }
            else
            {
                netCard2Mac = String.Empty;
            }
        
            return netCard2Mac;
        }


        /// <summary>
        /// Must run before the MAC accessors are used, because it sets ItemsSource and the
        /// selections on both combo boxes.
        /// </summary>
        public void NetworkInfoData()
        {
            
            string ip_name = String.Empty;
            VNP_NETWORK_INFO network_info = main.Network_Info;
            VNP_SYSTEM_SETTING system_Setting = main.System_Setting;
            
            List<NetworkCardSource> rootNodes = new List<NetworkCardSource>();
            // If no MAC matches, card 1 falls back to the first listed record and card 2 stays
            // unselected.
            int networkCard1Index = 0;
            int networkCard2Index = -1;
            string network_mac1 = ObjectByteArrayConverter.ByteArrayToString(network_info.mac1);
            string network_mac2 = ObjectByteArrayConverter.ByteArrayToString(network_info.mac2);
            int i = 0;

            // system_nic is a run of 289-byte records. Each holds a 255-byte name, an 18-byte MAC
            // and a 16-byte IP, and 255 + 18 + 16 = 289. A 578-byte array gives two records, at
            // offsets 0 and 289.
            for (int offset = 0; offset < system_Setting.system_nic.Length; offset += 289)
            {
                NetworkCardSource networkCardItem = new NetworkCardSource();
                ip_name = ObjectByteArrayConverter.ByteArrayToString(system_Setting.system_nic, offset, 255);
                networkCardItem.NetworkCardMac = ObjectByteArrayConverter.ByteArrayToString(system_Setting.system_nic, offset + 255, 18);
                networkCardItem.NetworkCardIP = ObjectByteArrayConverter.ByteArrayToString(system_Setting.system_nic, offset + 255 + 18, 16);

                // The "Any Address" entry is shown under the translated "Auto Setting" text
                // instead.
                if (ip_name == "Any Address")
                {
                    ip_name = LangLib_SL.MultilingualOperation.GetTransText("Auto Setting");

                    
                }
                // The index counts the listed records only, so it is the match's place in the list.
                if (networkCardItem.NetworkCardMac == network_mac1)
                {
                    networkCard1Index = i;
                }
                if (networkCardItem.NetworkCardMac == network_mac2)
                {
                    networkCard2Index = i;
                }
                // A zero IP shows the name alone. Any other IP is added in brackets, as "name
                // (IP)".
                if (networkCardItem.NetworkCardIP == "0.0.0.0")
                {
                   
                    networkCardItem.NetworkCardName = ip_name;
                }
                else
                {
                    networkCardItem.NetworkCardName = ip_name + " (" + networkCardItem.NetworkCardIP + ")";
                }

                // Records with an empty name are not listed, and the counter does not advance for
                // them.
                if (ip_name != "")
                {
                    rootNodes.Add(networkCardItem);
                    i++;
                }
            }
            cb_NetworkCard1.ItemsSource = rootNodes;
            cb_NetworkCard1.DisplayMemberPath = "NetworkCardName";
            // Both combo boxes share the same list instance, so the same records appear in each.
            cb_NetworkCard2.ItemsSource = rootNodes;
            cb_NetworkCard2.DisplayMemberPath = "NetworkCardName";

            // Any exception from setting the indices is caught and ignored. Whatever selection was
            // already made stays in place.
            try
            {
                cb_NetworkCard1.SelectedIndex = networkCard1Index;
                cb_NetworkCard2.SelectedIndex = networkCard2Index;
            }
            catch
            {
            }

            // With one card in use, the second card is unchecked and deselected, and its callback
            // then disables the second selector. Counts other than 1 or 2 leave both check states
            // as they are.
            if (network_info.nic_use_count == 1)
            {
                IsUsageNetworkCard1 = true;
                IsUsageNetworkCard2 = false;
                cb_NetworkCard2.SelectedIndex = -1;
            }
            else if (network_info.nic_use_count == 2)
            {
                IsUsageNetworkCard1 = true;
                IsUsageNetworkCard2 = true;
            }

            // Setting this runs OnNetworkBandwidthChanged, which also sets the no-limit flag. A
            // value of 0 matches the default and raises no callback.
            NetworkBandwidth = network_info.bandwidth1;

        }

        public void SetLanguage()
        {
            tb_Bandwidth.Text = LangLib_SL.MultilingualOperation.GetTransText("Transfer Bandwidth");
            tb_Netwrokcard1.Text = LangLib_SL.MultilingualOperation.GetTransText("Network");
            tb_Netwrokcard2.Text = LangLib_SL.MultilingualOperation.GetTransText("Network");
            // The card number is filled into the translated pattern, so translations keep the {0}
            // placeholder.
            cb_UseNetwrokcard1.Content = string.Format(LangLib_SL.MultilingualOperation.GetTransText("Use Network {0}"), "1");
            cb_UseNetwrokcard2.Content = string.Format(LangLib_SL.MultilingualOperation.GetTransText("Use Network {0}"), "2");
            ckbNoLimit.Content = LangLib_SL.MultilingualOperation.GetTransText("No limit");
        }


        /// <summary>
        /// The code is cast to int, which truncates, so 4.7 becomes 4 and shows "1 Mbps". Any code
        /// outside 1 to 11, such as 0 or 13, clears the text and sets no limit. Setting
        /// IsUsageNoLimit can in turn run OnIsUsageNoLimitChanged.
        /// </summary>
        protected virtual void OnNetworkBandwidthChanged(DependencyPropertyChangedEventArgs e)
        {

            double nb = (double)e.NewValue;
            switch ((int)nb)
            {
                case 1:
                    NetworkBandwidthDisplayValue = "128 kps";
                    IsUsageNoLimit = false;
                    break;
                case 2:
                    NetworkBandwidthDisplayValue = "256 kps";
                    IsUsageNoLimit = false;
                    break;
                case 3:
                    NetworkBandwidthDisplayValue = "512 kps";
                    IsUsageNoLimit = false;
                    break;
                case 4:
                    NetworkBandwidthDisplayValue = "1 Mbps";
                    IsUsageNoLimit = false;
                    break;
                case 5:
                    NetworkBandwidthDisplayValue = "2 Mbps";
                    IsUsageNoLimit = false;
                    break;
                case 6:
                    NetworkBandwidthDisplayValue = "4 Mbps";
                    IsUsageNoLimit = false;
                    break;
                case 7:
                    NetworkBandwidthDisplayValue = "8 Mbps";
                    IsUsageNoLimit = false;
                    break;
                case 8:
                    NetworkBandwidthDisplayValue = "16 Mbps";
                    IsUsageNoLimit = false;
                    break;
                case 9:
                    NetworkBandwidthDisplayValue = "32 Mbps";
                    IsUsageNoLimit = false;
                    break;
                case 10:
                    NetworkBandwidthDisplayValue = "64 Mbps";
                    IsUsageNoLimit = false;
                    break;
                case 11:
                    NetworkBandwidthDisplayValue = "100 Mbps";
                    IsUsageNoLimit = false;
                    break;
                default:
                    NetworkBandwidthDisplayValue = "";
                    IsUsageNoLimit = true;
                    break;
            }
        }

        /// <summary>
        /// The second selector's enabled state follows the usage flag exactly. The first card has
        /// no such callback.
        /// </summary>
        protected virtual void OnIsUsageNetworkCard2Changed(DependencyPropertyChangedEventArgs e)
        {
            bool on = (bool)e.NewValue;
            if (on == true)
            {
                IsNetworkCard2Enable = true;
            }
            else if (on == false)
            {
                IsNetworkCard2Enable = false;
            }
        }

        /// <summary>
        /// Turning no limit on disables the bandwidth input and stores 13. That value falls into
        /// the default branch above, which sets IsUsageNoLimit to true again; the value does not
        /// change, so no callback runs and there is no loop.
        /// </summary>
        protected virtual void OnIsUsageNoLimitChanged(DependencyPropertyChangedEventArgs e)
        {
            bool on = (bool)e.NewValue;
            if (on == true)
            {
                IsNetworkBandwidthEnable = false;
                NetworkBandwidth = 13;
            }
            else if (on == false)
            {
                // When leaving no limit, the marker 13 becomes 11, the highest listed rate (100
                // Mbps). That runs the bandwidth callback, which keeps IsUsageNoLimit false. Any
                // other stored code is kept as it is.
                if (NetworkBandwidth == 13)
                {
                    NetworkBandwidth = 11;
                }
                IsNetworkBandwidthEnable = true; 
                
            }
        }

        /// <summary>
        /// The static callbacks required by the registration cast the sender and forward to the
        /// instance's virtual handler, so a subclass can override the reaction.
        /// </summary>
        private static void OnNetworkBandwidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NetworkCardSetting)d).OnNetworkBandwidthChanged(e);
        }
        private static void OnIsUsageNetworkCard2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NetworkCardSetting)d).OnIsUsageNetworkCard2Changed(e);
        }
        private static void OnIsUsageNoLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NetworkCardSetting)d).OnIsUsageNoLimitChanged(e);

        }

       
       


    }
}
