/*
 * Drives the health check form and its report against registries that each body writes itself.
 * Each body runs in its own child process, so every case starts from an empty registry. The Fact
 * methods only name a body, and Child.Run starts a process that finds that private static body by
 * reflection and runs it. Bodies lay out the machine with LayOutMachine and the add-in with
 * LayOutAddin. They read rows through Row, find controls through Find and answer the Fix prompts
 * through Child.ClickAnsweringYes. Bodies that try several cases call Child.ClearRegistry between
 * them, because the registry is shared within the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using oracle.adf.client.windows.excel.tools.healthcheck;
using oracle.adf.client.windows.excel.tools.healthcheck.res;
using Xunit;

namespace Tests.HealthCheck
{
    /// <summary>
    /// The health check tool's jobs and its checkers' branches. Each test runs its body in a child
    /// process on a registry the body lays out (see Child).
    /// </summary>
    public class HealthCheckTests
    {
        private const string Excel16 = @"Software\Microsoft\Office\16.0\Excel";
        /// <summary>
        /// A key under the VSTA solutions path whose ProductName is the add-in's name; the last
        /// case of InstallationBody shows that the checker reports such keys as leftovers.
        /// </summary>
        private const string LeftoverKey = @"Software\Microsoft\VSTA\Solutions\{5E9E1C2A-0000-4000-8000-ADF000000001}";
        private const string AdfdiName = "Oracle ADF Desktop Integration Add-in for Excel";
        /// <summary>
        /// In the child, HOME is the temporary folder, so this resolves there, and the report must
        /// show it only in masked form.
        /// </summary>
        private static readonly string Home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        [Fact]
        public void Window_shows_each_items_icon_name_comment_version_and_the_selected_help() => Child.Run(nameof(WindowBody));

        [Fact]
        public void Report_file_has_each_item_then_the_log_with_the_profile_path_masked() => Child.Run(nameof(ReportBody));

        [Fact]
        public void Fix_button_fixes_the_selected_item_after_asking_and_checks_again() => Child.Run(nameof(FixBody));

        [Fact]
        public void Installation_not_found_installed_multiple_and_leftover_keys() => Child.Run(nameof(InstallationBody));

        [Fact]
        public void Enabled_fails_when_hard_disabled_or_all_addins_disabled() => Child.Run(nameof(EnabledBody));

        [Fact]
        public void Vbom_denied_by_machine_is_not_fixable_and_a_newer_excel_only_warns() => Child.Run(nameof(VbomBody));

        [Fact]
        public void Rest_addin_alone_gets_its_own_checks_and_its_hard_disabled_entry_fixed() => Child.Run(nameof(RestBody));

        [Fact]
        public void Leftover_keys_fix_shows_a_failed_delete_as_an_error_then_deletes_them() => Child.Run(nameof(LeftoverFixBody));

        /// <summary>
        /// A LoadBehavior of 2 makes the enabled row read Disabled with icon 2, so selecting that
        /// row shows its help and an enabled Fix button.
        /// </summary>
        private static void WindowBody()
        {
            LayOutMachine();
            LayOutAddin(2);
            using (HealthCheckForm form = new HealthCheckForm())
            {
                form.Show();
                ListView list = Find<ListView>(form);
                // Each expected row is the subitem texts and then the image index: 0 on passed
                // rows, 2 on failed ones and -1 on the information row.
                Assert.Equal(new[]
                {
                    "Operating System||Windows 10 Pro ()|-1",
                    "Microsoft Excel|Installed|16.0|0",
                    "Visual Studio 2010 Tools for Office Runtime|Installed|Redistributable 10.0.60910|0",
                    AdfdiName + " installed|Installed|12.2.1 (12.2.1.4.0)|0",
                    AdfdiName + " enabled|Disabled||2",
                    "Trust access to the VBA project object model|Enabled||0",
                }, Enumerable.Range(0, list.Items.Count).Select(i => Row(list, i)));

                list.Items[4].Selected = true;
                // DoEvents lets the selection change reach the form, which fills the help box and
                // enables Fix before the test reads them.
                Application.DoEvents();
                Assert.StartsWith("ADF Desktop Integration is disabled in Excel.", Find<TextBox>(form).Text);
                Assert.True(Find<Button>(form).Enabled);
            }
        }

        private static void ReportBody()
        {
            LayOutMachine();
            LayOutAddin(3);
            string path = Path.Combine(Home, "report.txt");
            // Calling the tool's entry point with one path argument runs it as if from the command
            // line, and the report is written to that path.
            typeof(HealthCheckForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { path } });

            string report = File.ReadAllText(path);
            Assert.StartsWith(String.Join(Environment.NewLine,
                "Operating System: Info; ; Windows 10 Pro ()",
                "Microsoft Excel: Succeeded; Installed; 16.0",
                "Visual Studio 2010 Tools for Office Runtime: Succeeded; Installed; Redistributable 10.0.60910",
                AdfdiName + " installed: Succeeded; Installed; 12.2.1 (12.2.1.4.0)",
                AdfdiName + " enabled: Succeeded; Enabled; ",
                "Trust access to the VBA project object model: Succeeded; Enabled; "), report);
            Assert.Contains("Log:" + Environment.NewLine, report);
            Assert.Contains("Manifest: file:///{user profile directory}/adfdi/adfdi-excel-addin.vsto", report);
            // The manifest path under Home appears only as the placeholder, and the raw folder
            // path appears nowhere in the report.
            Assert.DoesNotContain(Home, report);
        }

        private static void FixBody()
        {
            LayOutMachine();
            LayOutAddin(3);
            // Dropping the Security key removes AccessVBOM, so the VBOM row starts out failed and
            // Fix has something to do.
            Registry.CurrentUser.DeleteSubKeyTree(Excel16 + @"\Security");
            using (HealthCheckForm form = new HealthCheckForm())
            {
                form.Show();
                ListView list = Find<ListView>(form);
                list.Items[5].Selected = true;

                // Fix asks for confirmation once; the Yes answer lets it write AccessVBOM as 1 and
                // check the row again.
                Assert.Equal(new[] { FormResources.ConfirmEnableVBOMTitle }, Child.ClickAnsweringYes(Find<Button>(form)));
                Assert.Equal("Trust access to the VBA project object model|Enabled||0", Row(list, 5));
                Assert.Equal(1, Registry.CurrentUser.OpenSubKey(Excel16 + @"\Security").GetValue("AccessVBOM"));
            }
        }

        private static void InstallationBody()
        {
            // The registry is empty when the child starts, which gives Not found.
            Assert.Contains(AdfdiName + " installed: Failed; Not found; ", Child.Report());

            // For all users, with the current user's key, and a leftover key named in braces.
            Child.Key(Registry.LocalMachine, AdfdiInstallationChecker.ImprovedAllUsersInstallerSubKeyName, "Version", "12.2.1 (12.2.1.4.0)");
            // A current-user installer key with no values alongside the all-users key still counts
            // as one install, and the leftover key does not spoil an install that was found.
            Child.Key(Registry.CurrentUser, AdfdiInstallationChecker.ImprovedInstallerSubKeyName);
            Child.Key(Registry.CurrentUser, LeftoverKey, "ProductName", AdfdiName);
            Assert.Contains(AdfdiName + " installed: Succeeded; Installed; 12.2.1 (12.2.1.4.0)", Child.Report());

            Child.ClearRegistry();
            Child.Key(Registry.CurrentUser, AdfdiInstallationChecker.ImprovedInstallerSubKeyName, "Version", "12.2.1 (12.2.1.4.0)");
            // A second add-in key next to the installer key makes the check report multiple
            // versions, with the extra one named ClickOnce Designer, and the enabled check fails
            // on the same cause.
            Child.Key(Registry.CurrentUser, @"Software\Microsoft\Office\Excel\Addins\adfdi-excel-addin");
            string report = Child.Report();
            Assert.Contains(AdfdiName + " installed: Failed; Multiple versions found; 12.2.1 (12.2.1.4.0); ClickOnce Designer", report);
            Assert.Contains(AdfdiName + " enabled: Failed; Multiple versions detected; ", report);

            Child.ClearRegistry();
            Child.Key(Registry.CurrentUser, LeftoverKey, "ProductName", AdfdiName);
            Assert.Contains(AdfdiName + " installed: Failed; Leftover registry keys found; ", Child.Report());
        }

        private static void EnabledBody()
        {
            LayOutMachine();
            LayOutAddin(3);
            // The value is the UTF-16 bytes of the manifest path and the lowercased add-in name,
            // joined by a bar; a matching entry makes the add-in count as disabled.
            Child.Key(Registry.CurrentUser, Excel16 + @"\Resiliency\DisabledItems", "1A2B",
                Encoding.Unicode.GetBytes(Home + "/adfdi/adfdi-excel-addin.vsto|" + AdfdiName.ToLowerInvariant()));
            string report = Child.Report();
            Assert.Contains(AdfdiName + " enabled: Failed; Disabled; ", report);
            Assert.Contains("ADF Desktop Integration is disabled in Excel. Use Fix", report);
            // The disabled entry is copied into the report with the profile path masked.
            Assert.Contains("{user profile directory}/adfdi/adfdi-excel-addin.vsto|oracle adf", report);

            Registry.CurrentUser.DeleteSubKeyTree(Excel16 + @"\Resiliency");
            // With no disabled items left, DisableAllAddins set to 1 becomes the cause of the
            // failure.
            Child.Key(Registry.CurrentUser, Excel16 + @"\Security", "DisableAllAddins", 1);
            Assert.Contains(AdfdiName + " enabled: Failed; All add-ins disabled; ", Child.Report());
        }

        private static void VbomBody()
        {
            LayOutMachine();
            LayOutAddin(3);
            // A machine-wide AccessVBOM of 0 makes the row fail, and Fix stays disabled for it,
            // unlike the user-key case in FixBody.
            Child.Key(Registry.LocalMachine, @"SOFTWARE\Microsoft\Office\16.0\Excel\Security", "AccessVBOM", 0);
            using (HealthCheckForm form = new HealthCheckForm())
            {
                form.Show();
                ListView list = Find<ListView>(form);
                list.Items[5].Selected = true;
                Application.DoEvents();
                Assert.Equal("Trust access to the VBA project object model|Disabled||2", Row(list, 5));
                Assert.False(Find<Button>(form).Enabled);
            }

            Child.ClearRegistry();
            // With only an Excel 17.0 InstallRoot, Excel is still found, but the VBOM check only
            // warns.
            Child.Key(Registry.LocalMachine, @"SOFTWARE\Microsoft\Office\17.0\Excel\InstallRoot");
            string report = Child.Report();
            Assert.Contains("Microsoft Excel: Succeeded; Installed; 17.0", report);
            Assert.Contains("Trust access to the VBA project object model: Warning; Further investigation needed; ", report);
        }

        private static void RestBody()
        {
            LayOutMachine();
            // The other add-in is installed on its own with LoadBehavior 3, together with a
            // disabled-item entry that begins with its lowercased name.
            Child.Key(Registry.CurrentUser, @"Software\Microsoft\Office\Excel\Addins\Oracle.VbcsExcelAddin", "Version", "1.2.3", "LoadBehavior", 3);
            Child.Key(Registry.CurrentUser, Excel16 + @"\Resiliency\DisabledItems", "3C4D",
                Encoding.Unicode.GetBytes("oracle visual builder add-in for excel|" + Home));
            using (HealthCheckForm form = new HealthCheckForm())
            {
                form.Show();
                ListView list = Find<ListView>(form);
                // Without the main add-in there are five rows: the three machine rows and this
                // add-in's installed and enabled rows, with no VBOM row.
                Assert.Equal(5, list.Items.Count);
                Assert.Equal("Oracle Visual Builder Add-in for Excel installed|Installed|1.2.3|0", Row(list, 3));
                Assert.Equal("Oracle Visual Builder Add-in for Excel enabled|Disabled||2", Row(list, 4));

                list.Items[4].Selected = true;
                // Answering Yes lets Fix clear the disabled state, and the recheck shows the row
                // as enabled.
                Child.ClickAnsweringYes(Find<Button>(form));
                Assert.Equal("Oracle Visual Builder Add-in for Excel enabled|Enabled||0", Row(list, 4));
            }
        }

        private static void LeftoverFixBody()
        {
            LayOutMachine();
            Child.Key(Registry.CurrentUser, LeftoverKey, "ProductName", AdfdiName);
            // A subkey under the leftover key makes the tool's delete fail for as long as the
            // subkey exists.
            Child.Key(Registry.CurrentUser, LeftoverKey + @"\Child");
            using (HealthCheckForm form = new HealthCheckForm())
            {
                form.Show();
                ListView list = Find<ListView>(form);
                list.Items[3].Selected = true;
                string confirmTitle = StringHelper.SafeFormat(FormResources.ConfirmDeleteLeftoverKeysTitle, "ADF Desktop Integration");

                // The first Fix asks for confirmation and then shows an error box for the failed
                // delete, and the row stays on leftover keys.
                Assert.Equal(new[] { confirmTitle, FormResources.ErrorMessageBoxTitle }, Child.ClickAnsweringYes(Find<Button>(form)));
                Assert.Equal(AdfdiName + " installed|Leftover registry keys found||2", Row(list, 3));

                // Once the subkey is gone, the second Fix deletes the key, and the row falls back
                // to Not found.
                Registry.CurrentUser.DeleteSubKey(LeftoverKey + @"\Child");
                Assert.Equal(new[] { confirmTitle }, Child.ClickAnsweringYes(Find<Button>(form)));
                Assert.Equal(AdfdiName + " installed|Not found||2", Row(list, 3));
                Assert.Null(Registry.CurrentUser.OpenSubKey(LeftoverKey));
            }
        }

        /// <summary>
        /// Windows, Excel 2016 and the VSTO runtime, as on a user's machine.
        /// </summary>
        private static void LayOutMachine()
        {
            Child.Key(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", "Windows 10 Pro");
            Child.Key(Registry.LocalMachine, @"SOFTWARE\Microsoft\Office\16.0\Excel\InstallRoot", "Path", @"C:\Program Files\Microsoft Office\root\Office16\");
            Child.Key(Registry.LocalMachine, @"SOFTWARE\Microsoft\VSTO Runtime Setup\v4R", "Version", "10.0.60910");
        }

        /// <summary>
        /// The add-in installed for the current user, and VBOM access trusted.
        /// </summary>
        private static void LayOutAddin(int loadBehavior)
        {
            // The manifest value points into Home and ends with the vstolocal flag after a bar;
            // loadBehavior is passed through so that each body chooses between the disabled and
            // the enabled row.
            Child.Key(Registry.CurrentUser, AdfdiInstallationChecker.ImprovedInstallerSubKeyName, "Version", "12.2.1 (12.2.1.4.0)",
                "LoadBehavior", loadBehavior, "Manifest", "file:///" + Home + "/adfdi/adfdi-excel-addin.vsto|vstolocal");
            Child.Key(Registry.CurrentUser, Excel16 + @"\Security", "AccessVBOM", 1);
        }

        private static T Find<T>(Control parent) where T : Control
        {
            // Searches the direct children first, then each child's subtree in turn, and returns
            // the first match, or null if there is none.
            return parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
        }

        private static string Row(ListView list, int index)
        {
            ListViewItem row = list.Items[index];
            // Joins the subitem texts with bars and then adds the image index, so one string
            // compares both the text and the icon.
            return String.Join("|", row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)) + "|" + row.ImageIndex;
        }
    }
}
