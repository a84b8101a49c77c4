using Excel = Microsoft.Office.Interop.Excel;

namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// Singleton class that servers as a workbook context for the active workbook. Maintains the current
    /// workbook object.
    /// </summary>
    public sealed class WorkbookContext
    {
        #region fields
        /// <summary>
        /// One shared lock guards both the read and the write of the singleton.
        /// </summary>
        private static readonly object s_lock = new object();
        /// <summary>
        /// Volatile so a reference set on one thread is seen by readers on others.
        /// </summary>
        private static volatile WorkbookContext s_instance;
        private Excel.Workbook m_workbook;
        #endregion

        #region constructors
        /// <summary>
        /// Constructor accepts a Workbook object.
        /// </summary>
        /// <param name="workbook">the Excel workbook object</param>
        public WorkbookContext(Excel.Workbook workbook)
        {
            // The constructor does not register the instance; callers must assign it to Current.
            m_workbook = workbook;
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the singleton instance of the workbook context.
        /// </summary>
        public static WorkbookContext Current
        {
            get
            {
                lock (s_lock)
                {
                    return s_instance;
                }
            }
            set
            {
                lock (s_lock)
                {
                    s_instance = value;
                }
            }
        }   // Current

        /// <summary>
        /// Returns the workbook object.
        /// </summary>
        public static Excel.Workbook Workbook
        {
            get
            {
                // Throws NullReferenceException if Current has not been set yet.
                return Current.m_workbook;
            }
        }
        #endregion
    }       // WorkbookContext
}           // namespace
