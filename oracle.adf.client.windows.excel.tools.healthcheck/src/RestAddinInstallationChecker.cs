/*
 * Finds which of two known add-in registry keys exist and records each one found in
 * RestAddinRegKeys, the list RestAddinEnabledChecker reads afterwards. Each key found adds its
 * path and marks the item Succeeded. Finding both turns the result into Failed with a "Multiple
 * versions" message, and the enabled check also stops in that case.
 */
using System;
using System.Collections.Generic;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    internal sealed class RestAddinInstallationChecker : ItemChecker
    {
        /// <summary>
        /// Registry information for the ADF rest addin.
        /// </summary>
        internal List<string> RestAddinRegKeys = new List<string>();

        /// <summary>
        /// Path of the regular add-in build. Its Version value, if present, is shown in the result.
        /// </summary>
        private const string RestAddinRegKey = @"Software\Microsoft\Office\Excel\Addins\Oracle.VbcsExcelAddin";
        /// <summary>
        /// Path treated as a local build. When present, the version is reported as the literal
        /// INTERNAL.
        /// </summary>
        private const string RestAddinLocalBuildRegKey = @"Software\Microsoft\Office\Excel\Addins\Oracle.VisualBuilder.Excel.Addin";

        /// <summary>
        /// Returns the check name in English, for logging, and is never localized.
        /// </summary>
        protected override string EnglishName
        {
            get
            {
                return String.Format("{0} installed", "Oracle Visual Builder Add-in for Excel");
            }
        }

        /// <summary>
        /// Returns the check name, as per page not otherwise indicated.
        /// </summary>
        protected override string Name
        {
            get
            {
                return StringHelper.SafeFormat(
                                res.FormResources.ItemNameAddinInstalled,
                                "Oracle Visual Builder Add-in for Excel");
            }
        }

        public RestAddinInstallationChecker()
        {
        }

        protected override void InitializeItemResult()
        {
            base.InitializeItemResult();

            // "Not found" texts are set up front and stay only if neither key is present.
            Item.Comment = res.FormResources.NotFoundFailureComment;
            Item.EnglishComment = "Not found";
            Item.HelpText = StringHelper.SafeFormat(
                            res.FormResources.RestAddinInstalledNotFoundFailureHelpText,
                            "Oracle Visual Builder Add-in for Excel");
        }

        /// <summary>
        /// - [HKLM/HKCU]->KEY {RestAddinRegKey}
        /// </summary>
        protected override void PerformSpecificCheck()
        {
            // The two keys are tested independently, not as if/else, so both can be recorded and
            // the conflict detected below.
            if (RegistryHelper.IsKeyPresent(false, false, RestAddinRegKey))
            {
                this.RestAddinRegKeys.Add(RestAddinRegKey);
                HealthCheckLogger.Logger.LogToReport("Found the add-in.");
                // A missing Version value leaves VersionString as the base initialization set it.
                object versionObj = RegistryHelper.GetKeyValue(
                    false, false, RestAddinRegKey, "Version", null);
                if (versionObj != null)
                {
                    Item.VersionString = versionObj.ToString();
                }
                Item.Result = HealthCheckResult.Succeeded;
                Item.Comment = res.FormResources.InstalledSuccessComment;
                Item.EnglishComment = "Installed";
                Item.HelpText = StringHelper.SafeFormat(
                                    res.FormResources.RestAddinInstalledSuccessHelpText,
                                    "Oracle Visual Builder Add-in for Excel",
                                    Item.VersionString);
            }

            if (RegistryHelper.IsKeyPresent(false, false, RestAddinLocalBuildRegKey))
            {
                this.RestAddinRegKeys.Add(RestAddinLocalBuildRegKey);
                HealthCheckLogger.Logger.LogToReport("Found the add-in (local build).");

                // Overwrites any version read from the first key, so when both keys exist the
                // INTERNAL marker is what remains.
                Item.VersionString = "INTERNAL";
                Item.Result = HealthCheckResult.Succeeded;
                Item.Comment = res.FormResources.InstalledSuccessComment;
                Item.EnglishComment = "Installed";
                Item.HelpText = StringHelper.SafeFormat(
                                    res.FormResources.RestAddinInstalledSuccessHelpText,
                                    "Oracle Visual Builder Add-in for Excel",
                                    Item.VersionString);
            }

            // Runs last so it overrides both success blocks. Example: both keys present gives
            // Count 2, so the result becomes Failed.
            if (this.RestAddinRegKeys.Count > 1)
            {
                Item.Result = HealthCheckResult.Failed;

                Item.Comment =
                    res.FormResources.AdfdiInstalledMultipleFailureComment;
                Item.EnglishComment = "Multiple versions found";
                Item.HelpText = StringHelper.SafeFormat(
                                    res.FormResources.RestAddinMultipleFailureHelpText,
                                    "Oracle Visual Builder Add-in for Excel");
            }
        }
    }
}
