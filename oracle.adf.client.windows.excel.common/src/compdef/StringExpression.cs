/*
 * Plain string expression that can be created empty, from a given value, or as a copy of another
 * expression's Value.
 */
using System.ComponentModel;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [SupportsConfigValidationAttribute]
    [LegalExpression]
    [TypeConverter(typeof(StringExpressionConverter))]
    public class StringExpression : ExpressionBase
    {
        public StringExpression()
        { }

        public StringExpression(string value)
        {
            Value = value;
        }

        public StringExpression(StringExpression other)
        {
            // A null source yields an expression whose Value is null instead of throwing.
            if (other != null)
            {
                Value = other.Value;
            }
        }
    }
}
