using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Base subcomponent class of 'Table' and other editable tables in future. 
    /// Components with attribute data entry with row operations should inherit from 
    /// this class. 
    /// </summary>
    [SupportsConfigValidation(false)]
    [ValidationComment("validation not supported - abstract class")]
    abstract public class EditableTable : BaseTableDef
    {
        /// <summary>
        /// The various options to customize this table's data insert/update/delete operations.
        /// </summary>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("EditableTable.RowActions")]
        [NoValidationRules("grouping item")]
        public DataEntryRowActionsGroup RowActions { get; set; }

        [LocalizedCategory("Behavior")]
        [LocalizedDescription("EditableTable.BatchOptions")]
        public DataEntryBatchOptionsGroup BatchOptions { get; set; }

        /// <summary>
        /// Base normalization runs first. After this call, RowActions and BatchOptions are never
        /// null, and SetDefaults in subclasses can rely on that.
        /// </summary>
        internal override void Normalize()
        {
            base.Normalize();

            if (RowActions == null)
                RowActions = new DataEntryRowActionsGroup();
            if (BatchOptions == null)
                BatchOptions = new DataEntryBatchOptionsGroup();
        }
    } // class
}
