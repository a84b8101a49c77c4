using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using Excel = Microsoft.Office.Interop.Excel;

using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.uimetadata.converter
{
    public class UIMetadataConverter 
    {
        private void InitializeInstanceFields()
        {
            m_xmlDoc = string.Empty;
        }

        #region constructors

        public UIMetadataConverter(Excel.Workbook workbook) 
        {
            InitializeInstanceFields();
            m_workbook = workbook;

            m_map = new Hashtable();
            ArrayList converterList = 
                MetadataConverterRegistry.GetInstance().Converters;
            // The map is keyed by FromVersion. Hashtable.Add throws if two registered converters
            // share a FromVersion, so each version has at most one outgoing converter.
            foreach (AbstractMetadataConverter converter in converterList)
            {
                m_map.Add(converter.FromVersion, converter);
            }
        }

        #endregion

        #region methods

        #region public

        /// <summary>
        /// Loops until the stored version is 15, the user declines, or no converter chain exists.
        /// Each pass either converts, stamps an unknown workbook as version 2 (which then goes
        /// round again as a convertible version), or alerts and returns.
        /// </summary>
        public void CheckAndConvertMetadata()
        {
            while (!IsCurrentVersion)
            {
                // Convertible means a converter is registered for the stored version. An unknown
                // version is treated as convertible only when old-style markers are present.
                if (IsConvertibleVersion || 
                    (IsUnknownVersion && IsPreMarch2007Version))
                {
                    // A workbook with no CellComponent is converted without asking, since no
                    // component data is at stake.
                    if (!IsEmpty)
                    {
                        string caption = ExcelCommonResources.DialogsUimetadataConversionTitle;
                        string text = ExcelCommonResources.DialogsUimetadataNeedConvertMessage;
                        DialogResult answer = MsgUtils.Message(text, caption,
                             MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation,
                             MessageBoxDefaultButton.Button1);
                        if (answer != DialogResult.Yes)
                        {
                            // user gives up conversion, either too many BCs
                            // or they just don't want to convert in case they
                            // don't consolidate all their versions before using
                            // any new features of the application
                            break;
                        }
                    }
                    
                    ConvertToCurrentVersion();
                    if (!IsCurrentVersion)
                    {
                        break;
                    }
                }
                else
                {
                    if (IsUnknownVersion)
                    {
                        // An unknown version is stamped as 2 when the markers match the newer
                        // layout or the workbook has no components. The loop then continues from
                        // version 2.
                        if (IsPostMarch2007Version || IsEmpty)
                        {
                            // either it is post March 2007 release
                            // or it is empty, in either case
                            // it doesn't need conversion or non-convertible
                            // we just set the version attribute
                            SchemaVersion = UIMetadataVersion.APR2007_SCHEMA_VERSION;
                            continue;
                        }
                    }

                    // Reached for a known version with no registered converter, or an unknown
                    // version whose markers match neither layout.
                    string caption = ExcelCommonResources.DialogsUimetadataConversionTitle;
                    string text = ExcelCommonResources.DialogsUimetadataCantConvertMessage;
                    MsgUtils.Alert(text, caption, MessageBoxIcon.Exclamation);
                    return;
                }
            }
        }

        public bool IsConvertibleVersion
        {
            get {return m_map.Contains(SchemaVersion); }
        }


        public bool IsCurrentVersion
        {
            get {return SchemaVersion.Equals(UIMetadataVersion.CURRENT_SCHEMA_VERSION);}
        }

        public bool IsPostMarch2007Version
        {
            // Plain substring checks on the exported XML. A marker found at index 0 counts as
            // absent, because the test is "> 0". The metadata counts as newer only if every old
            // marker is missing and RemoteServletPath is present.
            get 
            {
                string md = UIMetadata;
                bool valOld = md.IndexOf(VALUE_EXPRESSION) < 0;
                bool labOld = md.IndexOf(LABEL_EXPRESSION) < 0;
                bool d_pOld = md.IndexOf(DIALOG_PAGE) < 0;
                bool f_oOld = md.IndexOf(FORM_OPTIONS) < 0;
                bool w_mOld = md.IndexOf(WORKSHEET_MENUITEM) < 0;
                bool remNew = md.IndexOf(REMOTE_SERVLET_PATH) > 0;
                return (valOld && labOld && d_pOld && f_oOld && w_mOld && remNew); 
            }
        }


        /// <summary>
        /// Old-style means at least one old marker is present and ActionOptions is absent. This can
        /// be false together with IsPostMarch2007Version, which leaves the workbook unconvertible.
        /// </summary>
        public bool IsPreMarch2007Version
        {
            get 
            {
                string md = UIMetadata;
                bool valOld = md.IndexOf(VALUE_EXPRESSION) > 0;
                bool labOld = md.IndexOf(LABEL_EXPRESSION) > 0;
                bool d_pOld = md.IndexOf(DIALOG_PAGE) > 0;
                bool f_oOld = md.IndexOf(FORM_OPTIONS) > 0;
                bool w_mOld = md.IndexOf(WORKSHEET_MENUITEM) > 0;
                bool act_copts = md.IndexOf(ACTION_OPTIONS) < 0;
                return (valOld || labOld || d_pOld || f_oOld || w_mOld) && act_copts;
            }
        }

        /// <summary>
        /// Empty means the text "CellComponent" never appears in the export, so any workbook with
        /// at least one metadata row is not empty.
        /// </summary>
        public bool IsEmpty 
        {
            get 
            {
                string md = UIMetadata;
                return md.IndexOf(CELL_COMPONENT) < 0;
            }
        }

        public bool IsUnknownVersion
        {
            get {return SchemaVersion.Equals(UIMetadataVersion.UNKNOWN_SCHEMA_VERSION); }
        }

        /// <summary>
        /// The export is built once and cached. ConvertToCurrentVersion clears m_exported so the
        /// next read sees the imported result.
        /// </summary>
        public string UIMetadata
        {
            get
            {
                if (!m_exported)
                {
                    m_xmlDoc = ExportUIMetadata(false);
                    m_exported = true;
                }

                return m_xmlDoc;
            }
        }

        /// <summary>
        /// FindConverters returns null when a link in the chain is missing, which is reported as an
        /// error. It returns an empty list when the version is already 15, which is not an error.
        /// </summary>
        public void ConvertToCurrentVersion()
        {
            bool success = true;
            List<AbstractMetadataConverter> conv = FindConverters();
            if (conv == null)
            {
                MsgUtils.ReportError(ExcelCommonErrors.ErrorUimetadataConvertersnotfound.Message);
                return;
            }

            if (conv.Count == 0)
            {
                // we don't complain if no convertors need to run
                // user is just trying to convert when it isn't needed, no error
                return;
            }

            string xmlDoc = UIMetadata;
            foreach (AbstractMetadataConverter converter in conv)
            {
                converter.FromDoc = xmlDoc;
                if (converter.ConvertMetadata())
                {
                    xmlDoc = converter.ToDoc;
                }
                else
                {
                    success = false;
                    break;
                }
            }

            // The import happens before the version is stamped, so the version is set to 15 only
            // after the converted XML is written back.
            if (success)
            {
                ImportUIMetadata(xmlDoc);
                SchemaVersion = UIMetadataVersion.CURRENT_SCHEMA_VERSION;
                m_exported = false;
            }
        }

        /// <summary>
        /// Generate a metadata xml document containing all Component Metadata from the Workbook.
        /// </summary>
        /// <param name="indent"> Should we indent the generated xml or not. </param>
        /// <returns> Returns an XmlDocument object containing all the UIMetadata from the workbook. </returns>
        public string ExportUIMetadata(bool indent)
        {
            // Read all the xml from the spreadhseet and generate one xml document.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = indent;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // ExtractUIMetadata closes the writer, which flushes it into sb. The string is read
            // only after that has happened.
            XmlWriter writer = XmlWriter.Create(sb, settings);

            ExtractUIMetadata(writer);

            return sb.ToString();
        }

        /// <summary>
        /// Generate a UT-8 encoded xml document from the workbook
        /// containing all Component Metadata in the Workbook.
        /// </summary>
        /// <returns> Returns xml representing all the UIMetadata from the workbook. </returns>
        public byte[] ExportUIMetadata()
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            // Writes UTF-8 without a byte order mark. The declaration is written by hand below.
            // ToArray still works after the writer closes the stream.
            System.Text.Encoding encoding = new System.Text.UTF8Encoding(false); // don't use a BOM
            XmlTextWriter writer = new XmlTextWriter(stream, encoding);
            writer.Formatting = Formatting.Indented;

            // Write an xml declaration at the top.
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");

            // Now write our xml.
            ExtractUIMetadata(writer);

            return stream.ToArray();
        }

        /// <summary>
        /// Import all the Component Metadata in the XmlDocument into the spreadsheet. Any metadata that
        /// exists in the spreadsheet but not in the xmlDoc will be removed from the workbook.
        /// </summary>
        /// <param name="xmlDoc"> The XmlDocument containing the metadata to import. </param>
        public void ImportUIMetadata(string xmlDoc)
        {
            Hashtable map = new Hashtable();
            XmlDocument doc = new XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities referenced by
            // the document.
            doc.XmlResolver = null;
            doc.LoadXml(xmlDoc);

            // Loop through all the CellComponent nodes in the xml and map
            // them by their key - a combination of their type, id and origin.
            // The value that is put in the map is the xml that is stored in
            // each node.
            XmlNodeList cellComponentsNL = doc.SelectNodes("//CellComponent");

            // Keys are built from the ElementType, ID and Origin attributes. A missing attribute
            // adds an empty part, so a null origin and an empty origin give the same key. Two
            // components with the same key make map.Add throw, and then nothing is imported.
            foreach (XmlNode cell in cellComponentsNL)
            {
                // get the attribute values from the cell component node
                string elementType = null;
                string id = null;
                string origin = null;
                XmlAttributeCollection attrs = cell.Attributes;
                if (attrs["ElementType"] != null)
                {
                    elementType = attrs["ElementType"].Value;
                }
                if (attrs["ID"] != null)
                {
                    id = attrs["ID"].Value;
                }
                if (attrs["Origin"] != null)
                {
                    origin = attrs["Origin"].Value;
                }

                // now get the xml inside the cell component element
                string xmlInside = cell.InnerXml;

                // trim the xml to get rid of extra white space in the middle
                // and at the beginning and end. we want to store the same content
                // that's in the wb so metadata is read in exactly the same place
                string xml = TrimXml(xmlInside);

                // compose the mapping key with the element_type, id, and origin
                string key = ComposeKey(elementType, id, origin);

                // put the key and the xml in the hashtable
                map.Add(key, xml);
            }

            // If the document has no CellComponent, the method returns before touching the sheet,
            // so an empty import never deletes existing rows.
            if (map.Count == 0)
            {
                return;
            }

            // get the worksheet where metadata is stored
            Excel.Worksheet metaSheet = UIMetadataMgr.GetMetadataWorksheet(m_workbook);

            // this allows us to find all rows in the .md file
            MetadataSheetRow[] mdItems = UIMetadataMgr.FindMetadataItems(metaSheet, null, null, null);

            // A sheet row whose key is missing from the document is deleted. A row whose XML is
            // unchanged is left untouched, to avoid needless writes to the worksheet.
            foreach (MetadataSheetRow mdRow in mdItems)
            {
                // get data from row 
                string type = mdRow.ElementType;
                string id = mdRow.Id;
                string origin = mdRow.OriginAddress;

                // create the key to look for this item
                string key = ComposeKey(type, id, origin);

                // find value for this key in the file
                if (map.Contains(key))
                {
                    // get the new UIMetadata xml from the Hashtable
                    string uimd = map[key] as string;

                    // get the old xml from the .md file
                    string xml = mdRow.Xml;

                    // only update the .md file if there has been a change
                    if (!xml.Equals(uimd))
                    {
                        // update the row in the worksheet
                        mdRow.Xml = uimd;
                    }
                }
                else
                {
                    // item no longer exists, just delete it
                    if (Logger.CommonLogger.IsVerbose)
                    {
                        String msg = String.Format(
                            "UIMetadataConverter.ImportUIMetadata: found obsolete mdRow {0}, deleting it",
                            key);
                        Logger.CommonLogger.LogVerbose(msg);
                    }

                    mdRow.Delete();
                }
            }
        }
        #endregion // public

        #region helper

        /// <summary>
        /// The value is read from the workbook once and cached. The setter updates the cache and
        /// writes through to the workbook immediately.
        /// </summary>
        private string SchemaVersion
        {
            get
            {
                if (m_schemaVersion != null)
                {
                    return m_schemaVersion;
                }
                
                m_schemaVersion = UIMetadataMgr.GetSchemaVersion(m_workbook);
                
                return m_schemaVersion;
            }
            
            set
            {
                m_schemaVersion = value;
                UIMetadataMgr.SetSchemaVersion(m_workbook, m_schemaVersion);
            }
        }

        private void ExtractUIMetadata(XmlWriter writer)
        {
            if (writer == null)
            {
                return;
            }

            // WorkbookSchemaVersion records the version stored in the workbook.
            // ApplicationSchemaVersion is always 15, the same value IsCurrentVersion checks for.
            writer.WriteStartElement("ADFDIExcelMetadata");

            // Write the schema version
            writer.WriteStartAttribute("WorkbookSchemaVersion");
            writer.WriteString(SchemaVersion);
            writer.WriteEndAttribute();
            // Write the application schema version
            writer.WriteStartAttribute("ApplicationSchemaVersion");
            writer.WriteString(UIMetadataVersion.CURRENT_SCHEMA_VERSION);
            writer.WriteEndAttribute();

            // get the managed metadata worksheet
            Excel.Worksheet metaSheet = UIMetadataMgr.GetMetadataWorksheet(m_workbook);
            // find all the metadata rows in the worksheet
            MetadataSheetRow[] rows = UIMetadataMgr.FindMetadataItems(metaSheet, null, null, null);
            
            if (rows != null)
            {
                foreach (MetadataSheetRow row in rows)
                {
                    // write the 'cell component' element
                    writer.WriteStartElement(CELL_COMPONENT);

                    // write the ElementType attribute
                    writer.WriteStartAttribute("ElementType");
                    writer.WriteString(row.ElementType);
                    writer.WriteEndAttribute();
            
                    // write the ID attribute
                    writer.WriteStartAttribute("ID");
                    writer.WriteString(row.Id);
                    writer.WriteEndAttribute();
            
                    // write the Origin attribute, if available
                    string origin = row.OriginAddress;

                    if (origin != null)
                    {
                        writer.WriteStartAttribute("Origin");
                        writer.WriteString(origin);
                        writer.WriteEndAttribute();
                    }

                    // add the UI metadata in between 'cell component' tags
                    string xml = row.Xml;
                    
                    if (!String.IsNullOrEmpty(xml))
                    {
                        System.IO.TextReader strReader = new System.IO.StringReader(xml);

                        //Prevent default Resolver from 
                        //recursively including the DTD for metadata.xml
                        XmlReaderSettings xmlSettings = new XmlReaderSettings();
                        xmlSettings.XmlResolver = null;
                        
                        XmlReader xmlReader = XmlReader.Create(strReader, xmlSettings);

                        // Copies the row's XML element by element into the CellComponent element.
                        // The false argument means default attributes from a DTD are not added.
                        writer.WriteNode(xmlReader, false);
                        xmlReader.Close();
                    }

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
            // Closes the caller's writer, so the writer cannot be used after this returns.
            writer.Close();
        }


        /// <summary>
        /// An unknown version starts the chain at 1. The chain follows each converter's ToVersion
        /// until it reaches 15. For example, 13 -&gt; 14 -&gt; 15 gives two converters.
        /// </summary>
        private List<AbstractMetadataConverter> FindConverters()
        {
            string fromV = SchemaVersion;
            if (fromV.Equals(UIMetadataVersion.UNKNOWN_SCHEMA_VERSION))
            {
                fromV = UIMetadataVersion.INITIAL_SCHEMA_VERSION;
            }
            List<AbstractMetadataConverter> chain = new List<AbstractMetadataConverter>();
            while (!fromV.Equals(UIMetadataVersion.CURRENT_SCHEMA_VERSION))
            {
                if (m_map.Contains(fromV))
                {
                    // it doesn't matter if versions are unique
                    //  we keep track of things here explicitly
                    AbstractMetadataConverter converter = 
                        m_map[fromV] as AbstractMetadataConverter;
                    fromV = converter.ToVersion;
                    chain.Add(converter);
                }
                else
                {
                    return null;
                }
            }
            return chain;
        }

        // used to generate a key for the hash map containing the metadata of each cell component
        // and text in metadata sheet - used to detect which metadata has changed on saving and which
        // metadata should be deleted.
        private string ComposeKey(string type, string id, string origin)
        {
            // For example ("Button", "B1", "=Sheet1!$A$1") gives "Button|B1|=Sheet1!$A$1". Null
            // parts become empty strings, e.g. "Button|B1|".
            System.Text.StringBuilder sb = new System.Text.StringBuilder(type);
            sb.Append("|").Append(id).Append("|").Append(origin);
            return sb.ToString();
        }

        // removes \r\n and leading spaces from the xml, then removes the rest of the spaces
        // before any more xml tags are found, otherwise, keeps all leading and trailing spaces
        private string TrimXml(string inStr)
        {
            // Only CR, LF and space are trimmed from the ends. Tabs are kept.
            string spaces = "\r\n ";
            string trimRet = inStr.Trim(spaces.ToCharArray());
            char[] charArr = trimRet.ToCharArray();
            int arrSize = charArr.Length;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool nixSpaces = false;
            for (int i = 0; i < arrSize; i++)
            {
                char curChar = charArr[i];
                // After a line break, spaces are dropped until the next '<'. For example "<A>\r\n
                // <B/>\r\n</A>" becomes "<A><B/></A>". Text after a break also loses its spaces,
                // so "a\nb c<d>" becomes "abc<d>".
                if (curChar == '\r' || curChar == '\n')
                {
                    nixSpaces = true;
                }
                else if (curChar == ' ')
                {
                    if (!nixSpaces)
                    {
                        sb.Append(curChar);
                    }
                }
                else if (curChar == '<')
                {
                    nixSpaces = false;
                    sb.Append(curChar);
                }
                else
                {
                    sb.Append(curChar);
                }
            }

            return sb.ToString();
        }

        #endregion  // helper

        #endregion  // methods

        // attributes //-----------------------------------
        private Excel.Workbook m_workbook;
        private string m_schemaVersion;
        private Hashtable m_map; // for quick convertor lookup
        private bool m_exported;
        private string m_xmlDoc;

        private const string ACTION_OPTIONS = "ActionOptions";
        private const string CELL_COMPONENT = "CellComponent";
        private const string DIALOG_PAGE = "DialogPage";
        private const string FORM_OPTIONS = "FormOptions";
        private const string LABEL_EXPRESSION = "LabelExpression";
        private const string REMOTE_SERVLET_PATH = "RemoteServletPath";
        private const string VALUE_EXPRESSION = "ValueExpression";
        private const string WORKSHEET_MENUITEM = "WorksheetMenuItem";
    }


    public static class UIMetadataUtil
    {
        /// <summary>
        /// removes the first direct-descendant child 
        ///  (not grandchildren, etc) with a certain name
        /// </summary>
        /// <param name="parent">the root node of the z</param>
        /// <param name="localName">the local name of the child to remove</param>
        public static void RemoveChild(XmlNode parent, string localName)
        {
            // Only the first matching direct child is removed. Deeper descendants are never
            // examined.
            for (XmlNode child = parent.FirstChild; child != null;
                child = child.NextSibling)
            {
                if (child.LocalName.Equals(localName))
                {
                    parent.RemoveChild(child);
                    return;
                }
            }
        }

        /// <summary>
        /// removes all direct-descendant children 
        ///  (not grandchildren, etc) with a certain name
        /// </summary>
        /// <param name="parent">the root node of the z</param>
        /// <param name="localName">the local name of the children to remove</param>
        public static void RemoveChildren(XmlNode parent, string localName)
        {
            for (XmlNode child = parent.FirstChild; child != null;)
            {
                // The next sibling is saved before removal, because a removed node no longer links
                // to its former siblings.
                XmlNode next = child.NextSibling;
                if (child.LocalName.Equals(localName))
                {
                    parent.RemoveChild(child);
                }
                child = next;
            }
        }

        /// <summary>
        /// The check includes the node itself and walks up through its ancestors until ParentNode
        /// is null.
        /// </summary>
        public static bool IsInColumns(XmlNode node)
        {
            bool ret = false;
            while (node != null)
            {
                if (node.LocalName.Equals("Columns"))
                {
                    ret = true;
                    break;
                }
                node = node.ParentNode;
            }
            return ret;
        }

        public static bool IsInDEG(XmlNode node)
        {
            bool ret = false;
            while (node != null)
            {
                if (node.LocalName.Equals("DataEntryGrid"))
                {
                    ret = true;
                    break;
                }
                node = node.ParentNode;
            }
            return ret;
        }

        /// <summary>
        /// True if any enclosing Columns element, or the node itself, has an ID that TableMetadata
        /// reports as reserved. Columns elements without an ID are skipped.
        /// </summary>
        public static bool IsReservedDEGColumn(XmlNode node)
        {
            bool ret = false;
            while (node != null)
            {
                if (node.LocalName.Equals("Columns"))
                {
                    XmlAttributeCollection attrs = node.Attributes;
                    if (attrs["ID"] != null)
                    {
                        string id = attrs["ID"].Value;
                        if (TableMetadata.IsColumnReserved(id))
                        {
                            ret = true;
                            break;
                        }
                    }
                }
                node = node.ParentNode;
            }
            return ret;
        }

        /// <summary>
        /// Only the node's own Origin attribute is checked, and the name comparison is
        /// case-sensitive.
        /// </summary>
        public static bool IsInWorksheet(XmlNode node, string worksheetName)
        {
            XmlAttributeCollection attrs = node.Attributes;
                if (attrs["Origin"] == null)
                {
                    return false;
                }

            string wsName = GetWorksheetNameFromOrigin(attrs["Origin"].Value);
                if (wsName == worksheetName)
                {
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Returns the ComponentID of the nearest enclosing DataEntryGrid. It returns an empty
        /// string when there is no such grid or when the nearest one has no ComponentID.
        /// </summary>
        public static string GetDegId(XmlNode node)
        {
            string id = String.Empty;
            while (node != null)
            {
                if (node.LocalName.Equals("DataEntryGrid"))
                {
                    XmlAttributeCollection attrs = node.Attributes;
                    if (attrs["ComponentID"] == null)
                    {
                        break;
                    }
                    id = attrs["ComponentID"].Value;
                    break;
                }
                node = node.ParentNode;
            }
            return id;
        }
        
        /// <summary>
        /// For example "=Sheet1!$A$1" gives "Sheet1". Any quotes around the name are kept, so "='My
        /// Sheet'!A1" gives "'My Sheet'". An origin of "=!A1" gives an empty string.
        /// </summary>
        public static string GetWorksheetNameFromOrigin(string origin)
        {
            // check validity of the origin string
            if (origin == null || origin.Length == 0 || !origin.StartsWith("="))
            {
                return String.Empty;
            }

            // find the end of the worksheet name and make sure the
            // execlamation point is there that designates the end of a worksheet name
            int pos = origin.IndexOf("!");
            if (pos < 0)
            {
                return String.Empty;
            }

            // return the worksheetName
            return origin.Substring(1, pos - 1);
        }


        /// <summary>
        /// Gets the list of CellComponents in the metadata xml by their type.
        /// </summary>
        /// <param name="node">The xml node to get the 'CellComponents' from [Required].</param>
        /// <param name="elementType">the 'CellComponent' element type to get [optional].</param>
        /// <returns>Returns an XmlNodeList containing all the found 'CellComponents' by type.
        ///  If none are found null is returned. </returns>
        internal static XmlNodeList GetCellComponentNodes(XmlNode node, string elementType)
        {
            // Compose our xpath statement.
            string xpath = "//CellComponent";
            if (elementType != null)
            {
                // For example, elementType "Button" gives the path
                // //CellComponent[@ElementType='Button'].
                xpath += String.Format(@"[@{0}='{1}']", "ElementType", elementType);
            }

            // Get the node.
            XmlNodeList cellComps = node.SelectNodes(xpath);
            // Returns null instead of an empty list, so callers test for null.
            if (cellComps == null || cellComps.Count == 0)
            {
                return null;
            }

            return cellComps;
        }

        /// <summary>
        /// Delete cell component nodes with the given element type from the given doc
        /// </summary>
        /// <param name="doc"> The XmlDocument to delete cell components from </param>
        /// <param name="elementType"> the element type of the cell components to delete </param>
        /// <returns></returns>
        internal static int DeleteCellComponentNodesByElementType(XmlDocument doc,
            string elementType)
        {
            // Nodes are removed from the root element, so only CellComponent nodes that are direct
            // children of the root can be removed this way.
            XmlNode root = GetRootNode(doc);
            XmlNodeList nList = GetCellComponentNodes(root, elementType);

            if (nList == null)
            {
                return 0;
            }

            // The count is taken before any removal, so the return value is the number of matches
            // found.
            int numChildren = nList.Count;
            foreach (XmlNode node in nList)
            {
                if (Logger.CommonLogger.IsVerbose)
                {
                    String msg = String.Format(
                        "UIMetadataUtil.DeleteCellComponentNodesByElementType: deleting node: {0} of type: {1} with id: {2} at origin: {3}",
                        "CellComponent",
                        elementType,
                        GetCellComponentAttr(node, "ID"),
                        GetCellComponentAttr(node, "Origin"));
                    Logger.CommonLogger.LogVerbose(msg);
                }
                root.RemoveChild(node);
            }

            return numChildren;
        }

        /// <summary>
        /// Gets the ADFDIExcelMetadata node from the given doc
        /// </summary>
        /// <param name="doc"> xml for .md file search for node </param>
        /// <returns></returns>
        internal static XmlNode GetRootNode(XmlDocument doc)
        {
            // get the 'ADFDIExcelMetadata' root node so we can search from there
            string xpath = "//ADFDIExcelMetadata";
            // Returns null when the document has no ADFDIExcelMetadata element.
            return doc.SelectSingleNode(xpath);
        }

        /// <summary>
        /// utility function to get a normalized attribute from the cell component
        ///  or return empty string if it doesn't exist
        /// </summary>
        /// <param name="cellComp"> the cell component to pluck the attribute from </param>
        /// <param name="attrName"> attribute name </param>
        /// <returns></returns>
        internal static string GetCellComponentAttr(XmlNode cellComp, string attrName)
        {
            // Returns an empty string instead of null, so callers can format or compare the result
            // directly.
            XmlAttribute attribute = cellComp.Attributes[attrName];
            if (attribute == null)
            {
                return String.Empty;
            }

            string attValue = attribute.Value;
            if (attValue == null)
            {
                return String.Empty;
            }

            return attValue;
        }
    }
}
