/*
 * Drives the add-in's automation interface the way a COM client would, with each [Fact] handing
 * the name of a private body and this type to Child.Run. Each body first saves its workbook files
 * with Host.Integrated or Host.Plain, which start and quit their own ExcelApplication instance. It
 * then constructs Host, which loads the add-in, and calls IAdfdiAutomationProxy. The checks cover
 * the returned values, the worksheet status messages, the headless error count and the errors
 * thrown. Calls inside one body build on the add-in state left by earlier calls, and every body
 * ends with host.Quit.
 */
using System;
using System.IO;
using System.Linq;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.client;
using oracle.adf.client.windows.excel.client.automation;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.runtime.res;
using Tests.HealthCheck;
using Xunit;

namespace Tests.AddIn
{
    /// <summary>
    /// The jobs of the add-in's automation object, called as a COM client calls it (through
    /// IAdfdiAutomationProxy, on the object the add-in hands out), on the workbooks Host makes:
    /// their first sheet has the commands Refresh (DownSync) and Edit (a confirmation, then the web
    /// dialog edit.jspx) and the cell B2 a double-click action set (Login, then UpSync).
    /// </summary>
    public class AutomationTests
    {
        private const string LoggedIn = "Logged in to " + Host.AppRoot + "/adfdiRemoteServlet as scott";
        /// <summary>
        /// Status message left by the Refresh command's DownSync on the first sheet.
        /// </summary>
        private const string Refreshed = "Worksheet DownSync on Sheet1: succeeded";
        /// <summary>
        /// Error reported whenever the web app root is the relative value "app", which names no
        /// server.
        /// </summary>
        private const string Unreachable = "Unable to connect to the web application at 'app'.";

        [Fact]
        public void Version_mode_app_root_and_LogInfo_framed_in_the_log() => Child.Run(nameof(VersionBody), typeof(AutomationTests));

        [Fact]
        public void StartTestMode_and_StopTestMode_on_a_design_workbook_and_refused_on_a_runtime_one() => Child.Run(nameof(TestModeBody), typeof(AutomationTests));

        [Fact]
        public void Login_server_version_Logout_and_a_relative_app_root_reported_as_a_connection_failure() => Child.Run(nameof(SessionBody), typeof(AutomationTests));

        [Fact]
        public void Worksheet_commands_run_their_action_set_and_the_status_follows_an_unknown_id_throws() => Child.Run(nameof(CommandsBody), typeof(AutomationTests));

        [Fact]
        public void Double_click_on_a_cell_runs_its_components_action_set() => Child.Run(nameof(DoubleClickBody), typeof(AutomationTests));

        [Fact]
        public void Headless_errors_count_and_fail_the_next_calls_until_reset_and_registered_answers_answer_a_web_dialog() => Child.Run(nameof(HeadlessBody), typeof(AutomationTests));

        [Fact]
        public void Overrides_apply_to_workbooks_opened_afterwards_and_a_relative_root_sets_none() => Child.Run(nameof(OverridesBody), typeof(AutomationTests));

        [Fact]
        public void Without_an_integrated_workbook_or_a_runtime_each_call_that_needs_one_throws() => Child.Run(nameof(NoWorkbookBody), typeof(AutomationTests));

