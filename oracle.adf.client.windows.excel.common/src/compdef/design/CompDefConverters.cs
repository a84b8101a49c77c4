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

    /// <summary>A definition as its text: typed text becomes a new definition of TargetType.</summary>
    internal abstract class TextCompDefConverter : CompDefStringConverter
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
            object definition = Activator.CreateInstance(TargetType);
            SetText(definition, text);
            return definition;
        }

        protected abstract void SetText(object definition, string text);
    }

    /// <summary>An expression as its text.</summary>
    internal abstract class BaseExpressionConverter : TextCompDefConverter
    {
        protected override void SetText(object definition, string text)
        {
            ((ExpressionBase)definition).Value = text;
        }
    }

    /// <summary>A binding id as its text.</summary>
    internal abstract class BindingIdConverter : TextCompDefConverter
    {
        protected override void SetText(object definition, string text)
        {
            ((BindingID)definition).ID = text;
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
