/*
 * Publishes an ADFdi workbook by driving a headless Excel instance: PublishWorkbook checks the
 * source path, starts Excel, disconnects the ADFdi COM add-ins, opens the workbook, checks that it
 * is ADFdi-enabled and passes it to CommandLinePublishHelper. The three Disabled flags are state
 * shared between DisableAdfdiAddins and EnableAdfdiAddins, so the restore step reconnects only
 * add-ins that this instance disconnected. The finally block closes the workbook, restores the
 * add-ins and quits Excel, in that order.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.designtime;
using oracle.adf.client.windows.excel.om.api;

using Logger = oracle.adf.client.windows.common.logging.Logger;
using oracle.adf.client.windows.excel.tools.publish.res;

namespace oracle.adf.client.windows.excel.tools.publish
{
    internal sealed class WorkbookPublisher
    {
        #region Private Members

        /// <summary>
        /// Set by DisableAdfdiAddins only when it disconnects the designer add-in; false means that
        /// add-in was already disconnected or not found, and it is then left alone.
        /// </summary>
        private bool DesignerAddinDisabled
        {
            get;
            set;
        }

        /// <summary>
        /// Same rule as DesignerAddinDisabled, for the runtime add-in.
        /// </summary>
        private bool RuntimeAddinDisabled
        {
            get;
            set;
        }

        /// <summary>
        /// Same rule, for the unified add-in.
        /// </summary>
        private bool UnifiedAddinDisabled
        {
            get;
            set;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Exceptions raised inside the try block leave as XmrException: the tool's own types pass
        /// through, and anything else is wrapped in UnexpectedPublishException together with the
        /// source path.
        /// </summary>
        internal void PublishWorkbook(string sourceWorkbookFilepath, string publishedWorkbookFilepath)
        {
            // Checked before Excel starts, so a relative path fails without launching Excel or
            // touching any add-in.
            if (!System.IO.Path.IsPathRooted(sourceWorkbookFilepath))
                throw new PublishToolErrors.SourcePathRelativeException(sourceWorkbookFilepath);

            ExcelWorkbook workbook = null;

            try
            {
                // Excel must be running before its add-ins can be listed, and the add-ins are
                // disconnected before OpenWorkbook so that none of them loads with the workbook.
                ExcelApplication.CreateHeadlessInstance(false);
                DisableAdfdiAddins();
                // avoid caching of design-time workbook
                workbook = ExcelApplication.Instance.OpenWorkbook(sourceWorkbookFilepath, true);

                // A workbook that is not ADFdi-enabled stops here, and the finally block still
                // closes it and quits Excel.
                if (!WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook))
                {
                    throw new PublishToolErrors.WorkbookNotEnabledException(sourceWorkbookFilepath, "Oracle ADF Desktop Integration");
                }

                // The helper gets the opened workbook and the output path.
                PublishHelper helper = new CommandLinePublishHelper(workbook, publishedWorkbookFilepath);
                helper.Publish();

            }
            catch (PublishToolErrors.WorkbookNotEnabledException)
            {
                // Rethrown unchanged so Main logs the exception's own error code rather than a
                // wrapped one.
                throw;
            }
            catch (XmrException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Anything else is wrapped, with the source path as its message argument.
                throw new PublishToolErrors.UnexpectedPublishException(ex, sourceWorkbookFilepath);
            }
            finally
            {
                // The workbook is closed before the add-ins are reconnected, and it is skipped
                // when opening never succeeded.
                if (workbook != null)
                {
                    workbook.Close(false);
                    workbook = null;
                }

                // Runs after failures too, so add-ins disconnected above are reconnected.
                EnableAdfdiAddins();

                // QuitExcel logs its own errors instead of throwing, so a failed quit cannot hide
                // an exception from publishing.
                QuitExcel();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Enable add-ins
        /// </summary>
        private void EnableAdfdiAddins()
        {
            try
            {
                // Make sure ADFdi COM Add-ins are enabled.
                foreach (OfficeComAddin addin in ExcelApplication.Instance.ComAddins)
                {
                    // An add-in is reconnected only when it is currently disconnected and this run
                    // disconnected it; the runtime and unified checks below follow the same rule.
                    if (addin.Id.Equals("adfdi-excel-addin", StringComparison.OrdinalIgnoreCase) && !addin.Connect)
                    {
                        if (this.DesignerAddinDisabled)
                        {
                            addin.Connect = true;
                        }
                    }

                    if (addin.Id.Equals("adfdi-excel-addin-runtime", StringComparison.OrdinalIgnoreCase) && !addin.Connect)
                    {
                        if (this.RuntimeAddinDisabled)
                        {
                            addin.Connect = true;
                        }
                    }

                    if (addin.Id.Equals("Oracle.AdfdiExcelAddin", StringComparison.OrdinalIgnoreCase) && !addin.Connect)
                    {
                        if (this.UnifiedAddinDisabled)
                        {
                            addin.Connect = true;
                        }
                    }
                }
            }
            // Same COM error as in DisableAdfdiAddins; nothing to restore in that case.
            catch (COMException ce)
            {
                // For this COM error code the method returns quietly, leaving any later add-ins in
                // the list unvisited; any other COM error is rethrown.
                if (ce.ErrorCode == -2146827284)
                {
                    return;
                }

                throw;
            }
        }

        /// <summary>
        /// Disable all add-ins so no ADFdi add-ins will be loaded when the publish tool opens the workbook
        /// </summary>
        private void DisableAdfdiAddins()
        {
            try
            {
                // Disable ADFdi COM Add-ins.
                foreach (OfficeComAddin addin in ExcelApplication.Instance.ComAddins)
                {
                    // A connected add-in is disconnected and its flag is set; one that is already
                    // disconnected leaves its flag false, so EnableAdfdiAddins will not turn it
                    // on.
                    if (addin.Id.Equals("adfdi-excel-addin", StringComparison.OrdinalIgnoreCase))
                    {
                        if (addin.Connect)
                        {
                            addin.Connect = false;
                            this.DesignerAddinDisabled = true;
                        }
                    }

                    if (addin.Id.Equals("adfdi-excel-addin-runtime", StringComparison.OrdinalIgnoreCase))
                    {
                        if (addin.Connect)
                        {
                            addin.Connect = false;
                            this.RuntimeAddinDisabled = true;
                        }
                    }

                    if (addin.Id.Equals("Oracle.AdfdiExcelAddin", StringComparison.OrdinalIgnoreCase))
                    {
                        if (addin.Connect)
                        {
                            addin.Connect = false;
                            this.UnifiedAddinDisabled = true;
                        }
                    }
                }
            }
            // Error not surfaced when publishing a workbook with 32-bit Excel if there are 64-bit add-ins
            catch (COMException ce)
            {
                // Returning here keeps any flags already set, so those add-ins are still restored
                // later; add-ins after the failing one stay as they were.
                if (ce.ErrorCode == -2146827284)
                {
                    return;
                }

                throw;
            }
        }

        /// <summary>
        /// Kill the excel process even if no workbooks are loaded
        /// </summary>
        private static void QuitExcel()
        {
            try
            {
                // Called even when no workbook was opened, so the headless instance started by
                // PublishWorkbook is shut down.
                ExcelApplication.QuitInstance();
            }
            catch (Exception ex)
            {
                Logger.CommonLogger.LogError(ex, "Unable to quit excel");
            }
        }
        #endregion
    }
}
