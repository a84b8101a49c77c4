using System;
using System.Collections.Generic;
using System.Windows.Forms;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common;
using oracle.adf.client.windows.excel.designtime.jdev;
using oracle.adf.client.windows.excel.designtime.pagedef;

namespace Examples
{
    /// <summary>
    /// Reads a JDev project (.jpr) with the designer parts, prints its page definition usages, takes
    /// the usage given on the command line or asks for one in the picker dialog (the first usage
    /// selected), prints that page definition's bindings and shows them in a BindingListBox in a
    /// window until it is closed. The designer's warnings (an unreadable .cpx file, a missing page
    /// definition file) are printed to the console instead of shown in a message box.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: PageDefinitions <project.jpr> [<usage id>]");
                return 2;
            }
            // Headless for the message boxes only: the warnings are logged, and the log goes to the console.
            ClientInfo.Instance = new ExcelClientInfo();
            ClientInfo.Instance.Headless.Enabled = true;
            Logger.CommonLogger.EnableConsoleListener();

            JdevProject project = new JdevProject(args[0]);
            if (!project.IsValid)
            {
                Console.Error.WriteLine("Cannot read the project file: {0}", args[0]);
                return 1;
            }
            List<PageDefinitionUsage> usages = project.GetUsageList();
            Console.WriteLine("Page definition usages: {0}", usages.Count);
            foreach (PageDefinitionUsage u in usages)
                Console.WriteLine("  {0}  {1}", u.Id, u.Path);

            string usageId;
            if (args.Length == 2)
            {
                usageId = args[1];
            }
            else
            {
                PageDefinitionUsage usage;
                if (!JdevUtils.PickPageDefinitionUsage(project, out usage, usages.Count > 0 ? usages[0].Id : null))
                {
                    Console.WriteLine("No usage picked.");
                    return 1;
                }
                usageId = usage.Id;
            }

            PageDef pageDef = project.GetPageDefinition(usageId);
            Console.WriteLine("Bindings of {0}: {1}", usageId, pageDef.Bindings.Count);
            foreach (PageDefBinding binding in pageDef.Bindings)
                Console.WriteLine("  {0}", binding);

            using (Form form = new Form())
            using (BindingListBox box = new BindingListBox())
            {
                form.Text = "Bindings of " + usageId;
                box.Dock = DockStyle.Fill;
                form.Controls.Add(box);
                box.Populate(pageDef, null);
                Application.Run(form);
            }
            return 0;
        }
    }
}
