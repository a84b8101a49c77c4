// Stand-in for the spreadsheet host's shared Office library (Microsoft.Office.Core): command bars,
// the COM add-ins list (read from and written to the registry, where Excel keeps it), language
// settings, file dialog filters and custom document properties. Only the members the suite calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;
using Microsoft.Win32;

namespace Microsoft.Office.Core
{
    public enum MsoAutomationSecurity { msoAutomationSecurityLow = 1, msoAutomationSecurityForceDisable = 3 }

    public enum MsoAppLanguageID { msoLanguageIDInstall = 1, msoLanguageIDUI = 2, msoLanguageIDHelp = 3 }

    public enum MsoControlType { msoControlButton = 1 }

    public enum MsoButtonStyle { msoButtonCaption = 2 }

    public enum MsoFileDialogType { msoFileDialogSaveAs = 2 }

    // ---- command bars: the menus the suite looks up and adds its buttons to ----

    public interface CommandBars
    {
        /// <summary>
        /// Unlike Office, which also accepts a number, the stub casts Index to string. It knows
        /// only the three bars listed below.
        /// </summary>
        CommandBar this[object Index] { get; }
    }

    public interface CommandBar
    {
        bool Visible { get; set; }
        CommandBarControls Controls { get; }
        /// <summary>
        /// Recursive is ignored. The search covers only the buttons added through Add, whereas
        /// Office also finds its built-in controls.
        /// </summary>
        CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive);
    }

    public interface CommandBarControls
    {
        /// <summary>
        /// Parameter, Before and Temporary are ignored, so the new button always goes at the end.
        /// In Office, Before places the control at that position.
        /// </summary>
        CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary);
    }

    public interface CommandBarControl
    {
        string Tag { get; set; }
        string Caption { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public interface CommandBarButton : CommandBarControl
    {
        MsoButtonStyle Style { get; set; }
        /// <summary>
        /// Nothing in the stub raises this event, while in Office it fires when the user clicks the
        /// button.
        /// </summary>
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    /// <summary>The host's command bars, by name: the worksheet menu bar and the cell context menu, holding the controls added to them, and the task pane.</summary>
    internal sealed class CommandBarsObject : CommandBars
    {
        private readonly List<CommandBarObject> m_bars = new List<CommandBarObject>
        {
            new CommandBarObject("Worksheet Menu Bar"), new CommandBarObject("Cell"), new CommandBarObject("Task Pane"),
        };

        public CommandBar this[object Index]
        {
            get
            {
                CommandBarObject bar = m_bars.FirstOrDefault(b => string.Equals(b.Name, (string)Index, StringComparison.OrdinalIgnoreCase));
                if (bar == null)
                {
                    throw new ArgumentException("Value does not fall within the expected range.");
                }
                return bar;
            }
        }
    }

    internal sealed class CommandBarObject : CommandBar, CommandBarControls
    {
        private readonly List<CommandBarButtonObject> m_controls = new List<CommandBarButtonObject>();

        internal CommandBarObject(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public bool Visible { get; set; }
        public CommandBarControls Controls { get { return this; } }

        /// <summary>The first control of the type with the id and/or tag given (missing ones match any); null when none.</summary>
        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
        {
            return m_controls.FirstOrDefault(c => (IsMissing(Type) || (int)c.Type == Convert.ToInt32(Type))
                && (IsMissing(Id) || c.Id == Convert.ToInt32(Id)) && (IsMissing(Tag) || c.Tag == (string)Tag)
                && (IsMissing(Visible) || !Convert.ToBoolean(Visible) || c.Visible));
        }

        /// <summary>A new button at the end of the bar.</summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            var control = new CommandBarButtonObject(IsMissing(Type) ? MsoControlType.msoControlButton : (MsoControlType)Convert.ToInt32(Type),
                IsMissing(Id) ? 1 : Convert.ToInt32(Id));
            m_controls.Add(control);
            return control;
        }

        private static bool IsMissing(object o)
        {
            return Microsoft.Office.Interop.Excel.RangeObject.IsMissing(o);
        }
    }

    internal sealed class CommandBarButtonObject : CommandBarButton
    {
        internal CommandBarButtonObject(MsoControlType type, int id)
        {
            Type = type; Id = id;
        }

        public int Id { get; private set; }
        public MsoControlType Type { get; private set; }
        public string Tag { get; set; } = string.Empty;
        public string Caption { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public MsoButtonStyle Style { get; set; }
        public event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    // ---- COM add-ins: HKCU and HKLM Software\Microsoft\Office\Excel\Addins\<ProgId> ----

    public interface COMAddIns : IEnumerable
    {
    }

    public interface COMAddIn
    {
        string ProgId { get; }
        string Description { get; }
        /// <summary>
        /// In the stub this only reads and writes the LoadBehavior registry value. Setting Connect
        /// in Office also loads or unloads the add-in in the running Excel.
        /// </summary>
        bool Connect { get; set; }
    }

    /// <summary>The add-ins registered for Excel, the user's keys first; LoadBehavior 3 is connected.</summary>
    internal sealed class COMAddInsObject : COMAddIns
    {
        internal const string AddinsKey = @"Software\Microsoft\Office\Excel\Addins";
        private readonly List<COMAddInObject> m_addins = new List<COMAddInObject>();

        internal COMAddInsObject()
        {
            foreach (RegistryKey hive in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (RegistryKey key = hive.OpenSubKey(AddinsKey))
                {
                    if (key == null) continue;
                    foreach (string progId in key.GetSubKeyNames())
                    {
                        if (m_addins.Any(a => string.Equals(a.ProgId, progId, StringComparison.OrdinalIgnoreCase))) continue;
                        using (RegistryKey addin = key.OpenSubKey(progId))
                        {
                            string description = (addin.GetValue("Description") ?? addin.GetValue("FriendlyName") ?? progId).ToString();
                            m_addins.Add(new COMAddInObject(hive, progId, description));
                        }
                    }
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_addins.ToList().GetEnumerator();
        }
    }

    internal sealed class COMAddInObject : COMAddIn
    {
        private readonly RegistryKey m_hive;

        internal COMAddInObject(RegistryKey hive, string progId, string description)
        {
            m_hive = hive; ProgId = progId; Description = description;
        }

        public string ProgId { get; private set; }
        public string Description { get; private set; }

        /// <summary>Read from and written to the add-in's LoadBehavior (3 connected, 2 not).</summary>
        public bool Connect
        {
            get
            {
                using (RegistryKey key = m_hive.OpenSubKey(COMAddInsObject.AddinsKey + "\\" + ProgId))
                {
                    object value = key == null ? null : key.GetValue("LoadBehavior");
                    return value != null && (Convert.ToInt32(value) & 1) == 1;
                }
            }
            set
            {
                using (RegistryKey key = m_hive.CreateSubKey(COMAddInsObject.AddinsKey + "\\" + ProgId))
                {
                    key.SetValue("LoadBehavior", value ? 3 : 2, RegistryValueKind.DWord);
                }
            }
        }
    }

    // ---- language settings and file dialogs ----

    public interface LanguageSettings
    {
        /// <summary>
        /// The stub answers from .NET's installed and current UI cultures, not from Office's
        /// language settings. msoLanguageIDHelp gets the current UI culture.
        /// </summary>
        int get_LanguageID(MsoAppLanguageID Id);
    }

    /// <summary>The host's languages, from the machine's installed and current UI cultures.</summary>
    internal sealed class LanguageSettingsObject : LanguageSettings
    {
        public int get_LanguageID(MsoAppLanguageID Id)
        {
            return Id == MsoAppLanguageID.msoLanguageIDInstall ? CultureInfo.InstalledUICulture.LCID : CultureInfo.CurrentUICulture.LCID;
        }
    }

    public interface FileDialog
    {
        /// <summary>
        /// The stub offers only the two filters listed below, fewer than the Save As dialog in
        /// Excel.
        /// </summary>
        FileDialogFilters Filters { get; }
    }

    public interface FileDialogFilters
    {
        int Count { get; }
        FileDialogFilter Item(int Index);
    }

    public interface FileDialogFilter
    {
        string Description { get; }
        string Extensions { get; }
    }

    /// <summary>The Save As dialog's filters: the file types the stand-in writes (.xlsx and .xlsm).</summary>
    internal sealed class FileDialogObject : FileDialog, FileDialogFilters
    {
        private readonly List<FileDialogFilterObject> m_filters = new List<FileDialogFilterObject>
        {
            new FileDialogFilterObject("Excel Workbook", "*.xlsx"), new FileDialogFilterObject("Excel Macro-Enabled Workbook", "*.xlsm"),
        };

        public FileDialogFilters Filters { get { return this; } }
        public int Count { get { return m_filters.Count; } }
        public FileDialogFilter Item(int Index) { return m_filters[Index - 1]; }
    }

    internal sealed class FileDialogFilterObject : FileDialogFilter
    {
        internal FileDialogFilterObject(string description, string extensions)
        {
            Description = description; Extensions = extensions;
        }

        public string Description { get; private set; }
        public string Extensions { get; private set; }
    }

    // ---- custom document properties, kept in the workbook file ----

    public interface DocumentProperties
    {
        /// <summary>
        /// Unlike Office, which also accepts a position number, the stub casts Index to string and
        /// looks the property up by name only.
        /// </summary>
        DocumentProperty this[object Index] { get; }
    }

    public interface DocumentProperty
    {
        object Value { get; }
        void Delete();
    }

    /// <summary>A workbook's custom document properties, by name; a missing name throws ArgumentException, as in Excel.</summary>
    internal sealed class DocumentPropertiesObject : DocumentProperties
    {
        private readonly Microsoft.Office.Interop.Excel.WorkbookObject m_book;

        internal DocumentPropertiesObject(Microsoft.Office.Interop.Excel.WorkbookObject book)
        {
            m_book = book;
        }

        private IXLCustomProperties Xl { get { return m_book.Xl.CustomProperties; } }

        public DocumentProperty this[object Index]
        {
            get
            {
                IXLCustomProperty p = Xl.FirstOrDefault(x => string.Equals(x.Name, (string)Index, StringComparison.OrdinalIgnoreCase));
                if (p == null)
                {
                    throw new ArgumentException("Value does not fall within the expected range.");
                }
                return new DocumentPropertyObject(Xl, p.Name);
            }
        }
    }

    internal sealed class DocumentPropertyObject : DocumentProperty
    {
        private readonly IXLCustomProperties m_properties;
        private readonly string m_name;

        internal DocumentPropertyObject(IXLCustomProperties properties, string name)
        {
            m_properties = properties; m_name = name;
        }

        public object Value { get { return m_properties.CustomProperty(m_name).Value; } }

        public void Delete()
        {
            m_properties.Delete(m_name);
        }
    }
}
