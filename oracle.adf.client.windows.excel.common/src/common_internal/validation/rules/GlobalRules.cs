using System;
using System.Reflection;

namespace oracle.adf.client.windows.common_internal.validation.rules
{
    /// <summary>Rules that apply to any value.</summary>
    public static class GlobalRules
    {
        /// <summary>The value must be present (a string must not be empty).</summary>
        public static void ValidateNonNull(ValidationContext ctx)
        {
            if (IsEmpty(ctx.Value))
            {
                throw new ValidationException("{0} is required", ctx.PropertyName ?? ctx.ObjectType.Name);
            }
        }

        /// <summary>The named property of the value must be present.</summary>
        public static void ValidateNonNull(ValidationContext ctx, string subProperty)
        {
            object value = ctx.Value;
            PropertyInfo property = value == null ? null : value.GetType().GetProperty(subProperty);
            if (property == null || IsEmpty(property.GetValue(value, null)))
            {
                throw new ValidationException("{0} is required", subProperty);
            }
        }

        /// <summary>The value's text must not be longer than maxLength.</summary>
        public static void ValidateMaxLength(ValidationContext ctx, int maxLength)
        {
            string text = ctx.Value == null ? null : ctx.Value.ToString();
            if (text != null && text.Length > maxLength)
            {
                throw new ValidationException("{0} is longer than {1} characters", ctx.PropertyName ?? ctx.ObjectType.Name, maxLength);
            }
        }

        private static bool IsEmpty(object value)
        {
            return value == null || (value is string && ((string)value).Length == 0);
        }
    }
}
