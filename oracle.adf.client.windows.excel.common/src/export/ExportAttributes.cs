using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common.export
{
  /// <summary>
  /// The attributes for a particular export class.
  /// </summary>
  /// <remarks>The properties are already filtered for usability. The 
  /// instance also has knowledge of the rest of the hierarchy when
  /// being used like a cache.</remarks>
  internal sealed class ExportHints
  {
    private List<ExportPropertyHint> m_properties;
    private String m_localName;
    private Type m_type;
    private ExportIncludeAttribute m_includeInfo;
    private ExportHintsManager m_hintsManager;
    
    internal ExportHints(Type type, ExportHintsManager hintsManager)
    {
      m_type = type;
      m_includeInfo = GetAttribute<ExportIncludeAttribute>(m_type);
      m_hintsManager = hintsManager;
    }

    internal List<ExportPropertyHint> Properties
    {
      get
      {
        if (m_properties == null)
          ComputePropertyList();
        return m_properties;
      }
    }

    private void ComputePropertyList()
    {
      m_properties = new List<ExportPropertyHint>();
      foreach (var pi in m_type.GetProperties())
      {
        if (GetAttribute<ExportIgnoreAttribute>(pi) == null)
          m_properties.Add(ExportPropertyHint.CreateInstance(pi,m_hintsManager));
      }
    }

    internal String LocalName
    {
      get
      {
        if (m_localName == null)
        {
          ExportTypeAttribute att = GetAttribute<ExportTypeAttribute>(m_type);
          if (att != null)
            m_localName = att.LocalName;

          if (m_localName == null)
            m_localName = GetLocalNameFromIdentifier(m_type.Name);
        }
        return m_localName; 
      }
    }

    /// <summary>
    /// Converts a PascalCase name to lowercase dash-separated form, e.g. "ListItemName" becomes
    /// "list-item-name" and "URLPath" becomes "u-r-lpath".
    /// </summary>
    internal static String GetLocalNameFromIdentifier(String identifier)
    {
      StringBuilder sb = new StringBuilder();
      bool expectingUpperCase = true;
      bool lastCharWasDash = false;

      foreach (Char curChar in identifier)
      {
        if (expectingUpperCase)
        {
          // The first character is always lower-cased without a dash.
          sb.Append(Char.ToLowerInvariant(curChar));
          expectingUpperCase = false;
        }
        else if (Char.IsLower(curChar))
        {
          //assume any lowercase chars we see are the second or later of a run of uppercase
          sb.Append(curChar);
          lastCharWasDash = false;
        }
        else if (lastCharWasDash)
        {
          sb.Append(Char.ToLowerInvariant(curChar));
        }
        else
        {
          sb.Append('-').Append(Char.ToLowerInvariant(curChar));
          lastCharWasDash = true;
        }
      }

      return sb.ToString();
    }

    internal Boolean HasIncludedTypes()
    {
      // A class with ExportInclude but no listed types is treated as non-polymorphic.
      return m_includeInfo != null && m_includeInfo.IncludedTypes != null;
    }
    
    /// <summary>
    /// Throws when the type has no ExportInclude attribute; check HasIncludedTypes first.
    /// </summary>
    internal Type[] GetIncludedTypes()
    {
      if (m_includeInfo == null)
        throw new NotSupportedException();
      
      return m_includeInfo.IncludedTypes;
    }

    private static T GetAttribute<T>(MemberInfo target) where T : Attribute
    {
      return (T)Attribute.GetCustomAttribute(target, typeof(T));
    }

    public override String ToString()
    {
      return String.Format("Type={0}, LocalName={1}", m_type.Name, LocalName);
    }

    /// <summary>
    /// Identity is the described type alone, matching the one-per-type cache in ExportHintsManager.
    /// </summary>
    public override bool Equals(object obj)
    {
      var other = obj as ExportHints;
      if (other == null)
        return false;

      return m_type.Equals(other.m_type);
    }

    public override int GetHashCode()
    {
      return m_type.GetHashCode();
    }

  }

  /// <summary>
  /// Creates the ExportHints for an Export class while keeping a cache.
  /// </summary>
  /// <remarks>We keep this cache because the hierarchy is navigated
  /// in many places. Without the cache, we end up recomputing the
  /// filtered list of properties with calls to GetProperties.</remarks>
  internal class ExportHintsManager
  {
    /// <summary>
    /// Not synchronized; one manager must not be shared across threads.
    /// </summary>
    Dictionary<Type, ExportHints> m_typeHintsMap = new Dictionary<Type, ExportHints>();
    
    /// <summary>
    /// Normal constructor
    /// </summary>
    internal ExportHintsManager()
    {
    }

    /// <summary>
    /// Returns the ExportHints for the given type
    /// </summary>
    internal ExportHints GetHints(Type type)
    {
      ExportHints hints;
      if (m_typeHintsMap.TryGetValue(type, out hints) == false)
      {
        // The hints are created lazily, so adding them here cannot recurse into this map during
        // construction.
        hints = new ExportHints(type, this);
        m_typeHintsMap.Add(type, hints);
      }
      return hints;
    }

  }

  /// <summary>
  /// Computes the export hints that describe how a compdef property is to be exported.
  /// </summary>
  /// <remarks>This class manages the work of finding the information used
  /// for controlling the behavior of the creation of export nodes. Since it
  /// inspects an attribute on a property, instances of this class are
  /// cached.</remarks>
  internal class ExportPropertyHint
  {
    private Boolean m_haveComputedDefaultValue;
    private Object m_defaultValue;

    private ExportHintAttribute m_hint;
    private String m_localName;
    private ExportType m_exportType = ExportType.Unknown;
    protected ExportHintsManager m_hintsManager;

    protected ExportPropertyHint(PropertyInfo pi, ExportHintsManager hintsManager)
    {
      ReflectInfo = pi;
      m_hint = Attribute.GetCustomAttribute(pi, typeof(ExportHintAttribute)) as ExportHintAttribute;
      m_hintsManager = hintsManager;
    }

    internal PropertyInfo ReflectInfo { get; private set; }

    /// <summary>
    /// The available enumerations for how exports should behave
    /// </summary>
    internal enum ExportType
    {
      Unknown, Element, Attribute, ExportAsString, Array
    }

    /// <summary>
    /// Get whether export should create an Attribute or an Element node
    /// </summary>
    internal virtual ExportType ExportAs
    {
      get
      {
        if (m_exportType == ExportType.Unknown)
        {
          // An explicit attribute hint wins; otherwise types with a single string property become
          // string-exported, and everything else is an element.
          if (m_hint != null && m_hint is ExportAttributeAttribute)
          {
            m_exportType = ExportType.Attribute;
          }
          else if (ExportableAsString())
          {
            m_exportType = ExportType.ExportAsString;
          }
          else
          {
            m_exportType = ExportType.Element;
          }
        }

        return m_exportType;
      }
    }

    /// <summary>
    /// Get the local name for the property (or the override as specified by the export hint attribute)
    /// </summary>
    internal String LocalName
    {
      get
      {
        if (m_localName == null)
        {
          if (m_hint != null)
            m_localName = m_hint.LocalName;

          if (m_localName == null)
            m_localName = ExportHints.GetLocalNameFromIdentifier(ReflectInfo.Name);
        }
        return m_localName;
      }
    }

    /// <summary>
    /// Returns whether or not the property type has included subtypes.
    /// </summary>
    internal virtual Boolean IsPolymorphic()
    {
      return m_hintsManager.GetHints(ReflectInfo.PropertyType).HasIncludedTypes();
    }

    /// <summary>
    /// Get whether the property type is a primitive, string or enum.
    /// </summary>
    internal Boolean IsSimpleType()
    {
      Type propType = ReflectInfo.PropertyType;

      return propType.IsPrimitive || propType.Equals(typeof(String)) || propType.IsEnum;
    }

    /// <summary>
    /// Get the default value, if there is one, for this
    /// export property
    /// </summary>
    /// <returns>The value of the default value attribute
    /// or if there is no default value attribute, null for
    /// reference types or the appropriate value for primitive
    /// types.</returns>
    internal Object GetDefaultValue()
    {
      if (m_haveComputedDefaultValue == false)
      {
        m_defaultValue = ComputeDefaultValue();
        m_haveComputedDefaultValue = true;
      }
      return m_defaultValue;
    }

    private Object ComputeDefaultValue()
    {
      var defaultAttribute =
        Attribute.GetCustomAttribute(ReflectInfo, typeof(DefaultValueAttribute)) as DefaultValueAttribute;

      if (defaultAttribute != null)
      {
        // A DefaultValue attribute overrides the type default even for reference types.
        return defaultAttribute.Value;
      }

      Type type = ReflectInfo.PropertyType;
      // Without an attribute only int and bool get a non-null default; other value types default
      // to null, so their zero values are still written.
      if (type.Equals(typeof(Int32)))
        return 0;
      
      if (type.Equals(typeof(Boolean)))
        return false;

      return null;
    }

    private Boolean ExportableAsString()
    {
      // Applies only to types with exactly one exported property, and that property must be a
      // string.
      var subprops = m_hintsManager.GetHints(ReflectInfo.PropertyType).Properties;
      return subprops.Count == 1 && subprops[0].ReflectInfo.PropertyType == typeof(String);
    }

    public override String ToString()
    {
      return String.Format("PropertyInfo={0}({1}), Hint={2}", ReflectInfo.Name, ReflectInfo.PropertyType.Name, m_hint);
    }

    internal static ExportPropertyHint CreateInstance(PropertyInfo pi, ExportHintsManager hintsManager)
    {
      if (pi.PropertyType.IsArray)
        return new ExportArrayPropertyHint(pi,hintsManager);
      else
        return new ExportPropertyHint(pi,hintsManager);
    }
  }

  internal sealed class ExportArrayPropertyHint : ExportPropertyHint
  {
    String m_listName;
    String m_listItemName;

    internal ExportArrayPropertyHint(PropertyInfo pi, ExportHintsManager hintsManager)
      : base(pi,hintsManager)
    {
    }

    internal String ListName
    {
      get
      {
        if (m_listName == null)
          ComputeListNames();
        return m_listName;
      }
    }

    internal String ListItemName
    {
      get
      {
        if (m_listItemName == null)
          ComputeListNames();
        return m_listItemName;
      }
    }

    private void ComputeListNames()
    {
      // The item name drops a single trailing "s", e.g. "columns" gives item "column" and list
      // "column-list"; names without it keep the full name.
      m_listItemName = LocalName;
      if (m_listItemName.EndsWith("s", StringComparison.Ordinal))
        m_listItemName = m_listItemName.Substring(0, m_listItemName.Length - 1);
      m_listName = m_listItemName + "-list";
    }

    internal override Boolean IsPolymorphic()
    {
      return m_hintsManager.GetHints(ReflectInfo.PropertyType.GetElementType()).HasIncludedTypes();
    }

    /// <summary>
    /// Array hints always export as arrays, whatever attribute the property carries.
    /// </summary>
    internal override ExportType ExportAs { get { return ExportType.Array; } }
  }
}
