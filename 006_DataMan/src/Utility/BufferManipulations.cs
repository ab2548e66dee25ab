/*
 * Byte-array comparison helper that checks one array against the leading bytes of another.
 */
namespace DataMan.Utility
{
	internal static class BufferManipulations
	{
		#region Arrays

		/// <summary>
		/// Walks both arrays while bytes match and returns true only if all of arr1 matched. So
		/// {1,2} against {1,2,3} gives true, {1,2,3} against {1,2} gives false, and an empty arr1
		/// matches any non-null arr2.
		/// </summary>
		public static bool CompareByteArrays(this byte[] arr1, byte[] arr2)
		{
			if (arr1 == null || arr2 == null)
				return false;
			int i = 0;
			int j = arr1.Length;
			while (i < j && i < arr2.Length && arr1[i] == arr2[i]) i++;
			return i == j;
		}

		#endregion
	}
}
