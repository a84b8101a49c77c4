/*
 * Abstract base for expression definitions, which keep their expression text in Value. It reports
 * a null or empty value as the default state and uses the text itself for display.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [SupportsConfigValidationAttribute(false), ValidationComment("validation not supported - abstract class")]
    [Editor(typeof(ExpressionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public abstract class ExpressionBase : CompDef
    {
        public const string ValuePropertyName = "Value";

        [NoValidationRules("see LegalExpression")]
        public string Value { get; set; }

        public override string ToString()
        {
            // Returns Value unchanged, so it can return null, unlike CompDef.ToString, which falls
            // back when the summary is blank.
            return Value;
        }

        internal override bool IsDefault
        {
            // An expression with a null or empty Value counts as default, so
            // CompDef.IsNullOrDefault treats it the same as a missing expression.
            get { return String.IsNullOrEmpty(Value); }
        }

        internal override string GetDisplaySummary()
        {
            return Value ?? String.Empty;
        }
    }
}
