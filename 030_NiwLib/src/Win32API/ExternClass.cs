using System;
using System.Runtime.InteropServices;

namespace NiwLib.Win32API
{
    /// <summary>
    /// Windows API declarations used by the services (kernel32/user32; under Mono: stubs/win32).
    /// </summary>
    public static class ExternClass
    {
        [DllImport("kernel32.dll")]
        public static extern uint GetTickCount();

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }
}
