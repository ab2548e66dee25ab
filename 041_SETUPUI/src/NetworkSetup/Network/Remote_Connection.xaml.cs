/*
 * Shows and edits a unit's remote-connection settings: a system-port group, HTTP and RTSP ports,
 * client protocol type, allowed user count, and multicast address, port and TTL. NetworkInfoData
 * copies a VNP_NETWORK_INFO, or the main system's copy when given null, into the dependency
 * properties and spinner controls. SystemPort, MulticastIP, ConnectType and UserCount read the
 * edited values back. CreateRemoteSystemPortValue must fill the port list first, because
 * NetworkInfoData and SystemPort cast its ItemsSource and Value to strings in the same format. A
 * change of RemoteConnectType reruns the protocol-dependent limits on the user count and shows or
 * hides the multicast fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using CommonClassLibrary.CommonWindow;
using DataMan.Enumerations;
using DataMan.Structs;
using DataMan.Utility;

namespace SETUP_UI.NetworkSetup.Network
{
    public partial class Remote_Connection : UserControl
    {
        #region DependencyProperty

        /// <summary>
        /// 리모트 HTTP PORT 번호 
        /// </summary>
        public static readonly DependencyProperty RemoteHttpPortProperty =
            DependencyProperty.Register("RemoteHttpPort", typeof(Int32), typeof(Remote_Connection), new PropertyMetadata(0));

        /// <summary>
        /// RTSP PORT 번호 
        /// </summary>
        public static readonly DependencyProperty RtpRtspPortProperty =
            DependencyProperty.Register("RtpRtspPort", typeof(Int32), typeof(Remote_Connection), new PropertyMetadata(0));

        /// <summary>
        /// 재생 사용자 수
        /// </summary>
        public static readonly DependencyProperty RemoteUserCountProperty =
            DependencyProperty.Register("RemoteUserCount", typeof(Double), typeof(Remote_Connection), new PropertyMetadata(1.0));


        /// <summary>
        /// 멀티캐스트방식 IP~
        /// </summary>
        public static readonly DependencyProperty RemoteMulticastIp1Property =
            DependencyProperty.Register("RemoteMulticastIp1", typeof(String), typeof(Remote_Connection), new PropertyMetadata(""));

        /// <summary>
        /// Second, third and fourth octets of the multicast address; each is held as the raw text
        /// of its octet box and joined with the others by MulticastIP.
        /// </summary>
        public static readonly DependencyProperty RemoteMulticastIp2Property =
           DependencyProperty.Register("RemoteMulticastIp2", typeof(String), typeof(Remote_Connection), new PropertyMetadata(""));

        public static readonly DependencyProperty RemoteMulticastIp3Property =
            DependencyProperty.Register("RemoteMulticastIp3", typeof(String), typeof(Remote_Connection), new PropertyMetadata(""));

        public static readonly DependencyProperty RemoteMulticastIp4Property =
            DependencyProperty.Register("RemoteMulticastIp4", typeof(String), typeof(Remote_Connection), new PropertyMetadata(""));


        /// <summary>
        /// Multicast 포트설정
        /// </summary>
        public static readonly DependencyProperty RemoteMulticastPortProperty =
            DependencyProperty.Register("RemoteMulticastPort", typeof(Int32), typeof(Remote_Connection), new PropertyMetadata(0));

        /// <summary>
        /// Multicast TTl설정
        /// </summary>
        public static readonly DependencyProperty RemoteMulticastTTLProperty =
            DependencyProperty.Register("RemoteMulticastTTL", typeof(Int32), typeof(Remote_Connection), new PropertyMetadata(0));

        /// <summary>
        /// Multicast 가능 여부
        /// </summary>
        public static readonly DependencyProperty RemoteMultiValueVisibilityProperty =
            DependencyProperty.Register("RemoteMultiValueVisibility", typeof(Visibility), typeof(Remote_Connection), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// 클라리언트와의 연결 타입
        /// </summary>
        public static readonly DependencyProperty RemoteConnectTypeProperty =
            DependencyProperty.Register("RemoteConnectType", typeof(int), typeof(Remote_Connection), new PropertyMetadata(0, OnRemoteConnectTypeChanged));

        #endregion DependencyProperty

        /// <summary>
        /// 메인시스템 적용
        /// </summary>
        Common.Main.MainSystem main = Common.Main.MainSystem.Instance();

        /// <summary>
        /// 미리 저장된 HTTP PORT 값을 갖는다.
        /// </summary>
        public Int32 PreHttpPortNumber;

        /// <summary>
        /// 생성자
        /// </summary>
        public Remote_Connection()
        {
            InitializeComponent();
            // Handlers are attached only after InitializeComponent, because the named controls
            // exist only once the XAML has loaded.
            dud_SystemPort.ValueChanged += new RoutedPropertyChangedEventHandler<object>(dud_SystemPort_ValueChanged);
            dud_UserCount.ValueChanged += new RoutedPropertyChangedEventHandler<double>(dud_UserCount_ValueChanged);
            this.dud_UserCount.ValueChanging += new RoutedPropertyChangingEventHandler<double>(dud_UserCount_ValueChanging);
            // All four octet boxes share one handler, which uses each box's Tag, "1" to "4", to
            // decide which box gets focus next.
            tbIP1.TextChanged += new TextChangedEventHandler(IP_TextChanged);
            tbIP2.TextChanged += new TextChangedEventHandler(IP_TextChanged);
            tbIP3.TextChanged += new TextChangedEventHandler(IP_TextChanged);
            tbIP4.TextChanged += new TextChangedEventHandler(IP_TextChanged);
            // Labels get their translated text once, at construction.
            SetLanguage();

        }
        void IP_TextChanged(object sender, TextChangedEventArgs e)
        {
            //IP 주소는 4자리로 구성
            //각 숫자 3자리까지 입력
            TextBox tb = sender as TextBox;

            // A typed dot is taken as "go to the next octet": the first dot is removed and, if
            // digits remain, focus moves to the next box, so typing "192." leaves "192" and jumps
            // to tbIP2.
            if (tb.Text.Contains("."))
            {
                string str = tb.Text.Remove(tb.Text.IndexOf("."), 1);
                // Setting Text raises TextChanged again, so the dot-free text then passes through
                // the numeric checks below on that second call.
                tb.Text = str;
                switch ((String)tb.Tag)
                {
                    case "1":
                        if (str != string.Empty) this.tbIP2.Focus();
                        break;
                    case "2":
                        if (str != string.Empty) this.tbIP3.Focus();
                        break;
                    case "3":
                        if (str != string.Empty) this.tbIP4.Focus();
                        break;
                    case "4":
                        break;
                    default:
                        break;
                }
                // Returning here keeps a text that still holds a dot away from int.TryParse.
                return;
            }
            if (tb.Text == "")
                return;
            // Empty text is returned early because the conversion would fail on it. Any other
            // text that does not parse as a number clears the box.
            int value;
            if (!int.TryParse(tb.Text, out value))
            {
                tb.Text = "";
                return;
            }
            //255 보다 크면 255 로 바꿔줌
            if (value > 255)
            {
                // Octets are capped rather than rejected, e.g. typing "300" leaves "255".
                tb.Text = "255";
            }
            else
            {
                // Writing the parsed number back drops leading zeros, so "007" becomes "7" and the
                // length test below counts only significant digits.
                tb.Text = value.ToString();
            }
            //숫자 3자리 이상이면 다음 TEXTBOX 로 넘어감
            if (tb.Text.Length >= 3)
            {
                // Three digits complete an octet, so focus moves on and the next box's content is
                // selected to be overwritten; in the last box the selection is cleared so the
                // caret stays at the end.
                switch ((String)tb.Tag)
                {
                    case "1":
                        this.tbIP2.Focus();
                        this.tbIP2.SelectAll();
                        break;
                    case "2":
                        this.tbIP3.Focus();
                        this.tbIP3.SelectAll();
                        break;
                    case "3":
                        this.tbIP4.Focus();
                        this.tbIP4.SelectAll();
                        break;
                    case "4":
                        this.tbIP4.SelectionLength = 0;
                        break;
                    default:
                        break;
                }
            }
        }

        #region Property

        /// <summary>
        /// 원격 재생 Http Port 값
        /// </summary>
        public int RemoteHttpPort
        {
            // These accessors only wrap GetValue and SetValue; XAML bindings use the registered
            // dependency properties directly, so any logic added to an accessor is skipped by
            // bindings.
            get { return (int)this.GetValue(RemoteHttpPortProperty); }
            set { this.SetValue(RemoteHttpPortProperty, value); }
        }

        /// <summary>
        /// 원격 재생 Rtsp Port 값
        /// </summary>
        public int RtpRtspPort
        {
            get { return (int)this.GetValue(RtpRtspPortProperty); }
            set { this.SetValue(RtpRtspPortProperty, value); }
        }




        /// <summary>
        /// 원격 재생 Count
        /// </summary>
        public Double RemoteUserCount
        {
            // Double, defaulting to 1.0, to match the double-valued user-count spinner.
            get { return (Double)this.GetValue(RemoteUserCountProperty); }
            set { this.SetValue(RemoteUserCountProperty, value); }
        }


        /// <summary>
        /// Multicast IP
        /// </summary>
        public String RemoteMulticastIp1
        {
            get { return (String)this.GetValue(RemoteMulticastIp1Property); }
            set { this.SetValue(RemoteMulticastIp1Property, value); }
        }

        public String RemoteMulticastIp2
        {
            get { return (String)this.GetValue(RemoteMulticastIp2Property); }
            set { this.SetValue(RemoteMulticastIp2Property, value); }
        }

        public String RemoteMulticastIp3
        {
            get { return (String)this.GetValue(RemoteMulticastIp3Property); }
            set { this.SetValue(RemoteMulticastIp3Property, value); }
        }

        public String RemoteMulticastIp4
        {
            get { return (String)this.GetValue(RemoteMulticastIp4Property); }
            set { this.SetValue(RemoteMulticastIp4Property, value); }
        }

        /// <summary>
        /// Multicast 포트
        /// </summary>
        public int RemoteMulticastPort
        {
            get { return (int)this.GetValue(RemoteMulticastPortProperty); }
            set { this.SetValue(RemoteMulticastPortProperty, value); }
        }

        /// <summary>
        /// Multicast TTL
        /// </summary>
        public int RemoteMulticastTTL
        {
            get { return (int)this.GetValue(RemoteMulticastTTLProperty); }
            set { this.SetValue(RemoteMulticastTTLProperty, value); }
        }

        /// <summary>
        /// Multicast 설정
        /// </summary>
        public Visibility RemoteMultiValueVisibility
        {
            // Set to Visible only for the multicast protocol, and Collapsed for TCP and UDP
            // unicast, by the instance OnRemoteConnectTypeChanged.
            get { return (Visibility)this.GetValue(RemoteMultiValueVisibilityProperty); }
            set { this.SetValue(RemoteMultiValueVisibilityProperty, value); }
        }




        /// <summary>
        /// RemoteConnectType
        /// </summary>
        public int RemoteConnectType
        {
            // Zero-based index of the protocol choice; the VNPE_PROTOCOL_TYPE value is this plus
            // one, as ConnectType and NetworkInfoData also assume.
            get { return (int)this.GetValue(RemoteConnectTypeProperty); }
            set { this.SetValue(RemoteConnectTypeProperty, value); }
        }
        #endregion

        /// <summary>
        /// System Port ListBox Create
        /// </summary>
        public void 
            CreateRemoteSystemPortValue()
        {
            // Ports from 4505 to 65535 are grouped in fives. That is 61031 ports, so the loop
            // builds 12206 full groups, the last being 65530 to 65534, and the single leftover
            // port 65535 is dropped when the method returns.
            int minPortRange = 4505;
            int maxPortRange = 65535;

            List<int> portValue = new List<int>();
            List<string> itemSource = new List<string>();

            //5개 잘라서 아이템 소스에 넣기위해
            for (int i = minPortRange; i <= maxPortRange; i++)
            {
                portValue.Add(i);

                //5개가 되면 아이템 소스에 추가
                if (portValue.Count == 5)
                {
                    string result = string.Format("{0} - {1} - {2} - {3} - {4}", portValue[0], portValue[1], portValue[2], portValue[3], portValue[4]);
                    // Groups starting below 10000 use " - " separators and the rest use "-", e.g.
                    // "4505 - 4506 - 4507 - 4508 - 4509" versus "10000-10001-10002-10003-10004";
                    // NetworkInfoData builds the same format so it can find an entry by string
                    // equality.
                    if (portValue[0] >= 10000)
                        result = string.Format("{0}-{1}-{2}-{3}-{4}", portValue[0], portValue[1], portValue[2], portValue[3], portValue[4]);
                    else
                        result = string.Format("{0} - {1} - {2} - {3} - {4}", portValue[0], portValue[1], portValue[2], portValue[3], portValue[4]);

                    itemSource.Add(result);
                    portValue.Clear();
                }
            }
            // A group ending at 65535 is appended by hand because the loop never completes one.
            itemSource.Add("65531-65532-65533-65534-65535");
            // Reversing puts the highest group first, so index 0 selected below is
            // "65531-65532-65533-65534-65535" until NetworkInfoData selects the stored group.
            itemSource.Reverse();
            // ItemsSource must stay a List<string>, because NetworkInfoData casts it back to one.
            dud_SystemPort.ItemsSource = itemSource;

            dud_SystemPort.CurrentIndex = 0;
        }

        public void UserCountValue()
        {
            int minRange = 1;
            int maxRange = 20;

            List<int> portValue = new List<int>();

            for (int i = minRange; i <= maxRange; i++)
            {
                portValue.Add(i);
            }
        }

        /// <summary>
        /// 최대 동시접속자 수를 반환한다;
        /// </summary>
        /// <returns>int</returns>
        public int UserCount()
        {
            int userCount = 0;
            // The cast truncates the spinner's double value, e.g. 7.0 gives 7.
            userCount = (int)this.dud_UserCount.Value;
            return userCount;
        }

        /// <summary>
        /// Multicast IP
        /// </summary>
        /// <returns></returns>
        public byte[] MulticastIP()
        {
            // The four octet texts are joined with dots and then converted by
            // ObjectByteArrayConverter.StringToByte, the counterpart of the ByteArrayToString call
            // NetworkInfoData uses on multicast_addr.
            string ip = string.Format("{0}.{1}.{2}.{3}", RemoteMulticastIp1, RemoteMulticastIp2, RemoteMulticastIp3, RemoteMulticastIp4);
            byte[] value = ObjectByteArrayConverter.StringToByte(ip);
            return value;
        }

        /// <summary>
        /// Client Protocol Type
        /// </summary>
        /// <returns></returns>
        public VNPE_PROTOCOL_TYPE ConnectType()
        {
            // The combo box index is zero-based and the protocol enum is not, so index 0 maps to
            // value 1; with no selection, index -1 maps to 0.
            return (VNPE_PROTOCOL_TYPE)(this.cb_ClientConnectType.SelectedIndex + 1);
        }

        /// <summary>
        /// System Port
        /// </summary>
        /// <returns></returns>
        public Int32[] SystemPort()
        {
            // Every list entry holds exactly five ports, so five slots suffice.
            Int32[] portValue = new Int32[5];
            string speacialPoint = (String)this.dud_SystemPort.Value;
            // Splitting on '-' and trimming each piece reads both separator styles: "4505 - 4506 -
            // ..." splits into " 4506 " and similar pieces, which Trim turns into plain numbers.
            string[] root = (speacialPoint).Split('-');
            for (int i = 0; i < root.Length; i++)
            {
                portValue[i] = Convert.ToInt32(root[i].Trim());
            }

            return portValue;
        }

        /// <summary>
        /// Remote Network Info;
        /// </summary>
        /// <param name="networkinfo"></param>
        public void NetworkInfoData(VNP_NETWORK_INFO networkinfo = null)
        {
            #region 0311

            // A null argument falls back to the network info held by the main system.
            VNP_NETWORK_INFO info = (networkinfo == null) ? main.Network_Info : networkinfo;
            string result = string.Format("{0} - {1} - {2} - {3} - {4}", info.master_control_port, info.storage_control_port, info.storage_media_port, info.storage_remote_port, info.reserved_port);
            // The stored ports are formatted exactly like the list entries; if no entry matches,
            // the current selection is left unchanged.
            if (info.master_control_port >= 10000)
                result = string.Format("{0}-{1}-{2}-{3}-{4}", info.master_control_port, info.storage_control_port, info.storage_media_port, info.storage_remote_port, info.reserved_port);
            else
                result = string.Format("{0} - {1} - {2} - {3} - {4}", info.master_control_port, info.storage_control_port, info.storage_media_port, info.storage_remote_port, info.reserved_port);

            List<string> specialPointDataSource = (List<string>)dud_SystemPort.ItemsSource;
            for (int index = 0; index < specialPointDataSource.Count; index++)
            {
                if (specialPointDataSource[index] == result)
                {
                    this.dud_SystemPort.CurrentIndex = index;
                }
            }

            // client_connection_type is one-based and the stored property is a combo index, hence
            // the minus one; a changed value runs the change callback, which sets the spinner
            // limits before the clamp below.
            RemoteConnectType = info.client_connection_type - 1;
            RemoteHttpPort = info.http_port;
            RtpRtspPort = info.rtsp_port;
            // The loaded HTTP port is kept in a plain field, which later changes to RemoteHttpPort
            // do not alter.
            PreHttpPortNumber = info.http_port;
            RemoteUserCount = info.accept_user_count;
           
            // An empty address string leaves the octet properties as they were; otherwise the
            // dotted text is expected to have four parts.
            string addr = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(info.multicast_addr);
            if (addr != "")
            {
                string[] ip = addr.Split('.');
                RemoteMulticastIp1 = ip[0];
                RemoteMulticastIp2 = ip[1];
                RemoteMulticastIp3 = ip[2];
                RemoteMulticastIp4 = ip[3];
            }

            RemoteMulticastPort = info.multicast_port;
            RemoteMulticastTTL = info.multicast_ttl;

            // Each maximum is one above the highest allowed count: 11 for TCP and UDP unicast
            // (allowed 1 to 10) and 21 for multicast (1 to 20); any other protocol value keeps the
            // current maximum.
            if ((VNPE_PROTOCOL_TYPE)(RemoteConnectType + 1) == VNPE_PROTOCOL_TYPE.VNPE_PROTOCOL_TCP || (VNPE_PROTOCOL_TYPE)(RemoteConnectType + 1) == VNPE_PROTOCOL_TYPE.VNPE_PROTOCOL_UDP_UNICAST)
                dud_UserCount.Maximum = 11;
            else if ((VNPE_PROTOCOL_TYPE)(RemoteConnectType + 1) == VNPE_PROTOCOL_TYPE.VNPE_PROTOCOL_UDP_MULTICAST)
                dud_UserCount.Maximum = 21;

            // A stored count at or above the maximum is pulled down to one below it, e.g. 15 under
            // TCP gives maximum 11 and value 10; RemoteUserCount above keeps the unclamped number.
            if (info.accept_user_count >= dud_UserCount.Maximum)
                dud_UserCount.Value = dud_UserCount.Maximum-1;
            else
                dud_UserCount.Value = (double)info.accept_user_count;
            #endregion
        }

        #region Language

        /// <summary>
        /// Language 설정
        /// </summary>
        public void SetLanguage()
        {
            // Each label text comes from GetTransText, which is given the English phrase as its
            // key.
            tb_AllowableUserCount.Text = LangLib_SL.MultilingualOperation.GetTransText("Allowable user count");
            tb_ClientConnectionType.Text = LangLib_SL.MultilingualOperation.GetTransText("Protocol Type");
            tb_HttpPort.Text = LangLib_SL.MultilingualOperation.GetTransText("HTTP Port");
            tb_MulticastIP.Text = LangLib_SL.MultilingualOperation.GetTransText("Multicast IP");
            tb_MulticastPort.Text = LangLib_SL.MultilingualOperation.GetTransText("Multicast Port");
            tb_MulticastTTL.Text = LangLib_SL.MultilingualOperation.GetTransText("Multicast TTL");
            tb_SystemPort.Text = LangLib_SL.MultilingualOperation.GetTransText("System Port");
            // Only "Port" is translated; the "Silverlight Policy " prefix stays as written.
            tb_PolicyPort.Text = "Silverlight Policy " + LangLib_SL.MultilingualOperation.GetTransText("Port");
            tb_RtspPort.Text = LangLib_SL.MultilingualOperation.GetTransText("RTSP Port");
            // The out-of-range message text is set here but stays hidden until
            // dud_SystemPort_ValueChanged finds a group starting at 4535 or higher.
            tb_SystemportRangOutMessage.Text = LangLib_SL.MultilingualOperation.GetTransText("To login using the WebViewer, the system port must be within 4505-4534.");
        }
        #endregion

        /// <summary>
        /// 연결 타입을 구한다.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnRemoteConnectTypeChanged(DependencyPropertyChangedEventArgs e)
        {
            int connectType = (int)e.NewValue;

            // When a dependency-property callback runs, the property already holds the new value,
            // so RemoteConnectType + 1 is the protocol just chosen.
            if ((VNPE_PROTOCOL_TYPE)(RemoteConnectType + 1) == VNPE_PROTOCOL_TYPE.VNPE_PROTOCOL_TCP || (VNPE_PROTOCOL_TYPE)(RemoteConnectType + 1) == VNPE_PROTOCOL_TYPE.VNPE_PROTOCOL_UDP_UNICAST)
            {
                // TCP and UDP unicast allow 1 to 10 users: the multicast fields are hidden and a
                // current count above 10, e.g. 15 left over from multicast, is reduced to 10.
                dud_UserCount.Maximum = 11;
                RemoteMultiValueVisibility = Visibility.Collapsed;

                int maxUserCount = (int)dud_UserCount.Value;
                if (10 < maxUserCount)
                {
                    dud_UserCount.Value = 10;
                }

                // UDP unicast shows the hint to use TCP for WebViewer connections; TCP hides it,
                // though the text is still filled.
                if ((VNPE_PROTOCOL_TYPE)(RemoteConnectType + 1) == VNPE_PROTOCOL_TYPE.VNPE_PROTOCOL_UDP_UNICAST) //UDP UNICAST
                {
                    tb_ConnectType.Visibility = Visibility.Visible;
                    tb_ConnectType.Text = LangLib_SL.MultilingualOperation.GetTransText("Set to TCP for WebViewer connection.");
                }
                else //TCP
                {
                    tb_ConnectType.Visibility = Visibility.Collapsed;
                    tb_ConnectType.Text = LangLib_SL.MultilingualOperation.GetTransText("Set to TCP for WebViewer connection.");
                }
                tb_rangeUser.Text = "(1~10)";

            }
            else if ((VNPE_PROTOCOL_TYPE)(RemoteConnectType + 1) == VNPE_PROTOCOL_TYPE.VNPE_PROTOCOL_UDP_MULTICAST)
            {
                // Multicast raises the limit to 20, shows the multicast fields and the TCP hint;
                // the current count is not changed, since the range only widens. A protocol value
                // that matches neither branch changes nothing.
                dud_UserCount.Maximum = 21;
                RemoteMultiValueVisibility = Visibility.Visible;
                tb_ConnectType.Visibility = Visibility.Visible;
                tb_ConnectType.Text = LangLib_SL.MultilingualOperation.GetTransText("Set to TCP for WebViewer connection.");
                tb_rangeUser.Text = "(1~20)";
            }
        }

        /// <summary>
        /// 원격 설정의 연결 변경을 구한다.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnRemoteConnectTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Remote_Connection)d).OnRemoteConnectTypeChanged(e);
        }

        private void dud_SystemPort_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Only the first port of the selected group is examined.
            string selectedValue = e.NewValue as string;

            string[] root = (selectedValue).Split('-');
            int num1 = Convert.ToInt32(root[0].Trim());

            // Groups starting at 4505 through 4530 end at or below 4534 and hide the message;
            // "4535 - 4536 - ..." and every higher group show it.
            if (num1 >= 4535)
            {
                tb_SystemportRangOutMessage.Text = LangLib_SL.MultilingualOperation.GetTransText("To login using the WebViewer, the system port must be within 4505-4534.");
                tb_SystemportRangOutMessage.Visibility = Visibility.Visible;
            }
            else
            {
                tb_SystemportRangOutMessage.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Checks each new count against the current protocol's range before it is applied;
        /// out-of-range values bring up an error window that states both ranges and are then set
        /// back to the nearest limit.
        /// </summary>
        private void dud_UserCount_ValueChanging(object sender, RoutedPropertyChangingEventArgs<double> e)
        {
            int userCount = (int)e.NewValue;
            // TCP or UDP unicast: e.g. 11 shows the error and sets the value to 10, and 0 sets it
            // to 1.
            if ((VNPE_PROTOCOL_TYPE)(RemoteConnectType + 1) == VNPE_PROTOCOL_TYPE.VNPE_PROTOCOL_TCP || (VNPE_PROTOCOL_TYPE)(RemoteConnectType + 1) == VNPE_PROTOCOL_TYPE.VNPE_PROTOCOL_UDP_UNICAST)
            {
                if (userCount > 10 || userCount < 1)
                {
                    WindowManager.ShowErrWindow(string.Format(LangLib_SL.MultilingualOperation.GetTransText("The allowable user count is {0} to {1} for TCP or UDP unicast, and {2} to {3} for the multicast."), 1, 10, 1, 20));

                    if (userCount > 10)
                    {
                        dud_UserCount.Value = 10;
                    }
                    else if (userCount < 1)
                    {
                        dud_UserCount.Value = 1;
                    }
                }
            }
            else if ((VNPE_PROTOCOL_TYPE)(RemoteConnectType + 1) == VNPE_PROTOCOL_TYPE.VNPE_PROTOCOL_UDP_MULTICAST)
            {
                // Multicast: e.g. 21 shows the error and sets the value to 20; protocols outside
                // these three are not checked at all.
                if (userCount > 20 || userCount < 1)
                {
                    WindowManager.ShowErrWindow(string.Format(LangLib_SL.MultilingualOperation.GetTransText("The allowable user count is {0} to {1} for TCP or UDP unicast, and {2} to {3} for the multicast."), 1, 10, 1, 20));

                    if (userCount > 20)
                    {
                        dud_UserCount.Value = 20;
                    }
                    else if (userCount < 1)
                    {
                        dud_UserCount.Value = 1;
                    }
                }
            }

        }
        private void dud_UserCount_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
    }
}
