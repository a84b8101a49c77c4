/*
 * Property-grid editor for expression values. It passes a working expression to the static
 * EditorDelegate and returns a new expression of the property's type. When the current value is
 * null, a default instance of the property type is created for the delegate. A null result from
 * the delegate means cancel: the original value gets back the text it had before the call and is
 * returned, or the raw value is returned unchanged if it was not an expression.
 */
using System;
using System.ComponentModel;
using oracle.adf.client.windows.common_internal.design;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Custom <see cref="UITypeEditor"/> for editing expressions in .NET controls.
    /// </summary>
    public sealed class ExpressionEditor : ModalUITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Type exprType = GetPropertyType(context);
            ExpressionBase exprVal = (value as ExpressionBase) ?? (Activator.CreateInstance(exprType) as ExpressionBase);
            // The text is captured first because the delegate receives the live object and may
            // change it before cancelling.
            string previousValue = exprVal.Value;
            exprVal = EditorDelegate(exprVal);
            if (exprVal == null)
            {
                exprVal = value as ExpressionBase;
                if (exprVal == null)
                {
                    return value;
                }
                exprVal.Value = previousValue;
                return exprVal;
            }
            // Only Value is copied into the new instance of the property type; any other state on
            // the delegate's result is dropped.
            ExpressionBase answer = Activator.CreateInstance(exprType) as ExpressionBase;
            answer.Value = exprVal.Value;
            return answer;
        }

        /// <summary>
        /// Delegate for bringing up the range selector UI modally.
        /// </summary>
        public static Func<ExpressionBase, ExpressionBase> EditorDelegate
        {
            get;
            set;
        }
    }
}
