using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.excel.client;
using oracle.adf.client.windows.excel.client.automation;
using oracle.adf.client.windows.excel.common;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.compdef.cache;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.om.api;
using CompDefAction = oracle.adf.client.windows.excel.common.compdef.Action;
using Range = Microsoft.Office.Interop.Excel.Range;
using Workbook = Microsoft.Office.Interop.Excel.Workbook;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;
using Timer = System.Windows.Forms.Timer;

namespace Tests.AddIn
{
    /// <summary>
    /// The add-in as Excel loads it, for a test body run in a child process (Child.Run: the
    /// add-in's WorkbookManager and ExcelApplication are one per process): the stand-in Excel, the
    /// add-in runtime, the ribbon as the user sees it and the automation object a COM client gets.
    /// The workbooks a body opens are made before the add-in loads (Plain, Integrated).
    /// </summary>
    internal sealed class Host
    {
        internal const string AppRoot = "http://localhost:7101/app";

        internal readonly ApplicationClass Excel = new ApplicationClass();
        internal readonly AddInRuntime Runtime;

        /// <summary>Loads the add-in, after opening the workbook given; headless, the add-in's
        /// questions take their default answers and its errors are counted.</summary>
        internal Host(bool headless = true, string openFirst = null)
        {
            if (openFirst != null)
            {
                Open(openFirst);
            }
            Runtime = AddInRuntime.Load(typeof(ThisAddIn), Excel);
            ClientInfo.Instance.Headless.Enabled = headless;
        }

