/*
 * A WPF user control that loads one registered device into an editable form and turns the form
 * back into a device record. SetDeviceinfo reads the device by uid from the MainSystem singleton
 * and fills the dependency properties and combo boxes, splitting the stored address and MAC
 * strings into per-part fields. Along the way, SetModelNameCombo and SetDeviceInfoControl set
 * which fields are enabled or read-only. GetDeviceinfo rebuilds a Common.Structs.Device from the
 * current property and combo values, and it is also used to snapshot OldDevice at the end of
 * loading. Selection handlers on the model and address-type combos switch which rows are shown and
 * reload the port defaults, while focus handlers check the IP octet boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using DataMan.Structs;
using LangLib_SL;
using DataMan.Utility;

namespace SETUP_UI.HardwareSetup.Register.ViewModel
{
    public sealed partial class DeviceInfomation : UserControl
    {
        #region Public Properties
        /// <summary>
        /// Each property here is registered with no metadata, so it starts at its type's default: 0
        /// for the numeric ones and null for the strings.
        /// </summary>
        public static readonly DependencyProperty DeviceUidProperty =
            DependencyProperty.Register("DeviceUid", typeof(uint), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceNameProperty =
            DependencyProperty.Register("DeviceName", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceDescriptionProperty =
           DependencyProperty.Register("DeviceDescription", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceAddressTypeProperty =
           DependencyProperty.Register("DeviceAddressType", typeof(int), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceIPAddress1Property =
           DependencyProperty.Register("DeviceIPAddress1", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceIPAddress2Property =
           DependencyProperty.Register("DeviceIPAddress2", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceIPAddress3Property =
           DependencyProperty.Register("DeviceIPAddress3", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceIPAddress4Property =
           DependencyProperty.Register("DeviceIPAddress4", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceURIAddressProperty =
           DependencyProperty.Register("DeviceURIAddress", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceMACAddress1Property =
           DependencyProperty.Register("DeviceMACAddress1", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceMACAddress2Property =
           DependencyProperty.Register("DeviceMACAddress2", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceMACAddress3Property =
          DependencyProperty.Register("DeviceMACAddress3", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceMACAddress4Property =
          DependencyProperty.Register("DeviceMACAddress4", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceMACAddress5Property =
          DependencyProperty.Register("DeviceMACAddress5", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceMACAddress6Property =
         DependencyProperty.Register("DeviceMACAddress6", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DevicePortProperty =
          DependencyProperty.Register("DevicePort", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceHttpPortProperty =
         DependencyProperty.Register("DeviceHttpPort", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceDDNSIDProperty =
         DependencyProperty.Register("DeviceDDNSID", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceUserIDProperty =
         DependencyProperty.Register("DeviceUserID", typeof(string), typeof(DeviceInfomation), null);

        public static readonly DependencyProperty DeviceUserPasswordProperty =
          DependencyProperty.Register("DeviceUserPassword", typeof(string), typeof(DeviceInfomation), null);

        /// <summary>
        /// The two DDNS flags default to Collapsed, so both DDNS address types are treated as
        /// unsupported until SetDeviceinfo finds them in the model's vendor record.
        /// </summary>
        public static readonly DependencyProperty IsiPoLlisDdnsProperty =
          DependencyProperty.Register("IsiPoLlisDdns", typeof(Visibility), typeof(DeviceInfomation), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty IsQuavilorDdnsProperty =
         DependencyProperty.Register("IsQuavilorDdns", typeof(Visibility), typeof(DeviceInfomation), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty DisplayNameProperty =
          DependencyProperty.Register("DisplayName", typeof(string), typeof(DeviceInfomation), null);

        /// <summary>
        /// The CLR wrappers below only forward to GetValue/SetValue, so XAML bindings and code read
        /// the same stored value.
        /// </summary>
        public uint DeviceUid
        {
            get { return (uint)GetValue(DeviceUidProperty); }
            set { SetValue(DeviceUidProperty, value); }
        }

        public string DeviceName
        {
            get { return (string)GetValue(DeviceNameProperty); }
            set { SetValue(DeviceNameProperty, value); }
        }

        public string DeviceDescription
        {
            get { return (string)GetValue(DeviceDescriptionProperty); }
            set { SetValue(DeviceDescriptionProperty, value); }
        }

        public int DeviceAddressType
        {
            get { return (int)GetValue(DeviceAddressTypeProperty); }
            set { SetValue(DeviceAddressTypeProperty, value); }
        }

        public string DeviceIPAddress1
        {
            get { return (string)GetValue(DeviceIPAddress1Property); }
            set { SetValue(DeviceIPAddress1Property, value); }
        }

        public string DeviceIPAddress2
        {
            get { return (string)GetValue(DeviceIPAddress2Property); }
            set { SetValue(DeviceIPAddress2Property, value); }
        }

        public string DeviceIPAddress3
        {
            get { return (string)GetValue(DeviceIPAddress3Property); }
            set { SetValue(DeviceIPAddress3Property, value); }
        }

        public string DeviceIPAddress4
        {
            get { return (string)GetValue(DeviceIPAddress4Property); }
            set { SetValue(DeviceIPAddress4Property, value); }
        }

        public string DeviceURIAddress
        {
            get { return (string)GetValue(DeviceURIAddressProperty); }
            set { SetValue(DeviceURIAddressProperty, value); }
        }

        public string DeviceMACAddress1
        {
            get { return (string)GetValue(DeviceMACAddress1Property); }
            set { SetValue(DeviceMACAddress1Property, value); }
        }

        public string DeviceMACAddress2
        {
            get { return (string)GetValue(DeviceMACAddress2Property); }
            set { SetValue(DeviceMACAddress2Property, value); }
        }

        public string DeviceMACAddress3
        {
            get { return (string)GetValue(DeviceMACAddress3Property); }
            set { SetValue(DeviceMACAddress3Property, value); }
        }
        public string DeviceMACAddress4
        {
            get { return (string)GetValue(DeviceMACAddress4Property); }
            set { SetValue(DeviceMACAddress4Property, value); }
        }

        public string DeviceMACAddress5
        {
            get { return (string)GetValue(DeviceMACAddress5Property); }
            set { SetValue(DeviceMACAddress5Property, value); }
        }

        public string DeviceMACAddress6
        {
            get { return (string)GetValue(DeviceMACAddress6Property); }
            set { SetValue(DeviceMACAddress6Property, value); }
        }


        public string DevicePort
        {
            get { return (string)GetValue(DevicePortProperty); }
            set { SetValue(DevicePortProperty, value); }
        }

        public string DeviceHttpPort
        {
            get { return (string)GetValue(DeviceHttpPortProperty); }
            set { SetValue(DeviceHttpPortProperty, value); }
        }

        public string DeviceDDNSID
        {
            get { return (string)GetValue(DeviceDDNSIDProperty); }
            set { SetValue(DeviceDDNSIDProperty, value); }
        }

        public string DeviceUserID
        {
            get { return (string)GetValue(DeviceUserIDProperty); }
            set { SetValue(DeviceUserIDProperty, value); }
        }

        public string DeviceUserPassword
        {
            get { return (string)GetValue(DeviceUserPasswordProperty); }
            set { SetValue(DeviceUserPasswordProperty, value); }
        }

        public Visibility IsiPoLlisDdns
        {
            get { return (Visibility)GetValue(IsiPoLlisDdnsProperty); }
            set { SetValue(IsiPoLlisDdnsProperty, value); }
        }

        public Visibility IsQuavilorDdns
        {
            get { return (Visibility)GetValue(IsQuavilorDdnsProperty); }
            set { SetValue(IsQuavilorDdnsProperty, value); }
        }

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        /// <summary>
        /// Snapshot taken at the end of SetDeviceinfo by calling GetDeviceinfo, so it holds the
        /// values exactly as the form showed them right after loading.
        /// </summary>
        public SETUP_UI.Common.Structs.Device OldDevice { get; set; }
        #endregion

        #region Local Variables
        /// <summary>
        /// Both fields hold the shared singleton instances; mainSystem supplies the device, camera
        /// and vendor lookups used throughout.
        /// </summary>
        private RegisterSystem registerSystem = RegisterSystem.Instance();
        private MainSystem mainSystem = MainSystem.Instance();
        /// <summary>
        /// Model name last resolved, either from the device record in SetDeviceInfoControl or from
        /// the combo selection in cb_ModelName_SelectionChanged; it is null until one of them runs.
        /// </summary>
        public string ModelName = null;
        #endregion

        public DeviceInfomation()
        {
            // SetLanguage and the handler hookups must come after InitializeComponent, because the
            // named controls they touch exist only once the XAML has loaded.
            InitializeComponent();
            SetLanguage();

            // Hooking these after InitializeComponent means selections made while the XAML loads
            // do not reach the handlers, but selections made later in code, such as in
            // SetDeviceinfo, do.
            cb_ModelName.SelectionChanged += new SelectionChangedEventHandler(cb_ModelName_SelectionChanged);
            cb_AddressType.SelectionChanged += new SelectionChangedEventHandler(cb_AddressType_SelectionChanged);

            tbPWD.KeyDown += new KeyEventHandler(tbPWD_KeyDown);
            tbPWD.TextInput += new TextCompositionEventHandler(tbPWD_TextInput);
            // All four octet boxes share one LostFocus and one GotFocus handler, which use the
            // sender to find out which box raised the event.
            dtIP1.LostFocus += new RoutedEventHandler(dtIP_LostFocus);
            dtIP2.LostFocus += new RoutedEventHandler(dtIP_LostFocus);
            dtIP3.LostFocus += new RoutedEventHandler(dtIP_LostFocus);
            dtIP4.LostFocus += new RoutedEventHandler(dtIP_LostFocus);

            dtIP1.GotFocus += new RoutedEventHandler(dtIP_GotFocus);
            dtIP2.GotFocus += new RoutedEventHandler(dtIP_GotFocus);
            dtIP3.GotFocus += new RoutedEventHandler(dtIP_GotFocus);
            dtIP4.GotFocus+= new RoutedEventHandler(dtIP_GotFocus);
        }

        #region User Input
        private void tbPWD_TextInput(object sender, TextCompositionEventArgs e)
        {
        }

        /// <summary>
        /// When the Ctrl key is pressed in the password box, an error dialog opens, and its close
        /// callback puts focus back on the password box.
        /// </summary>
        private void tbPWD_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Ctrl)
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                                                                (object sender2, CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventArg e2) => {
                                                                    this.tbPWD.Focus();
                                                                }
                                                                , new string[] { MultilingualOperation.GetTransText("An invalid character or key\u00A0was entered.") });
            }
        }
        #endregion

        #region Set Device Infomation
        /// <summary>
        /// Fills the form for the device with this uid in a fixed order: identity, model combo,
        /// DDNS flags, address, MAC, ports and credentials, protocol, then control states and the
        /// OldDevice snapshot. If no device with this uid is found, nothing is changed.
        /// </summary>
        public void SetDeviceinfo(uint uid)
        {
            VNP_DEVICE _device = mainSystem.GetObject(uid) as VNP_DEVICE;

            // The lookup result is cast with 'as', so a uid that resolves to some other object
            // type also ends up here and returns without changes.
            if (_device == null)
                return;

            this.DeviceUid = _device.uid;
            this.DeviceName = ObjectByteArrayConverter.ByteArrayToString(_device.name);
            this.DeviceDescription = ObjectByteArrayConverter.ByteArrayToString(_device.description);
            // The vendor combo is rebuilt with only the device's own vendor name and then locked
            // by SetDeviceInfoControl, so the vendor cannot be changed here.
            this.cb_VenderName.Items.Clear();
            this.cb_VenderName.Items.Add(ObjectByteArrayConverter.ByteArrayToString(_device.vendor_name));
            this.cb_VenderName.SelectedIndex = 0;

            // Setting the model combo can raise cb_ModelName_SelectionChanged, which resets the
            // address type to index 0 and writes vendor default ports. The switch and port
            // assignments further down run after it, so the device's own values replace those
            // defaults.
            SetModelNameCombo(_device);

            DisplayName = ObjectByteArrayConverter.ByteArrayToString(_device.display_name);

            // Searches the object list for a vendor entry (type field 59) whose device_name equals
            // the device's model name; that entry's address_type text lists which DDNS services
            // the model supports.
            VNP_VENDOR _vendor = ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(mainSystem.ObjectList,
               obj => obj.type == 59 && ObjectByteArrayConverter.ByteArrayToString((obj as VNP_VENDOR).device_name) == ObjectByteArrayConverter.ByteArrayToString(_device.model_name)) as VNP_VENDOR;
            // With no matching vendor the text is empty, so both DDNS flags below end up
            // Collapsed.
            string _modelString = _vendor != null ? ObjectByteArrayConverter.ByteArrayToString(_vendor.address_type) : "";

            if (_modelString.Contains("iPOLiS DDNS"))
            {
                IsiPoLlisDdns = Visibility.Visible;
            }
            else
            {
                IsiPoLlisDdns = Visibility.Collapsed;
            }

            if (_modelString.Contains("Quavilor DDNS"))
            {
                IsQuavilorDdns = Visibility.Visible;
            }
            else
            {
                IsQuavilorDdns = Visibility.Collapsed;
            }
           
            {
                // The octets are cleared before the switch so that a DDNS or unknown address type
                // does not keep the octets of a device loaded earlier.
                DeviceIPAddress1 = "";
                DeviceIPAddress2 = "";
                DeviceIPAddress3 = "";
                DeviceIPAddress4 = "";
            }

            // Stored addr_type values are mapped to combo indexes as 1→0 (static IP), 2→1 (URI), 3
            // or 5→2 or 3 (DDNS), which is the reverse of the mapping in GetDeviceinfo.
            switch (_device.addr_type)
            {
                case 1:
                     {
                        DeviceAddressType = 0; //static ip
                        string[] _ipaddress = ObjectByteArrayConverter.ByteArrayToString(_device.address).Split('.');
                        DeviceIPAddress1 = _ipaddress[0].ToString();
                        DeviceIPAddress2 = _ipaddress[1].ToString();
                        DeviceIPAddress3 = _ipaddress[2].ToString();
                        DeviceIPAddress4 = _ipaddress[3].ToString();
                        DeviceURIAddress = "";
                    }
                    break;
                // For a URI address, the whole stored address string goes into DeviceURIAddress
                // and the octet fields are emptied.
                case 2:
                    {
                        DeviceAddressType = 1; // uri 
                        DeviceURIAddress = ObjectByteArrayConverter.ByteArrayToString(_device.address);
                        DeviceIPAddress1 = "";
                        DeviceIPAddress2 = "";
                        DeviceIPAddress3 = "";
                        DeviceIPAddress4 = "";
                    }
                    break;

                // Stored types 3 and 5 are both read by the model's DDNS support, not by the
                // stored number. When both services are listed the stored number picks the index;
                // when neither is, the address type is not changed.
                case 3:
                case 5:
                    {
                        // Trace: with both flags Visible, stored 3 gives index 2 and stored 5
                        // gives index 3. With only the iPOLiS flag Visible, both give index 3.
                        // With only the other flag Visible, both give index 2.
                        if (IsQuavilorDdns == Visibility.Visible && (_device.addr_type == 3 || IsiPoLlisDdns != Visibility.Visible))
                        {
                            DeviceAddressType = 2; // samusung ddns
                        }
                        else if (IsiPoLlisDdns == Visibility.Visible)
                        {
                            DeviceAddressType = 3; //ipolis ddns
                        }
                    }
                    break;
            }

            // Expects six colon-separated parts, one per MAC field; for example
            // "00:11:22:33:44:55" fills fields 1 to 6 in that order.
            string[] _macaddress = ObjectByteArrayConverter.ByteArrayToString(_device.mac_addr).Split(':');
            DeviceMACAddress1 = _macaddress[0].ToString();
            DeviceMACAddress2 = _macaddress[1].ToString();
            DeviceMACAddress3 = _macaddress[2].ToString();
            DeviceMACAddress4 = _macaddress[3].ToString();
            DeviceMACAddress5 = _macaddress[4].ToString();
            DeviceMACAddress6 = _macaddress[5].ToString();

            // The DDNS ID is loaded for every address type, not only the DDNS ones, so it is
            // carried through GetDeviceinfo unchanged whatever type is shown.
            DeviceDDNSID = ObjectByteArrayConverter.ByteArrayToString(_device.ddns_id);

            // The numeric ports become strings here, and GetDeviceinfo turns them back into
            // integers with Convert.ToInt32.
            DevicePort = _device.device_port.ToString();
            DeviceHttpPort = _device.http_port.ToString();
            DeviceUserID = ObjectByteArrayConverter.ByteArrayToString(_device.user_id);
            DeviceUserPassword = ObjectByteArrayConverter.ByteArrayToString(_device.password);

            // The stored protocol number picks the combo index as 0→1, 1→0, 3→2, and any other
            // value falls back to index 1, the same as 0.
            switch (_device.protocol_type)
            {
                case 0:
                    cb_ProtocolName.SelectedIndex = 1;
                    break;
                case 1:
                    cb_ProtocolName.SelectedIndex = 0;
                    break;
                case 3:
                    cb_ProtocolName.SelectedIndex = 2;
                    break;
                default:
                    cb_ProtocolName.SelectedIndex = 1;
                    break;
            }

            // Control states depend on the device status and model, so they are set only after
            // every field is filled.
            SetDeviceInfoControl(_device);
            // The snapshot must be taken last, so it reflects the loaded values rather than the
            // vendor defaults written during SetModelNameCombo.
            this.OldDevice = GetDeviceinfo();
        }

        /// <summary>
        /// Fills the model combo from the firmware system's model list with each name added once,
        /// selects the device's model, and enables the combo only when one of the device's cameras
        /// is activated.
        /// </summary>
        private void SetModelNameCombo(VNP_DEVICE device)
        {
            // _vendorData mirrors the combo items and is what CheckVendorNameData compares against
            // to skip duplicate names.
            this.cb_ModelName.Items.Clear();
            ObservableCollection<string> _vendorData = new ObservableCollection<string>();
            FrimwareupdateSystem _systemInstance = FrimwareupdateSystem.Instance();
            SETUP_UI.Common.Structs.Vendor _tempEtcVendor = null;

            // An entry named "ONVIF" that arrives before any other name is held back. Trace for
            // the list [ONVIF, A, B]: ONVIF is held; A is added; at B, ONVIF is added first and
            // then B, so the combo shows A, ONVIF, B.
            foreach (SETUP_UI.Common.Structs.Vendor _vender in _systemInstance.ModelList())
            {
                bool _check = CheckVendorNameData(_vender.device_name, _vendorData);
                if (_check == false)
                {
                    // A leading ONVIF entry is only recorded here; the continue skips adding it
                    // until at least one other name is in the list.
                    if (_vender.device_name == "ONVIF")
                    {
                        _tempEtcVendor = _vender;
                        if (_vendorData.Count < 1) continue;
                    }

                    // The held ONVIF entry is added just before the next new name once the list
                    // has at least one name, and it is then cleared so that it is added only once
                    // by this step.
                    if (_tempEtcVendor != null && _vendorData.Count >= 1)
                    {
                        _vendorData.Add(_tempEtcVendor.device_name);
                        this.cb_ModelName.Items.Add(_tempEtcVendor.device_name);
                        _tempEtcVendor = null;
                    }
   
                    _vendorData.Add(_vender.device_name);
                    this.cb_ModelName.Items.Add(_vender.device_name);
                }
            }

            // The name is selected by value. If the device's model name is not among the items,
            // the selection does not match any item.
            this.cb_ModelName.SelectedValue
                    = ObjectByteArrayConverter.ByteArrayToString(device.model_name);

            // When the camera lookup returns null, IsEnabled is left as it was before this call.
            List<VNP_BASE_UNIT> _cameraList = mainSystem.GetCameraFromDevice(device.uid);
            if (_cameraList != null)
            {
                if (ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(_cameraList, obj =>
                    {
                        return (obj as VNP_CAMERA).is_activated == 1;
                    }) != null)
                {
                    this.cb_ModelName.IsEnabled = true;
                }
                else
                {
                    this.cb_ModelName.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Returns true when Name already appears in Data and false when it does not, or when Data
        /// is null; the comparison is an exact, case-sensitive string match.
        /// </summary>
        private  bool CheckVendorNameData(String Name, ObservableCollection<string> Data)
        {
            bool _bSameData = false;

            if (Data != null)
            {
                // The query is only enumerated in the loop below; any match at all sets the flag,
                // and the loop runs over every match without stopping early.
                IEnumerable<string> _vendorDataCheck = from item in Data where Name == (string)item select item;

                foreach (string _vendor in _vendorDataCheck)
                {
                    _bSameData = true;
                }
            }

            return _bSameData;
        }

        /// <summary>
        /// Sets the enabled, read-only and visibility states of the vendor, MAC and port controls
        /// from the device's status bit 0 and its model's vendor entry.
        /// </summary>
        private void SetDeviceInfoControl(VNP_DEVICE device)
        {
            // bEdit is true when bit 0 of status is set; for example, status 3 gives 3 & 1 = 1, so
            // it is true, and status 2 gives 0, so it is false.
            bool bEdit = false;
            if ((device.status & 1) == 1) // 장치연결
            {
                bEdit = true;
            }
            else
            {
                bEdit = false;
            }

            // The vendor combo is always disabled, whatever the device status.
            cb_VenderName.IsEnabled = false;

            List<VNP_BASE_UNIT> _cameraList = mainSystem.GetCameraFromDevice(device.uid);
            if (_cameraList != null)
            {
                if (ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(_cameraList, obj =>
                    {
                        return (obj as VNP_CAMERA).is_activated == 1;
                    }) != null)
                {
                    // With an activated camera, the MAC fields are read-only while bit 0 is set
                    // and editable while it is clear, because IsReadOnly takes bEdit directly.
                    tb_mac1.IsReadOnly = bEdit;
                    tb_mac2.IsReadOnly = bEdit;
                    tb_mac3.IsReadOnly = bEdit;
                    tb_mac4.IsReadOnly = bEdit;
                    tb_mac5.IsReadOnly = bEdit;
                    tb_mac6.IsReadOnly = bEdit;
                }
                else
                {
                    // With cameras but none activated, the MAC fields are always read-only. If the
                    // camera lookup returns null, their read-only state is left unchanged.
                    tb_mac1.IsReadOnly = true;
                    tb_mac2.IsReadOnly = true;
                    tb_mac3.IsReadOnly = true;
                    tb_mac4.IsReadOnly = true;
                    tb_mac5.IsReadOnly = true;
                    tb_mac6.IsReadOnly = true;
                }
            }

            // DEVICE_IPCAM2 is used when no vendor entry matches the model name, so an unknown
            // model gets the editable device-port layout.
            XNS_SDK_SP ModelType = XNS_SDK_SP.DEVICE_IPCAM2;
            ModelName = ObjectByteArrayConverter.ByteArrayToString(device.model_name);
            foreach (VNP_VENDOR _vendor in mainSystem.VendorList)
            {
                string name = ObjectByteArrayConverter.ByteArrayToString(_vendor.device_name);
                if (name == ModelName)
                {
                    ModelType = (XNS_SDK_SP)_vendor.device_sp_id;
                    break;
                }
            }

            // The port-row layout depends on the model only while status bit 0 is set. Otherwise
            // the device port is just made editable and its row visibility is left as it was.
            if ((device.status & 1) != 0)
            {
                if (ModelType == XNS_SDK_SP.DEVICE_SSNP
                    || ModelType == XNS_SDK_SP.DEVICE_IPCAM2)
                {
                    // Quavilor Connect
                    tb_PortDDNS.Text = MultilingualOperation.GetTransText("Device Port");
                    tbDevicePort.Visibility = Visibility.Visible;
                    cb_ProtocolName.Visibility = Visibility.Collapsed;
                    tbDevicePort.IsReadOnly = false;
                }
                else if (ModelType == XNS_SDK_SP.DEVICE_ONVIF)
                {
                    // Onvif Connect	
                    tb_PortDDNS.Text = MultilingualOperation.GetTransText("Mode");
                    tbDevicePort.Visibility = Visibility.Collapsed;
                    cb_ProtocolName.Visibility = Visibility.Visible;
                }
                else
                {
                    // Plugin Connect
                    tb_PortDDNS.Text = MultilingualOperation.GetTransText("Device Port");
                    tbDevicePort.Visibility = Visibility.Visible;
                    cb_ProtocolName.Visibility = Visibility.Collapsed;
                    tbDevicePort.IsReadOnly = true;
                }
            }
            else
            {
                // Visibility and the row label are not reset here, so they keep whatever the last
                // model selection or earlier load set.
                tbDevicePort.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Builds a new Device from the current form state. It reads only the dependency properties
        /// and the model and protocol combos; it writes nothing back to the form and does not look
        /// at OldDevice.
        /// </summary>
        public SETUP_UI.Common.Structs.Device GetDeviceinfo()
        {
            SETUP_UI.Common.Structs.Device device = new SETUP_UI.Common.Structs.Device();
            // Combo index to stored addr_type: 0→1, 1→2, 2→3, 3→5. Any other index leaves
            // addr_type at the Device's initial value.
            switch (DeviceAddressType)
            {
                case 0:
                    device.addr_type = 1;
                    break;
                case 1:
                    device.addr_type = 2;
                    break;
                case 2:
                    device.addr_type = 3;
                    break;
                case 3:
                    device.addr_type = 5;
                    break;
            }

            // Only addr_type 2 takes the URI text. Every other type, including both DDNS types,
            // stores the four octets joined with dots, even when those octets are empty.
            device.address = device.addr_type == 2 ?
                URLAddressValue() : IpAddressValue();
            device.ddns_id = DeviceDDNSID;
            device.description = DeviceDescription;
            // Convert.ToInt32 returns 0 for a null string and throws FormatException for text that
            // is not a number, such as an empty port box.
            device.device_port = Convert.ToInt32(DevicePort);
            device.http_port = Convert.ToInt32(DeviceHttpPort);
            device.mac_addr = MacAddressValue();
            // The model comes from the combo's selected item and is null when nothing is selected.
            device.model_name = (string)cb_ModelName.SelectedItem;
            device.name = DeviceName;
            device.password = DeviceUserPassword;
            device.user_id = DeviceUserID;
            // vendor_name is always written as "Quavilor", whatever the vendor combo shows.
            device.vendor_name = "Quavilor";
            device.uid = DeviceUid;
            // Only the ONVIF model reads the protocol combo. All other models always store
            // protocol_type 0.
            if (device.model_name == "ONVIF")
            {
                // The selected item is cast to ContentControl and its Content text picks the
                // number: "TCP"→0, "UDP"→1, "HTTP"→3, and any other text→1.
                switch (((ContentControl)cb_ProtocolName.SelectedValue).Content.ToString())
                {
                    case "TCP":
                        device.protocol_type = 0; // Tcp_Ip
                        break;
                    case "UDP":
                        device.protocol_type = 1; // Udp_Ip
                        break;
                    case "HTTP":
                        device.protocol_type = 3; // Http
                        break;

                    default:
                        device.protocol_type = 1; // no chose
                        break;
                }
            }
            else
            {
                device.protocol_type = 0;
            }

            return device;
        }
        #endregion

        /// <summary>
        /// Sets the row labels from the translation table. Several of these labels are changed
        /// again later by the address-type and model handlers.
        /// </summary>
        public void SetLanguage()
        {
            tb_Name.Text = MultilingualOperation.GetTransText("Name");
            tb_Description.Text = MultilingualOperation.GetTransText("Description");
            tb_Vendor.Text = MultilingualOperation.GetTransText("Vendor Name");
            tb_Model.Text = MultilingualOperation.GetTransText("Model Name");
            tb_AddressType.Text = MultilingualOperation.GetTransText("Address Type");
            tb_IpUrl.Text = MultilingualOperation.GetTransText("IP Address");
            tb_MAC.Text = MultilingualOperation.GetTransText("MAC Address");
            tb_PortDDNS.Text = MultilingualOperation.GetTransText("Device Port");
            tb_HttpPort.Text = MultilingualOperation.GetTransText("HTTP Port");
            tb_ID.Text = MultilingualOperation.GetTransText("ID");
            tb_Password.Text = MultilingualOperation.GetTransText("Password");
        }

        #region
        /// <summary>
        /// Shows the rows for one address type. The switch reads DeviceAddressType; the Type
        /// argument is not used.
        /// </summary>
        private void TypeChange(int Type)
        {
            // Index order matches the address-type combo: 0 static IP, 1 URI, 2 QuavilorDDNSType,
            // 3 iPolisDDNSType. Any other index leaves the layout as it is.
            switch (DeviceAddressType)
            {
                case 0: StaticIpType(); break;
                case 1: UriType(); break;
                case 2: QuavilorDDNSType(); break;
                case 3: iPolisDDNSType(); break;

                default:
                    break;
            }
        }

        private string IpAddressValue()
        {
            string ip = string.Format("{0}.{1}.{2}.{3}",
                  DeviceIPAddress1,
                  DeviceIPAddress2,
                  DeviceIPAddress3,
                  DeviceIPAddress4);

            return ip;
        }

        private string URLAddressValue()
        {
            return DeviceURIAddress;
        }

        /// <summary>
        /// Joins the six MAC fields with colons in order; for example, "AA" to "FF" give
        /// "AA:BB:CC:DD:EE:FF".
        /// </summary>
        private string MacAddressValue()
        {
            string MAC = string.Format("{0}:{1}:{2}:{3}:{4}:{5}",
                   DeviceMACAddress1,
                    DeviceMACAddress2,
                    DeviceMACAddress3,
                    DeviceMACAddress4,
                    DeviceMACAddress5,
                    DeviceMACAddress6);

            return MAC;
        }

        /// <summary>
        /// Shows the IP octet row and the HTTP port row and hides the URL and DDNS ID rows. It does
        /// not change tbDevicePort.IsEnabled, which keeps its value from the previous layout.
        /// </summary>
        private void StaticIpType()
        {
            IpUrlGrid.Visibility = Visibility.Visible;
            IPGrid.Visibility = Visibility.Visible;
            HttpPortGrid.Visibility = Visibility.Visible;

            UrlGrid.Visibility = Visibility.Collapsed;
            DDNSIDGrid.Visibility = Visibility.Collapsed;
            tb_IpUrl.Visibility = Visibility.Visible;
            tb_HttpPort.Visibility = Visibility.Visible;
            tb_PortDDNS.Visibility = Visibility.Visible;
            tb_IpUrl.Text = MultilingualOperation.GetTransText("IP Address");
            tb_PortDDNS.Text = MultilingualOperation.GetTransText("Device Port");
            // Turns off the product-ID mode of the DDNS ID box, which iPolisDDNSType turns on.
            tbDDSNID.IsIPOLISProductID = false;
        }

        /// <summary>
        /// Shows the URL row in place of the octet row, keeps the HTTP port row visible and
        /// re-enables the device port that QuavilorDDNSType disables.
        /// </summary>
        private void UriType()
        {
            IpUrlGrid.Visibility = Visibility.Visible;
            UrlGrid.Visibility = Visibility.Visible;
            HttpPortGrid.Visibility = Visibility.Visible;

            IPGrid.Visibility = Visibility.Collapsed;
            DDNSIDGrid.Visibility = Visibility.Collapsed;

            tb_IpUrl.Visibility = Visibility.Visible;
            tb_HttpPort.Visibility = Visibility.Visible;

            tbDevicePort.IsEnabled = true;
            tb_IpUrl.Text = MultilingualOperation.GetTransText("URL");
            tb_PortDDNS.Text = MultilingualOperation.GetTransText("Device Port");
            tbDDSNID.IsIPOLISProductID = false;
        }

        /// <summary>
        /// Shows only the DDNS ID row, hides the address and HTTP port rows, and relabels the port
        /// row to read Product ID.
        /// </summary>
        private void iPolisDDNSType()
        {
            DDNSIDGrid.Visibility = Visibility.Visible;

            IpUrlGrid.Visibility = Visibility.Collapsed;
            UrlGrid.Visibility = Visibility.Collapsed;
            HttpPortGrid.Visibility = Visibility.Collapsed;

            IPGrid.Visibility = Visibility.Collapsed;

            tb_IpUrl.Visibility = Visibility.Collapsed;
            tb_HttpPort.Visibility = Visibility.Collapsed;

            tbDevicePort.IsEnabled = true;

            tb_IpUrl.Text = MultilingualOperation.GetTransText("URL");
            tb_PortDDNS.Text = MultilingualOperation.GetTransText("Product ID");
            // This is the only layout that sets IsIPOLISProductID to true; every other layout
            // method sets it back to false.
            tbDDSNID.IsIPOLISProductID = true;
        }

        /// <summary>
        /// For Quavilor DDNS both the address rows and the DDNS ID row are hidden, and the device
        /// port is disabled.
        /// </summary>
        private void QuavilorDDNSType()
        {
            DDNSIDGrid.Visibility = Visibility.Collapsed;


            IpUrlGrid.Visibility = Visibility.Collapsed;
            UrlGrid.Visibility = Visibility.Collapsed;
            HttpPortGrid.Visibility = Visibility.Collapsed;

            IPGrid.Visibility = Visibility.Collapsed;

            tb_IpUrl.Visibility = Visibility.Collapsed;
            tb_HttpPort.Visibility = Visibility.Collapsed;

            tbDevicePort.IsEnabled = false;

            tb_IpUrl.Text = MultilingualOperation.GetTransText("URL");
            tb_PortDDNS.Text = MultilingualOperation.GetTransText("Device Port");
            tbDDSNID.IsIPOLISProductID = false;
        }

        #endregion

        #region User Operation

        /// <summary>
        /// Relabels and switches the port row for the chosen model, resets the address type to
        /// index 0 and loads that model's default ports from its vendor entry. It also runs when
        /// SetModelNameCombo selects a model in code.
        /// </summary>
        private void cb_ModelName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // DEVICE_IPCAM2 is the fallback when no vendor entry matches the selected name, just
            // as in SetDeviceInfoControl.
            XNS_SDK_SP ModelType = XNS_SDK_SP.DEVICE_IPCAM2;
            ModelName = (string)cb_ModelName.SelectedItem;
            foreach (VNP_VENDOR _vendor in mainSystem.VendorList)
            {
                string name = ObjectByteArrayConverter.ByteArrayToString(_vendor.device_name);
                if (name == ModelName)
                {
                    ModelType = (XNS_SDK_SP)_vendor.device_sp_id;
                    break;
                }
            }

            // Unlike SetDeviceInfoControl, this branch ignores the device status, so choosing a
            // model always applies its port-row layout.
            if (ModelType == XNS_SDK_SP.DEVICE_SSNP
                || ModelType == XNS_SDK_SP.DEVICE_IPCAM2)
            {
                // Quavilor Connect
                tb_PortDDNS.Text = MultilingualOperation.GetTransText("Device Port");
                tbDevicePort.Visibility = Visibility.Visible;
                cb_ProtocolName.Visibility = Visibility.Collapsed;
                tbDevicePort.IsReadOnly = false;
            }
            else if (ModelType == XNS_SDK_SP.DEVICE_ONVIF)
            {
                // Onvif Connect	
                tb_PortDDNS.Text = MultilingualOperation.GetTransText("Mode");
                tbDevicePort.Visibility = Visibility.Collapsed;
                cb_ProtocolName.Visibility = Visibility.Visible;
            }
            else
            {
                // Plugin Connect
                tb_PortDDNS.Text = MultilingualOperation.GetTransText("Device Port");
                tbDevicePort.Visibility = Visibility.Visible;
                cb_ProtocolName.Visibility = Visibility.Collapsed;
                tbDevicePort.IsReadOnly = true;
            }

            // Resetting the index can raise cb_AddressType_SelectionChanged, which sets
            // DeviceAddressType to 0 and shows the static IP rows.
            cb_AddressType.SelectedIndex = 0;

            // Port 초기화 
            List<VNP_BASE_UNIT> Data = mainSystem.VendorList;
            // ModelName is null when the combo has no selection, and then the defaults are skipped
            // and the current port values are kept.
            if (Data != null && Data.Count > 0 && ModelName != null)
            {
                VNP_VENDOR _vendor = Data.FirstOrDefault<VNP_BASE_UNIT>(obj =>
                    ObjectByteArrayConverter.ByteArrayToString((obj as VNP_VENDOR).device_name).Equals(ModelName)) as VNP_VENDOR;

                if (_vendor != null)
                {
                    // The vendor ip text is a comma-separated list of labelled settings.
                    // Parentheses become spaces and DISABLE is removed; for example, "HTTP
                    // PORT(80),DEVICE PORT(4520)" splits into "HTTP PORT 80 " and "DEVICE PORT
                    // 4520 ".
                    string[] Settings = ObjectByteArrayConverter.ByteArrayToString(_vendor.ip).Replace(Convert.ToChar("("), Convert.ToChar(" ")).Replace(Convert.ToChar(")"), Convert.ToChar(" ")).Replace("DISABLE","").Split(',');
               
                    if (Settings != null)
                    {
                        // Each part is matched by its label, and the value is whatever is left
                        // after the label and all spaces are removed. A label that appears more
                        // than once is assigned each time, so the last one wins.
                        foreach (string Setting in Settings)
                        {
                            // "HTTP SPIN PORT" does not contain the substring "HTTP PORT", so it
                            // reaches the second branch; both labels write to DeviceHttpPort.
                            if (Setting.Contains("HTTP PORT"))
                            {
                                string temp = Setting.Replace("HTTP PORT", "");
                                DeviceHttpPort = temp.Replace(" ", "");

                            }
                            else if (Setting.Contains("HTTP SPIN PORT"))
                            {
                                string temp = Setting.Replace("HTTP SPIN PORT", "");
                                DeviceHttpPort = temp.Replace(" ", "");
                            }
                            else if (Setting.Contains("DEVICE PORT"))
                            {
                                string temp = Setting.Replace("DEVICE PORT", "");
                                DevicePort = temp.Replace(" ", "");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the combo index into DeviceAddressType first, because TypeChange reads that
        /// property rather than its argument.
        /// </summary>
        private void cb_AddressType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int _addrType = cb_AddressType.SelectedIndex;
            DeviceAddressType = _addrType;
            TypeChange(DeviceAddressType);
        }

        /// <summary>
        /// Checks an octet box when it loses focus. A value above 255 shows an error, and closing
        /// the dialog sets the box to 255, focuses it and selects its text.
        /// </summary>
        public void dtIP_LostFocus(object sender, RoutedEventArgs e)
        {
            DigitTextBox AddressField = sender as DigitTextBox;

            // The text is converted with ObjectByteArrayConverter.ToUInt16 before the check.
            // Values up to 255 pass silently, and no lower bound is checked here.
            if (ObjectByteArrayConverter.ToUInt16(AddressField.Text) > 255)
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                                                                (object sender2, CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventArg e2) => {
                                                                    // These steps run in the dialog's close callback, so
                                                                    // the box is corrected and refocused only after the
                                                                    // user dismisses the error.
                                                                    AddressField.Text = "255";
                                                                    AddressField.Focus();
                                                                    AddressField.SelectAll();
                                                                }
                                                                , new string[] { MultilingualOperation.GetTransText("The setting value you entered is invalid.") });
                return;
            }
        }

        /// <summary>
        /// Selects all of the octet's text on focus, so that typing replaces the old value instead
        /// of adding to it.
        /// </summary>
        public void dtIP_GotFocus(object sender, RoutedEventArgs e)
        {
            DigitTextBox AddressField = sender as DigitTextBox;
            AddressField.SelectAll();
      
        }
        #endregion
    }
}
