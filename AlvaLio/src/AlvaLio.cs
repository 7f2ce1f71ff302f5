/*
 * Declares the COM interfaces of a modem access server and the plumbing that turns its callbacks
 * into .NET events. Callers configure an ISettingManager and get an IModemAccessor from it, then
 * send string requests or hand that accessor to an IModemUpdater, while IModemUtility offers
 * standalone queries. The server reports progress by calling the dispatch-based source interfaces
 * on sink helper objects. Each sink holds a cookie and forwards every call to the delegate stored
 * for it. The event providers map each .NET event to add_/remove_ methods, and when torn down they
 * unadvise every sink by its cookie before releasing the connection point.
 */
namespace AlvaLio
{
    using System;
    using System.Runtime.InteropServices;

    // Interop declarations of the AlvaLio modem access server, as its callers use them. The coclasses
    // (SettingManagerClass, ModemUtilityClass, ModemAccessorClass, ModemUpdaterClass) come from the server.

    public interface ISettingManager
    {
        string WirelessAcePasswordAuth { get; set; }
        int Timeout { get; set; }
        int Retries { get; set; }
        /// <summary>
        /// The accessor it returns is the object that Request, Cancel and Shutdown act on, and it
        /// is also the argument UpdatePRL takes.
        /// </summary>
        IModemAccessor CreateAccessor(string method, string address, string username, string password);
    }

    public interface SettingManager : ISettingManager
    {
    }

    public interface IModemAccessor
    {
        string method { get; }
        string Request(string request);
        void Cancel();
        void Shutdown();
    }

    /// <summary>
    /// Joins the request methods with the Progress and Progress2 events, so one reference can both
    /// send requests and subscribe to their progress.
    /// </summary>
    public interface ModemAccessor : IModemAccessor, _IModemAccessorEvents_Event
    {
    }

    public interface IModemUtility
    {
        string GetCommPortList();
        string GetSMSCarrierList();
        string EthernetDiscover();
        string EncryptAESMD5(string oldPassword, string newPassword);
        bool ResetPasswordAuthCheck(string auth);
        string ResetPasswordChallenge { get; }
    }

    public interface ModemUtility : IModemUtility
    {
    }

    public interface IModemUpdater
    {
        /// <summary>
        /// Takes an accessor created through CreateAccessor; the update's progress arrives through
        /// the Init, Init2 and Progress events that ModemUpdater adds.
        /// </summary>
        void UpdatePRL(IModemAccessor accessor, string prlFile);
    }

    public interface ModemUpdater : IModemUpdater, _IModemUpdaterEvents_Event
    {
    }

