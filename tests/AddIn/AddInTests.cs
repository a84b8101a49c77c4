/*
 * Drives the add-in end to end through Host, which loads it as Excel would, opens and closes
 * workbooks, clicks ribbon controls by name and renders the ribbon as a one-line state string
 * compared against the constants below. Each public Fact only hands a private static body, named
 * with nameof, to Child.Run, so the assertions live in the bodies. A body first writes its files
 * with Host.Plain, Host.Integrated or Host.Edit, then creates the Host and ends with host.Quit;
 * most also expect host.TakeErrors to be empty. The tests expect WorkbookDesigner.GlobalCount and
 * ExcelController.GlobalCount to rise and fall with each workbook's mode.
 */
using System;
using Microsoft.Office.Interop.Excel;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.excel.client;
using oracle.adf.client.windows.excel.common;
using oracle.adf.client.windows.excel.common.workbook;
using oracle.adf.client.windows.excel.designtime;
using oracle.adf.client.windows.excel.om.api;
using oracle.adf.client.windows.excel.runtime;
using Tests.HealthCheck;
using Xunit;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace Tests.AddIn
{
    /// <summary>
    /// The add-in's jobs, through the add-in as Excel loads it (Host), then WorkbookManager's gates
    /// and the mode change rules. Each body runs in a child process of its own (Child): the add-in
    /// is one per process. The ribbon is checked as shown, for each state.
    /// </summary>
    public class AddInTests
    {
        // "state tab (label): enabled controls" (ToggleMagellanMode: Debug builds, as the tests are)
        private const string NoWorkbook = "NoWorkbook DesignerTab (Designer): About ToggleMagellanMode";
        /// <summary>
        /// Compared with NoWorkbook, only EnableWorkbook is added, so this is the one state that
        /// offers integration.
        /// </summary>
        private const string NonIntegrated = "NonIntegratedWorkbook DesignerTab (Designer): EnableWorkbook About ToggleMagellanMode";
        /// <summary>
        /// Shows the same controls as NoWorkbook; only the state name tells an ignored workbook
        /// apart from none.
        /// </summary>
        private const string Ignored = "IgnoredWorkbook DesignerTab (Designer): About ToggleMagellanMode";
        /// <summary>
        /// StartTestMode is the one control that marks design mode.
        /// </summary>
        private const string Design = "DesignTimeWorkbook DesignerTab (Designer): StartTestMode About ToggleMagellanMode";
        /// <summary>
        /// Test and Runtime share the runtime tab labelled MyWorkbook; Test adds
        /// InvokeStopTestMode, the only way back to design mode in these bodies.
        /// </summary>
        private const string Test = "TestTimeWorkbook RuntimeTab (MyWorkbook): Login Logout ViewAboutDialog ToggleStatusViewer InvokeStopTestMode Refresh Edit";
        private const string Runtime = "RunTimeWorkbook RuntimeTab (MyWorkbook): Login Logout ViewAboutDialog ToggleStatusViewer Refresh Edit";

        /// <summary>
        /// Child.Run gets the body's name and this class, so a renamed body must keep its nameof
        /// reference in step.
        /// </summary>
        [Fact]
        public void Loads_with_no_workbook_and_offers_to_enable_a_plain_one() => Child.Run(nameof(LoadBody), typeof(AddInTests));

        [Fact]
        public void EnableWorkbook_integrates_in_design_mode_after_Yes_and_is_refused_on_No_tracked_or_final() => Child.Run(nameof(EnableBody), typeof(AddInTests));

        [Fact]
        public void Design_workbook_opens_in_design_mode_and_a_runtime_one_with_its_definitions_tab() => Child.Run(nameof(OpenBody), typeof(AddInTests));

        [Fact]
        public void Test_mode_starts_and_stops_from_the_ribbon_storing_each_mode() => Child.Run(nameof(TestModeBody), typeof(AddInTests));

        [Fact]
        public void Save_stamps_the_workbook_and_a_final_one_saved_is_ignored_from_then_on() => Child.Run(nameof(SaveBody), typeof(AddInTests));

        [Fact]
        public void Close_shuts_the_runtime_down_and_unregisters_leaving_the_other_workbook_as_it_was() => Child.Run(nameof(CloseBody), typeof(AddInTests));

        [Fact]
        public void A_definition_that_cannot_be_read_is_reported_and_the_workbook_ignored() => Child.Run(nameof(UnreadableBody), typeof(AddInTests));

        [Fact]
        public void About_on_the_design_tab_and_ViewAboutDialog_on_the_runtime_tab_open_the_About_dialog() => Child.Run(nameof(AboutBody), typeof(AddInTests));

        [Fact]
        public void Final_incompatible_and_Magellan_mode_gates() => Child.Run(nameof(GatesBody), typeof(AddInTests));

        [Fact]
        public void A_failed_switch_to_test_mode_is_reported_and_goes_back_to_design_mode() => Child.Run(nameof(FailedSwitchBody), typeof(AddInTests));

        private static void LoadBody()
        {
            // The file is written before the Host exists, so the add-in loads with no workbook
            // open.
            string plain = Host.Plain("plain.xlsx");
            Host host = new Host();
            Assert.Equal(NoWorkbook, host.Ribbon);

            host.Open(plain);
            Assert.Equal(NonIntegrated, host.Ribbon);
            // Opening a plain workbook registers nothing: CurrentAdfdiWorkbook stays null.
            Assert.Null(WorkbookManager.Instance.CurrentAdfdiWorkbook);
            host.Quit();
        }

        private static void EnableBody()
        {
            string plain = Host.Plain("plain.xlsx");
            string final = Host.Plain("final.xlsx");
            // False keeps headless mode off, so the enable question is shown and ClickAnswering
            // can answer it.
            Host host = new Host(false);
            Workbook workbook = host.Open(plain);
            // not headless: the question shows, answered No

            Assert.NotNull(host.ClickAnswering("EnableWorkbook", "No"));
            // After No the workbook is still not enabled and the ribbon still offers
            // EnableWorkbook.
            Assert.False(WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook));
            Assert.Equal(NonIntegrated, host.Ribbon);

            // With headless mode on, the second click enables without the question.
            ClientInfo.Instance.Headless.Enabled = true;
            host.Click("EnableWorkbook");
            Assert.True(WorkbookStartupInfo.IsAdfdiEnabledWorkbook(workbook));
            // no mode is stored yet: a workbook without one starts in design mode
            Assert.True(string.IsNullOrEmpty(Host.StoredMode(workbook)));
            Assert.Equal(Design, host.Ribbon);
            // One designer now exists, for the enabled workbook.
            Assert.Equal(1, WorkbookDesigner.GlobalCount);

            // Enabling an already enabled workbook returns false and makes no second designer.
            Assert.False(WorkbookManager.Instance.EnableWorkbookForAdfdi(ExcelWorkbook.Wrap(workbook)));
            Assert.Equal(1, WorkbookDesigner.GlobalCount);

            Workbook finalBook = host.Open(final);
            // Final is set after opening, so the workbook is tracked as plain yet final when
            // EnableWorkbook is clicked.
            finalBook.Final = true;
            host.Click("EnableWorkbook");
            Assert.False(WorkbookStartupInfo.IsAdfdiEnabledWorkbook(finalBook));
            Assert.Equal(NonIntegrated, host.Ribbon);
            // None of the refusals is reported as an error.
            Assert.Equal(string.Empty, host.TakeErrors());
            host.Quit();
        }

        private static void OpenBody()
        {
            string design = Host.Integrated("design.xlsx", StartupMode.Designtime);
            string runtime = Host.Integrated("runtime.xlsx", StartupMode.Runtime);
            // a workbook open before the add-in loads is started when it loads
            Host host = new Host(openFirst: design);
            // The design file open before load was started by the add-in, so the design tab shows
            // with no further step.
            Assert.Equal(Design, host.Ribbon);

            host.Open(runtime);
            Assert.Equal(Runtime, host.Ribbon);
            // Host.StoredMode reads the mode kept in the workbook; a runtime workbook holds RT.
            Assert.Equal("RT", Host.StoredMode(host.Active));
            // Both books stay open: one controller for the runtime book, one designer for the
            // design book.
            Assert.Equal(1, ExcelController.GlobalCount);
            Assert.Equal(1, WorkbookDesigner.GlobalCount);

            // Opening the design file again brings its design state back to the ribbon.
            host.Open(design);
            Assert.Equal(Design, host.Ribbon);
            Assert.Equal(string.Empty, host.TakeErrors());
            host.Quit();
        }

        private static void TestModeBody()
        {
            Host host = new Host(openFirst: Host.Integrated("design.xlsx", StartupMode.Designtime));
            host.Click("StartTestMode");
            // Starting test mode stores TST, swaps the designer for a controller and moves to the
            // runtime tab.
            Assert.Equal("TST", Host.StoredMode(host.Active));
            Assert.Equal(Test, host.Ribbon);
            Assert.Equal(0, WorkbookDesigner.GlobalCount);
            Assert.Equal(1, ExcelController.GlobalCount);

            host.Click("InvokeStopTestMode");
            // Stopping stores DT and reverses both counts.
            Assert.Equal("DT", Host.StoredMode(host.Active));
            Assert.Equal(Design, host.Ribbon);
            Assert.Equal(1, WorkbookDesigner.GlobalCount);
            Assert.Equal(0, ExcelController.GlobalCount);
            Assert.Equal(string.Empty, host.TakeErrors());
            host.Quit();
        }

        private static void SaveBody()
        {
            string design = Host.Integrated("design.xlsx", StartupMode.Designtime);
            string runtime = Host.Integrated("runtime.xlsx", StartupMode.Runtime);
            Host host = new Host();
            Workbook workbook = host.Open(design);
            // A newly built design file carries no editor version until the add-in saves it.
            Assert.Null(new WorkbookStartupInfo(workbook).EditedByVersion);
            workbook.Save();
            // Closed without saving again and reopened, so the stamps are read back from the file
            // Save wrote.
            workbook.Close(false, Type.Missing, Type.Missing);
            WorkbookStartupInfo stamps = new WorkbookStartupInfo(host.Open(design));
            // Both stamps carry the 5.2.5.29987 part; the release version has 13 in front of it.
            Assert.Equal("5.2.5.29987", stamps.EditedByVersion);
            Assert.Equal("13.5.2.5.29987", stamps.ReleaseVersion.ToString());

            Workbook final = host.Open(runtime);
            Assert.Equal(Runtime, host.Ribbon);
            final.Final = true;
            // Saving a final runtime workbook drops it to the ignored state and its controller is
            // gone.
            final.Save();
            Assert.Equal(Ignored, host.Ribbon);
            Assert.Equal(0, ExcelController.GlobalCount);
            host.Open(design);
            Assert.Equal(Design, host.Ribbon);
            // Reactivated after another workbook, it stays ignored rather than being started
            // again.
            final.Activate();
            Assert.Equal(Ignored, host.Ribbon);
            Assert.Equal(string.Empty, host.TakeErrors());
            host.Quit();
        }

        private static void CloseBody()
        {
            string design = Host.Integrated("design.xlsx", StartupMode.Designtime);
            string runtime = Host.Integrated("runtime.xlsx", StartupMode.Runtime);
            string plain = Host.Plain("plain.xlsx");
            Host host = new Host(openFirst: design);
            host.Open(runtime);
            // The auto-login credentials let the Login click succeed, after which the controller
            // reports WebAppSession.Version.
            SessionManager.SetAutoLoginInfo("f", "u", "scott", "p", "tiger");
            host.Click("Login");
            AdfdiWorkbook closing = WorkbookManager.Instance.CurrentAdfdiWorkbook;
            ExcelController controller = closing.RuntimeController;
            Assert.Equal("stand-in 1.0", controller.ServerVersion);

            // Closing the active runtime workbook must end the session, remove the controller and
            // detach the AdfdiWorkbook, leaving the design workbook as it was.
            host.Active.Close(false, Type.Missing, Type.Missing);
            Assert.Null(controller.ServerVersion);
            Assert.Equal(0, ExcelController.GlobalCount);
            Assert.Null(closing.Workbook);
            Assert.Equal(Design, host.Ribbon);
            Assert.Equal(1, WorkbookDesigner.GlobalCount);

            // Closing the last tracked workbook removes the designer and returns to NoWorkbook.
            host.Active.Close(false, Type.Missing, Type.Missing);
            Assert.Equal(NoWorkbook, host.Ribbon);
            Assert.Equal(0, WorkbookDesigner.GlobalCount);

            // the last workbook left untracked: a plain one, then an ignored one
            host.Open(plain);
            // The runtime book is opened and closed at once, so the plain one is left and the
            // ribbon must fall back to it.
            host.Open(runtime).Close(false, Type.Missing, Type.Missing);
            Assert.Equal(NonIntegrated, host.Ribbon);
            host.Active.Close(false, Type.Missing, Type.Missing);
            Assert.Equal(NoWorkbook, host.Ribbon);
            // A final runtime book saved and then closed as the last one must leave NoWorkbook,
            // not the ignored state.
            Workbook final = host.Open(runtime);
            final.Final = true;
            final.Save();
            final.Close(false, Type.Missing, Type.Missing);
            Assert.Equal(NoWorkbook, host.Ribbon);
            Assert.Equal(string.Empty, host.TakeErrors());
            host.Quit();
        }

        private static void UnreadableBody()
        {
            string runtime = Host.Integrated("runtime.xlsx", StartupMode.Runtime);
            // The Worksheet definition cell gets unterminated XML before load, so reading the
            // definition fails on open.
            Host.Edit(runtime, w => Host.DefinitionCell(w, "Worksheet").Value2 = "<Worksheet><MenuItems");
            Host host = new Host();
            host.Open(runtime);
            // The failure is reported as the incompatibility message, and the workbook gets
            // neither a controller nor a current entry.
            Assert.Contains("ADFDI-07544: This workbook is not compatible with this version of Oracle ADF Desktop Integration Add-in for Excel, so it has been disabled.", host.TakeErrors());
            Assert.Equal(Ignored, host.Ribbon);
            Assert.Null(WorkbookManager.Instance.CurrentAdfdiWorkbook);
            Assert.Equal(0, ExcelController.GlobalCount);
            host.Quit();
        }

        private static void AboutBody()
        {
            string runtime = Host.Integrated("runtime.xlsx", StartupMode.Runtime);
            Host host = new Host(openFirst: Host.Integrated("design.xlsx", StartupMode.Designtime));
            // ClickAnswering returns the type of the dialog it answered, so this checks which
            // dialog the button opened.
            Assert.Equal(typeof(AboutDialog), host.ClickAnswering("About"));
            // under Mono, which has no System.AddIn, this About also reports that assembly missing
            host.TakeErrors();
            host.Open(runtime);
            Assert.Equal(typeof(AboutDialog), host.ClickAnswering("ViewAboutDialog"));
            Assert.Equal(string.Empty, host.TakeErrors());
            host.Quit();
        }

        /// <summary>
        /// A final workbook is ignored when opened; one whose definition uses a feature this client
        /// doesn't know is disabled; Magellan mode ignores the workbooks opened while it is on that
        /// are not in design mode, and they stay ignored after it is off.
        /// </summary>
        private static void GatesBody()
        {
            // Final is set through Host.Edit, so the workbook is already final in the file when
            // first opened.
            string final = Host.Integrated("final.xlsx", StartupMode.Designtime);
            Host.Edit(final, w => w.Final = true);
            string incompatible = Host.Integrated("incompatible.xlsx", StartupMode.Designtime);
            Host.Edit(incompatible, w =>
            {
                Range xml = Host.DefinitionCell(w, "Workbook");
                // An unknown name in TrackedFeaturesInUse makes the Workbook definition ask for a
                // feature this client lacks.
                xml.Value2 = ((string)xml.Value2).Replace("<Compatibility>", "<Compatibility><TrackedFeaturesInUse>FutureFeature</TrackedFeaturesInUse>");
            });
            string design = Host.Integrated("design.xlsx", StartupMode.Designtime);
            string runtime = Host.Integrated("runtime.xlsx", StartupMode.Runtime);
            string runtime2 = Host.Integrated("runtime2.xlsx", StartupMode.Runtime);
            Host host = new Host();

            host.Open(final);
            Assert.Equal(Ignored, host.Ribbon);
            Assert.Equal(0, WorkbookDesigner.GlobalCount);
            Assert.Equal(string.Empty, host.TakeErrors());

            host.Open(incompatible);
            // Unlike the final book, this one reports ADFDI-07544.
            Assert.Contains("ADFDI-07544", host.TakeErrors());
            Assert.Equal(Ignored, host.Ribbon);
            Assert.Equal(0, WorkbookDesigner.GlobalCount);

            // While the toggle is on, the runtime book is ignored but the design book still opens
            // in design mode.
            host.Click("ToggleMagellanMode");
            Workbook ignored = host.Open(runtime);
            Assert.Equal(Ignored, host.Ribbon);
            host.Open(design);
            Assert.Equal(Design, host.Ribbon);
            host.Click("ToggleMagellanMode");
            // A second runtime file is used after the toggle is off, because the first one stays
            // ignored.
            host.Open(runtime2);
            Assert.Equal(Runtime, host.Ribbon);
            ignored.Activate();
            Assert.Equal(Ignored, host.Ribbon);
            Assert.Equal(string.Empty, host.TakeErrors());
            host.Quit();
        }

        /// <summary>The mode is re-read from the workbook on each change: the failed switch stores design mode back.</summary>
        private static void FailedSwitchBody()
        {
            Host host = new Host(openFirst: Host.Integrated("design.xlsx", StartupMode.Designtime));
            // The definition is broken on the already started workbook, so the failure comes at
            // the switch rather than at open.
            Host.DefinitionCell(host.Active, "Worksheet").Value2 = "<Worksheet><MenuItems";
            host.Click("StartTestMode");
            Assert.Contains("ADFDI-07530: Cannot toggle the spreadsheet mode to test mode.", host.TakeErrors());
            // The failed switch leaves DT stored and the designer back, with no controller.
            Assert.Equal("DT", Host.StoredMode(host.Active));
            Assert.Equal(Design, host.Ribbon);
            Assert.Equal(1, WorkbookDesigner.GlobalCount);
            Assert.Equal(0, ExcelController.GlobalCount);
            host.Quit();
        }
    }
}
