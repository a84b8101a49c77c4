using System;
using System.ComponentModel;
using System.Globalization;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Collapses ActionSet to a string containing the actions and their properties
    /// </summary>
    internal sealed class ActionSetConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Custom context that allows us to get the Action class's own
        /// type converter. Also used to get property descriptor of Actions.
        /// Only the PropertyDescriptor property is valid on the instance.
        /// </summary>
        private readonly PropertyDescriptorOnlyContext m_actionsContext;

        /// <summary>
        /// Type converter derived from the Action class
        /// </summary>
        private readonly TypeConverter m_actionsConverter;

        /// <summary>
        /// Only an ActionSet converted to string is handled here; everything else goes to the base
        /// ExpandableObjectConverter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ActionSet actionSet = value as ActionSet;
            if (actionSet == null || destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);

            // call the Action type's type converter directly
            return m_actionsConverter.ConvertToString(m_actionsContext, actionSet.Actions);
        }

        // this class is used a lot at design time, save our converters
        public ActionSetConverter()
        {
            // The property lookup is done once per converter instance rather than on every
            // conversion. GetPropertyDescriptor returns null if ActionSet has no Actions property,
            // and the next line would then throw.
            PropertyDescriptor actionsProperty = ConverterHelper.GetPropertyDescriptor(typeof(ActionSet), "Actions");
            m_actionsConverter = actionsProperty.Converter;
            m_actionsContext = new PropertyDescriptorOnlyContext(actionsProperty);
        }

        /// <summary>
        /// Context based on a prefilled PropertyDescriptor. The instance of this class is
        /// meant to be used just once for accessing the PropertyDescriptor property.
        /// </summary>
        private class PropertyDescriptorOnlyContext : ITypeDescriptorContext
        {
            /// <summary>
            /// Only PropertyDescriptor is implemented. Every other member throws, so the Actions
            /// converter must not touch Instance, Container or services through this context.
            /// </summary>
            private PropertyDescriptor m_propertyDescriptor;

            internal PropertyDescriptorOnlyContext(PropertyDescriptor propertyDescriptor)
            {
                m_propertyDescriptor = propertyDescriptor;
            }

            public System.ComponentModel.IContainer Container
            {
                get { throw new NotImplementedException(); }
            }

            public object Instance
            {
                get { throw new NotImplementedException(); }
            }

            public void OnComponentChanged()
            {
                throw new NotImplementedException();
            }

            public bool OnComponentChanging()
            {
                throw new NotImplementedException();
            }

            public PropertyDescriptor PropertyDescriptor
            {
                get { return m_propertyDescriptor; }
            }

            public object GetService(Type serviceType)
            {
                throw new NotImplementedException();
            }
        }
    }
}
