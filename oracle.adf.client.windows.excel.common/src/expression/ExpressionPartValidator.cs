using System.Linq;

using  oracle.adf.client.windows.excel;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.common_internal.validation;


namespace oracle.adf.client.windows.excel.common.expression
{
  ///<summary>
  /// base class for having logic to validate an individual piece of an expression.
  /// a piece of expression has a syntax type, like {binding, or {hint, and serves as
  /// a bridge to going from very very generic validation of context, to very proecific
  /// xml validation.
  ///</summary>
  internal abstract class ExpressionPartValidator
  {
    protected ExpressionValidator m_exprValidator;
    protected ExpressionPart m_part;
    protected ValidationContext m_ctx;

    public abstract void Validate();


    /// <summary>
    /// Fields are only assigned here; subclasses read them in Validate.
    /// </summary>
    public ExpressionPartValidator(ExpressionValidator exprValidator, ValidationContext ctx, ExpressionPart part)
    {
      m_exprValidator = exprValidator;
      m_ctx = ctx;
      m_part = part;
    }
  }
}