        internal static string Home
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); }
        }

        /// <summary>What a COM client gets from the add-in.</summary>
        internal IAdfdiAutomationProxy Auto
        {
            get { return (IAdfdiAutomationProxy)Runtime.GetAutomationObject(); }
        }

        internal Workbook Active
        {
            get { return Excel.ActiveWorkbook; }
        }

        internal RibbonState State
        {
            get { return WorkbookManager.Instance.GetRibbonState(); }
        }

        /// <summary>The ribbon as shown: "state tab (label): enabled controls".</summary>
        internal string Ribbon
        {
            get
            {
                RibbonTab tab = Runtime.Ribbons.SelectMany(r => r.Tabs).Single(t => t.Visible);
                return State + " " + tab.Name + (tab.Label == null ? string.Empty : " (" + tab.Label + ")") + ": "
                    + string.Join(" ", Controls.Where(c => c.Enabled).Select(c => c.Name));
            }
        }

        private IEnumerable<RibbonControl> Controls
        {
            get { return Runtime.Ribbons.SelectMany(r => r.Tabs).Where(t => t.Visible).SelectMany(t => t.Items).Where(c => c.Visible); }
        }

        /// <summary>The headless errors reported so far, cleared.</summary>
        internal string TakeErrors()
        {
            string errors = ClientInfo.Instance.Headless.GetErrorsDump();
            ClientInfo.Instance.Headless.ClearErrorsList();
            return errors;
        }

        internal Workbook Open(string path)
        {
            return ExcelOMUtils.OpenWorkbook(Excel, path, false);
        }

        /// <summary>A user's click on a shown ribbon control.</summary>
        internal void Click(string id)
        {
            Controls.OfType<RibbonButton>().Single(c => c.Name == id).PerformClick();
        }

        /// <summary>Clicks the control and answers the modal form it opens with the button of that
        /// text (closes it when none is given); returns the form's type.</summary>
        internal Type ClickAnswering(string id, string button = null)
        {
            Type shown = null;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal);
                if (form != null && shown == null)
                {
                    shown = form.GetType();
                    if (button == null)
                    {
                        form.Close();
                    }
                    else
                    {
                        form.Controls.OfType<System.Windows.Forms.Button>().First(b => b.Text.Replace("&", string.Empty) == button).PerformClick();
                    }
                }
            };
            timer.Start();
            Click(id);
            timer.Stop();
            return shown;
        }

        internal static string StoredMode(Workbook workbook)
        {
            return new WorkbookStartupInfo(workbook).RawMode;
        }

        /// <summary>The XML cell of the hidden definition sheet's row for the cache type (Workbook, Worksheet, ...).</summary>
        internal static Range DefinitionCell(Workbook workbook, string cacheType)
        {
            Worksheet metadata = ExcelOMUtils.FindWorksheet(workbook, DIConstants.AdfdiSheetMetadata);
            int row = Enumerable.Range(2, 20).First(r => cacheType.Equals(metadata.Range["A" + r].Value2));
            return metadata.Range["C" + row];
        }

        /// <summary>Changes a saved workbook on an Excel of its own (not the add-in's), as another user would.</summary>
        internal static void Edit(string path, Action<Workbook> change)
        {
            Workbook workbook = ExcelOMUtils.OpenWorkbook(null, path, false);
            change(workbook);
            workbook.Save();
            workbook.Application.Quit();
        }

        internal void Quit()
        {
            Excel.Quit();
        }

        /// <summary>Saves a plain workbook (not integrated) in the child's home, or at the full path given.</summary>
        internal static string Plain(string name)
        {
            ApplicationClass excel = new ApplicationClass();
            Workbook workbook = excel.Workbooks.Add(Type.Missing);
            ((Worksheet)workbook.Worksheets[1]).Range["A1"].Value2 = "Employees";
            string path = Path.Combine(Home, name);
            workbook.SaveAs(path);
            excel.Quit();
            return path;
        }

        /// <summary>
        /// Saves an integrated workbook in the child's home with the mode stored (as the publish tool
        /// stores RT), the app root and a definition made with the library's classes: the first
        /// sheet's ribbon commands Refresh (DownSync) and Edit (a confirmation, then the web dialog
        /// edit.jspx), and the cell B2 whose double-click logs in (a Login component action) and
        /// runs UpSync.
        /// </summary>
        internal static string Integrated(string name, StartupMode mode)
        {
            string path = Plain(name);
            ExcelApplication.CreateHeadlessInstance(false);
            try
            {
                ExcelWorkbook workbook = ExcelApplication.Instance.OpenWorkbook(path, true);
                ExcelWorksheet sheet = workbook.ActiveSheet;
                ParameterSheet.InitializeNewWorkbook(workbook);
                WorkbookStartupInfo startupInfo = new WorkbookStartupInfo(workbook);
                startupInfo.Mode = mode;
                startupInfo.AppRoot = AppRoot;
                CompDefCacheManager manager = new CompDefCacheManager(workbook);
                manager.GetOrCreateWorkbookDefCache();
                manager.InsertWorksheetDefCache(sheet, new oracle.adf.client.windows.excel.common.compdef.Worksheet(CompDefInit.New)
                {
                    MenuItems = new[]
                    {
                        Command("Refresh", new WorksheetMethod(WorksheetMethodType.DownSync)),
                        Command("Edit", new Confirmation { Prompt = new LabelExpression("Edit?") }, new Dialog(CompDefInit.New) { Page = new DialogPage { Page = "edit.jspx" } }),
                    }
                });
                CellOutputText cell = new CellOutputText(CompDefInit.New);
                cell.OutputText.DoubleClickActionSet = Command("B2", new ComponentAction(null, "Login"), new WorksheetMethod(WorksheetMethodType.UpSync)).SelectActionSet;
                manager.AddNewComponentToStorage(cell, sheet.GetRange("B2"));
                workbook.InteropWorkbook.SaveAs(path);
                workbook.Close(false);
            }
            finally
            {
                ExcelApplication.QuitInstance();
            }
            return path;
        }

        private static WorksheetMenuItem Command(string id, params CompDefAction[] actions)
        {
            WorksheetMenuItem command = new WorksheetMenuItem(CompDefInit.New) { ID = id, Label = new LabelExpression(id) };
            command.SelectActionSet.Actions = actions;
            return command;
        }
    }
}
