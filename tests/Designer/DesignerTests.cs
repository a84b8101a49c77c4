/*
 * Loads the sample projects in data/Designer and checks what the designer classes read from them:
 * usages, bindings by type, the registry of .cpx files, the usage picker dialog and the binding
 * list box. One static WarningLog counts the warnings. Because that log is static, counts add up
 * over every test of the class run in one process, so a warning asserted once must come from one
 * test only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.designtime.jdev;
using oracle.adf.client.windows.excel.designtime.pagedef;
using Xunit;

namespace Tests.Designer
{
    /// <summary>The designer parts on the hand-made projects in data/Designer.</summary>
    public class DesignerTests
    {
        /// <summary>
        /// CodeBase is a file URI, so Uri.LocalPath turns it into a plain path, and the data folder
        /// is found beside the test assembly wherever that was copied.
        /// </summary>
        private static readonly string DataDir = Path.Combine(
            Path.GetDirectoryName(new Uri(typeof(DesignerTests).Assembly.CodeBase).LocalPath), "data", "Designer");
        private static readonly string EmpProjectFile = Path.Combine(DataDir, "EmpProject", "Emp.jpr");
        private static readonly WarningLog Warnings = new WarningLog();

        static DesignerTests()
        {
            // Headless: the warnings are logged instead of shown; the test counts them in the log.
            ClientInfo.Instance = new HeadlessClient();
            ClientInfo.Instance.Headless.Enabled = true;
            // A static constructor runs once per process, so the listener is attached once and
            // each warning is recorded one time.
            Logger.CommonLogger.AddListener(Warnings);
        }

        [Fact]
        public void ProjectListsUsagesAndLoadsPageDefinitionBindings()
        {
            JdevProject project = new JdevProject(EmpProjectFile);
            Assert.True(project.IsValid);
            // The ids are sorted first, so the check does not depend on the order in which the
            // project lists its usages.
            Assert.Equal(new[] { "view_DeptPageDef", "view_EmpPageDef", "view_GonePageDef" },
                project.GetUsageList().Select(u => u.Id).OrderBy(id => id));

            List<PageDefBinding> bindings = project.GetPageDefinition("view_EmpPageDef").Bindings;
            // The expected list fixes both the text form of each binding, its id and then its type
            // in parentheses, and the order of the bindings.
            Assert.Equal(new[] { "Emp (tree)", "Ename (attributeValues)", "Job (list)", "Mgr (list)", "Commit (action)" },
                bindings.Select(b => b.ToString()));
            PageDefBindingTree tree = (PageDefBindingTree)bindings[0];
            Assert.Equal(new[] { "EmpNo", "Ename" }, tree.NodeDefinitions[0].Items.Select(i => i.Value));
            Assert.Equal("Ename", ((PageDefBindingAttributeValues)bindings[1]).Value);
            PageDefBindingList list = (PageDefBindingList)bindings[2];
            Assert.Equal(new[] { "CLERK", "MANAGER" }, list.List);
            Assert.Equal(new[] { "Job" }, list.AttrNames);

            // A page definition under a Java content path (src) is found too.
            Assert.Equal("Next", project.GetPageDefinition("view_DeptPageDef").Bindings.Single().Id);

            // A usage whose file is missing: an empty page definition, and one warning however often asked.
            Assert.Empty(project.GetPageDefinition("view_GonePageDef").Bindings);
            // The second lookup checks that the missing file is warned about once, not on every
            // lookup.
            Assert.Empty(project.GetPageDefinition("view_GonePageDef").Bindings);
            Assert.Equal(1, Warnings.Count("view_GonePageDef"));
        }

        [Fact]
        public void ParsersReadTreeNodeDefinitionsListsWithoutValuesAndPlainActions()
        {
            List<PageDefBinding> bindings = new JdevProject(EmpProjectFile).GetPageDefinition("view_EmpPageDef").Bindings;

            List<PageDefBindingTree.TreeNodeDefinition> nodeDefs = ((PageDefBindingTree)bindings[0]).NodeDefinitions;
            // Each node definition carries its own DefName and its own attribute items.
            Assert.Equal(new[] { "model.Emp", "model.Dept" }, nodeDefs.Select(d => d.DefName));
            Assert.Equal("Dname", nodeDefs[1].Items.Single().Value);

            PageDefBindingList noValues = (PageDefBindingList)bindings[3];
            // A list binding without static values leaves List null rather than empty, while
            // AttrNames is still read.
            Assert.Null(noValues.List);
            Assert.Equal(new[] { "Mgr" }, noValues.AttrNames);

            PageDefBindingAction action = (PageDefBindingAction)bindings[4];
            // An action binding with neither items nor a value has both properties null.
            Assert.Null(action.Items);
            Assert.Null(action.Value);
        }

        [Fact]
        public void RegistryWarnsOnceOnUnreadableFilesAndReadsFilesAddedLater()
        {
            // An unknown id gives an empty page definition; the unreadable .cpx is named in one warning.
            JdevProject broken = new JdevProject(Path.Combine(DataDir, "BrokenProject", "Broken.jpr"));
            Assert.Empty(broken.GetPageDefinition("view_UnknownPageDef").Bindings);
            Assert.Empty(broken.GetUsageList());
            // Both the lookup and the usage list touch the unreadable .cpx, yet the log holds one
            // warning that names it.
            Assert.Equal(1, Warnings.Count("Broken.cpx"));

            // A .cpx file added after a full lookup is read at the next one.
            DataBindingRegistry registry = new DataBindingRegistry(new JdevProject(EmpProjectFile));
            // Before AddFile this registry finds no bindings for the page, so the five found
            // afterwards can only come from the added file.
            Assert.Empty(registry.GetPageDefinition("view_EmpPageDef").Bindings);
            registry.AddFile(Path.Combine(DataDir, "EmpProject", "adfmsrc", "view", "DataBindings.cpx"));
            Assert.Equal(5, registry.GetPageDefinition("view_EmpPageDef").Bindings.Count);
        }

        [Fact]
        public void PickerShowsUsagesWithCurrentSelectedAndReturnsThePick()
        {
            JdevProject project = new JdevProject(EmpProjectFile);
            List<string> shown = null;
            string selected = null;
            EventHandler onIdle = null;
            // The dialog is modal, so PickPageDefinitionUsage blocks in its own message loop, and
            // this Idle handler runs inside that loop and acts as the user.
            onIdle = delegate
            {
                // The last visible modal form is the picker; until it shows, the handler returns
                // and waits for the next idle event.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (dialog == null)
                    return;
                // Unhooking first makes the handler act only once, since clicking and closing the
                // dialog raise further idle events.
                Application.Idle -= onIdle;
                ListBox list = dialog.Controls.OfType<ListBox>().Single();
                shown = list.Items.Cast<object>().Select(list.GetItemText).ToList();
                // This is read before the selection changes, so it records what the dialog
                // preselected from the third argument.
                selected = list.GetItemText(list.SelectedItem);
                list.SelectedIndex = shown.IndexOf("view_GonePageDef");
                ((Button)dialog.AcceptButton).PerformClick();
            };
            Application.Idle += onIdle;

            PageDefinitionUsage usage;
            // The third argument names the usage to preselect; the handler accepts the dialog, so
            // picked is expected to be true and usage set to the pick.
            bool picked = JdevUtils.PickPageDefinitionUsage(project, out usage, "view_DeptPageDef");

            Assert.Equal(new[] { "view_DeptPageDef", "view_EmpPageDef", "view_GonePageDef" }, shown.OrderBy(id => id));
            Assert.Equal("view_DeptPageDef", selected);
            Assert.True(picked);
            Assert.Equal("view_GonePageDef", usage.Id);
        }

        [Fact]
        public void BindingListBoxShowsBindingsOfChosenTypes()
        {
            PageDef pageDef = new JdevProject(EmpProjectFile).GetPageDefinition("view_EmpPageDef");
            using (BindingListBox box = new BindingListBox())
            {
                // Only bindings whose type is in the list are added, in the page definition's
                // order.
                box.Populate(pageDef, new List<string> { "tree", "action" });
                Assert.Equal(new[] { "Emp (tree)", "Commit (action)" }, box.Items.Cast<object>().Select(i => i.ToString()));
                // Owner-drawn rows with room for the 16-pixel binding icon.
                Assert.Equal(DrawMode.OwnerDrawFixed, box.DrawMode);
                Assert.Equal(18, box.ItemHeight);
            }
        }

        /// <summary>
        /// Gives ClientInfo.Instance a value during tests; its three names are fixed test strings.
        /// </summary>
        private sealed class HeadlessClient : ClientInfo
        {
            public override string ProductShortName { get { return "Designer tests"; } }
            public override string ProductLongName { get { return "Designer tests"; } }
            public override string FileNamePrefix { get { return "designertests"; } }
        }

        /// <summary>Keeps the warnings written to the product log.</summary>
        private sealed class WarningLog : TraceListener
        {
            /// <summary>
            /// A lock guards this list in both Count and TraceEvent, since tracing and the test's
            /// reads need not run on one thread.
            /// </summary>
            private readonly List<string> m_messages = new List<string>();

            /// <summary>
            /// Counts the recorded warnings whose text contains part, such as a page definition id
            /// or a file name.
            /// </summary>
            public int Count(string part)
            {
                lock (m_messages) { return m_messages.Count(m => m.Contains(part)); }
            }

            public override void TraceEvent(TraceEventCache cache, string source, TraceEventType type, int id, string message)
            {
                // Only warnings are kept; events of any other type pass unrecorded.
                if (type == TraceEventType.Warning)
                    lock (m_messages) { m_messages.Add(message); }
            }

            public override void Write(string message) { }

            public override void WriteLine(string message) { }
        }
    }
}
