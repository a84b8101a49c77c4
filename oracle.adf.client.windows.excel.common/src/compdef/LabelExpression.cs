using System.ComponentModel;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.validation.attribute;
using oracle.adf.client.windows.excel.common.util;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [SupportsConfigValidationAttribute]
    [LegalExpression]
    [TypeConverter(typeof(LabelExpressionConverter))]
    public class LabelExpression : StringExpression
    {
        public LabelExpression() { }

        public LabelExpression(string value) : base(value) { }

        /// <summary>
        /// Specifies the reserved resource bundle parameter key in an expression-language compliant
        /// expression so that the resource it references must be provided from a resource bundle 
        /// registered with the <code>ADFdiConfiguration</code> at runtime and with the code generation
        /// executable when producing MDS-XMLPs.
        /// </summary>
        public void SetReservedResourceExpression(string resKey)
        {
            // Replaces any existing Value. "_ADFDIres" is the reserved bundle parameter, combined
            // with resKey by ExpressionUtils.
            Value = ExpressionUtils.ConstructResourceBundleItemExpression("_ADFDIres", resKey);
        }
    }
}
