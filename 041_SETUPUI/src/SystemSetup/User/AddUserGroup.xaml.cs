/*
 * Shows a dialog for adding a user group beneath the root group held by the UserGroupSystem
 * singleton. The Add button and the Enter key both end in SetUserGrouopCreateInfo. It reloads the
 * root UID and depth and rejects names or descriptions that fail SpellChecker, empty names and
 * names already in use. It then adds the group one level deeper and closes with DialogResult true.
 * Any rejection shows a warning and leaves the dialog open. The four dependency properties carry
 * the inputs, and their change callbacks only forward to empty virtual hooks.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SETUP_UI.Common.Structs;
using CommonClassLibrary.CommonWindow;
using SETUP_UI.Common;
using LangLib_SL;
using DataMan.Utility;

namespace SETUP_UI.SystemSetup.User
{
    public partial class AddUserGroup : ChildWindow
    {
        #region Property

        /// <summary>
        /// Defaults to an empty string; SetUserGrouopCreateInfo reads its Length, so it must not be
        /// null when a submit runs.
        /// </summary>
        public static readonly DependencyProperty AddUserGroupNameProperty = DependencyProperty.Register("AddUserGroupName", typeof(string), typeof(AddUserGroup), new PropertyMetadata("", OnAddUserGroupNameChanged));
        public static readonly DependencyProperty AddUserGroupDscriptionProperty = DependencyProperty.Register("AddUserGroupDscription", typeof(string), typeof(AddUserGroup), new PropertyMetadata("", OnAddUserGroupDscriptionChanged));
        /// <summary>
        /// Both root values are overwritten from UserGroupSystem on every submit, so anything a
        /// caller sets before showing the dialog is replaced.
        /// </summary>
        public static readonly DependencyProperty RootDepthValueProperty = DependencyProperty.Register("RootDepthValue", typeof(int), typeof(AddUserGroup), new PropertyMetadata(0, OnRootDepthValueChanged));
        public static readonly DependencyProperty RootUidProperty = DependencyProperty.Register("RootUid", typeof(int), typeof(AddUserGroup), new PropertyMetadata(0, OnRootUidChanged));
       
        /// <summary>
        /// 추가할 User Group 명 (파라미터)
        /// </summary>
        public string AddUserGroupName
        {
            get { return (string)GetValue(AddUserGroupNameProperty); }
            set { SetValue(AddUserGroupNameProperty, value); }
        }
        /// <summary>
        /// 추가할 User Group 설명 (파라미터)
        /// </summary>
        public string AddUserGroupDscription
        {
            get { return (string)GetValue(AddUserGroupDscriptionProperty); }
            set { SetValue(AddUserGroupDscriptionProperty, value); }
        }
        /// <summary>
        /// 추가할 User Group 상위 계층 Depeh (파라미터)
        /// </summary>
        public int RootDepthValue
        {
            get { return (int)GetValue(RootDepthValueProperty); }
            set { SetValue(RootDepthValueProperty, value); }
        }
        /// <summary>
        /// 추가할 User Group 상위 계층 Uid (파라미터)
        /// </summary>
        public int RootUid
        {
            get { return (int)GetValue(RootUidProperty); }
            set { SetValue(RootUidProperty, value); }
        }

        #endregion

        /// <summary>
        /// One shared instance supplies the root data and the existing groups, and receives the add
        /// call.
        /// </summary>
        UserGroupSystem userGroupSystem = UserGroupSystem.Instance();

        public AddUserGroup()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(AddUserGroup_Loaded);
            btn_ADD.Click += new RoutedEventHandler(btn_ADD_Click);
            btn_Close.Click += new RoutedEventHandler(btn_Close_Click);
            // Handled at window level so Enter submits from any focused field.
            KeyDown += HookKeyDown;

            SetLanguage();
        }

        /// <summary>
        /// 다국어 작업
        /// </summary>
        private void SetLanguage()
        {
            this.Title = MultilingualOperation.GetTransText("Add User Group");
            tblock_Name.Text = MultilingualOperation.GetTransText("Name");
            tblock_Description.Text = MultilingualOperation.GetTransText("Description");
            btn_ADD.Content = MultilingualOperation.GetTransText("Add");
            btn_Close.Content = MultilingualOperation.GetTransText("Close");
        }
        

        private void HookKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (e.OriginalSource is TextBox)
                {
                    TextBox source = e.OriginalSource as TextBox;
                    // Text bindings normally push to their source when focus leaves, and Enter
                    // keeps focus, so the focused box's binding is updated by hand before the
                    // values are read.
                    var binding = source.GetBindingExpression(TextBox.TextProperty);

                    if (binding != null)
                        binding.UpdateSource();
                }
                else if (e.OriginalSource is PasswordBox)
                {
                    PasswordBox source = e.OriginalSource as PasswordBox;
                    // Same forced update for a password field, though this dialog reads no
                    // password.
                    var passWordBinding = source.GetBindingExpression(PasswordBox.PasswordProperty);

                    if (passWordBinding != null)
                        passWordBinding.UpdateSource();
                }
                // Runs for Enter whatever control has focus; unlike the Add button, no raw quote
                // check on the text boxes comes first.
                SetUserGrouopCreateInfo();
            }
        }

        /// <summary>
        /// 하위 User Group 추가 정보 설정
        /// </summary>
        private void SetUserGrouopCreateInfo()
        {
            // The root data is an object array indexed by USER_GROUP_ROOT; the UID is boxed as
            // uint, so it must be unboxed as uint before the int cast or an InvalidCastException
            // is thrown, and the depth likewise as byte.
            object[] data = userGroupSystem.GetUserRootData();
            RootUid = (int)(uint)data[(int)USER_GROUP_ROOT.UID];
            RootDepthValue = (byte)data[(int)USER_GROUP_ROOT.DEPTH];

            string txtTemp = AddUserGroupName;
            string txtDesc = AddUserGroupDscription;

            // Either check failing shows the single-quote warning, and it is tested before
            // emptiness, so an empty name only reaches the next branch if SpellChecker accepts it.
            bool L_checkFlag = SpellChecker.NiwNameCheck(txtTemp);
            bool L_checkFalg_D = SpellChecker.NiwDescriptionCheck(txtDesc);

            if (L_checkFlag == false || L_checkFalg_D == false)
            {
                CommonWindow L_common = new CommonWindow();
                L_common.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                L_common.WindowContents = MultilingualOperation.GetTransText("Can not use the single quotation mark(').");
                L_common.WindowButtonType = ButtonType.OK;
                L_common.WindowType = WindowType.Warning;
                L_common.Show();
                return;
            }

            else if (AddUserGroupName.Length == 0)
            {
                CommonWindow L_common = new CommonWindow();
                L_common.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                L_common.WindowContents = MultilingualOperation.GetTransText("The user group name is required.");
                L_common.WindowButtonType = ButtonType.OK;
                L_common.WindowType = WindowType.Warning;
                L_common.Show();
                return;
            }
            else
            {
                // Matches by exact, case-sensitive string equality on the name against every
                // existing group.
                var IsExistUser = from i in userGroupSystem.GetUserGroupCollection()
                                  where i.name == AddUserGroupName
                                  select i;

                // Null means the name is free; if two stored groups already share the name,
                // SingleOrDefault throws InvalidOperationException.
                UserInfo T_userInfo = IsExistUser.SingleOrDefault();

                if (T_userInfo == null)
                {
                    // The new group sits one level under the root: a root depth of 1 gives the new
                    // group depth 2.
                    userGroupSystem.AddUserGroupData(AddUserGroupName, AddUserGroupDscription, RootUid, RootDepthValue + 1);
                }
                else
                {
                    CommonWindow common = new CommonWindow();
                    common.WindowTitle = "BribeNex ware";
                    common.WindowContents = MultilingualOperation.GetTransText("Failed to add an item.")
                        + "\n"
                        + MultilingualOperation.GetTransText("The same item name already exists.");                        
 
                    common.WindowButtonType = ButtonType.OK;
                    common.WindowType = WindowType.Warning;
                    common.Show();
                    return;
                }
                // Reached only after a successful add; setting it closes the ChildWindow.
                this.DialogResult = true;
            }
        }

        #region Property Initialize Method

        /// <summary>
        /// Empty hooks that derived classes can override to react to property changes.
        /// </summary>
        protected virtual void OnAddUserGroupNameChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnAddUserGroupDscriptionChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnRootDepthValueChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnRootUidChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Registered in the PropertyMetadata above; casts the owner and forwards to the matching
        /// instance hook.
        /// </summary>
        private static void OnAddUserGroupNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var AddUserGroup = (AddUserGroup)d;
            AddUserGroup.OnAddUserGroupNameChanged(e);
        }

        private static void OnAddUserGroupDscriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var AddUserGroup = (AddUserGroup)d;
            AddUserGroup.OnAddUserGroupDscriptionChanged(e);
        }

        private static void OnRootDepthValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var AddUserGroup = (AddUserGroup)d;
            AddUserGroup.OnRootDepthValueChanged(e);
        }

        private static void OnRootUidChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var AddUserGroup = (AddUserGroup)d;
            AddUserGroup.OnRootUidChanged(e);
        }

        #endregion

        #region Makeing Event

        private void btn_ADD_Click(object sender, RoutedEventArgs e)
        {
            // Checks the text boxes' own text, not the bound properties, so a quote is caught even
            // before the binding updates.
            if (tb_Name.Text.Contains("'"))
            {
                // The handler runs when the error window returns, putting focus back on the name
                // box with its text selected for correction.
                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(new CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventHandler((sender2, e2) => {
                    tb_Name.Focus();
                    tb_Name.SelectAll();
                }), MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));

                return;
            }

            // Same check for the description, tested only once the name has passed.
            if (tb_Description.Text.Contains("'"))
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(new CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventHandler((sender2, e2) => {
                    tb_Description.Focus();
                    tb_Description.SelectAll();
                }), MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));

                return;
            }
            SetUserGrouopCreateInfo();
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog without adding anything.
            DialogResult = false;
        }

        /// <summary>
        /// No load-time work; language and handlers are set in the constructor.
        /// </summary>
        private void AddUserGroup_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void tb_Name_KeyDown(object sender, KeyEventArgs e)
        {
            // Space is marked handled so the character never enters the box, and a warning
            // follows; all other keys pass through.
            if (e.Key == Key.Space)
            {
                //화이트스페이스는 사용 할 수 없습니다.
                e.Handled = true;
                CommonWindow L_common = new CommonWindow();
                L_common.WindowTitle = "BribeNex ware";
                L_common.WindowContents = MultilingualOperation.GetTransText("The name can not contain a space.");
                L_common.WindowButtonType = ButtonType.OK;
                L_common.WindowType = WindowType.Warning;
                L_common.Show();
            }
            else
                e.Handled = false;
        }

        #endregion
    }
}
