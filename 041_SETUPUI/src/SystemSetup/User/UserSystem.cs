/*
 * Translates between the VNP_USER records held in MainSystem.UserList and the UserInfo objects
 * used by the UI. Reads build a fresh collection on every call, converting byte-array fields to
 * strings. Writes convert the strings back to byte arrays and pass the record to MainSystem's
 * Dataman create, change or delete call, tagged with the UserInfo object type. A single instance
 * is reached through Instance().
 */
using System;
using System.Windows;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Common = SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common.Enums;
using DataMan.Structs;
using DataMan.Utility;
using DataMan;

namespace SETUP_UI.SystemSetup.User
{
    /// <summary>
    /// user mamager system
    /// </summary>
    public class UserSystem
    {
        MainSystem main = MainSystem.Instance();

        private UserSystem()
        {
        }
        /// <summary>
        /// The nested class delays creating the instance until Instance() is first called, and the
        /// CLR runs its static initializer only once.
        /// </summary>
        class Nested
        {
            internal static readonly UserSystem instance = new UserSystem();
        }
        public static UserSystem Instance()
        {
            return Nested.instance;
        }

        public ObservableCollection<UserInfo> GetUserCollection()
        {
            List<VNP_BASE_UNIT> userList = main.UserList;
            // A new collection and new UserInfo objects are built on each call, so edits to the
            // returned items do not change main.UserList.
            ObservableCollection<UserInfo> collection = new ObservableCollection<UserInfo>();
            // Every element of UserList is cast to VNP_USER; an element of any other type throws
            // InvalidCastException.
            foreach (VNP_USER item in userList)
            {
                UserInfo info = new UserInfo();
                info.depth_l = item.depth_l;
                info.depth_p = item.depth_p;
                info.description = ObjectByteArrayConverter.ByteArrayToString(item.description);
                info.email = ObjectByteArrayConverter.ByteArrayToString(item.email);
                info.event_type = item.event_type;
                info.func_permission = item.func_permission;
                info.name = ObjectByteArrayConverter.ByteArrayToString(item.name);
                info.parent_l_uid = item.parent_l_uid;
                info.parent_p_uid = item.parent_p_uid;
                info.password = ObjectByteArrayConverter.ByteArrayToString(item.password);
                info.phone = ObjectByteArrayConverter.ByteArrayToString(item.phone);
                info.size = item.size;
                info.status = item.status;
                info.sub_type = item.sub_type;
                info.type = item.type;
                info.uid = item.uid;
                collection.Add(info);
            }
            return collection;
        }

        public string CurrentPasswordCheck(uint uid)
        {
            // A uid of 0 returns "" without a lookup. Any other uid must match exactly one user,
            // or Single throws.
            if (uid != 0)
            {
                string res = string.Empty;
                ObservableCollection<UserInfo> userCollection = GetUserCollection();
                UserInfo userInfo = userCollection.Where(i => i.uid == uid).Single();
                res = userInfo.password;
                return res;
            }
            else
                return "";
        }

        public void AddUserData(UserInfo info)
        {
            VNP_USER vnp_user = new VNP_USER();
            vnp_user.name = ObjectByteArrayConverter.StringToByte(info.name);
            vnp_user.email = ObjectByteArrayConverter.StringToByte(info.email);
            vnp_user.password = ObjectByteArrayConverter.StringToByte(info.password);
            vnp_user.description = ObjectByteArrayConverter.StringToByte(info.description);
            vnp_user.phone = ObjectByteArrayConverter.StringToByte(info.phone);
            vnp_user.depth_l = info.depth_l;
            vnp_user.parent_l_uid = info.parent_l_uid;
            // Every new user gets the fixed type and permission mask below, whatever info carries;
            // uid is not set here.
            vnp_user.type = 33;
            vnp_user.func_permission = 0x00007FFF;
            // The size field is filled with the marshalled size of VNP_USER.
            vnp_user.size = (uint)Marshal.SizeOf(typeof(VNP_USER));
            main.Dataman_CreateObject<VNP_USER>(vnp_user, SetupObjectType.UserInfo_type);
        }

        public void SetUserData(UserInfo user)
        {
            // The record found in UserList is modified in place before the change call. If no
            // record matches, a new one is used, and its func_permission and size keep their
            // default values.
            VNP_USER vnp_user = (main.UserList.Where(i => i.uid == user.uid).SingleOrDefault() as VNP_USER) ?? new VNP_USER();
            vnp_user.uid = user.uid;
            vnp_user.type = user.type;
            vnp_user.depth_l = user.depth_l;
            vnp_user.parent_l_uid = user.parent_l_uid;
            vnp_user.name = ObjectByteArrayConverter.StringToByte(user.name);
            vnp_user.description = ObjectByteArrayConverter.StringToByte(user.description);
            vnp_user.password = ObjectByteArrayConverter.StringToByte(user.password);
            vnp_user.phone = ObjectByteArrayConverter.StringToByte(user.phone);
            vnp_user.email = ObjectByteArrayConverter.StringToByte(user.email);
            main.Dataman_ChangeObject<VNP_USER>(vnp_user, SetupObjectType.UserInfo_type);
        }

        public void SetUserPassword(uint UserUid, string password)
        {
            // The uid must match a user, because the result is dereferenced on the next line.
            VNP_USER vnp_user = main.UserList.Where(i => i.uid == UserUid).SingleOrDefault() as VNP_USER;
            vnp_user.password = ObjectByteArrayConverter.StringToByte(password);
            main.Dataman_ChangeObject<VNP_USER>(vnp_user, SetupObjectType.UserInfo_type);
        }

        public void DeleteUserData(uint UserUid)
        {
            // The record matched by uid, or null if none matches, is passed straight to the delete
            // call.
            VNP_USER vnp_user = main.UserList.Where(i => i.uid == UserUid).SingleOrDefault() as VNP_USER;
            main.Dataman_DeleteObject<VNP_USER>(vnp_user, SetupObjectType.UserInfo_type);
        }
    }
}
