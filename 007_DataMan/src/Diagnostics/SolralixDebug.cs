/*
 * Writes debug-trace lines prefixed with a fixed tag and the current local time, either for a
 * single object or for a composite format string with arguments.
 */
using System.Diagnostics;

namespace DataMan.Diagnostics
{
    public static class SolralixDebug
    {
        public static void WriteLine(object msg)
        {
            Debug.WriteLine("[2][{0}][SOLRALIX.DM] : {1}", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), msg);
        }

        public static void WriteLine(string msg, params object[] obj)
        {
            var displayMsg = string.Format("[2][{0}][SOLRALIX.DM] : ", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // With no arguments the text is written as it is, so braces in it are not read as
            // format placeholders.
            if (obj.Length > 0)
            {
                Debug.WriteLine(displayMsg + msg, obj);
            }
            else
            {
                Debug.WriteLine(displayMsg + msg);
            }
        }
    }
}
