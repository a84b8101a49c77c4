using System.Collections.Generic;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.om.api;
using ExcelRange = oracle.adf.client.windows.excel.om.api.ExcelRange;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common_internal.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{

    /// <summary>Provides access to metadata stored for <code>Button</code> components.</summary>
    /// <see cref="CompDefCache"/>
    [SupportsConfigValidation]
    public sealed class ButtonDefCache : CellComponentDefCache
    {
        /// <summary>Creates a new BADF region cache to manage BADF region meta-data stored in workbook.</summary>
        /// <param name="manager">cache manager</param>
        internal ButtonDefCache(CompDefCacheManager manager) : base(manager)
        {
        }

        /// <summary>Returns the text name used in the footprint to identify this component
        /// within the catalog.</summary>
        /// <returns><code>"Button"</code></returns>
        internal override string CanonicalCacheType
        {
            // Stored in the catalog type cell, so changing it stops existing workbooks from
            // matching this cache type.
            get { return "Button"; }
        }

        /// <summary>Gets the <code>Type</code> of the underlying <code>CompDef</code>
        /// deserialized in this cache.</summary>
        /// <value>type of <code>Button</code></value>
        internal override System.Type CompDefType
        {
            get { return typeof(Button); }
        }

        /// <summary>The <code>Button</code> structure containing metadata about the database expression being represented and controlling its appearance and behavior.</summary>
        /// <see cref="Button"/>
        [NoValidationRules("see Button")]
        public Button ButtonDef
        {
            // Deserializes on first access and then returns the in-memory copy.
            get { return GetLoadedCompDef<Button>(); }
        }
        #region Footprint Information

        /// <summary>Lower-right corner of the badf, including merged cell areas.</summary>
        private ExcelRange ExtentCell
        {
            get
            {
                // Offset 3 is the first slot after the type, origin and XML cells; buttons use it
                // for their lower-right corner.
                return StorageRow[0, MaxColumns];
            }
        }

        /// <summary>Sets the address of the lower-right corner of this <code>Button</code>, including merged cell areas.</summary>
        /// <param name="cell"></param>
        private void SetLowerRightCorner(ExcelRange cell)
        {
            // Stored as a relative formula so the reference follows the cell when rows or columns
            // shift.
            LowerRightCellAddress = cell.CreateRangeRefFormula(/* relative */ true);
        }

        /// <summary>Gets or sets the raw address of the lower-right corner of this <code>Button</code>, including merged cell areas.</summary>
        /// <value>raw address of the lower-right corner (possibly a cell reference) of this button</value>
        public string LowerRightCellAddress
        {
            get
            {
                // return a spreadsheet-relative formula string that can be used to (re-)create this cell reference
                return ExtentCell.GetCellRangeReferenceFormula();
            }
            set
            {
                // set extent to cell reference
                ExtentCell.SetCellRangeReference(value);
            }
        }

        /// <summary>Gets the upper left corner of the Button footprint if it appears on the sheet.</summary>
        /// <value>location of the upper left corner of the Button footprint if it appears on the sheet</value>
        public override ExcelRange SheetOriginCell
        {
            get
            {
                ExcelRange ulc = Origin;
                ExcelRange lrc = ExtentCell.GetCellRangeReference();

                if (ulc == null || lrc == null) return null;

                // Fast path: the origin is already a single cell at or above and left of the
                // extent.
                if (ulc.IsSingleCell && ulc.SheetRow <= lrc.SheetRow && ulc.SheetColumn <= lrc.SheetColumn)
                    return ulc;

                // Otherwise take the smaller row and column of both corners, so swapped corners
                // still give the true upper-left.
                int row = (ulc.SheetRow <= lrc.SheetRow) ? ulc.SheetRow : lrc.SheetRow;
                int col = (ulc.SheetColumn <= lrc.SheetColumn) ? ulc.SheetColumn : lrc.SheetColumn;

                return ulc.Worksheet.GetCell(row, col);
            }
        }

        /// <summary>Gets the lower right corner of the Button footprint if it appears on the sheet.</summary>
        /// <value>location of the lower right corner of the Button footprint if it appears on the sheet</value>
        public ExcelRange SheetExtentCell
        {
            get
            {
                ExcelRange ulc = Origin;
                ExcelRange lrc = ExtentCell.GetCellRangeReference();

                if (ulc == null || lrc == null) return null;

                // Fast path: the extent is already a single cell at or below and right of the
                // origin.
                if (lrc.IsSingleCell && lrc.SheetRow >= ulc.SheetRow && lrc.SheetColumn >= ulc.SheetColumn)
                    return lrc;

                // Takes the larger row and column of both corners, mirroring SheetOriginCell.
                int row = (lrc.SheetRow >= ulc.SheetRow) ? lrc.SheetRow : ulc.SheetRow;
                int col = (lrc.SheetColumn >= ulc.SheetColumn) ? lrc.SheetColumn : ulc.SheetColumn;

                return ulc.Worksheet.GetCell(row, col);
            }
        }

        /// <summary>Returns the addresses of the regions affected by the component.</summary>
        /// <returns>list of range addresses representing the defn's 'footprint'</returns>
        public override List<string> GetFootprintAddresses()
        {
            ExcelRange ulc = SheetOriginCell;
            ExcelRange lrc = SheetExtentCell;

            // A missing corner means no footprint; callers read null as no overlap.
            if (ulc == null || lrc == null) return null;

            return new List<string>(1)
                   {
                       ExcelRangeStringUtils.GetRangeString(/* absolute */ true, ulc.SheetRow, ulc.SheetColumn, lrc.SheetRow, lrc.SheetColumn)
                   };
        }

        /// <summary>Copies the populated, normalized contents of this cache's <code>CompDef</code> into a new instance..</summary>
        /// <returns>populated and normalized <code>CompDef</code> for this defn cache</returns>
        internal override CellComponent GetPopulatedCompDef()
        {
            Button def = (Button) base.GetPopulatedCompDef();

            // Width & Height must be set every time as they can be altered by hand by developer or newer ADFDI migration
            ExcelRange knownOrigin = SheetOriginCell;

            // Would throw if SheetOriginCell is null, so this assumes both corners resolve.
            ExcelRange footprint = knownOrigin.Worksheet.GetRange(knownOrigin, SheetExtentCell);
            def.Height = footprint.CountRows;
            def.Width = footprint.CountColumns;

            return def;
        }

        /// <summary>Copies the specified component back to the exist cache region</summary>
        /// <param name="cellCompDef">new value for this <code>CompDefCache</code></param>
        internal override void WritePopulatedCompDef(CellComponent cellCompDef)
        {
            base.WritePopulatedCompDef(cellCompDef);

            Button defToSet = (Button) cellCompDef;
            int compHeight = defToSet.Height;
            // Size is clamped to 1 through 10 in each direction; e.g. Height 0 becomes 1 and Width
            // 15 becomes 10.
            if (compHeight < 1)
                compHeight = 1;
            if (compHeight > 10)
                compHeight = 10;

            int compWidth = defToSet.Width;
            if (compWidth < 1)
                compWidth = 1;
            if (compWidth > 10)
                compWidth = 10;

            // upper-left corner is at the origin, so height & width are off by one
            ExcelRange footprintRef = Origin[compHeight - 1, compWidth - 1];
            SetLowerRightCorner(footprintRef);
        }

        /// <summary>Destroys all content in this <code>Button</code>'s sheet footprint</summary>
        internal override void ClearFootprint()
        {
            // don't clear data, since it isn't part of ADFDi footprint and we could be clearing user data
            if (!IsValid) return;
        }

        #endregion

        #region Business Logic

        /// <summary>Creates and populates a <code>WorksheetMenuItem</code> command representing this ButtonDef.</summary>
        /// <returns>
        /// Gets a <code>WorksheetMenuItem</code> that can be used to re-create the legacy Button behavior.
        /// </returns>
        /// <remarks> Implementers of this method should be sure to set the Annotation on the WorkItem to indicate what
        /// legacy definition was used to create it</remarks>
        /// <exception cref="System.ApplicationException">If there is a problem retrieving metadata from the
        /// workbook XML part.</exception>
        public WorksheetMenuItem CreateRibbonCommand()
        {
            // Reading ButtonDef may deserialize metadata and throw if the stored XML is bad.
            Button button = ButtonDef;
            var ribbonItem = new WorksheetMenuItem( /* init */ CompDefInit.Empty)
                             {
                                 ID = button.ComponentID,
                                 SelectActionSet = button.ClickActionSet,
                                 Label = button.Label,

                                 Annotation = button.Annotation
                             };
            // A default annotation is supplied so the menu item always records which button it
            // came from.
            if (string.IsNullOrWhiteSpace(ribbonItem.Annotation))
                ribbonItem.Annotation = "Migrated from Button ID: " + button.ComponentID;

            // Normalized last, after every property including the annotation is set.
            ribbonItem.Normalize();

            return ribbonItem;
        }
        #endregion
    }
}
