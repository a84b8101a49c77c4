/*
 * Static lookups over TypeDescriptor metadata: a property's descriptor by name, its TypeConverter,
 * and the declared property type of an editing context. A failed lookup returns null instead of
 * throwing.
 */
using System;
using System.ComponentModel;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    internal static class ConverterHelper
    {
        internal static TypeConverter GetConverter(Type type, string propertyName)
        {
            PropertyDescriptor property = GetPropertyDescriptor(type, propertyName);
            if (property == null)
                return null;

            return property.Converter;
        }

        internal static PropertyDescriptor GetPropertyDescriptor(Type type, string propertyName)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(type);
            if (properties == null)
                return null;

            // Passing ignoreCase false requires an exact name match, so "Actions" is found but
            // "actions" is not.
            return properties.Find(propertyName, false);
        }

        internal static Type GetPropertyType(ITypeDescriptorContext context)
        {
            if (context == null || context.PropertyDescriptor == null || context.PropertyDescriptor.PropertyType == null)
                return null;

            return context.PropertyDescriptor.PropertyType;
        }
    }
}
