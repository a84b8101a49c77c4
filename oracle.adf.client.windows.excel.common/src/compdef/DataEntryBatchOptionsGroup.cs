using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Batch options definition of editable table
    /// </summary>
    [ExportType("batch-options")]
    [SupportsConfigValidation]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class DataEntryBatchOptionsGroup : CompDef
    {
        /// <summary>
        /// This same constant feeds the constructor, the DefaultValue attribute and IsDefault, so
        /// those three stay in agreement.
        /// </summary>
        private const int DefaultBatchSize = 100;

        /// <summary>
        /// Constructor
        /// </summary>
        public DataEntryBatchOptionsGroup()
        {
            // Nothing here checks that BatchSize is positive or in any range. Both of these values
            // match the DefaultValue attributes on their properties.
            BatchSize = DefaultBatchSize;
            LimitBatchSize = true;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the action that when invoked performs a commit operation.
        /// Ad hoc actions are not supported.
        /// </summary>
        [ExportElement("commit-action")]
        [LocalizedDescription("DataEntryBatchOptionsGroup.CommitBatchActionID")]
        [NoValidationRules("empty is OK; CommitBatchActionID.ID is optional")]
        public ActionBindingID CommitBatchActionID { get; set; }
        /// <summary>
        /// Gets or sets the action that when invoked performs a start operation.
        /// Ad hoc actions are not supported.
        /// </summary>
        [ExportElement("start-action")]
        [LocalizedDescription("DataEntryBatchOptionsGroup.StartBatchActionID")]
        [NoValidationRules("empty is OK; StartBatchActionID.ID is optional")]
        public ActionBindingID StartBatchActionID { get; set; }

        /// <summary>
        /// Gets or sets the number of insert-rows maximum that the table may insert in a given upload operation.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(DefaultBatchSize)]
        [LocalizedDescription("DataEntryBatchOptionsGroup.BatchSize")]
        public int BatchSize { get; set; }

        /// <summary>
        /// Indicates whether the batch size limitation is in effect or not. By default, each worksheet data object
        /// should specify a  value for the maximum batch size that should be interpreted as a row insert limit
        /// on that single worksheet.
        /// </summary>
        [ExportAttribute("limit")]
        [XmlAttribute]
        [DefaultValue(true)]
        [LocalizedDescription("DataEntryBatchOptionsGroup.LimitBatchSize")]
        [NoValidationRules("boolean")]
        public bool LimitBatchSize { get; set; }

        #endregion

        /// <summary>
        /// Default only when limiting is on, the size is still 100, and both action IDs are null or
        /// default. For example, a BatchSize of 50 makes the group non-default.
        /// </summary>
        internal override bool IsDefault
        {
            get
            {
                return LimitBatchSize
                    && (BatchSize == DefaultBatchSize)
                    && IsNullOrDefault(CommitBatchActionID)
                    && IsNullOrDefault(StartBatchActionID);
            }
        }
    }
}
