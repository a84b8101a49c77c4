using System;
using System.Collections.Generic;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.compdef;
using XLWorkbook = Microsoft.Office.Interop.Excel.Workbook;
using XLWorksheet = Microsoft.Office.Interop.Excel.Worksheet;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.version;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// Use the info contained in the Workbook static parameter sheet to customize the add-in startup.
    /// A single instance of this object is created by the Workbook (excel) in order to drive the add-in
    /// startup.
    /// </summary>
    public class WorkbookStartupInfo
    {
        private const int AdfdiSolutionVersionMinimum = 1;
        /// <summary>
        /// These strings are the values stored in the parameter sheet; any other value maps to
        /// StartupMode.None.
        /// </summary>
        private const string AdfdiModeRuntime = "RT";
        private const string AdfdiModeDesigntime = "DT";
        private const string AdfdiModeTest = "TST";

        private ParameterSheet m_parameterSheet;

        /// <summary>
        /// Public constructor used by the add-in. It is assumed that the add-in handles the closing of the workbook and
        /// corresponding clean-up such as closing the excel process instance.
        /// </summary>
        /// <param name="workbook">the workbook</param>
        public WorkbookStartupInfo(XLWorkbook workbook)
        {
            m_parameterSheet = new ParameterSheet(workbook);
        }

        public WorkbookStartupInfo(ExcelWorkbook workbook) : this(workbook.InteropWorkbook)
        {
        }

        /// <summary>
        /// DT-only internal constructor. It gives the designtime addin capability
        /// of enabling new workbooks, which is something we are not going to give
        /// to a production runtime.
        /// </summary>
        /// <param name="workbook">the workbook</param>
        internal WorkbookStartupInfo(XLWorkbook workbook, XLWorksheet parameterSheet)
        {
            m_parameterSheet = new ParameterSheet(workbook, parameterSheet);
        }

        public StartupMode Mode
        {
            get { return MapMode(m_parameterSheet.Mode); }
            // StartupMode.None and unknown values are written as an empty string.
            set { m_parameterSheet.Mode = MapMode(value); }
        }

        public string AppRoot
        {
            get { return m_parameterSheet.AppRoot; }
            set { m_parameterSheet.AppRoot = value; }
        }

        public Dictionary<string, string> Parameters
        {
            get { return m_parameterSheet.Parameters; }
            set { m_parameterSheet.Parameters = value; }
        }

        /// <summary>
        /// The application home folder that replaces the workbook's own (set by the add-in for
        /// automated runs); null for none.
        /// </summary>
        public string AppHomeOverride { get; set; }

        /// <summary>The mode exactly as stored ("DT", "RT", "TST").</summary>
        public string RawMode
        {
            get { return m_parameterSheet.Mode; }
        }

        /// <summary>The solution version of the parameter sheet.</summary>
        public string WorkbookFormatVersion
        {
            get { return m_parameterSheet.SolutionVersion; }
        }

        /// <summary>The client release that enabled the workbook ("0" in a template).</summary>
        public string EnabledVersion
        {
            get { return GetParameter(EnabledVersionKey); }
            set { SetParameter(EnabledVersionKey, value); }
        }

        /// <summary>The client release that last edited the workbook.</summary>
        public string EditedByVersion
        {
            get { return GetParameter(EditedByVersionKey); }
            set { SetParameter(EditedByVersionKey, value); }
        }

        /// <summary>The (legacy) release number of the workbook; null when none is stored.</summary>
        public OracleReleaseNumber ReleaseVersion
        {
            get
            {
                string value = GetParameter(ReleaseVersionKey);
                return string.IsNullOrEmpty(value) ? null : new OracleReleaseNumber(value);
            }
            set { SetParameter(ReleaseVersionKey, value == null ? null : value.ToString()); }
        }

        /// <summary>When the workbook was published; null when it never was.</summary>
        public string PublishedVersion
        {
            get { return GetParameter(PublishedVersionKey); }
            set { SetParameter(PublishedVersionKey, value); }
        }

        // The versions are kept among the parameter sheet's name/value parameters.
        private const string EnabledVersionKey = "EnabledVersion";
        private const string EditedByVersionKey = "EditedByVersion";
        private const string ReleaseVersionKey = "ReleaseVersion";
        private const string PublishedVersionKey = "PublishedVersion";

        private string GetParameter(string key)
        {
            Dictionary<string, string> parameters = Parameters;
            string value;
            return parameters != null && parameters.TryGetValue(key, out value) ? value : null;
        }

        private void SetParameter(string key, string value)
        {
            Dictionary<string, string> parameters = Parameters ?? new Dictionary<string, string>();
            if (value == null)
            {
                parameters.Remove(key);
            }
            else
            {
                parameters[key] = value;
            }
            Parameters = parameters;
        }

        #region Workbook customization types

        internal bool IsDocLevel
        {
            get { return IsDocLevelVer( m_parameterSheet.SolutionVersion ); }
        }

        #endregion

        public static void EnableWorkbookForAdfdi(XLWorkbook workbook)
        {
            ParameterSheet.InitializeSolutionVersion(workbook);
        }

        public static bool IsAdfdiEnabledWorkbook(ExcelWorkbook workbook)
        {
            return IsAdfdiEnabledWorkbook(workbook.InteropWorkbook);
        }

        public static bool IsAdfdiEnabledWorkbook(XLWorkbook workbook)
        {
            // 1) Connect to the workbook and extract the Solution version key/val

            string solutionVer = ParameterSheet.GetSolutionVersion(workbook);
            // Null or empty means the workbook was never enabled.
            if (string.IsNullOrEmpty(solutionVer))
            {
                Logger.CommonLogger.LogVerbose(
                    "Workbook {0} - no solution version, not ADFdi-enabled",
                    workbook.Name);
                return false;
            }

            // Check the version is numeric
            int solutionVerNum;
            // Any non-integer text disables the workbook instead of throwing.
            if (!int.TryParse(solutionVer, out solutionVerNum))
            {
                Logger.CommonLogger.LogVerbose(
                    "Workbook {0} - bad version number, not ADFdi-enabled",
                    workbook.Name);
                return false;
            }

            // Check if the machine supports the required version
            if (solutionVerNum < AdfdiSolutionVersionMinimum)
            {
                Logger.CommonLogger.LogVerbose(
                    "Workbook {0} - version number {1} < minimum version {2}, not ADFdi-enabled",
                    workbook.Name,
                    solutionVerNum,
                    AdfdiSolutionVersionMinimum);
                return false;
            }

            // If solutionver is >= minimum, the add-in must have capability of handling
            // this and above version.

            Logger.CommonLogger.LogVerbose(
                    "Workbook {0} - ADFdi-enabled",
                    workbook.Name);
            return true;
        }

        public static bool IsDocLevelWorkbook(XLWorkbook workbook)
        {
            // 1) Connect to the workbook and extract the Solution version key/val

            string solutionVer = ParameterSheet.GetSolutionVersion(workbook);

            // Check if it is ADFdi doc-level solution
            return IsDocLevelVer(solutionVer);
        }


        /// <summary>
        /// The mode property value as a string is dependent on the underlying
        /// document technology. The client of this object might not be aware of it
        /// (unit tests do not use Excel at all), therefore we offer abstract access to this property
        /// via the StartupMode class.
        /// </summary>
        /// <param name="mode"></param>
        public void SetMode(string mode)
        {
            // An unknown string maps to None, which is then stored as an empty string, clearing
            // the mode.
            Mode = MapMode(mode);
        }

        /// <summary>
        /// This API exists in order to make the mode mapping internal to this class
        /// </summary>
        /// <param name="mode">mode as a string, as defined in the workbook properties sheet</param>
        /// <returns>true if the argument string is ADFDI-specific and known</returns>
        public static bool IsValidMode(string mode)
        {
            // Matching is exact and case-sensitive: "rt" is not valid.
            return (MapMode(mode) != StartupMode.None);
        }

        private static StartupMode MapMode(string mode)
        {
            if (AdfdiModeDesigntime.Equals(mode))
            {
                return StartupMode.Designtime;
            }
            else if (AdfdiModeRuntime.Equals(mode))
            {
                return StartupMode.Runtime;
            }
            else if (AdfdiModeTest.Equals(mode))
            {
                return StartupMode.Test;
            }
            else
            {
                return StartupMode.None;
            }
        }

        private static string MapMode(StartupMode mode)
        {
            switch (mode)
            {
                case StartupMode.Designtime:
                    return AdfdiModeDesigntime;
                case StartupMode.Runtime:
                    return AdfdiModeRuntime;
                case StartupMode.Test:
                    return AdfdiModeTest;
                default:
                    return string.Empty;
            }

        }

        /// <summary>
        /// A workbook counts as doc-level only when its solution version is an empty string; null
        /// does not count.
        /// </summary>
        private static bool IsDocLevelVer(string solutionVer)
        {
            // A missing solution version is never doc-level.
            if (solutionVer == null)
            {
                return false;
            }

            // Only an empty solution version counts as doc-level.
            return (string.IsNullOrEmpty(solutionVer));
        }

    }

    /// <summary>
    /// Represents type of an ADFdi add-in enabled workbook.
    /// It plays the role of the workbook solution version from 6.0 (i.e. doc-level Yukon Launcher)
    /// 
    /// If implementation of this class is ungood the rest of this assembly
    /// will get polluted with caches of type StartupInfo, so let this API
    /// remain quasi perfect
    /// NOT THREAD SAFE. Does not have to be as of 2007/08/27
    /// </summary>
    public sealed class WorkbookType
    {
        private WorkbookStartupInfo m_startupInfo;

        /// <summary>
        /// Create a WorkbookType instance with its relative WorkbookStartupInfo
        /// relevant class object cached into it. Use this constructor only at document open
        /// and activate wokbook event time. If a workbook is interesting to an add-in instance,
        /// other then being able to obtain this info, corresponding change triggered - add-in/ assembly
        /// load/unload will take place almost in the same moment when the workbook open/activate
        /// event is raised.
        /// </summary>
        /// <param name="workbook">current workbook object</param>
        public WorkbookType(XLWorkbook workbook)
        {
            // Only create the WorkbookStartupInfo if it makes sense     
            XLWorksheet parameterSheet = ParameterSheet.FindParameterWorksheet(workbook);
            // Without a parameter sheet, no startup info exists and Value reports NonIntegrated.
            if (parameterSheet != null)
            {
                m_startupInfo = new WorkbookStartupInfo(workbook, parameterSheet);
            }
        }

        public WorkbookType(ExcelWorkbook workbook) : this(workbook.InteropWorkbook)
        {
        }

        /// <summary>
        /// Decided entirely by the cached startup info from the constructor; later sheet changes
        /// are not seen.
        /// </summary>
        public WorkbookTypeValue Value
        {
            get
            {
                if (m_startupInfo == null)
                {
                    return WorkbookTypeValue.NonIntegrated;
                }
                else
                {
                    if (m_startupInfo.IsDocLevel)
                    {
                        return WorkbookTypeValue.Dls;
                    }
                    else
                    {
                        return WorkbookTypeValue.Alai;
                    }
                }
            }
        }

        /// <summary>
        /// Get cached WorkbookStartupInfo class object.
        /// </summary>
        public WorkbookStartupInfo StartupInfo
        {
            // Null for non-integrated workbooks.
            get { return m_startupInfo; }
        }
    }
}
