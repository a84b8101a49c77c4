using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Specific column attributes for the parent form's table data model.
    /// </summary>
    [SupportsConfigValidation]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class RowDataGroup : CompDef
    {
        /// <summary>
        /// Columns available for viewing
        /// but not managed by the workbook.
        /// </summary>
        [XmlElement("CachedAttributes")]
        [LocalizedCategory("Data")]
        [LocalizedDescription("RowData.CachedAttributes")]
        [EditorAttribute(typeof(AdfdiArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(AdfdiArrayConverter))]
        public CachedAttribute[] CachedAttributes
        {
            get; set;
        }

        /// <summary>
        /// The ID of a boolean attribute to indicate a row that has changed.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("RowData.ChangeIndicatorAttributeID")]
        [NoValidationRules("empty is OK")]
        public AttributeBindingID ChangeIndicatorAttributeID
        {
            get; set;
        }

        /// <summary>
        /// Counts as default when no cached attributes are listed (null or empty array) and the
        /// change indicator is null or itself default.
        /// </summary>
        internal override bool IsDefault
        {
            get
            {
                return (CachedAttributes == null || CachedAttributes.Length == 0)
                    && CompDef.IsNullOrDefault(this.ChangeIndicatorAttributeID);
            }
        }
    }
}
