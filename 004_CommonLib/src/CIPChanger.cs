/*
 * Reconfigures a Windows network adapter chosen by its MAC address, using iphlpapi.dll and the
 * registry. Each lookup asks GetAdaptersInfo for the adapter records in one unmanaged buffer,
 * walks them through their Next pointers, and compares the caller's string with each MAC written
 * as six colon-separated hex bytes. SetNetworkInfo resolves the MAC to the adapter name, writes
 * the DNS servers under that name in the registry, and then sets the address, mask and gateway.
 * EnableNetworkAdapter releases or renews the DHCP lease of the adapter that matches. No state is
 * kept between calls.
 */
namespace CommonLib
{
    using System;
    using System.Runtime.InteropServices;  
    using Microsoft.Win32;
    using System.Diagnostics;

    public partial class CIPChanger : IDisposable
    {
        /// <summary>
        /// These hold 0x100, 0x80 and 8, set in the static constructor. The inline sizes in
        /// IP_ADAPTER_INFO are 256+4=260 for the name, 128+4=132 for the description and 8 for the
        /// address.
        /// </summary>
        private static int MAX_ADAPTER_DESCRIPTION_LENGTH;
        private static int MAX_ADAPTER_NAME_LENGTH;
        private static int MAX_ADAPTER_ADDRESS_LENGTH;
        /// <summary>
        /// Every checked call in this class treats a result of 0 as success.
        /// </summary>
        [DllImport("iphlpapi.dll", CharSet=CharSet.Ansi)]
        private static extern int GetAdaptersInfo(IntPtr pAdapterInfo, ref int pBufOutLen);
        [DllImport("iphlpapi.dll", CharSet=CharSet.Ansi)]
        private static extern int SetAdapterIpAddress(string GUID, int bUseDHCP, int nID, int nMask, int nGateway);
        [DllImport("iphlpapi.dll", CharSet=CharSet.Ansi)]
        private static extern int IpReleaseAddress(IP_ADAPTER_INDEX_MAP AdapterInfo);
        [DllImport("iphlpapi.dll", CharSet=CharSet.Ansi)]
        private static extern int IpRenewAddress(IP_ADAPTER_INDEX_MAP AdapterInfo);

        public CIPChanger()
        {
        }

        /// <summary>
        /// Returns the DNS write's result only; the value returned by SetAdapterIpAddress is
        /// discarded, so 0 does not mean the address was applied. A MAC that matches no adapter
        /// changes nothing and returns -1.
        /// </summary>
        public int SetNetworkInfo(string szMAC, string szIPAddress, string szSubnet, string szGateway, string szFirstDNS, string szSecondDNS)
        {
            string szGUID = GetGUIDByMAC(szMAC);
            // GetGUIDByMAC returns "" both when no adapter matches and when the adapter list
            // cannot be read.
            if (szGUID == "")
                return -1;
            int result = this.ChangeDNSServer(szGUID, szFirstDNS, szSecondDNS);
            // The address is set only after the DNS write succeeds, so a registry failure leaves
            // the adapter's address untouched.
            if (result == 0)
            {
                int nIPAddress = MakeIPAddress(szIPAddress);
                int nMask = MakeIPAddress(szSubnet);
                int nGateway = MakeIPAddress(szGateway);
                SetAdapterIpAddress(szGUID, 0, nIPAddress, nMask, nGateway);
            }           
            return result;
        }

        public int ChangeDNSServer(string szGUID, string ipFirst, string ipSecond)
        {
            string path;
            string szNSpace2;
            Exception exception = null;
            try
            {
                path = string.Format(@"SYSTEM\CurrentControlSet\Services\TcpIp\Parameters\Interfaces\{0}", szGUID);
                Registry.LocalMachine.CreateSubKey(path);
                // A blank or whitespace-only ipSecond writes ipFirst alone. A null ipSecond throws
                // here, inside the try, so the method returns -1.
                if (ipSecond.Trim() == "")
                {
                    szNSpace2 = "";
                }
                else
                {
                    szNSpace2 = "," + ipSecond;
                }
                // Registry.SetValue needs the hive name in the key path, while CreateSubKey above
                // is relative to LocalMachine.
                Registry.SetValue("HKEY_LOCAL_MACHINE\\" + path, "NameServer", ipFirst + szNSpace2);
            }
            catch (Exception exception2)
            {
                exception = exception2;
                Debug.WriteLine("NameServer Set Error : " + exception.Message);
                return -1;                
            }
            return 0;
        }

