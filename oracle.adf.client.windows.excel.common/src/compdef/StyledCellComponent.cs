using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// File: StyledCellComponent
    /// Abstract sub-class of CellComponent that adds a style and a tooltip.
    /// </summary>
    [SupportsConfigValidation(false)]
    [ValidationComment("validation not supported - abstract class")]
    abstract public class StyledCellComponent : CellComponent
    {
        /// <summary>
        /// Gets or sets the style-to-apply expression for this component at runtime. 
        /// Export element name is 'style'
        /// </summary>
        [ExportElement("style")]
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("StyledCellComponent.StyleName")]
        [NoValidationRules("empty is OK; see StyleExpression")]
        public StyleExpression StyleName { get; set; }

        /// <summary>
        /// Gets or sets the tooltip to display on this component at runtime
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("FormComponent.Tooltip")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Tooltip { get; set; }
    } // class
}
