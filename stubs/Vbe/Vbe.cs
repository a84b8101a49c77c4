// Stand-in for the spreadsheet host's VBA project library (Microsoft.Vbe.Interop): a workbook's
// project components, which the suite only touches to have the sheets' code names filled in.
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
        public VBComponents VBComponents { get { return this; } }

        public VBComponent Item(object index)
        {
            return new VBComponentObject();
        }

        private sealed class VBComponentObject : VBComponent
        {
        }
    }
}
