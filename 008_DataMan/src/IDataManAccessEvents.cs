/*
 * Declares a COM dispatch interface with a fixed GUID whose two callbacks each receive an
 * unmanaged parameter pointer.
 */
using DataMan.Diagnostics;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DataMan.NiwLib;

namespace DataMan
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("8ECA04CB-D942-4c4a-8527-0CD515FF6AF2")]
    public interface IDataManAccessEvents
    {
        void Event(IntPtr lpEventParams);
        void Response(IntPtr lpResponseParams);
    }

}
