/*
 * Plain data holder for one user row in the e-mail event setup, with a selection flag, a flag for
 * a missing e-mail address, and the name, address and UID.
 */
using System.Windows.Controls;

namespace SETUP_UI.EventSetup.EMail
{
    /// <summary>
    /// Its setters only store values and raise no change notification, so a binding reads each
    /// value once and does not see later changes.
    /// </summary>
    public class UserSource
    {
        bool isSelectUser;                          // User
        bool isNoEmail;                             // 이메일이 존재하지 않을때
        string userName;                            // User Name
        string userEmail;                           // User Email
        uint userUid;                               // 리스트박스에 추가된 User UID

        public bool IsSelectUser
        {
            get { return isSelectUser; }
            set { isSelectUser = value; }
        }

        public bool IsNoEmail
        {
            get { return isNoEmail; }
            set { isNoEmail = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public string UserEmail
        {
            get { return userEmail; }
            set { userEmail = value; }
        }

        public uint UserUid
        {
            get { return userUid; }
            set { userUid = value; }
        }


    }
}