        /// <summary>
        /// Renews the DHCP lease of the adapter with MAC szMAC when nOnOff is 1, and releases it
        /// for any other value. Returns 0 when that call succeeds, otherwise -1.
        /// </summary>
        public int EnableNetworkAdapter(string szMAC, int nOnOff)
        {
            IP_ADAPTER_INFO ip_adapter_info;
            uint nResult = uint.MaxValue;
            // The first buffer holds exactly one record.
            int nLength = Marshal.SizeOf(typeof(IP_ADAPTER_INFO));
            IntPtr pUnmanagedMemory = Marshal.AllocHGlobal(nLength);
            IntPtr pAdapterInfo = pUnmanagedMemory;
            int adaptersInfo = GetAdaptersInfo(pUnmanagedMemory, ref nLength);
            // When GetAdaptersInfo returns 0x6f, the call is repeated once with a buffer of the
            // size it wrote back into nLength.
            if (adaptersInfo == 0x6f)
            {
                // The first buffer is freed before reallocating, so only pAdapterInfo must be freed
                // at the end.
                Marshal.FreeHGlobal(pUnmanagedMemory);
                pAdapterInfo = Marshal.AllocHGlobal(nLength);
                adaptersInfo = GetAdaptersInfo(pAdapterInfo, ref nLength);
            }
            if (adaptersInfo == 0x00)
            {
                IntPtr pNext = pAdapterInfo;
                // The walk stops at the end of the list, or as soon as a release or renew result
                // has replaced uint.MaxValue in nResult.
                while (pNext != IntPtr.Zero && nResult == uint.MaxValue)
                {
                    ip_adapter_info = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pNext, typeof(IP_ADAPTER_INFO));
                    pNext = ip_adapter_info.Next;
                    string szHexMAC;                
                    // Only the first six of the eight Address bytes are formatted. For example, 00
                    // 1A 2B 3C 4D 5E gives "00:1A:2B:3C:4D:5E", so szMAC must use colons, but
                    // letter case does not matter.
                    szHexMAC = string.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:{5:X02}", ip_adapter_info.Address[0], ip_adapter_info.Address[1], ip_adapter_info.Address[2], ip_adapter_info.Address[3], ip_adapter_info.Address[4], ip_adapter_info.Address[5]);
                    if (szMAC.ToUpper() == szHexMAC.ToUpper())
                    {
                        IP_ADAPTER_INDEX_MAP ip_adapter_index_map = new IP_ADAPTER_INDEX_MAP();
                        ip_adapter_index_map.Index = (uint)ip_adapter_info.Index;
                        // The index map names the adapter by AdapterName with \DEVICE\TCPIP_ put
                        // in front of it.
                        ip_adapter_index_map.Name = "\\DEVICE\\TCPIP_" + ip_adapter_info.AdapterName;
                        if (nOnOff == 1)
                        {
                            nResult = (uint)IpRenewAddress(ip_adapter_index_map);
                        }
                        else
                        {
                            nResult = (uint)IpReleaseAddress(ip_adapter_index_map);
                        }                    
                    }                
                }
            }
            else
            {
                nResult = uint.MaxValue;
            }

            Marshal.FreeHGlobal(pAdapterInfo);
            int nRet = -1;
            // nResult starts at uint.MaxValue, so no match, a failed call or a failed lookup all
            // give -1.
            if (nResult == 0)
            {
                // ~(-1) is 0, so a successful call makes the method return 0.
                nRet = ~nRet;
            }
            return nRet;
        }

        /// <summary>
        /// Returns the AdapterName of the first adapter whose MAC matches, or "" otherwise.
        /// SetNetworkInfo and ChangeDNSServer use this name as the registry key under Interfaces.
        /// </summary>
        public string GetGUIDByMAC(string szCompareMAC)
        {
            string strGUID = "";
            int nLength = Marshal.SizeOf(typeof(IP_ADAPTER_INFO));
            IntPtr pUnmanagedMemory = Marshal.AllocHGlobal(nLength);
            IntPtr pAdapterInfo = pUnmanagedMemory;
            int adaptersInfo = GetAdaptersInfo(pUnmanagedMemory, ref nLength);
            if (adaptersInfo == 0x6f)
            {
                Marshal.FreeHGlobal(pUnmanagedMemory);
                pAdapterInfo = Marshal.AllocHGlobal(nLength);
                adaptersInfo = GetAdaptersInfo(pAdapterInfo, ref nLength);
            }
            if (adaptersInfo == 0x00)
            {
                IntPtr pNext = pAdapterInfo;
                // Once strGUID is non-empty, the walk ends at that first match.
                while (pNext != IntPtr.Zero && strGUID == "")
                {
                    IP_ADAPTER_INFO ip_adapter_info = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pNext, typeof(IP_ADAPTER_INFO));
                    string strSource = string.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:{5:X02}", new object[] { ip_adapter_info.Address[0], ip_adapter_info.Address[1], ip_adapter_info.Address[2], ip_adapter_info.Address[3], ip_adapter_info.Address[4], ip_adapter_info.Address[5] });
                    if (szCompareMAC.ToUpper() == strSource.ToUpper())
                    {
                        strGUID = ip_adapter_info.AdapterName;
                    }
                    pNext = ip_adapter_info.Next;
                }
            }

