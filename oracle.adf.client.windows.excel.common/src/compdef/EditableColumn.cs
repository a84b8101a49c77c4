using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// File: EditableColumn.cs
    /// Base class for definitions of Model-Driven columns that are editable in the client.
    /// </summary>
    [SupportsConfigValidation(false)]
    [ValidationComment("validation not supported - abstract class")]
    abstract public class EditableColumn : DynamicColumnBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        protected EditableColumn()
        {
            // Insert reuses the update subcomponent by default. The constructor value matches the
            // DefaultValue attribute.
            InsertUsesUpdate = true;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the update-type component.  If this column does not have to support data input or 
        /// validation by the user when uploading to ADF, this property should be null or missing.  However
        /// if the column is used to accept data input or use cell-level data validation, then this property should 
        /// define the update-type  component definition.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("EditableColumnBase.UpdateComponent")]
        [NoValidationRules("See subcomponent")]
        [Editor(typeof(SubcomponentEditor), typeof(UITypeEditor))]
        public Subcomponent UpdateComponent { get; set; }

        /// <summary>
        /// Gets or sets the insert-type compoent.  If data input/validation is being supported by this subcomponent
        /// at all, then this property should be used to define the behavior for inserts that may occur
        /// from the operation "Insert before selected row" or "Insert after selected row."  If this is the case (non-null)
        /// then it is necessary to also set the InsertUsesUpdate property to false.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("EditableColumnBase.InsertComponent")]
        [ShouldValidateInsertComponent]
        [NonNull]
        [Editor(typeof(SubcomponentEditor), typeof(UITypeEditor))]
        public Subcomponent InsertComponent { get; set; }

        /// <summary>
        /// Indicates whether the subcomponent which manages update operations for this column's data presentation
        /// (and validation) should also be used to manage the user experience for data input when inserting new data
        /// rows / data objects on the ADF Model tree.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        [LocalizedCategory("Data")]
        [LocalizedDescription("EditableColumnBase.InsertUsesUpdate")]
        [NoValidationRules("boolean")]
        public bool InsertUsesUpdate { get; set; }
        /// <summary>
        /// Indicates whether this column component resizes the user-specified/designated column widths
        /// to fit the available window space. 
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("EditableColumn.ResizeMode")]
        [DefaultValue(ResizeColumnMode.InheritFromTable)]
        [NoValidationRules("enumeration")]
        public ResizeColumnMode ResizeMode { get; set; }

        /// <summary>
        /// Gets or sets the width of the column in points.
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("EditableColumn.Width")]
        public DoubleExpression Width { get; set; }

        /// <summary>
        /// Gets or sets the definition of a set of Column Header text (single-cell row) merged range(s) 
        /// with adjacent columns in the row above the column header row. 
        /// </summary>
        [LocalizedCategory("Layout")]
        [LocalizedDescription("EditableColumn.GroupHeader")]
        [ExportElement("group-header")]
        [NoValidationRules("empty is OK")]
        public ColumnGroupHeaderOptions GroupHeader { get; set; }

        /// <summary>
        /// definition evolution 9.0 feature -- spontaneously refresh table rows upon user edit of model boun cell
        /// </summary>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("EditableColumn.TriggersRowRefresh")]
        [NoValidationRules("empty is OK")]
        public BooleanExpression TriggersRowRefresh { get; set; }
        #endregion Properties

        #region Methods

        internal override void Normalize()
        {
            base.Normalize();

            // Both subcomponents are normalized separately even when InsertUsesUpdate is true. A
            // null subcomponent is skipped.
            if (UpdateComponent != null)
                UpdateComponent.Normalize();
            if (InsertComponent != null)
                InsertComponent.Normalize();

            // After normalization GroupHeader is never null. Table's group check still needs a
            // non-empty Boundary and Label before it counts the header.
            if (GroupHeader == null)
                GroupHeader = new ColumnGroupHeaderOptions();
        }

        /// <summary>
        /// The order of preference is: a non-empty Annotation, then the update component's summary,
        /// then the insert component's summary, and finally the base summary.
        /// </summary>
        internal override string GetDisplaySummary()
        {
            if (!string.IsNullOrEmpty(Annotation))
                return Annotation;

            string subCompDisplaySummary = null;
            if (UpdateComponent != null)
                subCompDisplaySummary = UpdateComponent.GetDisplaySummary();
            if (string.IsNullOrEmpty(subCompDisplaySummary) && (InsertComponent != null))
                subCompDisplaySummary = InsertComponent.GetDisplaySummary();

            if (!string.IsNullOrEmpty(subCompDisplaySummary))
                return subCompDisplaySummary;
            else
                return base.GetDisplaySummary();
        }

        /// <summary>
        /// Initializes the default value of all the cells for this column given a component that acts as an event source.
        /// </summary>
        public void InitializeStatusColumn(string tableId)
        {
            // The as-cast gives null when UpdateComponent is not an OutputText, and the next line
            // would then throw. Callers must only use this on columns whose update component is
            // OutputText.
            OutputText comp = UpdateComponent as OutputText;
            comp.DoubleClickActionSet.Status.Enabled = false;   // used for internal actionbinding super-set
            // Double-clicking any cell in this column runs the DisplayRowErrors table action on
            // the given table ID. This replaces any actions already set.
            comp.DoubleClickActionSet.Actions = new Action[] { new ComponentAction(tableId, "DisplayRowErrors") };
        }
        #endregion Methods
    } // class
}
