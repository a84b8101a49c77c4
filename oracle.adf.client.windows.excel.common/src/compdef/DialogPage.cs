/*
 * Definition holding a page reference string for dialog actions. Its display summary is that
 * string, or empty when the string is unset, so CompDef.ToString falls back to object's ToString.
 */
using System.ComponentModel;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [SupportsConfigValidationAttribute]
    [TypeConverter(typeof(DialogPageConverter))]
    public class DialogPage : CompDef
    {
        public string Page { get; set; }

        internal override string GetDisplaySummary()
        {
            return Page ?? string.Empty;
        }
    }
}
