using System.ComponentModel;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// A "legal / parsed / represented" expression [in the XmlElement sense] which 
  /// evaluates to a page definition parameter.
  /// </summary>
  [SupportsConfigValidation]
  [LegalExpression]
  [TypeConverter(typeof(design.ParameterExpressionConverter))]
  public class ParameterExpression : StringExpression
  {
  }
}
