/*
 * Keeps the component definitions of a workbook in rows of a hidden metadata worksheet and mirrors
 * them as an in-memory tree of caches. The constructor finds or creates that sheet and checks the
 * layout version in A1. It then reads every row from row 2 down, building one workbook cache,
 * worksheet caches attached to it, and cell component caches attached to their worksheet cache.
 * Rows that fail validation are held until Clean deletes them. Writing goes through
 * WritePopulatedWorksheetDef, which makes ids unique, moves components whose origin is unusable or
 * overlapping, and stores each definition. Many members dereference WorkbookDefCache, so they need
 * it set by loading or by GetOrCreateWorkbookDefCache.
 */
using System;
using System.Collections.Generic;

using compdef = oracle.adf.client.windows.excel.common.compdef;

using res = oracle.adf.client.windows.excel.common.res;

using oracle.adf.client.windows.excel.common.compdef.cache;
using oracle.adf.client.windows.common.logging;

namespace oracle.adf.client.windows.excel.common.compdef.cache
{
    /// <summary> 
    /// Manages the reading/writing of persistent workbook, worksheet and cell component definitions. 
    /// </summary> 
    public sealed class CompDefCacheManager
    {
        /// <summary>
        /// Also used by the static version getters, which read versions without building a manager.
        /// </summary>
        public const string WorksheetName = "_ADFDI_Metadata";
        /// <summary>
        /// Created lazily by the WorkbookFeatures property from whatever WorkbookDefCache holds at
        /// first access; an unknown row type met during loading can trigger that access before the
        /// workbook row has been read.
        /// </summary>
        private compdef.compatibility.WorkbookFeatures m_workbookFeatures;

        /// <summary>
        /// Written to B1 only when the metadata sheet is newly created; an existing sheet keeps its
        /// stored schema version.
        /// </summary>
        private const string CurrentSchemaVersion = "15";
        private oracle.adf.client.windows.excel.om.api.ExcelWorksheet m_metadataSheet = null;
        /// <summary>
        /// Returned when A1 holds no layout version, so a sheet without one reads as "0".
        /// </summary>
        private const string NotSetWorksheetLayoutVersion = "0";
        /// <summary>
        /// The layout version A1 must hold after CheckLayoutVersion succeeds.
        /// </summary>
        private const string CurrentWorksheetLayoutVersion = "2";
        // first value is the expected version we had in the code and the next value is
        // another version we can update from
        private static readonly string[][] LayoutCompatibleTable = new[] { new[] { "2", "1", "0" } };
        /// <summary>
        /// Row 1 holds the two version cells, which is why metadata rows are read from row 2 on.
        /// </summary>
        private const string WorksheetLayoutVersionCellAddr = "$A$1";
        private const string SchemaVersionCellAddr = "$B$1";
        /// <summary>
        /// Filled only by LoadUIMetadata and emptied only by Clean.
        /// </summary>
        private List<CompDefCache> m_invalidDefCaches = new List<CompDefCache>();


        /// <summary>
        /// The order matters: the layout check throws before any row is parsed, and the
        /// compatibility scan needs the caches that LoadUIMetadata builds.
        /// </summary>
        public CompDefCacheManager(oracle.adf.client.windows.excel.om.api.ExcelWorkbook workbook) {
            if (workbook == null) {
                throw new ArgumentNullException("workbook");
            }

            m_metadataSheet = workbook.GetWorksheetByName(WorksheetName);

            if (m_metadataSheet == null) {
                // A new sheet gets only its schema version; A1 stays empty, so CheckLayoutVersion
                // reads "0" and upgrades it to "2" through the compatibility table.
                m_metadataSheet = workbook.CreateHiddenWorksheet(WorksheetName, false);
                VersionedWorksheet.SetWorksheetVersion(m_metadataSheet, CurrentSchemaVersion, SchemaVersionCellAddr);
            }

            CheckLayoutVersion();
            LoadUIMetadata();
            ScanForCompatibility();
        }
       
