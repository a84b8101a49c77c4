/*
 * Styled cell component whose only data of its own is a label text expression. It supplies the
 * "LBL" component id prefix and, on SetDefaults, the "Label" style. It has no sub-component, so
 * unlike the input, list and output cell components it adds no Normalize step of its own.
 */
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// defines a Ccell-based label. this component is styled. 
    /// </summary>
    [ExportType("label-component")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [SupportsConfigValidationAttribute]
    [System.ComponentModel.TypeConverter(typeof(ExpandableCompDefConverter))]
    public class CellLabel : StyledCellComponent
    {
        /// <summary>
        /// Leaves Label null and runs no initialization, which suits XML deserialization because
        /// the serializer needs a parameterless constructor.
        /// </summary>
        public CellLabel() { }

        public CellLabel(CompDefInit state)
        {
            // Initialize runs Normalize for every state except Empty, and runs SetDefaults only
            // for New; so new CellLabel(CompDefInit.New) ends with StyleName "Label".
            Initialize(state);
        }

        ////////////////////////////////////////////////////////////////////////////
        // Properties
        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns or sets the text value of this Label.
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("CellLabel.Label")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Label { get; set; }


        ////////////////////////////////////////////////////////////////////////////
        // CompDef implementations
        ////////////////////////////////////////////////////////////////////////////
        protected override string ComponentIdPrefix
        {
            // Distinct from the prefixes of the other cell components: IDT, ITX, LST and OTX.
            get { return "LBL"; }
        }

        internal override void SetDefaults()
        {
            base.SetDefaults();
            // Assigned after base.SetDefaults, so this style replaces any style name the base
            // sets.
            StyleName = new StyleExpression("Label");
        }
    }
}
