using System;

namespace oracle.adf.client.windows.excel.common.export
{
  /// <summary>
  /// Base class for export information
  /// </summary>
  internal abstract class ExportHintAttribute : Attribute
  {
    internal ExportHintAttribute()
    {
    }
    
    internal ExportHintAttribute(String localName) : this()
    {
      LocalName = localName;
    }

    internal String LocalName { get; private set;}

    public override String ToString()
    {
      return String.Format("Type: {0}, LocalName: {1}", GetType().Name, LocalName);
    }
  }

  /// <summary>
  /// Captures the necessary export information for a class
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  internal sealed class ExportTypeAttribute : ExportHintAttribute
  {
    internal ExportTypeAttribute(String localName) : base(localName)
    {
    }
  }

  /// <summary>
  /// In-code annotations to describe how to export a compdef object
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  internal sealed class ExportElementAttribute : ExportHintAttribute
  {
    internal ExportElementAttribute() : base()
    {
    }

    internal ExportElementAttribute(String localName)
      : base(localName)
    {
    }
  }

  /// <summary>
  /// In-code annotations to describe how to export a compdef object
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  internal sealed class ExportAttributeAttribute : ExportHintAttribute
  {
    internal ExportAttributeAttribute()
      : base()
    {
    }

    internal ExportAttributeAttribute(String localName)
      : base(localName)
    {
    }
  }

  /// <summary>
  /// Hints for type polymorphism export
  /// </summary>
  /// <remarks>This class is used to describe polymorphic subtypes
  /// that are exported. It tells the schema that another subtype
  /// is an acceptable type and tells export how to decide what to
  /// export when exporting a property that is polymorphic.</remarks>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  internal sealed class ExportIncludeAttribute : Attribute
  {
    internal ExportIncludeAttribute(params Type[] includedTypes)
    {
      IncludedTypes = includedTypes;
    }

    internal Type[] IncludedTypes { get; private set; }
  }

  /// <summary>
  /// Export hints attribute to ignore a property
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
  internal sealed class ExportIgnoreAttribute : Attribute
  {
    internal ExportIgnoreAttribute()
    {
    }
  }

  /// <summary>
  /// Base class for MDS-specific export hints
  /// </summary>
  /// <remarks>Derive from this class for things that only apply
  /// in the MDS environment.</remarks>
  internal abstract class MDSAttribute : ExportHintAttribute
  {
    protected MDSAttribute()
    {
    }
  }

  /// <summary>
  /// Marks a class as allowing MDS customization
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  internal sealed class MDSCustomizationAllowed : MDSAttribute
  {
    internal MDSCustomizationAllowed()
    {
    }
  }

  /// <summary>
  /// Describes an MDS element with local unique constraints
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  internal sealed class MDSLocalUniqueAttributeProperty : MDSAttribute
  {
    private String m_propertyName;

    internal MDSLocalUniqueAttributeProperty(String attributeName)
    {
      m_propertyName = attributeName;
    }

    internal String PropertyName
    {
      get { return m_propertyName; }
    }
  }
}
