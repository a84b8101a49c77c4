/*
 * Wraps an ExpressionBase as an Expression with an empty second argument; both evaluation
 * overrides always throw NotSupportedException, so any evaluation reaching them fails.
 */
using System;
using oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common.expression
{

  public sealed class ExpressionParser : Expression
  {
    public ExpressionParser(ExpressionBase exprDef)
      : base(exprDef, string.Empty)
    {
    }

    protected override bool EvaluateExpressionPart(ExpressionPart part, out Object retVal)
    {
      throw new NotSupportedException();
    }

    protected override bool EvaluateExcelFormula(string formula, out string retVal)
    {
      throw new NotSupportedException();
    }
  }

}
