/*
 * Entry point that first hooks assembly resolution so embedded assemblies can load. With no
 * arguments, it shows the health-check form interactively. With exactly one argument, it writes
 * the report to that path and closes the form without showing a window. With more arguments, it
 * does nothing.
 */
using System;
using System.Windows.Forms;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// Program
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ResourceHelper.HandleResolveAssembly);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (0 == args.Length)
            {
                Application.Run(new HealthCheckForm());
            }
            else if (1 == args.Length)
            {
                HealthCheckForm form = new HealthCheckForm();
                form.WriteReportToFile(args[0]);
                form.Close();
            }
        }
    }
}
