using System;

namespace oracle.adf.client.windows.excel.common.uimetadata
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;
    using System.Xml;

    using Microsoft.Office.Interop.Excel;

    using oracle.adf.client.windows.common;
    using oracle.adf.client.windows.common.logging;
    using oracle.adf.client.windows.common_internal.validation.attribute;
    using oracle.adf.client.windows.excel.common.res;
    using oracle.adf.client.windows.excel.common.util;

    /// <summary>
    /// Implements read-metadata-from and write-metadata-to types of operations.
    /// It will also manage various UI metadata and workbook level settings
    /// needed for the proper functioning of the Desktop Integration client.
    /// </summary>
    /// <remarks>
    /// Each metadata row holds the ElementType, Origin and XML source columns.
    /// </remarks>
    public sealed class UIMetadataMgr
    {
        /// <summary>
        /// Default layout version (no annotation); once explicitly set, no longer valid.
        /// </summary>
        private const string NotSetWorksheetLayoutVersion = "0";

        /// <summary>
        /// Layout version written by this code; CheckLayoutVersion upgrades sheets stamped "1" or
        /// "0" to it and rejects anything else.
        /// </summary>
        private const string CurrentWorksheetLayoutVersion = "2";

        /// <summary>
        /// Annotation location of the worksheet version.
        /// </summary>
        private const string WorksheetLayoutVersionCellAddr = "$A$1";

        /// <summary>
        /// Annotation location of the metadata schema version.
        /// </summary>
        private const string SchemaVersionCellAddr = "$B$1";

        /// <summary>
        /// Annotation location of the metadata schema version in old metadata sheet.
        /// </summary>
        private const string OldSchemaVersionCellAddr = "$A$1";


        /// <summary>
        /// "ElementTypes" attribute label
        /// </summary>
        public const string ElementTypesAttribute = "ElementTypes";

        /// <summary>
        /// "Origins" attribute label
        /// </summary>
        public const string OriginsAttribute = "Origins";

        /// <summary>
        /// "Workbook" element type string.
        /// Used for <see cref="WorkbookMetadata"/> elements.
        /// </summary>
        public const string ElementTypeWorkbook = "Workbook";

        /// <summary>
        /// "Worksheet" element type string.
        /// Used for <see cref="WorksheetMetadata"/> elements.
        /// </summary>
        public const string ElementTypeWorksheet = "Worksheet";

        /// <summary>
        /// "CellInputText" element type string. Used for <see cref="CellInputTextMetadata"/> elements.
        /// </summary>
        public const string ElementTypeCellInputText = "CellInputText";

        /// <summary>
        /// "CellOutputText" element type string. Used for <see cref="CellOutputTextMetadata"/> elements.
        /// </summary>
        public const string ElementTypeCellOutputText = "CellOutputText";

        /// <summary>
        /// "CellLabel" element type string. Used for <see cref="CellLabelMetadata"/> elements.
        /// </summary>
        public const string ElementTypeCellLabel = "CellLabel";

        /// <summary>
        /// "CellListOfValues" element type string. Used for <see cref="CellListMetadata"/> elements.
        /// </summary>
        public const string ElementTypeCellList = "CellListOfValues";

        /// <summary>
        /// "Button" element type string. Used for <see cref="ButtonMetadata"/> elements.
        /// </summary>
        public const string ElementTypeButton = "Button";

        /// <summary>
        /// "ReadOnlyTreeTable" element type string. Used for <see cref="ReadOnlyTreeTableMetadata"/> elements.
        /// </summary>
        public const string ElementTypeReadOnlyTreeTable = "ReadOnlyTreeTable";

        /// <summary>
        /// "Table" element type string. Used for <see cref="TableMetadata"/> elements.
        /// </summary>
        public const string ElementTypeTable = "Table";

        /// <summary>
        /// "ComponentXml" element type string. Used for Excel-side local-only XML information.
        /// </summary>
        public const string ElementTypeComponentXml = "ComponentXml";

        /// <summary>
        /// Formula prefix in metadata rows.
        /// </summary>
        public const char FormulaEquals = '=';

        /// <summary>
        /// Metadata worksheet "ElementType" column index (base 1)
        /// </summary>
        internal const int ElementTypeColumn = 1;

        /// <summary>
        /// Metadata worksheet "Origin" column index (base 1)
        /// </summary>
        internal const int OriginColumn = 2;

        /// <summary>
        /// Metadata worksheet "XML" column index (base 1)
        /// </summary>
        internal const int XmlColumn = 3;

        /// <summary>
        /// Metadata worksheet maximum column
        /// </summary>
        internal const int MaxColumns = 3;

        /// <summary>
        /// Workbook reference string begin quote character.
        /// </summary>
        private const char WorkbookBeginQuote = '\'';
        /// <summary>
        /// Workbook reference string end quote character.
        /// </summary>
        private const char WorkbookEndQuote = '\'';
        /// <summary>
        /// Workbook reference string begin ref character.
        /// </summary>
        private const char WorkbookBegin = '[';
        /// <summary>
        /// Workbook reference string end ref character.
        /// </summary>
        private const char WorkbookEnd = ']';

        /// <summary>
        /// Metadata worksheet layout compatibility association table.
        /// </summary>
        private static readonly string[][] LayoutCompatibleTable = { new string[] { CurrentWorksheetLayoutVersion, "1", "0" } };


        /// <summary>
        /// Holds the current workbook's UI metadata worksheet.
        /// </summary>
        private Worksheet m_metadataSheet;


        /// <summary>
        /// Keeps the worksheet related metadata objects in a dictionary for
        /// quick lookup (by the worksheet names).
        /// </summary>
        private Dictionary<string, WorksheetMetadata> m_mapSheets = new Dictionary<string, WorksheetMetadata>();

        /// <summary>
        /// Keeps the worksheet related metadata objects in the right order i.e. the
        /// worksheets are iterated in the same order in the model file
        /// </summary>
        private List<WorksheetMetadata> m_orderedSheetList = new List<WorksheetMetadata>();

        /// <summary>
        /// Keeps the workbook related metadata row.
        /// </summary>
        private WorkbookMetadata m_workbookMetadataRow = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="UIMetadataMgr"/> class
        /// for the given metadata worksheet.
        /// </summary>
        /// <param name="metadataSheet">UI metadata worksheet</param>
        public UIMetadataMgr(Worksheet metadataSheet)
        {
            // The sheet is only stored here; nothing is read until LoadUIMetadata is called, so
            // GetHashCodeforMetadata before loading finds no workbook row.
            m_metadataSheet = metadataSheet;
        }

        /// <summary>
        /// Creates the correct type of <see cref="MetadataSheetRow"/> based on the ElementType.
        /// </summary>
        /// <param name="elementType">string representation of the ElementType</param>
        /// <param name="mdRow">a metadata representation row</param>
        /// <returns>new instance of the corresponding metaddata type or null</returns>
        public static MetadataSheetRow CreateSheetRowFromElement(String elementType, MetadataSheetRow mdRow)
        {
            // Matching is exact and case-sensitive through string.Equals, so "table" is not
            // recognised as "Table". A null elementType throws NullReferenceException here.
            MetadataSheetRow elem = null;
            if (elementType.Equals(ElementTypeButton))
            {
                elem = new ButtonMetadata(mdRow);
            }
            else if (elementType.Equals(ElementTypeCellInputText))
            {
                elem = new CellInputTextMetadata(mdRow);
            }
            else if (elementType.Equals(ElementTypeCellLabel))
            {
                elem = new CellLabelMetadata(mdRow);
            }
            else if (elementType.Equals(ElementTypeCellList))
            {
                elem = new CellListMetadata(mdRow);
            }
            else if (elementType.Equals(ElementTypeCellOutputText))
            {
                elem = new CellOutputTextMetadata(mdRow);
            }
            else if (elementType.Equals(ElementTypeTable))
            {
                elem = new TableMetadata(mdRow);
            }
            else if (elementType.Equals(ElementTypeReadOnlyTreeTable))
            {
                elem = new ReadOnlyTreeTableMetadata(mdRow);
            }
            else if (elementType.Equals(ElementTypeWorkbook))
            {
                elem = new WorkbookMetadata(mdRow);
            }
            else if (elementType.Equals(ElementTypeWorksheet))
            {
                elem = new WorksheetMetadata(mdRow);
            }
            else if (elementType.Equals(ElementTypeComponentXml))
            {
                // ComponentXml rows are local-only data, so they get no typed row and callers skip
                // them just like unknown types.
                return null;
            }
            else
            {
                // Unknown types are logged and dropped rather than failing, so a workbook holding
                // newer element types still loads the types it knows.
                Logger.CommonLogger.LogVerbose("UIMetadataMgr.CreateSheetRowFromElement: ignoring unknown element type - " + elementType);
                return null;
            }

            return elem;
        }

        /// <summary>
        /// Iterates on all the UI metadata elements and prepares the
        /// worksheet related string for hash evalutation
        /// Order of creation of the string is important for the
        /// second version of metadata.
        /// </summary>
        /// <returns> hash code for metadata</returns>
        public String GetHashCodeforMetadata()
        {
            // The hash input is the filtered workbook XML, then each sheet's XML in
            // m_orderedSheetList order, each followed by element type plus XML for every
            // component. Reordering rows in the metadata sheet therefore changes the hash.
            StringBuilder workSheetMetadata = new StringBuilder();
            string xmlContent;

            WorksheetComponentMetadata component = null;

            string elementType = null;

            // add the workbook xml element to sb
            Debug.Assert(null != m_workbookMetadataRow);
            {
                // Environment-specific folders are blanked first, so two users with different
                // local paths get the same hash for the same layout.
                xmlContent = this.GetFilteredWorkbookXml();

                if (string.IsNullOrEmpty(xmlContent))
                {
                    // GetFilteredWorkbookXml returns null when filtering throws, so a workbook row
                    // whose filtering fails ends here too, not only a missing one.
                    throw new ExcelCommonErrors.MetadataEmptyOrNullException();
                }
                else
                {
                    workSheetMetadata.Append(xmlContent);
                }
            }

            // add all worksheets and related components
            foreach (WorksheetMetadata sheet in m_orderedSheetList)
            {
                workSheetMetadata.Append(sheet.Xml);

                // add components attached to worksheet
                foreach (WorksheetComponentMetadata c in sheet.Components)
                {
                    component = c;
                    elementType = component.ElementType;

                    // add the etype and the xml
                    workSheetMetadata.Append(elementType).Append(component.Xml);
                }
            }

            Logger.CommonLogger.LogVerbose("metadata for hash extraction success");

            // The result is a SHA-1 digest of the whole string, not the .NET GetHashCode of an
            // object.
            return SecurityUtils.ComputeSHA1Hash(workSheetMetadata.ToString());
        }

        /// <summary>
        /// Eliminates the WAR settings from the project XML. Each user of the model sheet
        /// will be operating in his choice of IDE environment
        /// </summary>
        /// <returns> filtered Project Xml </returns>
        private string GetFilteredWorkbookXml()
        {
            // Each path is absolute from a root element named "Workbook". If the root has a
            // different name, nothing matches and the XML is hashed unchanged.
            string nodePath = "/Workbook/";
            string warNode = nodePath + "WebAppRoot";
            string homePathNode = nodePath + "ApplicationHomeFolder";
            string warPathNode = nodePath + "WebPagesFolder";
            string projectNode = nodePath + "Project";
            string[] removeNodes = { warNode, homePathNode, warPathNode, projectNode };
            string xmlContent = null;
            xmlContent = m_workbookMetadataRow.Xml;
            XmlDocument doc = new XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities while parsing
            // the stored XML.
            doc.XmlResolver = null;
            // LoadXml sits outside the try block, so malformed workbook XML throws XmlException to
            // the caller instead of returning null.
            doc.LoadXml(xmlContent);
            XmlElement root = doc.DocumentElement;
            XmlNode node;
            try
            {
                for (int i = 0; i < removeNodes.Length; i++)
                {
                    node = root.SelectSingleNode((string)removeNodes.GetValue(i));
                    if (null != node)
                    {
                        // Only the text is cleared and the element is kept, so
                        // <WebAppRoot>x</WebAppRoot> turns into an empty element and the structure
                        // being hashed stays the same.
                        root.SelectSingleNode((string)removeNodes.GetValue(i)).InnerText = "";
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.CommonLogger.LogVerbose(exp, "Exception while removing WAR");
                return null;
            }
            // The filtered document is hashed but never written back; the stored workbook XML is
            // left unchanged.
            return doc.InnerXml;
        }

        /// <summary>
        /// Checks the layout version for 1.0 layout or 2.0 layout
        /// </summary>
        /// <param name="worksheet"> worksheet for which version has to be checked </param>
        public static void CheckLayoutVersion(Worksheet worksheet)
        {
            // Get the version value in the worksheet
            // Get the metadata worksheet version for compatibility check
            string worksheetVersion = ExcelOMUtils.GetWorksheetVersion(worksheet, WorksheetLayoutVersionCellAddr, NotSetWorksheetLayoutVersion);
            // This is an ordinal-style string comparison, not a numeric one. It works for the
            // single-digit versions "0", "1" and "2", but "10" would sort below "2".
            int directResult = worksheetVersion.CompareTo(CurrentWorksheetLayoutVersion);
            // Versions that compare above current (a newer layout) fall through straight to the
            // mismatch exception.
            if (directResult == 0)
            {
                return;
            }
            else if (directResult < 0)
            {
                // Look up the version and see what to upgrade to.
                foreach (string[] row in UIMetadataMgr.LayoutCompatibleTable)
                {
                    // Only the row whose first entry is the current version is consulted; its
                    // later entries list the older versions that can be upgraded in place.
                    if (row[0].Equals(UIMetadataMgr.CurrentWorksheetLayoutVersion))
                    {
                        // If we have a compatible version try to upgrade to it.
                        int columns = row.Length;
                        for (int index = 1; index < columns; index++)
                        {
                            if (row[index].Equals(worksheetVersion))
                            {
                                // Upgrade version
                                ExcelOMUtils.SetWorksheetVersion(worksheet, CurrentWorksheetLayoutVersion, WorksheetLayoutVersionCellAddr);
                                if (Logger.CommonLogger.IsVerbose)
                                {
                                    string msg = string.Format("UIMetadataMgr.CheckLayoutVersion: upgrading layout version from {0} to {1}", worksheetVersion, CurrentWorksheetLayoutVersion);
                                    Logger.CommonLogger.LogVerbose(msg);
                                }
                                // Returning here skips the mismatch exception that follows the
                                // loop.
                                return;
                            }
                        }
                    }
                }

                // Did not find a compatible version
                Logger.CommonLogger.LogVerbose("UIMetadataMgr.CheckLayoutVersion: did not find compatible entry");
            }

            // Resource strings require 3 params always
            object[] inserts = new object[] { worksheet.Name, worksheetVersion, CurrentWorksheetLayoutVersion };

            // Version mismatch -- fatal
            throw new ExcelCommonErrors.WorksheetVersionMismatchException(inserts);
        }

        /// <summary>
        /// Gets the metadata worksheet, creating it first if it does not exist
        /// </summary>
        /// <param name="workbook">workbook</param>
        /// <returns>metadata worksheet</returns>
        public static Worksheet GetMetadataWorksheet(Workbook workbook)
        {
            // Creating the sheet if it is absent means a new workbook gets one, and its unset
            // version "0" is then upgraded to current by the next call.
            Worksheet mdxSheet = ExcelOMUtils.FindOrCreateHiddenWorksheet(workbook, "_ADFDI_Metadata", false);
            // The layout check runs on every access, so each getter and setter below can throw
            // WorksheetVersionMismatchException.
            CheckLayoutVersion(mdxSheet);
            // This assert runs after CheckLayoutVersion has already used the sheet, so a null
            // sheet fails there first.
            Debug.Assert(mdxSheet != null, "worksheet not found");
            return mdxSheet;
        }

        /// <summary>
        /// Gets the metadata schema version from the worksheet metadata ("DesktopIntegration_UIMetadataSchema").
        /// </summary>
        /// <param name="workbook">workbook</param>
        /// <returns>schema version, never <c>null</c></returns>
        public static string GetSchemaVersion(Workbook workbook)
        {
            return GetSchemaVersion(GetMetadataWorksheet(workbook));
        }

        /// <summary>
        /// Gets the metadata schema version from the worksheet metadata ("DesktopIntegration_UIMetadataSchema").
        /// </summary>
        /// <param name="mdSheet">worksheet metadata</param>
        /// <returns>schema version, never <c>null</c></returns>
        public static string GetSchemaVersion(Worksheet mdSheet)
        {
            Debug.Assert(mdSheet != null);

            // An empty result means the schema version is not in the metadata sheet yet. That
            // happens either for a fresh sheet or for a workbook still keeping it in the old
            // version sheet.
            string schemaVersion = ExcelOMUtils.GetWorksheetVersion(mdSheet, SchemaVersionCellAddr);

            // migrate version from old metadata sheet
            if (string.IsNullOrEmpty(schemaVersion))
            {
                Worksheet versionSheet = ExcelOMUtils.FindWorksheet(mdSheet.Parent as Workbook, "_ADFDI_VersionInfo");
                if (versionSheet == null)
                {
                    // With no old version sheet the workbook is treated as new and stamped with
                    // the schema version of this client.
                    schemaVersion = new UIMetadataVersion().SchemaVersion;
                }
                else
                {
                    schemaVersion = ExcelOMUtils.GetWorksheetVersion(versionSheet, OldSchemaVersionCellAddr);

                    // we don't support migration from even older versions
                    if (string.IsNullOrEmpty(schemaVersion))
                    {
                        // The three inserts match the layout mismatch message format; the "null"
                        // and current version values are fixed here.
                        object[] inserts = new object[] { versionSheet.Name, "null", UIMetadataVersion.CURRENT_SCHEMA_VERSION };
                        throw new ExcelCommonErrors.WorksheetVersionMismatchException(inserts);
                    }
                }

                // The migrated value is written before the old sheet is deleted, so a failure
                // while deleting still leaves the version recorded.
                SetSchemaVersion(mdSheet, schemaVersion);

                if (versionSheet != null)
                {
                    // Deleting the old sheet makes the migration one-time; later calls read $B$1
                    // directly.
                    ExcelOMUtils.DeleteWorksheet(versionSheet);
                }
            }

            return schemaVersion;
        }

        /// <summary>
        /// Sets the metadata schema version in the worksheet metadata ("DesktopIntegration_UIMetadataSchema").
        /// </summary>
        /// <param name="workbook">workbook</param>
        /// <param name="version">schema version</param>
        public static void SetSchemaVersion(Workbook workbook, string version)
        {
            SetSchemaVersion(GetMetadataWorksheet(workbook), version);
        }

        /// <summary>
        /// Sets the metadata schema version in the worksheet metadata ("DesktopIntegration_UIMetadataSchema").
        /// </summary>
        /// <param name="mdSheet">worksheet metadata</param>
        /// <param name="version">schema version</param>
        public static void SetSchemaVersion(Worksheet mdSheet, string version)
        {
            ExcelOMUtils.SetWorksheetVersion(mdSheet, version, SchemaVersionCellAddr);
        }

        /// <summary>
        /// Gets the metadata layout version from the worksheet metadata ("_ADFDI_Metadata").
        /// </summary>
        /// <param name="workbook">workbook</param>
        /// <returns>layout version, never <c>null</c></returns>
        public static string GetLayoutVersion(Workbook workbook)
        {
            return GetLayoutVersion(GetMetadataWorksheet(workbook));
        }

        /// <summary>
        /// Gets the metadata layout version from the worksheet metadata ("_ADFDI_Metadata").
        /// </summary>
        /// <param name="mdSheet">worksheet metadata</param>
        /// <returns>layout version, never <c>null</c></returns>
        public static string GetLayoutVersion(Worksheet mdSheet)
        {
            Debug.Assert(mdSheet != null);

            return ExcelOMUtils.GetWorksheetVersion(mdSheet, WorksheetLayoutVersionCellAddr);
        }

        /// <summary>
        /// returns a empty range to write to.
        /// </summary>
        /// <param name="sheet">worksheet</param>
        /// <returns>next unused range</returns>
        public static Range FindNextUnusedRow(Worksheet sheet)
        {
            Microsoft.Office.Interop.Excel.Range usedRange = sheet.UsedRange;
            int nRows = usedRange.Rows.Count;
            // A used range as tall as a worksheet leaves no free row below it.
            if (nRows >= ExcelRange.MaxExcelWorksheetRows)
            {
                object[] inserts = new object[] { sheet.Name };
                throw new ExcelCommonErrors.MetadataNoRowsAvailableException(inserts);
            }

            // Offsetting the used range by its own row count gives the block just below it. That
            // block is as many rows tall as the used range, and the caller gets all of it, not a
            // single row.
            Range next = usedRange.get_Offset(nRows, 0);
            (next.Cells[1, 1] as Range).Value2 = " ";

            return next;
        }

        /// <summary>
        /// Gets metadata attributes (<see cref="ElementTypeColumn"/> or <see cref="OriginColumn"/>).
        /// </summary>
        /// <param name="metadataSheet">metadata worksheet</param>
        /// <param name="whichCol">column, first is 1</param>
        /// <param name="getFormulas">get formula value or just raw values (smart types)</param>
        /// <returns>attributes, or <c>null</c> if error occured</returns>
        private static object[] GetMetadataAttributes(Worksheet metadataSheet, int whichCol, bool getFormulas)
        {
            // Row 1 of the used range holds the version annotations ($A$1, $B$1), so data starts
            // at row 2. Indexing is relative to the used range, not to absolute sheet rows.
            Range usedRange = metadataSheet.UsedRange;

            int nRows = usedRange.Rows.Count;

            // return early if there are not metadata rows
            if (nRows < 2 || whichCol > usedRange.Columns.Count)
            {
                return null;
            }

            Range start = usedRange.get_Item(2, whichCol) as Range;
            Range stop = usedRange.get_Item(nRows, whichCol) as Range;
            Range attRange = metadataSheet.get_Range(start, stop);

            if (getFormulas)
            {
                // Formulas are read for the origin column because origins are stored as reference
                // formulas, and their addresses follow inserted or moved cells.
                return ExcelOMUtils.Get1dRangeFormulas(attRange);
            }
            else
            {
                return ExcelOMUtils.Get1dRangeValues(attRange);
            }
        }

        /// <summary>
        /// Finds and creates metadata items associated with given origin cell or the worksheet name. Given both the
        /// sheet name is ignored. One of them must be specified.
        /// </summary>
        /// <param name="mdSheet">metadata sheet</param>
        /// <param name="sheetName">find UI metadata associated with this worksheet name (ignored if <c>null</c>)</param>
        /// <param name="targetOrigin">the origin to look for (ignored if <c>null</c>)</param>
        /// <param name="elemType"> possible element type (ignored if <c>null</c>) </param>
        /// <returns>metadata UI rows, or <c>null</c> if none are found</returns>
        public static MetadataSheetRow[] FindMetadataItems(Worksheet mdSheet, string sheetName, Range targetOrigin, string elemType)
        {
            return FindMetadataItems(mdSheet, sheetName, targetOrigin, elemType, false);
        }

        /// <summary>
        /// Finds and creates metadata items associated with given origin cell or the worksheet name. Given both the
        /// sheet name is ignored. One of them must be specified.
        /// </summary>
        /// <param name="mdSheet">metadata sheet</param>
        /// <param name="sheetName">find UI metadata associated with this worksheet name (ignored if <c>null</c>)</param>
        /// <param name="targetOrigin">the origin to look for (ignored if <c>null</c>)</param>
        /// <param name="elemType"> possible element type (ignored if <c>null</c>) </param>
        /// <param name="validOnly">only get supported and valid metadata items</param>
        /// <returns>metadata UI rows, or <c>null</c> if none are found</returns>
        public static MetadataSheetRow[] FindMetadataItems(Worksheet mdSheet, string sheetName, Range targetOrigin, string elemType, bool validOnly)
        {
            if (mdSheet == null)
            {
                return null;
            }

            // short-circuit, no metadata rows
            object[] etypes = GetMetadataAttributes(mdSheet, ElementTypeColumn, false);
            // Entry i of etypes maps to used-range row i + 2, and the origin array and the row
            // lookup below depend on this offset.
            if (etypes == null || etypes.Length == 0)
            {
                return null;
            }

            // find all if no name and no origin is given, otherwise match each
            bool allOrigins = string.IsNullOrEmpty(sheetName) && (targetOrigin == null);
            // A null or empty elemType disables type filtering, so every type passes.
            bool validType = !string.IsNullOrEmpty(elemType);

            object[] origAddrs = null;
            if (!allOrigins)
            {
                // short-circuit no metadata rows (must have same number as etypes)
                origAddrs = GetMetadataAttributes(mdSheet, OriginColumn, true);
                // Origins are read only when filtering by sheet or cell. Both arrays come from the
                // same used range, so they have the same length.
                if (origAddrs == null || origAddrs.Length == 0)
                {
                    return null;
                }
            }

            string shtName = null, orignData = null;
            if (targetOrigin != null)
            {
                shtName = targetOrigin.Worksheet.Name;
                orignData = ExcelOMUtils.GetRangeString(true, targetOrigin);
            }

            // refreshes to new rows once if needed
            Range rows = null;

            // each row is: element_type, origin, <follow up metadata>
            List<MetadataSheetRow> found = new List<MetadataSheetRow>();
            for (int i = 0; i < etypes.Length; i++)
            {
                string etype = etypes[i] as string;

                // empty row, skip it
                if (string.IsNullOrEmpty(etype))
                {
                    continue;
                }

                // filter out non-included types
                if (validType && !etype.Equals(elemType))
                {
                    continue;
                }

                // INVARIANT: element type matches
                bool include = allOrigins;
                if (!include)
                {
                    string origAddr = origAddrs[i] as string;
                    string sheetRef, addressRef;

                    // may be sheet name or empty
                    if (!string.IsNullOrEmpty(origAddr))
                    {
                        ExcelOMUtils.ParseRangeRefFormula(origAddr, out sheetRef, out addressRef);
                    }
                    else
                    {
                        sheetRef = null;
                        addressRef = null;
                    }

                    // If sheetName is given, a sheet-name match is enough; the cell comparison
                    // below is tried only when that fails.
                    if (!string.IsNullOrEmpty(sheetName))
                    {
                        // either just compare sheet name...
                        include = sheetName.Equals(sheetRef);
                    }

                    if (!include && !string.IsNullOrEmpty(shtName) && !string.IsNullOrEmpty(orignData))
                    {
                        // or compare the origin data in detail (sheet name and address)...
                        include = (shtName.Equals(sheetRef) && orignData.Equals(addressRef));
                    }
                }

                if (include)
                {
                    if (null == rows)
                    {
                        // The rows collection is fetched lazily and only once, which avoids an
                        // Interop call when nothing matches.
                        rows = mdSheet.UsedRange.Rows;
                    }

                    Range dataRow = rows.get_Item(i + 2, Type.Missing) as Range;
                    if (null != dataRow)
                    {
                        MetadataSheetRow inRow = new MetadataSheetRow(dataRow);

                        // process element-specific metadata row
                        MetadataSheetRow smartRow = CreateSheetRowFromElement(etype, inRow);

                        if (null != smartRow)
                        {
                            // With validOnly false, invalid rows are returned as well; types that
                            // cannot be created are dropped either way.
                            if (!validOnly || smartRow.IsValid)
                            {
                                found.Add(smartRow);
                            }
                        }
                    }
                }
            }

            if (found.Count == 0)
            {
                // An empty result gives null rather than an empty array, so callers must check for
                // null.
                return null;
            }

            return found.ToArray();
        }

        /// <summary>
        /// Finds the single instance of the workbook info in the worksheet metadata.
        /// </summary>
        /// <param name="mdSheet">worksheet with metadata</param>
        /// <returns>workbook info or <c>null</c></returns>
        public static WorkbookMetadata FindWorkbookMetadataItem(Worksheet mdSheet)
        {
            MetadataSheetRow[] mdRows = FindMetadataItems(mdSheet, null, null, ElementTypeWorkbook);
            if (mdRows == null || mdRows.Length == 0)
            {
                return null;
            }

            if (mdRows.Length > 1)
            {
                // More than one workbook row is a corrupt layout, since WorkbookMetadata allows
                // exactly one.
                throw new ArgumentOutOfRangeException("mdRows.Length", mdRows.Length.ToString());
            }

            return mdRows[0] as WorkbookMetadata;
        }

        /// <summary>
        /// Finds an instance of the worksheet info in the worksheet metadata.
        /// </summary>
        /// <param name="mdSheet">worksheet with metadata</param>
        /// <param name="sheet">worksheet</param>
        /// <returns>worksheet info or <c>null</c></returns>
        public static WorksheetMetadata FindWorksheetMetadataItem(Worksheet mdSheet, Worksheet sheet)
        {
            if (mdSheet == null || sheet == null)
            {
                return null;
            }
            MetadataSheetRow[] mdRows = FindMetadataItems(mdSheet, sheet.Name, null, ElementTypeWorksheet);
            if (mdRows == null || mdRows.Length == 0)
            {
                return null;
            }

            if (mdRows.Length > 1)
            {
                // A sheet name may own only one Worksheet row; duplicates throw rather than
                // picking one.
                throw new ArgumentOutOfRangeException("mdRows.Length", mdRows.Length.ToString());
            }

            return mdRows[0] as WorksheetMetadata;
        }

        /// <summary>
        /// Loads UI metadata for given metadata sheet.
        /// </summary>
        /// <remarks>
        /// See also <see cref="GetHashCodeforMetadata"/>.
        /// </remarks>
        public void LoadUIMetadata()
        {
            Logger.CommonLogger.LogVerbose("Begin loading UI metadata");

            Range usedRange = m_metadataSheet.UsedRange;
            int nRows = usedRange.Rows.Count;
            int nCols = usedRange.Columns.Count;

            // Fewer than three used columns means no row can hold ElementType, Origin and XML. The
            // early return also keeps any earlier loaded state, because the clear calls further on
            // are skipped.
            if (nRows < 2 || nCols < MaxColumns)
            {
                return;
            }

            Logger.CommonLogger.LogVerbose("Metadata rows found: " + (nRows - 1));

            m_mapSheets.Clear();
            m_orderedSheetList.Clear();

            // load metadata, but ignoring worksheet level components until a worksheet is found we must skip it.
            Dictionary<string, List<WorksheetComponentMetadata>> mapUnknownSheetMetadata = new Dictionary<string, List<WorksheetComponentMetadata>>();

            for (int i = 2; i <= nRows; i++)
            {
                Range row = usedRange.Rows.get_Item(i, Type.Missing) as Range;

                // skip empty rows
                if (null == row || row.Columns.Count < MaxColumns)
                {
                    continue;
                }

                MetadataSheetRow sheetRow = new MetadataSheetRow(row);
                string sheetName = sheetRow.WorksheetName;
                string elementType = sheetRow.ElementType;

                // Equals is called before the null/empty check, so a null ElementType would throw
                // here. If several workbook rows exist, the last one wins.
                if (elementType.Equals(ElementTypeWorkbook))
                {
                    m_workbookMetadataRow = new WorkbookMetadata(sheetRow);
                }

                // skip null element types... we still need the workbook only
                if (string.IsNullOrEmpty(elementType))
                {
                    continue;
                }

                if (elementType.Equals(ElementTypeWorksheet))
                {
                    if (!string.IsNullOrEmpty(sheetName))
                    {
                        Logger.CommonLogger.LogVerbose("Worksheet element found. name:" + sheetName);
                        WorksheetMetadata sheetMetadata = new WorksheetMetadata(sheetRow);
                        // The indexer overwrites on a duplicate name, but the ordered list below
                        // still gets both entries. The hash then includes both, while lookup
                        // returns the later one.
                        m_mapSheets[sheetName] = sheetMetadata;
                        // Components listed above their worksheet row were parked by name and are
                        // attached now, before any later components, so component order follows
                        // row order.
                        AddUnknownSheetComponents(sheetName, sheetMetadata, mapUnknownSheetMetadata);
                        m_orderedSheetList.Add(sheetMetadata);
                    }
                    else
                    {
                        Logger.CommonLogger.LogVerbose("Skipping addition of Worksheet element without any name to MetadataSheetRow");
                    }
                }
                else
                {
                    // Components whose worksheet row never appears stay in the unknown map and are
                    // dropped once loading ends.
                    AddSheetComponent(sheetName, elementType, sheetRow, m_mapSheets, mapUnknownSheetMetadata);
                }
            }
        }

        /// <summary>
        /// Creates the sheet component based on the <see cref="WorksheetMetadata"/> or store it in the unknown worksheets mapping.
        /// </summary>
        /// <param name="sheetName">worksheet name</param>
        /// <param name="elementType">sheet component element type</param>
        /// <param name="row">metadata row</param>
        /// <param name="mapSheetMetadata">mapping from worksheet name to worksheet metadata</param>
        /// <param name="mapUnknownSheetMetadata">mapping from worksheet name to unknown sheet components</param>
        private static void AddSheetComponent(string sheetName, string elementType, MetadataSheetRow row, Dictionary<string, WorksheetMetadata> mapSheetMetadata, Dictionary<string, List<WorksheetComponentMetadata>> mapUnknownSheetMetadata)
        {
            // The as-cast drops Workbook and Worksheet rows as well as ComponentXml and unknown
            // types, so only real sheet components are kept.
            WorksheetComponentMetadata component = CreateSheetRowFromElement(elementType, row) as WorksheetComponentMetadata;

            if (component == null)
            {
                return;
            }

            // associate with the already known worksheet of that name
            if (mapSheetMetadata.ContainsKey(sheetName))
            {
                WorksheetMetadata workSheetMetadata = mapSheetMetadata[sheetName];
                workSheetMetadata.AddComponent(component);
            }
            else
            {
                List<WorksheetComponentMetadata> unKnownComponents;

                // worksheet not seen yet. Store them in case they are associated with a worksheet later
                if (mapUnknownSheetMetadata.ContainsKey(sheetName))
                {
                    unKnownComponents = mapUnknownSheetMetadata[sheetName];
                }
                else
                {
                    unKnownComponents = new List<WorksheetComponentMetadata>();
                    mapUnknownSheetMetadata.Add(sheetName, unKnownComponents);
                }
                unKnownComponents.Add(component);
            }
        }

        /// <summary>
        /// Associates unknown worksheet components with worksheets after a worksheet is found.
        /// </summary>
        /// <param name="sheetName">worksheet name</param>
        /// <param name="mdSheet">worksheet to inject components</param>
        /// <param name="mapUnknownSheetMetadata">mapping from worksheet name to unknown sheet components</param>
        private static void AddUnknownSheetComponents(string sheetName, WorksheetMetadata mdSheet, Dictionary<string, List<WorksheetComponentMetadata>> mapUnknownSheetMetadata)
        {
            // store the relating information to the worksheet
            if (!mapUnknownSheetMetadata.ContainsKey(sheetName))
            {
                // Parked entries are not removed. A second Worksheet row with the same name
                // attaches the same components again.
                return;
            }

            List<WorksheetComponentMetadata> unknownWorksheetComponents = mapUnknownSheetMetadata[sheetName];
            foreach (WorksheetComponentMetadata c in unknownWorksheetComponents)
            {
                mdSheet.AddComponent(c);
            }
        }

        /// <summary>
        /// Returns the worksheet metadata of the named worksheet
        /// </summary>
        /// <param name="sheetName">worksheet name</param>
        /// <returns>worksheet metadata or <c>null</c> if the worksheet named does not exist</returns>
        public WorksheetMetadata GetSheetMetadata(string sheetName)
        {
            // Lookup is exact and case-sensitive, though Excel treats sheet names as
            // case-insensitive.
            if (m_mapSheets.ContainsKey(sheetName))
            {
                return m_mapSheets[sheetName];
            }

            return null;
        }

        /// <summary>
        /// Gets ordered worksheet metadata.
        /// </summary>
        public WorksheetMetadata[] WorksheetMetadata
        {
            // A copy is returned, so callers cannot reorder or change the load order that the hash
            // relies on.
            get { return m_orderedSheetList.ToArray(); }
        }

        /// <summary>
        /// Gets workbook metadata.
        /// </summary>
        public WorkbookMetadata WorkbookMetadata
        {
            get { return m_workbookMetadataRow; }
        }

        /// <summary>
        /// Sets the origin address/formula for the UI metadata item based on the element's type.
        /// </summary>
        /// <param name="origin">the previous origin of the element on the worksheet if it already exists, or new origin for creation</param>
        /// <param name="mdItem">worksheet UI metadata</param>
        /// <param name="elemType"> element type whose origin is to be set </param>
        /// <returns>true if the element's origin was successfully set</returns>
        public static bool SetMetadataItemOrigin(Range origin, MetadataSheetRow mdItem, string elemType)
        {
            // The element type is set before the origin because the origin format depends on it.
            mdItem.ElementType = elemType;

            // must set origin before xml, but to work with ADFdi we need to know which element it is first
            string originFormula;

            if (elemType.Equals(UIMetadataMgr.ElementTypeWorkbook) || elemType.Equals(UIMetadataMgr.ElementTypeComponentXml))
            {
                // no origin for these elements
                originFormula = null;
            }
            else if (elemType.Equals(UIMetadataMgr.ElementTypeWorksheet))
            {
                // origin is worksheet reference only
                originFormula = ExcelOMUtils.CreateWorksheetRangeRefFormula(origin.Worksheet.Name);
            }
            else
            {
                // all other tags must use cell ref origin
                originFormula = ExcelOMUtils.CreateCellRefFormula(origin);
            }

            mdItem.OriginAddress = originFormula;

            // This always returns true; failures show up as exceptions, not as false.
            return true;
        }
    }
}
