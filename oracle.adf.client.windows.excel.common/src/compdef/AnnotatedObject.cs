using oracle.adf.client.windows.common_internal.validation.attribute;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Base class for component definitions that carry a developer annotation.
    /// </summary>
    [SupportsConfigValidation(false)]
    [ValidationComment("validation not supported - abstract class")]
    [XmlInclude(typeof(WorksheetParameter))]
    [XmlInclude(typeof(WorkbookParameter))]
    [XmlInclude(typeof(CachedServerContext))]
    public abstract class AnnotatedObject : CompDef
    {
        /// <summary>
        /// An annotation that can be set by a developer to provide an initial comment for a component.  These comments will
        ///  be preserved in developer mode when the worksheet is exported to design time. For example, a position annotation 
        ///  might be used to make note of where the component should position itself in the spreadsheet. Or an action set annotation
        ///  might be used to describe a set of actions to take.
        /// </summary>
        [XmlAttribute]
        [LocalizedCategory("Design")]
        [LocalizedDescription("Common.Annotation")]
        [SupportsConfigValidation(false)]
        public string Annotation { get; set; }

        /// <summary>
        /// A null annotation is returned as an empty string, so callers can test with
        /// string.IsNullOrEmpty.
        /// </summary>
        internal override string GetDisplaySummary() {
            return Annotation ?? string.Empty;
        }
    }
}
