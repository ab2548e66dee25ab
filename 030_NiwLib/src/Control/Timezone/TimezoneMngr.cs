using System.Runtime.InteropServices;
using NiwLib.Diagnostics;
using NiwLib.Units;

namespace NiwLib.Control.Timezone
{
    /// <summary>
    /// Sequential Unicode layout with fixed-length strings, so this can be marshalled as the native
    /// structure of the same name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DYNAMIC_TIME_ZONE_INFORMATION
    {
        public int Bias;

        /// <summary>
        /// Held inline as a fixed buffer of 32 UTF-16 characters, terminator included; longer names
        /// are truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string StandardName;

        public SYSTEMTIME StandardDate;
        public int StandardBias;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string DaylightName;

        public SYSTEMTIME DaylightDate;
        public int DaylightBias;

        /// <summary>
        /// The key name buffer holds up to 128 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string TimeZoneKeyName;

        /// <summary>
        /// A default bool marshals as a 4-byte Win32 BOOL.
        /// </summary>
        public bool DynamicDaylightTimeDisabled;
    }

    public struct LUID
    {
        //Specifies the low order 32 bits of the LUID.
        public int LowPart;

        //Specifies the high order 32 bits of the LUID.
        public int HighPart;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct LUID_AND_ATTRIBUTES
    {
        internal LUID Luid;
        internal uint Attributes;
    }

    /// <summary>
    /// Eight 16-bit fields in declaration order, 16 bytes in all, embedded by value in the time
    /// zone structures.
    /// </summary>
    public struct SYSTEMTIME
    {
        public short wYear;
        public short wMonth;
        public short wDayOfWeek;
        public short wDay;
        public short wHour;
        public short wMinute;
        public short wSecond;
        public short wMilliseconds;
    }

    /// <summary>
    /// Holds exactly one privilege entry, so PrivilegeCount should be 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TOKEN_PRIVILEGE
    {
        internal uint PrivilegeCount;
        internal LUID_AND_ATTRIBUTES Privilege;
    }

    public struct TOKEN_PRIVILEGES
    {
        //Specifies locally unique identifier (LUID) that represents 
        //the privilege.
        public LUID Luid;

        //Specifies attributes of the privilege. This value can be
        //zero or a combination of the following: 
        // SE_PRIVILEGE_ENABLED_BY_DEFAULT (0x00000001)
        // SE_PRIVILEGE_ENABLED (0x00000002)
        // SE_PRIVILEGE_REMOVED (0x00000004)
        // SE_PRIVILEGE_USED_FOR_ACCESS (works for Windows 2000 SP3/XP SP1)  
        public uint Attributes;
        public uint PrivilegeCount;
    }

    /// TimeZoneInformation structure defines the time zone
    /// settings used in SetTimeZoneInformation and
    /// GetTimeZoneInformation routines
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct TimeZoneInformation
    {
        public int bias;

        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 32)] public string standardName;

        public SYSTEMTIME standardDate;
        public int standardBias;

        [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 32)] public string daylightName;

        public SYSTEMTIME daylightDate;
        public int daylightBias;
    }
}
