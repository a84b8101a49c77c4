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
    /// defines a cell-based list of values component. this component is styled.
    /// </summary>
    [ExportType("list-of-values-component")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [SupportsConfigValidationAttribute]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class CellListOfValues : StyledCellComponent
    {
        /// <summary>
        /// Parameterless constructor for XML deserialization; it leaves ListOfValues null until
        /// Normalize runs.
        /// </summary>
        public CellListOfValues()
        {
        }

        /// <summary>
        /// With CompDefInit.New, Normalize creates ListOfValues before SetDefaults dereferences it.
        /// </summary>
        public CellListOfValues(CompDefInit state)
        {
            Initialize(state);
        }

        ////////////////////////////////////////////////////////////////////////////
        // Properties
        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns or sets the reference to the <code>ListOfValues</code> component definition instance.
        /// This object describes the presentation attributes used to render a combobox within a 
        /// cell-based component. 
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("CellListOfValues.ListOfValues")]
        [NoValidationRules("See subcomponent")]
        public ListOfValues ListOfValues { get; set; }

        ////////////////////////////////////////////////////////////////////////////
        // CompDef implementations
        ////////////////////////////////////////////////////////////////////////////

        protected override string ComponentIdPrefix
        {
            get { return "LST"; }
        }

        internal override void Normalize()
        {
            base.Normalize();
            // normalize the sub-component
            {
                // SetDefaults calls ListOfValues.SetDefaults without a null check, so this
                // creation must run first.
                if (ListOfValues == null)
                {
                    ListOfValues = new ListOfValues();
                }
            }
        }

        internal override void SetDefaults()
        {
            base.SetDefaults();
            ListOfValues.SetDefaults();
            // Assigned after base.SetDefaults, so it replaces any StyleName the base set.
            StyleName = new StyleExpression("Input Text");
        }
    }
}
