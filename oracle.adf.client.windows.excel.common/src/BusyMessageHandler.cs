using System;
using System.Threading;
using System.Windows.Forms;

using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.workbook;

namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    /// Helper component for creating a waiting dialog (tooltip) that is displayed when one
    /// or more Excel objects are launched.
    /// </summary>
    public sealed class BusyMessageHandler
    {
        #region  Public methods

        /// <summary>
        /// Creates the instance of BusyMessageHandler.
        /// </summary>
        /// <param name="message"> the message that will be displayed in the tooltip, cannot be null </param>
        /// <param name="title"> the title of the tooltip.</param>
        public BusyMessageHandler(string message, string title, StartupMode mode)
        {
            m_message = message;
            m_title = title;
            m_workbookMode = mode;
        }

        /// <summary>
        /// Displays the busy message dialog.  A thread is started to create and manage
        /// the dialog messages.  This call will block until the dialog is displayed
        /// successfully or until a timeout has occurred.
        /// </summary>
        /// <remarks>The synchronization here can deadlock if misused.
        /// This method should be called before opening a workbook, consequently opening
        /// worksheets from a UI thread.
        /// The DisplayDialog() will create and display the message UI, which currently
        /// happens on the main (UI) thread.
        /// Use open to block on an event, which DisplayDialog() will signal after 
        /// creating the thread with the UI to display (ie: created MessageBox).
        /// This should be called from a different thread that is not the UI thread, 
        /// calling this on the UI thread could result in a deadlock.  The method to 
        /// display the MessageBox shares the UI thread with open to allow the MessageBox
        /// to render and display.
        /// </remarks>
        public void DisplayDialog()
        {
            // In headless mode no thread or form is created, so DialogDisplayed is never set and
            // CloseDialog returns at once because no dialog was stored.
            if (MsgUtils.HeadlessMode)
            {
                Logger.CommonLogger.LogInfo(StringHelper.SafeFormat("Headless BusyMessage title: {0}, message {1}", m_title, m_message));
                return;
            }
            // The events and end time are reset under the same lock the dialog thread takes, so a
            // signal left over from an earlier call cannot release this wait early.
            lock (this)
            {
                m_dialogCreated.Reset();
                m_dialogDisplayed.Reset();
                m_dialogDisplayEndTime = 0;

                // The dialog runs its own message loop on a separate thread, so the caller stays
                // free to open workbooks while the message is shown.
                m_backgroundThread = new Thread(new ParameterizedThreadStart(BusyMessageThread));
                m_backgroundThread.Start(this);
            }

            // wait for the dialog to be created
            DialogCreated.WaitOne();

            // wait for the dialog to be displayed
            if (DialogDisplayed.WaitOne(DisplayTimeoutMillis, true))
            {
                // This records the earliest time CloseDialog may close the form. With the default
                // interval of 500 ms, a display at tick 10,000 ms sets the end time to 10,500 ms.
                m_dialogDisplayEndTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond + BusyMessageTimerInterval;
            }
            else
            {
                // If the form is not shown within five seconds, it is torn down so the thread and
                // form do not linger.
                CloseDialog();
            }
        }

        /// <summary>
        /// Hides the Busy message window.
        /// </summary>
        /// <remarks>
        /// <para>DisplayDialog() must be called before this method or it will not do anything.</para>
        /// </remarks>
        public void CloseDialog()
        {
            // This takes the same lock as DisplayDialog and the dialog thread, so a close cannot
            // overlap the creation of the form.
            Thread backgroundThread;
            lock (this)
            {
                // check if the dialog is visible if not then unnecessary to close it
                if (m_busyMessageDialog == null)
                {
                    return;
                }

                // in case where the processing is fast and the message window is displayed and closed
                // immediately, wait until the message window has had a chance to display
                long tickCount = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                // This is a minimum display time, so a very fast operation does not produce a
                // flicker. The sleep holds the lock, so the property getters block until it ends.
                if (tickCount < m_dialogDisplayEndTime)
                {
                    // The cast cannot overflow: the difference is at most
                    // BusyMessageTimerInterval, which is an int.
                    Thread.Sleep((int)(m_dialogDisplayEndTime - tickCount));
                    m_dialogDisplayEndTime = 0;
                }

                // close the dislayed form
                BusyMessageDialog busyDialog = m_busyMessageDialog;
                if (busyDialog.IsHandleCreated)
                {
                    busyDialog.BeginInvoke(new MethodInvoker(busyDialog.Close));
                }
                else
                {
                    busyDialog.Shown += delegate { busyDialog.Close(); };
                }
                // The field is cleared before the join, so a second CloseDialog returns early at
                // the null check.
                m_busyMessageDialog = null;
                backgroundThread = m_backgroundThread;
                m_backgroundThread = null;
            }

            // A thread that fails to stop in time is only logged. The reference is dropped
            // either way, and nothing aborts the thread.
            if ( ! backgroundThread.Join(TerminateTimeoutMillis))
            {
                if (Logger.CommonLogger.IsVerbose)
                {
                    string arg
                        = String.Format("BusyMessageHandler.CloseDialog: timed out after {0} ms", TerminateTimeoutMillis);
                    Logger.CommonLogger.LogVerbose(arg);
                }

            }
        }
        #endregion

        #region  Public properties

        /// <summary>
        /// This is set by the dialog thread once the form object exists. DisplayDialog waits on it
        /// with no timeout.
        /// </summary>
        public AutoResetEvent DialogCreated
        {
            get
            {
                AutoResetEvent dialogCreated;
                lock (this)
                {
                    dialogCreated = m_dialogCreated;
                }

                return dialogCreated;
            }
        }

        /// <summary>
        /// When this event becomes set then the busy message has been displayed.
        /// </summary>
        public AutoResetEvent DialogDisplayed
        {
            get
            {
                AutoResetEvent dialogDisplayed;
                lock (this)
                {
                    dialogDisplayed = m_dialogDisplayed;
                }

                return dialogDisplayed;
            }
        }

        /// <summary>
        /// Gets the text that is currently being displayed on the Modeless Busy dialog
        /// </summary>
        public string Message
        {
            get
            {
                string message;
                lock (this)
                {
                    message = m_message;
                }

                return message;
            }
        }



        /// <summary>
        /// Gets the title that is currently being displayed on the Modeless Busy dialog
        /// </summary>
        public string Title
        {
            get
            {
                string title;
                lock (this)
                {
                    title = m_title;
                }

                return title;
            }
        }

        /// <summary>
        /// Gets/Sets the time interval in milliseconds between which the messages
        /// in the tooltip would get updated.
        /// </summary>
        public int BusyMessageTimerInterval
        {
            get
            {
                int timerInterval;
                lock (this)
                {
                    timerInterval = m_timeInterval;
                }

                return timerInterval;
            }
            set
            {
                lock (this)
                {
                    // Negative values are clamped to zero, which removes the minimum display time.
                    m_timeInterval = value < 0 ? 0 : value;
                }
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// The STAThread attribute has effect only on an entry point. It does not set the apartment
        /// of a thread created with new Thread.
        /// </summary>
        [STAThread]
        private static void BusyMessageThread(Object arg)
        {
            BusyMessageHandler handler = arg as BusyMessageHandler;
            if (handler == null)
            {
                return;
            }

            // These calls affect only forms created after them. They must come before the
            // BusyMessageDialog is constructed.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Make sure the incoming thread culture (the thread that opens the Excel application)
            // doesn't interfere with relative positioning of labels and controls in this thread. 
            DialogUtils.UpdateCulture(handler.m_workbookMode);

            BusyMessageDialog busyDialog = null;

            lock (handler)
            {
                // The form is created on this thread, so its handle belongs to this thread. This
                // is why CloseDialog must close it through BeginInvoke.
                handler.m_busyMessageDialog = new BusyMessageDialog(handler);

                // This signal is sent while the lock is held. The waiting caller resumes only
                // after the form reference has been published.
                handler.m_dialogCreated.Set();
                busyDialog = handler.m_busyMessageDialog;
            }

            try
            {
                // After this returns, the call stack of this thread is empty,
                // which means when the MainLoop returns, this thread dies.
                busyDialog.ShowDialog(ParentWindow.GetInstance);
            }
            finally
            {
                // ShowDialog does not dispose the form when it closes, so it is disposed here.
                // Control then returns and the thread ends.
                busyDialog.Dispose();
            }
        }


        #endregion

        #region Private member variables

        private string m_message;
        private string m_title;

        private BusyMessageDialog m_busyMessageDialog;

        /// <summary>
        /// The default minimum display time is half a second.
        /// </summary>
        private int m_timeInterval = 500;
        private Thread m_backgroundThread;



        AutoResetEvent m_dialogCreated = new AutoResetEvent(false);
        AutoResetEvent m_dialogDisplayed = new AutoResetEvent(false);
        long m_dialogDisplayEndTime = 0L;

        StartupMode m_workbookMode;

        // wait-time before checking that a thread has appropriately terminated
        private const int DisplayTimeoutMillis = 5000;
        /// <summary>
        /// This is how long CloseDialog waits for the dialog thread to end after asking the form to
        /// close.
        /// </summary>
        private const int TerminateTimeoutMillis = 5000;
        #endregion
    }

    internal sealed partial class BusyMessageDialog : Form
    {
        internal BusyMessageDialog(BusyMessageHandler handler)
        {
            m_handler = handler;
            InitializeComponent();
            // The culture is configured after InitializeComponent, so it applies to the controls
            // that method has just created.
            MsgUtils.ConfigureCulture(this);

            // The label width is capped before its text is set. Long messages then truncate with
            // an ellipsis instead of widening the form beyond the screen.
            MsgUtils.AdjustMaxWidthToScreen(m_statusMessage);
            Text = m_handler.Title;
            m_statusMessage.Text = m_handler.Message;
        }

        protected override void OnShown(System.EventArgs e)
        {
            // This signal is raised once the form is first shown. It releases the timed wait in
            // DisplayDialog.
            m_handler.DialogDisplayed.Set();
            base.OnShown(e);
        }

        private BusyMessageHandler m_handler;
    }
}
