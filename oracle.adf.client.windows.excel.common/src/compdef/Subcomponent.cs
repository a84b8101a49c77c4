using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// File: Subcomponent.cs
    /// Abstract Base class for a  component that is capable of being mapped as the root element
    /// of a column or row named range.
    /// </summary>
    [SupportsConfigValidation(false)]
    [ValidationComment("validation not supported - abstract class")]
    [ExportInclude(new [] {typeof(ModelDrivenColumnComponent), typeof(TreeNodeList), typeof(OutputText), typeof(InputText), typeof(InputDateDef)})]
    [XmlInclude(typeof(ModelDrivenColumnComponent))]
    [XmlInclude(typeof(TreeNodeList))]
    [XmlInclude(typeof(ListOfValues))]
    [XmlInclude(typeof(OutputText))]
    [XmlInclude(typeof(InputText))]
    [XmlInclude(typeof(InputDateDef))]
    [TypeConverter(typeof(SubcomponentConverter))]
    abstract public class Subcomponent : CompDef
    {
    }
}
