/*
 * Defines the button cell component: its click action set, label and the block of cells it covers.
 * Normalize guarantees that ClickActionSet exists, and the compatibility scan depends on that.
 * GetFootprintArea turns OriginAddress, Width and Height into the worksheet area the button
 * occupies.
 */
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.om.api;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [ExportType("button-component")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    [SupportsConfigValidation]
    [TypeConverter(typeof(design.ExpandableCompDefConverter))]
    public class Button : CellComponent {
        public Button() {}

        /// <summary>
        /// Builds the definition from an initialization state, unlike the empty constructor used
        /// for deserialization.
        /// </summary>
        public Button(CompDefInit state) { 
            Initialize(state); 
        }

        /// <summary>
        /// The name of the ActionSet to execute when the button is clicked.
        /// </summary>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("Button.ClickActionSet")]
        [NonNull("Actions")]
        public ActionSet ClickActionSet { get; set; }

        /// <summary>
        /// The text on the button
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("Button.Label")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression Label { get; set; }

        [ExportIgnore]
        [LocalizedCategory("Layout")]
        [LocalizedDescription("Button.LowerRightCorner")]
        [SupportsConfigValidation(false)]
        [ValidationComment("only used at DT; actual position exposed as cell ref in md sheet row")]
        /// <summary>
        /// Holds the cell address of the button's lower right corner cell (if the expected button range is 2x2, this
        ///  address will be to the cell below and to the right from the button's cell.)
        /// </summary>
        public CellReference LowerRightCorner { get; set; }

        /// <summary>
        /// Width and Height are exported but not XML-serialized, and no constructor sets them, so
        /// they are 0 unless assigned. DefaultValue(1) only describes the default and does not set
        /// the value.
        /// </summary>
        [ExportAttribute]
        [DefaultValue(1)]
        [XmlIgnore]
        [NoValidationRules("DNV")]
        [Browsable(false)]
        public int Width { get; set; }

        [ExportAttribute]
        [DefaultValue(1)]
        [XmlIgnore]
        [NoValidationRules("DNV")]
        [Browsable(false)]
        public int Height { get; set; }

        /// <summary>
        /// GenerateId in CellComponent passes this prefix to ComponentIdGenerator.CreateId when
        /// ComponentID is blank.
        /// </summary>
        protected override string ComponentIdPrefix {
            get { return "BTN"; }
        }

        /// <summary>
        /// Creates an empty ActionSet when none is configured, then normalizes it. Call this before
        /// ScanForCompatibility, which dereferences ClickActionSet without a null check.
        /// </summary>
        internal override void Normalize() {
            base.Normalize();
            if (ClickActionSet == null) {
                ClickActionSet = new ActionSet();
            }
            ClickActionSet.Normalize();
        }

        internal override void ScanForCompatibility(CompatibilityScanContext context){
            base.ScanForCompatibility(context); 
            ClickActionSet.ScanForCompatibility(context);
        }

        internal override ExcelRangeArea GetFootprintArea(ExcelWorksheet runtimeSheet) {
            // Footprint area is area that button occupies.

            int originRow;
            int originColumn;
            if (!ExcelRangeStringUtils.TryParseA1CellString(OriginAddress, out originRow, out originColumn)) {
                throw new NotSupportedException("Invalid origin address");
            }

            // Clamps to a single row when Height is 0 or negative. For example, origin row 5 with
            // Height 2 gives end row 6, while Height 0 gives 4, which is raised back to 5.
            int endRow = originRow + Height - 1;
            if (endRow < originRow) {
                endRow = originRow;
            }

            int endColumn = originColumn + Width - 1;
            if (endColumn < originColumn) {
                endColumn = originColumn;
            }
            
            // Unlike BaseTableDef, this builds an A1 range string first and then resolves it on
            // the runtime sheet. The first area of that range is returned.
            var footprintAddress = ExcelRangeStringUtils.GetRangeString(
                    originRow,
                    originColumn,
                    endRow,
                    endColumn);

            var footprintRange = runtimeSheet.GetRange(footprintAddress);

            return footprintRange.Areas[0];
        }
        
    }
}
