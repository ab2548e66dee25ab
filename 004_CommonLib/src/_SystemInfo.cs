/*
 * Gathers host facts for the rest of the library and performs a few system-wide actions, all
 * through static methods of one class. Network adapters come from the IP Helper GetAdaptersInfo
 * call. Its records are marshalled into the private layout classes and walked as a linked list,
 * and WMI fills in DNS servers; a text file at NiwInfoManager.NICInfoPath can stand in for the
 * live adapter list. Disks come from WMI Win32_LogicalDisk and are then retagged as removable by
 * following USB drives to their partitions and volumes. Performance readings depend on static
 * adapter names set by StartDiagnostics, so it must run before GetSystemInformation. Mail, clock
 * and shutdown helpers wrap CMailSender, CTimeManager and the advapi32/user32 token and exit
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Management;
using System.IO;
using Microsoft.Win32;

using NiwLib.NiwInfo;

using CommonLib.Control;
using CommonLib.Units;
using System.Security.Principal;

namespace CommonLib
{
    /// <summary>
    /// Marked serializable but declares no instance fields, and every public member is static;
    /// within this code, instances are only created to serve as the sender object passed to
    /// NVRUtil.OutputDebugString.
    /// </summary>
    [Serializable]
    public class _SystemInfo
    {
        /// <summary>
        /// Fills a caller-supplied buffer with a chain of IP_ADAPTER_INFO records. On entry
        /// pBufOutLen is the buffer size; if that is too small, the call returns
        /// ERROR_BUFFER_OVERFLOW and writes the required size back through the same reference.
        /// </summary>
        [DllImport("iphlpapi.dll", CharSet = CharSet.Ansi)]
        private static extern int GetAdaptersInfo(IntPtr pAdapterInfo, ref Int32 pBufOutLen);

        /// <summary>
        /// GetCurrentProcess, OpenProcessToken, LookupPrivilegeValue, AdjustTokenPrivileges and
        /// ExitWindowsEx are used only by _ShutDown, in that order. Together they enable the
        /// shutdown privilege and then ask the system to end the session.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true), MethodImplAttribute(MethodImplOptions.ForwardRef)]
        private static extern IntPtr GetCurrentProcess();
        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true), MethodImplAttribute(MethodImplOptions.ForwardRef)]
        private static extern int OpenProcessToken(IntPtr Ph, int DA, ref IntPtr htok);
        [DllImport("advapi32.dll", SetLastError = true), MethodImplAttribute(MethodImplOptions.ForwardRef)]
        private static extern int LookupPrivilegeValue(string host, string name, ref long pluid);
        /// <summary>
        /// Pack = 1 with four ints gives a 16-byte block in the field order that
        /// AdjustTokenPrivileges reads: count, LUID (low and high parts), attributes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private class P_TOKEN_PRIVILEGES
        {
            public int PrivilegeCount;
            public int Luid;
            public int LuidHigh;
            public int Attributes;
        }
        /// <summary>
        /// The privilege block is passed as a class instance, so it reaches the native call by
        /// reference. A zero buffer length with null prev and relen means the previous privilege
        /// state is not returned.
        /// </summary>
        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true), MethodImplAttribute(MethodImplOptions.ForwardRef)]
        private static extern int AdjustTokenPrivileges(IntPtr htok, bool disall, P_TOKEN_PRIVILEGES newst, int len, IntPtr prev, IntPtr relen);
        /// <summary>
        /// flg takes a bitwise combination of the EWX_ values below; rea is the shutdown reason and
        /// is passed as 0.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true), MethodImplAttribute(MethodImplOptions.ForwardRef)]
        private static extern int ExitWindowsEx(int flg, int rea);

        /// <summary>
        /// ERROR_BUFFER_OVERFLOW is the code GetAdaptersInfo returns when the buffer is smaller
        /// than the adapter chain. The three length constants match the native header limits, and
        /// the +4 in the field sizes below adds the extra room the native arrays reserve beyond
        /// those limits.
        /// </summary>
        const int ERROR_SUCCESS = 0;
        const int ERROR_BUFFER_OVERFLOW = 111;
        const int MAX_ADAPTER_DESCRIPTION_LENGTH = 128;
        const int MAX_ADAPTER_NAME_LENGTH = 256;
        const int MAX_ADAPTER_ADDRESS_LENGTH = 8;

        [StructLayout(LayoutKind.Sequential)]
        private class IP_ADDRESS_STRING
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Address;
        }

        /// <summary>
        /// Mirrors one node of the native address list. Next would lead to further addresses, but
        /// nothing here follows it, so only the first address, mask and gateway of each adapter are
        /// read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class IP_ADDR_STRING
        {
            public IntPtr Next;
            public IP_ADDRESS_STRING IpAddress = new IP_ADDRESS_STRING();
            public IP_ADDRESS_STRING IpMask = new IP_ADDRESS_STRING();
            public Int32 Context;
        }

        /// <summary>
        /// Field order and sizes must match the native record exactly, because PtrToStructure reads
        /// it field by field from unmanaged memory. The nested IP_ADDR_STRING fields are formatted
        /// classes, so they are marshalled inline. Next points to the following adapter and is zero
        /// at the end of the chain.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class IP_ADAPTER_INFO
        {
            public IntPtr Next;
            public Int32 ComboIndex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ADAPTER_NAME_LENGTH + 4)]
            public string AdapterName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_ADAPTER_DESCRIPTION_LENGTH + 4)]
            public string AdapterDescription;
            public uint AddressLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_ADAPTER_ADDRESS_LENGTH)]
            public byte[] Address;
            public Int32 Index;
            public uint Type;
            public uint DhcpEnabled;
            public IntPtr CurrentIpAddress;
            public IP_ADDR_STRING IpAddressList = new IP_ADDR_STRING();
            public IP_ADDR_STRING GatewayList = new IP_ADDR_STRING();
            public IP_ADDR_STRING DhcpServer = new IP_ADDR_STRING();
            /// <summary>
            /// A bool field marshals as a four-byte Win32 BOOL by default, which matches the native
            /// field width.
            /// </summary>
            public bool HaveWins;
            public IP_ADDR_STRING PrimaryWinsServer = new IP_ADDR_STRING();
            public IP_ADDR_STRING SecondaryWinsServer = new IP_ADDR_STRING();
            public Int32 LeaseObtained;
            public Int32 LeaseExpires;
        }

        private const int SE_PRIVILEGE_ENABLED = 0x2;
        private const int TOKEN_QUERY = 0x00000008;
        private const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        /// <summary>
        /// The EWX_ values are separate bits, so the wrappers below combine them by adding.
        /// EWX_FORCE makes the session end without waiting for applications to agree.
        /// </summary>
        const int EWX_LOGOFF = 0x00000000;
        const int EWX_SHUTDOWN = 0x00000001;
        const int EWX_REBOOT = 0x00000002;
        const int EWX_FORCE = 0x00000004;
        const uint EWX_POWEROFF = 0x00000008;
        const uint EWX_FORCEIFHUNG = 0x00000010;


        public _SystemInfo()
        {

        }

        /// <summary>
        /// Rebuilds both lists in Info from two HKLM subtrees under DEF_NETWORK.XNS_REG_SHORT_PATH,
        /// first Device ID and then Vendor. It returns -1 when either root key is missing; if only
        /// Vendor is missing, the device IDs already read stay in the list. Otherwise it returns 0,
        /// including after a logged exception that left the lists partly filled.
        /// </summary>
        public static int GetRegistryInfo(ref RegInfo Info) 
        {
            string szBuf;
            string szPath;
            string[] arySign;
            string[] aryVendor;
            string[] aryDevice;
            string[] device_id_sub_keys = null;
            string szSubKeyName = null;
            
            RegistryKey regDeviceID = null;
            RegistryKey regVendor = null;
            RegistryKey regPath;
            DeviceID sDeviceID = null;
            Vendor sVendor = null;
            arySign = null;
            aryVendor = null;
            aryDevice = null;
            regPath = null;
            szBuf = null;
            regVendor = null;
            Exception ex = null;
            
            string h = string.Empty;
            try
            {
                // Clearing first keeps entries from an earlier call from mixing with the new ones.
                Info.m_lstDeviceID.Clear();
                Info.m_lstVendor.Clear();
                szPath = h;
				szSubKeyName = h;
				szBuf = h;
                if (szPath == null)
                {
                    return -1;
                }
                szSubKeyName = DEF_NETWORK.XNS_REG_SHORT_PATH + "\\Device ID";
                // OpenSubKey returns null when the key does not exist, and that is the case turned
                // into -1; keys opened this way are read-only.
                regDeviceID = Registry.LocalMachine.OpenSubKey(szSubKeyName);

                if (regDeviceID == null)
                {
                    return -1;
                }
                // Each subkey name must be a decimal integer; for example, a subkey named 3 gives
                // m_nDeviceID 3. A non-numeric name, or a subkey without an SPPath value, throws
                // and ends the whole read through the catch below.
                device_id_sub_keys = regDeviceID.GetSubKeyNames();
                int nIdx = 0;
                while (nIdx < device_id_sub_keys.Length)
                {
                    string szDeviceIDKey = device_id_sub_keys[nIdx];
                    RegistryKey szDeviceIDKey1 = regDeviceID.OpenSubKey(szDeviceIDKey);
                    sDeviceID = new DeviceID();
                    sDeviceID.m_nDeviceID = Int32.Parse(szDeviceIDKey);
                    sDeviceID.m_strSPPath = szDeviceIDKey1.GetValue("SPPath").ToString();
                    Info.m_lstDeviceID.Add(sDeviceID);
                    nIdx = nIdx + 1;
                }

                szSubKeyName = DEF_NETWORK.XNS_REG_SHORT_PATH + "\\Vendor";
                regVendor = Registry.LocalMachine.OpenSubKey(szSubKeyName);
                if (regVendor == null)
                {
                    return -1;
                }
                // Vendor entries sit two levels deep, vendor name and then device name, and each
                // device subkey becomes one Vendor record carrying both names.
                arySign = regVendor.GetSubKeyNames();
                int i = 0;
                while (i < arySign.Length)
                {
                    string szVendorName = arySign[i];
                    RegistryKey regVendorName = regVendor.OpenSubKey(szVendorName);
                    aryDevice = regVendorName.GetSubKeyNames();
                    int j = 0;
                    while (j < aryDevice.Length)
                    {
                        string szDeviceName = aryDevice[j];
                        sVendor = new Vendor();
                        sVendor.m_strVendorName = szVendorName;
                        sVendor.m_strDeviceName = szDeviceName;
                        regPath = regVendorName.OpenSubKey(szDeviceName);
                        // If the device subkey cannot be opened, the record is still added with
                        // only its two names set.
                        if (regPath != null)
                        {
                            // The text No Value is the default returned for a missing value, so a
                            // stored value equal to that text is also treated as absent. A device
                            // with no Device ID value is skipped instead of added.
                            szBuf = regPath.GetValue("Device ID", "No Value").ToString();
                            if (szBuf == "No Value")
                            {
                                j = j + 1;
                                continue;
                            }
                            sVendor.m_nDeviceID = Int32.Parse(szBuf);
                            // The remaining values are optional: a missing numeric value becomes 0
                            // and a missing text value becomes an empty string. A numeric value
                            // that is present but does not parse throws into the catch.
                            szBuf = regPath.GetValue("ExistMAC", "No Value").ToString();
                            if (szBuf != "No Value")
                            {
                                sVendor.m_nExistMAC = Int32.Parse(szBuf);
                            }
                            else
                            {
                                sVendor.m_nExistMAC = 0;
                            }
                            szBuf = regPath.GetValue("Update", "No Value").ToString();
                            if (szBuf != "No Value")
                            {
                                sVendor.m_nUpdate = Int32.Parse(szBuf);
                            }
                            else
                            {
                                sVendor.m_nUpdate = 0;
                            }
                            szBuf = regPath.GetValue("Address Type", "No Value").ToString();
                            if (szBuf != "No Value")
                            {
                                sVendor.m_strAddressType = szBuf;
                            }
                            else
                            {
                                sVendor.m_strAddressType = "";
                            }
                            szBuf = regPath.GetValue("IP", "No Value").ToString();
                            if (szBuf != "No Value")
                            {
                                sVendor.m_strIP = szBuf;
                            }
                            else
                            {
                                sVendor.m_strIP = "";
                            }
                            szBuf = regPath.GetValue("URL", "No Value").ToString();
                            if (szBuf != "No Value")
                            {
                                sVendor.m_strURL = szBuf;
                            }
                            else
                            {
                                sVendor.m_strURL = "";
                            }
                            // The two DDNS values follow the same optional-text rule as IP and
                            // URL.
                            szBuf = regPath.GetValue("Quavilor DDNS", "No Value").ToString();
                            if (szBuf != "No Value")
                            {
                                sVendor.m_strQuavilorDDNS = szBuf;
                            }
                            else
                            {
                                sVendor.m_strQuavilorDDNS = "";
                            }
                            szBuf = regPath.GetValue("iPOLiS DDNS", "No Value").ToString();
                            if (szBuf != "No Value")
                            {
                                sVendor.m_striPOLiSDDNS = szBuf;
                            }
                            else
                            {
                                sVendor.m_striPOLiSDDNS = "";
                            }
                        }
                        Info.m_lstVendor.Add(sVendor);
                        j = j + 1;
                    }
                    i = i + 1;
                }
            }
            catch (Exception ex0)
            {
                // The exception is logged and not rethrown, and execution falls through to return
                // 0, so the return value alone does not show whether the lists are complete.
                ex = ex0;
                object[] aobjArgs = new object[0];
                NVRUtil.OutputDebugString(1, new _SystemInfo(), ex.Message + string.Format(" [ERROR] Failed to read Regisry for BribeNex ware!", aobjArgs));
            }
            return 0;
        }

        //
        // 0.0.0.0 IP invalied.
        // 
        //
        public static string GetNicInfoList()
        {
            string firstIpAddress = null;

            // The first call offers room for exactly one adapter record. With more adapters, the
            // API reports ERROR_BUFFER_OVERFLOW and the required size, so the buffer is freed,
            // reallocated at that size and the call repeated once.
            int pAdapterInfoSize = Marshal.SizeOf(typeof(IP_ADAPTER_INFO) );

            IntPtr pAdapterInfo = Marshal.AllocHGlobal(pAdapterInfoSize);

            // orgPtr keeps the start of the allocation because pAdapterInfo is moved along the
            // Next chain and ends at zero, while freeing needs the original pointer.
            IntPtr orgPtr = pAdapterInfo;

            int result = GetAdaptersInfo(pAdapterInfo, ref pAdapterInfoSize);

            if (result == ERROR_BUFFER_OVERFLOW)
            {
                Marshal.FreeHGlobal(pAdapterInfo);

                pAdapterInfo = Marshal.AllocHGlobal(pAdapterInfoSize);

                orgPtr = pAdapterInfo;

                result = GetAdaptersInfo(pAdapterInfo, ref pAdapterInfoSize);
            }

            if (result == ERROR_SUCCESS)
            {
                // A do-while fits here because a successful call writes at least one record; the
                // loop stops when a record's Next is zero.
                do
                {
                    IP_ADAPTER_INFO pAdapter = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pAdapterInfo, typeof(IP_ADAPTER_INFO));

                    pAdapterInfo = pAdapter.Next;

                    uint type = pAdapter.Type;

                    //wlan : '71'
                    //lan  : '6'

                    if( type == 6 || type == 71 )
                    {
                        NicInfo Info = new NicInfo();
                        String inValidated = "0.0.0.0";
                        Info.m_strFirstDNS = inValidated;
                        Info.m_strSecondDNS = inValidated;

                        Info.m_nUseDHCP = (int)pAdapter.DhcpEnabled;

                        // Example: bytes 0x00, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F format as
                        // 00:1B:2C:3D:4E:5F. That is the uppercase colon form WMI uses for
                        // MACAddress, which lets the query below match on it.
                        String szMAC = String.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:{5:X02}", pAdapter.Address[0], pAdapter.Address[1], pAdapter.Address[2], pAdapter.Address[3], pAdapter.Address[4], pAdapter.Address[5]);
                        Info.m_strMACAddress = szMAC;

                        String nicStr = String.Format("{0}", pAdapter.AdapterDescription);
                        Info.m_strNIC = nicStr;

                        String IpStr = String.Format("{0}", pAdapter.IpAddressList.IpAddress.Address);
                        Info.m_strIPAddress = IpStr;
                        Info.m_strSubnetMask = String.Format("{0}", pAdapter.IpAddressList.IpMask.Address);
                        Info.m_strGateway = String.Format("{0}", pAdapter.GatewayList.IpAddress.Address);

                        firstIpAddress = IpStr;

                        /*
                        * Exclude vituavlan adapter. VMWare.
                        */
                        if (nicStr.IndexOf("VMware Virtual Ethernet Adapter") >= 0)
                        {
                        }
                        else
                        {
                            try
                            {
                                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(string.Format("SELECT DNSServerSearchOrder FROM Win32_NetworkAdapterConfiguration WHERE MACAddress = '{0}'", szMAC));
                                ManagementObjectCollection moCollection = moSearcher.Get();
                                using (ManagementObjectCollection.ManagementObjectEnumerator moEnumerator = moCollection.GetEnumerator())
                                {
                                    if (moEnumerator.MoveNext())
                                    {
                                        string[] dns = (string[])((ManagementObject)moEnumerator.Current)["DNSServerSearchOrder"];
                                        if (null != dns)
                                        {
                                            int dnscount = dns.Length;
                                            if (dnscount > 0)
                                            {
                                                Info.m_strFirstDNS = dns[0];
                                                if (dnscount > 1)
                                                {
                                                    Info.m_strSecondDNS = dns[1];
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A WMI failure is logged and affects only this adapter's DNS
                                // fields; the walk continues with the next record.
                                object[] objArgs = new object[0];
                                NVRUtil.OutputDebugString(1, new _SystemInfo(), string.Format("[ERROR] Failed to query DNS", objArgs) + ex.Message);
                            }
                        }
                    }
                }
                while (pAdapterInfo != IntPtr.Zero);
            }

            // Reached on both the success and failure paths, so the buffer is released either way,
            // and only after the last record has been read from it.
            Marshal.FreeHGlobal(orgPtr);

            return firstIpAddress;
        }

        /// <summary>
        /// Prefers the saved adapter list at NiwInfoManager.NICInfoPath and queries the OS only
        /// when that file is absent; it returns 0 on both paths.
        /// </summary>
        public static int GetNicInfoList( ref List<NicInfo> lstNicInfo )
        {
            if (File.Exists(NiwInfoManager.NICInfoPath) == true)
            {
                lstNicInfo.Clear();

                string[] Lines;

                Lines = File.ReadAllLines(NiwInfoManager.NICInfoPath);

                for (int i = 0; i < Lines.Length; i++)
                {
                    string[] strTokens = Lines[i].Split('|');
                    NicInfo miniinfo = new NicInfo();
                    miniinfo.m_nUseDHCP = int.Parse(strTokens[0]);
                    miniinfo.m_strMACAddress = strTokens[1];
                    miniinfo.m_strNIC = strTokens[2];
                    miniinfo.m_strIPAddress = strTokens[3];
                    miniinfo.m_strSubnetMask = strTokens[4];
                    miniinfo.m_strGateway = strTokens[5];

                    lstNicInfo.Add(miniinfo);
                }

                return 0;
            }

            GetNicInfoListFromOS(ref lstNicInfo);

            return 0;
        }

        //
        // 0.0.0.0 IP invalied.
        // 
        //
        public static int GetNicInfoListFromOS(ref List<NicInfo> lstNicInfo)
        {
            // Uses the same buffer sizing and chain walk as GetNicInfoList. Each Ethernet or
            // wireless adapter whose description lacks the virtual-adapter text is appended to the
            // caller's list. No DNS lookup is made, so both DNS fields stay 0.0.0.0.
            int pAdapterInfoSize = Marshal.SizeOf(typeof(IP_ADAPTER_INFO));
            IntPtr pAdapterInfo = Marshal.AllocHGlobal(pAdapterInfoSize);
            IntPtr orgPtr = pAdapterInfo;

            int result = GetAdaptersInfo(pAdapterInfo, ref pAdapterInfoSize);
            if (result == ERROR_BUFFER_OVERFLOW)
            {
                Marshal.FreeHGlobal(pAdapterInfo);
                pAdapterInfo = Marshal.AllocHGlobal(pAdapterInfoSize);
                orgPtr = pAdapterInfo;
                result = GetAdaptersInfo(pAdapterInfo, ref pAdapterInfoSize);
            }

            // Cleared after the API call and before the walk, so a failed call leaves the list
            // empty instead of holding earlier entries.
            lstNicInfo.Clear();

            if (result == ERROR_SUCCESS)
            {
                NicInfo Info;
                do
                {
                    IP_ADAPTER_INFO pAdapter = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pAdapterInfo, typeof(IP_ADAPTER_INFO));

                    pAdapterInfo = pAdapter.Next;
                    uint type = pAdapter.Type;

                    //wlan : '71'
                    //lan  : '6'
                    if (type == 6 || type == 71)
                    {
                        Info = new NicInfo();
                        // These defaults are replaced a few lines below by the adapter's own
                        // strings; only the DNS defaults remain.
                        Info.m_strIPAddress = "0.0.0.0";
                        Info.m_strSubnetMask = "0.0.0.0";
                        Info.m_strGateway = "0.0.0.0";
                        Info.m_strFirstDNS = "0.0.0.0";
                        Info.m_strSecondDNS = "0.0.0.0"; 
                        Info.m_nUseDHCP = (int)pAdapter.DhcpEnabled;

                        Info.m_strMACAddress = String.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:{5:X02}", pAdapter.Address[0], pAdapter.Address[1], pAdapter.Address[2], pAdapter.Address[3], pAdapter.Address[4], pAdapter.Address[5]);
                        Info.m_strNIC = String.Format("{0}", pAdapter.AdapterDescription);
                        Info.m_strIPAddress = String.Format("{0}", pAdapter.IpAddressList.IpAddress.Address);
                        Info.m_strSubnetMask = String.Format("{0}", pAdapter.IpAddressList.IpMask.Address);
                        Info.m_strGateway = String.Format("{0}", pAdapter.GatewayList.IpAddress.Address);

                        /*
                        * Exclude vituavlan adapter. VMWare.
                        */
                        if (Info.m_strNIC.IndexOf("VMware Virtual Ethernet Adapter") >= 0)
                        {
                        }
                        else
                        {
                            // Adapters are appended in the order the API links them;
                            // SortValidIPAddr may later rotate that order.
                            lstNicInfo.Add(Info);
                        }
                    }
                }
                while (pAdapterInfo != IntPtr.Zero);
            }

            Marshal.FreeHGlobal(orgPtr);

            return 0;
        }

        public static int SortValidIPAddr( ref List<NicInfo> lstNicInfo )
        {
            int nListCount = lstNicInfo.Count;
            int i = 0;

            if (0 < nListCount)
            {
                while (lstNicInfo[0].m_strIPAddress == "0.0.0.0")
                {
                    int j;
                    NicInfo nicFirst = lstNicInfo[0];

                    j = 0;

                    if (0 < nListCount - 1)
                    {
                        do
                        {
                            // Shifts each entry one place toward the front; the saved first entry
                            // then goes to the end.
                            lstNicInfo[j] = lstNicInfo[j + 1];

                            j = j + 1;
                        }
                        while (j < nListCount - 1);
                    }

                    lstNicInfo[nListCount - 1] = nicFirst;

                    i = i + 1;

                    if (i >= nListCount)
                    {
                        break;
                    }
                }
            }
            
            return 0;
        }

        /// <summary>
        /// Finds which of the first two NicInfo entries has the given MAC, ignoring case, and
        /// applies that entry's IP, mask, gateway and both DNS servers through CIPChanger.
        /// Info.m_lstNicInfo must hold at least two entries, because index 1 is read
        /// unconditionally. A MAC matching neither entry returns without changes, and every path
        /// returns 0.
        /// </summary>
        public static int SetNetworkInfo(String szMAC, ref NetworkInfo Info)
        {
            int ret = 0, idx;

            
            int netID = 0;
            

            if (szMAC.ToUpper() == Info.m_lstNicInfo[0].m_strMACAddress.ToUpper())
            {
                netID = 1;
            }
            
            // Entry 1 is checked last, so if both entries carry the same MAC, the second one's
            // settings are applied.
            if (szMAC.ToUpper() == Info.m_lstNicInfo[1].m_strMACAddress.ToUpper())
            {
                netID = 2;
            }
            else if (netID == 0) return 0;

            CIPChanger ch = new CIPChanger();
            // netID 1 or 2 maps to list index 0 or 1.
            idx = netID - 1;
            ch.SetNetworkInfo(szMAC, Info.m_lstNicInfo[idx].m_strIPAddress, Info.m_lstNicInfo[idx].m_strSubnetMask, Info.m_lstNicInfo[idx].m_strGateway, Info.m_lstNicInfo[idx].m_strFirstDNS, Info.m_lstNicInfo[idx].m_strSecondDNS); 
            return ret;
        }

        /// <summary>
        /// Lists removable and fixed volumes from WMI and marks the volume holding the system
        /// directory as the system disk, then lets CheckRemovableDisk retag volumes on USB drives.
        /// The list is cleared before filling, and a volume whose properties fail to convert is
        /// logged and left out.
        /// </summary>
        public static int GetLocalDiskInfo(ref List<DiskInfo> lstInfo)
        {
            string sql =    "SELECT Name, VolumeName, Description, FreeSpace, Size, DriveType, DeviceID " +
                            "  FROM Win32_LogicalDisk" +
                            " WHERE DriveType = 2 OR DriveType = 3";
            ManagementObjectSearcher query = new ManagementObjectSearcher(sql);
            ManagementObjectCollection collection = query.Get();
            lstInfo.Clear();

            // The drive letter and colon of the system directory; for example, C:\Windows\system32
            // gives C:, the same form Win32_LogicalDisk reports in Name.
            string tmpStr = System.Environment.SystemDirectory.Substring(0, 2);

            foreach (ManagementObject disk in collection)
            {
                DiskInfo Info = new DiskInfo();

                UInt32 type = (UInt32)disk["DriveType"];
                
                try
                {
                    Info.m_strName = (String)disk["Name"];
                    Info.m_nDriveType = (DRIVE_TYPE)type;
                    Info.m_strVolumeName = (String)disk["VolumeName"];

                    String id = (String)disk["DeviceID"];

                    switch (type)
                    {
                        //Removable disk.
                        case 2 :
                            // FreeSpace and Size are null when WMI cannot report them, such as for
                            // a removable drive with no media. The entry is then marked
                            // unformatted, and both sizes keep their DiskInfo defaults.
                            if (disk["FreeSpace"] != null && disk["Size"] != null)
                            {
                                Info.m_nFreeSpace = (UInt64)disk["FreeSpace"];
                                Info.m_nTotalSpace = (UInt64)disk["Size"];
                            }
                            else
                            {
                                Info.m_nFormatStatus = FORMAT_STATUS.UNFORMATTED;
                            }

                            // Used space is total minus free; for example, 500,000,000,000 -
                            // 120,000,000,000 = 380,000,000,000 bytes.
                            Info.m_nUsedSpace = Info.m_nTotalSpace - Info.m_nFreeSpace;                            

                            lstInfo.Add(Info);
                            break;
                        //Local disk (fixed).
                        case 3:
                            if (disk["FreeSpace"] != null && disk["Size"] != null)
                            {
                                Info.m_nFreeSpace = (UInt64)disk["FreeSpace"];
                                Info.m_nTotalSpace = (UInt64)disk["Size"];
                            }
                            else
                            {
                                Info.m_nFormatStatus = FORMAT_STATUS.UNFORMATTED;
                            }
                            Info.m_nUsedSpace = Info.m_nTotalSpace - Info.m_nFreeSpace;
                            // Only fixed disks are compared with the system drive, so a removable
                            // volume is never marked SYSTEM here.
                            if (Info.m_strName == tmpStr)
                            {
                                Info.m_nDiskStatus = DISK_STATUS.SYSTEM; //System disk.
                            }
                            lstInfo.Add(Info);
                            break;
                        //Network disk.
                        case 4:
                            if (disk["FreeSpace"] != null && disk["Size"] != null)
                            {
                                Info.m_nFreeSpace = (UInt64)disk["FreeSpace"];
                                Info.m_nTotalSpace = (UInt64)disk["Size"];
                            }
                            else
                            {
                                Info.m_nFormatStatus = FORMAT_STATUS.DISK_FORAMT_NONE;
                            }
                            Info.m_nUsedSpace = Info.m_nTotalSpace - Info.m_nFreeSpace;

                            lstInfo.Add(Info);
                            break;
                        //Compact disk.
                        case 5:
                            lstInfo.Add(Info);

                            break;
                        
                        default :

                            break;
                    }

                }
                catch (Exception ex)
                {
                    // Logs and skips this volume; the loop moves on to the next one.
                    NVRUtil.OutputDebugString(1, new _SystemInfo(), "GetLocalDiskInfo Error : " + ex.Message);
                }
            }
           
            // Runs after the list is complete, because it only changes entries already in it.
            CheckRemovableDisk(ref lstInfo);
            
            return 0;
        }

        /// <summary>
        /// Lists mapped network volumes by name, volume name and device ID only; sizes are not
        /// read. The list is cleared first, and a volume that fails to convert is logged and
        /// skipped.
        /// </summary>
        public static int GetNetworkDiskInfo(ref List<DiskInfo> lstInfo)
        {
            string sql =    "SELECT Name, VolumeName, Description, FreeSpace, Size, DriveType, DeviceID " +
                            " FROM Win32_LogicalDisk" +
                            " WHERE DriveType = 4";
            ManagementObjectSearcher query = new ManagementObjectSearcher(sql);
            ManagementObjectCollection collection = query.Get();
            lstInfo.Clear();

            foreach (ManagementObject disk in collection)
            {
                DiskInfo Info = new DiskInfo();

                UInt32 type = (UInt32)disk["DriveType"];

                try
                {
                    Info.m_strName = (String)disk["Name"];
                    Info.m_nDriveType = (DRIVE_TYPE)type;
                    Info.m_strVolumeName = (String)disk["VolumeName"];
                    Info.m_strDeviceID = (String)disk["DeviceID"];

                    lstInfo.Add(Info);
                }
                catch (Exception ex)
                {
                    NVRUtil.OutputDebugString(1, new _SystemInfo(), "GetNetworkDiskInfo Error : " + ex.Message);
                }
            }

            return 0;
        }

        /// <summary>
        /// Follows each USB disk drive to its partitions through Win32_DiskDriveToDiskPartition,
        /// then each partition to its volumes through Win32_LogicalDiskToPartition. List entries
        /// whose Name matches, such as E:, are set to REMOVABLE_DISK. Unmatched entries are left
        /// alone and no entries are added; any WMI error stops the rest of the walk and is logged.
        /// </summary>
        public static void CheckRemovableDisk(ref List<DiskInfo> lstInfo)
        {
            try
            {
                foreach (ManagementObject drive in new ManagementObjectSearcher("select * from Win32_DiskDrive where InterfaceType='USB'").Get())
                {
                    foreach (ManagementObject partition in new ManagementObjectSearcher("ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + drive["DeviceID"] + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition").Get())
                    {
                        NVRUtil.OutputDebugString("Partition=" + partition["Name"]);

                        foreach (ManagementObject disk in new ManagementObjectSearcher("ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + partition["DeviceID"] + "'} WHERE AssocClass = Win32_LogicalDiskToPartition").Get())
                        {
                            NVRUtil.OutputDebugString("Disk=" + disk["Name"]);

                            String name = (String)disk["Name"];

                            // Every matching entry is retagged, so duplicate names in the list all
                            // change.
                            for (int i = 0; i < lstInfo.Count; i++)
                            {
                                DiskInfo Info = lstInfo[i];

                                if (Info.m_strName == name)
                                {
                                    Info.m_nDriveType = DRIVE_TYPE.REMOVABLE_DISK;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, new _SystemInfo(), "CheckRemovableDisk Error : " + ex.Message);
            }
        }


        public static int GetSystemConfig( ref SystemCfg Info )
        {
            GetNicInfoList( ref Info.m_lstNicInfo );
            SortValidIPAddr( ref Info.m_lstNicInfo );

            return 0;
        }

        /// <summary>
        /// Static state shared across calls. The two adapter names decide which network readings
        /// GetSystemInformation takes, so StartDiagnostics must run before it; until then the names
        /// are null.
        /// </summary>
        static CDiagnostics m_sysDiagnostic;
        static CDiagnostics m_netDiagnostic1;
        static CDiagnostics m_netDiagnostic2;
        static string m_szNetName1;
        static string m_szNetName2;

        /// <summary>
        /// Stores the adapter names, then creates the system counters and one set of network
        /// counters for each name through CDiagnostics. A blank name makes GetSystemInformation
        /// report zeros for that adapter.
        /// </summary>
        public static void StartDiagnostics( string szNetName1, string szNetName2 )
        {
            {
                m_szNetName1 = szNetName1;
                m_szNetName2 = szNetName2;

                m_sysDiagnostic = new CDiagnostics();
                m_netDiagnostic1 = new CDiagnostics();
                m_netDiagnostic2 = new CDiagnostics();

	            CDiagnostics.CreateSystemCounter();
                CDiagnostics.CreateNetworkCounter(szNetName1);
                CDiagnostics.CreateNetworkCounter(szNetName2);
            }
        }

        /// <summary>
        /// Makes three CloseCounter calls, matching the three counter creations in
        /// StartDiagnostics.
        /// </summary>
        public static void StopDiagnostics()
        {
	        CDiagnostics.CloseCounter();
            CDiagnostics.CloseCounter();
            CDiagnostics.CloseCounter();
        }

        /// <summary>
        /// Fills one snapshot of CPU, memory, network, fan and temperature readings from
        /// CDiagnostics; power status and UPS battery rate are always 0. It returns 0, and it
        /// throws if StartDiagnostics has not yet set the adapter names.
        /// </summary>
        public static int GetSystemInformation(ref SystemInformation Info)
        {
            UInt64 networkBytesReceived;
            UInt64 networkBytesSent;
            UInt64 networkBytesTotal = 0;
            float networkBandWidth01 = 0.0f;
            float networkBandWidth02 = 0.0f;
            UInt64 physicalMemoryRate = 0;

            ulong network02ReceivedBytesTotal;
            ulong network02SentBytesTotal;
            networkBytesSent = 0;
            network02SentBytesTotal = 0;
            networkBytesReceived = 0;
            networkBandWidth02 = 0.0f;
            network02ReceivedBytesTotal = 0;
            
            Info.m_nCPUPerformance = CDiagnostics.GetCPURate();
            Info.m_nMemoryPerformance = CDiagnostics.GetMemoryUseRate(ref physicalMemoryRate);
            // Shifting right by 20 divides by 1,048,576; for example, 8,589,934,592 becomes 8,192.
            // Convert.ToInt32 throws if the shifted value is beyond int range.
            Info.m_nMemoryUseAmount = Convert.ToInt32(physicalMemoryRate >> 20);


            // A blank or whitespace-only name turns off that adapter's readings, and both of its
            // fields are set to zero.
            if (m_szNetName1.Trim() != string.Empty)
            {
                CDiagnostics.GetNetworkBandWidth(ref networkBandWidth01);
                CDiagnostics.GetNetworkBytes(ref networkBytesTotal, ref networkBytesSent, ref networkBytesReceived);

                Info.m_nNetwork01Performance = networkBandWidth01;
                // The byte count in the first argument is reported the same way: shifted right by
                // 20 and converted, with ToUInt32 throwing on values that do not fit.
                Info.m_nNetwork01UseAmount = (int)Convert.ToUInt32(networkBytesTotal >> 20);
            }
            else
            {
                Info.m_nNetwork01Performance = 0.0f;
                Info.m_nNetwork01UseAmount = 0;
            }

            // The second adapter name follows the same pattern, with its own variables for
            // bandwidth and the shifted byte count.
            if (m_szNetName2.Trim() != string.Empty)
            {
                CDiagnostics.GetNetworkBandWidth(ref networkBandWidth02);
                CDiagnostics.GetNetworkBytes(ref network02ReceivedBytesTotal, ref network02SentBytesTotal, ref networkBytesReceived);

                Info.m_nNetwork02Performance = networkBandWidth02;
                Info.m_nNetwork02UseAmount = (int)Convert.ToUInt32(network02ReceivedBytesTotal >> 20);
            }
            else
            {
                Info.m_nNetwork02Performance = 0.0f;
                Info.m_nNetwork02UseAmount = 0;
            }

            Info.m_nPowerStatus = 0;

            int status=0;
            // The fan reading comes back through the ref argument, which starts at 0.
            CDiagnostics.GetFanStatus(ref status);           
            Info.m_nFanStatus = status;
            Info.m_nTemperature = CDiagnostics.GetTemperature();
            Info.m_nUPSBatteryRate = 0;

            return 0;
        }

        /// <summary>
        /// Builds a plain-text message from the event flags in eMail and sends it through
        /// CMailSender, attaching the event image when one is present. It returns NiwError.SUCCESS
        /// when the sender returns 0 and NiwError.EMAIL_SEND_FAIL otherwise. The method changes
        /// eMail: m_tEventTime is replaced by its local-time form, or by the current local time in
        /// test mode.
        /// </summary>
        public static int SendMail(ref Email eMail, bool bTest)
        {
            string szStr1, szTemp;
            string szBody, szFilePath;

            CMailSender mailSender = new CMailSender(eMail.m_strSenderServer);

            // Credentials are set only when m_nUseAuthentication is 1; any other value sends
            // without them.
            if (eMail.m_nUseAuthentication == 1)
                mailSender.SetCredentials(eMail.m_strSenderID, eMail.m_strSenderPwd);

            List<string> lstToAddress = new List<string>();
            List<string> lstCCAddress = new List<string>();

            for (int i = 0; i < eMail.m_lstReceiver.Count; i++)
            {
                lstToAddress.Add(eMail.m_lstReceiver[i].m_strAddress);
            }
            for (int i = 0; i < eMail.m_lstCC.Count; i++)
            {
                lstCCAddress.Add(eMail.m_lstCC[i].m_strAddress);
            }

            // szStr1 collects one indented line per set flag, while szTemp keeps one tag for the
            // attachment name. The tag is INTELLIGENT_VIDEO unless MOTION, AUDIO, ALARM,
            // VIDEOLOSS, FACE_DETECTION or DEVICE_DISCONNECT is set, in which case the last of
            // those checked wins. Example: MOTION and ALARM give two body lines and the tag ALARM.
            // The six intelligent-video flags add lines but never change the tag.
            szStr1 = "";
            szTemp = "INTELLIGENT_VIDEO";
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.MOTION) == Control.CAMERA_EVENT_TYPE.MOTION)
            {
                szStr1 += "     MOTION\r\n";
                szTemp = "MOTION";
            }
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.AUDIO) == Control.CAMERA_EVENT_TYPE.AUDIO)
            {
                szStr1 += "     AUDIO_DETECTION\r\n";
                szTemp = "AUDIO_DETECTION";
            }
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.ALARM) == Control.CAMERA_EVENT_TYPE.ALARM)
            {
                szStr1 += "     ALARM\r\n";
                szTemp = "ALARM";
            }
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.VIDEOLOSS) == Control.CAMERA_EVENT_TYPE.VIDEOLOSS)
            {
                szStr1 += "     VIDEOLOSS\r\n";
                szTemp = "VIDEOLOSS";
            }
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.IV_APPEARING) == Control.CAMERA_EVENT_TYPE.IV_APPEARING)
            {
                szStr1 += "     INTELLIGENT_VIDEO_APPEARING\r\n";
            }
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.IV_DISAPPEARING) == Control.CAMERA_EVENT_TYPE.IV_DISAPPEARING)
            {
                szStr1 += "     INTELLIGENT_VIDEO_DISAPPEARING\r\n";
            }
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.IV_ENTERING) == Control.CAMERA_EVENT_TYPE.IV_ENTERING)
            {
                szStr1 += "     INTELLIGENT_VIDEO_ENTERING\r\n";
            }
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.IV_EXITING) == Control.CAMERA_EVENT_TYPE.IV_EXITING)
            {
                szStr1 += "     INTELLIGENT_VIDEO_EXITING\r\n";
            }
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.IV_PASSING) == Control.CAMERA_EVENT_TYPE.IV_PASSING)
            {
                szStr1 += "     INTELLIGENT_VIDEO_PASSING\r\n";
            }
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.IV_SCENE_CHANGE) == Control.CAMERA_EVENT_TYPE.IV_SCENE_CHANGE)
            {
                szStr1 += "     INTELLIGENT_VIDEO_CHANGE\r\n";
            }
			if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.FACE_DETECTION) == Control.CAMERA_EVENT_TYPE.FACE_DETECTION)
			{
				szStr1 += "     FACE_DETECTION\r\n";
				szTemp = "FACE_DETECTION";
			}
            if ((eMail.m_CameraEventType & Control.CAMERA_EVENT_TYPE.DEVICE_DISCONNECT) == Control.CAMERA_EVENT_TYPE.DEVICE_DISCONNECT)
            {
                szStr1 += "     DEVICE_DISCONNECT\r\n";
                szTemp = "DEVICE_DISCONNECT";
            }
            // With no flag set, the body shows NONE and the tag stays INTELLIGENT_VIDEO.
            if (szStr1 == "")
            {
                szStr1 += "     NONE\r\n";
            }

            // convert event time to local time.
            DateTime dtUTCTime = System.TimeZone.CurrentTimeZone.ToLocalTime(eMail.m_tEventTime);
            // Written back into eMail, so a caller holding the same Email sees the local time
            // afterwards. ToLocalTime leaves a value whose Kind is Local unchanged.
            eMail.m_tEventTime = dtUTCTime;

            // In test mode the camera and event fields are ignored, and the body reports the
            // current local time instead.
            if (bTest == false)
            {
                szBody = string.Format("Camera Name  :  {0} \r\n\r\nEvent Type  :\r\n{1}\r\nEvent Time  :  {2}",
                    eMail.m_Camera.m_strName,
                    szStr1,
                    eMail.m_tEventTime.ToString("yyyy-MM-dd HH:mm:ss")
                );

            }
            else
            {
                eMail.m_tEventTime = System.TimeZone.CurrentTimeZone.ToLocalTime(DateTime.UtcNow);
                szBody = string.Format("BribeNex ware Mail Test\r\n\r\nTest Time : {0}",  eMail.m_tEventTime.ToString("yyyy-MM-dd HH:mm:ss")
                );
            }

            szFilePath = "";
            int nWrite = 0;

            // The image is attached only when bytes exist and both dimensions are positive.
            // Otherwise szFilePath stays empty and nWrite stays 0, and those are passed to the
            // sender along with the image array.
            if (eMail.m_btEventImage != null &&
                eMail.m_nWidth > 0 &&
                eMail.m_nHeight > 0)
            {
                try
                {
                    nWrite = eMail.m_btEventImage.Length;
                    // The attachment name is the fourteen-digit local event timestamp, an
                    // underscore and the tag, ending in .jpg.
                    szFilePath = string.Format("{0}_{1}.jpg", eMail.m_tEventTime.ToString("yyyyMMddHHmmss"), szTemp);
                }
                catch (Exception ex)
                {
                    NVRUtil.OutputDebugString(1, new _SystemInfo(), "GetCreateJpgFile Error : " + ex.Message);
                }
            }

            mailSender.SetPortNumber(eMail.m_nSMTPPort);
            // m_bUseSSL is an int flag; only 1 turns SSL on.
            bool useSSL = (eMail.m_bUseSSL == 1 ? true : false);
            mailSender.SetUeSSL(useSSL);

            int nRet = 0;

            if (mailSender.SendMail(eMail.m_strSenderAddr,
                                     lstToAddress,
                                     lstCCAddress,
                                     eMail.m_strSubject,
                                     szBody,
                                     szFilePath,
                                     eMail.m_btEventImage,
                                     nWrite
                                 ) == 0)
            {
                nRet = (int)NiwError.SUCCESS;
            }
            else
            {
                nRet = (int)NiwError.EMAIL_SEND_FAIL;
            }

            return nRet;
        }

        /// <summary>
        /// Each time helper creates a fresh CTimeManager per call. The overloads without a server
        /// name use its parameterless constructor, and NTP results are passed straight back to the
        /// caller.
        /// </summary>
        public static void SetSystemTime(DateTime dtTime)
        {
            CTimeManager timeManager = new CTimeManager();

            timeManager.SetCurrentTime(dtTime);
        }

        public static int SetSystemTimeFromNTP(string szServerName)
        {
            CTimeManager timeManager = new CTimeManager(szServerName);

            return timeManager.SetCurrentTimeFromNTP();
        }

        public static int SetSystemTimeFromNTP()
        {
            CTimeManager timeManager = new CTimeManager();

            return timeManager.SetCurrentTimeFromNTP();
        }

        public static DateTime GetNTPServerTime(string szServerName)
        {
            CTimeManager timeManager = new CTimeManager(szServerName);

            return timeManager.GetNTPServerTime();
        }

        public static DateTime GetNTPServerTime()
        {
            CTimeManager timeManager = new CTimeManager();

            return timeManager.GetNTPServerTime();
        }

		public static void SetTimeZone(ref SystemCfg Info)
        {
        }

        public static int GetTimeZone(ref SystemCfg Info)
        {
            return 0;
        }

        public static void ShutDown()
        {
            // 5 is EWX_SHUTDOWN (1) plus EWX_FORCE (4).
            _ShutDown(5);
        }

        public static void Logoff()
        {
            // 4 is EWX_LOGOFF (0) plus EWX_FORCE (4).
            _ShutDown(4);
        }

        public static void Rebooting()
        {
            // 6 is EWX_REBOOT (2) plus EWX_FORCE (4).
            _ShutDown(6);
        }

        public static void PowerOff()
        {
            // 12 is EWX_POWEROFF (8) plus EWX_FORCE (4).
            _ShutDown(12);
        }

        /// <summary>
        /// Enables SeShutdownPrivilege on the current process token, then calls ExitWindowsEx with
        /// nFlag. Each step is attempted even if an earlier one threw; exceptions are logged, and
        /// no result is given back to callers.
        /// </summary>
        private static void _ShutDown(int nFlag)
        {
            P_TOKEN_PRIVILEGES NewSetting = new P_TOKEN_PRIVILEGES();
            IntPtr hProcess = IntPtr.Zero;
            IntPtr hToken = IntPtr.Zero;
            object[] aobjArgs;

            try
            {
                hProcess = GetCurrentProcess();
                // The token needs both adjust and query rights for AdjustTokenPrivileges to change
                // a privilege on it.
                OpenProcessToken(hProcess, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref hToken);
            }
            catch (Exception ex)
            {
                aobjArgs = new object[0];
                NVRUtil.OutputDebugString(1, new _SystemInfo(), string.Format("[ERROR] OpenProcessToken ", aobjArgs) + ex.Message);
            }

            // The LUID is read as a 64-bit value and split into the Luid and LuidHigh fields. Count and attributes
            // must be set before AdjustTokenPrivileges reads the struct.
            long luid = 0;
            LookupPrivilegeValue("", "SeShutdownPrivilege", ref luid);
            NewSetting.Luid = (int)luid;
            NewSetting.LuidHigh = (int)(luid >> 32);
            NewSetting.PrivilegeCount = 1;
            NewSetting.Attributes = SE_PRIVILEGE_ENABLED;

            try
            {
                // disall set to false leaves the token's other privileges as they are and changes
                // only the one described in NewSetting.
                AdjustTokenPrivileges(hToken, false, NewSetting, 0, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                aobjArgs = new object[0];
                NVRUtil.OutputDebugString(1, new _SystemInfo(), string.Format("[ERROR] AdjustTokenPrivileges ", aobjArgs) + ex.Message);
            }

            try
            {
                // The second argument is the shutdown reason code, passed as 0.
                ExitWindowsEx(nFlag, 0);
            }
            catch (Exception ex)
            {
                aobjArgs = new object[0];
                NVRUtil.OutputDebugString(1, new _SystemInfo(), string.Format("[ERROR] SetSystemPowerState ", aobjArgs) + ex.Message);
            }
        }
    }
}
