// Stand-in for the spreadsheet host's VBA project library (Microsoft.Vbe.Interop): a workbook's
// project components, which the suite only touches to have the sheets' code names filled in.
using System;
using Microsoft.Office.Interop.Excel;

namespace Microsoft.Vbe.Interop
{
    public interface VBProject
    {
        VBComponents VBComponents { get; }
    }

    public interface VBComponents
    {
        VBComponent Item(object index);
    }

    public interface VBComponent
    {
    }

    /// <summary>The components Excel gives every workbook: ThisWorkbook, then one per sheet. The stand-in gives
    /// each sheet its code name when the sheet is made, so touching them changes nothing.</summary>
    internal sealed class VBProjectObject : VBProject, VBComponents
    {
        private readonly int m_count;

        internal VBProjectObject(WorkbookObject book)
        {
            m_count = 1 + book.Sheets.Count;
        }

        public VBComponents VBComponents { get { return this; } }

        /// <summary>By 1-based position; COMException DISP_E_BADINDEX past the last.</summary>
        public VBComponent Item(object index)
        {
            int i = Convert.ToInt32(index);
            if (i < 1 || i > m_count)
            {
                throw ComErrors.NoItem();
            }
            return new VBComponentObject();
        }

        private sealed class VBComponentObject : VBComponent
        {
        }
    }
}
