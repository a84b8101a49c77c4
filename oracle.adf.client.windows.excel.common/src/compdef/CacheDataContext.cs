using oracle.adf.client.windows.common_internal.validation.attribute;
using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.design;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// This class represents a CacheDataContext component. This component backs up and restores the data in
    /// a set of (presumably) UI context attributes (say the shuttle position and the selected tree node)
    /// so personalization won’t be affected when the device position changes. This allows a spreadsheet
    /// user to change the UI context in a consistent fashion no matter what location is being used.
    /// </summary>
    [SupportsConfigValidation]
    [ValidationComment("CacheDataContext must specify an action and at least one attribute")]
    [TypeConverter(typeof(design.ExpandableCompDefConverter))]
    public class CacheDataContext : ComponentBase
    {
        /// <summary>
        /// Holds an array of attribute bindings that indicate which attributes are a part of  the cached context
        /// and value to restore  when switching device positions.
        /// </summary>
        [XmlElement]
        [LocalizedCategory("Data")]
        [LocalizedDescription("CacheDataContext.CachedServerContexts")]
        [Editor(typeof(AdfdiArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(AdfdiArrayConverter))]
        [NonNull]
        public CachedServerContext[] CachedServerContexts
        {
            // This must not be null, according to the validation rules.
            get;
            set;
        }

        /// <summary>
        /// The RestoreDataContextActionID indicates the Action that should be invoked to reset the context data
        /// (for example, an af:setPropertyActionListener to set a tree’s default selection).
        /// </summary>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("CacheDataContext.RestoreDataContextActionID")]
        [NonNull("ID")]
        public ActionBindingID RestoreDataContextActionID
        {
            get;
            set;
        }

        /// <summary>
        /// The summary falls back from the annotation to the restore action id, and then to the
        /// type name.
        /// </summary>
        internal override string GetDisplaySummary()
        {
            if (!string.IsNullOrEmpty(Annotation)) {
                return Annotation;
            }
            else if (RestoreDataContextActionID != null && !string.IsNullOrEmpty(RestoreDataContextActionID.GetDisplaySummary())) {
                return RestoreDataContextActionID.GetDisplaySummary();
            }

            return GetType().Name;
        }
    }
}
