using System;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Converts an instance of <see cref="TreeNodeAttributeOrListExpression"/> to and from a string usable by the Property Grid
    /// </summary>
    internal sealed class TreeNodeAttributeOrListExpressionConverter : BaseExpressionConverter
    {
        /// <summary>
        /// Only the target type differs between the expression converters; the base class does the
        /// rest.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof (TreeNodeAttributeOrListExpression); }
        }
    }
}
