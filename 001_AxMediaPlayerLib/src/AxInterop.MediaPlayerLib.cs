/*
 * Wraps a COM ActiveX control in a Windows Forms AxHost so a form can host it, exposing two int
 * properties, four methods and two mouse-button events. AxHost drives the lifecycle:
 * AttachInterfaces casts the live control to MediaPlayerLib.IMediaPlayerCtl and stores it in ocx,
 * CreateSink then registers an event sink on that same object, and DetachSink disconnects it.
 * Every property and method forwards to ocx and throws InvalidActiveXStateException while ocx is
 * null. Events reach subscribers through the internal RaiseOn methods, which call the handler
 * lists built by the event accessors.
 */
namespace AxMediaPlayerLib
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// DefaultEvent makes LButtonDown the event the designer picks by default; the ClsidAttribute
    /// and the string passed to the base constructor both name the COM class, so they must match.
    /// </summary>
    [DesignTimeVisible(true), DefaultEvent("LButtonDown"), AxHost.ClsidAttribute("{bc272660-0696-444a-a5fb-6fe68087956a}")]
    public class AxMediaPlayerCtl : AxHost
    {
        /// <summary>
        /// Null until AttachInterfaces succeeds; each member checks it first so callers get
        /// InvalidActiveXStateException rather than NullReferenceException.
        /// </summary>
        private MediaPlayerLib.IMediaPlayerCtl ocx;
        private AxMediaPlayerCtlEventMulticaster eventMulticaster;
        /// <summary>
        /// Handle for the connection-point registration made in CreateSink; DetachSink needs it to
        /// unregister.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        /// <summary>
        /// Combined delegate list, null when no handler is attached, which is why the Raise methods
        /// test for null.
        /// </summary>
        private _IMediaPlayerCtlEvents_LButtonDownEventHandler _IMediaPlayerCtlEvents_LButtonDownEvent;
        private _IMediaPlayerCtlEvents_LButtonUpEventHandler _IMediaPlayerCtlEvents_LButtonUpEvent;

        public AxMediaPlayerCtl() : base("bc272660-0696-444a-a5fb-6fe68087956a")
        {
        }

        /// <summary>
        /// Hidden from designer serialization, so the designer never writes this value into form
        /// code; DispId 1 is the COM dispatch id.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(1)]
        public virtual int TileID
        {
            get
            {
                if (ocx == null)
                {
                    // The ActiveXInvokeKind tells the exception which access failed, a get here
                    // and a set below.
                    throw new AxHost.InvalidActiveXStateException("TileID", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.TileID;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TileID", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.TileID = value;
            }
        }

        /// <summary>
        /// Set-only and not shown in the property grid, so the value can only be pushed to the
        /// control, never read back.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(2)]
        public virtual int TopLevelWindow
        {
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TopLevelWindow", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.TopLevelWindow = value;
            }
        }

        public event _IMediaPlayerCtlEvents_LButtonDownEventHandler LButtonDown
        {
            // Synchronized locks on this instance, so concurrent add and remove calls can't lose a
            // handler between reading and writing the field.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _IMediaPlayerCtlEvents_LButtonDownEvent =
                    (_IMediaPlayerCtlEvents_LButtonDownEventHandler) Delegate.Combine(_IMediaPlayerCtlEvents_LButtonDownEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Removing a handler that was never added leaves the list unchanged; removing the
                // last one sets the field back to null.
                _IMediaPlayerCtlEvents_LButtonDownEvent =
                    (_IMediaPlayerCtlEvents_LButtonDownEventHandler) Delegate.Remove(_IMediaPlayerCtlEvents_LButtonDownEvent, value);
            }
        }

        public event _IMediaPlayerCtlEvents_LButtonUpEventHandler LButtonUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _IMediaPlayerCtlEvents_LButtonUpEvent =
                    (_IMediaPlayerCtlEvents_LButtonUpEventHandler) Delegate.Combine(_IMediaPlayerCtlEvents_LButtonUpEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _IMediaPlayerCtlEvents_LButtonUpEvent =
                    (_IMediaPlayerCtlEvents_LButtonUpEventHandler) Delegate.Remove(_IMediaPlayerCtlEvents_LButtonUpEvent, value);
            }
        }

        public virtual int IsUsed()
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsUsed", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The control's result is returned unchanged; its meaning is defined by the control.
            int c = ocx.IsUsed();
            return c;
        }

        public virtual int GetUsedLevel()
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetUsedLevel", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int c = ocx.GetUsedLevel();
            return c;
        }

        public virtual void RequestMediaOpen()
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RequestMediaOpen", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.RequestMediaOpen();
        }

        public virtual void RequestMediaClose()
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RequestMediaClose", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.RequestMediaClose();
        }

        protected override void CreateSink()
        {
            try
            {
                eventMulticaster = new AxMediaPlayerCtlEventMulticaster(this);
                // Registers the multicaster as the sink for _IMediaPlayerCtlEvents on ocx, so it
                // relies on AttachInterfaces having already set ocx.
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof (MediaPlayerLib._IMediaPlayerCtlEvents));
            }
            catch (Exception exception)
            {
                // Debug.Fail only reports in debug builds; otherwise the failure is swallowed,
                // cookie stays null and no events arrive.
                Debug.Fail("Unable to create sink - " + exception.ToString());
            }
        }

        protected override void DetachSink()
        {
            try
            {
                // If CreateSink failed, cookie is null and the resulting exception is caught below
                // like any other disconnect failure.
                cookie.Disconnect();
            }
            catch (Exception exception)
            {
                Debug.Fail("Unable to detach from connection point -" + exception.ToString()); 
            }
        }

        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the underlying COM object; if it doesn't implement this interface
                // the cast throws and ocx stays null.
                ocx = (MediaPlayerLib.IMediaPlayerCtl) GetOcx();
            }
            catch (Exception exception)
            {
                Debug.Fail("Unable to cast activex to right interface - " + exception.ToString());
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can fire the event; sender and e pass to every
        /// handler unchanged, and nothing happens when none is attached.
        /// </summary>
        internal void RaiseOnLButtonDown(object sender, _IMediaPlayerCtlEvents_LButtonDownEvent e)
        {
            if (_IMediaPlayerCtlEvents_LButtonDownEvent != null)
            {
                _IMediaPlayerCtlEvents_LButtonDownEvent(sender, e);
            }
        }

        internal void RaiseOnLButtonUp(object sender, _IMediaPlayerCtlEvents_LButtonUpEvent e)
        {
            if (_IMediaPlayerCtlEvents_LButtonUpEvent != null)
            {
                _IMediaPlayerCtlEvents_LButtonUpEvent(sender, e);
            }
        }
    }

    public delegate void _IMediaPlayerCtlEvents_LButtonDownEventHandler(object sender, _IMediaPlayerCtlEvents_LButtonDownEvent e);
    public delegate void _IMediaPlayerCtlEvents_LButtonUpEventHandler(object sender, _IMediaPlayerCtlEvents_LButtonUpEvent e);

    /// <summary>
    /// Carries the three integers of a button-down notification as public fields that handlers read
    /// directly.
    /// </summary>
    public class _IMediaPlayerCtlEvents_LButtonDownEvent
    {
        public int nFlags;
        public int xPos;
        public int yPos;

        public _IMediaPlayerCtlEvents_LButtonDownEvent(int nFlags, int xPos, int yPos)
        {
            this.nFlags = nFlags;
            this.xPos = xPos;
            this.yPos = yPos;
        }
    }

    /// <summary>
    /// Same shape as the button-down arguments, kept as a separate type so each event has its own
    /// handler signature.
    /// </summary>
    public class _IMediaPlayerCtlEvents_LButtonUpEvent
    {
        public int nFlags;
        public int xPos;
        public int yPos;

        public _IMediaPlayerCtlEvents_LButtonUpEvent(int nFlags, int xPos, int yPos)
        {
            this.nFlags = nFlags;
            this.xPos = xPos;
            this.yPos = yPos;
        }
    }
}
