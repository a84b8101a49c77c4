using System;
using Excel = Microsoft.Office.Interop.Excel;
using LOG = oracle.adf.client.windows.common.logging.Logger;
using RES = oracle.adf.client.windows.excel.common.res.ExcelCommonResources;
using ERR = oracle.adf.client.windows.excel.common.res.ExcelCommonErrors;
using RU = oracle.adf.client.windows.common.win32.RegistryUtils;
using oracle.adf.client.windows.common.ui;
using System.Windows.Forms;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;

namespace oracle.adf.client.windows.excel.common.util
{
    /// <summary>
    /// Utility methods for working with Excel-specific registry settings and
    /// checking or modifying user level Excel settings.
    /// </summary>
    public static class ExcelRegistryUtils
    {
        /// <summary>
        /// The {0} slot takes Application.Version, so the key path follows the running Excel's
        /// major version rather than a fixed release.
        /// </summary>
        private const String ExcelSecurityKeyPattern = @"Software\Microsoft\Office\{0}\Excel\Security";

        /// <summary>
        /// Utility method wrapper on the safe utility method to use our
        /// localized name (at this point) when prompting the user.
        /// </summary>
        /// <param name="excelApp"></param>
        public static void ConfirmVBOMAccess(Excel.Application excelApp)
        {
            // Any failure here, including registry access errors, is swallowed so the add-in keeps
            // loading.
            try
            {
                SafeConfirmVBOMAccess(excelApp);
            }
            catch (Exception)
            {
                // catch and drop all -- this is NOT critical to function
            }
        }

        /// <summary>
        /// Make sure the current user has opted to allow the VBOM to be
        /// accessed from outside managed code, and if they have not, re-set
        /// their preference to allow it by fiat.  Also puts up a message box
        /// alerting them of this setting change.
        /// </summary>
        /// <param name="excelApp">the running Excel Application instance</param>
        private static void SafeConfirmVBOMAccess(Excel.Application excelApp)
        {
            // Get the current Excel major version and set the key path according to the
            // member pattern.
            String excelSecurityKeyPath = String.Format(ExcelSecurityKeyPattern, excelApp.Version);

            // localized regsitry value key, unlocalized value (AccessVBOM)
            // hardcoded for readability and vba/dotnet integration

            String title = RES.VBOMAccessTitle;

            object value;
            // A failed read warns the user and returns without prompting, since the current state
            // is unknown.
            bool success = RU.TryGetCurrentUserRegistryValue(excelSecurityKeyPath, "AccessVBOM", out value);

            if (!success)
            {
                String message = ERR.CannotVerifyVBOMAccessWarning.GetMessage(new object[] { "Oracle ADF 11g Desktop Integration" });
                MsgUtils.ReportWarning(title, message);
                return;
            }

            // A missing or non-numeric value converts to 0 and is treated the same as access being
            // off.
            int vbomSetting = CommonUtils.SafeConvertToInt(value, 0);
            // Only the exact value 1 counts as enabled; any other number leads to the prompt.
            if (vbomSetting != 1)
            {
                string prompt = string.Format(RES.VBOMAccessAsk, "Oracle ADF 11g Desktop Integration");
                // The default button is Yes, so pressing Enter accepts the change.
                DialogResult updateSetting = MsgUtils.Message(prompt, title, MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                // updating setting
                if ((updateSetting == DialogResult.Yes)
                    && RU.SetCurrentUserRegistryValue(excelSecurityKeyPath, "AccessVBOM", 1))
                {
                    // Success is only logged; the user sees a message box only when the change is
                    // declined or fails.
                    LOG.CommonLogger.LogInfo(RES.VBOMAccessActivated);
                    return;
                }

                // update failed
                String message = ERR.CannotActivateVBOMAccessError.GetMessage(new object[] { "Oracle ADF 11g Desktop Integration" });
                // Both a "No" answer and a failed registry write end here with the same error.
                MsgUtils.ReportError(title, message);
            }
        }   // SafelyConfirmVbomAccess
    }       // ExcelRegistryUtils
}           // namespace
