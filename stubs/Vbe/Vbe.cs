// Stand-in for the spreadsheet host's VBA project library (Microsoft.Vbe.Interop): a workbook's
// project components, which the suite only touches to have the sheets' code names filled in.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;

namespace Microsoft.Vbe.Interop
{
    public interface VBProject
    {
        VBComponents VBComponents { get; }
    }

    public interface VBComponents : IEnumerable
    {
        int Count { get; }
        VBComponent Item(object index);
    }

    public interface VBComponent
    {
        string Name { get; }
    }

    /// <summary>The components Excel gives every workbook: ThisWorkbook, then one per sheet under its code name.</summary>
    internal sealed class VBProjectObject : VBProject, VBComponents
    {
        private readonly List<VBComponentObject> m_components;

        internal VBProjectObject(WorkbookObject book)
        {
            m_components = new[] { "ThisWorkbook" }.Concat(book.Sheets.Select(s => s.Code)).Select(n => new VBComponentObject(n)).ToList();
        }

        public VBComponents VBComponents { get { return this; } }
        public int Count { get { return m_components.Count; } }

        public VBComponent Item(object index)
        {
            string name = index as string;
            return name != null ? m_components.First(c => c.Name == name) : m_components[System.Convert.ToInt32(index) - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return m_components.ToList().GetEnumerator();
        }
    }

    internal sealed class VBComponentObject : VBComponent
    {
        internal VBComponentObject(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