        /// <summary>
        /// Walks the workbook definition, then each valid worksheet and each valid component on it,
        /// passing them all one shared context. It does nothing unless the workbook features report
        /// unknown component methods or tracked features.
        /// </summary>
        public void ScanForCompatibility() {
            if (!ShouldScanForCompatibility) return;

            Logger.CommonLogger.LogVerbose("scanning for compatibility");
            bool result = false;

            try {
                if (WorkbookDefCache == null) {
                    Logger.CommonLogger.LogVerbose("skipping metadata scan - no workbook def cache object available");
                    // This return is inside the try, so the finally block still logs Success:
                    // False.
                    return;
                }

                // Do another check to see we still have tracked features after updating registry
                WorkbookFeatures.CheckTrackedFeaturesCompatibility();

                // Scan workbook level component properties
                Workbook workbook = WorkbookDefCache.WorkbookDef;
                // Only WorksheetDefCache on this context changes during the walk; it is set per
                // sheet below.
                var workbookContext = new compdef.CompatibilityScanContext(WorkbookFeatures);
                workbook.ScanForCompatibility(workbookContext);

                // Scan all worksheets and all relevant components
                foreach (var worksheetDefCache in WorkbookDefCache.ValidWorksheets) {
                    Worksheet worksheet = worksheetDefCache.WorksheetDef;
                    // Set before scanning the sheet and its components so they all see their own
                    // worksheet cache.
                    workbookContext.WorksheetDefCache = worksheetDefCache;
                    worksheet.ScanForCompatibility(workbookContext);

                    var componentContext = workbookContext; // really just need one context.
                    foreach (var cellCompDefCache in worksheetDefCache.ValidComponents) {
                        cellCompDefCache.GetLoadedCompDef().ScanForCompatibility(componentContext);
                    }
                }
                
                // Reached only when every scan returns normally; an exception propagates after the
                // finally block logs False.
                result = true;
            }
            finally {
                Logger.CommonLogger.LogVerbose("Scanned for compatibility, Success: {0}.", result);
            }
        }

        /// <summary>
        /// Maps the type text read from a row's first cell to a new cache subclass bound to that
        /// row. ComponentXml rows, which OverflowDefCache also reports as its type, are not loaded
        /// on their own. Unknown types yield null unless ProcessUnknownCacheType throws.
        /// </summary>
        private CompDefCache LoadDefCacheFromStorage(string cacheType, oracle.adf.client.windows.excel.om.api.ExcelRange storageRow) {
            CompDefCache cache;
            switch (cacheType) {
                case CompDefCacheType.Button: cache = new ButtonDefCache(this); break;
                case CompDefCacheType.CellInputText: cache = new CellInputTextDefCache(this); break;
                case CompDefCacheType.CellInputDate: cache = new CellInputDateDefCache(this); break;
                case CompDefCacheType.CellLabel: cache = new CellLabelDefCache(this); break;
                case CompDefCacheType.CellList: cache = new CellListDefCache(this); break;
                case CompDefCacheType.CellOutputText: cache = new CellOutputTextDefCache(this); break;
                case CompDefCacheType.Table: cache = new TableDefCache(this); break;
                case CompDefCacheType.ReadOnlyTreeTable: cache = new ReadOnlyTableDefCache(this); break;
                case CompDefCacheType.Workbook: cache = new WorkbookDefCache(this); break;
                case CompDefCacheType.Worksheet: cache = new WorksheetDefCache(this); break;
                case CompDefCacheType.Image: cache = new CellImageDefCache(this); break;
                case CompDefCacheType.ComponentXml: return null;
                default:
                    ProcessUnknownCacheType(cacheType, storageRow);
                    return null;
            }
            // Only a newly created cache is bound to its storage row; the null paths return before
            // this.
            cache.AssignStorageRow(storageRow);
            return cache;
        }

        /// <summary>
        /// Accepts the current layout or upgrades a listed older one in place, and throws
        /// otherwise. Example: A1 holds "1"; it compares below "2", the table row {"2","1","0"}
        /// starts with "2", "1" is found at index 1, so A1 is rewritten to "2". A1 holding "3"
        /// compares above and goes straight to the throw.
        /// </summary>
        private void CheckLayoutVersion() {
            // See if found compatible version and update it.
            string currentVersion = VersionedWorksheet.GetWorksheetVersion(m_metadataSheet, WorksheetLayoutVersionCellAddr, NotSetWorksheetLayoutVersion);
            // The versions are compared as text, not as numbers.
            int compare = currentVersion.CompareTo(CurrentWorksheetLayoutVersion);
            if (compare == 0) {
                return;
            }
            else if (compare < 0) {
                foreach (string[] arr in LayoutCompatibleTable) {
                    if (arr[0].Equals(CurrentWorksheetLayoutVersion)) {
                        // Index 0 holds the target version itself, so the search for older
                        // versions starts at index 1.
                        for (int i = arr.Length, j = 1 /* skip classpath version */; j < i; j++) {
                            if (arr[j].Equals(currentVersion)) {
                                // update the layout version to the latest version
                                VersionedWorksheet.SetWorksheetVersion(m_metadataSheet, CurrentWorksheetLayoutVersion, WorksheetLayoutVersionCellAddr);
                                Logger.CommonLogger.LogVerbose("upgrading layout version from {0} to {1}", currentVersion, CurrentWorksheetLayoutVersion);
                                return;
                            }
                        }
                    }
                }
                Logger.CommonLogger.LogVerbose("did not find compatible entry");
            }
            // Reached both for a stored version newer than this code and for an older one the
            // table does not list.
            throw new res.ExcelCommonErrors.WorksheetVersionMismatchException(m_metadataSheet.Name, currentVersion, CurrentWorksheetLayoutVersion);
        }

