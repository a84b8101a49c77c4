/*
 * Binding expression with its own type converter and legal-expression validation. Its constructors
 * forward to BindingExpression, and the value form stores the text in Value.
 */
using System.ComponentModel;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef 
{
    [SupportsConfigValidationAttribute]
    [LegalExpression]
    [TypeConverter(typeof(TreeNodeAttributeExpressionConverter))]
    public class TreeNodeAttributeExpression : BindingExpression
    {
        public TreeNodeAttributeExpression() { }

        public TreeNodeAttributeExpression(string value) : base(value) { }
    }
}
