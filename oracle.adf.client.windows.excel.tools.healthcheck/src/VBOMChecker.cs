/*
 * Decides whether Excel allows programmatic access to the VBA project object model, and can turn
 * it on for the current user. For each Excel version it reads AccessVBOM in a fixed order of
 * precedence: machine key, then policy, then user key. A denial from either of the first two
 * counts as not fixable; a missing or non-1 user value counts as fixable. The two resulting flags
 * choose the result texts and HasFixableProblems, and FixProblems writes AccessVBOM=1 under every
 * version's user key. When ExcelChecker reports newer versions, any non-success result is
 * downgraded to a warning.
 */
using System;
using System.Windows.Forms;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    internal sealed class VBOMChecker : ItemChecker
    {
        /// <summary>
        /// Help link used in both "Disabled" help texts.
        /// </summary>
        private const string UrlDetails = "https://support.microsoft.com/en-us/kb/282830";

        private ExcelChecker m_excelChecker;
        /// <summary>
        /// True when at least one version's access rests only on the user value and that value is
        /// not 1. Cleared if any version is not fixable.
        /// </summary>
        private bool m_vbomDisabledFixable;
        /// <summary>
        /// True when any version is denied by the machine key or by policy, neither of which the
        /// fix touches.
        /// </summary>
        private bool m_vbomDisabledNotFixable;

        /// <summary>
        /// Returns the check name in English, for logging, and is never localized.
        /// </summary>
        protected override string EnglishName
        {
            get
            {
                return VBOMCheckerEnglishName;
            }
        }

        /// <summary>
        /// Returns the check name, as per page not otherwise indicated.
        /// </summary>
        protected override string Name
        {
            get
            {
                return res.FormResources.ItemNameVBOMenabled;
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
                return m_vbomDisabledFixable;
            }
        }

        /// <summary>
        /// Fixes the current problems found by this checker object.
        /// May only succeed if HasFixableProblems is true.
        /// Introduced to allow partial check results.
        /// </summary>
        internal override void FixProblems()
        {
            FixVBOMDisabled();
        }

        internal VBOMChecker(ExcelChecker excelChecker)
        {
            this.m_excelChecker = excelChecker;
            this.m_vbomDisabledFixable = false;
            this.m_vbomDisabledNotFixable = false;
        }

        protected override void InitializeItemResult()
        {
            base.InitializeItemResult();
        }

        protected override void PerformSpecificCheck()
        {
            // With no detected Excel version there is nothing to read, so the "Not found" branch
            // below is taken.
            if (this.m_excelChecker.ExcelVersionsCount > 0)
            {
                // Reset so a repeated check does not keep flags from an earlier run.
                m_vbomDisabledFixable = false;
                m_vbomDisabledNotFixable = false;

                foreach (string excelVersion in m_excelChecker.ExcelVersions)
                {
                    // value computer config
                    string machineSecurityKey = @"SOFTWARE\Microsoft\Office\" + excelVersion + @"\Excel\Security";
                    object machineAccessVbom = RegistryHelper.GetKeyValue(
                                            true, false,
                                            machineSecurityKey,
                                            "AccessVBOM", null);
                    // Falls back to the WOW6432 view only when the native read finds nothing.
                    if (machineAccessVbom == null)
                    {
                        machineAccessVbom = RegistryHelper.GetKeyValue(
                                            true, true, // wow6432
                                            machineSecurityKey,
                                            "AccessVBOM", null);
                    }

                    // value computer policies
                    string policySecurityKey = @"software\policies\microsoft\office\" + excelVersion + @"\excel\security";
                    object policyAccessVbom = RegistryHelper.GetKeyValue(
                                            false, false,
                                            policySecurityKey,
                                            "accessvbom", null);

                    // value user
                    string userSecurityKey = @"Software\Microsoft\Office\" + excelVersion + @"\Excel\Security";
                    object userAccessVbom = RegistryHelper.GetKeyValue(
                                            false, false,
                                            userSecurityKey,
                                            "AccessVBOM", null);

                    // Only the first value present in the order machine, policy, user decides.
                    // Example: machine 0 and user 1 gives not fixable, because the user value is
                    // never consulted.
                    if (machineAccessVbom != null)
                    {
                        if (Convert.ToInt32(machineAccessVbom) == 1)
                        {
                            HealthCheckLogger.Logger.LogToReport("VBOM access is granted by HKLM registry key.");
                        }
                        else
                        {
                            HealthCheckLogger.Logger.LogToReport("VBOM access is denied by HKLM registry key. Fix is not available.");
                            m_vbomDisabledNotFixable = true;
                        }
                    }
                    else if (policyAccessVbom != null)
                    {
                        if (Convert.ToInt32(policyAccessVbom) == 1)
                        {
                            HealthCheckLogger.Logger.LogToReport("VBOM access is granted by group policy.");
                        }
                        else
                        {
                            HealthCheckLogger.Logger.LogToReport("VBOM access is denied by group policy. Fix is not available.");
                            m_vbomDisabledNotFixable = true;
                        }
                    }
                    else if ((userAccessVbom != null) && (Convert.ToInt32(userAccessVbom) == 1))
                    {
                        HealthCheckLogger.Logger.LogToReport("VBOM access is granted by HKCU registry key.");
                    }
                    else
                    {
                        HealthCheckLogger.Logger.LogToReport("VBOM access is denied by HKCU registry key. Fix is available.");
                        m_vbomDisabledFixable = true;
                    }
                }
                // One unfixable version makes the whole item unfixable, even if other versions
                // could be fixed. HasFixableProblems is then false and no partial fix is offered.
                if (m_vbomDisabledNotFixable)
                { m_vbomDisabledFixable = false; }
                if (m_vbomDisabledNotFixable)
                {
                    Item.Result = HealthCheckResult.Failed;
                    Item.Comment = res.FormResources.DisabledFailureComment;
                    Item.EnglishComment = "Disabled";
                    Item.HelpText = StringHelper.SafeFormat(
                                        res.FormResources.VBOMEnabledNotFixableFailureHelpText,
                                        UrlDetails);
                }
                else
                {
                    // Succeeded only when no version needed either kind of fix.
                    if (!m_vbomDisabledFixable)
                    {
                        Item.Result = HealthCheckResult.Succeeded;
                        Item.Comment = res.FormResources.EnabledSuccessComment;
                        Item.EnglishComment = "Enabled";
                        Item.HelpText = res.FormResources.VBOMEnabledSuccessHelpText;
                    }
                    else
                    {
                        Item.Result = HealthCheckResult.Failed;
                        Item.Comment = res.FormResources.DisabledFailureComment;
                        Item.EnglishComment = "Disabled";
                        Item.HelpText = StringHelper.SafeFormat(
                                        res.FormResources.VBOMEnabledFixableFailureHelpText,
                                        UrlDetails);
                    }
                }
            }
            else
            {
                // With no Excel found the result is Failed, and nothing in this branch sets the
                // fix flag.
                Item.Result = HealthCheckResult.Failed;
                Item.Comment = res.FormResources.NotFoundFailureComment;
                Item.EnglishComment = "Not found";
                Item.HelpText = StringHelper.SafeFormat(
                                res.FormResources.VBOMEnabledNotFoundFailureHelpText,
                                "ADF Desktop Integration");
            }
            // Applied after both branches. When newer Excel versions were detected, any failure,
            // including "Not found", becomes a Warning that lists those versions, while the fix
            // flags stay as set above.
            if ((Item.Result != HealthCheckResult.Succeeded) &&
                (m_excelChecker.ExcelNewVersions.Count > 0))
            {
                Item.Result = HealthCheckResult.Warning;
                Item.Comment = res.FormResources.VBOMEnabledWarningComment;
                Item.EnglishComment = "Further investigation needed";
                Item.HelpText = StringHelper.SafeFormat(
                                res.FormResources.VBOMEnabledWarningHelpText,
                                m_excelChecker.ExcelNewVersionsString);
            }
        }

        private void FixVBOMDisabled()
        {
            // Only the fixable case is handled; otherwise the call does nothing.
            if (false == m_vbomDisabledFixable)
            {
                return;
            }

            if (m_excelChecker.ExcelVersions.Count == 0)
            {
                HealthCheckLogger.Logger.LogToReport("");
                HealthCheckLogger.Logger.LogToReport("Excel not installed. Aborted enabling VBOM.");
                return;
            }

            // Help link shown in the confirmation dialog.
            string urlDetailsSpecificTrustCenterSetting = "https://support.office.com/en-us/article/Enable-or-disable-macros-in-Office-documents-7b4fdd2e-174f-47e2-9611-9efe4f860b12#bm12";
            if (MessageHelper.ShowMessage(
                StringHelper.SafeFormat(res.FormResources.ConfirmEnableVBOMPrompt,
                                        "ADF Desktop Integration"),
                res.FormResources.ConfirmEnableVBOMTitle,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Asterisk,
                MessageBoxDefaultButton.Button1,
                0,
                urlDetailsSpecificTrustCenterSetting) == DialogResult.Yes)
            {
                HealthCheckLogger.Logger.LogToReport("");
                HealthCheckLogger.Logger.LogToReport("Attempting to enable VBOM");
                try
                {
                    foreach (string excelVersion in m_excelChecker.ExcelVersions)
                    {
                        string securityKey = @"Software\Microsoft\Office\" + excelVersion + @"\Excel\Security";
                        // Creates the Security subkey under the version's Excel key when it is
                        // missing, so the value write has a key to go to.
                        if (false == RegistryHelper.IsKeyPresent(false, false, securityKey))
                        {
                            string excelKey = @"Software\Microsoft\Office\" + excelVersion + @"\Excel";
                            RegistryHelper.CreateKey(false, excelKey, "Security");
                        }

                        // Writes 1 for every detected version, including versions that already
                        // granted access.
                        RegistryHelper.SetKeyValue(
                            false, securityKey,
                            "AccessVBOM", 1);
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception stops the loop, leaving later versions unchanged. The
                    // completion line is still logged.
                    MessageHelper.ShowError(res.FormResources.ErrorMessageBoxTitle,
                                            res.FormResources.ErrorMessageUnableToEnableVBOM);
                    HealthCheckLogger.Logger.LogToReport(e, "Unable to enable VBOM");
                }
                HealthCheckLogger.Logger.LogToReport("Completed attempt to enable VBOM");
            }
            else
            {
                HealthCheckLogger.Logger.LogToReport("");
                HealthCheckLogger.Logger.LogToReport("User cancelled attempt to enable VBOM");
            }
        }

        #region Fields

        /// <summary>
        /// Returned by EnglishName. Because it is a public, settable static field, any code can
        /// change the name this checker logs.
        /// </summary>
        public static string VBOMCheckerEnglishName = "Trust access to the VBA project object model";

        #endregion
    }
}
