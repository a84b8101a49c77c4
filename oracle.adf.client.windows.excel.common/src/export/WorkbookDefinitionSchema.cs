using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.res;
using Attribute = System.Attribute;
using Exception = System.Exception;

namespace oracle.adf.client.windows.excel.common.export
{
    /// <summary>
    /// Represents the schema of the Workbook Definition File
    /// </summary>
    /// <remarks>
    /// Exported schemas pay close attention to XML Namespaces.  Appendix F of
    /// the XML Namespaces 1.0 spec (http://www.w3.org/TR/REC-xml-names/) walks you
    /// through the process of creating schemas without namespaces.
    ///
    /// This process will be more difficult unless one starts thinking more like a
    /// schema designer than a code programmer. Adding namespaces can simplify
    /// things. To avoid namespaces is to embrace "context", and schema contexts
    /// introduce all kinds of complexity that will take many multiples more time to
    /// understand as well as create.
    /// </remarks>
    public sealed class WorkbookDefinitionSchema
    {
        public WorkbookDefinitionSchema()
            : this(new ExportHintsManager())
        {
        }

        /// <summary>
        /// The whole schema is built once here; Validate and Save reuse the same tree.
        /// </summary>
        internal WorkbookDefinitionSchema(ExportHintsManager hintsManager)
        {
            m_hintsManager = hintsManager;

            Generate();
        }

        /// <summary>
        /// Validate an XML instance document against the schema.
        /// </summary>
        /// <param name="root">root element of XML document</param>
        /// <exception cref="ExcelCommonErrors.ImportSchemaValidationException">
        ///   A schema, parse, or validation failure occurred.
        /// </exception>
        internal void Validate(XElement root)
        {
            Logger.CommonLogger.LogVerbose("Validating XML against current schema");

            // The schema is reread and compiled on every call, so each validation works from a
            // fresh schema set.
            XmlSchema schema = XmlSchema.Read(m_schemaRoot.CreateReader(), null);
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            schemaSet.Add(schema);
            schemaSet.Compile();

            // locate the root of the schema
            XmlQualifiedName rootName = new XmlQualifiedName(GetLocalName(typeof(Workbook)), WorkbookDefinitionNamespaceName);
            // Validation starts at the top-level workbook element declaration, found by its name
            // in the workbook definition namespace.
            XmlSchemaObject rootAsSchemaNode = schema.Elements[rootName];

            ValidationErrors errors = new ValidationErrors();
            // Every error is collected rather than stopping at the first, so one exception can
            // list all failures.
            root.Validate(rootAsSchemaNode, schemaSet, errors.Add, /*addSchemaInfo*/ false);
            // process outcome
            if (errors.Count > 0)
            {
                throw new ExcelCommonErrors.ImportSchemaValidationException(errors.GetDetails());
            }

            Logger.CommonLogger.LogVerbose("XML schema validation complete");
        }

        /// <summary>
        /// Save the generated schema to a file.
        /// </summary>
        /// <param name="filePath">the target schema file</param>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void Save(String filePath)
        {
            m_schemaRoot.Save(filePath);
            Logger.CommonLogger.LogInfo("Exported schema to {0}", filePath);
        }

        /// <summary>
        /// Walk the Workbook tree to generate corresponding type definitions.
        /// </summary>
        private void Generate()
        {
            Logger.CommonLogger.LogVerbose("Generating workbook definition file schema");

            // each schema targets a particular namespace, and the elementFormDefault is the mechanism
            //   for walking the instance tree
            CreateSchemaRoot();

            // create an element declaration for an element named "workbook" whose type
            //   definition will be created soon (similiar to a forward reference).
            //   Apply the MDS annotations appropriate to this element.
            Type workbookType = typeof(Workbook);
            // The workbook element is declared before its type attribute is added, because
            // computing the type generates the whole complexType tree.
            XElement workbookElement = new XElement(SchemaElement, CreateNameAttribute(GetLocalName(workbookType)));
            AppendMDSAnnotations(workbookElement, workbookType);
            m_schemaRoot.Add(workbookElement);

            // all elements must have a type, so point it to workbook's type (similiar to a forward reference)
            workbookElement.Add(CreateTypeAttribute(workbookType));

            // Apply the custom element and attribute annotations appropriate to the Workbook
            XElement workbookComplexType = FindCustomTypeElement(typeof(Workbook));
            // The schema-version attribute is required and fixed, so a file declaring any other
            // version fails validation.
            AppendAttribute(workbookComplexType, SchemaVersionAttributeName, typeof(int), true).SetAttributeValue("fixed", WorkbookDefinitionSchema.SchemaVersion);
        }

