/*
 * Configures a Windows service to run under an account read from the product database.
 * CheckServiceLogonUser calls GetLogOnUserInfo to load the user name and password and requires the
 * user to be in the Administrators group. It then test-logs on with the credentials, sets them as
 * the service's logon account and grants the account the service-logon right. If any step fails,
 * the service is reset to LocalSystem.
 */
using System.Configuration;
using System.ServiceProcess;
using System.Security.Principal;
using CommonUtil;
using NiwLib.Control.DB;
using NiwLib.NiwInfo;
using OLEDBAdapter = NiwLib.Control.DB.OLEDBAdapter;

namespace WatchDogService.Diagnostics
{
    public static class LogOnUtil
    {
        /// <summary>
        /// Returns true only when every step succeeds. Each step's result is assigned to result
        /// inside the if conditions, so the first false result skips all later steps.
        /// </summary>
        public static bool CheckServiceLogonUser(string strServiceName)
        {
            string originUserName = "";
            string originPasswd = "";
            string UserName = "";
            string Passwd = "";

            bool result = true;

            //User Name, PassWord Check
            if ((result = GetLogOnUserInfo(ref UserName, ref Passwd)) == true)
            {
                //Check Administrator Group Member check
                if ((result = Win32API.IsMemberOfAdmins(UserName)) == true)
                {
                    if (originUserName == UserName && originPasswd == Passwd)
                    {
                        result = LogonService.SetSeServiceLogonRight(UserName);
                    }
                    else
                    {
                        // The logon only tests the credentials: the context is released straight
                        // away, and a null context counts as failure.
                        WindowsImpersonationContext context = LogonService.LogonUser(UserName, Passwd);
                        if (context != null)
                        {
                            LogonService.LogoutUser(context);

                            if ((result = LogonService.SetServiceLogonUser(strServiceName, UserName, Passwd)) == true)
                            { result = LogonService.SetSeServiceLogonRight(UserName); }
                        }
                        else
                        { result = false; }
                    }
                }
            }

            // The return value of the LocalSystem reset is not checked, and the method still
            // returns false.
            if (result == false)
            {
                // Set Service's LogonInfo to LocalSystem
                LogonService.SetServiceLogonUser(strServiceName, "LocalSystem", "");
            }
            return result;
        }

        public static bool GetLogOnUserInfo(ref string strUserName, ref string strPassword)
        {
            string strDBPath = "";
            string strBasePath = "";
            string strDBFile = "";
            OLEDBAdapter dbAdapter = new OLEDBAdapter();

            // DB Setting
            strBasePath = NiwInfoManager.Path;
            strDBFile = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "DBVersion");
            // For example, a DBVersion value of X gives Path + system\X.mdb, so Path must already
            // end with a separator.
            strDBPath = strBasePath + @"system\" + strDBFile + ".mdb";

            dbAdapter.CreateDBWithFullPath(strDBPath);

            //Get Informations
            dbAdapter.SelectWindowsLogonInfo(ref strUserName, ref strPassword);

            // An empty user name from the database counts as missing logon info, and the caller
            // then falls back to LocalSystem.
            if (strUserName.Length <= 0)
            { return false; }

            return true;
        }
    }
}
