// Stand-in for the spreadsheet host's add-in runtime (VSTO: Microsoft.Office.Tools,
// Microsoft.Office.Tools.Excel, Microsoft.Office.Tools.Ribbon, Microsoft.VisualStudio.Tools.Applications):
// the add-in and ribbon base types the add-in derives from, the factory of the host items of workbooks and
// worksheets, the task pane collection's type and a document's customization.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using XL = Microsoft.Office.Interop.Excel;

namespace Microsoft.Office.Tools
{
    /// <summary>The add-in's task panes; the suite only names the type.</summary>
    public interface CustomTaskPaneCollection
    {
    }

    /// <summary>
    /// An Excel add-in as the runtime starts it (Initialize, FinishInitialization, then OnShutdown);
    /// the add-in's generated part derives from it.
    /// </summary>
    public abstract class AddInBase
    {
        private readonly IServiceProvider m_services;

        protected AddInBase(Microsoft.Office.Tools.Excel.ApplicationFactory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            m_services = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected internal virtual void Initialize()
        {
        }

        protected internal virtual void FinishInitialization()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected internal virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        protected internal virtual Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            return new Ribbon.IRibbonExtension[0];
        }

        /// <summary>The object a COM client gets from the add-in (COMAddIn.Object); none by default.</summary>
        protected internal virtual object RequestComAddInAutomationService()
        {
            return null;
        }

        /// <summary>The host's object of the type asked for (the Excel Application).</summary>
        protected T GetHostItem<T>(Type type, string cookie)
        {
            return (T)m_services.GetService(type);
        }
    }

    /// <summary>
    /// The add-in runtime as Excel uses it: loads an add-in (constructs it with the factory and the host's
    /// Application, Initialize, CreateRibbonObjects, FinishInitialization, then the ribbons' Load), hands a
    /// COM client its automation object, and shuts it down (OnShutdown) when Excel quits.
    /// </summary>
    public sealed class AddInRuntime : IServiceProvider
    {
        private readonly XL.Application m_application;
        private AddInBase m_addIn;

        private AddInRuntime(XL.Application application)
        {
            m_application = application;
        }

        public IList<Ribbon.RibbonBase> Ribbons { get; private set; }

        public static AddInRuntime Load(Type addInType, XL.Application application)
        {
            var runtime = new AddInRuntime(application);
            var factory = new Microsoft.Office.Tools.Excel.ApplicationFactoryObject();
            AddInBase addIn = (AddInBase)Activator.CreateInstance(addInType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new object[] { factory, runtime }, null);
            runtime.m_addIn = addIn;
            addIn.Initialize();
            runtime.Ribbons = addIn.CreateRibbonObjects().OfType<Ribbon.RibbonBase>().ToList();
            addIn.FinishInitialization();
            foreach (Ribbon.RibbonBase ribbon in runtime.Ribbons)
            {
                ribbon.OnLoad();
            }
            ((XL.ApplicationClass)application).Quitting += addIn.OnShutdown;
            return runtime;
        }

        /// <summary>What a COM client gets as the add-in's Object.</summary>
        public object GetAutomationObject()
        {
            return m_addIn.RequestComAddInAutomationService();
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(XL.Application) ? m_application : null;
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public interface IRibbonExtension
    {
    }

    public interface RibbonFactory
    {
    }

    public interface RibbonReadOnlyCollection
    {
        IRibbonExtension GetRibbon(Type customRibbonType);
        IList<IRibbonExtension> GetRibbonContextCollection(object contextWindow, Type customRibbonType);
    }

    /// <summary>The ribbons an add-in created; each ribbon registers with the factory that made it.</summary>
    internal sealed class RibbonFactoryObject : RibbonFactory
    {
        internal readonly List<IRibbonExtension> Ribbons = new List<IRibbonExtension>();
    }

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public sealed class RibbonUIEventArgs : EventArgs
    {
    }

    public sealed class RibbonControlEventArgs : EventArgs
    {
    }

    /// <summary>The ribbon as Office shows it; ActivateTab selects a tab.</summary>
    public interface IRibbonUI
    {
        void ActivateTab(string controlID);
    }

    /// <summary>The headless host draws no ribbon: selecting a tab changes nothing it shows.</summary>
    internal sealed class RibbonUIObject : IRibbonUI
    {
        public void ActivateTab(string controlID)
        {
        }
    }

    public abstract class RibbonControl
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public sealed class RibbonButton : RibbonControl
    {
        public event RibbonControlEventHandler Click;

        /// <summary>A user's click, as Office delivers it: only on a visible, enabled button.</summary>
        public void PerformClick()
        {
            if (!Visible || !Enabled)
            {
                throw new InvalidOperationException("The control " + Name + " is not visible and enabled.");
            }
            Click?.Invoke(this, new RibbonControlEventArgs());
        }
    }

    /// <summary>A ribbon tab and the controls on it.</summary>
    public sealed class RibbonTab : RibbonControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public abstract class RibbonBase : IRibbonExtension
    {
        private readonly RibbonUIObject m_ui = new RibbonUIObject();

        protected RibbonBase(RibbonFactory factory)
        {
            ((RibbonFactoryObject)factory).Ribbons.Add(this);
        }

        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public IRibbonUI RibbonUI { get { return m_ui; } }

