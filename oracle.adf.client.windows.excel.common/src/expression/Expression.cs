using System;
using System.Collections.Generic;
using System.Text;
using oracle.adf.client.windows.common;
using oracle.adf.client.windows.common.logging;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.compdef;

namespace oracle.adf.client.windows.excel.common.expression
{
    /// <summary>
    /// Holds a parsed expression string: literal text mixed with "#{...}" placeholders, with an
    /// optional leading '=' that marks an Excel formula. Subclasses decide how parts and formulas
    /// are evaluated.
    /// </summary>
    public abstract class Expression
    {
        // Default value for this expression.
        private object m_defaultValue;

        // The underlying xml element, e.g., IntegerExpression.
        private ExpressionBase m_expression;

        // List of expression parts.
        private List<ExpressionPart> m_parts = new List<ExpressionPart>();

        // Flag indicating whether the expression is a literal.
        private bool m_isLiteral;

        // Flag indicating whether the expression is an Excel formula.
        private bool m_isExcelFormula;

        // Flag indicating whether the expression is a dynamic column.
        private bool m_isDynamicColumnExpression;

        // Flag indicating whether the expression evaluates to worksheet errors
        private bool m_isWorksheetErrorsExpression;

        // Flag indicating whether the expression evaluates to table errors
        private bool m_isTableErrorsExpression;

        // ID of the component that this expression belongs to.
        private string m_componentId;

        // The column name that this expression belongs to.
        private string m_columnName;

        // The property name of this expression.
        private string m_propertyName;

        // The worksheet name that this expression belongs to.
        private string m_worksheetName;

        /// <summary>
        /// Default constructor.
        /// </summary>
        protected Expression()
        {
        }

        /// <summary>
        /// Constructor accepting basic parameters.
        /// </summary>
        /// <param name="expression">an instance of ExpressionBase.</param>
        /// <param name="defaultValue">Default value to be returned for the expression.</param>
        protected Expression(ExpressionBase expression, object defaultValue)
        {
            // The formula flag must be set before ParseExpression runs. The constructor calls
            // ParseExpression, which builds the parts list that subclasses read.
            m_expression = expression;
            // Mark the expression as Excel formula if it starts with '='.
            if (m_expression != null &&
                    !String.IsNullOrEmpty(m_expression.Value) &&
                    m_expression.Value[0] == '=')
            {
                m_isExcelFormula = true;
            }
            m_defaultValue = defaultValue;
            ParseExpression();
        }

        protected ExpressionBase Metadata
        {
            get
            {
                return m_expression;
            }
        }

        /// <summary>
        /// Returns the expression parts.
        /// </summary>
        public List<ExpressionPart> ExpressionParts
        {
            get
            {
                return m_parts;
            }
        }

        private void ParseExpression()
        {
            // A null or empty value counts as a literal and has no parts.
            if (String.IsNullOrEmpty(Value))
            {
                m_isLiteral = true;
                return;
            }

            string expr = Value;
            int index = 0;
            int start;
            int end;
            bool isLiteral = true;
            // Each "#{" is paired with the next "}". For example, "a#{x}b" gives the parts "a",
            // "#{x}" and "b", and the expression is not a literal.
            while ((start = expr.IndexOf("#{", index)) != -1)
            {
                end = expr.IndexOf("}", start + "#{".Length);
                if (-1 == end)
                {
                    // A "#{" with no closing "}" stops the scan. The rest, from index onward,
                    // becomes one trailing text part, and the expression stays literal if there
                    // was no earlier placeholder.
                    break;
                }
                if (start > index)
                {
                    m_parts.Add(new ExpressionPart(this, expr.Substring(index, start - index)));
                }
                // end moves past the "}" so that the placeholder part includes both of its
                // delimiters.
                end += "}".Length;
                m_parts.Add(new ExpressionPart(this, expr.Substring(start, end - start)));
                isLiteral = false;
                index = end;
            }
            if (index < expr.Length)
            {
                m_parts.Add(new ExpressionPart(this, expr.Substring(index)));
            }

            m_isLiteral = isLiteral;

            // for dynamic columns, there is only one expression and everything goes through the special branches below
            if (m_parts.Count != 1)
            {
                return;
            }

            ExpressionPart part = m_parts[0];

            // check if the expression is a dynamic column expression
            if (part.Syntax == ExpressionPart.SyntaxType.BindingsDynamicColumn)
            {
                m_isDynamicColumnExpression = true;
            }
            else if (part.Syntax == ExpressionPart.SyntaxType.WorksheetErrors)
            {
                m_isWorksheetErrorsExpression = true;
            }
            else if (part.Syntax == ExpressionPart.SyntaxType.ComponentTableErrors)
            {
                m_isTableErrorsExpression = true;
            }
        }

        /// <summary>
        /// Returns the default value.
        /// </summary>
        private object DefaultValue
        {
            get
            {
                return m_defaultValue;
            }
        }

        /// <summary>
        /// Returns a flag indicating whether the expression is a literal
        /// </summary>
        public bool IsLiteralExpression {
            get {
                return m_isLiteral;
            }
        }

