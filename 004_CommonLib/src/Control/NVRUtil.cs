/*
 * Static helpers shared across the program. They move strings to and from native NUL-terminated
 * ANSI buffers, convert a 10-byte OID to and from 20 hex characters, trim file paths and write
 * logs. OutputDebugString rereads the level thresholds from INI settings at most every ten seconds
 * and caches them in static fields, which GetLogLevel also reads. WriteLine either passes a line
 * to that logger or appends it to a file under a static lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using NiwLib;
using NiwLib.NiwInfo;
using NiwLib.Misc;
using NiwLib.Diagnostics;
using NiwLib.Security;

namespace CommonLib.Control
{
    public partial class NVRUtil
    {
        public static Process CurProcess = Process.GetCurrentProcess();
        public static string sServiceName = "NULL";
        /// <summary>
        /// These thresholds are cached by OutputDebugString. They start at 1 and stay at 1 until
        /// its first call reads the settings, so GetLogLevel returns 1 before any logging has
        /// happened.
        /// </summary>
        public static int nLogLevel = 1;
        public static int nDebugLogLevel = 1;
        public static Object objLock = new Object();

        /// <summary>
        /// Tick count of the last settings read. Because it starts at 0, the first log call always
        /// reads the settings.
        /// </summary>
        private static long g_nLastReadConfigValue = 0;

        public static void GetComVersion(ref UInt16 major, ref UInt16 minor)
        {
            major = 27;
            minor = 1;
        }

        public static String GetModelName()
        {
            return NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "Model");
        }

        /// <summary>
        /// Copies strSrc into a native buffer of length bytes, counting the NUL. Longer input is
        /// cut to length - 1 characters: with length 8, "ABCDEFGHIJ" becomes "ABCDEFG" plus NUL.
        /// length must be at least 1, since Substring(0, -1) throws.
        /// </summary>
        public static unsafe void ConvertStringToChar(String strSrc, sbyte* szDest, int length)
        {
            int nLength;
            if (strSrc.Length >= length)
            {
                IntPtr ptr = Marshal.StringToHGlobalAnsi(strSrc.Substring(0, length - 1));
                nLength = NativeMethods.strcpy_s(szDest, (UIntPtr)(UInt32)length, (sbyte*)ptr);
                Marshal.FreeHGlobal(ptr);
            }
            else
            {
                IntPtr ptr = Marshal.StringToHGlobalAnsi(strSrc);
                nLength = NativeMethods.strcpy_s(szDest, (UIntPtr)(UInt32)length, (sbyte*)ptr);
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// Reads a NUL-terminated ANSI string. The loop finds the terminator, length includes it,
        /// and the bytes are decoded with Encoding.Default. For "AB" plus NUL, the pointer stops at
        /// offset 2 and length becomes 3. The decoded text then has a trailing NUL, which the
        /// Remove below strips.
        /// </summary>
        public static unsafe void ConvertCharToString(sbyte* szSrc, ref String strDst)
        {
            sbyte* ptr = szSrc;

            if (*szSrc != 0)
            {
                while (*++ptr != 0)
                {
                    ;
                }
            }
            int length = (int)((sbyte*)ptr - (sbyte*)szSrc);
            length++;

            String s;
            byte[] bt = new byte[length];
            Marshal.Copy((IntPtr)szSrc, bt, 0, length);
            s = System.Text.Encoding.Default.GetString(bt, 0, length);
            strDst = s;

            //do not output the string after '\0' if needed
            int nPos = s.IndexOf('\0');
            if (nPos > -1)
            {
                strDst = strDst.Remove(nPos);
            }
        }

        /// <summary>
        /// Formats exactly 10 bytes as 20 uppercase hex digits, two per byte. Any other length
        /// leaves strOID unchanged, and the method returns true in both cases.
        /// </summary>
        public static bool ConvertbyteOIDTostrOID(ref String strOID, byte[] byteOID)
        {
            if (byteOID.GetLength(0) == 10)
            {
                StringBuilder builder = new StringBuilder();
                string strTemp = "";
                for (int i = 0; i < 10; i++)
                {
                    strTemp = string.Format("{0:X2}", byteOID[i]);
                    builder.Append(strTemp);
                }
                strOID = builder.ToString();
            }
            return true;
        }

        /// <summary>
        /// Only a 20-character string is parsed, each pair of hex digits into one byte of a new
        /// 10-byte array; otherwise byteOID stays as passed. A non-hex pair makes byte.Parse throw
        /// FormatException.
        /// </summary>
        public static bool ConvertstrOIDTbyteOID(ref byte[] byteOID, String strOID)
        {
            bool bEmpty = System.String.IsNullOrEmpty(strOID);
            if (bEmpty != true && strOID.Length == 20)
            {
                byteOID = new byte[10];
                for (int i = 0, j = 20, k = 0; i < j; i = i + 2, k++)
                {
                    String strTemp = strOID.Substring(i, 2);
                    byteOID[k] = byte.Parse(strTemp, System.Globalization.NumberStyles.HexNumber);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the text after the last backslash. With no backslash, LastIndexOf gives -1, so
        /// the whole path comes back.
        /// </summary>
        public static String ExtractFileName(String strFilePath)
        {
            return strFilePath.Substring(strFilePath.LastIndexOf("\\") + 1);
        }

        public static DateTime ConvertTimeTToDateTime(int tTime)
        {
            return ConvertTimeTToDateTime(tTime, DateTimeKind.Local);
        }

        public static void SetServiceName(String sName)
        {
            sServiceName = sName;
        }

        /*Output Debug string*/
        /************************************************
        di. INPUT: Debug Level, This, Debug String
        ----------------------------------------------------
        do. OUTPUT: None
        ************************************************/
        public static void OutputDebugString(int nLevel, Object obj, StackFrame sf, string strDebug)
        {
            String sPath;
            StackTrace stackTrace = null;
            sPath = null;
            // 100000000 ticks of 100 ns is 10 seconds, so the INI Log section is read at most once
            // per 10 s. Values that do not parse fall back to Level 4 and Debug 0.
            if (DateTime.Now.Ticks - g_nLastReadConfigValue > 100000000)
            {
                g_nLastReadConfigValue = DateTime.Now.Ticks;

                String sLevel = NiwInfoManager.IniReadValue("Log", "Level");
                String sDebug = NiwInfoManager.IniReadValue("Log", "Debug");
                if (!Int32.TryParse(sLevel, out nLogLevel))
                    nLogLevel = 4;
                if (!Int32.TryParse(sDebug, out nDebugLogLevel))
                    nDebugLogLevel = 0;
            }
            // A message is written when its level is below either threshold; with Level 4, levels
            // 0 to 3 reach the main log. If a frame was given, its file and line are appended, and
            // any exception while doing so just leaves that suffix off.
            if (nLevel < nLogLevel || nLevel < nDebugLogLevel)
            {
                int nLine = 0;
                if (sf != null)
                {
                    try
                    {
                        stackTrace = new StackTrace(sf);
                        sPath = stackTrace.GetFrame(0).GetFileName();
                        int nPos = sPath.LastIndexOf("\\") + 1;
                        sPath = sPath.Substring(nPos, sPath.Length - nPos);
                        nLine = stackTrace.GetFrame(0).GetFileLineNumber();
                        strDebug += (" [File:" + sPath + ", Line:" + nLine + "]");
                    }
                    catch (System.Exception)
                    {
                    }
                }
                if (nLevel < nLogLevel)
                {
                    if (obj == null)
                    {
                        NIWDebug.WriteLine(strDebug, sServiceName, "NULL", (Level)nLevel);
                    }
                    else
                    {
                        // The category is the object's full type name up to the first dot, for
                        // example "CommonLib" for CommonLib.Units.Device. A null object is logged
                        // as "NULL".
                        NIWDebug.WriteLine(strDebug, sServiceName, obj.GetType().ToString().Split('.')[0], (Level)nLevel);
                    }
                }

                if (nLevel < nDebugLogLevel)
                {
                    if (obj == null)
                    {
                        NIWDebug.WriteDebugLine(strDebug, sServiceName, "NULL", (Level)nLevel);
                    }
                    else
                    {
                        NIWDebug.WriteDebugLine(strDebug, sServiceName, obj.GetType().ToString().Split('.')[0], (Level)nLevel);
                    }
                }
            }
        }

        public static void OutputDebugString(int nLevel, Object obj, string strDebug)
        {
            OutputDebugString(nLevel, obj, null, strDebug);
        }

        public static void OutputDebugString(string strDebug)
        {
            OutputDebugString(2, null, null, strDebug);
        }

        public static int GetLogLevel()
        {
            return nLogLevel;
        }

        public static string GetLogCam()
        {
            return NiwInfoManager.IniReadValue("Log", "Cam");
        }

        /// <summary>
        /// With a null path, the line goes to the logger at level 2. Otherwise it is appended to
        /// the file, which is created if absent, while objLock is held.
        /// </summary>
        public static void WriteLine(String strFilePath, String strLog)
        {
            System.IO.StreamWriter sw = null;
            System.Exception err = null;
            if (strFilePath == null)
            {
                OutputDebugString(2, null, null, strLog);
            }
            else
            {
                try
                {
                    Monitor.Enter(objLock);

                    sw = System.IO.File.AppendText(strFilePath);
                    sw.WriteLine(strLog);
                    sw.Close();
                }
                catch (System.Exception exp)
                {
                    // A failed append is reported through the logger and then dropped. The finally
                    // block still runs, closing the writer and releasing the lock.
                    err = exp;
                    OutputDebugString(err.Message);
                    return;
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                    Monitor.Exit(objLock);
                }
            }
        }
    }

    /// <summary>
    /// P/Invoke to the C runtime's strcpy_s, which copies a NUL-terminated string into a buffer
    /// whose size, terminator included, is numberOfElements.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern unsafe int strcpy_s(sbyte* strDestination, UIntPtr numberOfElements, sbyte* strSource);
    }

}
