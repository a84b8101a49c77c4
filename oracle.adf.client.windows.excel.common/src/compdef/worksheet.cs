using System;
using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.validation.attribute;

// $NOLOC$

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Defines a worksheet bound to a page definition, with its parameters,
    /// events, ribbon commands, protection settings and components.
    /// </summary>
    [SupportsConfigValidation]
    [MDSLocalUniqueAttributeProperty("ExcelSheetName")]
    public class Worksheet : ComponentBase
    {
        /// <summary>
        /// Property display names used to refer to the Title and Page Definition properties by
        /// name; the second matches the DisplayName given to PageDef.
        /// </summary>
        public const string TitlePropertyName = "Title";
        public const string PageDefinitionPropertyName = "Page Definition";

        /// <summary>
        /// constructor for deserialization purposes
        /// </summary>
        public Worksheet()
        {
        }

        /// <summary>
        /// Explicit construction with a CompDefInit arg.
        /// </summary>
        public Worksheet(CompDefInit state)
        {
            // Initialize is defined on a base class; this overload exists so callers can construct
            // through CompDefInit rather than the parameterless constructor that XML
            // deserialization uses.
            this.Initialize(state);
        }

        /// <summary>
        /// Actions to perform on  worksheet event.
        /// </summary>
        [XmlElement]
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("Worksheet.Events")]
        [EditorAttribute(typeof(CompDefArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(AdfdiArrayConverter))]
        [NoValidationRules("empty is OK")]
        public WorksheetEvent[] Events
        {
            // May be null after deserialization; Normalize and ScanForCompatibility both skip a
            // null array rather than creating one.
            get; set;
        }

        /// <summary>
        /// Ribbon commands on the worksheet.
        /// </summary>
        [ExportElement("ribbon-commands")]
        [XmlElement]
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("Worksheet.MenuItems")]
        [System.ComponentModel.DisplayName("Ribbon Commands")]
        [EditorAttribute(typeof(CompDefArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(AdfdiArrayConverter))]
        [NoDuplicates("ID")]
        public WorksheetMenuItem[] MenuItems
        {
            // IDs must be unique within the worksheet (NoDuplicates on ID); Normalize gives each
            // item an ID if it has none.
            get; set;
        }

        /// <summary>
        /// Attribute properties enabled on the form
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("Worksheet.CustomAttributePropertiesEnabled")]
        [NoValidationRules("boolean")]
        [System.ComponentModel.DefaultValue(false)]
        public bool CustomAttributePropertiesEnabled
        {
            get; set;
        }

        /// <summary>
        /// Contextual information to provide to workbook and server.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("Worksheet.ServerContext")]
        [NoValidationRules("grouping item")]
        public ServerContextGroup ServerContext
        {
            get; set;
        }

        /// <summary>
        /// Information about the row data.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("RowData")]
        [NoValidationRules("grouping item")]
        public RowDataGroup RowData
        {
            get; set;
        }

        /// <summary>
        /// Defines the title for an worksheet.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("Worksheet.Title")]
        [NoValidationRules("empty is OK; see LabelExpression")]
        public LabelExpression Title
        {
            get; set;
        }

        /// <summary>
        /// Defines the page definition file to use to
        /// integrate with back-end using BC4J.
        /// </summary>
        [ExportElement("pagedef-usage-id")]
        [LocalizedCategory("Data")]
        [LocalizedDescription("Worksheet.PageDef")]
        [System.ComponentModel.DisplayName("Page Definition")]
        [NoValidationRules("grouping item")]
        public PageDefFile PageDef
        {
            get; set;
        }

        /// <summary>
        /// Defines parameters used to initialize a page from a page definition file.
        /// </summary>
        [XmlElement]
        [LocalizedCategory("Data")]
        [LocalizedDescription("Worksheet.Parameters")]
        [EditorAttribute(typeof(CompDefArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(AdfdiArrayConverter))]
        [NoValidationRules("empty is OK")]
        public WorksheetParameter[] Parameters
        {
            get; set;
        }

        // we don't support inherited readonly properties yet, lazy-instantiate
        private ProtectionGroup m_protectionGroup;

        /// <summary>
        /// Protection settings for the worksheet.
        /// </summary>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("Worksheet.Protection")]
        [NoValidationRules("grouping item")]
        public ProtectionGroup Protection
        {
            // The getter never returns null, because it creates an empty ProtectionGroup on first
            // read. Assigning null only clears the field, and the next read replaces it.
            get
            {
                if (this.m_protectionGroup == null)
                {
                    this.m_protectionGroup = new ProtectionGroup();
                }

                return this.m_protectionGroup;
            }

            set
            {
                this.m_protectionGroup = value;
            }
        }

        /// <summary>
        /// Left null by deserialization and not touched by Normalize, so readers must allow for a
        /// null value.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("Worksheet.SetupActionID")]
        [NoValidationRules("empty is OK; SetupActionID.ID is optional")]
        public ActionBindingID SetupActionID { get; set; }

        /// <summary>
        /// Components that make up the worksheet.
        /// </summary>
        [XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        [NoValidationRules("DNV")]
        public CellComponent[] Components
        {
            // Not serialized and hidden from the property grid, so it has to be filled in by code
            // after loading.
            get; set;
        }

        /// <summary>
        /// The Excel worksheet name
        /// </summary>
        // legacy attribute name from ADFLCXAP
        [ExportAttribute("name")]
        [XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        [NoValidationRules("DNV")]
        public string ExcelSheetName { get; set; }

        /// <summary>
        /// Set guaranteed properties to defaults (non-null arrays, nested structures).
        /// </summary>
        internal override void Normalize()
        {
            // The base class normalizes first, then the nested groups are filled in so later code
            // can dereference them without null checks. The Protection check never fires, because
            // its getter already creates a group on demand.
            base.Normalize();
            if (this.ServerContext == null)
                this.ServerContext = new ServerContextGroup();
            if (this.RowData == null)
                this.RowData = new RowDataGroup();
            if (this.PageDef == null)
                this.PageDef = new PageDefFile();
            if (this.Protection == null)
                Protection = new ProtectionGroup();
            // Arrays themselves stay null when absent; only the items that are present are
            // normalized.
            if (this.MenuItems != null)
            {
                foreach (WorksheetMenuItem menuItem in this.MenuItems)
                {
                    menuItem.Normalize();
                }
            }
            if (this.Events != null)
            {
                foreach (WorksheetEvent evt in this.Events)
                {
                    evt.Normalize();
                }
            }
        }

        /// <summary>
        /// Whether the worksheet is integrated to the Page Definition
        /// </summary>
        /// <returns>True if the Worksheet is integrated</returns>
        public bool IsIntegrated()
        {
            // All three tests are needed: a missing PageDefFile, an empty name and the "[no page
            // definition selected]" sentinel each mean the worksheet is not integrated.
            return this.PageDef != null && !string.IsNullOrEmpty(this.PageDef.PageDef) && !this.PageDef.IsNone();
        }

        /// <summary>
        /// Check whether this Worksheet has any compatibility issues/conflicts with the host API.
        /// </summary>
        /// <param name="context">Context object to track the scanning process.</param>
        /// <exception cref="ArgumentNullException">If a parameter is null.</exception>
        internal override void ScanForCompatibility(CompatibilityScanContext context)
        {
            // Null arrays are skipped. Each event's ActionSet is dereferenced without a check, so
            // Normalize has to run before this scan.
            base.ScanForCompatibility(context);
            if (this.MenuItems != null)
            {
                foreach (WorksheetMenuItem item in this.MenuItems)
                {
                    item.ScanForCompatibility(context);
                }
            }
            if (this.Events != null)
            {
                foreach (WorksheetEvent evt in this.Events)
                {
                    evt.ScanForCompatibility(context);
                }
            }
        }
    }
}
