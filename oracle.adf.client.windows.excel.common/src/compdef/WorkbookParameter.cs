using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// This is implemented client-side to declare a parameter which can be injected 
    /// into an ADF-based web application at runtime. They can be have their values loaded 
    /// by a StartupExecutor or similar server-side logic. It is strictly one-way.
    /// </summary>
    /// <since>4.1</since>
    [TypeConverter(typeof(oracle.adf.client.windows.excel.common.compdef.design.ExpandableCompDefConverter))]
    [SupportsConfigValidation()]
    public class WorkbookParameter : AnnotatedObject
    {
        /// <summary>
        /// Defines the name of the Parameter.
        /// <para>
        /// Constraints:
        /// <list type="Bullet">
        /// <item>Character Limit - 1-255 characters</item>
        /// <item>Invalid Character - &quot;.&quot;, &quot;/&quot;, &quot;[&quot;, and nulls</item>
        /// </list>
        /// </para>
        /// </summary>
        [ExportElement("id")]
        [LocalizedCategory("Data")]
        [LocalizedDescription("WorkbookParameter.Parameter")]
        [LegalExpressionIdentifier(ValidationSeverity.Warning)]
        public string Parameter { get; set; }

        /// <summary>
        /// The summary tries, in order, the parameter name, then the annotation, then the type
        /// name. It never returns null or empty.
        /// </summary>
        internal override string GetDisplaySummary()
        {
            // Null and empty names are skipped, but a whitespace-only name is returned as it is.
            if (!string.IsNullOrEmpty(Parameter))
            {
                return Parameter;
            }

            if (!string.IsNullOrEmpty(Annotation))
            {
                return Annotation;
            }

            // Last resort when both strings are empty: the runtime type name, for example
            // "WorkbookParameter".
            return this.GetType().Name;
        }
    }
}
