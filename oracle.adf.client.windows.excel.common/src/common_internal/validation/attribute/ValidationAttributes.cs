using System;

namespace oracle.adf.client.windows.common_internal.validation.attribute
{
    /// <summary>Decides whether the configuration validation applies in a context.</summary>
    public delegate bool SupportsConfigValidationAction(ValidationContext ctx);

    /// <summary>
    /// A rule on a class or property; Validate throws ValidationException when it is broken. The
    /// rules are declared on the definition classes; nothing in this client walks them.
    /// </summary>
    public abstract class ValidationRuleAttribute : Attribute
    {
        protected ValidationRuleAttribute()
        { }

        protected ValidationRuleAttribute(ValidationSeverity severity)
        { }

        protected virtual void Validate(ValidationContext ctx)
        { }
    }

    /// <summary>The class or property takes part in configuration validation (or not, with false,
    /// or as the action decides).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public class SupportsConfigValidationAttribute : Attribute
    {
        public SupportsConfigValidationAttribute()
        { }

        public SupportsConfigValidationAttribute(bool supported)
        { }

        public SupportsConfigValidationAttribute(SupportsConfigValidationAction action)
        { }
    }

    /// <summary>Validated only when the object's Enabled property is true.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class SupportsConfigValidationIfEnabledAttribute : SupportsConfigValidationAttribute
    {
    }

    /// <summary>The property has no rule; the text says why.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class NoValidationRulesAttribute : Attribute
    {
        public NoValidationRulesAttribute(string reason)
        { }
    }

    /// <summary>A note on how the class or property is validated.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ValidationCommentAttribute : Attribute
    {
        public ValidationCommentAttribute(string comment)
        { }
    }

    /// <summary>The value (or its named property) must be present.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class NonNullAttribute : ValidationRuleAttribute
    {
        public NonNullAttribute()
        { }

        public NonNullAttribute(string subProperty)
        { }

        public NonNullAttribute(string subProperty, ValidationSeverity severity)
            : base(severity)
        { }
    }

    /// <summary>No two items of the list have the same value of the named property.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class NoDuplicatesAttribute : ValidationRuleAttribute
    {
        public NoDuplicatesAttribute(string keyProperty)
        { }

        public NoDuplicatesAttribute(string keyProperty, ValidationSeverity severity)
            : base(severity)
        { }
    }

    /// <summary>The number must not be below the minimum.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class MinimumValueAttribute : ValidationRuleAttribute
    {
        public MinimumValueAttribute(int minimum)
        { }
    }

    /// <summary>The value is expected to be the given text.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ExpectedValueAttribute : ValidationRuleAttribute
    {
        public ExpectedValueAttribute(string expected, ValidationSeverity severity)
            : base(severity)
        { }
    }
}
