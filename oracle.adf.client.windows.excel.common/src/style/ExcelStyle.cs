/*
 * Captures an Excel named style into a serializable object and can later recreate it in the active
 * workbook. The interop constructor reads each of the six format groups (number, font, alignment,
 * border, patterns, protection) only when the source style includes that group, and leaves the
 * part null otherwise. GenerateNamedStyle replays the same six groups onto a style that it finds
 * or adds by name. It copies each include flag and applies the stored part only when that flag is
 * set. The property setters keep each flag equal to whether its part is non-null, so the flags and
 * the parts stay in step.
 */
#region Imports

using System;

#endregion

namespace oracle.adf.client.windows.excel.common.style
{
    [Serializable]
    public sealed class ExcelStyle
    {
        internal const string XmlRootElementName = "ExcelStyle";

        /// <summary>
        /// Each include flag mirrors the Excel Include* property for one format group. It is true
        /// exactly when the matching part field below is non-null.
        /// </summary>
        private bool m_includeAlign;
        private bool m_includeBorder;
        private bool m_includeFont;
        private bool m_includeNumber;
        private bool m_includePatterns;
        private bool m_includeProtection;

        public String Name;
        public String BaseStyleName;

        private string m_numberFormat;
        private ExcelAlignment m_alignment;
        private ExcelFont m_font;
        private ExcelBorders m_borders;
        private ExcelInterior m_interior;
        private ExcelProtection m_protection;

        /// <summary>
        /// Leaves every flag false and every part null, so GenerateNamedStyle would produce a style
        /// that includes no format group.
        /// </summary>
        private ExcelStyle()
        {
        }

        #region Constructors

        /// <summary>
        /// Alignment and protection are built from the whole style object, while font, borders and
        /// interior are built from the style's sub-objects. Only Name is copied; BaseStyleName is
        /// not set here.
        /// </summary>
        public ExcelStyle(Microsoft.Office.Interop.Excel.Style style)
        {
            Name = style.Name;

            m_includeNumber = style.IncludeNumber;
            m_numberFormat = m_includeNumber ? style.NumberFormat : null;

            m_includeFont = style.IncludeFont;
            m_font = m_includeFont ? new ExcelFont(style.Font) : null;

            m_includeAlign = style.IncludeAlignment;
            m_alignment = m_includeAlign ? new ExcelAlignment(style) : null;

            m_includeBorder = style.IncludeBorder;
            m_borders = m_includeBorder ? new ExcelBorders(style.Borders) : null;

            m_includePatterns = style.IncludePatterns;
            m_interior = m_includePatterns ? new ExcelInterior(style.Interior) : null;

            m_includeProtection = style.IncludeProtection;
            m_protection = m_includeProtection ? new ExcelProtection(style) : null;
        }

        #endregion

        #region properties

        public string NumberFormat
        {
            get { return m_numberFormat; }
            // Assigning null clears the include flag, so GenerateNamedStyle turns IncludeNumber
            // off on the Excel style instead of writing a format. The other part setters below
            // follow the same rule.
            set 
            {
                m_numberFormat = value;
                m_includeNumber = (m_numberFormat != null);
            }
        }

        public ExcelAlignment Alignment
        {
            get { return m_alignment; }
            set 
            { 
                m_alignment = value;
                m_includeAlign = (m_alignment != null);
            }
        }

        public ExcelFont Font
        {
            get { return m_font; }
            set
            {
                m_font = value;
                m_includeFont = (m_font != null);
            }
        }

        public ExcelBorders Borders
        {
            get { return m_borders; }
            set
            {
                m_borders = value;
                m_includeBorder = (m_borders != null);
            }
        }

        public ExcelInterior Interior
        {
            get { return m_interior; }
            set
            {
                m_interior = value;
                m_includePatterns= (m_interior != null);
            }
        }

        public ExcelProtection Protection
        {
            get { return m_protection; }
            set
            {
                m_protection = value;
                m_includeProtection = (m_protection != null);
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Requires ClientContext.Application to have an active workbook. For every group the
        /// Include flag is written, even when false, so a reused existing style ends up including
        /// exactly the groups this object carries. The stored part is then applied only for
        /// included groups.
        /// </summary>
        internal void GenerateNamedStyle()
        {
            Microsoft.Office.Interop.Excel.Style style = GetOrCreateNamedStyle(Name);
            style.IncludeNumber = m_includeNumber;
            if (m_includeNumber)
            {
                style.NumberFormat = m_numberFormat;
            }

            style.IncludeFont = m_includeFont;
            if (m_includeFont)
            {
                m_font.Apply(style.Font);
            }

            style.IncludeAlignment = m_includeAlign;
            if (m_includeAlign)
            {
                m_alignment.Apply(style);
            }

            style.IncludeBorder = m_includeBorder;
            if (m_includeBorder)
            {
                m_borders.Apply(style.Borders);
            }

            style.IncludePatterns = m_includePatterns;
            if (m_includePatterns)
            {
                m_interior.Apply(style.Interior);
            }

            style.IncludeProtection = m_includeProtection;
            if (m_includeProtection)
            {
                m_protection.Apply(style);
            }
        }

        /// <summary>
        /// Looks the name up with ExcelOMUtils.FindStyle in whichever workbook is active and adds a
        /// style only when that returns null. Type.Missing omits the optional second argument of
        /// Add.
        /// </summary>
        private static Microsoft.Office.Interop.Excel.Style GetOrCreateNamedStyle(string name)
        {
            Microsoft.Office.Interop.Excel.Workbook wb = ClientContext.Application.ActiveWorkbook;
            Microsoft.Office.Interop.Excel.Style style = common.util.ExcelOMUtils.FindStyle(wb, name);
            if (style == null)
            {
                style = wb.Styles.Add(name, System.Type.Missing);
            }
            return style;
        }

        #endregion
    }
}
