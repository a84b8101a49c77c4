/*
 * Checks whether the single add-in found by RestAddinInstallationChecker is enabled in Excel, and
 * can re-enable it. PerformSpecificCheck reads the key list that the installation checker
 * collected, so that check has to run first. It then tests three separate registry conditions: the
 * add-in's LoadBehavior value, each Excel version's Resiliency DisabledItems list, and each
 * version's Security DisableAllAddins flag. Each condition sets its own flag, and those flags
 * drive both HasFixableProblems and FixProblems, so a fix only acts on what the last check found.
 * The fix asks the user to confirm before changing anything, and reports errors in a message box
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    internal sealed class RestAddinEnabledChecker : ItemChecker
    {
        #region Fields

        /// <summary>
        /// Supplies RestAddinRegKeys. If its check has not run, the list is empty and this check
        /// reports "Not found".
        /// </summary>
        private RestAddinInstallationChecker m_restAddinChecker;
        /// <summary>
        /// Supplies ExcelVersions, the version subkeys used to build every per-version Office
        /// registry path below.
        /// </summary>
        private ExcelChecker m_excelChecker;

        /// <summary>
        /// LoadBehavior value that counts as enabled. Any other value, or no value, leaves the
        /// add-in soft-disabled.
        /// </summary>
        private const uint LoadBehaviorExpected = 3;

        /// <summary>
        /// Lower-case text searched for inside each decoded DisabledItems value. The check
        /// lowercases it again with the default culture; the fix matches it as it is.
        /// </summary>
        private const string ProductNameForSearch = "oracle visual builder add-in for excel";

        /// <summary>
        /// Help link for the all-add-ins-disabled case, used in its help text and in the fix's
        /// confirmation dialog.
        /// </summary>
        private const string UrlDetailsAllDisabled = "https://support.office.com/en-us/article/Enable-or-disable-add-ins-in-Office-programs-3e533d0f-a6cf-44b7-b6b4-3d9185b5e025#bm42";
        /// <summary>
        /// Help link placed in the default "Disabled" help text.
        /// </summary>
        private const string UrlDetailsDisabled = "https://msdn.microsoft.com/en-us/library/ms268871%28v=vs.120%29.aspx";

        /// <summary>
        /// Set when LoadBehavior is missing or differs from LoadBehaviorExpected. The fix then
        /// rewrites LoadBehavior.
        /// </summary>
        private bool m_restAddinSoftDisabled;
        /// <summary>
        /// Set when a DisabledItems value under any Excel version contains the search text. The fix
        /// then deletes the matching values.
        /// </summary>
        private bool m_restAddinHardDisabled;
        /// <summary>
        /// Set when DisableAllAddins is 1 under any Excel version. The fix then resets it to 0.
        /// </summary>
        private bool m_allAddinsDisabled;
        #endregion

        /// <summary>
        /// Returns the check name in English, for logging, and is never localized.
        /// </summary>
        protected override string EnglishName
        {
            get
            {
                return String.Format("{0} enabled", "Oracle Visual Builder Add-in for Excel");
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
                                res.FormResources.ItemNameAddinEnabled,
                                "Oracle Visual Builder Add-in for Excel");
            }
        }

        /// <summary>
        /// Tells if the current check result has [fixable] problems.
        /// Introduced to allow partial check results.
        /// </summary>
        internal override bool HasFixableProblems
        {
            get
            {
                // True if any one of the three conditions was found. The "not found" and
                // "multiple" outcomes return before any flag is set, so they are never offered a
                // fix.
                return
                    m_restAddinSoftDisabled ||
                    m_restAddinHardDisabled ||
                    m_allAddinsDisabled;
            }
        }

        /// <summary>
        /// Fixes the current problems found by this checker object.
        /// May only succeed if HasFixableProblems is true.
        /// Introduced to allow partial check results.
        /// </summary>
        internal override void FixProblems()
        {
            // Each sub-fix acts only on its own flags, so one call can show up to two confirmation
            // dialogs.
            FixRestAddinDisabled();
        }

        internal RestAddinEnabledChecker(RestAddinInstallationChecker restAddinChecker,
                                         ExcelChecker excelChecker)
        {
            this.m_restAddinChecker = restAddinChecker;
            this.m_excelChecker = excelChecker;
            // Flags start clear, so HasFixableProblems is false until a check has found something.
            this.m_restAddinSoftDisabled = false;
            this.m_restAddinHardDisabled = false;
            this.m_allAddinsDisabled = false;
        }

        protected override void InitializeItemResult()
        {
            base.InitializeItemResult();
        }

        protected override void PerformSpecificCheck()
        {
            // With no key there is no add-in to read LoadBehavior from, so the check stops with
            // the "Not found" texts.
            if (m_restAddinChecker.RestAddinRegKeys.Count == 0)
            {
                HealthCheckLogger.Logger.LogToReport("Add-in not installed. Aborted.");

                Item.Comment = res.FormResources.NotFoundFailureComment;
                Item.EnglishComment = "Not found";
                Item.HelpText = StringHelper.SafeFormat(
                                res.FormResources.RestAddinEnabledNotFoundFailureHelpText,
                                "Oracle Visual Builder Add-in for Excel");

                return;
            }

            // With two keys it cannot tell which add-in is in use, so it does not judge the
            // enabled state and stops with the "Multiple" texts.
            if (m_restAddinChecker.RestAddinRegKeys.Count > 1)
            {
                HealthCheckLogger.Logger.LogToReport("Multiple add-ins installed. Aborted.");

                Item.Comment =
                    res.FormResources.AdfdiEnabledMultipleFailureComment;
                Item.EnglishComment = "Multiple versions detected";
                Item.HelpText = StringHelper.SafeFormat(
                                    res.FormResources.RestAddinMultipleFailureHelpText,
                                    "Oracle Visual Builder Add-in for Excel");

                return;
            }

            // Exactly one key remains possible at this point.
            string restAddinRegKey = m_restAddinChecker.RestAddinRegKeys[0];

            // Starts by assuming soft-disabled, with the "Disabled" texts set, and clears the flag
            // only if LoadBehavior proves otherwise. This way a missing value also counts as
            // disabled.
            m_restAddinSoftDisabled = true;
            m_restAddinHardDisabled = false;
            m_allAddinsDisabled = false;
            Item.Comment = res.FormResources.DisabledFailureComment;
            Item.EnglishComment = "Disabled";
            Item.HelpText = StringHelper.SafeFormat(
                                res.FormResources.RestAddinEnabledDisabledFailureHelpText,
                                "Oracle Visual Builder Add-in for Excel", UrlDetailsDisabled);

            // Example: a stored LoadBehavior of 3 clears the flag, while 2, or no value (null),
            // keeps it set.
            object loadBehaviorObj = RegistryHelper.GetKeyValue(
                    false, false, restAddinRegKey, "LoadBehavior", null);
            if ((loadBehaviorObj != null) &&
                (Convert.ToUInt32(loadBehaviorObj) == LoadBehaviorExpected))
            {
                m_restAddinSoftDisabled = false;
            }

            // Both checks run whatever LoadBehavior showed, so all three flags are known before a
            // fix. The all-disabled check also overwrites the item texts with its own.
            CheckHardDisabled();
            CheckDisableAllAddins();

            // The item is marked Succeeded only when no flag is set. Otherwise the result stays as
            // earlier steps left it, and the texts are those of the last problem found.
            if (!m_restAddinSoftDisabled && !m_restAddinHardDisabled && !m_allAddinsDisabled)
            {
                Item.Result = HealthCheckResult.Succeeded;
                Item.Comment = res.FormResources.EnabledSuccessComment;
                Item.EnglishComment = "Enabled";
                Item.HelpText = StringHelper.SafeFormat(
                                    res.FormResources.RestAddinEnabledSuccessHelpText,
                                    "Oracle Visual Builder Add-in for Excel");
            }
        }

        /// <summary>
        /// Checks if Office has hard-disabled the addin.
        /// It has not found clear, complete, reliable and acceptable documentation
        /// on this as of now, so we are guessing by now.
        /// - [DisabledItems-value] Data has {ProductNameForSearch}
        /// </summary>
        private void CheckHardDisabled()
        {
            foreach (string excelVersion in this.m_excelChecker.ExcelVersions)
            {
                // Builds the path for one Excel version,
                // …\Office\<version>\Excel\Resiliency\DisabledItems. Each value under it is
                // decoded from binary to text and searched.
                string excelRegKey = String.Format(
                    @"{0}\{1}\{2}", @"Software\Microsoft\Office", excelVersion,
                    @"Excel\Resiliency\DisabledItems");

                foreach (KeyValuePair<string, object> kvObject in
                         RegistryHelper.GetValues(false, false, excelRegKey))
                {
                    string disabledItemText = RegistryHelper.ConvertFromBinary(kvObject.Value);
                    // IndexOf(string) compares using the current culture, and the search text is
                    // lowered with the default culture.
                    if (disabledItemText.IndexOf(
                        ProductNameForSearch.ToLower(ResourceHelper.DefaultCulture)) >= 0)
                    {
                        // found the pattern
                        HealthCheckLogger.Logger.LogToReport(
                            "Found disabled item: " + kvObject.Key);
                        // The decoded entry passes through the sensitive-info masks before it goes
                        // into the report.
                        HealthCheckLogger.Logger.LogToReport(
                            StringHelper.ReplaceSensitiveInfo(disabledItemText));
                        HealthCheckLogger.Logger.LogToReport(
                            "Add-in disabled.");
                        // The break leaves only the value loop of this version. Later versions are
                        // still scanned and may log more hits.
                        this.m_restAddinHardDisabled = true;
                        // found a clue, no need to keep checking now
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks if Office settings has disabled all add-ins.
        /// - [DisableAllAddins]
        /// </summary>
        private void CheckDisableAllAddins()
        {
            // Reads each Excel version's Security key. A value of 1 in any one version is enough
            // to set the flag.
            foreach (string excelVersion in this.m_excelChecker.ExcelVersions)
            {
                // [DisableAllAddins]
                string excelSecurityRegKey = String.Format(
                    @"{0}\{1}\{2}", @"Software\Microsoft\Office", excelVersion,
                    @"Excel\Security");

                // A missing value (null) counts as not disabled.
                object valueObj = RegistryHelper.GetKeyValue(
                    false, false,
                    excelSecurityRegKey, "DisableAllAddins", null);
                if ((valueObj != null) &&
                    (Convert.ToInt32(valueObj) == 1))
                {
                    HealthCheckLogger.Logger.LogToReport(
                        "All add-ins disabled.");
                    this.m_allAddinsDisabled = true;
                    // Marks the item Failed and replaces the texts set by the LoadBehavior or
                    // DisabledItems steps, so this message wins when several conditions apply.
                    Item.Result = HealthCheckResult.Failed;
                    Item.Comment = res.FormResources.RestAddinEnabledAllDisabledFailureComment;
                    Item.EnglishComment = "All add-ins disabled";
                    Item.HelpText = StringHelper.SafeFormat(
                                        res.FormResources.RestAddinEnabledAllDisabledFailureHelpText,
                                        UrlDetailsAllDisabled);
                }
            }
        }

        /// <summary>
        /// Fixes issues with this checker.
        /// </summary>
        private void FixRestAddinDisabled()
        {
            // Checked again because FixProblems can be called even when the installation list is
            // empty.
            if (m_restAddinChecker.RestAddinRegKeys.Count == 0)
            {
                // must double check here
                HealthCheckLogger.Logger.LogToReport("");
                HealthCheckLogger.Logger.LogToReport("Add-in for Excel not installed. Aborted enabling add-in.");
                return;
            }

            // The add-in's own fix runs first, then the global setting. Each asks the user and
            // catches its own errors, so declining or failing one does not skip the other.
            FixDisableVbafeOnly();
            FixDisableAllAddins();
        }

        /// <summary>
        /// Fixes VBAFE disable issue.
        /// </summary>
        private void FixDisableVbafeOnly()
        {
            // One Yes answer covers both the LoadBehavior rewrite and the DisabledItems cleanup.
            if ((this.m_restAddinSoftDisabled == true) ||
                (this.m_restAddinHardDisabled == true))
            {
                if (MessageHelper.ShowMessage(
                    StringHelper.SafeFormat(res.FormResources.ConfirmEnableAddinPrompt,
                                            "Oracle Visual Builder Add-in for Excel"),
                    StringHelper.SafeFormat(res.FormResources.ConfirmEnableAddinTitle,
                                            "Oracle Visual Builder Add-in for Excel"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    try
                    {
                        // Writes to the first key from the installation checker, the only one
                        // after a check that got this far.
                        if (this.m_restAddinSoftDisabled)
                        {
                            HealthCheckLogger.Logger.LogToReport("");
                            HealthCheckLogger.Logger.LogToReport(
                                "Attempting to set LoadBehavior to {0}", LoadBehaviorExpected);
                            RegistryHelper.SetKeyValue(
                                false, m_restAddinChecker.RestAddinRegKeys[0],
                                "LoadBehavior", LoadBehaviorExpected);
                        }
                        if (this.m_restAddinHardDisabled)
                        {
                            HealthCheckLogger.Logger.LogToReport("");
                            HealthCheckLogger.Logger.LogToReport(
                                "Attempting to clear add-in from Excel\\Resiliency\\DisabledItems");
                            // Walks the same per-version paths as CheckHardDisabled.
                            foreach (string excelVersion in this.m_excelChecker.ExcelVersions)
                            {
                                string regPath = String.Format(
                                    @"{0}\{1}\{2}",
                                    @"Software\Microsoft\Office", excelVersion,
                                    @"Excel\Resiliency\DisabledItems");
                                foreach (KeyValuePair<string, object> kvObject in
                                         RegistryHelper.GetValues(false, false, regPath))
                                {
                                    string disabledItemText = RegistryHelper.ConvertFromBinary(kvObject.Value);
                                    // The same match as in CheckHardDisabled (the search text is
                                    // already lower case), so the entries found are the ones removed.
                                    if (disabledItemText.IndexOf(ProductNameForSearch) >= 0)
                                    {
                                        // found the pattern
                                        RegistryHelper.DeleteKeyValue(regPath, kvObject.Key);
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        // Any exception stops the remaining writes and deletions. The user sees a
                        // generic error, the details go to the report, and the completion line
                        // below is still logged.
                        MessageHelper.ShowError(res.FormResources.ErrorMessageBoxTitle,
                                                StringHelper.SafeFormat(
                                                    res.FormResources.ErrorMessageUnableToEnableAddin,
                                                    "Oracle Visual Builder Add-in for Excel"));
                        HealthCheckLogger.Logger.LogToReport(e, "Unable to enable add-in");
                    }
                    HealthCheckLogger.Logger.LogToReport(
                        "Completed attempt to enable Oracle Visual Builder Add-in for Excel");
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("");
                    HealthCheckLogger.Logger.LogToReport(
                        "User cancelled attempt to enable Oracle Visual Builder Add-in for Excel");
                }
            }
        }

        /// <summary>
        /// Fixes disable all add-ins issue.
        /// </summary>
        private void FixDisableAllAddins()
        {
            if (this.m_allAddinsDisabled == true)
            {
                // This dialog overload also carries the help link for the all-add-ins setting.
                if (MessageHelper.ShowMessage(
                    res.FormResources.ConfirmEnableAllAddinsPrompt,
                    res.FormResources.ConfirmEnableAllAddinsTitle,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1,
                    0,
                    UrlDetailsAllDisabled) == DialogResult.Yes)
                {
                    try
                    {
                        // [DisableAllAddins] = 0
                        HealthCheckLogger.Logger.LogToReport("");
                        HealthCheckLogger.Logger.LogToReport(
                            "Attempting to uncheck Disable All Application Add-ins setting");
                        foreach (string excelVersion in this.m_excelChecker.ExcelVersions)
                        {
                            // [DisableAllAddins]
                            string excelSecurityRegKey = String.Format(
                                @"{0}\{1}\{2}", @"Software\Microsoft\Office", excelVersion,
                                @"Excel\Security");

                            // Only versions whose value is 1 are set to 0. Versions with no value
                            // or another value are left as they are.
                            object valueObj = RegistryHelper.GetKeyValue(
                                false, false,
                                excelSecurityRegKey, "DisableAllAddins", null);
                            if ((valueObj != null) &&
                                (Convert.ToInt32(valueObj) == 1))
                            {
                                RegistryHelper.SetKeyValue(false, excelSecurityRegKey,
                                                           "DisableAllAddins", 0);
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        // An exception ends the loop, so versions after the failing one keep their
                        // setting.
                        MessageHelper.ShowError(res.FormResources.ErrorMessageBoxTitle,
                                                StringHelper.SafeFormat(res.FormResources.ErrorMessageUnableToEnableAddin, "Oracle Visual Builder Add-in for Excel"));
                        HealthCheckLogger.Logger.LogToReport(e, "Unable to uncheck disable all add-ins");
                    }
                    HealthCheckLogger.Logger.LogToReport(
                        "Completed attempt to uncheck disable all add-ins for Excel");
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport("");
                    HealthCheckLogger.Logger.LogToReport(
                        "User cancelled attempt to uncheck disable all add-ins for Excel");
                }
            }
        }

    }
}
