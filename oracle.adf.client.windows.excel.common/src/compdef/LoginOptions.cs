using oracle.adf.client.windows.excel.common.compdef.compatibility;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /**
     * Defines the special login options for this workbook.
     * @since 3.2
     */
    [SupportsConfigValidation()]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    public class LoginOptions : CompDef
    {
        /**
         * The URL of the protected web page found on the server relative to the main web root.
         * @return String
         * @since 3.2
         */
        [ExportIgnore()]
        [Browsable(false)]
        [SupportsConfigValidation(false)]
        public string ProtectedWebPage { get; set; }

        /**
         * Defines the default window size to use when displaying the login prompt.
         * @return WindowSize
         * @since 4.3
         */
        [LocalizedCategory("Security")]
        [LocalizedDescription("WindowSize")]
        public WindowSize WindowSize { get; set; }

        /// <summary>
        /// Depends only on WindowSize. ProtectedWebPage is ignored. WindowSize must be non-null
        /// here, as it is after Normalize.
        /// </summary>
        internal override bool IsDefault
        {
            get
            {
                return this.WindowSize.IsDefault;
            }
        }

        /// <summary>
        /// Base normalization runs first, then the missing window size is created.
        /// </summary>
        internal override void Normalize()
        {
            base.Normalize();
            if (this.WindowSize == null)
            {
                // A missing size gets the default login window of 600 by 625.
                this.WindowSize = new WindowSize();
            }
        }
    }
}
