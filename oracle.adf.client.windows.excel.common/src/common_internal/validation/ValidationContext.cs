using System;

namespace oracle.adf.client.windows.common_internal.validation
{
    /// <summary>
    /// One step of a validation walk: the value being validated, the property it was read from
    /// and the context of the object that holds it.
    /// </summary>
    public sealed class ValidationContext
    {
        public ValidationContext(ValidationContext parentContext, string propertyName, object value)
        {
            ParentContext = parentContext;
            PropertyName = propertyName;
            Value = value;
            ObjectType = value == null ? typeof(object) : value.GetType();
        }

        public object Value { get; private set; }

        public Type ObjectType { get; private set; }

        public ValidationContext ParentContext { get; private set; }

        public string PropertyName { get; private set; }

        /// <summary>The nearest enclosing context whose value is of the type (or a subclass); null when none.</summary>
        public ValidationContext LookupAncestorContext(Type type)
        {
            for (ValidationContext ctx = ParentContext; ctx != null; ctx = ctx.ParentContext)
            {
                if (ctx.Value != null && type.IsInstanceOfType(ctx.Value))
                {
                    return ctx;
                }
            }
            return null;
        }
    }

    public enum ValidationSeverity
    {
        Error,
        Warning,
        VALIDATION_ERROR = Error,
        WARNING = Warning,
    }

    /// <summary>A rule that the validated value breaks; the message is formatted with the args.</summary>
    public class ValidationException : Exception
    {
        public ValidationException(string fmt, params object[] args)
            : base(common.StringHelper.SafeFormat(fmt, args))
        { }

        public ValidationException(Exception inner, string fmt, params object[] args)
            : base(common.StringHelper.SafeFormat(fmt, args), inner)
        { }

        /// <summary>Set to report the problem with another severity than the rule's.</summary>
        public ValidationSeverity? OverrideSeverity { get; set; }
    }

    /// <summary>Thrown by a rule that has nothing to check for this value.</summary>
    public class SkipValidationException : Exception
    {
        public SkipValidationException()
        { }
    }
}
