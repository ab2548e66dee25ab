/*
 * A dialog for adding one user. It collects name, description, password twice, phone, e-mail and a
 * parent group, and keeps the values in dependency properties that CreateUserData reads. On
 * Loaded, the group combo box is filled from the user-group singleton, and a caller-supplied group
 * uid is preselected. The Add button (after its single-quote checks) or Enter in any field runs
 * CreateUserData. CreateUserData validates the input, rejects a duplicate name, hands the new
 * UserInfo to the user singleton and closes the dialog with DialogResult true. Each validation
 * failure shows an error window and leaves the dialog open with nothing added.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using SETUP_UI.Common.Structs;
using CommonClassLibrary.CommonWindow;
using CommonWindow = CommonClassLibrary.CommonWindow;
using LangLib_SL;


namespace SETUP_UI.SystemSetup.User
{
    public partial class AddUser : ChildWindow
    {
        /// <summary>
        /// Both fields hold shared singletons. The group system supplies the combo box entries, and
        /// the user system supplies the existing users for the duplicate-name check and receives
        /// the new user.
        /// </summary>
        private UserGroupSystem userGrouopSystem = UserGroupSystem.Instance();
        private UserSystem userSystem = UserSystem.Instance();

        System.Threading.AutoResetEvent waiter = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// Handlers are attached after InitializeComponent, because only then do the named controls
        /// exist.
        /// </summary>
        public AddUser()
        {
            InitializeComponent();

            #region EVENT
            // The group list is built on Loaded, not in the constructor, so an
            // AddUserParentGroupUid value the caller sets after construction is used when the
            // preselection is made.
            Loaded += new RoutedEventHandler(AddUser_Loaded);
            btn_Add.Click += new RoutedEventHandler(btn_Add_Click);
            btn_Close.Click += new RoutedEventHandler(btn_Close_Click);
            // The window-level KeyDown receives Enter from any child control, so Enter in any
            // field submits the form (see HookKeyDown).
            this.KeyDown += new KeyEventHandler(HookKeyDown);
            // Both password boxes share the same key filter and quote-stripping handlers.
            pbAddUserPassword.KeyDown += Password_KeyDown;
            pbAddUserPassword.PasswordChanged += Password_PasswordChanged;
            pbAddUserConfirmPassword.KeyDown += Password_KeyDown;
            pbAddUserConfirmPassword.PasswordChanged += Password_PasswordChanged;
            #endregion

            SetLanguage();
        }

        /// <summary>
        /// Removes every single quote and shows an error. For example, typing ab'c leaves abc.
        /// Assigning Password raises PasswordChanged again, but the text then has no quote, so the
        /// second call ends without another dialog. The dialog callback puts focus back on the same
        /// box.
        /// </summary>
        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;
            if (pb.Password.Contains("'"))
            {
                pb.Password = pb.Password.Replace("'", "");
                pb.Focus();
                CommonWindow.WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2) { pb.Focus(); }, new string[] { MultilingualOperation.GetTransText("Can not use the single quotation mark(').") });
            }
        }

        /// <summary>
        /// Same quote-stripping steps as Password_PasswordChanged, for whichever PasswordBox raised
        /// the event.
        /// </summary>
        private void pbAddUserPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;
            if (pb.Password.Contains("'"))
            {
                pb.Password = pb.Password.Replace("'", "");
                pb.Focus();
                CommonWindow.WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2) { pb.Focus(); }, new string[] { MultilingualOperation.GetTransText("Can not use the single quotation mark(').") });
            }
        }

        // 入力文字制限
        private void Password_KeyDown(object sender, KeyEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;
            
            // Focus goes to txtTrash, the zero-size, transparent TextBox, before any check. When
            // Ctrl is held, the password box stays unfocused until the error dialog's callback
            // returns focus to it. Otherwise focus returns to it at once.
            txtTrash.Text = "";
            txtTrash.Focus();
            // Any key pressed while Ctrl is held, such as Ctrl+V, gets the invalid-key error.
            // Other keys only bounce focus back to the box.
            if ((Keyboard.Modifiers).HasFlag(ModifierKeys.Control))
            {
                CommonWindow.WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2) { pb.Focus(); }, new string[] { MultilingualOperation.GetTransText("An invalid character or key was entered.") });
            }
            else
            {
                pb.Focus();
            }
        }

        /// <summary>
        /// Runs from the constructor, so the labels and button captions are translated once per
        /// dialog instance.
        /// </summary>
        private void SetLanguage()
        {
            Title = MultilingualOperation.GetTransText("Add User");
            tb_Name.Text = MultilingualOperation.GetTransText("Name");
            tb_Description.Text = MultilingualOperation.GetTransText("Description");
            tb_Password.Text = MultilingualOperation.GetTransText("Password");
            tb_ConfirmPassword.Text = MultilingualOperation.GetTransText("Confirm new password");
            tb_ParentGroup.Text = MultilingualOperation.GetTransText("Parent Group");
            tb_PhoneNumber.Text = MultilingualOperation.GetTransText("Phone number ");
            tb_Email.Text = MultilingualOperation.GetTransText("E-mail");
            btn_Add.Content = MultilingualOperation.GetTransText("Add");
            btn_Close.Content = MultilingualOperation.GetTransText("Close");
        }

        #region DependencyProperties

        //Name
        public string AddUserName
        {
            get { return (string)GetValue(AddUserNameProperty); }
            set { SetValue(AddUserNameProperty, value); }
        }

        /// <summary>
        /// Every property here follows one pattern. It is registered with a default value and a
        /// static change callback, and that callback forwards to a protected virtual hook whose
        /// body is empty, so a subclass can override the hook to react to changes.
        /// </summary>
        public static readonly DependencyProperty AddUserNameProperty =
           DependencyProperty.Register("AddUserName", typeof(string), typeof(AddUser),
           new PropertyMetadata("", OnAddUserNameChanged));

        protected virtual void OnAddUserNameChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnAddUserNameChanged(DependencyObject d,
           DependencyPropertyChangedEventArgs e)
        {
            ((AddUser)d).OnAddUserNameChanged(e);
        }

        //Description
        public string AddUserDescription
        {
            get { return (string)GetValue(AddUserDescriptionProperty); }
            set { SetValue(AddUserDescriptionProperty, value); }
        }

        public static readonly DependencyProperty AddUserDescriptionProperty =
           DependencyProperty.Register("AddUserDescription", typeof(string), typeof(AddUser),
           new PropertyMetadata("", OnAddUserDescriptionChanged));

        protected virtual void OnAddUserDescriptionChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnAddUserDescriptionChanged(DependencyObject d,
           DependencyPropertyChangedEventArgs e)
        {
            ((AddUser)d).OnAddUserDescriptionChanged(e);
        }

        //Password
        public string AddUserPassword
        {
            get { return (string)GetValue(AddUserPasswordProperty); }
            set { SetValue(AddUserPasswordProperty, value); }
        }

        /// <summary>
        /// Holds the first password entry. CreateUserData compares it with AddUserConfirmPassword
        /// through ConfirmPassword.
        /// </summary>
        public static readonly DependencyProperty AddUserPasswordProperty =
           DependencyProperty.Register("AddUserPassword", typeof(string), typeof(AddUser),
           new PropertyMetadata("", OnAddUserPasswordChanged));

        protected virtual void OnAddUserPasswordChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnAddUserPasswordChanged(DependencyObject d,
           DependencyPropertyChangedEventArgs e)
        {
            ((AddUser)d).OnAddUserPasswordChanged(e);
        }

        //ConfirmPassword
        public string AddUserConfirmPassword
        {
            get { return (string)GetValue(AddUserConfirmPasswordProperty); }
            set { SetValue(AddUserConfirmPasswordProperty, value); }
        }

        public static readonly DependencyProperty AddUserConfirmPasswordProperty =
           DependencyProperty.Register("AddUserConfirmPassword", typeof(string), typeof(AddUser),
           new PropertyMetadata("", OnAddUserConfirmPasswordChanged));

        protected virtual void OnAddUserConfirmPasswordChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnAddUserConfirmPasswordChanged(DependencyObject d,
           DependencyPropertyChangedEventArgs e)
        {
            ((AddUser)d).OnAddUserConfirmPasswordChanged(e);
        }

        //PhoneNumber
        public string AddUserPhoneNumber
        {
            get { return (string)GetValue(AddUserPhoneNumberProperty); }
            set { SetValue(AddUserPhoneNumberProperty, value); }
        }

        public static readonly DependencyProperty AddUserPhoneNumberProperty =
           DependencyProperty.Register("AddUserPhoneNumber", typeof(string), typeof(AddUser),
           new PropertyMetadata("", OnAddUserPhoneNumberChanged));

        protected virtual void OnAddUserPhoneNumberChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnAddUserPhoneNumberChanged(DependencyObject d,
           DependencyPropertyChangedEventArgs e)
        {
            ((AddUser)d).OnAddUserPhoneNumberChanged(e);
        }

        //EMail
        public string AddUserEmail
        {
            get { return (string)GetValue(AddUserEmailProperty); }
            set { SetValue(AddUserEmailProperty, value); }
        }

        public static readonly DependencyProperty AddUserEmailProperty =
           DependencyProperty.Register("AddUserEmail", typeof(string), typeof(AddUser),
           new PropertyMetadata("", OnAddUserEmailChanged));

        protected virtual void OnAddUserEmailChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnAddUserEmailChanged(DependencyObject d,
           DependencyPropertyChangedEventArgs e)
        {
            ((AddUser)d).OnAddUserEmailChanged(e);
        }

        //ParentGroupUid
        public UInt32 AddUserParentGroupUid
        {
            get { return (UInt32)GetValue(AddUserParentGroupUidProperty); }
            set { SetValue(AddUserParentGroupUidProperty, value); }
        }

        /// <summary>
        /// The default is cast to UInt32 because the metadata default must have the property's
        /// exact type; a plain int 0 would fail registration. A value of 0 means no preselection,
        /// and GetUserGroup then selects the first entry.
        /// </summary>
        public static readonly DependencyProperty AddUserParentGroupUidProperty =
           DependencyProperty.Register("AddUserParentGroupUid", typeof(UInt32), typeof(AddUser),
           new PropertyMetadata((UInt32)0, OnAddUserParentGroupUidChanged));

        protected virtual void OnAddUserParentGroupUidChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnAddUserParentGroupUidChanged(DependencyObject d,
           DependencyPropertyChangedEventArgs e)
        {
            ((AddUser)d).OnAddUserParentGroupUidChanged(e);
        }

        //SelectParentGroupUid
        public int AddUserSelectParentGroupUid
        {
            get { return (int)GetValue(AddUserSelectParentGroupUidProperty); }
            set { SetValue(AddUserSelectParentGroupUidProperty, value); }
        }

        public static readonly DependencyProperty AddUserSelectParentGroupUidProperty =
           DependencyProperty.Register("AddUserSelectParentGroupUid", typeof(int), typeof(AddUser),
           new PropertyMetadata((int)0, OnAddUserSelectParentGroupUidChanged));

        protected virtual void OnAddUserSelectParentGroupUidChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnAddUserSelectParentGroupUidChanged(DependencyObject d,
           DependencyPropertyChangedEventArgs e)
        {
            ((AddUser)d).OnAddUserSelectParentGroupUidChanged(e);
        }
        #endregion

        // Enterキー押下時にバインディングを更新する
        private void HookKeyDown(object sender, KeyEventArgs e)
        {
            // Enter first pushes the focused box's current text into its bound property, so
            // CreateUserData reads what was just typed rather than the last committed value. This
            // path calls CreateUserData directly and skips the per-field single-quote checks in
            // btn_Add_Click. Name and description are still checked by the SpellChecker calls.
            if (e.Key == Key.Enter)
            {
                if (e.OriginalSource is TextBox)
                {
                    TextBox tb = e.OriginalSource as TextBox;
                    BindingExpression textBinding = tb.GetBindingExpression(TextBox.TextProperty);
                    if (textBinding != null)
                    {
                        textBinding.UpdateSource();
                    }
                }
                else if (e.OriginalSource is PasswordBox)
                {
                    PasswordBox pb = e.OriginalSource as PasswordBox;
                    BindingExpression passwordBinding = pb.GetBindingExpression(PasswordBox.PasswordProperty);
                    if (passwordBinding != null)
                    {
                        passwordBinding.UpdateSource();
                    }
                }

                CreateUserData();
            }
        }

        private bool EmailCheck()
        {
            //emailチェック
            bool checkEmail = false;
            if (AddUserEmail != "")
            {
                if (AddUserEmail.Contains('@') && AddUserEmail.Contains('.'))
                {
                    checkEmail = true;
                }
                else
                {
                    checkEmail = false;
                }
            }
            else
            {
                checkEmail = true;
            }

            return checkEmail;
        }

        /// <summary>
        /// Uses exact string equality, so two empty entries also match and an empty password is
        /// accepted.
        /// </summary>
        private bool ConfirmPassword()
        {
            bool checkPass = false;
            if (AddUserPassword == AddUserConfirmPassword)
            {
                checkPass = true;
            }
            else
            {
                checkPass = false;
            }

            return checkPass;
        }

        /// <summary>
        /// Builds one AddUserParentGroup per group, excluding uid 4, and each entry gets depth 1.
        /// Then it chooses the selection. For a nonzero AddUserParentGroupUid, the entry with that
        /// uid is selected, or the first entry if none matches. For 0, index 0 is selected. For
        /// example, a requested uid of 7 with no such group selects the first entry.
        /// </summary>
        private void GetUserGroup()
        {
            ObservableCollection<UserInfo> req = userGrouopSystem.GetUserGroupCollection();

            //ユーザー親グループコンボボックスの作成
            ObservableCollection<AddUserParentGroup> tmpGroup = new ObservableCollection<AddUserParentGroup>();
            foreach (UserInfo ug in req)
            {
                if (ug.uid != 4)
                {
                    AddUserParentGroup addUG = new AddUserParentGroup();
                    addUG.GroupName = ug.name;
                    addUG.GroupUid = ug.uid;
                    // The group's function permission is copied into the entry, so CreateUserData
                    // can give the new user the same permission.
                    addUG.GroupPermission = ug.func_permission;
                    addUG.GroupDepth = 1;

                    tmpGroup.Add(addUG);
                }

                this.cb_Group.ItemsSource = tmpGroup;
                cb_Group.DisplayMemberPath = "GroupName";
            }

            if (AddUserParentGroupUid != 0)
            {
                System.Collections.ObjectModel.ObservableCollection<AddUserParentGroup> comboData =
                  (System.Collections.ObjectModel.ObservableCollection<AddUserParentGroup>)cb_Group.ItemsSource;
                // SingleOrDefault returns null when no entry matches and throws if more than one
                // entry has the uid.
                var sugData = comboData.Where( i => i.GroupUid == AddUserParentGroupUid )
                                       .SingleOrDefault();
                if ( sugData != null)
                {
                    cb_Group.SelectedItem = sugData;
                }
                else
                {
                    //該当Gidのグループが存在しないとき、
                    //はじめの番目のグループを選択する
                    if (tmpGroup.Count != 0)
                    {
                        cb_Group.SelectedItem = tmpGroup[0];
                    }
                }
            }
            else
            {
                var view = this.cb_Group;
                view.SelectedIndex = 0;
            }
        }

        void AddUser_Loaded( object sender, RoutedEventArgs e )
        {
            GetUserGroup();
        }

        /// <summary>
        /// Checks the four text boxes in a fixed order and reports only the first one containing a
        /// single quote. The error callback focuses that box and selects its text for editing. It
        /// reads the controls' Text directly, so unsent edits are checked too. CreateUserData runs
        /// only when all four are free of quotes.
        /// </summary>
        void btn_Add_Click( object sender, RoutedEventArgs e )
        {
            if (txtUserName.Text.Contains("'"))
            {
                CommonWindow.WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2)
                {
                    txtUserName.Focus();
                    txtUserName.SelectAll();
                }, new string[] { MultilingualOperation.GetTransText("Can not use the single quotation mark(').") });
            }
            else if (txtDescName.Text.Contains("'"))
            {
                CommonWindow.WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2)
                {
                    txtDescName.Focus();
                    txtDescName.SelectAll();
                }, new string[] { MultilingualOperation.GetTransText("Can not use the single quotation mark(').") });
            }
            else if (txtPhoneNumber.Text.Contains("'"))
            {
                CommonWindow.WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2)
                {
                    txtPhoneNumber.Focus();
                    txtPhoneNumber.SelectAll();
                }, new string[] { MultilingualOperation.GetTransText("Can not use the single quotation mark(').") });
            }
            else if (txtEmail.Text.Contains("'"))
            {
                CommonWindow.WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2)
                {
                    txtEmail.Focus();
                    txtEmail.SelectAll();
                }, new string[] { MultilingualOperation.GetTransText("Can not use the single quotation mark(').") });
            }
            else
            {
                CreateUserData();
            }
        }

        void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the ChildWindow and reports cancellation to the caller.
            this.DialogResult = false;
        }

        /// <summary>
        /// Validation runs in this order, and the first failure shows an error and returns without
        /// adding anything: non-empty name with passing name and description checks, matching
        /// passwords, valid e-mail, then no existing user with the same name. Only after all of
        /// these succeed is the user added and the dialog closed.
        /// </summary>
        private void CreateUserData()
        {
            UserInfo tmpUser = new UserInfo();

            //ユーザー名
            bool nameCheckResult;
            bool descCheckResult;
            if (AddUserName != "")
            {
                tmpUser.name = AddUserName;

                nameCheckResult = DataMan.Utility.SpellChecker.NiwNameCheck(tmpUser.name);
                descCheckResult = DataMan.Utility.SpellChecker.NiwDescriptionCheck(AddUserDescription);

                // Either check failing gives the same single-quote message, so the user is not
                // told which field was rejected.
                if (!nameCheckResult || !descCheckResult)
                {
                    CommonWindow.WindowManagerEx.ShowErrWindow(new String[] { "Can not use the single quotation mark(')." });
                    return;
                }
            }
            else
            {
                CommonWindow.WindowManagerEx.ShowErrWindow(new String[] { "The user name is required." });
                return;
            }

            //パスワード

            bool check = ConfirmPassword();
            // On a mismatch an error window opens and the method returns, so the password fields
            // keep their contents for correction.
            if (check)
            {
                tmpUser.password = AddUserPassword;
            }
            else
            {
                var win = new CommonWindow.CommonWindow()
                {
                    WindowTitle = "BribeNex ware",
                    WindowContents = MultilingualOperation.GetTransText("The password is incorrect."),
                    WindowButtonType = ButtonType.Ok,
                    WindowType = WindowType.Error,
                };
                win.Show();

                return;

            }

            //データ
            tmpUser.description = AddUserDescription;

            //emailチェック
            if (EmailCheck())
            {
                tmpUser.email = AddUserEmail;
            }
            else
            {
                CommonWindow.WindowManagerEx.ShowErrWindow(new String[] { "Please enter a valid e-mail address." });
                return;
            }

            //電話番号
            tmpUser.phone = AddUserPhoneNumber;

            //ユーザー親グループ

            var req = cb_Group.SelectedItem;
            var tmpGroup = req as AddUserParentGroup;
            // Depth 2 places the user one level under the groups, which GetUserGroup builds with
            // depth 1.
            tmpUser.depth_l = 2;

            // The parent uid and permission come from the combo box's selected entry, so the new
            // user inherits the chosen group's function permission.
            tmpUser.parent_l_uid = tmpGroup.GroupUid;

            tmpUser.func_permission = tmpGroup.GroupPermission;

            //ローカルのみのチェック対応(20120926時点はローカルを前提とした対応)
            var user = userSystem.GetUserCollection();
            // The name match is exact and case-sensitive, so Admin and admin count as different
            // names. SingleOrDefault throws if the collection already holds two users with this
            // name.
            var sameUser = user.Where(i => i.name == AddUserName)
                               .SingleOrDefault();
            if (sameUser == null)
            {
                // The user is added only when no same-named user exists.
                userSystem.AddUserData(tmpUser);
            }
            else
            {
                //既に同名ユーザーがある場合はエラー
                CommonWindow.WindowManagerEx.ShowErrWindow(new String[] { "Failed to add an item.",
                    "The same item name already exists."});
                return;
            }

            // Reached only after the user is added. Setting DialogResult to true closes the dialog
            // and reports success to the caller.
            this.DialogResult = true;
        }

        /// <summary>
        /// A typed space is blocked by marking the key handled, and an error window opens. Every
        /// other key is passed through unchanged.
        /// </summary>
        private void tb_UserName_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Space)
            {
                e.Handled = true;
                var win = new CommonWindow.CommonWindow()
                {
                    WindowTitle = "BribeNex ware",
                    WindowContents = MultilingualOperation.GetTransText("The name can not contain a space."),
                    WindowButtonType = ButtonType.Ok,
                    WindowType = WindowType.Error,
                };
                win.Show();
            }
            else
            {
                e.Handled = false;
            }
        }
    }
}