        /// <summary>
        /// Hands out the row after the used range and writes the cache type into its first cell.
        /// The used range's row count is taken as the last used row number, which relies on the
        /// used range starting at row 1. Example: header plus three metadata rows gives a count of
        /// 4, so row 5 is returned.
        /// </summary>
        internal oracle.adf.client.windows.excel.om.api.ExcelRange ReserveNewMetadataRow(string cacheType) {
            if (String.IsNullOrWhiteSpace(cacheType)) {
                throw new ArgumentNullException("cacheType");
            }

            int lastUsedRow = m_metadataSheet.GetUsedRange().CountRows;
            // A used range that reaches the row limit of a worksheet leaves no free row.
            if (lastUsedRow >= util.ExcelRange.MaxExcelWorksheetRows) {
                throw new res.ExcelCommonErrors.MetadataNoRowsAvailableException(m_metadataSheet.Name);
            }
            var row = m_metadataSheet.GetRowRange(lastUsedRow + 1);
            // Writing the type makes this row part of the used range, so the next call returns the
            // row after it.
            row[0, 0].Value2 = cacheType;
            return row;
        }

        /// <summary>
        /// Deletes the storage of every cache that failed validation during loading, then empties
        /// the list so a second call does nothing.
        /// </summary>
        public void Clean() {
            foreach (CompDefCache invalidDefCache in m_invalidDefCaches) {
                invalidDefCache.Delete();
            }
            m_invalidDefCaches.Clear();
        }

        public WorkbookDefCache WorkbookDefCache { get; private set; }

        /// <summary>
        /// Creates a workbook cache and stores a new Workbook definition only when loading found
        /// none; otherwise it returns the loaded cache unchanged.
        /// </summary>
        public WorkbookDefCache GetOrCreateWorkbookDefCache() {
            if (WorkbookDefCache == null) {
                WorkbookDefCache = new WorkbookDefCache(this);
                WorkbookDefCache.AddToStorage(new Workbook(compdef.CompDefInit.New));
            }
            return WorkbookDefCache;
        }

        /// <summary>
        /// Builds the cache tree from rows 2 to the end of the used range, in sheet order. A
        /// worksheet row needs the workbook row to have come earlier, because it is attached
        /// through WorkbookDefCache. Components whose worksheet row has not appeared yet are parked
        /// in a map keyed by Excel worksheet and attached when that worksheet row arrives.
        /// </summary>
        private void LoadUIMetadata() {
            Logger.CommonLogger.LogVerbose("entry");
            oracle.adf.client.windows.excel.om.api.ExcelRangeArea metadataRange = m_metadataSheet.GetUsedRange();
            int rowCount = metadataRange.CountRows;
            int colCount = metadataRange.CountColumns;
            // A used range of one row holds only the version header; too few columns means no row
            // can hold a full storage layout.
            if (rowCount < 2 || colCount < CompDefCache.MaxColumns) {
                Logger.CommonLogger.LogVerbose("exit - no metadata found");
                return;
            }

            // The count leaves out the version row.
            Logger.CommonLogger.LogVerbose("Metadata rows found: {0}", rowCount - 1);
            var mapUnknownCellDefCaches = new Dictionary<oracle.adf.client.windows.excel.om.api.ExcelWorksheet, List<CellComponentDefCache>>();

            for (int i = 2; i <= rowCount; ++i) {
                var storageRow = m_metadataSheet.GetRowRange(i);
                string cacheType = CompDefCache.ReadCacheTypeFromStorage(storageRow);
                var compDefCache = LoadDefCacheFromStorage(cacheType, storageRow);
                // Null means a ComponentXml row, a blank type, or an unknown type that is not
                // registered.
                if (compDefCache == null) continue;

                // An invalid row of any type is set aside and never attached to the tree.
                if (!compDefCache.IsValid) {
                    m_invalidDefCaches.Add(compDefCache);
                }
                else if (cacheType.Equals(CompDefCacheType.Workbook)) {
                    WorkbookDefCache = (WorkbookDefCache)compDefCache;
                }
                else if (cacheType.Equals(CompDefCacheType.Worksheet)) {
                    WorksheetDefCache worksheetDefCache = (WorksheetDefCache)compDefCache;
                    var excelWorksheet = worksheetDefCache.Worksheet;
                    Logger.CommonLogger.LogVerbose("WorksheetDefCache found. worksheet:{0}", excelWorksheet);
                    // WorkbookDefCache is still null here if no valid workbook row came before
                    // this row.
                    WorkbookDefCache.AddWorksheet(excelWorksheet, worksheetDefCache);
                    // Moves in any components read earlier for this sheet.
                    AddUnknownSheetComponents(excelWorksheet, worksheetDefCache, mapUnknownCellDefCaches);
                }
                else {
                    // Every other loaded type is treated as a cell component.
                    AddCellComponent(compDefCache as CellComponentDefCache, mapUnknownCellDefCaches);
                }
            }

            Logger.CommonLogger.LogVerbose("exit");
        }

