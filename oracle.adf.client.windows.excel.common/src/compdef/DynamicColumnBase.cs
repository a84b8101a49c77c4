using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// File: DynamicColumnBase.cs
    /// Base class for definitions of Model-Driven columns of which there may be a variable
    /// number of instance based on data.
    /// </summary>
    [SupportsConfigValidation(false)]
    [ValidationComment("validation not supported - abstract class")]
    abstract public class DynamicColumnBase : Column
    {
        /// <summary>
        /// Constructor
        /// </summary>
        protected DynamicColumnBase()
        {
            // Matches the DefaultValue(false) attribute. A freshly built column is static.
            DynamicColumn = false;
        }

        #region Properties

        /// <summary>
        /// Gets or sets whether this column matches a predicate in the metadata.
        /// </summary>
        [ExportElement("dynamic")]
        [XmlAttribute]
        [DefaultValue(false)]
        [LocalizedCategory("Data")]
        [LocalizedDescription("DynamicColumnBase.DynamicColumn")]
        [NoValidationRules("boolean")]
        public bool DynamicColumn { get; set; }

        /// <summary>
        /// A missing Value is only a warning, because the column is then treated as visible.
        /// </summary>
        [LocalizedCategory("Layout")]
        [LocalizedDescription("DynamicColumnBase.Visible")]
        [NonNull("Value", ValidationSeverity.WARNING)]	// if missing, visible is assumed true
        public BooleanExpression Visible { get; set; }

        #endregion Properties
    } // class
}
