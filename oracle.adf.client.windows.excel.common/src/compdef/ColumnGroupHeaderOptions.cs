using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// File: ColumnGroupHeaderOptions.cs
    /// Box for information describing the optional single-row merged group header
    /// associated with a column. This header displays just above the column label row (header).
    /// </summary>
    [SupportsConfigValidation]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class ColumnGroupHeaderOptions : CompDef
    {
        #region Properties

        /// <summary>
        /// Defines the unique Boundary value (in 'tree-format') that will be assigned a merged group header
        /// range (including the location of this column)
        /// </summary>
        [ExportElement("boundary")]
        [LocalizedDescription("ColumnGroupHeaderOptions.Boundary")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Boundary { get; set; }

        /// <summary>
        /// Defines the Column Group Header label apply to rows that match the Boundary filter definition.
        /// </summary>
        [ExportElement("label")]
        [LocalizedDescription("ColumnGroupHeaderOptions.Label")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Label { get; set; }

        /// <summary>
        /// Gets or sets the style-to-apply for this cell range at runtime.
        /// </summary>
        [ExportElement("style-name")]
        [LocalizedDescription("ColumnGroupHeaderOptions.StyleName")]
        [NoValidationRules("empty is OK; see StyleExpression")]
        public StyleExpression StyleName { get; set; }  // maps to sheet cell styleName

        /// <summary>
        /// Gets or sets the tooltip of this cell range at runtime.
        /// needed for group header tooltip
        /// </summary>
        [ExportElement("tooltip")]
        [LocalizedDescription("ColumnGroupHeaderOptions.Tooltip")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Tooltip { get; set; }
        #endregion Properties

        /// <summary>
        /// Returns Boundary.Value as is, which can be null or empty. A null Boundary gives null.
        /// </summary>
        internal override string GetDisplaySummary()
        {
            if (Boundary != null)
                return Boundary.Value;
            return null;
        }

        /// <summary>
        /// All four expressions must be null or default. An empty group header is therefore default
        /// even though Normalize always creates one.
        /// </summary>
        internal override bool IsDefault
        {
            get
            {
                return IsNullOrDefault(Boundary)
                    && IsNullOrDefault(Label)
                    && IsNullOrDefault(StyleName)
                    && IsNullOrDefault(Tooltip);
            }
        }
    } // class
}
