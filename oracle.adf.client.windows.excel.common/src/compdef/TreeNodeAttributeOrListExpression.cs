using System.ComponentModel;

using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// Generically, this is a placeholder for a model or worksheet "expression".  Although
  /// we should implement Value as a sequence of "expression terms", since we have
  /// existing metadata packages which cannot change, we declare it as a string.
  /// </summary>
  [SupportsConfigValidation]
  [LegalExpression]
  [TypeConverter(typeof(design.TreeNodeAttributeOrListExpressionConverter))]
  public class TreeNodeAttributeOrListExpression : BindingExpression
  {
  }
}
