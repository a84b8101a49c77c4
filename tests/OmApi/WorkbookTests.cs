/*
 * Round-trips the data the library keeps in a workbook through a real .xlsx file. The constructor
 * starts the headless ExcelApplication and saves an empty workbook at a unique temp path. Each
 * test opens that file and writes through the library's classes, then SaveAndReopen persists and
 * reopens it, so the asserts read what was saved rather than objects still in memory. Dispose
 * quits the application and deletes the file. The Excel collection runs these tests one at a time
 * because only one application instance exists per process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using oracle.adf.client.windows.excel.common;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.compdef.cache;
using oracle.adf.client.windows.excel.common.style;
using ExcelOMUtils = oracle.adf.client.windows.excel.common.util.ExcelOMUtils;
using oracle.adf.client.windows.excel.common.workbook;
using Excel = Microsoft.Office.Interop.Excel;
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
        /// <summary>
        /// A new name for each test instance keeps leftover or concurrent files from colliding.
        /// </summary>
        private readonly string m_path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");

        public WorkbookTests()
        {
            // The application is created before anything reaches ClientContext.Application or
            // ExcelApplication.Instance.
            ExcelApplication.CreateHeadlessInstance(false);
            var plain = ClientContext.Application.Workbooks.Add(Type.Missing);
            plain.SaveAs(m_path);
            // Closed so that each test starts by opening the saved file itself.
            plain.Close(false, Type.Missing, Type.Missing);
        }

        public void Dispose()
        {
            // Quitting first releases the open workbook, so the file can then be deleted.
            ExcelApplication.QuitInstance();
            File.Delete(m_path);
        }

        private ExcelWorkbook SaveAndReopen(ExcelWorkbook workbook)
        {
            // Close(false) discards unsaved changes, so the Save call is what persists them.
            // Callers must replace their reference with the returned workbook.
            workbook.InteropWorkbook.Save();
            workbook.Close(false);
            return ExcelApplication.Instance.OpenWorkbook(m_path, true);
        }

        [Fact]
        public void ParameterSheetIsSavedAndReadBack()
        {
            ExcelWorkbook workbook = ExcelApplication.Instance.OpenWorkbook(m_path, true);
            // A newly saved workbook is not enabled until InitializeNewWorkbook has laid out the
            // parameter sheet.
            Assert.False(WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook));

            ParameterSheet.InitializeNewWorkbook(workbook);
            var written = new WorkbookStartupInfo(workbook);
            written.Mode = StartupMode.Runtime;
            written.AppRoot = "http://host:7101/app";
            written.Parameters = new Dictionary<string, string> { { "Region", "EMEA" } };
            written.PublishedVersion = "2026-12-13 23:50";

            workbook = SaveAndReopen(workbook);
            Assert.True(WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook));
            var read = new WorkbookStartupInfo(workbook);
            Assert.Equal(StartupMode.Runtime, read.Mode);
            // Runtime mode is stored as the raw text RT, which RawMode reads back unparsed.
            Assert.Equal("RT", read.RawMode);
            Assert.Equal("http://host:7101/app", read.AppRoot);
            Assert.Equal("EMEA", read.Parameters["Region"]);
            Assert.Equal("2026-12-13 23:50", read.PublishedVersion);
            // The test never sets either version, so these values come from the library's own
            // initialization.
            Assert.Equal("1", read.WorkbookFormatVersion);
            Assert.Equal("1", ParameterSheet.GetLayoutVersion(workbook));
        }

        [Fact]
        public void WorkbookDefinitionIsStoredSavedAndReadBackWithOverflowRows()
        {
            ExcelWorkbook workbook = ExcelApplication.Instance.OpenWorkbook(m_path, true);
            var manager = new CompDefCacheManager(workbook);
            manager.GetOrCreateWorkbookDefCache();
            // 40000 characters is more than one Excel cell holds (32767), so the definition has to
            // be split across overflow rows. Comparing the whole label checks that they are joined
            // back together.
            string longLabel = new string('x', 40000);
            var label = new CellLabel(CompDefInit.New) { OriginAddress = "B2", Label = new LabelExpression(longLabel) };
            var sheetDef = new Worksheet(CompDefInit.New) { Components = new CellComponent[] { label } };
            manager.WritePopulatedWorksheetDef(workbook.ActiveSheet, sheetDef, new HashSet<string>());

            workbook = SaveAndReopen(workbook);
            Workbook read = new CompDefCacheManager(workbook).GetPopulatedWorkbookDef();
            Worksheet readSheet = Assert.Single(read.Worksheets);
            // The definition read back is tied to the sheet by its Excel name.
            Assert.Equal(workbook.ActiveSheet.Name, readSheet.ExcelSheetName);
            var readLabel = Assert.IsType<CellLabel>(Assert.Single(readSheet.Components));
            Assert.Equal(longLabel, readLabel.Label.Value);
            Assert.Equal("B2", readLabel.OriginAddress);

            // the name the export finds a table by covers its columns and one row
            var table = new Table(CompDefInit.New) { ComponentID = "Emps", OriginAddress = "B4" };
            table.Columns = new[] { new TableColumn(CompDefInit.New) { ID = "Empno" }, new TableColumn(CompDefInit.New) { ID = "Ename" } };
            sheetDef = new Worksheet(CompDefInit.New) { Components = new CellComponent[] { table } };
            new CompDefCacheManager(workbook).WritePopulatedWorksheetDef(workbook.ActiveSheet, sheetDef, new HashSet<string>());
            // From origin B4, two columns span B and C, and one row gives B4:C4.
            Assert.Equal("B4:C4", ExcelRange.Wrap(workbook.InteropWorkbook.Names.Item("Emps", Type.Missing, Type.Missing).RefersToRange).Address);
        }

        [Fact]
        public void BlockWithMoreRowsThanColumnsGivesItsFirstRow()
        {
            ExcelWorkbook workbook = ExcelApplication.Instance.OpenWorkbook(m_path, true);
            var sheet = (Excel.Worksheet)workbook.InteropWorkbook.ActiveSheet;
            sheet.get_Range("A1").Value2 = "a";
            sheet.get_Range("B1").Value2 = "b";
            sheet.get_Range("C1").Value2 = "c";
            sheet.get_Range("A4").Value2 = "d";
            // A1:C4 has 3 columns and 4 rows, so only the first row (a, b, c) is returned and d in
            // A4 is left out.
            Assert.Equal(new object[] { "a", "b", "c" }, ExcelOMUtils.Get1dRangeValues(sheet.get_Range("A1:C4")));
        }

        [Fact]
        public void DefaultStylesAreKeptAndTravelThroughAStyleSheet()
        {
            ExcelWorkbook workbook = ExcelApplication.Instance.OpenWorkbook(m_path, true);
            // The default named styles must survive the save, and the label style should come back
            // right-aligned and wrapping.
            StyleManager.InitializeDefaultStyles(workbook.InteropWorkbook);
            workbook = SaveAndReopen(workbook);
            Excel.Style label = workbook.InteropWorkbook.Styles["_ADFDI_LabelStyle"];
            Assert.Equal(Excel.XlHAlign.xlHAlignRight, label.HorizontalAlignment);
            Assert.True(label.WrapText);

            // Export and import as the style sheet commands do, without their file dialogs.
            var sheet = (StyleSheet)Activator.CreateInstance(typeof(StyleSheet), BindingFlags.NonPublic | BindingFlags.Instance,
                null, new object[] { workbook.InteropWorkbook }, null);
            // The XML is written beside the workbook in the temp folder and deleted as soon as it
            // has been read.
            string xmlPath = m_path + ".xml";
            using (var writer = new StreamWriter(xmlPath))
            {
                new XmlSerializer(typeof(StyleSheet)).Serialize(writer, sheet);
            }
            // Deserialize, like the constructor and GenerateNamedStyles, is not public, so it is
            // reached through reflection.
            var imported = (StyleSheet)typeof(StyleSheet).GetMethod("Deserialize", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { xmlPath });
            File.Delete(xmlPath);
            Assert.Contains(imported.Styles, style => style.Name == "_ADFDI_HeaderStyle");

            // The new workbook becomes the active one, which is where the copied style is read
            // from below.
            ClientContext.Application.Workbooks.Add(Type.Missing);
            typeof(StyleSheet).GetMethod("GenerateNamedStyles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(imported, null);
            Excel.Style copy = ExcelApplication.Instance.ActiveWorkbook.InteropWorkbook.Styles["_ADFDI_LabelStyle"];
            Assert.Equal(label.HorizontalAlignment, copy.HorizontalAlignment);
            // Font and fill colors are compared too, so the style sheet must carry more than
            // alignment.
            Assert.Equal(label.Font.Color, copy.Font.Color);
            Assert.Equal(label.Interior.Color, copy.Interior.Color);
        }
    }
}