        private static void VersionBody()
        {
            // The runtime workbook is saved now but opened only later, after the design workbook
            // has been checked.
            string runtime = Host.Integrated("runtime.xlsx", StartupMode.Runtime);
            Host host = new Host(openFirst: Host.Integrated("design.xlsx", StartupMode.Designtime));
            IAdfdiAutomationProxy auto = host.Auto;
            Assert.Equal("Oracle ADF Desktop Integration Add-in for Excel version 5.0.5.21758", auto.GetVersion());
            // GetWorkbookMode reports the active workbook's mode as a short code: DT for design
            // time, RT for runtime and TST for test mode.
            Assert.Equal("DT", auto.GetWorkbookMode());
            host.Open(runtime);
            Assert.Equal("RT", auto.GetWorkbookMode());
            // The root is the one Integrated stored in the workbook.
            Assert.Equal(Host.AppRoot, auto.GetWebAppRoot());

            auto.LogInfo("T1", "step 2");
            // Single asserts that exactly one log output file is active; its path must lie under
            // the local application data ADFdi\logs folder.
            string log = Logger.CommonLogger.GetActiveLogOutputFilePaths().Single();
            Assert.StartsWith(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ADFdi", "logs"), log);
            // FileShare.ReadWrite lets this reader open the file while the logger still holds it
            // open for writing.
            using (StreamReader reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // each entry: "source Information: 0 : message", then its time on a line of its own
                string[] messages = reader.ReadToEnd().Split('\n').Where(l => l.Contains(" : ")).Select(l => l.Substring(l.IndexOf(" : ") + 3).TrimEnd()).ToArray();
                // LogInfo joins source and message as "T1: step 2" and wraps it in bars. If the
                // entry is missing, IndexOf gives -1, Skip(-2) starts at the first message and the
                // check below fails.
                int line = Array.IndexOf(messages, "|T1: step 2|");
                // The dashed frame has 12 dashes, the same length as the 12-character framed entry
                // "|T1: step 2|".
                Assert.Equal(new[] { "------------", "|T1: step 2|", "------------" }, messages.Skip(line - 1).Take(3));
            }
            host.Quit();
        }

        private static void TestModeBody()
        {
            string runtime = Host.Integrated("runtime.xlsx", StartupMode.Runtime);
            Host host = new Host(openFirst: Host.Integrated("design.xlsx", StartupMode.Designtime));
            IAdfdiAutomationProxy auto = host.Auto;
            // On a design workbook, starting test mode changes both the reported mode and the
            // ribbon state; stopping restores both.
            auto.StartTestMode();
            Assert.Equal("TST", auto.GetWorkbookMode());
            Assert.Equal(RibbonState.TestTimeWorkbook, host.State);
            auto.StopTestMode();
            Assert.Equal("DT", auto.GetWorkbookMode());
            Assert.Equal(RibbonState.DesignTimeWorkbook, host.State);

            host.Open(runtime);
            // A runtime workbook refuses StartTestMode with the common library's automation error
            // naming the workbook, while StopTestMode fails with the runtime error naming
            // InvokeStopTestMode.
            Assert.Contains("in workbook: runtime.xlsx", Assert.Throws<ExcelCommonErrors.UnexpectedAutomationErrorException>(() => auto.StartTestMode()).Message);
            // a runtime workbook has no test mode to leave
            Assert.Contains("InvokeStopTestMode", Assert.Throws<RTErrors.UnexpectedAutomationErrorException>(() => auto.StopTestMode()).Message);
            // Neither refused call changes the workbook's mode.
            Assert.Equal("RT", auto.GetWorkbookMode());
            host.Quit();
        }

        private static void SessionBody()
        {
            Host host = new Host(openFirst: Host.Integrated("runtime.xlsx", StartupMode.Runtime));
            IAdfdiAutomationProxy auto = host.Auto;
            // The arguments are the login form's element name, the user field, the user, the
            // password field and the password, so Login signs in without asking.
            auto.SetAutoLoginInfo("f", "u", "scott", "p", "tiger");
            auto.Login();
            // A server version is returned only while a session is open; after Logout it is null.
            Assert.Equal("stand-in 1.0", auto.GetServerVersion());
            auto.Logout();
            Assert.Null(auto.GetServerVersion());

            // SetAutoLogin carries the same data in one AutoLoginInfo and replaces the earlier
            // user, so B2's Login action now signs in as adams.
            auto.SetAutoLogin(new AutoLoginInfo { FormElement = "f", UsernameElement = "u", Username = "adams", PasswordElement = "p", Password = "x" });
            auto.InvokeDoubleClickActionSet("B2");
            Assert.Equal(LoggedIn.Replace("scott", "adams"), auto.GetWorksheetStatusMessages()[0]);

            // The relative root is kept exactly as given, and changing the root ends the session,
            // so the server version is null at once.
            auto.SetWebAppRoot("app");
            Assert.Equal("app", auto.GetWebAppRoot());
            Assert.Null(auto.GetServerVersion());
            // Headless, as Host is by default, the failed Login does not throw; it adds one to the
            // error count and puts Unreachable in the errors dump.
            auto.Login();
            Assert.Equal(1, auto.GetHeadlessErrorCount());
            // TakeErrors also clears the dump, so the next Contains sees only the error raised by
            // Refresh.
            Assert.Contains(Unreachable, host.TakeErrors());
            Assert.Null(auto.GetServerVersion());
            // a command's action set stops at the failure, which is its status message
            auto.InvokeWorksheetRibbonCommand("Refresh");
            Assert.Equal(new[] { Unreachable }, auto.GetWorksheetStatusMessages());
            Assert.Contains(Unreachable, host.TakeErrors());

            auto.SetWebAppRoot(Host.AppRoot);
            auto.Login();
            Assert.Equal("stand-in 1.0", auto.GetServerVersion());
            Assert.Equal(0, auto.GetHeadlessErrorCount());
            host.Quit();
        }

        private static void CommandsBody()
        {
            Host host = new Host(openFirst: Host.Integrated("runtime.xlsx", StartupMode.Runtime));
            IAdfdiAutomationProxy auto = host.Auto;
            auto.SetAutoLoginInfo("f", "u", "scott", "p", "tiger");
            // Before any command runs, the summary is the fixed text for no messages.
            Assert.Equal("No status messages", auto.GetWorksheetStatusSummary());

            auto.InvokeWorksheetRibbonCommand("Refresh");
            Assert.Equal(new[] { Refreshed }, auto.GetWorksheetStatusMessages());
            // The summary gives the count and then the last message; one DownSync message yields
            // "1 status messages, last: " followed by that message.
            Assert.Equal("1 status messages, last: " + Refreshed, auto.GetWorksheetStatusSummary());
            // run from the active cell's row
            Assert.Equal(new[] { Refreshed }, auto.GetCurrentRowStatusMessages());
            // Refresh holds only DownSync, yet a session is open afterwards, so the action set
            // signed in with the auto-login info.
            Assert.Equal("stand-in 1.0", auto.GetServerVersion());

            // Headless, the confirmation takes its default answer and the web dialog, with no
            // registered answers, ends as cancelled. Each command replaces the previous status
            // messages rather than adding to them.
            auto.InvokeWorksheetCommand("Edit");
            Assert.Equal(new[] { "Confirmed: Edit?", "Dialog edit.jspx: cancelled" }, auto.GetWorksheetStatusMessages());
            // InvokeButton takes the same command ID and runs the same action set.
            auto.InvokeButton("Refresh");
            Assert.Equal(new[] { Refreshed }, auto.GetWorksheetStatusMessages());

            // The status viewer starts closed, and each toggle flips it.
            Assert.False(auto.IsStatusViewerOpen());
            auto.ToggleStatusViewer();
            Assert.True(auto.IsStatusViewerOpen());
            auto.ToggleStatusViewer();
            Assert.False(auto.IsStatusViewerOpen());

            // An unknown ID throws through both invoke methods, leaves the last command's messages
            // in place and counts no headless error.
            Assert.Contains("Unknown worksheet command: Nope", Assert.Throws<RTErrors.UnexpectedAutomationErrorException>(() => auto.InvokeWorksheetRibbonCommand("Nope")).Message);
            Assert.Throws<RTErrors.UnexpectedAutomationErrorException>(() => auto.InvokeWorksheetCommand("Nope"));
            Assert.Equal(new[] { Refreshed }, auto.GetWorksheetStatusMessages());
            Assert.Equal(0, auto.GetHeadlessErrorCount());
            host.Quit();
        }

        private static void DoubleClickBody()
        {
            Host host = new Host(openFirst: Host.Integrated("runtime.xlsx", StartupMode.Runtime));
            IAdfdiAutomationProxy auto = host.Auto;
            auto.SetAutoLoginInfo("f", "u", "scott", "p", "tiger");
            // B2's action set runs the Login action and then UpSync, and each leaves one message
            // in that order.
            string[] ran = { LoggedIn, "Worksheet UpSync on Sheet1: succeeded" };

            // This acts as a user's double-click on B2 and runs the cell component's action set.
            auto.RaiseCellDoubleClickEvent("B2");
            Assert.Equal(ran, auto.GetWorksheetStatusMessages());
            Assert.Equal("stand-in 1.0", auto.GetServerVersion());
            // B2's row, not the active cell's
            Assert.Empty(auto.GetCurrentRowStatusMessages());

            // After Logout, invoking B2's action set directly signs in again and leaves the same
            // two messages.
            auto.Logout();
            auto.InvokeDoubleClickActionSet("B2");
            Assert.Equal(ran, auto.GetWorksheetStatusMessages());
            Assert.Equal("stand-in 1.0", auto.GetServerVersion());

            // a cell with no component: a double-click does nothing, invoking its action set throws
            auto.Logout();
            auto.RaiseCellDoubleClickEvent("C3");
            Assert.Null(auto.GetServerVersion());
            // The error for a cell without a component names that cell.
            Assert.Contains("C3", Assert.Throws<RTErrors.UnexpectedAutomationErrorException>(() => auto.InvokeDoubleClickActionSet("C3")).Message);
            Assert.Equal(0, auto.GetHeadlessErrorCount());
            host.Quit();
        }

        private static void HeadlessBody()
        {
            // Host starts without headless mode, and the automation call then turns it on.
            Host host = new Host(false, Host.Integrated("runtime.xlsx", StartupMode.Runtime));
            IAdfdiAutomationProxy auto = host.Auto;
            auto.SetHeadlessMode(true);
            auto.SetAutoLoginInfo("f", "u", "scott", "p", "tiger");
            // The relative root makes the following Login fail.
            auto.SetWebAppRoot("app");
            auto.Login();
            Assert.Equal(1, auto.GetHeadlessErrorCount());
            // AssertNoHeadlessErrors reports the recorded error without clearing it, so the second
            // call throws the same message.
            Assert.Contains(Unreachable, Assert.Throws<AdfdiException>(() => auto.AssertNoHeadlessErrors()).Message);
            Assert.Contains(Unreachable, Assert.Throws<AdfdiException>(() => auto.AssertNoHeadlessErrors()).Message);
            // While an error is recorded, setting the root and invoking commands or double-click
            // sets also fail with that error.
            Assert.Contains(Unreachable, Assert.Throws<AdfdiException>(() => auto.SetWebAppRoot(Host.AppRoot)).Message);
            Assert.Contains(Unreachable, Assert.Throws<AdfdiException>(() => auto.InvokeWorksheetCommand("Refresh")).Message);
            Assert.Contains(Unreachable, Assert.Throws<AdfdiException>(() => auto.InvokeDoubleClickActionSet("B2")).Message);
            // After the reset the count is 0, and AssertNoHeadlessErrors passes.
            auto.ResetHeadlessErrorCount();
            Assert.Equal(0, auto.GetHeadlessErrorCount());
            auto.AssertNoHeadlessErrors();

            // The root is set again because the earlier SetWebAppRoot call threw.
            auto.SetWebAppRoot(Host.AppRoot);
            // Answers are keyed by dialog page, so the answer for other.jspx plays no part in
            // edit.jspx. Status message index 1 is the dialog's, after the confirmation's at 0.
            auto.RegisterWebDialogTextEntry("edit.jspx", "name", "KING");
            auto.RegisterWebDialogClick("other.jspx", "close");
            auto.RegisterWebDialogClick("edit.jspx", "save");
            auto.InvokeWorksheetCommand("Edit");
            Assert.Equal("Dialog edit.jspx: name=KING; closed by save", auto.GetWorksheetStatusMessages()[1]);
            // The choice selects row 3 and accepts. The third Edit, with nothing newly registered,
            // is cancelled, so a registered answer serves only one dialog.
            auto.RegisterMdlpDialogChoice(3, true);
            auto.InvokeWorksheetCommand("Edit");
            Assert.Equal("Dialog edit.jspx: row=3; closed by accept", auto.GetWorksheetStatusMessages()[1]);
            auto.InvokeWorksheetCommand("Edit");
            Assert.Equal("Dialog edit.jspx: cancelled", auto.GetWorksheetStatusMessages()[1]);
            Assert.Equal(0, auto.GetHeadlessErrorCount());
            host.Quit();
        }

        private static void OverridesBody()
        {
            string first = Host.Integrated("first.xlsx", StartupMode.Runtime);
            string second = Host.Integrated("second.xlsx", StartupMode.Runtime);
            string appHome = Path.Combine(Host.Home, "apphome");
            Host host = new Host();
            IAdfdiAutomationProxy auto = host.Auto;
            // An override root must be an absolute URI; a relative one throws UriFormatException
            // and sets nothing, so first then shows its stored root.
            Assert.Throws<UriFormatException>(() => auto.SetWebAppRootOverride("override/app"));
            host.Open(first);
            Assert.Equal(Host.AppRoot, auto.GetWebAppRoot());
            Assert.Null(WorkbookManager.Instance.CurrentAdfdiWorkbook.StartupInfo.AppHomeOverride);

            // Overrides set now show up on the workbook opened next: second reports the override
            // root and the app home.
            auto.SetWebAppRootOverride("http://override:7101/app");
            auto.SetAppHomeOverride(appHome);
            host.Open(second);
            Assert.Equal("http://override:7101/app", auto.GetWebAppRoot());
            Assert.Equal(appHome, WorkbookManager.Instance.CurrentAdfdiWorkbook.StartupInfo.AppHomeOverride);
            // Opening first again shows its stored root and no app home override, so the overrides
            // did not carry over to it.
            host.Open(first);
            Assert.Equal(Host.AppRoot, auto.GetWebAppRoot());
            Assert.Null(WorkbookManager.Instance.CurrentAdfdiWorkbook.StartupInfo.AppHomeOverride);
            host.Quit();
        }

        /// <summary>
        /// With no workbook, a plain one or a design one active, the calls that need an integrated
        /// workbook, or one in runtime or test mode, throw an automation error; the others work.
        /// </summary>
        private static void NoWorkbookBody()
        {
            string plain = Host.Plain("plain.xlsx");
            string design = Host.Integrated("design.xlsx", StartupMode.Designtime);
            Host host = new Host();
            IAdfdiAutomationProxy auto = host.Auto;
            // These calls need an active workbook in runtime or test mode. The integratedCalls
            // below need only an integrated workbook, and a design one will do.
            Action[] runtimeCalls =
            {
                auto.Login, auto.Logout, auto.ToggleStatusViewer, () => auto.IsStatusViewerOpen(), () => auto.InvokeWorksheetCommand("Refresh"),
                () => auto.InvokeWorksheetRibbonCommand("Refresh"), () => auto.InvokeDoubleClickActionSet("B2"), () => auto.GetWorksheetStatusSummary(),
                () => auto.GetWorksheetStatusMessages(), () => auto.GetCurrentRowStatusMessages(), () => auto.SetWebAppRoot(Host.AppRoot),
                () => auto.GetServerVersion(), auto.StopTestMode,
            };
            Action[] integratedCalls = { () => auto.GetWebAppRoot(), () => auto.GetWorkbookMode(), auto.StartTestMode };
            // null means no workbook is open, and plain is a workbook without an integration
            // definition; every call fails the same way in both cases.
            foreach (string open in new[] { null, plain })
            {
                if (open != null)
                {
                    host.Open(open);
                }
                foreach (Action call in runtimeCalls.Concat(integratedCalls))
                {
                    Assert.Contains("There is no active ADFdi-enabled workbook.", Assert.Throws<RTErrors.UnexpectedAutomationErrorException>(() => call()).Message);
                }
            }
            // A double-click event raised with no integrated workbook active throws nothing.
            auto.RaiseCellDoubleClickEvent("B2");

            host.Open(design);
            // With the design workbook active, the runtime calls fail with the mode error while
            // the integrated calls return DT and the stored root.
            foreach (Action call in runtimeCalls)
            {
                Assert.Contains("Unexpected workbook mode", Assert.Throws<RTErrors.UnexpectedAutomationErrorException>(() => call()).Message);
            }
            Assert.Equal("DT", auto.GetWorkbookMode());
            Assert.Equal(Host.AppRoot, auto.GetWebAppRoot());
            auto.RaiseCellDoubleClickEvent("B2");
            // None of the errors thrown above count as headless errors.
            Assert.Equal(0, auto.GetHeadlessErrorCount());
            host.Quit();
        }
    }
}
