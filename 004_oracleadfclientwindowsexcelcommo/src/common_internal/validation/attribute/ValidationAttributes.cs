using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using oracle.adf.client.windows.common_internal.validation.rules;

namespace oracle.adf.client.windows.common_internal.validation.attribute
{
    /// <summary>Decides whether the configuration validation applies in a context.</summary>
    public delegate bool SupportsConfigValidationAction(ValidationContext ctx);

    /// <summary>A rule on a class or property; Validate throws ValidationException when it is broken.</summary>
    public abstract class ValidationRuleAttribute : Attribute
    {
        protected ValidationRuleAttribute()
            : this(ValidationSeverity.Error)
        { }

        protected ValidationRuleAttribute(ValidationSeverity severity)
        {
            Severity = severity;
        }

        public ValidationSeverity Severity { get; private set; }

        protected abstract void Validate(ValidationContext ctx);
    }

    /// <summary>The class or property takes part in configuration validation (or not, with false).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public class SupportsConfigValidationAttribute : Attribute
    {
        private readonly SupportsConfigValidationAction m_action;

        public SupportsConfigValidationAttribute()
            : this(true)
        { }

        public SupportsConfigValidationAttribute(bool supported)
        {
            Supported = supported;
        }

        public SupportsConfigValidationAttribute(SupportsConfigValidationAction action)
            : this(true)
        {
            m_action = action;
        }

        public bool Supported { get; private set; }

        public virtual bool IsSupported(ValidationContext ctx)
        {
            return Supported && (m_action == null || m_action(ctx));
        }
    }

    /// <summary>Validated only when the object's Enabled property is true.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class SupportsConfigValidationIfEnabledAttribute : SupportsConfigValidationAttribute
    {
        public SupportsConfigValidationIfEnabledAttribute()
            : base(new SupportsConfigValidationAction(IsEnabled))
        { }

        private static bool IsEnabled(ValidationContext ctx)
        {
            object value = ctx.Value;
            PropertyInfo enabled = value == null ? null : value.GetType().GetProperty("Enabled");
            return enabled == null || true.Equals(enabled.GetValue(value, null));
        }
    }

    /// <summary>The property has no rule; the text says why.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class NoValidationRulesAttribute : Attribute
    {
        public NoValidationRulesAttribute(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; private set; }
    }

    /// <summary>A note on how the class or property is validated.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ValidationCommentAttribute : Attribute
    {
        public ValidationCommentAttribute(string comment)
        {
            Comment = comment;
        }

        public string Comment { get; private set; }
    }

    /// <summary>The value (or its named property) must be present.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class NonNullAttribute : ValidationRuleAttribute
    {
        private readonly string m_subProperty;

        public NonNullAttribute()
        { }

        public NonNullAttribute(string subProperty)
        {
            m_subProperty = subProperty;
        }

        public NonNullAttribute(string subProperty, ValidationSeverity severity)
            : base(severity)
        {
            m_subProperty = subProperty;
        }

        protected override void Validate(ValidationContext ctx)
        {
            if (m_subProperty == null)
            {
                GlobalRules.ValidateNonNull(ctx);
            }
            else if (ctx.Value != null)
            {
                GlobalRules.ValidateNonNull(ctx, m_subProperty);
            }
        }
    }

    /// <summary>No two items of the list have the same value of the named property.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class NoDuplicatesAttribute : ValidationRuleAttribute
    {
        private readonly string m_keyProperty;

        public NoDuplicatesAttribute(string keyProperty)
        {
            m_keyProperty = keyProperty;
        }

        public NoDuplicatesAttribute(string keyProperty, ValidationSeverity severity)
            : base(severity)
        {
            m_keyProperty = keyProperty;
        }

        protected override void Validate(ValidationContext ctx)
        {
            IEnumerable items = ctx.Value as IEnumerable;
            if (items == null)
            {
                return;
            }
            HashSet<string> keys = new HashSet<string>();
            foreach (object item in items)
            {
                PropertyInfo property = item == null ? null : item.GetType().GetProperty(m_keyProperty);
                object key = property == null ? null : property.GetValue(item, null);
                if (key != null && !keys.Add(key.ToString()))
                {
                    throw new ValidationException("duplicate {0}: {1}", m_keyProperty, key);
                }
            }
        }
    }

    /// <summary>The number must not be below the minimum.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class MinimumValueAttribute : ValidationRuleAttribute
    {
        private readonly int m_minimum;

        public MinimumValueAttribute(int minimum)
        {
            m_minimum = minimum;
        }

        protected override void Validate(ValidationContext ctx)
        {
            if (ctx.Value != null && Convert.ToInt64(ctx.Value) < m_minimum)
            {
                throw new ValidationException("{0} must be at least {1}", ctx.PropertyName, m_minimum);
            }
        }
    }

    /// <summary>The value is expected to be the given text.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ExpectedValueAttribute : ValidationRuleAttribute
    {
        private readonly string m_expected;

        public ExpectedValueAttribute(string expected, ValidationSeverity severity)
            : base(severity)
        {
            m_expected = expected;
        }

        protected override void Validate(ValidationContext ctx)
        {
            string value = ctx.Value == null ? null : ctx.Value.ToString();
            if (!string.Equals(value, m_expected, StringComparison.Ordinal))
            {
                throw new ValidationException("{0} is expected to be {1}", ctx.PropertyName, m_expected);
            }
        }
    }
}