    // source (event) interfaces
    [Guid("DA5FD3A3-49DA-41FA-ACF7-123419E573D0"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IModemAsyncAccessorEvents
    {
        /// <summary>
        /// Delivers a request's response string together with the object that raised it.
        /// </summary>
        void RequestComplete(object sender, string response);
    }

    /// <summary>
    /// InterfaceIsIDispatch means the server calls these methods late bound through IDispatch
    /// rather than through a vtable.
    /// </summary>
    [Guid("E3F61EAE-606B-4323-9948-384857243133"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IModemAccessorEvents
    {
        /// <summary>
        /// Progress carries a percentage and Progress2 a text message; each has its own delegate,
        /// so a caller can subscribe to either one alone.
        /// </summary>
        void Progress(object sender, int percent);
        void Progress2(object sender, string msg);
    }

    [Guid("F0E54D28-1F8D-4915-A124-076010D4133B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IModemUpdaterEvents
    {
        /// <summary>
        /// Init gives a total, Init2 a message and Progress a count done, which a caller can set
        /// against that total.
        /// </summary>
        void Init(object sender, int total);
        void Init2(object sender, string msg);
        void Progress(object sender, int done);
    }

    /// <summary>
    /// Each delegate has the same parameters as its source method, so a sink helper passes the
    /// arguments straight through.
    /// </summary>
    public delegate void _IModemAsyncAccessorEvents_RequestCompleteEventHandler(object sender, string response);
    public delegate void _IModemAccessorEvents_ProgressEventHandler(object sender, int percent);
    public delegate void _IModemAccessorEvents_Progress2EventHandler(object sender, string msg);
    public delegate void _IModemUpdaterEvents_InitEventHandler(object sender, int total);
    public delegate void _IModemUpdaterEvents_Init2EventHandler(object sender, string msg);
    public delegate void _IModemUpdaterEvents_ProgressEventHandler(object sender, int done);

    public interface _IModemAsyncAccessorEvents_Event
    {
        event _IModemAsyncAccessorEvents_RequestCompleteEventHandler RequestComplete;
    }

    public interface _IModemAccessorEvents_Event
    {
        event _IModemAccessorEvents_ProgressEventHandler Progress;
        event _IModemAccessorEvents_Progress2EventHandler Progress2;
    }

    public interface _IModemUpdaterEvents_Event
    {
        event _IModemUpdaterEvents_InitEventHandler Init;
        event _IModemUpdaterEvents_Init2EventHandler Init2;
        event _IModemUpdaterEvents_ProgressEventHandler Progress;
    }

    /// <summary>
    /// This is the object given to the connection point; the server calls RequestComplete on it.
    /// </summary>
    internal sealed class _IModemAsyncAccessorEvents_SinkHelper : _IModemAsyncAccessorEvents
    {
        /// <summary>
        /// Holds the cookie that Unadvise needs to detach this sink from the connection point.
        /// </summary>
        public int m_dwCookie;
        public _IModemAsyncAccessorEvents_RequestCompleteEventHandler m_RequestCompleteDelegate;

        public void RequestComplete(object sender, string response)
        {
            // A callback that arrives with no delegate stored is dropped without error.
            if (m_RequestCompleteDelegate != null)
                m_RequestCompleteDelegate(sender, response);
        }
    }

    /// <summary>
    /// Each callback goes only to the delegate stored for it, so a sink with only Progress set
    /// ignores Progress2.
    /// </summary>
    internal sealed class _IModemAccessorEvents_SinkHelper : _IModemAccessorEvents
    {
        public int m_dwCookie;
        public _IModemAccessorEvents_ProgressEventHandler m_ProgressDelegate;
        public _IModemAccessorEvents_Progress2EventHandler m_Progress2Delegate;

        public void Progress(object sender, int percent)
        {
            if (m_ProgressDelegate != null)
                m_ProgressDelegate(sender, percent);
        }

        public void Progress2(object sender, string msg)
        {
            if (m_Progress2Delegate != null)
                m_Progress2Delegate(sender, msg);
        }
    }

    /// <summary>
    /// Holds one delegate per updater callback; any callback whose delegate is null is ignored.
    /// </summary>
    internal sealed class _IModemUpdaterEvents_SinkHelper : _IModemUpdaterEvents
    {
        public int m_dwCookie;
        public _IModemUpdaterEvents_InitEventHandler m_InitDelegate;
        public _IModemUpdaterEvents_Init2EventHandler m_Init2Delegate;
        public _IModemUpdaterEvents_ProgressEventHandler m_ProgressDelegate;

        public void Init(object sender, int total)
        {
            if (m_InitDelegate != null)
                m_InitDelegate(sender, total);
        }

        public void Init2(object sender, string msg)
        {
            if (m_Init2Delegate != null)
                m_Init2Delegate(sender, msg);
        }

        public void Progress(object sender, int done)
        {
            if (m_ProgressDelegate != null)
                m_ProgressDelegate(sender, done);
        }
    }

    // The event providers' events forward to their add_/remove_ methods; Finalize (called by Dispose)
    // drops every advised sink.
    internal sealed partial class _IModemAsyncAccessorEvents_EventProvider
    {
        /// <summary>
        /// The event is implemented explicitly, so it can be reached only through a
        /// _IModemAsyncAccessorEvents_Event reference.
        /// </summary>
        event _IModemAsyncAccessorEvents_RequestCompleteEventHandler _IModemAsyncAccessorEvents_Event.RequestComplete
        {
            add { add_RequestComplete(value); }
            remove { remove_RequestComplete(value); }
        }

        /// <summary>
        /// Runs under the lock on this object, and the null check makes any second call return at
        /// once instead of unadvising the same cookies again.
        /// </summary>
        void Finalize()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    return;
                // Every sink is unadvised before the connection point is released, so the server
                // stops calling sinks that are about to be dropped.
                foreach (_IModemAsyncAccessorEvents_SinkHelper sink in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                // ReleaseComObject lowers the count of references the runtime wrapper holds on the
                // COM connection point.
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                // With both fields null, any later teardown call finds nothing to release.
                m_aEventSinkHelpers = null;
            }
        }
    }

    internal sealed partial class _IModemAccessorEvents_EventProvider
    {
        event _IModemAccessorEvents_ProgressEventHandler _IModemAccessorEvents_Event.Progress
        {
            add { add_Progress(value); }
            remove { remove_Progress(value); }
        }

        event _IModemAccessorEvents_Progress2EventHandler _IModemAccessorEvents_Event.Progress2
        {
            add { add_Progress2(value); }
            remove { remove_Progress2(value); }
        }

        /// <summary>
        /// Follows the same teardown order as the async provider, for the two accessor events.
        /// </summary>
        void Finalize()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    return;
                foreach (_IModemAccessorEvents_SinkHelper sink in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }

    internal sealed partial class _IModemUpdaterEvents_EventProvider
    {
        event _IModemUpdaterEvents_InitEventHandler _IModemUpdaterEvents_Event.Init
        {
            add { add_Init(value); }
            remove { remove_Init(value); }
        }

        event _IModemUpdaterEvents_Init2EventHandler _IModemUpdaterEvents_Event.Init2
        {
            add { add_Init2(value); }
            remove { remove_Init2(value); }
        }

        event _IModemUpdaterEvents_ProgressEventHandler _IModemUpdaterEvents_Event.Progress
        {
            add { add_Progress(value); }
            remove { remove_Progress(value); }
        }

        /// <summary>
        /// Follows the same teardown order, for the three updater events.
        /// </summary>
        void Finalize()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                    return;
                foreach (_IModemUpdaterEvents_SinkHelper sink in m_aEventSinkHelpers)
                    m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }
}
