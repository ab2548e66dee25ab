using System.Security.Principal;

namespace CommonUtil
{
    /// <summary>
    /// Stand-in for the Windows logon routines (logon with a Windows account, the account a
    /// Windows service runs under, the "log on as a service" right). Linux has neither Windows
    /// accounts nor service logon accounts: a logon cannot be checked here, so it fails, and
    /// setting a service's account or right changes nothing and reports success.
    /// </summary>
    public static class LogonService
    {
        /// <summary>
        /// A Windows password cannot be checked here: always false (not logged on).
        /// </summary>
        public static bool LogonUserEx(string strUserName, string strPassword)
        {
            return false;
        }

        /// <summary>
        /// No Windows logon here: no impersonation context (null).
        /// </summary>
        public static WindowsImpersonationContext LogonUser(string strUserName, string strPassword)
        {
            return null;
        }

        public static void LogoutUser(WindowsImpersonationContext context)
        {
            if (context != null)
                context.Undo();
        }

        /// <summary>
        /// Changes no account; reports success.
        /// </summary>
        public static bool SetServiceLogonUser(string strServiceName, string strUserName, string strPassword)
        {
            return true;
        }

        /// <summary>
        /// Grants nothing; reports success.
        /// </summary>
        public static bool SetSeServiceLogonRight(string strUserName)
        {
            return true;
        }
    }
}
