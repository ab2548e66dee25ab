/*
 * Dialog that shows the network settings of one scanned device and, on OK, checks them and sends
 * an IP-install request for that device. GetIpData must run first: it finds the device's vendor
 * entry in MainSystem.VendorList, stores its SP type in selectCameraSp, splits the dotted address,
 * mask and gateway into four octet properties each, and chooses between the plain HTTP-port text
 * box and the stepping control. While the user edits, change callbacks clamp each octet to 0–255,
 * and the password box strips single quotes and rejects Ctrl key combinations. On OK, SetIpData
 * runs CheckInputData, CheckHttpPort, CheckDevicePort and CheckSamePort in that order, then builds
 * a VNP_DEVICE_IPINSTALL, records the request and MAC on the shared MainSystem instance and hands
 * it to DataManObj. The constructor clears that request flag each time a dialog is created.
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
using DataMan.Agent.XnsDataMan;
using DataMan.Structs;
using LangLib_SL;
using SETUP_UI.Common.Main;
using SETUP_UI.Common;
using CommonClassLibrary.CommonWindow;
using DataMan.Utility;

namespace SETUP_UI.HardwareSetup.Register.ViewModel
{
    public partial class IPInstall : ChildWindow
    {
        #region Fields
        #endregion

        #region  DependencyProperty
        /// <summary>
        /// Each property registered here has a static change callback that casts the sender to
        /// IPInstall and forwards to a protected virtual instance method of the same name. String
        /// properties default to "" and numeric ones to 0, so an octet, MAC or password that
        /// GetIpData never filled reaches SetIpData as an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty InstallDeviceNameProperty = DependencyProperty.Register("InstallDeviceName", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallDeviceNameChanged)));
        public static readonly DependencyProperty InstallModelNameProperty = DependencyProperty.Register("InstallModelName", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallModelNameChanged)));
        public static readonly DependencyProperty InstallVenderNameProperty = DependencyProperty.Register("InstallVenderName", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallVenderNameChanged)));
        /// <summary>
        /// The UID property is declared and has a callback, but nothing in this class reads or
        /// writes it.
        /// </summary>
        public static readonly DependencyProperty InstallDeviceUidProperty = DependencyProperty.Register("InstallDeviceUid", typeof(UInt32), typeof(IPInstall),
            new PropertyMetadata((UInt32)0, new PropertyChangedCallback(OnInstallDeviceUidChanged)));
        public static readonly DependencyProperty InstallMacAddressProperty = DependencyProperty.Register("InstallMacAddress", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallMacAddressChanged)));
        /// <summary>
        /// The address, mask and gateway are each held as four separate string octets so that every
        /// text box can be clamped on its own; SetIpData joins them back with dots.
        /// </summary>
        public static readonly DependencyProperty InstallIpAddress1Property = DependencyProperty.Register("InstallIpAddress1", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallIpAddress1Changed)));
        public static readonly DependencyProperty InstallIpAddress2Property = DependencyProperty.Register("InstallIpAddress2", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallIpAddress2Changed)));
        public static readonly DependencyProperty InstallIpAddress3Property = DependencyProperty.Register("InstallIpAddress3", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallIpAddress3Changed)));
        public static readonly DependencyProperty InstallIpAddress4Property = DependencyProperty.Register("InstallIpAddress4", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallIpAddress4Changed)));
        public static readonly DependencyProperty InstallSubnetMask1Property = DependencyProperty.Register("InstallSubnetMask1", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallSubnetMask1Changed)));
        public static readonly DependencyProperty InstallSubnetMask2Property = DependencyProperty.Register("InstallSubnetMask2", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallSubnetMask2Changed)));
        public static readonly DependencyProperty InstallSubnetMask3Property = DependencyProperty.Register("InstallSubnetMask3", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallSubnetMask3Changed)));
        public static readonly DependencyProperty InstallSubnetMask4Property = DependencyProperty.Register("InstallSubnetMask4", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallSubnetMask4Changed)));
        public static readonly DependencyProperty InstallGateway1Property = DependencyProperty.Register("InstallGateway1", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallGateway1Changed)));
        public static readonly DependencyProperty InstallGateway2Property = DependencyProperty.Register("InstallGateway2", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallGateway2Changed)));
        public static readonly DependencyProperty InstallGateway3Property = DependencyProperty.Register("InstallGateway3", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallGateway3Changed)));
        public static readonly DependencyProperty InstallGateway4Property = DependencyProperty.Register("InstallGateway4", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallGateway4Changed)));
        /// <summary>
        /// InstallHttpPort is the value used for every SP type except DEVICE_IPCAM. Port values are
        /// held as int so that the range checks can see values above 65535 before SetIpData casts
        /// them to ushort.
        /// </summary>
        public static readonly DependencyProperty InstallHttpPortProperty = DependencyProperty.Register("InstallHttpPort", typeof(int), typeof(IPInstall),
            new PropertyMetadata(0, new PropertyChangedCallback(OnInstallHttpPortChanged)));
        /// <summary>
        /// InstallHttpPort2 is the HTTP port used only when selectCameraSp is DEVICE_IPCAM, which
        /// is also the only case in which GetIpData shows nud_HttpPort instead of tbHttpPort.
        /// </summary>
        public static readonly DependencyProperty InstallHttpPort2Property = DependencyProperty.Register("InstallHttpPort2", typeof(int), typeof(IPInstall),
            new PropertyMetadata(0, new PropertyChangedCallback(OnInstallHttpPort2Changed)));
        public static readonly DependencyProperty InstallDevicePortProperty = DependencyProperty.Register("InstallDevicePort", typeof(int), typeof(IPInstall),
            new PropertyMetadata(0, new PropertyChangedCallback(OnInstallDevicePortChanged)));
        /// <summary>
        /// The password entered here is sent unchanged in the install request; tbPW_PasswordChanged
        /// keeps single quotes out of the password box.
        /// </summary>
        public static readonly DependencyProperty InstallUserPasswordProperty = DependencyProperty.Register("InstallUserPassword", typeof(string), typeof(IPInstall),
            new PropertyMetadata("", new PropertyChangedCallback(OnInstallUserPasswordChanged)));
        #endregion

        #region Event

        /// <summary>
        /// Runs on every change to the password box. When a single quote is present, every quote is
        /// removed and an error window is shown; the callback passed to that window returns focus
        /// to the box once the window is closed.
        /// </summary>
        private void tbPW_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;
            if (pb.Password.Contains("'"))
            {
                // Assigning Password raises PasswordChanged again, but the new text has no quote
                // left, so that second call does nothing and there is no loop.
                pb.Password = pb.Password.Replace("'", "");
                pb.Focus();
                WindowManager.ShowErrWindow((obj1, arg) =>
                {
                    pb.Focus();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
            }
        }

        /// <summary>
        /// Handles each key press in the password box. Only the Ctrl modifier is tested here, so
        /// Shift or Alt combinations pass through to the else branch and focus simply returns to
        /// the box.
        /// </summary>
        private void tbPW_KeyDown(object sender, KeyEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;
            // Focus moves briefly to the invisible txtTrash box and then back to the password box,
            // or to the error window when Ctrl is held.
            txtTrash.Text = "";
            // txtTrash is cleared before it takes focus, so whatever it held from an earlier key
            // press is thrown away each time.
            txtTrash.Focus();

            // Any key pressed with Ctrl held (copy, paste) raises an error instead of being accepted.
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                // The error window's callback refocuses the password box when the window closes,
                // so the user can keep typing without clicking back into it.
                WindowManager.ShowErrWindow((obj1, arg) =>
                {
                    pb.Focus();
                }, MultilingualOperation.GetTransText("An invalid character or key was entered."));
            }
            else
            {
                pb.Focus();
            }
            

        }
        #endregion



        /// <summary>
        /// SP type of the selected device. It keeps the enum's default value until GetIpData sets
        /// it from the vendor entry, and all port checks and the choice of HTTP port in SetIpData
        /// branch on it.
        /// </summary>
        private XNS_SDK_SP selectCameraSp = new XNS_SDK_SP();
        /// <summary>
        /// Sets every label and button caption through the translation lookup and wires the OK,
        /// Close, password and HTTP-port stepping handlers. The field values stay empty until
        /// GetIpData is called.
        /// </summary>
        public IPInstall()
        {
            InitializeComponent();

            Title = MultilingualOperation.GetTransText("IP Install");
            this.tbMac.Text = MultilingualOperation.GetTransText("MAC Address");
            this.tbIP.Text = MultilingualOperation.GetTransText("IP Address");
            this.tbSub.Text = MultilingualOperation.GetTransText("Subnet Mask");
            this.tbGateway.Text = MultilingualOperation.GetTransText("Gateway");
            this.tbHttp.Text = MultilingualOperation.GetTransText("HTTP Port");
            this.tbPort.Text = MultilingualOperation.GetTransText("Device Port");
            this.tbPassword.Text = MultilingualOperation.GetTransText("Password");


            this.btn_Ok.Content = MultilingualOperation.GetTransText("OK");
            this.btn_Close.Content = MultilingualOperation.GetTransText("Close");

            this.btn_Ok.Click += new RoutedEventHandler(btn_Ok_Click);
            this.btn_Close.Click += new RoutedEventHandler(btn_Close_Click);
            this.tbPW.KeyDown += new KeyEventHandler(tbPW_KeyDown);
            this.tbPW.PasswordChanged += new RoutedEventHandler(tbPW_PasswordChanged);
            // ValueChanging is used rather than a changed event so the handler can see both the
            // old and the proposed value and redirect the step before it is accepted.
            this.nud_HttpPort.ValueChanging += new RoutedPropertyChangingEventHandler<double>(nud_HttpPort_ValueChanging);

            // A step size of 6 is what nud_HttpPort_ValueChanging relies on: stepping down once
            // from 10000 gives 9994, which is the value that handler tests to jump back to 80.
            nud_HttpPort.Increment = 6;

            MainSystem pm = MainSystem.Instance();
            // The shared MainSystem flag is reset on every new dialog; SetIpData sets it back to
            // true together with the MAC only when a request is really sent.
            pm._isIpInstallRequest = false;
        }

        /// <summary>
        /// Keeps the device port in step with the HTTP port on the stepping control, but only for
        /// vendors whose device_sp_id is 5; for any other vendor the step goes through untouched.
        /// </summary>
        private void nud_HttpPort_ValueChanging(object sender, RoutedPropertyChangingEventArgs<double> e)
        {
            MainSystem pm = MainSystem.Instance();
            List<VNP_BASE_UNIT> VendorListTemp = pm.VendorList;
            // With no vendors loaded there is nothing to look up, so the step is accepted with no
            // side effects.
            if (VendorListTemp.Count == 0)
            {
                return;
            }
            // Finds the vendor whose device_name, converted with ByteArrayToString, equals
            // InstallModelName. First throws InvalidOperationException when no entry matches, so
            // the model name set by GetIpData must appear in VendorList.
            VNP_VENDOR selectedItem = VendorListTemp.Where(obj => (obj as VNP_VENDOR).device_name.ByteArrayToString().Equals(this.InstallModelName)).First() as VNP_VENDOR;
            if (selectedItem.device_sp_id == 5)
            {
                // Leaving 80 in either direction jumps straight to 10000 with device port 10001,
                // so values between 80 and 10000 are never reached by stepping.
                if (e.OldValue == 80)
                {
                    this.nud_HttpPort.Value = 10000;
                    this.InstallDevicePort = 10001;
                }
                else if(e.OldValue == 10000 && e.NewValue == 9994)
                {
                    // Stepping down from 10000 by one increment of 6 gives 9994; that case returns
                    // the control to 80 and sets the device port to 60001, undoing the jump made
                    // when leaving 80.
                    this.nud_HttpPort.Value = 80;
                    this.InstallDevicePort = 60001;
                }
                else
                {
                    // Any other step keeps the device port one above the new HTTP port, for
                    // example 10000 stepped up to 10006 gives device port 10007.
                    this.InstallDevicePort = (int)e.NewValue + 1;
                }
            }
        }

        #region 이벤트 등록과 해제
        /// <summary>
        /// CLR wrappers over the dependency properties. They call only GetValue and SetValue, so
        /// any clamping or reaction to a change happens in the static callbacks, not here.
        /// </summary>
        public string InstallDeviceName
        {
            get { return (string)GetValue(InstallDeviceNameProperty); }
            set { SetValue(InstallDeviceNameProperty, value); }
        }
        public string InstallModelName
        {
            get { return (string)GetValue(InstallModelNameProperty); }
            set { SetValue(InstallModelNameProperty, value); }
        }
        public string InstallVenderName
        {
            get { return (string)GetValue(InstallVenderNameProperty); }
            set { SetValue(InstallVenderNameProperty, value); }
        }
        public UInt32 InstallDeviceUid
        {
            get { return (UInt32)GetValue(InstallDeviceUidProperty); }
            set { SetValue(InstallDeviceUidProperty, value); }
        }
        public string InstallMacAddress
        {
            get { return (string)GetValue(InstallMacAddressProperty); }
            set { SetValue(InstallMacAddressProperty, value); }
        }
        public string InstallIpAddress1
        {
            get { return (string)GetValue(InstallIpAddress1Property); }
            set { SetValue(InstallIpAddress1Property, value); }
        }
        public string InstallIpAddress2
        {
            get { return (string)GetValue(InstallIpAddress2Property); }
            set { SetValue(InstallIpAddress2Property, value); }
        }
        public string InstallIpAddress3
        {
            get { return (string)GetValue(InstallIpAddress3Property); }
            set { SetValue(InstallIpAddress3Property, value); }
        }
        public string InstallIpAddress4
        {
            get { return (string)GetValue(InstallIpAddress4Property); }
            set { SetValue(InstallIpAddress4Property, value); }
        }
        public string InstallSubnetMask1
        {
            get { return (string)GetValue(InstallSubnetMask1Property); }
            set { SetValue(InstallSubnetMask1Property, value); }
        }
        public string InstallSubnetMask2
        {
            get { return (string)GetValue(InstallSubnetMask2Property); }
            set { SetValue(InstallSubnetMask2Property, value); }
        }
        public string InstallSubnetMask3
        {
            get { return (string)GetValue(InstallSubnetMask3Property); }
            set { SetValue(InstallSubnetMask3Property, value); }
        }
        public string InstallSubnetMask4
        {
            get { return (string)GetValue(InstallSubnetMask4Property); }
            set { SetValue(InstallSubnetMask4Property, value); }
        }
        public string InstallGateway1
        {
            get { return (string)GetValue(InstallGateway1Property); }
            set { SetValue(InstallGateway1Property, value); }
        }
        public string InstallGateway2
        {
            get { return (string)GetValue(InstallGateway2Property); }
            set { SetValue(InstallGateway2Property, value); }
        }
        public string InstallGateway3
        {
            get { return (string)GetValue(InstallGateway3Property); }
            set { SetValue(InstallGateway3Property, value); }
        }
        public string InstallGateway4
        {
            get { return (string)GetValue(InstallGateway4Property); }
            set { SetValue(InstallGateway4Property, value); }
        }
        /// <summary>
        /// Read by CheckHttpPort, CheckSamePort and SetIpData for every SP type except
        /// DEVICE_IPCAM.
        /// </summary>
        public int InstallHttpPort
        {
            get { return (int)GetValue(InstallHttpPortProperty); }
            set { SetValue(InstallHttpPortProperty, value); }
        }
        public int InstallHttpPort2
        {
            get { return (int)GetValue(InstallHttpPort2Property); }
            set { SetValue(InstallHttpPort2Property, value); }
        }
        /// <summary>
        /// Filled from the scanned device in GetIpData and also rewritten by
        /// nud_HttpPort_ValueChanging for vendors with device_sp_id 5.
        /// </summary>
        public int InstallDevicePort
        {
            get { return (int)GetValue(InstallDevicePortProperty); }
            set { SetValue(InstallDevicePortProperty, value); }
        }
        public string InstallUserPassword
        {
            get { return (string)GetValue(InstallUserPasswordProperty); }
            set { SetValue(InstallUserPasswordProperty, value); }
        }
        #endregion

        /// <summary>
        /// Validates the dialog's values and, when every check passes, sends the IP-install
        /// request; returns false after showing the first error found, so the user sees one message
        /// per OK press. btn_Ok_Click closes the dialog only on true.
        /// </summary>
        private bool SetIpData()
        {
            string ipAddr = string.Format("{0}.{1}.{2}.{3}", this.InstallIpAddress1, this.InstallIpAddress2
                                                           , this.InstallIpAddress3, this.InstallIpAddress4);
            string subnetMask = string.Format("{0}.{1}.{2}.{3}", this.InstallSubnetMask1, this.InstallSubnetMask2
                                                               , this.InstallSubnetMask3, this.InstallSubnetMask4);
            string gateWay = string.Format("{0}.{1}.{2}.{3}", this.InstallGateway1, this.InstallGateway2
                                                            , this.InstallGateway3, this.InstallGateway4);
            string macAddr = this.InstallMacAddress;
            string password = this.InstallUserPassword;

            // CheckInputData runs first in this condition, so its octet checks happen before the
            // length tests are evaluated. The HTTP and device port text boxes are tested by their
            // text, not by the int properties.
            if (!this.CheckInputData() ||
                ipAddr.Length == 0     ||
                subnetMask.Length == 0 ||
                gateWay.Length == 0    ||
                macAddr.Length == 0    ||
                tbHttpPort.Text.Length == 0 ||
                tbDevicePort.Text.Length == 0)
            {
                WindowManager.ShowWindow(ButtonType.CHECK, WindowType.ERROR, "An empty field exists.");
                return false;
            }

            // Http Port 체크
            if (!this.CheckHttpPort())
            {
                // The HTTP-port error text depends on the SP type: DEVICE_IPCAM2 gets a message
                // that lists its stricter range, and every other type gets a general message.
                if (selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM2)
                {
                    WindowManager.ShowWindow(ButtonType.CHECK, WindowType.ERROR, "The HTTP port range is between 1024 and 65535, or port 80 is also available.(however, port 3702 is not available)");
                    return false;
                }
                else
                {
                    WindowManager.ShowWindow(ButtonType.CHECK, WindowType.ERROR, "Invalid setting value");
                    return false;
                }
            }

            // Device Port 체크
            if (!this.CheckDevicePort())
            {
                WindowManager.ShowWindow(ButtonType.CHECK, WindowType.ERROR, "The port number is out of range.");
                return false;
            }

            // Port 중복 체크
            if (!this.CheckSamePort())
            {
                WindowManager.ShowWindow(ButtonType.CHECK, WindowType.ERROR, "Can not use the same port.");
                return false;
            }

            // Builds the request from the validated values. The vendor name is a constant literal
            // and does not come from InstallVenderName.
            VNP_DEVICE_IPINSTALL IpInstall = new VNP_DEVICE_IPINSTALL();
            IpInstall.vendor_name.SetString("Quavilor");
            IpInstall.model_name.SetString(this.InstallModelName);
            IpInstall.mac_addr.SetString(macAddr);
            IpInstall.ip_addr.SetString(ipAddr);
            IpInstall.subnet_addr.SetString(subnetMask);
            IpInstall.gateway_addr.SetString(gateWay);
            IpInstall.password.SetString(password);
            // DEVICE_IPCAM takes its HTTP port from InstallHttpPort2, the value behind the
            // stepping control, and every other type takes it from InstallHttpPort. The cast to
            // ushort is in range because CheckHttpPort already limited the value to 65535.
            if (this.selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM)
            {
                IpInstall.http_port = (ushort)this.InstallHttpPort2;
            }
            else
            {
                IpInstall.http_port = (ushort)this.InstallHttpPort;
            }
            
            // The cast is in range because CheckDevicePort already limited the device port to
            // 1–65535.
            IpInstall.port = (ushort)this.InstallDevicePort;

            MainSystem pm = MainSystem.Instance();

            // The flag and MAC are stored on the shared MainSystem before the request is sent, so
            // whatever handles the reply can find them already set.
            pm._isIpInstallRequest = true;
            pm._ipRequestMacAddress = macAddr;
            pm.DataManObj.RequestDeviceIpInstall(2, IpInstall);
            

            // True means only that the request was handed to DataManObj; the result of the install
            // itself is not waited for here.
            return true;
        }

        // IP 와 Gateway의 입력값 유효성을 체크(자세한것은 URL 참조:http://ko.wikipedia.org/wiki/IP_%EC%A3%BC%EC%86%8C)
        private bool CheckInputData()
        {
            // Each of the twelve octets must convert to an integer between 0 and 255.
            // Convert.ToInt32 turns a null string into 0, so a null octet passes this test.
            if (Convert.ToInt32(InstallIpAddress1) < 0   || Convert.ToInt32(InstallIpAddress1) > 255 ||
                Convert.ToInt32(InstallIpAddress2) < 0   || Convert.ToInt32(InstallIpAddress2) > 255 ||
                Convert.ToInt32(InstallIpAddress3) < 0   || Convert.ToInt32(InstallIpAddress3) > 255 ||
                Convert.ToInt32(InstallIpAddress4) < 0   || Convert.ToInt32(InstallIpAddress4) > 255 ||
                Convert.ToInt32(InstallGateway1  ) < 0   || Convert.ToInt32(InstallGateway1  ) > 255 ||
                Convert.ToInt32(InstallGateway2  ) < 0   || Convert.ToInt32(InstallGateway2  ) > 255 ||
                Convert.ToInt32(InstallGateway3  ) < 0   || Convert.ToInt32(InstallGateway3  ) > 255 ||
                Convert.ToInt32(InstallGateway4  ) < 0   || Convert.ToInt32(InstallGateway4  ) > 255 ||
                Convert.ToInt32(InstallSubnetMask1) < 0   || Convert.ToInt32(InstallSubnetMask1) > 255 ||
                Convert.ToInt32(InstallSubnetMask2) < 0   || Convert.ToInt32(InstallSubnetMask2) > 255 ||
                Convert.ToInt32(InstallSubnetMask3) < 0   || Convert.ToInt32(InstallSubnetMask3) > 255 ||
                Convert.ToInt32(InstallSubnetMask4) < 0   || Convert.ToInt32(InstallSubnetMask4) > 255)
            {
                return false;
            }

            //IP 주소가 Gateway 주소 또는 Subnet Mask 주소와 같은지 체크
            if ((InstallIpAddress1 == InstallGateway1) &&
                (InstallIpAddress2 == InstallGateway2) &&
                (InstallIpAddress3 == InstallGateway3) &&
                (InstallIpAddress4 == InstallGateway4))
            {
                return false;
            }
            if ((InstallIpAddress1 == InstallSubnetMask1) &&
                (InstallIpAddress2 == InstallSubnetMask2) &&
                (InstallIpAddress3 == InstallSubnetMask3) &&
                (InstallIpAddress4 == InstallSubnetMask4))
            {
                return false;
            }

            //IP 주소와 Gateway 주소가 종류 A 범위 이외(1~223)에 설정되었는지 체크
            if (Convert.ToInt32(InstallIpAddress1) < 1 || 
                Convert.ToInt32(InstallIpAddress1)  > 223 ||
                Convert.ToInt32(InstallGateway1) < 1 ||
                Convert.ToInt32(InstallGateway1) > 223)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks the HTTP port for the selected SP type. DEVICE_IPCAM checks InstallHttpPort2 and
        /// all other types check InstallHttpPort, matching the value that SetIpData later sends.
        /// </summary>
        private bool CheckHttpPort()
        {
            // For DEVICE_IPCAM2 the rules are: 80 is allowed, any other port must be from 1024 to
            // 65535, and 3702 is never allowed. So 8080 passes, 443 fails because it is below
            // 1024, and 3702 fails even though it is inside the range.
            if (selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM2)
            {
                if (InstallHttpPort != 80)
                {
                    //Port가 1024~65535, 80, 3702 범위에 있는지 체크
                    if (InstallHttpPort < 1024 || InstallHttpPort > 65535)
                    {
                        return false;
                    }
                }
                // This test runs whether or not the port is 80, so it catches 3702 after the range
                // check has let it through.
                if (InstallHttpPort == 3702)
                {
                    return false;
                }
            }
            else if(selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM)
            {             
                // DEVICE_IPCAM accepts any port from 1 to 65535 on the stepping control's value;
                // 0, the registered default, fails.
                if (InstallHttpPort2 < 1 || InstallHttpPort2 > 65535)
                {
                    return false;
                }
            }
            else
            {
                // Every other SP type also accepts 1 to 65535, but reads InstallHttpPort instead.
                if (InstallHttpPort < 1 || InstallHttpPort > 65535)
                {
                    return false;
                }
            }          
            return true;
        }
        /// <summary>
        /// Checks the device port. DEVICE_IPCAM2 needs 1024–65535 and rejects 3702, the same rule
        /// as its HTTP port but without the exception for 80; every other type accepts 1–65535.
        /// </summary>
        private bool CheckDevicePort()
        {
            if (selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM2)
            {
                //Port 1024부터 65535, 3702 범위에 있는지 체크
                if (InstallDevicePort < 1024 || InstallDevicePort > 65535)
                {
                    return false;
                }
                if (InstallDevicePort == 3702)
                {
                    return false;
                }
            }
            else
            {
                // For types other than DEVICE_IPCAM2 port 0 fails, so a device port that GetIpData
                // never set is rejected here.
                if (InstallDevicePort < 1 || InstallDevicePort > 65535)
                {
                    return false;
                }
            }            
            return true;
        }
        /// <summary>
        /// Only DEVICE_IPCAM2 forbids the HTTP and device ports from being equal, for example 8000
        /// for both. Other types pass even with equal ports, and for DEVICE_IPCAM InstallHttpPort
        /// is not the value that gets sent anyway.
        /// </summary>
        private bool CheckSamePort()
        {
            if (selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM2)
            {
                //http 와 device port 포트가 같은지 체크
                if (InstallHttpPort == InstallDevicePort)
                {
                    return false;
                }
            }            
            return true;
        }


        /// <summary>
        /// Fills the dialog from one auto-scan result and must be called before the user presses
        /// OK, because it sets selectCameraSp, which every port check and SetIpData depend on. It
        /// returns without changing anything when VendorList is empty.
        /// </summary>
        public void GetIpData(DeviceAutoScanEvent SelectData)
        {
            MainSystem pm = MainSystem.Instance();
            List<VNP_BASE_UNIT> VendorListTemp = pm.VendorList;
            if (VendorListTemp.Count == 0)
            {
                return;
            }
            // The vendor is matched on SelectData.Model_type, and First throws when nothing
            // matches, so the scanned model must be present in VendorList. SelectData is
            // dereferenced here, before the null test further down.
            VNP_VENDOR selectedItem = VendorListTemp.Where(obj => (obj as VNP_VENDOR).device_name.ByteArrayToString().Equals(SelectData.Model_type)).First() as VNP_VENDOR;

            // device_sp_id is cast straight to the enum; the value is not checked against the
            // enum's defined members.
            selectCameraSp = (XNS_SDK_SP)selectedItem.device_sp_id;

            DeviceAutoScanEvent SelectCamera = SelectData;
            
            // Names are copied before the null test, so SelectData must already be non-null for
            // this point to be reached.
            this.InstallDeviceName = SelectData.Device_name;
            this.InstallModelName = SelectData.Model_type;
            this.InstallVenderName = SelectData.Vendor_name;
            if (SelectCamera != null)
            {
                this.InstallMacAddress = SelectData.Mac_addr;

                // Each dotted string must split into at least four parts, or the indexing below
                // throws IndexOutOfRangeException. Every octet assignment goes through its change
                // callback, which clamps values outside 0–255.
                string[] IpAddressArray = SelectData.Ip_addr.Split('.');

                this.InstallIpAddress1 = IpAddressArray[0];
                this.InstallIpAddress2 = IpAddressArray[1];
                this.InstallIpAddress3 = IpAddressArray[2];
                this.InstallIpAddress4 = IpAddressArray[3];

                string[] SubnetMaskAddressArray = SelectData.Subnet_addr.Split('.');
                this.InstallSubnetMask1 = SubnetMaskAddressArray[0];
                this.InstallSubnetMask2 = SubnetMaskAddressArray[1];
                this.InstallSubnetMask3 = SubnetMaskAddressArray[2];
                this.InstallSubnetMask4 = SubnetMaskAddressArray[3];

                string[] GatewayAddressArray = SelectData.Gateway_addr.Split('.');
                this.InstallGateway1 = GatewayAddressArray[0];
                this.InstallGateway2 = GatewayAddressArray[1];
                this.InstallGateway3 = GatewayAddressArray[2];
                this.InstallGateway4 = GatewayAddressArray[3];

                
                // DEVICE_IPCAM shows the stepping control, fills InstallHttpPort2 and makes the
                // device-port box read-only, so its device port is driven through
                // nud_HttpPort_ValueChanging. Every other type gets the plain text box, fills
                // InstallHttpPort and leaves the device port editable.
                if (this.selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM)
                {
                    this.tbHttpPort.Visibility = Visibility.Collapsed;
                    this.nud_HttpPort.Visibility = Visibility.Visible;
                    this.tbDevicePort.IsReadOnly = true;
                    this.InstallHttpPort2 = SelectData.Http_port;
                }
                else
                {
                    this.tbHttpPort.Visibility = Visibility.Visible;
                    this.nud_HttpPort.Visibility = Visibility.Collapsed;
                    this.tbDevicePort.IsReadOnly = false;
                    this.InstallHttpPort = SelectData.Http_port;
                }

                // The device port is set last, after the visibility and read-only choices above,
                // and is taken from the scan result for every SP type.
                this.InstallDevicePort = SelectData.Port;
            }
        }

        #region 이벤트 Callback

        /// <summary>
        /// Empty virtual hooks such as this one are the instance side of the static callbacks
        /// below. This class adds nothing for these properties, so a subclass can override them
        /// without affecting the octet clamping.
        /// </summary>
        protected virtual void OnInstallDeviceUidChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnInstallMacAddressChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Clamps the first address octet to 0–255 after each change. For "300" the clamped value
        /// 255 differs from 300, so the property is set to "255"; that set raises this callback
        /// again, and 255 then equals itself, so the recursion stops after one extra call. "-5"
        /// becomes "0" in the same way.
        /// </summary>
        protected virtual void OnInstallIpAddress1Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Convert.ToInt32 on text such as "abc" throws FormatException, and on a value
                // larger than int throws OverflowException; either one lands in the catch below.
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                // Writing back only when the value changed prevents endless re-entry; an in-range
                // value such as "42" is left exactly as typed.
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallIpAddress1 = intValue.ToString();
                }
            }
            catch
            {
                // Non-numeric input is undone by restoring the previous value, which raises this
                // callback once more with that earlier value.
                this.InstallIpAddress1 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Same clamp-and-restore rules as the first octet, applied to the second address octet.
        /// </summary>
        protected virtual void OnInstallIpAddress2Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallIpAddress2 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallIpAddress2 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Same clamp-and-restore rules, applied to the third address octet.
        /// </summary>
        protected virtual void OnInstallIpAddress3Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallIpAddress3 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallIpAddress3 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Same clamp-and-restore rules, applied to the fourth address octet.
        /// </summary>
        protected virtual void OnInstallIpAddress4Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallIpAddress4 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallIpAddress4 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Mask octets are clamped to 0–255 the same way as address octets; nothing here checks
        /// that the four octets together form a contiguous mask.
        /// </summary>
        protected virtual void OnInstallSubnetMask1Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallSubnetMask1 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallSubnetMask1 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Same clamp-and-restore rules, applied to the second mask octet.
        /// </summary>
        protected virtual void OnInstallSubnetMask2Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallSubnetMask2 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallSubnetMask2 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Same clamp-and-restore rules, applied to the third mask octet.
        /// </summary>
        protected virtual void OnInstallSubnetMask3Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallSubnetMask3 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallSubnetMask3 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Same clamp-and-restore rules, applied to the fourth mask octet.
        /// </summary>
        protected virtual void OnInstallSubnetMask4Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallSubnetMask4 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallSubnetMask4 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Gateway octets follow the same clamping rules; the stricter 1–223 rule for the first
        /// gateway octet is enforced only later, in CheckInputData.
        /// </summary>
        protected virtual void OnInstallGateway1Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallGateway1 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallGateway1 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Same clamp-and-restore rules, applied to the second gateway octet.
        /// </summary>
        protected virtual void OnInstallGateway2Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallGateway2 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallGateway2 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Same clamp-and-restore rules, applied to the third gateway octet.
        /// </summary>
        protected virtual void OnInstallGateway3Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue > 255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallGateway3 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallGateway3 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Same clamp-and-restore rules, applied to the fourth gateway octet.
        /// </summary>
        protected virtual void OnInstallGateway4Changed(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                int intValue = Convert.ToInt32(e.NewValue);
                intValue = (intValue < 0 ? 0 : intValue>255 ? 255 : intValue);
                if (intValue != Convert.ToInt32(e.NewValue))
                {
                    this.InstallGateway4 = intValue.ToString();
                }
            }
            catch
            {
                this.InstallGateway4 = e.OldValue as string;
            }
        }
        /// <summary>
        /// Port values are not clamped on change; their ranges are checked only when OK is pressed,
        /// by CheckHttpPort and CheckDevicePort.
        /// </summary>
        protected virtual void OnInstallHttpPortChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnInstallHttpPort2Changed(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnInstallDevicePortChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnInstallUserPasswordChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnInstallDeviceNameChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnInstallModelNameChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        protected virtual void OnInstallVenderNameChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Static entry points given to PropertyMetadata at registration. Each one casts the
        /// DependencyObject to IPInstall, so these properties work only on instances of this class
        /// or of a subclass.
        /// </summary>
        private static void OnInstallDeviceNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallDeviceNameChanged(e);
        }
        private static void OnInstallModelNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallModelNameChanged(e);
        }
        private static void OnInstallVenderNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallVenderNameChanged(e);
        }
        private static void OnInstallDeviceUidChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallDeviceUidChanged(e);
        }
        private static void OnInstallMacAddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallMacAddressChanged(e);
        }
        private static void OnInstallIpAddress1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallIpAddress1Changed(e);
        }
        private static void OnInstallIpAddress2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallIpAddress2Changed(e);
        }
        private static void OnInstallIpAddress3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallIpAddress3Changed(e);
        }
        private static void OnInstallIpAddress4Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallIpAddress4Changed(e);
        }
        private static void OnInstallSubnetMask1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallSubnetMask1Changed(e);
        }
        private static void OnInstallSubnetMask2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallSubnetMask2Changed(e);
        }
        private static void OnInstallSubnetMask3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallSubnetMask3Changed(e);
        }
        private static void OnInstallSubnetMask4Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallSubnetMask4Changed(e);
        }
        private static void OnInstallGateway1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallGateway1Changed(e);
        }
        private static void OnInstallGateway2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallGateway2Changed(e);
        }
        private static void OnInstallGateway3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallGateway3Changed(e);
        }
        private static void OnInstallGateway4Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallGateway4Changed(e);
        }
        private static void OnInstallHttpPortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallHttpPortChanged(e);
        }
        private static void OnInstallHttpPort2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallHttpPort2Changed(e);
        }
        private static void OnInstallDevicePortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallDevicePortChanged(e);
        }
        private static void OnInstallUserPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IPInstall)d).OnInstallUserPasswordChanged(e);
        }

        /// <summary>
        /// The dialog closes with a true result only when SetIpData sent the request; on any failed
        /// check it stays open with the error shown, so the user can correct the value.
        /// </summary>
        void btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            if (this.SetIpData())
            {
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Closing sets a false result and sends nothing, so the shared request flag stays at the
        /// false value the constructor gave it.
        /// </summary>
        void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #endregion
    }
}
