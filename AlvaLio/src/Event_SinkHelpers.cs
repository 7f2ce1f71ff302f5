/*
 * Bridges COM connection-point events to .NET delegates for three event interfaces, with one
 * provider class per interface. Each provider holds a connection point container and looks up the
 * interface's connection point lazily through Init on the first add_ call. Every add_ call creates
 * its own sink helper and registers it with Advise. It stores the returned cookie and the delegate
 * on that helper and keeps the helper in a list shared by all events of that interface. A remove_
 * call finds the first helper holding an equal delegate and detaches it with Unadvise; once the
 * last helper is gone it releases the connection point, so a later add_ starts again from Init.
 */
namespace AlvaLio
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Threading;

    internal sealed partial class _IModemAsyncAccessorEvents_EventProvider : _IModemAsyncAccessorEvents_Event, IDisposable
    {
        /// <summary>
        /// Set by the constructor and read only by FindConnectionPoint in Init.
        /// </summary>
        UCOMIConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One sink helper per subscription; null before the first add_ and again after the last
        /// helper has been removed.
        /// </summary>
        ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null until the first add_ and after the last remove_; add_ treats null as the signal to
        /// run Init.
        /// </summary>
        UCOMIConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Called only from add_ while the lock is held; it sets the connection point and a fresh
        /// empty helper list together, so the next add_ finds both ready.
        /// </summary>
        void Init()
        {
            UCOMIConnectionPoint tmp = null;
            // Guid(byte[]) requires exactly 16 bytes, in the byte order that constructor defines.
            Guid tmp2 = new Guid(new byte[] { 0xa3, 0xd3, 0x5f, 0xda, 0xda, 0x49, 0xfa, 0x41, 0xac, 0xf7, 0x12, 0x34, 0x19, 0xe5, 0x73, 0xd0 });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp2 /* _IModemAsyncAccessorEvents */, out tmp);
            m_ConnectionPoint = tmp;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each call gets its own helper and its own Advise cookie, so adding the same handler
        /// twice registers two separate sinks and needs two remove_ calls.
        /// </summary>
        public void add_RequestComplete(_IModemAsyncAccessorEvents_RequestCompleteEventHandler eventHandler)
        {

            // Locking on the instance makes every add_ and remove_ on this provider run one at a
            // time, so the lazy Init and the list changes cannot interleave.
            Monitor.Enter(this);

            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IModemAsyncAccessorEvents_SinkHelper eventSinkHelper = new _IModemAsyncAccessorEvents_SinkHelper();

                int cookie = 0;
                // If Advise throws, the helper never reaches the list; after a first-call Init the
                // connection point then stays set with an empty list.
                m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                // The cookie is kept on the helper because remove_ passes it to Unadvise to detach
                // exactly this sink.
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_RequestCompleteDelegate = eventHandler;

                m_aEventSinkHelpers.Add(eventSinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Detaches only the first helper whose delegate Equals the given one, meaning the same
        /// target and method; an unknown handler, or a call before any add_, changes nothing.
        /// </summary>
        public void remove_RequestComplete(_IModemAsyncAccessorEvents_RequestCompleteEventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {

                if (m_aEventSinkHelpers == null) return;
                // The count is read before RemoveAt, and the loop breaks right after a removal, so
                // the stale count never indexes past the shrunken list.
                int numEventSinkHelpers = m_aEventSinkHelpers.Count;

                for (int i = 0; i < numEventSinkHelpers; i++)
                {
                    _IModemAsyncAccessorEvents_SinkHelper eventSinkHelper = (_IModemAsyncAccessorEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (eventSinkHelper.m_RequestCompleteDelegate != null && eventSinkHelper.m_RequestCompleteDelegate.Equals(eventHandler))
                    {

                        // The helper leaves the list before Unadvise runs, so if Unadvise throws,
                        // the list no longer refers to it.
                        m_aEventSinkHelpers.RemoveAt(i);

                        m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
 

                        // The pre-removal count is 1 only when the removed helper was the last
                        // one, so the connection point is released and both fields reset; the next
                        // add_ then calls Init again.
                        if (numEventSinkHelpers == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }

                        break;
                    }

                }
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Only casts and stores the container, with no COM call until the first add_; the cast
        /// throws InvalidCastException if the object lacks UCOMIConnectionPointContainer.
        /// </summary>
        public _IModemAsyncAccessorEvents_EventProvider(Object container)
        {
            m_ConnectionPointContainer = (UCOMIConnectionPointContainer)container;
        }


        public void Dispose()
        {

            // Calls this object's Finalize directly, then SuppressFinalize stops the garbage
            // collector from running the finalizer for it again.
            Finalize();

            GC.SuppressFinalize(this);

        }
    }

    internal sealed partial class _IModemAccessorEvents_EventProvider : _IModemAccessorEvents_Event, IDisposable
    {
        UCOMIConnectionPointContainer m_ConnectionPointContainer;
        ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// One connection point serves both Progress and Progress2 subscriptions, and they all
        /// share the helper list above.
        /// </summary>
        UCOMIConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Same lazy lookup as the async provider's Init, but for this interface's GUID.
        /// </summary>
        void Init()
        {
            UCOMIConnectionPoint tmp = null;
            Guid tmp2 = new Guid(new byte[] { 0xae, 0x1e, 0xf6, 0xe3, 0x6b, 0x60, 0x23, 0x43, 0x99, 0x48, 0x38, 0x48, 0x57, 0x24, 0x31, 0x33 });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp2 /* _IModemAccessorEvents */, out tmp);
            m_ConnectionPoint = tmp;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// A Progress2 subscription gets a helper with only m_Progress2Delegate assigned, so
        /// remove_Progress does not match it.
        /// </summary>
        public void add_Progress2(_IModemAccessorEvents_Progress2EventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IModemAccessorEvents_SinkHelper eventSinkHelper = new _IModemAccessorEvents_SinkHelper();

                int cookie = 0;
                m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_Progress2Delegate = eventHandler;

                m_aEventSinkHelpers.Add(eventSinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Worked case: after add_Progress and add_Progress2 the list holds 2 helpers.
        /// remove_Progress2 sees a count of 2 and keeps the connection point, then remove_Progress
        /// sees 1 and releases it.
        /// </summary>
        public void remove_Progress2(_IModemAccessorEvents_Progress2EventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {

                if (m_aEventSinkHelpers == null) return;
                int numEventSinkHelpers = m_aEventSinkHelpers.Count;

                for (int i = 0; i < numEventSinkHelpers; i++)
                {
                    _IModemAccessorEvents_SinkHelper eventSinkHelper = (_IModemAccessorEvents_SinkHelper)m_aEventSinkHelpers[i];
                    // The null check skips helpers whose m_Progress2Delegate was left unset by
                    // this file's code.
                    if (eventSinkHelper.m_Progress2Delegate != null && eventSinkHelper.m_Progress2Delegate.Equals(eventHandler))
                    {

                        m_aEventSinkHelpers.RemoveAt(i);

                        m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
 

                        // The count covers helpers for both events, so the connection point stays
                        // alive while either Progress or Progress2 still has a subscriber.
                        if (numEventSinkHelpers == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }

                        break;
                    }

                }
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Mirrors add_Progress2 but stores the handler in m_ProgressDelegate, under the same lock,
        /// connection point and list.
        /// </summary>
        public void add_Progress(_IModemAccessorEvents_ProgressEventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IModemAccessorEvents_SinkHelper eventSinkHelper = new _IModemAccessorEvents_SinkHelper();

                int cookie = 0;
                m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_ProgressDelegate = eventHandler;

                m_aEventSinkHelpers.Add(eventSinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Searches the shared list for a helper whose m_ProgressDelegate equals the handler;
        /// Progress2 helpers are passed over.
        /// </summary>
        public void remove_Progress(_IModemAccessorEvents_ProgressEventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {

                if (m_aEventSinkHelpers == null) return;
                int numEventSinkHelpers = m_aEventSinkHelpers.Count;

                for (int i = 0; i < numEventSinkHelpers; i++)
                {
                    _IModemAccessorEvents_SinkHelper eventSinkHelper = (_IModemAccessorEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (eventSinkHelper.m_ProgressDelegate != null && eventSinkHelper.m_ProgressDelegate.Equals(eventHandler))
                    {

                        m_aEventSinkHelpers.RemoveAt(i);

                        m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
 

                        // Releasing here also ends any pending use of the connection point by
                        // Progress2, but that only happens when no Progress2 helper is left in the
                        // list.
                        if (numEventSinkHelpers == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }

                        break;
                    }

                }
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// As with the other providers, the container is stored and nothing is looked up until an
        /// add_ call.
        /// </summary>
        public _IModemAccessorEvents_EventProvider(Object container)
        {
            m_ConnectionPointContainer = (UCOMIConnectionPointContainer)container;
        }


        public void Dispose()
        {

            // Same Finalize then SuppressFinalize order as the other providers.
            Finalize();

            GC.SuppressFinalize(this);

        }
    }

    internal sealed partial class _IModemUpdaterEvents_EventProvider : _IModemUpdaterEvents_Event, IDisposable
    {
        UCOMIConnectionPointContainer m_ConnectionPointContainer;
        ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Shared by the Init, Init2 and Progress subscriptions of this interface.
        /// </summary>
        UCOMIConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// This method only looks up the connection point. add_Init and remove_Init handle
        /// subscriptions to the event named Init and call this method only when the connection
        /// point is null.
        /// </summary>
        void Init()
        {
            UCOMIConnectionPoint tmp = null;
            Guid tmp2 = new Guid(new byte[] { 0x28, 0x4d, 0xe5, 0xf0, 0x8d, 0x1f, 0x15, 0x49, 0xa1, 0x24, 0x07, 0x60, 0x10, 0xd4, 0x13, 0x3b });
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp2 /* _IModemUpdaterEvents */, out tmp);
            m_ConnectionPoint = tmp;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each of the three add_ methods here fills a different delegate field on a new helper, so
        /// the remove_ methods can tell the subscriptions apart.
        /// </summary>
        public void add_Init2(_IModemUpdaterEvents_Init2EventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IModemUpdaterEvents_SinkHelper eventSinkHelper = new _IModemUpdaterEvents_SinkHelper();

                int cookie = 0;
                m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_Init2Delegate = eventHandler;

                m_aEventSinkHelpers.Add(eventSinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Only helpers with m_Init2Delegate set are candidates, and only the first equal one is
        /// detached.
        /// </summary>
        public void remove_Init2(_IModemUpdaterEvents_Init2EventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {

                if (m_aEventSinkHelpers == null) return;
                int numEventSinkHelpers = m_aEventSinkHelpers.Count;

                for (int i = 0; i < numEventSinkHelpers; i++)
                {
                    _IModemUpdaterEvents_SinkHelper eventSinkHelper = (_IModemUpdaterEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (eventSinkHelper.m_Init2Delegate != null && eventSinkHelper.m_Init2Delegate.Equals(eventHandler))
                    {

                        m_aEventSinkHelpers.RemoveAt(i);

                        m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
 

                        // Example: with Init, Init2 and Progress each subscribed once, the count
                        // is 3, so removing any one keeps the connection point; only the removal
                        // that finds a count of 1 releases it.
                        if (numEventSinkHelpers == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }

                        break;
                    }

                }
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Stores the handler in m_InitDelegate. An Init subscription and an Init2 subscription
        /// always get separate helpers and cookies.
        /// </summary>
        public void add_Init(_IModemUpdaterEvents_InitEventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IModemUpdaterEvents_SinkHelper eventSinkHelper = new _IModemUpdaterEvents_SinkHelper();

                int cookie = 0;
                m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_InitDelegate = eventHandler;

                m_aEventSinkHelpers.Add(eventSinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Matches on m_InitDelegate only, so removing an Init handler never detaches an Init2 or
        /// Progress subscription.
        /// </summary>
        public void remove_Init(_IModemUpdaterEvents_InitEventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {

                if (m_aEventSinkHelpers == null) return;
                int numEventSinkHelpers = m_aEventSinkHelpers.Count;

                for (int i = 0; i < numEventSinkHelpers; i++)
                {
                    _IModemUpdaterEvents_SinkHelper eventSinkHelper = (_IModemUpdaterEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (eventSinkHelper.m_InitDelegate != null && eventSinkHelper.m_InitDelegate.Equals(eventHandler))
                    {

                        m_aEventSinkHelpers.RemoveAt(i);

                        m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
 

                        if (numEventSinkHelpers == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }

                        break;
                    }

                }
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Like the other add_ methods, this runs Init first when the connection point is null.
        /// </summary>
        public void add_Progress(_IModemUpdaterEvents_ProgressEventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }

                _IModemUpdaterEvents_SinkHelper eventSinkHelper = new _IModemUpdaterEvents_SinkHelper();

                int cookie = 0;
                m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;
                eventSinkHelper.m_ProgressDelegate = eventHandler;

                m_aEventSinkHelpers.Add(eventSinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Matches on m_ProgressDelegate only, among helpers created by all three add_ methods of
        /// this provider.
        /// </summary>
        public void remove_Progress(_IModemUpdaterEvents_ProgressEventHandler eventHandler)
        {

            Monitor.Enter(this);

            try
            {

                if (m_aEventSinkHelpers == null) return;
                int numEventSinkHelpers = m_aEventSinkHelpers.Count;

                for (int i = 0; i < numEventSinkHelpers; i++)
                {
                    _IModemUpdaterEvents_SinkHelper eventSinkHelper = (_IModemUpdaterEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (eventSinkHelper.m_ProgressDelegate != null && eventSinkHelper.m_ProgressDelegate.Equals(eventHandler))
                    {

                        m_aEventSinkHelpers.RemoveAt(i);

                        m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
 

                        // The release depends on the total helper count for this interface, not on
                        // how many Progress helpers were present.
                        if (numEventSinkHelpers == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }

                        break;
                    }

                }
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// Stores the container for the Init lookup; no connection point exists until the first
        /// add_.
        /// </summary>
        public _IModemUpdaterEvents_EventProvider(Object container)
        {
            m_ConnectionPointContainer = (UCOMIConnectionPointContainer)container;
        }


        public void Dispose()
        {

            // Runs Finalize directly and then suppresses the garbage collector's own finalizer
            // call, in the same order as the other providers.
            Finalize();

            GC.SuppressFinalize(this);

        }
    }
}
