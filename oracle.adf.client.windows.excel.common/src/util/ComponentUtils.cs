/*
 * Builds freshly constructed component definitions: action sets, cell components, tables, columns,
 * and workbook, worksheet and toolbar definitions, each created with CompDefInit.New. Factories
 * that take an Excel Range use it as the component's position, wrapped as a CellReference by
 * CreatePosition. Each cell component and table also gets a generated ID, whose prefix
 * CreateComponentId picks from the component's runtime type, and cell components get a default
 * named style. Tables share InitializeTableComponent, which sets the ID and a default row limit.
 * WrapActionSetWithWorksheetMethods rewrites an existing action set so that an UpSync worksheet
 * method runs first and a DownSync one runs last.
 */
using System;
using Action=oracle.adf.client.windows.excel.common.compdef.Action;
using ActionSet=oracle.adf.client.windows.excel.common.compdef.ActionSet;
using ADFmAction=oracle.adf.client.windows.excel.common.compdef.ADFmAction;
using ActionBindingID=oracle.adf.client.windows.excel.common.compdef.ActionBindingID;
using Button=oracle.adf.client.windows.excel.common.compdef.Button;
using CellComponent=oracle.adf.client.windows.excel.common.compdef.CellComponent;
using CellInputText=oracle.adf.client.windows.excel.common.compdef.CellInputText;
using CellLabel=oracle.adf.client.windows.excel.common.compdef.CellLabel;
using CellListOfValues=oracle.adf.client.windows.excel.common.compdef.CellListOfValues;
using CellOutputText=oracle.adf.client.windows.excel.common.compdef.CellOutputText;
using AddIn=Microsoft.Office.Interop.Excel.AddIn;
using Range=Microsoft.Office.Interop.Excel.Range;
using Table=oracle.adf.client.windows.excel.common.compdef.Table;
using TableComponent=oracle.adf.client.windows.excel.common.compdef.BaseTableDef;
using StyledCellComponent=oracle.adf.client.windows.excel.common.compdef.StyledCellComponent;
using ComponentAction=oracle.adf.client.windows.excel.common.compdef.ComponentAction;
using ExpressionBase=oracle.adf.client.windows.excel.common.compdef.ExpressionBase;
using WorksheetMenuItem=oracle.adf.client.windows.excel.common.compdef.WorksheetMenuItem;
using WorksheetMethod=oracle.adf.client.windows.excel.common.compdef.WorksheetMethod;
using WorksheetMethodType=oracle.adf.client.windows.excel.common.compdef.WorksheetMethodType;
using ReadOnlyTreeTable=oracle.adf.client.windows.excel.common.compdef.ReadOnlyTreeTable;
using BindingID=oracle.adf.client.windows.excel.common.compdef.BindingID;
using InputText= oracle.adf.client.windows.excel.common.compdef.InputText;
using BooleanExpression=oracle.adf.client.windows.excel.common.compdef.BooleanExpression;
using ListOfValues =oracle.adf.client.windows.excel.common.compdef.ListOfValues;
using TableColumn=oracle.adf.client.windows.excel.common.compdef.TableColumn;
using TreeNodeList =oracle.adf.client.windows.excel.common.compdef.TreeNodeList;
using ModelDrivenColumnComponent=oracle.adf.client.windows.excel.common.compdef.ModelDrivenColumnComponent;
using OutputText= oracle.adf.client.windows.excel.common.compdef.OutputText;
using ReadOnlyColumn=oracle.adf.client.windows.excel.common.compdef.ReadOnlyColumn;
using StyleExpression=oracle.adf.client.windows.excel.common.compdef.StyleExpression;
using ToolbarMenu=oracle.adf.client.windows.excel.common.compdef.ToolbarMenu;
using Workbook=oracle.adf.client.windows.excel.common.compdef.Workbook;
using Worksheet=oracle.adf.client.windows.excel.common.compdef.Worksheet;
using oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common.util {

    ///
    /// <summary>
    /// <p>Component utilities.</p>
    /// </summary>

    public static class ComponentUtils {

        ////////////////////////////////////////////////////////////////////////
        //
        //                     Constants
        //
        ////////////////////////////////////////////////////////////////////////

        ///
        /// <summary>
        /// Button component ID.
        /// </summary>

        private const string ButtonIdPrefix = "BTN";


        
        ///
        /// <summary>
        /// Input text component ID.
        /// </summary>
        
        private const string InputTextIdPrefix = "ITX";


        
        ///
        /// <summary>
        /// Output text component ID.
        /// </summary>
        
        private const string OutputTextIdPrefix = "OTX";


        
        ///
        /// <summary>
        /// Label component ID.
        /// </summary>
        
        private const string LabelIdPrefix = "LBL";


        
        ///
        /// <summary>
        /// List of values component ID.
        /// </summary>
        
        private const string ListIdPrefix = "LST";


        
        ///
        /// <summary>
        /// Worksheet menu item component ID.
        /// </summary>
        
        private const string MenuItemIdPrefix = "MEN";


        
        ///
        /// <summary>
        /// Read-only table component ID.
        /// </summary>
        
        private const string ReadOnlyTableIdPrefix = "ROT";


        
        ///
        /// <summary>
        /// Table component ID.
        /// </summary>
        
        private const string TableIdPrefix = "TAB";

        ////////////////////////////////////////////////////////////////////////
        //
        //                     Class methods
        //
        ////////////////////////////////////////////////////////////////////////


        public static ActionSet CreateActionSet() {
            // Base constructor for every action set here; the two overloads below call it and then
            // fill in options and actions.
            return new ActionSet(CompDefInit.New);
        }



        /// <summary>
        /// Builds an action set whose only action is an ADFmAction bound to actionId, and sets
        /// AbortOnFailure on its options from the argument. Actions is assigned a new one-element
        /// array, so whatever Actions the base constructor set up is replaced.
        /// </summary>
        public static ActionSet CreateActionSet(String actionId, bool abortOnFailure) {
            ActionSet comp = CreateActionSet();
            comp.ActionOptions.AbortOnFailure = abortOnFailure;
            Action action = new ADFmAction();
            ((ADFmAction) action).ActionID = new ActionBindingID();
            ((ADFmAction) action).ActionID.ID = actionId;
            comp.Actions = new Action[]{ action};
            return comp;
        }



        /// <summary>
        /// Builds an action set whose only action is a ComponentAction that calls the method named
        /// actionId on the component compId. Status.Enabled comes from the argument, and the
        /// options keep whatever CompDefInit.New gave them.
        /// </summary>
        public static ActionSet CreateActionSetWithComponentAction(String compId, String actionId, bool statusEnabled) {
            ActionSet comp = CreateActionSet();
            comp.Status.Enabled= statusEnabled;
            Action action = new ComponentAction();
            ((ComponentAction) action).ComponentID=compId;
            ((ComponentAction) action).Method=actionId;
            comp.Actions = new Action[]{ action};
            return comp;
        }


        

        public static BooleanExpression CreateBooleanExpression(bool defaultValue){
            return new BooleanExpression(defaultValue);
        }



        /// <summary>
        /// A button gets a position and a "BTN" ID through the type mapping in CreateComponentId,
        /// but unlike the cell components below it is given no style name.
        /// </summary>
        public static Button CreateButton(Range origin) {
            Button comp = new Button(CompDefInit.New) { Position = CreatePosition(origin) };
            comp.ComponentID=CreateComponentId(typeof(Button));
            return comp;
        }



        /// <summary>
        /// Input cells use "_ADFDI_InputTextStyle", a style they share with CellListOfValues; only
        /// the ID prefix ("ITX" versus "LST") tells the two apart.
        /// </summary>
        public static CellInputText CreateCellInputText(Range origin) {
            CellInputText comp = new CellInputText(CompDefInit.New) { Position = CreatePosition(origin) };
            comp.ComponentID = CreateComponentId(typeof(CellInputText));
            comp.StyleName = CreateStyleExpression("_ADFDI_InputTextStyle");
            return comp;
        }



        public static CellLabel CreateCellLabel(Range origin) {
            CellLabel comp = new CellLabel(CompDefInit.New) { Position = CreatePosition(origin) };
            comp.ComponentID = CreateComponentId(typeof(CellLabel));
            comp.StyleName = CreateStyleExpression("_ADFDI_LabelStyle");
            return comp;
        }



        /// <summary>
        /// Shares the input text style on purpose, so list cells look like editable input cells,
        /// while the ID prefix comes out as "LST".
        /// </summary>
        public static CellListOfValues CreateCellListOfValues(Range origin) {
            CellListOfValues comp = new CellListOfValues(CompDefInit.New) { Position = CreatePosition(origin) };
            comp.ComponentID = CreateComponentId(typeof(CellListOfValues));
            comp.StyleName = CreateStyleExpression("_ADFDI_InputTextStyle");
            return comp;
        }
        /// <summary>
        /// Read-only text cells get "_ADFDI_OutputTextStyle" and an "OTX" ID prefix.
        /// </summary>
        public static CellOutputText CreateCellOutputText(Range origin) {
            CellOutputText comp = new CellOutputText(CompDefInit.New) { Position = CreatePosition(origin) };
            comp.ComponentID = CreateComponentId(typeof(CellOutputText));
            comp.StyleName = CreateStyleExpression("_ADFDI_OutputTextStyle");
            return comp;
        }

        
        /// <summary>The cell reference of the origin cell.</summary>
        private static CellReference CreatePosition(Range origin) {
            // The interop Range is wrapped in ExcelRange before the CellReference is built from
            // it; every positioned factory in this class goes through here.
            return new CellReference(om.api.ExcelRange.Wrap(origin));
        }

        /// <summary>
        /// Columns get neither a position nor an ID here; they are identified within their owning
        /// table.
        /// </summary>
        public static TableColumn CreateTableColumn() {
            return new TableColumn(CompDefInit.New);
        }

        /// <summary>
        /// Position is set in the object initializer before InitializeTableComponent runs, so a
        /// table that comes back from here has position, ID and row limit all filled in.
        /// </summary>
        public static Table CreateTableComponent(Range origin) {
            Table comp = new Table(CompDefInit.New) { Position = CreatePosition(origin) };
            InitializeTableComponent(comp);
            return comp;
        }

        /// <summary>
        /// The prefix follows comp.GetType(), the runtime type, so only Table ("TAB") and
        /// ReadOnlyTreeTable ("ROT") work; any other BaseTableDef subclass passed in makes
        /// CreateComponentId throw ArgumentOutOfRangeException. MaxRows.Value holds a string, so
        /// the numeric default row limit is stored as its ToString() text.
        /// </summary>
        private static void InitializeTableComponent(TableComponent comp) {
            comp.ComponentID = CreateComponentId(comp.GetType());
            comp.RowLimit.MaxRows.Value = DIConstants.SettingDefaultRowLimit.ToString();
        }


        /// <summary>
        /// ReadOnly is set explicitly to a false expression, so a new input column is editable by
        /// default.
        /// </summary>
        public static InputText CreateInputText() {
            InputText comp = new InputText(CompDefInit.New);
            comp.ReadOnly=CreateBooleanExpression(false);
            return comp;
        }


        public static ListOfValues CreateListOfValues() {
            return new ListOfValues(CompDefInit.New);
        }


        public static TreeNodeList CreateTreeNodeList() {
            return new TreeNodeList(CompDefInit.New);
        }
        
        public static ModelDrivenColumnComponent CreateModelDrivenColumnComponent() {
            return new ModelDrivenColumnComponent(CompDefInit.New);
        }
        public static OutputText CreateOutputText() {
            return new OutputText(CompDefInit.New);
        }


        public static ReadOnlyColumn CreateReadOnlyColumn() {
            return new ReadOnlyColumn(CompDefInit.New);
        }


        /// <summary>
        /// Same setup as CreateTableComponent, but the runtime type maps the ID to the "ROT"
        /// prefix.
        /// </summary>
        public static ReadOnlyTreeTable CreateReadOnlyTreeTable(Range origin) {
            ReadOnlyTreeTable comp = new ReadOnlyTreeTable(CompDefInit.New) { Position = CreatePosition(origin) };
            InitializeTableComponent(comp);
            return comp;
        }




        public static StyleExpression CreateStyleExpression(string style) {
            return new StyleExpression(style);
        }



        /// <summary>
        /// Despite the method name, what comes back is a new ToolbarMenu definition.
        /// </summary>
        public static ToolbarMenu CreateRuntimeRibbonDef() {
            return new ToolbarMenu(CompDefInit.New);
        }


        public static Workbook CreateWorkbook() {
            return new Workbook(CompDefInit.New);
        }
        public static Worksheet CreateWorksheet() {
            return new Worksheet(CompDefInit.New);
        }
        
        /// <summary>
        /// The comparison is against exact types, so a subclass of a listed type matches none of
        /// them and throws. For example, typeof(CellLabel) gives prefix "LBL", which is then passed
        /// to the string overload to get a generated ID. WorksheetMenuItem is mapped to "MEN" even
        /// though no factory here creates one. A null compType matches no branch and fails at
        /// compType.ToString() with a NullReferenceException rather than the
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string CreateComponentId(System.Type compType) {
            string prefix = null;
            if (compType == typeof(Button)) {
                prefix = ButtonIdPrefix;
            } else if (compType == typeof(CellInputText)) {
                prefix = InputTextIdPrefix;
            } else if (compType == typeof(CellOutputText)) {
                prefix = OutputTextIdPrefix;
            } else if (compType == typeof(CellLabel)) {
                prefix = LabelIdPrefix;
            } else if (compType == typeof(CellListOfValues)) {
                prefix = ListIdPrefix;
            } else if (compType == typeof(WorksheetMenuItem)) {
                prefix = MenuItemIdPrefix;
            } else if (compType == typeof(ReadOnlyTreeTable)) {
                prefix = ReadOnlyTableIdPrefix;
            } else if (compType == typeof(Table)) {
                prefix = TableIdPrefix;
            } else {
                // The second argument to ArgumentOutOfRangeException is the message, so the
                // exception text is the unsupported type's name.
                throw new ArgumentOutOfRangeException("compType", compType.ToString());
            }
            return CreateComponentId(prefix);
        }

        ///
        /// <summary>
        /// Creates a component Id with the specified prefix.
        /// </summary>
        /// <param name="prefix">Prefix to use.</param>
        /// <returns>The newly created component Id.</returns>
        ///
        
        internal static string CreateComponentId(string prefix) {
            // Any uniqueness of the ID, and the format of the text after the prefix, is decided
            // entirely by ComponentIdGenerator.
            return ComponentIdGenerator.CreateId(prefix);
        }


        /// <summary>
        /// Changes the given action set in place rather than returning a copy. Example: Actions [A,
        /// B] becomes [UpSync, A, B, DownSync], and an empty array becomes [UpSync, DownSync]. A
        /// null Actions array throws at Length. Calling the method twice adds a second pair on the
        /// outside, giving [UpSync, UpSync, A, B, DownSync, DownSync].
        /// </summary>
        public static void WrapActionSetWithWorksheetMethods(ActionSet actionSet) {
          Action[] originalActions = actionSet.Actions;
          int originalActionsLen = originalActions.Length;

          // Two extra slots are added, one at each end for the worksheet methods; the original
          // actions move up by one index.
          Action[] newActions = new Action[originalActionsLen + 2];
          // Call WorksheetMethodType.BEGIN at beginning of ActionSet:
          Action action = new WorksheetMethod();
          ((WorksheetMethod) action).Method = WorksheetMethodType.UpSync; // BEGIN: the worksheet's changes go up first
          // Index 0 is the first action run, so the worksheet's pending changes are sent up before
          // any original action executes.
          newActions[0] = action;
          // Copy original actions:
          for (int i = 0; i < originalActionsLen; i++) {
            // Original order is kept and each action is offset by one to leave room for the
            // leading UpSync.
            newActions[i + 1] = originalActions[i];
          }
          // Call WorksheetMethodType.END at end of ActionSet:
          action = new WorksheetMethod();
          ((WorksheetMethod) action).Method = WorksheetMethodType.DownSync; // END: the worksheet is refreshed last
          // The last slot, originalActionsLen + 1, holds DownSync, so the worksheet is refreshed
          // only after every original action has been processed.
          newActions[originalActionsLen + 1] = action;
          // Use the newly enhanced Action array:
          actionSet.Actions = newActions;

        }
    }
}
