/*
 * Converts a Workbook compdef tree to XML elements in one fixed namespace and back, using
 * reflection hints cached by ExportHintsManager to name elements and attributes. On export,
 * ConvertWorkbookToXml recursively builds a detached root element and stamps the schema version,
 * after which AddSourceComment and Save act on that root. On import, Load parses the stream,
 * checks the root name and schema version and optionally validates the schema, then
 * ConvertXmlToCompDef creates instances and fills each hinted property from the XML. The root
 * element and the hints cache are the state shared across these calls.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Globalization;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.compdef.compatibility;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace oracle.adf.client.windows.excel.common.export
{
  /// <summary>
  /// Holds one root element at a time; each conversion or load replaces it, so Save and
  /// AddSourceComment act on whichever tree was built or loaded last.
  /// </summary>
  internal sealed class CompDefXmlConverter
  {
    /// <summary>
    /// Null until ConvertWorkbookToXml or Load has run; AddSourceComment and Save dereference it.
    /// </summary>
    private XElement m_rootElement;

    /// <summary>
    /// Every element name goes through GetXName into this namespace, while attributes are written
    /// and read by bare local name with no namespace.
    /// </summary>
    private readonly XNamespace WorkbookDefinitionNamespace = "http://xmlns.oracle.com/adf/desktopintegration/workbook";
	
    /// <summary>
    /// One cache per converter, also handed to the schema validator on import so both see the same
    /// hints.
    /// </summary>
    private ExportHintsManager m_hintsManager = new ExportHintsManager();

    /// <summary>
    /// Schema validation on import is on by default.
    /// </summary>
    internal CompDefXmlConverter()
      : this(true)
    {
    }

    internal CompDefXmlConverter(bool shouldValidateOnImport)
    {
      ShouldValidateSchemaOnImport = shouldValidateOnImport;
    }

    /// <summary>
    /// The root is built with no parent, so it comes back detached and becomes the document root
    /// when saved.
    /// </summary>
    internal void ConvertWorkbookToXml(Workbook workbookDef)
    {
      m_rootElement = ConvertCompDefToXml(workbookDef, null);
      m_rootElement.SetAttributeValue(WorkbookDefinitionSchema.SchemaVersionAttributeName, WorkbookDefinitionSchema.SchemaVersion);
    }

    internal Workbook ConvertXmlToWorkbookDef(StreamReader reader)
    {
      Load(reader);

      Logger.CommonLogger.LogVerbose("Converting XML to compdef objects...");

      var result = (Workbook)ConvertXmlToCompDef(m_rootElement, typeof(Workbook));

      Logger.CommonLogger.LogVerbose("Conversion of XML to compdef objects complete.");

      return result;
    }

    /// <summary>
    /// Inserted as the root's first child, so this must follow ConvertWorkbookToXml.
    /// </summary>
    internal void AddSourceComment(String workbookName)
    {
      m_rootElement.AddFirst(
        new XComment(
          String.Format(
              "source-document=\"{0}\" client-version=\"{1}\"", 
              workbookName,
              "5.2.5.29987")));
    }

    /// <summary>
    /// Any failure from writing the file is rethrown as the metadata-write error carrying the path.
    /// </summary>
    internal void Save(String filePath)
    {
      try
      {
        Logger.CommonLogger.LogVerbose("Saving XML to: {0}",filePath);
        m_rootElement.Save(filePath);
      }
      catch (Exception e)
      {
        throw new ExcelCommonErrors.UnableToWriteMetadataFileException(e, filePath);
      }
    }

    private void Load(StreamReader reader)
    {
      Logger.CommonLogger.LogVerbose("Loading XML from stream");
      try
      {
        // Line info is kept only when info logging is enabled; GetElementDetails uses it to add a
        // "near: (line,col)" position to conversion errors.
        LoadOptions opts = Logger.CommonLogger.IsInfo ? 
          LoadOptions.SetLineInfo :
          LoadOptions.None;
        m_rootElement = XDocument.Load(reader, opts).Root;
      }
      catch (Exception e)
      {
        throw new ExcelCommonErrors.ImportMetadataException(e);
      }

      // The name comparison includes the namespace, so a root with the right local name in another
      // namespace is rejected.
      XName expectedRoot= GetXName(GetHints(typeof(Workbook)).LocalName);
      if (m_rootElement.Name.Equals(expectedRoot) == false)
      {
        throw new ExcelCommonErrors.ImportMetadataException(
          new AdfdiException("Expected root element not found. Found: " + m_rootElement.Name));
      }

      // The version is checked before schema validation, so a file with an unknown version fails
      // here and is never validated.
      CheckVersionAndMigrate();

      if (ShouldValidateSchemaOnImport)
      {
        var schema = new WorkbookDefinitionSchema(m_hintsManager);
        schema.Validate(m_rootElement);
      }
    }

    private void CheckVersionAndMigrate()
    {
      Logger.CommonLogger.LogVerbose("Verifying schema version");

      // Only an exact match with the current schema version passes; any other number, older or
      // newer, throws.
      int schemaVersion = GetSchemaVersion();
      if (schemaVersion != WorkbookDefinitionSchema.SchemaVersion)
        throw new NotImplementedException("No converter available for version: " + schemaVersion);
    }

    private int GetSchemaVersion()
    {
      XAttribute schemaVersionAttrib = m_rootElement.Attribute(WorkbookDefinitionSchema.SchemaVersionAttributeName);
      if (schemaVersionAttrib == null)
      {
        throw new ExcelCommonErrors.ImportMetadataException(
          new AdfdiException("Required schema-version attribute not found.")
          );
      }

      int version;
      // A non-integer value such as "abc" fails TryParse and falls through to the error below.
      if (int.TryParse(schemaVersionAttrib.Value, out version))
        return version;

      throw new ExcelCommonErrors.ImportMetadataException(
          new AdfdiException("Unable to read schema-version attribute. Value: " + schemaVersionAttrib.Value)
          );
    }

    private XElement ConvertCompDefToXml(CompDef target, XElement parent)
    {
      ExportHints hints = GetHints(target.GetType());
      return ConvertCompDefToXml(target, parent, hints.LocalName);
    }

    /// <summary>
    /// A target whose IsDefault is true produces no element and returns null; the polymorphic
    /// branch of ConvertPropertyToXml relies on that null to drop its empty wrapper.
    /// </summary>
    private XElement ConvertCompDefToXml(CompDef target, XElement parent, String localName)
    {
      Logger.CommonLogger.LogVerbose("Convert compdef {0} to XML: {1}", target.GetType().Name, localName);

      XElement result = null;

      if (target.IsDefault == false)
      {
        result = new XElement(GetXName(localName));

        // The element is attached to the parent before its properties are converted, so nested
        // children are added beneath an element that is already in the tree.
        if (parent != null)
          parent.Add(result);

        foreach (ExportPropertyHint hint in GetHints(target).Properties)
          ConvertPropertyToXml(target, result, hint);
      }

      return result;
    }

    /// <summary>
    /// The instance is created through its parameterless constructor even when elem is null, so an
    /// absent element yields a default-constructed, normalized object.
    /// </summary>
    private CompDef ConvertXmlToCompDef(XElement elem, Type type)
    {
      ExportHints hints = GetHints(type);

      var result = (CompDef)Activator.CreateInstance(type);

      if (elem != null)
      {
        Logger.CommonLogger.LogVerbose("Convert xml {0} to compdef {1}", elem.Name.LocalName, type.Name);

        foreach (ExportPropertyHint hint in hints.Properties)
          ConvertXmlToProperty(elem, hint, result);
      }

      result.Normalize();

      return result;
    }

    private void ConvertPropertyToXml(CompDef target, XElement parent, ExportPropertyHint propertyHint)
    {
      PropertyInfo propInfo = propertyHint.ReflectInfo;

      Object propertyValue = propInfo.GetValue(target, null);

      //CORRECTNESS: null handling
      //  Initial assumption is that we do not have to export null value 
      //  when it occurs because it represents the same data as not setting it. 

      if (propertyValue == null)
        return;

      // Simple values equal to their default are omitted; for example, an Int32 property without a
      // DefaultValue attribute is not written when it is 0, and on import the missing node reads
      // back as that same default.
      String localName = propertyHint.LocalName;

      if (propertyHint.IsSimpleType())
      {
        if (propertyValue.Equals(propertyHint.GetDefaultValue()))
          return;

        switch (propertyHint.ExportAs)
        {
          case ExportPropertyHint.ExportType.Element:
            // Element values go into the namespace; attribute values below are unqualified.
            parent.SetElementValue(GetXName(localName), propertyValue);
            break;
          case ExportPropertyHint.ExportType.Attribute:
            parent.SetAttributeValue(localName, propertyValue);
            break;
          default:
            // Array and ExportAsString are not handled for simple types, so those export types
            // throw here.
            throw new NotSupportedException("Unexpected export type: " + propertyHint.ExportAs);
        }
      }
      else if (propInfo.PropertyType.IsArray)
      {
        // Array properties are assumed to hold CompDef elements; the hint is an
        // ExportArrayPropertyHint because CreateInstance builds one for every array-typed
        // property.
        ConvertArrayToXml((CompDef[])propertyValue, parent, (ExportArrayPropertyHint)propertyHint);
      }
      else
      {
        var compDef = (CompDef)propertyValue;

        if (propertyHint.ExportAs == ExportPropertyHint.ExportType.ExportAsString)
        {
          // A compdef whose only hinted property is a string is written as a text element named
          // after the property rather than as a nested element.
          ConvertPropertyToSimpleElement(compDef, parent, localName);
        }
        else if (propertyHint.IsPolymorphic())
        {
          // A polymorphic value is wrapped: for a property Foo holding a subtype exported as
          // "bar", the output is <foo><bar .../></foo>, and the wrapper is added only if the inner
          // element was produced.
          var child = new XElement(GetXName(localName));
          if (ConvertCompDefToXml(compDef, child) != null)
            parent.Add(child);
        }
        else
        {
          // A non-polymorphic compdef is named after the property, not after its type's hint.
          ConvertCompDefToXml(compDef, parent, localName);
        }

      }
    }
    
    private void ConvertXmlToProperty(XElement parent, ExportPropertyHint propertyHint, CompDef instance)
    {
      Object value=null;
      PropertyInfo propInfo = propertyHint.ReflectInfo;
      Type propType = propInfo.PropertyType;

      // Attribute-exported properties are always treated as simple values converted with
      // ChangeType.
      if (propertyHint.ExportAs == ExportPropertyHint.ExportType.Attribute)
      {
        String localName = propertyHint.LocalName;

        XAttribute attrib = parent.Attribute(localName);
        //CORRECTNESS: Here the lack of an attribute means the property value is the default
        //  we need to make sure this is true or we will lose the value when the property is default in xml
        //  but not default in the model
        if (attrib != null)
          value = ChangeType(attrib.Value, propType, parent, localName);
        else
          value = propertyHint.GetDefaultValue();
      }
      else if (propType.IsArray)
      {
        var arrayHint = (ExportArrayPropertyHint)propertyHint;
        // The list element name comes from the hint; for a property named Columns, the list is
        // "column-list".
        XElement xmlList = parent.Element(GetXName(arrayHint.ListName));
        value = ConvertXmlToArray(xmlList, arrayHint);
      }
      else
      {
        String localName = propertyHint.LocalName;
        XElement child = parent.Element(GetXName(localName));

        if (propertyHint.IsSimpleType())
        {
          //CORRECTNESS: Here the lack of an element means the property value is the default
          //  we need to make sure this is true or we will lose the value when the property is default in xml
          //  but not default in the model
          if (child != null)
            value = ChangeType(child.Value, propType, parent, localName);
          else
            value = propertyHint.GetDefaultValue();
        }
        else if (propertyHint.ExportAs == ExportPropertyHint.ExportType.ExportAsString)
        {
          // This runs even when the element is absent, giving an instance whose string property
          // was never set.
          value = ConvertSimpleElementToCompDef(child, propertyHint);
        }
        else if (propertyHint.IsPolymorphic())
        {
          // A missing wrapper returns before SetValue, leaving whatever value the constructor gave
          // the property.
          if (child == null)
            return;

          // Only the first child element of the wrapper determines the subtype and content.
          XElement actualChild = child.Elements().First();
          Type subtype = GetSubtypeFromElement(actualChild, propType, parent);
          value = ConvertXmlToCompDef(actualChild, subtype);
        }
        else
        {
          value = ConvertXmlToCompDef(child, propType);
        }
      }

      // ConvertXmlToCompDef already normalizes its result, so this mainly covers instances from
      // ConvertSimpleElementToCompDef, which does not.
      var compDefVal = value as CompDef;
      if (compDefVal != null)
        compDefVal.Normalize();

      propInfo.SetValue(instance, value, null);
    }

    private void ConvertArrayToXml(CompDef[] items, XElement parent, ExportArrayPropertyHint arrayHint)
    {
      // Null and empty arrays write nothing, and on import a missing list becomes an empty array,
      // so a null array reads back as empty.
      if (items == null || items.Length == 0)
        return;

      XElement list = new XElement(GetXName(arrayHint.ListName));
      parent.Add(list);

      if (arrayHint.IsPolymorphic())
      {
        // Each polymorphic item is named by its own type's hint, which is what
        // GetSubtypeFromElement matches on import.
        foreach (CompDef item in items)
          ConvertCompDefToXml(item, list);
      }
      else
      {
        String itemName = arrayHint.ListItemName;
        foreach (CompDef item in items)
        {
          // Items whose IsDefault is true produce no element, so the list can hold fewer children
          // than the array has items.
          ConvertCompDefToXml(item, list, itemName);
        }
      }
    }

    private Array ConvertXmlToArray(XElement xList, ExportArrayPropertyHint arrayHint)
    {
      var list = new ArrayList();

      Type arrayElementType = arrayHint.ReflectInfo.PropertyType.GetElementType();

      if (xList != null)
      {
        if (arrayHint.IsPolymorphic())
        {
          // Each child's local name selects its subtype; an unmatched name throws rather than
          // being skipped.
          foreach (XElement child in xList.Elements())
          {
            Type subtype = GetSubtypeFromElement(child, arrayElementType, xList);
            list.Add(ConvertXmlToCompDef(child, subtype));
          }
        }
        else
        {
          XName itemName = GetXName(arrayHint.ListItemName);
          // Only children named with the list item name are read; any other child elements are
          // ignored.
          foreach (XElement child in xList.Elements(itemName))
            list.Add(ConvertXmlToCompDef(child, arrayElementType));
        }
      }

      // ToArray with the element type returns a typed array, for example a Column[] rather than an
      // object[], so SetValue accepts it.
      return list.ToArray(arrayElementType);
    }

    private void ConvertPropertyToSimpleElement(CompDef target, XElement parent, String localName)
    {
      // The first hinted property is taken to be the string; a null or empty value writes no
      // element.
      String propValue = (String)GetHints(target).Properties[0].ReflectInfo.GetValue(target, null);
      if (!String.IsNullOrEmpty(propValue))
        parent.SetElementValue(GetXName(localName), propValue);
    }

    private Object ConvertSimpleElementToCompDef(XElement child, ExportPropertyHint parentPropInfo)
    {
      Type elemType = parentPropInfo.ReflectInfo.PropertyType;
      PropertyInfo propInfo = GetHints(elemType).Properties[0].ReflectInfo;

      var parent = (CompDef)Activator.CreateInstance(elemType);
      if (child != null)
        propInfo.SetValue(parent, child.Value, null);

      return parent;
    }
    
    private static Object ChangeType(String value, Type type, XElement parent, String childName)
    {
      try
      {
        // Enum names match without regard to case; other values go through Convert.ChangeType,
        // which uses the invariant culture.
        return (type.IsEnum) ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
      }
      catch (Exception e)
      {
        // The conversion error carries the element name and, when line info was loaded, its
        // position.
        throw new IncompatibleWorkbookMetadataException(
          e,
          "Exception while converting value: {0} for item: {1} to type: {2} for parent {3}",
          value, childName, type.Name, GetElementDetails(parent));
      }
    }

    /// <summary>
    /// Included types are scanned in their declared order, and the first one whose hint local name
    /// equals the element's local name is returned.
    /// </summary>
    private Type GetSubtypeFromElement(XElement subtypeElem, Type baseType, XElement parent)
    {
      String subtypeElemName = subtypeElem.Name.LocalName;

      foreach (Type subtype in GetHints(baseType).GetIncludedTypes())
      {
        if (subtypeElemName.Equals(GetHints(subtype).LocalName))
          return subtype;
      }

      throw new IncompatibleWorkbookMetadataException(
        "Unable to find a matching item subtype: {0} for child element: {1} of parent {2}", 
        baseType.Name, subtypeElem.Name.LocalName, GetElementDetails(parent));
    }

    private ExportHints GetHints(CompDef target)
    {
      return GetHints(target.GetType());
    }

    private ExportHints GetHints(Type type)
    {
      return m_hintsManager.GetHints(type);
    }

    private XName GetXName(String localName)
    {
      return WorkbookDefinitionNamespace + localName;
    }

    /// <summary>
    /// The result reads like "element: column near: (12,5)", or "element: column " when there is no
    /// line info.
    /// </summary>
    private static string GetElementDetails(XElement elem)
    {
      string nearElement;
      var lineInfo = elem as IXmlLineInfo;
      if (lineInfo != null && lineInfo.HasLineInfo())
        nearElement = StringHelper.SafeFormat("near: ({0},{1})", lineInfo.LineNumber, lineInfo.LinePosition);
      else
        nearElement = string.Empty;

      return StringHelper.SafeFormat("element: {0} {1}", elem.Name.LocalName, nearElement);
    }

    private bool ShouldValidateSchemaOnImport { get; set; }
  }
}
