/*
 * Lets the user edit where a scheduled backup is written: a media type (external USB disk or
 * network drive), a path, and a network ID and password. SetLanguage fills the media combo box
 * before SetNiwDestinationData loads a VNP_BACKUP_SCHEDULE into the controls, and IsChanged
 * compares the controls against such a record. Selecting a media item flows through
 * cb_Media_SelectionChanged into ScheduleBackupMediaSelectTypeIndex. Its callback shows or
 * collapses the ID and password fields, and collapsing clears their values. Each dependency
 * property's static callback forwards to an instance method, which a subclass can override.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Interop;
using System.Windows.Resources;

using CommonClassLibrary;
using DataMan.API;
using DataMan.CompoMgr;
using DataMan.CommObject;
using DataMan.CommObject.TypeConvert;
using DataMan.Structs.Codec_Structs;
using DataMan.Structs;
using DataMan.Enums;
using DataMan.Utility;
using SETUP_UI.Common;
using LangLib_SL;

namespace SETUP_UI.BackUp.Schedule
{
    public partial class BackUpDestination : UserControl
    {
        #region Dependency Property
        /// <summary>
        /// Dependency Property
        /// </summary>
        public int MediaComboBoxSelectIndex
        {
            get { return (int)GetValue(MediaComboBoxSelectIndexProperty); }
            set { SetValue(MediaComboBoxSelectIndexProperty, value); }
        }

        public string ScheduleBackupPath
        {
            get { return (string)GetValue(ScheduleBackupPathProperty); }
            set { SetValue(ScheduleBackupPathProperty, value); }
        }

        public bool IsScheduleBackupPathEnable
        {
            get { return (bool)GetValue(IsScheduleBackupPathEnableProperty); }
            set { SetValue(IsScheduleBackupPathEnableProperty, value); }
        }

        public string ScheduleBackupNetworkUserID
        {
            get { return (string)GetValue(ScheduleBackupNetworkUserIDProperty); }
            set { SetValue(ScheduleBackupNetworkUserIDProperty, value); }
        }

        public string ScheduleBackupNetworkUserPassword
        {
            get { return (string)GetValue(ScheduleBackupNetworkUserPasswordProperty); }
            set { SetValue(ScheduleBackupNetworkUserPasswordProperty, value); }
        }

        public bool IsScheduleBackupMediaTypeEnable
        {
            get { return (bool)GetValue(IsScheduleBackupMediaTypeEnableProperty); }
            set { SetValue(IsScheduleBackupMediaTypeEnableProperty, value); }
        }

        public Visibility ScheduleBackupNetworkUserIDVisibility
        {
            get { return (Visibility)GetValue(ScheduleBackupNetworkUserIDVisibilityProperty); }
            set { SetValue(ScheduleBackupNetworkUserIDVisibilityProperty, value); }
        }

        public Visibility ScheduleBackupNetworkUserPasswordVisibility
        {
            get { return (Visibility)GetValue(ScheduleBackupNetworkUserPasswordVisibilityProperty); }
            set { SetValue(ScheduleBackupNetworkUserPasswordVisibilityProperty, value); }
        }

        public int ScheduleBackupMediaSelectTypeIndex
        {
            get { return (int)GetValue(ScheduleBackupMediaSelectTypeIndexProperty); }
            set { SetValue(ScheduleBackupMediaSelectTypeIndexProperty, value); }
        }
        #endregion
        #region Construcutor
        /// <summary>
        /// Hooks up the combo box and password handlers, then fills the texts and combo items so
        /// that later loads find a non-empty item list.
        /// </summary>
        public BackUpDestination()
        {
            InitializeComponent();

            this.cb_Media.SelectionChanged += new SelectionChangedEventHandler(cb_Media_SelectionChanged);
            this.tbox_Password.KeyDown += new KeyEventHandler(tbox_Password_KeyDown);
            SetLanguage();
        }

        private void tbox_Password_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl is rejected here, with a translated error. The result handler puts focus back
            // in the password box once the error window closes, so the user can keep typing.
            if (e.Key == Key.Ctrl) 
            {
                CommonWindow.WindowManager.ShowErrWindow(
                    new CommonWindow.SelectedChildWindowExResultEventHandler((s, args) =>
                    {
                        tbox_Password.Focus();
                    }),
                    MultilingualOperation.GetTransText("An invalid character or key\u00A0was entered."));
            }
        }

        /// <summary>
        /// Can be called again, for example after a language change; clearing first keeps the combo
        /// box from gaining duplicate entries.
        /// </summary>
        public void SetLanguage()
        {
            tb_Media.Text = MultilingualOperation.GetTransText("Media");
            tb_Path.Text = MultilingualOperation.GetTransText("Path");
            tb_ID.Text = MultilingualOperation.GetTransText("ID");
            tb_Password.Text = MultilingualOperation.GetTransText("Password");
            cb_Media.Items.Clear();
            // The order of these items matters: index 0 is the USB disk and index 1 the network
            // drive, matching server_type minus one in IsChanged and SetNiwDestinationData.
            cb_Media.Items.Add(MultilingualOperation.GetTransText("External USB HDD"));
            cb_Media.Items.Add(MultilingualOperation.GetTransText("Network Drive"));
        }

        #endregion
        #region Method
        /// <summary>
        /// Reads the controls directly rather than the dependency properties and returns true at
        /// the first field that differs, in the order media, path, ID, password. For example,
        /// server_type 2 with the combo box on index 0 returns true at once.
        /// </summary>
        public bool IsChanged(VNP_BACKUP_SCHEDULE backupSchedule)
        {
            // server_type is 1-based while the combo index is 0-based, so server_type 1 maps to 0
            // and 2 maps to 1.
            if (cb_Media.SelectedIndex != ((int)backupSchedule.server_type - 1))
                return true;

            // Byte-array fields are converted to strings for comparison, so the result depends on
            // how ByteArrayToString turns the stored bytes into text.
            if (tbox_Path.Text != ObjectByteArrayConverter.ByteArrayToString(backupSchedule.drive_path))
                return true;

            if (tbox_ID.Text != ObjectByteArrayConverter.ByteArrayToString(backupSchedule.nas_id))
                return true;

            if (tbox_Password.Password != ObjectByteArrayConverter.ByteArrayToString(backupSchedule.nas_pwd))
                return true;

            return false;
        }

        /// <summary>
        /// Does nothing if the combo box has no items yet, so SetLanguage must run first.
        /// </summary>
        public void SetNiwDestinationData(VNP_BACKUP_SCHEDULE backupSchedule)
        {
            if (cb_Media.Items.Count > 0)
            {
                // Setting the index raises SelectionChanged, which updates
                // ScheduleBackupMediaSelectTypeIndex and with it the visibility of the ID and
                // password fields.
                cb_Media.SelectedIndex = (int)backupSchedule.server_type - 1;
                this.ScheduleBackupPath = ObjectByteArrayConverter.ByteArrayToString(backupSchedule.drive_path);
                // ID and password are only loaded for a network drive; for any other type they
                // keep whatever values they already had.
                if ((int)backupSchedule.server_type == 2)
                {
                    this.ScheduleBackupNetworkUserID = ObjectByteArrayConverter.ByteArrayToString(backupSchedule.nas_id);
                    this.ScheduleBackupNetworkUserPassword = ObjectByteArrayConverter.ByteArrayToString(backupSchedule.nas_pwd);
                }
            }
        }

        /// <summary>
        /// Media type and path are switched through dependency properties, while the ID and
        /// password boxes are switched directly.
        /// </summary>
        public void SetControlEnable(bool IsEnable)
        {
            this.IsScheduleBackupMediaTypeEnable = IsEnable;
            this.IsScheduleBackupPathEnable = IsEnable;
            tbox_ID.IsEnabled = IsEnable;
            tbox_Password.IsEnabled = IsEnable;
        }

        public void InitControls()
        {
            // An index of -1 clears the selection. If an item was selected, this raises
            // SelectionChanged with -1, which the media-type callback treats like a network drive
            // and shows the ID and password fields.
            this.cb_Media.SelectedIndex = -1;
            this.tbox_Path.Text = "";
            this.tbox_ID.Text = "";
            this.tbox_Password.Password = "";
        }
        #endregion
        #region Dependency Event
        /// <summary>
        /// Instance counterparts of the static property-changed callbacks. The six hooks from here
        /// to the media-type enable hook do nothing in this class.
        /// </summary>
        protected virtual void OnMediaComboBoxSelectIndexChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnScheduleBackupPathChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        protected virtual void OnIsScheduleBackupPathEnableChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        protected virtual void OnScheduleBackupNetworkUserIDChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        protected virtual void OnScheduleBackupNetworkUserPasswordChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        protected virtual void OnIsScheduleBackupMediaTypeEnableChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Collapsing the ID field also clears its value, so a hidden field keeps no stale network
        /// ID.
        /// </summary>
        protected virtual void OnScheduleBackupNetworkUserIDVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
            Visibility NewValue = (Visibility)e.NewValue;
            if (NewValue == Visibility.Collapsed)
            {
                this.ScheduleBackupNetworkUserID = "";
            }
        }

        protected virtual void OnScheduleBackupNetworkUserPasswordVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
            Visibility NewValue = (Visibility)e.NewValue;
            if (NewValue == Visibility.Collapsed)
            {
                this.ScheduleBackupNetworkUserPassword = "";
            }
        }

        /// <summary>
        /// Only index 0, the USB disk, hides the credential fields; every other value, including 1
        /// and -1, shows them.
        /// </summary>
        protected virtual void OnScheduleBackupMediaSelectTypeIndexChanged(DependencyPropertyChangedEventArgs e)
        {
            int SelectedIndex = (int)e.NewValue;
            // Index 0 is also this property's default, and a dependency property raises no
            // callback when its value does not change. The first selection of index 0 therefore
            // runs no callback, but both visibilities already default to Collapsed.
            if (SelectedIndex == 0)
            {
                this.ScheduleBackupNetworkUserIDVisibility = Visibility.Collapsed;
                this.ScheduleBackupNetworkUserPasswordVisibility = Visibility.Collapsed;
            }
            else
            {
                this.ScheduleBackupNetworkUserIDVisibility = Visibility.Visible;
                this.ScheduleBackupNetworkUserPasswordVisibility = Visibility.Visible;
            }
        }
        #endregion
        #region DependencyProperty Event
        /// <summary>
        /// Defaults are 0 for the indexes, an empty string for the texts, and false for the enable
        /// flags. Each callback is the static forwarder of the same name below.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MediaComboBoxSelectIndexProperty = System.Windows.DependencyProperty.Register("MediaComboBoxSelectIndex", typeof(int), typeof(BackUpDestination), new PropertyMetadata(0, new PropertyChangedCallback(OnMediaComboBoxSelectIndexChanged)));

        public static readonly System.Windows.DependencyProperty ScheduleBackupPathProperty = System.Windows.DependencyProperty.Register("ScheduleBackupPath", typeof(string), typeof(BackUpDestination), new PropertyMetadata("", new PropertyChangedCallback(OnScheduleBackupPathChanged)));

        public static readonly System.Windows.DependencyProperty IsScheduleBackupPathEnableProperty = System.Windows.DependencyProperty.Register("IsScheduleBackupPathEnable", typeof(bool), typeof(BackUpDestination), new PropertyMetadata(false, new PropertyChangedCallback(OnIsScheduleBackupPathEnableChanged)));

        public static readonly System.Windows.DependencyProperty ScheduleBackupNetworkUserIDProperty = System.Windows.DependencyProperty.Register("ScheduleBackupNetworkUserID", typeof(string), typeof(BackUpDestination), new PropertyMetadata("", new PropertyChangedCallback(OnScheduleBackupNetworkUserIDChanged)));

        public static readonly System.Windows.DependencyProperty ScheduleBackupNetworkUserPasswordProperty = System.Windows.DependencyProperty.Register("ScheduleBackupNetworkUserPassword", typeof(string), typeof(BackUpDestination), new PropertyMetadata("", new PropertyChangedCallback(OnScheduleBackupNetworkUserPasswordChanged)));

        public static readonly System.Windows.DependencyProperty IsScheduleBackupMediaTypeEnableProperty = System.Windows.DependencyProperty.Register("IsScheduleBackupMediaTypeEnable", typeof(bool), typeof(BackUpDestination), new PropertyMetadata(false, new PropertyChangedCallback(OnIsScheduleBackupMediaTypeEnableChanged)));

        /// <summary>
        /// Both credential visibilities start Collapsed, matching the default media index of 0.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ScheduleBackupNetworkUserIDVisibilityProperty = System.Windows.DependencyProperty.Register("ScheduleBackupNetworkUserIDVisibility", typeof(Visibility), typeof(BackUpDestination), new PropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(OnScheduleBackupNetworkUserIDVisibilityChanged)));

        public static readonly System.Windows.DependencyProperty ScheduleBackupNetworkUserPasswordVisibilityProperty = System.Windows.DependencyProperty.Register("ScheduleBackupNetworkUserPasswordVisibility", typeof(Visibility), typeof(BackUpDestination), new PropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(OnScheduleBackupNetworkUserPasswordVisibilityChanged)));

        public static readonly System.Windows.DependencyProperty ScheduleBackupMediaSelectTypeIndexProperty = System.Windows.DependencyProperty.Register("ScheduleBackupMediaSelectTypeIndex", typeof(int), typeof(BackUpDestination), new PropertyMetadata(0, new PropertyChangedCallback(OnScheduleBackupMediaSelectTypeIndexChanged)));
        //============================================================================

        private static void OnMediaComboBoxSelectIndexChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((BackUpDestination)d).OnMediaComboBoxSelectIndexChanged(e);
        }

        /// <summary>
        /// Each static callback casts the owner to BackUpDestination and calls its instance method
        /// of the same name.
        /// </summary>
        private static void OnScheduleBackupPathChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((BackUpDestination)d).OnScheduleBackupPathChanged(e);
        }

        private static void OnIsScheduleBackupPathEnableChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((BackUpDestination)d).OnIsScheduleBackupPathEnableChanged(e);
        }

        private static void OnScheduleBackupNetworkUserIDChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((BackUpDestination)d).OnScheduleBackupNetworkUserIDChanged(e);
        }

        private static void OnScheduleBackupNetworkUserPasswordChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((BackUpDestination)d).OnScheduleBackupNetworkUserPasswordChanged(e);
        }

        private static void OnIsScheduleBackupMediaTypeEnableChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((BackUpDestination)d).OnIsScheduleBackupMediaTypeEnableChanged(e);
        }

        private static void OnScheduleBackupNetworkUserIDVisibilityChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((BackUpDestination)d).OnScheduleBackupNetworkUserIDVisibilityChanged(e);
        }

        private static void OnScheduleBackupNetworkUserPasswordVisibilityChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((BackUpDestination)d).OnScheduleBackupNetworkUserPasswordVisibilityChanged(e);
        }

        private static void OnScheduleBackupMediaSelectTypeIndexChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((BackUpDestination)d).OnScheduleBackupMediaSelectTypeIndexChanged(e);
        }
        #endregion

        /// <summary>
        /// Bridges the combo box to the dependency property, whose callback then sets the
        /// credential field visibility.
        /// </summary>
        private void cb_Media_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ScheduleBackupMediaSelectTypeIndex = this.cb_Media.SelectedIndex;
        }
    }
}
