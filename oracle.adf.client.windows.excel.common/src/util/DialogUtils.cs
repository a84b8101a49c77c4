/*
 * Collects diagnostic label/value rows (add-in, assembly, OS, Excel, browser and workbook-metadata
 * versions, plus culture, configuration and Office language properties), shows them in an About
 * dialog and writes them to the verbose log. DisplayAboutBox fills the version list, then the
 * property list, shows the dialog and logs only after it closes; the AboutInfo overload logs first
 * and builds its rows from that object instead. Culture handling checks the preferred culture
 * against the fixed design-time list in SupportedDTCultures before applying it. The Save As helper
 * reuses a filter from Excel's own Save As dialog when one matches the requested extension, and
 * otherwise falls back to a fixed workbook filter.
 */
using System;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.internet;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.resources;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.uimetadata;
using oracle.adf.client.windows.excel.common.compdef;

using Application = Microsoft.Office.Interop.Excel.Application;
using FileDialog = Microsoft.Office.Core.FileDialog;
using Module = System.Reflection.Module;
using Workbook = Microsoft.Office.Interop.Excel.Workbook;

namespace oracle.adf.client.windows.excel.common.util
{
    public class DialogUtils
    {
        /// <summary>
        /// Matched with case-sensitive string.Equals, so "en-GB" or "EN-us" counts as unsupported
        /// and design time falls back to the default culture.
        /// </summary>
        private static readonly string[] SupportedDTCultures = new string[] {"en-US", "en", "ja-JP", "ja"};

        #region Public Methods

        /// <summary>
        /// Displays the About dialog.
        /// </summary>
        /// <param name="title">The title for the About dialog.</param>
        public static void DisplayAboutBox(string title)
        {
            // names
            Assembly assy = Assembly.GetExecutingAssembly();
            Workbook wbk = WorkbookContext.Workbook;
            string description = "Oracle ADF 11g Desktop Integration";

            // versions tab 
            List<KeyValuePair<string, string>> versions = new List<KeyValuePair<string, string>>();
            string primaryVersion;
            // primaryVersion is assigned before any work that can fail, so the dialog always gets
            // a main version string even when later rows are missing.
            PopulateVersions(assy, wbk, versions, out primaryVersion);

            // properties tab
            List<KeyValuePair<string, string>> properties = new List<KeyValuePair<string, string>>();
            string copyrightText;
            PopulateProperties(assy, description, ClientContext.Application, properties, out copyrightText);

            // create and display the dialog
            AboutDialog about = new AboutDialog(title, description, primaryVersion, copyrightText, 
                versions, properties, wbk);
            // The finally block disposes the dialog even if ShowDialog throws; logging below runs
            // only after a normal close.
            try
            {
                // attach to the Excel window
                about.ShowDialog(ParentWindow.GetInstance);
            }
            finally
            {
                about.Dispose();
            }
            // Passing null for the About-tab items makes DumpKVPList write only that tab's title,
            // with no rows.
            LogAboutInfo(null, versions, properties);
        }

        /// <summary>
        /// Displays the About dialog in its runtime form: the server info and branding items of the
        /// AboutInfo on the About tab, then its versions and properties.
        /// </summary>
        public static void DisplayAboutBox(string title, AboutInfo info)
        {
            // Unlike the other overload, the info is logged before the dialog opens, so the log
            // entry exists even if showing the dialog fails.
            info.Log();
            // Projects each AboutItem to a label/value pair and materialises the list, because
            // AboutDialog takes concrete lists.
            Func<IEnumerable<AboutItem>, List<KeyValuePair<string, string>>> pairs =
                items => items.Select(i => new KeyValuePair<string, string>(i.Label, i.Value)).ToList();
            // The About tab lists the server info rows first, then the branding rows, in the order
            // the AboutInfo returns them.
            using (AboutDialog about = new AboutDialog(title, pairs(info.GetServerInfo().Concat(info.GetBrandingItems())),
                pairs(info.GetAllVersions()), pairs(info.GetAllProperties())))
            {
                about.ShowDialog(ParentWindow.GetInstance);
            }
        }

