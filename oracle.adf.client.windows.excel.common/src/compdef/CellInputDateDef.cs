using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.cache;
using oracle.adf.client.windows.excel.common.compdef.compatibility;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// defines a cell-based input date component. this component is styled.
    /// </summary>
    [ExportType("input-date-component")]
    [SupportsConfigValidationAttribute]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class CellInputDateDef : StyledCellComponent
    {
        /// <summary>
        /// Parameterless constructor for XML deserialization; it leaves InputDate null until
        /// Normalize runs.
        /// </summary>
        public CellInputDateDef()
        { }

        /// <summary>
        /// With CompDefInit.New, Normalize runs before SetDefaults, so InputDate exists by the time
        /// SetDefaults dereferences it.
        /// </summary>
        public CellInputDateDef(CompDefInit state)
        {
            Initialize(state);
        }

        ////////////////////////////////////////////////////////////////////////////
        // Properties
        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns or sets the reference to the InputDateDef component definition instance.
        /// This object describes the attributes used to render a date-picking view for a
        /// cell-based view. 
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("CellInputDateDef.InputDate")]
        [NoValidationRules("See subcomponent")]
        public InputDateDef InputDate { get; set; }


        ////////////////////////////////////////////////////////////////////////////
        // CompDef implementations
        ////////////////////////////////////////////////////////////////////////////

        protected override string ComponentIdPrefix
        {
            get { return "IDT"; }
        }

        internal override void Normalize()
        {
            base.Normalize();
            // normalize the sub-component
            {
                // SetDefaults calls InputDate.SetDefaults without a null check, so this creation
                // must happen first.
                if (InputDate == null)
                {
                    InputDate = new InputDateDef(CompDefInit.Normalize);
                }
            }
        }

        internal override void SetDefaults()
        {
            base.SetDefaults();
            InputDate.SetDefaults();
            // Assigned after base.SetDefaults, so it replaces any StyleName the base set.
            StyleName = new StyleExpression("Input Text");
        }
    }
}
