using System;

namespace NiwLib.Units
{
    /// <summary>
    /// The user row fields NiwLib's OLEDBAdapter reads and writes (default admin account).
    /// </summary>
    [Serializable]
    public class User
    {
        public uint m_nUID;
        public UNIT_TYPE m_nType;
        public string m_strPassword;
        public string m_strPhone;
        public string m_strEmail;
        public USER_CAP m_nFuncPermission;
    }
}
