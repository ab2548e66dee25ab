/*
 * Shows the devices found by an automatic network scan in one of two grids, one for Quavilor
 * devices and one for the other protocol, and registers the selected device with the entered ID
 * and password through RegisterSystem. A scan is requested through
 * mainSystem.DataManObj.RequestDeviceAutoScan on load, on Refresh and the first time the second
 * protocol is chosen. A one-shot timer keeps Refresh disabled for five seconds after construction
 * and after each refresh. The row-number list boxes are captured as they load, and Refresh relies
 * on them. AutoScanCollection is a lazily built singleton that keeps scanned devices unique by IP
 * address, dims those whose MAC is already registered, and reports changes through its two events.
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
using SETUP_UI.Common.Structs;
using System.Threading;
using System.ServiceModel;
using System.ServiceModel.DomainServices.Client;
using DataMan_SL.DataService;
using System.Xml.Linq;
using System.Runtime.Serialization.Json;
using System.Windows.Controls.Primitives;
using LangLib_SL;
using CommonClassLibrary.CommonWindow;
using System.Windows.Input;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;

namespace SETUP_UI.HardwareSetup.Register.ViewModel
{
    public partial class RegisterDeviceAuto : ChildWindow
    {
        /// <summary>
        /// Registered with null metadata, so none of these properties has a default value or a
        /// change callback.
        /// </summary>
        public static readonly DependencyProperty DeviceCollectionProperty =
                               DependencyProperty.Register("DeviceCollection", typeof(ObservableCollection<DeviceAutoScanEvent>), typeof(RegisterDeviceAuto),
                               null);
        public static readonly DependencyProperty UserIDProperty =DependencyProperty.Register("UserID", typeof(string), typeof(RegisterDeviceAuto),null);


        public static readonly DependencyProperty UserPasswordProperty =
                               DependencyProperty.Register("UserPassword", typeof(string), typeof(RegisterDeviceAuto),
                               null);
        public static readonly DependencyProperty IsWindowOpenedProperty =DependencyProperty.Register("IsWindowOpened", typeof(bool), typeof(RegisterDeviceAuto),null);

        public static readonly DependencyProperty IsWindowCloseProperty =
                               DependencyProperty.Register("IsWindowClose", typeof(bool), typeof(RegisterDeviceAuto),
                               null);

        /// <summary>
        /// These singletons are shared with the rest of the program; each field keeps the instance
        /// returned at construction.
        /// </summary>
        private RegisterSystem registerSystem = RegisterSystem.Instance();

        private AutoScanCollection autoScanCollection = AutoScanCollection.Instance();

        private MainSystem mainSystem = MainSystem.Instance();

        /// <summary>
        /// A System.Threading.Timer whose callback runs on a thread-pool thread. It is stopped and
        /// disposed on Unloaded and on Close.
        /// </summary>
        Timer timer;
        /// <summary>
        /// Assigned by RowsListBox_Loaded: the first row-number list box to load becomes
        /// IndexListBox, and later ones become IndexListBox_onvif.
        /// </summary>
        public ListBox IndexListBox;
        public ListBox IndexListBox_onvif;

        #region props

        public string UserID
        {
            get
            {
                return (string)GetValue(UserIDProperty);
            }
            set
            {
                SetValue(UserIDProperty, value);
            }
        }

        public string UserPassword
        {
            get
            {
                return (string)GetValue(UserPasswordProperty);
            }
            set
            {
                SetValue(UserPasswordProperty, value);
            }
        }

        /// <summary>
        /// Set to false when the window is closed with the Close button.
        /// </summary>
        public bool IsWindowOpened
        {
            get
            {
                return (bool)GetValue(IsWindowOpenedProperty);
            }
            set
            {
                SetValue(IsWindowOpenedProperty, value);
            }
        }
        public bool IsWindowClose
        {
            get
            {
                return (bool)GetValue(IsWindowCloseProperty);
            }
            set
            {
                SetValue(IsWindowCloseProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Localizes all visible text, starts the five-second Refresh lockout, wires the button,
        /// key, load and selection handlers, and enables the protocol combo only for systems with
        /// more than 16 channels.
        /// </summary>
        public RegisterDeviceAuto()
        {
            InitializeComponent();

            this.Title = string.Format("{0}({1})", MultilingualOperation.GetTransText("Register Device"),
                                        MultilingualOperation.GetTransText("Auto"));

            // Headers are set by column position, so the column order in the markup must match
            // these indexes.
            this.RegisterDataGrid.Columns[0].Header = MultilingualOperation.GetTransText("No.");
            this.RegisterDataGrid.Columns[1].Header = MultilingualOperation.GetTransText("Model Name");
            this.RegisterDataGrid.Columns[2].Header = MultilingualOperation.GetTransText("Device Name");
            this.RegisterDataGrid.Columns[3].Header = MultilingualOperation.GetTransText("IP Address");
            this.RegisterDataGrid.Columns[4].Header = MultilingualOperation.GetTransText("MAC Address");
            this.RegisterDataGrid.Columns[5].Header = MultilingualOperation.GetTransText("Device Port");
            this.RegisterDataGrid.Columns[6].Header = MultilingualOperation.GetTransText("HTTP Port");

            this.RegisterDataGrid_Onvif.Columns[0].Header = MultilingualOperation.GetTransText("No.");
            this.RegisterDataGrid_Onvif.Columns[1].Header = MultilingualOperation.GetTransText("Device Type");
            this.RegisterDataGrid_Onvif.Columns[2].Header = MultilingualOperation.GetTransText("Model Name");
            this.RegisterDataGrid_Onvif.Columns[3].Header = MultilingualOperation.GetTransText("IP Address");
            this.RegisterDataGrid_Onvif.Columns[4].Header = MultilingualOperation.GetTransText("UUID");
            this.RegisterDataGrid_Onvif.Columns[5].Header = MultilingualOperation.GetTransText("HTTP Port");

            this.btn_Ipinstall.Content = MultilingualOperation.GetTransText("IP Install");
            this.btn_Close.Content = MultilingualOperation.GetTransText("Close");
            this.btn_Refresh.Content = MultilingualOperation.GetTransText("Refresh");
            this.btn_Register.Content = MultilingualOperation.GetTransText("Register");
            this.tbIpInstall.Text = MultilingualOperation.GetTransText("IP Install");
            this.tbRegisterDevice.Text = MultilingualOperation.GetTransText("Register Device");
            this.tbUserID.Text = MultilingualOperation.GetTransText("ID");
            this.tbPassword.Text = MultilingualOperation.GetTransText("Password");

            this.btn_Refresh.IsEnabled = false;
            if (timer == null)
            {
                // The callback first stops the timer so it cannot fire again. It then enables
                // Refresh through the Dispatcher because it runs off the UI thread.
                timer = new Timer((sender) =>
                {
                    timer.Change(-1, -1);
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        this.btn_Refresh.IsEnabled = true;
                    }
                        );
                });
                // A due time of 5000 ms and a period of -1 make the timer fire once, five seconds
                // from now.
                timer.Change(5000, -1);
            }
            // IP Install stays disabled until a row is selected in the Quavilor grid.
            this.btn_Ipinstall.IsEnabled = false;
            this.btn_Ipinstall.Click += new RoutedEventHandler(btn_Ipinstall_Click);
            this.btn_Refresh.Click += new RoutedEventHandler(btn_Refresh_Click);
            this.btn_Register.Click += new RoutedEventHandler(btn_Register_Click);            
            this.btn_Close.Click += new RoutedEventHandler(btn_Close_Click);

            this.KeyDown += new KeyEventHandler(HookKeyDown);
            this.Loaded += new RoutedEventHandler(RegisterDeviceAuto_Loaded);
            Unloaded += new RoutedEventHandler(RegisterDeviceAuto_Unloaded);
            this.tbPb.KeyDown += new KeyEventHandler(tbPb_KeyDown);
            this.tbPb.PasswordChanged += new RoutedEventHandler(tbPb_PasswordChanged);

            // Choosing a protocol is allowed only when the system has more than 16 channels.
            // Otherwise the combo stays on its first item (Quavilor).
            if (mainSystem.MaxChannel > 16)
            {
                cb_ProtocolType.IsEnabled = true;
            }
            else
            {
                cb_ProtocolType.IsEnabled = false;
            }
            this.cb_ProtocolType.SelectionChanged += new SelectionChangedEventHandler(ComboProtocolType_SelectionChanged);
            this.RegisterDataGrid.SelectionChanged += new SelectionChangedEventHandler(RegisterDataGrid_SelectionChanged);
            this.RegisterDataGrid_Onvif.SelectionChanged += new SelectionChangedEventHandler(RegisterDataGrid_SelectionChanged);
        }

        /// <summary>
        /// Decides the grid from the chosen item's Content text. Any text containing "Quavilor"
        /// shows the first grid with IP Install. Any other text shows the second grid and hides IP
        /// Install.
        /// </summary>
        private void ComboProtocolType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                string selectedItem = ((System.Windows.Controls.ContentControl)((e.AddedItems)[0])).Content.ToString();

                if (selectedItem == null || selectedItem.Contains("Quavilor"))
                {
                    RegisterDataGrid.Visibility = Visibility.Visible;
                    RegisterDataGrid_Onvif.Visibility = Visibility.Collapsed;

                    btn_Ipinstall.Visibility = Visibility.Visible;
                }
                else
                {
                    RegisterDataGrid.Visibility = Visibility.Collapsed;
                    RegisterDataGrid_Onvif.Visibility = Visibility.Visible;
                    btn_Ipinstall.Visibility = Visibility.Collapsed;
                    // The scan is requested here only while the second grid's row-number list box
                    // has not loaded yet, which is the first switch to it. Later switches keep the
                    // rows already shown.
                    if (this.IndexListBox_onvif == null)
                    {
                        mainSystem.DataManObj.RequestDeviceAutoScan(2, 10);
                    }
                }
            }
        }

        /// <summary>
        /// Strips every single quote as soon as one appears. For example, "ab'c" becomes "abc", and
        /// an error window returns focus to the box when it closes. Setting Password raises this
        /// handler again, but the second pass finds no quote and does nothing.
        /// </summary>
        private void tbPb_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;

            if (pb.Password.Contains("'"))
            {
                pb.Password = pb.Password.Replace("'", "");

                pb.Focus();

                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    pb.Focus();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
            }
        }

        /// <summary>
        /// Each key press moves focus to the hidden, zero-width txtTrash box and then back to the
        /// password box. With Ctrl held, focus returns only when the error window is closed.
        /// </summary>
        private void tbPb_KeyDown(object sender, KeyEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;

            this.txtTrash.Text = "";
            this.txtTrash.Focus();

            // Any key pressed with Ctrl (copy, paste) is rejected here, before focus is put back.
            if (System.Windows.Input.Keyboard.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Control))
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    pb.Focus();
                }, MultilingualOperation.GetTransText("An invalid character or key was entered."));
                return;
            }
            pb.Focus();
        }

        /// <summary>
        /// Stops and disposes the timer, then clears the field so a later Close does not dispose it
        /// a second time.
        /// </summary>
        private void RegisterDeviceAuto_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.timer != null)
            {
                this.timer.Change(-1, -1);
                this.timer.Dispose();
                this.timer = null;
            }
        }

        /// <summary>
        /// Gives both grids new empty collections on every load, then requests a fresh scan.
        /// </summary>
        private void RegisterDeviceAuto_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterDataGrid.ItemsSource = new ObservableCollection<DeviceAutoScanEvent>();
            RegisterDataGrid_Onvif.ItemsSource = new ObservableCollection<DeviceAutoScanEvent>();
            mainSystem.DataManObj.RequestDeviceAutoScan(2, 10);
        }

        /// <summary>
        /// Enter anywhere in the window acts like Register. It first pushes the focused TextBox or
        /// PasswordBox value through its binding, if there is one, so an uncommitted edit reaches
        /// its source before RegisterDevice runs.
        /// </summary>
        private void HookKeyDown(object sender, KeyEventArgs e)
        {
            if ((Key.Enter == e.Key))
            {
                this.btn_Register.IsEnabled = false;
                if (e.OriginalSource is TextBox)
                {
                    TextBox tb = e.OriginalSource as TextBox;
                    var be = tb.GetBindingExpression(TextBox.TextProperty);
                    if (be != null)
                    {
                        be.UpdateSource();
                    }
                }
                else if (e.OriginalSource is PasswordBox)
                {
                    PasswordBox tb = e.OriginalSource as PasswordBox;
                    var be = tb.GetBindingExpression(PasswordBox.PasswordProperty);
                    if (be != null)
                    {
                        be.UpdateSource();
                    }
                }
                RegisterDevice();
            }
        }

        /// <summary>
        /// For each grid with a selected row after the first, selects row 0 and then the original
        /// row again. For example, index 3 goes to 0 and back to 3, which raises SelectionChanged
        /// and re-evaluates the button states. An index of 0 or -1 (no selection) is left alone.
        /// </summary>
        public void RePaint()
        {
            int sIdx = this.RegisterDataGrid.SelectedIndex;
            if (sIdx > 0)
            {
                this.RegisterDataGrid.SelectedIndex = 0;
                this.RegisterDataGrid.SelectedIndex = sIdx;
            }

            int sIdx_onvif = this.RegisterDataGrid_Onvif.SelectedIndex;
            if (sIdx_onvif > 0)
            {
                this.RegisterDataGrid_Onvif.SelectedIndex = 0;
                this.RegisterDataGrid_Onvif.SelectedIndex = sIdx_onvif;
            }
        }

        /// <summary>
        /// Reads the selection from whichever grid is visible. It checks in order for a selected
        /// row, then a non-empty ID and password, then a password without a single quote. Each
        /// failure shows a warning and re-enables Register. On success Register stays disabled
        /// until the selection changes to a row that is not yet registered.
        /// </summary>
        private void RegisterDevice()
        {
            DeviceAutoScanEvent selectElement = null;
            if ((RegisterDataGrid.Visibility == Visibility.Visible))
            {
                selectElement = (DeviceAutoScanEvent)RegisterDataGrid.SelectedItem;
            }
            else
            {
                selectElement = (DeviceAutoScanEvent)RegisterDataGrid_Onvif.SelectedItem;
            }
            if (selectElement == null)
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(ButtonType.Confirm, WindowType.Warning, new string[] { "No item is selected." });
                this.btn_Register.IsEnabled = true;
                return;
            }
            else if (tbPb.Password.Length == 0 || this.tbID.Text.Length == 0)
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(ButtonType.Confirm, WindowType.Warning, new string[] { "An empty field exists." });
                this.btn_Register.IsEnabled = true;
                return;
            }
            else if (tbPb.Password.Contains("'"))
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(ButtonType.Confirm, WindowType.Warning, new string[] { "Can not use the single quotation mark(')." });
                this.btn_Register.IsEnabled = true;
                return;
            }
            // addr_type, type and protocol_type are the same constants for rows from either grid.
            // Only the address, ports, model, vendor and credentials come from the row and the
            // inputs.
            Device device = new Device();
            device.addr_type = 1;
            device.address = selectElement.Ip_addr;
            device.type = 2;
            // Convert.ToInt32 turns the row's port values into integers.
            device.device_port = Convert.ToInt32(selectElement.Port);
            device.http_port = Convert.ToInt32(selectElement.Http_port);
            device.model_name = selectElement.Model_type;
            device.password = tbPb.Password;
            device.user_id = tbID.Text;
            device.protocol_type = 0;

            device.vendor_name = selectElement.Vendor_name;

            this.registerSystem.SetRegisterDevice(device);
        }

        /// <summary>
        /// Stops the timer the same way Unloaded does. Setting DialogResult closes the ChildWindow,
        /// and IsWindowOpened is cleared for anything bound to it.
        /// </summary>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            if (this.timer != null)
            {
                this.timer.Change(-1, -1);
                this.timer.Dispose();
                this.timer = null;
            }
            this.DialogResult = true;
            this.IsWindowOpened = false;
        }

        /// <summary>
        /// Rejects a single quote in the ID here. On that error Register stays enabled, and closing
        /// the error window focuses the ID box and selects its text.
        /// </summary>
        private void btn_Register_Click(object sender, RoutedEventArgs e)
        {
            if (this.tbID.Text.Contains("'"))
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    this.tbID.Focus();
                    this.tbID.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
            }
            else
            {
                this.btn_Register.IsEnabled = false;
                RegisterDevice();
            }
        }

        /// <summary>
        /// Disables Refresh and re-arms the five-second lockout. It then clears only the visible
        /// grid's rows and its row numbers and requests a new scan.
        /// </summary>
        private void btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            this.btn_Refresh.IsEnabled = false;
            timer.Change(5000, -1);
            if (RegisterDataGrid.Visibility == Visibility.Visible)
            {
                ObservableCollection<DeviceAutoScanEvent> itemSource = RegisterDataGrid.ItemsSource as ObservableCollection<DeviceAutoScanEvent>;
                // Clears the same collection object that Loaded assigned, so the grid stays bound
                // to it.
                itemSource.Clear();
                IndexListBox.Items.Clear();
            }
            else
            {
                ObservableCollection<DeviceAutoScanEvent> itemSource = RegisterDataGrid_Onvif.ItemsSource as ObservableCollection<DeviceAutoScanEvent>;
                itemSource.Clear();
                IndexListBox_onvif.Items.Clear();
            }
            mainSystem.DataManObj.RequestDeviceAutoScan(2, 10);
        }

        /// <summary>
        /// Always reads the Quavilor grid, whichever protocol is shown. The window opens only if a
        /// row is selected.
        /// </summary>
        private void btn_Ipinstall_Click(object sender, RoutedEventArgs e)
        {
            IPInstall ipinstall =new IPInstall();

            // GetIpData receives the selection, possibly null, before the check. The window is
            // shown only when a row is selected.
            ipinstall.GetIpData((DeviceAutoScanEvent)RegisterDataGrid.SelectedItem);

            if (RegisterDataGrid.SelectedItem != null)
            {
                ipinstall.Show();
            }
        }

        /// <summary>
        /// This handler is shared by both grids, but IP Install follows only the Quavilor grid's
        /// selection. Register is enabled only for a row that is not yet registered.
        /// </summary>
        private void RegisterDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (RegisterDataGrid.SelectedItem == null)
            {
                this.btn_Ipinstall.IsEnabled = false;
            }
            else
            {
                this.btn_Ipinstall.IsEnabled = true;
            }
            // Register changes state only when a row is added to the selection. Deselecting
            // everything leaves Register as it was.
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is DeviceAutoScanEvent)
                {
                    DeviceAutoScanEvent addedItem = e.AddedItems[0] as DeviceAutoScanEvent;
                    // A row already registered, marked by AutoScanCollection through its MAC or by
                    // ScanDataChanged, cannot be registered again from here.
                    this.btn_Register.IsEnabled = (addedItem.IsRegister == false) ? true : false;
                }

                RegisterDataGrid.ScrollIntoView(RegisterDataGrid.SelectedItem, RegisterDataGrid.Columns.First());
            }
        }

        /// <summary>
        /// Captures the row-number list boxes in load order: the first to load becomes
        /// IndexListBox, and any later Loaded event sets IndexListBox_onvif.
        /// </summary>
        private void RowsListBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (IndexListBox == null)
            {
                IndexListBox = sender as ListBox;
            }
            else
            {
                IndexListBox_onvif = sender as ListBox;
            }
        }
    }
}

namespace SETUP_UI.HardwareSetup.Register
{
    /// <summary>
    /// Holds the devices reported by the scan as a single shared instance. Each add, remove or
    /// clear raises AddScanData with the live collection. Marking an address as registered raises
    /// ChangeData instead.
    /// </summary>
    public class AutoScanCollection
    {
        private static class Nested
        {
            /// <summary>
            /// The explicit static constructor makes the runtime build the instance on the first
            /// access to Nested.instance, which is the first call to Instance().
            /// </summary>
            static Nested() { }
            static internal readonly AutoScanCollection instance = new AutoScanCollection();
        }

        public static AutoScanCollection Instance()
        {
            return Nested.instance;
        }

        #region Event
        /// <summary>
        /// Raised on every collection change. Its argument carries the collection itself rather
        /// than a copy, so subscribers see later changes too.
        /// </summary>
        public event SETUP_UI.Common.AddScanDataEventHandler AddScanData;

        /// <summary>
        /// Raised by ScanDataChanged with the first entry that matched the address.
        /// </summary>
        public event SETUP_UI.Common.AddScanDataEventHandler ChangeData;
        #endregion

        private RegisterSystem registerSystem = RegisterSystem.Instance();

        private ObservableCollection<DeviceAutoScanEvent> DeviceCollection = new ObservableCollection<DeviceAutoScanEvent>();

        /// <summary>
        /// The private constructor limits creation to Nested, and hooks the collection so each
        /// change is forwarded through AddScanData.
        /// </summary>
        private AutoScanCollection()
        {
            DeviceCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(DeviceCollection_CollectionChanged);
        }

        /// <summary>
        /// Returns true when any stored entry has the same IP address. Duplicates are judged by IP
        /// alone, not by MAC.
        /// </summary>
        private bool OverValueChecked(DeviceAutoScanEvent ScanDevice)
        {
            var selectedList = from item in DeviceCollection
                               where item.Ip_addr == ScanDevice.Ip_addr
                               select item;

            if (selectedList.Count() > 0)
            {
                return true;
            }
            return false;
        }

        #region funs

        /// <summary>
        /// Marks every entry with the given IP as registered and dims it to opacity 0.2. Changing
        /// these properties does not raise CollectionChanged, so ChangeData is the only
        /// notification. An address with no match does nothing.
        /// </summary>
        public void ScanDataChanged(string ipAddr)
        {
            var selectedList = from item in DeviceCollection
                               where item.Ip_addr == ipAddr
                               select item;

            if (selectedList.Count() > 0)
            {
                foreach (DeviceAutoScanEvent item in selectedList)
                {
                    item.ContentOpacity = 0.2;
                    item.IsRegister = true;
                }
                if (this.ChangeData != null)
                {
                    SETUP_UI.Common.AddScanDataEventArg e = new SETUP_UI.Common.AddScanDataEventArg();
                    // The query is evaluated again here; the loop changed no IP addresses, so the
                    // same entries still match.
                    e.AutoScan = (selectedList.ToList())[0];
                    ChangeData(this, e);
                }
            }
        }

        /// <summary>
        /// Ignores null and any device whose IP is already stored, so the first report of an
        /// address wins. Index is 1-based in add order; for example, the third device added to an
        /// empty collection gets 3.
        /// </summary>
        public void ScanDataAdd(DeviceAutoScanEvent ScanDevice)
        {
            if (ScanDevice == null)
                return;
            bool ret = OverValueChecked(ScanDevice);

            if (ret == false)
            {
                ScanDevice.ContentOpacity = 1.0;
                ScanDevice.IsRegister = false;

                ScanDevice.Index = DeviceCollection.Count + 1;
                // The registered MAC list is fetched on every add. A device whose MAC exactly
                // matches a registered one is shown dimmed and flagged as registered.
                List<string> macList = this.registerSystem.GetDeviceMacList();
                if (macList.Count > 0)
                {
                    if (macList.Contains(ScanDevice.Mac_addr))
                    {
                        ScanDevice.ContentOpacity = 0.2;
                        ScanDevice.IsRegister = true;
                    }
                }
                // Adding raises CollectionChanged, and through it AddScanData.
                DeviceCollection.Add(ScanDevice);
            }
        }

        /// <summary>
        /// Removing an item that is not stored leaves the collection unchanged. Indexes of the
        /// remaining entries are not renumbered.
        /// </summary>
        public void ScanDataRemove(DeviceAutoScanEvent ScanDevice)
        {
            DeviceCollection.Remove(ScanDevice);
        }

        /// <summary>
        /// Clear raises CollectionChanged with a reset, which is also forwarded as AddScanData.
        /// </summary>
        public void ScanDataClear()
        {
            DeviceCollection.Clear();
        }
        #endregion

        /// <summary>
        /// Forwards every change as AddScanData only when at least one handler is attached, passing
        /// the changed collection.
        /// </summary>
        private void DeviceCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (this.AddScanData != null)
            {
                SETUP_UI.Common.AddScanDataEventArg eventArg = new SETUP_UI.Common.AddScanDataEventArg();
                eventArg.DeviceCollection = sender as ObservableCollection<DeviceAutoScanEvent>;
                this.AddScanData(this, eventArg);
            }
        }
    }
}
