/*
 * Lists the action kinds a user can add to an action array in the designer: ADFmAction,
 * ComponentAction, WorksheetMethod, Confirmation and Dialog.
 */
using System;
using oracle.adf.client.windows.common.ui;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    internal sealed class ActionArrayEditor : CompDefArrayEditor
    {
        private Type[] m_itemTypes;
        public ActionArrayEditor(Type type) : base(type)
        {
            m_itemTypes = new Type[] { typeof(ADFmAction), typeof(ComponentAction), typeof(WorksheetMethod), typeof(Confirmation), typeof(Dialog) };
        }

        /// <summary>
        /// Returns the same array instance on every call.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            return m_itemTypes;
        }
    }
}
