/*
 * Runs the device registration page. A tree of the root, devices and cameras (uc_DeviceView)
 * reports selection changes, and the page answers by showing one of three detail panels. The Apply
 * button checks the edits in the visible panel and submits them through RegisterSystem. Results
 * arrive later as MainSystem UI events, which main_UIEvent turns into error windows, tree
 * refreshes, panel redraws and row updates in an open auto-scan window. SelectType and SelectUid
 * are set on tree selection or device creation and tie the current item to Apply, Reconnect and
 * the setup-page link. OpenPage subscribes to the event stream and ClosePage unsubscribes and
 * stops media.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using System.IO.IsolatedStorage;
using System.ComponentModel;
using System.Collections;
using System.Windows.Media.Animation;
using DataMan.Enumerations;
using LangLib_SL;
using CommonClassLibrary.CommonWindow;
using SETUP_UI.CameraModelFactory;
using DataMan.Structs;
using DataMan.Utility;
using SETUP_UI.HardwareSetup.Register.ViewModel;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using XNS_SDK_SP = DataMan.Enumerations.XNS_SDK_SP;
namespace SETUP_UI.HardwareSetup.Register
{
    public partial class RegisterPage : Page, ISubPage
    {
        private GaldaNorInfomation GaldanorInfo = new GaldaNorInfomation();
        /// <summary>
        /// Auto-scan window that main_UIEvent fills and updates. btn_Auto_Click replaces it with a
        /// new instance on every click. The event handler only touches it while its IsWindowOpened
        /// is true, so scan results and registration marks go to the most recently created window.
        /// </summary>
        private RegisterDeviceAuto registerDeviceAuto = new RegisterDeviceAuto();
        /// <summary>
        /// Shared singleton that resolves objects by uid, raises the UI event stream, holds the NVR
        /// and vendor data and handles media requests. Every object lookup on this page goes
        /// through it.
        /// </summary>
        private MainSystem mainSystem = SETUP_UI.Common.Main.MainSystem.Instance();
        /// <summary>
        /// Shared singleton that takes submitted device, camera and root changes. It also supplies
        /// the registered MAC and IP lists that AutoScan_OK uses to dim devices already registered.
        /// </summary>
        private RegisterSystem registerSystem = RegisterSystem.Instance();
        private List<VNP_VENDOR> vendorList = new List<VNP_VENDOR>();
        /// <summary>
        /// Per-site isolated storage. Each camera's chosen web live source is kept here under a key
        /// built from the camera uid, so the choice is read back the next time that camera is
        /// shown.
        /// </summary>
        private IsolatedStorageSettings isolatedStorageSettings = IsolatedStorageSettings.SiteSettings;
        /// <summary>
        /// Storage key of the camera most recently shown in the camera panel. SetSelectedCameraUI
        /// sets it and the Camera branch of Apply reuses it, so Apply always writes the web source
        /// under the key of the last camera drawn.
        /// </summary>
        private string webSourceKey = string.Empty;
        /// <summary>
        /// Set only when the user confirms a change that CheckDeviceInfo flagged for a connection
        /// check. The generic branch of DeviceChange_Fail reads it to tell that failure apart from
        /// other failures, and clears it once handled.
        /// </summary>
        private bool _bDeviceChange;

        /// <summary>
        /// Uid of the item the detail panel shows. Reconnect, the setup-page link and
        /// IsDeviceActivated read it, so it must already hold the device uid when
        /// SetSelectedDeviceUI runs.
        /// </summary>
        public uint SelectUid { get; set; }
        /// <summary>
        /// Holds "Root", "Device" or "Camera" and picks the branch Apply runs; it is also passed to
        /// the device setup page. It stays null until the first tree selection or device creation,
        /// and while it is null Apply matches no case and does nothing.
        /// </summary>
        public string SelectType { get; set; }

        public RegisterPage()
        {
            // The buttons and panels exist only after InitializeComponent, so the rights checks,
            // handler wiring and caption setup must come after it.
            InitializeComponent();
            //ローカルユーザーの場合はボタンを使用不可にしておく
            if (mainSystem._useruid != 5)
            {
                btn_Auto.IsEnabled = false;
                btn_Manual.IsEnabled = false;
                btn_Delete.IsEnabled = false;
            }
            // Sets the final enabled state of Auto, Manual and Delete from _useruid, with Delete
            // going through EnableDeleteButton, so the state ends up the same whether or not the
            // block above ran.
            CheckAccountAuth();
            // Button and tree handlers are wired once here for the life of the page. The
            // MainSystem event subscription is instead added in OpenPage and removed in ClosePage.
            btn_Apply.Click += new RoutedEventHandler(btn_Apply_Click);
            btn_Auto.Click += new RoutedEventHandler(btn_Auto_Click);
            btn_Delete.Click += new RoutedEventHandler(btn_Delete_Click);
            btn_DeviceSetuppage.Click += new RoutedEventHandler(btn_DeviceSetuppage_Click);
            btn_Firmwareupdate.Click += new RoutedEventHandler(btn_Firmwareupdate_Click);
            btn_Manual.Click += new RoutedEventHandler(btn_Manual_Click);
            btn_Reconnect.Click += new RoutedEventHandler(btn_Reconnect_Click);
            uc_DeviceView.ChangedRegisterTreeItem += new ChangedRegisterTreeItemEventHanlder(uc_DeviceView_ChangedRegisterTreeItem);
            // Fills the page captions and the three child panels' captions with translated text
            // before the page is first shown.
            this.SetLanguage();
        }
        public void OpenPage()
        {
            // Must run before any device or camera change is submitted, otherwise the result
            // events are not seen by this page and the panels and tree are not refreshed.
            mainSystem.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
            // BeginInvoke queues the tree load on the dispatcher, so it runs after OpenPage
            // returns and not inside the caller's current work.
            Deployment.Current.Dispatcher.BeginInvoke(new Action(delegate()
            {
                uc_DeviceView.OpenPage();
            }));
        }

        public void ClosePage()
        {
            // Stops media for the page and any live video in the camera panel before dropping the
            // subscription, so no stream stays open after the page closes.
            mainSystem.RequestMediaClose(1);
            uc_CameraInfomation.VideoRequestClose();
            // Removing with a new delegate works because delegates with the same target and method
            // compare equal, so this drops the handler that OpenPage added.
            mainSystem.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }

        /// <summary>
        /// Enables Auto, Manual and, through EnableDeleteButton, Delete only when _useruid equals
        /// 5. Any other value disables all three. It is called at construction; tree selection only
        /// sets Delete again.
        /// </summary>
        private void CheckAccountAuth()
        {
            if (mainSystem._useruid == 5)
            {
                btn_Auto.IsEnabled = true;
                btn_Manual.IsEnabled = true;
                this.EnableDeleteButton();
                return;
            }
            btn_Auto.IsEnabled = false;
            btn_Manual.IsEnabled = false;
            btn_Delete.IsEnabled = false;
        }

        /// <summary>
        /// Returns true when a row with the same Mac_addr is already in the grid, so a device
        /// reported more than once during a scan is listed once. Example: a second event carrying
        /// the MAC of row 3 returns true and AutoScan_OK drops it. It counts every match, although
        /// the first is enough.
        /// </summary>
        private bool OverValueChecked(ObservableCollection<DeviceAutoScanEvent> DeviceCollection, DeviceAutoScanEvent ScanDevice)
        {
            var DeviceMac = DeviceCollection.Where(item => item.Mac_addr == ScanDevice.Mac_addr);
            if (DeviceMac.Count() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// Same duplicate test as OverValueChecked but keyed on Uuid, used for the ONVIF grid,
        /// whose rows are found by Uuid rather than by hardware MAC.
        /// </summary>
        private bool OverValueChecked_onvif(ObservableCollection<DeviceAutoScanEvent> DeviceCollection, DeviceAutoScanEvent ScanDevice)
        {
            var DeviceMac = DeviceCollection.Where(item => item.Uuid == ScanDevice.Uuid);
            if (DeviceMac.Count() > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Dispatches each MainSystem UI event by its Description. Cases that name an object read
        /// its uid from e.Data as uint. The scan and password cases act only while the auto-scan
        /// window is open, and descriptions not listed are ignored.
        /// </summary>
        private void main_UIEvent(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                case UI_RESPONSE.None:
                    {
                        // Only failed recording start, failed stop and a too-short stop are
                        // handled here. Any other response code under None is ignored.
                        switch (e.ResponseCode)
                        {
                            case ResponseCode.RecordingStarting_Failed:
                                if (e.SubDescription == Description.D_DISK_FULL)
                                {
                                    VNP_RECORD recorde = e.Data as VNP_RECORD;
                                    // Turns the drive bit mask into a letter. The value is shifted
                                    // right until it equals 1, and the letter moves up from 'A'
                                    // once per shift, so the highest set bit decides the letter.
                                    // Example: drive 4 (binary 100) shifts to 2 and then 1, giving
                                    // 'C'; drive 6 (110) also gives 'C'; drive 0 or 1 leaves 'A'.
                                    char ch = 'A';
                                    int value = recorde.drive;
                                    while (value > 0)
                                    {
                                        if (value == 1)
                                        {
                                            break;
                                        }

                                        value >>= 1;
                                        ch++;
                                    }
                                    // The letter replaces the {0} placeholder after translation,
                                    // so translated text keeps the placeholder for the letter.
                                    string str = MultilingualOperation.GetTransText("{0}: drive is full.").Replace("{0}", ch.ToString());
                                    WindowManager.ShowErrWindow(str);
                                }
                                // Recording controls are re-enabled after any failed start,
                                // whether or not the reason was a full disk.
                                uc_CameraInfomation.SetEnableControls(true, false);
                                break;
                            case ResponseCode.RecordingStopping_Failed:
                                uc_CameraInfomation.SetEnableControls(true, false);
                                break;
                            case ResponseCode.RecordingStopping_TooShortTime:
                                // A too-short stop only shows the message and leaves the recording
                                // controls as they are, unlike the two failure cases above.
                                WindowManager.ShowErrWindow("Failed to stop recording.", "\n", MultilingualOperation.GetTransText("The recording time should be at least 30 seconds."));
                                break;
                            default:
                                break;
                        }
                        break;
                    }
                case UI_RESPONSE.Authenticate_Failed_PasswordInvalid:
                    {
                        // Password failures are reported only while the auto-scan window is open.
                        // The message names the device by MAC so the user can match it to a row.
                        if (registerDeviceAuto.IsWindowOpened)
                        {
                            DeviceAutoScanEvent failedDevice = e.Data as DeviceAutoScanEvent;
                            if (failedDevice != null)
                            {
                                WindowManager.ShowErrWindow(string.Format("{0} ({1}:{2})\n",
                                                                MultilingualOperation.GetTransText("Setting the device IP has failed."),
                                                                MultilingualOperation.GetTransText("MAC Address"),
                                                                failedDevice.Mac_addr),
                                                            MultilingualOperation.GetTransText("The password is incorrect."));
                            }
                        }
                        break;
                    }
                case UI_RESPONSE.Connect_Failed:
                    {
                        // Each known reason maps to its own message under a common heading. A
                        // SubDescription not listed here shows nothing.
                        switch (e.SubDescription)
                        {
                            case Description.D_INVALID_ID:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "Can not find the user ID.");
                                break;
                            case Description.D_INVALID_PASSWORD:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "The password is incorrect.");
                                break;
                            case Description.D_CONNECTION_FAILED:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "Check the network or device connection status.");
                                break;
                            case Description.D_MAX_USER_EXCEEDED:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "It exceeds the maximum number of users to add.");
                                break;
                            case Description.D_ALREADY_LOGGED_IN:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "A different user has already logged in.");
                                break;
                            case Description.D_DEVICE_NOT_EXIST:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "The device does not exist.");
                                break;
                            case Description.D_NETWORK_ERROR:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "A network error has occurred.", "\n", "Check the network or device connection status.");
                                break;
                            case Description.D_PARAM_INVALID:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "At least one of the parameters is invalid.");
                                break;
                            case Description.D_MAC_MISMATCH:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "MAC addresses do not match.");
                                break;
                            case Description.D_DB_ERROR:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "A DB error has occurred.");
                                break;
                            case Description.D_INVALID_ID_PASSWORD:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "The user ID or password is incorrect.");
                                break;
                            case Description.D_NVR_ASSIGNED_CHANNELS:
                                WindowManager.ShowErrWindow("Can not connect to the device.", "\n", "Device does not support.");
                                break;
                        }
                        break;
                    }
                case UI_RESPONSE.ResponseObjectList_OK:
                    {
                        // A fresh object list from the system reloads the whole device tree.
                        this.uc_DeviceView.OpenPage();
                        break;
                    }
                case UI_RESPONSE.AutoScan_OK:
                    {
                        // Scan results are dropped unless the auto-scan window is open. Devices
                        // whose Model_type contains "ONVIF" go to RegisterDataGrid_Onvif and all
                        // others to RegisterDataGrid, each grid with its own duplicate test.
                        if (registerDeviceAuto.IsWindowOpened)
                        {
                            ObservableCollection<DeviceAutoScanEvent> DevicesCollection = registerDeviceAuto.RegisterDataGrid.ItemsSource as ObservableCollection<DeviceAutoScanEvent>;
                            ObservableCollection<DeviceAutoScanEvent> Onvif_Collection = registerDeviceAuto.RegisterDataGrid_Onvif.ItemsSource as ObservableCollection<DeviceAutoScanEvent>;
                            DeviceAutoScanEvent ScanDevice = e.Data as DeviceAutoScanEvent;
                            if (ScanDevice != null)
                            {
                                if (!ScanDevice.Model_type.Contains("ONVIF"))
                                {
                                    bool IsOverValued = OverValueChecked(DevicesCollection, ScanDevice);
                                    if (IsOverValued)
                                    {
                                        // A duplicate leaves the whole handler at once, so nothing
                                        // in either grid changes.
                                        return;
                                    }
                                    // New rows start fully opaque and unregistered, with a 1-based
                                    // Index taken from the current row count. A MAC found in the
                                    // registered list dims the row to 0.2 and marks it registered.
                                    // Example: with four rows listed, the new row gets Index 5.
                                    ScanDevice.ContentOpacity = 1.0;
                                    ScanDevice.IsRegister = false;
                                    ScanDevice.Index = DevicesCollection.Count + 1;
                                    List<string> Device_MacList = registerSystem.GetDeviceMacList();
                                    if (Device_MacList.Count > 0)
                                    {
                                        if (Device_MacList.Contains(ScanDevice.Mac_addr))
                                        {
                                            ScanDevice.ContentOpacity = 0.2;
                                            ScanDevice.IsRegister = true;
                                        }
                                    }
                                    // The row and its running number in IndexListBox are added
                                    // together, so the two lists keep the same length. While
                                    // IndexListBox is null the device is not listed at all.
                                    if (registerDeviceAuto.IndexListBox != null)
                                    {
                                        DevicesCollection.Add(ScanDevice);
                                        registerDeviceAuto.IndexListBox.Items.Add(registerDeviceAuto.IndexListBox.Items.Count + 1);
                                    }
                                }
                                else
                                {
                                    bool IsOverValued = OverValueChecked_onvif(Onvif_Collection, ScanDevice);
                                    if (IsOverValued)
                                    {
                                        return;
                                    }

                                    ScanDevice.ContentOpacity = 1.0;
                                    ScanDevice.IsRegister = false;
                                    ScanDevice.Index = Onvif_Collection.Count + 1;
                                    // The Uuid is copied into Mac_addr, so the registered-MAC
                                    // check below and later lookups on this row compare against
                                    // the Uuid.
                                    ScanDevice.Mac_addr = ScanDevice.Uuid;

                                    List<string> Device_MacList = registerSystem.GetDeviceMacList();
                                    List<string> Device_IPList = registerSystem.GetDeviceIPList();

                                    // For ONVIF rows the IP fallback is reached only when the
                                    // registered MAC list is not empty; with an empty list the row
                                    // stays unregistered even if its IP is in use.
                                    if (Device_MacList.Count > 0)
                                    {
                                        if (Device_MacList.Contains(ScanDevice.Mac_addr))
                                        {
                                            ScanDevice.ContentOpacity = 0.2;
                                            ScanDevice.IsRegister = true;
                                        }
                                        else if (Device_IPList.Contains(ScanDevice.Ip_addr)) //ONVIF 장비는 MAC값이 없으나, IP값은 존재하므로, IP값이 겹치면 이미 등록한 카메라이므로 사용불가 처리
                                        {
                                            ScanDevice.ContentOpacity = 0.2;
                                            ScanDevice.IsRegister = true;
                                        }
                                    }
                                    if (registerDeviceAuto.IndexListBox_onvif != null)
                                    {
                                        Onvif_Collection.Add(ScanDevice);
                                        registerDeviceAuto.IndexListBox_onvif.Items.Add(registerDeviceAuto.IndexListBox_onvif.Items.Count + 1);
                                    }
                                }

                            }
                        }
                    }
                    break;
                case UI_RESPONSE.CameraChange_OK:
                case UI_RESPONSE.CameraChange_Event:
                    {
                        // e.Data carries the changed camera's uid. The tree entry is always
                        // refreshed, but the panel is redrawn only when that camera is the one
                        // currently selected in the tree.
                        uint changeObject_uid = (uint)e.Data;
                        //Info Update
                        uc_DeviceView.ChangeCameraInfo(changeObject_uid);
                        if (uc_DeviceView.SelectedItemType == "Camera" && uc_DeviceView.SelectedItemUid == changeObject_uid)
                        {
                            VNP_CAMERA camera = mainSystem.GetObject(changeObject_uid) as VNP_CAMERA;
                            if (e.ResponseCode == ResponseCode.CameraRefreshReset) //NRS 스위치 반영이 끝난 다음에 다시 UI설정
                            {
                                // CameraRefreshReset redraws with IsUpdate false, which closes the
                                // live video and reopens it if the camera can stream. Other change
                                // events pass true, which keeps the running video and only
                                // refreshes data and controls.
                                this.SetSelectedCameraUI(camera, false);
                            }
                            else
                            {
                                this.SetSelectedCameraUI(camera, true);
                            }
                        }
                    }
                    break;
                case UI_RESPONSE.CameraChange_Fail:
                    {
                        //Info Update
                        uint changeObject_uid = (uint)e.Data;
                        // The tree entry is refreshed on every failure. Only a duplicate-name
                        // failure shows a message; other reasons pass silently.
                        uc_DeviceView.ChangeCameraInfo(changeObject_uid);
                        if (e.SubDescription == Description.D_ALREADY_VALUE_EXISTS)
                        {
                            WindowManager.ShowErrWindow("Failed to change the item.", MultilingualOperation.GetTransText("The same item name already exists."));
                        }
                    }
                    break;
                case UI_RESPONSE.DeviceCreate_OK:
                    {
                        //Info Update
                        uint changeObject_uid = (uint)e.Data;
                        // A newly created device becomes the current item. The device panel is
                        // shown, SelectType and SelectUid point to the new device and the device
                        // buttons are shown, matching the Device branch of the tree handler.
                        uc_DeviceView.CreateCameraInfo(changeObject_uid);

                        this.tbInformationTitle.Text = MultilingualOperation.GetTransText("Device Information");
                        mainSystem.RequestMediaClose(1);
                        this.uc_GaldaNorInfomation.Visibility = Visibility.Collapsed;
                        this.uc_DeviceInfomation.Visibility = Visibility.Visible;  //장치 정보 창
                        this.uc_CameraInfomation.Visibility = Visibility.Collapsed;
                        this.SelectType = "Device";
                        this.SelectUid = changeObject_uid;
                        this.btn_Firmwareupdate.Visibility = Visibility.Visible;
                        this.btn_Firmwareupdate.IsEnabled = System.Environment.OSVersion.Platform.ToString().Contains("Win");
                        this.btn_DeviceSetuppage.Visibility = Visibility.Visible;
                        this.btn_Reconnect.Visibility = Visibility.Visible;
                        this.EnableDeleteButton();

                        // In an open auto-scan window the created device's rows are dimmed and
                        // marked registered. The regular grid matches both IP and MAC, while the
                        // ONVIF grid matches IP only, because ONVIF rows hold the Uuid in
                        // Mac_addr.
                        if (registerDeviceAuto.IsWindowOpened)
                        {
                            ObservableCollection<DeviceAutoScanEvent> DevicesCollection = registerDeviceAuto.RegisterDataGrid.ItemsSource as ObservableCollection<DeviceAutoScanEvent>;
                            ObservableCollection<DeviceAutoScanEvent> DevicesCollection_Onvif
                                = registerDeviceAuto.RegisterDataGrid_Onvif.ItemsSource as ObservableCollection<DeviceAutoScanEvent>;
                            VNP_DEVICE selectDevice = mainSystem.GetObject(changeObject_uid) as VNP_DEVICE;
                            // The device's address and MAC are stored as byte arrays and converted
                            // to strings so they can be compared with the row text.
                            DeviceAutoScanEvent ScanDevice = DevicesCollection.FirstOrDefault(obj =>
                                obj.Ip_addr == ObjectByteArrayConverter.ByteArrayToString(selectDevice.address) &&
                                obj.Mac_addr == ObjectByteArrayConverter.ByteArrayToString(selectDevice.mac_addr)
                                );
                            if (ScanDevice != null)
                            {
                                ScanDevice.IsRegister = true;
                                ScanDevice.ContentOpacity = 0.2;
                            }

                            DeviceAutoScanEvent ScanDevice_Onvif = DevicesCollection_Onvif.FirstOrDefault(obj =>
                                obj.Ip_addr == ObjectByteArrayConverter.ByteArrayToString(selectDevice.address)
                                );
                            if (ScanDevice_Onvif != null)
                            {
                                ScanDevice_Onvif.IsRegister = true;
                                ScanDevice_Onvif.ContentOpacity = 0.2;
                            }
                        }
                    }
                    break;
                case UI_RESPONSE.DeviceChange_OK:
                case UI_RESPONSE.DeviceChange_Event:
                    {
                        //Info Update
                        uint changeObject_uid = (uint)e.Data;
                        // The tree entry is always refreshed. The edit controls and detail fields
                        // are reloaded only when the changed device is the selected one.
                        uc_DeviceView.ChangeCameraInfo(changeObject_uid);
                        if (uc_DeviceView.SelectedItemType == "Device" && uc_DeviceView.SelectedItemUid == changeObject_uid)
                        {
                            VNP_DEVICE realDevice = mainSystem.GetObject(changeObject_uid) as VNP_DEVICE;
                            this.SetSelectedDeviceUI(realDevice);
                            this.uc_DeviceInfomation.SetDeviceinfo(realDevice.uid);
                        }
                    }
                    break;
                case UI_RESPONSE.DeviceChange_Fail:
                    {
                        // Known reasons show a specific message. D_PARAM_INVALID also resubmits
                        // uc_DeviceInfomation.OldDevice through SetDeviceInfo, sending the device
                        // data the panel held before the edit.
                        if (e.SubDescription == Description.D_ALREADY_VALUE_EXISTS)
                        {
                            WindowManager.ShowErrWindow("Failed to change the item.", "\n", MultilingualOperation.GetTransText("The same item name already exists."));
                        }
                        else if (e.SubDescription == Description.D_PARAM_INVALID)
                        {
                            WindowManager.ShowErrWindow("Failed to change the item."
                                            , "\n", MultilingualOperation.GetTransText("At least one of the parameters is invalid."));

                            registerSystem.SetDeviceInfo(this.uc_DeviceInfomation.OldDevice);
                        }
                        else if (e.SubDescription == Description.D_NVR_ASSIGNED_CHANNELS)
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Note that devices with different numbers of channels cannot be replaced with each other."));
                        }
                        else if(e.SubDescription == Description.D_NOT_SETUP_MEDIA_MAC)
                        {
                            WindowManager.ShowErrWindow("Failed to change the item.", "\n","Setting the device MAC has failed.");
                        }
                        else if (e.SubDescription == Description.D_UNSUPPORTED_FUNCTION)
                        {
                            WindowManager.ShowErrWindow("Failed to change the item.", "\n","Device does not support.");
                        }
                        else
                        {
                            // Failure after a confirmed connection-check change: the flag is
                            // cleared, the selected device panel is redrawn from stored data, and
                            // a message says the new network settings could not connect.
                            if (_bDeviceChange)
                            {
                                _bDeviceChange = false;
                                if (uc_DeviceView.SelectedItemType == "Device")
                                {
                                    VNP_DEVICE realDevice = mainSystem.GetObject(uc_DeviceView.SelectedItemUid) as VNP_DEVICE;
                                    this.SetSelectedDeviceUI(realDevice);
                                    this.uc_DeviceInfomation.SetDeviceinfo(realDevice.uid);
                                }
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Failed to connect to the device using the changed network information."));
                            }
                            else
                            {
                                //Info Update
                                uint changeObject_uid = (uint)e.Data;
                                uc_DeviceView.ChangeCameraInfo(changeObject_uid);
                                if (uc_DeviceView.SelectedItemType == "Device" && uc_DeviceView.SelectedItemUid == changeObject_uid)
                                {
                                    VNP_DEVICE realDevice = mainSystem.GetObject(changeObject_uid) as VNP_DEVICE;
                                    this.SetSelectedDeviceUI(realDevice);
                                }
                                WindowManager.ShowErrWindow(e.ResponseCode, e.SubDescription, ButtonType.OK_Cancel, new SelectedChildWindowExResultEventHandler(OnSelectedChildWindowResultEvent));
                            }
                        }
                    }
                    break;
                case UI_RESPONSE.NvrChange_OK:
                case UI_RESPONSE.NvrChange_Fail:
                case UI_RESPONSE.NvrChange_Event:
                    {
                        //Info Update
                        uint changeObject_uid = (uint)e.Data;
                        // Success, failure and change event all refresh the root panel and the
                        // tree entry the same way.
                        this.uc_GaldaNorInfomation.SetChangeNvrInfo();
                        uc_DeviceView.ChangeCameraInfo(changeObject_uid);
                    }
                    break;
                case UI_RESPONSE.CreateObject_Failed:
                case UI_RESPONSE.ChangeDiskInfo_Failed:
                    {
                        if (registerDeviceAuto.IsWindowOpened)
                        {
                            // Re-enables the auto window's Register button after a failed create
                            // or disk change, then shows the error for the response code.
                            registerDeviceAuto.btn_Register.IsEnabled = true;
                        }
                        WindowManager.ShowErrWindow(e.ResponseCode, e.SubDescription, ButtonType.OK, null);
                    }
                    break;
            }
        }


        #region Window Event
        /// <summary>
        /// Result handler for the generic device-change failure window. OK reloads the device panel
        /// for DeviceUid from stored data; Cancel resubmits OldDevice through SetDeviceInfo.
        /// </summary>
        private void OnSelectedChildWindowResultEvent(object sender, SelectedChildWindowExResultEventArg e)
        {
            if (e.IsResult)
            {
                this.uc_DeviceInfomation.SetDeviceinfo(this.uc_DeviceInfomation.DeviceUid);
            }
            else
            {
                registerSystem.SetDeviceInfo(this.uc_DeviceInfomation.OldDevice);
            }
        }
        #endregion

        #region uc_DeviceView Event
        /// <summary>
        /// Reacts to a tree selection. Any live video is closed first, then the panel for the item
        /// type is shown and the buttons are set. The Device and Camera branches also update
        /// SelectType and SelectUid, which Apply depends on.
        /// </summary>
        private void uc_DeviceView_ChangedRegisterTreeItem(object sender, ChangedRegisterTreeItemEventArg e)
        {
            uc_CameraInfomation.VideoRequestClose();
            // The root and NVR items share the root panel. Firmware, Setup and Reconnect are
            // hidden and Delete is disabled, since those actions apply only to devices and
            // cameras.
            if (e.TreeItemType == "Root" || e.TreeItemType == "NVR")
            {
                this.SelectType = "Root";
                this.tbInformationTitle.Text = MultilingualOperation.GetTransText("BribeNex ware Information");
                this.uc_GaldaNorInfomation.SetChangeNvrInfo();
                this.uc_GaldaNorInfomation.Visibility = Visibility.Visible;
                this.uc_DeviceInfomation.Visibility = Visibility.Collapsed;
                this.uc_CameraInfomation.Visibility = Visibility.Collapsed;

                this.btn_Firmwareupdate.Visibility = Visibility.Collapsed;
                this.btn_DeviceSetuppage.Visibility = Visibility.Collapsed;
                this.btn_Reconnect.Visibility = Visibility.Collapsed;
                btn_Delete.IsEnabled = false;
            }
            else if (e.TreeItemType == "Device")
            {
                this.tbInformationTitle.Text = MultilingualOperation.GetTransText("Device Information");
                this.uc_GaldaNorInfomation.Visibility = Visibility.Collapsed;
                this.uc_DeviceInfomation.Visibility = Visibility.Visible;  //장치 정보 창
                this.uc_CameraInfomation.Visibility = Visibility.Collapsed;

                this.btn_Firmwareupdate.Visibility = Visibility.Visible;
                // Firmware update is enabled only when the platform name contains "Win", as in
                // Win32NT; platforms such as Unix or MacOSX leave it disabled.
                this.btn_Firmwareupdate.IsEnabled = System.Environment.OSVersion.Platform.ToString().Contains("Win");
                this.btn_DeviceSetuppage.Visibility = Visibility.Visible;
                this.btn_Reconnect.Visibility = Visibility.Visible;
                this.EnableDeleteButton();
                this.SelectType = "Device";
                // SelectUid must be set before SetSelectedDeviceUI runs, because IsDeviceActivated
                // inside it filters cameras by SelectUid.
                this.SelectUid = e.TreeItemUid;
                this.uc_DeviceInfomation.SetDeviceinfo(e.TreeItemUid);
                VNP_DEVICE selectDevice = mainSystem.GetObject(SelectUid) as VNP_DEVICE;
                this.SetSelectedDeviceUI(selectDevice);
            }
            else if (e.TreeItemType == "Camera")
            {
                this.tbInformationTitle.Text = MultilingualOperation.GetTransText("Camera Information");
                this.uc_GaldaNorInfomation.Visibility = Visibility.Collapsed;
                this.uc_DeviceInfomation.Visibility = Visibility.Collapsed;  //장치 정보 창
                this.uc_CameraInfomation.Visibility = Visibility.Visible;
                this.btn_Firmwareupdate.Visibility = Visibility.Visible;
                this.btn_Firmwareupdate.IsEnabled = System.Environment.OSVersion.Platform.ToString().Contains("Win");
                this.btn_DeviceSetuppage.Visibility = Visibility.Visible;
                this.btn_Reconnect.Visibility = Visibility.Visible;
                // Delete stays disabled for cameras; only a device selection can turn it on,
                // through EnableDeleteButton.
                this.btn_Delete.IsEnabled = false;

                VNP_CAMERA selectCamera = mainSystem.GetObject(e.TreeItemUid) as VNP_CAMERA;
                // SelectType and SelectUid change only when the uid resolves to a camera.
                // Otherwise the camera panel shows while the previous selection stays in force for
                // Apply and Reconnect.
                if (selectCamera != null)
                {
                    this.SelectType = "Camera";
                    this.SelectUid = selectCamera.uid;
                    this.SetSelectedCameraUI(selectCamera, false);
                }
            }
            else
            {
                // Any other item type only resets the buttons. The panel, title, SelectType and
                // SelectUid stay as they were.
                this.btn_Firmwareupdate.Visibility = Visibility.Visible;
                this.btn_Firmwareupdate.IsEnabled = System.Environment.OSVersion.Platform.ToString().Contains("Win");
                this.btn_DeviceSetuppage.Visibility = Visibility.Visible;
                this.btn_Reconnect.Visibility = Visibility.Visible;
                this.btn_Delete.IsEnabled = false;
            }
        }
        #endregion

        /// <summary>
        /// Uses the same _useruid test as CheckAccountAuth, so Delete can be enabled only under
        /// that value and only when a device is selected or created.
        /// </summary>
        private void EnableDeleteButton()
        {
            if (mainSystem._useruid == 5)
            {
                this.btn_Delete.IsEnabled = true;
            }
            else
            {
                this.btn_Delete.IsEnabled = false;
            }
        }

        /// <summary>
        /// For a connected device, Firmware, Setup and Reconnect are enabled, with Firmware also
        /// needing a Windows platform. For a disconnected device Firmware and Setup are disabled,
        /// and Reconnect stays enabled only when a camera under SelectUid is active on the NVR.
        /// </summary>
        private void SetSelectedDeviceUI_old(VNP_DEVICE device)
        {
            // L_CONNECT is tested as a single bit of status, so other status bits do not affect
            // the result.
            if ((device.status & (int)UnitState.L_CONNECT) != 0)
            {
                this.btn_Firmwareupdate.IsEnabled = System.Environment.OSVersion.Platform.ToString().Contains("Win");
                this.btn_DeviceSetuppage.IsEnabled = true;
                this.btn_Reconnect.IsEnabled = true;
            }
            else
            {
                this.btn_Firmwareupdate.IsEnabled = false;
                this.btn_DeviceSetuppage.IsEnabled = false;
                if (mainSystem.GetAllCameras().Cast<VNP_CAMERA>().Where(item => (item.parent_p_uid == this.SelectUid && mainSystem.NVR.camera_activate.Contains(item.uid))).Count() > 0)
                {
                    this.btn_Reconnect.IsEnabled = true;
                }
                else
                {
                    this.btn_Reconnect.IsEnabled = false;
                }
            }
        }

        private void SetSelectedDeviceUI(VNP_DEVICE device)
        {
            // Sets which device fields can be edited and which buttons work. Editing and Reconnect
            // depend on IsDeviceActivated, which looks at SelectUid rather than at the device
            // passed in. Firmware and Setup also need the device's L_CONNECT bit.
            if (this.IsDeviceActivated() == true) //장비 존재하고 NVR에 활성화 돼 있으면 무조건 보여준다.
            {
                // The address-type combo stays locked for a device whose model name is "ONVIF",
                // even when the device is activated.
                this.uc_DeviceInfomation.cb_AddressType.IsEnabled = ObjectByteArrayConverter.ByteArrayToString(device.model_name) != "ONVIF";
                this.uc_DeviceInfomation.dtIP1.IsEnabled = true;
                this.uc_DeviceInfomation.dtIP2.IsEnabled = true;
                this.uc_DeviceInfomation.dtIP3.IsEnabled = true;
                this.uc_DeviceInfomation.dtIP4.IsEnabled = true;
                this.uc_DeviceInfomation.tbURI.IsEnabled = true;
                this.uc_DeviceInfomation.tbDevicePort.IsEnabled = true;
                this.uc_DeviceInfomation.cb_ProtocolName.IsEnabled = true;
                this.uc_DeviceInfomation.tb_PortDDNS.Visibility = Visibility.Visible;

                // ONVIF devices show the protocol combo under a "Mode" label in place of the
                // device port box. Other models show the port box under "Device Port" and hide the
                // combo.
                if (ObjectByteArrayConverter.ByteArrayToString(device.model_name) != "ONVIF")
                {
                    this.uc_DeviceInfomation.tb_PortDDNS.Text = MultilingualOperation.GetTransText("Device Port");
                    this.uc_DeviceInfomation.tbDevicePort.Visibility = Visibility.Visible;
                    this.uc_DeviceInfomation.cb_ProtocolName.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.uc_DeviceInfomation.tb_PortDDNS.Text = MultilingualOperation.GetTransText("Mode");
                    this.uc_DeviceInfomation.tbDevicePort.Visibility = Visibility.Collapsed;
                    this.uc_DeviceInfomation.cb_ProtocolName.Visibility = Visibility.Visible;
                }

                this.uc_DeviceInfomation.tbDDSNID.IsEnabled = true;
                this.uc_DeviceInfomation.digit_HttpPor.IsEnabled = true;
                this.uc_DeviceInfomation.tbID.IsEnabled = true;
                this.uc_DeviceInfomation.tbPWD.IsEnabled = true;
                this.btn_Reconnect.IsEnabled = true;

                // Firmware update needs a connection, a non-ONVIF model and a Windows platform;
                // the setup page needs only a connection.
                if (IsDeviceConnected(device))
                {
                    if (ObjectByteArrayConverter.ByteArrayToString(device.model_name) != "ONVIF")
                    {
                        this.btn_Firmwareupdate.IsEnabled = System.Environment.OSVersion.Platform.ToString().Contains("Win");
                    }
                    else
                    {
                        this.btn_Firmwareupdate.IsEnabled = false;
                    }
                    this.btn_DeviceSetuppage.IsEnabled = true;
                }
                else
                {
                    this.btn_Firmwareupdate.IsEnabled = false;
                    this.btn_DeviceSetuppage.IsEnabled = false;
                }
            }
            else
            {
                //장비 정보 사용여부 여기서 분기
                this.uc_DeviceInfomation.cb_AddressType.IsEnabled = false;
                this.uc_DeviceInfomation.dtIP1.IsEnabled = false;
                this.uc_DeviceInfomation.dtIP2.IsEnabled = false;
                this.uc_DeviceInfomation.dtIP3.IsEnabled = false;
                this.uc_DeviceInfomation.dtIP4.IsEnabled = false;
                this.uc_DeviceInfomation.tbURI.IsEnabled = false;
                this.uc_DeviceInfomation.tbDevicePort.IsEnabled = false;
                this.uc_DeviceInfomation.cb_ProtocolName.IsEnabled = false;
                this.uc_DeviceInfomation.tb_PortDDNS.Visibility = Visibility.Visible;

                if (ObjectByteArrayConverter.ByteArrayToString(device.model_name) != "ONVIF")
                {
                    this.uc_DeviceInfomation.tb_PortDDNS.Text = MultilingualOperation.GetTransText("Device Port");
                    this.uc_DeviceInfomation.tbDevicePort.Visibility = Visibility.Visible;
                    this.uc_DeviceInfomation.cb_ProtocolName.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.uc_DeviceInfomation.tb_PortDDNS.Text = MultilingualOperation.GetTransText("Mode");
                    this.uc_DeviceInfomation.tbDevicePort.Visibility = Visibility.Collapsed;
                    this.uc_DeviceInfomation.cb_ProtocolName.Visibility = Visibility.Visible;
                }

                this.uc_DeviceInfomation.tbDDSNID.IsEnabled = false;
                this.uc_DeviceInfomation.digit_HttpPor.IsEnabled = false;
                this.uc_DeviceInfomation.tbID.IsEnabled = false;
                this.uc_DeviceInfomation.tbPWD.IsEnabled = false;
                this.btn_Reconnect.IsEnabled = false;
                this.btn_Firmwareupdate.IsEnabled = false;
                this.btn_DeviceSetuppage.IsEnabled = false;
            }


        }

        private bool IsDeviceActivated()
        {
            // True when at least one camera whose parent_p_uid equals SelectUid has its uid in the
            // NVR's camera_activate list. Example: with cameras 11 and 12 under the device and
            // camera_activate holding only 12, the result is true; with neither listed it is
            // false.
            IEnumerable<VNP_CAMERA> ActivatedList = mainSystem.GetAllCameras().Cast<VNP_CAMERA>()
                                   .Where(item => (item.parent_p_uid == this.SelectUid
                                   && mainSystem.NVR.camera_activate.Contains(item.uid)));
            if (ActivatedList.Count() == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        private bool IsDeviceConnected(VNP_DEVICE device)
        {
            // Tests only the L_CONNECT bit of the device's status.
            if ((device.status & (int)UnitState.L_CONNECT) != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        private void SetSelectedCameraUI(VNP_CAMERA camera, bool IsUpdate = false)
        {
            // Fills the camera panel and sets the video and button state. With IsUpdate false the
            // live video is closed here and reopened below when the camera can stream; with
            // IsUpdate true the running video is left alone and only data and controls are
            // refreshed.
            if (!IsUpdate)
            {
                uc_CameraInfomation.VideoRequestClose();
            }

            uc_CameraInfomation.SetCameraDataInfo(camera.uid);
            uc_CameraInfomation.SelectCameraUid = camera.uid;

            // The web source is restored per camera from isolated storage. A missing key gives 0,
            // and a stored value that cannot be cast to int is overwritten with 0 so the next read
            // succeeds.
            webSourceKey = string.Format("WebLiveSource{0}", camera.uid);
            if (isolatedStorageSettings.Contains(webSourceKey))
            {
                try
                {
                    uc_CameraInfomation.WebSource = (int)isolatedStorageSettings[webSourceKey];
                }
                catch
                {
                    isolatedStorageSettings[webSourceKey] = 0;
                    uc_CameraInfomation.WebSource = 0;
                }
            }
            else
            {
                uc_CameraInfomation.WebSource = 0;
            }


            try
            {
                if (uc_CameraInfomation.cb_VideoSource1.Items.Count > 0)
                {
                    // Stored live sources are 1-based while combo indexes are 0-based. A zero or
                    // out-of-range value falls back to index 0. Example: live_video_source 3 with
                    // four items gives index 2; with two items it gives 0. An empty combo is left
                    // unset.
                    if (camera.live_video_source > 0 && uc_CameraInfomation.cb_VideoSource1.Items.Count > camera.live_video_source - 1)
                    {
                        uc_CameraInfomation.LiveSource1 = camera.live_video_source - 1;
                    }
                    else
                    {
                        uc_CameraInfomation.LiveSource1 = 0;
                    }
                }

                if (uc_CameraInfomation.cb_VideoSource2.Items.Count > 0)
                {
                    // The second live source uses the same 1-based to 0-based mapping and the same
                    // fallback to index 0.
                    if (camera.live_video_source2 > 0 && uc_CameraInfomation.cb_VideoSource2.Items.Count > camera.live_video_source2 - 1)
                    {
                        uc_CameraInfomation.LiveSource2 = camera.live_video_source2 - 1;
                    }
                    else
                    {
                        uc_CameraInfomation.LiveSource2 = 0;
                    }
                }

                // The recording source is set only when its combo has items and more items than
                // the stored value minus one. Within that range a value above 0 maps to value−1,
                // and any other value maps to 0.
                if (uc_CameraInfomation.cb_RecordingSource.Items.Count > 0 && uc_CameraInfomation.cb_RecordingSource.Items.Count > (camera.record_video_source - 1))
                {
                    if (camera.record_video_source > 0)
                    {
                        uc_CameraInfomation.RecordSource = camera.record_video_source - 1;
                    }
                    else
                    {
                        uc_CameraInfomation.RecordSource = 0;
                    }
                }
            }
            catch
            {
            }

            // The camera can stream only when video is on, covert mode is off, it is activated and
            // its L_CONNECT bit is set. Otherwise its controls and all three device buttons are
            // disabled.
            if (camera.video_on == 1 && camera.covert_on == 0 && camera.is_activated == 1 && (camera.status & (int)UnitState.L_CONNECT) != 0)
            {

                if (!IsUpdate)
                {
                    uc_CameraInfomation.VideoRequestOpen();
                }

                uc_CameraInfomation.SetEnableControls(true, camera.uid);
                // Firmware update also needs the S_FIRMWARE_UPDATE bit in unit_cap and a Windows
                // platform.
                if ((camera.unit_cap & (int)UnitCaption.S_FIRMWARE_UPDATE) != 0)
                {
                    this.btn_Firmwareupdate.IsEnabled = System.Environment.OSVersion.Platform.ToString().Contains("Win");
                }
                else
                {
                    this.btn_Firmwareupdate.IsEnabled = false;
                }

                this.btn_DeviceSetuppage.IsEnabled = true;
                this.btn_Reconnect.IsEnabled = true;
            }
            else
            {
                uc_CameraInfomation.SetEnableControls(false, camera.uid);
                this.btn_Firmwareupdate.IsEnabled = false;
                this.btn_DeviceSetuppage.IsEnabled = false;
                this.btn_Reconnect.IsEnabled = false;
            }
        }


        #region Button Event
        private void btn_Reconnect_Click(object sender, RoutedEventArgs e)
        {
            // Acts on SelectUid, the item the panel shows, rather than on the tree's own
            // selection. Any type other than the climate type reconnects the selected uid itself.
            VNP_BASE_UNIT selectObj = mainSystem.GetObject(SelectUid);
            // NET-iWare를 선택했을 경우 Root uid값을 보냄
            // Climate를 선택했을 경우 Parent를 보냄 
            if (selectObj.type == (int)VCA_TYPE.climat)
            {
                registerSystem.GaldanorReconnect(selectObj.parent_p_uid);
            }
            else
            {
                registerSystem.GaldanorReconnect(SelectUid);
            }
        }

        private void btn_Auto_Click(object sender, RoutedEventArgs e)
        {
            // Opens a new auto-scan window on each click, replacing the field, with empty ID and
            // password. IsWindowOpened is set before Show, so scan events that arrive as soon as
            // the window opens are accepted.
            this.registerDeviceAuto = new RegisterDeviceAuto();
            this.registerDeviceAuto.tbPb.Password = "";
            this.registerDeviceAuto.tbID.Text = "";
            this.registerDeviceAuto.IsWindowOpened = true;
            registerDeviceAuto.Show();
        }

        private void btn_Manual_Click(object sender, RoutedEventArgs e)
        {
            // Each click opens a new manual registration window.
            RegisterDeviceManual registerDeviceManual = new RegisterDeviceManual();
            registerDeviceManual.Show();
        }

        private void btn_Firmwareupdate_Click(object sender, RoutedEventArgs e)
        {
            // A device selection opens the firmware window for that device. A camera selection
            // opens it for the camera's parent device. Other item types do nothing.
            if (uc_DeviceView.SelectedItemType == "Device")
            {
                new DeviceFirmwareupdate(uc_DeviceView.SelectedItemUid).Show();
            }
            else if (uc_DeviceView.SelectedItemType == "Camera")
            {
                uint pUID = mainSystem.GetObject(uc_DeviceView.SelectedItemUid).parent_p_uid;
                new DeviceFirmwareupdate(pUID).Show();
            }
        }

        private void btn_DeviceSetuppage_Click(object sender, RoutedEventArgs e)
        {
            // Opens the setup page for the panel's item, passing SelectUid as int along with
            // SelectType.
            new DeviceSetupPage().LinkToDevicePage((int)SelectUid, this.SelectType);
        }

        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            // The device to delete comes from uc_DeviceInfomation.DeviceUid, the device the panel
            // last loaded, not from SelectUid.
            DeleteDevice deleteDevice = new DeleteDevice();
            deleteDevice.SelectDeviceUid = uc_DeviceInfomation.DeviceUid;
            deleteDevice.Show();
        }

        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            // Checks and submits the panel that matches SelectType. Each failed check shows a
            // message and returns before anything is sent. A null or unknown SelectType does
            // nothing.
            switch (this.SelectType)
            {
                case "Device":
                    {
                        SelectedChildWindowExResultEventHandler ExitWindowDelegate = null;
                        List<VNP_BASE_UNIT> VendorList = mainSystem.VendorList;
                        // With no vendors loaded, nothing is checked or sent. Otherwise the vendor
                        // whose device_name equals the panel's model name supplies device_sp_id,
                        // which decides the port rules below.
                        if (VendorList.Count == 0)
                        {
                            return;
                        }

                        VNP_VENDOR selectVendor = VendorList.First(obj => ObjectByteArrayConverter.ByteArrayToString((obj as VNP_VENDOR).device_name).Equals(this.uc_DeviceInfomation.ModelName)) as VNP_VENDOR;
                        XNS_SDK_SP selectVendor_SP = (XNS_SDK_SP)selectVendor.device_sp_id;

                        // Single quotes are refused in name, description, user ID and, when the
                        // URL row is visible, URI. Closing the message focuses the offending box
                        // and selects its text.
                        if (uc_DeviceInfomation.DeviceName.Contains("'"))
                        {
                            SelectedChildWindowExResultEventHandler windowCloseDelegate = new SelectedChildWindowExResultEventHandler(delegate (object sender2, SelectedChildWindowExResultEventArg e2)
                            {
                                this.uc_DeviceInfomation.tbName.Focus();
                                this.uc_DeviceInfomation.tbName.SelectAll();
                            });
                            WindowManager.ShowErrWindow(windowCloseDelegate, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                            return;
                        }

                        if (uc_DeviceInfomation.DeviceDescription.Contains("'"))
                        {
                            SelectedChildWindowExResultEventHandler windowCloseDelegate = new SelectedChildWindowExResultEventHandler(delegate (object sender2, SelectedChildWindowExResultEventArg e2)
                            {
                                this.uc_DeviceInfomation.tbDescription.Focus();
                                this.uc_DeviceInfomation.tbDescription.SelectAll();
                            });
                            WindowManager.ShowErrWindow(windowCloseDelegate, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                            return;
                        }

                        if (uc_DeviceInfomation.DeviceUserID.Contains("'"))
                        {
                            SelectedChildWindowExResultEventHandler windowCloseDelegate = new SelectedChildWindowExResultEventHandler(delegate (object sender2, SelectedChildWindowExResultEventArg e2)
                            {
                                this.uc_DeviceInfomation.tbID.Focus();
                                this.uc_DeviceInfomation.tbID.SelectAll();
                            });
                            WindowManager.ShowErrWindow(windowCloseDelegate, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                            return;
                        }

                        if (this.uc_DeviceInfomation.UrlGrid.Visibility == Visibility.Visible
                            && uc_DeviceInfomation.DeviceURIAddress.Contains("'"))
                        {
                            SelectedChildWindowExResultEventHandler windowCloseDelegate = new SelectedChildWindowExResultEventHandler(delegate (object sender2, SelectedChildWindowExResultEventArg e2)
                            {
                                this.uc_DeviceInfomation.tbURI.Focus();
                                this.uc_DeviceInfomation.tbURI.SelectAll();
                            });
                            WindowManager.ShowErrWindow(windowCloseDelegate, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                            return;
                        }

                        // The empty-name check runs only after all the quote checks have passed.
                        if (uc_DeviceInfomation.DeviceName == "")
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("An empty field exists."));
                            return;
                        }

                        // The address type is read from the selected combo item's text and picks
                        // which fields must be filled.
                        string addressType = (this.uc_DeviceInfomation.cb_AddressType.SelectedValue as ListBoxItem).Content as string;
                        // Ports are parsed only when their text is not empty, so an empty box
                        // leaves 0. The "IP Address" branch then rejects it as an empty field, and
                        // the URL branch rejects 0 through the port checks for every vendor.
                        int devicePort = 0;
                        int devicePort2 = 0;
                        if (uc_DeviceInfomation.tbDevicePort.Text != "")
                        {
                            devicePort = Convert.ToInt32(uc_DeviceInfomation.tbDevicePort.Text);
                        }
                        if (uc_DeviceInfomation.digit_HttpPor.Text != "")
                        {
                            devicePort2 = Convert.ToInt32(uc_DeviceInfomation.digit_HttpPor.Text);
                        }

                        if (addressType == "IP Address")
                        {
                            if (uc_DeviceInfomation.DeviceIPAddress1 == ""
                                || uc_DeviceInfomation.DeviceIPAddress2 == ""
                                || uc_DeviceInfomation.DeviceIPAddress3 == ""
                                || uc_DeviceInfomation.DeviceIPAddress4 == ""
                                || uc_DeviceInfomation.tbDevicePort.Text == ""
                                || uc_DeviceInfomation.digit_HttpPor.Text == "")
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("An empty field exists."));
                                return;
                            }
                            // Each octet must lie between 0 and 255; for example, an octet of 256
                            // fails with the invalid-value message.
                            if (Convert.ToInt32(uc_DeviceInfomation.DeviceIPAddress1) < 0 || Convert.ToInt32(uc_DeviceInfomation.DeviceIPAddress1) > 255
                               || Convert.ToInt32(uc_DeviceInfomation.DeviceIPAddress2) < 0 || Convert.ToInt32(uc_DeviceInfomation.DeviceIPAddress2) > 255
                               || Convert.ToInt32(uc_DeviceInfomation.DeviceIPAddress3) < 0 || Convert.ToInt32(uc_DeviceInfomation.DeviceIPAddress3) > 255
                               || Convert.ToInt32(uc_DeviceInfomation.DeviceIPAddress4) < 0 || Convert.ToInt32(uc_DeviceInfomation.DeviceIPAddress4) > 255)
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The setting value you entered is invalid."));
                                return;
                            }
                            // The HTTP port is checked before the device port. For DEVICE_IPCAM2
                            // the message names the allowed range; other vendors get a general
                            // invalid-value message.
                            if (!this.CheckHttpPort(selectVendor_SP, devicePort2))
                            {
                                if (selectVendor_SP == XNS_SDK_SP.DEVICE_IPCAM2)
                                    WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The HTTP port range is between 1024 and 65535, or port 80 is also available.(however, port 3702 is not available)"));
                                else
                                    WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Invalid setting value"));
                                return;
                            }
                            if (!this.CheckDevicePort(selectVendor_SP, devicePort))
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The port number is out of range."));
                                return;
                            }
                            // For DEVICE_IPCAM2 the HTTP and device ports must also differ; other
                            // vendors may use the same number for both.
                            if (selectVendor_SP == XNS_SDK_SP.DEVICE_IPCAM2 && devicePort2 == devicePort)
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Can not use the same port."));
                                return;
                            }
                        }
                        else if (addressType == "URL")
                        {
                            if (uc_DeviceInfomation.DeviceURIAddress == null || uc_DeviceInfomation.DeviceURIAddress == "")
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("An empty field exists."));
                                return;
                            }
                            if (!this.CheckHttpPort(selectVendor_SP, devicePort2))
                            {
                                if (selectVendor_SP == XNS_SDK_SP.DEVICE_IPCAM2)
                                    WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The HTTP port range is between 1024 and 65535, or port 80 is also available.(however, port 3702 is not available)"));
                                else
                                    WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Invalid setting value"));
                                return;
                            }
                            if (!this.CheckDevicePort(selectVendor_SP, devicePort))
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The port number is out of range."));
                                return;
                            }
                            if (selectVendor_SP == XNS_SDK_SP.DEVICE_IPCAM2 && devicePort2 == devicePort)
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Can not use the same port."));
                                return;
                            }
                        }
                        else if (addressType == "webquavilor.net")
                        {
                            // The two remaining address types only require the user ID or the DDNS
                            // ID, with no port range checks.
                            if (uc_DeviceInfomation.DeviceUserID == "")
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("An empty field exists."));
                                return;
                            }
                        }
                        else if (addressType == "quaviloripolis.com")
                        {
                            if (uc_DeviceInfomation.DeviceDDNSID == "")
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("An empty field exists."));
                                return;
                            }
                        }

                        // The password quote check and the final empty-field checks run for every
                        // address type, after the type-specific checks.
                        if (uc_DeviceInfomation.DeviceUserPassword.Contains("'"))
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                            return;
                        }

                        if (uc_DeviceInfomation.DevicePort == "")
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("An empty field exists."));
                            return;
                        }

                        if (uc_DeviceInfomation.DeviceHttpPort == "")
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("An empty field exists."));
                            return;
                        }

                        if (uc_DeviceInfomation.DeviceUserID == "")
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("An empty field exists."));
                            return;
                        }

                        Common.Structs.Device device = this.uc_DeviceInfomation.GetDeviceinfo();
                        // CheckDeviceInfo decides how the change is applied. IpOrPortOrNameOnly
                        // submits at once, NameNanmFail refuses a model name change with a
                        // message, and ConnectCheck asks for confirmation first. Any other result
                        // does nothing.
                        DeviceSetup resultMode = registerSystem.CheckDeviceInfo(device);
                        switch (resultMode)
                        {
                            case DeviceSetup.IpOrPortOrNameOnly:
                                //Info Update
                                registerSystem.SetDeviceInfo(device);
                                break;
                            case DeviceSetup.NameNanmFail:
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("To change the model name, we need to change information after the replacement of equipment."));
                                break;
                            case DeviceSetup.ConnectCheck:
                                {
                                    ButtonType buttonType = ButtonType.OK_Cancel;
                                    WindowType windowType = WindowType.CONFIRM;
                                    if (ExitWindowDelegate == null)
                                    {
                                        // The confirmation delegate captures device. On OK it sets
                                        // _bDeviceChange before submitting, so a later generic
                                        // DeviceChange_Fail is treated as a failed connection with
                                        // the new network data. Cancel sends nothing.
                                        ExitWindowDelegate = delegate (object winSender, SelectedChildWindowExResultEventArg WinE)
                                        {
                                            if (WinE.IsResult)
                                            {
                                                _bDeviceChange = true;
                                                registerSystem.SetDeviceInfo(device);
                                            }
                                        };
                                    }
                                    WindowManager.ShowWindow(buttonType, windowType, ExitWindowDelegate, MultilingualOperation.GetTransText("Change the MAC address and restart the service. Do you want to continue?"));
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case "Camera":
                    {
                        // Camera name and description refuse single quotes, and closing the
                        // message focuses and selects the offending box.
                        if (this.uc_CameraInfomation.CameraName.Contains("'"))
                        {
                            SelectedChildWindowExResultEventHandler windowCloseDelegate = new SelectedChildWindowExResultEventHandler(delegate (object sender2, SelectedChildWindowExResultEventArg e2)
                            {
                                this.uc_CameraInfomation.tb_Name.Focus();
                                this.uc_CameraInfomation.tb_Name.SelectAll();
                            });
                            WindowManager.ShowErrWindow(windowCloseDelegate, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                            return;
                        }

                        if (this.uc_CameraInfomation.CameraDescription.Contains("'"))
                        {
                            SelectedChildWindowExResultEventHandler windowCloseDelegate = new SelectedChildWindowExResultEventHandler(delegate (object sender2, SelectedChildWindowExResultEventArg e2)
                            {
                                this.uc_CameraInfomation.tb_Description.Focus();
                                this.uc_CameraInfomation.tb_Description.SelectAll();
                            });
                            WindowManager.ShowErrWindow(windowCloseDelegate, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                            return;
                        }

                        if (this.uc_CameraInfomation.CameraName == "")
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("An empty field exists."));
                            return;
                        }

                        // The selected camera's videos are ordered by byte 8 of oid, and each
                        // combo's selected index is used as a position in that ordered list.
                        List<VNP_BASE_UNIT> vedioObjs = mainSystem.DataManObj.GetAllVideos((int)VCA_TYPE.camera, uc_DeviceView.SelectedItemUid);
                        if (vedioObjs.Count > 0)
                        {
                            List<VNP_VIDEO> vedios = vedioObjs.Cast<VNP_VIDEO>().OrderBy(video => video.oid[8]).ToList<VNP_VIDEO>();
                            int liveSource1 = this.uc_CameraInfomation.cb_VideoSource1.SelectedIndex;
                            if (liveSource1 >= 0)
                            {
                                // A selected source whose status has the L3_EVENT bit is replaced
                                // by the first source without it, or by index 0 if all have it.
                                // The variable is then set to -2 to mark the replacement. Example:
                                // with sources [event, normal, normal] and index 0 selected, the
                                // selection becomes index 1.
                                if ((vedios[liveSource1].status & (uint)DataMan.Enumerations.UnitState.L3_EVENT) != 0)
                                {
                                    int lastIndex = 0;
                                    for (int i = 0; i < vedios.Count; i++)
                                    {
                                        if ((vedios[i].status & (uint)DataMan.Enumerations.UnitState.L3_EVENT) == 0)
                                        {
                                            lastIndex = i;
                                            break;
                                        }
                                    }
                                    this.uc_CameraInfomation.cb_VideoSource1.SelectedIndex = lastIndex;
                                    liveSource1 = -2;
                                }
                            }
                            int liveSource2 = this.uc_CameraInfomation.cb_VideoSource2.SelectedIndex;
                            if (liveSource2 >= 0)
                            {
                                if ((vedios[liveSource2].status & (uint)DataMan.Enumerations.UnitState.L3_EVENT) != 0)
                                {
                                    int lastIndex = 0;
                                    for (int i = 0; i < vedios.Count; i++)
                                    {
                                        if ((vedios[i].status & (uint)DataMan.Enumerations.UnitState.L3_EVENT) == 0)
                                        {
                                            lastIndex = i;
                                            break;
                                        }
                                    }
                                    this.uc_CameraInfomation.cb_VideoSource2.SelectedIndex = lastIndex;
                                    liveSource2 = -2;
                                }
                            }
                            int recordSource = this.uc_CameraInfomation.cb_RecordingSource.SelectedIndex;
                            if (recordSource >= 0)
                            {
                                if ((vedios[recordSource].status & (uint)DataMan.Enumerations.UnitState.L3_EVENT) != 0)
                                {
                                    int lastIndex = 0;
                                    for (int i = 0; i < vedios.Count; i++)
                                    {
                                        if ((vedios[i].status & (uint)DataMan.Enumerations.UnitState.L3_EVENT) == 0)
                                        {
                                            lastIndex = i;
                                            break;
                                        }
                                    }
                                    this.uc_CameraInfomation.cb_RecordingSource.SelectedIndex = lastIndex;
                                    recordSource = -2;
                                }
                            }

                            // After any replacement an invalid-value message is shown, but the
                            // save still continues with the corrected selections.
                            if (liveSource1 == -2 || liveSource2 == -2 || recordSource == -2)
                            {
                                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("The setting value you entered is invalid."));
                            }
                        }

                        // The web source is saved under webSourceKey, the key of the camera last
                        // drawn in the panel. The key is added on first save and overwritten
                        // afterwards.
                        if (isolatedStorageSettings.Contains(webSourceKey))
                        {
                            isolatedStorageSettings[webSourceKey] = uc_CameraInfomation.WebSource;
                        }
                        else
                        {
                            isolatedStorageSettings.Add(webSourceKey, uc_CameraInfomation.WebSource);
                        }

                        // The camera is sent only when the panel returns camera data; a null
                        // result sends nothing.
                        Common.Structs.CameraInfo camera = this.uc_CameraInfomation.GetCameraInfo();
                        if (camera != null)
                        {
                            //Info Update
                            registerSystem.SetCameraInfo(camera);
                        }
                    }
                    break;
                case "Root":
                    {
                        // Root name and description refuse single quotes, with focus and selection
                        // moved to the offending box when the message closes.
                        if (this.uc_GaldaNorInfomation.ItemName.Contains("'"))
                        {
                            SelectedChildWindowExResultEventHandler windowCloseDelegate = new SelectedChildWindowExResultEventHandler(delegate (object sender2, SelectedChildWindowExResultEventArg e2)
                            {
                                this.uc_GaldaNorInfomation.tbName.Focus();
                                this.uc_GaldaNorInfomation.tbName.SelectAll();
                            });
                            WindowManager.ShowErrWindow(windowCloseDelegate, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                            return;
                        }

                        if (this.uc_GaldaNorInfomation.ItemDescription.Contains("'"))
                        {
                            SelectedChildWindowExResultEventHandler windowCloseDelegate = new SelectedChildWindowExResultEventHandler(delegate (object sender2, SelectedChildWindowExResultEventArg e2)
                            {
                                this.uc_GaldaNorInfomation.tbDescription.Focus();
                                this.uc_GaldaNorInfomation.tbDescription.SelectAll();
                            });
                            WindowManager.ShowErrWindow(windowCloseDelegate, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                            return;
                        }
                        Common.Structs.Nvr nvr = this.uc_GaldaNorInfomation.GetGaldaNorInfo();
                        // The empty-name check uses the data read from the panel, after the quote
                        // checks have passed.
                        if (nvr.name == "")
                        {
                            WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("An empty field exists."));
                            return;
                        }
                        registerSystem.SetNvr(nvr);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 심리스 벤더들이 HTTP 포트 지원 가능 범위가 다르기 때문에 NET-iWare UI 해상도별로 다른 벤더들 TextBox Mask를 다르게 사용하지 않는 이상
        /// 반드시 아무 HTTP 포트나 사용할 수 있도록 Mask를 줘야하기 때문에 UI에서는 지원 범위를 체크할 수 없으므로. NET-iWare에서 체크 함수를 작성함.
        /// 캠몬은 3702 포트의 UDP 포트를 사용하므로 Http Port로 사용할 수 없음.
        /// </summary>
        private bool CheckHttpPort(XNS_SDK_SP selectCameraSp, int httpPort)
        {
            // For DEVICE_IPCAM2 the HTTP port must be 80 or lie in 1024–65535, and 3702 is refused
            // either way. Other vendors accept 1–65535. Examples: 80 passes, 443 fails and 3702
            // fails for DEVICE_IPCAM2; 443 passes for other vendors.
            if (selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM2)
            {
                if (httpPort != 80)
                {
                    if (httpPort < 1024 || httpPort > 65535)
                    {
                        return false;
                    }
                }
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

        private bool CheckDevicePort(XNS_SDK_SP selectCameraSp, int devicePort)
        {
            // Uses the same ranges as CheckHttpPort, except that DEVICE_IPCAM2 gets no exception
            // for 80: it needs 1024–65535 without 3702. Other vendors accept 1–65535. Example: 80
            // passes as an HTTP port but fails here for DEVICE_IPCAM2.
            if (selectCameraSp == XNS_SDK_SP.DEVICE_IPCAM2)
            {
                if (devicePort < 1024 || devicePort > 65535)
                {
                    return false;
                }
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

        #region 언어 지정
        public void SetLanguage()
        {
            this.tb_RegisterDevice.Text = MultilingualOperation.GetTransText("Register Device");
            // Resets the panel title to the root title whatever panel is showing. The child panels
            // then translate their own text.
            this.tbInformationTitle.Text = MultilingualOperation.GetTransText("BribeNex ware Information");
            this.btn_Auto.Content = MultilingualOperation.GetTransText("Auto");
            this.btn_Manual.Content = MultilingualOperation.GetTransText("Manual");
            this.btn_Delete.Content = MultilingualOperation.GetTransText("Delete");
            this.btn_Firmwareupdate.Content = MultilingualOperation.GetTransText("Firmware Update");
            this.btn_DeviceSetuppage.Content = MultilingualOperation.GetTransText("Device Setup Page");
            this.btn_Reconnect.Content = MultilingualOperation.GetTransText("Reconnect");
            this.btn_Apply.Content = MultilingualOperation.GetTransText("Apply");
            this.uc_GaldaNorInfomation.SetLanguage();
            this.uc_DeviceInfomation.SetLanguage();
            this.uc_CameraInfomation.SetLanguage();
            this.uc_CameraInfomation.SetLanguage();
        }
        #endregion
    }
}
