using System;
using System.IO;
using System.Xml.Serialization;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.compdef.cache;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.workbook;
using System.Collections.Generic;

namespace oracle.adf.client.windows.excel.common.export
{
    /// <summary>
    /// This class exports and imports workbook metadata.
    /// </summary>
    public class MetadataExporter
    {
        /// <summary>
        /// Exports workbook metadata in compdef format.
        /// </summary>
        /// <param name="filePath">Full path of the file to write to</param>
        protected void Export(String filePath)
        {
            // Reads the populated workbook definition from the cache, converts it to XML, tags it
            // with the source workbook name and writes it to filePath.
            Logger.CommonLogger.LogVerbose("Exporting workbook metadata for {0}", ExcelWorkbook.Name);

            Workbook workbookDef = m_compDefCacheManager.GetPopulatedWorkbookDef();

            CompDefXmlConverter converter = new CompDefXmlConverter();
            // The conversion must come before AddSourceComment and Save, since both act on the
            // converted document.
            converter.ConvertWorkbookToXml(workbookDef);
            converter.AddSourceComment(ExcelWorkbook.Name);
            converter.Save(filePath);

            Logger.CommonLogger.LogInfo("Exported workbook metadata from {0} to {1}",
                                ExcelWorkbook.Name, filePath);
        }

        /// <summary>
        /// Imports workbook metadata from XML representation.
        /// Only metadata is updated, not the workbook.
        /// </summary>
        /// <param name="reader">StreamReader for the XML data to import</param>
        /// <param name="workbookSettings">workbook to import into</param>
        protected void Import(StreamReader reader, WorkbookSettings workbookSettings)
        {
            // Schema validation runs inside the XML conversion when ShouldValidateSchemaOnImport
            // is true, so a file that fails it never reaches the cache.
            CompDefXmlConverter converter = new CompDefXmlConverter(ShouldValidateSchemaOnImport);
            Workbook workbookDef = converter.ConvertXmlToWorkbookDef(reader);

            // Parse and validation errors pass through unchanged; only failures while writing the
            // cache are wrapped as MetadataCacheWriteException.
            try
            {
                WritePopulatedWorkbookDef(workbookDef, workbookSettings);
            }
            catch (Exception ex)
            {
                throw new ExcelCommonErrors.MetadataCacheWriteException(ex);
            }

            Logger.CommonLogger.LogVerbose("Import complete");
        }

        /// <summary>
        /// Write out the various component definitions in workbookDef to the metadata cache for the given workbook.
        /// Any pre-existing metadata for the workbook is removed from the metadata cache.
        /// </summary>
        /// <param name="workbookDef">a workbook component definition with its worksheet definitions intact</param>
        /// <param name="workbookSettings">WorkbookSettings object</param>
        private void WritePopulatedWorkbookDef(Workbook workbookDef,
                                               WorkbookSettings workbookSettings)
        {
            Logger.CommonLogger.LogVerbose("Writing compdef objects to metadata cache");

            // in case the user made string mods, write the serialized string back to sheet
            workbookSettings.Workbook = workbookDef;

            // Existing worksheet footprints and metadata are cleared before any worksheet
            // definition is written, so imported definitions never mix with stale ones.
            ClearWorkbook();

            // A definition with no worksheets still clears the workbook, leaving it with no
            // worksheet metadata.
            if (workbookDef.Worksheets != null)
            {
                // Shared across every worksheet write so the cache manager can record which sheets
                // got new tables during this import.
                HashSet<String> createdListObjectSheets = new HashSet<String>(); // sheets with new ListObjects (tables)
                ExcelWorksheet excelWorksheetToActivate = null;

                foreach (Worksheet worksheetDef in workbookDef.Worksheets)
                {
                    ExcelWorksheet excelWorksheet =
                        ExcelWorkbook.FindOrCreateVisibleWorksheet(worksheetDef.ExcelSheetName);

                    // Auto filters on the whole sheet are removed before the definition is written
                    // onto it.
                    ExcelRange allCellsRange = excelWorksheet.GetAllCellsRange();
                    excelWorksheet.RemoveAutoFiltersOnRange(allCellsRange);

                    m_compDefCacheManager.WritePopulatedWorksheetDef(excelWorksheet, worksheetDef, createdListObjectSheets);

                    if (excelWorksheetToActivate == null)
                    {
                        // activate the first worksheet defined in workbook def.
                        excelWorksheetToActivate = excelWorksheet;
                    }
                }

                // Null only when Worksheets is empty; otherwise the first listed sheet ends up
                // active.
                if (excelWorksheetToActivate != null)
                {
                    excelWorksheetToActivate.Activate();
                }
            }

            Logger.CommonLogger.LogVerbose("All compdef objects written to metadata cache");
        }

        private void ClearWorkbook()
        {
            Logger.CommonLogger.LogVerbose("entry");

            // Footprints are cleared while the worksheet caches still exist, before
            // DeleteAllWorksheetMetadata removes them.
            foreach (WorksheetDefCache worksheetDefCache in m_compDefCacheManager.WorkbookDefCache.ValidWorksheets)
            {
                worksheetDefCache.ClearFootprint();
            }

            m_compDefCacheManager.DeleteAllWorksheetMetadata();

            Logger.CommonLogger.LogVerbose("exit");
        }

        protected MetadataExporter(ExcelWorkbook workbook,
                                   CompDefCacheManager compDefCacheManager)
        {
            ExcelWorkbook = workbook;
            m_compDefCacheManager = compDefCacheManager;
        }

        protected ExcelWorkbook ExcelWorkbook
        {
            get;
            set;
        }

        /// <summary>
        /// Derived exporters may override this to import without schema checks; the default always
        /// validates.
        /// </summary>
        protected virtual bool ShouldValidateSchemaOnImport
        {
            get { return true; }
        }

        private CompDefCacheManager m_compDefCacheManager;
    }
}
