/*
 * Drives a grid of permission check boxes. Each permission is a pair of bool dependency
 * properties: one says whether the box is ticked and one says whether it is enabled. The change
 * callbacks keep three parent–child groups in step: Live with PTZ Control and Covert Monitoring,
 * Search with its Backup and Covert Playback, and Setup with seven tool boxes. Ticking or clearing
 * a parent copies its state to its children, and ticking a child while its parent is clear ticks
 * only the parent. The shared IsSubCheck flag is raised around that parent write so the parent's
 * callback does not cascade back. GetGroupPermission loads a stored mask into the boxes,
 * SetGrouopPermission folds the boxes back into an int mask, and GroupAndUserCheck enables or
 * locks the boxes by user type.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using LangLib_SL;
using CommonClassLibrary;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common.Enums;
using Monitorings.Service;
using System.Windows.Interactivity;

namespace SETUP_UI.SystemSetup.User
{
    public partial class Permission : UserControl
    {                                            
        #region CTOR
        /// <summary>
        /// Every check box and enable flag starts as true from its property metadata, except the
        /// enable flags for Add/Delete User, Initialization and BribeNex ware Config, which start as
        /// false.
        /// </summary>
        public Permission()
        {
            // InitializeComponent must run first because it creates the named cb_ check boxes that
            // SetLanguage writes to; calling SetLanguage before it would hit fields that are still
            // null.
            InitializeComponent();
            // Labels are filled once at construction; showing a different language later needs
            // another call to the public SetLanguage.
            SetLanguage();
        }
        #endregion

        #region Initializaiton & Permission
        /// <summary>
        /// Sets every Setup child to the parent's new state. Add/Delete User, Initialization, BribeNex
        /// ware Config and Add/Delete Device are not in this list, so they do not follow the
        /// parent.
        /// </summary>
        void BribenexToolPermissionCheck(bool check)
        {
            // Each write fires that child's own callback, which goes through
            // GaldanorToolSubPermissionCheck or the inline Manual Backup copy. Setup already holds
            // the new value by then, so a true finds Setup ticked and a false does nothing. Each
            // child callback ends by clearing IsSubCheck. Callbacks run only when the value
            // actually changes, so children already at the target value are skipped.
            this.IsManualBackupCheck = check;
            this.IsHardwareCheck = check;
            this.IsToolBackupCheck = check;
            this.IsRecordingCheck = check;
            this.IsNetworkCheck = check;
            this.IsEventCheck = check;
            this.IsSystemCheck = check;
        }

        /// <summary>
        /// Shared by the Hardware, Recording, Event, Tool Backup, Network and System callbacks.
        /// Ticking one of them while Setup is clear ticks Setup alone. Clearing a child never
        /// clears Setup, so Setup can stay ticked with every child clear.
        /// </summary>
        void GaldanorToolSubPermissionCheck(bool check)
        {
            bool isChecked = check;

            // The new child value is already stored when this runs, so only the parent's state and
            // the new value decide what happens. For example, if Setup is clear and Hardware turns
            // true, Setup is ticked and the other six children stay clear.
            if (this.IsGaldanorToolLoginCheck == false)
            {
                if (isChecked == true)
                {
                    // The flag is raised before the parent changes. Without it, the parent's
                    // handler would run BribenexToolPermissionCheck(true) and tick every sibling, not
                    // just the one the user picked.
                    IsSubCheck = true;
                    this.IsGaldanorToolLoginCheck = true;
                }
            }
            // The flag is cleared on every path, even when nothing raised it. A caller that raised
            // IsSubCheck and then writes a Setup child will find the flag false afterwards.
            IsSubCheck = false;
        }

        /// <summary>
        /// Called by GroupAndUserCheck only for AdminGroup and UserGroup. It sets the enable flags
        /// of fourteen boxes together and sets the ticks of four boxes that have no parent link.
        /// </summary>
        void UserGoupControlEnable(UserType type)
        {
            bool check = false;
            // Compares the enum's numeric value with zero, so the member whose value is 0 gets
            // check false and any other member gets true. With 0, the fourteen boxes are disabled
            // and Add/Delete User, Initialization, BribeNex ware Config and Add/Delete Device are
            // ticked. With any other value, the fourteen are enabled and those four are cleared.
            if (type == 0)
            { check = false; }
            else { check = true; }
      
            // Only enable flags are written in this block. Their callbacks are empty, so these
            // writes never change which boxes are ticked.
            IsGaldanorToolLoginEnableCheck = check;
            IsSystemEnableCheck = check;
           
            // These three boxes get the inverse of check. Their callbacks are empty, so no other
            // box follows them, and SetGrouopPermission adds nothing for them. Their enable flags
            // are not written here and keep their false default.
            IsAddDeleteUserCheck = !check;           
            IsInitializationCheck = !check;           
      
            IsGaldanorConfigCheck = !check;
            // Add/Delete Device has no dependency property pair, so its tick is written straight
            // to the named control. Its IsEnabled is set only in NoUserGroupControlEnable, so this
            // method leaves it as it was.
            this.cb_DeviceAddRemove.IsChecked = !check;
            IsLiveEnableCheck = check;
            IsPtzControlEnableCheck = check;
            IsConvertMonitoringEnableCheck = check;
            IsSearchEnableCheck = check;
            IsSearchBackupEnableCheck = check;
            IsConvertPlayBackEnableCheck = check;
            
            IsManualBackupEnableCheck = check;      
            IsHardwareEnableCheck = check;
            IsRecordingEnableCheck = check;
            IsEventEnableCheck = check;
            IsToolBackupEnableCheck = check;
            IsNetworkEnableCheck = check;
        }
              
        /// <summary>
        /// Sets each check box's Content from MultilingualOperation.GetTransText, with the English
        /// text as the key. cb_Backup and cb_toolBackup both use the key "Backup", so the two boxes
        /// show the same label.
        /// </summary>
        public void SetLanguage()
        {
            this.cb_LiveNETiviewer.Content = MultilingualOperation.GetTransText("Live");
            this.cb_PTZControl.Content = MultilingualOperation.GetTransText("PTZ Control");
            this.cb_ConvertMonitoring.Content = MultilingualOperation.GetTransText("Covert Monitoring");
            this.cb_SearchNETiviewer.Content = MultilingualOperation.GetTransText("Search");
            this.cb_Backup.Content = MultilingualOperation.GetTransText("Backup");
            this.cb_ConvertPlayback.Content = MultilingualOperation.GetTransText("Covert Playback");
            this.cb_GaldaNorToolLogin.Content = MultilingualOperation.GetTransText("Setup");
            this.cb_ManualBackup.Content = MultilingualOperation.GetTransText("Manual Backup");
            this.cb_Hardware.Content = MultilingualOperation.GetTransText("Hardware");
            this.cb_Recording.Content = MultilingualOperation.GetTransText("Recording");
            this.cb_Event.Content = MultilingualOperation.GetTransText("Event");
            this.cb_toolBackup.Content = MultilingualOperation.GetTransText("Backup");
            this.cb_Network.Content = MultilingualOperation.GetTransText("Network");
            this.cb_System.Content = MultilingualOperation.GetTransText("System");
            this.cb_AddDeleteUserGroup.Content = MultilingualOperation.GetTransText("Add/Delete User(Group)");
            this.cb_Initialztion.Content = MultilingualOperation.GetTransText("Initialization");
            this.cb_GaldaNorConfig.Content = MultilingualOperation.GetTransText("BribeNex ware Config");
            this.cb_DeviceAddRemove.Content = MultilingualOperation.GetTransText("Add/Delete Device");
        }

        /// <summary>
        /// Looks up the entry whose uid matches in the collection returned by the user-group
        /// object, then sets each ticked flag from its bit in func_permission. SingleOrDefault
        /// throws InvalidOperationException if two entries share the uid.
        /// </summary>
        public void GetGroupPermission(UInt32 UserUid)
        {
            // The collection is fetched again on every call, so a load always reflects the
            // collection the user-group object holds at that moment.
            ObservableCollection<UserInfo> userCollection = userGroupSystem.GetUserGroupCollection();
            UserInfo userInforwithD = userCollection.Where(i => i.uid == UserUid).SingleOrDefault();

            // The stored value is cast to the UserPermission enum so each flag can be tested with
            // a bitwise AND.
            UserPermission userPermission = (UserPermission)userInforwithD.func_permission;

            // A nonzero AND result means the bit is set. For example, a mask that includes
            // BACKUP_MANUAL gives a nonzero result here and ticks Manual Backup.
            if ((userPermission & UserPermission.BACKUP_MANUAL) == 0)
            {
                // Manual Backup is loaded before Setup. If it turns true while Setup is clear, its
                // callback ticks Setup through the IsSubCheck path. The SETUP_LOGIN test further
                // down then writes Setup's own stored value.
                IsManualBackupCheck = false;
            }
            else
            {
                IsManualBackupCheck = true;
            }

            // Live is loaded before PTZ Control and Covert Monitoring. Its callback copies its new
            // value to both, and the two tests that follow overwrite them with their own bits. If
            // those tests were moved above this one, Live's cascade would overwrite the loaded
            // values.
            if ((userPermission & UserPermission.LIVE_LOGIN) == 0)
            {
                IsLiveCheck = false;
            }
            else
            {
                IsLiveCheck = true;
            }

            // Search is loaded before Search Backup and Covert Playback for the same reason: its
            // cascade runs first and their own bits win afterwards.
            if ((userPermission & UserPermission.SEARCH_LOGIN) == 0)
            {
                IsSearchCheck = false;
            }
            else
            {
                IsSearchCheck = true;
            }

            // Live has already been loaded at this point. If LIVE_COVERT is set while LIVE_LOGIN
            // is clear, this box's callback ticks Live, so the form shows Live ticked even though
            // its bit is clear.
            if ((userPermission & UserPermission.LIVE_COVERT) == 0)
            {
                IsConvertMonitoringCheck = false;
            }
            else
            {
                IsConvertMonitoringCheck = true;
            }

            // The same parent rule applies: if LIVE_PTZ is set while LIVE_LOGIN is clear, the PTZ
            // callback ticks Live.
            if ((userPermission & UserPermission.LIVE_PTZ) == 0)
            {
                IsPtzControlCheck = false;
            }
            else
            {
                IsPtzControlCheck = true;
            }

            // If SEARCH_BACKUP is set while SEARCH_LOGIN is clear, this box's callback ticks
            // Search; Search's cascade is held back by IsSubCheck during that write.
            if ((userPermission & UserPermission.SEARCH_BACKUP) == 0)
            {
                IsSearchBackupCheck = false;
            }
            else
            {
                IsSearchBackupCheck = true;
            }

            // Covert Playback follows the same rule as Search Backup with respect to Search.
            if ((userPermission & UserPermission.SEARCH_COVERT) == 0)
            {
                IsConvertPlaybackCheck = false;
            }
            else
            {
                IsConvertPlaybackCheck = true;
            }

            // Tool Backup, Event and Hardware are Setup children. A set bit here, while Setup is
            // clear, ticks Setup through GaldanorToolSubPermissionCheck before Setup's own bit is
            // read below.
            if ((userPermission & UserPermission.SETUP_BACKUP) == 0)
            {
                IsToolBackupCheck = false;
            }
            else
            {
                IsToolBackupCheck = true;
            }

            if ((userPermission & UserPermission.SETUP_EVENT) == 0)
            {
                IsEventCheck = false;
            }
            else
            {
                IsEventCheck = true;
            }

            if ((userPermission & UserPermission.SETUP_HARDWARE) == 0)
            {
                IsHardwareCheck = false;
            }
            else
            {
                IsHardwareCheck = true;
            }

            // IsSubCheck is raised while Setup is set here, so its handler does not run
            // BribenexToolPermissionCheck and the Setup children keep their loaded values.
            IsSubCheck = true;
            if ((userPermission & UserPermission.SETUP_LOGIN) == 0)
            {
                IsGaldanorToolLoginCheck = false;
            }
            else
            {
                IsGaldanorToolLoginCheck = true;
            }
            // Lowering the flag returns it to its default, so a later click on Setup cascades to
            // its children again.
            IsSubCheck = false;

            // Network, Recording and System are loaded after Setup. A set bit here, while Setup's
            // loaded value is clear, ticks Setup through GaldanorToolSubPermissionCheck, which
            // also leaves IsSubCheck false.
            if ((userPermission & UserPermission.SETUP_NETWORK) == 0)
            {
                IsNetworkCheck = false;
            }
            else
            {
                IsNetworkCheck = true;
            }

            if ((userPermission & UserPermission.SETUP_RECORDING) == 0)
            {
                IsRecordingCheck = false;
            }
            else
            {
                IsRecordingCheck = true;
            }

            if ((userPermission & UserPermission.SETUP_SYSTEM) == 0)
            {
                IsSystemCheck = false;
            }
            else
            {
                IsSystemCheck = true;
            }            
        }

        /// <summary>
        /// Builds the mask back from the boxes, the reverse of GetGroupPermission. Add/Delete User,
        /// Initialization, BribeNex ware Config and Add/Delete Device add nothing to it.
        /// </summary>
        public int SetGrouopPermission()
        {
            // The mask starts at 0, so a form with every box clear returns 0.
            int userPermission = 0;

            // Each ticked box adds its flag value exactly once. For example, with only Live and
            // Search ticked, the result is (int)LIVE_LOGIN + (int)SEARCH_LOGIN.
            if (IsManualBackupCheck == true)
            {
                userPermission += (int)UserPermission.BACKUP_MANUAL;
            }

            if (IsConvertMonitoringCheck == true)
            {
                userPermission += (int)UserPermission.LIVE_COVERT;
            }

            if (IsLiveCheck == true)
            {
                userPermission += (int)UserPermission.LIVE_LOGIN;
            }

            if (IsPtzControlCheck == true)
            {
                userPermission += (int)UserPermission.LIVE_PTZ;
            }

            if (IsSearchBackupCheck == true)
            {
                userPermission += (int)UserPermission.SEARCH_BACKUP;
            }

            if (IsConvertPlaybackCheck == true)
            {
                userPermission += (int)UserPermission.SEARCH_COVERT;
            }

            if (IsSearchCheck == true)
            {
                userPermission += (int)UserPermission.SEARCH_LOGIN;
            }

            if (IsToolBackupCheck == true)
            {
                userPermission += (int)UserPermission.SETUP_BACKUP;
            }

            if (IsEventCheck == true)
            {
                userPermission += (int)UserPermission.SETUP_EVENT;
            }

            if (IsHardwareCheck == true)
            {
                userPermission += (int)UserPermission.SETUP_HARDWARE;
            }

            // The Setup bit comes from the Setup box alone. Because ticking any Setup child in the
            // form also ticks Setup, a mask built after such a click carries SETUP_LOGIN as well.
            if (IsGaldanorToolLoginCheck == true)
            {
                userPermission += (int)UserPermission.SETUP_LOGIN;
            }
            
            if (IsNetworkCheck == true)
            {
                userPermission += (int)UserPermission.SETUP_NETWORK;
            }
            
            if (IsRecordingCheck == true)
            {
                userPermission += (int)UserPermission.SETUP_RECORDING;
            }

            if (IsSystemCheck == true)
            {
                userPermission += (int)UserPermission.SETUP_SYSTEM;
            }

            // The result is an int, while GetGroupPermission reads func_permission through a cast
            // to UserPermission; storing the value is left to the caller.
            return userPermission;
        }

        /// <summary>
        /// AdminGroup and UserGroup pass the type itself to UserGoupControlEnable, where its
        /// numeric value decides whether the boxes are enabled. Admin and User lock the boxes. Any
        /// other UserType value changes nothing.
        /// </summary>
        public void GroupAndUserCheck(UserType Usertype)
        {
            switch (Usertype)
            {
                case UserType.AdminGroup:
                    UserGoupControlEnable(Usertype);
                    break;
                case UserType.Admin:
                    NoUserGroupControlEnable();
                    break;
                case UserType.UserGroup:           
                    UserGoupControlEnable(Usertype);
                    break;
                case UserType.User:
                    NoUserGroupControlEnable();
                    break;
            }
        }

        /// <summary>
        /// Disables fourteen boxes and the Device box but leaves every tick as it is, so the locked
        /// boxes still show the values that were last loaded or set.
        /// </summary>
        public void NoUserGroupControlEnable()
        {
            IsLiveEnableCheck = false;
            IsPtzControlEnableCheck = false;
            IsConvertMonitoringEnableCheck = false;
            IsSearchEnableCheck = false;
            IsSearchBackupEnableCheck = false;
            IsConvertPlayBackEnableCheck = false;
          
            IsGaldanorToolLoginEnableCheck = false;
            IsManualBackupEnableCheck = false;
            IsHardwareEnableCheck = false;
            IsRecordingEnableCheck = false;
            IsEventEnableCheck = false;
            IsToolBackupEnableCheck = false;
            IsNetworkEnableCheck = false;
            IsSystemEnableCheck = false;
            // The Device box has no enable property, so it is disabled directly on the control.
            // UserGoupControlEnable does not set it back to enabled.
            this.cb_DeviceAddRemove.IsEnabled = false;
        }
        #endregion

        #region DependencyProperty Get/SET

        /// <summary>
        /// The CLR wrappers only call GetValue and SetValue. XAML bindings write the dependency
        /// property directly and skip the wrapper, so linked-box logic lives in the change
        /// callbacks, not in the setters.
        /// </summary>
        public bool IsLiveCheck
        {
            get { return (bool)GetValue(IsLiveCheckProperty); }
            set { SetValue(IsLiveCheckProperty, value); }
        }
        /// <summary>
        /// Registered with a default of true and a static change callback. WPF calls the callback
        /// only when the effective value changes, so writing the current value again does not run
        /// the cascade.
        /// </summary>
        public static readonly DependencyProperty IsLiveCheckProperty =
          DependencyProperty.Register("IsLiveCheck", typeof(bool), typeof(Permission), 
          new PropertyMetadata(true, OnIsLiveCheckChanged));

        /// <summary>
        /// Enable flags carry no logic; their callbacks are empty. They are written in bulk by
        /// UserGoupControlEnable and NoUserGroupControlEnable.
        /// </summary>
        public bool IsLiveEnableCheck { get { return (bool)GetValue(IsLiveEnableCheckProperty); } set { SetValue(IsLiveEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsLiveEnableCheckProperty =
            DependencyProperty.Register("IsLiveEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsLiveEnableCheckChanged));

        public bool IsPtzControlCheck { get { return (bool)GetValue(IsPtzControlCheckProperty); } set { SetValue(IsPtzControlCheckProperty, value); } }
        public static readonly DependencyProperty IsPtzControlCheckProperty =
            DependencyProperty.Register("IsPtzControlCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsPtzControlCheckChanged));

        public bool IsPtzControlEnableCheck { get { return (bool)GetValue(IsPtzControlEnableCheckProperty); } set { SetValue(IsPtzControlEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsPtzControlEnableCheckProperty =
            DependencyProperty.Register("IsPtzControlEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsPtzControlEnableCheckChanged));

        public bool IsConvertMonitoringCheck { get { return (bool)GetValue(IsConvertMonitoringCheckProperty); } set { SetValue(IsConvertMonitoringCheckProperty, value); } }
        public static readonly DependencyProperty IsConvertMonitoringCheckProperty =
            DependencyProperty.Register("IsConvertMonitoringCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsConvertMonitoringCheckChanged));

        public bool IsConvertMonitoringEnableCheck { get { return (bool)GetValue(IsConvertMonitoringEnableCheckProperty); } set { SetValue(IsConvertMonitoringEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsConvertMonitoringEnableCheckProperty =
            DependencyProperty.Register("IsConvertMonitoringEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsConvertMonitoringEnableCheckChanged));

        public bool IsSearchCheck { get { return (bool)GetValue(IsSearchCheckProperty); } set { SetValue(IsSearchCheckProperty, value); } }
        public static readonly DependencyProperty IsSearchCheckProperty =
            DependencyProperty.Register("IsSearchCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsSearchCheckChanged));

        public bool IsSearchEnableCheck { get { return (bool)GetValue(IsSearchEnableCheckProperty); } set { SetValue(IsSearchEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsSearchEnableCheckProperty =
            DependencyProperty.Register("IsSearchEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsSearchEnableCheckChanged));

        /// <summary>
        /// This is the Setup parent. Its callback sends every change to BribenexToolPermissionCheck
        /// unless IsSubCheck is raised.
        /// </summary>
        public bool IsGaldanorToolLoginCheck { get { return (bool)GetValue(IsGaldanorToolLoginCheckProperty);} set { SetValue(IsGaldanorToolLoginCheckProperty, value); } }
        public static readonly DependencyProperty IsGaldanorToolLoginCheckProperty =
            DependencyProperty.Register("IsGaldanorToolLoginCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsGaldanorToolLoginCheckChanged));

        public bool IsSearchBackupCheck { get { return (bool)GetValue(IsSearchBackupCheckProperty); } set { SetValue(IsSearchBackupCheckProperty, value); } }
        public static readonly DependencyProperty IsSearchBackupCheckProperty =
            DependencyProperty.Register("IsSearchBackupCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsSearchBackupCheckChanged));

        public bool IsConvertPlaybackCheck { get { return (bool)GetValue(IsConvertPlaybackCheckProperty); } set { SetValue(IsConvertPlaybackCheckProperty, value); } }
        public static readonly DependencyProperty IsConvertPlaybackCheckProperty =
            DependencyProperty.Register("IsConvertPlaybackCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsConvertPlaybackCheckChanged));

        public bool IsSearchBackupEnableCheck { get { return (bool)GetValue(IsSearchBackupEnableCheckProperty); } set { SetValue(IsSearchBackupEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsSearchBackupEnableCheckProperty =
            DependencyProperty.Register("IsSearchBackupEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsSearchBackupEnableCheckChanged));

        public bool IsConvertPlayBackEnableCheck { get { return (bool)GetValue(IsConvertPlayBackEnableCheckProperty); } set { SetValue(IsConvertPlayBackEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsConvertPlayBackEnableCheckProperty =
            DependencyProperty.Register("IsConvertPlayBackEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsConvertPlayBackEnableCheckChanged));

        public bool IsGaldanorToolLoginEnableCheck { get { return (bool)GetValue(IsGaldanorToolLoginEnableCheckProperty);} set { SetValue(IsGaldanorToolLoginEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsGaldanorToolLoginEnableCheckProperty =
            DependencyProperty.Register("IsGaldanorToolLoginEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsGaldanorToolLoginEnableCheckChanged));

        /// <summary>
        /// Manual Backup's callback repeats the Setup-child rule inline instead of calling
        /// GaldanorToolSubPermissionCheck.
        /// </summary>
        public bool IsManualBackupCheck { get { return (bool)GetValue(IsManualBackupCheckProperty); } set { SetValue(IsManualBackupCheckProperty, value); } }
        public static readonly DependencyProperty IsManualBackupCheckProperty =
            DependencyProperty.Register("IsManualBackupCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsManualBackupCheckChanged));

        public bool IsManualBackupEnableCheck { get { return (bool)GetValue(IsManualBackupEnableCheckProperty); } set { SetValue(IsManualBackupEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsManualBackupEnableCheckProperty =
            DependencyProperty.Register("IsManualBackupEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsManualBackupEnableCheckChanged));

        public bool IsHardwareCheck { get { return (bool)GetValue(IsHardwareCheckProperty); } set { SetValue(IsHardwareCheckProperty, value); } }
        public static readonly DependencyProperty IsHardwareCheckProperty =
            DependencyProperty.Register("IsHardwareCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsHardwareCheckChanged));

        public bool IsHardwareEnableCheck { get { return (bool)GetValue(IsHardwareEnableCheckProperty); } set { SetValue(IsHardwareEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsHardwareEnableCheckProperty =
            DependencyProperty.Register("IsHardwareEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsHardwareEnableCheckChanged));

        public bool IsRecordingCheck { get { return (bool)GetValue(IsRecordingCheckProperty); } set { SetValue(IsRecordingCheckProperty, value); } }
        public static readonly DependencyProperty IsRecordingCheckProperty =
            DependencyProperty.Register("IsRecordingCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsRecordingCheckChanged));

        public bool IsRecordingEnableCheck { get { return (bool)GetValue(IsRecordingEnableCheckProperty); } set { SetValue(IsRecordingEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsRecordingEnableCheckProperty =
            DependencyProperty.Register("IsRecordingEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsRecordingEnableCheckChanged));

        public bool IsEventCheck { get { return (bool)GetValue(IsEventCheckProperty); } set { SetValue(IsEventCheckProperty, value); } }
        public static readonly DependencyProperty IsEventCheckProperty =
            DependencyProperty.Register("IsEventCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsEventCheckChanged));

        public bool IsEventEnableCheck { get { return (bool)GetValue(IsEventEnableCheckProperty); } set { SetValue(IsEventEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsEventEnableCheckProperty =
            DependencyProperty.Register("IsEventEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsEventEnableCheckChanged));

        public bool IsToolBackupCheck { get { return (bool)GetValue(IsToolBackupCheckProperty); } set { SetValue(IsToolBackupCheckProperty, value); } }
        public static readonly DependencyProperty IsToolBackupCheckProperty =
            DependencyProperty.Register("IsToolBackupCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsToolBackupCheckChanged));

        public bool IsToolBackupEnableCheck { get { return (bool)GetValue(IsToolBackupEnableCheckProperty); } set { SetValue(IsToolBackupEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsToolBackupEnableCheckProperty =
            DependencyProperty.Register("IsToolBackupEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsToolBackupEnableCheckChanged));

        public bool IsNetworkCheck { get { return (bool)GetValue(IsNetworkCheckProperty); } set { SetValue(IsNetworkCheckProperty, value); } }
        public static readonly DependencyProperty IsNetworkCheckProperty =
            DependencyProperty.Register("IsNetworkCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsNetworkCheckChanged));

        public bool IsNetworkEnableCheck { get { return (bool)GetValue(IsNetworkEnableCheckProperty); } set { SetValue(IsNetworkEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsNetworkEnableCheckProperty =
            DependencyProperty.Register("IsNetworkEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsNetworkEnableCheckChanged));

        public bool IsSystemCheck { get { return (bool)GetValue(IsSystemCheckProperty); } set { SetValue(IsSystemCheckProperty, value); } }
        public static readonly DependencyProperty IsSystemCheckProperty =
            DependencyProperty.Register("IsSystemCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsSystemCheckChanged));

        public bool IsSystemEnableCheck { get { return (bool)GetValue(IsSystemEnableCheckProperty); } set { SetValue(IsSystemEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsSystemEnableCheckProperty =
            DependencyProperty.Register("IsSystemEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsSystemEnableCheckChanged));

        public bool IsAddDeleteUserCheck { get { return (bool)GetValue(IsAddDeleteUserCheckProperty); } set { SetValue(IsAddDeleteUserCheckProperty, value); } }
        public static readonly DependencyProperty IsAddDeleteUserCheckProperty =
            DependencyProperty.Register("IsAddDeleteUserCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsAddDeleteUserCheckChanged));

        public bool IsAddDeleteUserEnableCheck { get { return (bool)GetValue(IsAddDeleteUserEnableCheckProperty); } set { SetValue(IsAddDeleteUserEnableCheckProperty, value); } }
        /// <summary>
        /// Defaults to false, and no method in this class writes it. The Initialization and
        /// BribeNex ware Config enable flags below behave the same way.
        /// </summary>
        public static readonly DependencyProperty IsAddDeleteUserEnableCheckProperty =
            DependencyProperty.Register("IsAddDeleteUserEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(false, OnIsAddDeleteUserEnableCheckChanged));

        public bool IsInitializationCheck { get { return (bool)GetValue(IsInitializationCheckProperty); } set { SetValue(IsInitializationCheckProperty, value); } }
        public static readonly DependencyProperty IsInitializationCheckProperty =
            DependencyProperty.Register("IsInitializationCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsInitializationCheckChanged));

        public bool IsInitializationEnableCheck { get { return (bool)GetValue(IsInitializationEnableCheckProperty); } set { SetValue(IsInitializationEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsInitializationEnableCheckProperty =
            DependencyProperty.Register("IsInitilalizationEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(false, OnIsInitializationEnableCheckChanged));

        public bool IsGaldanorConfigCheck { get { return (bool)GetValue(IsGaldanorConfigCheckProperty); } set { SetValue(IsGaldanorConfigCheckProperty, value); } }
        /// <summary>
        /// Defaults to true; UserGoupControlEnable writes the inverse of its group check to it.
        /// </summary>
        public static readonly DependencyProperty IsGaldanorConfigCheckProperty =
            DependencyProperty.Register("IsGaldanorConfigCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(true, OnIsGaldanorConfigCheckChanged));

        public bool IsGaldanorConfigEnableCheck { get { return (bool)GetValue(IsGaldanorConfigEnableCheckProperty); } set { SetValue(IsGaldanorConfigEnableCheckProperty, value); } }
        public static readonly DependencyProperty IsGaldanorConfigEnableCheckProperty =
            DependencyProperty.Register("IsGaldanorConfigEnableCheck", typeof(bool), typeof(Permission),
            new PropertyMetadata(false, OnIsGaldanorConfigEnableCheckChanged));


        /// <summary>
        /// Parent callback for Live. For example, if the user ticks Live while both children are
        /// clear, both become ticked. Each child's callback then finds Live already set and only
        /// clears IsSubCheck.
        /// </summary>
        protected virtual void OnIsLiveCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;//get new value

            // IsSubCheck is true only while a child is raising Live, and that case must tick Live
            // without touching the other child.
            if (IsSubCheck == false)
            {
                if (isChecked == true)
                {
                    this.IsConvertMonitoringCheck = true;
                    this.IsPtzControlCheck = true;
                }
                else
                {
                    // Clearing Live clears both children. Their callbacks see a false value and
                    // change nothing further.
                    this.IsPtzControlCheck = false;
                    this.IsConvertMonitoringCheck = false;
                }
            }
        }
        protected virtual void OnIsLiveEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Child callback for PTZ Control. Ticking it while Live is clear ticks Live only; clearing
        /// it never clears Live.
        /// </summary>
        protected virtual void OnIsPtzControlCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;//get new value

           
            if (this.IsLiveCheck == false)
            {
                if (isChecked == true)
                {
                    // The flag must be raised before Live is written. Otherwise Live's callback
                    // would also tick Covert Monitoring.
                    IsSubCheck = true;
                    this.IsLiveCheck = true;
                }
            }
            // The flag is cleared on every path, including when Live was already set.
            IsSubCheck = false;
        }
        protected virtual void OnIsPtzControlEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Same rule as PTZ Control. Ticking Covert Monitoring with Live clear ticks Live, and
        /// IsSubCheck keeps PTZ Control untouched.
        /// </summary>
        protected virtual void OnIsConvertMonitoringCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;
            if (this.IsLiveCheck == false)
            {
                if (isChecked == true)
                {
                    IsSubCheck = true;
                    this.IsLiveCheck = true;
                }
            }
            IsSubCheck = false;
        }
        protected virtual void OnIsConvertMonitoringEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Parent callback for Search. It copies a tick or a clear to Search Backup and Covert
        /// Playback unless a child is raising Search.
        /// </summary>
        protected virtual void OnIsSearchCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;
            if (IsSubCheck == false)
            {
                if (isChecked == true)
                {
                    this.IsSearchBackupCheck = true;
                    this.IsConvertPlaybackCheck = true;
                }
                else
                {
                    this.IsSearchBackupCheck = false;
                    this.IsConvertPlaybackCheck = false;
                }
            }
        }
        protected virtual void OnIsSearchEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Child callback. Ticking Search Backup while Search is clear ticks Search alone, with
        /// IsSubCheck holding back Search's cascade.
        /// </summary>
        protected virtual void OnIsSearchBackupCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;
            if (this.IsSearchCheck== false)
            {
                if (isChecked == true)
                {
                    IsSubCheck = true;
                    this.IsSearchCheck= true;
                }
            }
            IsSubCheck = false;
        }
        protected virtual void OnIsSearchBackupEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Same rule as Search Backup for Covert Playback; clearing it leaves Search as it is.
        /// </summary>
        protected virtual void OnIsConvertPlaybackCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;
            if (this.IsSearchCheck== false)
            {
                if (isChecked == true)
                {
                    IsSubCheck = true;
                    this.IsSearchCheck= true;
                }
            }
            IsSubCheck = false;        
        }
        protected virtual void OnIsConvertPlayBackEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Parent callback for Setup. Both tick and clear go to BribenexToolPermissionCheck unless
        /// IsSubCheck is raised by a child or by GetGroupPermission.
        /// </summary>
        protected virtual void OnIsGaldanorToolLoginCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;

            if (IsSubCheck == false)
            {
                BribenexToolPermissionCheck(isChecked);
            }
        }
        protected virtual void OnIsGaldanorToolLoginEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Manual Backup is treated as a Setup child. This code does the same thing as
        /// GaldanorToolSubPermissionCheck, written inline.
        /// </summary>
        protected virtual void OnIsManualBackupCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;
            if (this.IsGaldanorToolLoginCheck == false)
            {
                if (isChecked == true)
                {
                    IsSubCheck = true;
                    this.IsGaldanorToolLoginCheck = true;
                }
            }
            // As in the shared helper, this clears the flag even when it was not raised here.
            IsSubCheck = false;
        }
        protected virtual void OnIsManualBackupEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Hardware, Recording, Event, Tool Backup, Network and System each hand their new value to
        /// GaldanorToolSubPermissionCheck.
        /// </summary>
        protected virtual void OnIsHardwareCheckChanged(DependencyPropertyChangedEventArgs e)
        {
         
            bool isChecked = (bool)e.NewValue;
            GaldanorToolSubPermissionCheck(isChecked);
        }
        protected virtual void OnIsHardwareEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        protected virtual void OnIsRecordingCheckChanged(DependencyPropertyChangedEventArgs e)
        {
          
            bool isChecked = (bool)e.NewValue;
            GaldanorToolSubPermissionCheck(isChecked);
          
        }
        protected virtual void OnIsRecordingEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        protected virtual void OnIsEventCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;
            GaldanorToolSubPermissionCheck(isChecked);
          
        }
        protected virtual void OnIsEventEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        protected virtual void OnIsToolBackupCheckChanged(DependencyPropertyChangedEventArgs e)
        {
           
            bool isChecked = (bool)e.NewValue;
            GaldanorToolSubPermissionCheck(isChecked);
          
        }
        protected virtual void OnIsToolBackupEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        protected virtual void OnIsNetworkCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;
            GaldanorToolSubPermissionCheck(isChecked);
           
        }

        /// <summary>
        /// Initialization has no linked boxes, so its callbacks are empty and a change to it moves
        /// nothing else.
        /// </summary>
        protected virtual void OnIsInitializationCheckChanged(DependencyPropertyChangedEventArgs e) { }
        protected virtual void OnIsInitializationEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }
        protected virtual void OnIsNetworkEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }

        protected virtual void OnIsSystemCheckChanged(DependencyPropertyChangedEventArgs e)
        {
            bool isChecked = (bool)e.NewValue;
            GaldanorToolSubPermissionCheck(isChecked);
         
        }
        protected virtual void OnIsSystemEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }
        /// <summary>
        /// BribeNex ware Config and Add/Delete User are not part of any group, so their callbacks
        /// are empty.
        /// </summary>
        protected virtual void OnIsGaldanorConfigCheckChanged(DependencyPropertyChangedEventArgs e) { }
        protected virtual void OnIsAddDeleteUserCheckChanged(DependencyPropertyChangedEventArgs e) { }
        protected virtual void OnIsAddDeleteUserEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }
        protected virtual void OnIsGaldanorConfigEnableCheckChanged(DependencyPropertyChangedEventArgs e) { }


        /// <summary>
        /// DependencyProperty.Register takes a static callback. Each one casts the sender to
        /// Permission and forwards to the protected virtual instance method, which a derived
        /// control can override.
        /// </summary>
        private static void OnIsLiveCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsLiveCheckChanged(e); }
        private static void OnIsLiveEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsLiveEnableCheckChanged(e); }
        private static void OnIsPtzControlCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsPtzControlCheckChanged(e); }
        private static void OnIsPtzControlEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsPtzControlEnableCheckChanged(e); }
        private static void OnIsConvertMonitoringCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsConvertMonitoringCheckChanged(e); }
        private static void OnIsConvertMonitoringEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsConvertMonitoringEnableCheckChanged(e); }
        private static void OnIsSearchCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsSearchCheckChanged(e); }
        private static void OnIsSearchEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsSearchEnableCheckChanged(e); }
        private static void OnIsSearchBackupCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsSearchBackupCheckChanged(e); }
        private static void OnIsSearchBackupEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsSearchBackupEnableCheckChanged(e); }
        private static void OnIsConvertPlaybackCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsConvertPlaybackCheckChanged(e); }
        private static void OnIsConvertPlayBackEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsConvertPlayBackEnableCheckChanged(e); }
        private static void OnIsGaldanorToolLoginCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsGaldanorToolLoginCheckChanged(e); }
        private static void OnIsGaldanorToolLoginEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsGaldanorToolLoginEnableCheckChanged(e); }
        private static void OnIsManualBackupCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsManualBackupCheckChanged(e); }
        private static void OnIsManualBackupEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsManualBackupEnableCheckChanged(e); }
        private static void OnIsHardwareCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsHardwareCheckChanged(e); }
        private static void OnIsHardwareEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsHardwareEnableCheckChanged(e); }
        private static void OnIsRecordingCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsRecordingCheckChanged(e); }
        private static void OnIsRecordingEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsRecordingEnableCheckChanged(e); }
        private static void OnIsEventCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsEventCheckChanged(e); }
        private static void OnIsEventEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsEventEnableCheckChanged(e); }
        private static void OnIsToolBackupCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsToolBackupCheckChanged(e); }
        private static void OnIsToolBackupEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsToolBackupEnableCheckChanged(e); }
        private static void OnIsNetworkCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsNetworkCheckChanged(e); }
        private static void OnIsInitializationCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsInitializationCheckChanged(e); }
        private static void OnIsInitializationEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsInitializationEnableCheckChanged(e); }
        private static void OnIsNetworkEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsNetworkEnableCheckChanged(e); }
        private static void OnIsSystemCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsSystemCheckChanged(e); }
        private static void OnIsSystemEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsSystemEnableCheckChanged(e); }
        private static void OnIsGaldanorConfigCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsGaldanorConfigCheckChanged(e); }
        private static void OnIsAddDeleteUserCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsAddDeleteUserCheckChanged(e); }
        private static void OnIsAddDeleteUserEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsAddDeleteUserEnableCheckChanged(e); }
        private static void OnIsGaldanorConfigEnableCheckChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((Permission)d).OnIsGaldanorConfigEnableCheckChanged(e); }
        #endregion

        UserSystem userSystem = UserSystem.Instance();
        /// <summary>
        /// The object returned by UserGroupSystem.Instance() when the control is created;
        /// GetGroupPermission reads the user-group collection from it.
        /// </summary>
        UserGroupSystem userGroupSystem = UserGroupSystem.Instance();
        /// <summary>
        /// Defaults to false. Children set it just before writing their parent, and
        /// GetGroupPermission sets it around Setup. While it is true, the Live, Search and Setup
        /// callbacks skip their cascade.
        /// </summary>
        bool IsSubCheck;      
    }
}
