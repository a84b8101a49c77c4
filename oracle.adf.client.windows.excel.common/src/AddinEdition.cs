using oracle.adf.client.windows.common.ui;

namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    /// Keeps track of the ADFdi edition running.
    /// </summary>
    public enum AddinEdition
    {
        /// <summary>
        /// Designer covers design-time; Runtime covers the run-only add-in.
        /// </summary>
        Designer,
        Runtime,
    }


}
