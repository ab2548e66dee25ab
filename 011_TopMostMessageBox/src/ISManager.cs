/*
 * Collects helpers for a Windows installer: top-most prompts, turning off System Restore on
 * non-system drives through WMI, storing a logon name and password in a Jet database through a
 * stored procedure, and checking an account against the local Administrators group and LogonUser.
 * It also builds an Apache config from a template and moves the Apache Listen port to a free one
 * when the configured port is in use. The WMI and time services are registered if absent,
 * re-enabled if disabled and started or resumed. Shell commands run through cmdExcuter, which
 * returns without waiting for them, so callers sleep after each one.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using System.Security.Principal;
using System.Data.OleDb;
using System.Diagnostics;
using System.Data;

using Microsoft.Win32;

using System.Net.NetworkInformation;  // 포트 확인
using System.Net; // ip 확인

using System.Runtime.InteropServices;
using System.Net.Sockets;

using System.Management;


public class ISManager
{
    #region Win32API
    /// <summary>Logon Type</summary>
    enum LogonTypes : int
    {
        /// <summary>The LOGON32_PROVIDER_DEFAULT ensures backward compatibility with Windows NT.<br/>The LOGON32_PROVIDER_DEFAULT security provider is used by the LogonUser function to authenticate the user.</summary>
        LOGON32_PROVIDER_DEFAULT = 0,
        /// <summary>
        /// Only LOGON32_LOGON_INTERACTIVE and LOGON32_PROVIDER_DEFAULT are used, by LogonUserEx.
        /// The provider value shares this enum but goes into the dwLogonProvider argument, not
        /// dwLogonType.
        /// </summary>
        LOGON32_LOGON_INTERACTIVE = 2,
        /// <summary>The LOGON32_LOGON_NETWORK logon type is intended for high performance servers to authenticate plaintext passwords.<br/>The LogonUser function does not cache credentials for this logon type.</summary>
        LOGON32_LOGON_NETWORK = 3,
        /// <summary>The LOGON32_LOGON_BATCH logon type is intended for batch servers, where processes may be executing on behalf of a user without their direct intervention;<br/>this type is also for higher performance servers that process many plaintext authentication attempts at a time,<br/> such as mail or Web servers. The LogonUser function does not cache credentials for this logon type.</summary>
        LOGON32_LOGON_BATCH = 4,
        LOGON32_LOGON_SERVICE = 5,
        LOGON32_LOGON_UNLOCK = 7,
        LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
        LOGON32_LOGON_NEW_CREDENTIALS = 9,
    }

    /// <summary>
    /// Level-1 entry returned by NetLocalGroupEnum. Marshal.SizeOf of this struct is the stride
    /// IsMemberOfAdmins uses to walk the returned array.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct LOCALGROUP_INFO_1
    {
        /// <summary>
        /// Pointer into the NetApi buffer. It is only valid until NetApiBufferFree releases that
        /// buffer.
        /// </summary>
        public IntPtr lpszGroupName;
        public IntPtr lpszComment;
    }

    /// <summary>
    /// Level-1 entry returned by NetLocalGroupGetMembers. Only the name pointer in the third field
    /// is read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct LOCALGROUP_MEMBERS_INFO_1
    {
        public IntPtr lgrmi1_sid;
        public IntPtr lgrmi1_sidusage;
        public IntPtr lgrmi1_name;
    }
   
    /// <summary>username/password로 Local 사용자의 로그온 성공여부를 조사하는 기능을 제공한다.</summary>
    /// <param name="lpszUsername">사용자명</param>
    /// <param name="lpszDomain">도메인명 또는 Computer 이름</param>
    /// <param name="lpszPassword">패스워드</param>
    /// <param name="dwLogonType">로그온 타입</param>
    /// <param name="dwLogonProvider">로그온 프로바이더</param>
    /// <param name="phToken">Token 값을 받기 위해 사용한다.</param>
    /// <returns>로그온 성공 여부</returns>
    [DllImport("advapi32.dll")]
    private static extern bool LogonUser(String lpszUsername, String lpszDomain, String lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

    #region Local Administrators
    /// <summary>
    /// With level 1 and a preferred length of 0xffffffff, all groups come back in a single buffer
    /// allocated by the system. That buffer must be released with NetApiBufferFree.
    /// </summary>
    [DllImport("netapi32.dll")]
    internal static extern uint NetLocalGroupEnum(IntPtr ServerName, uint level, ref IntPtr siPtr, uint prefmaxlen, ref uint entriesread, ref uint totalentries, IntPtr resumeHandle);

    [DllImport("netapi32.dll")]
    internal static extern uint NetLocalGroupGetMembers(IntPtr ServerName, IntPtr GrouprName, uint level, ref IntPtr siPtr, uint prefmaxlen, ref uint entriesread, ref uint totalentries, IntPtr resumeHandle);

    [DllImport("netapi32.dll")]
    internal static extern void NetApiBufferFree(IntPtr bufptr);

    [DllImport("kernel32.dll")]
    private static extern bool CloseHandle(IntPtr hObject);
    #endregion

    [DllImport("kernel32.dll")] public static extern int GetLastError();
    #endregion Win32API

    /// <summary>
    /// These match the registry "Start" values read by CheckServiceStartType and the cases mapped
    /// in SetServiceStartType.
    /// </summary>
    private const int SERVICE_START_AUTO = 2;
    private const int SERVICE_START_DISABLED = 4;
    /// <summary>
    /// Start types are non-negative, so -1 cannot be confused with a real start type.
    /// </summary>
    private const int OPEN_SUBKEY_ERROR = -1;

    public void printDebugMsg(String msg)
    {
        // Prefixes each message with the current local time and an [Install] tag, for example
        // "[time][Install] : Start".
        Debug.WriteLine(String.Format("[{0}][Install] : {1}", DateTime.Now.ToString(), msg));
    }
    public void MessageBoxTopmost(String message)
    {
        TopMostMessageBox.TopMostMessageBox.Show(message, "BribeNex ware",System.Windows.Forms.MessageBoxButtons.OK);
    }
    public Boolean MessageBoxTopmostYesNo(String message)
    {
        // The result is false for any answer other than Yes, including closing the dialog.
        DialogResult res = TopMostMessageBox.TopMostMessageBox.Show(message, "BribeNex ware", System.Windows.Forms.MessageBoxButtons.YesNo);
        if( res != DialogResult.Yes )
            return false;
        return true;
    }
    public Boolean AskOkCancel(String message)
    {
        // DefaultDesktopOnly shows the box on the default desktop without an owner window. Only OK
        // yields true.
        DialogResult result = MessageBox.Show(message, "BribeNex ware",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.None,
                                                        MessageBoxDefaultButton.Button1,
                                                        MessageBoxOptions.DefaultDesktopOnly
                                                        );
        if (result == DialogResult.OK)
            return true;
        return false;
    }

    /// <summary>Disables System Restore on every logical disk except the system drive</summary>
    /// <param name="systemDrive">systemDrive</param>
    /// <returns>true</returns>
    public Boolean DisableSystemRestoreOnXP(String systemDrive)
    {
        // Keeps the drive letter and colon, so "C:\Windows" becomes "C:". This is the form
        // LogicalDisk instance names take, for example "C:" and "_Total".
        String tmpSysDrive = systemDrive.Substring(0, 2);

        printDebugMsg("### ISManager::SetSystemRestoreOnXP() start");
        PerformanceCounterCategory cat = new PerformanceCounterCategory("LogicalDisk");
        // A one-element argument array reused for every call, because the WMI Disable method takes
        // the drive root as its single input.
        String[] disableTargetDrive = { string.Empty };

        ManagementClass mngc = new ManagementClass(@"root/default:SystemRestore");
        foreach (String instNames in cat.GetInstanceNames())
        {
            if (instNames.Equals("_Total")) continue;
            if (instNames.Equals(tmpSysDrive)) continue;

            // Turns "D:" into "D:\", the root form passed to Disable. The system drive and the
            // "_Total" aggregate were skipped above.
            disableTargetDrive[0] = instNames + @"\";

            object result = mngc.InvokeMethod("Disable", disableTargetDrive);
        }
		mngc.Dispose();

        printDebugMsg("### ISManager::SetSystemRestoreOnXP() Done");
        return true;
    }

    /// <summary>Set User Info to Database</summary>
    /// <param name="strUserName">UserName</param>
    /// <param name="strPassword">Password</param>
    /// <param name="path">path</param>
    /// <param name="dbversion">dbversion</param>
    /// <returns>true on success</returns>
    public Boolean SetLogOnUserInfo2(String strUserName, String strPassword, String path, String dbversion)
    {
        try
        {
            // Builds "<path>\system\<dbversion>.mdb". For example, path "C:\App" and dbversion
            // "v1" give "C:\App\system\v1.mdb".
            String strDBFile = path + @"\system\" + dbversion + ".mdb";

            OleDbConnection dbConn = new OleDbConnection();
            dbConn.Dispose();
            String conn = "Provider=Microsoft.JET.OLEDB.4.0;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;data source=" + strDBFile;
            dbConn.ConnectionString = conn;

            // Do some Error Check. It may cause unexpected Exception in the future
            strUserName = strUserName.Replace("\0", "");
            // Embedded NUL characters are stripped before binding. Null input throws here and is
            // caught, so the method returns false.
            strPassword = strPassword.Replace("\0", "");

            dbConn.Open();

            OleDbCommand dbCommand = new OleDbCommand();
            dbCommand.Connection = dbConn;

            // OleDb binds stored-procedure parameters by position, not by name, so the three Add
            // calls below must follow the procedure's parameter order.
            dbCommand.CommandType = CommandType.StoredProcedure;
            dbCommand.CommandText = "spUpdateWindowsLogonToWL";

            //@StorageUID
            OleDbParameter dbParameter = new OleDbParameter("@StorageUID", OleDbType.Integer);
            dbParameter.Value = 9;
            dbCommand.Parameters.Add(dbParameter);

            //@ID
            dbParameter = new OleDbParameter("@ID", OleDbType.VarChar, 32);
            // Declared as VarChar(32), so longer names may be cut to 32 characters when sent.
            dbParameter.Value = strUserName;
            dbCommand.Parameters.Add(dbParameter);

            //@PWD
            dbParameter = new OleDbParameter("@PWD", OleDbType.VarChar, 32);
            dbParameter.Value = strPassword;
            dbCommand.Parameters.Add(dbParameter);

            // Any failure to open, bind or execute lands in the catch block and yields false
            // rather than an exception.
            dbCommand.ExecuteNonQuery();

            dbConn.Close();
            return true;
        }
        catch (Exception ex)
        {
            Debug.WriteLine(ex);
            return false;
        }
    }

    /// <summary>UserName Get Test</summary>
    /// <returns>user name, prefixed with the domain name when it differs from the machine name</returns>
    public String GetUserName()
    {
        String userName = System.Environment.UserName;
        String machName = System.Environment.MachineName;
        String domainName = System.Environment.UserDomainName;

        if (machName.ToLower() == domainName.ToLower())
            return userName;

        return domainName + @"\" + userName; //domainName\userName
    }

    /// <summary>Administrators Group Sid Check</summary>
    /// <returns>true if the current user is in the Administrators group</returns>
    public Boolean checkAcccountSID()
    {
        // Describe the default identity.
        AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

        // Demand the default identity.
        WindowsPrincipal myPrincipal = (WindowsPrincipal)Thread.CurrentPrincipal;
        // Built from the well-known SID, so the check works whatever the group is called in the
        // local language.
        SecurityIdentifier adminAccountSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

        // Without the principal policy set just above, Thread.CurrentPrincipal is not a
        // WindowsPrincipal and the cast would throw.
        if (myPrincipal.IsInRole(adminAccountSid))
            return true;

        return false;
    }

    /// <summary>Account Validation Check</summary>
    /// <param name="strUserName">UserName</param>
    /// <param name="strPassword">Password</param>
    /// <returns>bSuccess</returns>
    public Boolean checkAccountInfo(String strUserName, String strPassword)
    {
        try
        {
            // Do some Error Check. It may cause unexpected Exception in the future
            strUserName = strUserName.Replace("\0", "");
            strPassword = strPassword.Replace("\0", "");

            // The && short-circuits, so a logon is attempted only for accounts already found in
            // the local Administrators group.
            if (IsMemberOfAdmins(strUserName) && LogonUserEx(strUserName, strPassword))
                return true;

            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>Apache Setting</summary>
    /// <param name="strApachePath">Apache Setting</param>
    /// <param name="strNIWPath">NIWPath Setting</param>
    /// <returns>0</returns>
    public int AddApacheConfig(String strApachePath, String strNIWPath)
    {

        printDebugMsg("IN AddApacheConfig()");
        printDebugMsg(strApachePath.TrimEnd('/') + ", " + strNIWPath);

        string sContent;

        try
        {

            //OS 버전 체크 - Windows 8인지 여부 (상세 버전체크는 http://msdn.microsoft.com/en-us/library/windows/desktop/ms724832(v=vs.85).aspx 참조
            if (System.Environment.OSVersion.Version.Major == 6 && System.Environment.OSVersion.Version.Minor == 2)
            {
                // Windows version 6.2 uses the NET40 template; every other version uses
                // Default.conf. Both branches fill the same two placeholders and write the same
                // output file.
                sContent = System.IO.File.ReadAllText(strNIWPath + "/WebViewer/Default_NET40.conf");
                string sRep;
                sRep = sContent.Replace("STR_NIW_WEB_DIR", strNIWPath + "/WebViewer");
                // The trailing '/' is trimmed only for the substituted value. For example,
                // "C:/Apache/" is written into the text as "C:/Apache".
                sRep = sRep.Replace("STR_APACHE_INSTALL_DIR", strApachePath.TrimEnd('/'));

                System.IO.File.WriteAllText(strApachePath + "/conf/BribeNex_ware_webserver.conf", sRep);
            }
            else
            {
                sContent = System.IO.File.ReadAllText(strNIWPath + "/WebViewer/Default.conf");
                string sRep;
                sRep = sContent.Replace("STR_NIW_WEB_DIR", strNIWPath + "/WebViewer");
                sRep = sRep.Replace("STR_APACHE_INSTALL_DIR", strApachePath.TrimEnd('/'));

                System.IO.File.WriteAllText(strApachePath + "/conf/BribeNex_ware_webserver.conf", sRep);
            }
        }
        catch (Exception e)
        {
            printDebugMsg(e.Message.ToString());
        }
        // The result is 0 whether or not the config was written. Failures appear only in the debug
        // output.
        return 0;
    }


    /// <summary>Apache HTTP Port를 자동으로 설정하게 해주는 코드입니다.</summary>
    public int GetAndSetHTTPPort(String path)
    {
        try
        {
            // GetHTTPPort returns -1 when the file has no readable Listen line. -1 is never in the
            // in-use list, so that value is then written back as the port.
            int DefaultPort = GetHTTPPort(path);
            int Port = DefaultPort;
            if (this.CheckTcp(Port))
            {
                // Runs only when the configured port is busy. It scans 1024 through 1124 and takes
                // the first free port. For example, if 1024 and 1025 are in use, Port ends at
                // 1026. If all 101 ports are busy, it returns -1 without touching the file.
                int CheckPort = 1024;
                int EndPort = CheckPort + 100;
                Port = CheckPort;

                for (; Port <= EndPort; Port++)
                {
                    if (this.CheckTcp(Port) == false)
                    {
                        break;
                    }
                    else
                    {
                        if (Port == EndPort)
                            return -1;
                    }
                }
            }
            string content = System.IO.File.ReadAllText(path);

            // Replaces every "Listen <digits>" that starts a line after CRLF. A Listen line using
            // bare LF line endings, or one on the file's first line, is not matched.
            content = Regex.Replace(content, "\\r\\nListen \\d*", String.Format("\r\nListen {0}", Port));

            System.IO.File.WriteAllText(path, content);
            return Port;
        }
        catch (Exception e)
        {
            printDebugMsg(e.ToString() + "[HTTP]");
        }
        return -1;
    }

    


    //[HTTP] Port 찾는 함수
    private int GetHTTPPort(String path)
    {
        try
        {
            string content = System.IO.File.ReadAllText(path);

            // The first CRLF-preceded "Listen" line wins. Removing "\r\nListen" leaves, for
            // example, " 8080", and Convert.ToInt32 accepts the leading space. An empty match
            // throws and ends in -1.
            Match mat = Regex.Match(content, "\\r\\nListen \\d*");
            string port = mat.Value.Replace("\r\nListen", "");
            int result = Convert.ToInt32(port);
            return result;
        }
        catch (Exception e)
        {
            printDebugMsg(e.ToString() + "[HTTP]");
        }
        return -1;
    }
    //[HTTP] Port 비교 함수
    private bool CheckTcp(int port)
    {
        // Takes a fresh snapshot on every call, so the port search in GetAndSetHTTPPort can
        // enumerate the TCP table up to 101 times.
        return GetTcpPort().Contains(port);
    }
	//[HTTP] Port 갖고오는 정보 함수
    private List<int> GetTcpPort()
    {
        List<int> usePort = new List<int>();

        IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
        // Counts local ports of established connections as well as listeners, so a port counts as
        // busy even when it is only used as the local end of a connection.
        TcpConnectionInformation[] connections = properties.GetActiveTcpConnections();
        IPEndPoint[] listeners = properties.GetActiveTcpListeners();

        foreach (TcpConnectionInformation connection in connections)
        {
            usePort.Add(connection.LocalEndPoint.Port);
        }

        foreach (IPEndPoint listener in listeners)
        {
            usePort.Add(listener.Port);
        }

        return usePort;
    }
	
	
	
	public Boolean CheckWMIService()
	{
		printDebugMsg("CheckWMIService()");
		ServiceController svc = null;
		try
		{
			svc = new ServiceController("winmgmt");
			// ServiceController looks up the service lazily. Reading DisplayName forces the
			// lookup, which throws when the service is not installed and so routes control to the
			// registration step.
			String aa = svc.DisplayName;
		}
		catch
		{
			// cmdExcuter does not wait for the command, so the fixed sleep gives registration time
			// to finish before the controller is created again.
			this.cmdExcuter("winmgmt /regserver");
			Thread.Sleep(3000);
			svc = new ServiceController("winmgmt");
		}
		try
		{
			// A service disabled in the registry would refuse Start, so it is switched to
			// automatic first. A result of -1 (key missing) does not trigger this.
			if (CheckServiceStartType("winmgmt") == SERVICE_START_DISABLED)
			{
				this.SetServiceStartType("winmgmt", SERVICE_START_AUTO);
			}
			if (svc.Status == ServiceControllerStatus.Stopped)
			{
				svc.Start();
				svc.Refresh();
				printDebugMsg("Start");
				printDebugMsg(svc.Status.ToString());
				// Loops until the refreshed status reads Running, re-reading once per second.
				while (svc.Status != ServiceControllerStatus.Running)
				{
					svc.Refresh();
					Thread.Sleep(1000);
				}
				printDebugMsg("Start_End");
				return true;
			}
			else if (svc.Status == ServiceControllerStatus.Paused)
			{
				svc.Continue();
				svc.Refresh();
				printDebugMsg("Continue");
				printDebugMsg(svc.Status.ToString());
				while (svc.Status != ServiceControllerStatus.Running)
				{
					svc.Refresh();
					Thread.Sleep(1000);
				}
				printDebugMsg("Continue_End");
				return true;
			}
			else if (svc.Status == ServiceControllerStatus.Running)
			{
				printDebugMsg("Running");
				return true;
			}
			else
			{
				// Pending states such as StartPending or StopPending land here and give false.
				printDebugMsg("WMI Service False");
				return false;
			}
		}
		catch (Exception ex)
		{
			printDebugMsg(ex.Message);
			return false;
		}
	}
	
	
	
	public Boolean CheckW32timeService()
	{
		printDebugMsg("CheckW32timeService()");
		ServiceController svc = null;
		try
		{
			svc = new ServiceController("w32time");
			String aa = svc.DisplayName;
		}
		catch
		{
			// Same flow as CheckWMIService, applied to the w32time service with "w32tm /register"
			// as the repair command.
			this.cmdExcuter("w32tm /register");
			Thread.Sleep(3000);
			svc = new ServiceController("w32time");
		}
		try
		{
			if (CheckServiceStartType("w32time") == SERVICE_START_DISABLED)
			{
				this.SetServiceStartType("w32time", SERVICE_START_AUTO);
			}
			if (svc.Status == ServiceControllerStatus.Stopped)
			{
				svc.Start();
				svc.Refresh();
				printDebugMsg("Start");
				printDebugMsg(svc.Status.ToString());
				while (svc.Status != ServiceControllerStatus.Running)
				{
					svc.Refresh();
					Thread.Sleep(1000);
				}
				printDebugMsg("Start_End");
				return true;
			}
			else if (svc.Status == ServiceControllerStatus.Paused)
			{
				svc.Continue();
				svc.Refresh();
				printDebugMsg("Continue");
				printDebugMsg(svc.Status.ToString());
				while (svc.Status != ServiceControllerStatus.Running)
				{
					svc.Refresh();
					Thread.Sleep(1000);
				}
				printDebugMsg("Continue_End");
				return true;
			}
			else if (svc.Status == ServiceControllerStatus.Running)
			{
				printDebugMsg("Running");
				return true;
			}
			else
			{
				printDebugMsg("EventLog Service False");
				return false;
			}
		}
		catch (Exception ex)
		{
			printDebugMsg(ex.Message);
			return false;
		}
	}
	
	
	
	private bool cmdExcuter(string strCmd)
	{
		try
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.FileName = "cmd.exe";
			p.StartInfo.UseShellExecute = false;
			p.StartInfo.RedirectStandardInput = true;
			p.StartInfo.RedirectStandardOutput = true;
			p.StartInfo.CreateNoWindow = true;
			p.Start();
			// The command is fed to cmd.exe on standard input. Closing stdin makes cmd exit after
			// running it. Close only releases the process handle without waiting, so true means
			// cmd started, not that the command succeeded.
			p.StandardInput.WriteLine(strCmd);
			p.StandardInput.Close();
			p.Close();			
			return true;
		}
		catch (Exception ex)
		{
			printDebugMsg(ex.Message);
			return false;
		}
	}

    /// <summary>Reads the start type of a service from the registry</summary>
    /// <param name="serviceName">ServiceName</param>
    /// <returns>start type value, or -1 when the service key cannot be opened</returns>
    private int CheckServiceStartType(string serviceName)
	{
		String subkey = @"SYSTEM\CurrentControlSet\Services\" + serviceName;
		// The result is -1 when the service key is absent. If the key exists but has no "Start"
		// value, Convert.ToInt32(null) yields 0.
		RegistryKey sKeyRegistry = Registry.LocalMachine.OpenSubKey(subkey, true);

		if (sKeyRegistry == null)
		{
			printDebugMsg(serviceName + "OpenSubKey() Error");
			return OPEN_SUBKEY_ERROR;
		}
		return Convert.ToInt32(sKeyRegistry.GetValue("Start"));
	}

    public bool SetServiceStartType(string serviceName, int startType)
    {
        try
        {
            // The name is pasted into a cmd line, so names containing cmd operators, quotes,
            // percent signs or line breaks are refused.
            if (serviceName != null && Regex.IsMatch(serviceName, "[&|<>^\"%\\r\\n]"))
            {
                printDebugMsg(@"SetServiceStartType():: Invalid argument(string serviceName)");
                return false;
            }

            String strStartType;

            switch (startType)
            {
                case 1: strStartType = "System"; break;
                case 2: strStartType = "auto"; break;
                case 3: strStartType = "demand"; break;
                case 4: strStartType = "disabled"; break;
                default:
                    printDebugMsg(@"SetServiceStartType():: Invalid argument(int startType)");
                    return false;
            }
            printDebugMsg(@"SetServiceStartType():: Set " + serviceName + " Service Start Type to " + strStartType);
            // sc requires the space after "start=". For example, startType 2 for "w32time" runs
            // "sc config w32time start= auto".
            bool result = this.cmdExcuter("sc config " + serviceName + " start= " + strStartType);
            // Gives the asynchronous sc command time to apply before callers read or use the start
            // type.
            Thread.Sleep(2000);
            return result;
        }
        catch (Exception ex)
        {
            printDebugMsg(@"SetServiceStartType():: " + ex.Message);
            return false;
        }
    }

    #region etc functions
    private Boolean IsMemberOfAdmins(String strUserName)
    {

        IntPtr buffer = IntPtr.Zero;
        IntPtr buffer2 = IntPtr.Zero;
        // These strides are the struct sizes for the current pointer width: two and three IntPtr fields.
        int length = Marshal.SizeOf(typeof(LOCALGROUP_INFO_1));
        // Sized from the struct definitions, so the stride tracks the pointer width of the running
        // process.
        int length2 = Marshal.SizeOf(typeof(LOCALGROUP_MEMBERS_INFO_1));
        uint entriesread = 0;
        uint totalentries = 0;

        // 도메인, Local 계정이 복합 계정 정보 일때 처리
        if (strUserName.IndexOf(@"\") > 0)
        {
            String[] userNameToken = strUserName.Split('\\');
            // Only the account part is compared with group members. For example, "CORP\alice"
            // becomes "alice". A name with a leading backslash (index 0) is left unchanged.
            strUserName = userNameToken[1];
        }

        NetLocalGroupEnum(IntPtr.Zero, 1, ref buffer, 0xffffffff, ref entriesread, ref totalentries, IntPtr.Zero);

        SecurityIdentifier adminAccountSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
        // Translating the SID gives the localized group name, for example
        // "BUILTIN\Administrators", which is then cut down to the bare name as listed by
        // NetLocalGroupEnum.
        NTAccount adming = (NTAccount)adminAccountSid.Translate(typeof(NTAccount));

        String pLGroupName = adming.Value;

        // 도메인, Local 계정이 복합 계정 정보 일때 처리
        if (pLGroupName.IndexOf(@"\") > 0)
        {
            String[] pLGroupNameToken = pLGroupName.Split(new char[] { '\\' }); //might be "BUILTIN\Administrators"
            pLGroupName = pLGroupNameToken[1];
        }

        for (int pLICounter = 0; pLICounter < totalentries; pLICounter++)
        {
            // ToInt64 keeps the full pointer value in both 32-bit and 64-bit processes.
            long itemAddr = buffer.ToInt64() + (long)length * pLICounter;
            LOCALGROUP_INFO_1 pLGInfo = (LOCALGROUP_INFO_1)Marshal.PtrToStructure(new IntPtr(itemAddr), typeof(LOCALGROUP_INFO_1));

            String lGroupName = Marshal.PtrToStringAuto(pLGInfo.lpszGroupName);
            uint entriesread2 = 0;
            uint totalentries2 = 0;

            // Group names and member names are compared with ==, which is ordinal and
            // case-sensitive.
            if (lGroupName == pLGroupName)
            {
                NetLocalGroupGetMembers(IntPtr.Zero, pLGInfo.lpszGroupName, 1, ref buffer2, 0xffffffff, ref entriesread2, ref totalentries2, IntPtr.Zero);
                for (int pNICounter = 0; pNICounter < totalentries2; pNICounter++)
                {
                    long itemAddr2 = buffer2.ToInt64() + (long)length2 * pNICounter;
                    LOCALGROUP_MEMBERS_INFO_1 pNGInfo = (LOCALGROUP_MEMBERS_INFO_1)Marshal.PtrToStructure(new IntPtr(itemAddr2), typeof(LOCALGROUP_MEMBERS_INFO_1));

                    String pNGName = Marshal.PtrToStringAuto(pNGInfo.lgrmi1_name); // Local 로그인한 사용자 계정
                    if (pNGName == strUserName)// 찾는 계정명이 있다면 관리자 그룹에 포함되어 있는 사람이다.
                    {
                        // Both NetApi buffers are released on every exit path: match found, group
                        // searched without a match, or no group matched.
                        NetApiBufferFree(buffer2);
                        NetApiBufferFree(buffer);
                        return true;
                    }
                }
                NetApiBufferFree(buffer2);
                // Stops after the Administrators group. No other group is examined.
                break; // 관리자 그룹에서 한 계정도 매칭 되지 않으면 이하 다른 그룹명은 조사하지 않는다.
            }
        }
        NetApiBufferFree(buffer);
        return false;
    }

    /// <summary>username/password 인증(Local or Domain)
    /// 사용자명(도메인\사용자명) 또는 사용자명(로컬)을 자동으로 분할 한다.</summary>
    /// <param name="strUserName">사용자명</param>
    /// <param name="strPassword">패스워드</param>
    /// <returns>로그온 성공여부</returns>
    /// <example>
    /// res = LogonUserEx(userName, passWord);
    /// </example>

    public static Boolean LogonUserEx(String strUserName, String strPassword)
    { // Return True / False
        // The token is only used to release it. Success is taken from LogonUser's return value.
        IntPtr tokenHandle = new IntPtr(0); // real logon user handle
        Boolean returnValue = true;
        String strDomainName;

        // Local 계정이 복합 계정 정보로 로그인 상황 일때 처리
        if (strUserName.IndexOf(@"\") > 0)
        {
            String[] userNameToken = strUserName.Split('\\');
            strDomainName = userNameToken[0];
            strUserName = userNameToken[1];
        }
        else
        {
            // An empty domain is passed for names without a backslash. "CORP\alice" logs on as
            // user "alice" in domain "CORP".
            strDomainName = string.Empty;
        }

        try
        {
            returnValue = LogonUser(strUserName, strDomainName, strPassword, (int)LogonTypes.LOGON32_LOGON_INTERACTIVE, (int)LogonTypes.LOGON32_PROVIDER_DEFAULT, ref tokenHandle);
        }
        catch (Exception e)
        {
            Debug.WriteLine("[EXCEPTION] Win32API.LogonUserEx[ERRCODE:" + GetLastError() + "] " + e.Message);
        }
        finally
        {
            // Closes the token in finally so the logon handle is released whether or not the call
            // succeeded.
            if (tokenHandle != IntPtr.Zero)
                CloseHandle(tokenHandle);
        }

        return returnValue;
    }

    #endregion



}
