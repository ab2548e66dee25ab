using System.Runtime.InteropServices;

namespace CommonLib.IPAutoScan
{
    /// <summary>
    /// Discovery group and ports (the same values as the master's and the client's copies).
    /// </summary>
    internal class AUTOSCAN
    {
        public static string IP_ADDRESS = "224.94.0.1";
        public static int STORAGE_TO_MASTER = 9047;
        public static int MASTER_TO_STORAGE = 9048;
    }

    /// <summary>
    /// The master's storage-scan packet, answered in place by IPAutoScanServer: command bytes, the
    /// storage's remote and control ports, then zero-padded ANSI device type, name, IP, MAC and
    /// NIC name. Marshaled size stays within the 1,024-byte datagram.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal class DataPacket
    {
        public byte m_bytCommand;
        public byte m_bytSubCommand;
        public ushort m_nRemotePort;
        public ushort m_nControlPort;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] m_abytDeviceType = new byte[32];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] m_abytName = new byte[64];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] m_abytIP = new byte[16];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] m_abytMacAddress = new byte[20];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] m_abytNIC = new byte[128];
    }
}
