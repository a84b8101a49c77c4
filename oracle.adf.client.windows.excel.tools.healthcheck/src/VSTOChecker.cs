/*
 * Checks that the VSTO runtime is installed at or above a minimum version. It reads four registry
 * Version values: the redistributable key and the Office key, each in both the native and the
 * WOW6432 view. Any one value at or above the minimum marks the item Succeeded, and every value
 * found is also joined into a display string. When none qualifies, the "Not found" texts from
 * InitializeItemResult remain.
 */
using System;
using Microsoft.Win32;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    internal sealed class VSTOChecker : ItemChecker
    {
        /// <summary>
        /// Download link placed in the failure help text.
        /// </summary>
        private const string UrlInstall = "https://www.microsoft.com/en-us/download/details.aspx?id=48181";

        /// <summary>
        /// Returns the check name in English, for logging, and is never localized.
        /// </summary>
        protected override string EnglishName
        {
            get
            {
                return "Visual Studio 2010 Tools for Office Runtime";
            }
        }

        /// <summary>
        /// Returns the check name, as per page not otherwise indicated.
        /// </summary>
        protected override string Name
        {
            get
            {
                return "Visual Studio 2010 Tools for Office Runtime";
            }
        }

        internal VSTOChecker()
        {
        }

        protected override void InitializeItemResult()
        {
            base.InitializeItemResult();

            // Failure texts are set up front and only replaced on success. The add-in named in the
            // help text depends on HealthCheckReport.IsForRestAddin.
            Item.Comment = res.FormResources.NotFoundFailureComment;
            Item.EnglishComment = "Not found";
            Item.HelpText = StringHelper.SafeFormat(res.FormResources.VSTOInstalledFailureHelpText,
                                                    Name,
                                                    HealthCheckReport.IsForRestAddin ?
                                                        "Oracle Visual Builder Add-in for Excel" :
                                                        "ADF Desktop Integration",
                                                    UrlInstall);
        }

        /// <summary>
        /// - VSTO Runtime Setup\v4R Version >= "10.0.30319" (native and WOW6432 views)
        /// - VSTO Runtime Setup\v4 Version >= "10.0.30319" (native and WOW6432 views)
        /// </summary>
        protected override void PerformSpecificCheck()
        {
            // Collects "label version; " pairs for every value found, whether or not it meets the
            // minimum.
            string vstoVersions = string.Empty;
            // Both minimums are the same. Version compares major, minor, then build numerically,
            // so 10.0.30320 passes while 10.0.30318 fails.
            Version vstoVersionMinRedist = new Version("10.0.30319");
            Version vstoVersionMinOffice = new Version("10.0.30319");

            HealthCheckLogger.Logger.LogToReport(
                "Condition to pass: " +
                "VSTORUNTIMEREDIST>=\"" + vstoVersionMinRedist.ToString() +
                "\" OR " +
                "VSTORUNTIMEOFFICE>=\"" + vstoVersionMinOffice.ToString() + "\"");
            // Separators for the display string; the trailing "; " is trimmed on success.
            string labelValueSeparator = " ";
            string propSep = "; ";

            // The second argument selects the WOW6432 view.
            var redistNativeVersion = RegistryHelper.GetKeyValue(
                true, false,
                @"SOFTWARE\Microsoft\VSTO Runtime Setup\v4R",
                "Version", null);
            var redistWow6432Version = RegistryHelper.GetKeyValue(
                true, true,
                @"SOFTWARE\Microsoft\VSTO Runtime Setup\v4R",
                "Version", null);
            var officeNativeVersion = RegistryHelper.GetKeyValue(
                true, false,
                @"SOFTWARE\Microsoft\VSTO Runtime Setup\v4",
                "Version", null);
            var officeWow6432Version = RegistryHelper.GetKeyValue(
                true, true,
                @"SOFTWARE\Microsoft\VSTO Runtime Setup\v4",
                "Version", null);

            // The four reads are handled independently, and each value is cast to string, so it
            // has to be stored as text. A single qualifying value sets Succeeded, and later checks
            // never set it back.
            if (redistNativeVersion != null)
            {
                vstoVersions = vstoVersions +
                               res.FormResources.VSTOPropertyRuntimeRedist + labelValueSeparator +
                               (string)redistNativeVersion + propSep;
                Version vstoVersionInstalled = new Version((string)redistNativeVersion);
                if (vstoVersionInstalled.CompareTo(vstoVersionMinRedist) >= 0)
                {
                    Item.Result = HealthCheckResult.Succeeded;
                }
            }
            if (redistWow6432Version != null)
            {
                vstoVersions = vstoVersions +
                               res.FormResources.VSTOPropertyRuntimeRedist + labelValueSeparator +
                               (string)redistWow6432Version + propSep;
                Version vstoVersionInstalled = new Version((string)redistWow6432Version);
                if (vstoVersionInstalled.CompareTo(vstoVersionMinRedist) >= 0)
                {
                    Item.Result = HealthCheckResult.Succeeded;
                }
            }
            // Office-key values get the fixed label "Office" rather than a localized resource.
            if (officeNativeVersion != null)
            {
                vstoVersions = vstoVersions +
                               "Office" + labelValueSeparator +
                               (string)officeNativeVersion + propSep;
                Version vstoVersionInstalled = new Version((string)officeNativeVersion);
                if (vstoVersionInstalled.CompareTo(vstoVersionMinOffice) >= 0)
                {
                    Item.Result = HealthCheckResult.Succeeded;
                }
            }
            if (officeWow6432Version != null)
            {
                vstoVersions = vstoVersions +
                               "Office" + labelValueSeparator +
                               (string)officeWow6432Version + propSep;
                Version vstoVersionInstalled = new Version((string)officeWow6432Version);
                if (vstoVersionInstalled.CompareTo(vstoVersionMinOffice) >= 0)
                {
                    Item.Result = HealthCheckResult.Succeeded;
                }
            }

            // This method only ever sets the result to Succeeded, so any other value means no
            // qualifying version was found.
            if (Item.Result == HealthCheckResult.Succeeded)
            {
                Item.Comment = res.FormResources.InstalledSuccessComment;
                Item.EnglishComment = "Installed";

                // Example: "<label> 10.0.30319; Office 10.0.30319; " becomes "<label> 10.0.30319;
                // Office 10.0.30319". Trim removes the trailing space and TrimEnd the final
                // semicolon.
                vstoVersions = vstoVersions.Trim().TrimEnd(new char[] { ';' });
                // VersionString gets the localized redistributable label replaced by the English
                // word, while the help text keeps the localized labels.
                Item.VersionString = vstoVersions.Replace(
                                        res.FormResources.VSTOPropertyRuntimeRedist,
                                        "Redistributable");
                Item.HelpText = StringHelper.SafeFormat(
                                    res.FormResources.VSTOInstalledSuccessHelpText,
                                    Name, vstoVersions);
            }
        }

    }
}
