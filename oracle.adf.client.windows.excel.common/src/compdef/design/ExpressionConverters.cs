/*
 * Five converters that share BaseExpressionConverter. Each one differs only in the fixed
 * TargetType it reports: StringExpression, BooleanExpression, IntegerExpression, DoubleExpression
 * or LabelExpression. Each TargetType is a get-only property with no state.
 */
using System;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    internal sealed class StringExpressionConverter : BaseExpressionConverter
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(StringExpression);
            }
        }
    }

    internal sealed class BooleanExpressionConverter : BaseExpressionConverter
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(BooleanExpression);
            }
        }
    }

    internal sealed class IntegerExpressionConverter : BaseExpressionConverter
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(IntegerExpression);
            }
        }
    }

    internal sealed class DoubleExpressionConverter : BaseExpressionConverter
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(DoubleExpression);
            }
        }
    }

    /// <summary>
    /// Targets LabelExpression, the type of the menu item Label and Tooltip, the worksheet Title
    /// and the method DetailStatusMessage properties.
    /// </summary>
    internal sealed class LabelExpressionConverter : BaseExpressionConverter
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(LabelExpression);
            }
        }
    }
}
