/*
 * Runs the publish tool as a separate mono process on workbooks built through Excel and the
 * library. It then checks the exit codes, the console text and the published workbook.
 * DesignWorkbook makes the integrated design-mode source, RunTool quotes each argument and hands
 * them to Child.Mono, and Hash shows that the source is left unchanged. The add-in test calls
 * WorkbookPublisher inside a Child.Run process instead, so its registry writes stay in that
 * process's own folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using oracle.adf.client.windows.excel.common;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.tools.publish;
using oracle.adf.client.windows.excel.tools.publish.res;
using Tests.AddIn;
using Tests.HealthCheck;
using Xunit;

namespace Tests.Publish
{
    /// <summary>
    /// The publish tool's jobs, each run as the README runs it (PublishTool.exe in a child mono
    /// process, on a HOME of its own), and the add-in switch-off in WorkbookPublisher. They start
    /// the stand-in Excel, so they run with the others that do (Tests.OmApi.ExcelCollection).
    /// </summary>
    [Collection("Excel")]
    public class PublishTests
    {
        /// <summary>
        /// The first line of the tool's usage text, which every case with bad arguments must print.
        /// </summary>
        private const string Usage = "Oracle ADF Desktop Integration Publish Tool 12.2.1.5.0 (5.0.5.21758)";
        private const string AddinsKey = @"Software\Microsoft\Office\Excel\Addins\";

        [Fact]
        public void Publishes_an_integrated_workbook_for_runtime_with_its_stamps_and_definition()
        {
            string dir = NewFolder();
            string source = DesignWorkbook(dir);
            string output = Path.Combine(dir, "out.xlsx");
            // The source is hashed before the run so the check afterwards can show that the tool
            // left the file byte for byte as it was.
            byte[] sourceHash = Hash(source);

            string console;
            int exitCode = RunTool(dir, out console, "-workbook", source, "-out", output);
            Assert.True(exitCode == 0, console);

            Assert.Equal(sourceHash, Hash(source));
            Workbook published = ExcelOMUtils.OpenWorkbook(null, output, false);
            WorkbookStartupInfo startupInfo = new WorkbookStartupInfo(published);
            Assert.Equal(StartupMode.Runtime, startupInfo.Mode);
            Assert.Equal("http://host/app", startupInfo.AppRoot);
            // The publish stamp is a UTC date and time; it is checked by pattern because its value
            // depends on when the test runs.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d UTC$", startupInfo.PublishedVersion);
            Assert.Equal("5.2.5.29987", startupInfo.EditedByVersion);
            Worksheet metadata = ExcelOMUtils.FindWorksheet(published, DIConstants.AdfdiSheetMetadata);
            // The definition XML in the metadata sheet's C2 is carried over unchanged from
            // DesignWorkbook.
            Assert.Equal("<Table id=\"T1\"/>", metadata.Range["C2"].Value2);
            // Quits the Excel that holds the published workbook so it does not stay running after
            // the test.
            published.Application.Quit();
        }

        [Fact]
        public void Help_too_few_too_many_or_a_missing_option_print_the_usage_and_fail()
        {
            string dir = NewFolder();
            string console;
            // Help given with a file argument, and no arguments at all, both print the usage and
            // exit with 1.
            foreach (string[] args in new[] { new[] { "-h", "/a.xlsx" }, new string[0] })
            {
                Assert.Equal(1, RunTool(dir, out console, args));
                Assert.Contains(Usage, console);
                Assert.Contains("Copyright (C) 1997, 2020, Oracle", console);
            }

            // Two surplus positional arguments after both options are listed in the error.
            Assert.Equal(1, RunTool(dir, out console, "-w", "/a.xlsx", "-o", "b.xlsx", "c", "d"));
            Assert.Contains("Too many arguments; not expected: c d  (ADFDI-06003)", console);
            Assert.Contains(Usage, console);

            // -out as the last argument has no value, which gives the missing-value error.
            Assert.Equal(1, RunTool(dir, out console, "-w", "/a.xlsx", "-out"));
            Assert.Contains("(ADFDI-06002)", console);
            Assert.Contains(Usage, console);
        }

        [Fact]
        public void A_relative_path_a_workbook_not_integrated_or_missing_fails_with_its_error_and_no_output()
        {
            string dir = NewFolder();
            string output = Path.Combine(dir, "out.xlsx");
            string console;

            // A relative source path fails with its own error, which quotes the path as given.
            Assert.Equal(1, RunTool(dir, out console, "-workbook", "in.xlsx", "-out", output));
            Assert.Contains("ADFDI-06005: The source workbook path \"in.xlsx\" is relative", console);

            // Host.Plain gives a workbook that the tool refuses as not enabled, and no output file
            // is written.
            string plain = Host.Plain(Path.Combine(dir, "plain.xlsx"));
            Assert.Equal(1, RunTool(dir, out console, "-workbook", plain, "-out", output));
            Assert.Contains("ADFDI-06000: The workbook \"" + plain + "\" is not enabled for Oracle ADF Desktop Integration", console);
            Assert.False(File.Exists(output));

            string missing = Path.Combine(dir, "missing.xlsx");
            Assert.Equal(1, RunTool(dir, out console, "-workbook", missing, "-out", output));
            // The message keeps the missing path and goes on with a cause in parentheses that the
            // test does not check.
            Assert.Contains("ADFDI-07503: Cannot open file (" + missing + ") (", console);
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void Addins_connected_before_are_connected_again_after_publishing_and_others_stay_off()
            => Child.Run(nameof(AddinsBody), typeof(PublishTests));

        private static void AddinsBody()
        {
            // A current-user add-in with LoadBehavior 3 and a machine add-in with 2; both must
            // read as before once publishing ends.
            Child.Key(Registry.CurrentUser, AddinsKey + "Oracle.AdfdiExcelAddin", "LoadBehavior", 3);
            Child.Key(Registry.LocalMachine, AddinsKey + "adfdi-excel-addin-runtime", "LoadBehavior", 2);
            string source = DesignWorkbook(Host.Home);

            new WorkbookPublisher().PublishWorkbook(source, Path.Combine(Host.Home, "out.xlsx"));
            // A publish that fails must restore the values as well, and the asserts that follow
            // run after both calls.
            Assert.Throws<PublishToolErrors.WorkbookNotEnabledException>(() => new WorkbookPublisher().PublishWorkbook(Host.Plain("plain.xlsx"), "x.xlsx"));

            Assert.Equal(3, Registry.CurrentUser.OpenSubKey(AddinsKey + "Oracle.AdfdiExcelAddin").GetValue("LoadBehavior"));
            Assert.Equal(2, Registry.LocalMachine.OpenSubKey(AddinsKey + "adfdi-excel-addin-runtime").GetValue("LoadBehavior"));
        }

        /// <summary>
        /// Saves in.xlsx in the folder: an integrated workbook in design mode with a definition,
        /// made through the library.
        /// </summary>
        private static string DesignWorkbook(string dir)
        {
            // Starts Excel through interop; the Quit call at the end closes it after the file is
            // saved.
            ApplicationClass excel = new ApplicationClass();
            Workbook workbook = excel.Workbooks.Add(Type.Missing);
            ((Worksheet)workbook.Worksheets[1]).Range["A1"].Value2 = "Employees";
            // The workbook is enabled for integration before its startup info is read and then set
            // to design time with an app root.
            WorkbookStartupInfo.EnableWorkbookForAdfdi(workbook);
            WorkbookStartupInfo startupInfo = new WorkbookStartupInfo(workbook);
            startupInfo.Mode = StartupMode.Designtime;
            startupInfo.AppRoot = "http://host/app";
            // The hidden metadata sheet gets a row with the type in A2 and the definition in C2,
            // which the first test finds again after publishing.
            Worksheet metadata = ExcelOMUtils.FindOrCreateHiddenWorksheet(workbook, DIConstants.AdfdiSheetMetadata, true);
            metadata.Range["A2"].Value2 = "Table";
            metadata.Range["C2"].Value2 = "<Table id=\"T1\"/>";
            string path = Path.Combine(dir, "in.xlsx");
            workbook.SaveAs(path);
            excel.Quit();
            return path;
        }

        /// <summary>Runs PublishTool.exe as the README does; returns its exit code and console.</summary>
        private static int RunTool(string dir, out string console, params string[] args)
        {
            // The exe path and each argument are wrapped in double quotes, so a path with spaces
            // stays one argument.
            return Child.Mono(dir, Quote(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PublishTool.exe")) + " " + string.Join(" ", args.Select(Quote)), out console);
        }

        private static string Quote(string arg)
        {
            return "\"" + arg + "\"";
        }

        private static string NewFolder()
        {
            // A new folder for each test, named with a GUID, so runs never share files.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "publish-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        private static byte[] Hash(string path)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // The SHA-256 of the file's bytes; the arrays are compared with Assert.Equal.
                return sha.ComputeHash(File.ReadAllBytes(path));
            }
        }
    }
}
