using System;
using System.Collections.Generic;
using System.IO;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.compdef.cache;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.om.api;
using Xunit;

namespace Tests.OmApi
{
    /// <summary>
    /// The tests that start the stand-in Excel (one per process at a time) run alone, after the
    /// others; run beside the health check's child processes they kept those from the display.
    /// </summary>
    [CollectionDefinition("Excel", DisableParallelization = true)]
    public class ExcelCollection
    {
    }

    /// <summary>
    /// The data the library keeps in a workbook, written through its own classes on the stand-in
    /// Excel, saved to .xlsx, reopened and read back.
    /// </summary>
    [Collection("Excel")]
    public class WorkbookTests : IDisposable
    {
        private readonly string m_path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");

        public WorkbookTests()
        {
            ExcelApplication.CreateHeadlessInstance(false);
            var plain = ExcelApplication.Instance.InteropApplication.Workbooks.Add(Type.Missing);
            plain.SaveAs(m_path);
            plain.Close(false, Type.Missing, Type.Missing);
        }

        public void Dispose()
        {
            ExcelApplication.QuitInstance();
            File.Delete(m_path);
        }

        private ExcelWorkbook SaveAndReopen(ExcelWorkbook workbook)
        {
            workbook.InteropWorkbook.Save();
            workbook.Close(false);
            return ExcelApplication.Instance.OpenWorkbook(m_path, true);
        }

        [Fact]
        public void ParameterSheetIsSavedAndReadBack()
        {
            ExcelWorkbook workbook = ExcelApplication.Instance.OpenWorkbook(m_path, true);
            Assert.False(WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook));

            WorkbookStartupInfo.EnableWorkbookForAdfdi(workbook);
            var written = new WorkbookStartupInfo(workbook);
            written.Mode = StartupMode.Runtime;
            written.AppRoot = "http://host:7101/app";
            written.Parameters = new Dictionary<string, string> { { "Region", "EMEA" } };
            written.PublishedVersion = "2026-12-13 23:50";

            workbook = SaveAndReopen(workbook);
            Assert.True(WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook));
            var read = new WorkbookStartupInfo(workbook);
            Assert.Equal(StartupMode.Runtime, read.Mode);
            Assert.Equal("RT", read.RawMode);
            Assert.Equal("http://host:7101/app", read.AppRoot);
            Assert.Equal("EMEA", read.Parameters["Region"]);
            Assert.Equal("2026-12-13 23:50", read.PublishedVersion);
            Assert.Equal("1", read.WorkbookFormatVersion);
            Assert.Equal("1", ParameterSheet.GetLayoutVersion(workbook));
        }

        [Fact]
        public void WorkbookDefinitionIsStoredSavedAndReadBackWithOverflowRows()
        {
            ExcelWorkbook workbook = ExcelApplication.Instance.OpenWorkbook(m_path, true);
            var manager = new CompDefCacheManager(workbook);
            manager.GetOrCreateWorkbookDefCache();
            string longLabel = new string('x', 40000);
            var label = new CellLabel(CompDefInit.New) { OriginAddress = "B2", Label = new LabelExpression(longLabel) };
            var sheetDef = new Worksheet(CompDefInit.New) { Components = new CellComponent[] { label } };
            manager.WritePopulatedWorksheetDef(workbook.ActiveSheet, sheetDef, new HashSet<string>());

            workbook = SaveAndReopen(workbook);
            Workbook read = new CompDefCacheManager(workbook).GetPopulatedWorkbookDef();
            Worksheet readSheet = Assert.Single(read.Worksheets);
            Assert.Equal(workbook.ActiveSheet.Name, readSheet.ExcelSheetName);
            var readLabel = Assert.IsType<CellLabel>(Assert.Single(readSheet.Components));
            Assert.Equal(longLabel, readLabel.Label.Value);
            Assert.Equal("B2", readLabel.OriginAddress);
        }
    }
}
