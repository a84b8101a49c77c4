/*
 * Validates a folder typed into the property grid against the enclosing Workbook's
 * ApplicationHomeFolder. A value is accepted only if it names an existing folder under that home.
 * With no Workbook, or for an empty string, the base StringConverter result is returned. An empty
 * string is returned when FolderPropUtils does not allow editing the folder, or when the combined
 * path does not exist; in the second case a warning dialog is shown first.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.res;


namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Converts a folder name to and from a string, validating the value given (if any) against
    /// the value of the enclosing <see cref="Workbook"/>'s Application Home folder if appropriate.
    /// </summary>
    internal sealed class RelativeFolderConverter : StringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // m_insideConvertFrom blocks a nested ConvertFrom on the same converter instance from
            // repeating the check; a nested call just uses the base conversion.
            if ((value is string) && (!m_insideConvertFrom))
            {
                try
                {
                    m_insideConvertFrom = true;
                    string newFolder = value as string;
                    Workbook workbook = (context.Instance != null) && (context.Instance is Workbook)
                                            ? context.Instance as Workbook
                                            : null;
                    if ((workbook == null) || (String.IsNullOrEmpty(newFolder)))
                    {
                        return base.ConvertFrom(context, culture, value);
                    }
                    string appHome = workbook.ApplicationHomeFolder;
                    string propName = ((context != null) && (context.PropertyDescriptor != null))
                                          ? context.PropertyDescriptor.DisplayName
                                          : String.Empty;
                    if (FolderPropUtils.CanEditRelativeFolder(propName, appHome) == false)
                    {
                        return String.Empty;
                    }
                    // Path.Combine returns newFolder alone when it is an absolute path, so an
                    // existing absolute folder is also accepted as typed. For example, home C:\App
                    // with "proj" checks C:\App\proj.
                    string potentialPath = Path.Combine(appHome, newFolder);
                    if (Directory.Exists(potentialPath))
                    {
                        return newFolder;
                    }

                    MsgUtils.Alert(PropertyEditorResources.NeedRelativeFolderWarning, propName, MessageBoxIcon.Warning);
                    return String.Empty;
                }
                finally
                {
                    // The flag is reset in finally so that an exception or early return does not
                    // leave later conversions skipping validation.
                    m_insideConvertFrom = false;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        private bool m_insideConvertFrom;
    }
}
