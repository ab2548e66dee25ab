using System;
using System.Collections.Generic;

namespace CommonLib.Units
{
    [Serializable]
    public class User : Unit
    {
        public string m_strPassword;
        public string m_strPhone;
        public string m_strEmail;
        public USER_CAP m_nFuncPermission;
        public int m_nMaxCamera;
        public List<uint> m_lstAuthCameraUID;
        public List<string> m_lstMACAddress;

        // login session
        public LOGIN_MODE m_loginMode;
        public bool m_bSaveLoginLog;
        public string m_strIPAddress;
        public string m_strClientIPAddress;

        // digest authentication (RTSP)
        public string m_strRealm;
        public string m_strNonce;
        public string m_strUri;
        public string m_strResponse;
        public string m_strCommand;

        public User()
        {
            m_strPassword = "";
            m_strPhone = "";
            m_strEmail = "";
            m_nFuncPermission = USER_CAP.NONE;
            m_lstAuthCameraUID = new List<uint>();
            m_lstMACAddress = new List<string>();
            m_strIPAddress = "";
            m_strClientIPAddress = "";
            m_strRealm = "";
            m_strNonce = "";
            m_strUri = "";
            m_strResponse = "";
            m_strCommand = "";
        }

        /// <summary>
        /// Every permission bit set.
        /// </summary>
        public static USER_CAP GetAllPermission()
        {
            USER_CAP all = USER_CAP.NONE;
            // ORs every declared member, NONE and any combined members included, so a new USER_CAP
            // member is picked up without a change here.
            foreach (USER_CAP cap in Enum.GetValues(typeof(USER_CAP)))
            {
                all |= cap;
            }
            return all;
        }

        /// <summary>
        /// Own lists with the same items.
        /// </summary>
        public User Copy()
        {
            // MemberwiseClone alone would share both lists; giving the copy its own lists lets
            // camera rights or MAC addresses be edited without touching the original. Strings are
            // immutable, so sharing them does no harm.
            User copy = (User)this.MemberwiseClone();
            copy.m_lstAuthCameraUID = new List<uint>(m_lstAuthCameraUID);
            copy.m_lstMACAddress = new List<string>(m_lstMACAddress);
            return copy;
        }
    }
}
