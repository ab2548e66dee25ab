/*
 * Provides one shared object that reads and changes email setup objects through MainSystem. The
 * read methods copy lists from MainSystem into a caller's list, except the email list, which
 * replaces the caller's list with a name-sorted copy. Writes go through Dataman_CreateObject and
 * Dataman_DeleteObject with a SetupObjectType tag. The To and Cc update methods replace an email's
 * whole stored set, deleting before creating.
 */
using System.Collections.Generic;
using System.Linq;
using SETUP_UI.Common.Main;
using DataMan.Structs;
using DataMan.Types;
using DataMan.Utility;
using SETUP_UI.Common;
using DataMan;
using SETUP_UI.Common.Enums;


namespace SETUP_UI.EventSetup
{
    public class EmailSystem
    {
        /// <summary>
        /// Captured once when the singleton is built, so every call goes through the same
        /// MainSystem instance.
        /// </summary>
        private MainSystem main = MainSystem.Instance();

        //--------------Singleton
        private class Nested
        {
            /// <summary>
            /// The explicit static constructor keeps the type initializer from running early, so
            /// the EmailSystem is created on the first Instance() call; the CLR runs type
            /// initialization once, even with concurrent callers.
            /// </summary>
            static Nested() { }
            internal static readonly EmailSystem instance = new EmailSystem();
        }
        public static EmailSystem Instance()
        {
            return Nested.instance;
        }

        private EmailSystem() { }

        //---------------Dataman 구조체 - class 변환//
        public void EmailListData(ref List<VNP_EMAIL> email)
        {
            List<VNP_EMAIL> ValueList = new List<VNP_EMAIL>();
            this.main.EventEmailListData(ref ValueList);
            // Assigns a new list to the caller's variable rather than filling the one passed in,
            // so other references to the old list see no change.
            email = ValueList.OrderBy(item => item, new CompareVNPName()).ToList();
        }

        //---------------Email 생성//
        public void CreateEmail(string Name, string Description)
        {
            VNP_EMAIL emailinfo = new VNP_EMAIL();
            emailinfo.name = ObjectByteArrayConverter.StringToByte(Name);
            emailinfo.description = ObjectByteArrayConverter.StringToByte(Description);
            emailinfo.type = 45;
            // Stores the marshaled byte size of VNP_EMAIL in the object itself.
            emailinfo.size = (uint)Marshal.SizeOf(typeof(VNP_EMAIL));
            this.main.Dataman_CreateObject(emailinfo, SetupObjectType.EmailInfo_type);
        }

        //---------------Email 삭제// 
        public void DeleteEmail(uint uid)
        {
            VNP_BASE_UNIT Email = this.main.EmailData(uid);
            this.main.Dataman_DeleteObject(Email, SetupObjectType.EmailInfo_type);
            
        }

        //---------------Email 그룹멤버 리스트 가져오기// 
        public void UserGroupListData(ref List<VNP_USER> group)
        {
            VNP_USER users = new VNP_USER();
            
            // Appends to the caller's list without clearing it, so calling twice with the same
            // list duplicates every entry; the other list readers below behave the same way.
            foreach (VNP_USER usergroup in this.main.UserGroupList)
            {
                group.Add((VNP_USER)usergroup);
            }
        }


        //---------------Email 전체 유저멤버 리스트 가져오기// 
        public void UserListData(ref List<VNP_USER> user)
        {
            VNP_USER users = new VNP_USER();
            
            foreach (VNP_USER userlist in this.main.UserList)
            {
                user.Add((VNP_USER)userlist);
            }
        }

        //---------------Email 선택 그룹 유저멤버 리스트 가져오기// 
        public void SelectGroupMember(ref List<VNP_USER> user, uint uid)
        {
            VNP_USER users = new VNP_USER();
            
            foreach (VNP_USER userlist in this.main.UserList)
            {
                // Keeps only users whose parent_l_uid equals uid; an unmatched uid adds nothing.
                if (userlist.parent_l_uid == uid) user.Add((VNP_USER)userlist);
            }
        }

