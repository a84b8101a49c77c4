using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Defines a parameter to be used to perform a Where query or take precedence instead of other query modes.
    /// </summary>
    [SupportsConfigValidation]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class WorksheetParameter : AnnotatedObject
    {
        /// <summary>
        /// The value of the parameter.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("WorksheetParameter.Value")]
        public ParameterExpression Value { get; set; }

        /// <summary>
        /// The parameter identifier from the page definition file.
        /// </summary>
        [ExportElement("pagedef-param-id")]
        [LocalizedCategory("Data")]
        [LocalizedDescription("WorksheetParameter.Parameter")]
        [NonNull]
        [Editor(typeof(PageDefParamEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PageDefinitionParameter Parameter { get; set; }

        /// <summary>
        /// Set guaranteed properties to defaults (non-null arrays, nested structures).
        /// </summary>
        internal override void Normalize()
        {
            // Parameter is marked NonNull, so Normalize ensures it is never null. Value may still
            // be null.
            base.Normalize();
            if (this.Parameter == null)
                this.Parameter = new PageDefinitionParameter();
        }

        /// <summary>
        /// Falls back in order: parameter summary, value summary, annotation, then type name. Each
        /// step is skipped when its text is empty.
        /// </summary>
        internal override string GetDisplaySummary()
        {
            if (this.Parameter != null && !string.IsNullOrEmpty(this.Parameter.GetDisplaySummary()))
            {
                return this.Parameter.GetDisplaySummary();
            }
            else if (this.Value != null && !string.IsNullOrEmpty(this.Value.GetDisplaySummary()))
            {
                return this.Value.GetDisplaySummary();
            }
            else if (!string.IsNullOrEmpty(Annotation))
            {
                return Annotation;
            }
            else
            {
                return this.GetType().Name;
            }
        }
    }
}
