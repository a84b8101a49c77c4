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
    public enum MsoAutomationSecurity { msoAutomationSecurityLow = 1, msoAutomationSecurityByUI = 2, msoAutomationSecurityForceDisable = 3 }

    public enum MsoAppLanguageID { msoLanguageIDInstall = 1, msoLanguageIDUI = 2, msoLanguageIDHelp = 3, msoLanguageIDExeMode = 4, msoLanguageIDUIPrevious = 5 }

    public enum MsoControlType { msoControlCustom = 0, msoControlButton = 1, msoControlEdit = 2, msoControlDropdown = 3, msoControlComboBox = 4, msoControlPopup = 10 }

    public enum MsoButtonStyle { msoButtonAutomatic = 0, msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }

    public enum MsoFileDialogType { msoFileDialogOpen = 1, msoFileDialogSaveAs = 2, msoFileDialogFilePicker = 3, msoFileDialogFolderPicker = 4 }

    public enum MsoDocProperties { msoPropertyTypeNumber = 1, msoPropertyTypeBoolean = 2, msoPropertyTypeDate = 3, msoPropertyTypeString = 4, msoPropertyTypeFloat = 5 }

    // ---- command bars: the menus the suite looks up and adds its buttons to ----

    public interface CommandBars : IEnumerable
    {
        int Count { get; }
        CommandBar this[object Index] { get; }
    }

    public interface CommandBar
    {
        string Name { get; }
        bool Visible { get; set; }
        CommandBarControls Controls { get; }
        CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive);
    }

    public interface CommandBarControls : IEnumerable
    {
        int Count { get; }
        CommandBarControl this[object Index] { get; }
        CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary);
    }

    public interface CommandBarControl
    {
        int Id { get; }
        MsoControlType Type { get; }
        string Tag { get; set; }
        string Caption { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        void Execute();
        void Delete(object Temporary);
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public interface CommandBarButton : CommandBarControl
    {
        MsoButtonStyle Style { get; set; }
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    /// <summary>The host's command bars: the worksheet menu bar and the cell context menu, holding the controls added to them.</summary>
    internal sealed class CommandBarsObject : CommandBars
    {
        private readonly List<CommandBarObject> m_bars = new List<CommandBarObject>
        {
            new CommandBarObject("Worksheet Menu Bar"), new CommandBarObject("Cell"),
        };

        public int Count { get { return m_bars.Count; } }

        public CommandBar this[object Index]
        {
            get
            {
                CommandBarObject bar = Index is string
                    ? m_bars.FirstOrDefault(b => string.Equals(b.Name, (string)Index, StringComparison.OrdinalIgnoreCase))
                    : m_bars.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (bar == null)
                {
                    throw new ArgumentException("Value does not fall within the expected range.");
                }
                return bar;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_bars.ToList().GetEnumerator();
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

        public int Count { get { return m_controls.Count; } }
        public CommandBarControl this[object Index] { get { return m_controls[Convert.ToInt32(Index) - 1]; } }

        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            var control = new CommandBarButtonObject(this, IsMissing(Type) ? MsoControlType.msoControlButton : (MsoControlType)Convert.ToInt32(Type),
                IsMissing(Id) ? 1 : Convert.ToInt32(Id));
            int before = IsMissing(Before) ? m_controls.Count : Math.Min(m_controls.Count, Convert.ToInt32(Before) - 1);
            m_controls.Insert(before, control);
            return control;
        }

        internal void Remove(CommandBarButtonObject control)
        {
            m_controls.Remove(control);
        }

        public IEnumerator GetEnumerator()
        {
            return m_controls.ToList().GetEnumerator();
        }

        internal static bool IsMissing(object o)
        {
            return o == null || o is System.Reflection.Missing;
        }
    }

    internal sealed class CommandBarButtonObject : CommandBarButton
    {
        private readonly CommandBarObject m_bar;

        internal CommandBarButtonObject(CommandBarObject bar, MsoControlType type, int id)
        {
            m_bar = bar; Type = type; Id = id;
        }

        public int Id { get; private set; }
        public MsoControlType Type { get; private set; }
        public string Tag { get; set; } = string.Empty;
        public string Caption { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public MsoButtonStyle Style { get; set; }
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>Runs the button as a click does.</summary>
        public void Execute()
        {
            bool cancel = false;
            if (Enabled) Click?.Invoke(this, ref cancel);
        }

        public void Delete(object Temporary)
        {
            m_bar.Remove(this);
        }
    }

    // ---- COM add-ins: HKCU and HKLM Software\Microsoft\Office\Excel\Addins\<ProgId> ----

    public interface COMAddIns : IEnumerable
    {
        int Count { get; }
        COMAddIn Item(ref object Index);
    }

    public interface COMAddIn
    {
        string ProgId { get; }
        string Description { get; set; }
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

        public int Count { get { return m_addins.Count; } }

        public COMAddIn Item(ref object Index)
        {
            object index = Index;
            COMAddInObject addin = index is string
                ? m_addins.FirstOrDefault(a => string.Equals(a.ProgId, (string)index, StringComparison.OrdinalIgnoreCase))
                : m_addins.ElementAtOrDefault(Convert.ToInt32(index) - 1);
            if (addin == null)
            {
                throw new System.Runtime.InteropServices.COMException("Invalid index.", -2147352565);
            }
            return addin;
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
        public string Description { get; set; }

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
        FileDialogFilters Filters { get; }
        string Title { get; set; }
    }

    public interface FileDialogFilters : IEnumerable
    {
        int Count { get; }
        FileDialogFilter Item(int Index);
    }

    public interface FileDialogFilter
    {
        string Description { get; }
        string Extensions { get; }
    }

    /// <summary>A file dialog's filters: the file types the stand-in reads and writes (.xlsx and .xlsm).</summary>
    internal sealed class FileDialogObject : FileDialog, FileDialogFilters
    {
        private readonly List<FileDialogFilterObject> m_filters = new List<FileDialogFilterObject>();

        internal FileDialogObject(MsoFileDialogType type)
        {
            if (type != MsoFileDialogType.msoFileDialogSaveAs)
            {
                m_filters.Add(new FileDialogFilterObject("All Excel Files", "*.xlsx, *.xlsm"));
            }
            m_filters.Add(new FileDialogFilterObject("Excel Workbook", "*.xlsx"));
            m_filters.Add(new FileDialogFilterObject("Excel Macro-Enabled Workbook", "*.xlsm"));
        }

        public FileDialogFilters Filters { get { return this; } }
        public string Title { get; set; }
        public int Count { get { return m_filters.Count; } }
        public FileDialogFilter Item(int Index) { return m_filters[Index - 1]; }

        public IEnumerator GetEnumerator()
        {
            return m_filters.ToList().GetEnumerator();
        }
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

    public interface DocumentProperties : IEnumerable
    {
        int Count { get; }
        DocumentProperty this[object Index] { get; }
        DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value, object LinkSource);
    }

    public interface DocumentProperty
    {
        string Name { get; }
        object Value { get; set; }
        MsoDocProperties Type { get; }
        void Delete();
    }

    /// <summary>A workbook's custom document properties; a missing name throws ArgumentException, as in Excel.</summary>
    internal sealed class DocumentPropertiesObject : DocumentProperties
    {
        private readonly Microsoft.Office.Interop.Excel.WorkbookObject m_book;

        internal DocumentPropertiesObject(Microsoft.Office.Interop.Excel.WorkbookObject book)
        {
            m_book = book;
        }

        private IXLCustomProperties Xl { get { return m_book.Xl.CustomProperties; } }

        public int Count { get { return Xl.Count(); } }

        public DocumentProperty this[object Index]
        {
            get
            {
                IXLCustomProperty p = Index is string
                    ? Xl.FirstOrDefault(x => string.Equals(x.Name, (string)Index, StringComparison.OrdinalIgnoreCase))
                    : Xl.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (p == null)
                {
                    throw new ArgumentException("Value does not fall within the expected range.");
                }
                return new DocumentPropertyObject(this, p.Name);
            }
        }

        public DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value, object LinkSource)
        {
            if (Xl.Any(x => string.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException("Value does not fall within the expected range.");
            }
            Set(Name, Value);
            return new DocumentPropertyObject(this, Name);
        }

        internal object Get(string name)
        {
            return Xl.CustomProperty(name).Value;
        }

        internal void Set(string name, object value)
        {
            if (Xl.Any(x => x.Name == name)) Xl.Delete(name);
            if (value is bool) Xl.Add(name, (bool)value);
            else if (value is DateTime) Xl.Add(name, (DateTime)value);
            else if (value is string) Xl.Add(name, (string)value);
            else Xl.Add(name, Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        internal void Delete(string name)
        {
            Xl.Delete(name);
        }

        public IEnumerator GetEnumerator()
        {
            return Xl.Select(p => (DocumentProperty)new DocumentPropertyObject(this, p.Name)).ToList().GetEnumerator();
        }
    }

    internal sealed class DocumentPropertyObject : DocumentProperty
    {
        private readonly DocumentPropertiesObject m_properties;

        internal DocumentPropertyObject(DocumentPropertiesObject properties, string name)
        {
            m_properties = properties; Name = name;
        }

        public string Name { get; private set; }

        public object Value
        {
            get { return m_properties.Get(Name); }
            set { m_properties.Set(Name, value); }
        }

        public MsoDocProperties Type
        {
            get
            {
                object v = Value;
                return v is bool ? MsoDocProperties.msoPropertyTypeBoolean : v is DateTime ? MsoDocProperties.msoPropertyTypeDate
                    : v is string ? MsoDocProperties.msoPropertyTypeString : MsoDocProperties.msoPropertyTypeFloat;
            }
        }

        public void Delete()
        {
            m_properties.Delete(Name);
        }
    }
}
