/*
 * Runs a child window for building a list of at most 32 e-mail addresses from three sources: the
 * members of a chosen user group, addresses typed in by hand, and the current To or Cc addresses.
 * On load it fills the user-group grid with member counts and fills the e-mail grid from the To
 * collection when the static AddressType is 0, or from the Cc collection otherwise. Choosing a
 * group loads its members into the user grid, and the add buttons copy users or typed addresses
 * into the e-mail grid, skipping addresses already listed. The e-mail grid's ItemsSource
 * collection is the shared state that every add, delete and renumber step reads and replaces. OK
 * raises UserEmailAddressAdd with the grid's addresses in display order and closes with a true
 * DialogResult, while Close closes with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using ScheduleClassLibrary;
using System.Collections.Generic;
using SETUP_UI.Reporting.Init;
using DataMan.Structs;
using SETUP_UI.Common;
using System.Text.RegularExpressions;
using DataMan.Utility;
using SETUP_UI.Common.Main;
using System.Linq;
using LangLib_SL;
using CommonClassLibrary;

namespace SETUP_UI.EventSetup.EMail
{
    public partial class AddMemberMailingList : ChildWindow
    {
        public AddMemberMailingList()
        {
            // The translated texts and handlers below refer to named elements, so they can only be
            // set after InitializeComponent has created them.
            InitializeComponent();         
            SetLanguage();
            this.Loaded += new RoutedEventHandler(AddMemberMailingList_Loaded);
            this.dg_UserGroupDataGrid.SelectionChanged += new SelectionChangedEventHandler(dg_UserGroupDataGrid_SelectionChanged);              
            // Extended selection lets several rows be selected at once, which btn_Delete_Click
            // relies on to remove them in one click.
            dg_EmailDataGrid.SelectionMode = DataGridSelectionMode.Extended;
            btn_ADD.Click += new RoutedEventHandler(btn_ADD_Click);
            btn_Addall.Click += new RoutedEventHandler(btn_Addall_Click);
            btn_ADDSelected.Click += new RoutedEventHandler(btn_ADDSelected_Click);
            btn_Close.Click += new RoutedEventHandler(btn_Close_Click);
            btn_Delete.Click += new RoutedEventHandler(btn_Delete_Click);
            btn_OK.Click += new RoutedEventHandler(btn_OK_Click);
        }

        /// <summary>
        /// Chooses which stored collection CurrentMailAddress loads: 0 means the To addresses and
        /// any other value means the Cc addresses. It is static, so it must be set before the
        /// window loads and it applies to every instance.
        /// </summary>
        public static int AddressType = 0;

        /// <summary>
        /// Shared singleton used here to read the user-group list, the user list and the members of
        /// one group.
        /// </summary>
        private EmailSystem emailSystem = EmailSystem.Instance();
        /// <summary>
        /// Shared singleton whose DataManObj gives CurrentMailAddress the raw objects it searches
        /// for users and groups.
        /// </summary>
        private MainSystem main = MainSystem.Instance();

        /// <summary>
        /// Holds the address typed for the Add button; AddEmailAddress reads it and resets it to an
        /// empty string after each attempt, whether it succeeded or not.
        /// </summary>
        public string TypeofEmailAddressValue
        {
            get { return (string)GetValue(TypeofEmailAddressValueProperty); }
            set { SetValue(TypeofEmailAddressValueProperty, value); }
        }

        // Using a DependencyProperty as the backing store for TypeofEmailAddressValue.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TypeofEmailAddressValueProperty =
            DependencyProperty.Register("TypeofEmailAddressValue", typeof(string), typeof(AddMemberMailingList), new PropertyMetadata("", OnTypeofEmailAddressValueChanged));

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
        /// <summary>
        /// Column headers are set by index, so reordering the grid columns in the XAML means
        /// changing these indexes too.
        /// </summary>
        private void SetLanguage()
        {
            childWindow.Title = MultilingualOperation.GetTransText("Add Members to the Mailing List");
            tb_SelectfromUserGroupUserList.Text = MultilingualOperation.GetTransText("Select from User Group/User List");          
            tb_TypeofEmailAddress.Text = MultilingualOperation.GetTransText("Type of E-mail Address");
            tb_User.Text = MultilingualOperation.GetTransText("User");
            tb_UserGroup.Text = MultilingualOperation.GetTransText("User Group");
            btn_ADD.Content = MultilingualOperation.GetTransText("Add");
            btn_Addall.Content = MultilingualOperation.GetTransText("Add All");
            btn_ADDSelected.Content = MultilingualOperation.GetTransText("Add Selected");
            btn_Close.Content = MultilingualOperation.GetTransText("Close");
            btn_Delete.Content = MultilingualOperation.GetTransText("Delete");
            btn_OK.Content = MultilingualOperation.GetTransText("OK");
            dg_UserGroupDataGrid.Columns[0].Header = MultilingualOperation.GetTransText("User Group Name");
            dg_UserGroupDataGrid.Columns[1].Header = MultilingualOperation.GetTransText("Number of Members");
            dg_UserDataGrid.Columns[0].Header = MultilingualOperation.GetTransText("Select");
            dg_UserDataGrid.Columns[1].Header = MultilingualOperation.GetTransText("User Name");
            dg_UserDataGrid.Columns[2].Header = MultilingualOperation.GetTransText("E-mail Address");
            dg_EmailDataGrid.Columns[0].Header = MultilingualOperation.GetTransText("No.");
            dg_EmailDataGrid.Columns[1].Header = MultilingualOperation.GetTransText("User Name");
            dg_EmailDataGrid.Columns[2].Header = MultilingualOperation.GetTransText("User Group Name");
            dg_EmailDataGrid.Columns[3].Header = MultilingualOperation.GetTransText("E-mail Address");
        }
        /// <summary>
        /// Builds one row per user group and counts its members by checking every user's
        /// parent_l_uid against the group uid. For example, with group uid 5 and users whose
        /// parent_l_uid values are 5, 5 and 7, the count is 2. The work grows with groups times
        /// users.
        /// </summary>
        private void UserGroupInfo()
        {
            List<VNP_USER> userGroupData = new List<VNP_USER>();
            List<VNP_USER> userData = new List<VNP_USER>();
            ObservableCollection<UserGroupSource> UserGroup = new ObservableCollection<UserGroupSource>();
            emailSystem.UserGroupListData(ref userGroupData);
            emailSystem.UserListData(ref userData);
            foreach (VNP_USER ugData in userGroupData)
            {
                UserGroupSource UserGroupName = new UserGroupSource();
                UserGroupName.UserGroupName = ObjectByteArrayConverter.ByteArrayToString(ugData.name);
                UserGroupName.GroupUid = ugData.uid;
                int UserCount = 0;
                for (int i = 0; i < userData.Count; i++)
                {

                    if (ugData.uid == userData[i].parent_l_uid)
                    {
                        UserCount++;
                    }

                }
                UserGroupName.NumberofMember = UserCount;
                UserGroup.Add(UserGroupName);
            }
            this.dg_UserGroupDataGrid.ItemsSource = UserGroup;
        }

        /// <summary>
        /// Replaces the user grid with the members of one group, all left unchecked.
        /// </summary>
        private void SelectGroupMembers(uint uid)
        {
            List<VNP_USER> userData = new List<VNP_USER>();
            emailSystem.SelectGroupMember(ref userData, uid);
            ObservableCollection<UserSource> userSourceList = new ObservableCollection<UserSource>();
            foreach (VNP_USER data in userData)
            {
                UserSource userinfo = new UserSource();
                userinfo.IsSelectUser = false;
                userinfo.UserName = ObjectByteArrayConverter.ByteArrayToString(data.name);
                userinfo.UserEmail = ObjectByteArrayConverter.ByteArrayToString(data.email);
                userinfo.UserUid = data.uid;
                // IsNoEmail is true when the user has a non-empty address and false when the
                // address is empty; btn_Addall_Click adds only users where it is true.
                if (userinfo.UserEmail == "")
                { userinfo.IsNoEmail = false; }
                else { userinfo.IsNoEmail = true; }
                userSourceList.Add(userinfo);
            }
            this.dg_UserDataGrid.ItemsSource = userSourceList;
        }
        /// <summary>
        /// Appends a row for each user uid to the e-mail grid, filling the user name, group name
        /// and address from freshly loaded user and group lists. A uid with no matching user still
        /// gets a row, holding only its number and uid.
        /// </summary>
        private void SelectUserEmail(uint[] uid)
        {
            List<VNP_USER> userGroupData = new List<VNP_USER>();
            emailSystem.UserGroupListData(ref userGroupData);
            List<VNP_USER> userData = new List<VNP_USER>();
            emailSystem.UserListData(ref userData);
            ObservableCollection<UserMailSource> userMailSourceList = dg_EmailDataGrid.ItemsSource as ObservableCollection<UserMailSource>;
            if (userMailSourceList != null)
            {
                // Numbering continues after the existing rows. For example, with 3 rows and uids
                // {10, 11} where 10 is already listed, 10 is skipped and 11 gets No 4, because i
                // only advances when a row is added.
                int i = userMailSourceList.Count + 1;
                foreach (uint id in uid)
                {
                    UserMailSource um = new UserMailSource();
                    um.No = i;
                    um.EmailUid = id;
                    foreach (VNP_USER data in userData)
                    {
                        if (id == data.uid)
                        {
                            um.UserName = ObjectByteArrayConverter.ByteArrayToString(data.name);
                            // All groups are scanned without stopping, so if several groups
                            // matched parent_l_uid the name of the last one would remain.
                            foreach (VNP_USER groupdata in userGroupData)
                            {
                                if (data.parent_l_uid == groupdata.uid)
                                {
                                    um.Groupname = ObjectByteArrayConverter.ByteArrayToString(groupdata.name);

                                }
                            }

                            um.EmailAddr = ObjectByteArrayConverter.ByteArrayToString(data.email);


                        }

                    }
                    // Duplicates are found by EmailUid here; the callers have already filtered by
                    // address, so this second check works on the user uid.
                    var duplicate = userMailSourceList.Where(j => j.EmailUid == um.EmailUid).SingleOrDefault();
                    if (duplicate == null)
                    {
                        userMailSourceList.Add(um);
                        i++;
                    }

                }              
            }
            else
            {
                // When the grid has no collection yet, a new one is created and every uid is
                // added, numbered from 1, with no duplicate check against earlier rows.
                userMailSourceList = new ObservableCollection<UserMailSource>();
                int i = 1;
                {
                    foreach (uint id in uid)
                    {
                        UserMailSource um = new UserMailSource();
                        um.No = i;
                        um.EmailUid = id;
                        foreach (VNP_USER data in userData)
                        {
                            if (id == data.uid)
                            {
                                um.UserName = ObjectByteArrayConverter.ByteArrayToString(data.name);
                                foreach (VNP_USER groupdata in userGroupData)
                                {
                                    if (data.parent_l_uid == groupdata.uid)
                                    {
                                        um.Groupname = ObjectByteArrayConverter.ByteArrayToString(groupdata.name);

                                    }
                                }

                                um.EmailAddr = ObjectByteArrayConverter.ByteArrayToString(data.email);


                            }

                        }

                        userMailSourceList.Add(um);
                        i++;
                    }
                }
            }

            // Assigning the collection again is needed for the branch that created a new one; in
            // the other branch it is the same collection that was already bound.
            this.dg_EmailDataGrid.ItemsSource = userMailSourceList;
        }
        public  event GroupSelectChangeEventHandler GroupSelectChange;
        public event UserSelectChangeEventHandler UserSelectChange;
        /// <summary>
        /// Raised by btn_OK_Click with the addresses chosen in this window.
        /// </summary>
        public event UserEmailAddressAddEventHandler UserEmailAddressAdd;
        /// <summary>
        /// Adds the typed address as a row without a user or group, shown as "-". It checks the
        /// cases in this order: the value is empty, the address has an invalid format, the address
        /// is already listed, or the list has reached 32 entries. Each outcome clears the typed
        /// value, and each failure shows a message window.
        /// </summary>
        private void AddEmailAddress()
        {
            if (TypeofEmailAddressValue != "")
            {
                ObservableCollection<UserMailSource> emailDatas = dg_EmailDataGrid.ItemsSource as ObservableCollection<UserMailSource>;
                if (emailDatas != null)
                {
                    if (EmailCheck(this.TypeofEmailAddressValue))
                    {                       
                        // The empty-list branch adds without the duplicate or size checks, which
                        // cannot fail when there are no rows.
                        if (emailDatas.Count != 0)
                        {
                            // Address comparison is an exact, case-sensitive string match.
                            UserMailSource checkaddress = emailDatas.Where(i => i.EmailAddr == TypeofEmailAddressValue).SingleOrDefault();
                            if (checkaddress == null)
                            {
                                UserMailSource data = new UserMailSource();
                                data.No = emailDatas.Count + 1;
                                data.Groupname = "-";
                                data.UserName = "-";
                                data.EmailAddr = TypeofEmailAddressValue;
                                // The limit is 32 rows: with 31 rows the add succeeds and brings
                                // the count to 32, and with 32 rows it is refused.
                                if (emailDatas.Count < 32)
                                {
                                    emailDatas.Add(data);
                                    TypeofEmailAddressValue = "";
                                }
                                else
                                {                                   
                                    TypeofEmailAddressValue = "";
                                    CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                                    window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                                    string msg = MultilingualOperation.GetTransText("The number of e-mail addresses should not exceed {0}.");
                                    window.WindowContents = string.Format(msg, "32");
                                    window.WindowButtonType = CommonWindow.ButtonType.OK;
                                    window.WindowType = CommonWindow.WindowType.Info;
                                    window.Show();

                                }
                            }
                            else
                            {
                                CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                                window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                                string msg = MultilingualOperation.GetTransText("The e-mail address '{0}' has already been added.");
                                window.WindowContents = string.Format(msg, TypeofEmailAddressValue);
                                window.WindowButtonType = CommonWindow.ButtonType.OK;
                                window.WindowType = CommonWindow.WindowType.Error;
                                window.Show();
                                TypeofEmailAddressValue = "";
                            }
                            
                        }
                        else
                        {
                            UserMailSource data = new UserMailSource();
                            data.No = 1;
                            data.Groupname = "-";
                            data.UserName = "-";
                            data.EmailAddr = TypeofEmailAddressValue;
                            emailDatas.Add(data);
                            TypeofEmailAddressValue = "";
                        }
                    }
                    else
                    {
                        TypeofEmailAddressValue = "";
                        CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                        window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                        window.WindowContents = MultilingualOperation.GetTransText("Please enter a valid e-mail address.");
                        window.WindowButtonType = CommonWindow.ButtonType.OK;
                        window.WindowType = CommonWindow.WindowType.Error;
                        window.Show();
                    }

                }
                else
                {
                    if (EmailCheck(this.TypeofEmailAddressValue))
                    {
                        // The grid has no collection yet, so one is created with this address as
                        // row 1 and then bound.
                        emailDatas = new ObservableCollection<UserMailSource>();
                        UserMailSource data = new UserMailSource();
                        data.No = 1;
                        data.Groupname = "-";
                        data.UserName = "-";
                        data.EmailAddr = TypeofEmailAddressValue;
                        emailDatas.Add(data);
                        TypeofEmailAddressValue = "";
                        dg_EmailDataGrid.ItemsSource = emailDatas;
                    }
                    else
                    {
                        TypeofEmailAddressValue = "";
                        CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                        window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                        window.WindowContents = MultilingualOperation.GetTransText("Please enter a valid e-mail address.");
                        window.WindowButtonType = CommonWindow.ButtonType.OK;
                        window.WindowType = CommonWindow.WindowType.Error;
                        window.Show();
                    }
                }               
               
              
            }
            else
            {
                TypeofEmailAddressValue = "";
                CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                window.WindowContents = MultilingualOperation.GetTransText("Please enter a valid e-mail address.");
                window.WindowButtonType = CommonWindow.ButtonType.OK;
                window.WindowType = CommonWindow.WindowType.Error;
                window.Show();
            }
        }

        /// <summary>
        /// Returns false for null or empty input; otherwise it returns whether the whole string
        /// matches the pattern.
        /// </summary>
        private bool EmailCheck(string email)
        {
            // Because of IgnorePatternWhitespace, the line break and indentation inside this
            // verbatim string are ignored. The pattern needs a local part that begins with a
            // letter, digit, '-', '_' or '+', an '@', domain labels, and a final label that is one
            // of the listed names or any other label of letters, digits, '-' and '.'.
            string strReg = @"^[-a-zA-Z0-9_+][-.a-zA-Z0-9_+]*@[-.a-zA-Z0-9]+(\.[-.a-zA-Z0-9]+)*\.
    (com|co.kr|edu|info|gov|int|mil|net|org|biz|name|museum|coop|aero|pro|tv|[-a-zA-Z0-9][-.a-zA-Z0-9]*|[a-zA-Z]{2})$";
            Regex ex = new Regex(strReg, RegexOptions.IgnorePatternWhitespace);
            bool isBool = false;
            if (string.IsNullOrEmpty(email))
            {
                isBool = false;
            }
            else
            {
                isBool = ex.IsMatch(email);
            }
            return isBool;
        }

        /// <summary>
        /// Rebuilds the e-mail grid from the saved To or Cc addresses, chosen by AddressType. Each
        /// saved address becomes a row numbered from 1. If an address matches a user's e-mail, the
        /// row shows that user's name and group; otherwise the user and group are "-" and GroupUid
        /// is 0.
        /// </summary>
        private void CurrentMailAddress()
        {
            
               
                List<VNP_BASE_UNIT> Users = new List<VNP_BASE_UNIT>();
                // Get a list of all users.
                Users = ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(main.DataManObj.GetAllObjects(2), item =>
                {
                    // Keeps only objects whose type is 33; the loop below treats them as VNP_USER.
                    return item.type == 33;
                });

                ObservableCollection<UserMailSource> emaillist = new ObservableCollection<UserMailSource>();
                UserMailSource emailsource; 
                VNP_USER user = new VNP_USER();
                bool b = false;
                string b1 = string.Empty; 
                if (AddressType == 0)
                {
                    int i = 1;                 
                    // The outer loop walks each saved address, and the inner loop compares it with
                    // each user's decoded e-mail. On the first exact match, b is set true and user
                    // holds that user, and the loop breaks. A user list with no match leaves b
                    // false from the last comparison.
                    foreach (String em in EmailAddressData.MailToAddressCollection)
                    {
                        b1 = em;
                        foreach (var users in Users)
                        {
                            VNP_USER a = users as VNP_USER;
                            string b2 = ObjectByteArrayConverter.ByteArrayToString(a.email);
                            b1 = em;
                            
                            if (em == b2)
                            {
                                b = true;
                                user = a as VNP_USER;
                                break;

                            }
                            else
                            {
                                b = false;
                            }

                        }


                        if (b == true)
                        {
                            emailsource = new UserMailSource();
                            emailsource.No = i;
                            // Searches all objects again for one of type 34 whose uid equals the
                            // matched user's parent_l_uid; if none is found, the group shows as
                            // "-" with uid 0.
                            List<VNP_BASE_UNIT> search = main.DataManObj.GetAllObjects(2);
                            VNP_USER userdata = ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(search,
                                group => { return (group.type == 34) && (group.uid == user.parent_l_uid); }) as VNP_USER;

                            emailsource.Groupname = userdata != null ? ObjectByteArrayConverter.ByteArrayToString(userdata.name) : "-";
                            emailsource.GroupUid = userdata != null ? userdata.uid : 0;
                            emailsource.UserName = ObjectByteArrayConverter.ByteArrayToString(user.name);
                            emailsource.EmailAddr = b1;
                            emaillist.Add(emailsource);
                            i++;

                        }
                        else
                        {
                            
                            emailsource = new UserMailSource();
                            emailsource.No = i;
                            emailsource.Groupname = "-";
                            emailsource.GroupUid = 0;
                            emailsource.UserName = "-";
                            emailsource.EmailAddr = b1;
                            emaillist.Add(emailsource);
                            i++;

                        }
                    }
                    this.dg_EmailDataGrid.ItemsSource = emaillist;
                }
                else
                {
                    int i = 1;

                    // Same matching as the To branch, applied to the Cc collection.
                    foreach (String em in EmailAddressData.MailCcAddressCollection)
                    {
                        b1 = em;
                        foreach (var users in Users)
                        {
                            VNP_USER a = users as VNP_USER;
                            string b2 = ObjectByteArrayConverter.ByteArrayToString(a.email);
                            b1 = em;
                            if (em == b2)
                            {
                                b = true;
                                user = a as VNP_USER;
                                break;

                            }
                            else
                            {
                                b = false;
                            }

                        }


                        if (b == true)
                        {
                            emailsource = new UserMailSource();
                            emailsource.No = i;
                            List<VNP_BASE_UNIT> search = main.DataManObj.GetAllObjects(2);
                            VNP_USER userdata = ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(search,
                                group => { return (group.type == 34) && (group.uid == user.parent_l_uid); }) as VNP_USER;

                            emailsource.Groupname = userdata != null ? ObjectByteArrayConverter.ByteArrayToString(userdata.name) : "-";
                            emailsource.GroupUid = userdata != null ? userdata.uid : 0;
                            emailsource.UserName = ObjectByteArrayConverter.ByteArrayToString(user.name);
                            emailsource.EmailAddr = b1;
                            emaillist.Add(emailsource);
                            i++;

                        }

                        else
                        {
                            emailsource = new UserMailSource();
                            emailsource.No = i;
                            emailsource.Groupname = "-";
                            emailsource.GroupUid = 0;
                            emailsource.UserName = "-";
                            emailsource.EmailAddr = b1;
                            emaillist.Add(emailsource);
                            i++;
                        }
                    }
                    
                }
                this.dg_EmailDataGrid.ItemsSource = emaillist;
            
        }

        /// <summary>
        /// A static dependency-property callback cannot reach instance members directly, so it
        /// forwards to the instance hook below.
        /// </summary>
        private static void OnTypeofEmailAddressValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AddMemberMailingList)d).OnTypeofEmailAddressValueChanged(e);
        }

        /// <summary>
        /// Left empty here; a derived window can override it to react when the typed address
        /// changes.
        /// </summary>
        protected virtual void OnTypeofEmailAddressValueChanged(DependencyPropertyChangedEventArgs e)
        {
           

        }

        /// <summary>
        /// Loads the group grid and then the current addresses. The user grid stays empty until a
        /// group is selected.
        /// </summary>
        private void AddMemberMailingList_Loaded(object sender, RoutedEventArgs e)
        {
            UserGroupInfo();
            CurrentMailAddress();
        }

        /// <summary>
        /// Each change of group selection reloads the user grid with that group's members, which
        /// also clears any check marks made before.
        /// </summary>
        private void dg_UserGroupDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid datagrid = sender as DataGrid;
            if (datagrid != null)
            {
                UserGroupSource UserInfo = (UserGroupSource)datagrid.SelectedItem;
                SelectGroupMembers(UserInfo.GroupUid);
            }
        }
        
        /// <summary>
        /// Collects the uids of the checked users whose address is not in the e-mail grid and not
        /// shared with a user already picked in this pass. It then reports how many were added and
        /// appends them through SelectUserEmail.
        /// </summary>
        private void btn_ADDSelected_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<UserSource> userSource = (ObservableCollection<UserSource>)dg_UserDataGrid.ItemsSource;
            ObservableCollection<uint> selectUserUids = new ObservableCollection<uint>();
            if (userSource != null)
            {
                ObservableCollection<UserMailSource> emailData = dg_EmailDataGrid.ItemsSource as ObservableCollection<UserMailSource>;
                foreach (var user in userSource)
                {
                    if (user.IsSelectUser)
                    {
                        var checksamedata = emailData.Where(i => i.EmailAddr == user.UserEmail).SingleOrDefault();
                        // The second test stops two checked users with the same address from both
                        // being added in one pass.
                        if (checksamedata == null && !userSource.Any(u => selectUserUids.Contains(u.UserUid) && u.UserEmail == user.UserEmail))
                        {
                                // Rows already present plus those picked so far must stay under
                                // 32. For example, with 30 rows and three new checked addresses,
                                // two are picked (30+0 and 30+1 are under 32), the third hits 32,
                                // the message is shown and the loop stops. The two picked users
                                // are still added.
                                if (emailData.Count + selectUserUids.Count < 32)
                                {
                                    selectUserUids.Add(user.UserUid);
                                }
                                else
                                {
                                    CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                                    window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                                    string msg = MultilingualOperation.GetTransText("The number of e-mail addresses should not exceed {0}.");
                                    window.WindowContents = string.Format(msg, "32");
                                    window.WindowButtonType = CommonWindow.ButtonType.OK;
                                    window.WindowType = CommonWindow.WindowType.Info;
                                    window.Show();
                                    break;

                                }
                        }
                    }
                    

                }
                // The success message is shown before SelectUserEmail runs; its count is the
                // number of picked uids.
                if (selectUserUids.Count != 0)
                {
                    CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                    window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                    string msg = MultilingualOperation.GetTransText("{0} item(s) added.");
                    window.WindowContents = string.Format(msg, selectUserUids.Count.ToString());
                    window.WindowButtonType = CommonWindow.ButtonType.OK;
                    window.WindowType = CommonWindow.WindowType.Success;
                    window.Show();
                    SelectUserEmail(selectUserUids.ToArray());
                }
                else
                {
                    CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                    window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                    window.WindowContents = MultilingualOperation.GetTransText("No item was added.");
                    window.WindowButtonType = CommonWindow.ButtonType.OK;
                    window.WindowType = CommonWindow.WindowType.Info;
                    window.Show();
                }
            }
        }

        /// <summary>
        /// Works like the Add Selected handler, but it takes every user in the grid whose IsNoEmail
        /// is true, that is, who has a non-empty address, whether checked or not.
        /// </summary>
        private void btn_Addall_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<UserSource> userSource = (ObservableCollection<UserSource>)dg_UserDataGrid.ItemsSource;
            ObservableCollection<uint> selectUserUids = new ObservableCollection<uint>();
            if (userSource != null)
            {
                ObservableCollection<UserMailSource> emailData = dg_EmailDataGrid.ItemsSource as ObservableCollection<UserMailSource>;
                foreach (var user in userSource)
                {
                    if (user.IsNoEmail)
                    {
                        var checksamedata = emailData.Where(i => i.EmailAddr == user.UserEmail).SingleOrDefault();
                        if (checksamedata == null && !userSource.Any(u => selectUserUids.Contains(u.UserUid) && u.UserEmail == user.UserEmail))
                        {
                            
                                // The same 32-row limit: picking stops at the first user that
                                // would reach it, and those picked earlier are still added.
                                if (emailData.Count + selectUserUids.Count < 32)
                                {
                                    selectUserUids.Add(user.UserUid);
                                }
                                else
                                {
                                    CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                                    window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                                    string msg = MultilingualOperation.GetTransText("The number of e-mail addresses should not exceed {0}.");
                                    window.WindowContents = string.Format(msg, "32");
                                    window.WindowButtonType = CommonWindow.ButtonType.OK;
                                    window.WindowType = CommonWindow.WindowType.Info;
                                    window.Show();
                                    break;

                                }
                            }
                    }
                    

                }
                if (selectUserUids.Count > 0)
                {
                    CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                    window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                    string msg = MultilingualOperation.GetTransText("{0} item(s) added.");
                    window.WindowContents = string.Format(msg, selectUserUids.Count.ToString());
                    window.WindowButtonType = CommonWindow.ButtonType.OK;
                    window.WindowType = CommonWindow.WindowType.Success;
                    window.Show();
                    SelectUserEmail(selectUserUids.ToArray());
                }
                else
                {
                    CommonWindow.CommonWindow window = new CommonWindow.CommonWindow();
                    window.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                    window.WindowContents = MultilingualOperation.GetTransText("No item was added.");
                    window.WindowButtonType = CommonWindow.ButtonType.OK;
                    window.WindowType = CommonWindow.WindowType.Info;
                    window.Show();
                }

            }
        }

        /// <summary>
        /// The single-quote check reads the text box directly; the address that is added comes from
        /// TypeofEmailAddressValue inside AddEmailAddress.
        /// </summary>
        private void btn_ADD_Click(object sender, RoutedEventArgs e)
        {
            //User can't add a mailing address which includes single quote(').

            if (txtEmailAddress.Text.Contains("'"))
            {
                // Runs when the error window returns, putting the cursor back in the text box with
                // its text selected so it can be corrected.
                CommonWindow.SelectedChildWindowExResultEventHandler handler = delegate(object sender2, CommonWindow.SelectedChildWindowExResultEventArg e2)
                {
                    txtEmailAddress.Focus();
                    txtEmailAddress.SelectAll();
                };
                CommonClassLibrary.CommonWindow.WindowManager
                    .ShowErrWindow(handler, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                // Returns early so that an address containing a quote never reaches
                // AddEmailAddress.
                return;
            }
            AddEmailAddress();
        }

        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            // The selected rows are copied into a separate list first, because removing rows from
            // the source changes SelectedItems while it would otherwise still be enumerated.
            List<UserMailSource> delete = new List<UserMailSource>();
            ObservableCollection<UserMailSource> datas = (ObservableCollection<UserMailSource>)dg_EmailDataGrid.ItemsSource;
            foreach (UserMailSource data in dg_EmailDataGrid.SelectedItems)
            {
                delete.Add(data);
            }
            if (delete.Count != 0)
            {
                foreach (var list in delete)
                {
                    datas.Remove(list);
                }
                // Renumbering runs only when something was removed, so the No column stays 1..n
                // with no gaps.
                SetUserEmailIndex();
            }
        }

        /// <summary>
        /// Rebuilds the e-mail rows as new objects numbered 1..n in their current order and binds
        /// the new collection in place of the old one. For example, deleting row 2 of four rows
        /// leaves rows numbered 1, 2 and 3, with the former row 3 now numbered 2.
        /// </summary>
        private void SetUserEmailIndex()
        {
            ObservableCollection<UserMailSource> userEmailSource = (ObservableCollection<UserMailSource>)dg_EmailDataGrid.ItemsSource;
            ObservableCollection<UserMailSource> userMailSourceList = new ObservableCollection<UserMailSource>();
            for (int i = 0; i < userEmailSource.Count; i++)
            {
                UserMailSource sendMail = new UserMailSource()
                {
                    // Changes the E-mail Address Number.
                    EmailAddr = userEmailSource[i].EmailAddr,
                    EmailUid = userEmailSource[i].EmailUid,
                    Groupname = userEmailSource[i].Groupname,
                    GroupUid = userEmailSource[i].GroupUid,
                    No = i+1,
                    UserName = userEmailSource[i].UserName,
                    UserUid = userEmailSource[i].UserUid
                };
                userMailSourceList.Add(sendMail);
            }
            // Clearing ItemsSource first makes the grid drop its old rows before it binds the
            // renumbered collection.
            dg_EmailDataGrid.ItemsSource = null;
            dg_EmailDataGrid.ItemsSource = userMailSourceList;
        }

        /// <summary>
        /// Passes only the address strings, in grid order, to UserEmailAddressAdd. The event is
        /// raised only when it has a subscriber and the grid has a collection, but the window
        /// closes with a true DialogResult in every case.
        /// </summary>
        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {

            if (UserEmailAddressAdd != null)
            {
                List<string> UserEmailAddressData = new List<string>();
                ObservableCollection<UserMailSource> UserMailSource = dg_EmailDataGrid.ItemsSource as ObservableCollection<UserMailSource>;
                if (UserMailSource != null)
                {
                    foreach (UserMailSource data in UserMailSource)
                    {
                        UserEmailAddressData.Add(data.EmailAddr);

                    }
                    UserEmailAddressAddEventArg e1 = new UserEmailAddressAddEventArg();
                    // The addresses are handed over as an array built from the grid's current
                    // rows, including rows that were typed by hand.
                    e1.EmailAddress(UserEmailAddressData.ToArray());
                    this.UserEmailAddressAdd(this, e1);
                }
            }
            this.DialogResult = true;
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult closes the window without raising UserEmailAddressAdd, so
            // changes to the list are not passed on.
            this.DialogResult = false;
        }

    }
}
