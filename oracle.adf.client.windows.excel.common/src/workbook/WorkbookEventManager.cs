using System;
using System.Collections.Generic;
using oracle.adf.client.windows.common.ui;
using XLWorkbook = Microsoft.Office.Interop.Excel.Workbook;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// Carries the workbook an event refers to, so one handler can serve many workbooks.
    /// </summary>
    public class WorkbookEventArgs : EventArgs
    {
        private ExcelWorkbook m_workbook;


        public WorkbookEventArgs(XLWorkbook workbook) : this(ExcelWorkbook.Wrap(workbook))
        {
        }

        public WorkbookEventArgs(ExcelWorkbook workbook)
        {
            // The reference is kept as passed; null is not rejected here.
            this.m_workbook = workbook;
        }

        public ExcelWorkbook Workbook
        {
            get { return this.m_workbook; }
        }

    }

    /// <summary>
    /// Singleton responsible for propagating workbook-specific events.
    /// </summary>
    /// <remarks>
    ///
    /// <para>
    /// An app-level point to which classes can ask to receive workbook event
    /// notifications.
    /// </para>
    /// 
    /// <para>
    /// Client subscribes to/unsubscribes from notifications for a specific workbook,
    /// and for a specific event. This will only trigger an event to the client
    /// if the event notification came for the event that client registed for.
    /// </para> 
    /// 
    /// <para>
    /// Implementation is thread safe.
    /// </para>
    ///
    /// </remarks>
    public sealed class WorkbookEventManager
    {
        /// <summary>
        /// In Excel, there have been cases where in the retry context there are
        /// two instances of events singleton per-workbook. This singleton tries
        /// to lazily allocate the singleton. It still does not address the issue
        /// completely because we cannot guarantee that AppInfoSingleton is
        /// not re-instantiated after the first retiree.
        /// </summary>
        private static readonly Object s_lock = new Object();

        /// <summary>
        /// Volatile so a thread reading outside the lock never sees a reference to an instance that
        /// is not fully constructed.
        /// </summary>
        private static volatile WorkbookEventManager s_instance;

        private WorkbookEventManager()
        {
        }

        public static WorkbookEventManager Instance
        {
            get 
            {
                // Implement the double-checked lock idiom.
                if (s_instance == null)
                {
                    // Although it is enough to synchronize on an instance of Object
                    // because a singleton object is used, the static s_lock is used
                    // for better performance: based on the C# spec if we sync on
                    // the same dynamically allocated object throughout our code that
                    // would be less-than-desireable because the compiler has no way
                    // of knowing if the object is being used w/o tracking all the code
                    // in the assembly.
                    lock (s_lock)
                    {
                        // Need to double check for null because multiple threads
                        // can enter the lock block if they released the lock before
                        // one of them created the instance
                        if (s_instance == null)
                        {
                            // Only reached once per process while s_lock is held, so every caller
                            // gets the same instance.
                            s_instance = new WorkbookEventManager();
                        }
                    }
                }

                return s_instance; 
            }
        }


        #region Event subscription

        // Using CSharp events design pattern. See http://msdn2.microsoft.com/en-us/library/db0etfhe(VS.71).aspx
        private System.EventHandler<WorkbookEventArgs> m_workbookActivate;
        /// <summary>
        /// Occurs when a specific workbook is activated. 
        /// </summary>
        public event System.EventHandler<WorkbookEventArgs> WorkbookActivate
        {
            // Synchronized accessors lock the instance, so concurrent subscribe and unsubscribe
            // calls cannot lose a delegate while combining.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.m_workbookActivate += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.m_workbookActivate -= value; }
        }

        /// <summary>
        /// App-level handler: fires for every workbook, unlike the per-workbook dictionaries below.
        /// </summary>
        private System.EventHandler<WorkbookEventArgs> m_workbookDeactivate;
        /// <summary>
        /// Occurs  when a specific workbook is deactivated.
        /// </summary>
        public event System.EventHandler<WorkbookEventArgs> WorkbookDeactivate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.m_workbookDeactivate += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.m_workbookDeactivate -= value; }
        }

        private System.EventHandler<WorkbookEventArgs> m_workbookOpen;
        /// <summary>
        /// Occurs  when a specific workbook is opened.
        /// </summary>
        public event System.EventHandler<WorkbookEventArgs> WorkbookOpen
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.m_workbookOpen += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.m_workbookOpen -= value; }
        }

        private System.EventHandler<WorkbookEventArgs> m_workbookBeforeClose;
        /// <summary>
        /// Occurs just before a specific workbook is closed.
        /// </summary>
        public event System.EventHandler<WorkbookEventArgs> WorkbookBeforeClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.m_workbookBeforeClose += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.m_workbookBeforeClose -= value; }
        }

        /// <summary>
        /// This dictionaries are used to hold subscribers' handlers for each workbook.
        /// Note that for a same workbook (file path) 2 XLWorkbook objects can never exist at the
        /// same time in the same process (runtime doesn't handle this), so therefore
        /// XLWorkbook objects are unique in the dictionary (taking item[workbook] returns 
        /// the same list for the same workbook path).
        /// </summary>
        private Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>>
            m_workbookActivateHandlers = new Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>>();
        /// <summary>
        /// Each dictionary maps a workbook to the handlers subscribed for that one event type only.
        /// </summary>
        private Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>>
            m_workbookDeactivateHandlers = new Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>>();
        private Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>> 
            m_workbookOpenHandlers = new Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>>();
        private Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>> 
            m_workbookBeforeCloseHandlers = new Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>>();

        /// <summary>
        /// Add a workbook event handler in a workbook-specific event.
        /// </summary>
        /// <param name="workbook">the workbook</param>
        /// <param name="type">the specific workbook event the handler is subscribing for</param>
        /// <param name="handler">the subscriber handler</param>
        public void AddWorkbookEventHandler( XLWorkbook workbook, WorkbookEventType type, System.EventHandler<WorkbookEventArgs> handler )
        {
            // Debug-only checks; in release builds a null workbook would fail in Dictionary lookup
            // and a null handler would be stored.
            System.Diagnostics.Debug.Assert(workbook != null);
            System.Diagnostics.Debug.Assert(handler != null);

            // An unknown event type yields null here, so dict.TryGetValue below would throw.
            Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>> dict = GetWorkbookHandlerList(type);
            string handlerDict = type.ToString();

            List<System.EventHandler<WorkbookEventArgs>> list;
            // The list is created on first subscription and is never removed, even when it becomes
            // empty.
            if (!dict.TryGetValue(workbook, out list))
            {
                list = new List<System.EventHandler<WorkbookEventArgs>>();
                dict.Add( workbook, list );
            }
            // Duplicates are allowed; adding the same handler twice makes it run twice per event.
            list.Add(handler);

            Log("Added workbook level handler.", workbook, handlerDict, handler);
        }

        /// <summary>
        /// Remove a workbook event handler previously added for a given
        /// workbook. It removes just the event handler that was previously
        /// added and for the given event handler.
        /// </summary>
        /// <param name="workbook">the workbook</param>
        /// <param name="type">the specific workbook event the handler is subscribing for</param>
        /// <param name="handler">the subscriber handler</param>
        public void RemoveWorkbookEventHandler( XLWorkbook workbook, WorkbookEventType type, System.EventHandler<WorkbookEventArgs> handler )
        {
            // Same preconditions as AddWorkbookEventHandler.
            System.Diagnostics.Debug.Assert(workbook != null);
            System.Diagnostics.Debug.Assert(handler != null);

            Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>> dict = GetWorkbookHandlerList(type);
            string handlerDict = type.ToString();

            List<System.EventHandler<WorkbookEventArgs>> list;
            // A workbook with no subscriptions for this type is not an error; the call just
            // returns.
            if (!dict.TryGetValue(workbook, out list))
            {
                // Ignore attempt to remove otherwise
                Logger.CommonLogger.LogVerbose(
                    "Ignoring attempt to remove handler that is not present.",
                    workbook,
                    handlerDict,
                    handler);
                return;
            }

            // List.Remove drops only the first matching entry, so a handler added twice needs two
            // removals.
            if (list.Remove(handler))
            {
                Logger.CommonLogger.LogVerbose(
                    "Removed workbook level handler.",
                    workbook,
                    handlerDict,
                    handler);
            }
            else
            {
                // Reaching here means the workbook has a list but this handler is not in it.
                Log("Failed to remove workbook level handler.", workbook, handlerDict, handler);
            }
        }

        /// <summary>
        /// Removes every workbook-level handler of the workbook (when it closes).
        /// </summary>
        public void RemoveWorkbookEventHandlers(ExcelWorkbook workbook)
        {
            foreach (WorkbookEventType type in new[] { WorkbookEventType.Activate, WorkbookEventType.Deactivate, WorkbookEventType.Open, WorkbookEventType.BeforeClose })
            {
                if (GetWorkbookHandlerList(type).Remove(workbook.InteropWorkbook))
                {
                    Logger.CommonLogger.LogVerbose("Removed the workbook level handlers of {0}", type);
                }
            }
        }

        public void AddWorkbookEventHandler(ExcelWorkbook workbook, WorkbookEventType type, System.EventHandler<WorkbookEventArgs> handler)
        {
            AddWorkbookEventHandler(workbook.InteropWorkbook, type, handler);
        }

        public void RaiseWorkbookEvent(ExcelWorkbook workbook, WorkbookEventType type)
        {
            RaiseWorkbookEvent(workbook.InteropWorkbook, type);
        }

        /// <summary>
        /// Raise global workbook app-level and workbook-level events. Tough exceptions
        /// in event handlers will be caught and reported, so no exception will be propagated to callers.
        /// </summary>
        /// <param name="workbook">the workbook</param>
        /// <param name="type">the specific workbook event</param>
        public void RaiseWorkbookEvent(XLWorkbook workbook, WorkbookEventType type)
        {
            string source = type.ToString();

            // App-level subscribers run before the per-workbook ones for every event.
            RaiseAppLevelEvent(workbook, GetAppHandler(type), source);
            // Each raise helper catches its own exceptions, so a failing app-level handler does
            // not stop the workbook-level ones.
            RaiseWorkbookLevelEvent(workbook, GetWorkbookHandlerList(type), source);
        }

        #endregion

        #region Internal stuff

        /// <summary>
        /// Calls the app-level subscribers' handlers
        /// </summary>
        /// <param name="subscriberHandlers">the list of subscriber event handlers</param>
        private void RaiseAppLevelEvent(XLWorkbook workbook, System.EventHandler<WorkbookEventArgs> subscriberHandlers, string source)
        {
            // Any exception from a handler is reported and swallowed; later delegates in the
            // multicast chain are skipped.
            try
            {
                if (subscriberHandlers != null)
                {
                    // The delegate was read once by GetAppHandler, so unsubscribing during the
                    // call does not affect this invocation.
                    subscriberHandlers(this, new WorkbookEventArgs(workbook));
                }
            }
            catch (Exception ex)
            {
                MsgUtils.ReportError(source, ex);
            }
        }

        /// <summary>
        /// Calls the workbook-level subscribers' handlers
        /// </summary>
        /// <param name="subscriberHandlers">the dictionary of subscriber event handlers, keyed by workbook</param>
        private void RaiseWorkbookLevelEvent(XLWorkbook workbook, Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>> subscriberDict, string source)
        {
            try
            {
                List<System.EventHandler<WorkbookEventArgs>> handlers;
                // No subscriptions for this workbook means nothing to raise.
                if (!subscriberDict.TryGetValue(workbook, out handlers))
                {
                    return;
                }

                WorkbookEventArgs args = new WorkbookEventArgs(workbook);

                // Take a copy since otherwise we get an unhandled exception when the
                // workbook-closed handler removes handlers from the list
                foreach (System.EventHandler<WorkbookEventArgs> handler in handlers.ToArray())
                {
                    // One shared args object is passed to every handler. An exception here ends
                    // the loop, so remaining handlers are not called.
                    handler(this, args);
                }
            }
            catch (Exception ex)
            {
                MsgUtils.ReportError(source, ex);
            }
        }

        /// <summary>
        /// Reading Name goes through the Excel object, so logging needs a live workbook.
        /// </summary>
        private void Log(string message, XLWorkbook workbook, string dictionary, System.EventHandler<WorkbookEventArgs> handler)
        {
            Logger.CommonLogger.LogVerbose(
                "{0} Workbook: {1}, Dict: {2}, Handler: {3}:{4}",
                message,
                ((Microsoft.Office.Interop.Excel._Workbook)workbook).Name,
                dictionary,
                handler.Target,
                handler.Method);
        }

        /// <summary>
        /// Returns null for unrecognised types; callers that dereference it will throw.
        /// </summary>
        private Dictionary<XLWorkbook, List<System.EventHandler<WorkbookEventArgs>>> GetWorkbookHandlerList(WorkbookEventType type)
        {
            switch (type)
            {
                case WorkbookEventType.Activate:
                    return m_workbookActivateHandlers;

                case WorkbookEventType.BeforeClose:
                    return m_workbookBeforeCloseHandlers;

                case WorkbookEventType.Deactivate:
                    return m_workbookDeactivateHandlers;

                case WorkbookEventType.Open:
                    return m_workbookOpenHandlers;
                // Logged only at verbose level; there is no exception at this point.
                default:
                    Logger.CommonLogger.LogVerbose("ignoring unknown event type: {0}", type.ToString());
                    return null;
            }
        }

        /// <summary>
        /// Returns a snapshot of the current multicast delegate, or null when there are no
        /// subscribers.
        /// </summary>
        private System.EventHandler<WorkbookEventArgs> GetAppHandler(WorkbookEventType type)
        {
            switch (type)
            {
                case WorkbookEventType.Activate:
                    return this.m_workbookActivate;

                case WorkbookEventType.BeforeClose:
                    return this.m_workbookBeforeClose;

                case WorkbookEventType.Deactivate:
                    return this.m_workbookDeactivate;

                case WorkbookEventType.Open:
                    return this.m_workbookOpen;
                default:
                    Logger.CommonLogger.LogVerbose("ignoring unknown event type: {0}", type.ToString());
                    return null;
            }
        }

        #endregion 

    }
}
