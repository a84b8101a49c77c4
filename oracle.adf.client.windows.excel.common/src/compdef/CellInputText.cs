using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// defines a cell-based input text component. this component is styled.
    /// </summary>
    [ExportType("input-text-component")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [SupportsConfigValidationAttribute]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class CellInputText : StyledCellComponent
    {
        /// <summary>
        /// Parameterless constructor for XML deserialization; it leaves InputText null until
        /// Normalize runs.
        /// </summary>
        public CellInputText() { }

        /// <summary>
        /// With CompDefInit.New, Normalize creates InputText before SetDefaults dereferences it.
        /// </summary>
        public CellInputText(CompDefInit state)
        {
            Initialize(state);
        }

        ////////////////////////////////////////////////////////////////////////////
        // Properties
        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns or sets the reference to the <code>InputText</code> component definition instance.
        /// This object describes the attributes used to render a textfield for a
        /// cell-based view. 
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("CellInputText.InputText")]
        [NoValidationRules("See subcomponent")]
        public InputText InputText { get; set; }


        ////////////////////////////////////////////////////////////////////////////
        // CompDef implementations
        ////////////////////////////////////////////////////////////////////////////
        protected override string ComponentIdPrefix
        {
            get { return "ITX"; }
        }

        internal override void Normalize()
        {
            base.Normalize();
            // normalize the sub-component
            {
                // SetDefaults calls InputText.SetDefaults without a null check, so this creation
                // must run first.
                if (InputText == null) 
                {
                    InputText = new InputText(CompDefInit.Normalize);
                }
            }
        }

        internal override void SetDefaults()
        {
            base.SetDefaults();
            InputText.SetDefaults();
            // Assigned after base.SetDefaults, so it replaces any StyleName the base set.
            StyleName = new StyleExpression("Input Text");
        }
    }
}
