using System;
using System.IO;

namespace CommonUtil
{
    /// <summary>
    /// System routines the managers call under their Win32 names.
    /// </summary>
    public static class Win32API
    {
        /// <summary>
        /// Milliseconds since the system started, wrapping after about 49.7 days.
        /// </summary>
        public static uint GetTickCount()
        {
            return (uint)Environment.TickCount;
        }

        /// <summary>
        /// Milliseconds from nStart to nEnd; unsigned subtraction stays right across a wrap.
        /// </summary>
        public static uint GetTickDiff(uint nStart, uint nEnd)
        {
            return unchecked(nEnd - nStart);
        }

        /// <summary>
        /// Whether the account belongs to the machine's administrators. Here (Linux) these are
        /// root and the members of the groups root, sudo, wheel and admin in /etc/group. A
        /// "DOMAIN\user" name is looked up by its user part.
        /// </summary>
        public static bool IsMemberOfAdmins(string strUserName)
        {
            if (string.IsNullOrEmpty(strUserName))
                return false;

            string strUser = strUserName.Substring(strUserName.LastIndexOf('\\') + 1);
            if (strUser == "root")
                return true;

            try
            {
                foreach (string line in File.ReadAllLines("/etc/group"))
                {
                    // group_name:password:GID:user_list
                    string[] fields = line.Split(':');
                    if (fields.Length < 4)
                        continue;
                    if (fields[0] != "root" && fields[0] != "sudo" && fields[0] != "wheel" && fields[0] != "admin")
                        continue;
                    foreach (string member in fields[3].Split(','))
                    {
                        if (member.Trim() == strUser)
                            return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
