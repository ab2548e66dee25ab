/*
 * Public user fields on top of Baseunit: email, phone, password and permission value.
 */
using DataMan.Structs;
using DataMan.Utility;

namespace SETUP_UI.Common.Structs
{
    public class UserInfo : Baseunit
    {
        public string email;
        public int func_permission;
        public string password;
        public string phone;
    }
}
