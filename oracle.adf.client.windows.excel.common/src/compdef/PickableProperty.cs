using System.ComponentModel;
using System.Xml.Serialization;

using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// Used for extension point workbooks to define property values that can be
  /// selected in a property drop down editor.
  /// </summary>
  [SupportsConfigValidation]
  [TypeConverter(typeof(PickablePropertyConverter))]
  public class PickableProperty : CompDef
  {
    /// <summary>
    /// COR property name exposed for clients (for example, for the comparator).
    /// </summary>
    public const string ValuePropertyName = "Value";

    #region Public Instance Methods (Exported Properties)


    /// <summary>
    /// Value of a property that can be selected in the property definition.
    /// </summary>
    public string Value
    {
      // Plain string with no validation attributes; null is allowed and shows as empty.
      get;
      // Plain string with no validation attributes; null is allowed and shows as empty.
      set;
    }


    #endregion Public Instance Methods (Exported Properties)


    #region Protected/Internal Instance Methods

    /// <summary>
    /// Null shows as an empty summary.
    /// </summary>
    internal override string GetDisplaySummary()
    {
      return (null != Value) ? Value : string.Empty;
    }

    #endregion Protected/Internal Instance Methods
  }
}
