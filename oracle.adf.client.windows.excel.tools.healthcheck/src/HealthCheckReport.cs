using System;
using System.Collections.Generic;
using System.Text;

namespace oracle.adf.client.windows.excel.tools.healthcheck
{
    /// <summary>
    /// Runs the checks in their order and writes the report: one line per item, the machine's
    /// maker, a dump of the add-in registry keys and the log, with sensitive paths masked.
    /// </summary>
    internal sealed class HealthCheckReport
    {
        private const string AddinsKeyName = @"Software\Microsoft\Office\Excel\Addins";

        /// <summary>
        /// True when the REST add-in is installed and the ADF Desktop Integration add-in is not;
        /// the REST add-in's checks then replace the add-in and VBOM checks.
        /// </summary>
        internal static bool IsForRestAddin { get; set; }

        /// <summary>
        /// The checkers of the last run, in the order of Items.
        /// </summary>
        internal List<ItemChecker> Checkers { get; private set; }

        internal List<HealthCheckItem> Items { get; private set; }

        /// <summary>
        /// Runs every check with new checkers (the installation checkers only add to their lists).
        /// Excel and the installations are checked first, as the other checks depend on them.
        /// </summary>
        internal void Run()
        {
            OSChecker os = new OSChecker();
            ExcelChecker excel = new ExcelChecker();
            VSTOChecker vsto = new VSTOChecker();
            AdfdiInstallationChecker installation = new AdfdiInstallationChecker();
            RestAddinInstallationChecker restInstallation = new RestAddinInstallationChecker();
            HealthCheckItem osItem = os.Check();
            HealthCheckItem excelItem = excel.Check();
            HealthCheckItem installationItem = installation.Check();
            HealthCheckItem restInstallationItem = restInstallation.Check();

            IsForRestAddin = restInstallation.RestAddinRegKeys.Count > 0 && installation.AdfdiRegKeys.Count == 0;
            HealthCheckLogger.Logger.LogToReport(String.Empty);
            HealthCheckLogger.Logger.LogToReport("Checking for the REST add-in: {0}.", IsForRestAddin);

            Checkers = new List<ItemChecker>();
            Items = new List<HealthCheckItem>();
            Add(os, osItem);
            Add(excel, excelItem);
            Add(vsto, vsto.Check());

            if (IsForRestAddin)
            {
                RestAddinEnabledChecker restEnabled = new RestAddinEnabledChecker(restInstallation, excel);
                Add(restInstallation, restInstallationItem);
                Add(restEnabled, restEnabled.Check());
            }
            else
            {
                AdfdiEnabledChecker enabled = new AdfdiEnabledChecker(installation, excel);
                VBOMChecker vbom = new VBOMChecker(excel);
                Add(installation, installationItem);
                Add(enabled, enabled.Check());
                Add(vbom, vbom.Check());
            }
        }

        /// <summary>
        /// The report text of the last run.
        /// </summary>
        internal string ToText()
        {
            StringBuilder sb = new StringBuilder();

            foreach (HealthCheckItem item in Items)
            {
                AppendItem(sb, item);
            }

            AppendItem(sb, new HealthCheckItem("System manufacturer", OSChecker.GetSystemManufacturer()));
            AppendItem(sb, new HealthCheckItem("OEM manufacturer", OSChecker.GetOEMManufacturer()));

            sb.AppendLine();
            sb.AppendLine("Registry:");

            try
            {
                RegistryHelper.Dump(false, false, AddinsKeyName, sb);
                RegistryHelper.Dump(true, false, AddinsKeyName, sb);
                RegistryHelper.Dump(true, true, AddinsKeyName, sb);
            }
            catch (RegistryOperationFailedException ex)
            {
                HealthCheckLogger.Logger.LogToReport(ex, "Unable to dump the add-in registry keys.");
            }

            sb.AppendLine();
            sb.AppendLine("Log:");
            sb.Append(HealthCheckLogger.Logger.Output());
            return StringHelper.ReplaceSensitiveInfo(sb.ToString());
        }

        private void Add(ItemChecker checker, HealthCheckItem item)
        {
            Checkers.Add(checker);
            Items.Add(item);
        }

        private static void AppendItem(StringBuilder sb, HealthCheckItem item)
        {
            sb.AppendLine(String.Format("{0}: {1}; {2}; {3}", item.EnglishName, item.Result, item.EnglishComment, item.VersionString));
            if (item.Result != HealthCheckResult.Succeeded && !String.IsNullOrEmpty(item.HelpText))
                sb.AppendLine("    " + item.HelpText);
        }
    }
}
