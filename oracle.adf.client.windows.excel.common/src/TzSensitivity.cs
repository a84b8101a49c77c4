namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    ///  Component's capacity of time zone awareness
    /// </summary>
    public enum TzSensitivity  
    {

        /// <summary>
        ///  The component is not yet instantiated
        /// </summary>
        Unknown,

        /// <summary>
        /// The component is time zone sensitive
        /// </summary>
        Yes,

        /// <summary>
        /// The component is not time zone sensitive
        /// </summary>
        No,
    }
}
