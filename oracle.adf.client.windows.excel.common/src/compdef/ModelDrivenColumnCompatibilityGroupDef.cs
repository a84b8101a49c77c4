using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using System.ComponentModel;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// model driven column metadata settings features
    /// </summary>
    [TypeConverter(typeof(oracle.adf.client.windows.excel.common.compdef.design.ExpandableCompDefConverter))]
    [SupportsConfigValidation()]
    public class ModelDrivenColumnCompatibilityGroupDef : CompDef
    {
        /// <summary>
        /// Both pickers start disabled.
        /// </summary>
        public ModelDrivenColumnCompatibilityGroupDef()
        {
        }

        /// <summary>
        /// Runs the parameterless constructor, then applies the init state.
        /// </summary>
        public ModelDrivenColumnCompatibilityGroupDef(CompDefInit state) : this()
        {
            Initialize(state);
        }

        /// <summary>
        /// flag used to enable datepicker rendering for model driven date columns
        /// </summary>
        [LocalizedDescription("ModelDrivenColumnCompatibilityGroupDef.DatePickerEnabled")]
        [NoValidationRules("boolean")]
        [DefaultValue(false)]
        public bool DatePickerEnabled { get; set; }

        /// <summary>
        /// flag used to enable listofvalues icon rendering for listofvalues columns with exception such as enterprise scope.
        /// </summary>
        [LocalizedDescription("ModelDrivenColumnCompatibilityGroupDef.InputListOfValuesPickerEnabled")]
        [NoValidationRules("boolean")]
        [DefaultValue(false)]
        [ExportElement("input-lov-picker-enabled")]
        public bool InputListOfValuesPickerEnabled { get; set; }

        /// <summary>
        /// The group is default only when both picker flags are false. A newly defaulted group,
        /// which has both set to true, is not default.
        /// </summary>
        internal override bool IsDefault
        {
            get
            {
                return (DatePickerEnabled == false &&
                    InputListOfValuesPickerEnabled == false);
            }
        }

        /// <summary>
        /// Base defaults are applied first, then both pickers are turned on for new workbooks.
        /// </summary>
        internal override void SetDefaults()
        {
            base.SetDefaults();
            DatePickerEnabled = true;

            InputListOfValuesPickerEnabled = true;
        }
    }
}
