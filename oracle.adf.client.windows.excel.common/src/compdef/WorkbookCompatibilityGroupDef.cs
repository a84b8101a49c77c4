using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.compdef.compatibility;
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Groups settings used to control runtime features. 
    /// <seealso>Workbook.Compatibility</seealso>
    /// </summary>

    [TypeConverter(typeof(oracle.adf.client.windows.excel.common.compdef.design.ExpandableCompDefConverter))]
    [SupportsConfigValidation()]
    public class WorkbookCompatibilityGroupDef : CompDef
    {
        /// <summary>
        /// All flags start false here. They are turned on only through SetDefaults.
        /// </summary>
        public WorkbookCompatibilityGroupDef()
        {
        }

        /// <summary>
        /// Runs the parameterless constructor, then applies the init state. With Normalize, this
        /// also creates TableComponents.
        /// </summary>
        public WorkbookCompatibilityGroupDef(CompDefInit state) : this()
        {
            Initialize(state);
        }

        /// <summary>
        /// child group for table component features
        /// </summary>
        [LocalizedDescription("WorkbookCompatibilityGroupDef.TableComponents")]
        [NoValidationRules("grouping item")]
        public TableCompatibilityGroupDef TableComponents { get; set; }

        /// <summary>
        /// workbook design element that persists data for server
        /// </summary>
        internal const string TrackedFeaturesElementName = "TrackedFeaturesInUse";

        /// <summary>
        /// string containing semicolon delimited identified of tracked features
        /// </summary>
        [ExportElement()]
        [XmlElement(TrackedFeaturesElementName)]
        [NoValidationRules("DNV")]
        [Browsable(false)]
        public string TrackedFeaturesInUse { get; set; }

        /// <summary>
        /// DataEntry validation
        /// </summary>
        [LocalizedDescription("WorkbookCompatibilityGroupDef.DataEntryValidationEnabled")]
        [NoValidationRules("boolean")]
        [DefaultValue(false)]
        public bool DataEntryValidationEnabled { get; set; }

        /// <summary>
        /// flag used to reject adfdi data entry errors detected by Excel
        /// </summary>
        [LocalizedDescription("WorkbookCompatibilityGroupDef.RejectExcelErrorsEnabled")]
        [NoValidationRules("boolean")]
        [DefaultValue(false)]
        public bool RejectExcelErrorsEnabled { get; set; }

        /// <summary>
        /// flag used to indicate that the workbook prefers WebView2 over IE11
        /// </summary>
        [LocalizedDescription("WorkbookCompatibilityGroupDef.WebView2BrowserPreferred")]
        [NoValidationRules("boolean")]
        [ExportElement("webview2-browser-preferred")]
        [Browsable(false)]
        public bool WebView2BrowserPreferred { get; set; }

        /**
	 * Device web add-in enabled feature. If true, the WorkbookCompatibilityGroupDef
	 * will control whether web add-ins are allowed on the Workbook.
	 * @return Boolean
	 * @since 4.3
	 */
        [LocalizedDescription("WorkbookCompatibilityGroupDef.WebAddinEnabled")]
        [NoValidationRules("boolean")]
        [DefaultValue(false)]
        [Browsable(false)]
        public bool WebAddinEnabled { get; set; }

        /// <summary>
        /// workbook design element that persists data for server
        /// </summary>
        internal const string RegisteredCompDefCacheTypesElementName = "RegisteredCompDefCacheTypes";

        /// <summary>
        /// string containing semicolon delimited map of CompType to fully qualified executable type name (e.g. mycompnt=ribbon.tk.template.MyComponent)
        /// </summary>
        [ExportElement()]
        [XmlElement(RegisteredCompDefCacheTypesElementName)]
        [NoValidationRules("DNV")]
        [Browsable(false)]
        public string RegisteredCompDefCacheTypes { get; set; }

        /// <summary>
        /// workbook design element that persists data for server
        /// </summary>
        internal const string RegisteredComponentMethodsElementName = "RegisteredComponentMethods";

        /// <summary>
        /// string containing semicolon delimited map of CompType-MethodName
        /// </summary>
        [ExportElement()]
        [XmlElement(RegisteredComponentMethodsElementName)]
        [NoValidationRules("DNV")]
        [Browsable(false)]
        public string RegisteredComponentMethods { get; set; }

        /// <summary>
        /// A group counts as default only if the table group is null or default, every tracked
        /// string is blank, both flags are false, and WebView2BrowserPreferred is true.
        /// </summary>
        internal override bool IsDefault
        {
            get
            {
                return (CompDef.IsNullOrDefault(TableComponents) &&
                        string.IsNullOrWhiteSpace(TrackedFeaturesInUse) &&
                        !DataEntryValidationEnabled &&
                        string.IsNullOrWhiteSpace(RegisteredCompDefCacheTypes) &&
                        string.IsNullOrWhiteSpace(RegisteredComponentMethods) &&
                        !RejectExcelErrorsEnabled &&
                        WebView2BrowserPreferred);
            }
        }


        /// <summary>
        /// Creates the table group if it is missing, so SetDefaults can call into it without a null
        /// check.
        /// </summary>
        internal override void Normalize()
        {
            base.Normalize();
            if (TableComponents == null)
            {
                TableComponents = new TableCompatibilityGroupDef(CompDefInit.Normalize);
            }
        }

        internal override void SetDefaults()
        {
            base.SetDefaults();

            // Precondition: TableComponents is non-null, for example after Normalize. If it is
            // null, this line throws.
            TableComponents.SetDefaults();

            // New workbooks turn these features on, even though their DefaultValue attributes are
            // false.
            DataEntryValidationEnabled = true;

            RejectExcelErrorsEnabled = true;

            WebView2BrowserPreferred = true;

            // Fills both registries with the client's current lists. These replace any value that
            // was already set.
            RegisteredCompDefCacheTypes = WorkbookFeatures.GetClientCompDefCacheTypes();

            RegisteredComponentMethods = WorkbookFeatures.GetClientComponentMethods();
        }
    }
}
