/*
 * Adds a byte array comparison extension.
 */
namespace DataMan.Utility
{
    static class BufferManipulations
    {
        public static bool CompareByteArrays(this byte[] arr1, byte[] arr2)
        {
            if (arr1 == null || arr2 == null)
                return false;

            int i = 0, cnt = arr1.Length;

            while (i < cnt && i < arr2.Length && arr1[i] == arr2[i])
                i++;

            // True when arr1 is a prefix of arr2: {1,2} against {1,2,3} is true, the reverse
            // false.
            return (i == cnt);
        }
    }
}
