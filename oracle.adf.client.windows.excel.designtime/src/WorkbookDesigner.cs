using System;
using System.Threading;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.compdef.cache;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.om.api;

namespace oracle.adf.client.windows.excel.designtime
{
    /// <summary>
    /// The design time of one workbook: it holds the workbook's definition (creating one for a
    /// workbook that has none) and starts test mode by storing the test mode as the workbook's mode
    /// before the add-in re-reads it.
    /// </summary>
    internal sealed class WorkbookDesigner : IDisposable
    {
        private static int s_count;

        private readonly ExcelWorkbook m_workbook;
        private readonly Action m_enterTestMode;
        private readonly WorkbookStartupInfo m_startupInfo;

        /// <summary>The restart callback is for designer screens that need the add-in to start the
        /// designer again; none is part of this client.</summary>
        internal WorkbookDesigner(ExcelWorkbook workbook, Action enterTestMode, WorkbookStartupInfo startupInfo, Func<bool> restart)
        {
            m_workbook = workbook;
            m_enterTestMode = enterTestMode;
            m_startupInfo = startupInfo;
            Reinitialize();
            Interlocked.Increment(ref s_count);
        }

        /// <summary>The number of live designers.</summary>
        internal static int GlobalCount
        {
            get { return s_count; }
        }

        /// <summary>Reads the workbook's definition again, as after returning from test mode.</summary>
        internal void Reinitialize()
        {
            new CompDefCacheManager(m_workbook).GetOrCreateWorkbookDefCache();
            Logger.CommonLogger.LogVerbose("designer initialized for: {0}", m_workbook);
        }

        /// <summary>Stores the test mode as the workbook's mode, then has the add-in enter it.</summary>
        internal void StartTestMode()
        {
            m_startupInfo.Mode = StartupMode.Test;
            m_enterTestMode();
        }

        /// <summary>The workbook is gone; the designer holds nothing of it but the workbook.</summary>
        internal void CleanupOrphan()
        {
        }

        /// <summary>A final workbook can't be edited.</summary>
        internal void ProcessMarkedAsFinal()
        {
            Logger.CommonLogger.LogVerbose("workbook marked as final: {0}", m_workbook);
        }

        public void Dispose()
        {
            Interlocked.Decrement(ref s_count);
        }
    }
}
