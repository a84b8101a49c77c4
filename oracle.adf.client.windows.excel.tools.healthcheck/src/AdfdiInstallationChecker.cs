using System;
using System.Collections.Generic;
using Microsoft.Win32;
using oracle.adf.client.windows.excel.tools.healthcheck.res;
using System.Windows.Forms;

// :mode=c#:maxLineLen=150:noTabs=true:indentSize=4:

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// Checks if the ADF Desktop Integration add-in is installed
    /// </summary>
    sealed class AdfdiInstallationChecker : ItemChecker
    {
        #region Consts

        /// <summary>
        /// Product name to identify the installation
        /// </summary>
        internal static readonly String[] ProductNameForSearch = new String[] { "Oracle ADF 11g Desktop Integration Add-In for Excel", 
            "Oracle ADF Desktop Integration 12c Add-In for Excel", "Oracle ADF Desktop Integration Add-In for Excel", 
            "Oracle ADF Desktop Integration Add-in for Excel", "Oracle ADF Desktop Integration Runtime Add-in for Excel" };

        /// <summary>
        /// Registry key containing registration info for leftover ADFdi add-in
        /// </summary>
        private const String LegacyLeftoverRegistryParentKeyName = @"Software\Microsoft\VSTA\Solutions";

        /// <summary>
        /// Registry key containing registration info for MSI installed version
        /// </summary>
        internal const String ImprovedInstallerSubKeyName = @"Software\Microsoft\Office\Excel\Addins\Oracle.AdfdiExcelAddin";

        /// <summary>
        /// Registry key containing registration info for MSI installed version (all users)
        /// </summary>
        internal const String ImprovedAllUsersInstallerSubKeyName = @"SOFTWARE\Microsoft\Office\Excel\Addins\Oracle.AdfdiExcelAddin";

        /// <summary>
        /// Registry key containing registration info for legacy ClickOnce version - designer
        /// </summary>
        private const String LegacyDesignerSubKeyName = @"Software\Microsoft\Office\Excel\Addins\adfdi-excel-addin";

        /// <summary>
        /// Registry key containing registration info for legacy ClickOnce version - runtime
        /// </summary>
        private const String LegacyRuntimeSubKeyName = @"Software\Microsoft\Office\Excel\Addins\adfdi-excel-addin-runtime";
        #endregion

        #region Private fields

        /// <summary>
        /// List of registry keys pointing to leftover installation info
        /// </summary>
        private List<String> m_leftoverRegKeys;

        /// <summary>
        /// Whether leftover installation were found
        /// </summary>
        private Boolean m_leftoverRegistryFound;

        #endregion

        #region ItemChecker method overrides

        /// <summary>
        /// ADFdi installed check in English
        /// </summary>
        protected override String EnglishName
        {
            get
            {
                return String.Format(@"{0} installed", "Oracle ADF Desktop Integration Add-in for Excel");
            }
        }

        /// <summary>
        /// ADFdi installed check displayed to the user
        /// </summary>
        protected override String Name
        {
            get
            {
                return StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ItemNameAddinInstalled, 
                    "Oracle ADF Desktop Integration Add-in for Excel");
            }
        }

        /// <summary>
        /// Whether the corresponding healthcheck item has problems this (optional) tool can fix
        /// </summary>
        internal override Boolean HasFixableProblems
        {
            // Only leftover keys can be fixed here. Multiple installations are reported but never
            // repaired automatically.
            get { return m_leftoverRegistryFound; }
        }

        /// <summary>
        /// Fixes the healthcheck item if possible
        /// </summary>
        internal override void FixProblems()
        {
            // The fix uses m_leftoverRegKeys as it was filled by the last check, and deletes only
            // those subkeys.
            FixAdfdiLeftoverKeysFound();
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// List of ADF Desktop Integration installations registry key paths
        /// </summary>
        internal List<String> AdfdiRegKeys { get; private set; }

        /// <summary>
        /// Versions string - concatenated with comma separation if multiple keys found
        /// </summary>
        internal String AdfdiVersionsString { get; private set; }

        /// <summary>
        /// List of ADF Desktop Integration versions
        /// </summary>
        internal List<String> AdfdiVersions { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        internal AdfdiInstallationChecker()
            : base()
        {
            m_leftoverRegKeys = new List<String>();
            AdfdiRegKeys = new List<String>();
            AdfdiVersionsString = String.Empty;
            AdfdiVersions = new List<String>();
            m_leftoverRegistryFound = false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initializes the item result properties (to the not found state)
        /// </summary>
        protected override void InitializeItemResult()
        {
            base.InitializeItemResult();
            Item.Comment = FormResources.NotFoundFailureComment;
            Item.EnglishComment = "Not found";
            Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiInstalledNotFoundFailureHelpText, "ADF Desktop Integration");
        }

        /// <summary>
        /// Performs the check
        /// </summary>
        protected override void PerformSpecificCheck()
        {
            int numInstallations = 0;

            // An all-users install is counted whether or not it has a Version value; a missing
            // Version only leaves it out of the version lists.
            Boolean improvedInstallerFoundAllUsers = RegistryHelper.IsKeyPresent(true, false, ImprovedAllUsersInstallerSubKeyName);
            if (improvedInstallerFoundAllUsers)
            {
                HealthCheckLogger.Logger.LogToReport("Found improved client installer (MSI, all users)");
                AdfdiRegKeys.Add(ImprovedAllUsersInstallerSubKeyName);
                ++numInstallations;

                Object versionValue = RegistryHelper.GetKeyValue(true, false, ImprovedAllUsersInstallerSubKeyName, "Version");
                if (versionValue != null)
                {
                    String version = versionValue.ToString();
                    // Example: a Version of "12.2.1 (12.2.1.3.0)" gives the product version
                    // "12.2.1.3.0". When there is no '(', IndexOf returns -1, so the whole string
                    // is kept apart from any trailing ')'.
                    String productVersion = version.Substring(version.IndexOf('(') + 1).TrimEnd(')');
                    AdfdiVersions.Add(productVersion);
                    AdfdiVersionsString = AdfdiVersionsString + version + "; ";
                }

                Object editionValue = RegistryHelper.GetKeyValue(true, false, ImprovedAllUsersInstallerSubKeyName, "Edition");
            }
            Boolean improvedInstallerFoundCurrentUser = RegistryHelper.IsKeyPresent(false, false, ImprovedInstallerSubKeyName);
            if (improvedInstallerFoundCurrentUser)
            {
                HealthCheckLogger.Logger.LogToReport("Found improved client installer (MSI, current user)");

            }
            // An HKCU registration is counted only when there is no HKLM one. The HKCU key of an
            // all-users install is the dummy key that AdfdiEnabledChecker checks, not a second
            // installation.
            if (improvedInstallerFoundCurrentUser && !improvedInstallerFoundAllUsers)
            {
                Object versionValue = RegistryHelper.GetKeyValue(false, false, ImprovedInstallerSubKeyName, "Version");
                // An HKCU key without a Version value is not counted as an installation at all.
                if (versionValue != null)
                {
                    AdfdiRegKeys.Add(ImprovedInstallerSubKeyName);
                    ++numInstallations;
                    String version = versionValue.ToString();
                    String productVersion = version.Substring(version.IndexOf('(') + 1).TrimEnd(')');
                    AdfdiVersions.Add(productVersion);
                    AdfdiVersionsString = AdfdiVersionsString + version + "; ";

                    Object editionValue = RegistryHelper.GetKeyValue(false, false, ImprovedInstallerSubKeyName, "Edition");
                } 
                else 
                {
                    HealthCheckLogger.Logger.LogToReport("No version found under HKCU key. Ignored this installation.");
                }
            }

            Boolean legacyInstallerFoundDesigner = RegistryHelper.IsKeyPresent(false, false, LegacyDesignerSubKeyName);
            if (legacyInstallerFoundDesigner)
            {
                HealthCheckLogger.Logger.LogToReport("Found legacy ClickOnce installer - designer.");
                AdfdiRegKeys.Add(LegacyDesignerSubKeyName);
                ++numInstallations;
                // Each entry ends with "; " except the runtime entry, so the trim below also has
                // to handle the case where the runtime entry is absent.
                AdfdiVersionsString += "ClickOnce Designer; ";
            }

            Boolean legacyInstallerFoundRuntime = RegistryHelper.IsKeyPresent(false, false, LegacyRuntimeSubKeyName);
            if (legacyInstallerFoundRuntime)
            {
                HealthCheckLogger.Logger.LogToReport("Found legacy ClickOnce installer - runtime.");
                AdfdiRegKeys.Add(LegacyRuntimeSubKeyName);
                ++numInstallations;
                AdfdiVersionsString += "ClickOnce Runtime";
            }

            // Example: "12.2.1 (x); ClickOnce Designer; " becomes "12.2.1 (x); ClickOnce
            // Designer". Trim removes the trailing space first, and then the dangling ';' is
            // removed.
            AdfdiVersionsString = AdfdiVersionsString.Trim().TrimEnd(';');
            Item.VersionString = AdfdiVersionsString;
            // Leftover VSTA registrations are looked for only when no ClickOnce key is present,
            // because the legacy VSTA entries would otherwise belong to a live ClickOnce install.
            if (legacyInstallerFoundDesigner == false && legacyInstallerFoundRuntime == false)
            {
                m_leftoverRegKeys = GetLegacyLeftoverRegistrySubKeyNames();
            }

            // Zero installations and no leftovers keep the "Not found" texts that
            // InitializeItemResult set.
            if (numInstallations == 1)
            {
                Item.Result = HealthCheckResult.Succeeded;
                Item.Comment = FormResources.InstalledSuccessComment;
                Item.EnglishComment = "Installed";
                Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiInstalledSuccessHelpText, "ADF Desktop Integration",
                    AdfdiVersionsString);
            }
            else if (numInstallations > 1)
            {
                // More than one installation keys - Failed
                Item.Comment = FormResources.AdfdiInstalledMultipleFailureComment;
                Item.EnglishComment = "Multiple versions found";
                Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiInstalledMultipleFailureHelpText, "ADF Desktop Integration",
                    AdfdiVersionsString, "ADF Desktop Integration");
            }
            else if (m_leftoverRegKeys.Count > 0)
            {
                // Not found, but found leftovers - not Failed status
                m_leftoverRegistryFound = true;
                Item.Comment = FormResources.AdfdiInstalledLeftoverKeysFailureComment;
                Item.EnglishComment = "Leftover registry keys found";
                Item.HelpText = StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.AdfdiInstalledLeftoverKeysFailureHelpText, "ADF Desktop Integration");
            }
        }

        /// <summary>
        /// Attempts to delete leftover reg keys found by the AdfdiInstallationChecker
        /// </summary>
        private void FixAdfdiLeftoverKeysFound()
        {
            if (m_leftoverRegistryFound == false)
            {
                return;
            }
            if (MessageHelper.ShowMessage(StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ConfirmDeleteLeftoverKeysPrompt, "ADF Desktop Integration", "ADF Desktop Integration"),
                StringHelper.SafeFormat(oracle.adf.client.windows.excel.tools.healthcheck.res.FormResources.ConfirmDeleteLeftoverKeysTitle, "ADF Desktop Integration"),
                MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                HealthCheckLogger.Logger.LogToReport(String.Empty);
                HealthCheckLogger.Logger.LogToReport("Attempting to delete leftover registry keys");
                foreach (String leftoverKey in m_leftoverRegKeys)
                {
                    // Deletion always targets HKCU, matching the hive
                    // GetLegacyLeftoverRegistrySubKeyNames read from.
                    RegistryHelper.DeleteKey(false, LegacyLeftoverRegistryParentKeyName, leftoverKey);
                }
                HealthCheckLogger.Logger.LogToReport("Completed attempt to delete leftover registry keys");
            }
        }

        /// <summary>
        /// Iterates over known keys to find any leftovers from previous ADFdi installations
        /// </summary>
        /// <returns>List of leftover ADFdi keys</returns>
        private static List<String> GetLegacyLeftoverRegistrySubKeyNames()
        {
            RegistryKey legacyLeftoverRegistryParentKey = null;
            RegistryKey legacyLeftoverRegistryChildKey = null;
            List<String> leftoverRegKeys = new List<String>();
            String childLeftoverRegKeyPath = String.Empty;
            const string RegKeyValueName = "ProductName";

            try
            {
                // Read HKCU only (no need for HKLM)
                legacyLeftoverRegistryParentKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(LegacyLeftoverRegistryParentKeyName, true);

                if (legacyLeftoverRegistryParentKey != null)
                {
                    HealthCheckLogger.Logger.LogToReport("Key {0} exists.", legacyLeftoverRegistryParentKey.Name);
                    foreach (String legacyLeftoverRegistryChildKeyName in legacyLeftoverRegistryParentKey.GetSubKeyNames())
                    {
                        childLeftoverRegKeyPath = String.Format(@"{0}\{1}", LegacyLeftoverRegistryParentKeyName, legacyLeftoverRegistryChildKeyName);
                        legacyLeftoverRegistryChildKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(childLeftoverRegKeyPath, true);

                        if (legacyLeftoverRegistryChildKey != null)
                        {
                            HealthCheckLogger.Logger.LogToReport("Checking key {0}.", legacyLeftoverRegistryChildKey.Name);

                            Object leftoverProductName = legacyLeftoverRegistryChildKey.GetValue(RegKeyValueName);
                            if (leftoverProductName != null)
                            {
                                String productNameString = leftoverProductName.ToString();

                                foreach (String productName in ProductNameForSearch)
                                {
                                    // The match is case-sensitive and by substring, unlike the
                                    // lowercased match used for DisabledItems.
                                    if (productNameString.IndexOf(productName) >= 0)
                                    {
                                        HealthCheckLogger.Logger.LogToReport(StringHelper.SafeFormat("Leftover key found: {0} with ProductName={1}", 
                                            legacyLeftoverRegistryChildKey.Name, productNameString));
                                        // Only the child key name is stored, and the delete joins
                                        // it onto LegacyLeftoverRegistryParentKeyName again.
                                        leftoverRegKeys.Add(legacyLeftoverRegistryChildKeyName);
                                        break;
                                    }
                                }
                            }
                            legacyLeftoverRegistryChildKey.Close();
                            // The reference is cleared after Close so the finally block does not
                            // close the same child key a second time.
                            legacyLeftoverRegistryChildKey = null;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                String errMessage = "Unable to check leftover registry keys";
                HealthCheckLogger.Logger.LogToReport(ex.Message);
                HealthCheckLogger.Logger.LogToReport(ex.StackTrace);

                // Throw a custom HealthCheckException if the registry operation fails. If this exception isn't
                // caught, we shutdown the health check 
                throw new RegistryOperationFailedException(errMessage);
            }
            finally
            {
                if (legacyLeftoverRegistryParentKey != null)
                {
                    legacyLeftoverRegistryParentKey.Close();
                }
                if (legacyLeftoverRegistryChildKey != null)
                {
                    legacyLeftoverRegistryChildKey.Close();
                }
            }
            return leftoverRegKeys;
        }

        /// <summary>
        /// Determines whether the version corresponding key is under the HKCU or HKLM
        /// </summary>
        /// <param name="adfdiRegKey"> the registry key path for the given Adfdi installation </param>
        /// <returns> true iff installed for all users (is under HKLM) </returns>
        internal Boolean IsInstalleForAllUsers(String adfdiRegKey)
        {
            // the only case there will be a HKLM installation keys is when installed for all users
            // (no check of subkey details at this point since those are localized)
            return (adfdiRegKey == ImprovedAllUsersInstallerSubKeyName);
        }

        #endregion Private methods
    }
}
