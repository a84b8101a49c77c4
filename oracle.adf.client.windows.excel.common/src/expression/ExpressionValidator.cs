/*
 * Validates one metadata expression by reusing Expression's parsing on the ExpressionBase held in
 * the validation context, with a null default value. ValidateExpression runs the checks in order.
 * It skips a missing expression, rejects a formula that is only "=", and checks each parsed part
 * by its type, passing component parts to ComponentPartValidator and control binding parts to
 * BindingPartValidator. Last it runs one check chosen by the expression's metadata type. The two
 * evaluation overrides do nothing and report success, so no expression is evaluated here. Errors
 * are reported by throwing ValidationException; unsupported types throw a plain Exception.
 */
using System;
using oracle.adf.client.windows.excel.common.uimetadata;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.common_internal.validation;

namespace oracle.adf.client.windows.excel.common.expression {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "This class does not hold unmanaged resources.")]
    internal sealed class ExpressionValidator : oracle.adf.client.windows.excel.common.expression.Expression {

        private ValidationContext m_ctx;

        /// <summary>
        /// If the context value is not an ExpressionBase, the base class gets null, and
        /// ValidateExpression returns at once because Metadata is null.
        /// </summary>
        public ExpressionValidator(ValidationContext ctx) : 
                base(ctx.Value as ExpressionBase, null) {
            m_ctx = ctx;
        }

        public Column Column {
            get {
                // Returns the nearest enclosing Column, or null when the expression isn't inside
                // one.
                ValidationContext columnCtx = m_ctx.LookupAncestorContext(typeof(Column));
                if (columnCtx == null) {
                    return null;
                }
                return columnCtx.Value as Column;
            }
        }

        public bool IsWorksheetTitleExpression {
            get {
                // True only when the direct parent context is a Worksheet and this expression is
                // that worksheet's "Title" property.
                return m_ctx.ParentContext.ObjectType == typeof(Worksheet) && m_ctx.PropertyName.Equals("Title");
            }
        }

        public void ValidateExpression() {
            if (Metadata == null) {
                return; // no expression to validate
            }

            if (IsLiteralExpression) {
                // IsExcelFormula is set when Value starts with '=', so a literal of length 1 is a
                // bare "=" with nothing after it.
                if (IsExcelFormula && Value.Length == 1) {
                    throw new ValidationException(ExcelValidationResources.InvalidExcelFormulaExpressionError);
                }
            } else {
                // The parts include plain text segments between #{...} references; those pass
                // through the Literal case.
                foreach (ExpressionPart part in this.ExpressionParts) {
                    // A SkipValidationException skips only the current part; the remaining parts
                    // and the type check below still run.
                    try {
                        ValidateExpressionPart(part);
                    } catch (SkipValidationException) {
                    }
                }
            }

            // validate the type of this expression
            if (Metadata is BooleanExpression) {
                // Only the first matching metadata type in this chain gets its check.
                ValidateBooleanExpression();
            } else if (Metadata is IntegerExpression) {
                ValidateIntegerExpression();
            } else if (Metadata is ParameterExpression) {
                ValidateParameterExpression();
            } else if (Metadata is LabelExpression) {
                ValidateLabelExpression();
            } else if (Metadata is StyleExpression) {
                ValidateStyleExpression();
            } else if (Metadata is StringExpression) {
                ValidateStringExpression();
            } else {
                throw new Exception("unsupported expression type: " + Metadata.GetType().Name);
            }
        }

        /// <summary>
        /// Validation never evaluates: these satisfy the abstract members and report success with
        /// no value.
        /// </summary>
        protected override bool EvaluateExcelFormula(string formula, out string retVal) {
            // don't do evaluation here
            retVal = null;
            return true;
        }

        protected override bool EvaluateExpressionPart(ExpressionPart part, out object retVal) {
            // don't do evaluation here
            retVal = null;
            return true;
        }

        private void ValidateExpressionPart(ExpressionPart part) {
            // Part types that weren't recognized are rejected first. Then a recognized type with
            // an unknown syntax is rejected, except literal and resource parts, which carry no
            // syntax to check.
            if (part.Type == ExpressionPart.PartType.Unknown) {
                throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError,
                        part.Value);
            }

            if (part.Syntax == ExpressionPart.SyntaxType.Unknown && 
                part.Type != ExpressionPart.PartType.Literal && part.Type != ExpressionPart.PartType.Resource) {
                throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError,
                        part.Value);
            }

            switch (part.Type) {
                case ExpressionPart.PartType.Workbook:
                    // Workbook references are allowed only inside parameter expressions.
                    if (!(Metadata is ParameterExpression)) {
                        throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                                part.Value);
                    }

                    break;

                case ExpressionPart.PartType.Worksheet:
                    // Worksheet references need an enclosing worksheet, and may not appear in that
                    // worksheet's own Title.
                    WorksheetMetadata wm = ExcelCommonValidationRules.GetWorksheetMetadataFromContext(m_ctx);
                    if (wm == null) {
                        throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                                part.Value);
                    }

                    if (IsWorksheetTitleExpression) {
                        throw new ValidationException(ExcelValidationResources.IllegalExpressionPartContextError,
                                part.Value);
                    }
                    break;

                case ExpressionPart.PartType.Component:
                case ExpressionPart.PartType.ThisComponent:
                    // Both forms go to ComponentPartValidator, which tells them apart by
                    // part.Type.
                    ComponentPartValidator comp = new ComponentPartValidator(this, m_ctx, part);
                    comp.Validate();
                    break;

                case ExpressionPart.PartType.ControlBinding:
                    BindingPartValidator cb = new BindingPartValidator(this, m_ctx, part);
                    cb.Validate();
                    break;

                case ExpressionPart.PartType.Literal:
                case ExpressionPart.PartType.Resource:
                    // no errors possible
                    break;

                default:
                    throw new Exception("unsupported expression part type: " + part.Type);
            }
        }

        private void ValidateBooleanExpression() {
            if (String.IsNullOrEmpty(Value)) {
                return;
            }

            // Only plain literals are type-checked; formulas and expressions with #{...} parts
            // have a result only after evaluation, which this class never does.
            if (IsExcelFormula || !IsLiteralExpression) {
                return;
            }

            // check that the literal is boolean
            bool boolValue;
            // For example "true" passes and "yes" fails.
            if (this.IsLiteralExpression && !Boolean.TryParse(this.Value, out boolValue)) {
                throw new ValidationException(ExcelValidationResources.ExpressionTypeParseError,
                        "Boolean");
            }
        }

        private void ValidateIntegerExpression() {
            if (String.IsNullOrEmpty(Value)) {
                return;
            }

            if (IsExcelFormula || !IsLiteralExpression) {
                return;
            }

            // check that the literal is int
            int intValue;
            // For example "12" passes and "12.5" or "abc" fails.
            if (this.IsLiteralExpression && !Int32.TryParse(this.Value, out intValue)) {
                throw new ValidationException(ExcelValidationResources.ExpressionTypeParseError,
                        "Integer");
            }
        }

        private void ValidateStringExpression() {
        }

        private void ValidateLabelExpression() {
            // An empty label is reported as a warning, except for a worksheet's Title, which may
            // be empty.
            if (String.IsNullOrEmpty(Value)) {
                // no warning when the worksheet title is empty
                if (m_ctx.PropertyName.Equals("Title") && m_ctx.ParentContext != null
                        && m_ctx.ParentContext.ObjectType == typeof(Worksheet)) {
                    return;
                }

                ValidationException vex = new ValidationException(
                        ExcelValidationResources.EmptyLabelExpressionWarning);
                // Raised with warning severity rather than the exception's default.
                vex.OverrideSeverity = ValidationSeverity.Warning;
                throw vex;
            }
        }

        private void ValidateParameterExpression() {
            if (String.IsNullOrEmpty(Value)) {
                return;
            }

            // A parameter must be exactly one part, so for example "abc#{...}" parses into a
            // literal part plus a reference part and is rejected.
            if (ExpressionParts.Count != 1) {
                throw new ValidationException(ExcelValidationResources.InvalidParameterExpressionError);
            }

            // not allowed to be Excel formulas
            if (IsExcelFormula) {
                throw new ValidationException(ExcelValidationResources.InvalidParameterExpressionError);
            }

            ExpressionPart part = ExpressionParts[0];

            // The single part must be plain text or a workbook parameter reference; any other
            // reference is rejected.
            if (part.Type == ExpressionPart.PartType.Literal || (part.Type == ExpressionPart.PartType.Workbook && part.Syntax == ExpressionPart.SyntaxType.WorkbookParameter)) {
                // ok
            } else {
                throw new ValidationException(ExcelValidationResources.InvalidExpressionPartError, part.Value);
            }
        }

        private void ValidateStyleExpression() {
            if (String.IsNullOrEmpty(Value)) {
                return;
            }

            if (IsExcelFormula || !IsLiteralExpression) {
                return;
            }
        }
    }
}
