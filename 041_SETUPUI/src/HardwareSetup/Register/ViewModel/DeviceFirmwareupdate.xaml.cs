/*
 * A dialog for updating device firmware: the user picks a vendor and a model, ticks devices in a
 * grid, chooses a .tgz or .img file, and the file is sent to each ticked device one at a time. The
 * constructor fills the two combo boxes from the firmware system's lists and builds the grid. The
 * update button reads the whole file into memory, queues the ticked uids in firmwareList and
 * starts the first one. Each later device is started from main_UIEvent when the previous one
 * reports OK or Failed. The window listens to the shared UIEvent only between Loaded and Unloaded,
 * and IsProgress turns the Close button into Cancel.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;
using DataMan;
using DataMan.InterfaceParams;
using DataMan.Utility;
using LangLib_SL;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using SETUP_UI.Common.Structs;

namespace SETUP_UI.HardwareSetup.Register.ViewModel
{
    public partial class DeviceFirmwareupdate : ChildWindow
    {

        #region//定义依赖属性  

        /// <summary>
        /// Holds the distinct vendor names built by SetVendorName; the constructor uses it as the
        /// vendor combo box's items.
        /// </summary>
        public static readonly DependencyProperty VendorNamesProperty = DependencyProperty.Register("VenderNames", typeof(ObservableCollection<string>), typeof(DeviceFirmwareupdate), null);
        
        public ObservableCollection<string> VendorNames
        {
            get
            {
                return (ObservableCollection<string>)GetValue(VendorNamesProperty);
            }
            set
            {
                SetValue(VendorNamesProperty, value);
            }
        }
        /// <summary>
        /// Holds the distinct model names built by SetModelName; the constructor uses it as the
        /// model combo box's items.
        /// </summary>
        public static readonly DependencyProperty ModelNamesProperty = DependencyProperty.Register("ModelNames", typeof(ObservableCollection<string>), typeof(DeviceFirmwareupdate), null);

        public ObservableCollection<string> ModelNames
        {
            get
            {
                return (ObservableCollection<string>)GetValue(ModelNamesProperty);
            }
            set
            {
                SetValue(ModelNamesProperty, value);
            }
        }

        public static readonly DependencyProperty DeviceCollectionProperty = DependencyProperty.Register("DeviceCollection", typeof(ObservableCollection<FirmwareUpdateDiviceCollection>), typeof(DeviceFirmwareupdate), null);

        public ObservableCollection<FirmwareUpdateDiviceCollection> DeviceCollection
        {
            get
            {
                return (ObservableCollection<FirmwareUpdateDiviceCollection>)GetValue(DeviceCollectionProperty);
            }
            set
            {
                SetValue(DeviceCollectionProperty, value);
            }
        }

        public static readonly DependencyProperty FilePathProperty =
         DependencyProperty.Register("FilePath", typeof(string), typeof(DeviceFirmwareupdate), null);
        public string FilePath
        {
            get
            {
                return (string)GetValue(FilePathProperty);

            }
            set
            {
                SetValue(FilePathProperty, value);

            }
        }

        #endregion


        /// <summary>
        /// Shared instance that supplies the device lists and sends firmware requests; main
        /// supplies the UIEvent that reports progress and results.
        /// </summary>
        FrimwareupdateSystem frimware = FrimwareupdateSystem.Instance();
        /// <summary>
        /// Kept as a field so that btnUpdate_Click reads the same file the user picked in
        /// btnPath_Click.
        /// </summary>
        OpenFileDialog openFileDialog = new OpenFileDialog() { Filter = "Device Firmware Files (*.tgz, *.img)|*.tgz;*.img" };
        /// <summary>
        /// The whole firmware file, read once per batch and sent unchanged to every device in the
        /// batch.
        /// </summary>
        byte[] firmwareData;
        MainSystem main = MainSystem.Instance();
        /// <summary>
        /// True from the start of a batch until the last device reports back or the user cancels;
        /// while true the Close button acts as Cancel.
        /// </summary>
        bool IsProgress = false;
        /// <summary>
        /// Queue of uids not yet started; the head is removed before each UpdateDevice call, so the
        /// device being updated is never in it.
        /// </summary>
        List<uint> firmwareList = new List<uint>();
        /// <summary>
        /// The uid last passed to UpdateDevice; progress events for any other uid are ignored.
        /// </summary>
        uint currentUid;

        /// <summary>
        /// Current vendor and model filter for the grid; null until VendorModelNameCheckDataList
        /// defaults them to the first combo box item.
        /// </summary>
        string SelectVendorname;
        string SelectModelname;

        /// <summary>
        /// A uid above zero preselects that device's vendor and model; zero opens the dialog on the
        /// first vendor and model.
        /// </summary>
        public DeviceFirmwareupdate(uint uid)
        {
            InitializeComponent();

            // Display the Message
            Title = MultilingualOperation.GetTransText("Update Device Firmware");
            tbVendorName.Text = MultilingualOperation.GetTransText("Vendor Name");
            tbModelName.Text = MultilingualOperation.GetTransText("Model Name");
            tbDeviceList.Text = MultilingualOperation.GetTransText("Device List");
            devicegrid.Columns[0].Header = MultilingualOperation.GetTransText("Select");
            devicegrid.Columns[1].Header = MultilingualOperation.GetTransText("Device Name");
            devicegrid.Columns[2].Header = MultilingualOperation.GetTransText("Version");
            devicegrid.Columns[3].Header = MultilingualOperation.GetTransText("Status");
            tbPath.Text = MultilingualOperation.GetTransText("Path");
            btnUpdate.Content = MultilingualOperation.GetTransText("Update");
            tbErrorTitle.Text = MultilingualOperation.GetTransText("Note:  In the following cases, "
                                + "the update may fail.");
            tbError2.Text = MultilingualOperation.GetTransText("The device firmware file is not valid.");
            tbError3.Text = MultilingualOperation.GetTransText("Network connection is unstable.");
            tbError4.Text = MultilingualOperation.GetTransText("There is no response from the device.");
            tbError5.Text = MultilingualOperation.GetTransText("If device is already being updated");
            btn_Close.Content = MultilingualOperation.GetTransText("Close");

            // Both lists are built before they are assigned as ItemsSource, so the combo boxes
            // have items when the first index is selected below.
            SetModelName();
            SetVendorName();

            cbb_ModelName.ItemsSource = ModelNames;
            cbb_VenderName.ItemsSource = VendorNames;

            if (cbb_ModelName.Items.Count > 0)
            {

                cbb_ModelName.SelectedIndex = 0;
            }
            if (cbb_VenderName.Items.Count > 0)
            {
                cbb_VenderName.SelectedIndex = 0;
            }
            // Runs before the SelectionChanged handlers are attached, so the default selections
            // above do not trigger them; this call builds the first grid from the first items.
            VendorModelNameCheckDataList();
            cbb_ModelName.SelectionChanged += new SelectionChangedEventHandler(cbb_ModelName_SelectionChanged);
            cbb_VenderName.SelectionChanged += new SelectionChangedEventHandler(cbb_VenderName_SelectionChanged);
            btn_Close.Click += new RoutedEventHandler(btn_Close_Click);
            btnPath.Click += new RoutedEventHandler(btnPath_Click);
            btnUpdate.Click += new RoutedEventHandler(btnUpdate_Click);

            this.Loaded += new RoutedEventHandler(DeviceFirmwareupdate_Loaded);
            this.Unloaded += new RoutedEventHandler(DeviceFirmwareupdate_Unloaded);

            if (uid > 0)
            {
                ObservableCollection<Device> devices = frimware.DeviceList();
                // Looks up the device by uid in the same list the combo boxes were built from.
                Device dev = devices.First(obj => obj.uid == uid);
                if (dev != null)
                {
                    // The handlers are attached by now, so setting SelectedValue may already
                    // rebuild the grid. The fields are also set directly and the grid rebuilt,
                    // because SelectionChanged does not fire when the value is already selected.
                    cbb_VenderName.SelectedValue = dev.vendor_name;
                    SelectVendorname = dev.vendor_name;
                    cbb_ModelName.SelectedValue = dev.displayName;
                    SelectModelname = dev.displayName;
                    VendorModelNameCheckDataList();
                }
            }
        }

        /// <summary>
        /// Unsubscribes so the shared MainSystem instance no longer calls into a window that has
        /// been removed.
        /// </summary>
        void DeviceFirmwareupdate_Unloaded(object sender, RoutedEventArgs e)
        {
            main.UIEvent -= main_UIEvent;
        }

        void DeviceFirmwareupdate_Loaded(object sender, RoutedEventArgs e)
        {
            main.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
        }

        /// <summary>
        /// Runs for every UI event from MainSystem; only the three firmware responses change
        /// anything here.
        /// </summary>
        void main_UIEvent(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                // A device finished: its row becomes Complete, the bar shows 100, and then the
                // next queued uid starts or the batch ends.
                case UI_RESPONSE.FirmwareUpgrade_OK:
                    {
                        FileTransfer fileTransfer = e.Data as FileTransfer;
                        ObservableCollection<FirmwareUpdateDiviceCollection> firmwareCol = 
                            devicegrid.ItemsSource as ObservableCollection<FirmwareUpdateDiviceCollection>;
                        try
                        {
                            // Finds the grid row by uid; any exception in this block is caught by
                            // the empty catch, which ends the case without starting another
                            // device.
                            var firmware = firmwareCol.First(obj => obj.uid == fileTransfer.uid);
                            firmware.Status = MultilingualOperation.GetTransText("Complete");

                            progressBar.Value = 100;
                            tbPercent.Text = "100.0 %";

                            // An empty queue means every ticked device has reported, so the
                            // controls disabled in btnUpdate_Click are enabled again and a summary
                            // is shown.
                            if (firmwareList.Count > 0)
                            {
                                uint uid = firmwareList[0];
                                firmwareList.RemoveAt(0);
                                UpdateDevice(uid);
                            }
                            else
                            {
                                btn_Close.Content = MultilingualOperation.GetTransText("Close");
                                IsProgress = false;
                                cbb_VenderName.IsEnabled = true;
                                cbb_ModelName.IsEnabled = true;
                                btnPath.IsEnabled = true;
                                btnUpdate.IsEnabled = true;
                                WindowManager.ShowWindow(ButtonType.OkOnly,WindowType.InformationMessage,
                                    "All updates are completed.",
                    "You can check the result for each device in Status column.");
                            }
                        }
                        catch { }
                        break;
                    }
                // Only moves the progress bar; the row status is left as Updating.
                case UI_RESPONSE.FirmwareUpgrade_InProgress:
                    {
                        FileTransfer fileTransfer = e.Data as FileTransfer;
                        // An event for a device other than the one being updated, such as a late
                        // report, is dropped so the bar tracks only the current device.
                        if (currentUid != fileTransfer.uid)
                        {
                            break;
                        }
                        // The progress value is shown directly as a percentage, e.g. 42 becomes
                        // "42 %".
                        progressBar.Value = (double)fileTransfer.progress;
                        tbPercent.Text = fileTransfer.progress.ToString() + " %";
                        break;
                    }
                // Same queue handling as the OK case, but the row is marked Failed and the bar
                // keeps its last value.
                case UI_RESPONSE.FirmwareUpgrade_Failed:
                    {
                        FileTransfer fileTransfer = e.Data as FileTransfer;
                        ObservableCollection<FirmwareUpdateDiviceCollection> firmwareCol = 
                            devicegrid.ItemsSource as ObservableCollection<FirmwareUpdateDiviceCollection>;
                        try
                        {
                            var firmware = firmwareCol.First(obj => obj.uid == fileTransfer.uid);
                            firmware.Status = MultilingualOperation.GetTransText("Failed");

                            if (firmwareList.Count > 0)
                            {
                                uint uid = firmwareList[0];
                                firmwareList.RemoveAt(0);
                                UpdateDevice(uid);
                            }
                            else
                            {
                                btn_Close.Content = MultilingualOperation.GetTransText("Close");
                                IsProgress = false;
                                cbb_VenderName.IsEnabled = true;
                                cbb_ModelName.IsEnabled = true;
                                btnPath.IsEnabled = true;
                                btnUpdate.IsEnabled = true;
                                // The two translated sentences are joined and shown in one
                                // CommonWindow instead of through WindowManager.
                                string mes = MultilingualOperation.GetTransText("All updates are completed.")
                                    + MultilingualOperation.GetTransText("You can check the result for each device in Status column.");
                                CommonWindow win = new CommonWindow();
                                win.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                                win.WindowContents = mes;
                                win.WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.OkOnly;
                                win.Show();   
                            }
                        }
                        catch { }
                        break;
                    }
                // Other event descriptions fall out of the switch and are ignored.
                case UI_RESPONSE.RecordDiskChangeEvent:
                    break;
            }
        }

        /// <summary>
        /// currentUid is set before the request so that progress events for this device pass the
        /// filter in main_UIEvent. The name bytes come from tbFilePath.Text, which holds the file
        /// name only, not its full path.
        /// </summary>
        void UpdateDevice(uint uid)
        {
            currentUid = uid;

            ObservableCollection<FirmwareUpdateDiviceCollection> firmwareCol =
               devicegrid.ItemsSource as ObservableCollection<FirmwareUpdateDiviceCollection>;

            var firmware = firmwareCol.First(obj => obj.uid == uid);
            firmware.Status =MultilingualOperation.GetTransText("Updating");

            frimware.RequestFirmware(uid, ObjectByteArrayConverter.StringToByte(tbFilePath.Text), firmwareData);
        }

        /// <summary>
        /// Resets the bar, gathers the ticked uids in grid order, reads the file, locks the inputs
        /// and starts the first device.
        /// </summary>
        void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            tbPercent.Text = "0 %";
            progressBar.Value = 0;
            ObservableCollection<FirmwareUpdateDiviceCollection> firmwareCol =
               devicegrid.ItemsSource as ObservableCollection<FirmwareUpdateDiviceCollection>;

            // Clearing first means a new batch never inherits uids left over from a cancelled one.
            firmwareList.Clear();

            foreach (FirmwareUpdateDiviceCollection f in firmwareCol)
            {
                if (f.IsSelect)
                {
                    firmwareList.Add(f.uid);
                }
            }

            // With nothing ticked the file is not read and no state changes.
            if (firmwareList.Count == 0)
            {
                string title = MultilingualOperation.GetTransText("No item is selected.");

                CommonWindow errorWindow = new CommonWindow();
                errorWindow.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                errorWindow.WindowContents = title;
                errorWindow.WindowType = CommonClassLibrary.CommonWindow.WindowType.GaldanorMessage;
                errorWindow.WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.OkOnly;
                errorWindow.Show();
                return;
            }


            // File stays null until a file has been accepted in btnPath_Click.
            if (openFileDialog.File != null)
            {
                using (FileStream fileReader = openFileDialog.File.OpenRead())
                {
                    // The file length is cast to int and the file is read with a single Read call
                    // into a buffer of that size.
                    int size = (int)fileReader.Length;
                    firmwareData = new byte[size];
                    fileReader.Read(firmwareData, 0, firmwareData.Length);
                }
            }
            else
            {
                string title = MultilingualOperation.GetTransText("No path for the firmware file is specified.");

                CommonWindow errorWindow = new CommonWindow();
                errorWindow.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                errorWindow.WindowContents = title;
                errorWindow.WindowType = CommonClassLibrary.CommonWindow.WindowType.GaldanorMessage;
                errorWindow.WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.OkOnly;
                errorWindow.Show();
                return;
            }

            // The inputs stay disabled until main_UIEvent finds the queue empty, so the filter and
            // file cannot change during a batch.
            cbb_VenderName.IsEnabled = false;
            cbb_ModelName.IsEnabled = false;
            btnPath.IsEnabled = false;
            btnUpdate.IsEnabled = false;
            btn_Close.Content = MultilingualOperation.GetTransText("Cancel");
            IsProgress = true;

            {
                // Only the first device starts here; each later one is started from main_UIEvent.
                uint uid = firmwareList[0];
                firmwareList.RemoveAt(0);
                UpdateDevice(uid);
            }
        }

        void btnPath_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns a nullable bool, and only an explicit true is taken as a chosen
            // file.
            bool? DialogResult = openFileDialog.ShowDialog();
            if ((DialogResult!=null)&&(bool)DialogResult)
            {
                tbFilePath.Text = openFileDialog.File.Name;
            }
        }

        #region//检索VendorName或ModelName是否有数据//

        /// <summary>
        /// Returns true when Name equals any item in Data; a null Data returns false. For example,
        /// "A" in ["A", "B"] gives true.
        /// </summary>
        bool CheckVendorNameData(string Name, ObservableCollection<string> Data)
        {
            bool isCheck = false;
            if (Data != null)
            {
                var check = from item in Data where Name == item select item;
                foreach (var item in check)
                {
                    isCheck = true;
                }

            }
            return isCheck;
        }
        /// <summary>
        /// Works the same way as CheckVendorNameData.
        /// </summary>
        bool CheckModelNameData(string Name, ObservableCollection<string> Data)
        {
            bool isCheck = false;
            if (Data != null)
            {
                var check = from item in Data where Name == item select item;
                foreach (var item in check)
                {
                    isCheck = true;
                }

            }
            return isCheck;
        }
        #endregion

        #region//Set VendorName Data//
        /// <summary>
        /// Set VendorName Data
        /// </summary>


        void SetVendorName()
        {
            // Keeps each vendor name once, in the order first seen; for example, devices with
            // vendors X, Y, X give [X, Y].
            ObservableCollection<string> data = new ObservableCollection<string>();
            bool isCheck;
            var DevList = frimware.DeviceList();
            foreach (var device in DevList)
            {
                isCheck = CheckVendorNameData(device.vendor_name, data);
                if (!isCheck)
                {
                    data.Add(device.vendor_name);
                }
            }
            VendorNames = data;
           }
        #endregion


        #region//Set ModelName Data//
        /// <summary>
        /// Set ModelName Data
        /// </summary>
        void SetModelName()
        {
            // Collects device_name values from DisplayNameList, each kept once, using the vendor
            // check because the comparison is the same.
            ObservableCollection<string> data = new ObservableCollection<string>();
            bool isCheck;
            var vendorlist = frimware.DisplayNameList();
            foreach (var vendor in vendorlist)
            {
                isCheck = CheckVendorNameData(vendor.device_name, data);
                if (!isCheck)
                {
                    data.Add(vendor.device_name);
                }
            }
            ModelNames = data;
        }
        #endregion

        #region//Show DataGrid表示用監視间DataSet化&DataGridItems数値設定//

        /// <summary>
        /// Show DataGrid表示用監視间DataSet化&DataGridItems数値設定
        /// </summary>

        void VendorModelNameCheckDataList()
        {
            // If no filter was chosen yet, the first item of each combo box becomes the filter; an
            // empty combo box leaves the field null.
            if (SelectVendorname == null && cbb_VenderName.Items.Count > 0)
            {
                SelectVendorname = cbb_VenderName.Items[0].ToString();
            }
            if (SelectModelname == null && cbb_ModelName.Items.Count > 0)
            {
                SelectModelname = cbb_ModelName.Items[0].ToString();
            }
            ObservableCollection<FirmwareUpdateDiviceCollection> dataCol = new ObservableCollection<FirmwareUpdateDiviceCollection>();
            ObservableCollection<Device> devicelist = frimware.DeviceList();
            // A device is listed only if its vendor and display name match and bit 128 of unit_cap
            // is set; for example, unit_cap 129 passes and 1 does not.
            var deviceData = from item in devicelist where item.vendor_name == SelectVendorname && item.displayName == SelectModelname && (item.unit_cap & 128) != 0 select item;

            foreach (var device in deviceData)
            {
                FirmwareUpdateDiviceCollection fcol = new FirmwareUpdateDiviceCollection();
                fcol.DeviceName = device.name;
                fcol.Version = device.version;
                fcol.uid = device.uid;
                // Bit 1 of status decides the label: status 3 shows Ready, and status 2 shows
                // Disconnected.
                if ((device.status & 1) != 0)
                {
                    fcol.Status = MultilingualOperation.GetTransText("Ready");
                }
                else
                {
                    fcol.Status = MultilingualOperation.GetTransText("Disconnected");
                }
                dataCol.Add(fcol);
            }
            // A new collection replaces the grid's source, so ticks and statuses from earlier runs
            // are lost whenever the filter changes.
            devicegrid.ItemsSource = dataCol;
        }

        #endregion

        /// <summary>
        /// Acts as Cancel during a batch and closes the dialog otherwise.
        /// </summary>
        void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            if (IsProgress)
            {
                ObservableCollection<FirmwareUpdateDiviceCollection> firmwareCol =
                    devicegrid.ItemsSource as ObservableCollection<FirmwareUpdateDiviceCollection>;
                // Only devices still waiting in the queue are marked Failed; the device being
                // updated is no longer in the queue and keeps its status.
                foreach (FirmwareUpdateDiviceCollection f in firmwareCol)
                {
                    if (firmwareList.Contains(f.uid))
                    {
                        f.Status = MultilingualOperation.GetTransText("Failed");
                    }
                }
                btn_Close.Content = MultilingualOperation.GetTransText("Close");
                IsProgress = false;
                // With the queue empty, the next OK or Failed event for the current device ends
                // the batch instead of starting another one.
                firmwareList.Clear();
            }
            else
            {
                // Setting DialogResult closes the ChildWindow.
                DialogResult = true;
            }
        }

        #region//下拉选择//

        /// <summary>
        /// A vendor change only stores the name; the grid is rebuilt when the model changes.
        /// </summary>
        void cbb_VenderName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectVendorname = cbb_VenderName.SelectedItem as string;
        }

        void cbb_ModelName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared, and the filter is left unchanged
            // in that case.
            if (e.AddedItems.Count > 0)
            {
                SelectModelname = e.AddedItems[0].ToString();

                VendorModelNameCheckDataList();
            }
        }
        #endregion
    }
}