        /// <summary>
        /// Rows are appended in a fixed order: solution, assemblies, OS, Excel, browser, then
        /// workbook metadata. An exception stops the sequence and is reported, but rows already
        /// added are kept.
        /// </summary>
        public static void PopulateVersions(Assembly assy, Workbook workbook, 
                            List<KeyValuePair<string, string>> versions, out string primaryVersion)
        {
            primaryVersion = "11.1.1.4.0 (3291)";
            try
            {
                // The solution row shows whatever string comes back for this literal;
                // primaryVersion keeps the literal either way.
                string addinVersionString = AddinConfiguration.GetAddinVersionString(primaryVersion);
                AddKVPToList(ExcelCommonResources.VersionsSolutionLabel, addinVersionString, versions);

                GetAssemblyVersions(assy, versions);
                AddKVPToList(ExcelCommonResources.VersionsOsLabel, Environment.OSVersion.VersionString, versions);
                // The Excel application's own name is used as the label, so this row's label is
                // not a localized resource.
                AddKVPToList(ClientContext.Application.Name, ClientContext.Application.Version, versions);
                AddKVPToList(ExcelCommonResources.WebBrowserVersionLabel, GetBrowserVersion(), versions);
                GetMDWorksheetVersions(workbook, versions);
            }
            catch (Exception ex)
            {
                MsgUtils.ReportError(ex);
            }
        }

        /// <summary>
        /// Follows the same pattern as PopulateVersions: ordered rows, and the first exception ends
        /// the list and is reported.
        /// </summary>
        public static void PopulateProperties(Assembly assy, string description, Application application,
                    List<KeyValuePair<string, string>> properties, out string copyr)
        {
            copyr = string.Empty;
            try
            {
                GetAssemblyProperties(assy, description, properties, out copyr);
                AddKVPToList(ExcelCommonResources.PropertiesConfigurationLabel,
                    AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, properties);
                AddKVPToList(ExcelCommonResources.PropertiesUicultureCodeLabel,
                    Thread.CurrentThread.CurrentUICulture.Name, properties);
                AddKVPToList(ExcelCommonResources.PropertiesUicultureNameLabel,
                    Thread.CurrentThread.CurrentUICulture.DisplayName, properties);
                AddKVPToList(ExcelCommonResources.PropertiesCultureCodeLabel,
                    Thread.CurrentThread.CurrentCulture.Name, properties);
                AddKVPToList(ExcelCommonResources.PropertiesCultureNameLabel,
                    Thread.CurrentThread.CurrentCulture.DisplayName, properties);
                // A null setting is stored as an empty value rather than passed on as null.
                string msieLangs = InternetUtils.GetMSIEAcceptLanguageSetting();
                AddKVPToList(ExcelCommonResources.PropertiesMsieAcceptLangsLabel,
                    msieLangs == null ? string.Empty : msieLangs, properties);
                // A null LanguageSettings is handled inside the helper, which writes the text
                // "null" for each language row.
                AddOfficeLanguageProperties(application.LanguageSettings, properties);
            }
            catch (Exception ex)
            {
                MsgUtils.ReportError(ex);
            }
        }