        /// <summary>
        /// Appends any MDS annotations to XELement
        /// </summary>
        /// <param name="element">XelEment to which annotations to be added </param>
        /// <param name="type">Typeof element</param>
        private void AppendMDSAnnotations(XElement element, Type type)
        {
            foreach (Attribute attribute in Attribute.GetCustomAttributes(type))
            {
                // A type can carry both attributes; each match adds its own annotation before
                // earlier ones.
                if (attribute is MDSCustomizationAllowed)
                {
                    AppendMDSCustomizableAnnotation(element);
                }
                if (attribute is MDSLocalUniqueAttributeProperty)
                {
                    string propertyName = ((MDSLocalUniqueAttributeProperty)attribute).PropertyName;
                    foreach (ExportPropertyHint hint in this.GetHints(type).Properties)
                    {
                        // Only properties exported as XML attributes whose name matches
                        // case-insensitively are named as the unique attribute.
                        if (hint.ExportAs == ExportPropertyHint.ExportType.Attribute && 
                            hint.ReflectInfo.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase))
                            {
                                string uniqueAttrName = hint.LocalName;
                                AppendMDSUniqueAttributeAnnotation(element, uniqueAttrName);
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Apprnds MDSUniqueAttribute Annotation to XELement
        /// </summary>
        /// <param name="element">XElement to which annotations to be added</param>
        /// <param name="uniqueAttrName">attributeName which need to be unique custimization for MDS</param>
        private void AppendMDSUniqueAttributeAnnotation(XElement element, string uniqueAttrName)
        {
            XElement annotation = new XElement(Annotation);
            XElement appInfo = new XElement(AppInfo);
            XElement mdsElementMetaData = new XElement(MdElementMetadata);
            XElement mdsLocalUniqueAttribute = new XElement(MdsLocalUniqueAttribute, uniqueAttrName);

            mdsElementMetaData.AddFirst(mdsLocalUniqueAttribute);
            appInfo.AddFirst(mdsElementMetaData);
            annotation.AddFirst(appInfo);
            // AddFirst puts the annotation ahead of any other children, since xs:annotation must
            // come first in a schema component.
            element.AddFirst(annotation);
        }

        /// <summary>
        /// Apprends MDS Customization annotation to XElement
        /// </summary>
        /// <param name="element">xelement to which annotation need to be added</param>
        private void AppendMDSCustomizableAnnotation(XElement element)
        {
            // need to get the prefix in, so do this manually
            XElement annotation = new XElement(Annotation);
            XElement appInfo = new XElement(AppInfo);
            XElement metadata = new XElement(MdElementMetadata);
            XElement custAllowed = new XElement(MdsCustomizationAllowed, "true");

            metadata.AddFirst(custAllowed);
            appInfo.AddFirst(metadata);
            annotation.AddFirst(appInfo);
            element.AddFirst(annotation);
        }

        /// <summary>
        /// Initialize an empty schema
        /// </summary>
        private void CreateSchemaRoot()
        {
            // initialize the root and bring in the MDS namespace so that
            //   we can use it for setting annotations later.
            m_schemaRoot = new XElement(xs + "schema",
                                        new XAttribute(XNamespace.Xmlns + "xs", xs.NamespaceName));
            m_schemaRoot.SetAttributeValue(XNamespace.Xmlns + "md", md);
            m_schemaRoot.SetAttributeValue(XNamespace.Xmlns + "mds", mds);

            // Qualified element form makes nested instance elements sit in the target namespace
            // too, not only the root.
            m_schemaRoot.SetAttributeValue("elementFormDefault", "qualified");
            m_schemaRoot.SetAttributeValue("targetNamespace", WorkbookDefinitionNamespaceName);
            // The default namespace equals the target namespace so the unprefixed type names the
            // generator writes resolve to types defined here.
            m_schemaRoot.SetAttributeValue("xmlns", WorkbookDefinitionNamespaceName);

            XElement annotation = new XElement(xs + "annotation");
            m_schemaRoot.AddFirst(annotation);

            annotation.SetElementValue(xs + "appinfo", "Oracle ADF Desktop Integration Add-in for Excel");

            XName documentation = xs + "documentation";
            annotation.Add(new XElement(documentation, "This schema defines a workbook definition file."));
            annotation.Add(new XElement(documentation, string.Format("Created on {0} by client version {1}", DateTime.Now, CommonConstants.AdfVersion)));
            annotation.Add(new XElement(documentation, CreateCopyright()));
        }

        /// <summary>
        /// Define an element 
        /// </summary>
        /// <param name="type">CLR type to be exported</param>
        private void DefineCompDefSchema(Type type)
        {
            Logger.CommonLogger.LogVerbose("Define schema for {0}", type.Name);

            ExportHints hints = this.GetHints(type);

            // Enums become simple string restrictions instead of complex types.
            if (type.IsEnum)
            {
                DefineEnumSchema(type);
                return;
            }

            // CompDef-derived classes are exported as complexType nodes
            //   having no type attribute.   For example, deriving from
            //   a base class doesn't produce an XML type=attribute.
            //
            // BTW - anonymous complex types aren't supported.
            XElement ct = new XElement(ComplexType, CreateNameAttribute(hints.LocalName));
            // Every complexType gets one xs:all child; later appends look it up to place elements
            // under it.
            ct.Add(new XElement(AllIndicator));
            // The complexType is added to the schema root before its properties are walked, so
            // nested types that refer back to it find it already registered.
            m_schemaRoot.Add(ct);

            // compDef-derived classes exported as some combination of
            // the following:
            //
            //    element syntax (nested complexTypes)
            //    attribute syntax (not really for complex things)

            foreach (ExportPropertyHint hint in hints.Properties)
            {
                this.AppendPropertySchema(ct, hint);
            }
        }

        private void AppendPropertySchema(XElement ct, ExportPropertyHint propertyHint)
        {
            PropertyInfo property = propertyHint.ReflectInfo;
            var localName = propertyHint.LocalName;
            Type type = property.PropertyType;

            if (propertyHint.IsSimpleType())
            {
                //
                // xs:attribute
                // xs:element types that are simple (and not arrays),
                //   a simple element
                //
                switch (propertyHint.ExportAs)
                {
                    case ExportPropertyHint.ExportType.Element:
                        AppendElement(ct, localName, type);
                        break;
                    case ExportPropertyHint.ExportType.Attribute:
                        AppendAttribute(ct, localName, type, /*required*/ false);
                        break;
                    default:
                        // Simple types may only be exported as an element or an attribute; any
                        // other setting stops generation.
                        throw new NotSupportedException("Unexpected export type: " + propertyHint.ExportAs);
                }

                return;
            }

            if (type.IsArray)
            {
                //
                // xs:element types that are arrays, which are lists of some
                //   other complexType
                //
                var arrayPropertyHint = (ExportArrayPropertyHint)propertyHint;

                var itemType = type.GetElementType();
                if (propertyHint.IsPolymorphic())
                {
                    // Each type included in a polymorphic array becomes a choice branch named
                    // after that type.
                    AppendPolyArray(ct, arrayPropertyHint.ListName, this.GetHints(itemType).GetIncludedTypes());
                }
                else
                {
                    AppendArray(ct, arrayPropertyHint.ListName, arrayPropertyHint.ListItemName, itemType);
                }

                return;
            }

            //
            // xs:element types that are not arrays
            // - make complexType for the item type unless a polymorphic type
            //
            if (propertyHint.ExportAs == ExportPropertyHint.ExportType.ExportAsString)
            {
                // Properties exported as strings are declared as xs:string whatever their CLR
                // type.
                AppendElement(ct, localName, typeof (string));
            }
            else if (propertyHint.IsPolymorphic())
            {
                AppendPolyElement(ct, localName, this.GetHints(type).GetIncludedTypes());
            }
            else
            {
                AppendElement(ct, localName, type);
            }
        }

        private void DefineEnumSchema(Type type)
        {
            XElement st = new XElement(xs + "simpleType", CreateNameAttribute(GetLocalName(type)));
            m_schemaRoot.Add(st);

            XElement r = new XElement(xs + "restriction", new XAttribute("base", "xs:string"));
            st.Add(r);

            string[] names = type.GetEnumNames();
            foreach (string name in names)
            {
                // Values are the enum member names, so instance files must use names, not numbers.
                r.Add(new XElement(xs + "enumeration", new XAttribute("value", name)));
            }
        }

        private void AppendElement(XElement ct, string localName, Type type)
        {
            XElement element = new XElement(SchemaElement,
                                     CreateNameAttribute(localName));
            element.Add(CreateTypeAttribute(type));
            // Every property element is optional.
            element.Add(CreateMinOccursAttribute(0));

            // apply MDS annotations for element
            AppendMDSAnnotations(element, type);

            ct.Descendants(AllIndicator).First().Add(element);
        }

        private XElement AppendAttribute(XElement ct, string localName, Type attributeType, bool required)
        {
            XElement attribute = new XElement(SchemaAttribute, CreateNameAttribute(localName));
            attribute.Add(CreateTypeAttribute(attributeType));
            if (required)
            {
                attribute.SetAttributeValue("use", "required");
            }

            // for some reason attributes are not children of xs:all
            ct.Descendants(AllIndicator).First().Parent.Add(attribute);

            return attribute;
        }

        private string GetSchemaType(Type type)
        {
            if (type.Equals(typeof(String)))
            {
                return "xs:string";
            }

            if (type.Equals(typeof(int)))
            {
                // int maps to xs:integer, which in XML Schema has no size bound.
                return "xs:integer";
            }

            if (type.Equals(typeof(bool)))
            {
                return "xs:boolean";
            }

            // consider it some kind of custom type.  Derived from CompDef.
            return GetOrCreateCustomType(type);
        }

        private void AppendArray(XElement ct, string localListName, string localItemName, Type type)
        {
            XElement listElement = new XElement(SchemaElement,
                CreateNameAttribute(localListName),
                CreateMinOccursAttribute(0),
                new XElement(ComplexType,
                    new XElement(xs + "sequence",
                        CreateListItemElement(localItemName, type))));

            ct.Descendants(AllIndicator).First().Add(listElement);
        }

        private XElement CreateListItemElement(string localItemName, Type type)
        {
            XElement item = new XElement(SchemaElement,
                CreateNameAttribute(localItemName),
                CreateTypeAttribute(type),
                CreateMinOccursAttribute(0),
                new XAttribute("maxOccurs", "unbounded"));

            AppendMDSAnnotations(item, type);

            return item;
        }

        private void AppendPolyArray(XElement ct, string listName, Type[] includedTypes)
        {
            XElement listElement = new XElement(SchemaElement,
                CreateNameAttribute(listName), 
                CreateMinOccursAttribute(0),
                new XElement(ComplexType, new XElement(xs + "choice", 
                    CreateMinOccursAttribute(0),
                    new XAttribute("maxOccurs", "unbounded"))));

            ct.Descendants(AllIndicator).First().Add(listElement);

            XElement choice = listElement.Descendants(xs + "choice").First();
            foreach (Type type in includedTypes)
            {
                XElement item = new XElement(SchemaElement,
                    CreateNameAttribute(GetLocalName(type)),
                    CreateTypeAttribute(type));

                AppendMDSAnnotations(item, type);

                // create choice element with name of type and type set to actual polymorphic type
                choice.Add(item);
            }
        }

        private void AppendPolyElement(XElement ct, string localName, Type[] includedTypes)
        {
            XElement element = new XElement(SchemaElement,
                CreateNameAttribute(localName),
                CreateMinOccursAttribute(0), 
                new XElement(ComplexType, new XElement(xs + "choice",
                    CreateMinOccursAttribute(1),
                    new XAttribute("maxOccurs", "1"))));

            ct.Descendants(AllIndicator).First().Add(element);
            XElement choice = element.Descendants(xs + "choice").First();
            foreach (Type type in includedTypes)
            {
                XElement item = new XElement(SchemaElement,
                    CreateNameAttribute(GetLocalName(type)),
                    CreateTypeAttribute(type));

                AppendMDSAnnotations(item, type);

                // create choice element with name of type and type set to actual polymorphic type
                choice.Add(item);
            }
        }

        /// <summary>
        /// Generate a definition for the custom type if it's not already defined.
        /// </summary>
        /// <param name="type"></param>
        /// <returns>the custom hype name</returns>
        private string GetOrCreateCustomType(Type type)
        {
            string typeName;

            // Registering the name before DefineCompDefSchema stops recursion on self-referencing
            // types and avoids a duplicate complexType.
            if (!m_customTypeMap.TryGetValue(type, out typeName))
            {
                typeName = GetLocalName(type);
                m_customTypeMap.Add(type, typeName);

                DefineCompDefSchema(type);
            }

            return typeName;
        }

        /// <summary>
        /// Find the location where a custom element's attributes can be appended.
        /// </summary>
        /// <param name="type">the CompDef-derived class</param>
        /// <returns>an xs:complexType element</returns>
        private XElement FindCustomTypeElement(Type type)
        {
            // Generates the type on first use, so the later lookup always finds the complexType.
            string typeName = GetOrCreateCustomType(type);

            // First throws if no complexType has the name; enum types produce simpleType and
            // cannot be used here.
            return m_schemaRoot.Elements(ComplexType)
                .Where(ct => (string)ct.Attribute("name") == typeName).First();
        }

        private ExportHints GetHints(Type type)
        {
            return m_hintsManager.GetHints(type);
        }

        /// <summary>
        /// Gets the non-namespaced name (for a tag, an attribute, etc.)
        /// </summary>
        /// <param name="type">.NET type</param>
        /// <returns>an XML local name</returns>
        private string GetLocalName(Type type)
        {
            return GetHints(type).LocalName;
        }

        // ---- utilility functions

        /// <summary>
        /// Create an XML attribute 
        /// </summary>
        /// <param name="localName">non-namespaced name of the tag</param>
        /// <returns>XML attribute</returns>
        private static XAttribute CreateNameAttribute(string localName)
        {
            return new XAttribute("name", localName);
        }

        private XAttribute CreateTypeAttribute(Type type)
        {
            return new XAttribute("type", GetSchemaType(type));
        }

        private static XAttribute CreateMinOccursAttribute(int n)
        {
            return new XAttribute("minOccurs", n);
        }

        private static string CreateCopyright()
        {
            string copyright = CommonConstants.Copyright;
            string[] parts = copyright.Split(',');
            // Only a three-part comma-separated string has its middle part replaced; for example
            // "A, 2010, B" becomes "A, <current year>, B". Anything else is kept unchanged.
            if (parts.Length == 3)
            {
                parts[1] = " " + DateTime.Now.Year.ToString("D");
                return String.Join(",", parts);
            }

            Logger.CommonLogger.LogVerbose("unexpected copyright string: {0}", copyright);
            return copyright;
        }

        private static readonly XNamespace xs = "http://www.w3.org/2001/XMLSchema";
        private static readonly XNamespace md = "http://xmlns.oracle.com/bali/xml/metadata";
        private static readonly XNamespace mds = "http://xmlns.oracle.com/mds";

        private readonly XName SchemaElement = xs + "element";
        private readonly XName SchemaAttribute = xs + "attribute";
        private readonly XName ComplexType = xs + "complexType";
        private readonly XName Annotation = xs + "annotation";
        private readonly XName AppInfo = xs + "appinfo";
        private readonly XName MdElementMetadata = md + "elementMetadata";
        private readonly XName MdsCustomizationAllowed = mds + "customizationAllowed";
        private readonly XName MdsLocalUniqueAttribute = mds + "localUniqueAttribute";
        private readonly XName AllIndicator = xs + "all";

        internal const int SchemaVersion = 1;
        internal const string SchemaVersionAttributeName = "schema-version";

        internal const string WorkbookDefinitionNamespaceName = "http://xmlns.oracle.com/adf/desktopintegration/workbook";

        private XElement m_schemaRoot;
        private Dictionary<Type, string> m_customTypeMap = new Dictionary<Type, string>();

        private ExportHintsManager m_hintsManager;

        /// <summary>
        /// ValidationErrors collects error data from schema validation.
        /// </summary>
        private class ValidationErrors
        {
            internal void Add(object sender, ValidationEventArgs e)
            {
                // Warnings are only logged and never fail validation; every error and above is
                // kept.
                if (e.Severity != XmlSeverityType.Warning)
                {
                    m_errors.Add(new Tuple<object,ValidationEventArgs>(sender, e));
                }
                else
                {
                    Logger.CommonLogger.LogVerbose("XML schema validation warning: {0}", e.Message);
                }
            }

            internal int Count
            {
                get { return m_errors.Count; }
            }

            internal AdfdiException GetDetails()
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("XML schema validation failures:");
                foreach (Tuple<object, ValidationEventArgs> pair in m_errors)
                {
                    string context = GetErrorContext(pair.Item1);
                    sb.AppendLine(String.Format("{0}: {1}", context, pair.Item2.Message));

                }

                return new AdfdiException(sb.ToString());
            }

            private static string GetErrorContext(object sender)
            {
                // With no element or attribute sender, the error is reported with an empty
                // location.
                if (sender == null)
                {
                    return null;
                }

                Stack<string> pathElements = new Stack<string>();

                XElement element = null;
                if (sender is XAttribute)
                {
                    XAttribute attribute = (XAttribute)sender;
                    // For an attribute its own name goes on the stack first, so it ends up last in
                    // the path.
                    pathElements.Push(attribute.Name.LocalName);
                    element = attribute.Parent;
                }
                else if (sender is XElement)
                {
                    element = (XElement)sender;
                }
                else
                {
                    return null;
                }

                pathElements.Push(element.Name.LocalName);
                // Pushing from the element up to the root means enumeration yields the root first,
                // such as "workbook.worksheets.worksheet.name".
                for (XElement ancestor = element.Parent; ancestor != null; ancestor = ancestor.Parent)
                {
                    pathElements.Push(ancestor.Name.LocalName);
                }

                StringBuilder path = new StringBuilder();
                foreach (string pathElement in pathElements)
                {
                    path.Append(pathElement).Append(".");
                }
                // At least one name is always pushed, so there is always a trailing dot to drop.
                path.Length -= 1;   // remove trailing .

                // Line and column appear only when the document was loaded with line info.
                IXmlLineInfo lineInfo = element as IXmlLineInfo;
                if (lineInfo != null && lineInfo.HasLineInfo())
                {
                    // determine position in XML file
                    string strPosition = String.Format(" ({0},{1})", lineInfo.LineNumber, lineInfo.LinePosition);
                    path.Append(strPosition);
                }

                return path.ToString();
            }

            private List<Tuple<object, ValidationEventArgs>> m_errors = new List<Tuple<object, ValidationEventArgs>>();
        }
    }
}
