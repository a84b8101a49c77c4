/*
 * Abstract string expression from which TreeNodeAttributeExpression derives. Its protected
 * constructors only pass through to StringExpression, and the value form stores the given text in
 * Value.
 */
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [SupportsConfigValidationAttribute(false), ValidationComment("validation not supported - type never exposed in metadata")]
    public abstract class BindingExpression : StringExpression
    {
        protected BindingExpression() { }
        protected BindingExpression(string value) : base(value) { }
    }
}
