/*
 * Concrete, exportable confirmation action. Its prompt, title, button labels and display summary
 * all come from ActionSetConfirmGroup, and its constructor sets nothing.
 */
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [ExportType("confirmation-action")]
    [SupportsConfigValidation]
    [LegalAction]
    public class Confirmation : ActionSetConfirmGroup
    {
        public Confirmation()
        {
        }
    }
}
