using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.common_internal.design;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /**
     * Defines the root of an ADFdi workbook
     * @since 3.2
     */
    [MDSCustomizationAllowed()]
    [SupportsConfigValidation()]
    [NoValidationRules("no object-specific rules")]
    public class Workbook : ComponentBase
    {
        /// <summary>
        /// Name of the root element that this type represents.
        /// </summary>
        internal const string WorkbookElementName = "Workbook";

        public Workbook() { }

        /// <summary>
        /// Unlike ToolbarMenu, this constructor does not chain to this(). Initialize drives the
        /// default setup on its own.
        /// </summary>
        public Workbook(CompDefInit state)
        {
            Initialize(state);
        }

        /**
         * An array of resource bundles.
         * @return ResourceBundle[]
         * @since 3.2
         */
        [XmlElement()]
        [LocalizedCategory("Data")]
        [LocalizedDescription("Workbook.Resources")]
        [NoDuplicates("Alias")]
        [Editor(typeof(AdfdiArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(AdfdiArrayConverter))]
        public ResourceBundle[] Resources { get; set; }

        /**
         * An array of branding items that are stored with the runtime application.
         * @return NameValuePair[]
         * @since 3.2
         */
        [ExportElement("branding")]
        [XmlElement()]
        [LocalizedCategory("Data")]
        [LocalizedDescription("Workbook.BrandingItems")]
        [NoValidationRules("empty is OK")]
        [Editor(typeof(AdfdiArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(AdfdiArrayConverter))]
        public NameValuePair[] BrandingItems { get; set; }

        /**
         * The URL of the adfdi for servlet relative to the main app root.
         * @return String
         * @since 3.2
         */
        [LocalizedCategory("Data")]
        [LocalizedDescription("Workbook.RemoteServletPath")]
        [NonNull()]
        [ExpectedValue("/adfdiRemoteServlet", ValidationSeverity.Warning)]
        public string RemoteServletPath { get; set; }

        /// <summary>
        /// workbook attribute name
        /// </summary>
        internal const string WebAppRootPropertyName = "WebAppRoot";

        /**
        * Root of the web application used by the workbook
        * @return String
        * @since 3.2
        */
        [LocalizedCategory("Data")]
        [LocalizedDescription("Workbook.WebAppRoot")]
        [NonNull()]
        public string WebAppRoot { get; set; }

        /**
         * Id that unique identifies the workbook
         * @return String
         * @since 3.2
         */
        [ExportAttribute("id")]
        [LocalizedCategory("Design")]
        [LocalizedDescription("Workbook.WorkbookID")]
        [NonNull()]
        [ReadOnly(true)]
        public string WorkbookID { get; set; }

        /**
         * Login Options
         * @return LoginOptions
         * @since 3.2
         */
        [LocalizedCategory("Security")]
        [LocalizedDescription("Workbook.Login")]
        [NoValidationRules("grouping item")]
        public LoginOptions Login { get; set; }

        /// <summary>
        /// workbook attribute name
        /// </summary>
        public const string ProjectPropertyName = "Project";

        /// <summary>
        /// The backing field for Project. It may be null until the getter first runs.
        /// </summary>
        private PickableProperty projectField;
        /**
        * Path to ADFdi Application Module project used by the current file.
        * @return String
        * @since 4.2
        */
        [LocalizedCategory("Design")]
        [LocalizedDescription("Workbook.Project")]
        [ProjectExists()]
        [Editor(typeof(oracle.adf.client.windows.excel.common.compdef.design.ProjectEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PickableProperty Project
        {
            get
            {
                // Lazily creates an empty PickableProperty, so the getter never returns null, even
                // after null has been assigned.
                if (projectField == null)
                {
                    projectField = new PickableProperty();
                    projectField.Value = string.Empty;
                }
                return projectField;
            }
            set
            {
                // Null is accepted here. The getter replaces it with a new empty instance on its
                // next read.
                projectField = value;
            }
        }

        /**
        * Path to ADFdi Application Home folder relative to ADFdi Workbook.
        * @return String
        * @since 3.3
        */
        [LocalizedCategory("Design")]
        [LocalizedDescription("Workbook.ApplicationHomeFolder")]
        [Editor(typeof(FolderEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(AbsoluteFolderConverter))]
        public string ApplicationHomeFolder { get; set; }
        /// <summary>
        /// workbook attribute name
        /// </summary>
        public const string ApplicationHomeFolderPropertyName = "ApplicationHomeFolder";

        /**
        * Indicates whether this workbook can be customized through Sandboxing and Safe Mode
        * at runtime.
        * @return bool
        * @since 4.2
        */
        [LocalizedCategory("Design")]
        [LocalizedDescription("Workbook.CustomizationEnabled")]
        [DefaultValue(false)]
        public bool CustomizationEnabled { get; set; }

        /**
         * Full path to folder containing ADF-based WebPage(s) from ADFdi Application Home.
         * @return String
         * @since 3.3
         */
        [LocalizedCategory("Design")]
        [LocalizedDescription("Workbook.WebPagesFolder")]
        [Editor(typeof(FolderEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(RelativeFolderConverter))]
        public string WebPagesFolder { get; set; }
        /// <summary>
        /// workbook attribute name
        /// </summary>
        internal const string WebPagesFolderPropertyName = "WebPagesFolder";

        /**
         * Defines a Ribbon tab/submenu with commands and menu items.
         * @return ToolbarMenu
         * @since 4.0
         */
        [ExportElement("runtime-ribbon-tab")]
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("Workbook.ToolbarMenu")]
        [DisplayName("Runtime Ribbon Tab")]
        [NoValidationRules("grouping item")]
        public ToolbarMenu ToolbarMenu { get; set; }

        /**
         * Identifies the version of design time that was last used to edit this workbook.  To support older desktop clients,
         * this information has to be written last in these designer metadata files. Within MDS, it may be better if the
         * ADFdi Excel uploader can add this instead.
         * @return string
         * @since 4.1
         */
        [ExportIgnore()]
        [ReadOnly(true)]
        [Browsable(false)]
        [SupportsConfigValidation(false)]
        [ValidationComment("unused")]
        public string Version { get; set; }

        /**
         * Defines the list of user-defined workbook parameters.
         * @return WorkbookParameter[]
         * @since 4.1
         */
        [XmlElement()]
        [LocalizedCategory("Data")]
        [LocalizedDescription("Workbook.Parameters")]
        [NoDuplicates("Parameter")]
        [Editor(typeof(AdfdiArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(AdfdiArrayConverter))]
        [NoValidationRules("empty is OK")]
        public WorkbookParameter[] Parameters { get; set; }

        /**
         * Contains a collection of worksheet compdefs. Semantically, it would be better if this list
         * belonged to a root compdef in devtools. However, to maintain consistency when loading a
         * design time file as a compdef tree, it really needs to be defined at the WorkbookCompDef level.
         * This element is not marshalled to the web.
         * @return Worksheet[]
         * @since 4.2
         */
        [XmlIgnore()]
        [Browsable(false)]
        [NoValidationRules("DNV")]
        public Worksheet[] Worksheets { get; set; }

        /// <summary>
        /// workbook element name
        /// </summary>
        internal const string CompatibilityElementName = "Compatibility";

        /// <summary>
        /// Defines the group that contains settings used to control runtime features.
        /// </summary>
        /// <return>WorkbookCompatibilityGroupDef instance</return>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("Workbook.Compatibility")]
        [NoValidationRules("grouping item")]
        public WorkbookCompatibilityGroupDef Compatibility { get; set; }


        /**
	 * Indicates whether the ADFdi Status Viewer should be automatically displayed whenever the
	 * application is loaded and a new ADFdi Workbook is about to be opened.
	 * The default value is false.
	 * @return Boolean
	 * @since 4.3
	 */
        [ExportElement()]
        [XmlElement()]
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("Workbook.AutoDisplayStatusViewerEnabled")]
        [NoValidationRules("boolean")]
        [DefaultValue(false)]
        public bool AutoDisplayStatusViewerEnabled { get; set; }

        /**
	 * Performs a hierarchical "normalization" or validation of our component tree.
	 * Ensures that the hierarchy is populated consistently (e.g. subcomponents
	 * which are null but required by the Desktop are populated with empty instances).
	 * This will also mark structural properties (rowset iterators, entity references,
	 * view accessors, etc.) as "#deliberately left unspecified" to implement the
	 * "reasonable defaults" rules.
	 */
        internal override void Normalize()
        {
            // Base normalization runs first. Child objects are created only after it has finished.
            base.Normalize();     // do any basic normalization, including checking to see if we need it

            // Compatibility must exist before SetDefaults runs, because SetDefaults calls
            // Compatibility.SetDefaults without a null check.
            if (Compatibility == null)
            {
                // Creates the group through its Normalize init state, so its own children, such as
                // TableComponents, are filled in as well.
                Compatibility = new WorkbookCompatibilityGroupDef(CompDefInit.Normalize);
            }

            // Null, empty and whitespace-only paths all become the standard servlet path. That
            // value is the one the ExpectedValue rule checks for.
            if (string.IsNullOrWhiteSpace(RemoteServletPath))
            {
                RemoteServletPath = "/adfdiRemoteServlet";
            }

            // An ID that is present is kept. A new GUID is generated only when the ID is missing
            // or blank, so loading a workbook repeatedly never changes an existing ID.
            if (string.IsNullOrWhiteSpace(WorkbookID))
            {
                ResetWorkbookID();
            }

            if (Login == null)
            {
                // LoginOptions has no init-state constructor here. It is normalized explicitly so
                // that its WindowSize is created.
                Login = new LoginOptions();
                Login.Normalize();
            }

            // ToolbarMenu must be non-null before SetDefaults runs, because SetDefaults calls it
            // without a null check.
            if (this.ToolbarMenu == null)
            {
                // Creates the menu through the Normalize init state, which gives it a title and
                // runs its own default setup.
                this.ToolbarMenu = new ToolbarMenu(CompDefInit.Normalize);
            }
        }



        /**
	 * Sets default values for all new instances of this CompDef. This will
	 * either be via the No-arg constructor (in which case CompDefInit.ReloadState is
	 * null) or via our Normalize() method (if a subcomponent is missing, in which case
	 * CompDefInit.ReloadState is Normalize).
	 */
        internal override void SetDefaults()
        {
            // to pickup any common defaults
            base.SetDefaults();

            // New workbooks show the Status Viewer automatically, even though the DefaultValue
            // attribute on this property is false. A true value is therefore written out when
            // serialized.
            AutoDisplayStatusViewerEnabled = true;
            // Precondition: Compatibility is already set, for example by Normalize above. If it
            // were null, this line would throw NullReferenceException.
            Compatibility.SetDefaults();
            // Precondition: ToolbarMenu is already set. This call fills the menu with the six
            // standard commands.
            this.ToolbarMenu.SetDefaults();
        }

        /**
         * Sets a new unique identifier for the workbook.
         * @since 4.3
         */
        public void ResetWorkbookID()
        {
            // Uses a random GUID in its default hyphenated 36-character form. Calling this always
            // replaces the current ID.
            WorkbookID = System.Guid.NewGuid().ToString(); // Set a new guid as the ID. 
        }

        internal override void ScanForCompatibility(CompatibilityScanContext context)
        {

        }
    }
}
