using System;
using System.IO;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.compdef.cache;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.om.api;

namespace Examples
{
    /// <summary>
    /// Opens a workbook through om.api on the stand-in Excel, integrates it when it is not yet
    /// (parameter sheet and a workbook definition with one for its first sheet in _ADFDI_Metadata:
    /// ribbon commands Refresh and Edit (the web page edit.jspx in a dialog), and a cell B2 whose double-click saves),
    /// prints whether it was integrated, its mode and its definition as XML, and saves it.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: WorkbookDefinition <in.xlsx> <out.xlsx>");
                return 2;
            }
            ExcelApplication.CreateHeadlessInstance(false);
            try
            {
                ExcelWorkbook workbook = ExcelApplication.Instance.OpenWorkbook(Path.GetFullPath(args[0]), true);
                bool integrated = WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook);
                ExcelWorksheet firstSheet = workbook.ActiveSheet;
                if (!integrated)
                {
                    ParameterSheet.InitializeNewWorkbook(workbook);
                    new WorkbookStartupInfo(workbook).Mode = StartupMode.Designtime;
                }
                var manager = new CompDefCacheManager(workbook);
                if (manager.WorkbookDefCache == null)
                {
                    manager.GetOrCreateWorkbookDefCache();
                    manager.InsertWorksheetDefCache(firstSheet, new Worksheet(CompDefInit.New) { MenuItems = new[] { Command("Refresh", new WorksheetMethod(WorksheetMethodType.DownSync)), Command("Edit", new Dialog(CompDefInit.New) { Page = new DialogPage { Page = "edit.jspx" } }) } });
                    var cell = new CellOutputText(CompDefInit.New);
                    cell.OutputText.DoubleClickActionSet = Command("Save", new WorksheetMethod(WorksheetMethodType.UpSync)).SelectActionSet;
                    manager.AddNewComponentToStorage(cell, firstSheet.GetRange("B2"));
                }
                Console.WriteLine("Integrated: {0}", integrated ? "yes" : "no");
                Console.WriteLine("Mode: {0}", new WorkbookStartupInfo(workbook).Mode);
                Console.WriteLine(DefinitionPrinter.ToXml(workbook, manager));
                workbook.InteropWorkbook.SaveAs(Path.GetFullPath(args[1]));
                workbook.Close(false);
                return 0;
            }
            finally
            {
                ExcelApplication.QuitInstance();
            }
        }

        /// <summary>A worksheet ribbon command whose action set runs the action.</summary>
        private static WorksheetMenuItem Command(string id, oracle.adf.client.windows.excel.common.compdef.Action action)
        {
            var command = new WorksheetMenuItem(CompDefInit.New) { ID = id, Label = new LabelExpression(id) };
            command.SelectActionSet.Actions = new[] { action };
            return command;
        }

        /// <summary>The library's exporter, writing the definition to a temporary file that is read back.</summary>
        private sealed class DefinitionPrinter : MetadataExporter
        {
            private DefinitionPrinter(ExcelWorkbook workbook, CompDefCacheManager manager) : base(workbook, manager)
            {
            }

            internal static string ToXml(ExcelWorkbook workbook, CompDefCacheManager manager)
            {
                string path = Path.GetTempFileName();
                try
                {
                    new DefinitionPrinter(workbook, manager).Export(path);
                    return File.ReadAllText(path);
                }
                finally
                {
                    File.Delete(path);
                }
            }
        }
    }
}
