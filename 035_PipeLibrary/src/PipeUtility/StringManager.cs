/*
 * Converts between strings and bytes with UTF-16 little-endian encoding, so both ends of a pipe
 * must use these helpers to agree. Failures yield empty values instead of exceptions.
 */
using System.Text;

namespace PipeLibrary.PipeUtility
{
    public static class StringManager
    {
        /// <summary>
        /// GetBytes from UnicodeEncoding emits no byte-order mark, so "ab" becomes four bytes.
        /// </summary>
        static UnicodeEncoding streamEncoding = new UnicodeEncoding();

        /// <summary>
        /// 배열을 String으로 변경함
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static string ByteToString(this byte[] array)
        {
            try
            {
                return streamEncoding.GetString(array);
            }
            catch
            {                
                // Null input, among other errors, lands here and gives an empty string.
                return "";
            }
        }

        /// <summary>
        /// string을 byte array로 변경함.
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static byte[] StringToByte(this string msg)
        {
            try
            {
                return streamEncoding.GetBytes(msg);
            }
            catch
            {                
                return new byte[0];
            }
        }
    }
}
