using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// defines the base structure of a single column within a table (or dynamic row list).
    /// </summary>
    [XmlInclude(typeof(TableColumn))]
    [XmlInclude(typeof(DynamicColumnBase))]
    [XmlInclude(typeof(EditableColumn))]
    [XmlInclude(typeof(ReadOnlyColumn))]
    [MDSLocalUniqueAttributeProperty("ID")]
    [SupportsConfigValidationAttribute(false), ValidationComment("validation not supported - abstract class")]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public abstract class Column : CompDef
    {
        /// <summary>
        /// Prefix for generated column IDs. For example, "COL" followed by a number from
        /// ComponentIdGenerator.
        /// </summary>
        const string ColumnIdPrefix = "COL";

        /// <summary>
        /// Returns or sets the expression used to derive the style put onto the header of
        /// this column.
        /// </summary>
        [ExportElement("header-style")]
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("Column.HeaderStyleName")]
        [NoValidationRulesAttribute("empty is OK; see StyleExpression")]
        public StyleExpression HeaderStyleName { get; set; }

        /// <summary>
        /// Returns or sets the text value of the header of this column.
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("Column.HeaderLabel")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression HeaderLabel { get; set; }
       
        /// <summary>
        /// Returns or sets the expression used to derive the style put onto this column.
        /// An implicit binding to this style expression will be created bound to the
        /// ViewAccess attribute (if any).
        /// </summary>
        [ExportElement("cell-style")]
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("Column.CellStyleName")]
        [NoValidationRulesAttribute("empty is OK; see StyleExpression")]
        public StyleExpression CellStyleName { get; set; }

        /// <summary>
        /// Design-time note only. It is not validated.
        /// </summary>
        [XmlAttribute]
        [LocalizedCategory("Design")]
        [LocalizedDescription("Common.Annotation")]
        [SupportsConfigValidationAttribute(false)]
        public string Annotation { get; set; }

        /// <summary>
        /// Returns or sets the identifier used to link this component to the underlying DataModel attribute.
        /// It is also the name of the column in the dynamic list of attributes in Excel (for dynamic tables).
        /// The attributes value in the dynamic list is the value of the table's <code>VaAreaAttr</code> property
        /// when <code>DynamicListAttributeBinding</code> is set to <code>ID</code> which is the default value.
        /// </summary>
        [ExportAttribute("id")]
        [XmlAttribute]
        [LocalizedCategory("Design")]
        [LocalizedDescription("Column.ID")]
        [NonNull, ValidationComment("BaseTableDefCache enforces NoDuplicates on ID")]
        public string ID { get; set; }

        /// <summary>
        /// Tooltip gets no default and may stay null.
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("Column.Tooltip")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Tooltip { get; set; }

        ////////////////////////////////////////////////////////////////////////////
        // Object overrides
        ////////////////////////////////////////////////////////////////////////////
        public override string ToString()
        {
            // This returns ID directly and skips the CompDef fallback. It can return null before
            // Normalize assigns an ID.
            return ID;
        }

        /// <summary>
        /// After this runs, ID is never null, empty or whitespace.
        /// </summary>
        internal override void Normalize()
        {
            base.Normalize();
            // Whitespace-only IDs are replaced as well as missing ones. The random ID is not
            // checked against other columns here.
            if (String.IsNullOrWhiteSpace(ID))
            {
                GenerateId();
            }
        }


        /// <summary>
        /// Only the header style gets a default. CellStyleName and the labels stay as they are.
        /// </summary>
        internal override void SetDefaults()
        {
            base.SetDefaults();
            HeaderStyleName = new StyleExpression("Column Header");
        }

        /// <summary>
        /// Overwrites any existing ID without checking it, and returns the new value.
        /// </summary>
        internal string GenerateId()
        {
            ID = ComponentIdGenerator.CreateId(ColumnIdPrefix);
            return ID;
        }

        internal override string GetDisplaySummary()
        {
            // Uses IsNullOrEmpty, so a whitespace-only ID is shown as is. Normalize would have
            // replaced it.
            if (!String.IsNullOrEmpty(ID))
            {
                return ID;
            }
            return GetType().Name;
        }
    }
}