        /// <summary>
        /// Returns a flag indicating whether the expression is a dynamic column
        /// </summary>
        public bool IsDynamicColumnExpression {
            get {
                return m_isDynamicColumnExpression;
            }
        }

        /// <summary>
        /// Returns an object holding the properties of a dynamic column expression
        /// </summary>
        /// <returns>object holding the dynamic column properties</returns>
        public DynamicColumnProperties GetDynamicColumnProperties()
        {
            // This assumes at least one part, so it fails on an empty value. Callers are expected
            // to check IsDynamicColumnExpression first.
            return ExpressionParts[0].GetDynamicColumnProperties();
        }

        /// <summary>
        /// Returns the tableId of a dynamic column expression
        /// </summary>
        public string DynamicColumnTableId {
            get {
                DynamicColumnProperties props = GetDynamicColumnProperties();
                return props == null ? null : props.tableId;
            }
        }

        /// <summary>
        /// Returns the header prefix of a dynamic column expression
        /// </summary>
        public string DynamicColumnPrefix {
            get {
                DynamicColumnProperties props = GetDynamicColumnProperties();
                return props == null ? null : props.prefix;
            }
        }

        /// <summary>
        /// Returns the datasource attribute of a dynamic column expression OR the nodeId for the
        /// tree binding of the dynamic column expression
        /// </summary>
        public string DynamicColumnTreeNodeId {
            get {
                DynamicColumnProperties props = GetDynamicColumnProperties();
                return props == null ? null : props.nodeId;
            }
        }

        /// <summary>
        /// Return the worksheet name that this expression belongs to.
        /// </summary>
        public string WorksheetName
        {
            get
            {
                // The context getters return an empty string for null, and
                // GetExpressionContextInfo relies on that to skip unset fields.
                return m_worksheetName != null ? m_worksheetName : String.Empty;
            }
            set
            {
                m_worksheetName = value;
            }
        }

        /// <summary>
        /// Return the component id that this expression belongs to.
        /// </summary>
        public string ComponentId
        {
            get
            {
                return m_componentId != null ? m_componentId : String.Empty;
            }
            set
            {
                m_componentId = value;
            }
        }

        /// <summary>
        /// Return the column name that this expression belongs to.
        /// </summary>
        public string ColumnName
        {
            get
            {
                return m_columnName != null ? m_columnName : String.Empty;
            }
            set
            {
                m_columnName = value;
            }
        }

