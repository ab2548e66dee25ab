using System.Security.Cryptography;

namespace DataMan.Utility
{
    static class BufferManipulations
    {
        /// <summary>
        /// True only when both arrays exist and every element of arr1 equals the element at the
        /// same index in arr2.
        /// </summary>
        public static bool CompareByteArrays(this byte[] arr1, byte[] arr2)
        {
            /// Checks if two buffers hold the same values
            /// 비교 대상이 없으면 false
            if (arr1 == null || arr2 == null)
                return false;

            int i = 0;
            // Only arr1's length is used: a shorter arr2 throws, and a longer arr2 matches on its
            // prefix.
            int length = arr1.Length; // arr1.Length == arr2.Length
            while(i != length && arr1[i] == arr2[i])
                ++i;

            return i == length;
        }
    }
}
