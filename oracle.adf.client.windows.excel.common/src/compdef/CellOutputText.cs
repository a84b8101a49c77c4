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
    /// defnes a cell-based output text component. this component is styled.
    /// </summary>
    [ExportType("output-text-component")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [SupportsConfigValidationAttribute]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class CellOutputText : StyledCellComponent
    {
        /// <summary>
        /// Parameterless constructor for XML deserialization; it leaves OutputText null until
        /// Normalize runs.
        /// </summary>
        public CellOutputText()
        {
        }

        /// <summary>
        /// Normalize runs for any state except None, and it guarantees OutputText is non-null
        /// afterwards.
        /// </summary>
        public CellOutputText(CompDefInit state)
        {
            Initialize(state);
        }

        ////////////////////////////////////////////////////////////////////////////
        // Properties
        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns or sets the reference to the <code>OutputText</code> component definition instance.
        /// This object describes the attributes used to render a text view within a 
        /// cell-based component. 
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("CellOutputText.OutputText")]
        [NoValidationRules("See subcomponent")]
        public OutputText OutputText { get; set; }


        ////////////////////////////////////////////////////////////////////////////
        // CompDef implementations
        ////////////////////////////////////////////////////////////////////////////

        protected override string ComponentIdPrefix
        {
            get { return "OTX"; }
        }

        internal override void Normalize()
        {
            base.Normalize();
            // normalize the sub-component
            {
                // A missing sub-component in deserialized XML is replaced with a normalized
                // instance, so readers need no null check.
                if (OutputText == null)
                {
                    OutputText = new OutputText(CompDefInit.Normalize);
                }
            }
        }

        internal override void SetDefaults()
        {
            base.SetDefaults();
            // Assigned after base.SetDefaults, so it replaces any StyleName the base set.
            StyleName = new StyleExpression("Output Text");
        }
    }
}
