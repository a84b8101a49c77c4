/*
 * Carries the name, old value and new value of one changed workbook setting, and tells whether the
 * two values really differ.
 */
using System;

namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// Describes a change of a workbook setting.
    /// </summary>
    public class WorkbookSettingChangedEventArgs : EventArgs
    {
        private string m_name;
        private object m_oldValue;
        private object m_newValue;

        public WorkbookSettingChangedEventArgs(string name, object oldValue, object newValue)
        {
            m_name = name;
            m_oldValue = oldValue;
            m_newValue = newValue;
        }

        public string Name
        {
            get { return m_name; }
        }

        public object OldValue
        {
            get { return m_oldValue; }
        }

        public object NewValue
        {
            get { return m_newValue; }
        }

        /// <summary>
        /// Two nulls count as unchanged and exactly one null counts as changed; otherwise Equals
        /// decides, so two equal strings such as "Proj" and "Proj" give false and no event is
        /// raised.
        /// </summary>
        internal bool IsChanged()
        {
            if (m_oldValue == null && m_newValue == null)
            {
                return false;
            }
            if (m_oldValue != null && m_newValue == null)
            {
                return true;
            }
            if (m_oldValue == null && m_newValue != null)
            {
                return true;
            }
            return !m_oldValue.Equals(m_newValue);
        }
    }
}
