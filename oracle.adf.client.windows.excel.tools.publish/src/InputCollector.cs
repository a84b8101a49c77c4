/*
 * Holds the input and output workbook paths taken from the command line; both start null and are
 * set only by the argument parser.
 */
using oracle.adf.client.windows.common.logging;

namespace oracle.adf.client.windows.excel.tools.publish
{
    internal class InputCollector
    {
        private string m_inputWorkbookName = null;

        private string m_outputWorkbookName = null;

        #region Internal Methods

        /// <summary>
        /// Valid once both paths are non-null; an empty string still passes, because only null is
        /// checked.
        /// </summary>
        internal bool IsInputValid()
        {
            return this.InputWorkbook != null && this.OutputWorkbook != null;
        }

        #endregion

        #region Properties

        internal string InputWorkbook
        {
            get { return this.m_inputWorkbookName; }
            set { this.m_inputWorkbookName = value; }
        }

        internal string OutputWorkbook
        {
            get { return this.m_outputWorkbookName; }
            set { this.m_outputWorkbookName = value; }
        }

        #endregion
    }
}
