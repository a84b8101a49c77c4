using oracle.adf.client.windows.excel.om.api;
using System.Linq;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.common_internal.validation.attribute;

using System;
using System.Collections.Generic;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common;


namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary>
    /// Handles all processing logic and data associated with loading, storing and persisting WorksheetDef objects.
    /// </summary>
    /// <seealso cref="oracle.adf.client.windows.excel.common.compdef.cache.CompDefCache" />
    [SupportsConfigValidation]
    public sealed class WorksheetDefCache : CompDefCache
    {
        private List<CellComponentDefCache> m_components = new List<CellComponentDefCache>();


        /// <summary>
        /// Initializes a new instance of the <see cref="WorksheetDefCache" /> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        internal WorksheetDefCache(CompDefCacheManager manager) : base(manager) {}


        /// <summary>
        /// The type of the associated component as a string key for dictionary handling.
        /// </summary>
        /// <value>
        /// The type of the comp def.
        /// </value>
        [SupportsConfigValidation(false)]
        [ValidationComment("pseudo-constant")]
        internal override string CanonicalCacheType
        {
            get { return "Worksheet"; }
        }


        /// <summary>
        /// Gets the type of the comp def.
        /// </summary>
        /// <value>
        /// The type of the comp def.
        /// </value>
        [SupportsConfigValidation(false)]
        [ValidationComment("pseudo-constant")]
        internal override Type CompDefType
        {
            get { return typeof (Worksheet); }
        }


        /// <summary>
        /// Gets the associated worksheet component template object.
        /// </summary>
        [NoValidationRules("see xml.Worksheet")]
        public Worksheet WorksheetDef
        {
            get
            {
                return GetLoadedCompDef<Worksheet>();
            }
        }


        /// <summary>
        /// The Excel Worksheet that this worksheet definition describes.
        /// </summary>
        public ExcelWorksheet Worksheet
        {
            get
            {
                // The worksheet is recovered from the stored anchor reference; if that reference
                // no longer resolves, the result is null.
                ExcelRange worksheetAnchorRange = OriginCell.GetCellRangeReference();
                if (worksheetAnchorRange == null)
                {
                    return null;
                }

                return worksheetAnchorRange.Worksheet;
            }
        }


        /// <summary>
        /// All components within the worksheet.
        /// </summary>
        [SupportsConfigValidation(false)]
        [ValidationComment("See ValidComponentsForCV")]
        public IEnumerable<CellComponentDefCache> AllComponents
        {
            get
            {
                return m_components;
            }
        }


        /// <summary>
        /// All valid components within the worksheet.
        /// </summary>
        [SupportsConfigValidation(false)]
        [ValidationComment("See ValidComponentsForCV")]
        public IEnumerable<CellComponentDefCache> ValidComponents
        {
            get
            {
                // Deferred query: validity is checked each time it is enumerated, not when the
                // property is read.
                return (System.Linq.Enumerable.Where(m_components, (defCache) => defCache.IsValid));
            }
        }


        /// <summary>
        /// All valid components within the worksheet as a list.
        /// </summary>
        public List<CellComponentDefCache> ValidComponentsForCV
        {
            get
            {
                // Returns a snapshot list, so later changes to the components do not affect it.
                return new List<CellComponentDefCache>(ValidComponents);
            }
        }


        /// <summary>
        /// Gets the cell comp def cache.
        /// </summary>
        /// <param name="componentID">The component identifier.</param>
        /// <returns>The cell comp def cache.</returns>
        internal CellComponentDefCache GetComponent(string componentID)
        {
            if (string.IsNullOrEmpty(componentID))
            {
                return null;
            }

            foreach (CellComponentDefCache defCache in m_components)
            {
                // Comparison is ordinal and case-sensitive; the first matching component wins.
                if (componentID.Equals(defCache.ComponentId))
                {
                    return defCache;
                }
            }
            return null;
        }


        /// <summary>
        /// Let the worksheet know about a component that it contains.
        /// </summary>
        /// <param name="defCache">The definition cache.</param>
        internal void AddComponent(CellComponentDefCache defCache)
        {
            m_components.Add(defCache);
        }


        /// <summary>
        /// Stop tracking this component.
        /// </summary>
        /// <param name="compDefCache">The comp definition cache.</param>
        internal void RemoveComponent(CellComponentDefCache compDefCache)
        {
            m_components.Remove(compDefCache);
        }


        /// <summary>
        /// Adds the worksheet to storage.
        /// </summary>
        /// <param name="worksheetDef">The worksheet definition.</param>
        /// <param name="worksheet">The worksheet.</param>
        internal void AddToStorage(Worksheet worksheetDef, ExcelWorksheet worksheet)
        {
            Logger.CommonLogger.LogVerbose("entry");

            AddToStorage();

            SerializeCompDef(worksheetDef);
            // The origin is a reference formula to the sheet itself, which the Worksheet property
            // later resolves.
            SetOriginAddress(worksheet.CreateRangeRefFormula());

            // Registration happens after the origin is set, so the manager sees a cache that
            // already has its worksheet reference.
            DefCacheManager.RegisterNewDefCache(this);

            Logger.CommonLogger.LogVerbose("exit");
        }


        /// <summary>
        /// Gets the definition for the object at the given cell.
        /// </summary>
        /// <param name="targetCell">The target cell.</param>
        /// <returns>The component def cache.</returns>
        public CellComponentDefCache GetComponentAt(ExcelRange targetCell)
        {
            if (targetCell == null)
            {
                throw new ArgumentNullException("targetCell");
            }

            // Only valid components are checked, and the first one whose origin matches is
            // returned; null means none matches.
            foreach (CellComponentDefCache defCache in ValidComponents)
            {
                if (defCache.OriginMatches(targetCell))
                {
                    return defCache;
                }
            }

            return null;
        }


        /// <summary>
        /// Clears the footprint.
        /// </summary>
        internal void ClearFootprint()
        {
            Logger.CommonLogger.LogVerbose("entry");
            // Clears every component, including ones that are not valid.
            foreach (CellComponentDefCache defCache in m_components)
            {
                defCache.ClearFootprint();
            }

            Logger.CommonLogger.LogVerbose("exit");
        }


        /// <summary>
        /// Gets the cell component definition templates.
        /// </summary>
        /// <returns>The cell component definition templates.</returns>
        internal CellComponent[] GetCellComponentDefs()
        {
            Logger.CommonLogger.LogVerbose("entry");

            List<CellComponent> componentDefs = new List<CellComponent>();
            foreach (CellComponentDefCache defCache in ValidComponents)
            {
                componentDefs.Add(defCache.GetPopulatedCompDef());
            }

            Logger.CommonLogger.LogVerbose("exit");

            return componentDefs.ToArray();
        }


        /// <summary>
        /// Returns any components that intersect with the provided range.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>The components.</returns>
        public IEnumerable<CellComponentDefCache> GetIntersectingComponents(ExcelRange target)
        {
            // Includes invalid components, unlike GetComponentAt.
            return System.Linq.Enumerable.Where(m_components, (defCache) => defCache.Intersects(target));
        }


        /// <summary>
        /// Returns the valid components of a certain type of CellComponentDefCache object contained on the worksheet.
        /// </summary>
        /// <param name="t">The t.</param>
        public IEnumerable<CellComponentDefCache> GetValidComponentsByType(Type t)
        {
            // Exact type match only; subclasses of t are not returned.
            return System.Linq.Enumerable.Where(m_components, (defCache) => defCache.GetType().Equals(t) && defCache.IsValid);
        }


        /// <summary>
        /// Returns the defined custom property names for this worksheet sorted in ascending order. 
        /// </summary>
        public string[] GetCustomAttributePropertyNames()
        {
            // don't calculate if not enabled or if this worksheet is not integrated
            if ( !WorksheetDef.CustomAttributePropertiesEnabled || !WorksheetDef.IsIntegrated())
            {
                // Returns null rather than an empty array when disabled or not integrated.
                return null;
            }

            CustomPropertyNameHelper nameHelper = new CustomPropertyNameHelper(this);
            return nameHelper.GetCustomPropertyNames();
        }


        /// <summary>
        /// Appends the provided ribbon commands onto the worksheet.
        /// </summary>
        /// <param name="commands">The commands.</param>
        public void AppendRibbonCommands(List<WorksheetMenuItem> commands)
        {
            // Copies the existing items so the array can be extended; a null MenuItems is treated
            // as empty.
            List<WorksheetMenuItem> menu = WorksheetDef.MenuItems == null
                ? new List<WorksheetMenuItem>()
                : new List<WorksheetMenuItem>(WorksheetDef.MenuItems);
            menu.AddRange(commands);
            WorksheetDef.MenuItems = menu.ToArray();

            // Reserializes so the appended commands are persisted with the definition.
            SerializeCompDef();
        }


        /// <summary>
        /// A simple helper method to check if there are any buttons in the worksheet
        /// </summary>
        internal bool HasButtons()
        {
            return GetValidComponentsByType(typeof(ButtonDefCache)).FirstOrDefault() != null;
        }
    }
}
