using System;
using System.Diagnostics;
using System.Threading;
using PipeLibrary;
using PipeLibrary.PipeUtility;

namespace NiwLib.Diagnostics
{
    /// <summary>
    /// Writer of the debug log. WriteLine sends one line to the log manager (014 DllLogManager) over the
    /// pipe "NiwLogManager" in the form its DebugLogDataStruct parses:
    /// [pid][level][yyyyMMdd HH:mm:ss.fff][service.module.thread]message
    /// WriteDebugLine writes the same line to the debugger output only.
    /// </summary>
    public static class NIWDebug
    {
        public const string PipeName = "NiwLogManager";

        private static string Format(string msg, string service, string module, Level level)
        {
            return String.Format("[{0}][{1}][{2}][{3}.{4}.{5}]{6}",
                                 Process.GetCurrentProcess().Id,
                                 (int)level + 1,
                                 DateTime.Now.ToString("yyyyMMdd HH:mm:ss.fff"),
                                 service, module, Thread.CurrentThread.ManagedThreadId,
                                 msg);
        }

        public static void WriteLine(string msg)
        {
            WriteLine(msg, "NULL", "NULL", Level._1);
        }

        public static void WriteLine(string msg, string service, string module, Level level)
        {
            NiwPipe.Send(PipeName, Format(msg, service, module, level).StringToByte());
        }

        public static void WriteLine(string msg, ModuleName module, ServiceName service, Level level)
        {
            WriteLine(msg, service.ToString(), module.ToString(), level);
        }

        public static void WriteDebugLine(string msg, string service, string module, Level level)
        {
            Trace.WriteLine(Format(msg, service, module, level));
        }
    }

    public enum ModuleName
    {
        NULL
    }

    public enum ServiceName
    {
        NULL
    }
}
