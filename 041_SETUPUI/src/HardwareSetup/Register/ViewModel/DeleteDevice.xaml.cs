/*
 * Confirmation dialog for removing a registered device, optionally together with its recording
 * files. The caller sets SelectDeviceUid before showing it, and the checkbox keeps
 * IsDeleteRecordingFiles in step. Delete or Enter first clears the device's cached entry in site
 * isolated storage, then asks RegisterSystem to delete the device. Delete and Cancel both close
 * the dialog with DialogResult false.
 */
namespace SETUP_UI.HardwareSetup.Register.ViewModel
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using LangLib_SL;
    using SETUP_UI.Common;
    using System.Windows.Browser;
    using System.IO.IsolatedStorage;
    using System.Windows.Input;


    public partial class DeleteDevice : ChildWindow
    {
        /// <summary>
        /// Registered with null metadata, so it stays false until the checkbox is checked.
        /// </summary>
        public static readonly DependencyProperty IsDeleteRecordingFilesProperty =
            DependencyProperty.Register("IsDeleteRecordingFiles", typeof(bool), typeof(DeleteDevice), null);

        /// <summary>
        /// Defaults to 0, so a caller that never sets it sends uid 0 to the delete.
        /// </summary>
        public static readonly DependencyProperty SelectDeviceUidProperty =
            DependencyProperty.Register("SelectDeviceUid", typeof(uint), typeof(DeleteDevice), null);

        public event DeleteRecordingFilesEventHandler DeleteRecordingFiles;

        private RegisterSystem Rs = RegisterSystem.Instance();

 
        public DeleteDevice()
        {
            InitializeComponent();          
            this.btn_Delete.Click += new RoutedEventHandler(btn_Delete_Click);
            this.btn_Cancel.Click += new RoutedEventHandler(btn_Cancel_Click);
            this.cb_Isdelete.Checked += new RoutedEventHandler(cb_Isdelete_Checked);
            this.cb_Isdelete.Unchecked += new RoutedEventHandler(cb_Isdelete_Unchecked);
            // Pressing Enter anywhere in the window deletes, the same as clicking Delete.
            this.KeyDown += new KeyEventHandler(HookKeyDown);
            this.Title = MultilingualOperation.GetTransText("Delete Device");
            this.txt.Text = MultilingualOperation.GetTransText("Are you sure you want to delete the selected device?");
            this.cb_Isdelete.Content = MultilingualOperation.GetTransText("Delete the recording files.");
            this.btn_Delete.Content = MultilingualOperation.GetTransText("Delete");
            this.btn_Cancel.Content = MultilingualOperation.GetTransText("Cancel");
        }

        private void HookKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                DoDeleteDevice();
            }
        }

        public bool IsDeleteRecordingFiles
        {
            get { return (bool)GetValue(IsDeleteRecordingFilesProperty); }
            set { SetValue(IsDeleteRecordingFilesProperty, value); }
        }

        public uint SelectDeviceUid
        {
            get { return (uint)GetValue(SelectDeviceUidProperty); }
            set { SetValue(SelectDeviceUidProperty, value); }
        }

        /// <summary>
        /// Passes the current flag, which is whatever the last Checked or Unchecked event left.
        /// </summary>
        private void DeleteDeviceInfo(uint uid)
        { 
            Rs.DeleteDevice(uid, this.IsDeleteRecordingFiles);
        }


        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            DoDeleteDevice();     
        }

        private void DoDeleteDevice()
        {
            IsolatedStorageSettings iss = IsolatedStorageSettings.SiteSettings;
            // The key joins the fixed prefix with the uid, e.g. uid 12 gives "WebLiveSource12", so
            // the stored entry for that uid is removed along with the device.
            string key = string.Format("WebLiveSource{0}", this.SelectDeviceUid);
            // The Contains check makes this a no-op when nothing was stored for the uid.
            if (iss.Contains(key))
            {
                iss.Remove(key);
            }
            DeleteDeviceInfo(this.SelectDeviceUid);
            // Sets the same false result as Cancel, which closes the ChildWindow.
            this.DialogResult = false;
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// The Checked and Unchecked handlers mirror the checkbox into the dependency property.
        /// </summary>
        private void cb_Isdelete_Checked(object sender, RoutedEventArgs e)
        {
            this.IsDeleteRecordingFiles = true;
        }

        private void cb_Isdelete_Unchecked(object sender, RoutedEventArgs e)
        {
            this.IsDeleteRecordingFiles = false;
        }

    }
}
