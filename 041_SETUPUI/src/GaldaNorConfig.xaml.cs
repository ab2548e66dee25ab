/*
 * Runs a dialog that exports or imports device configuration for chosen categories through the
 * shared MainSystem instance. Six category flags and an "all" flag stay in step through their
 * property setters, and each change is announced through PropertyChanged. The Export and Import
 * radio buttons decide which path box and buttons are enabled. The action buttons check the file
 * name and the selection, lock the controls and send a request through main.DataManObj. Results
 * arrive later through main.UIEvent, which is handled only while the window is loaded: it writes
 * exported bytes, shows progress and unlocks the controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;
using CommonClassLibrary;
using SETUP_UI.Common;
using CommonClassLibrary.CommonWindow;
using DataMan.Utility;
using SETUP_UI.Common.Main;
using LangLib_SL;
using System.IO;

namespace SETUP_UI
{
    public partial class GaldaNorConfig : ChildWindow, INotifyPropertyChanged
    {
         /// <summary>
         /// Backing fields for the bindable properties below. The setters, not these fields, carry
         /// the sync logic, so code should assign the properties.
         /// </summary>
         private volatile bool isAll;
        private volatile bool isHardware;
        private volatile bool isRecording;
        private volatile bool isEvent;
        private volatile bool isBackup;
        private volatile bool isNetwork;
        private volatile bool isSystem;
        private volatile bool isExport;
        private volatile bool isImport;
        /// <summary>
        /// Hold only the bare file name from a dialog, not a full path; see the two browse
        /// handlers.
        /// </summary>
        private volatile string exportPath, importPath;

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Derived "every category is on" view, with no field of its own. Reading it is true only
        /// when all six category flags are true. Assigning it writes the same value to all six, and
        /// each of those setters then re-checks IsAll.
        /// </summary>
        public bool IsAllCheck
        {
            get { return this.IsHardware && this.IsRecording && this.IsEvent && this.IsBackup && this.IsNetwork && this.IsSystem; }
            set 
            {
                this.IsHardware = value; 
                this.IsRecording = value;
                this.IsEvent = value;
                this.IsBackup = value;
                this.IsNetwork = value;
                this.IsSystem = value;
            }
        }

        #region Set Properties

        /// <summary>
        /// Setting true turns every category on. Setting false turns them all off only when they
        /// were all on, so an IsAll of false caused by unticking one category leaves the others
        /// ticked. Trace, starting from all off: IsAll=true sets IsHardware=true; IsAllCheck is
        /// still false, so that setter drops IsAll to false. The middle categories then change
        /// nothing. The last one, IsSystem, makes IsAllCheck true and raises IsAll back to true,
        /// which sets all six again and ends the loop.
        /// </summary>
        public bool IsAll
        {
            get { return this.isAll; }
            set 
            {
                this.isAll = value;
                RaisePropertyChanged("IsAll");
                if (this.isAll)
                {
                    IsAllCheck = true;
                }
                else
                {
                    if (IsAllCheck)
                        IsAllCheck = false;
                }
            }
        }

        /// <summary>
        /// Same pattern in each category setter: after storing the value, IsAll is raised when all
        /// six are now on and lowered otherwise. The !IsAll and IsAll guards stop the two setters
        /// from calling each other without end.
        /// </summary>
        public bool IsHardware
        {
            get { return this.isHardware; }
            set 
            {
                this.isHardware = value;
                RaisePropertyChanged("IsHardware");
                if (IsAllCheck)
                {
                    if(!IsAll)
                        IsAll = true;
                }
                else
                {
                    if (IsAll)
                        IsAll = false;
                }
            }
        }

        public bool IsRecording
        {
            get { return this.isRecording; }
            set 
            {
                this.isRecording = value;
                RaisePropertyChanged("IsRecording");
                if (IsAllCheck)
                {
                    if (!IsAll)
                        IsAll = true;
                }
                else
                {
                    if (IsAll)
                        IsAll = false;
                }
            }
        }

        public bool IsEvent
        {
            get { return this.isEvent; }
            set 
            {
                this.isEvent = value;
                RaisePropertyChanged("IsEvent");
                
                if (IsAllCheck)
                {
                    if (!IsAll)
                        IsAll = true;
                }
                else
                {
                    if (IsAll)
                        IsAll = false;
                }
            }
        }

        public bool IsBackup
        {
            get { return this.isBackup; }
            set 
            {
                this.isBackup = value;
                RaisePropertyChanged("IsBackup");
                if (IsAllCheck)
                {
                    if (!IsAll)
                        IsAll = true;
                }
                else
                {
                    if (IsAll)
                        IsAll = false;
                }
            }
        }

        public bool IsNetwork
        {
            get { return this.isNetwork; }
            set 
            {
                this.isNetwork = value;
                RaisePropertyChanged("IsNetwork");
                if (IsAllCheck)
                {
                    if (!IsAll)
                        IsAll = true;
                }
                else
                {
                    if (IsAll)
                        IsAll = false;
                }
            }
        }

        public bool IsSystem
        {
            get { return this.isSystem; }
            set 
            {
                this.isSystem = value;
                RaisePropertyChanged("IsSystem");
                if (IsAllCheck)
                {
                    if (!IsAll)
                        IsAll = true;
                }
                else
                {
                    if (IsAll)
                        IsAll = false;
                }
            }
        }

        /// <summary>
        /// Flag exposed for binding; rbImport_Click sets it and the Export radio handler and
        /// btn_Import_Click clear it.
        /// </summary>
        public bool IsImport
        {
            get { return this.isImport; }
            set
            {
                this.isImport = value;
                RaisePropertyChanged("IsImport");
            }
        }

        #endregion

       

        #region Get Properties

        /// <summary>
        /// Set from the save dialog and read by btn_Export_Click, which expects a four-character
        /// extension at the end.
        /// </summary>
        public string ExportPath
        {
            get { return this.exportPath; }
            set 
            {
                this.exportPath = value;
                RaisePropertyChanged("ExportPath");
            }
        }

        public string ImportPath
        {
            get { return this.importPath; }
            set 
            {
                this.importPath = value;
                RaisePropertyChanged("ImportPath");
            }
        }
        #endregion

        /// <summary>
        /// Both dialogs are kept as fields because the chosen file is used later: OpenFile on the
        /// save dialog when export bytes come back, File.OpenRead on the open dialog when
        /// importing.
        /// </summary>
        SaveFileDialog saveFileDialog = new SaveFileDialog { DefaultExt="cab", Filter="BribeNex ware Config Files (*.cab)|*.cab"};
        OpenFileDialog openFileDialog = new OpenFileDialog { Filter="BribeNex ware Config Files (*.cab)|*.cab"};
        /// <summary>
        /// Shared singleton that sends requests through DataManObj and raises UIEvent with their
        /// results.
        /// </summary>
        MainSystem main;
        
        /// <summary>
        /// Event wiring happens after InitializeComponent, because the named controls only exist
        /// once that call has run.
        /// </summary>
        public GaldaNorConfig()
        {
            main = MainSystem.Instance();

            InitializeComponent();

            SetLanguage();

            btn_Close.Click += (b, c) => this.DialogResult = false;
            rbImport.Click += (b, c) => rbImport_Click();
            rbExport.Click += (b, c) => rbExport_Click();
            btn_Export.Click += new RoutedEventHandler(btn_Export_Click);
            btn_ExportFile_D.Click += new RoutedEventHandler(btn_ExportFile_D_Click);

            btn_Import.Click += new RoutedEventHandler(btn_Import_Click);
            btn_Import_D.Click += new RoutedEventHandler(btn_Import_D_Click);
            
            // The UIEvent handler is attached on Loaded and detached on Unloaded, so a closed
            // window gets no further results. Removing a freshly built delegate works because
            // delegates for the same method and target compare equal.
            this.Loaded += (b, c) => main.UIEvent += new SETUP_UI.Common.Main.MainSystem.UIEventSink(main_UIEvent);
            this.Unloaded += (b, c) => main.UIEvent -= new SETUP_UI.Common.Main.MainSystem.UIEventSink(main_UIEvent);

            // Opens in export mode, which through IsAll=true ticks all categories.
            rbExport.IsChecked = true;
            rbExport_Click();
        }

        #region event Method

        /// <summary>
        /// Export mode: enables only the export path box and buttons and ticks every category.
        /// </summary>
        void rbExport_Click()
        {
            IsImport = false;
            IsAll = true;
            btn_Export.IsEnabled = true;
            tbPathExport.IsEnabled = true;
            btn_ExportFile_D.IsEnabled = true;
            btn_Import.IsEnabled = false;
            tbPathImport.IsEnabled = false;
            btn_Import_D.IsEnabled = false;
        }

        /// <summary>
        /// Import mode: enables only the import controls. IsAll=false clears the categories only if
        /// all of them were ticked, so the user then picks which ones to import.
        /// </summary>
        void rbImport_Click()
        {
            IsImport = true;
            IsAll = false;
            btn_Export.IsEnabled = false;
            tbPathExport.IsEnabled = false;
            btn_ExportFile_D.IsEnabled = false;
            btn_Import.IsEnabled = true;
            tbPathImport.IsEnabled = true;
            btn_Import_D.IsEnabled = true;
        }

        #endregion

        /// <summary>
        /// Sets captions from MultilingualOperation's translations.
        /// </summary>
        public void SetLanguage()
        {
            this.Title = MultilingualOperation.GetTransText("Import/Export BribeNex ware configuration");
            this.cbAll.Content = MultilingualOperation.GetTransText("All");
            this.cbHardware.Content = MultilingualOperation.GetTransText("Hardware");
            this.cbRecording.Content = MultilingualOperation.GetTransText("Recording");
            this.cbEvent.Content = MultilingualOperation.GetTransText("Event");
            this.cbBackup.Content = MultilingualOperation.GetTransText("Backup");
            this.cbNetwork.Content = MultilingualOperation.GetTransText("Network");
            this.cbSystem.Content = MultilingualOperation.GetTransText("System");
            this.rbExport.Content = MultilingualOperation.GetTransText("Export");
            this.btn_Export.Content = MultilingualOperation.GetTransText("Export");
            this.rbImport.Content = MultilingualOperation.GetTransText("Import");
            this.btn_Import.Content = MultilingualOperation.GetTransText("Import");
            this.btn_Close.Content = MultilingualOperation.GetTransText("Close");
        }

        #region MainSystem Event Handler
        /// <summary>
        /// Handles the asynchronous replies to the requests sent by the Export and Import buttons.
        /// Each final case re-enables the radio buttons and Close, which those buttons had
        /// disabled.
        /// </summary>
        void main_UIEvent(object sender, UIEventArgs e)
        {
            switch (e.Description)
            {
                case UI_RESPONSE.ConfigExport_OK:

                    // Export according to configuration selected by user
                    byte[] array = e.Data as byte[];
                    // The reply carries the configuration as bytes, and they are written into the
                    // file the user picked in the save dialog.
                    Stream writeFile = saveFileDialog.OpenFile();
                    writeFile.Write(array, 0, array.Length);
                    writeFile.Flush();
                    writeFile.Close();
                    // Export has no progress case, so the bar goes straight from 0 to 100.
                    progressBar.Value = 100;
                    tbPercent.Text = "100";
                    
                    WindowManager.ShowWindow(ButtonType.Close, WindowType.Information, "Export Complete");
                    rbExport_Click();
                    rbImport.IsEnabled = true;
                    rbExport.IsEnabled = true;
                    btn_Close.IsEnabled = true;
                    break;
                // Export failure only resets the controls, with no message shown.
                case UI_RESPONSE.ConfigExport_Fail:
                    rbExport_Click();
                    rbImport.IsEnabled = true;
                    rbExport.IsEnabled = true;
                    btn_Close.IsEnabled = true;
                    break;
                case UI_RESPONSE.ConfigImport_OK:
                    progressBar.Value = 100;
                    tbPercent.Text = "100";
                    WindowManager.ShowWindow(ButtonType.Close, WindowType.Information, "Import Complete");
                    rbImport_Click();
                    rbImport.IsEnabled = true;
                    rbExport.IsEnabled = true;
                    btn_Close.IsEnabled = true;
                    break;
                // Import progress comes as a FileTransfer whose progress value is used directly as
                // the percentage.
                case UI_RESPONSE.ConfigImport_Progress:
                    DataMan.InterfaceParams.FileTransfer TransferInfo = e.Data as DataMan.InterfaceParams.FileTransfer;
                    progressBar.Value = TransferInfo.progress;
                    tbPercent.Text = TransferInfo.progress.ToString();
                    break;

                case UI_RESPONSE.ConfigImport_Fail:
                    WindowManager.ShowWindow(ButtonType.Close, WindowType.Information, "Import failed. The config file is invalid.");
                    rbImport_Click();
                    rbImport.IsEnabled = true;
                    rbExport.IsEnabled = true;
                    btn_Close.IsEnabled = true;
                    break;
                // This reply closes any popup and then this window.
                case UI_RESPONSE.ResponseObjectList_OK:
                    WindowManager.ClosePopupWindow();
                    this.Close();
                    break;
                default:
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Only the file name is kept for display and for the request. The file itself is opened
        /// later through openFileDialog.File.
        /// </summary>
        void btn_Import_D_Click(object sender, RoutedEventArgs e)
        {
            bool? dilogResult = openFileDialog.ShowDialog();
            if (dilogResult != null && (bool)dilogResult)
            {
                ImportPath = openFileDialog.File.Name;
            }
        }
        /// <summary>
        /// Accepts a name only if every character is a letter, a digit or one of - _ ( ) [ ] { }
        /// and the period. An empty name passes the loop and returns true.
        /// </summary>
        private bool IsValidFileName(string name)
        {
            // Rejects the name at once when AnsiUtil.GetAnsiCount returns more than the name's
            // character count.
            if (AnsiUtil.GetAnsiCount(name) > name.Length)
                return false;

            foreach (char c in name)
            {
                if (!(Char.IsLetter(c) || Char.IsNumber(c) || c == '-' || c == '_' || c == '(' || c == ')' || c == '[' || c == ']' || c == '{' || c == '}' || c == '.'))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Checks in this order: a path is set, the name without its extension is valid, at least
        /// one category is ticked, the file is small enough. Only then does it lock the controls
        /// and send the request.
        /// </summary>
        void btn_Import_Click(object sender, RoutedEventArgs e)
        {
            if (ImportPath == null || ImportPath == "")
            {
                WindowManager.ShowWindow(ButtonType.Close, WindowType.Warning, "Please specify a path to import files.");
                return;
            }
            // Strips the last four characters, the extension: "backup.cab" becomes "backup".
            string file_name = ImportPath.Substring(0, ImportPath.Length - 4);
            if (!IsValidFileName(file_name))
            {
                WindowManager.ShowWindow(ButtonType.Close, WindowType.Information, MultilingualOperation.GetTransText("Please enter a valid file name.") + "\r\n" + 
                    MultilingualOperation.GetTransText("File name can contain only the following characters: Letters, numbers, -, _, (,), [,], {,}"));
                return;
            }

            // Builds a bit mask with one ConfigType flag for each ticked checkbox. Zero means
            // nothing was selected.
            uint selectMode = 0;
            if (this.cbHardware.IsChecked == true)
                selectMode |= (uint)DataMan.InterfaceParams.ConfigType.HardWare; ;
            if (this.cbRecording.IsChecked == true)
                selectMode |= (uint)DataMan.InterfaceParams.ConfigType.Recording;
            if (this.cbEvent.IsChecked == true)
                selectMode |= (uint)DataMan.InterfaceParams.ConfigType.Event;
            if (this.cbBackup.IsChecked == true)
                selectMode |= (uint)DataMan.InterfaceParams.ConfigType.Backup;
            if (this.cbNetwork.IsChecked == true)
                selectMode |= (uint)DataMan.InterfaceParams.ConfigType.Network;
            if (this.cbSystem.IsChecked == true)
                selectMode |= (uint)DataMan.InterfaceParams.ConfigType.System;
            if (selectMode == 0)
            {
                WindowManager.ShowWindow(ButtonType.Close, WindowType.Warning, "No item is selected.");
                return;
            }
            // Opens the file picked in the open dialog; the stream is passed with the request.
            FileStream file = openFileDialog.File.OpenRead();
            // A file of 3,000,000 bytes or more gets the invalid-file message and is not sent.
            if (file.Length < 3000000)
            {
                progressBar.Value = 0;
                tbPercent.Text = "0";

                rbExport.IsEnabled = false;
                rbImport.IsEnabled = false;
                btn_Import_D.IsEnabled = false;
                btn_Import.IsEnabled = false;
                btn_Close.IsEnabled = false;

                // The controls stay disabled until a ConfigImport OK or Fail reply reaches
                // main_UIEvent.
                main.DataManObj.RequestConfigImport(
                    2,
                    9,
                    selectMode,
                    ObjectByteArrayConverter.StringToByte(importPath),
                    file);
            }
            else
            {
                WindowManager.ShowWindow(ButtonType.Close, WindowType.Information, "Import failed. The config file is invalid.");
            }
            // Cleared on every path past the selection check, whether the request was sent or the
            // file was rejected for its size.
            IsImport = false;
        }

        /// <summary>
        /// Keeps only SafeFileName, the name without a folder.
        /// </summary>
        void btn_ExportFile_D_Click(object sender, RoutedEventArgs e)
        {
            bool? dilogResult = saveFileDialog.ShowDialog();
            if (dilogResult != null && (bool)dilogResult)
            {
                ExportPath = saveFileDialog.SafeFileName;
            }
        }

        /// <summary>
        /// Checks run in this order: a path is set, the name is valid, a category is ticked.
        /// Empty-path and empty-selection warnings use a CommonWindow directly, while the name
        /// error goes through WindowManager.
        /// </summary>
        void btn_Export_Click(object sender, RoutedEventArgs e)
        {
            if (ExportPath == null || ExportPath == "")
            {
                new CommonWindow { WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"), WindowContents = MultilingualOperation.GetTransText("Please specify a path to export files."), WindowButtonType = ButtonType.Close, WindowType = WindowType.Warning }.Show();
                return;
            }
            // As in import, the last four characters are dropped before the name check, so
            // "cfg.cab" is checked as "cfg".
            string file_name = ExportPath.Substring(0, ExportPath.Length - 4);
            if (!IsValidFileName(file_name))
            {
                WindowManager.ShowWindow(ButtonType.Close, WindowType.Information, MultilingualOperation.GetTransText("Please enter a valid file name.") + "\r\n" +
                    MultilingualOperation.GetTransText("File name can contain only the following characters: Letters, numbers, -, _, (,), [,], {,}"));
                return;
            }
            // Reads the category properties, whereas import reads the checkboxes' IsChecked
            // values.
            if (IsHardware == false && IsRecording == false && IsEvent == false && IsBackup == false && IsNetwork == false && IsSystem == false)
            {
                new CommonWindow { WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"), WindowContents = MultilingualOperation.GetTransText("No item is selected."), WindowButtonType = ButtonType.Close, WindowType = WindowType.Warning }.Show();
                return;
            }
            progressBar.Value = 0;
            tbPercent.Text = "0";

            btn_Export.IsEnabled = false;
            btn_ExportFile_D.IsEnabled = false;
            btn_Close.IsEnabled = false;

            // The request gets this fixed folder joined with the chosen file name, while the
            // returned bytes are written locally through the save dialog.
            string path = @"D:\BribeNex ware\Bin\Bin\Service\" + ExportPath;
            main.DataManObj.RequestConfigExport(2, 9, ObjectByteArrayConverter.StringToByte(path));

            // Radio buttons stay locked until the export OK or Fail reply re-enables them.
            rbExport.IsEnabled = false;
            rbImport.IsEnabled = false;
        }
    }
}
