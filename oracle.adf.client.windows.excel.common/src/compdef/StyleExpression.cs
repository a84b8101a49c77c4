/*
 * String expression naming a style, such as "Label" or "Input Text" set by the cell components'
 * SetDefaults. It adds only its own converter and constructors.
 */
using System.ComponentModel;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [SupportsConfigValidationAttribute]
    [LegalExpression]
    [TypeConverter(typeof(StyleExpressionConverter))]
    public class StyleExpression : StringExpression
    {
        public StyleExpression() { }

        public StyleExpression(string value) : base(value) { }
    }
}
