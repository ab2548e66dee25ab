/*
 * Shows user groups and their users as a two-level tree under one root item, tells subscribers
 * which item is selected, and turns the add and delete buttons on or off based on the signed-in
 * uid and the selected uid. When the control loads, InitUserInfo fills two sorted collections and
 * then GetUserGroupList rebuilds the tree. The rebuild re-selects the item whose uid is held in
 * the static selection fields, which every instance of the control shares. Button handlers set
 * CommandType, and a later rebuild reads it to decide whether to fall back to the root.
 * UserGroupSystem is a single shared instance that turns MainSystem's group list into UserInfo
 * copies and passes create, change and delete requests on to MainSystem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using DataMan.Enumerations;
using System.Collections.ObjectModel;
using SETUP_UI.Common;
using SETUP_UI.Common.Enums;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structs;
using DataMan;
using DataMan.Structs;
using DataMan.Utility;
using SETUP_UI.Device.ScreenSetup.ScreenGroup;

namespace SETUP_UI.SystemSetup.User
{
	public partial class UserGroupTreeView : UserControl
	{
		//User Select Event
		public event ChangedUserTreeItemEventHanlder ChangedUserTreeItem;
		public event DeleteUserInfoEventHandler DeleteUserInfo;
		//Select Id
		public static uint SelectItemUid { get; set; }
		public static uint SelectItemlUid { get; set; }
		//Select Name
		private static string SelectItemName = "";
		/// <summary>
		/// Holds the selected container's Tag ("Root", "Group" or "User"), or the header's
		/// ObjectType after a delete.
		/// </summary>
		private static string SelectType = "";
		//user instance
		private UserSystem userSystem = UserSystem.Instance();
		private UserGroupSystem userGroupSystem = UserGroupSystem.Instance();
		//Save UserList
		private ObservableCollection<UserInfo> userCollection = new ObservableCollection<UserInfo>();
		//Save UserGroup
		private ObservableCollection<UserInfo> userGroupCollection = new ObservableCollection<UserInfo>();
		//Main
		private MainSystem mainSystem = MainSystem.Instance();
		//eventArgsType
		string CommandType = "";
		public UserGroupTreeView()
		{
			InitializeComponent();
			// Starting state only. CheckAccountAuth re-checks the same uid each time the selection
			// changes or the tree is rebuilt.
			if (mainSystem._useruid != 5)
			{
				btn_AddUser.IsEnabled = false;
				btn_AddUserGroup.IsEnabled = false;
				btn_Delete.IsEnabled = false;
			}
			// The tree is filled in Loaded rather than here, so InitUserInfo runs once the control
			// is loaded.
			this.Loaded += new RoutedEventHandler(UserGroupTreeView_Loaded);
			this.tv_UserList.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(tv_UserList_SelectedItemChanged);
			this.btn_AddUser.Click += new RoutedEventHandler(btn_AddUser_Click);
			this.btn_AddUserGroup.Click += new RoutedEventHandler(btn_AddUserGroup_Click);
			this.btn_Delete.Click += new RoutedEventHandler(btn_Delete_Click);
			SetLanguage();
		}
		public void SetLanguage()
		{
			btn_AddUserGroup.Content = LangLib_SL.MultilingualOperation.GetTransText("Add User Group");
			btn_AddUser.Content = LangLib_SL.MultilingualOperation.GetTransText("Add User");
			btn_Delete.Content = LangLib_SL.MultilingualOperation.GetTransText("Delete");
		}
		/// <summary>
		/// User Item selected event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void tv_UserList_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// The selection is null while the tree is empty, for example right after Items.Clear.
			if (this.tv_UserList.SelectedItem == null) return;
			// Headers built by CreateTreeItem are TreeItem objects, and each container's Tag
			// string carries the item kind that is copied into the event.
			CommonControl.TreeItem items = (this.tv_UserList.SelectedItem as TreeViewItem).Header as CommonControl.TreeItem;
			TreeViewItem tvItem = this.tv_UserList.SelectedItem as TreeViewItem;
			if (items != null)
			{
				ChangedUserTreeItemEventArg args = new ChangedUserTreeItemEventArg();
				args.SelectItemName = items.ObjectName;
				args.SelectItemType = tvItem.Tag.ToString();
				args.SelectItemUid = items.ObjectUid;
				args.SelectItem_l_Uid = items.ObjectLuid;
				// The static fields are updated before the event fires, so handlers and later
				// rebuilds read the new selection.
				SelectItemUid = items.ObjectUid;
				SelectType = tvItem.Tag.ToString();
				SelectItemName = items.ObjectName;
				SelectItemlUid = items.ObjectLuid;
				CheckAccountAuth(SelectItemUid);
				if (this.ChangedUserTreeItem != null)
				{
					this.ChangedUserTreeItem(this, args);
				}
			}
		}
		/// <summary>
		/// Get full User List
		/// </summary>
		private void GetUserGroupList()
		{
			// Buttons are set from the previous selection before the tree is rebuilt.
			CheckAccountAuth(SelectItemUid);
			this.tv_UserList.Items.Clear();
			// The casts expect the name at index 0, the uid at index 3 and the type byte at index
			// 4. Any other element type makes a cast throw.
			object[] UserRootInfo = userGroupSystem.GetUserRootData();
			TreeViewItem RootItems = new TreeViewItem()
			{
				Header = CreateTreeItem((string)UserRootInfo[0], (uint)UserRootInfo[3], 0, "Root", (byte)UserRootInfo[4]),
				Tag = "Root"
			};
			RootItems.IsExpanded = true;	//Expanded
			this.tv_UserList.Items.Add(RootItems);
			// The root is selected when nothing was selected before (uid 0) or when the root
			// itself was the last selection.
			if (SelectItemUid == 0 || SelectItemUid == (uint)UserRootInfo[3])
			{
				RootItems.IsSelected = true;
				SelectItemUid = (uint)UserRootInfo[3];
			}
			foreach (UserInfo InfoItem in userGroupCollection)
			{
				// The first entry of userGroupCollection is the SingleOrDefault result for uid 4,
				// which is null when no such group exists.
				if (InfoItem == null) continue;
				TreeViewItem GroupItems = new TreeViewItem()
				{
					Header = CreateTreeItem(InfoItem.name, InfoItem.uid, InfoItem.parent_l_uid, "UserGroup",InfoItem.type),
					Tag = "Group"
				};
				GroupItems.IsExpanded = true;
				RootItems.Items.Add(GroupItems);
				// If the stored uid matches this group, it is selected again and the event carries
				// the group's parent_l_uid as the l uid.
				if (SelectItemUid == InfoItem.uid)
				{
					GroupItems.IsSelected = true;
					ChangedUserTreeItemEventArg args = new ChangedUserTreeItemEventArg();
					args.SelectItemName = InfoItem.name;
					args.SelectItemType = "Group";
					args.SelectItemUid = InfoItem.uid;
					args.SelectItem_l_Uid = InfoItem.parent_l_uid;
					SelectItemUid = InfoItem.uid;
					SelectType = "Group";
					this.ChangedUserTreeItem(this, args);
				}
				// A user is placed under the group whose uid equals the user's parent_l_uid. A
				// user with no matching group is not shown. Every user is scanned once for each
				// group.
				foreach (UserInfo UserItem in userCollection)
				{
					if (UserItem.parent_l_uid == InfoItem.uid)
					{
						TreeViewItem UserItems = new TreeViewItem()
						{
							Header = CreateTreeItem(UserItem.name, UserItem.uid, UserItem.parent_l_uid, "User",UserItem.type),
							Tag = "User"
						};
						GroupItems.Items.Add(UserItems);
						if (SelectItemUid == UserItem.uid)
						{
							UserItems.IsSelected = true;
							ChangedUserTreeItemEventArg args = new ChangedUserTreeItemEventArg();
							args.SelectItemName = UserItem.name;
							args.SelectItemType = "User";
							args.SelectItemUid = UserItem.uid;
							args.SelectItem_l_Uid = UserItem.parent_l_uid;
							SelectItemUid = UserItem.uid;
							SelectType = "User";
							this.ChangedUserTreeItem(this, args);
						}
					}
				}
			}
			// After a delete the removed item is no longer in the tree, so the root is forced as
			// the selection and announced with ObjectType "Root".
			if (this.CommandType == "Delete")
			{
				tv_UserList.SetSelectedContainer(RootItems);
				if (ChangedUserTreeItem != null)
				{
					CommonControl.TreeItem items = (CommonControl.TreeItem)RootItems.Header;
					ChangedUserTreeItemEventArg args = new ChangedUserTreeItemEventArg();
					args.SelectItemName = items.ObjectName;
					args.SelectItemType = items.ObjectType;
					args.SelectItemUid = items.ObjectUid;
					args.SelectItem_l_Uid = items.ObjectLuid;
					SelectItemUid = items.ObjectUid;
					SelectType = items.ObjectType;
					ChangedUserTreeItem(this, args);
				}
			}
		}
		/// <summary>
		/// Create TreeItem for Header
		/// </summary>
		/// <param name="ObjectName">Object Name</param>
		/// <param name="ObjectUid">Object Uid</param>
		/// <param name="ObjectType">Object Type</param>
		/// <returns></returns>
		private CommonControl.TreeItem CreateTreeItem(string ObjectName, uint ObjectUid, uint Objectluid, string ObjectType,byte type)
		{
			// Name joins the display name and the uid, so "Sales" with uid 12 gives "Sales12".
			return new CommonControl.TreeItem()
			{
				Name = ObjectName + ObjectUid
				,
				ObjectName = ObjectName
				,
				ObjectUid = ObjectUid,
				ObjectLuid = Objectluid
				,
				ObjectType = ObjectType,
				ImagePath = ItemStatus(type)
			};
		}
		/// <summary>
		/// Announces the stored selection again if its uid is found among the groups, then among
		/// the users. Otherwise it announces the root with an l uid of 0. Nothing happens when
		/// there are no subscribers.
		/// </summary>
		public void DefaultSelectTreeItem()
		{
			if (this.ChangedUserTreeItem != null)
			{
				foreach (UserInfo items in userGroupCollection)
				{
					if (items.uid == SelectItemUid)
					{
						ChangedUserTreeItemEventArg args = new ChangedUserTreeItemEventArg();
						args.SelectItemName = SelectItemName;
						args.SelectItemType = SelectType;
						args.SelectItemUid = SelectItemUid;
						args.SelectItem_l_Uid = SelectItemlUid;
						this.ChangedUserTreeItem(this, args);
						return;
					}
				}
				foreach (UserInfo items in userCollection)
				{
					if (items.uid == SelectItemUid)
					{
						ChangedUserTreeItemEventArg args = new ChangedUserTreeItemEventArg();
						args.SelectItemName = SelectItemName;
						args.SelectItemType = SelectType;
						args.SelectItemUid = SelectItemUid;
						args.SelectItem_l_Uid = SelectItemlUid;
						this.ChangedUserTreeItem(this, args);
						return;
					}
				}
				ChangedUserTreeItemEventArg args1 = new ChangedUserTreeItemEventArg();
				object[] UserGroupinfo = userGroupSystem.GetUserRootData();
				args1.SelectItemName = (string)UserGroupinfo[0];
				args1.SelectItemType = "Root";
				args1.SelectItemUid = Convert.ToUInt32(UserGroupinfo[3]);
				args1.SelectItem_l_Uid = 0;
				this.ChangedUserTreeItem(this, args1);
			}
		}
		//init TreeView UserInfo
		public void InitUserInfo()
		{
			if ((userCollection == null) || (userGroupCollection == null)) return;
			// Both collections are cleared so that repeated loads do not add duplicates.
			userCollection.Clear(); userGroupCollection.Clear();
			// Groups are sorted by CompareBaseunitName, but the group with uid 4 is added first
			// and the rest follow in sorted order.
			var items = userGroupSystem.GetUserGroupCollection()
				.OrderBy<UserInfo, Baseunit>(item => item, new CompareBaseunitName());
			// SingleOrDefault returns null when no group has uid 4 and throws when more than one
			// does.
			var UngroupItem = (from i in userGroupSystem.GetUserGroupCollection()
							   where i.uid == 4
							   select i).SingleOrDefault();
			userGroupCollection.Add(UngroupItem);
			foreach (UserInfo i in items)
				if (i.uid != 4)
					userGroupCollection.Add(i);
			var userItems = userSystem.GetUserCollection()
				.OrderBy<UserInfo, Baseunit>(item => item, new CompareBaseunitName());
			foreach (UserInfo item in userItems)
				userCollection.Add(item);
			// The tree is rebuilt only after both collections have been refilled, because
			// GetUserGroupList reads them.
			GetUserGroupList();
		}
		public void SelectTreeViewDefault()
		{
		}
		private void UserGroupTreeView_Loaded(object sender, RoutedEventArgs e)
		{
			InitUserInfo();
		}
		/// <summary>
		/// Check Account auth
		/// </summary>
		private void CheckAccountAuth(uint selectItemUid)
		{
			// The add buttons are enabled only when _useruid is 5. Delete is also disabled for the
			// selected uids 3, 4 and 5. For example, with _useruid 5 and uid 4 selected, both add
			// buttons are on and delete is off.
			if (mainSystem._useruid == 5)
			{
				btn_AddUser.IsEnabled = true;
				btn_AddUserGroup.IsEnabled = true;
				if (selectItemUid == 3 || selectItemUid == 4 || selectItemUid == 5)
				{
					btn_Delete.IsEnabled = false;
					return;
				}
				btn_Delete.IsEnabled = true;
				return;
			}
			btn_AddUser.IsEnabled = false;
			btn_AddUserGroup.IsEnabled = false;
			btn_Delete.IsEnabled = false;
		}

		//Delete Button on Click Event
		void btn_Delete_Click(object sender, RoutedEventArgs e)
		{
			// CommandType is set first so that the rebuild after the delete resets the selection
			// to the root. The event args always carry UserType.User; the target itself is
			// available only through the static selection fields.
			this.CommandType = "Delete";
			if (this.DeleteUserInfo != null)
			{
				DeleteUserInfoEventArg args = new DeleteUserInfoEventArg();
				args.usertype = UserType.User;
				this.DeleteUserInfo(this, args);
			}
		}
		//Add Button User Group on Click Event
		void btn_AddUserGroup_Click(object sender, RoutedEventArgs e)
		{
			this.CommandType = "CreateGrouop";
			AddUserGroup child = new AddUserGroup();
			child.Show();
		}
		//Add Button User on Click Event
		void btn_AddUser_Click(object sender, RoutedEventArgs e)
		{
			this.CommandType = "CreateUser";
			ObservableCollection<UserInfo> filtersysouce = userGroupSystem.GetUserGroupCollection();
			// Counts the groups other than uid 4. AddUser opens only when at least one such group
			// exists, and the current SelectItemUid is handed over as the parent, whatever kind of
			// item is selected.
			int userCount = filtersysouce.Where(i => i.uid != 4).Count();
			if (userCount > 0)
			{
				AddUser child = new AddUser();
				child.AddUserParentGroupUid = SelectItemUid;
				child.Show();
			}
			else
			{
				// With no group to place the user in, an alert window is shown instead of the add
				// dialog.
				CommonClassLibrary.CommonWindow.CommonWindow cw = new CommonClassLibrary.CommonWindow.CommonWindow()
				{
					WindowTitle = "BribeNex ware",
					WindowContents = LangLib_SL.MultilingualOperation.GetTransText("There is no user group, you can't add a new user."),
					WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.OK,
					WindowType = CommonClassLibrary.CommonWindow.WindowType.Alert,
				};
				cw.Show();
			}
		}
		//Item Status
		BitmapImage ItemStatus(VNP_BASE_UNIT unit)
		{
			// Returns no image for any unit.
			return null;
		}
		BitmapImage ItemStatus(byte type)
		{
			// The initial value is replaced in every case that keeps going. An unknown type byte
			// returns null, so that item gets no icon.
			string Imagefile = "icon_user_root.png";
			switch (type)
			{
				case 37:
					Imagefile = "icon_user_root.png";
					break;
				case 34:
					Imagefile = "icon_user_group.png";
					break;
				case 33:
					Imagefile = "icon_user_user.png";
					break;
				default:
					return null;
			}
			// A resource path inside the SETUP_UI assembly. A missing resource gives a null
			// stream, and the method then returns null instead of an image.
			string FileLocation = string.Format("SETUP_UI;component/Images/{0}", Imagefile);
			System.Windows.Resources.StreamResourceInfo sr = Application.GetResourceStream(new Uri(FileLocation, UriKind.RelativeOrAbsolute));
			if (sr == null) return null;
			BitmapImage bi = new BitmapImage();
			bi.SetSource(sr.Stream);
			return bi;
		}
	}

    /// <summary>
    /// One shared instance, reached through Instance(), that converts and forwards user-group data
    /// held by MainSystem.
    /// </summary>
    public class UserGroupSystem
    {
        private MainSystem main = MainSystem.Instance();

        private UserGroupSystem()
        {
        }
        public static UserGroupSystem Instance()
        {
            return Nested.instance;
        }
        public object[] GetUserRootData()
        {
            // Returns MainSystem's array unchanged, so its index layout is whatever
            // UserGroupRootInfoData provides.
            object[] objs = this.main.UserGroupRootInfoData();
            return objs;
        }
        /// <summary>
        /// Builds a new collection on every call, with the byte-array fields converted to strings.
        /// The foreach casts each VNP_BASE_UNIT to VNP_USER and throws if an element is of another
        /// type.
        /// </summary>
        public ObservableCollection<UserInfo> GetUserGroupCollection()
        {
            List<VNP_BASE_UNIT> itemlst = this.main.UserGroupList;
            ObservableCollection<UserInfo> userCollection = new ObservableCollection<UserInfo>();
            UserInfo info;
            foreach (VNP_USER i in itemlst)
            {
                info = new UserInfo();
                info.depth_l = i.depth_l;
                info.depth_p = i.depth_p;
                info.description = i.description.ByteArrayToString();
                info.email = i.email.ByteArrayToString();
                info.event_type = i.event_type;
                info.func_permission = i.func_permission;
                info.name = i.name.ByteArrayToString();
                info.parent_l_uid = i.parent_l_uid;
                info.parent_p_uid = i.parent_p_uid;
                info.password = i.password.ByteArrayToString();
                info.phone = i.phone.ByteArrayToString();
                info.size = i.size;
                info.status = i.status;
                info.sub_type = i.sub_type;
                info.type = i.type;
                info.uid = i.uid;
                userCollection.Add(info);
            }
            return userCollection;
        }
        /// <summary>
        /// Creates a group with empty phone, password and email fields, using uid as its parent.
        /// The (byte) cast wraps a depth above 255, for example 256 becomes 0.
        /// </summary>
        public void AddUserGroupData(string name, string description, int uid, int depth)
        {
            VNP_USER usergroup = new VNP_USER();
            string phone = "";
            string password = "";
            string email = "";
            usergroup.name = name.StringToByte();
            usergroup.email = email.StringToByte();
            usergroup.password = password.StringToByte();
            usergroup.description = description.StringToByte();
            usergroup.phone = phone.StringToByte();
            usergroup.depth_l = (byte)depth;
            usergroup.parent_l_uid = (uint)uid;
            usergroup.type = (int)DataMan.Enumerations.VNPE_DEVICE_TYPE.VNPE_DEVICE_USER_GROUP;
            // Every new group is created with this fixed permission value.
            int UserPermisstion = 32767;	// User permisson  
            usergroup.func_permission = UserPermisstion;
            // size is taken from the marshalled size of VNP_USER.
            usergroup.size = (uint)DataMan.Marshal.SizeOf(typeof(VNP_USER));
            main.Dataman_CreateObject(usergroup, SetupObjectType.UserGroupInfo_type);
        }
        /// <summary>
        /// usergroup.uid must identify a stored VNP_USER. The uid, type, depth and parent are kept
        /// from the stored object, while name, description and permission come from the argument.
        /// Fields not listed keep their default values in the change object.
        /// </summary>
        public void SetUserGroupData(UserInfo usergroup)
        {
            VNP_USER itemObj = this.main.GetObject(usergroup.uid) as VNP_USER;
            VNP_USER changeObj = new VNP_USER();
            changeObj.uid = itemObj.uid;
            changeObj.type = itemObj.type;
            changeObj.depth_l = itemObj.depth_l;
            changeObj.parent_l_uid = itemObj.parent_l_uid;
            changeObj.name = usergroup.name.StringToByte();
            changeObj.description = usergroup.description.StringToByte();
            changeObj.func_permission = usergroup.func_permission;
            // The group's current camera list is read and sent back unchanged with the change
            // request.
            var CameraUidlist = main.DataManObj.GetAllAuthCamera(2, itemObj.uid);
            main.DataManObj.RequestChangeUserGroup(2, changeObj, CameraUidlist);
        }
        /// <summary>
        /// A uid that matches no group does nothing. SingleOrDefault throws if two groups share the
        /// uid.
        /// </summary>
        public void DeleteUserGroupData(uint GroupUid)
        {
            VNP_USER SelectUserGroup = (from i in main.UserGroupList
                                        where i.uid == GroupUid
                                        select i).SingleOrDefault() as VNP_USER;
            if (SelectUserGroup != null)
            {
                // The group's member users, those whose parent_l_uid equals its uid, are deleted
                // before the group itself.
                foreach (VNP_USER user in main.UserList)
                {
                    if (SelectUserGroup.uid == user.parent_l_uid)
                    {
                        main.Dataman_DeleteObject(user, SetupObjectType.UserInfo_type);
                    }
                }
                main.Dataman_DeleteObject(SelectUserGroup, SetupObjectType.UserGroupInfo_type);
            }
        }
        /// <summary>
        /// The static constructor keeps the instance from being created until Instance() first
        /// reads Nested.instance.
        /// </summary>
        private class Nested
        {
            static Nested()
            {
            }
            internal static readonly UserGroupSystem instance = new UserGroupSystem();
        }
    }
}
