using System;
using System.Runtime.InteropServices;

namespace CommonLib.IPAutoScan
{
    /// <summary>
    /// Discovery ports and group, the same values the client's copy (DataMan AUTOSCAN) holds.
    /// </summary>
    internal class AUTOSCAN
    {
        public static string IP_ADDRESS = "224.94.0.1";
        public static int MASTER_TO_CLIENT = 9045;
        public static int CLIENT_TO_MASTER = 9046;
        public static int STORAGE_TO_MASTER = 9047;
        public static int MASTER_TO_STORAGE = 9048;
    }

    /// <summary>
    /// The master's answer to a client scan: model, name, MAC and IP as fixed, zero-padded ANSI
    /// fields, then the control and HTTP ports.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal class DataPacketEx
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] m_abytModel = new byte[32];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] m_abytName = new byte[64];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] m_abytMacAddress = new byte[20];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] m_abytIPAddress = new byte[16];
        public ushort m_nPort;
        public ushort m_nHTTPPort;
    }
}
