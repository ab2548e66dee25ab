using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonUtil
{
    public static class Utility
    {
        /// <summary>
        /// string.Format over the given arguments; with none the text is returned as it is.
        /// </summary>
        public static string NiwFormat(string strFormat, params object[] args)
        {
            if (args == null || args.Length == 0)
                return strFormat;
            return string.Format(strFormat, args);
        }

        /// <summary>
        /// The same formatting under the other product name.
        /// </summary>
        public static string SolralixFormat(string strFormat, params object[] args)
        {
            return NiwFormat(strFormat, args);
        }

        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hex digits (the form HTTP digest authentication
        /// uses).
        /// </summary>
        public static string EncodeMD5(string strText)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(strText));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
