/*
 * Bridges COM connection-point events to .NET delegates for two mouse-button events. A provider
 * wraps a connection-point container. The first handler added looks up the connection point and
 * starts the sink list. Each add advises a new sink helper and keeps its cookie, and each remove
 * unadvises the matching helper, releasing the connection point once the list empties. Dispose
 * unadvises any remaining sinks, and every one of these operations locks on the provider instance,
 * so they run one at a time.
 */
namespace MediaPlayerLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    using System.Threading;
    internal sealed partial class _IMediaPlayerCtlEvents_EventProvider : _IMediaPlayerCtlEvents_Event, IDisposable
    {
        /// <summary>
        /// Set only by the constructor and read only by Init to look up the connection point.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One sink helper per added handler, in add order; null before the first add and again
        /// after the last remove or Dispose.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not connected; the add methods test it to decide whether Init must run, and
        /// it is cleared together with the sink list.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the connection point for the event interface whose identifier is built from the
        /// bytes below, and starts an empty sink list; only the add methods call it, while holding
        /// the lock.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            Guid riid = new Guid(new byte[] { 
                0x7b, 250, 0x59, 0xcd, 0x74, 0x98, 0xc0, 0x44, 0x94, 0xdd, 0xd0, 0xb5, 0xde, 0x94, 0xee, 0x9d
             });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out pCP);
            this.m_ConnectionPoint = (IConnectionPoint)pCP;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public void add_LButtonDown(_IMediaPlayerCtlEvents_LButtonDownEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IMediaPlayerCtlEvents_SinkHelper newSink = new _IMediaPlayerCtlEvents_SinkHelper();
                int cookie = 0;
                // The cookie returned by Advise identifies this sink, so remove and Dispose can
                // later unadvise exactly this one.
                this.m_ConnectionPoint.Advise(newSink, out cookie);
                newSink.m_dwCookie = cookie;
                // A helper carries a single delegate, so adding the same handler twice creates two
                // helpers and two advises.
                newSink.m_LButtonDownDelegate = handler;
                this.m_aEventSinkHelpers.Add(newSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_LButtonDown(_IMediaPlayerCtlEvents_LButtonDownEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int sinkCount = this.m_aEventSinkHelpers.Count;
                    // Only the first helper whose delegate equals the handler is removed, so a
                    // handler added twice needs two removes; the break keeps the loop from
                    // indexing past the shortened list.
                    for (int i = 0; i < sinkCount; i++)
                    {
                        _IMediaPlayerCtlEvents_SinkHelper aHelper = (_IMediaPlayerCtlEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((aHelper.m_LButtonDownDelegate != null) && aHelper.m_LButtonDownDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(aHelper.m_dwCookie);
                            // sinkCount was read before RemoveAt, so 1 means the list is now
                            // empty; with one LButtonDown and one LButtonUp helper, removing
                            // either leaves the point connected.
                            if (sinkCount == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void add_LButtonUp(_IMediaPlayerCtlEvents_LButtonUpEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IMediaPlayerCtlEvents_SinkHelper newSink = new _IMediaPlayerCtlEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(newSink, out cookie);
                newSink.m_dwCookie = cookie;
                newSink.m_LButtonUpDelegate = handler;
                this.m_aEventSinkHelpers.Add(newSink);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_LButtonUp(_IMediaPlayerCtlEvents_LButtonUpEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int sinkCount = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < sinkCount; i++)
                    {
                        _IMediaPlayerCtlEvents_SinkHelper aHelper = (_IMediaPlayerCtlEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Helpers made for LButtonDown have a null m_LButtonUpDelegate, so the
                        // null check skips them here.
                        if ((aHelper.m_LButtonUpDelegate != null) && aHelper.m_LButtonUpDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(aHelper.m_dwCookie);
                            if (sinkCount == 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The container must implement IConnectionPointContainer or the cast throws; nothing is
        /// connected until a handler is added.
        /// </summary>
        public _IMediaPlayerCtlEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) container;
        }

        public void Dispose()
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint != null)
                {
                    // The sink list is non-null here because it is set and cleared together with
                    // the connection point.
                    foreach (_IMediaPlayerCtlEvents_SinkHelper aHelper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(aHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
            GC.SuppressFinalize(this);
        }
    }
}
