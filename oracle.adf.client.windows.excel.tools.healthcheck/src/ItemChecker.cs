using System;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// Base of the health checkers: each checker fills one HealthCheckItem. Check starts from the
    /// not-found (Failed) state set by InitializeItemResult and lets PerformSpecificCheck raise it.
    /// </summary>
    internal abstract class ItemChecker
    {
        /// <summary>
        /// Name of the check in English, for the report.
        /// </summary>
        protected abstract string EnglishName { get; }

        /// <summary>
        /// Name of the check shown to the user.
        /// </summary>
        protected abstract string Name { get; }

        /// <summary>
        /// The item this checker fills; created anew by InitializeItemResult.
        /// </summary>
        protected HealthCheckItem Item { get; private set; }

        /// <summary>
        /// Whether the last check found problems that FixProblems can repair.
        /// </summary>
        internal virtual bool HasFixableProblems
        {
            get { return false; }
        }

        /// <summary>
        /// Repairs the problems found by the last check; does nothing by default.
        /// </summary>
        internal virtual void FixProblems()
        {
        }

        /// <summary>
        /// Runs the check and returns its item. A failure while checking is logged and leaves the
        /// result reached so far.
        /// </summary>
        internal HealthCheckItem Check()
        {
            HealthCheckLogger.Logger.LogToReport(String.Empty);
            HealthCheckLogger.Logger.LogToReport("Checking {0}.", EnglishName);
            InitializeItemResult();

            try
            {
                PerformSpecificCheck();
            }
            catch (Exception ex)
            {
                HealthCheckLogger.Logger.LogToReport(ex, "Exception caught while checking {0}.", EnglishName);
            }

            return Item;
        }

        /// <summary>
        /// Sets the item to its initial, failed state; overrides add their not-found texts.
        /// </summary>
        protected virtual void InitializeItemResult()
        {
            Item = new HealthCheckItem(EnglishName, Name, HealthCheckResult.Failed, String.Empty, String.Empty, String.Empty);
        }

        /// <summary>
        /// Performs the check proper and sets the item's result, comments and help text.
        /// </summary>
        protected abstract void PerformSpecificCheck();
    }
}