            Marshal.FreeHGlobal(pAdapterInfo);
            return strGUID;
        }

        /// <summary>
        /// Reads only the first record of the list. It returns that adapter's description when its
        /// MAC matches, and "" in every other case, including a failed query.
        /// </summary>
        public string GetNameByMAC(string szCompareMAC)
        {
            string strName = "";
            int nLength = Marshal.SizeOf(typeof(IP_ADAPTER_INFO));
            IntPtr pUnmanagedMemory = Marshal.AllocHGlobal(nLength);
            IntPtr pAdapterInfo = pUnmanagedMemory;
            int adaptersInfo = GetAdaptersInfo(pUnmanagedMemory, ref nLength);
            if (adaptersInfo == 0x6f)
            {
                Marshal.FreeHGlobal(pUnmanagedMemory);
                pAdapterInfo = Marshal.AllocHGlobal(nLength);
                adaptersInfo = GetAdaptersInfo(pAdapterInfo, ref nLength);
            }
            if (adaptersInfo == 0x00)
            {
                IP_ADAPTER_INFO ip_adapter_info = (IP_ADAPTER_INFO)Marshal.PtrToStructure(pAdapterInfo, typeof(IP_ADAPTER_INFO));
                string strSource = string.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:{5:X02}", new object[] { ip_adapter_info.Address[0], ip_adapter_info.Address[1], ip_adapter_info.Address[2], ip_adapter_info.Address[3], ip_adapter_info.Address[4], ip_adapter_info.Address[5] });
                if (szCompareMAC.ToUpper() == strSource.ToUpper())
                {
                    strName = ip_adapter_info.AdapterDescription;
                }
            }

            Marshal.FreeHGlobal(pAdapterInfo);
            return strName;
        }

        /// <summary>
        /// The instance holds no resources, so there is nothing to release here. Subclasses can
        /// override this method.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        static CIPChanger()
        {
            MAX_ADAPTER_ADDRESS_LENGTH = 8;
            MAX_ADAPTER_NAME_LENGTH = 0x100;
            MAX_ADAPTER_DESCRIPTION_LENGTH = 0x80;
        }

        /// <summary>
        /// A fixed 16-character inline string, enough for a dotted IPv4 address of up to 15
        /// characters plus its terminator.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class IP_ADDRESS_STRING
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x10)]
            public string Address;
        }

        /// <summary>
        /// IpAddress and IpMask are laid out inline, and Next points to a further entry of the
        /// list.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class IP_ADDR_STRING
        {
            public IntPtr Next;
            public readonly CIPChanger.IP_ADDRESS_STRING IpAddress = new IP_ADDRESS_STRING();
            public readonly CIPChanger.IP_ADDRESS_STRING IpMask = new IP_ADDRESS_STRING();
            public int Context;
        }

        /// <summary>
        /// Field order and sizes must match the native record exactly, because PtrToStructure
        /// copies it field by field from the buffer. Next is zero on the last record, which is what
        /// ends the walks above.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class IP_ADAPTER_INFO
        {
            public IntPtr Next;
            public int ComboIndex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string AdapterName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string AdapterDescription;
            public uint AddressLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Address;
            public int Index;
            public uint Type;
            public uint DhcpEnabled;
            public IntPtr CurrentIpAddress;
            public readonly CIPChanger.IP_ADDR_STRING IpAddressList = new IP_ADDR_STRING();
            public readonly CIPChanger.IP_ADDR_STRING GatewayList = new IP_ADDR_STRING();
            public readonly CIPChanger.IP_ADDR_STRING DhcpServer = new IP_ADDR_STRING();
            public bool HaveWins;
            public readonly CIPChanger.IP_ADDR_STRING PrimaryWinsServer = new IP_ADDR_STRING();
            public readonly CIPChanger.IP_ADDR_STRING SecondaryWinsServer = new IP_ADDR_STRING();
            public int LeaseObtained;
            public int LeaseExpires;
        }

        /// <summary>
        /// This map is passed to IpReleaseAddress and IpRenewAddress. Unlike the other types, its
        /// Name is marshalled as Unicode, with 0x80 characters inline.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class IP_ADAPTER_INDEX_MAP
        {
            public uint Index;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0x80)]
            public string Name;
        }
    }
}