        //---------------Email 카메라 리스트 가져오기// 
        public void EmailCamera(ref List<VNP_EMAIL_CAMERA> list, uint uid)
        {
           List<VNP_EMAIL_CAMERA> camerainfo = new List<VNP_EMAIL_CAMERA>();

           // MainSystem first fills a fresh list for this uid, and its entries are then appended
           // to the caller's list.
           this.main.EmailCamerasData(ref camerainfo, uid);
           foreach (VNP_EMAIL_CAMERA camera in camerainfo)
           {
               list.Add((VNP_EMAIL_CAMERA)camera);
           }
        }

        //---------------Email 카메라 알람 리스트 가져오기// 
        public void EmailCameraAlarm(ref List<VNP_EMAIL_CAMERA_ALARM> list, uint uid)
        {
            List<VNP_EMAIL_CAMERA_ALARM> camerainfo = new List<VNP_EMAIL_CAMERA_ALARM>();

            this.main.EmailCameraAlarmData(ref camerainfo, uid);
            foreach (VNP_EMAIL_CAMERA_ALARM camera in camerainfo)
            {
                list.Add((VNP_EMAIL_CAMERA_ALARM)camera);
            }
        }

        //---------------Email CC 리스트 가져오기// 
        public void EventEmailCCs(ref List<VNP_EMAIL_CC> mailcc, uint uid)
        {
            List<VNP_EMAIL_CC> camerainfo = new List<VNP_EMAIL_CC>();
            this.main.EmailCCAddress(ref camerainfo, uid);
            foreach (VNP_EMAIL_CC cc in camerainfo)
            {
                mailcc.Add((VNP_EMAIL_CC)cc);
            }
        }

        //---------------Email TO 리스트 가져오기// 
        public void EventEmailTos(ref List<VNP_EMAIL_RECEIVER> mailto, uint uid)
        {
            List<VNP_EMAIL_RECEIVER> camerainfo = new List<VNP_EMAIL_RECEIVER>();
            
            this.main.EmailToAddress(ref camerainfo, uid);
            foreach (VNP_EMAIL_RECEIVER to in camerainfo)
            {
                mailto.Add((VNP_EMAIL_RECEIVER)to);
            }
        }

        //---------------Event Email TO 등록 및 제거// 
        public void EmailToAddressCheck(List<VNP_EMAIL_RECEIVER> receivers, uint uid)
        {
            VNP_EMAIL_RECEIVER ereceivers;
            List<VNP_EMAIL_RECEIVER> camerainfo = new List<VNP_EMAIL_RECEIVER>();
            // Every receiver stored for uid is deleted before any new one is created, and old and
            // new entries are never compared. If the second loop stops partway, the old entries
            // are already deleted.
            main.EmailToAddress(ref camerainfo, uid);
            foreach (VNP_EMAIL_RECEIVER to in camerainfo)
            {
                ereceivers = (VNP_EMAIL_RECEIVER)to;
                this.main.Dataman_DeleteObject(ereceivers, SetupObjectType.Emailto_type);
            }

            foreach (VNP_EMAIL_RECEIVER receiver in receivers)
            {
                // Entries are created exactly as passed; nothing here ties them to uid.
                this.main.Dataman_CreateObject((VNP_EMAIL_RECEIVER)receiver, SetupObjectType.Emailto_type);
                
            }

        }

        //---------------Event Email Cc 등록 및 제거// 
        public void EmailccAddressCheck(List<VNP_EMAIL_CC> ccs, uint uid)
        {
            VNP_EMAIL_CC sendccs;
            List<VNP_EMAIL_CC> camerainfo = new List<VNP_EMAIL_CC>();
            // Applies the same delete-then-create replacement to Cc entries, using Emailcc_type.
            main.EmailCCAddress(ref camerainfo, uid);
            foreach (VNP_EMAIL_CC cc in camerainfo)
            {
                sendccs = (VNP_EMAIL_CC)cc;
                this.main.Dataman_DeleteObject(sendccs, SetupObjectType.Emailcc_type);
            }

            foreach (VNP_EMAIL_CC cc in ccs)
            {
                this.main.Dataman_CreateObject((VNP_EMAIL_CC)cc, SetupObjectType.Emailcc_type);

            }
        }


    }
}