        public event RibbonUIEventHandler Load;

        internal void OnLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }
    }

    public abstract class RibbonCollectionBase : RibbonReadOnlyCollection
    {
        private readonly RibbonFactory m_factory;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            m_factory = factory;
        }

        private IEnumerable<IRibbonExtension> Ribbons
        {
            get { return ((RibbonFactoryObject)m_factory).Ribbons; }
        }

        protected T GetRibbon<T>() where T : IRibbonExtension
        {
            return Ribbons.OfType<T>().FirstOrDefault();
        }

        public IRibbonExtension GetRibbon(Type customRibbonType)
        {
            return Ribbons.FirstOrDefault(customRibbonType.IsInstanceOfType);
        }

        /// <summary>Excel has one ribbon of each type per window; the headless host has no windows, so the ribbons of the type.</summary>
        public IList<IRibbonExtension> GetRibbonContextCollection(object contextWindow, Type customRibbonType)
        {
            return Ribbons.Where(customRibbonType.IsInstanceOfType).ToList();
        }
    }
}

namespace Microsoft.Office.Tools.Excel
{
    /// <summary>The factory of the add-in runtime's Excel objects, as the add-in gets it (Globals.Factory).</summary>
    public interface ApplicationFactory
    {
        Workbook GetVstoObject(XL._Workbook workbook);
        Microsoft.Office.Tools.Ribbon.RibbonFactory GetRibbonFactory();
    }

    internal sealed class ApplicationFactoryObject : ApplicationFactory
    {
        private readonly Microsoft.Office.Tools.Ribbon.RibbonFactoryObject m_ribbons = new Microsoft.Office.Tools.Ribbon.RibbonFactoryObject();

        public Workbook GetVstoObject(XL._Workbook workbook)
        {
            return WorkbookHostItem.Get((XL.WorkbookObject)workbook);
        }

        public Microsoft.Office.Tools.Ribbon.RibbonFactory GetRibbonFactory()
        {
            return m_ribbons;
        }
    }

    /// <summary>A workbook's host item; Shutdown is raised when the workbook closes.</summary>
    public interface Workbook
    {
        event EventHandler Shutdown;
    }

    /// <summary>A worksheet's host item with the add-in's controls on it.</summary>
    public interface Worksheet
    {
        ControlCollection Controls { get; }
    }

    public interface ControlCollection
    {
        int Count { get; }
        object this[int index] { get; }
    }

    /// <summary>One host item per workbook, the same object each time.</summary>
    internal sealed class WorkbookHostItem : Workbook
    {
        private static readonly ConditionalWeakTable<XL.WorkbookObject, WorkbookHostItem> Items = new ConditionalWeakTable<XL.WorkbookObject, WorkbookHostItem>();

        public event EventHandler Shutdown;

        internal static WorkbookHostItem Get(XL.WorkbookObject workbook)
        {
            return Items.GetValue(workbook, w => new WorkbookHostItem());
        }

        internal static void Close(XL.WorkbookObject workbook)
        {
            WorkbookHostItem item;
            if (Items.TryGetValue(workbook, out item))
            {
                item.Shutdown?.Invoke(item, EventArgs.Empty);
                Items.Remove(workbook);
            }
        }
    }

    /// <summary>The headless host puts no controls on a worksheet.</summary>
    internal sealed class WorksheetHostItem : Worksheet, ControlCollection
    {
        public ControlCollection Controls { get { return this; } }
        public int Count { get { return 0; } }
        public object this[int index] { get { throw new ArgumentOutOfRangeException("index"); } }
    }
}

namespace Microsoft.Office.Tools.Excel.Controls
{
    /// <summary>A button the add-in puts on a worksheet.</summary>
    public class Button : System.Windows.Forms.Button
    {
    }
}

namespace Microsoft.Office.Tools.Excel.Extensions
{
    public static class WorksheetExtensions
    {
        /// <summary>The worksheet's host item.</summary>
        public static Worksheet GetVstoObject(this XL._Worksheet worksheet)
        {
            return new WorksheetHostItem();
        }
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>Names the runtime's assembly (the suite reads its version).</summary>
    public interface IAppInfo
    {
    }
}

namespace Microsoft.VisualStudio.Tools.Applications
{
    /// <summary>A document's customization: the custom document properties _AssemblyName and _AssemblyLocation, as the runtime keeps it.</summary>
    public static class ServerDocument
    {
        public static bool IsCustomized(string documentPath)
        {
            using (var book = new ClosedXML.Excel.XLWorkbook(documentPath))
            {
                return book.CustomProperties.Any(p => p.Name == "_AssemblyLocation");
            }
        }

        /// <summary>Removes the customization properties from the file, keeping the rest of it.</summary>
        public static void RemoveCustomization(string documentPath)
        {
            var app = new XL.ApplicationClass();
            var wb = (XL.WorkbookObject)app.Workbooks.Open(documentPath, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
            foreach (string name in new[] { "_AssemblyName", "_AssemblyLocation" })
            {
                wb.Xl.CustomProperties.Delete(name);
            }
            wb.SaveAs(documentPath);
            app.Quit();
        }
    }
}
