/*
 * Collects the distinct custom property names mentioned by expressions in a worksheet definition
 * and its cell component definitions. GetCustomPropertyNames fills a temporary set by walking both
 * object graphs with reflection. The walk recurses into list elements and into public properties
 * whose types, or element types, come from the oracle namespaces. Each non-blank expression is
 * handed to a nested Expression subclass, which parses it into parts and adds each non-reserved
 * hint name to the parent's set.
 */
using System;
using System.Collections.Generic;
using oracle.adf.client.windows.excel.common.expression;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Helper class to find the property names referenced in the WorksheetDef and cell component defs.
    /// </summary>
    internal sealed class CustomPropertyNameHelper
    {
        /// <summary>
        /// Non-null only while GetCustomPropertyNames runs; the nested expression helper reads it
        /// through Parent.
        /// </summary>
        private HashSet<string> PropertyNames
        {
            get;
            set;
        }

        private cache.WorksheetDefCache WorksheetDefCache
        {
            get;
            set;
        }

        internal CustomPropertyNameHelper(cache.WorksheetDefCache worksheetDefCache)
        {
            WorksheetDefCache = worksheetDefCache;
        }

        /// <summary>
        /// Returns the custom property names referenced in the workbook.
        /// </summary>
        internal string[] GetCustomPropertyNames()
        {
            // A fresh set per call removes duplicates across the whole walk, and the finally block
            // clears it even if the walk throws.
            PropertyNames = new HashSet<string>();
            try
            {
                LookupCustomPropertyNames(WorksheetDefCache.WorksheetDef);
                LookupCustomPropertyNames(WorksheetDefCache.GetCellComponentDefs());

                // The array follows the set's enumeration order, so callers should not depend on
                // the order of names.
                var list = new string[PropertyNames.Count];
                PropertyNames.CopyTo(list);
                return list;
            }
            finally
            {
                PropertyNames = null;
            }

        }

        /// <summary>
        /// Collects the custom property names referenced by the specified object.
        /// </summary>
        private void LookupCustomPropertyNames(object obj)
        {
            if (obj == null) {
                return;
            }

            // Expressions are handled before the type filter and their own properties are not
            // walked.
            var expr = obj as ExpressionBase;
            if (expr != null) {
                LookupExpressionCustomPropertyNames(expr);
                return;
            }

            // Only examine types from the product's own namespaces
            var objectType = obj.GetType();
            // Values whose type, or element type, is outside the oracle namespaces are skipped,
            // such as strings, ints and string arrays.
            if (IgnoreObjectType(objectType)) {
                return;
            }

            var list = obj as System.Collections.IList;
            if (list == null) {
                foreach (var property in objectType.GetProperties()) {
                    // Filtering uses the declared property type, so a property declared as a
                    // System type is never read, whatever object it holds.
                    if (!IgnoreObjectType(property.PropertyType)) {
                        var propertyValue = property.GetValue(obj, null);
                        LookupCustomPropertyNames(propertyValue);
                    }
                }
            }
                // If object is a list, look over all objects in the list
                //  to grab properties that way
            else {
                foreach (var elt in list) {
                    LookupCustomPropertyNames(elt);
                }
            }
        }

        /// <summary>
        /// Arrays and List&lt;T&gt; are judged by their element type, so CachedServerContext[]
        /// passes. Other generic collections are judged by their own name and fail the check.
        /// </summary>
        private static bool IgnoreObjectType(Type objectType) {
            Type effectiveType = objectType;
            if (effectiveType.IsArray) {
                effectiveType = effectiveType.GetElementType();
            } else if (effectiveType.IsGenericType && effectiveType.FullName.StartsWith("System.Collections.Generic.List`1")) {
                effectiveType = effectiveType.GetGenericArguments()[0];
            }
            return !effectiveType.FullName.StartsWith("oracle.");
        }

        private void LookupExpressionCustomPropertyNames(ExpressionBase expr)
        {
            // A null or whitespace value cannot name a property, so parsing is skipped.
            if (string.IsNullOrWhiteSpace(expr.Value)) {
                return;
            }

            var helper = new CustomPropertyExpressionHelper(this, expr);
            helper.LookupCustomPropertyNames();
        }


        /// <summary>
        /// Derives from Expression only to reuse its parsing into ExpressionParts; evaluating this
        /// subclass throws.
        /// </summary>
        private class CustomPropertyExpressionHelper : Expression
        {

            private CustomPropertyNameHelper Parent
            {
                get;
                set;
            }

            public CustomPropertyExpressionHelper(CustomPropertyNameHelper helper, ExpressionBase expr)
                : base(expr, null)
            {
                this.Parent = helper;
            }

            /// <summary>
            /// Locates the custom property mentioned in the expression.
            /// </summary>
            public void LookupCustomPropertyNames()
            {

                // A literal expression has no parts that reference properties.
                if (IsLiteralExpression) {
                    return;
                }

                var hashSet = Parent.PropertyNames;

                var parts = ExpressionParts;

                foreach (var part in parts) {
                    var propName = part.GetHintName();
                    // Reserved hint names are built in, not custom, so they are left out of the
                    // set.
                    if (!string.IsNullOrWhiteSpace(propName) && ExpressionPart.IsReservedHint(propName)) {
                        continue;
                    }

                    if (!string.IsNullOrWhiteSpace(propName) && !hashSet.Contains(propName)) {
                        hashSet.Add(propName);
                    }
                }
            }

            protected override bool EvaluateExpressionPart(ExpressionPart part, out object retVal) {
                throw new System.NotSupportedException();
            }

            protected override bool EvaluateExcelFormula(string formula, out string retVal) {
                throw new System.NotSupportedException();
            }
        }
    }
}
