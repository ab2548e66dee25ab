/*
 * Settings page that reads network-card and port values from two child controls and checks them.
 * When any of the compared fields differs from MainSystem's current network info, it hands
 * MainSystem a new network-info struct. The Apply button runs NetworkSetting, which fills the
 * struct field by field. At the first failed check it shows a warning window and returns, so the
 * stored settings stay as they were. OpenPage subscribes to MainSystem's UI events and asks the
 * child controls to load their values, and ClosePage removes that subscription. A port-in-use
 * failure that MainSystem reports back through that event shows a warning.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using System.Windows.Browser;
using DataMan.Structs;
using DataMan.Enumerations;
using CommonClassLibrary.MessageManagement;
using CommonClassLibrary.CommonWindow;
using SETUP_UI;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;

namespace SETUP_UI.NetworkSetup.Network
{
    public partial class NetworkPage : Page, ISubPage
    {
        //MainSystem Instance
        private MainSystem main = MainSystem.Instance();

        /// <summary>
        /// Wires up the Apply button and sets the translated text once. Subscribing to MainSystem
        /// events is left to OpenPage, so a constructed page that was never opened gets no UI
        /// events.
        /// </summary>
        public NetworkPage()
        {
            InitializeComponent();

            btn_Apply.Click += new RoutedEventHandler(btn_Apply_Click);
            
            //Set Language
            SetLanguage();
        }

        #region public function

        /// <summary>
        /// Translates this page's own labels and then asks both child controls to translate theirs,
        /// so one call refreshes the whole page after a language change.
        /// </summary>
        public void SetLanguage()
        {
            tbNetCardSetting.Text = LangLib_SL.MultilingualOperation.GetTransText("Network Setting");
            tbRemoteConnection.Text = LangLib_SL.MultilingualOperation.GetTransText("Port");

            btn_Apply.Content = LangLib_SL.MultilingualOperation.GetTransText("Apply");

            uc_NetwrokCardSetting.SetLanguage();
            uc_RemoteConnection.SetLanguage();
        }

        #endregion

        #region private function

        /// <summary>
        /// Builds a new struct instead of editing main.Network_Info. From the previous value it
        /// copies only mac2 and the three multicast fields, and only when their feature is off.
        /// Every validation failure shows a window and returns, so nothing is saved or sent until
        /// all checks pass.
        /// </summary>
        private void NetworkSetting()
        {
            VNP_NETWORK_INFO new_networkinfo = new VNP_NETWORK_INFO();
            VNP_NETWORK_INFO pre_networkinfo = main.Network_Info;

            // Equal combo indexes mean the same card was picked twice. This is checked before
            // anything is built or read from the port controls.
            if (uc_NetwrokCardSetting.IsUsageNetworkCard2 && uc_NetwrokCardSetting.cb_NetworkCard1.SelectedIndex == uc_NetwrokCardSetting.cb_NetworkCard2.SelectedIndex)
            {
                new CommonWindow { WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"), WindowContents = LangLib_SL.MultilingualOperation.GetTransText("Cannot specify the same network card for network card 1 and 2."), WindowButtonType = ButtonType.CloseButton, WindowType = WindowType.Warning_Error }.Show();
                return;
            }

            // This variable is reused for card 1 and then card 2. The empty-string check below
            // applies only to the card 2 value.
            string network_card_mac_addr = string.Empty;
            //	Use network Card 1 Mac
            if (uc_NetwrokCardSetting.IsUsageNetworkCard1)
            {
                network_card_mac_addr = uc_NetwrokCardSetting.SelectNetworkCard1MacAddr();

                // nic_use_count is set to 1 here and overwritten with 2 when card 2 is also used.
                // If neither card is used, it keeps its default value.
                new_networkinfo.nic_use_count = 1;
                new_networkinfo.bandwidth1 = (byte)uc_NetwrokCardSetting.NetworkBandwidth;
                new_networkinfo.mac1 = DataMan.Utility.ObjectByteArrayConverter.StringToByte(network_card_mac_addr);
            }
            // - Network Card Info Check
            if (uc_NetwrokCardSetting.IsUsageNetworkCard2)
            {
                network_card_mac_addr = uc_NetwrokCardSetting.SelectNetworkCard2MacAddr();

                if (network_card_mac_addr == string.Empty)
                {
                    new CommonWindow { WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"), WindowContents = LangLib_SL.MultilingualOperation.GetTransText("Select Network 2 if you have set to use that."), WindowButtonType = ButtonType.CloseButton, WindowType = WindowType.Warning_Error }.Show();
                    return;
                }

                new_networkinfo.nic_use_count = 2;
                // Card 2 gets the same bandwidth as card 1, because both come from the single
                // NetworkBandwidth setting.
                new_networkinfo.bandwidth2 = (byte)uc_NetwrokCardSetting.NetworkBandwidth;
                new_networkinfo.mac2 = DataMan.Utility.ObjectByteArrayConverter.StringToByte(network_card_mac_addr);
            }
            else
            {
                // With card 2 unused, its MAC is carried over from the previous info, so the
                // change comparison below does not count it as changed.
                new_networkinfo.mac2 = pre_networkinfo.mac2;
            }

            // - RemoteConnection Info Check
            int[] remote_system_port = uc_RemoteConnection.SystemPort();
            // SystemPort's array is read by position: master control, storage control, storage
            // media, storage remote, then reserved.
            new_networkinfo.master_control_port = (ushort)remote_system_port[0];
            new_networkinfo.storage_control_port = (ushort)remote_system_port[1];
            new_networkinfo.storage_media_port = (ushort)remote_system_port[2];
            new_networkinfo.storage_remote_port = (ushort)remote_system_port[3];
            new_networkinfo.reserved_port = (ushort)remote_system_port[4];

            // - HttpPort Value Check
            int httpPort_value = 0;
            // An empty box stops the save. After the warning is dismissed, the box gets focus with
            // its text selected so the user can retype.
            if (uc_RemoteConnection.txt_httpPort.Text.Length != 0)
            {
                httpPort_value = Convert.ToInt32(uc_RemoteConnection.txt_httpPort.Text);
            }
            else
            {
                //Show OK window
                CommonWindow window = new CommonWindow();
                window.WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware");
                window.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("An empty field exists.");
                window.WindowButtonType = ButtonType.CloseButton;
                window.WindowType = WindowType.Warning_Error;
                // The Closed handler runs only after the user dismisses the warning, so focus
                // returns to the offending text box instead of staying with the window.
                window.Closed += (sender, e) =>
                {
                    uc_RemoteConnection.txt_httpPort.Focus();
                    uc_RemoteConnection.txt_httpPort.SelectionStart = 0;
                    uc_RemoteConnection.txt_httpPort.SelectionLength = uc_RemoteConnection.txt_httpPort.Text.Length;
                };
                window.Show();
                return;
            }

            // - RTSPPort Value Check
            int rtspPort_value = 0;
            // Same empty-field handling as the HTTP box, but focus goes back to the RTSP box.
            if (uc_RemoteConnection.txt_RtspPort.Text.Length != 0)
            {
                rtspPort_value = Convert.ToInt32(uc_RemoteConnection.txt_RtspPort.Text);
            }
            else
            {
                //Show OK window
                CommonWindow window = new CommonWindow();
                window.WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware");
                window.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("An empty field exists.");
                window.WindowButtonType = ButtonType.CloseButton;
                window.WindowType = WindowType.Warning_Error;
                window.Closed += (sender, e) =>
                {
                    uc_RemoteConnection.txt_RtspPort.Focus();
                    uc_RemoteConnection.txt_RtspPort.SelectionStart = 0;
                    uc_RemoteConnection.txt_RtspPort.SelectionLength = uc_RemoteConnection.txt_RtspPort.Text.Length;
                };
                window.Show();
                return;
            }

            // - HTTP,RTSP Port Check
            bool use_same_port = false;
            // Each value is checked against every earlier value before it is added, so one pass in
            // this order catches any repeat among the eight ports. For example, HTTP 8080 with
            // RTSP 8080 sets the flag at the RTSP step, and a reserved port equal to the master
            // control port sets it at the reserved step. The ushort ports widen to int for the
            // comparison.
            List<int> temp_port_list = new List<int>();

            temp_port_list.Add(new_networkinfo.master_control_port);
            if (temp_port_list.Contains(new_networkinfo.storage_control_port)) use_same_port = true;
            temp_port_list.Add(new_networkinfo.storage_control_port);
            if (temp_port_list.Contains(new_networkinfo.storage_media_port)) use_same_port = true;
            temp_port_list.Add(new_networkinfo.storage_media_port);
            if (temp_port_list.Contains(new_networkinfo.storage_remote_port)) use_same_port = true;
            temp_port_list.Add(new_networkinfo.storage_remote_port);
            if (temp_port_list.Contains(new_networkinfo.reserved_port)) use_same_port = true;
            temp_port_list.Add(new_networkinfo.reserved_port);
            if (temp_port_list.Contains(httpPort_value)) use_same_port = true;
            temp_port_list.Add(httpPort_value);
            if (temp_port_list.Contains(rtspPort_value)) use_same_port = true;
            temp_port_list.Add(rtspPort_value);
            // Port 943 is added last, so none of the entered ports may equal it.
            if (temp_port_list.Contains(943)) use_same_port = true;
            temp_port_list.Add(943);

            // One generic message covers every duplicate, without saying which pair clashed.
            if (use_same_port)
            {
                WindowManager.ShowErrWindow(LangLib_SL.MultilingualOperation.GetTransText("Can not use the same port."));
                return;
            }

            // - HTTP,RTSP Port Value Check		
            if (new_networkinfo.master_control_port == uc_RemoteConnection.RemoteHttpPort ||
                new_networkinfo.storage_control_port == uc_RemoteConnection.RemoteHttpPort ||
                new_networkinfo.storage_media_port == uc_RemoteConnection.RemoteHttpPort ||
                new_networkinfo.storage_remote_port == uc_RemoteConnection.RemoteHttpPort ||
                new_networkinfo.reserved_port == uc_RemoteConnection.RemoteHttpPort ||
                Convert.ToInt32(uc_RemoteConnection.tb_PolicyPortNunber.Text) == uc_RemoteConnection.RemoteHttpPort
                )
            {
                //Show OK window
                CommonWindow window = new CommonWindow();
                // Reached when RemoteHttpPort, read from the control rather than from the parsed
                // httpPort_value, equals one of the five system ports or the number in the
                // policy-port box. The Closed handler then refocuses the HTTP box.
                window.WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware");
                window.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("Can not use the same port.");
                window.WindowButtonType = ButtonType.CloseButton;
                window.WindowType = WindowType.Warning_Error;
                window.Closed += (sender, e) =>
                {
                    uc_RemoteConnection.txt_httpPort.Focus();
                    uc_RemoteConnection.txt_httpPort.SelectionStart = 0;
                    uc_RemoteConnection.txt_httpPort.SelectionLength = uc_RemoteConnection.txt_httpPort.Text.Length;
                };
                window.Show();
                return;
            }
            else if (httpPort_value == 3703 || ((httpPort_value < 1024 || httpPort_value > 65535) && 80 != httpPort_value))
            {
                // Allowed HTTP ports are 80 or 1024 through 65535, excluding 3703. For example, 80
                // passes, 443 fails the range test, 3703 fails outright and 8080 passes.
                new CommonWindow
                {
                    WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = LangLib_SL.MultilingualOperation.GetTransText(
                        "The HTTP port range is between 1024 and 65535, or port 80 is also available."),
                    WindowButtonType = ButtonType.CloseButton,
                    WindowType = WindowType.Warning_Error
                }.Show();
                return;
            }
            else
            {
                // http_port is written only after both HTTP checks above have passed.
                new_networkinfo.http_port = (ushort)httpPort_value;
            }

            // RTSP has no low-port exception, so 554 is rejected and 1024 is accepted.
            if (rtspPort_value < 1024 || rtspPort_value > 65535)
            {
                //Show OK window
                WindowManager.ShowErrWindow(LangLib_SL.MultilingualOperation.GetTransText("The input range of RTSP port is between 1024 and 65535."));
                return;
            }
            else
            {
                new_networkinfo.rtsp_port = (ushort)rtspPort_value;
            }

            // - HTTP User Check
            new_networkinfo.accept_user_count = (byte)uc_RemoteConnection.UserCount();

            // - Policy Connection Check
            VNPE_PROTOCOL_TYPE connect_type = uc_RemoteConnection.ConnectType();
            // The protocol is stored before the check below, but an early return discards the
            // whole struct, so a rejected type is never saved.
            new_networkinfo.client_connection_type = (byte)connect_type;

            // Plain UDP and plain multicast are refused here. Only RTSP multicast goes on to fill
            // the multicast fields.
            if (VNPE_PROTOCOL_TYPE.MULTICAST == connect_type ||
                VNPE_PROTOCOL_TYPE.UDP == connect_type)
            {
                new CommonWindow
                {
                    WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = LangLib_SL.MultilingualOperation.GetTransText(
                        "Protocol Type in the Web viewer can not be set to UDP. BribeNex ware Tool is only supported."),
                    WindowButtonType = ButtonType.CloseButton,
                    WindowType = WindowType.Warning_Error
                }.Show();
                return;
            }
            else if (VNPE_PROTOCOL_TYPE.RTSP_MULTICAST == connect_type)
            {
                // Blank octets are written back to the control as "0" before MulticastIP reads
                // them, so the control also shows 0 afterwards. For example, octets 239, blank, 1,
                // 1 end up as 239, 0, 1, 1.
                if (uc_RemoteConnection.RemoteMulticastIp1 == string.Empty) uc_RemoteConnection.RemoteMulticastIp1 = "0";
                if (uc_RemoteConnection.RemoteMulticastIp2 == string.Empty) uc_RemoteConnection.RemoteMulticastIp2 = "0";
                if (uc_RemoteConnection.RemoteMulticastIp3 == string.Empty) uc_RemoteConnection.RemoteMulticastIp3 = "0";
                if (uc_RemoteConnection.RemoteMulticastIp4 == string.Empty) uc_RemoteConnection.RemoteMulticastIp4 = "0";

                // - Multicast IP,Port,TTL Check
                new_networkinfo.multicast_addr = uc_RemoteConnection.MulticastIP();

                // The multicast port must differ from the five system ports and from the HTTP port
                // held by the control. On a clash, focus returns to the multicast port box.
                if (new_networkinfo.master_control_port == uc_RemoteConnection.RemoteMulticastPort ||
                    new_networkinfo.storage_control_port == uc_RemoteConnection.RemoteMulticastPort ||
                    new_networkinfo.storage_media_port == uc_RemoteConnection.RemoteMulticastPort ||
                    new_networkinfo.storage_remote_port == uc_RemoteConnection.RemoteMulticastPort ||
                    new_networkinfo.reserved_port == uc_RemoteConnection.RemoteMulticastPort ||
                    uc_RemoteConnection.RemoteHttpPort == uc_RemoteConnection.RemoteMulticastPort
                    )
                {
                    // - Multicast Port Value Check
                    //Show OK window
                    CommonWindow window = new CommonWindow();
                    window.WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware");
                    window.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("Can not use the same port.");
                    window.WindowButtonType = ButtonType.CloseButton;
                    window.WindowType = WindowType.Warning_Error;
                    window.Closed += (sender, e) =>
                    {
                        uc_RemoteConnection.tbMulticastPort.Focus();
                        uc_RemoteConnection.tbMulticastPort.SelectionStart = 0;
                        uc_RemoteConnection.tbMulticastPort.SelectionLength = uc_RemoteConnection.tbMulticastPort.Text.Length;
                    };
                    window.Show();
                    return;
                }
                else if (1 > uc_RemoteConnection.RemoteMulticastPort || 65535 < uc_RemoteConnection.RemoteMulticastPort)
                {
                    // Port 0 is rejected; 1 through 65535 are accepted and stored as a ushort.
                    new CommonWindow
                    {
                        WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"),
                        WindowContents = LangLib_SL.MultilingualOperation.GetTransText("The multicast port ranges from 1 to 65535."),
                        WindowButtonType = ButtonType.CloseButton,
                        WindowType = WindowType.Warning_Error
                    }.Show();
                    return;
                }
                else
                {
                    new_networkinfo.multicast_port = (ushort)uc_RemoteConnection.RemoteMulticastPort;
                }

                // The TTL must fit in a byte, so 0 is allowed and 256 is rejected.
                if (0 > uc_RemoteConnection.RemoteMulticastTTL || 255 < uc_RemoteConnection.RemoteMulticastTTL)
                {
                    new CommonWindow
                    {
                        WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"),
                        WindowContents = LangLib_SL.MultilingualOperation.GetTransText("The TTL ranges from 0 to 255."),
                        WindowButtonType = ButtonType.CloseButton,
                        WindowType = WindowType.Warning_Error
                    }.Show();
                    return;
                }
                else
                {
                    new_networkinfo.multicast_ttl = (byte)uc_RemoteConnection.RemoteMulticastTTL;
                }
            }
            else
            {
                // Without RTSP multicast, the previous address, port and TTL are kept. They then
                // do not count as a change and are passed on as they were.
                new_networkinfo.multicast_addr = pre_networkinfo.multicast_addr;
                new_networkinfo.multicast_port = pre_networkinfo.multicast_port;
                new_networkinfo.multicast_ttl = pre_networkinfo.multicast_ttl;
            }

            // Compare pre and new value
            bool isChanged_NetworkData = false;
            // The MAC and multicast-address byte arrays are compared through their string forms,
            // which compares contents rather than references. Any one listed field that differs
            // marks the data as changed.
            if (DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(pre_networkinfo.mac1) != DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(new_networkinfo.mac1) ||
                DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(pre_networkinfo.mac2) != DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(new_networkinfo.mac2) ||
                pre_networkinfo.bandwidth1 != new_networkinfo.bandwidth1 ||
                pre_networkinfo.bandwidth2 != new_networkinfo.bandwidth2 ||
                pre_networkinfo.nic_use_count != new_networkinfo.nic_use_count ||

                pre_networkinfo.master_control_port != new_networkinfo.master_control_port ||
                pre_networkinfo.http_port != new_networkinfo.http_port ||
                pre_networkinfo.accept_user_count != new_networkinfo.accept_user_count ||
                pre_networkinfo.client_connection_type != new_networkinfo.client_connection_type ||
                DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(pre_networkinfo.multicast_addr) != DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(new_networkinfo.multicast_addr) ||
                pre_networkinfo.multicast_port != new_networkinfo.multicast_port ||
                pre_networkinfo.multicast_ttl != new_networkinfo.multicast_ttl ||
                pre_networkinfo.rtsp_port != new_networkinfo.rtsp_port
                )
            {
                isChanged_NetworkData = true;
            }

            // When none of the compared fields differ, the method ends without a message and
            // MainSystem is not called.
            if (isChanged_NetworkData)
            {
                // - HttpClient HTTP Port Change, Browser Close
                if (new_networkinfo.http_port != uc_RemoteConnection.PreHttpPortNumber)
                {
                    // Changing the HTTP port ends the browser session. The save happens only
                    // inside this callback, after the user confirms. After saving, the page's
                    // CloseWindow script function is invoked through the browser bridge.
                    WindowManager.ShowWindow(ButtonType.OKCancel, WindowType.Ask,
                        (sender, e) =>
                        {
                            // On confirmation, the master control port goes into isolated site
                            // settings under "systemport", then ChangeNetworkInfo sends the
                            // struct, then the window close is requested. If the user cancels,
                            // nothing is saved.
                            if (e.IsResult)
                            {
                                //	HTTP Client GatherInfoDevic Port Save
                                IsolatedStorageSettings.SiteSettings["systemport"] = (new_networkinfo.master_control_port);
                                //Change Network Structure value
                                main.ChangeNetworkInfo(new_networkinfo);
                                HtmlPage.Window.Invoke("CloseWindow");
                            }
                        },
                        "The browser is being closed.", "Do you want to continue?");
                    // Returns as soon as the question is shown, because the save runs later in the
                    // callback and not here.
                    return;
                }
                else
                {
                    //	HTTP Client GatherInfoDevic Port Save
                    IsolatedStorageSettings.SiteSettings["systemport"] = (new_networkinfo.master_control_port);
                    //Change Network Structure value
                    main.ChangeNetworkInfo(new_networkinfo);
                }
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Receives MainSystem results only between OpenPage and ClosePage. Only a change failure
        /// whose sub-code is Change_Failed_In_Using_Port shows a warning; other failures and
        /// NetworkInfo_OK do nothing.
        /// </summary>
        void main_UIEvent(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                case UI_RESPONSE.ChangeObject_Failed:
                    {
                        if (e.SubDescription == Description.Change_Failed_In_Using_Port)
                        {
                            //Show OK window
                            new CommonWindow
                            {
                                WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware"),
                                WindowContents = LangLib_SL.MultilingualOperation.GetTransText("Can not use the same port."),
                                WindowButtonType = ButtonType.CloseButton,
                                WindowType = WindowType.Warning_Error
                            }.Show();
                        }
                    }
                    break;

                case UI_RESPONSE.NetworkInfo_OK:
                    break;
            }
        }

        /// <summary>
        /// Apply has no other logic; all validation and saving happen in NetworkSetting.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            NetworkSetting();
        }

        #endregion

        #region ISubPage Member

        /// <summary>
        /// Subscribes before the controls load, so MainSystem responses to a later Apply reach
        /// main_UIEvent. Each call adds one subscription, and ClosePage removes one.
        /// </summary>
        public void OpenPage()
        {
            //main Event Handler
            main.UIEvent += new MainSystem.UIEventSink(main_UIEvent);

            //Network Card Ui Update
            uc_NetwrokCardSetting.NetworkInfoData();
            //Remote Connection Ui Update
            uc_RemoteConnection.CreateRemoteSystemPortValue();
            uc_RemoteConnection.UserCountValue();
            // The control reloads its network data with a null argument; the control itself
            // decides what null means.
            uc_RemoteConnection.NetworkInfoData(null);
        }

        /// <summary>
        /// Removing with a newly created delegate works because C# treats delegates for the same
        /// method on the same instance as equal.
        /// </summary>
        public void ClosePage()
        {
            // - main event unregister
            main.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }

        #endregion
    }
}
