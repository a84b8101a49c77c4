using System.Xml.Serialization;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Defines an available control method, which allows the form handler to use a standard set of predefined methods.
    /// </summary>
    [ExportType("worksheet-action")]
    [SupportsConfigValidation]
    [LegalAction]
    public class WorksheetMethod : Action
    {
        /// <summary>
        /// Parameterless constructor for deserialization; Method keeps its enum default until it is
        /// set.
        /// </summary>
        public WorksheetMethod()
        {

        }
        public WorksheetMethod(WorksheetMethodType method)
        {
            this.Method = method;
        }

        /// <summary>
        /// defines the method to use
        /// </summary>
        [XmlAttribute]
        [LocalizedCategory("Action")]
        [LocalizedDescription("WorksheetMethod.Method")]
        [NoValidationRules("enumeration")]
        public WorksheetMethodType Method
        {
            get;
            set;
        }

        /// <summary>
        /// Detailed status message for instances where the worksheet has more than one
        /// location to set the status, determined at runtime.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("ActionSetStatusGroup.DetailStatusMessage")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression DetailStatusMessage { get; set; }

        /// <summary>
        /// Shows the annotation if there is one; otherwise the Method enum name.
        /// </summary>
        internal override string GetDisplaySummary()
        {
            if (!string.IsNullOrEmpty(Annotation))
            {
                return Annotation;
            }
            else
            {
                return this.Method.ToString();
            }
        }
    }
}
