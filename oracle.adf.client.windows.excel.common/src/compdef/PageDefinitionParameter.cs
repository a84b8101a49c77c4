using System.ComponentModel;
using System.Xml.Serialization;

using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// An CompDef object that represents a page definition parameter declared
  /// in the create region expression.  We need to declare them so that
  /// ADFc can enable the variables when supplying binding EL expressions.
  /// </summary>
  [SupportsConfigValidation]
  [TypeConverter(typeof(PageDefinitionParameterConverter))]
  public class PageDefinitionParameter : CompDef
  {
    /// <summary>
    /// COR property name exposed for clients (for example, for the comparator).
    /// </summary>
    public const string NamePropertyName = "Name";

    #region Public Instance Methods (Exported Properties)


    /// <summary>
    /// Name of the parameter, which will be quoted wiith a ':' to form
    /// [a portion of] an EL expression.
    /// </summary>
    [XmlAttribute]
    [LocalizedDescription("PageDefParameter.Name")]
    [PageDefParamExists]
    public string Name { get; set; }

    
    #endregion Public Instance Methods (Exported Properties)


    #region Protected/Internal Instance Methods

    /// <summary>
    /// A null Name shows as an empty string; no prefix is added.
    /// </summary>
    internal override string GetDisplaySummary()
    {
      return (null != Name) ? Name : string.Empty;
    }

    #endregion Protected/Internal Instance Methods
  }
}
