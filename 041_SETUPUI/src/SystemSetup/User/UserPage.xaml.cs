/*
 * Drives the user and user-group setup page: selecting a tree item loads that group, user or root
 * into the information and permission panels, and Apply or Delete sends the edited or selected
 * item to the group or user singleton. The Apply and Delete handlers both rely on SelectItemType
 * and on the uid held by uc_UserInformation, which only the tree-selection handler sets. Server
 * replies arrive through main_UIEvent, which is attached in OpenPage and detached in ClosePage, so
 * results are handled only while the page is open. Which controls are editable depends on whether
 * the logged-in uid equals 5, the value the delete handler names ADMIN_UID.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan.Enumerations;
using DataMan.Structs;
using DataMan.Diagnostics;
using CommonClassLibrary.CommonWindow;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Interfaces;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common.Enums;
using LangLib_SL;

namespace SETUP_UI.SystemSetup.User
{
    public partial class UserPage : Page, ISubPage
    {
        /// <summary>
        /// Field initializers run before this body, so mainSystem is already the singleton when its
        /// _useruid is read here.
        /// </summary>
        public UserPage()
        {
            InitializeComponent();

            // Any login other than uid 5 gets the camera-permission and Apply buttons disabled
            // from the start; the selection handler may enable Apply again later.
            if (mainSystem._useruid != 5)
            {
                btn_AuthCamera.IsEnabled = false;
                btn_Apply.IsEnabled = false;
            }
            // Handlers are attached once per page instance, so repeated OpenPage calls do not add
            // duplicate button or tree handlers.
            btn_Apply.Click += new RoutedEventHandler(btn_Apply_Click);

            uc_UserGroupTreeView.ChangedUserTreeItem += uc_UserGroupTreeView_ChangedUserTreeItem;
            uc_UserGroupTreeView.DeleteUserInfo += uc_UserGroupTreeView_DeleteUserInfo;
            btn_AuthCamera.Click += new RoutedEventHandler(btn_AuthCamera_Click);
            SetLanguage();
        }

        /// <summary>
        /// Re-applies translated captions to this page and its child controls; tb_infotype gets the
        /// group caption whatever item is currently selected.
        /// </summary>
        public void SetLanguage()
        {

            uc_UserGroupTreeView.SetLanguage();
            tb_infotype.Text = MultilingualOperation.GetTransText("User Group Information");

            uc_UserInformation.SetLanguage();
            tb_permission.Text = MultilingualOperation.GetTransText("Permission");
            uc_Permission.SetLanguage();

            btn_AuthCamera.Content = MultilingualOperation.GetTransText("Camera use permission");
            btn_Apply.Content =MultilingualOperation.GetTransText("Apply");
        }
        #region Set Variable
        /// <summary>
        /// All three systems come from Instance() accessors, so this page shares them with the rest
        /// of the program.
        /// </summary>
        private UserGroupSystem userGroupSystem = UserGroupSystem.Instance();
        private UserSystem userSystem = UserSystem.Instance();
        private MainSystem mainSystem = MainSystem.Instance();
        /// <summary>
        /// One AuthCamera instance is reused for every click of the camera-permission button.
        /// </summary>
        AuthCamera authCamera = new AuthCamera();

        /// <summary>
        /// Holds "Group", "User" or "Root" after the first tree selection and stays empty until
        /// then; save and delete both branch on it.
        /// </summary>
        private string SelectItemType = string.Empty;
        #endregion

        #region Event controlling method
        //Camera 사용권한 버튼을 클릭할 경우 발생하는 이벤트
        void btn_AuthCamera_Click(object sender, RoutedEventArgs e)
        {
            // The window receives the uid from the information panel, which is the uid of the last
            // selected tree item.
            authCamera.SelectedUID = uc_UserInformation.UserUid;
            authCamera.SetLanguage();
            authCamera.Show();
        }
        /// <summary>
        /// User Information에서 입력한 정보를 VNP_USER_GROUP 데이터베이스에 저장한다
        /// 만약 User 정보일 경우 VNP_USER 테이블에 저장한다
        /// </summary>
        private void SetUserInfoData()
        {
            // Runs only after btn_Apply_Click has rejected single quotes; it validates the name
            // and e-mail, builds a UserInfo and routes it by SelectItemType.
            if (uc_Permission.IsManualBackupCheck == false &&
                uc_Permission.IsHardwareCheck == false &&
                uc_Permission.IsRecordingCheck == false &&
                uc_Permission.IsEventCheck == false &&
                uc_Permission.IsToolBackupCheck == false &&
                uc_Permission.IsNetworkCheck == false &&
                uc_Permission.IsSystemCheck == false)
            {
                //Net-iware Tool체크가 해제되어있으면 수동감시(VMS)도 해제되어버리는 오류가 표시되서 임시방편으로 만들어놓았습니다.
                //VMS의 체크상태와 무관하게 Net-iware Tool 체크박스에 종속적인 구조
                uc_Permission.IsGaldanorToolLoginCheck = false;
            }

            UserInfo userInfoData = new UserInfo();
            userInfoData.name = uc_UserInformation.UserName;
            userInfoData.description = uc_UserInformation.UserDescription;
            userInfoData.password = uc_UserInformation.UserPassword;
            userInfoData.phone = uc_UserInformation.UserPhoneNumber;
            // The type field is always set to 33, whether a group or a user is being saved.
            userInfoData.type = 33;
            // An empty name stops the save before anything is sent; the error window is shown and
            // the method returns.
            if (userInfoData.name == string.Empty)
            {
                CommonWindow cw = new CommonWindow()
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = MultilingualOperation.GetTransText("You must enter a name."),
                    WindowButtonType = ButtonType.OK,
                    WindowType = WindowType.Err
                };
                cw.Show();
                return;
            }

            // The e-mail is validated and copied only for users, so a group record never carries
            // an e-mail.
            if (this.SelectItemType == "User")
            {
                if (uc_UserInformation.EmailCheck() == true)
                    userInfoData.email = uc_UserInformation.UserEmail;
                else
                {
                    CommonWindow cw = new CommonWindow()
                    {
                        WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                        WindowContents = MultilingualOperation.GetTransText("Please enter a valid e-mail address."),
                        WindowButtonType = ButtonType.OK,
                        WindowType = WindowType.Err
                    };
                    cw.Show();
                    return;
                }
            }

            // Permissions are packed from the permission panel after the Galdanor tool check may
            // have been cleared above.
            userInfoData.func_permission = uc_Permission.SetGrouopPermission();

            userInfoData.uid = uc_UserInformation.UserUid;

            // For "Root", or before any selection, neither branch runs and nothing is saved.
            if (this.SelectItemType == "Group")
            {
                userGroupSystem.SetUserGroupData(userInfoData);
            }
            else if (this.SelectItemType == "User")
            {
                // Only users carry a parent group uid, taken from the group picked in the
                // information panel.
                userInfoData.parent_l_uid = uc_UserInformation.SelectParntGroupUid();
                userSystem.SetUserData(userInfoData);
            }


        }

        /// <summary>
        /// 정보 변경후 서버(NSR)로 부터 응답을 수신한다
        /// 수신한 응답에기 따라 UI를 갱신한다
        /// </summary>
        private void main_UIEvent(object sender, UIEventArgs e)
        {
            // Reply descriptions not listed here are ignored, and ChangeObject_OK does nothing.
            switch (e.Description)
            {
                // Both success replies share one path: remember the returned item, then rebuild
                // the tree.
                case UI_RESPONSE.UserInfoChange_OK:
                case UI_RESPONSE.UserGroupInfoChange_OK:
                    if (e.Data != null)
                    {
                        // If the data is missing, not a List<VNP_BASE_UNIT> or empty, the tree is
                        // still rebuilt without updating the stored selection.
                        if (e.Data is List<VNP_BASE_UNIT>)
                        {
                            List<VNP_BASE_UNIT> list = e.Data as List<VNP_BASE_UNIT>;
                            if (list.Count > 0)
                            {
                                VNP_USER user = list[0] as VNP_USER;
                                // The uid and parent uid of the first returned item are stored in
                                // UserGroupTreeView before InitUserInfo rebuilds the tree.
                                UserGroupTreeView.SelectItemUid = user.uid;
                                UserGroupTreeView.SelectItemlUid = user.parent_l_uid;
                            }
                        }
                    }

                    uc_UserGroupTreeView.InitUserInfo();
                    break;
                // Only the maximum-users and maximum-groups sub-descriptions produce a message;
                // any other creation failure is silent.
                case UI_RESPONSE.CreateObject_Failed:
                    if (e.SubDescription == Description.DBDESC_ERR_MAX_USERS)
                    {
                        CommonWindow cw = new CommonWindow()
                        {
                            WindowTitle = "BribeNex ware",
                            WindowContents = MultilingualOperation.GetTransText("Failed to add a new user.") + "\n" + MultilingualOperation.GetTransText(string.Format("The number of users should not exceed {0}.", 32)),
                            WindowButtonType = ButtonType.OK,
                            WindowType = WindowType.Err
                        };
                        cw.Show();
                    }
                    else if (e.SubDescription == Description.DBDESC_ERR_MAX_USERGROUP)
                    {
                        CommonWindow cw = new CommonWindow()
                        {
                            WindowTitle = "BribeNex ware",
                            WindowContents = MultilingualOperation.GetTransText("Failed to add a new user group.") + "\n" + MultilingualOperation.GetTransText(string.Format("The number of user groups should not exceed {0}.", 32)),
                            WindowButtonType = ButtonType.OK,
                            WindowType = WindowType.Err
                        };
                        cw.Show();
                    }

                    break;
                case UI_RESPONSE.ChangeObject_Failed:
                    // A change failure is reported only for a name conflict.
                    if (e.SubDescription == Description.DBDESC_ERR_NAME_CONFLICT)
                    {
                        CommonWindow cw = new CommonWindow()
                        {
                            WindowTitle = "BribeNex ware",
                            WindowContents = MultilingualOperation.GetTransText("Failed to change the item.") + "\n" + MultilingualOperation.GetTransText("The same item name already exists."),
                            WindowButtonType = ButtonType.OK,
                            WindowType = WindowType.Err
                        };
                        cw.Show();
                    }
                    break;
                case UI_RESPONSE.ChangeObject_OK:
                    break;
            }
        }

        /// <summary>
        /// 유저와 유저그룹 리스트에서 아이템을 선택하면 발생하는 이벤트로써
        /// 선택한 아이템의 정보를 정보표시영역(확인및 갱신 하는 곳)에 출력한다 
        /// </summary>
        void uc_UserGroupTreeView_ChangedUserTreeItem(object sender, ChangedUserTreeItemEventArg e)
        {
            // Any exception while filling the panels is logged and swallowed, so the panels may
            // remain partly updated.
            try
            {
                if (e.SelectItemType == "Group")
                {
                    tb_infotype.Text = MultilingualOperation.GetTransText("User Group Information");
                    // SelectItemType is updated before the panels are filled, so a later Apply or
                    // Delete follows the new selection even if a later step throws.
                    this.SelectItemType = "Group";

                    uc_UserInformation.User_l_Uid = e.SelectItem_l_Uid;
                    uc_UserInformation.UserUid = e.SelectItemUid;
                    uc_UserInformation.GetUserGroupInfomation();

                    // Group uid 4 is the one the delete handler names ADMIN_GROUP_UID; it gets the
                    // admin-group layout and no camera button.
                    if (e.SelectItemUid == 4)
                    {
                        btn_AuthCamera.Visibility = Visibility.Collapsed;
                        uc_Permission.GroupAndUserCheck(UserType.AdminGroup);
                        uc_UserInformation.GetUserInfoType(UserType.AdminGroup);
                    }
                    else
                    {
                        // For other groups the camera button is visible only to login uid 5.
                        if (mainSystem._useruid == 5)
                        {
                            btn_AuthCamera.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            btn_AuthCamera.Visibility = Visibility.Collapsed;
                        }
                        uc_Permission.GroupAndUserCheck(UserType.UserGroup);
                        uc_UserInformation.GetUserInfoType(UserType.UserGroup);
                    }

                    uc_Permission.Visibility = Visibility.Visible;
                    tb_permission.Visibility = Visibility.Visible;

                    btn_Apply.Visibility = Visibility.Visible;

                    // A login other than uid 5 may view a group but not edit it: the fields and
                    // permissions are disabled and Apply is turned off.
                    if (mainSystem._useruid != 5)
                    {
                        uc_UserInformation.SetDisableAllCtrl(UserType.UserGroup);
                        uc_Permission.NoUserGroupControlEnable();
                        btn_Apply.IsEnabled = false;
                    }

                    // Group permissions are loaded using the selected group's own uid.
                    uc_Permission.GetGroupPermission(e.SelectItemUid);
                }
                else if (e.SelectItemType == "User")
                {
                    tb_infotype.Text = MultilingualOperation.GetTransText("User Information");

                    this.SelectItemType = "User";

                    // A user whose parent group uid is 4 is shown with the admin layout.
                    if (e.SelectItem_l_Uid == 4)
                    {
                        uc_UserInformation.GetUserInfoType(UserType.Admin);
                        uc_Permission.GroupAndUserCheck(UserType.AdminGroup);
                    }
                    else
                    {
                        uc_UserInformation.GetUserInfoType(UserType.User);
                        uc_Permission.GroupAndUserCheck(UserType.UserGroup);
                    }

                    uc_UserInformation.UserName = e.SelectItemName;
                    uc_UserInformation.User_l_Uid = e.SelectItem_l_Uid;
                    uc_UserInformation.UserUid = e.SelectItemUid;
                    uc_UserInformation.GetUserInfomation();
                    uc_Permission.GroupAndUserCheck(UserType.User);
                    tb_permission.Visibility = Visibility.Visible;
                    uc_Permission.Visibility = Visibility.Visible;

                    btn_Apply.Visibility = Visibility.Visible;
                    btn_AuthCamera.Visibility = Visibility.Collapsed;
                    // Four cases decide editing. For example, login uid 7 selecting uid 9 disables
                    // everything. Login uid 7 selecting itself, or login uid 5 selecting itself,
                    // may apply but cannot change the parent group. Login uid 5 selecting another
                    // user may also move that user to another group.
                    if (mainSystem._useruid != 5 && mainSystem._useruid != e.SelectItemUid)
                    {
                        uc_UserInformation.SetDisableAllCtrl(UserType.UserGroup);
                        uc_Permission.NoUserGroupControlEnable();
                        btn_Apply.IsEnabled = false;
                    }
                    else if (mainSystem._useruid != 5 && mainSystem._useruid == e.SelectItemUid)
                    {
                        uc_UserInformation.cb_ParentGroup.IsEnabled = false;
                        btn_Apply.IsEnabled = true;
                    }
                    else if (mainSystem._useruid == 5 && mainSystem._useruid == e.SelectItemUid)
                    {
                        uc_UserInformation.cb_ParentGroup.IsEnabled = false;
                        btn_Apply.IsEnabled = true;
                    }
                    else
                    {
                        uc_UserInformation.cb_ParentGroup.IsEnabled = true;
                        btn_Apply.IsEnabled = true;
                    }
                    
                    // The permission panel is loaded from the parent group uid, so a user is shown
                    // the permissions of its group.
                    uc_Permission.GetGroupPermission(e.SelectItem_l_Uid);
                }
                else
                {
                    tb_infotype.Text = MultilingualOperation.GetTransText("User Group Information");
                    // The root node can only be viewed: permissions, Apply and the camera button
                    // are hidden.
                    this.SelectItemType = "Root";
                    uc_UserInformation.GetUserInfoType(UserType.UserGroup);
                    // GetUserRootData returns an object array whose first two elements are cast to
                    // strings for the root display.
                    object[] obj = userGroupSystem.GetUserRootData();
                    uc_UserInformation.GetRootInfo((string)obj[0], (string)obj[1]);
                    tb_permission.Visibility = Visibility.Collapsed;
                    uc_Permission.Visibility = Visibility.Collapsed;
                    btn_Apply.Visibility = Visibility.Collapsed;
                    btn_AuthCamera.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // The log line holds the base exception's stack trace followed by the full
                // exception text.
                NiwDebug.WriteLine(string.Format("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex));
            }
        }
       

        /// <summary>
        /// 변경된 정보로 갱신할때 발행하는 이벤트
        /// </summary>
        void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            // The name, description, phone and e-mail are checked in that order; only the first
            // field containing a single quote is reported, and the save is skipped.
            if (uc_UserInformation.UserName.Contains("'"))
            {
                // show error window and set context caret
                WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2)
                {
                    // set caret position
                    uc_UserInformation.tb_Name.Focus();
                    // The callback runs when the error window closes and selects the whole text of
                    // the offending field so it can be retyped at once.
                    uc_UserInformation.tb_Name.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                return;
            }
            else if (uc_UserInformation.UserDescription.Contains("'"))
            {
                // show error window and set caret position
                WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2)
                {
                    uc_UserInformation.tbDescription.Focus();
                    uc_UserInformation.tbDescription.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                return;
            }
            else if (uc_UserInformation.UserPhoneNumber.Contains("'"))
            {
                // show error window and set caret position
                WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2)
                {
                    uc_UserInformation.txtPhoneNumber.Focus();
                    uc_UserInformation.txtPhoneNumber.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                return;
            }
            else if (uc_UserInformation.UserEmail.Contains("'"))
            {
                // show error window and set caret position
                WindowManager.ShowErrWindow(delegate(object sender2, SelectedChildWindowExResultEventArg e2)
                {
                    uc_UserInformation.txtEmail.Focus();
                    uc_UserInformation.txtEmail.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                return;
            }
            else
            {
                //입력한 정보를 저장하는 함수를 호출한다
                this.SetUserInfoData();
            }
        }

        

        /// <summary>
        /// 유저 또는 유저그룹의 삭제를 요청하면 발생하는 이벤트로써
        /// 선택한 아이템을 삭제한다 (루트와 관리자 항목은 삭제할 수 없다)
        /// </summary>
        void uc_UserGroupTreeView_DeleteUserInfo(object sender, DeleteUserInfoEventArg e)
        {
            // These uids must match the protected admin group and admin user; the same 4 and 5
            // appear unnamed in the selection and constructor code.
            const uint ADMIN_GROUP_UID = 4;
            const uint ADMIN_UID = 5;

            // Deletion acts on the last tree selection held by SelectItemType and
            // uc_UserInformation, not on data carried in the event argument.
            if (this.SelectItemType == "Root")
            {
                CommonWindow cw = new CommonWindow()
                {
                    WindowTitle = "BribeNex ware",
                    WindowContents = MultilingualOperation.GetTransText("Can not delete the root directory of the user group."),
                    WindowButtonType = ButtonType.OK,
                    WindowType = WindowType.Err
                };
                cw.Show();
                return;
            }
            else if (this.SelectItemType == "Group")
            {
                // if admin user group
                if (uc_UserInformation.UserUid == ADMIN_GROUP_UID)
                {
                    CommonWindow cw = new CommonWindow()
                    {
                        WindowTitle = "BribeNex ware",
                        WindowContents = MultilingualOperation.GetTransText("Can not delete 'Admin user group' or 'Admin user'."),
                        WindowButtonType = ButtonType.OK,
                        WindowType = WindowType.Err
                    };
                    cw.Show();
                    return;
                }

                uint userGroupUid = uc_UserInformation.UserUid;
                // The delete request is passed to the group system; the tree is not refreshed
                // here.
                userGroupSystem.DeleteUserGroupData(userGroupUid);
            }
            else if (this.SelectItemType == "User")
            {
                // if admin user
                if (uc_UserInformation.UserUid == ADMIN_UID)
                {
                    CommonWindow cw = new CommonWindow()
                    {
                        WindowTitle = "BribeNex ware",
                        WindowContents = MultilingualOperation.GetTransText("Can not delete 'Admin user group' or 'Admin user'."),
                        WindowButtonType = ButtonType.OK,
                        WindowType = WindowType.Err
                    };
                    cw.Show();
                    return;
                }
                // If SelectItemType is still empty because nothing has been selected, none of the
                // branches runs and nothing is deleted.
                userSystem.DeleteUserData(uc_UserInformation.UserUid);
            }
        }
        #endregion

        #region Implement ISubPage Interface
        /// <summary>
        /// SubPage를 열경우 발생하는 이벤트
        /// </summary>
        public void OpenPage()
        {
            // The tree is rebuilt and a default item is selected before the reply handler is
            // attached.
            uc_UserGroupTreeView.InitUserInfo();
            uc_UserGroupTreeView.DefaultSelectTreeItem();

            // Each OpenPage adds one subscription, so it must be paired with ClosePage, or replies
            // will be handled more than once.
            mainSystem.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
        }

        /// <summary>
        /// SubPage를 닫을 경우 발생하는 이벤트
        /// </summary>
        public void ClosePage()
        {
            // Removing a new delegate works because C# delegate equality compares the target and
            // the method, so this detaches the handler that OpenPage added.
            mainSystem.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }
        #endregion
    }

    
}
