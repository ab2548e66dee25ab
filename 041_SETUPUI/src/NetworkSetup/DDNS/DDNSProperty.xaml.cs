/*
 * Edits a device's dynamic DNS settings. DDNSTypeChange copies the stored DDNS_Info record into a
 * set of dependency properties that hold the form's state, and the two buttons send those
 * properties back out through DDNSSystem, either to store them (Apply) or to try them (DDNS Test).
 * The change callback on DDNSTypeIndex is the hub: choosing a site clears the host name, ID and
 * password and decides which rows are visible and editable, so the loader must set the type before
 * it fills those strings. Both buttons check the chosen site and the 1 to 10 update range first,
 * and Apply also rejects single quotes and asks before saving an empty ID or password. Key
 * handlers raise alerts for an apostrophe or Ctrl in the password box and swallow non-digit keys
 * in the duration box, and two flags keep a second copy of an open dialog from appearing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonClassLibrary.CommonWindow;
using DataMan.Structs;
using DataMan.Utility;
using SETUP_UI.Common.Main;
using LangLib_SL;

namespace SETUP_UI.NetworkSetup.DDNS
{
    public partial class DDNSProperty : UserControl
    {
        /// <summary>
        /// Shared singletons taken once per control; main supplies the stored DDNS_Info record that
        /// DDNSTypeChange loads.
        /// </summary>
        MainSystem main = MainSystem.Instance();
        NetworkSystem networkSystem = NetworkSystem.Instance();
        /// <summary>
        /// Receives the collected settings from both DDNSApply and DDNStest.
        /// </summary>
        DDNSSystem dDNSSystem = DDNSSystem.Instance();

        /// <summary>
        /// True while the apostrophe alert from the password box is on screen; it is set when the
        /// alert is shown and cleared in its Closed handler, so a burst of PasswordChanged events
        /// raises only one alert.
        /// </summary>
        private bool isOpenErrorWindow = false;

        /// <summary>
        /// Handlers are wired in code, then the captions are filled once through SetLanguage; the
        /// form holds no DDNS data until DDNSTypeChange is called.
        /// </summary>
        public DDNSProperty()
        {
            InitializeComponent();
            btn_Apply.Click += new RoutedEventHandler(btn_Apply_Click);
            btn_DDNSTest.Click += new RoutedEventHandler(btn_DDNSTest_Click);
            txt_Duration.KeyDown += new KeyEventHandler(txt_Duration_KeyDown);
            // Runs on every edit of the password, including the clearing done by the error
            // window's own Closed handler.
            pb_password.PasswordChanged += new RoutedEventHandler(pb_password_PasswordChanged);
            pb_password.KeyDown += new KeyEventHandler(pb_password_KeyDown);
            SetLanguage();
        }

        /// <summary>
        /// Ctrl is reported as a key of its own, so the alert comes up as soon as it is pressed,
        /// before the second key of any shortcut; closing the alert puts focus back in the password
        /// box.
        /// </summary>
        private void pb_password_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Ctrl)
            {
                WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    pb_password.Focus();
                }, MultilingualOperation.GetTransText("An invalid character or key\u00A0was entered."));
            }
        }

        /// <summary>
        /// Scans the whole current password, not just the last keystroke, so an apostrophe is
        /// caught wherever it sits and however it arrived.
        /// </summary>
        private void pb_password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            char[] passwordText = pb_password.Password.ToCharArray();
            if (passwordText.ToList().Contains(Convert.ToChar("'")))
            {
                CommonWindow err = new CommonWindow()
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = MultilingualOperation.GetTransText("An invalid character or key\u00A0was entered."),
                    WindowButtonType = ButtonType.OK,
                    WindowType = WindowType.ALERT
                };
                // Clearing the password here raises PasswordChanged again, but the empty string
                // holds no apostrophe, so the check stops there; the flag is cleared so a later
                // bad entry can alert again.
                err.Closed += new EventHandler((sender2, e2) =>
                {
                    pb_password.Focus();
                    pb_password.Password = "";
                    isOpenErrorWindow = false;
                });
                // The window is built on each event but shown only when no earlier one is still
                // open; a window that is never shown never closes, so its Closed handler never
                // runs.
                if (isOpenErrorWindow == false)
                {
                    err.Show();
                    isOpenErrorWindow = true;
                }
            }
        }

        #region DependencyProperty
        /// <summary>
        /// Each property below is a registered dependency property with a default and a static
        /// callback; the callback runs only when the value really changes, so assigning the current
        /// value again does nothing. IsUsageDDNS starts false and drives the enabled state of the
        /// site selector and the test button.
        /// </summary>
        public bool IsUsageDDNS
        {
            get { return (bool)GetValue(IsUsageDDNSProperty); }
            set { SetValue(IsUsageDDNSProperty, value); }
        }
        public static readonly DependencyProperty IsUsageDDNSProperty =
            DependencyProperty.Register("IsUsageDDNS", typeof(bool), typeof(DDNSProperty), new PropertyMetadata(false, OnIsUsageDDNSChanged));
        /// <summary>
        /// Zero-based site index, where -1 means no site; it is the stored ddns_type minus one, so
        /// a stored type of 3 gives index 2. Its change callback rewrites the host name, ID,
        /// password and every row's visibility.
        /// </summary>
        public int DDNSTypeIndex
        {
            get { return (int)GetValue(DDNSTypeIndexProperty); }
            set { SetValue(DDNSTypeIndexProperty, value); }
        }
        public static readonly DependencyProperty DDNSTypeIndexProperty =
            DependencyProperty.Register("DDNSTypeIndex", typeof(int), typeof(DDNSProperty), new PropertyMetadata(-1, OnDDNSTypeIndexChanged));
        /// <summary>
        /// Holds a host name, or a product ID for index 4; for index 0 it is built from the MAC
        /// parts rather than typed.
        /// </summary>
        public string DDNSHostName
        {
            get { return (string)GetValue(DDNSHostNameProperty); }
            set { SetValue(DDNSHostNameProperty, value); }
        }
        public static readonly DependencyProperty DDNSHostNameProperty =
            DependencyProperty.Register("DDNSHostName", typeof(string), typeof(DDNSProperty), new PropertyMetadata("", OnDDNSHostNameChanged));
        /// <summary>
        /// False for index 0 and for any unknown index, true for indices 1 to 4.
        /// </summary>
        public bool IsDDNSHostNameEnable
        {
            get { return (bool)GetValue(IsDDNSHostNameEnableProperty); }
            set { SetValue(IsDDNSHostNameEnableProperty, value); }
        }
        public static readonly DependencyProperty IsDDNSHostNameEnableProperty =
            DependencyProperty.Register("IsDDNSHostNameEnable", typeof(bool), typeof(DDNSProperty), new PropertyMetadata(false, OnIsDDNSHostNameEnableChanged));
        /// <summary>
        /// The six MAC parts hold the colon-separated groups split from the stored address; MacAddr
        /// joins them back in this order, so they must stay six separate pieces.
        /// </summary>
        public string DDNSMACAddress1
        {
            get { return (string)GetValue(DDNSMACAddress1Property); }
            set { SetValue(DDNSMACAddress1Property, value); }
        }
        public static readonly DependencyProperty DDNSMACAddress1Property =
            DependencyProperty.Register("DDNSMACAddress1", typeof(string), typeof(DDNSProperty), new PropertyMetadata("", OnDDNSMACAddress1Changed));
        public string DDNSMACAddress2
        {
            get { return (string)GetValue(DDNSMACAddress2Property); }
            set { SetValue(DDNSMACAddress2Property, value); }
        }
        public static readonly DependencyProperty DDNSMACAddress2Property =
            DependencyProperty.Register("DDNSMACAddress2", typeof(string), typeof(DDNSProperty), new PropertyMetadata("", OnDDNSMACAddress2Changed));
        public string DDNSMACAddress3
        {
            get { return (string)GetValue(DDNSMACAddress3Property); }
            set { SetValue(DDNSMACAddress3Property, value); }
        }
        public static readonly DependencyProperty DDNSMACAddress3Property =
            DependencyProperty.Register("DDNSMACAddress3", typeof(string), typeof(DDNSProperty), new PropertyMetadata("", OnDDNSMACAddress3Changed));
        public string DDNSMACAddress4
        {
            get { return (string)GetValue(DDNSMACAddress4Property); }
            set { SetValue(DDNSMACAddress4Property, value); }
        }
        public static readonly DependencyProperty DDNSMACAddress4Property =
            DependencyProperty.Register("DDNSMACAddress4", typeof(string), typeof(DDNSProperty), new PropertyMetadata("", OnDDNSMACAddress4Changed));
        public string DDNSMACAddress5
        {
            get { return (string)GetValue(DDNSMACAddress5Property); }
            set { SetValue(DDNSMACAddress5Property, value); }
        }
        public static readonly DependencyProperty DDNSMACAddress5Property =
            DependencyProperty.Register("DDNSMACAddress5", typeof(string), typeof(DDNSProperty), new PropertyMetadata("", OnDDNSMACAddress5Changed));
        public string DDNSMACAddress6
        {
            get { return (string)GetValue(DDNSMACAddress6Property); }
            set { SetValue(DDNSMACAddress6Property, value); }
        }
        public static readonly DependencyProperty DDNSMACAddress6Property =
            DependencyProperty.Register("DDNSMACAddress6", typeof(string), typeof(DDNSProperty), new PropertyMetadata("", OnDDNSMACAddress6Changed));
        public string DDNSID
        {
            get { return (string)GetValue(DDNSIDProperty); }
            set { SetValue(DDNSIDProperty, value); }
        }
        public static readonly DependencyProperty DDNSIDProperty =
            DependencyProperty.Register("DDNSID", typeof(string), typeof(DDNSProperty), new PropertyMetadata("", OnDDNSIDChanged));
        /// <summary>
        /// Holds the stored password as text and is passed unchanged to DDNSApply and DDNStest.
        /// </summary>
        public string DDNSPassword
        {
            get { return (string)GetValue(DDNSPasswordProperty); }
            set { SetValue(DDNSPasswordProperty, value); }
        }
        public static readonly DependencyProperty DDNSPasswordProperty =
            DependencyProperty.Register("DDNSPassword", typeof(string), typeof(DDNSProperty), new PropertyMetadata("", OnDDNSPasswordChanged));
        /// <summary>
        /// Update interval, in minutes according to the caption beside it; for indices 0 to 3 the
        /// buttons accept only 1 to 10, and the default 0 fails that check.
        /// </summary>
        public int DDNSUpdateDuration
        {
            get { return (int)GetValue(DDNSUpdateDurationProperty); }
            set { SetValue(DDNSUpdateDurationProperty, value); }
        }
        public static readonly DependencyProperty DDNSUpdateDurationProperty =
            DependencyProperty.Register("DDNSUpdateDuration", typeof(int), typeof(DDNSProperty), new PropertyMetadata(0, OnDDNSUpdateDurationChanged));
        /// <summary>
        /// Visibility defaults are Collapsed except DDNSUpdateDurationVisibility, which starts
        /// Visible, matching the layout of the no-site branch in OnDDNSTypeIndexChanged.
        /// </summary>
        public Visibility DDNSMACAddressVisibility
        {
            get { return (Visibility)GetValue(DDNSMACAddressVisibilityProperty); }
            set { SetValue(DDNSMACAddressVisibilityProperty, value); }
        }
        public static readonly DependencyProperty DDNSMACAddressVisibilityProperty =
            DependencyProperty.Register("DDNSMACAddressVisibility", typeof(Visibility), typeof(DDNSProperty), new PropertyMetadata(Visibility.Collapsed, OnDDNSMACAddressVisibilityChanged));
        public Visibility DDNSIDVisibility
        {
            get { return (Visibility)GetValue(DDNSIDVisibilityProperty); }
            set { SetValue(DDNSIDVisibilityProperty, value); }
        }
        public static readonly DependencyProperty DDNSIDVisibilityProperty =
            DependencyProperty.Register("DDNSIDVisibility", typeof(Visibility), typeof(DDNSProperty), new PropertyMetadata(Visibility.Collapsed, OnDDNSIDVisibilityChanged));
        public Visibility DDNSPasswordVisibility
        {
            get { return (Visibility)GetValue(DDNSPasswordVisibilityProperty); }
            set { SetValue(DDNSPasswordVisibilityProperty, value); }
        }
        public static readonly DependencyProperty DDNSPasswordVisibilityProperty =
            DependencyProperty.Register("DDNSPasswordVisibility", typeof(Visibility), typeof(DDNSProperty), new PropertyMetadata(Visibility.Collapsed, OnDDNSPasswordVisibilityChanged));
        /// <summary>
        /// Set true only while IsUsageDDNS is true.
        /// </summary>
        public bool IsDDNSTypeEnable
        {
            get { return (bool)GetValue(IsDDNSTypeEnableProperty); }
            set { SetValue(IsDDNSTypeEnableProperty, value); }
        }
        public static readonly DependencyProperty IsDDNSTypeEnableProperty =
            DependencyProperty.Register("IsDDNSTypeEnable", typeof(bool), typeof(DDNSProperty), new PropertyMetadata(false, OnIsDDNSTypeEnableChanged));
        public bool IsDDNSUpdateDurationEnable
        {
            get { return (bool)GetValue(IsDDNSUpdateDurationEnableProperty); }
            set { SetValue(IsDDNSUpdateDurationEnableProperty, value); }
        }
        public static readonly DependencyProperty IsDDNSUpdateDurationEnableProperty =
            DependencyProperty.Register("IsDDNSUpdateDurationEnable", typeof(bool), typeof(DDNSProperty), new PropertyMetadata(false, OnIsDDNSUpdateDurationEnableChanged));
        public bool IsDDNSTestEnable
        {
            get { return (bool)GetValue(IsDDNSTestEnableProperty); }
            set { SetValue(IsDDNSTestEnableProperty, value); }
        }
        public static readonly DependencyProperty IsDDNSTestEnableProperty =
            DependencyProperty.Register("IsDDNSTestEnable", typeof(bool), typeof(DDNSProperty), new PropertyMetadata(false, OnIsDDNSTestEnableChanged));
        public Visibility DDNSHostNameVisibility
        {
            get { return (Visibility)GetValue(DDNSHostNameVisibilityProperty); }
            set { SetValue(DDNSHostNameVisibilityProperty, value); }
        }
        public static readonly DependencyProperty DDNSHostNameVisibilityProperty =
            DependencyProperty.Register("DDNSHostNameVisibility", typeof(Visibility), typeof(DDNSProperty), new PropertyMetadata(Visibility.Collapsed, OnDDNSHostNameVisibilityChanged));
        public Visibility DDNSUpdateDurationVisibility
        {
            get { return (Visibility)GetValue(DDNSUpdateDurationVisibilityProperty); }
            set { SetValue(DDNSUpdateDurationVisibilityProperty, value); }
        }
        public static readonly DependencyProperty DDNSUpdateDurationVisibilityProperty =
            DependencyProperty.Register("DDNSUpdateDurationVisibility", typeof(Visibility), typeof(DDNSProperty), new PropertyMetadata(Visibility.Visible, OnDDNSUpdateDurationVisibilityChanged));
        #endregion DependencyProperty

        /// <summary>
        /// True while Apply's question about an empty ID or password is open; cleared in that
        /// dialog's Closed handler before the answer is read.
        /// </summary>
        public bool IsOpened = false;

        /// <summary>
        /// Sets every caption through the translation lookup and can be called again to switch
        /// language. The host name caption set here is replaced with Host Name or Product ID
        /// whenever the site index changes to 0 through 4.
        /// </summary>
        public void SetLanguage()
        {
            cb_UseDDNS.Content = MultilingualOperation.GetTransText("Use DDNS");
            tb_DDNStype.Text = MultilingualOperation.GetTransText("DDNS Site");
            tb_HostName.Text = MultilingualOperation.GetTransText("Product ID");
            tb_ID.Text = MultilingualOperation.GetTransText("User Name");
            tb_Password.Text = MultilingualOperation.GetTransText("Password");
            tb_Update.Text = MultilingualOperation.GetTransText("Update Duration");
            btn_Apply.Content = MultilingualOperation.GetTransText("Apply");
            btn_DDNSTest.Content = MultilingualOperation.GetTransText("DDNS Test");
            tbMacAddress.Text = MultilingualOperation.GetTransText("MAC Address");
            tbMinutes.Text = MultilingualOperation.GetTransText("minutes");
        }

        /// <summary>
        /// Reloads the form from the record held by main; every field is overwritten, so unsaved
        /// edits are lost.
        /// </summary>
        public void DDNSTypeChange()
        {
            DDNSPropertyData(main.DDNS_Info);
        }

        /// <summary>
        /// Copies a stored record into the properties. Order matters: the use flag and type index
        /// go first because their change callbacks blank the host name, ID and password, and those
        /// strings are filled afterwards. The MAC parts must also be set before the host name is
        /// built from them.
        /// </summary>
        private void DDNSPropertyData(VNP_DDNS_INFO info)
        {
            #region 공통
            // When DDNS is off the stored type is ignored and the index becomes -1; if IsUsageDDNS
            // changes to false its callback already sets -1, so the next assignment is no change
            // and fires nothing.
            if (info.use_ddns == 0)
            {
                IsUsageDDNS = false;
                DDNSTypeIndex = -1;
            }
            else
            {
                IsUsageDDNS = true;
                // A stored type of 1 gives index 0, the MAC-derived site, and 5 gives index 4, the
                // product ID site. If the index equals its current value the type callback does
                // not run, and the strings it would blank keep their old values until they are
                // overwritten below.
                DDNSTypeIndex = info.ddns_type - 1;
            }

            // The address text must split into at least six colon-separated groups, or indexing
            // the array throws.
            string macAddressString = ObjectByteArrayConverter.ByteArrayToString(info.mac_addr);
            string[] macAddressStrings = macAddressString.Split(':');
            DDNSMACAddress1 = macAddressStrings[0];
            DDNSMACAddress2 = macAddressStrings[1];
            DDNSMACAddress3 = macAddressStrings[2];
            DDNSMACAddress4 = macAddressStrings[3];
            DDNSMACAddress5 = macAddressStrings[4];
            DDNSMACAddress6 = macAddressStrings[5];
            #endregion 공통

            #region DalbeRex Cloud
            // This tests the raw stored type, not the combo index. A type of 1 takes the host name
            // built from the MAC address; any other type takes the host name stored on the device.
            if (info.ddns_type == 1)
            {
                // Example: MAC groups 00, 1A, 2B, 3C, 4D, 5E give
                // z001a2b3c4d5e.ddns-service.example. The type callback may already have built a
                // host name, but it did so before the MAC parts above were updated, so it is built
                // again here.
                DDNSHostName = string.Format("z{0}{1}{2}{3}{4}{5}.ddns-service.example",
                                                    DDNSMACAddress1.ToLower(),
                                                    DDNSMACAddress2.ToLower(),
                                                    DDNSMACAddress3.ToLower(),
                                                    DDNSMACAddress4.ToLower(),
                                                    DDNSMACAddress5.ToLower(),
                                                    DDNSMACAddress6.ToLower()
                                                    );
            }
            #endregion DalbeRex Cloud
            #region DynDNS.org, Free DNS, EasyDNS Or DalbeRex Anywhere
            else
            {
                // Any other stored type takes the host name text saved in the record, whatever
                // use_ddns says.
                DDNSHostName = ObjectByteArrayConverter.ByteArrayToString(info.ddns_host_name);
            }
            #endregion DynDNS.org, Free DNS, EasyDNS Or DalbeRex Anywhere

            #region 공통
            // These run whether or not DDNS is on, so the properties carry the stored ID, password
            // and duration even while their rows are hidden.
            DDNSID = ObjectByteArrayConverter.ByteArrayToString(info.ddns_id);
            DDNSPassword = ObjectByteArrayConverter.ByteArrayToString(info.ddns_password);
            DDNSUpdateDuration = info.ddns_update_duration;
            #endregion 공통
        }

        /// <summary>
        /// Rebuilds the colon-separated address from the six parts, the reverse of the split in
        /// DDNSPropertyData; an empty part leaves two colons side by side.
        /// </summary>
        private string MacAddr()
        {
            string macAddr = string.Format("{0}:{1}:{2}:{3}:{4}:{5}", DDNSMACAddress1, DDNSMACAddress2, DDNSMACAddress3, DDNSMACAddress4, DDNSMACAddress5, DDNSMACAddress6);

            return macAddr;
        }

        /// <summary>
        /// Passes the current properties, with the zero-based index, to DDNSSystem for storing; the
        /// click handler does the checks before calling it.
        /// </summary>
        private void DDNSApply()
        {
            dDNSSystem.DDNSinfoData(IsUsageDDNS, DDNSTypeIndex, DDNSHostName, DDNSID, DDNSPassword, MacAddr(), DDNSUpdateDuration);
        }

        /// <summary>
        /// Same arguments as DDNSApply, sent to the test call instead; the test button checks the
        /// site and duration but not quotes or empty credentials.
        /// </summary>
        private void DDNStest()
        {
            dDNSSystem.DDNStest(IsUsageDDNS, DDNSTypeIndex, DDNSHostName, DDNSID, DDNSPassword, MacAddr(), DDNSUpdateDuration);
        }

        #region OnChanged
        /// <summary>
        /// Turning DDNS on only enables the site selector and test button; the index stays -1 until
        /// a site is chosen. Turning it off sets the index to -1, which, if a site was chosen, runs
        /// the no-site branch of OnDDNSTypeIndexChanged and blanks the host name, ID and password.
        /// </summary>
        protected virtual void OnIsUsageDDNSChanged(DependencyPropertyChangedEventArgs e)
        {
            var value = (bool)e.NewValue;

            if (value)
            {
                IsDDNSTypeEnable = true;
                IsDDNSTestEnable = true;
            }
            else
            {
                DDNSTypeIndex = -1;
                IsDDNSTypeEnable = false;
                IsDDNSTestEnable = false;
            }
        }
        /// <summary>
        /// Sets the form up for the chosen site. Every branch writes the host name, ID and
        /// password, so switching sites discards what was typed, and each write also raises that
        /// property's own empty hook. The branches read DDNSTypeIndex, which already holds the new
        /// value.
        /// </summary>
        protected virtual void OnDDNSTypeIndexChanged(DependencyPropertyChangedEventArgs e)
        {
            var value = (int)e.NewValue;

            #region DalbeRex Cloud
            // Index 0: the host name is built from the MAC parts and locked, only the host name,
            // MAC and duration rows show, and no ID or password is used.
            if (DDNSTypeIndex == 0)
            {
                DDNSHostName = string.Format("z{0}{1}{2}{3}{4}{5}.ddns-service.example",
                                                DDNSMACAddress1.ToLower(),
                                                DDNSMACAddress2.ToLower(),
                                                DDNSMACAddress3.ToLower(),
                                                DDNSMACAddress4.ToLower(),
                                                DDNSMACAddress5.ToLower(),
                                                DDNSMACAddress6.ToLower()
                                                );

                DDNSID = string.Empty;
                DDNSPassword = string.Empty;

                IsDDNSHostNameEnable = false;
                IsDDNSUpdateDurationEnable = true;
                tb_HostName.Text = MultilingualOperation.GetTransText("Host Name");
                // IsDALBEREXProductID tells the host name box which kind of input it is editing.
                // Only index 4 sets it to true.
                txtHostName.IsDALBEREXProductID = false;

                DDNSHostNameVisibility = Visibility.Visible;
                DDNSMACAddressVisibility = Visibility.Visible;
                DDNSIDVisibility = Visibility.Collapsed;
                DDNSPasswordVisibility = Visibility.Collapsed;
                DDNSUpdateDurationVisibility = Visibility.Visible;
            }
            #endregion DalbeRex Cloud
            #region DalbeRex Anywhere, DynDNS.org, Free DNS, EasyDNS
            else if (DDNSTypeIndex == 1 || DDNSTypeIndex == 2 || DDNSTypeIndex == 3)
            {
                // Indices 1 to 3 share one layout: an empty, editable host name with ID and
                // password rows, and no MAC row.
                DDNSHostName = string.Empty;
                DDNSID = string.Empty;
                DDNSPassword = string.Empty;

                IsDDNSHostNameEnable = true;
                IsDDNSUpdateDurationEnable = true;
                tb_HostName.Text = MultilingualOperation.GetTransText("Host Name");
                txtHostName.IsDALBEREXProductID = false;

                DDNSHostNameVisibility = Visibility.Visible;
                DDNSMACAddressVisibility = Visibility.Collapsed;
                DDNSIDVisibility = Visibility.Visible;
                DDNSPasswordVisibility = Visibility.Visible;
                DDNSUpdateDurationVisibility = Visibility.Visible;
            }
            #endregion DalbeRex Anywhere, DynDNS.org, Free DNS, EasyDNS
            #region DalbeRex Cloud2
            else if (DDNSTypeIndex == 4)
            {
                // Index 4: the same box is relabelled Product ID and is the only visible row; the
                // duration row is hidden, and the buttons' duration check also skips this index.
                DDNSHostName = string.Empty;
                DDNSID = string.Empty;
                DDNSPassword = string.Empty;

                IsDDNSHostNameEnable = true;
                IsDDNSUpdateDurationEnable = true;
                tb_HostName.Text = MultilingualOperation.GetTransText("Product ID");
                txtHostName.IsDALBEREXProductID = true;

                DDNSHostNameVisibility = Visibility.Visible;
                DDNSMACAddressVisibility = Visibility.Collapsed;
                DDNSIDVisibility = Visibility.Collapsed;
                DDNSPasswordVisibility = Visibility.Collapsed;
                DDNSUpdateDurationVisibility = Visibility.Collapsed;
            }
            #endregion DalbeRex Cloud2
            #region etc
            else
            {
                // Index -1, or any value above 4: every row but duration is hidden, and both the
                // host name and duration boxes are disabled; the caption and product ID flag keep
                // whatever the last site set.
                DDNSHostName = string.Empty;
                DDNSID = string.Empty;
                DDNSPassword = string.Empty;

                IsDDNSHostNameEnable = false;
                IsDDNSUpdateDurationEnable = false;

                DDNSHostNameVisibility = Visibility.Collapsed;
                DDNSMACAddressVisibility = Visibility.Collapsed;
                DDNSIDVisibility = Visibility.Collapsed;
                DDNSPasswordVisibility = Visibility.Collapsed;
                DDNSUpdateDurationVisibility = Visibility.Visible;
            }
            #endregion
        }
        /// <summary>
        /// Empty per-property hooks, virtual so a subclass can react to a single property; only the
        /// usage and type hooks above carry logic.
        /// </summary>
        protected virtual void OnDDNSHostNameChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnIsDDNSHostNameEnableChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSMACAddress1Changed(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSMACAddress2Changed(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSMACAddress3Changed(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSMACAddress4Changed(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSMACAddress5Changed(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSMACAddress6Changed(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSIDChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSPasswordChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSUpdateDurationChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSMACAddressVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSIDVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSPasswordVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnIsDDNSTypeEnableChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnIsDDNSUpdateDurationEnableChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnIsDDNSTestEnableChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSHostNameVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnDDNSUpdateDurationVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Static callbacks named in the registrations; each one casts the owner back to
        /// DDNSProperty and forwards to the virtual hook of the same name.
        /// </summary>
        private static void OnIsUsageDDNSChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnIsUsageDDNSChanged(e);
        }
        private static void OnDDNSTypeIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSTypeIndexChanged(e);
        }
        private static void OnDDNSHostNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSHostNameChanged(e);
        }
        private static void OnIsDDNSHostNameEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnIsDDNSHostNameEnableChanged(e);
        }
        private static void OnDDNSMACAddress1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSMACAddress1Changed(e);
        }
        private static void OnDDNSMACAddress2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSMACAddress2Changed(e);
        }
        private static void OnDDNSMACAddress3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSMACAddress3Changed(e);
        }
        private static void OnDDNSMACAddress4Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSMACAddress4Changed(e);
        }
        private static void OnDDNSMACAddress5Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSMACAddress5Changed(e);
        }
        private static void OnDDNSMACAddress6Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSMACAddress6Changed(e);
        }
        private static void OnDDNSIDChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSIDChanged(e);
        }
        private static void OnDDNSPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSPasswordChanged(e);
        }
        private static void OnDDNSUpdateDurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSUpdateDurationChanged(e);
        }
        private static void OnDDNSMACAddressVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSMACAddressVisibilityChanged(e);
        }
        private static void OnDDNSIDVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSIDVisibilityChanged(e);
        }
        private static void OnDDNSPasswordVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSPasswordVisibilityChanged(e);
        }
        private static void OnIsDDNSTypeEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnIsDDNSTypeEnableChanged(e);
        }
        private static void OnIsDDNSUpdateDurationEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnIsDDNSUpdateDurationEnableChanged(e);
        }
        private static void OnIsDDNSTestEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnIsDDNSTestEnableChanged(e);
        }
        private static void OnDDNSHostNameVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSHostNameVisibilityChanged(e);
        }
        private static void OnDDNSUpdateDurationVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DDNSProperty ddnsProperty = (DDNSProperty)d;
            ddnsProperty.OnDDNSUpdateDurationVisibilityChanged(e);
        }
        #endregion OnChanged

        /// <summary>
        /// Reacts to text input of a single backtick by preparing the standard invalid-character
        /// alert, whose Closed handler refocuses the password box and selects its contents.
        /// </summary>
        private void pb_password_TextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text == "`")
            {
                CommonWindow err = new CommonWindow()
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = MultilingualOperation.GetTransText("An invalid character or key\u00A0was entered."),
                    WindowButtonType = ButtonType.OK,
                    WindowType = WindowType.ALERT
                };
                err.Closed += new EventHandler((sender2, e2) =>
                {
                    pb_password.Focus();
                    pb_password.SelectAll();
                });
            }
        }

        /// <summary>
        /// Does nothing while DDNS is off. Otherwise a site must be chosen, and for indices 0 to 3
        /// the duration must be 1 to 10; index 4 skips the duration check.
        /// </summary>
        private void btn_DDNSTest_Click(object sender, RoutedEventArgs e)
        {
            if (IsUsageDDNS == true)
            {
                // An index of -1 means no site is chosen; the alert ends the click.
                if (0 > DDNSTypeIndex)
                {
                    CommonWindow err = new CommonWindow()
                    {
                        WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                        WindowContents = MultilingualOperation.GetTransText("Select a DDNS site."),
                        WindowButtonType = ButtonType.OK,
                        WindowType = WindowType.ALERT
                    };
                    err.Show();
                    return;
                }
                
                // An out-of-range duration is clamped to the nearest bound and the click ends
                // without testing, so the user sees the corrected value and must press again.
                // Example: 15 shows the alert, becomes 10, and no test is sent; 0 becomes 1.
                if (DDNSTypeIndex == 0 || DDNSTypeIndex == 1 || DDNSTypeIndex == 2 || DDNSTypeIndex == 3)
                {
                    int duration = Convert.ToInt32(DDNSUpdateDuration);
                    if (duration < 1)
                    {
                        CommonWindow err = new CommonWindow()
                        {
                            WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                            WindowContents = MultilingualOperation.GetTransText("The DDNS update duration ranges from 1 to 10."),
                            WindowButtonType = ButtonType.OK,
                            WindowType = WindowType.ALERT
                        };
                        err.Show();
                        DDNSUpdateDuration = 1;
                        return;
                    }
                    else if (duration > 10)
                    {
                        CommonWindow err = new CommonWindow()
                        {
                            WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                            WindowContents = MultilingualOperation.GetTransText("The DDNS update duration ranges from 1 to 10."),
                            WindowButtonType = ButtonType.OK,
                            WindowType = WindowType.ALERT
                        };
                        err.Show();
                        DDNSUpdateDuration = 10;
                        return;
                    }
                }

                DDNStest();
            }
        }

        /// <summary>
        /// Checks run in order and the first failure ends the click: quotes in the host name box,
        /// then in the ID box, then, with DDNS on, the site, the duration range and the ID and
        /// password. With DDNS off the site checks are skipped and the settings are applied at
        /// once.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            // Reads the text box itself rather than DDNSHostName; on close the alert focuses the
            // box and selects its text for correction.
            if (this.txtHostName.Text.Contains("'"))
            {
                WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    this.txtHostName.Focus();
                    this.txtHostName.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(\').")); return;
            }

            if (this.txtID.Text.Contains("'"))
            {
                WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    this.txtID.Focus();
                    this.txtID.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(\').")); return;
            }

            if (IsUsageDDNS == true)
            {
                if (0 > DDNSTypeIndex)
                {
                    CommonWindow err = new CommonWindow()
                    {
                        WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                        WindowContents = MultilingualOperation.GetTransText("Select a DDNS site."),
                        WindowButtonType = ButtonType.OK,
                        WindowType = WindowType.ALERT
                    };
                    err.Show();
                    return;
                }

                // Same clamp-and-stop rule as the test button: 0 becomes 1, 12 becomes 10, and
                // nothing is applied on that click.
                if (DDNSTypeIndex == 0 || DDNSTypeIndex == 1 || DDNSTypeIndex == 2 || DDNSTypeIndex == 3)
                {
                    int duration = Convert.ToInt32(DDNSUpdateDuration);
                    if (duration < 1)
                    {
                        CommonWindow err = new CommonWindow()
                        {
                            WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                            WindowContents = MultilingualOperation.GetTransText("The DDNS update duration ranges from 1 to 10."),
                            WindowButtonType = ButtonType.OK,
                            WindowType = WindowType.ALERT
                        };
                        err.Show();
                        DDNSUpdateDuration = 1;
                        return;
                    }
                    else if (duration > 10)
                    {
                        CommonWindow err = new CommonWindow()
                        {
                            WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                            WindowContents = MultilingualOperation.GetTransText("The DDNS update duration ranges from 1 to 10."),
                            WindowButtonType = ButtonType.OK,
                            WindowType = WindowType.ALERT
                        };
                        err.Show();
                        DDNSUpdateDuration = 10;
                        return;
                    }
                }

                // Indices 1 to 3 use an ID and password; leaving either one empty is allowed only
                // after the user confirms.
                if (DDNSTypeIndex == 1 || DDNSTypeIndex == 2 || DDNSTypeIndex == 3)
                {
                    if (DDNSID == "" || DDNSPassword == "")
                    {
                        CommonWindow err = new CommonWindow()
                        {
                            WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                            WindowContents = MultilingualOperation.GetTransText("The user ID or password is incorrect.") + " " + MultilingualOperation.GetTransText("Do you want to continue?"),
                            WindowButtonType = ButtonType.OKCancel,
                            WindowType = WindowType.QUESTION
                        };
                        // OK in the question dialog applies the settings, and Cancel leaves them
                        // unapplied; the flag is cleared first so a later click can ask again.
                        err.Closed += new EventHandler((sender2, e2) =>
                        {
                            CommonWindow sender3 = sender2 as CommonWindow;
                            IsOpened = false;

                            if (sender3.DialogResult == true)
                                 DDNSApply();
                        });
                        // Shows the question only if one is not already open; the click ends here
                        // either way, so the DDNSApply at the end never runs on this path.
                        if (IsOpened == false)
                        {
                          IsOpened = true;
                          err.Show();
                        }
                        
                        return;
                    }
                }
            }

            // Reached with DDNS off, with index 0 or 4 after the duration check, or with indices 1
            // to 3 and both credentials filled.
            DDNSApply();
        }

        /// <summary>
        /// Keeps the duration box to at most two characters: only Backspace and the top-row and
        /// keypad digit keys can pass, and every other key is marked handled so the box ignores it.
        /// </summary>
        private void txt_Duration_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Back:
                case System.Windows.Input.Key.NumPad0:
                case System.Windows.Input.Key.NumPad1:
                case System.Windows.Input.Key.NumPad2:
                case System.Windows.Input.Key.NumPad3:
                case System.Windows.Input.Key.NumPad4:
                case System.Windows.Input.Key.NumPad5:
                case System.Windows.Input.Key.NumPad6:
                case System.Windows.Input.Key.NumPad7:
                case System.Windows.Input.Key.NumPad8:
                case System.Windows.Input.Key.NumPad9:
                case System.Windows.Input.Key.D0:
                case System.Windows.Input.Key.D1:
                case System.Windows.Input.Key.D2:
                case System.Windows.Input.Key.D3:
                case System.Windows.Input.Key.D4:
                case System.Windows.Input.Key.D5:
                case System.Windows.Input.Key.D6:
                case System.Windows.Input.Key.D7:
                case System.Windows.Input.Key.D8:
                case System.Windows.Input.Key.D9:
                    e.Handled = false;

                    // Once the box holds two or more characters, a listed key passes only when
                    // exactly two characters are selected, so typing replaces them. Example: with
                    // 10 in the box and nothing selected, pressing 5 is blocked; with both
                    // characters selected, 5 replaces them.
                    if (txt_Duration.Text.Length > 1)
                    {
                        if (txt_Duration.SelectionLength == 2)
                        {
                            e.Handled = false;
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }
    }
}
