using System.ComponentModel;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// A "legal / parsed / represented" expression [in the XmlElement sense] which 
  /// evaluates to (is represented as) some type Integer.
  /// 
  /// Generically, this is a placeholder for a model or worksheet "expression".  Although
  /// we should implement Value as a sequence of "expression terms", since we have
  /// existing metadata packages which cannot change, we declare it as a string.
  /// </summary>
  [SupportsConfigValidation]
  [LegalExpression]
  [TypeConverter(typeof(design.IntegerExpressionConverter))]
  public class IntegerExpression : ExpressionBase
  {
  }
}
