using oracle.adf.client.windows.common_internal.validation.attribute;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// This class represents a CachedTreeAttribute component.
    /// </summary>

    [SupportsConfigValidation()]
    [TypeConverter(typeof(design.ExpandableCompDefConverter))]
    public class CachedTreeAttribute : CompDef {

        /// <summary>
        /// The Value property holds the tree node attribute binding expression that should be a part of a CacheDataContext.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("CachedTreeAttribute.Value")]
        [NonNull("Value")]
        public TreeNodeAttributeExpression Value {
            // Value is required; the NonNull check targets the expression's Value member.
            get;
            set;
        }

        /// <summary>
        /// An annotation that can be set by a developer to provide an initial comment for a component.  These comments will
        /// be preserved in developer mode when the worksheet is exported to design time. For example, a position annotation 
        /// might be used to make note of where the component should position itself in the spreadsheet. Or an action set annotation
        /// might be used to describe a set of actions to take.
        /// </summary>
        [XmlAttribute]
        [LocalizedCategory("Design")]
        [LocalizedDescription("Common.Annotation")]
        [SupportsConfigValidation(false)]
        public string Annotation {
            get;
            set;
        }

        /// <summary>
        /// The summary falls back from the annotation to the expression's summary, and then to the
        /// type name.
        /// </summary>
        internal override string GetDisplaySummary() {
            if (!string.IsNullOrEmpty(Annotation)) {
                return Annotation;
            }
            else if (Value != null && !string.IsNullOrEmpty(Value.GetDisplaySummary())) {
                return Value.GetDisplaySummary();
            }

            return GetType().Name;
        }
    }
}
