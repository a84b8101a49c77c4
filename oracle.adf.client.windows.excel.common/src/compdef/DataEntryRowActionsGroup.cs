using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Actions that can be performed on rows of a table component.
    /// </summary>
    [ExportType("row-actions")]
    [SupportsConfigValidation]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class DataEntryRowActionsGroup : CompDef
    {
        /// <summary>
        /// These values match the DefaultValue attributes below. Any change here must be made there
        /// too, and in IsDefault, or serialization will drop or keep values wrongly.
        /// </summary>
        public DataEntryRowActionsGroup()
        {
            UpdateRowEnabled = true;
            InsertRowEnabled = false;
            InsertRowsAfterUploadEnabled = false;
            DeleteRowEnabled = false;
        }

        /// <summary>
        /// Gets or sets the action to dispatch in response to an update row operation. 
        /// </summary>
        [LocalizedDescription("DataEntryRowActionsGroup.UpdateRowActionID")]
        [NoValidationRules("empty is OK; UpdateRowActionID.ID is optional")]
        public ActionBindingID UpdateRowActionID { get; set; }

        /// <summary>
        /// Gets or sets the action to invoke directly before a insert (before) new data row operation.
        /// </summary>
        [LocalizedDescription("DataEntryRowActionsGroup.InsertBeforeRowActionID")]
        [NoValidationRules("empty is OK; InsertBeforeRowActionID.ID is optional")]
        public ActionBindingID InsertBeforeRowActionID { get; set; }

        /// <summary>
        /// Gets or sets the action to invoke directly after a insert (after)  new data row operation.
        /// </summary>
        [LocalizedDescription("DataEntryRowActionsGroup.InsertAfterRowActionID")]
        [NoValidationRules("empty is OK; InsertAfterRowActionID.ID is optional")]
        public ActionBindingID InsertAfterRowActionID { get; set; }

        /// <summary>
        /// Gets or sets the action to invoke directly before new (unsaved but persisted as a row
        /// in the ADF Model tree) data row operation is cancelled by user. 
        /// </summary>
        [LocalizedDescription("DataEntryRowActionsGroup.InsertTempRowActionID")]
        [NoValidationRules("empty is OK; InsertTempRowActionID.ID is optional")]
        public ActionBindingID InsertTempRowActionID { get; set; }

        /// <summary>
        /// Gets or sets the action to invoke directly before the selected ADF model tree rows are
        /// removed from the sheet.
        /// </summary>
        [LocalizedDescription("DataEntryRowActionsGroup.DeleteRowActionID")]
        [NoValidationRules("empty is OK; DeleteRowActionID.ID is optional")]
        public ActionBindingID DeleteRowActionID { get; set; }

        /// <summary>
        /// Gets or sets the ID of the ADF Action that is invoked when a error occurs during 
        /// row insert/update/delete/refresh operations. 
        /// </summary>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("DataEntryRowActionsGroup.FailureActionID")]
        [NoValidationRules("empty is OK; FailureActionID.ID is optional")]
        public ActionBindingID FailureActionID { get; set; }

        /// <summary>
        /// Function is enabled or not. Indicates whether the operation is enabled or not, if enabled row refresh are automatic.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        [LocalizedDescription("DataEntryRowActionsGroup.AutoRefreshRowEnabled")]
        [NoValidationRules("boolean")]
        public bool AutoRefreshRowEnabled { get; set; }

        /// <summary>
        /// Indicates the action to invoke when refreshing each row of current result set.
        /// </summary>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("DataEntryRowActionsGroup.AutoRefreshRowActionID")]
        [NoValidationRules("empty is OK; AutoRefreshRowActionID.ID is optional")]
        public ActionBindingID AutoRefreshRowActionID { get; set; }

        /// <summary>
        /// Function is enabled or not. Indicates whether the user can perform the row update operation.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        [LocalizedDescription("DataEntryRowActionsGroup.UpdateRowEnabled")]
        [NoValidationRules("boolean")]
        public bool UpdateRowEnabled { get; set; }

        /// <summary>
        /// Function is enabled or not. Indicates whether the user can perform the row (actions) insert operations.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        [LocalizedDescription("DataEntryRowActionsGroup.InsertRowEnabled")]
        [NoValidationRules("boolean")]
        public bool InsertRowEnabled { get; set; }

        /// <summary>
        /// Function is enabled or not. Indicates whether the inserted rows are saved immediately to the ADF Model
        /// tree (conversion to a persisted row occurs at time of insert).  The default behavior is false, meaning 
        /// that inserted rows are converted to a persisted state from a temporary state at time of user Upload.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        [LocalizedDescription("DataEntryRowActionsGroup.AutoConvertNewRowsEnabled")]
        [NoValidationRules("boolean")]
        public bool AutoConvertNewRowsEnabled { get; set; }

        /// <summary>
        /// Function is enabled or not. Indicates whether the inserted rows can be refreshed or not.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        [LocalizedDescription("DataEntryRowActionsGroup.InsertRowsAfterUploadEnabled")]
        [NoValidationRules("boolean")]
        public bool InsertRowsAfterUploadEnabled { get; set; }

        /// <summary>
        /// Tells whether  the table is allowed to provide the user the ability to upload a choice to "Destroy" 
        /// selected data rows (by way of flagging as to-be-destroyed and then performing a contextual table-component submit).
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        [LocalizedDescription("DataEntryRowActionsGroup.DeleteRowEnabled")]
        [NoValidationRules("boolean")]
        public bool DeleteRowEnabled { get; set; }

        /// <summary>
        /// True only when every flag has its constructor or attribute default and every action ID
        /// is null or default. AutoConvertNewRowsEnabled must be false, so a table whose
        /// SetDefaults turned it on is not default.
        /// </summary>
        internal override bool IsDefault
        {
            get
            {
                return UpdateRowEnabled
                    && !InsertRowEnabled
                    && !InsertRowsAfterUploadEnabled
                    && !DeleteRowEnabled
                    && IsNullOrDefault(UpdateRowActionID)
                    && IsNullOrDefault(InsertBeforeRowActionID)
                    && IsNullOrDefault(InsertAfterRowActionID)
                    && IsNullOrDefault(InsertTempRowActionID)
                    && IsNullOrDefault(DeleteRowActionID)
                    && IsNullOrDefault(FailureActionID)
                    && !AutoConvertNewRowsEnabled
                    && !AutoRefreshRowEnabled
                    && IsNullOrDefault(AutoRefreshRowActionID);

            }
        }
    }
}