        /// <summary>
        /// Attaches the component to the worksheet cache of its origin sheet when that sheet is
        /// already registered; otherwise it adds the component to that sheet's list in the map,
        /// creating the list on first use.
        /// </summary>
        private void AddCellComponent(CellComponentDefCache cellCompDefCache, Dictionary<oracle.adf.client.windows.excel.om.api.ExcelWorksheet, List<CellComponentDefCache>> mapUnknownCellDefCaches) {
            var excelWorksheet = cellCompDefCache.Origin.Worksheet;
            var worksheetDefCache = WorkbookDefCache.GetWorksheetDefCache(excelWorksheet);
            if (worksheetDefCache != null) {
                worksheetDefCache.AddComponent(cellCompDefCache);
            }
            else {
                List<CellComponentDefCache> cellDefCaches;
                if (mapUnknownCellDefCaches.ContainsKey(excelWorksheet))
                    cellDefCaches = mapUnknownCellDefCaches[excelWorksheet];
                else {
                    // mapUnknownCellDefCaches will be attached back to skeeded Worksheets once it's worksheet appear
                    cellDefCaches = new List<CellComponentDefCache>();
                    mapUnknownCellDefCaches.Add(excelWorksheet, cellDefCaches);
                }
                cellDefCaches.Add(cellCompDefCache);
            }
        }
        /// <summary>
        /// Attaches the components parked for this sheet, if any; it leaves the map entry in place.
        /// </summary>
        private static void AddUnknownSheetComponents(oracle.adf.client.windows.excel.om.api.ExcelWorksheet excelWorksheet,
            WorksheetDefCache worksheetDefCache,
            Dictionary<oracle.adf.client.windows.excel.om.api.ExcelWorksheet, List<CellComponentDefCache>> mapUnknownCellDefCaches) {

            if (!mapUnknownCellDefCaches.ContainsKey(excelWorksheet))
                return;

            foreach (CellComponentDefCache cellDefCache in mapUnknownCellDefCaches[excelWorksheet]) {
                worksheetDefCache.AddComponent(cellDefCache);
            }
        }

        /// <summary>
        /// Creates a worksheet cache and has it store the definition for the given Excel sheet,
        /// then returns it.
        /// </summary>
        public WorksheetDefCache InsertWorksheetDefCache(oracle.adf.client.windows.excel.om.api.ExcelWorksheet worksheet, Worksheet worksheetDef) {
            WorksheetDefCache worksheetDefCache = new WorksheetDefCache(this);
            worksheetDefCache.AddToStorage(worksheetDef, worksheet);
            return worksheetDefCache;
        }

        /// <summary>
        /// Chooses the cache subclass from the runtime type of the definition and has the cache
        /// store it at the given origin. Any other definition type throws NotSupportedException
        /// carrying the type name.
        /// </summary>
        public CellComponentDefCache AddNewComponentToStorage(compdef.CellComponent cellCompDef, oracle.adf.client.windows.excel.om.api.ExcelRange origin) {
            CellComponentDefCache cache;
            if (cellCompDef is compdef.CellInputText) {
                cache = new CellInputTextDefCache(this);
            }
            else if (cellCompDef is compdef.CellInputDateDef) {
                cache = new CellInputDateDefCache(this);
            }
            else if (cellCompDef is compdef.CellOutputText) {
                cache = new CellOutputTextDefCache(this);
            }
            else if (cellCompDef is compdef.CellLabel) {
                cache = new CellLabelDefCache(this);
            }
            else if (cellCompDef is compdef.CellListOfValues) {
                cache = new CellListDefCache(this);
            }
            else if (cellCompDef is compdef.Button) {
                cache = new ButtonDefCache(this);
            }
            else if (cellCompDef is compdef.Table) {
                cache = new TableDefCache(this);
            }
            else if (cellCompDef is compdef.ReadOnlyTreeTable) {
                cache = new ReadOnlyTableDefCache(this);
            }
            else if (cellCompDef is compdef.ImageDef) {
                cache = new CellImageDefCache(this);
            }
            else {
                throw new NotSupportedException(cellCompDef.GetType().ToString());
            }
            cache.AddNewComponentToStorage(cellCompDef, origin);
            return cache;
        }

