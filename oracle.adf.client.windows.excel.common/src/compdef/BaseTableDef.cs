using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.om.api;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Common base class from which both <see cref="Table"/> and <see cref="ReadOnlyTreeTable"/> derive.
    /// </summary>
    [SupportsConfigValidation(false)]
    [ValidationComment("validation not supported - abstract class")]
    public abstract class BaseTableDef : CellComponent
    {
        /// <summary>
        /// The table header is one row; the footprint adds this to the origin row.
        /// </summary>
        internal const int TableHeaderHeight = 1;

        /// <summary>
        /// RowLimit may be null after deserialization. Normalize fills it in before SetDefaults
        /// uses it.
        /// </summary>
        [LocalizedCategory("Behavior")]
        [LocalizedDescription("TableComponent.RowLimit")]
        public RowLimitGroup RowLimit { get; set; }

        /// <summary>
        /// The number of data columns; this may be zero.
        /// </summary>
        internal abstract int CountColumns { get; }

        /// <summary>
        /// Normalize must run before SetDefaults, because SetDefaults dereferences RowLimit without
        /// a null check.
        /// </summary>
        internal override void Normalize() {
            base.Normalize();
            if (RowLimit == null) {
                RowLimit = new RowLimitGroup();
            }
        }

        /// <summary>
        /// SetDefaults relies on Normalize having created RowLimit.
        /// </summary>
        internal override void SetDefaults() {
            base.SetDefaults();
            RowLimit.SetDefaults();
        }

        /// <summary>
        /// The footprint spans the header row plus one more row, and CountColumns columns. For
        /// origin B5 with 3 columns, the result is B5 to D6.
        /// </summary>
        internal override ExcelRangeArea GetFootprintArea(ExcelWorksheet runtimeSheet) {
            // Footprint area's origin cell is the table header.

            int originRow;
            int originColumn;
            // An unparseable OriginAddress is reported as NotSupportedException instead of
            // returning a guessed area.
            if (!ExcelRangeStringUtils.TryParseA1CellString(OriginAddress, out originRow, out originColumn)) {
                throw new NotSupportedException("Invalid origin address");
            }

            // The end row is origin row plus 1. The range covers the header and the row below it.
            int endRow = originRow + TableHeaderHeight;

            // Some components may be configured with zero table columns. In this case, there
            // will be zero table column data cells. Consequently, GetRange will return range
            // with EndColumn < StartColumn and will raise an exception. To fix the problem,
            // clamp the EndColumn to be >= StartColumn.
            int endColumn = originColumn + CountColumns - 1;
            // For example, origin column 2 with zero columns gives end column 1, which is clamped
            // to 2.
            if (endColumn < originColumn) {
                endColumn = originColumn;
            }

            var footprintRange = runtimeSheet.GetRange(
                    originRow,
                    originColumn,
                    endRow,
                    endColumn);

            // GetRange returns a single contiguous range, so the first area is the whole
            // footprint.
            return footprintRange.Areas[0];
        }
    }

    /// <summary>
    /// The row limit can be switched off through Enabled, which is why the IfEnabled validation
    /// form is used.
    /// </summary>
    [SupportsConfigValidationIfEnabled()] [TypeConverter(typeof (design.ExpandableCompDefConverter))]
    public class RowLimitGroup : CompDef {
        /// <summary>
        /// Row limiting is on by default, matching DefaultValue(true) and the Enabled check in
        /// IsDefault.
        /// </summary>
        public RowLimitGroup() {
            Enabled = true;
        }

        [LocalizedDescription("RowLimitGroup.WarningMessage")]
        [NoValidationRules("see LabelExpression")]
        public LabelExpression WarningMessage { get; set; }

        [LocalizedDescription("RowLimitGroup.MaxRows")]
        public IntegerExpression MaxRows { get; set; }

        [ExportAttribute]
        [XmlAttribute]
        [DefaultValue(true)]
        [LocalizedDescription("RowLimitGroup.Enabled")]
        [NoValidationRules("boolean")]
        public bool Enabled { get; set; }

        /// <summary>
        /// IsDefault treats a null or default MaxRows as default. The value "500" set in
        /// SetDefaults is not compared here.
        /// </summary>
        internal override bool IsDefault {
            get {
                return Enabled &&
                        IsNullOrDefault(MaxRows) &&
                        IsNullOrDefault(WarningMessage);
            }
        }

        /// <summary>
        /// MaxRows is replaced with 500 even if a value was already present, so call this only for
        /// new definitions.
        /// </summary>
        internal override void SetDefaults() {
            base.SetDefaults();

            MaxRows = new IntegerExpression {
                Value = "500"
            };
        }
    }
}
