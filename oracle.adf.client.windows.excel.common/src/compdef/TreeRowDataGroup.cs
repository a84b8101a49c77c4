using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Information holder for optional additional options used to map tree node data objects (row) to worksheet.
    /// </summary>
    [SupportsConfigValidation]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class TreeRowDataGroup : CompDef
    {
        #region Properties

        /// <summary>
        /// Array of cached tree node interface (attribute) objects that are associated with 
        /// the rows of this table component.
        /// </summary>
        [XmlElement]
        [LocalizedCategory("Data")]
        [LocalizedDescription("TreeRowData.CachedAttributes")]
        [Editor(typeof(AdfdiArrayEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(AdfdiArrayConverter))]
        [NoValidationRules("empty list is OK")]
        public CachedTreeAttribute[] CachedAttributes { get; set; }

        /// <summary>
        /// The name of the  attribute on the tree node (row) that is used to store metadata to indicate
        /// whether the UI Hints have changed on the node or one of it's attributes.  Assignment of a value 
        /// to this attribute and persistence of the row means that it is not necessary to query each
        /// cached attribute values in order to detect changes for this sheet component.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("TreeRowData.ChangeIndicatorAttribute")]
        [NoValidationRules("empty is OK; ChangeIndicatorAttribute.Value is optional")]
        public TreeNodeAttributeExpression ChangeIndicatorAttribute { get; set; }
        #endregion

        /// <summary>
        /// A null array and an empty array are both treated as having no cached attributes.
        /// </summary>
        internal override bool IsDefault
        {
            get
            {
                return ((CachedAttributes == null) || (CachedAttributes.Length == 0))
                    && IsNullOrDefault(ChangeIndicatorAttribute);
            }
        }
    }
}
