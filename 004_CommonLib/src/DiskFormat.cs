using System.Management;

namespace CommonLib
{
	/// <summary>
	/// DiskFormat에 대한 요약 설명입니다.
	/// </summary>
	internal class DiskFormat
	{
		/// <summary>
		/// Stays null until a caller assigns a callback; null means none is set.
		/// </summary>
		public FormatCallBackFunction DisplayFunction = null;
	}
}
