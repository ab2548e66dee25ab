/*
 * Shows the details of a user, user group or admin through dependency properties that the XAML
 * binds to. GetUserInfomation looks up a user by UserName through the UserSystem singleton, then
 * fills the parent group list from the UserGroupSystem singleton. GetUserGroupInfomation looks up
 * a group by UserUid instead. GetUserInfoType, SetDisableAllCtrl and GetRootInfo set the enable
 * flags and the visibility of the user-only fields for each kind of entry. The Change Password
 * button opens a ChangedPassword dialog, and the new password it reports is written back into
 * UserPassword.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Controls.Data;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common.Enums;

namespace SETUP_UI.SystemSetup.User
{
    public partial class UserInformation : UserControl
    {
        /// <summary>
        /// Both data sources are process-wide singletons, so every lookup here sees the same lists
        /// as the rest of the setup UI.
        /// </summary>
        UserSystem userSystem = UserSystem.Instance();
        UserGroupSystem userGroupSystem = UserGroupSystem.Instance();
        public UserInformation()
        {
            InitializeComponent();
            // The handler is wired once in the constructor, so each click opens a new dialog.
            btn_Changedpwd.Click += new RoutedEventHandler(btn_Changedpwd_Click);
        }

        #region Set Language Method
        /// <summary>
        /// Translation keys are passed verbatim, including the trailing space in the phone number
        /// key, and must match the translation table exactly.
        /// </summary>
        public void SetLanguage()
        {
            tblock_Name.Text = LangLib_SL.MultilingualOperation.GetTransText("Name");
            tb_Description.Text = LangLib_SL.MultilingualOperation.GetTransText("Description");
            tb_Password.Text = LangLib_SL.MultilingualOperation.GetTransText("Password");
            btn_Changedpwd.Content = LangLib_SL.MultilingualOperation.GetTransText("Change Password");
            tb_PhoneNumber.Text = LangLib_SL.MultilingualOperation.GetTransText("Phone number ");
            tb_Email.Text = LangLib_SL.MultilingualOperation.GetTransText("E-mail");
            tb_ParentGroup.Text = LangLib_SL.MultilingualOperation.GetTransText("Parent Group");
        }
        #endregion

        #region Dependence Property
        /// <summary>
        /// Uid of the entry being shown; ParentGroupList compares it with 5, GetUserGroupInfomation
        /// looks up a group by it, and the password dialog receives it.
        /// </summary>
        public uint UserUid
        {
            get { return (uint)GetValue(UserUidProperty); }
            set { SetValue(UserUidProperty, value); }
        }
        public static readonly DependencyProperty UserUidProperty =
            DependencyProperty.Register("UserUid", typeof(uint), typeof(UserInformation), new PropertyMetadata((uint)0));

        /// <summary>
        /// Uid of the parent group; ParentGroupList uses it to choose which combo entry is
        /// preselected, so it must be set before GetUserInfomation runs.
        /// </summary>
        public uint User_l_Uid
        {
            get { return (uint)GetValue(UserlUidProperty); }
            set { SetValue(UserlUidProperty, value); }
        }
        public static readonly DependencyProperty UserlUidProperty =
            DependencyProperty.Register("UserlUid", typeof(uint), typeof(UserInformation), new PropertyMetadata((uint)0));

        public string UserName
        {
            get { return (string)GetValue(UserNameProperty); }
            set { SetValue(UserNameProperty, value); }
        }
        public static readonly DependencyProperty UserNameProperty =
            DependencyProperty.Register("UserName", typeof(string), typeof(UserInformation), new PropertyMetadata(""));

        /// <summary>
        /// All the enable flags default to false, so the bound fields stay disabled until
        /// GetUserInfoType or GetRootInfo sets them.
        /// </summary>
        public bool IsUserNameEnable
        {
            get { return (bool)GetValue(IsUserNameEnableProperty); }
            set { SetValue(IsUserNameEnableProperty, value); }
        }
        public static readonly DependencyProperty IsUserNameEnableProperty =
            DependencyProperty.Register("IsUserNameEnable", typeof(bool), typeof(UserInformation), new PropertyMetadata(false));

        public string UserDescription
        {
            get { return (string)GetValue(UserDescriptionProperty); }
            set { SetValue(UserDescriptionProperty, value); }
        }
        public static readonly DependencyProperty UserDescriptionProperty =
            DependencyProperty.Register("UserDescription", typeof(string), typeof(UserInformation), new PropertyMetadata(""));

        public bool IsUserDescriptionEnable
        {
            get { return (bool)GetValue(IsUserDescriptionEnableProperty); }
            set { SetValue(IsUserDescriptionEnableProperty, value); }
        }
        public static readonly DependencyProperty IsUserDescriptionEnableProperty =
            DependencyProperty.Register("IsUserDescriptionEnable", typeof(bool), typeof(UserInformation), new PropertyMetadata(false));

        public string UserPassword
        {
            get { return (string)GetValue(UserPasswordProperty); }
            set { SetValue(UserPasswordProperty, value); }
        }
        public static readonly DependencyProperty UserPasswordProperty =
            DependencyProperty.Register("UserPassword", typeof(string), typeof(UserInformation), new PropertyMetadata(""));

        public string UserPhoneNumber
        {
            get { return (string)GetValue(UserPhoneNumberProperty); }
            set { SetValue(UserPhoneNumberProperty, value); }
        }
        public static readonly DependencyProperty UserPhoneNumberProperty =
            DependencyProperty.Register("UserPhoneNumber", typeof(string), typeof(UserInformation), new PropertyMetadata(""));

        public string UserEmail
        {
            get { return (string)GetValue(UserEmailProperty); }
            set { SetValue(UserEmailProperty, value); }
        }
        public static readonly DependencyProperty UserEmailProperty =
            DependencyProperty.Register("UserEmail", typeof(string), typeof(UserInformation), new PropertyMetadata(""));

        public bool IsUserParentGroupEnable
        {
            get { return (bool)GetValue(IsUserParentGroupEnableProperty); }
            set { SetValue(IsUserParentGroupEnableProperty, value); }
        }
        public static readonly DependencyProperty IsUserParentGroupEnableProperty =
            DependencyProperty.Register("IsUserParentGroupEnable", typeof(bool), typeof(UserInformation), new PropertyMetadata(false));

        public Visibility UserInfoVisibility
        {
            get { return (Visibility)GetValue(UserInfoVisibilityProperty); }
            set { SetValue(UserInfoVisibilityProperty, value); }
        }
        /// <summary>
        /// Collapsed by default, which hides the password, phone and e-mail fields until a user or
        /// admin type is chosen.
        /// </summary>
        public static readonly DependencyProperty UserInfoVisibilityProperty =
            DependencyProperty.Register("UserInfoVisibility", typeof(Visibility), typeof(UserInformation), new PropertyMetadata(Visibility.Collapsed));
        #endregion

        #region Attribute Init
        private void ParentGroupList()
        {
            ObservableCollection<UserInfo> usercollection = userGroupSystem.GetUserGroupCollection();
            UserInfo thisuser = usercollection.Where(i => i.uid == User_l_Uid).SingleOrDefault();

            // Clearing first keeps repeated calls from listing the same group twice.
            cb_ParentGroup.Items.Clear();
            foreach (var item in usercollection)
            {
                if (this.UserUid != 5)//Group adim
                {
                    if (item.uid != 4)//Adim Group can't add to use group
                    {
                        cb_ParentGroup.Items.Add(item.name);
                    }
                }
                else
                    cb_ParentGroup.Items.Add(item.name);
            }
            cb_ParentGroup.SelectedItem = thisuser.name;
        }
        #endregion

        #region GetEntity
        /// <summary>
        /// 1.Get User Group Info
        /// 2.Set Root Enable false
        /// </summary>
        public void GetRootInfo(string name, string description)
        {
            // Shows fixed name and description text and locks both fields against editing.
            UserName = name;
            UserDescription = description;

            IsUserNameEnable = false;
            IsUserDescriptionEnable = false;
        }
        #endregion

        public bool EmailCheck()
        {
            bool ch = false;
            if (UserEmail != "")
            {
                if (UserEmail.Contains('@') && UserEmail.Contains('.'))
                {
                    ch = true;
                }
                else
                {
                    ch = false;
                }
            }
            else
            {
                ch = true;
            }
            return ch;
        }

        /// <summary>
        /// Each case sets only some flags, and any flag it leaves out keeps its previous value. For
        /// example, AdminGroup does not touch IsUserParentGroupEnable, and Admin does not touch
        /// IsUserDescriptionEnable.
        /// </summary>
        public void GetUserInfoType(UserType utype)
        {
            switch (utype)
            {
                case UserType.AdminGroup:
                    {
                        IsUserNameEnable = false;
                        IsUserDescriptionEnable = true;
                        UserInfoVisibility = Visibility.Collapsed;
                        break;
                    }
                case UserType.Admin:
                    {
                        IsUserNameEnable = false;
                        IsUserParentGroupEnable = false;
                        UserInfoVisibility = Visibility.Visible;
                        break;
                    }
                case UserType.UserGroup:
                    {
                        IsUserNameEnable = true;
                        IsUserDescriptionEnable = true;
                        IsUserParentGroupEnable = true;
                        UserInfoVisibility = Visibility.Collapsed;
                        break;
                    }
                case UserType.User:
                    {
                        IsUserNameEnable = true;
                        IsUserDescriptionEnable = true;
                        IsUserParentGroupEnable = true;
                        UserInfoVisibility = Visibility.Visible;
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Only UserGroup is handled; every other type leaves the current flags and visibility as
        /// they are.
        /// </summary>
        public void SetDisableAllCtrl(UserType utype)
        {
            switch (utype)
            {
                case UserType.UserGroup:
                    {
                        IsUserNameEnable = false;
                        IsUserDescriptionEnable = false;
                        IsUserParentGroupEnable = false;
                        UserInfoVisibility = Visibility.Collapsed;
                        break;
                    }
                default:
                    break;
            }
        }

        #region GetData
        /// <summary>
        /// UserName must be set first and must match exactly one user, because the fields of the
        /// match are read directly. ParentGroupList then needs User_l_Uid to name an existing
        /// group.
        /// </summary>
        public void GetUserInfomation()
        {
            ObservableCollection<UserInfo> userCollection = userSystem.GetUserCollection();
            UserInfo thisuser = userCollection.Where(i => i.name == UserName).SingleOrDefault();

            UserName = thisuser.name;
            UserDescription = thisuser.description;
            UserPassword = thisuser.password;
            UserPhoneNumber = thisuser.phone;
            UserEmail = thisuser.email;
            ParentGroupList();
        }

        public void GetUserGroupInfomation()
        {
            ObservableCollection<UserInfo> usercollection = userGroupSystem.GetUserGroupCollection();
            UserInfo thisuser = usercollection.Where(i => i.uid == UserUid).SingleOrDefault();
            // A missing group is tolerated here: the name and description simply keep their
            // current values.
            if (thisuser != null)
            {
                UserName = thisuser.name;
                UserDescription = thisuser.description;
            }
        }

        /// <summary>
        /// Maps the selected combo name back to a group uid, so group names must be unique and a
        /// listed group must be selected.
        /// </summary>
        public uint SelectParntGroupUid()
        {
            ObservableCollection<UserInfo> usercollection = userGroupSystem.GetUserGroupCollection();
            UserInfo thisuser = usercollection.Where(i => i.name == (string)cb_ParentGroup.SelectedItem).SingleOrDefault();

            return thisuser.uid;
        }
        #endregion

        #region Other event
        void btn_Changedpwd_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is given the current password and uid so it can check the old password
            // for this user.
            ChangedPassword cp = new ChangedPassword();
            cp.currentpassword = UserPassword;
            cp.UserUid = UserUid;
            cp.Show();
            cp.ChangedUserPassword += new Common.ChangedUserPasswordEventHandler(cp_ChangedUserPassword);
        }

        void cp_ChangedUserPassword(object sender, ChangedUserPasswordEventArg e)
        {
            string changedpwd = e.ChangedPassword;
            uint uid = e.UserUid;

            // This only updates the bound UserPassword value; this handler does not write the
            // password through UserSystem.
            this.UserPassword = changedpwd;
        }
        #endregion
    }

}
