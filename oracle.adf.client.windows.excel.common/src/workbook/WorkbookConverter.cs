using System;
using System.IO;
using System.Windows.Forms;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.ui;
using ERR = oracle.adf.client.windows.excel.common.res.ExcelCommonErrors;
using LOG = oracle.adf.client.windows.common.logging.Logger;
using OMU = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using RES = oracle.adf.client.windows.excel.common.res.ExcelCommonResources;
using UI = oracle.adf.client.windows.common.ui;
using ExcelApi = Microsoft.Office.Interop.Excel;
using Vsto = Microsoft.VisualStudio.Tools.Applications;
using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// Supports migrating and enabling workbooks for ADFdi
    /// </summary>
    public static class WorkbookConverter
    {
        #region enableWorkbook and migrateWorkbookForAdfdi

        /// <summary>
        /// Enables or migrates a plain or doc-level workbook to be an ADFdi workbook. Doesn't support migrating
        /// DLS doc-lvl workbooks.
        /// </summary>
        /// <param name="workbook">the Excel workbook object to enable or migrate</param>
        /// <returns>the (possibly re-opened) workbook object, null if failure or unsupported workbook type</returns>
        public static ExcelApi.Workbook EnableWorkbook(ExcelApi.Workbook workbook)
        {
            // detect the rightws sheet(s) to call for specific types  of enablement
            WorkbookType wb = new WorkbookType(workbook);
            // Anything other than Alai, Dls or PlainXls is logged and returns null rather than
            // throwing.
            WorkbookTypeValue type = wb.Value;
            switch (type)
            {
                case WorkbookTypeValue.Alai:
                    // Enabling an already-enabled workbook is treated as an error, not a no-op.
                    throw new AdfdiException("workbook: " + workbook.Name + " is already enabled for ADFdi");
                case WorkbookTypeValue.Dls:
                    // migrate a dls doc-level workbook to an alai doc-level workbook
                    return MigrateDocLevelWorkbook(workbook);
                case WorkbookTypeValue.PlainXls:
                    // most likely and xls workbook, try to enable it, prompting the user to confirm their action
                    return EnablePlainWorkbook(workbook);
                default:
                    LOG.CommonLogger.LogVerbose("unexpected type: {0} in workbook: {1}", type.ToString(), workbook.Name);
                    return null;
            }   // case
        }   // enableWorkbook

        #endregion

        #region generic -level 1 enable

        /// <summary>   
        /// Plain worbook needs an extra confirm at this time
        /// </summary>
        private static ExcelApi.Workbook EnablePlainWorkbook(ExcelApi.Workbook workbook)
        {
            //do everything here and return the updated wb object
            string prompt = MsgUtils.SafeFormat(RES.EnablePlainWorkbookPrompt, "Oracle ADF 11g Desktop Integration");
            string caption = RES.EnableWorkbookCaption;
            // Declining returns null and leaves the workbook untouched.
            var response = MsgUtils.Message(prompt, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (response != DialogResult.Yes)
            {
                return null;
            }

            // The same workbook object is returned; a plain workbook is never closed or reopened.
            WorkbookStartupInfo.EnableWorkbookForAdfdi(workbook);

            return workbook;
        }   // enablePlainWorkbook


        #endregion

        #region doc -level, this builds on top of the generic enable a bit

        /// <summary>
        /// Migrate an Adfdi69 doc level workbook.
        /// </summary>
        private static ExcelApi.Workbook MigrateDocLevelWorkbook(ExcelApi.Workbook workbook)
        {
            try
            {
                // Read-only state decides both the prompt text and whether the result goes to a
                // new file.
                bool isReadOnly = workbook.ReadOnly;
                ExcelApi.Application app = workbook.Application;

                // give the end-user a chance to bail before we do any modifications
                string prompt = MsgUtils.SafeFormat(isReadOnly ? RES.MigrateWorkbookWithSavePrompt : RES.MigrateWorkbookPrompt,
                                                   "Oracle ADF 11g Desktop Integration");
                string caption = RES.MigrateWorkbookCaption;
                var response = MsgUtils.Message(prompt, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1);
                // The prompt comes before any change, so answering No leaves the file unchanged.
                if (response != DialogResult.Yes)
                {
                    return null;
                }

                string oldFilePath = workbook.FullName;

                // check we can and should migrate it
                if (isReadOnly && IsRemoteNonFilePath(oldFilePath))
                {
                    string message = MsgUtils.SafeFormat(
                        RES.MigrateUnableToMigrateReadOnly, workbook.Name);
                    string mcaption = RES.MigrateWorkbookCaption;
                    MsgUtils.Message(message, mcaption, MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                    return null;
                }

                // ask for a new name if supposed to save
                if (isReadOnly)
                {
                    // ask user to save new workbook
                    oldFilePath = GetNewFilePath(oldFilePath);
                    // A cancelled Save As dialog returns null and aborts before anything is
                    // written.
                    if (oldFilePath == null)
                    {
                        // bail out
                        return null;
                    }
                }

                // The pane and solution property are removed before saving so the written file no
                // longer carries them.
                SuppressDocActionsPane(workbook);
                if (isReadOnly)
                {
                    // The target is deleted first because SaveCopyAs writes over the chosen path.
                    System.IO.File.Delete(oldFilePath);
                    workbook.SaveCopyAs(oldFilePath);
                    // Closing without saving keeps the read-only original as it was.
                    workbook.Close(false, Type.Missing, Type.Missing);
                }
                else
                {
                    workbook.Save();
                    workbook.Close(false, Type.Missing, Type.Missing);
                }

                // The old COM reference is dead after Close and must not be used again.
                workbook = null;

                // remove solution configuration
                if (Vsto.ServerDocument.IsCustomized(oldFilePath))
                {
                    // The VSTO customization is stripped from the file on disk while the workbook
                    // is closed.
                    Vsto.ServerDocument.RemoveCustomization(oldFilePath);
                }

                // reopen customized workbook
                bool appEventsEnabled = app.EnableEvents;
                try
                {
                    // Events are turned off during reopen so workbook-open handlers do not run on
                    // the half-migrated file; finally restores them even if opening throws.
                    if (appEventsEnabled)
                    {
                        app.EnableEvents = false;
                    }
                    workbook = OMU.OpenWorkbook(app, oldFilePath, true);
                }
                finally
                {
                    // restore events
                    if (appEventsEnabled)
                    {
                        app.EnableEvents = true;
                    }
                }   // try..finally

                // errors in this section do not revert the workbook back into an Excel-only state.
                // it retains its customization and add-in state but is not registered as an ADFdi workbook

                WorkbookStartupInfo.EnableWorkbookForAdfdi(workbook);

                // save the migrated workbook
                workbook.Save();
                return workbook;
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user and the method returns null, possibly after the
                // file has already been changed.
                MsgUtils.ReportError(ex);
            }
            return null;
        }       // MigrateDocLevelWorkbook

        /// <summary>
        /// Shows the SaveAs file dialog for a new file path.
        /// </summary>
        /// <param name="filePath"> current file path. </param>
        /// <returns>the new file path</returns>
        private static string GetNewFilePath(string filePath)
        {
            // split out name from path and offer it to the user as a suggestion
            var oldExtension = Path.GetExtension(filePath);
            var startPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string filename = DialogUtils.ShowWorkbookSaveAsDialog(RES.MigrateWorkbookSaveAsCaption,
                startPath, oldExtension);
            LOG.CommonLogger.LogVerbose("got path to new file: {0}", filename);
            return filename;
        }   // getNewFile

        #endregion

        #region misc methods

        /// <summary>
        /// Suppresses the workbook document actions task pane if this is a 2007 doc level workbook.
        /// </summary>
        /// <param name="workbook">the Excel workbook object for the document</param>
        /// <returns>true if the task pane was removed or false</returns>
        private static bool SuppressDocActionsPane(ExcelApi.Workbook workbook)
        {
            try
            {
                ExcelApi.Application app = workbook.Application;
                // Hides the document actions pane in the running application, not only for this
                // workbook.
                app.CommandBars[DIConstants.ExcelTaskPaneCommandBar].Visible = false;
                app.DisplayDocumentActionTaskPane = false;

                // now get rid of the custom document property
                var properties = workbook.CustomDocumentProperties as Microsoft.Office.Core.DocumentProperties;
                Microsoft.Office.Core.DocumentProperty prop;
                try
                {
                    // The property collection throws ArgumentException for a missing name, which
                    // is how absence is detected.
                    prop = properties["Solution ID"];
                }
                catch (ArgumentException)
                {
                    // not a doc-lvl sheet, or not a 2007 workbook
                    return false;
                }

                const string dol2007WorkbookSolutionId = "{15727DE6-F92D-4E46-ACB4-0E2C58B31A18}";
                // Only this one solution ID is removed; any other value of the property is left in
                // place.
                if (dol2007WorkbookSolutionId.Equals(prop.Value))
                {
                    // have seen this fail for certain unknown read-only cases
                    // the doc will not have saved the property thus it must no longer exist and should be ignored.
                    prop.Delete();

                    return true;
                }
                // unknown custom doc property, ignore and continue
            }
            catch (Exception ex)
            {
                MsgUtils.ReportError(ex);
            }
            return false;
        }   // addAssignPaneIfNecessary

        /// <summary>
        /// Returns true if the passed in path is a non-file URI
        /// </summary>
        /// <param name="filePath">the full path of the file to check</param>
        /// <returns>true if the path indicates a non-file URI</returns>
        private static bool IsRemoteNonFilePath(string filePath)
        {
            Uri uri;
            bool parsed = Uri.TryCreate(filePath, UriKind.Absolute, out uri);
            // A plain local path such as C:\a.xls parses as a file URI and returns false; a path
            // that cannot be parsed also returns false.
            if (parsed && !uri.IsFile)
            {
                return true;
            }
            return false;
        }
        #endregion

    }       // class WorkbookConverter
}           // namespace
