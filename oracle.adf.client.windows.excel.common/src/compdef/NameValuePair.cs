using System;
using System.ComponentModel;

using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// CompDef for NameValuePair, a custom runtime component to transfer
  /// name/value pairs from the WS to the server with a CRU.
  /// </summary>
  [SupportsConfigValidation]
  [TypeConverter(typeof(ExpandableCompDefConverter))]
  public class NameValuePair : CompDef
  {
    #region Public Instance Methods (UI)

    /// <summary>
    /// String expression for the property name.
    /// </summary>
    [LocalizedDescription("NameValuePair.Name")]
    [NonNull("Value")]
    public StringExpression Name { get; set; }


    /// <summary>
    /// String expression for the property value.
    /// </summary>
    [LocalizedDescription("NameValuePair.Value")]
    public StringExpression Value { get; set; }

    #endregion Public Instance Methods (UI)


    #region Protected/Internal Instance Methods
    /// <summary>
    /// Uses the name first, then the value, then the type name, so the summary is never empty.
    /// </summary>
    internal override String GetDisplaySummary()
    {
      // A Name whose summary is empty is skipped rather than shown blank.
      if (null != Name && !String.IsNullOrEmpty(Name.GetDisplaySummary()))
        return Name.GetDisplaySummary();
      if (null != Value && !String.IsNullOrEmpty(Value.GetDisplaySummary()))
        return Value.GetDisplaySummary();

      // Last fallback when both expressions are unset or produce empty summaries.
      return this.GetType().Name;
    }
    #endregion Protected/Internal Instance Methods
  }
}
