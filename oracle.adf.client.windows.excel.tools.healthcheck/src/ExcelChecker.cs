/*
 * Reports whether Excel is installed by scanning the Office registry key, first in the native view
 * and then in the 32-bit view. It keeps each numeric version key that has an Excel InstallRoot
 * key. Versions listed in KnownVersions go to ExcelVersions, higher ones go to ExcelNewVersions,
 * and lower unlisted ones are only logged. The item starts with the not-found texts and turns to
 * Succeeded, with the found versions, once either list has an entry.
 */
using System;
using System.Collections.Generic;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// Finds the installed Excel versions: each version key under HKLM SOFTWARE\Microsoft\Office
    /// (native and WOW6432 views) that has an Excel\InstallRoot key. Versions the tool knows are
    /// listed in ExcelVersions; versions above them in ExcelNewVersions.
    /// </summary>
    internal sealed class ExcelChecker : ItemChecker
    {
        private const string OfficeKeyName = @"SOFTWARE\Microsoft\Office";

        /// <summary>
        /// Excel 2007, 2010, 2013 and 2016 or later.
        /// </summary>
        private static readonly string[] KnownVersions = new string[] { "12.0", "14.0", "15.0", "16.0" };

        protected override string EnglishName
        {
            get { return "Microsoft Excel"; }
        }

        protected override string Name
        {
            get { return "Microsoft Excel"; }
        }

        /// <summary>
        /// Installed Excel versions the tool knows, for example "16.0".
        /// </summary>
        internal List<string> ExcelVersions { get; private set; }

        internal int ExcelVersionsCount
        {
            get { return ExcelVersions.Count; }
        }

        /// <summary>
        /// Installed Excel versions newer than the ones the tool knows.
        /// </summary>
        internal List<string> ExcelNewVersions { get; private set; }

        internal string ExcelNewVersionsString
        {
            // This is an empty string when no newer version was found.
            get { return String.Join(", ", ExcelNewVersions.ToArray()); }
        }

        internal ExcelChecker()
        {
            ExcelVersions = new List<string>();
            ExcelNewVersions = new List<string>();
        }

        protected override void InitializeItemResult()
        {
            base.InitializeItemResult();
            // These texts stand until a version is found; the help text gets the product name
            // filled in.
            Item.Comment = res.FormResources.NotFoundFailureComment;
            Item.EnglishComment = "Not found";
            Item.HelpText = StringHelper.SafeFormat(res.FormResources.ExcelInstalledNotFoundFailureHelpText, Name);
        }

        protected override void PerformSpecificCheck()
        {
            // The last array entry is taken as the highest known version, so KnownVersions must
            // stay in ascending order; here it is 16.0.
            Version lastKnownVersion = new Version(KnownVersions[KnownVersions.Length - 1]);

            foreach (bool isWow6432node in new bool[] { false, true })
            {
                foreach (string versionName in RegistryHelper.GetSubKeyNames(true, isWow6432node, OfficeKeyName))
                {
                    Version version;
                    // Skips names that don't parse as a version with at least a major and a minor
                    // part. It also skips versions already found in the other registry view and
                    // versions without Excel\InstallRoot.
                    if (!Version.TryParse(versionName, out version) ||
                        ExcelVersions.Contains(versionName) || ExcelNewVersions.Contains(versionName) ||
                        !RegistryHelper.IsKeyPresent(true, isWow6432node, OfficeKeyName + @"\" + versionName + @"\Excel\InstallRoot"))
                    {
                        continue;
                    }

                    // For example, "16.0" is known, "17.0" is above 16.0 and counts as new, and
                    // "11.0" is neither, so it is only logged.
                    if (Array.IndexOf(KnownVersions, versionName) >= 0)
                    {
                        ExcelVersions.Add(versionName);
                    }
                    else if (version > lastKnownVersion)
                    {
                        ExcelNewVersions.Add(versionName);
                    }
                    else
                    {
                        HealthCheckLogger.Logger.LogToReport("Excel {0} is not supported. Ignored.", versionName);
                    }
                }
            }

            if (ExcelVersions.Count + ExcelNewVersions.Count > 0)
            {
                // Known versions come first, then newer ones, so finding 16.0 and 17.0 gives the
                // version string "16.0; 17.0".
                List<string> versions = new List<string>(ExcelVersions);
                versions.AddRange(ExcelNewVersions);
                Item.Result = HealthCheckResult.Succeeded;
                Item.Comment = res.FormResources.InstalledSuccessComment;
                Item.EnglishComment = "Installed";
                Item.VersionString = String.Join("; ", versions.ToArray());
                Item.HelpText = StringHelper.SafeFormat(res.FormResources.ExcelInstalledSuccessHelpText, Name, Item.VersionString);
            }
        }
    }
}
