/*
 * Declares COM interop types for a media player control: a dispatch interface with four methods, a
 * class that binds those methods to the COM object by DispId, and an event interface for left
 * mouse button down and up. The sink helper implements that event interface and hands each
 * incoming call to a managed delegate with the same signature, so events raised by the control
 * reach whichever delegates are assigned.
 */
namespace MediaPlayerLib
{
    using System;
    using System.Runtime.InteropServices;

    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IMediaPlayerCtlEvents_SinkHelper : _IMediaPlayerCtlEvents
    {
        public _IMediaPlayerCtlEvents_LButtonDownEventHandler m_LButtonDownDelegate;
        public _IMediaPlayerCtlEvents_LButtonUpEventHandler m_LButtonUpDelegate;
        public int m_dwCookie;

        /// <summary>
        /// Passes the arguments through unchanged, in the order the event interface declares them:
        /// flags, then x and y position. If no delegate is assigned, the event is dropped silently.
        /// </summary>
        public void LButtonDown(int a, int b, int c)
        {
            if (this.m_LButtonDownDelegate != null)
            {
                this.m_LButtonDownDelegate(a, b, c);
            }
        }

        /// <summary>
        /// Follows the same null-checked forwarding as LButtonDown, for the button-up event.
        /// </summary>
        public void LButtonUp(int a, int b, int c)
        {
            if (this.m_LButtonUpDelegate != null)
            {
                this.m_LButtonUpDelegate(a, b, c);
            }
        }

        /// <summary>
        /// The constructor is internal, so only this assembly can create a sink. A new sink has no
        /// delegates and a cookie of zero.
        /// </summary>
        internal _IMediaPlayerCtlEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_LButtonDownDelegate = null;
            this.m_LButtonUpDelegate = null;
        }
    }

    [ComImport, TypeLibType((short) 0x10c0), Guid("0F7869CC-3A93-4BDD-85CB-4C881120322C")]
    public interface IMediaPlayerCtl
    {
        [DispId(3)]
        int IsUsed();
        [DispId(4)]
        int GetUsedLevel();
        [DispId(5)]
        void RequestMediaOpen();
        [DispId(6)]
        void RequestMediaClose();
    }

    [ComImport, TypeLibType((short) 0x22), Guid("BC272660-0696-444A-A5FB-6FE68087956A"), ClassInterface((short) 0), ComSourceInterfaces("MediaPlayerLib._IMediaPlayerCtlEvents\0\0")]
    public partial class MediaPlayerCtlClass : IMediaPlayerCtl, MediaPlayerCtl, _IMediaPlayerCtlEvents_Event
    {
        /// <summary>
        /// These extern members have no managed body. Each call is dispatched to the COM object by
        /// its DispId.
        /// </summary>
        [DispId(3)]
        public virtual extern int IsUsed();
        [DispId(4)]
        public virtual extern int GetUsedLevel();
        [DispId(5)]
        public virtual extern void RequestMediaOpen();
        [DispId(6)]
        public virtual extern void RequestMediaClose();
    }

    [ComImport, TypeLibType((short) 0x1000), InterfaceType((short) 2), Guid("CD59FA7B-9874-44C0-94DD-D0B5DE94EE9D")]
    public interface _IMediaPlayerCtlEvents
    {
        /// <summary>
        /// PreserveSig keeps these signatures as written, so no HRESULT is turned into an exception
        /// for these callbacks.
        /// </summary>
        [DispId(1), PreserveSig]
        void LButtonDown([In] int nFlags, [In] int xPos, [In] int yPos);
        [PreserveSig, DispId(2)]
        void LButtonUp([In] int nFlags, [In] int xPos, [In] int yPos);
    }

    [ComVisible(false)]
    public delegate void _IMediaPlayerCtlEvents_LButtonDownEventHandler([In] int nFlags, [In] int xPos, [In] int yPos);

    [ComVisible(false)]
    public delegate void _IMediaPlayerCtlEvents_LButtonUpEventHandler([In] int nFlags, [In] int xPos, [In] int yPos);
}
