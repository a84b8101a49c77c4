using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using ERR = oracle.adf.client.windows.excel.common.res.ExcelCommonErrors;
using LOG = oracle.adf.client.windows.common.logging.Logger;
using OMU = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// Provides access to the parameter sheet's parameters represented as key/value pairs in a dictionary.
    /// Null keys are represented in the dictionary as NULL_KEY and are translated back into null
    /// when reading the values of the dictionary. The application definition string is stored in the
    /// dict under the key "appRoot" for convenience. The mode is stored under key "mode".
    /// 
    /// Change the version info (current version or add new contstants) constants in this
    /// and in worksheetdumper that writes this sheet, if the structure changes.
    /// 
    /// </summary>
    public class ParameterSheet
    {
        /// <summary>
        /// Bump this and the writer of the sheet together whenever the parameter layout changes.
        /// </summary>
        private const String CurrentParamWorksheetVersion = "1";
        /// <summary>
        /// A1 holds the serialized parameters, B1 the layout version, C1 the solution version.
        /// </summary>
        private const String VersionNumberCellAddr = "$B$1";
        private const String ParamCellAddr = "$A$1";
        private const String SolutionVersionNumberCellAddr = "$C$1";
        private const String CurrentSolutionVersion = "1";

        private Excel.Range m_paramCell;                    // cell containing the parameter storage string

        private WorkbookParams m_workbookParams;            // in memory cache of the paramater data 

        private Excel.Worksheet m_parameterWorksheet;

        #region internal methods

        internal ParameterSheet(Excel.Workbook workbook)
            : this(workbook, OMU.FindOrCreateHiddenWorksheet(workbook, DIConstants.AdfdiSheetParameters, false))
        {
        }
        
        /// <summary>
        /// This version is used internally and for testing purposes.
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="parameterSheet"></param>
        internal ParameterSheet(Excel.Workbook workbook, Excel.Worksheet parameterSheet)
        {
            // A null sheet leaves m_workbookParams null, so Mode, AppRoot and Parameters would
            // throw in that case.
            m_parameterWorksheet = parameterSheet;
            if (m_parameterWorksheet == null)
                return;
            // The version check runs before the parameters are read so a mismatched layout is
            // caught first.
            DoVersionCheck(parameterSheet);
            m_paramCell = parameterSheet.Range[ParamCellAddr];
            LoadParams();
        }

        /// <summary>
        /// Mode (eg. dev, run) is a special key.
        /// </summary>
        internal String Mode
        {
            get
            {
                return m_workbookParams.getMode();
            }
            set
            {
                m_workbookParams.setMode(value);
                // Each setter writes the whole parameter string back to A1 at once.
                UpdateParamStorage();
            }
        }

        /// <summary>
        /// The application root directory
        /// </summary>
        internal String AppRoot
        {
            get
            {
                return m_workbookParams.getAppRoot();
            }
            set
            {
                m_workbookParams.setAppRoot(value);
                UpdateParamStorage();
            }
        }

        /// <summary>
        /// The workbook parameters stored in the sheet.
        /// </summary>
        internal Dictionary<String, String> Parameters
        {
            get
            {
                return m_workbookParams.getParameters();
            }
            set
            {
                m_workbookParams.setParameters(value);
                UpdateParamStorage();
            }            
        }

        internal String SolutionVersion 
        { 
            get 
            { 
                if (m_parameterWorksheet == null) 
                    return null; 
                // Returns null when there is no sheet, unlike GetLayoutVersion, which returns an
                // empty string.
                return OMU.GetWorksheetVersion(m_parameterWorksheet, SolutionVersionNumberCellAddr);
            }
        }

        /// <summary>
        /// Clears all parameter sheet contents. Use the static clear to ensure a version
        /// does not get altered.
        /// </summary>
        public static void ClearParams(Excel.Workbook workbook)
        {
            // FindOrCreate means clearing can add the hidden sheet if it does not yet exist.
            Excel.Worksheet paramSheet = OMU.FindOrCreateHiddenWorksheet(workbook, DIConstants.AdfdiSheetParameters, false);
            if (paramSheet == null)
                return;
            DoVersionCheck(paramSheet);
            Excel.Range paramCell = paramSheet.Range[ParamCellAddr];
            if (paramCell == null)
                return;
            // Only A1 is cleared; the version cells B1 and C1 stay as they are.
            paramCell.Clear();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns the jdev version that was used to generate this sheet
        /// </summary>
        public static String GetLayoutVersion(ExcelWorkbook workbook)
        {
            return GetLayoutVersion(workbook.InteropWorkbook);
        }

        public static String GetLayoutVersion(Excel.Workbook workbook)
        {
            // FindWorksheet never creates the sheet, so a lookup does not change the workbook.
            Excel.Worksheet paramSheet = OMU.FindWorksheet(workbook, DIConstants.AdfdiSheetParameters);
            if (paramSheet == null)
                return String.Empty;
            return OMU.GetWorksheetVersion(paramSheet, VersionNumberCellAddr);
        }

        /// <summary>
        /// Returns the version string of the solution pack that provided the layout for this
        /// workbook.
        /// </summary>
        /// <param name="workbook"></param>
        public static String GetSolutionVersion(Excel.Workbook workbook)
        {
            Excel.Worksheet param = OMU.FindWorksheet(workbook, DIConstants.AdfdiSheetParameters);
            if (param == null)
            {
                LOG.CommonLogger.LogVerbose("Solution Version not found for workbook {0} -- no Parameter sheet", workbook.Name);
                return null;
            }
            String versionStr = OMU.GetWorksheetVersion(param, SolutionVersionNumberCellAddr);
            if (String.IsNullOrEmpty(versionStr))
            {
                LOG.CommonLogger.LogVerbose("Solution Version not found for workbook {0} -- empty version cell", workbook.Name);
            }
            else
            {
                LOG.CommonLogger.LogVerbose("Found Solution Version for workbook {0}: {1}", workbook.Name, versionStr);
            }
            return versionStr;
        }

        /// <summary>
        /// Enables a plain workbook: creates the parameter sheet and stamps the solution version.
        /// </summary>
        public static void InitializeNewWorkbook(ExcelWorkbook workbook)
        {
            InitializeSolutionVersion(workbook.InteropWorkbook);
        }

        internal static void InitializeSolutionVersion(Excel.Workbook workbook)
        {
            // Creates the hidden sheet if needed, then stamps C1 with the current solution
            // version.
            Excel.Worksheet param = OMU.FindOrCreateHiddenWorksheet(workbook, DIConstants.AdfdiSheetParameters, false);
            OMU.SetWorksheetVersion(param, CurrentSolutionVersion, SolutionVersionNumberCellAddr);
            LOG.CommonLogger.LogVerbose("Initialized Solution Version for workbook {0} to {1}", workbook.Name, CurrentSolutionVersion);
        }

        /// <summary>
        /// Find the parameter worksheet if it exists and returns it, returns null otherwise.
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns></returns>
        internal static Excel.Worksheet FindParameterWorksheet(Excel.Workbook workbook)
        {
                return OMU.FindWorksheet(workbook, DIConstants.AdfdiSheetParameters);
        }

        #endregion

        #region private methods

        private void UpdateParamStorage()
        {
            // Writes are skipped when there is no parameter cell; the in-memory copy still
            // changes.
            if (m_paramCell != null)
                m_paramCell.Value2 = m_workbookParams.getString();
        }

        private void LoadParams()
        {
            m_workbookParams = null;
            // Value may be returned as a string or a double.
            if (m_paramCell == null || m_paramCell.Value2 == null)
            {
                m_workbookParams = new WorkbookParams();
                return;
            }
            // Value2 may be a double, so ToString is needed before parsing.
            String paramStr = m_paramCell.Value2.ToString();
            if (String.IsNullOrEmpty(paramStr))
                m_workbookParams = new WorkbookParams();   // if m_paramCell is uninit'd it may be "0" so instance new params
            else
                m_workbookParams = new WorkbookParams(paramStr.ToCharArray());
        }

        private static void DoVersionCheck(Excel.Worksheet worksheet)
        {
            OMU.CheckAndSetWorksheetVersion(worksheet, CurrentParamWorksheetVersion, VersionNumberCellAddr, true);
        }

        #endregion
    }
}