        /// <summary>
        /// Does nothing unless verbose logging is on. Any of the three lists may be null, in which
        /// case only its tab title is written.
        /// </summary>
        public static void LogAboutInfo(
                List<KeyValuePair<string, string>> aboutItems,
                List<KeyValuePair<string, string>> versions, 
                List<KeyValuePair<string, string>> properties)
        {
            // Checked first so the StringBuilder work is skipped entirely when verbose logging is
            // off.
            if (Logger.CommonLogger.IsVerbose)
            {
                StringBuilder sb = new StringBuilder();
                DumpKVPList(ExcelCommonResources.DialogsAboutAboutTab, aboutItems, sb);
                DumpKVPList(ExcelCommonResources.DialogsAboutVersionsTab, versions, sb);
                DumpKVPList(ExcelCommonResources.DialogsAboutPropertiesTab, properties, sb);
                Logger.CommonLogger.LogVerbose(sb.ToString());
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The first four rows go through GetAssemblyVersion, which returns an error message
        /// instead of throwing. Each interop lookup below has its own try, so one failure becomes
        /// that row's value and the later rows are still added.
        /// </summary>
        private static void GetAssemblyVersions(Assembly assy, List<KeyValuePair<string, string>> versions)
        {
            AddKVPToList(ExcelCommonResources.VersionsAssemblyLabel, GetAssemblyVersion(assy), versions);
            AddKVPToList(ExcelCommonResources.VersionsDotnetImageLabel, assy.ImageRuntimeVersion, versions);
            // typeof(int) resolves to the core library assembly that defines Int32.
            AddKVPToList(ExcelCommonResources.VersionsDotnet20FrameworkLabel,
                GetAssemblyVersion(Assembly.GetAssembly(typeof(int))), versions);
            AddKVPToList(ExcelCommonResources.VersionsDotnet35FrameworkLabel,
                GetAssemblyVersion(Assembly.GetAssembly(typeof(System.AddIn.AddInAttribute))), versions);

            // These labels are literal assembly names, not localized resources.
            string label = "Microsoft.Office.Interop.Excel";
            string version;
            try
            {
                version = GetPIAVersion();
            }
            catch (Exception ex)
            {
                // The exception text becomes the displayed version for this row.
                version = ex.Message;
            }
            versions.Add(new KeyValuePair<string, string>(label, version));

            label = "Microsoft.VisualStudio.Tools.Applications.Runtime";
            try
            {
                version = GetVSTORTVersion();
            }
            catch (Exception ex)
            {
                version = ex.Message;
            }
            versions.Add(new KeyValuePair<string, string>(label, version));

            label = "Microsoft.Office.Tools.Excel";
            try
            {
                version = GetVSTOVersion();
            }
            catch (Exception ex)
            {
                version = ex.Message;
            }
            versions.Add(new KeyValuePair<string, string>(label, version));

            label = "oracle.adf.client.windows.common.resources";
            try
            {
                version = GetCommonVersion();
            }
            catch (Exception ex)
            {
                version = ex.Message;
            }
            versions.Add(new KeyValuePair<string, string>(label, version));
        }

        private static void GetAssemblyProperties(Assembly assy, string description,
            List<KeyValuePair<string, string>> properties, out string copyr)
        {
            AddKVPToList(ExcelCommonResources.PropertiesDescriptionLabel, description, properties);

            // Get copyright info
            copyr = (System.Attribute.GetCustomAttribute(assy, typeof(AssemblyCopyrightAttribute)) as AssemblyCopyrightAttribute).Copyright;
            AddKVPToList(ExcelCommonResources.PropertiesCopyrightLabel, copyr, properties);

            AddKVPToList(ExcelCommonResources.PropertiesCodebaseLabel, assy.CodeBase, properties);
            AddKVPToList(ExcelCommonResources.PropertiesFullnameLabel, assy.FullName, properties);
            AddKVPToList(ExcelCommonResources.PropertiesLocationLabel, assy.Location, properties);

            // Get the module info
            Module mod = assy.ManifestModule;
            AddKVPToList(ExcelCommonResources.PropertiesModuleNameLabel, mod.Name, properties);
            // ModuleVersionId is the module's GUID, rendered in its default string form.
            AddKVPToList(ExcelCommonResources.PropertiesModuleVerIdLabel, mod.ModuleVersionId.ToString(), properties);
            try
            {
                // The creation time of the module file is formatted with the current culture:
                // short date, a space, then long time. If reading it fails, the failure is logged
                // verbosely and only this row is omitted.
                DateTime timestamp = File.GetCreationTime(mod.FullyQualifiedName);
                string dateStr =  timestamp.ToShortDateString() + " " + timestamp.ToLongTimeString();
                AddKVPToList(ExcelCommonResources.PropertiesModuleDateLabel, dateStr, properties);
            }
            catch(Exception e)
            {
                Logger.CommonLogger.LogVerbose(e, "DialogUtils.GetAssemblyProperties: unable to get file timestamp: " + mod.FullyQualifiedName);
            }
        }

        private static void GetMDWorksheetVersions(Workbook workbook, List<KeyValuePair<string, string>> versions)
        {
            // Short-circuit evaluation means IsAdfdiEnabledWorkbook is never called with null.
            // Both a null workbook and a non-ADFdi workbook add no rows.
            if (workbook == null || !WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook))
            {
                return;
            }

            // Four rows are added in order: metadata schema, metadata layout, parameters layout
            // and workbook solution version.
            AddKVPToList(ExcelCommonResources.VersionsWorkbookMdSchemaLabel, UIMetadataMgr.GetSchemaVersion(workbook), versions);
            AddKVPToList(ExcelCommonResources.VersionsWorkbookMdLayoutLabel, UIMetadataMgr.GetLayoutVersion(workbook), versions);
            AddKVPToList(ExcelCommonResources.VersionsParametersLayoutLabel, ParameterSheet.GetLayoutVersion(workbook), versions);
            AddKVPToList(ExcelCommonResources.VersionsWorkbookSolutionLabel, ParameterSheet.GetSolutionVersion(workbook), versions);
        }

        /// <summary>
        /// A failing type-to-assembly lookup returns its message as the version text instead of
        /// throwing.
        /// </summary>
        private static string GetAssemblyVersion(Type type)
        {
            Assembly assy = null;
            try
            {
                assy = Assembly.GetAssembly(type);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return GetAssemblyVersion(assy);
        }

        private static string GetAssemblyVersion(Assembly assy)
        {
            try
            {
                if (assy == null)
                {
                    // Thrown deliberately so the catch below turns a null assembly into an error
                    // string, like any other failure.
                    throw new ArgumentNullException("assy");
                }

                System.Attribute attr = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(assy, typeof(AssemblyFileVersionAttribute));
				// Acts as a safe cast, leaving null when the attribute is absent.
				AssemblyFileVersionAttribute fileAttr = attr is AssemblyFileVersionAttribute ? (AssemblyFileVersionAttribute)attr : null;
                if (fileAttr != null && !string.IsNullOrEmpty(fileAttr.Version))
                {
                    return fileAttr.Version;
                }
                return assy.GetName().Version.ToString();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        
        /// <summary>
        /// Writes each row as "Key: Value" on its own line under the optional title. For example,
        /// the pair (OS, X) becomes the line "OS: X".
        /// </summary>
        private static void DumpKVPList(string title, List<KeyValuePair<string, string>> list, StringBuilder sb)
        {
            if (title != null)
            {
                sb.AppendLine(title);
            }
            if (list != null)
            {
                foreach (KeyValuePair<string, string> row in list)
                {
                    sb.AppendLine(row.Key + ": " + row.Value);
                }
            }
        }

        /// <summary>
        /// Only reorders the arguments into the general overload.
        /// </summary>
        private static void AddKVPToList(string label, string val, List<KeyValuePair<string, string>> list)
        {
            AddKVPToList(list, label, val);
        }

        private static void AddKVPToList(List<KeyValuePair<string, string>> list, string name, object val)
        {
            // Strings pass through unchanged, other objects use ToString(), and null becomes an
            // empty string, so no row ever holds a null value.
            string valAsStr = val is string ? val as string : (val != null ? val.ToString() : string.Empty);
            list.Add(new KeyValuePair<string, string>(name, valAsStr));
        }

        /// <summary>
        /// Each of these four helpers reports the version of the assembly that defines the given
        /// type, through GetAssemblyVersion(Type).
        /// </summary>
        private static string GetPIAVersion()
        {
            return GetAssemblyVersion(typeof(Workbook));
        }

        private static string GetVSTORTVersion()
        {
            return GetAssemblyVersion(typeof(IAppInfo));
        }

        private static string GetVSTOVersion()
        {
            return GetAssemblyVersion(typeof(Microsoft.Office.Tools.Excel.Workbook));
        }

        private static string GetCommonVersion()
        {
            return GetAssemblyVersion(typeof(AdfdiConstants));
        }

        /// <summary>
        /// Creates a WebBrowser control only to read its Version. A creation or read failure
        /// returns the exception message.
        /// </summary>
        private static string GetBrowserVersion()
        {
            WebBrowser web = null;
            try
            {
                web = new WebBrowser();
                return web.Version.ToString();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                // Dispose errors are swallowed so a cleanup failure cannot replace the value
                // already returned.
                try
                {
                    if (web != null)
                    {
                        web.Dispose();
                    }
                }
                catch (Exception)
                {
                    // ignore errors during cleanup
                }
            }
        }

        /// <summary>
        /// Adds the install, UI and help language IDs as numeric text, or the literal "null" for
        /// all three when no LanguageSettings is available.
        /// </summary>
        private static void AddOfficeLanguageProperties(LanguageSettings langSettings, 
                List<KeyValuePair<string, string>> properties)
        {
            string langIdStr;
            string Null = "null";
            
            langIdStr = langSettings != null ? langSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDInstall).ToString() : Null;
            AddKVPToList(ExcelCommonResources.PropertiesOfficeLangIdInstallLabel, langIdStr, properties);

            langIdStr = langSettings != null ? langSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDUI).ToString() : Null;
            AddKVPToList(ExcelCommonResources.PropertiesOfficeLangIdUiLabel, langIdStr, properties);

            langIdStr = langSettings != null ? langSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDHelp).ToString() : Null;
            AddKVPToList(ExcelCommonResources.PropertiesOfficeLangIdHelpLabel, langIdStr, properties);
        }

        /// <summary>
        /// Linear, case-sensitive exact match against SupportedDTCultures.
        /// </summary>
        private static bool IsCultureSupportedForDT(string cultureCode)
        {
            foreach (string supCulture in SupportedDTCultures)
            {
                if (supCulture.Equals(cultureCode))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Design time and Unknown both get the supported-culture check. For example, a preferred
        /// "fr-FR" gives the default culture in Designtime but "fr-FR" at runtime.
        /// </summary>
        public static void UpdateCulture(StartupMode workbookMode)
        {
            // If we are in the DT, use en-US if the preferred culture isn't supported.
            // If we are in the RT, the culture is always the preferred culture.
            if (workbookMode == StartupMode.Designtime || workbookMode == StartupMode.Unknown)
            {
                if (!IsCultureSupportedForDT(CultureUtil.GetPreferredCultureName()))
                {
                    // The return skips SetCultureToPreferred, so the unsupported culture is never
                    // applied.
                    CultureUtil.SetCultureToDefault();
                    return;
                }
            }

            CultureUtil.SetCultureToPreferred();
        }

        /// <summary>
        /// Prompts with the current preferred culture prefilled and only acts on OK. After a
        /// successful set, culture is re-applied as design time, so an unsupported name such as
        /// "fr-FR" is stored as preferred while the active culture falls back to the default.
        /// </summary>
        public static void SetTestCulture()
        {
            string title = "Set Test Culture";
            string msg = "Type the desired culture to be used for testing (e.g. en-US):";
            string curCultureSetting = CultureUtil.GetPreferredCultureName();
            bool isReadOnly = false;
            using (EditTextSettingDialog dlg = new EditTextSettingDialog(title, msg, curCultureSetting, isReadOnly))
            {
                if (dlg.ShowDialog(ParentWindow.GetInstance) == System.Windows.Forms.DialogResult.OK)
                {
                    // A rejected name leaves the preferred culture unchanged and only shows an
                    // alert.
                    if (!CultureUtil.TrySetPreferredCultureName(dlg.Setting))
                    {
                        msg = "The attempt to set the test culture failed.";
                        MsgUtils.Alert(msg, title, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        // reinitialize
                        UpdateCulture(StartupMode.Designtime);
                        // Reports the stored preferred name, which can differ from the culture
                        // actually applied by UpdateCulture.
                        msg = "The preferred culture is now set to " + CultureUtil.GetPreferredCultureName();
                        MsgUtils.Alert(msg, title, MessageBoxIcon.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// Displays the "Save As" dialog.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="initialDirectory"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string ShowWorkbookSaveAsDialog(string title, string initialDirectory, string extension)
        {
            // Returns the chosen path, or null on any result other than OK. The dialog is disposed
            // in the finally block on every path.
            SaveFileDialog dlg = new SaveFileDialog();
            try
            {
                Logger.CommonLogger.LogVerbose("invoking Save As dialog, title: {0}, initial dir: {1}, "
                    + "extension: {2}", title, initialDirectory, extension);
                // Restores the process's current directory after the dialog closes, so browsing
                // does not change it for later relative paths.
                dlg.RestoreDirectory = true;
                dlg.InitialDirectory = initialDirectory;
                dlg.Title = title;
                InitializeDialogFilter(dlg, extension);

                if (dlg.ShowDialog(ParentWindow.GetInstance) != DialogResult.OK)
                {
                    return null;
                }

                // the file path that the user specified
                string path = dlg.FileName;
                Logger.CommonLogger.LogVerbose("chose filename: {0}", path);
                return path;
            }
            finally
            {
                dlg.Dispose();
            }
        }

        /// <summary>
        /// Uses Excel's own matching filter when GetSaveAsFilter finds one. Otherwise it uses a
        /// fixed filter and sets DefaultExt, which the matched path leaves unset.
        /// </summary>
        private static void InitializeDialogFilter(SaveFileDialog dlg, string extension)
        {
            // first, get the localized filter
            string filter = GetSaveAsFilter(extension);

            // if there's no localized filter, then create one using the extension
            if (filter == null)
            {
                filter = "Excel Workbook (*.xlsx)|*.xlsx|All files (*.*)|*.*";
                dlg.DefaultExt = "xlsx";
            }
            dlg.Filter = filter;
            // FilterIndex is 1-based, so this selects the first filter pair.
            dlg.FilterIndex = 1;
        }

        /// <summary>
        /// Gets the non-localized filters associated with the extension of this class.
        /// </summary>
        /// <returns></returns>
        private static string GetSaveAsFilter(string preferredExtension)
        {
            // Scans the filters of Excel's Save As FileDialog for one whose extension list
            // contains "*" followed by the extension. The extension therefore needs its leading
            // dot: ".xlsm" is matched as "*.xlsm".
            FileDialog fd = ClientContext.Application.get_FileDialog(MsoFileDialogType.msoFileDialogSaveAs);
            if (fd != null && fd.Filters != null)
            {
                int sz = fd.Filters.Count;
                string preferredWildcard = '*' + preferredExtension;
                // Office collections are 1-based, so the loop runs from 1 up to Count inclusive.
                for (int i = 1; i <= sz; i++)
                {
                    FileDialogFilter filter = fd.Filters.Item(i);
                    string extensions = filter.Extensions;
                    // Extensions are split on ", ", so an entry such as "*.xlsx, *.xlsm" yields
                    // the two wildcards "*.xlsx" and "*.xlsm".
                    List<string> extList = new List<string>(extensions.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries));
                    if (extList.Contains(preferredWildcard))
                    {
                        // The first match wins. A filter described as "D" with extensions "*.xlsm"
                        // produces "D (*.xlsm)|*.xlsm".
                        return string.Format("{0} ({1})|{2}", filter.Description, filter.Extensions, filter.Extensions);
                    }
                }
            }
            // Null means no dialog, no filters or no match, which triggers the fixed fallback
            // filter in InitializeDialogFilter.
            return null;
        }
        #endregion
    }
}
