/*
 * Property-grid editor that lets the user pick a project name. The list comes from the static
 * GetProjectListDelegate, which is given the Workbook being edited, or null. A null current value
 * is replaced at once by an empty PickableProperty, without showing the picker. When the pick is
 * confirmed, a new PickableProperty holds the chosen name. On cancel, or for a value that is not a
 * PickableProperty, the base editor decides the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common_internal.design;


namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Custom <see cref="UITypeEditor"/> for editing project folders in .NET controls.
    /// </summary>
    public sealed class ProjectEditor : ModalUITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value == null)
            {
                return new PickableProperty();
            }
            PickableProperty pickProp = value as PickableProperty;
            if (pickProp == null)
            {
                return base.EditValue(context, provider, value);
            }
            Workbook wbk = ((context.Instance != null) && (context.Instance is Workbook))
                                ? context.Instance as Workbook
                                : null;

            // GetProjectListDelegate must be set before this runs.
            List<string> projectList = GetProjectListDelegate(wbk);

            // The current Value seeds the picker's selection and, through the ref argument,
            // receives the chosen name.
            string chosenValue = pickProp.Value;
            if (Picker.PickItem(
                projectList, null, "Project", null, ref chosenValue))
            {
                PickableProperty answer = new PickableProperty();
                answer.Value = chosenValue;
                return answer;
            }
            return base.EditValue(context, provider, value);
        }


        /// <summary>
        /// Delegate for retrieving the list of "project names" that can be chosen.
        /// </summary>
        public static Func<Workbook, List<string>> GetProjectListDelegate
        {
            get;
            set;
        }
    }
}