        /// <summary>
        /// Return the property name of this expression.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return m_propertyName != null ? m_propertyName : String.Empty;
            }
            set
            {
                m_propertyName = value;
            }
        }

        /// <summary>
        /// Returns the raw value of this expression.
        /// </summary>
        public string Value
        {
            get
            {
                return m_expression != null ? m_expression.Value : null;
            }
        }

        /// <summary>
        /// Returns a flag indicating whether the expression is an Excel formula expression.
        /// </summary>
        public bool IsExcelFormula
        {
            get
            {
                return m_isExcelFormula;
            }
        }

        /// <summary>
        /// Returns a flag indicating whether the expression evaluates to worksheet errors
        /// </summary>
        public bool IsWorksheetErrorsExpression {
            get {
                return m_isWorksheetErrorsExpression;
            }
        }

        /// <summary>
        /// Returns a flag indicating whether the expression evaluates to table errors
        /// </summary>
        public bool IsTableErrorsExpression {
            get {
                return m_isTableErrorsExpression;
            }
        }

        /// <summary>
        /// For an expression that evaluates to table errors, returns the table id
        /// </summary>
        public string ErrorsExpressionTableId {
            get {
                if (IsTableErrorsExpression)
                {
                    // A table errors expression is a single part whose first particle is the table
                    // id.
                    return m_parts[0].Particles[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Return the evaluted value of this expression.
        /// </summary>
        protected object EvaluatedValue
        {
            get
            {
                // Get evaluated parts
                string result = EvaluatedParts;

                // If this is an Excel formula and it can be evaluated in Excel, return the evaluated result.
                if (m_isExcelFormula)
                {
                    string formula = result;
                    // The formula is passed with substituted parts. If evaluation fails, a warning
                    // is logged and the default value is used.
                    if (!EvaluateExcelFormula(formula, out result))
                    {
                        if (Logger.CommonLogger.IsWarning)
                        {
                            string msg = ExcelCommonErrors.WarningInvalidFormula.GetMessage(Value, GetExpressionContextInfo(), result);
                            Logger.CommonLogger.LogWarning(msg);
                        }

                        // evaluation of Excel formula returns false, output a warning and return the default value.
                        return DefaultValue;
                    }
                }

                if (String.IsNullOrEmpty(result))
                {
                    return DefaultValue;
                }

                // DefaultValue must not be null once the result is non-empty, because GetType
                // would throw. Its runtime type picks the conversion; other types always give back
                // the default.
                if (DefaultValue.GetType() == typeof(string))
                {
                    return result;
                }
                else if (DefaultValue.GetType() == typeof(int))
                {
                    int intresult;
                    // For example, the result "42" with an int default gives 42, while "4x" gives
                    // the default.
                    if (int.TryParse(result, out intresult))
                    {
                        return intresult;
                    }
                    // type conversion failed, return the default value.
                    return DefaultValue;
                }
                else if (DefaultValue.GetType() == typeof(bool))
                {
                    bool boolresult;
                    if (bool.TryParse(result, out boolresult))
                    {
                        return boolresult;
                    }
                    // type conversion failed, return the default value.
                    return DefaultValue;
                }
                return DefaultValue;
            }
        }

        /// <summary>
        /// Returns the result of evaluating the expression.
        /// </summary>
        private string EvaluatedParts
        {
            get
            {
                // A literal is returned raw, even when it contains an unclosed "#{".
                if (m_isLiteral)
                {
                    return Value;
                }

                StringBuilder sb = new StringBuilder();
                foreach (ExpressionPart part in ExpressionParts)
                {
                    if (part.Type == ExpressionPart.PartType.Literal)
                    {
                        sb.Append(part.Value);
                        continue;
                    }
                    if (part.Type == ExpressionPart.PartType.Unknown)
                    {
                        if (m_isExcelFormula)
                        {
                            // Inside a formula, unresolved or string values have their double
                            // quotes doubled so that they stay valid string text.
                            sb.Append(ExcelDoubleQuoteString(part.Value));
                        }
                        else
                        {
                            sb.Append(part.Value);
                        }
                        continue;
                    }
                    object val;
                    if (EvaluateExpressionPart(part, out val))
                    {
                        if (m_isExcelFormula && val != null && val.GetType() == typeof(string))
                        {
                            sb.Append(ExcelDoubleQuoteString(val as string));
                        }
                        else
                        {
                            sb.Append(val);
                        }
                    }
                    else
                    {
                        // A part that fails to evaluate is put back as its raw text. For a formula
                        // it is also quoted, and a warning is logged either way.
                        if (m_isExcelFormula)
                        {
                            sb.Append(ExcelDoubleQuoteString(part.Value));
                            if (Logger.CommonLogger.IsWarning)
                            {
                                string msg = ExcelCommonErrors.WarningInvalidFormula.GetMessage(Value, GetExpressionContextInfo(), val);
                                Logger.CommonLogger.LogWarning(msg);
                            }
                        }
                        else
                        {
                            sb.Append(part.Value);
                            if (Logger.CommonLogger.IsWarning)
                            {
                                string msg = ExcelCommonErrors.WarningInvalidExpression.GetMessage(Value, GetExpressionContextInfo(), val);
                                Logger.CommonLogger.LogWarning(msg);
                            }
                        }
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Returns a list of debug messgae about this expression context.
        /// </summary>
        private string GetExpressionContextInfo()
        {
            StringBuilder context = new StringBuilder();
            // Builds "component, property, column, worksheet" from whichever of these are set,
            // separated by ", ".
            if (ComponentId != String.Empty)
            {
                context.Append(StringHelper.SafeFormat(ExcelCommonResources.ComponentId, ComponentId));
            }
            if (PropertyName != String.Empty)
            {
                if (context.Length > 0)
                {
                    context.Append(", ");
                }
                context.Append(StringHelper.SafeFormat(ExcelCommonResources.PropertyName, PropertyName));
            }
            if (ColumnName != String.Empty)
            {
                if (context.Length > 0)
                {
                    context.Append(", ");
                }
                context.Append(StringHelper.SafeFormat(ExcelCommonResources.ColumnName, ColumnName));
            }
            if (WorksheetName != String.Empty)
            {
                if (context.Length > 0)
                {
                    context.Append(", ");
                }
                context.Append(StringHelper.SafeFormat(ExcelCommonResources.WorksheetName, WorksheetName));
            }
            return context.ToString();
        }

        /// <summary>
        /// Evaluates the given expression part.
        /// </summary>
        protected abstract bool EvaluateExpressionPart(ExpressionPart part, out object retVal);

        /// <summary>
        /// Evaluates the given Excel formula.
        /// </summary>
        protected abstract bool EvaluateExcelFormula(string formula, out string retVal);

        /// <summary>
        /// Given a string that represents an Excel formula, double quotes in that formula need
        /// to be escaped in the XML file.
        /// e.g., IF(@component:Field1;"foo""bar""";"baz")
        /// </summary>
        protected static string ExcelDoubleQuoteString(string value)
        {
            // Doubles every double quote. For example, a"b becomes a""b, and null or empty gives
            // an empty string.
            if (String.IsNullOrEmpty(value))
            {
                return String.Empty;
            }

            int index;
            if ((index = value.IndexOf('"')) == -1)
            {
                return value;
            }

            StringBuilder sb = new StringBuilder();
            int start = 0;
            do
            {
                // This copies up to and including the quote at index; the next line adds a second
                // quote after it.
                sb.Append(value.Substring(start, (index - start) + 1));
                sb.Append('"');
                start = index + 1;
                index = value.IndexOf('"', start);
            } while (index != -1);
            sb.Append(value.Substring(start));
            return sb.ToString();
        }
    }
}
