/*
 * Holds the element names, attribute names and values that the version converters match in XPath
 * queries and write into new nodes. Queries are built by joining these strings, so each value must
 * equal the stored metadata text exactly, case included, or older metadata is silently not found.
 * Several tokens share one text because a name serves as both an element and an ElementType value.
 */
using System;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using VB = Microsoft.Vbe.Interop;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.uimetadata;

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
   /// <summary>
   /// XMLTokens contains all the tokens (i.e. element and attribute names, 
   /// attribute and element values, etc) object model tokens and also
   /// contains UIMetadata converter tokens.
   /// </summary>
   public class XMLTokens
   {
      // Attribute tokens
      public const string ATTR_ALLOWBLANK = "AllowBlank";
      public const string ATTR_ANNOTATION = "Annotation";
      public const string ATTR_APP_SCHEMA_VERSION = "ApplicationSchemaVersion";
      public const string ATTR_CLIENT_ASSEMBLY_VERSION = "ADFdiClientAssemblyVersion";
      /// <summary>
      /// Set to the DEG id on RowUpSync, RowDownSync and ClearCachedRowAttributes entries;
      /// worksheet UpSync and DownSync entries get none.
      /// </summary>
      public const string ATTR_COMPONENT_ID = "ComponentID";
      /// <summary>
      /// Lowercase "type" is always created in the schema-instance namespace, which makes it
      /// xsi:type; ElementType is a separate attribute.
      /// </summary>
      public const string ATTR_DERIVED_TYPE = "type";
      /// <summary>
      /// On Confirm and Dialog, only the exact text "true" counts as enabled; "True" or a missing
      /// attribute drops the element.
      /// </summary>
      public const string ATTR_ENABLED = "Enabled";
      /// <summary>
      /// Read from old CachedAttributeIDs and AttributeIDs elements and written on each new
      /// AttributeID; repeated ids collapse into one entry.
      /// </summary>
      public const string ATTR_ID = "ID";
      public const string ATTR_INVOKEONLYIFPENDING = "InvokeOnlyIfPending";
      /// <summary>
      /// Matched against UpSync and RowUpSync to decide where a new confirmation or dialog entry
      /// goes.
      /// </summary>
      public const string ATTR_METHOD = "Method";
      /// <summary>
      /// The worksheet name is derived from this value; a worksheet lacking it gets no
      /// CachedAttributes.
      /// </summary>
      public const string ATTR_ORIGIN = "Origin";
      /// <summary>
      /// Unlike Enabled, a missing value means sync is on; only the exact text "false" turns it
      /// off.
      /// </summary>
      public const string ATTR_SYNCCHANGESWITHMODEL = "SyncChangesWithModel";
      /// <summary>
      /// The only Dialog attribute copied onto the new dialog Actions entry.
      /// </summary>
      public const string ATTR_TARGET = "Target";
      /// <summary>
      /// The attribute that CellComponent queries test, such as ElementType="DataEntryGrid".
      /// </summary>
      public const string ATTR_TYPE = "ElementType";
      public const string ATTR_WINDOWSIZE_HEIGHT = "Height";
      public const string ATTR_WINDOWSIZE_WIDTH = "Width";
      public const string ATTR_WORKBOOK_SCHEMA_VERSION = "WorkbookSchemaVersion";

      // Element tokens
      public const string ELEMENT_ACTIONS = "Actions";
      public const string ELEMENT_ACTIONSET = "ActionSet";
      public const string ELEMENT_ACTIONSET_CLICK = "ClickActionSet";
      /// <summary>
      /// The only action set kind checked for DEG columns, and the grandparent that ClearCachedData
      /// must sit under to become an Actions entry.
      /// </summary>
      public const string ELEMENT_ACTIONSET_DBLCLICK = "DoubleClickActionSet";
      public const string ELEMENT_ACTIONSET_SELECT = "SelectActionSet";
      public const string ELEMENT_ACTION_OPTIONS = "ActionOptions";
      public const string ELEMENT_ATTRIBUTEID = "AttributeID";
      public const string ELEMENT_ATTRIBUTEIDS = "AttributeIDs";
      public const string ELEMENT_CACHEDATACONTEXTS = "CacheDataContexts";
      /// <summary>
      /// The old per-cell element that is read and removed, not to be confused with
      /// CachedAttributes, which replaces it.
      /// </summary>
      public const string ELEMENT_CACHEDATTRIBUTEIDS = "CachedAttributeIDs";
      public const string ELEMENT_CACHEDATTRIBUTES = "CachedAttributes";
      /// <summary>
      /// Written for DEGs, while worksheets and cache contexts get CachedAttributes.
      /// </summary>
      public const string ELEMENT_CACHEDROWATTRIBUTES = "CachedRowAttributes";
      /// <summary>
      /// Element and value tokens share text, since these names serve both as element names and as
      /// ElementType values.
      /// </summary>
      public const string ELEMENT_CELLINPUTTEXT = "CellInputText";
      public const string ELEMENT_CELLOUTPUTTEXT = "CellOutputText";
      public const string ELEMENT_CELL_COMPONENT = "CellComponent";
      public const string ELEMENT_CHANGEINDICATORATTRIBUTEID = "ChangeIndicatorAttributeID";
      public const string ELEMENT_CLEARCACHEDDATA = "ClearCachedData";
      /// <summary>
      /// DEG CachedRowAttributes are inserted before the first Columns descendant, so a DEG with
      /// ids needs one.
      /// </summary>
      public const string ELEMENT_COLUMNS = "Columns";
      public const string ELEMENT_CONFIRM = "Confirm";
      public const string ELEMENT_DEG = "DataEntryGrid";
      public const string ELEMENT_DIALOG = "Dialog";
      public const string ELEMENT_EVENTS = "Events";
      public const string ELEMENT_EXCEL_METADATA = "ADFDIExcelMetadata";
      /// <summary>
      /// Serves as the anchor for worksheet CachedAttributes and is later moved into ServerContext.
      /// </summary>
      public const string ELEMENT_IDATTRIBUTEID = "IDAttributeID";
      public const string ELEMENT_INPUTTEXT = "InputText";
      public const string ELEMENT_INSERTCOMPONENT = "InsertComponent";
      public const string ELEMENT_LISTOFVALUES = "ListOfValues";
      public const string ELEMENT_LOGIN = "Login";
      /// <summary>
      /// ServerContext goes after the last MenuItems, or after the last Events when there are none.
      /// </summary>
      public const string ELEMENT_MENUITEMS = "MenuItems";
      public const string ELEMENT_OUTPUTTEXT = "OutputText";
      public const string ELEMENT_PROTECTEDWEBPAGE = "ProtectedWebPage";
      public const string ELEMENT_ROWDATA = "RowData";
      public const string ELEMENT_SERVERCONTEXT = "ServerContext";
      public const string ELEMENT_SETVALUE = "SetValue";
      public const string ELEMENT_UPDATECOMPONENT = "UpdateComponent";
      public const string ELEMENT_WINDOWSIZE = "WindowSize";
      public const string ELEMENT_WORKBOOK = "Workbook";
      public const string ELEMENT_WORKBOOKID = "WorkbookID";
      public const string ELEMENT_WEBAPPROOT = "WebAppRoot";
      /// <summary>
      /// Used both as an ElementType value in the worksheet query and as an element name when
      /// building ServerContext.
      /// </summary>
      public const string ELEMENT_WORKSHEET = "Worksheet";
      public const string ELEMENT_WORKBOOK_PROJECT = "Project";

      // Element values tokens
      public const string VALUE_CELLINPUTTEXT = "CellInputText";
      public const string VALUE_CELLOUTPUTTEXT = "CellOutputText";
      /// <summary>
      /// Inserted ahead of all existing Actions in a DoubleClickActionSet.
      /// </summary>
      public const string VALUE_CLEARCACHEDROWATTRIBUTES = "ClearCachedRowAttributes";
      /// <summary>
      /// Marks DEG-bound entries; worksheet-wide sync entries use WorksheetMethod instead.
      /// </summary>
      public const string VALUE_COMPONENT_ACTION = "ComponentAction";
      /// <summary>
      /// The derived-type value is "Confirmation", not "Confirm".
      /// </summary>
      public const string VALUE_CONFIRM_ACTION = "Confirmation";
      public const string VALUE_DATAENTRYGRID = "DataEntryGrid";
      /// <summary>
      /// Same text as the Dialog element name, but used here as a type value.
      /// </summary>
      public const string VALUE_DIALOG_ACTION = "Dialog";
      public const string VALUE_DOWNSYNC = "DownSync";
      public const string VALUE_FALSE = "false";
      public const string VALUE_ROWDOWNSYNC = "RowDownSync";
      public const string VALUE_ROWUPSYNC = "RowUpSync";
      public const string VALUE_TRUE = "true";
      public const string VALUE_UPSYNC = "UpSync";
      public const string VALUE_WORKSHEET = "Worksheet";
      public const string VALUE_WORKSHEET_METHOD = "WorksheetMethod";

      // Namespaces
      public const string W3_XML_SCHEMA_NAMESPACE = "http://www.w3.org/2001/XMLSchema-instance";

   }
}
