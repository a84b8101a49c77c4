/*
 * Collects label/value pairs that describe the product, the operating system, Excel, the current
 * workbook and the process, and keeps them in separate lists for an about box to read. The
 * constructor fills the lists by calling PopulateVersions and then PopulateProperties, and
 * subclasses may override both. The overloads that take a Func call it at once inside a try/catch,
 * so a failed lookup still adds one item with the not-available text and writes a verbose log
 * entry. Several workbook, assembly and time zone lambdas share a captured local that an earlier
 * lambda sets and later lambdas read. This works only because the Add calls run in sequence.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using adfdiCommon = oracle.adf.client.windows.excel.common;
using commonHelpers = oracle.adf.client.windows.common;
using commonLogging = oracle.adf.client.windows.common.logging;
using commonWin32 = oracle.adf.client.windows.common.win32;
using commonUtil = oracle.adf.client.windows.common_internal.util;
using adfdiWorkbook = oracle.adf.client.windows.excel.common.workbook;
using omApi = oracle.adf.client.windows.excel.om.api;
using res = oracle.adf.client.windows.excel.common.res;

#endregion

namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    /// Holds metadata for the oracle.adf.client.windows.excel.common.AboutBox.
    /// </summary>
    public class AboutInfo
    {
        #region Fields

        /// <summary>
        /// Registry path under LocalMachine that GetOSVersion reads to get the CurrentBuild value
        /// on Windows 10.
        /// </summary>
        private const string WindowsCurrentVersionRegKey = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";

        /// <summary>
        /// May be null. The workbook helpers then return early, and the "Workbook" property shows
        /// the not-available text.
        /// </summary>
        private omApi.ExcelWorkbook m_workbook;
        private List<AboutItem> m_brandingItems = new List<AboutItem>();
        /// <summary>
        /// The versions and properties lists are the main lists and the only ones Log dumps. The
        /// additional lists are exposed only through GetAllVersions and GetAllProperties.
        /// </summary>
        private List<AboutItem> m_versions = new List<AboutItem>();
        private List<AboutItem> m_properties = new List<AboutItem>();
        private List<AboutItem> m_additionalProperties = new List<AboutItem>();
        private List<AboutItem> m_additionalVersions = new List<AboutItem>();
        private List<AboutItem> m_layoutVersions = new List<AboutItem>();
        private List<AboutItem> m_serverInfo = new List<AboutItem>();

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates a new AboutInfo.
        /// </summary>
        /// <param name="workbook">the workbook with which to associate this AboutInfo, or null if unknown</param>
        public AboutInfo(omApi.ExcelWorkbook workbook)
        {
            // Must be assigned before the populate calls, because they read the workbook.
            m_workbook = workbook;

            // Versions are filled before properties. An exception from an eagerly evaluated value
            // skips the rest of PopulateVersions and all of PopulateProperties.
            try
            {
                PopulateVersions();
                PopulateProperties();
            }
            catch (Exception exc)
            {
                // Construction still succeeds and keeps whatever items were added before the
                // failure.
                commonLogging.Logger.CommonLogger.LogVerbose(exc, "unexpected exception");
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Stores labelDNT as a second label. The two-argument overload uses the label for both.
        /// </summary>
        public void AddVersion(string label, string labelDNT, string value)
        {
            m_versions.Add(new AboutItem(label, labelDNT, value));
        }

        public void AddVersion(string label, string value)
        {
            m_versions.Add(new AboutItem(label, value));
        }

        /// <summary>
        /// Exactly one item is added per call, whether GetValue succeeds or throws. A null result
        /// also becomes the not-available text through the AboutItem constructor.
        /// </summary>
        private void AddVersion(string label, string labelDNT, Func<string> GetValue)
        {
            try
            {
                AddVersion(label, labelDNT, GetValue());
            }
            catch (Exception exc)
            {
                AddVersion(label, labelDNT, res.AboutResources.AboutBoxValueNotAvailable);
                commonLogging.Logger.CommonLogger.LogVerbose(exc, "Unable to get value for {0}", label);
            }
        }

        private void AddVersion(string label, Func<string> GetValue)
        {
            try
            {
                AddVersion(label, GetValue());
            }
            catch (Exception exc)
            {
                AddVersion(label, res.AboutResources.AboutBoxValueNotAvailable);
                commonLogging.Logger.CommonLogger.LogVerbose(exc, "Unable to get value for {0}", label);
            }
        }

        public void AddAdditionalVersion(string label, string value)
        {
            m_additionalVersions.Add(new AboutItem(label, value));
        }

        public void AddBrandingItem(string label, string value)
        {
            m_brandingItems.Add(new AboutItem(label, value));
        }

        private void AddProperty(string label, string labelDNT, string value)
        {
            m_properties.Add(new AboutItem(label, labelDNT, value));
        }

        public void AddServerInfo(string label, string value)
        {
            m_serverInfo.Add(new AboutItem(label, value));
        }

        private void AddProperty(string label, string labelDNT, Func<string> GetValue)
        {
            try
            {
                AddProperty(label, labelDNT, GetValue());
            }
            catch (Exception exc)
            {
                AddProperty(label, labelDNT, res.AboutResources.AboutBoxValueNotAvailable);
                // Unlike the other Func overloads, this one logs labelDNT rather than label.
                commonLogging.Logger.CommonLogger.LogVerbose(exc, "Unable to get value for {0}", labelDNT);
            }
        }

        protected void AddAdditionalProperty(string label, string value)
        {
            m_additionalProperties.Add(new AboutItem(label, value));
        }

        private void AddAdditionalProperty(string label, Func<string> GetValue)
        {
            try
            {
                AddAdditionalProperty(label, GetValue());
            }
            catch (Exception exc)
            {
                // Stores the literal "Not available" text, not the resource string used by the
                // other fallbacks.
                AddAdditionalProperty(label, "Not available");
                commonLogging.Logger.CommonLogger.LogVerbose(exc, "Unable to get value for {0}", label);
            }
        }

        public void AddLayoutVersion(string label, string value)
        {
            m_layoutVersions.Add(new AboutItem(label, value));
        }

        private void AddLayoutVersion(string label, Func<string> GetValue)
        {
            try
            {
                AddLayoutVersion(label, GetValue());
            }
            catch (Exception exc)
            {
                AddLayoutVersion(label, res.AboutResources.AboutBoxValueNotAvailable);
                commonLogging.Logger.CommonLogger.LogVerbose(exc, "Unable to get value for {0}", label);
            }
        }

        /// <summary>
        /// Returns the backing list itself, not a copy.
        /// </summary>
        internal IEnumerable<AboutItem> GetVersions()
        {
            return m_versions;
        }
        internal IEnumerable<AboutItem> GetProperties()
        {
            return m_properties;
        }
        internal IEnumerable<AboutItem> GetBrandingItems()
        {
            return m_brandingItems;
        }

        internal bool HasBrandingItems
        {
            get { return (m_brandingItems.Count > 0); }
        }
        /// <summary>
        /// Builds a new list on each call with the main entries first. For example, 5 versions and
        /// 2 additional versions give 7 items, with the 5 first.
        /// </summary>
        internal IEnumerable<AboutItem> GetAllVersions()
        {
            var items = new List<AboutItem>();
            items.AddRange(m_versions);
            items.AddRange(m_additionalVersions);
            return items;
        }
        internal IEnumerable<AboutItem> GetAllProperties()
        {
            var items = new List<AboutItem>();
            items.AddRange(m_properties);
            items.AddRange(m_additionalProperties);
            return items;
        }

        internal IEnumerable<AboutItem> GetLayoutVersions()
        {
            return m_layoutVersions;
        }

        internal IEnumerable<AboutItem> GetServerInfo()
        {
            return m_serverInfo;
        }

        /// <summary>
        /// The IsVerbose check skips building the string entirely when verbose logging is off.
        /// Additional, layout and server lists are not dumped.
        /// </summary>
        internal void Log()
        {
            if (commonLogging.Logger.CommonLogger.IsVerbose)
            {
                var sb = new StringBuilder();

                DumpList("Branding Items", m_brandingItems, sb);
                DumpList("Versions", m_versions, sb);
                DumpList("Properties", m_properties, sb);

                commonLogging.Logger.CommonLogger.LogVerbose(sb.ToString());
            }
        }

        /// <summary>
        /// Writes the title on one line, then one "Label: Value" line per item.
        /// </summary>
        private static void DumpList(string title, List<AboutItem> list, StringBuilder sb)
        {
            sb.AppendLine(title);
            foreach (AboutItem ai in list)
            {
                sb.AppendLine(ai.Label + ": " + ai.Value);
            }
        }

        /// <summary>
        /// The order of these calls sets the order in which entries appear: product version, build
        /// timestamp, common versions, then workbook versions.
        /// </summary>
        protected virtual void PopulateVersions()
        {
            AddVersion("ADF Desktop Integration", "5.2.5.29987");
            AddAdditionalVersion("Build Timestamp", "2025-10-17 09:04:08 MDT");
            PopulateCommonVersions();
            AddWorkbookVersions();
        }

        protected void PopulateCommonVersions()
        {
            // GetOSVersion returns an empty string instead of throwing, so a failed lookup shows a
            // blank value, not the not-available text.
            AddVersion(res.AboutResources.VersionsOsLabel, "Operating System", GetOSVersion);
            // Reads the Excel version through the application instance at construction time.
            AddVersion("Microsoft Excel", () => omApi.ExcelApplication.Instance.Version);
            AddVersion("Microsoft.Web.WebView2", commonHelpers.browser.WebView2Helper.GetWebView2Version);
        }

        private static string GetOSVersion()
        {
            // Returned unchanged when kernel32.dll has no product version or when any step throws.
            string version = string.Empty;
            // Takes the OS version from the version resource of kernel32.dll in the system
            // directory.
            string kernelPath = Path.Combine(Environment.SystemDirectory, "kernel32.dll");
            try
            {
                FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(kernelPath);
                if (verInfo != null && !string.IsNullOrEmpty(verInfo.ProductVersion))
                {
                    // the ProductBuildPart and ProductPrivatePart are not accurate for Win 10.
                    string build = verInfo.ProductBuildPart.ToString();
                    // on win 10, call registry using GetRegistryValue
                    if (verInfo.ProductMajorPart == 10)
                    {
                        // On major version 10 the build comes from the registry's CurrentBuild
                        // value. If that value is absent, ProductBuildPart is kept. For example,
                        // major 10, minor 0 and a registry value of 19045 give "10.0.19045".
                        object bv = commonWin32.RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.LocalMachine, WindowsCurrentVersionRegKey,
                            "CurrentBuild");
                        if (bv != null)
                        {
                            build = bv.ToString();
                        }
                    }
                    // Only major.minor.build is formatted. The private part is dropped.
                    version = commonHelpers.StringHelper.SafeFormat("{0}.{1}.{2}",
                        verInfo.ProductMajorPart,
                        verInfo.ProductMinorPart,
                        build);
                }
            }
            catch (Exception e)
            {
                commonLogging.Logger.CommonLogger.LogVerbose(e, "unable to get Windows version info based on kernel32.dll.");
            }
            return version;
        }

        private void AddWorkbookVersions()
        {
            // Without a workbook, no workbook versions or layout versions are added.
            if (m_workbook == null) return;

            // Evaluated eagerly, not through a Func, so an exception here escapes to the
            // constructor's catch.
            AddAdditionalVersion("Workbook Metadata Schema",
                adfdiCommon.compdef.cache.CompDefCacheManager.GetSchemaVersion(m_workbook));

            AddLayoutVersion("Workbook Metadata Layout",
                () => adfdiCommon.compdef.cache.CompDefCacheManager.GetLayoutVersion(m_workbook));

            AddLayoutVersion("Parameters Layout",
                () => adfdiWorkbook.ParameterSheet.GetLayoutVersion(m_workbook));

            // Shared by the two lambdas below. The second reads the value the first assigned,
            // which relies on the two AddVersion calls running in this order.
            adfdiWorkbook.WorkbookStartupInfo wsi = null;
            AddVersion(res.AboutResources.VersionsWorkbookEditedByVersionLabel,
                "Workbook Edited By Version",
                () =>
                {
                    // A workbook that fails this check yields null, shown as not-available, and
                    // leaves wsi null.
                    if (!adfdiWorkbook.WorkbookStartupInfo.IsAdfdiEnabledWorkbook(m_workbook))
                    {
                        return null;
                    }
                    wsi = new adfdiWorkbook.WorkbookStartupInfo(m_workbook);
                    return wsi.EditedByVersion;
                });

            AddVersion(res.AboutResources.VersionsWorkbookEnabledVersionLabel,
                "Workbook Enabled By Version",
                () =>
                {
                    // wsi is still null if the workbook failed the check or if constructing
                    // WorkbookStartupInfo threw.
                    if (wsi == null)
                    {
                        return null;
                    }
                    var version = wsi.EnabledVersion;
                    // A null EnabledVersion gives an empty string, so it shows blank rather than
                    // the not-available text.
                    if (version == null)
                    {
                        return String.Empty;
                    }
                    return version.ToString();
                });
        }

        /// <summary>
        /// The description and installation type come first, then the common properties.
        /// InstallerInfo is called eagerly, so an exception from it skips PopulateCommonProperties.
        /// </summary>
        protected virtual void PopulateProperties()
        {
            AddProperty(
                res.AboutResources.PropertiesDescriptionLabel,
                "Description",
                "Oracle ADF Desktop Integration");

            AddProperty(
                res.AboutResources.InstallTypeLabel,
                "Installation Type",
                InstallerInfo.Instance.GetInstallationType());

            PopulateCommonProperties();
        }


        protected void PopulateCommonProperties()
        {
            // The configuration file path of the current application domain.
            AddProperty(res.AboutResources.PropertiesConfigurationLabel,
                "Configuration",
                () => AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

            AddProperty(res.AboutResources.WorkbookFullnameLabel,
                "Workbook",
                () => m_workbook?.FullName);

            // Workbook details appear between the workbook name and the log files, following call
            // order.
            AddWorkbookProperties();

            AddLogListenerInfo();

            // SettingsFilePath is read eagerly, outside any try/catch in this method.
            AddProperty(res.AboutResources.PropertiesUserSettingsLabel,
                "User Settings", UserSettings.Instance.SettingsFilePath);

            // Boolean.ToString gives "True" or "False".
            AddAdditionalProperty("64-bit Operating System", () => Environment.Is64BitOperatingSystem.ToString());
            AddAdditionalProperty("64-bit Process", () => Environment.Is64BitProcess.ToString());

            AddAssemblyProperties();

            AddCultureProperties();

            AddTimeZoneProperties();
        }

        private void AddCultureProperties()
        {
            AddAdditionalProperty("User Interface Culture Code", () => System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            AddAdditionalProperty("User Interface Culture Name", () => System.Threading.Thread.CurrentThread.CurrentUICulture.DisplayName);
            AddAdditionalProperty("Culture Code", () => System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            AddAdditionalProperty("Culture Name", () => System.Threading.Thread.CurrentThread.CurrentCulture.DisplayName);
            // These Office language values are shown as numeric identifiers.
            AddAdditionalProperty("Microsoft Office Install Language", () => omApi.ExcelApplication.Instance.GetInstallLanguageId().ToString());
            AddAdditionalProperty("Microsoft Office User Interface Language", () => omApi.ExcelApplication.Instance.GetUILanguageId().ToString());
            AddAdditionalProperty("Microsoft Office Help Language", () => omApi.ExcelApplication.Instance.GetHelpLanguageId().ToString());
        }

        private void AddAssemblyProperties()
        {
            // Set only by the "Full Name" lambda. If that lambda fails, Code Base and Location get
            // null and show the not-available text. The Module Name lambda then throws on the null
            // assembly and its catch stores the fallback.
            Assembly assy = null;
            AddAdditionalProperty("Full Name", () =>
            {
                assy = Assembly.GetExecutingAssembly();
                return assy.FullName;
            });
            AddAdditionalProperty("Code Base", () => assy?.CodeBase);
            AddAdditionalProperty("Location", () => assy?.Location);

            // Set only by the "Module Name" lambda. The two lambdas after it return null when it
            // was never set.
            Module mod = null;
            AddAdditionalProperty("Module Name", () =>
            {
                mod = assy.ManifestModule;
                return mod.Name;
            });
            AddAdditionalProperty("Module Version ID", () => mod != null ? mod.ModuleVersionId.ToString() : null);
            AddAdditionalProperty("Module Date", () =>
            {
                if (mod == null)
                {
                    return null;
                }
                // Uses the creation time of the module file, converted to UTC and formatted with
                // the current culture, with an "(UTC) " prefix.
                var date = System.IO.File.GetCreationTime(mod.FullyQualifiedName).ToUniversalTime();
                return "(UTC) " + date.ToString();
            });
        }

        private void AddTimeZoneProperties()
        {
            // Set by the "Time Zone" lambda. The offset and rules lambdas return null if it
            // failed.
            TimeZoneInfo tz = null;
            AddAdditionalProperty("Time Zone", () =>
            {
                tz = commonUtil.TimeZoneUtils.GetLocalTimeZoneInfo();
                return tz.DisplayName;
            });
            // The offset is taken for the current moment, so it includes any daylight saving shift
            // in effect now.
            AddAdditionalProperty("UTC Offset", () => tz != null ? tz.GetUtcOffset(DateTimeOffset.Now).ToString() : null);
            AddAdditionalProperty("Time Zone Rules", () => tz != null ? commonUtil.TimeZoneUtils.GetTimeZoneRulesDisplayValue(tz) : null);
        }

        private void AddLogListenerInfo()
        {
            AddProperty(
                res.AboutResources.PropertiesLogFilesLabel,
                "Log Files",
                () =>
                {
                    // Joins the active log paths with ", ". Two paths "a" and "b" give "a, b". No
                    // paths give an empty string, not the not-available text.
                    var files = commonLogging.Logger.CommonLogger.GetActiveLogOutputFilePaths();
                    var sb = new StringBuilder();
                    foreach (var f in files)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(", ");
                        }
                        sb.Append(f);
                    }
                    return sb.ToString();
                }
            );
        }

        /// <summary>
        /// Builds its own WorkbookStartupInfo, separate from the one in AddWorkbookVersions.
        /// </summary>
        private void AddWorkbookProperties()
        {
            if (m_workbook == null) return;

            // Assigned by the "Web Application" lambda, which runs first. The mode, type and
            // timestamp lambdas read it afterwards.
            adfdiWorkbook.WorkbookStartupInfo wsi = null;

            AddProperty(res.AboutResources.PropertiesWebAppRootLabel,
                "Web Application",
                () =>
                {
                    if (!adfdiWorkbook.WorkbookStartupInfo.IsAdfdiEnabledWorkbook(m_workbook))
                    {
                        return null;
                    }
                    wsi = new adfdiWorkbook.WorkbookStartupInfo(m_workbook);
                    return wsi.AppRoot;
                }
            );
            AddProperty(res.AboutResources.PropertiesWorkbookModeLabel,
                "Workbook Mode",
                () => wsi?.RawMode);

            AddAdditionalProperty("Workbook Type",
                () => wsi?.WorkbookFormatVersion);

            AddProperty(res.AboutResources.PropertiesPublishingTimestampLabel,
                "Publishing Timestamp",
                () => wsi != null ? wsi.PublishedVersion : null);

            // m_workbook cannot be null here because of the early return.
            AddAdditionalProperty("Workbook Read-Only",
                () => m_workbook.ReadOnly.ToString()
            );
        }

        #endregion
    }

    /// <summary>
    /// One label/value entry. Its properties can be set only by its constructors.
    /// </summary>
    internal class AboutItem
    {
        #region Constructors

        internal AboutItem(string label, string labelDNT, string value)
        {
            Label = label;
            LabelDNT = labelDNT;
            // A null value is replaced by the not-available resource text, so Value is never null.
            Value = value != null ? value : res.AboutResources.AboutBoxValueNotAvailable;
        }

        /// <summary>
        /// Uses the label as labelDNT as well.
        /// </summary>
        internal AboutItem(string label, string value) : this(label, label, value)
        {
        }

        #endregion

        #region Properties

        internal string Label { get; private set; }

        internal string LabelDNT { get; private set; }

        internal string Value { get; private set; }

        #endregion
    }
}
