/*
 * Property-grid editor for folder properties. ApplicationHomeFolder opens a folder chooser
 * directly. Any other property is handed to FolderPropUtils, which edits it as a folder relative
 * to the workbook's application home. Whenever the chooser yields null, or there is no property
 * descriptor, the base editor's EditValue result is returned instead.
 */
using System;
using System.ComponentModel;
using System.IO;

using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Custom <see cref="UITypeEditor"/> for editing project or home folders in .NET controls.
    /// </summary>
    internal sealed class FolderEditor : ModalUITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            // Non-string values and empty strings both become null, so the choosers receive a
            // single form for "no current folder".
            string curValue = ((value is string) && (!string.IsNullOrEmpty(value as string))) ? value as string : null;

            if (context == null || context.PropertyDescriptor == null)
            {
                return base.EditValue(context, provider, value);
            }
            string displayName = context.PropertyDescriptor.DisplayName;
            // Workbook is null when the edited object is not a Workbook, and the relative-folder
            // path then receives null.
            Workbook wbk = ((context.Instance != null) && (context.Instance is Workbook))
                                ? context.Instance as Workbook
                                : null;
            string answer;
            // Any display name other than this exact string takes the relative-folder path, and
            // the comparison is case-sensitive.
            if (displayName.Equals("ApplicationHomeFolder"))
            {
                answer = EditAppHome(curValue);
            }
            else // must be ProjectFolder
            {
                answer = FolderPropUtils.EditFolderRelativeToAppHome(displayName, wbk, curValue);
            }
            if (answer == null)
            {
                return base.EditValue(context, provider, value);
            }

            return answer;
        }


        // ===============================
        // Private methods
        // ===============================

        private static string EditAppHome(string curValue)
        {
            string title = ExcelXmlResources.EditorsChooseApphomeTitle;
            string sel;
            // A current value that names a directory which does not exist falls back to the
            // MyComputer special folder as the starting selection.
            if ((curValue != null) && Directory.Exists(curValue))
            {
                sel = curValue;
            }
            else
            {
                sel = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            }
            return FolderPropUtils.ChooseFolder(sel, title);
        }
    }
}
