/*
 * Main walks the arguments once and splits them into a step and its operands. It hands each step
 * to Run, and after every step, failed or not, it prints one state line through Print, so there is
 * one line for load and one per step. Run changes Excel directly for most steps. An auto step goes
 * through Auto, which looks up an IAdfdiAutomationProxy method by reflection, while Values tells
 * Main how many operands that method takes. A step that throws is reported and counted, the
 * remaining steps still run, and any failure makes the exit code 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using oracle.adf.client.windows.excel.client;
using oracle.adf.client.windows.excel.client.automation;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.om.api;

namespace Examples
{
    /// <summary>
    /// Does Excel's part for the add-in: starts the stand-in Excel, loads the add-in through the
    /// stand-in add-in runtime, then runs the steps given as arguments, in order (open, activate,
    /// ribbon, final, save, close, auto), printing the state Excel shows after each.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// A token equal to one of these names ends the operands of the step before it, except
        /// inside an auto step.
        /// </summary>
        private static readonly string[] Steps = { "open", "activate", "ribbon", "final", "save", "close", "auto" };

        private static int Main(string[] args)
        {
            var excel = new ApplicationClass();
            AddInRuntime runtime = AddInRuntime.Load(typeof(ThisAddIn), excel);
            // The line labelled load shows the state after the add-in is loaded and before any
            // argument is read.
            Print(runtime, excel, "load");
            int failures = 0;
            for (int i = 0; i < args.Length;)
            {
                string step = args[i++];
                var operands = new List<string>();
                // an auto step's values may be named like a step: it takes as many as its method has parameters
                int count = step != "auto" ? int.MaxValue : i < args.Length ? 1 + Values(args[i]) : 0;
                // For other steps, open a.xlsx activate b.xlsx gives open the single operand
                // a.xlsx, because activate is in Steps.
                while (i < args.Length && operands.Count < count && (step == "auto" || !Steps.Contains(args[i])))
                {
                    operands.Add(args[i++]);
                }
                try
                {
                    Run(runtime, excel, step, operands);
                }
                catch (Exception ex)
                {
                    // MethodInfo.Invoke in Auto wraps the called method's own exception in a
                    // TargetInvocationException, so the inner one carries the message worth
                    // printing.
                    Exception cause = ex is TargetInvocationException ? ex.InnerException : ex;
                    Console.WriteLine("error: {0}", cause.Message);
                    failures++;
                }
                Print(runtime, excel, step + (operands.Count == 0 ? string.Empty : " " + string.Join(" ", operands)));
            }
            excel.Quit();
            // Exit code 0 only when no step threw, 1 otherwise.
            return failures == 0 ? 0 : 1;
        }

        private static void Run(AddInRuntime runtime, ApplicationClass excel, string step, List<string> operands)
        {
            switch (step)
            {
                case "open":
                    // GetFullPath resolves the operand against this process's current directory,
                    // and the Type.Missing arguments leave Open's optional parameters at their
                    // defaults.
                    excel.Workbooks.Open(Path.GetFullPath(operands[0]), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    break;
                case "activate":
                    // First throws when no open workbook has that name, and Main reports it as a
                    // failed step.
                    excel.Workbooks.Cast<Workbook>().First(w => w.Name == operands[0]).Activate();
                    break;
                case "ribbon":
                    // Only buttons that are visible on visible tabs are found, so a hidden control
                    // can't be clicked; PerformClick raises the button's Click handlers as a user
                    // click would.
                    Controls(runtime).OfType<RibbonButton>().First(c => c.Name == operands[0]).PerformClick();
                    break;
                case "final":
                    excel.ActiveWorkbook.Final = true;
                    break;
                case "save":
                    // With no operand the workbook is saved in place; with one it is saved under
                    // that path, made absolute as in open.
                    if (operands.Count == 0) excel.ActiveWorkbook.Save();
                    else excel.ActiveWorkbook.SaveAs(Path.GetFullPath(operands[0]));
                    break;
                case "close":
                    // false closes the workbook without saving its changes.
                    excel.ActiveWorkbook.Close(false, Type.Missing, Type.Missing);
                    break;
                case "auto":
                    // The first operand is the method name, and the rest are its values in
                    // parameter order.
                    Auto(runtime.GetAutomationObject(), operands[0], operands.Skip(1).ToArray());
                    break;
                default:
                    throw new ArgumentException("unknown step: " + step);
            }
        }

        /// <summary>A COM client's call: a method of the interface the automation object shows.</summary>
        private static void Auto(object automation, string name, string[] values)
        {
            MethodInfo method = typeof(IAdfdiAutomationProxy).GetMethod(name);
            // Values counted no operands for an unknown name, so such a step fails here.
            if (method == null)
            {
                throw new ArgumentException("no automation method " + name);
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] arguments;
            // A lone AutoLoginInfo parameter, as SetAutoLogin has, is built from five values in
            // the order of the properties set here.
            if (parameters.Length == 1 && parameters[0].ParameterType == typeof(AutoLoginInfo))
            {
                arguments = new object[] { new AutoLoginInfo { FormElement = values[0], UsernameElement = values[1], Username = values[2], PasswordElement = values[3], Password = values[4] } };
            }
            else
            {
                // Each string is converted to its parameter's type: RegisterMdlpDialogChoice 3
                // true gives the int 3 and the bool true. Too few values throws an index error.
                arguments = parameters.Select((p, k) => Convert.ChangeType(values[k], p.ParameterType)).ToArray();
            }
            object result = method.Invoke(automation, arguments);
            string[] list = result as string[];
            // Void methods print nothing. A string array is joined with " | ", and anything else
            // goes through Convert.ToString, so IsStatusViewerOpen prints = True or = False.
            if (method.ReturnType != typeof(void))
            {
                Console.WriteLine("= {0}", list != null ? string.Join(" | ", list) : Convert.ToString(result));
            }
        }

        /// <summary>The values a call of the automation method takes: one a parameter, the five fields
        /// of an AutoLoginInfo; none when there is no such method.</summary>
        private static int Values(string name)
        {
            MethodInfo method = typeof(IAdfdiAutomationProxy).GetMethod(name);
            ParameterInfo[] parameters = method == null ? new ParameterInfo[0] : method.GetParameters();
            // Example: SetAutoLoginInfo has five string parameters and SetAutoLogin one
            // AutoLoginInfo, so both count 5.
            return parameters.Length == 1 && parameters[0].ParameterType == typeof(AutoLoginInfo) ? 5 : parameters.Length;
        }

        private static IEnumerable<RibbonControl> Controls(AddInRuntime runtime)
        {
            // A control counts only when both it and its tab are visible; Run's ribbon step and
            // Print share this view.
            return runtime.Ribbons.SelectMany(r => r.Tabs).Where(t => t.Visible).SelectMany(t => t.Items).Where(c => c.Visible);
        }

        private static void Print(AddInRuntime runtime, ApplicationClass excel, string step)
        {
            ExcelWorkbook workbook = ExcelWorkbook.Wrap(excel.ActiveWorkbook);
            // When Wrap gives no workbook, as after the last close, the null checks print - for
            // the workbook and the mode; the mode is read only for integrated workbooks.
            string mode = workbook != null && WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook) ? new WorkbookStartupInfo(workbook).RawMode : "-";
            // The first visible tab gives the tab name, with its label in parentheses when it has
            // one.
            RibbonTab tab = runtime.Ribbons.SelectMany(r => r.Tabs).FirstOrDefault(t => t.Visible);
            // The enabled field lists, space-separated, the names of shown controls that are also
            // enabled.
            Console.WriteLine("[{0}] workbook: {1}, mode: {2}, ribbon: {3}, tab: {4}{5}, enabled: {6}", step,
                workbook == null ? "-" : workbook.Name, mode, WorkbookManager.Instance.GetRibbonState(),
                tab == null ? "-" : tab.Name, tab == null || tab.Label == null ? string.Empty : " (" + tab.Label + ")",
                string.Join(" ", Controls(runtime).Where(c => c.Enabled).Select(c => c.Name).ToArray()));
        }
    }
}