        /// <summary>
        /// Returns true at the first valid worksheet that reports buttons.
        /// </summary>
        public bool HasButtons() {
            foreach (WorksheetDefCache worksheetDefCache in WorkbookDefCache.ValidWorksheets) {
                if (worksheetDefCache.HasButtons()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the worksheet cache to the workbook cache under its Excel worksheet.
        /// </summary>
        internal void RegisterNewDefCache(WorksheetDefCache worksheetDefCache) {
            WorkbookDefCache.AddWorksheet(worksheetDefCache.Worksheet, worksheetDefCache);
        }

        /// <summary>
        /// The component's worksheet must already be registered, because the lookup result is used
        /// without a null check.
        /// </summary>
        internal void RegisterNewDefCache(CellComponentDefCache compDefCache) {
            WorkbookDefCache.GetWorksheetDefCache(compDefCache.Origin.Worksheet).AddComponent(compDefCache);
        }

        /// <summary>
        /// Removes a cache from the tree. Worksheet caches are released from the workbook cache.
        /// Cell component caches are removed only when valid and their sheet is registered, since
        /// invalid ones were never attached. Any other cache type throws InvalidOperationException.
        /// </summary>
        internal void DeregisterExistingDefCache(CompDefCache compDefCache) {
            if (compDefCache is WorksheetDefCache) {
                var worksheetDefCache = (WorksheetDefCache)compDefCache;
                WorkbookDefCache.ReleaseWorksheet(worksheetDefCache);
            }
            else if (compDefCache is CellComponentDefCache) {
                var cellCompDefCache = (CellComponentDefCache)compDefCache;
                if (cellCompDefCache.IsValid) {
                    var worksheetDefCache = WorkbookDefCache.GetWorksheetDefCache(cellCompDefCache.Origin.Worksheet);
                    if (worksheetDefCache != null) {
                        worksheetDefCache.RemoveComponent(cellCompDefCache);
                    }
                }
            }
            else {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Fills in and returns the cached Workbook definition itself: WebAppRoot comes from the
        /// workbook's startup info, and Worksheets is rebuilt from the valid worksheet caches with
        /// their components.
        /// </summary>
        public Workbook GetPopulatedWorkbookDef() {
            Logger.CommonLogger.LogVerbose("Populating worksheet and component definitions");
            var workbookCompDef = WorkbookDefCache.WorkbookDef;
            // update the App root with the deployed URL
            oracle.adf.client.windows.excel.common.workbook.WorkbookStartupInfo startupInfo = new oracle.adf.client.windows.excel.common.workbook.WorkbookStartupInfo(m_metadataSheet.Workbook);

            // set AppRoot in compdef
            workbookCompDef.WebAppRoot = startupInfo.AppRoot;

            // Keeps the order in which ValidWorksheets enumerates the sheets.
            var orderedWorksheets = new List<Worksheet>();
            foreach (WorksheetDefCache worksheetDefCache in WorkbookDefCache.ValidWorksheets) {
                Worksheet worksheetDef = worksheetDefCache.WorksheetDef;
                worksheetDef.Components = worksheetDefCache.GetCellComponentDefs();
                // Taken from the live Excel sheet, so a renamed sheet reports its current name.
                worksheetDef.ExcelSheetName = worksheetDefCache.Worksheet.Name;
                orderedWorksheets.Add(worksheetDef);
            }
            workbookCompDef.Worksheets = orderedWorksheets.ToArray();
            return workbookCompDef;
        }

        /// <summary>
        /// Deletes rows 3 through the end of the used range, keeping rows 1 and 2, and shifts cells
        /// up. Example: a used range of 10 rows deletes rows 3 to 10, 8 rows in all. The loaded
        /// worksheet caches are then released, but only when rows were actually deleted.
        /// </summary>
        public void DeleteAllWorksheetMetadata() {
            Logger.CommonLogger.LogVerbose("entry");
            int rowStart = 3;
            int rowsCount = m_metadataSheet.GetUsedRange().CountRows;
            if (rowsCount >= rowStart)
            {
                oracle.adf.client.windows.excel.om.api.ExcelRange rowsToDelete = m_metadataSheet.GetRowsRange(rowStart, rowsCount);
                Logger.CommonLogger.LogVerbose("Deleting metadata storage rows. Count: {0}", rowsToDelete.CountRows);
                rowsToDelete.Delete(oracle.adf.client.windows.excel.om.api.ExcelDeleteShiftDirection.Up);
                ReleaseLoadedWorksheets();
            }
            Logger.CommonLogger.LogVerbose("exit");
        }

        private void ReleaseLoadedWorksheets() {
            WorkbookDefCache.ReleaseLoadedWorksheets();
        }

        /// <summary>
        /// Stores one worksheet definition and all its components. Table ids are checked against
        /// the workbook-wide set passed in by the caller, and other component ids against a new set
        /// for this sheet. Every component leaves one marker cell address behind, and those cells
        /// are cleared at the end.
        /// </summary>
        internal void WritePopulatedWorksheetDef(oracle.adf.client.windows.excel.om.api.ExcelWorksheet excelWorksheet, Worksheet worksheetCompDef, HashSet<string> workbookComponentIdMap) {
            Logger.CommonLogger.LogVerbose("Writing WorksheetDef to metadata cache. Name: {0}", worksheetCompDef.ExcelSheetName);

            EnsureUniqueMenuItemIds(worksheetCompDef.MenuItems);
            InsertWorksheetDefCache(excelWorksheet, worksheetCompDef);

            var worksheetUsedRangeAddresses = new List<string>();
            if (worksheetCompDef.Components != null) {
                var worksheetComponentIdMap = new HashSet<string>();
                foreach (var cellCompDef in worksheetCompDef.Components) {
                    WritePopulatedComponentDef(excelWorksheet, cellCompDef, workbookComponentIdMap, worksheetComponentIdMap, worksheetUsedRangeAddresses);
                }
            }

            // Used range for missing cell components
            if (worksheetUsedRangeAddresses.Count > 0) {
                // Each marker cell holds a space written by MarkAsUsed, which keeps the used range
                // past every placed component, so a later moved component lands below them; here
                // the spaces are removed again.
                excelWorksheet.GetRange(worksheetUsedRangeAddresses).ClearContents();
            }
        }

        /// <summary>
        /// Makes the component's id unique, fixes its origin, records its marker cell, sets its
        /// position, and then stores it.
        /// </summary>
        private void WritePopulatedComponentDef(oracle.adf.client.windows.excel.om.api.ExcelWorksheet excelWorksheet, compdef.CellComponent cellCompDef,
            HashSet<string> workbookComponentIdMap, HashSet<string> worksheetComponentIdMap,
            List<string> worksheetUsedRangeAddresses) {

            //Check if component ID is unique and fix duplicates
            bool isTableComponent = (cellCompDef is compdef.Table || cellCompDef is compdef.ReadOnlyTreeTable);
            if (isTableComponent) {
                // Table and tree-table ids must be unique across the workbook, and their column
                // ids within the table.
                EnsureUniqueId(cellCompDef.ComponentID, workbookComponentIdMap, () => cellCompDef.GenerateId());

                compdef.Column[] columns = null;
                if (cellCompDef is compdef.Table) {
                    columns = (cellCompDef as compdef.Table).Columns;
                    EnsureUniqueColumnIds(columns);
                }
                else if (cellCompDef is compdef.ReadOnlyTreeTable) {
                    columns = (cellCompDef as compdef.ReadOnlyTreeTable).Columns;
                    EnsureUniqueColumnIds(columns);
                }
            }
            else {
                // Other component ids only need to be unique within this sheet.
                EnsureUniqueId(cellCompDef.ComponentID, worksheetComponentIdMap, () => cellCompDef.GenerateId());
            }

            Logger.CommonLogger.LogVerbose("Writing CellComponentDef to metadata cache. ID: {0}", cellCompDef.ComponentID);

            // This must run before the origin address is read below, because it may change that
            // address.
            var usedRangeAddresses = VerifyAndFixOrigin(excelWorksheet, cellCompDef);
            worksheetUsedRangeAddresses.AddRange(usedRangeAddresses);

            var originRange = excelWorksheet.GetRange(cellCompDef.OriginAddress);
            // Set the position before writing the def out. Since for repeating component, it will get the right
            // position for the instances only if the position is set.
            cellCompDef.Position = new compdef.CellReference(originRange);
            // Has the new cache write the complete definition into its storage.
            AddNewComponentToStorage(cellCompDef, originRange).WritePopulatedCompDef(cellCompDef);
        }

        /// <summary>
        /// When the id is already in the set, it calls the regenerate callback, logs a warning with
        /// both ids, and adds the new id to the set instead. Only the callback can change the
        /// definition's own id. Example: menu items with ids X and X; the second call finds X,
        /// regenerates it, and adds the new id.
        /// </summary>
        private static void EnsureUniqueId(string id, HashSet<string> idMap, Func<string> regenerateId) {
            if (idMap.Contains(id)) {
                string altId = regenerateId();
                Logger.CommonLogger.LogWarning(res.ExcelCommonErrors.DuplicateImportComponentId.GetMessage(id, altId));
                id = altId;
            }
            idMap.Add(id);
        }

        /// <summary>
        /// Each worksheet gets its own set, so menu ids only need to be unique within one sheet; a
        /// null array does nothing.
        /// </summary>
        private static void EnsureUniqueMenuItemIds(compdef.WorksheetMenuItem[] menuItems) {
            if (menuItems == null) {
                return;
            }
            HashSet<string> menuIdMap = new HashSet<string>();
            foreach (compdef.WorksheetMenuItem menuItem in menuItems) {
                EnsureUniqueId(menuItem.ID, menuIdMap, () => menuItem.GenerateId());
            }
        }

        /// <summary>
        /// Each table gets a fresh set; a null column array does nothing.
        /// </summary>
        private static void EnsureUniqueColumnIds(compdef.Column[] columns) {
            if (columns == null) {
                return;
            }
            HashSet<string> columnIdMap = new HashSet<string>();
            foreach (compdef.Column column in columns) {
                EnsureUniqueId(column.ID, columnIdMap, () => column.GenerateId());
            }
        }

        /// <summary>
        /// Keeps the origin when it parses and the component's footprint overlaps no valid
        /// component already registered on the sheet. Otherwise the component moves to column A of
        /// the row after the sheet's extent. Returns the single marker address that MarkAsUsed
        /// records.
        /// </summary>
        private List<string> VerifyAndFixOrigin(oracle.adf.client.windows.excel.om.api.ExcelWorksheet excelWorksheet, compdef.CellComponent cellCompDef) {
            var ret = new List<string>();
            bool valid = IsValidOriginAddress(excelWorksheet, cellCompDef);

            oracle.adf.client.windows.excel.om.api.ExcelRangeArea cellCompFootprint = null;
            if (valid) {
                cellCompFootprint = cellCompDef.GetFootprintArea(excelWorksheet);
                // Runs only when the address parsed, because computing the footprint needs a
                // usable origin.
                valid = valid && (IsComponentFootprintOccupied(excelWorksheet, cellCompFootprint) == false);
            }

            if (!valid) {
                // Example: an extent row of 40 moves the origin to A41; an extent already at the
                // worksheet row limit throws.
                int newRow = excelWorksheet.GetUsedRange().SheetExtentRow;
                if (newRow >= util.ExcelRange.MaxExcelWorksheetRows) {
                    throw new NotSupportedException();
                }

                oracle.adf.client.windows.excel.om.api.ExcelRange newOrigin = excelWorksheet.GetCell(newRow + 1, 1);

                cellCompDef.OriginAddress = newOrigin.Address;
                // The footprint at the new origin is not checked for occupancy again.
                cellCompFootprint = cellCompDef.GetFootprintArea(excelWorksheet);
                Logger.CommonLogger.LogVerbose("Moved component to new address: {0}.", cellCompDef.OriginAddress);
            }

            MarkAsUsed(cellCompFootprint, ret);

            return ret;
        }

        /// <summary>
        /// Writes a space into the bottom-right cell of the footprint, which replaces any formula
        /// there and keeps the cell in the used range. In a merged area the value goes to its
        /// upper-left cell and the whole merged address is recorded.
        /// </summary>
        private static void MarkAsUsed(oracle.adf.client.windows.excel.om.api.ExcelRangeArea cellCompFootprint, List<string> markedCells) {
            oracle.adf.client.windows.excel.om.api.ExcelRange markedCell = cellCompFootprint.Range[cellCompFootprint.CountRows - 1, cellCompFootprint.CountColumns - 1];
            string address = null;
            if (markedCell.IsInMergedArea) {
                oracle.adf.client.windows.excel.om.api.ExcelRange mergedArea = markedCell.GetMergedArea();
                mergedArea.GetUpperLeftCorner().Value2 = " "; /* clear formulas*/
                address = mergedArea.Address;
            }
            else {
                markedCell.Value2 = " " /* clear formulas*/;
                address = markedCell.Address;
            }
            markedCells.Add(address);
        }

        /// <summary>
        /// Rejects a blank or non-A1 origin. An origin inside a merged area rejects table
        /// definitions, and moves any other definition to the merged area's upper-left cell,
        /// changing its OriginAddress.
        /// </summary>
        private static bool IsValidOriginAddress(oracle.adf.client.windows.excel.om.api.ExcelWorksheet excelWorksheet, compdef.CellComponent cellCompDef) {
            string originAddress = cellCompDef.OriginAddress;
            if (string.IsNullOrWhiteSpace(originAddress)) {
                Logger.CommonLogger.LogVerbose("Origin address is empty or null");
                return false;
            }
            int rowIdx, colIdx;
            bool isValidA1Ref = oracle.adf.client.windows.excel.om.api.ExcelRangeStringUtils.TryParseA1CellString(originAddress, out rowIdx, out colIdx);
            if (!isValidA1Ref) {
                Logger.CommonLogger.LogVerbose("Origin address, {0}, is not valid.", originAddress);
                return false;
            }
            var originRange = excelWorksheet.GetRange(originAddress);
            if (originRange.IsInMergedArea) {
                Logger.CommonLogger.LogVerbose("Origin address, {0}, is in a merged area.", originAddress);
                // Tables cannot be in a merged area, if the component origin is in a merged area, we should
                // move the compDef position to the area of the existing merged area.
                if (cellCompDef is compdef.BaseTableDef) {
                    Logger.CommonLogger.LogVerbose("Cannot insert table component into a merged area");
                    return false;
                }
                // move the compDef to the new merged Area address
                originRange = originRange.GetMergedArea().GetUpperLeftCorner();
                string newOriginAddress = originRange.Address;
                cellCompDef.OriginAddress = newOriginAddress;
                Logger.CommonLogger.LogVerbose("Moved component to new address: {0}.", newOriginAddress);
            }
            return true;
        }

        /// <summary>
        /// Returns true at the first valid component on the sheet whose cells intersect the
        /// footprint. The worksheet cache is used without a null check, so the sheet must be
        /// registered first.
        /// </summary>
        private bool IsComponentFootprintOccupied(oracle.adf.client.windows.excel.om.api.ExcelWorksheet excelWorksheet, oracle.adf.client.windows.excel.om.api.ExcelRangeArea cellCompFootprint) {
            var worksheetDefCache = WorkbookDefCache.GetWorksheetDefCache(excelWorksheet);
            foreach (CellComponentDefCache cellCompDefCache in worksheetDefCache.ValidComponents) {
                if (cellCompDefCache.Intersects(cellCompFootprint.Range)) {
                    Logger.CommonLogger.LogVerbose("Origin address, {0}, is already occupied.", cellCompFootprint.Range.Address);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A blank type is skipped. A type the workbook features list as registered but that this
        /// code cannot load throws and stops the load. Any other unknown type is skipped.
        /// </summary>
        private void ProcessUnknownCacheType(string cacheType, oracle.adf.client.windows.excel.om.api.ExcelRange storageRow) {
            Logger.CommonLogger.LogVerbose("encountered unknown empty cache type value: {0} at: {1}", cacheType, storageRow.Address);

            if (String.IsNullOrWhiteSpace(cacheType)) {
                Logger.CommonLogger.LogVerbose("skipping - cache type value is empty");
                return;
            }

            if (WorkbookFeatures.IsRegisteredCompDefCacheType(cacheType)) {
                throw new compdef.compatibility.IncompatibleWorkbookMetadataException("Found incompatible cache type (registered in workbook, unknown to this client) value: {0} at: {1}", cacheType, storageRow.Address);
            }
            Logger.CommonLogger.LogVerbose("skipping - unrecognized cache type is not registered.");
        }

        /// <summary>
        /// True when the workbook features report unknown component methods or unknown tracked
        /// features.
        /// </summary>
        private bool ShouldScanForCompatibility {
            get {
                if (WorkbookFeatures.HasUnknownComponentMethods() || WorkbookFeatures.HasUnknownTrackedFeatures()) return true;
                Logger.CommonLogger.LogVerbose("workbook definition does not have any registered component methods or tracked features, no need to scan");
                return false;
            }
        }

        /// <summary>
        /// Builds the features object once and reuses it for later calls.
        /// </summary>
        private compdef.compatibility.WorkbookFeatures WorkbookFeatures {
            get {
                if (m_workbookFeatures == null) {
                    if (WorkbookDefCache == null) {
                        Logger.CommonLogger.LogVerbose("instantiating WorkbookFeatures with null WorkbooDefCache");
                    }
                    m_workbookFeatures = new compdef.compatibility.WorkbookFeatures(WorkbookDefCache);
                }
                return m_workbookFeatures;
            }
        }

        /// <summary>
        /// Reads B1 without building a manager, so no sheet is created and no version is checked;
        /// it returns an empty string when the metadata sheet is absent.
        /// </summary>
        internal static string GetSchemaVersion(oracle.adf.client.windows.excel.om.api.ExcelWorkbook workbook) {
            var metadataSheet = workbook.GetWorksheetByName(WorksheetName); 
            if (metadataSheet == null)     // if there's no metadata cache, the document has no ADFDI components
            {
            return String.Empty;
            }
            return VersionedWorksheet.GetWorksheetVersion(metadataSheet, SchemaVersionCellAddr);
        }

        /// <summary>
        /// Reads A1 in the same way, also returning an empty string when the metadata sheet is
        /// absent.
        /// </summary>
        internal static string GetLayoutVersion(oracle.adf.client.windows.excel.om.api.ExcelWorkbook workbook) {
            var metadataSheet = workbook.GetWorksheetByName(WorksheetName); 
            if (metadataSheet == null)  // if there's no metadata cache, the document has no ADFDI components
            {
                return String.Empty;
            }

            return VersionedWorksheet.GetWorksheetVersion(metadataSheet, WorksheetLayoutVersionCellAddr);
        }
    }
}
