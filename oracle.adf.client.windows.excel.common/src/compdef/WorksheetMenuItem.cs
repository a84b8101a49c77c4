using System;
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
    /// Defines a menu item to be displayed under a new ribbon tab.
    /// </summary>
    [ExportType("worksheet-ribbon-command")]
    [SupportsConfigValidation]
    [MDSLocalUniqueAttributeProperty("ID")]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class WorksheetMenuItem : ComponentBase
    {
        /// <summary>
        /// Prefix handed to ComponentIdGenerator when creating IDs for new menu items.
        /// </summary>
        private const string ComponentIdPrefix = "MEN";

        /// <summary>
        /// constructor for deserialization purposes
        /// </summary>
        public WorksheetMenuItem()
        {
        }

        /// <summary>
        /// Explicit construction has CompDefInit arg, program construction is OK too.
        /// </summary>
        public WorksheetMenuItem(CompDefInit state)
        {
            // Initialize is defined on a base class; this constructor is for explicit creation,
            // separate from the parameterless one used by deserialization.
            this.Initialize(state);
        }

        /// <summary>
        /// The set of actions that should be taken when the menu item is chosen.
        /// </summary>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("WorksheetMenuItem.SelectActionSet")]
        [NonNull("Actions")]
        public ActionSet SelectActionSet { get; set; }

        /// <summary>
        /// The display name for the menu item.
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("MenuItem.Label")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Label { get; set; }

        /// <summary>
        /// The unique-within-worksheet identifier
        /// </summary>
        [ExportAttribute("id")]
        [XmlAttribute]
        [LocalizedCategory("Design")]
        [LocalizedDescription("MenuItem.ID")]
        [ReadOnly(true)]
        [NonNull]
        public string ID { get; set; }

        /// <summary>
        /// The mouse-over tip for the menu item.
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("MenuItem.Tooltip")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Tooltip { get; set; }

        /// <summary>
        /// Defines a method to display the menu item using an icon instead of a
        /// string label, as well as other methods that use images to communicate
        /// various states.
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("MenuItem.Image")]
        public WorksheetRibbonCommandImage Image { get; set; }

        /// <summary>
        /// Guarantees a non-null SelectActionSet and a non-blank ID. An existing ID is kept, so
        /// normalizing twice does not change the identifier.
        /// </summary>
        internal override void Normalize()
        {
            base.Normalize();
            if (SelectActionSet == null)
                SelectActionSet = new ActionSet();
            this.SelectActionSet.Normalize();
            if (string.IsNullOrWhiteSpace(this.ID))
                GenerateId();
        }

        /// <summary>
        /// Overwrites any existing ID without checking it and returns the new value. Uniqueness
        /// within the worksheet depends on ComponentIdGenerator.
        /// </summary>
        internal string GenerateId()
        {
            ID = ComponentIdGenerator.CreateId(ComponentIdPrefix);
            return ID;
        }

        /// <summary>
        /// Order of fallbacks: the annotation, then the label summary if it is not empty, then the
        /// type name.
        /// </summary>
        internal override string GetDisplaySummary()
        {
            if (!string.IsNullOrEmpty(Annotation))
            {
                return Annotation;
            }
            if (this.Label != null && !string.IsNullOrEmpty(this.Label.GetDisplaySummary()))
            {
                return this.Label.GetDisplaySummary();
            }
            return this.GetType().Name;
        }

        /// <summary>
        /// Check whether this WorksheetMenuItem has any compatibility issues/conflicts with the host API.
        /// </summary>
        /// <param name="context">Context object to track the scanning process.</param>
        /// <exception cref="ArgumentNullException">If a parameter is null.</exception>
        internal override void ScanForCompatibility(CompatibilityScanContext context)
        {
            base.ScanForCompatibility(context);
            // SelectActionSet is dereferenced without a check, so Normalize must have run first.
            this.SelectActionSet.ScanForCompatibility(context);
        }
    }
}
