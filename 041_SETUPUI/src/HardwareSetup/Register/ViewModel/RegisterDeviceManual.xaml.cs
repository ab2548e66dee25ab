/*
 * Runs a dialog where the user picks a vendor, model and address type, fills in the address, ports
 * and credentials, and registers one device by hand. On load the vendor combo is filled. Each
 * vendor choice rebuilds the model combo, and each model choice rebuilds the address-type combo
 * from the model's listed address types. Each type choice then switches the visible rows and
 * applies defaults parsed from the model's spec string. The Register button or Enter runs quote
 * checks, then SetManulDeviceValue validates, builds a Device and hands it to the register
 * singleton, with addrType, SelectModel and IsHttp2 carrying the current choices between handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using SETUP_UI.Common;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Enums;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;
using SETUP_UI.HardwareSetup.Register.Model;
using SETUP_UI.HardwareSetup.Register.ViewModel;
using DataMan.Structs;
using DataMan.Utility;
using LangLib_SL;
namespace SETUP_UI.HardwareSetup.Register.ViewModel
{
    public partial class RegisterDeviceManual : ChildWindow
    {
        /// <summary>
        /// Process-wide singletons fetched once per window. The firmware one supplies the vendor
        /// and model entries for the combos. The main one supplies the VendorList records and
        /// MaxChannel. The register one receives the finished Device.
        /// </summary>
        FrimwareupdateSystem frimwareupdateSystem = FrimwareupdateSystem.Instance();
        RegisterSystem registerSystem = RegisterSystem.Instance();
        MainSystem mainSystem = MainSystem.Instance();

        /// <summary>
        /// True when the selected model lists "Quavilor DDNS" among its address types. The HTTP
        /// port then comes from the spin box (RegisterHttpPort2) instead of the text box
        /// (RegisterHttpPort), and the DDNS cases keep the port rows instead of the product-ID row.
        /// </summary>
        bool IsHttp2 = false;
        /// <summary>
        /// Current address type. Only ccb_Type_SelectionChanged writes it; validation,
        /// SetDefaultValue and the Device build read it. Until a type is chosen it holds the enum's
        /// zero value.
        /// </summary>
        IpAddressType addrType;
        /// <summary>
        /// Device name of the model last picked in the model combo. The spin-port handler and
        /// SetDefaultValue look up the model record by this name, while SetManulDeviceValue looks
        /// it up by cb_ModelName.SelectedItem instead.
        /// </summary>
        string SelectModel = string.Empty;
        /// <summary>
        /// Wrappers over the dependency properties declared below. Each getter casts the stored
        /// object, so the type passed to Register must match the cast: int, string, or double for
        /// RegisterHttpPort2.
        /// </summary>
        public string RegisterVenderName
        {
            get { return (string)GetValue(RegisterVenderNameProperty); }
            set { SetValue(RegisterVenderNameProperty, value); }
        }
        public string RegisterModelName
        {
            get { return (string)GetValue(RegisterModelNameProperty); }
            set { SetValue(RegisterModelNameProperty, value); }
        }
        public int RegisterAddressType
        {
            get { return (int)GetValue(RegisterAddressTypeProperty); }
            set { SetValue(RegisterAddressTypeProperty, value); }
        }
        public int RegisterIpAddress1
        {
            get { return (int)GetValue(RegisterIpAddress1Property); }
            set { SetValue(RegisterIpAddress1Property, value); }
        }
        public int RegisterIpAddress2
        {
            get { return (int)GetValue(RegisterIpAddress2Property); }
            set { SetValue(RegisterIpAddress2Property, value); }
        }
        public int RegisterIpAddress3
        {
            get { return (int)GetValue(RegisterIpAddress3Property); }
            set { SetValue(RegisterIpAddress3Property, value); }
        }
        public int RegisterIpAddress4
        {
            get { return (int)GetValue(RegisterIpAddress4Property); }
            set { SetValue(RegisterIpAddress4Property, value); }
        }
        public string RegisterMacAddress1
        {
            get { return (string)GetValue(RegisterMacAddress1Property); }
            set { SetValue(RegisterMacAddress1Property, value); }
        }
        public string RegisterMacAddress2
        {
            get { return (string)GetValue(RegisterMacAddress2Property); }
            set { SetValue(RegisterMacAddress2Property, value); }
        }
        public string RegisterMacAddress3
        {
            get { return (string)GetValue(RegisterMacAddress3Property); }
            set { SetValue(RegisterMacAddress3Property, value); }
        }
        public string RegisterMacAddress4
        {
            get { return (string)GetValue(RegisterMacAddress4Property); }
            set { SetValue(RegisterMacAddress4Property, value); }
        }
        public string RegisterMacAddress5
        {
            get { return (string)GetValue(RegisterMacAddress5Property); }
            set { SetValue(RegisterMacAddress5Property, value); }
        }
        public string RegisterMacAddress6
        {
            get { return (string)GetValue(RegisterMacAddress6Property); }
            set { SetValue(RegisterMacAddress6Property, value); }
        }

        public int RegisterHttpPort
        {
            get { return (int)GetValue(RegisterHttpPortProperty); }
            set { SetValue(RegisterHttpPortProperty, value); }
        }

        /// <summary>
        /// Typed double because it backs the spin box, whose value events carry doubles.
        /// SetManulDeviceValue truncates it to int only when IsHttp2 is set.
        /// </summary>
        public double RegisterHttpPort2
        {
            get { return (double)GetValue(RegisterHttpPort2Property); }
            set { SetValue(RegisterHttpPort2Property, value); }
        }


        public string RegisterUrl
        {
            get { return (string)GetValue(RegisterUrlProperty); }
            set { SetValue(RegisterUrlProperty, value); }
        }
        public int RegisterDevicePort
        {
            get { return (int)GetValue(RegisterDevicePortProperty); }
            set { SetValue(RegisterDevicePortProperty, value); }
        }
        public string RegisterDDNSID
        {
            get { return (string)GetValue(RegisterDDNSIDProperty); }
            set { SetValue(RegisterDDNSIDProperty, value); }
        }
        public string RegisterUserID
        {
            get { return (string)GetValue(RegisterUserIDProperty); }
            set { SetValue(RegisterUserIDProperty, value); }
        }
        public string RegisterUserPassword
        {
            get { return (string)GetValue(RegisterUserPasswordProperty); }
            set { SetValue(RegisterUserPasswordProperty, value); }
        }
        /// <summary>
        /// The registered defaults are empty strings and zeros, so an untouched string field reads
        /// as "" and an int field as 0. Calls such as RegisterUserPassword.Contains in validation
        /// start from that string default.
        /// </summary>
        public static readonly DependencyProperty RegisterVenderNameProperty = DependencyProperty.Register("RegisterVenderName", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterModelNameProperty = DependencyProperty.Register("RegisterModelName", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterAddressTypeProperty = DependencyProperty.Register("RegisterAddressType", typeof(int), typeof(RegisterDeviceManual), new PropertyMetadata(0));
        public static readonly DependencyProperty RegisterIpAddress1Property = DependencyProperty.Register("RegisterIpAddress1", typeof(int), typeof(RegisterDeviceManual), new PropertyMetadata(0));
        public static readonly DependencyProperty RegisterIpAddress2Property = DependencyProperty.Register("RegisterIpAddress2", typeof(int), typeof(RegisterDeviceManual), new PropertyMetadata(0));
        public static readonly DependencyProperty RegisterIpAddress3Property = DependencyProperty.Register("RegisterIpAddress3", typeof(int), typeof(RegisterDeviceManual), new PropertyMetadata(0));
        public static readonly DependencyProperty RegisterIpAddress4Property = DependencyProperty.Register("RegisterIpAddress4", typeof(int), typeof(RegisterDeviceManual), new PropertyMetadata(0));
        public static readonly DependencyProperty RegisterMacAddress1Property = DependencyProperty.Register("RegisterMacAddress1", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterMacAddress2Property = DependencyProperty.Register("RegisterMacAddress2", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterMacAddress3Property = DependencyProperty.Register("RegisterMacAddress3", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterMacAddress4Property = DependencyProperty.Register("RegisterMacAddress4", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterMacAddress5Property = DependencyProperty.Register("RegisterMacAddress5", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterMacAddress6Property = DependencyProperty.Register("RegisterMacAddress6", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterUrlProperty = DependencyProperty.Register("RegisterUrl", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterHttpPortProperty = DependencyProperty.Register("RegisterHttpPort", typeof(int), typeof(RegisterDeviceManual), new PropertyMetadata(0));
        public static readonly DependencyProperty RegisterHttpPort2Property = DependencyProperty.Register("RegisterHttpPort2", typeof(Double), typeof(RegisterDeviceManual), new PropertyMetadata(0.0));
        public static readonly DependencyProperty RegisterDevicePortProperty = DependencyProperty.Register("RegisterDevicePort", typeof(int), typeof(RegisterDeviceManual), new PropertyMetadata(0));
        public static readonly DependencyProperty RegisterDDNSIDProperty = DependencyProperty.Register("RegisterDDNSID", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterUserIDProperty = DependencyProperty.Register("RegisterUserID", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));
        public static readonly DependencyProperty RegisterUserPasswordProperty = DependencyProperty.Register("RegisterUserPassword", typeof(string), typeof(RegisterDeviceManual), new PropertyMetadata(""));

        public RegisterDeviceManual()
        {

            // Must run first, because every later step touches named controls from the markup.
            this.InitializeComponent();

            this.DefaultDevice();

            // Loaded, not the constructor, fills the vendor combo, and that first selection starts
            // the vendor, model and type handler chain.
            this.Loaded += new RoutedEventHandler(this.RegisterDeviceManual_Loaded);
            nud_HttpPort.ValueChanged += new RoutedPropertyChangedEventHandler<double>(nud_HttpPort_ValueChanged);
            nud_HttpPort.ValueChanging += new RoutedPropertyChangingEventHandler<double>(nud_HttpPort_ValueChanging);
            // The step of 6 is tied to nud_HttpPort_ValueChanging, which treats a step down from
            // 10000 to 9994 as the wrap back to 80.
            nud_HttpPort.Increment = 6;

            cb_VendorName.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(ccb_VendorName_SelectionChanged);
            cb_ModelName.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(ccb_ModelName_SelectionChanged);
            cb_Type.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(ccb_Type_SelectionChanged);
            btn_Register.Click += new RoutedEventHandler(btn_Register_Click);
            btn_Close.Click += new RoutedEventHandler(btn_Close_Click);

            // The window-level handler turns Enter anywhere in the dialog into a Register click,
            // while the password box gets its own key and change filters.
            this.KeyDown += HookKeyDown;
            tbPW.KeyDown += tbPW_KeyDown;
            tbPW.PasswordChanged += new RoutedEventHandler(tbPW_PasswordChanged);

            // The title and labels are translated through MultilingualOperation, with the title
            // built as the translated "Register Device" followed by the translated "Manual" in
            // parentheses.
            this.Title = string.Format("{0}({1})", MultilingualOperation.GetTransText("Register Device"), MultilingualOperation.GetTransText("Manual"));
            tb_Vendor.Text = MultilingualOperation.GetTransText("Vendor Name");
            tb_Model.Text = MultilingualOperation.GetTransText("Model Name");
            tb_AddressType.Text = MultilingualOperation.GetTransText("Address Type");
            tb_Ipaddress.Text = MultilingualOperation.GetTransText("IP Address");
            tb_HttpPort.Text = MultilingualOperation.GetTransText("HTTP Port");
            tb_DevicePort.Text = MultilingualOperation.GetTransText("Device Port");
            tb_DDNSID.Text = MultilingualOperation.GetTransText("Product ID");
            tb_MAC.Text = MultilingualOperation.GetTransText("MAC Address");
            tb_ID.Text = MultilingualOperation.GetTransText("ID");
            tb_Password.Text = MultilingualOperation.GetTransText("Password");
            btn_Register.Content = MultilingualOperation.GetTransText("Register");
            btn_Close.Content = MultilingualOperation.GetTransText("Close");

            // The four octet boxes start blank and share two handlers: select-all on focus, and
            // the 0 to 255 check on focus loss.
            tbAddress1.Text = "";
            tbAddress2.Text = "";
            tbAddress3.Text = "";
            tbAddress4.Text = "";
            tbAddress1.LostFocus += dtIP_LostFocus;
            tbAddress2.LostFocus += dtIP_LostFocus;
            tbAddress3.LostFocus += dtIP_LostFocus;
            tbAddress4.LostFocus += dtIP_LostFocus;
            tbAddress1.GotFocus += dtIP_GotFocus;
            tbAddress2.GotFocus += dtIP_GotFocus;
            tbAddress3.GotFocus += dtIP_GotFocus;
            tbAddress4.GotFocus += dtIP_GotFocus;
        }

        /// <summary>
        /// Strips every single quote from the password as it is typed and shows an error whose
        /// close callback returns focus to the box. Assigning Password raises PasswordChanged
        /// again, but that second pass finds no quote, so the handler does not loop.
        /// </summary>
        void tbPW_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;
            if (pb.Password.Contains("'"))
            {
                pb.Password = pb.Password.Replace("'", "");
                pb.Focus();
                WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    pb.Focus();
                },
                MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
            }
        }

        /// <summary>
        /// On every key press, focus jumps to txtTrash, which is emptied first, and then comes
        /// back. Without Control it returns to the password box at once. With Control held it
        /// returns only from the error window's close callback, so focus stays off the password box
        /// while the Ctrl combination is processed.
        /// </summary>
        void tbPW_KeyDown(object sender, KeyEventArgs e)
        {
            //Ctrl + C, V
            PasswordBox pb = sender as PasswordBox;
            txtTrash.Text = "";
            txtTrash.Focus();
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    pb.Focus();
                }, MultilingualOperation.GetTransText("An invalid character or key was entered."));
               
            }
            else
            {
                pb.Focus();
            }
        }

        /// <summary>
        /// Acts only for models whose device_sp_id is 5, keeping the device port one above the HTTP
        /// port and wrapping the spin value at its ends. With a step of 6: from 80 any change jumps
        /// to 10000 with device port 10001. A step down from 10000 to 9994 wraps to 80 with device
        /// port 60001. Any other move, say to 10006, sets device port 10007. Other models leave the
        /// device port alone.
        /// </summary>
        void nud_HttpPort_ValueChanging(object sender, RoutedPropertyChangingEventArgs<double> e)
        {
            List<VNP_BASE_UNIT> vendorList = mainSystem.VendorList;
            if (vendorList.Count == 0)
            {
                return;
            }
            // The record is found by converting each device_name byte array to a string and
            // comparing it with SelectModel.
            VNP_VENDOR model = vendorList.First<VNP_BASE_UNIT>(obj => ((obj as VNP_VENDOR).device_name).ByteArrayToString().Equals(SelectModel)) as VNP_VENDOR;
            if (model.device_sp_id == 5)
            {
                if (e.OldValue == 80) //80 -> 10000(min)
                {
                    nud_HttpPort.Value = 10000;
                    RegisterDevicePort = 10001;
                }
                else if (e.OldValue == 10000 && e.NewValue == 9994)  //10000 -> 80(max)
                {
                    nud_HttpPort.Value = 80;
                    RegisterDevicePort = 60001;
                }
                else
                {
                    RegisterDevicePort = (int)e.NewValue+1;
                }
            }
        }

        #region Enter Key > Command
       
        /// <summary>
        /// Enter works like the Register button, including btn_Register_Click's quote checks on
        /// ID and URL.
        /// </summary>
        void HookKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter is handled while focus is still in the box, so a binding that writes back
                // on focus loss has not yet updated its source. UpdateSource pushes the edited
                // value now, so the Register path reads what was just typed rather than the value
                // from before the edit.
                if (e.OriginalSource is TextBox)
                {
                    TextBox tx = e.OriginalSource as TextBox;
                    BindingExpression expression = tx.GetBindingExpression(TextBox.TextProperty);
                    if (expression != null)
                    {
                        expression.UpdateSource();
                    }
                }

                if (e.OriginalSource is PasswordBox)
                {
                    PasswordBox pw = e.OriginalSource as PasswordBox;
                    BindingExpression expression = pw.GetBindingExpression(PasswordBox.PasswordProperty);
                    if (expression != null)
                    {
                        expression.UpdateSource();
                    } 
                }
                // Passes null event args, which is fine because btn_Register_Click reads neither
                // argument.
                btn_Register_Click(sender, null);
              
            }
        }
        
        /// <summary>
        /// Starting layout before any type is chosen. The IP, HTTP port and device port rows are
        /// shown; the URL, product-ID and MAC rows are collapsed. ccb_Type_SelectionChanged later
        /// overrides all of these.
        /// </summary>
        private void DefaultDevice()
        {
            IpArea.Visibility = Visibility.Visible;
            UrlArea.Visibility = Visibility.Collapsed;
            DDNSIDArea.Visibility = Visibility.Collapsed;
            MACAddressArea.Visibility = Visibility.Collapsed;
            HttpPortArea.Visibility = Visibility.Visible;
            DevicePortArea.Visibility = Visibility.Visible;
            tb_Ipaddress.Text = MultilingualOperation.GetTransText("IP Address");
            tb_DDNSID.Visibility = Visibility.Collapsed;
            tb_MAC.Visibility = Visibility.Collapsed;
        }
        #endregion
        #region Data Check Function
        /// <summary>
        /// Returns true when Name occurs in Data, and false for a null or empty collection. The
        /// loop sets the flag once per match, so repeated matches give the same result.
        /// GetVendorName and GetModelName both use it to skip names already listed.
        /// </summary>
        private bool CheckVendorNameData(string Name, ObservableCollection<string> Data)
        {
            bool CheckFlag = false;
            if (Data != null)
            {
                var items = from item in Data
                            where Name == item
                            select item;


                foreach (var item in items)
                {
                    CheckFlag = true;
                }
            }
            return CheckFlag;

        }
        /// <summary>
        /// Same membership test as CheckVendorNameData, applied to model names.
        /// </summary>
        private bool CheckModelNameData(string Name, ObservableCollection<string> Data)
        {
            bool CheckFlag = false;
            if (Data != null)
            {
                var items = from item in Data
                            where Name == item
                            select item;

                foreach (var item in items)
                {
                    CheckFlag = true;
                }
            }
            return CheckFlag;

        }

        #endregion
        #region Parsing Model Information

        /// <summary>
        /// Fills the vendor combo with each distinct vendor_name from ModelList. Inserting at index
        /// 0 puts later first appearances on top, so vendors A, B, A give the items B, A. Selecting
        /// index 0 then raises the vendor SelectionChanged, which fills the model combo.
        /// </summary>
        private void GetVendorName()
        {

            ObservableCollection<string> DataList = new ObservableCollection<string>();

            foreach (Vendor data in frimwareupdateSystem.ModelList())
            {
                bool CheckFlag = CheckVendorNameData(data.vendor_name, DataList);
                if (CheckFlag == false)
                {
                    DataList.Add(data.vendor_name);
                    cb_VendorName.Items.Insert(0, data.vendor_name);
                }
            }
            if (cb_VendorName.Items.Count > 0)
            {
                cb_VendorName.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Rebuilds the model combo from the device_name of every ModelList entry, skipping names
        /// already added. ONVIF is listed only when mainSystem.MaxChannel exceeds 16. An ONVIF
        /// entry met before any other name is held in onvif and added just ahead of the next
        /// accepted name once the list has one entry, so it never becomes item 0. Entries ONVIF, X,
        /// Y give X, ONVIF, Y; with only ONVIF and X, ONVIF is not listed.
        /// </summary>
        private void GetModelName()
        {
            ObservableCollection<string> DataList = new ObservableCollection<string>();
            // Clearing raises the model SelectionChanged while the combo is empty, and that
            // handler's item-count guard returns early.
            cb_ModelName.Items.Clear();
            Vendor onvif = null;
            foreach (Vendor data in frimwareupdateSystem.ModelList())
            {
                {
                    bool CheckFlag = CheckVendorNameData(data.device_name, DataList);
                    if (CheckFlag == false)
                    {
                        if (data.device_name != "ONVIF" || (data.device_name == "ONVIF" && mainSystem.MaxChannel > 16))
                        {
                            if (data.device_name == "ONVIF")
                            {
                                onvif = data;
                                if (DataList.Count < 1)
                                {
                                    continue;
                                }

                            }
                            if (onvif != null && DataList.Count >= 1)
                            {
                                DataList.Add(onvif.device_name);
                                cb_ModelName.Items.Add(onvif.device_name);
                                onvif = null;
                            }

                            DataList.Add(data.device_name);
                            cb_ModelName.Items.Add(data.device_name);
                        }
                    }
                }
            }
            // Choosing the first model raises ccb_ModelName_SelectionChanged, which rebuilds the
            // address-type combo.
            cb_ModelName.SelectedIndex = 0;
        }

        /// <summary>
        /// Validates the form for the current addrType and builds a Device only when every check
        /// passes, handing it to registerSystem.SetRegisterDevice. Checks run in a fixed order, and
        /// the first failure shows its error and stops. The ready flag is the single gate between
        /// validation and the build.
        /// </summary>
        private void SetManulDeviceValue()
        {
            // An empty VendorList returns without any message, so nothing is registered.
            List<VNP_BASE_UNIT> vendorList = mainSystem.VendorList;
            if (vendorList.Count == 0)
            {
                return;
            }
            VNP_VENDOR model = vendorList.First<VNP_BASE_UNIT>(obj => ((obj as VNP_VENDOR).device_name).ByteArrayToString().Equals(cb_ModelName.SelectedItem)) as VNP_VENDOR;
            // device_sp_id is cast to XNS_SDK_SP so that CheckHttpPort and CheckDevicePort can
            // apply the DEVICE_IPCAM2 rules.
            XNS_SDK_SP sp = (XNS_SDK_SP)model.device_sp_id;

            int devicePortNum = 0;
            int httpPortNum=0;
            bool checkCommon = false;
            bool ready = false;

            // Convert.ToInt32 throws on non-numeric text in the port or octet boxes. The catch
            // below reports any such throw as an empty field and leaves ready false.
            try
            {
                devicePortNum = 0;
                httpPortNum = 0;

                if (tbDevicePort.Text != "")
                {
                    // For ONVIF the device port is forced to 4520, in both the local number and
                    // the bound property, whatever was typed.
                    if ((string)cb_ModelName.SelectedItem == "ONVIF")
                    {
                        devicePortNum = 4520;
                        RegisterDevicePort = 4520;
                    }
                    else
                    {
                        devicePortNum = Convert.ToInt32(tbDevicePort.Text);
                    }
                }
                if (tbHttpPort.Text != "")
                {
                    httpPortNum = Convert.ToInt32(tbHttpPort.Text);
                }
                // Each case sets checkCommon only after its own checks pass. The remaining DDNS
                // type and any unknown type go straight to the shared checks.
                switch (addrType)
                {
                    case IpAddressType.Static_IP:
                        // Static IP needs all four octets and both port boxes filled, each octet
                        // within 0 to 255, and valid HTTP and device ports. For example, an octet
                        // of 256 fails the second test.
                        if (tbAddress1.Text.Length == 0 || tbAddress2.Text.Length == 0 || tbAddress3.Text.Length == 0 || tbAddress4.Text.Length == 0
                            || tbDevicePort.Text == "" || tbHttpPort.Text == "")
                        {
                            WindowManager.ShowWindow(ButtonType.OK, WindowType.Error, "An empty field exists.");
                        }
                        else if (Convert.ToInt32(tbAddress1.Text) < 0 || Convert.ToInt32(tbAddress1.Text) > 255
                          || Convert.ToInt32(tbAddress2.Text) < 0 || Convert.ToInt32(tbAddress2.Text) > 255
                          || Convert.ToInt32(tbAddress3.Text) < 0 || Convert.ToInt32(tbAddress3.Text) > 255
                          || Convert.ToInt32(tbAddress4.Text) < 0 || Convert.ToInt32(tbAddress4.Text) > 255)
                        {
                            WindowManager.ShowWindow(ButtonType.OK, WindowType.Error, "The setting value you entered is invalid.");
                        }
                        else if (!CheckHttpPort(sp, httpPortNum))
                        {
                            if (sp == XNS_SDK_SP.DEVICE_IPCAM2)
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The HTTP port range is between 1024 and 65535, or port 80 is also available.(however, port 3702 is not available)"));
                            }
                            else
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Invalid setting value"));
                            }
                        }
                        else if (!CheckDevicePort(sp, devicePortNum))
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The port number is out of range."));
                        }
                        else if ((sp == XNS_SDK_SP.DEVICE_IPCAM2) && httpPortNum == devicePortNum)
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Can not use the same port."));
                        }
                        else
                        {
                            checkCommon = true;
                        }
                        break;
                    // URL needs only a non-empty URL; the port checks that follow match the static
                    // IP case.
                    case IpAddressType.URL:
                        if (tbUrl.Text.Length == 0)
                        {
                            WindowManager.ShowWindow(ButtonType.OK, WindowType.Error, "An empty field exists.");
                        }
                        else if (!CheckHttpPort(sp, httpPortNum))
                        {
                            if (sp == XNS_SDK_SP.DEVICE_IPCAM2)
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The HTTP port range is between 1024 and 65535, or port 80 is also available.(however, port 3702 is not available)"));
                            }
                            else
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Invalid setting value"));
                            }
                        }
                        else if (!CheckDevicePort(sp, devicePortNum))
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The port number is out of range."));
                        }
                        else if ((sp == XNS_SDK_SP.DEVICE_IPCAM2) && httpPortNum == devicePortNum)
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Can not use the same port."));
                        }
                        else
                        {
                            checkCommon = true;
                        }
                        break;
                    case IpAddressType.iPOLiS_DDNS:
                        // The ID is not checked when the selected label contains
                        // "webquavilor.net". Otherwise the DDNS ID must be 4 to 20 characters
                        // long; for example, "abc" is rejected and "abcd" passes.
                        if (cb_Type.SelectionBoxItem.ToString().Contains("webquavilor.net") == false
                            && (RegisterDDNSID.Length < 4 || RegisterDDNSID.Length > 20))
                        {
                            WindowManager.ShowWindow(ButtonType.OK, WindowType.Error, "The length of DDNS ID should be between 4 and 20 characters.");
                        }
                        else
                        {
                            checkCommon = true;
                        }
                        break;
                    case IpAddressType.Quavilor_DDNS:
                    default:
                        checkCommon = true;
                        break;
                }
                // Shared checks, in order: ID filled; any visible port box filled; a visible spin
                // box not at 0; RegisterDevicePort within 0 to 65535; no single quote in the
                // password.
                if (checkCommon)
                {
                    if (tbID.Text.Length == 0
                        || (tbHttpPort.Visibility == Visibility.Visible && tbHttpPort.Text.Length == 0)
                        || (nud_HttpPort.Visibility == Visibility.Visible && nud_HttpPort.Value == 0)
                        || (tbDevicePort.Visibility == Visibility.Visible && tbDevicePort.Text.Length == 0))
                    {
                        WindowManager.ShowWindow(ButtonType.OK, WindowType.Error, "An empty field exists.");
                    }
                    else if (RegisterDevicePort < 0 || RegisterDevicePort > 65535)
                    {
                        WindowManager.ShowWindow(ButtonType.OK, WindowType.Error, "The port number is out of range.");
                    }
                    else if (RegisterUserPassword.Contains("'") == true)
                    {
                        WindowManager.ShowWindow(ButtonType.OK, WindowType.Error, "Can not use the single quotation mark(').");
                    }
                    else
                    {
                        ready = true;
                    }
                }
            }
            catch
            {
                WindowManager.ShowWindow(ButtonType.OK, WindowType.Error, "An empty field exists.");
            }

            // A failed check, or an exception caught above, leaves ready false and nothing is
            // built.
            if (ready == false)
            {
                return;
            }

            // Every manually registered Device gets type 2 and the same fixed vendor_name literal,
            // whatever vendor the combo shows.
            Device register = new Device();
            register.type = 2;
            register.device_port = Convert.ToInt32(RegisterDevicePort);
            // The HTTP port comes from the text-box property, or for IsHttp2 models from the
            // spin-box value truncated to int.
            if (IsHttp2 == false)
            {
                register.http_port = Convert.ToInt32(RegisterHttpPort);
            }
            else
            {
                register.http_port = Convert.ToInt32(RegisterHttpPort2);
            }
            register.model_name = (string)cb_ModelName.SelectedItem;
            register.password = RegisterUserPassword;
            register.user_id = RegisterUserID;
            register.vendor_name = "Quavilor";
            // Only ONVIF reads the protocol combo: TCP gives 0, UDP gives 1, HTTP gives 3, and any
            // other label gives 1. Every other model gets 0.
            if (register.model_name== "ONVIF")
            {
                switch(((ComboBoxItem)cb_ProtocolName.SelectedValue).Content.ToString())
                {
                    case "TCP":
                        register.protocol_type = 0;
                        break;
                    case "UDP":
                        register.protocol_type = 1;
                        break;
                    case "HTTP":
                        register.protocol_type = 3;
                        break;
                    default:
                        register.protocol_type = 1;
                        break;
                }
            }
            else
            {
                register.protocol_type = 0;
            }
            // Address codes sent: Static_IP=1 with the dotted IP, URL=2 with RegisterUrl,
            // iPOLiS_DDNS=5 with the DDNS ID, Quavilor_DDNS=3 with the MAC. Other types leave both
            // address fields unset.
            switch (addrType)
            {
                case IpAddressType.Static_IP:
                    register.addr_type = 1;
                    register.address = GetIpAddress();
                    break;
                case IpAddressType.URL:
                    register.addr_type = 2;
                    register.address = RegisterUrl;
                    break;
                case IpAddressType.iPOLiS_DDNS:
                    register.addr_type = 5;
                    register.ddns_id = RegisterDDNSID;
                    break;
                case IpAddressType.Quavilor_DDNS:
                    register.addr_type = 3;
                    register.mac_addr = GetMacAddress();
                    break;
                default:
                    break;
            }
            // This window does not close itself after handing over the Device; only Close sets
            // DialogResult.
            registerSystem.SetRegisterDevice(register);
        }
       
        /// <summary>
        /// Examples for DEVICE_IPCAM2: 80 passes, 443 fails because it is below 1024, 3702 fails,
        /// and 8080 passes. For other types any port from 1 to 65535 passes and 0 fails.
        /// </summary>
        private bool CheckHttpPort(XNS_SDK_SP selectCameraSp, int httpPort)
        {
            // IpCam2의 경우 지원되는 http port 범위가 특이해서... 별도처리 필요
            if (selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM2)
            {
                if (httpPort != 80)
                {
                    if (httpPort < 1024 || httpPort > 65535)
                    {
                        return false;
                    }
                }

                // 3702는 사용할 수 없다.
                if (httpPort == 3702)
                {
                    return false;
                }
            }
            else
            {
                if (httpPort < 1 || httpPort > 65535)
                {
                    return false;
                }
            } 

            return true;
        }

        /// <summary>
        /// Unlike the HTTP check, DEVICE_IPCAM2 device ports get no exception for 80, so 80 fails.
        /// Ports 1024 to 65535 pass except 3702. Other types accept 1 to 65535.
        /// </summary>
        private bool CheckDevicePort(XNS_SDK_SP selectCameraSp, int devicePort)
        {
            // IpCam2의 경우 지원되는 port 범위가 특이해서... 별도처리 필요
            if (selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM2)
            {
                if (devicePort < 1024 || devicePort > 65535)
                {
                    return false;
                }

                // 3702는 사용할 수 없다.
                if (devicePort == 3702)
                {
                    return false;
                }
            }
            else
            {
                if (devicePort < 1 || devicePort > 65535)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Joins the four octet properties with dots in plain decimal form, so an octet of 7 is
        /// written as 7 with no padding.
        /// </summary>
        private string GetIpAddress()
            {
                string address = string.Format("{0}.{1}.{2}.{3}", RegisterIpAddress1, RegisterIpAddress2,
                            RegisterIpAddress3, RegisterIpAddress4);
                return address;
            }

            /// <summary>
            /// Joins the six MAC parts with colons exactly as entered; no case change or length
            /// check happens here.
            /// </summary>
            private string GetMacAddress()
            {
                string address = string.Format("{0}:{1}:{2}:{3}:{4}:{5}", RegisterMacAddress1, RegisterMacAddress2
                    , RegisterMacAddress3, RegisterMacAddress4, RegisterMacAddress5, RegisterMacAddress6);
                return address;
            }

            private void SetDevicePortNum(int number)
            {
            }
        #endregion
    
        #region Control Event
        /// <summary>
        /// Filling the vendor combo here starts the chain: the vendor selection fills the models,
        /// the model selection fills the address types, and the type selection sets the layout.
        /// </summary>
        private void RegisterDeviceManual_Loaded(object sender, RoutedEventArgs e)
        {
            GetVendorName();
        }
        /// <summary>
        /// Applies defaults from the selected model's spec string for addrType. The byte array
        /// becomes text, parentheses become spaces, DISABLE is removed, and the text is split on
        /// commas. Each piece is then matched by keyword. For example, a piece HTTP PORT(80)
        /// becomes "HTTP PORT 80 " and sets RegisterHttpPort to 80.
        /// </summary>
        private void SetDefaultValue()
        {
            List<VNP_BASE_UNIT> vendorList = mainSystem.VendorList;
            if (vendorList.Count == 0)
            {
                return;
            }
            VNP_VENDOR model = vendorList.First<VNP_BASE_UNIT>(obj => ((obj as VNP_VENDOR).device_name).ByteArrayToString().Equals(SelectModel)) as VNP_VENDOR;

            string[] defaultInfo = null;
            switch (addrType)
            {
                case IpAddressType.Static_IP:
                    defaultInfo = (model.ip).ByteArrayToString().Replace("(", " ").Replace(")", " ").Replace("DISABLE", "").Split(',');
                    break;
                case IpAddressType.URL:
                    defaultInfo = (model.url).ByteArrayToString().Replace("(", " ").Replace(")", " ").Replace("DISABLE", "").Split(',');
                    break;
                case IpAddressType.iPOLiS_DDNS:
                    defaultInfo = (model.ipolis_ddns).ByteArrayToString().Replace("(", " ").Replace(")", " ").Replace("DISABLE", "").Split(',');
                    break;
                case IpAddressType.Quavilor_DDNS:
                        defaultInfo = (model.quavilor_ddns).ByteArrayToString().Replace("(", " ").Replace(")", " ").Replace("DISABLE", "").Split(',');
                    break;
            }
            // The device-port and MAC rows are hidden first, and only a matching piece shows them
            // again, so a spec without those keywords leaves them hidden. When addrType matches no
            // case, defaultInfo stays null and the layout stays as the type handler left it.
            if(defaultInfo!=null)
            {
                tbDevicePort.Visibility = Visibility.Collapsed;
                tb_DevicePort.Visibility = Visibility.Collapsed;
                MACAddressArea.Visibility = Visibility.Collapsed;
                tb_MAC.Visibility = Visibility.Collapsed;
                foreach (string data in defaultInfo)
                {
                    // Keywords are tested in this order. HTTP SPIN PORT does not contain HTTP PORT
                    // as a substring, so the two cannot be confused. The number left after
                    // removing the keyword may keep surrounding spaces, which Convert.ToInt32
                    // accepts.
                    if (data.Contains("HTTP PORT"))
                    {
                        string strHttpMaxPort = data.Replace("HTTP PORT", "");
                        RegisterHttpPort = Convert.ToInt32(strHttpMaxPort);
                        HttpPort1.Visibility = Visibility.Visible;
                        HttpPort2.Visibility = Visibility.Collapsed;
                        cb_ProtocolName.Visibility = Visibility.Collapsed;
                        tb_DevicePort.Text = MultilingualOperation.GetTransText("Device Port");
                        tbDevicePort.IsReadOnly = false;
                    }
                    else if (data.Contains("HTTP SPIN PORT"))
                    {
                        string strHttpSpinPort = data.Replace("HTTP SPIN PORT", "");
                        RegisterHttpPort2 = Convert.ToDouble(strHttpSpinPort);
                        HttpPort1.Visibility = Visibility.Collapsed;
                        HttpPort2.Visibility = Visibility.Visible;
                        cb_ProtocolName.Visibility = Visibility.Collapsed;
                        tb_DevicePort.Text = MultilingualOperation.GetTransText("Device Port");
                        // A spin-box model gets a read-only device port, because
                        // nud_HttpPort_ValueChanging may derive it from the HTTP port.
                        tbDevicePort.IsReadOnly = true;
                    }
                    else if (data.Contains("DEVICE PORT"))
                    {
                        string strDevicePort = data.Replace("DEVICE PORT", "");
                        RegisterDevicePort = Convert.ToInt32(strDevicePort);
                        tbDevicePort.Visibility = Visibility.Visible;
                        tb_DevicePort.Visibility = Visibility.Visible;
                        cb_ProtocolName.Visibility = Visibility.Collapsed;
                        tb_DevicePort.Text = MultilingualOperation.GetTransText("Device Port");
                    }
                    else if (data.Contains("MODE"))
                    {
                        // Tries each protocol item in turn and stops at the first whose label
                        // appears in the piece. A failed try resets the index to 0, so when
                        // nothing matches the combo ends on item 0.
                        string strMode = data.Replace("MODE", "");
                        for(int i=0;i<cb_ProtocolName.Items.Count();i++)
                        {
                            cb_ProtocolName.SelectedIndex = i;
                            string item = ((ComboBoxItem)cb_ProtocolName.SelectedValue).Content.ToString();
                            if(strMode.Contains(item))
                            {
                                break;
                            }
                            else
                            {
                                cb_ProtocolName.SelectedIndex = 0;
                            }
                        }
                        tb_DevicePort.Visibility = Visibility.Visible;
                        cb_ProtocolName.Visibility = Visibility.Visible;
                        // The device-port label is reused as the Mode label beside the protocol
                        // combo.
                        tb_DevicePort.Text = MultilingualOperation.GetTransText("Mode");
                    }
                    else if (data.Contains("MAC"))
                    {
                        MACAddressArea.Visibility = Visibility.Visible;
                        tb_MAC.Visibility = Visibility.Visible;

                        // The MAC parts are editable for every type except iPOLiS_DDNS, where they
                        // are read-only.
                        if (addrType != IpAddressType.iPOLiS_DDNS)
                        {
                            MACAddressArea1.IsReadOnly = false;
                            MACAddressArea2.IsReadOnly = false;
                            MACAddressArea3.IsReadOnly = false;
                            MACAddressArea4.IsReadOnly = false;
                            MACAddressArea5.IsReadOnly = false;
                            MACAddressArea6.IsReadOnly = false;
                        }
                        else
                        {
                            MACAddressArea1.IsReadOnly = true;
                            MACAddressArea2.IsReadOnly = true;
                            MACAddressArea3.IsReadOnly = true;
                            MACAddressArea4.IsReadOnly = true;
                            MACAddressArea5.IsReadOnly = true;
                            MACAddressArea6.IsReadOnly = true;
                        }
                        
                    }
                }
            }

        }
        /// <summary>
        /// Sets addrType from the chosen label, switches the rows for that type, then applies the
        /// model's defaults through SetDefaultValue. The count guard returns when Items.Clear in
        /// the model handler has emptied the combo.
        /// </summary>
        private void ccb_Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cb_Type.Items.Count <= 0)
            {
                return;
            }
            string Type = ((sender as ComboBox).SelectedItem).ToString();
            // The combo index is taken as the IpAddressType value, so the other labels must sit at
            // the index equal to their enum value. The "Quavilor DDNS" labels are mapped by name
            // instead, because their position depends on which types the model lists.
            int selectedIndex = cb_Type.SelectedIndex;

            
            if (Type == "Quavilor DDNS" || Type == "webquavilor.net")
            {
                selectedIndex = (int)IpAddressType.Quavilor_DDNS;
            }

            addrType = (IpAddressType)selectedIndex;

            switch (addrType)
            {
                case IpAddressType.Static_IP:
                    IpArea.Visibility = Visibility.Visible;
                    HttpPortArea.Visibility = Visibility.Visible;
                    DevicePortArea.Visibility = Visibility.Visible;
                    UrlArea.Visibility = Visibility.Collapsed;
                    DDNSIDArea.Visibility = Visibility.Collapsed;
                    MACAddressArea.Visibility = Visibility.Collapsed;
                    tb_Ipaddress.Text = "IP Address";
                    tb_Ipaddress.Visibility = Visibility.Visible;
                    tb_HttpPort.Visibility = Visibility.Visible;
                    tb_DevicePort.Visibility = Visibility.Visible;
                    tb_DDNSID.Visibility = Visibility.Collapsed;
                    tb_MAC.Visibility = Visibility.Collapsed;
                    break;
                case IpAddressType.URL:
                    IpArea.Visibility = Visibility.Collapsed;
                    UrlArea.Visibility = Visibility.Visible;
                    DDNSIDArea.Visibility = Visibility.Collapsed;
                    MACAddressArea.Visibility = Visibility.Collapsed;
                    HttpPortArea.Visibility = Visibility.Visible;
                    DevicePortArea.Visibility = Visibility.Visible;
                    tb_Ipaddress.Text = "URL";
                    tb_Ipaddress.Visibility = Visibility.Visible;
                    tb_HttpPort.Visibility = Visibility.Visible;
                    tb_DevicePort.Visibility = Visibility.Visible;
                    tb_DDNSID.Visibility = Visibility.Collapsed;
                    tb_MAC.Visibility = Visibility.Collapsed;
                    break;
                case IpAddressType.iPOLiS_DDNS:
                    IpArea.Visibility = Visibility.Collapsed;
                    UrlArea.Visibility = Visibility.Collapsed;
                    DDNSIDArea.Visibility = Visibility.Visible;
                    MACAddressArea.Visibility = Visibility.Collapsed;
                    tb_MAC.Visibility = Visibility.Collapsed;
                    tb_Ipaddress.Visibility = Visibility.Collapsed;


                    if (IsHttp2 == false)
                    {
                        // IsIPOLISProductID is true here and false in the next case, so the shared
                        // ID box changes mode with the address type.
                        txt_DDNSID.IsIPOLISProductID = true;
                        tb_DDNSID.Visibility = Visibility.Visible;
                        DDNSIDArea.Visibility = Visibility.Visible;
                        HttpPortArea.Visibility = Visibility.Collapsed;
                        DevicePortArea.Visibility = Visibility.Collapsed;
                        tb_HttpPort.Visibility = Visibility.Collapsed;
                        tb_DevicePort.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        tb_DDNSID.Visibility = Visibility.Collapsed;
                        DDNSIDArea.Visibility = Visibility.Collapsed;
                        HttpPortArea.Visibility = Visibility.Visible;
                        DevicePortArea.Visibility = Visibility.Visible;
                        tb_HttpPort.Visibility = Visibility.Visible;
                        tb_DevicePort.Visibility = Visibility.Visible;
                    }
                    break;
                // This type also shows the MAC rows. SetDefaultValue then sets their read-only
                // state, and collapses them again if the spec has no MAC piece.
                case IpAddressType.Quavilor_DDNS:
                    IpArea.Visibility = Visibility.Collapsed;
                    UrlArea.Visibility = Visibility.Collapsed;
                    DDNSIDArea.Visibility = Visibility.Collapsed;
                    MACAddressArea.Visibility = Visibility.Visible;
                    tb_MAC.Visibility = Visibility.Visible;
                    tb_Ipaddress.Visibility = Visibility.Collapsed;


                    if (IsHttp2 == false)
                    {
                        txt_DDNSID.IsIPOLISProductID = false;
                        tb_DDNSID.Visibility = Visibility.Visible;
                        DDNSIDArea.Visibility = Visibility.Visible;
                        HttpPortArea.Visibility = Visibility.Collapsed;
                        DevicePortArea.Visibility = Visibility.Collapsed;
                        tb_HttpPort.Visibility = Visibility.Collapsed;
                        tb_DevicePort.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        tb_DDNSID.Visibility = Visibility.Collapsed;
                        DDNSIDArea.Visibility = Visibility.Collapsed;
                        HttpPortArea.Visibility = Visibility.Visible;
                        DevicePortArea.Visibility = Visibility.Visible;
                        tb_HttpPort.Visibility = Visibility.Visible;
                        tb_DevicePort.Visibility = Visibility.Visible;
                    }
                    break;
                default:
                    break;
            }
            // Runs last so that the spec defaults override the visibility set above; for example,
            // the device-port rows stay hidden unless the spec names them.
            SetDefaultValue();
        }

        /// <summary>
        /// Any vendor change rebuilds the model list through GetModelName.
        /// </summary>
        private void ccb_VendorName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetModelName();
        }

        /// <summary>
        /// Records SelectModel and rebuilds the address-type combo from the model's address_type
        /// text, in the fixed order IP, URL, then the two DDNS labels.
        /// </summary>
        private void ccb_ModelName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<VNP_BASE_UNIT> vendorList = mainSystem.VendorList;
            // The guard also stops the call raised by Items.Clear in GetModelName, when AddedItems
            // would be empty.
            if ((vendorList.Count == 0) || (cb_ModelName.Items.Count() <= 0))
            {
                return;
            }
            SelectModel = e.AddedItems[0].ToString();
            VNP_VENDOR model = vendorList.First<VNP_BASE_UNIT>(obj => ((obj as VNP_VENDOR).device_name).ByteArrayToString().Equals(SelectModel)) as VNP_VENDOR;
            cb_Type.Items.Clear();
            if ((model.address_type).ByteArrayToString().Contains("IP"))
            {
                cb_Type.Items.Add("IP Address");
            }

            if ((model.address_type).ByteArrayToString().Contains("URL"))
            {
                cb_Type.Items.Add("URL");
            }

            if ((model.address_type).ByteArrayToString().Contains("Quavilor DDNS"))
            {
                cb_Type.Items.Add("webquavilor.net");
                // IsHttp2 ends as set by whichever DDNS type is checked last, so a model listing
                // both ends with IsHttp2 false and the text-box HTTP port.
                IsHttp2 = true;
                HttpPort1.Visibility = System.Windows.Visibility.Collapsed;
                HttpPort2.Visibility = System.Windows.Visibility.Visible;
            }

            if ((model.address_type).ByteArrayToString().Contains("iPOLiS DDNS"))
            {
                cb_Type.Items.Add("quaviloripolis.com");
                IsHttp2 = false;
                HttpPort1.Visibility = System.Windows.Visibility.Visible;
                HttpPort2.Visibility = System.Windows.Visibility.Collapsed;
            }
            // After Clear the selection is empty, so choosing item 0 raises
            // ccb_Type_SelectionChanged, which already calls SetDefaultValue; the call below runs
            // it again for the new model.
            cb_Type.SelectedIndex = 0;
            SetDefaultValue();
        }

        /// <summary>
        /// Setting DialogResult to false closes the child window without registering anything.
        /// </summary>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Rejects a single quote in the ID, and in the URL only while the URL row is visible,
        /// before any other validation. The error's close callback focuses the offending box and
        /// selects its text.
        /// </summary>
        private void btn_Register_Click(object sender, RoutedEventArgs e)
        {
          

            if (tbID.Text.Contains("'"))
            {
                WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    tbID.Focus();
                    tbID.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
            }
            else if (UrlArea.Visibility == System.Windows.Visibility.Visible && tbUrl.Text.Contains("'"))
            {
                WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    tbUrl.Focus();
                    tbUrl.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));

            }
            else
            {
                SetManulDeviceValue();
            }
        }
        #endregion

        #region Control Event Function
        private void nud_HttpPort_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
        /// <summary>
        /// A value above 255 raises an error. When the error closes, the box is set to 255,
        /// refocused and its text selected.
        /// </summary>
        public void dtIP_LostFocus(object sender, RoutedEventArgs e)
        {
            
            DigitTextBox AddressField = sender as DigitTextBox;
            if (AddressField.Text.ToUInt16() > 255)
            {
                WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    AddressField.Text = "255";
                    AddressField.Focus();
                    AddressField.SelectAll();
                }, MultilingualOperation.GetTransText("The setting value you entered is invalid."));
            }

        }
        /// <summary>
        /// Selecting all on focus lets a newly typed octet replace the old one instead of being
        /// appended to it.
        /// </summary>
        public void dtIP_GotFocus(object sender, RoutedEventArgs e)
        {
            DigitTextBox AddressField = sender as DigitTextBox;
            AddressField.SelectAll();
        }


        #endregion   
    }
}
