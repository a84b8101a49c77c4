using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// This class represents a CachedAttribute component. Indicates an attribute that should be a part of a CacheDataContext component.
    /// </summary>
    [SupportsConfigValidation()] [TypeConverter(typeof (design.ExpandableCompDefConverter))]
    public class CachedAttribute : CompDef
    {
        /// <summary>
        /// The AttributeID property holds the binding id of an attribute that should be a part of a CacheDataContext.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("CachedAttribute.AttributeID")]
        [NonNull("ID")]
        public AttributeBindingID AttributeID {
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
        /// The summary falls back from the annotation to the attribute id, and then to the type
        /// name. It is never empty.
        /// </summary>
        internal override string GetDisplaySummary()
        {
            if (!string.IsNullOrEmpty(Annotation)) {
                return Annotation;
            }
            else if (AttributeID != null && !string.IsNullOrEmpty(AttributeID.GetDisplaySummary())) {
                return AttributeID.GetDisplaySummary();
            }

            return GetType().Name;
        }
    }
}
