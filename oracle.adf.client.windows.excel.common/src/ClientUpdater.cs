namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    /// An updater to check for and install auto-update of desktop client.
    /// </summary>
    public abstract class ClientUpdater
    {
        /// <summary>
        /// Updates deployment.
        /// </summary>
        public abstract void Update();

        /// <summary>
        /// Checks for new update and prompt to install if needed.
        /// </summary>
        public abstract void CheckVersionsAndUpdate();

        /// <summary>
        /// Check for the updater is enabled.
        /// </summary>
        /// <returns>true if enabled, false otherwise</returns>
        public abstract bool IsEnabled { get; }

        /// <summary>
        /// The tooltip text for updating.
        /// </summary>
        /// <value>The tooltip text</value>
        public abstract string UpdateText { get; }
    }
}
