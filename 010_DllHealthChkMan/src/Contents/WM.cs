using System.Runtime.InteropServices;

namespace DllHealthChkMan.Contents
{
	/// <summary>Window message ids WMManager handles.</summary>
	enum WM
	{
		DEVICECHANGE = 0x0219,
	}

	/// <summary>wParam values of WM_DEVICECHANGE.</summary>
	enum DBT
	{
		DBT_DEVICEARRIVAL = 0x8000,
		DBT_DEVICEREMOVECOMPLETE = 0x8004,
	}

	/// <summary>
	/// lParam of WM_DEVICECHANGE for a volume; a class, since Marshal.PtrToStructure fills an
	/// existing object. dbcv_unitmask has one bit per drive letter (bit 0 is A).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	class DEV_BROADCAST_VOLUME
	{
		public int dbcv_size;
		public int dbcv_devicetype;
		public int dbcv_reserved;
		public int dbcv_unitmask;
		public short dbcv_flags;
	}
}
