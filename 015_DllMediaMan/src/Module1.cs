using System;
using System.Runtime.InteropServices;

namespace DllMediaMan
{
    /// <summary>
    /// The C runtime calls left from the C++/CLI original. Native headers queued in MediaHeader
    /// are allocated with Marshal.AllocHGlobal (DeviceCenter), so delete frees them the same way.
    /// </summary>
    internal static class Module1
    {
        public static unsafe void delete(void* p)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }
}
