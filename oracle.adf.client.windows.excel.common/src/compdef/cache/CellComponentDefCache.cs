using System;
using System.Collections.Generic;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.om.api;
using ExcelRange = oracle.adf.client.windows.excel.om.api.ExcelRange;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common_internal.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>This class designs object handlers to implement access to cell defn metadata items.</summary>
    /// <remarks>UICompDefCache implementations provide an abstraction on top of raw cell metadata for interacting with
    /// cells with a particular defn type cached on each worksheet.  A cache entry exists for each instance of a defn,
    /// such as a single button, list, etc. Sub-classes should implement this base class to define the defn's behavior
    /// as used from BADF.
    /// Cache entries include the following <br/>
    /// + XML "blob" that describes the defn. <br/>
    /// + a reference cell to the root cell the defn anchors to. <br/>
    /// + defn type identifier (ie: LIST, TABLE, etc..).<br/>
    /// + any cached information (ie: cached enum) that the defn needs for proper behavior.<br/>
    /// Subsets of this cached data are exposed to the developer via the "DefnElements" add-m import/export feature.
    /// </remarks>
    public abstract class CellComponentDefCache : CompDefCache
    {
        /// <summary>Creates a new defn cache.</summary>
        /// <param name="manager">workbook cache manager</param>
        protected CellComponentDefCache(CompDefCacheManager manager) : base(manager)
        {
        }

        /// <summary>Cell on the worksheet where the upper-left corner of the component can be found.</summary>
        public ExcelRange Origin
        {
            // Resolves the reference stored in the origin cell of the catalog row; may be null
            // when that reference does not resolve.
            get { return OriginCell.GetCellRangeReference(); }
        }

        /// <summary>Cell where logical 'origin' of component is located.</summary>
        /// <remarks>If the metadata origin lies in a merged area, the upper-left corner of that merged area is
        /// returned instead.</remarks>
        public virtual ExcelRange SheetOriginCell
        {
            get
            {
                ExcelRange origin = Origin;
                // No resolvable origin means no sheet position for the component.
                if (origin == null) return null;

                // Turn cell ref to merge area ref, if need be
                if (origin.IsInMergedArea)
                    return origin.GetMergedArea().GetUpperLeftCorner();

                return origin;
            }
        }

        /// <summary>Updates the origin of this component on the worksheet.</summary>
        /// <param name="newOrigin">new origin of this component on the worksheet</param>
        /// <remarks>This method does not do any movement, sizing, or transformation of the cell metadata. If desired, that functionality should be implemented by calling code.</remarks>
        public void UpdateOrigin(ExcelRange newOrigin)
        {
            // Only rewrites the stored reference; the component's cells are not moved.
            OriginCell.SetCellRangeReference(newOrigin);
        }

        /// <summary>Creates and populates a new item in the catalog.</summary>
        /// <param name="compDef">populated <code>CompDef</code> to serialize into storage row</param>
        /// <param name="origin">cell where origin of component is to be stored</param>
        internal void AddNewComponentToStorage(CellComponent compDef, ExcelRange origin)
        {
            Logger.CommonLogger.LogVerbose("entry");

            // Order matters: the storage row must be reserved before the origin and XML cells in
            // it can be written, and registration comes last so the manager sees a complete entry.
            AddToStorage();
            SetOriginAddress(origin.CreateRangeRefFormula(/* relative */ true));
            SerializeCompDef(compDef);

            DefCacheManager.RegisterNewDefCache(this);

            Logger.CommonLogger.LogVerbose("exit");
        }

        /// <summary>Returns the addresses of the regions affected by the component.</summary>
        /// <returns>list of range addresses representing the defn's 'footprint'</returns>
        public virtual List<string> GetFootprintAddresses()
        {
            var footprintAddresses = new List<string>(1);

            ExcelRange originCell = SheetOriginCell;
            // Returns null instead of an empty list when no origin resolves.
            if (originCell == null) return null;

            // A merged origin makes the whole merged area the footprint.
            ExcelRange footprintRange = originCell.IsInMergedArea ? originCell.GetMergedArea() : originCell;
            footprintAddresses.Add(footprintRange.AbsoluteAddress);

            return footprintAddresses;
        }

        #region CompDefCache Support

        /// <summary>Copies the contents of the specified component back to cache's underlying excel cells</summary>
        /// <param name="cellCompDef">new value for this <code>CompDefCache</code></param>
        internal virtual void WritePopulatedCompDef(CellComponent cellCompDef) { }

        /// <summary>Destroys all content in this defn's sheet footprint</summary>
        internal virtual void ClearFootprint()
        {
            // Invalid caches are skipped so no cells are cleared from a stale reference.
            if (!IsValid) return;

            if (Origin.IsInMergedArea) // WARN: does not cover case where footprint is larger than merged area -- Nov 2009
            {
                ExcelRange area = Origin.GetMergedArea();
                area.Clear();
                // Merge on an already merged area is used here to split it back into single cells
                // after clearing.
                area.Merge(); // de-merges cells
            }
            else
            {
                Origin.Clear();
            }
        }
        #endregion

        #region Deserialization of CompDefs

        /// <summary>Copies the populated, normalized contents of this cache's <code>CompDef</code> into a new instance..</summary>
        /// <returns>populated and normalized <code>CompDef</code> for this cache</returns>
        internal virtual CellComponent GetPopulatedCompDef()
        {
            var def = (CellComponent)GetLoadedCompDef();
            // Refreshes the origin from the sheet so a moved component reports its current
            // address.
            def.OriginAddress = Origin.Address;

            return def;
        }

        #endregion

        /// <summary>Gets the unique identifier assigned to this component by the worksheet author.</summary>
        /// <returns>id of <code>CompDef</code> component in this cache</returns>
        public string ComponentId
        {
            get
            {
                // Deserializes on first use and can throw if the stored XML cannot be read.
                return ((CellComponent) GetLoadedCompDef()).ComponentID;
            }
        }

        /// <summary>Determines whether a cell matches the origin of this component</summary>
        /// <param name="target">cell being evaluated</param>
        /// <returns><code>true</code> if cell (or its merged area) matches this component's origin, <code>false</code> otherwise</returns>
        internal bool OriginMatches(ExcelRange target)
        {
            // A null target throws; a null origin only yields false.
            if (target == null) throw new ArgumentNullException("target");

            ExcelRange origin = Origin;
            if (origin == null) return false;

            // A merged cell matches only a merged origin and vice versa; merged areas are compared
            // as whole areas.
            if (target.IsInMergedArea)
            {
                if (!origin.IsInMergedArea) return false;

                target = target.GetMergedArea();
                origin = origin.GetMergedArea();
            }
            else
            {
                if (origin.IsInMergedArea) return false;
            }

            // Addresses are compared case-insensitively.
            return string.Equals(target.AbsoluteAddress, origin.AbsoluteAddress, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Determines whether a cell is within the footprint of this component</summary>
        /// <param name="target">cell being evaluated</param>
        /// <returns><code>true</code> if cell falls within this component's footprint, <code>false</code> otherwise</returns>
        /// <see cref="GetFootprintAddresses"/>
        public bool Intersects(ExcelRange target)
        {
            if (target == null) throw new ArgumentNullException("target");

            List<string> addresses = GetFootprintAddresses();
            // No footprint never intersects.
            if (addresses == null || addresses.Count == 0) return (false);

            // Builds the footprint on the target's worksheet, so only same-sheet addresses are
            // meaningful.
            ExcelRange footprintRange = target.Worksheet.GetRange(addresses);
            return target.Intersects(footprintRange);
        }

        #region Object overrides

        public override string ToString()
        {
            // Calls ComponentId, which deserializes metadata and may throw.
            return string.Format("Id: {0}, {1}", ComponentId, base.ToString());
        }

        #endregion
    }
}
