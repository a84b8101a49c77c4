using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Defines options for <code>ComponentAction</code> elements.
    /// </summary>
    [TypeConverter(typeof(ComponentActionOptionsConverter))]
    [ExportInclude(typeof(DeleteFlaggedRowsOptions))]
    [XmlInclude(typeof(DeleteFlaggedRowsOptions))]
    public abstract class ComponentActionOptions : CompDef
    {
    }
}
