using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace NiwLib.Control.Application
{
    /// <summary>
    /// Starts a program from a service for the logged-on user. Here the program is started as a
    /// plain child process (Mono runs .exe files itself); a missing program is not started.
    /// </summary>
    public static class ApplicationLoader
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public uint dwProcessId;
            public uint dwThreadId;
        }

        public static bool StartProcessAndBypassUAC(string applicationName, out PROCESS_INFORMATION procInfo)
        {
            procInfo = new PROCESS_INFORMATION();
            try
            {
                if (!File.Exists(applicationName))
                    return false;
                var process = Process.Start(new ProcessStartInfo(applicationName) { UseShellExecute = false });
                procInfo.dwProcessId = (uint)process.Id;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
