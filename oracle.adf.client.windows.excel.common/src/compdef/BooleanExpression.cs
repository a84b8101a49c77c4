using System.ComponentModel;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// A "legal / parsed / represented" expression (represented string?) which 
  /// evaluates to (is represented as) some type Boolean.
  /// 
  /// Generically, this is a placeholder for a model or worksheet "expression".  Although
  /// we should implement Value as a sequence of "expression terms", since we have
  /// existing metadata packages which cannot change, we declare it as a string.
  /// </summary>
  [SupportsConfigValidation]
  [LegalExpression]
  [TypeConverter(typeof(design.BooleanExpressionConverter))]
  public class BooleanExpression : ExpressionBase
  {
    /// <summary>
    /// Parameterless form leaves Value unset, so the expression carries no value until one is
    /// assigned or deserialized.
    /// </summary>
    public BooleanExpression()
    {
    }
    /// <summary>
    /// The bool is stored through bool.ToString, so true gives "True" and false gives "False";
    /// Value is always a string here.
    /// </summary>
    public BooleanExpression(bool defaultValue)
    {
      // this looks odd (because we take a bool param), but content has to be string type
      Value = defaultValue ? true.ToString() : false.ToString();
    }
    /// <summary>
    /// A null source yields an empty expression instead of throwing; only Value is carried across.
    /// </summary>
    public BooleanExpression(BooleanExpression other)
    {
      if (null != other)
      {
        Value = other.Value;
      }
    }
  }
}
