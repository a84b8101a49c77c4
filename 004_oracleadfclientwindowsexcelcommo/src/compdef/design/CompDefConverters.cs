using System;
using System.ComponentModel;
using System.Globalization;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Shows a component definition in the property grid as its summary (CompDef.ToString), with
    /// its properties below it.
    /// </summary>
    internal class ExpandableCompDefConverter : ExpandableObjectConverter
    {
    }

    /// <summary>Shows a component definition as one line of text (CompDef.ToString; empty for none).</summary>
    internal class CompDefStringConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CompDef)
            {
                return value.ToString() ?? string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>An expression as its text: typed text becomes a new expression of TargetType.</summary>
    internal abstract class BaseExpressionConverter : CompDefStringConverter
    {
        protected abstract Type TargetType { get; }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            ExpressionBase expression = (ExpressionBase)Activator.CreateInstance(TargetType);
            expression.Value = text;
            return expression;
        }
    }

    /// <summary>A binding id as its text: typed text becomes a new binding id of TargetType.</summary>
    internal abstract class BindingIdConverter : CompDefStringConverter
    {
        protected abstract Type TargetType { get; }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            BindingID bindingId = (BindingID)Activator.CreateInstance(TargetType);
            bindingId.ID = text;
            return bindingId;
        }
    }

    /// <summary>A dialog page: its page text, typed in directly, with its properties below.</summary>
    internal sealed class DialogPageConverter : ExpandableCompDefConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            return new DialogPage { Page = text };
        }
    }

    /// <summary>The options of a component action, shown with their properties below.</summary>
    internal sealed class ComponentActionOptionsConverter : ExpandableCompDefConverter
    {
    }
}
