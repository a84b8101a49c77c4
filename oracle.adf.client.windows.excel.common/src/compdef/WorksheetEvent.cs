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
    /// A list of actions to perform in response to a worksheet event.
    /// </summary>
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    [SupportsConfigValidation]
    public class WorksheetEvent : ComponentBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WorksheetEvent()
        {
            // Sets the same value as DefaultValue(false), so a fresh event matches the grid's "not
            // modified" state.
            this.InvokeOnceOnly = false;
        }

        /// <summary>
        /// A set of actions to perform upon occurrence of this event.
        /// </summary>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("WorksheetEvent.ActionSet")]
        [NonNull("Actions")]
        public ActionSet ActionSet { get; set; }

        /// <summary>
        /// Whether this event will only be invoked once in the lifetime of the event handler.
        /// </summary>
        [ExportAttribute]
        [XmlAttribute]
        [System.ComponentModel.DefaultValue(false)]
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("WorksheetEvent.InvokeOnceOnly")]
        [NoValidationRules("boolean")]
        public bool InvokeOnceOnly { get; set; }

        /// <summary>
        /// The worksheet event that will trigger the action set.
        /// </summary>
        [ExportAttribute("type")]
        [XmlAttribute]
        [LocalizedCategory("Design")]
        [LocalizedDescription("WorksheetEvent.Event")]
        [NoValidationRules("enumeration")]
        public WorksheetEventName Event { get; set; }

        /// <summary>
        /// Set guaranteed properties to defaults (non-null arrays, nested structures).
        /// </summary>
        internal override void Normalize()
        {
            // After this, ActionSet is never null, which ScanForCompatibility relies on.
            base.Normalize();
            if (this.ActionSet == null)
                this.ActionSet = new ActionSet();
            this.ActionSet.Normalize();
        }

        /// <summary>
        /// A non-empty annotation takes precedence; otherwise the enum name of the event is shown.
        /// </summary>
        internal override string GetDisplaySummary()
        {
            if (!string.IsNullOrEmpty(Annotation))
            {
                return Annotation;
            }
            else
            {
                return this.Event.ToString();
            }
        }

        /// <summary>
        /// Check whether this WorksheetEvent has any compatibility issues/conflicts with the host API.
        /// </summary>
        /// <param name="context">Context object to track the scanning process.</param>
        /// <exception cref="ArgumentNullException">If a parameter is null.</exception>
        internal override void ScanForCompatibility(CompatibilityScanContext context)
        {
            base.ScanForCompatibility(context);
            // Throws NullReferenceException if ActionSet is null, so the event must be normalized
            // first.
            this.ActionSet.ScanForCompatibility(context);
        }
    }
}
