/*
 * Process-wide sequence counter whose lock lets threads share it, returning 1 through 65535 and
 * then wrapping back to 1, never 0.
 */
using System.Runtime.InteropServices;

namespace DataMan
{
	[ComVisibleAttribute(false)]
	public class Seq
	{
		private static ushort _seq = 0;
		private static readonly object _thisLock = new object();

		public static ushort Increment()
		{
			lock (_thisLock)
			{
				if (_seq == 65535)
				{
					_seq = 0;
				}

				return ++_seq;
			}
		}
	}
}
