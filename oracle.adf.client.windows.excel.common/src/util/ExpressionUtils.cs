using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.util
{
    /// <summary>
    /// Defines utility methods for constructing ADF EL expressions that can be embedded in exported
    /// layouts or data.
    /// </summary>
    public static class ExpressionUtils
    {
        #region String Constants
        /// <summary>
        /// This is the property name appended to row binding expressions.
        /// </summary>
        private const string InputValue = "inputValue";

        /// <summary>
        /// Formatting pattern string for constructing binding expressions (which are delineated
        /// by the ADF formatting notation "#{}" and include the "bindings" binding keyword.
        /// </summary>
        private const string BindingFormatPattern1 = "#{{bindings.{0}}}";

        /// <summary>
        /// Formatting pattern for constructing a binding getter or setter for a property of
        /// the specified binding.
        /// </summary>
        private const string BindingFormatPattern2 = "#{{bindings.{0}.{1}}}";

        /// <summary>
        /// Formatting pattern for constructing an attribute binding getter or setter for a property of
        /// the specified binding in a row iterator.
        /// </summary>
        private const string RowBindingFormatPattern2 = "#{{row.bindings.{0}.{1}}}";

        /// <summary>
        /// Formatting pattern for constructing a hint label expression for a tree attribute binding.
        /// Parameters are the tree iterator id, then the tree node definition id, then the wildcard string
        /// of the binding name.
        /// </summary>
        private const string TreeBindingWildcardLabelFormatPattern3 =
            "#{{bindings.{0}.[{1}].hints.{2}.label}}";

        /// <summary>
        /// Formatting pattern for constructing a hint label expression for a tree attribute binding.
        /// Parameters are the tree iterator id, the wildcard string of the binding name.
        /// </summary>
        private const string TreeBindingWildcardLabelFormatPattern2 =
            "#{{bindings.{0}.hints.{1}.label}}";

        /// <summary>
        /// Formatting pattern for constructing an attribute tree binding expression for a tree attribute
        /// binding. Parameters are the tree iterator id, then the tree node definition id, then the
        /// wildcard string of the binding name.
        /// </summary>
        private const string TreeBindingWildcardValueFormatPattern3 =
            "#{{bindings.{0}.[{1}].{2}.inputValue}}";

        /// <summary>
        /// Formatting pattern for constructing an attribute tree binding expression for a tree attribute
        /// binding. Parameters are the tree iterator id then the wildcard string of the binding name.
        /// </summary>
        private const string TreeBindingWildcardValueFormatPattern2 =
            "#{{bindings.{0}.{1}.inputValue}}";
        
        /// <summary>
        /// Formatting pattern for constructing binding label expressions.
        /// </summary>
        private const string LabelFormatPattern1 = "#{{bindings.{0}.label}}";

        /// <summary>
        /// Formatting pattern for binding label plural expression, e.g. #{bindings.tables.labels}
        /// </summary>
        private const string LabelsFormatPattern2 = "#{{bindings.{0}.labels.{1}}}";

        /// <summary>
        /// Formatting pattern for constructing binding hints labels expressions. A sample output
        /// of this string is: #{bindings.Departments.hints.Manager.label}
        /// </summary>
        private const string HintsLabelFormatPattern2 = "#{{bindings.{0}.hints.{1}.label}}";

        /// <summary>
        /// Formatting pattern for constructing binding hint expressions.
        /// </summary>
        private const string BindingHintFormatPattern3 = "#{{bindings.{0}.hints.{1}.{2}}}";

        /// <summary>
        /// Formatting pattern for constructing attribute binding hint expressions.
        /// </summary>
        private const string AttributeBindingHintFormatPattern2 = "#{{bindings.{0}.hints.{1}}}";

        /// <summary>
        /// Formatting pattern for a resource bundle label expression.
        /// </summary>
        private const string ResourceBundleItemPattern2 = "#{{{0}['{1}']}}";

        /// <summary>
        /// Formatting pattern for a UI component property setter/getter expression. First parameter
        /// is the unique component id, second parameter is the property path.
        /// </summary>
        private const string ComponentPropertyPattern2 = "#{{components.{0}.{1}}}";

        /// <summary>
        /// Formatting pattern for a specific column on a UI component property setter/getter expression.
        /// First parameter is the unique component id, second parameter is the column id, and the third
        /// parameter is the property path.
        /// </summary>
        private const string ColumnPropertyPattern3 = "#{{components.{0}.{1}.{2}}}";

        /// <summary>
        /// Formatting pattern for an Excel worksheet property expression. The parameter is the
        /// property path.
        /// </summary>
        private const string WorksheetPropertyPattern1 = "#{{worksheet.{0}}}";

        /// <summary>
        /// Formatting pattern for an Excel worksheet formula expression. Put "=" in front of the 
        /// Excel formula. The parameter is the formula expression.
        /// </summary>
        private const string ExcelFunctionPattern1 = "={0}";
        
        /// <summary>
        /// Defines the pattern for workbook param expressions.
        /// </summary>
        private const string WorkbookParamPattern1 = "#{{workbook.params.{0}}}";
#endregion
        #region APIs

        /// <summary>
        /// Constructs a binding getter/setter expression format given the string binding id. 
        /// The expression can be used with a Java Library on the server to get or set the 
        /// head binding value.
        /// </summary>
        /// <param name="bindingId">The ALIAS of the binding.</param>
        /// <returns>The binding ADF EL expression string.</returns>
        public static string ConstructBindingExpression(string bindingId)
        {
            // The "{{" and "}}" pairs in the patterns are escapes for a literal brace. For
            // example, "Dept" gives "#{bindings.Dept}".
            return string.Format(BindingFormatPattern1, bindingId);
        }

        public static string ConstructBindingExpression(BindingID bindingId)
        {
            return ConstructBindingExpression(bindingId.ID);
        }

        /// <summary>
        /// Constructs a binding getter/setter expression format given the binding and its parent
        /// binding id. The parent binding is needed in case the bind variable name of the child
        /// is only unique in the scope of the parent.
        /// </summary>
        /// <param name="parentId">The ALIAS of the  parent</param>
        /// <param name="bindingId">The ALIAS of the binding.</param>
        /// <returns>The binding ADF EL expression string.</returns>
        public static string ConstructBindingExpression(string parentId, string bindingId)
        {
            // For example, "Dept" and "Name" give "#{bindings.Dept.Name}".
            return string.Format(BindingFormatPattern2, parentId, bindingId);
        }

        /// <summary>
        /// BC4J binding expression constructed based on a column id.
        /// </summary>
        /// <param name="bindingId">The ALIAS of the column.</param>
        /// <returns>The binding ADF EL expression string.</returns>
        public static string ConstructRowBindingExpression(string bindingId)
        {
            // For example, "Name" gives "#{row.bindings.Name.inputValue}".
            return string.Format(RowBindingFormatPattern2, bindingId, InputValue);
        }

        /// <summary>
        /// Constructs a tree binding wildcard expression format given the node definition name
        /// and the wildcard string.
        /// </summary>
        /// <param name="treeId">The ID of the table tree binding</param>
        /// <param name="nodeDefId">The ID of the table tree node definition</param>
        /// <param name="wildcard">The wildcard string of the tree binding</param>
        /// <param name="isLabel">is a hint label</param>
        /// <returns>The ADF EL expression string.</returns>
        public static string ConstructTreeBindingWildcardExpression(string treeId, string nodeDefId, string wildcard, bool isLabel)
        {
            // A null or empty node definition id leaves out the "[id]" segment. For example, ("T",
            // "", "W") gives "#{bindings.T.W.inputValue}", and ("T", "N", "W") gives
            // "#{bindings.T.[N].W.inputValue}".
            if (isLabel)
            {
                if (string.IsNullOrEmpty(nodeDefId))
                {
                    return string.Format(TreeBindingWildcardLabelFormatPattern2, treeId, wildcard);
                }
                return string.Format(TreeBindingWildcardLabelFormatPattern3, treeId, nodeDefId, wildcard);
            }
            else
            {
                if (string.IsNullOrEmpty(nodeDefId))
                {
                    return string.Format(TreeBindingWildcardValueFormatPattern2, treeId, wildcard);
                }
                return string.Format(TreeBindingWildcardValueFormatPattern3, treeId, nodeDefId, wildcard);
            }
        }
        
        /// <summary>
        /// Constructs a binding label EL expression for a given binding.
        /// </summary>
        /// <param name="bindingId">The unique ID of the binding.</param>
        /// <returns>The binding ADF EL expression string.</returns>
        public static string ConstructBindingLabelExpression(string bindingId)
        {
            return string.Format(LabelFormatPattern1, bindingId);
        }

        /// <summary>
        /// Constructs a binding label EL expression for a given binding.
        /// </summary>
        /// <param name="parentId">The unique ID of the parent binding.</param>
        /// <param name="bindingId">The unique ID of the binding.</param>
        /// <returns>The binding label EL expression string, e.g. #{bindings.Departments.labels.DepartmentId}</returns>
        public static string ConstructBindingLabelsExpression(string parentId, string bindingId)
        {
            return string.Format(LabelsFormatPattern2, parentId, bindingId);
        }

        public static string ConstructBindingHintsLabelExpression(string parentId, string bindingId)
        {
            return string.Format(HintsLabelFormatPattern2, parentId, bindingId);
        }

        public static string ConstructBindingHintExpression(string parentId, string bindingId, string hintName)
        {
            return string.Format(BindingHintFormatPattern3, parentId, bindingId, hintName);
        }

        public static string ConstructAttributeBindingHintExpression(string attrName, string hintName)
        {
            return string.Format(AttributeBindingHintFormatPattern2, attrName, hintName);
        }

        /// <summary>
        /// Constructs a resource bundle ADF EL expression for an item within the bundle.
        /// </summary>
        /// <param name="bundle">The resource bindings id.</param>
        /// <param name="key">The key for the label.</param>
        /// <returns>The expression string.</returns>
        public static string ConstructResourceBundleItemExpression(string bundle, string key)
        {
            // For example, ("res", "k") gives "#{res['k']}". The key is not escaped, so a quote in
            // it ends up inside the expression.
            return string.Format(ResourceBundleItemPattern2, bundle, key);
        }

        /// <summary>
        /// Constructs a component property expression.
        /// </summary>
        /// <param name="component">The component identifier.</param>
        /// <param name="property">The path to the property. This will be one of:
        /// columns.ColId.label</param>
        /// <returns>The expression string.</returns>
        public static string ConstructComponentPropertyExpression(string component, string property)
        {
            return string.Format(ComponentPropertyPattern2, component, property);
        }

        /// <summary>
        /// Constructs a component column property expression.
        /// </summary>
        /// <param name="component">The component identifier.</param>
        /// <param name="column">The column identifier or "*".</param>
        /// <param name="property">The path to the property. This will be one of:
        /// label, tooltip, ifc.alias</param>
        public static string ConstructColumnPropertyExpression(string component, string column, string property)
        {
            return string.Format(ColumnPropertyPattern3, component, column, property);
        }

        /// <summary>
        /// Constructs a worksheet property expression.
        /// </summary>
        /// <param name="property">One of the attributes of the worksheet component.</param>
        public static string ConstructWorksheetPropertyExpression(string property)
        {
            return string.Format(WorksheetPropertyPattern1, property);
        }

        /// <summary>
        /// Constructs an Excel worksheet function.
        /// </summary>
        /// <param name="function">The function that contains the token of "=" </param>
        public static string ConstructExcelFunctionExpression(string function)
        {
            // This only puts "=" in front of the text, so an input that already starts with "="
            // ends up with two.
            return string.Format(ExcelFunctionPattern1, function);
        }

        /// <summary>
        /// A null expression and an empty value both come back as null, so callers only have to
        /// check for null.
        /// </summary>
        public static string EvaluateStyle(StyleExpression styleExpr)
        {
            if (styleExpr == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(styleExpr.Value))
            {
                return null;
            }

            return styleExpr.Value;
        }

        public static string ConstructWorkbookParamExpression(string paramName)
        {
            // For example, "P1" gives "#{workbook.params.P1}".
            return string.Format(WorkbookParamPattern1, paramName);
        }
#endregion
    }
}
