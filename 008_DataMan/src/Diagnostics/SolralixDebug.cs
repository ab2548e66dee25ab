/*
 * Writes timestamped, tagged lines to the debug output, with the local time formatted as
 * year-month-day hours:minutes:seconds.
 */
using System;
using System.Diagnostics;

namespace DataMan.Diagnostics
{
    public static class SolralixDebug
    {
        /// <summary>
        /// Writes the object's text after a timestamp prefix, for example "[2][2024-01-05
        /// 09:30:00][SOLRALIX.ST] : text".
        /// </summary>
        public static void WriteLine(object msg)
        {
            Debug.WriteLine("[2][{0}][SOLRALIX.ST] : {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), msg);
        }

        public static void WriteLine(string msg, params object[] obj)
        {
            string strMsg = string.Format("[2][{0}][SOLRALIX.ST] : ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            // With arguments, msg is used as a format string for them; without, it is written
            // literally so braces in it are not parsed as placeholders.
            if (obj.Length > 0)
            {
                Debug.WriteLine(strMsg + msg, obj);
            }
            else
            {
                Debug.WriteLine(strMsg + msg);
            }
        }
    }
}
