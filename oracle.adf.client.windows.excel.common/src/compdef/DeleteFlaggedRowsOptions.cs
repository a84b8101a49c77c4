namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// configures options for the DeleteFlagged variant of <code>ComponentAction</code>.
    /// </summary>
    public class DeleteFlaggedRowsOptions: ComponentActionOptions
    {
        /// <summary>
        /// when <code>true</code>, action will abort upon failure; otherwise 
        /// it will attempt to continue deleting remaining flagged rows.
        /// </summary>
        public DeleteFlaggedRowsOptions()
        {
            // True is the default. IsDefault relies on this, so the constructor and IsDefault must
            // change together.
            AbortOnFailure = true;
        }

        [LocalizedCategory("Behavior")]
        [LocalizedDescription("DeleteFlaggedOptions.AbortOnFailure")]
        public bool AbortOnFailure { get; set; }

        /// <summary>
        /// A default instance (AbortOnFailure true) counts as default for CompDef.IsNullOrDefault.
        /// </summary>
        internal override bool IsDefault
        {
            get
            {
                return AbortOnFailure;
            }
        }
    }
}
