using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Accepts a string as a folder path and warns the user if it is not
    /// an absolute path to an existing folder.
    /// </summary>
    internal sealed class AbsoluteFolderConverter : StringConverter
    {
        /// <summary>
        /// Set only while ConvertFrom is running, so a nested call skips the check and goes
        /// straight to the base conversion.
        /// </summary>
        private bool m_insideConvertFrom = false;

        /// <summary>
        /// Returns whether this converter can convert from a source type
        /// to this type.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Input that is not a string, and any call made while already inside, goes to the base
            // StringConverter.
            if ((value is string) && !m_insideConvertFrom)
            {
                try
                {
                    // guard against re-entrant calls so the check and the warning run only once
                    m_insideConvertFrom = true;

                    string strValue = value as string;
                    // Relative paths and rooted paths that do not exist both trigger the warning.
                    // The value is accepted either way, so this warns but does not reject.
                    if (!System.IO.Path.IsPathRooted(strValue) || (!Directory.Exists(strValue)))
                    {
                        // The context or its descriptor may be null when called outside the grid;
                        // in that case an empty property name is used.
                        string propertyName = (context != null && context.PropertyDescriptor != null) ? context.PropertyDescriptor.DisplayName : String.Empty;
                        MsgUtils.Alert(PropertyEditorResources.NeedAbsolutePathWarning, propertyName, MessageBoxIcon.Warning);
                    }
                    return strValue;
                }
                finally
                {
                    // Reset in finally, so an exception thrown while showing the alert cannot
                    // leave later calls stuck in pass-through mode.
                    m_insideConvertFrom = false;
                }
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }
    }
}
