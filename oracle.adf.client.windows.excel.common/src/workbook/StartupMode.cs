using System.Windows.Forms;

namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// <p>The possible startup modes for the active AdfDi Solution Deployment Project.</p> 
    /// 
    /// <p>This value controls the runtime behavior of the ADFdi application. For example, the value <code>
    /// StartupMode.Designtime</code> indicates that ADFdi is running for template design purposes. In this case,
    /// some runtime aspects of AdfDi will be unavailable, and will be disabled. To customize various runtime
    /// behaviors, consult the value using <code>DataManager.StartupMode</code>.</p>
    /// </summary>
    public enum StartupMode
    {
        /// <summary>
        /// No startup mode exists for the current <code>Workbook</code>. This indicates that the <code>Workbook</code> 
        /// is no longer valid (that is, the Workbook has been deleted), and the <code>DataManager.StartupMode</code> 
        /// value for it is obsolete.
        /// </summary>
        None = 0, 

        /// <summary>
        /// Runtime features, such as View, Update, Create, or Delete, are disabled. Use these settings for 
        /// template design purposes, such as working with custom formulas, etc.
        /// 
        /// In addition, when the active mode is <code>Designtime</code>, VBA is enabled, and the <code>
        /// Workbook</code> object model, normally disabled at Runtime, will become available.
        /// </summary>
        Designtime = 1,

        /// <summary>
        /// This mode is used to develop and test the custom template. In <code>Test</code> mode, the Excel 
        /// ribbon tab for AdfDi is not available, and the template is stripped of all hidden data.
        /// </summary>
        Test = 2,

        /// <summary>
        /// This mode is the default, the one most commonly used, because this mode enables all runtime 
        /// features. Typically, most ADFdi templates are assigned to the Runtime startup mode.
        /// 
        /// In <code>Runtime</code> mode, the <code>Workbook</code> object model is not available, and VBA is not available.
        /// </summary>
        Runtime = 3,

        // The names the add-in and DialogUtils use (stored modes: DT = Designtime, TST = Test, RT = Runtime).
        Unknown = None,
        NonIntegrated = None,
        NotSupported = None,
        Designer = Designtime,
        Design = Designtime,
        Tester = Test,
        Prepare = Test,
        Update = Runtime
    }
}
