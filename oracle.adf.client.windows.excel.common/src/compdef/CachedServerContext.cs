using oracle.adf.client.windows.common_internal.validation.attribute;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// This class represents a CachedServerContext component. 
    /// </summary>

    [SupportsConfigValidation()]
    [TypeConverter(typeof(design.ExpandableCompDefConverter))]
    public class CachedServerContext : AnnotatedObject {

        /// <summary>
        /// The AttributeBindingID property holds the binding id of an attribute that should be a part of a CacheDataContext.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("CachedServerContext.CachedAttributeID")]
        [NonNull("ID")]
        public AttributeBindingID CachedAttributeID {
            // CachedAttributeID is required, and a null ID fails validation.
            get;
            set;
        }

        /// <summary>
        /// The AttributeBindingID property holds the binding id of an attribute which will restore value after attribute with CachedAttributeID changes.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("CachedServerContext.RestoredAttributeID")]
        [NoValidationRules("empty is OK")]
        public AttributeBindingID RestoredAttributeID
        {
            // RestoredAttributeID is optional. It is not used in the summary.
            get;
            set;
        }

        /// <summary>
        /// The summary falls back from the annotation to the cached attribute id, and then to the
        /// type name.
        /// </summary>
        internal override string GetDisplaySummary()
        {
            if (!string.IsNullOrEmpty(Annotation))
            {
                return Annotation;
            }
            else if (CachedAttributeID != null && !string.IsNullOrEmpty(CachedAttributeID.GetDisplaySummary()))
            {
                return CachedAttributeID.GetDisplaySummary();
            }

            return GetType().Name;
        }
    }
}
