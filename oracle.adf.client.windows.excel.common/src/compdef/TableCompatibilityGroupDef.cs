/*
 * Holds table-level compatibility switches for a workbook and nests the model-driven column group
 * beneath them. Normalize creates the nested group if it is missing. SetDefaults turns both flags
 * on and then cascades into the nested group, so the nested group must already exist when
 * SetDefaults runs. IsDefault is true only when both flags are false and the nested group is null
 * or itself default.
 */
using oracle.adf.client.windows.common_internal.validation.attribute;
using System;
using System.ComponentModel;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// table component settings
    /// </summary>

    [TypeConverter(typeof(oracle.adf.client.windows.excel.common.compdef.design.ExpandableCompDefConverter))]
    [SupportsConfigValidation()]
    public class TableCompatibilityGroupDef : CompDef
    {
        public TableCompatibilityGroupDef()
        {
        }

        public TableCompatibilityGroupDef(CompDefInit state) : this()
        {
            Initialize(state);
        }

        /// <summary>
        /// group that defines settings for model driven columns
        /// </summary>
        [LocalizedDescription("TableCompatibilityGroupDef.ModelDrivenColumns")]
        [NoValidationRules("grouping item")]
        public ModelDrivenColumnCompatibilityGroupDef ModelDrivenColumns { get; set; }

        /// <summary>
        /// row actionset model mgmt feature
        /// </summary>
        [LocalizedDescription("TableCompatibilityGroupDef.RowActionSetModelMgmtEnabled")]
        [NoValidationRules("boolean")]
        [DefaultValue(false)]
        public bool RowActionSetModelMgmtEnabled { get; set; }

        [LocalizedDescription("TableCompatibilityGroupDef.SmartRowFailureReportingEnabled")]
        [NoValidationRules("boolean")]
        [DefaultValue(false)]
        public bool SmartRowFailureReportingEnabled { get; set; }

        internal override bool IsDefault
        {
            get
            {
                // A new group with both flags false and a null child counts as default; after
                // SetDefaults sets the flags to true, it does not.
                return (RowActionSetModelMgmtEnabled == false &&
                        SmartRowFailureReportingEnabled == false &&
                        CompDef.IsNullOrDefault(ModelDrivenColumns));
            }
        }

        internal override void Normalize()
        {
            base.Normalize();
            if (ModelDrivenColumns == null)
            {
                // Builds the missing child with the same CompDefInit.Normalize state used for this
                // group's own normalization path.
                ModelDrivenColumns = new ModelDrivenColumnCompatibilityGroupDef(CompDefInit.Normalize);
            }
        }

        internal override void SetDefaults()
        {
            base.SetDefaults();

            RowActionSetModelMgmtEnabled = true;

            SmartRowFailureReportingEnabled = true;

            // The child must be non-null here, for example created by Normalize; a null child
            // would throw at this call.
            ModelDrivenColumns.SetDefaults();
        }
    }
}
