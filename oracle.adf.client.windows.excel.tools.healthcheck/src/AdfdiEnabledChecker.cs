/*
 * Decides whether the single installed add-in registration is allowed to load in Excel, and can
 * repair the registry when it is not. PerformSpecificCheck relies on AdfdiInstallationChecker
 * having already filled AdfdiRegKeys. It aborts for zero or several registrations. Otherwise it
 * sets four pieces of shared state: a soft-disabled flag from LoadBehavior values, an all-users
 * code from 0 to 4, a hard-disabled flag from DisabledItems values, and a flag for the per-version
 * DisableAllAddins setting. HasFixableProblems and FixProblems read that same state, so a fix acts
 * on the latest check. FixProblems asks the user before each group of registry changes.
 */
using System;
using System.Collections.Generic;
using oracle.adf.client.windows.excel.tools.healthcheck.res;
using System.Windows.Forms;

// :mode=c#:maxLineLen=150:noTabs=true:indentSize=4:

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// Checks if the ADF Desktop Integration add-in is enabled
    /// </summary>
    sealed class AdfdiEnabledChecker : ItemChecker
    {
        #region Consts

        /// <summary>
        /// LoadBehavior for expected, fully enabled status
        /// </summary>
        private const uint LoadBehaviorExpected = 3;

        /// <summary>
        /// MSI ADFdi load behavior settings path under (HKLM)
        /// </summary>
        private const string C2RMachineAddinKey = @"SOFTWARE\Microsoft\Office\ClickToRun\REGISTRY\MACHINE\Software\Microsoft\Office\Excel\Addins\Oracle.AdfdiExcelAddin";

        /// <summary>
        /// MSI ADFdi load behavior settings path under Wow6432Node (HKLM) (for x64 OS)
        /// </summary>
        private const string C2RMachineAddin6432Key = @"SOFTWARE\Microsoft\Office\ClickToRun\REGISTRY\MACHINE\Software\Wow6432Node\Microsoft\Office\Excel\Addins\Oracle.AdfdiExcelAddin";

        /// <summary>
        /// Excel's add-in settings URL
        /// </summary>
        private const string UrlDetailsAllDisabled = "https://support.office.com/en-us/article/Enable-or-disable-add-ins-in-Office-programs-3e533d0f-a6cf-44b7-b6b4-3d9185b5e025#bm42";

        /// <summary>
        /// Excel's add-in version settings URL
        /// </summary>
        private const string UrlDetailsDisabled = "https://msdn.microsoft.com/en-us/library/ms268871%28v=vs.120%29.aspx";

        #endregion Consts

        #region Private fields

        /// <summary>
        /// The owning AdfdiInstallationChecker object
        /// </summary>
        private AdfdiInstallationChecker m_adfdiChecker;

        /// <summary>
        /// Whether ADFdi is soft-disabled (LoadBehavior != LoadBehaviorExpected)
        /// </summary>
        private Boolean m_adfdiSoftDisabled;

        /// <summary>
        /// Whether ADFdi is soft-disabled due to all-users install problems
        /// </summary>
        private int m_adfdiAllUsersDisabledCode;

        /// <summary>
        /// Whether ADFdi is hard-disabled(listed in the Excel DisabledItems key)
        /// </summary>
        private Boolean m_adfdiHardDisabled;

        /// <summary>
        /// Whether all Add-in's are disabled in Excel - overriding ADFdi behavior
        /// </summary>
        private Boolean m_allAddinsDisabled;

        /// <summary>
        /// The ExcelChecker object with the installed Excel versions
        /// </summary>
        private ExcelChecker m_excelChecker;

        /// <summary>
        /// Product names for all known ADFdi versions
        /// </summary>
        private List<String> m_productNamesForDisabledItems = new List<String>();
        #endregion

        #region ItemChecker method overrides

        /// <summary>
        /// ADFdi enabled check in English
        /// </summary>
        protected override String EnglishName
        {
            get
            {
                // Fixed, untranslated name used for the English report, while Name below goes
                // through the localized resource.
                return String.Format(@"{0} enabled", "Oracle ADF Desktop Integration Add-in for Excel");
            }
        }

        /// <summary>
        /// ADFdi enabled check displayed to the user
        /// </summary>
        protected override String Name
        {
            get
            {
                // SafeFormat fills the localized template's first placeholder with the product
                // name.
                return StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ItemNameAddinEnabled, "Oracle ADF Desktop Integration Add-in for Excel");
            }
        }

        /// <summary>
        /// Whether the corresponding healthcheck item has problems this (optional) tool can fix
        /// </summary>
        internal override Boolean HasFixableProblems
        {
            // NOTE: we don't consider problems administration can only correct as fixable in the sense
            // we cannot exclude showing the Fix/Fix All buttons because of them
            get
            {
                // Codes 1, 2 and 3 count as fixable, but code 4 (set by CheckRemoved) and code 0
                // do not, so an administrator-only condition never turns on the Fix buttons by
                // itself.
                return (m_adfdiSoftDisabled ||
                    m_adfdiAllUsersDisabledCode == 1 ||
                    m_adfdiAllUsersDisabledCode == 2 ||
                    m_adfdiAllUsersDisabledCode == 3 ||
                    m_adfdiHardDisabled || m_allAddinsDisabled
                    );
            }
        }

        /// <summary>
        /// Fixes the healthcheck item if possible
        /// </summary>
        internal override void FixProblems()
        {
            // Acts on the flags left by the last PerformSpecificCheck run, so the check must run
            // before this is called.
            FixAdfdiDisabled();
        }

        #endregion ItemChecker method overrides

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="adfdiChecker">the AdfdiInstallationChecker object (used for checking if needed to perform the AdfdiEnabledChecker check)</param>
        /// <param name="excelChecker">the ExcelChecker object with the installed Excel versions</param>
        internal AdfdiEnabledChecker(AdfdiInstallationChecker adfdiChecker, ExcelChecker excelChecker)
            : base()
        {
            // The installation checker is stored rather than queried now, because its AdfdiRegKeys
            // list is only filled when its own PerformSpecificCheck runs.
            m_adfdiChecker = adfdiChecker;
            m_excelChecker = excelChecker;
            // Starting values match the "nothing detected" state, so HasFixableProblems is false
            // until a check has run.
            m_adfdiSoftDisabled = false;
            m_adfdiAllUsersDisabledCode = 0;
            m_adfdiHardDisabled = false;
            m_allAddinsDisabled = false;
            // The same name list drives both detection in CheckHardDisabled and removal in
            // FixDisableAdfdiOnly, so a name added here is matched and cleared in both places.
            m_productNamesForDisabledItems.AddRange(AdfdiInstallationChecker.ProductNameForSearch);
            // NOTE: Also add the project name as setup by ClickOnce
            m_productNamesForDisabledItems.Add("adfdi-excel-addin");
        }

        #endregion Constructors

        #region Private methods

        /// <summary>
        /// Initializes the item result properties
        /// </summary>
        protected override void InitializeItemResult()
        {
            // Nothing is preset here, unlike the installation checker; PerformSpecificCheck writes
            // Comment, EnglishComment and HelpText on every path.
            base.InitializeItemResult();
        }

        /// <summary>
        /// Performs the check
        /// </summary>
        protected override void PerformSpecificCheck()
        {
            // first, check if there are any
            if (m_adfdiChecker.AdfdiRegKeys.Count == 0)
            {
                // With no registration there is nothing to test, so the item keeps the "Not found"
                // texts and is never marked Succeeded.
                HealthCheckLogger.Logger.LogToReport("Add-in not installed. Aborted.");
                Item.Comment = FormResources.NotFoundFailureComment;
                Item.EnglishComment = "Not found";
                Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiEnabledNotFoundFailureHelpText, "ADF Desktop Integration");
                return;
            }
            // Several registrations make the result ambiguous, so the check stops and lists all
            // versions found in the help text.
            if (m_adfdiChecker.AdfdiRegKeys.Count > 1)
            {
                HealthCheckLogger.Logger.LogToReport("Multiple add-ins installed. Aborted.");
                Item.Comment = FormResources.AdfdiEnabledMultipleFailureComment;
                Item.EnglishComment = "Multiple versions detected";
                Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiEnabledMultipleFailureHelpText,
                    "ADF Desktop Integration", m_adfdiChecker.AdfdiVersionsString, "ADF Desktop Integration");
                return;
            }
            // Exactly one key remains here. IsInstalleForAllUsers is true only when that key is
            // the HKLM MSI path.
            String adfdiRegKey = m_adfdiChecker.AdfdiRegKeys[0];
            Boolean installedAllUsers = m_adfdiChecker.IsInstalleForAllUsers(adfdiRegKey);
            // Pessimistic defaults: the item starts as "Disabled", and each branch below clears
            // the flags only when the registry proves the add-in loads. The four resets also
            // discard results of any earlier run.
            m_adfdiSoftDisabled = true;
            m_adfdiHardDisabled = false;
            m_adfdiAllUsersDisabledCode = 0;
            m_allAddinsDisabled = false;
            Item.Comment = FormResources.DisabledFailureComment;
            Item.EnglishComment = "Disabled";
            Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiEnabledDisabledFailureHelpText,
                "ADF Desktop Integration", UrlDetailsDisabled);
            // Per-user install: only the HKCU LoadBehavior decides. A missing value or 3 clears
            // the soft flag; for example, a value of 2 leaves m_adfdiSoftDisabled true and the
            // "Disabled" texts in place.
            if (installedAllUsers == false)
            {
                // current user installed
                if (IsLoadBehaviorExpected(RegistryHelper.GetKeyValue(false, false, adfdiRegKey, "LoadBehavior")))
                {
                    // everything normal
                    m_adfdiSoftDisabled = false;
                }
            }
            else
            {
                // all users installed
                m_adfdiSoftDisabled = false;
                // For an all-users install, the C2R copies of the add-in key are tested first.
                // When either exists, the code becomes 3 and the MSI branch below is skipped
                // entirely.
                if (RegistryHelper.IsKeyPresent(true, false, C2RMachineAddinKey) || RegistryHelper.IsKeyPresent(true, false, C2RMachineAddin6432Key))
                {
                    // Office C2R
                    m_adfdiAllUsersDisabledCode = 3;
                    // Replaces the generic disabled help text with the all-users variant.
                    Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiEnabledDisabledAllUsersFailureHelpText, "ADF Desktop Integration");
                }
                else if ((RegistryHelper.IsKeyPresent(true, false, AdfdiInstallationChecker.ImprovedAllUsersInstallerSubKeyName)) || (RegistryHelper.IsKeyPresent(true, true, AdfdiInstallationChecker.ImprovedAllUsersInstallerSubKeyName)))
                {
                    // Office MSI
                    // a) in 64 bit, Excel is running Wow6432Node - the presence of the key is ignored, but we verify the value
                    if (IsLoadBehaviorExpected(RegistryHelper.GetKeyValue(true, false, AdfdiInstallationChecker.ImprovedAllUsersInstallerSubKeyName, "LoadBehavior")) == false)
                    {
                        // Either registry view holding a value other than 3 is enough to set code
                        // 2. A missing value in a view passes, because IsLoadBehaviorExpected
                        // accepts null.
                        m_adfdiAllUsersDisabledCode = 2;
                    }
                    // If we are looking for the 32 subkey from a 64 bit os the previous call will always return null,
                    //so we retry looking for the 64 bit subkey
                    if (IsLoadBehaviorExpected(RegistryHelper.GetKeyValue(true, true, AdfdiInstallationChecker.ImprovedAllUsersInstallerSubKeyName, "LoadBehavior")) == false)
                    {
                        // The second flag reads the other registry view, so both views are
                        // checked. For example, view one holding 3 and view two holding 0 still
                        // gives code 2.
                        m_adfdiAllUsersDisabledCode = 2;
                    }
                    // Code 2 can only come from the two reads just above, so this swaps in the
                    // all-users help text only for the MSI case.
                    if (m_adfdiAllUsersDisabledCode == 2)
                    {
                        Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiEnabledDisabledAllUsersFailureHelpText, "ADF Desktop Integration");
                    }
                }
                // NOTE: although the help suggests to remove the dummy HKCU key Excel,
                // we don't fail the check based on that
                if (RegistryHelper.IsKeyPresent(false, false, AdfdiInstallationChecker.ImprovedInstallerSubKeyName))
                {
                    // A stray HKCU copy of the key only matters when its LoadBehavior is set and
                    // not 3. Then the add-in is soft-disabled, and code 1 is recorded unless code
                    // 2 or 3 was already found. For example, HKLM value 3 with HKCU value 0 gives
                    // code 1 and soft-disabled true.
                    if (IsLoadBehaviorExpected(RegistryHelper.GetKeyValue(false, false, AdfdiInstallationChecker.ImprovedInstallerSubKeyName, "LoadBehavior")) == false)
                    {
                        m_adfdiSoftDisabled = true;
                        if (m_adfdiAllUsersDisabledCode == 0)
                        {
                            m_adfdiAllUsersDisabledCode = 1;
                        }
                    }
                }
            }
            // Order matters: each later step may overwrite Comment and HelpText written earlier.
            // CheckDisableAllAddins replaces them and also sets Failed, and CheckRemoved then
            // replaces HelpText when it sets code 4.
            CheckHardDisabled();

            // CheckDisableAllAddins() covers all-addins disabled case
            CheckDisableAllAddins();

            // CheckRemoved runs on every path, including per-user installs, and may set code 4,
            // which also blocks the success branch below.
            CheckRemoved();

            // Success needs every flag clear and the code at 0. Any code from 1 to 4 keeps the
            // item failed, even though code 4 is not counted as fixable.
            if (m_adfdiSoftDisabled == false && m_adfdiAllUsersDisabledCode == 0 && m_adfdiHardDisabled == false
                && m_allAddinsDisabled == false)
            {
                // Only this branch sets Succeeded. Every other path leaves the result as the base
                // class initialized it, or Failed from CheckDisableAllAddins.
                Item.Result = HealthCheckResult.Succeeded;
                Item.Comment = FormResources.EnabledSuccessComment;
                Item.EnglishComment = "Enabled";
                Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiEnabledSuccessHelpText,
                    "ADF Desktop Integration", m_adfdiChecker.AdfdiVersionsString);
            }
        }

        /// <summary>
        /// Check hard disabled case
        /// </summary>
        private void CheckHardDisabled()
        {
            // Each installed Excel version has its own DisabledItems key, so a match under any
            // version marks the add-in hard-disabled.
            foreach (String excelVersion in m_excelChecker.ExcelVersions)
            {
                // For a version string such as "16.0", this gives
                // Software\Microsoft\Office\16.0\Excel\Resiliency\DisabledItems. The first flag
                // false means the current user's hive.
                String adfdiDisabledKeyPath = String.Format("{0}\\{1}\\{2}", "Software\\Microsoft\\Office", excelVersion,
                    "Excel\\Resiliency\\DisabledItems");

                // Every value under the key is inspected, because the value names do not identify
                // the add-in. Only the value data, converted to text, is searched.
                foreach (KeyValuePair<String, object> kv in RegistryHelper.GetValues(false, false, adfdiDisabledKeyPath))
                {
                    // The product names are lower-cased with the default culture before the
                    // search. A value matches only when its converted text contains that
                    // lower-case form.
                    String value = RegistryHelper.ConvertFromBinary(kv.Value);
                    foreach (String productName in m_productNamesForDisabledItems)
                    {
                        if (value.IndexOf(productName.ToLower(ResourceHelper.DefaultCulture)) >= 0)
                        {
                            HealthCheckLogger.Logger.LogToReport("Found disabled item: " + kv.Key);
                            // The matched text goes through ReplaceSensitiveInfo before it reaches
                            // the report.
                            HealthCheckLogger.Logger.LogToReport(StringHelper.ReplaceSensitiveInfo(value));
                            HealthCheckLogger.Logger.LogToReport("Add-in disabled.");
                            // The flag is never cleared here; PerformSpecificCheck resets it
                            // before calling this method. The break only stops the name loop, so
                            // the remaining values are still scanned and logged.
                            m_adfdiHardDisabled = true;
                            // exit inner loop
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check Disable All Application Add-ins flag
        /// </summary>
        private void CheckDisableAllAddins()
        {
            // Checks the DisableAllAddins value for every installed version; one version set to 1
            // is enough to flag the item.
            foreach (String excelVersion in m_excelChecker.ExcelVersions)
            {
                String excelSecurityKeyPath = String.Format("{0}\\{1}\\{2}", "Software\\Microsoft\\Office", excelVersion,
"Excel\\Security");

                // Excel | Security | DisableAllAddins in HKCU
                Object disableAllAddins = RegistryHelper.GetKeyValue(false, false, excelSecurityKeyPath, "DisableAllAddins");
                // A missing value means the setting was never set, and it is treated as add-ins
                // allowed.
                if (disableAllAddins != null)
                {
                    // Convert.ToInt32 accepts the registry's integer or numeric string. Only
                    // exactly 1 counts, so 0 or any other number is ignored.
                    Int32 disabled = Convert.ToInt32(disableAllAddins);
                    if (disabled == 1)
                    {
                        // This state outranks the add-in's own status: it forces Failed and
                        // replaces the comment and help text, even if other flags were already
                        // set.
                        HealthCheckLogger.Logger.LogToReport("All add-ins disabled.");
                        m_allAddinsDisabled = true;
                        // superordinating status for this subcheck
                        Item.Result = HealthCheckResult.Failed;
                        Item.Comment = FormResources.AdfdiEnabledAllDisabledFailureComment;
                        Item.EnglishComment = "All add-ins disabled";
                        Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiEnabledAllDisabledFailureHelpText,
                            UrlDetailsAllDisabled);
                    }
                }
            }
        }

        /// <summary>
        /// Check the case that the HKCU part has been removed for an all-user installation.
        /// </summary>
        private void CheckRemoved()
        {
            // Code 4 is set only when the alternate registry view exists, lacks the all-users MSI
            // key, and the default HKLM view has it. It replaces HelpText but does not touch the
            // soft or hard flags.
            if (RegistryHelper.IsKeyPresent(true, true, "SOFTWARE") &&
                RegistryHelper.IsKeyPresent(true, true, AdfdiInstallationChecker.ImprovedAllUsersInstallerSubKeyName) == false &&
                RegistryHelper.IsKeyPresent(true, false, AdfdiInstallationChecker.ImprovedAllUsersInstallerSubKeyName))
            {
                // ADFdi installed for all users, HKCU part removed
                m_adfdiAllUsersDisabledCode = 4;
                // This help text wins over earlier ones, except that the all-add-ins-disabled
                // texts are only overwritten in HelpText, not in Comment.
                Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiEnabledDisabledAdminRemovedFailureHelpText, "ADF Desktop Integration");
            }
        }

        /// <summary>
        /// Performs a LoadBehavior value check. A missing value is accepted,
        /// otherwise the value must equal LoadBehaviorExpected.
        /// </summary>
        /// <param name="adfdiLoadBehavior"> the enabled-related value of the COM add-in LoadBehavior registry subkey </param>
        /// <returns> a Boolean value indicating whether the supplied LoadBehavior key value is acceptable </returns>
        private bool IsLoadBehaviorExpected(Object adfdiLoadBehavior)
        {
            // if null, don't specify a different value
            if (adfdiLoadBehavior != null)
            {
                // A missing value returns true, so absence never fails the check. Otherwise the
                // value is converted to uint and compared with 3: for example, 3 gives true and 2
                // gives false. A numeric string such as "3" also converts and passes.
                if (Convert.ToUInt32(adfdiLoadBehavior) == LoadBehaviorExpected)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Attempts to enable the disabled ADFdi add-in
        /// </summary>
        private void FixAdfdiDisabled()
        {
            // just in case
            if (m_adfdiChecker.AdfdiRegKeys.Count == 0)
            {
                // Repeats the check's guard, because FixProblems can be reached even when no
                // registration was found.
                HealthCheckLogger.Logger.LogToReport(String.Empty);
                HealthCheckLogger.Logger.LogToReport("ADF Desktop Integration Add-in for Excel not installed. Aborted enabling add-in.");
                return;
            }
            // Add-in-specific repairs run first and the global setting second. Each step asks its
            // own Yes/No question, and each does nothing when its flags are clear.
            FixDisableAdfdiOnly();
            FixDisableAllAddins();
        }

        /// <summary>
        /// Attempts to enable the ADFdi add-in
        /// </summary>
        private void FixDisableAdfdiOnly()
        {
            // This mirrors HasFixableProblems minus the all-add-ins flag, which
            // FixDisableAllAddins handles. Code 1 needs no separate step, because it is only ever
            // set together with m_adfdiSoftDisabled.
            if (m_adfdiSoftDisabled || m_adfdiAllUsersDisabledCode == 1 ||
                m_adfdiAllUsersDisabledCode == 2 ||
                m_adfdiAllUsersDisabledCode == 3 || m_adfdiHardDisabled)
            {
                // Answering No leaves the registry untouched and only logs the cancellation.
                if (MessageHelper.ShowMessage(StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ConfirmEnableAddinPrompt, "ADF Desktop Integration"),
                StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ConfirmEnableAddinTitle, "ADF Desktop Integration"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    try
                    {
                        // The check only reaches the fixable states with exactly one key, so index
                        // 0 is that registration.
                        String adfdiRegKey = m_adfdiChecker.AdfdiRegKeys[0];
                        if (m_adfdiSoftDisabled)
                        {
                            HealthCheckLogger.Logger.LogToReport(String.Empty);
                            HealthCheckLogger.Logger.LogToReport("Attempting to set HKCU key LoadBehavior to {0}", LoadBehaviorExpected);
                            // Writes 3 to the registration key's LoadBehavior in HKCU. Registry
                            // paths are case-insensitive, so for an all-users install this hits
                            // the same HKCU path that PerformSpecificCheck tested.
                            RegistryHelper.SetKeyValue(false, adfdiRegKey, "LoadBehavior", LoadBehaviorExpected);
                        }
                        // The inner try keeps an HKLM write failure from skipping the C2R and
                        // DisabledItems steps that follow. The error is shown and logged, and the
                        // loop continues.
                        if (m_adfdiAllUsersDisabledCode == 2)
                        {
                            try
                            {
                                HealthCheckLogger.Logger.LogToReport(String.Empty);
                                HealthCheckLogger.Logger.LogToReport("Attempting to set HKLM LoadBehavior to {0}", LoadBehaviorExpected);
                                // at this stage we either fix both keys, to LoadBehaviourExpected or just the missing one by setting its value to LoadBehaviorExpected
                                if (IsLoadBehaviorExpected(RegistryHelper.GetKeyValue(true, false, AdfdiInstallationChecker.ImprovedAllUsersInstallerSubKeyName, "LoadBehavior")) == false)
                                {
                                    RegistryHelper.SetKeyValue(true, adfdiRegKey, "LoadBehavior", LoadBehaviorExpected);
                                }
                                if (IsLoadBehaviorExpected(RegistryHelper.GetKeyValue(true, true, AdfdiInstallationChecker.ImprovedAllUsersInstallerSubKeyName, "LoadBehavior")) == false)
                                {
                                    RegistryHelper.SetKeyValue(true, RegistryHelper.ToWow64KeyName(adfdiRegKey), "LoadBehavior", LoadBehaviorExpected);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageHelper.ShowError(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ErrorMessageBoxTitle,
                                     StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ErrorMessageUnableToEnableAddin, "ADF Desktop Integration"));
                                HealthCheckLogger.Logger.LogToReport(ex, "Unable to enable ADFdi");
                            }
                        }
                        // Code 3 is repaired by deleting the C2R key rather than editing it: the
                        // plain path when it exists, otherwise the Wow6432Node path.
                        if (m_adfdiAllUsersDisabledCode == 3)
                        {
                            try
                            {
                                HealthCheckLogger.Logger.LogToReport(String.Empty);
                                HealthCheckLogger.Logger.LogToReport("Attempting to remove HKLM C2R key");
                                if (RegistryHelper.IsKeyPresent(true, false, C2RMachineAddinKey))
                                {
                                    RegistryHelper.DeleteKey(true, C2RMachineAddinKey);    
                                }
                                else
                                {
                                    RegistryHelper.DeleteKey(true, C2RMachineAddin6432Key);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageHelper.ShowError(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ErrorMessageBoxTitle,
                                     StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ErrorMessageUnableToEnableAddin, "ADF Desktop Integration"));
                                HealthCheckLogger.Logger.LogToReport(ex, "Unable to enable ADFdi");
                            }
                        }
                        // Uses the same version loop and name matching as CheckHardDisabled, but
                        // deletes each matching value under DisabledItems instead of only flagging
                        // it.
                        if (m_adfdiHardDisabled)
                        {
                            HealthCheckLogger.Logger.LogToReport(String.Empty);
                            HealthCheckLogger.Logger.LogToReport("Attempting to clear ADFdi add-in from Excel\\Resiliency\\DisabledItems");
                            foreach (String excelVersion in m_excelChecker.ExcelVersions)
                            {
                                String adfdiDisabledKeyPath = String.Format("{0}\\{1}\\{2}", "Software\\Microsoft\\Office", excelVersion,
                                    "Excel\\Resiliency\\DisabledItems");
                                foreach (KeyValuePair<String, object> kv in RegistryHelper.GetValues(false, false, adfdiDisabledKeyPath))
                                {
                                    String value = RegistryHelper.ConvertFromBinary(kv.Value);
                                    foreach (String productName in m_productNamesForDisabledItems)
                                    {
                                        if (value.IndexOf(productName.ToLower(ResourceHelper.DefaultCulture)) >= 0)
                                        {
                                            RegistryHelper.DeleteKeyValue(adfdiDisabledKeyPath, kv.Key);
                                            // exit inner loop
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures outside the inner try blocks, such as the HKCU write or
                        // DisabledItems cleanup, end the remaining steps and show one generic
                        // error.
                        MessageHelper.ShowError(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ErrorMessageBoxTitle,
                            StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ErrorMessageUnableToEnableAddin, "ADF Desktop Integration"));
                        HealthCheckLogger.Logger.LogToReport(ex, "Unable to enable ADFdi");
                    }
                    // Logged whether or not an error occurred; the report does not record success
                    // separately.
                    HealthCheckLogger.Logger.LogToReport("Completed attempt to enable ADF Desktop Integration Add-in for Excel");
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport(String.Empty);
                    HealthCheckLogger.Logger.LogToReport("User cancelled attempt to enable ADF Desktop Integration Add-in for Excel");
                }
            }
        }

        /// <summary>
        /// Attempts to disable Disable All Add-ins flag
        /// </summary>
        private void FixDisableAllAddins()
        {
            // Runs only when CheckDisableAllAddins found a version with the value 1.
            if (m_allAddinsDisabled)
            {
                // This overload also passes the default button, a zero options value, and the help
                // URL alongside the Yes/No prompt.
                if (MessageHelper.ShowMessage(
                            FormResources.ConfirmEnableAllAddinsPrompt,
                            FormResources.ConfirmEnableAllAddinsTitle, 
                            MessageBoxButtons.YesNo, 
                            MessageBoxIcon.Information, 
                            MessageBoxDefaultButton.Button1, 
                            0,
                            UrlDetailsAllDisabled) == DialogResult.Yes)
                {
                    try
                    {
                        HealthCheckLogger.Logger.LogToReport(String.Empty);
                        HealthCheckLogger.Logger.LogToReport("Attempting to uncheck Disable All Application Add-ins setting");
                        // Each version is re-read, so only versions whose DisableAllAddins value
                        // is still exactly 1 are reset to 0. Versions without the value stay
                        // unchanged.
                        foreach (String excelVersion in m_excelChecker.ExcelVersions)
                        {
                            String excelSecurityKeyPath = String.Format("{0}\\{1}\\{2}", "Software\\Microsoft\\Office", excelVersion,
                            "Excel\\Security");

                            // Excel | Security | DisableAllAddins in HKCU
                            Object disableAllAddins = RegistryHelper.GetKeyValue(false, false, excelSecurityKeyPath, "DisableAllAddins");
                            if (disableAllAddins != null)
                            {
                                Int32 disabled = Convert.ToInt32(disableAllAddins);
                                if (disabled == 1)
                                {
                                    RegistryHelper.SetKeyValue(false, excelSecurityKeyPath, "DisableAllAddins", 0);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one version stops the loop for the remaining versions, and
                        // the error is reported once.
                        MessageHelper.ShowError(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ErrorMessageBoxTitle,
                         StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ErrorMessageUnableToEnableAddin, "ADF Desktop Integration"));
                        HealthCheckLogger.Logger.LogToReport(ex, "Unable to uncheck disable all add-ins");
                    }
                    HealthCheckLogger.Logger.LogToReport("Completed attempt to uncheck disable all add-ins for Excel");
                }
                else
                {
                    HealthCheckLogger.Logger.LogToReport(String.Empty);
                    // Cancelling leaves DisableAllAddins set, so the next check will fail again
                    // with the same state.
                    HealthCheckLogger.Logger.LogToReport("User cancelled attempt to uncheck disable all add-ins for Excel");
                }
            }
        }

        #endregion Private methods
    }

}
