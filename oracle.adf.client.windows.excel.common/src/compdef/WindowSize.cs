using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.common_internal.validation.attribute;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /**
     * Defines a size property value pair using Height and Width.
     * @since 4.3
     */
    [SupportsConfigValidation()]
    [TypeConverter(typeof(WindowSizeConverter))]
    public class WindowSize : CompDef
    {
        /// <summary>
        /// A new size starts at 600 wide by 625 high. This equals the declared defaults, so
        /// IsDefault is true for it.
        /// </summary>
        public WindowSize()
        {
            Height = DefaultHeight;
            Width = DefaultWidth;
        }

        /// <summary>
        /// Takes width then height, the reverse of the order in which the parameterless constructor
        /// assigns them. Values are stored as given, and negatives are caught only by the
        /// MinimumValue(0) validation.
        /// </summary>
        public WindowSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
        
        /**
         * Defines the height of an element on the runtime control.
         * @return Number
         * @since 4.3
         */
        [ExportAttribute()]
        [XmlAttribute()]
        [LocalizedCategory("Layout")]
        [LocalizedDescription("WindowSize.Height")]
        [DefaultValue(DefaultHeight)]
        [TypeConverter(typeof(PositiveInt32Converter))]
        [MinimumValue(0)]
        [ValidationComment("0 is OK; editor does not allow negative numbers, but validate anyway")]
        public int Height { get; set; }

        /// <summary>
        /// attribute name of height
        /// </summary>
        public const string HeightPropertyName = "Height";

        /// <summary>
        /// Must match the DefaultValue attribute on Height, which refers to this constant.
        /// IsDefault also compares against it.
        /// </summary>
        internal const int DefaultHeight = 625;

        /**
         * Defines the width of an element on the runtime control.
         * @return Number
         * @since 4.3
         */
        [ExportAttribute()]
        [XmlAttribute()]
        [LocalizedCategory("Layout")]
        [LocalizedDescription("WindowSize.Width")]
        [DefaultValue(DefaultWidth)]
        [TypeConverter(typeof(PositiveInt32Converter))]
        [MinimumValue(0)]
        [ValidationComment("0 is OK; editor does not allow negative numbers, but validate anyway")]
        public int Width { get; set; }

        /// <summary>
        /// attribute name of width
        /// </summary>
        public const string WidthPropertyName = "Width";

        /// <summary>
        /// Must match the DefaultValue attribute on Width, which refers to this constant. IsDefault
        /// also compares against it.
        /// </summary>
        internal const int DefaultWidth = 600;

        internal override bool IsDefault
        {
            get
            {
                // True only when both sides equal their defaults. For example, 600x625 gives true
                // and 600x700 gives false.
                return Width == DefaultWidth && Height == DefaultHeight;
            }
        }
       
        internal override string GetDisplaySummary()
        {
            // Width comes first, so a 600 by 625 size reads "600,625".
            return string.Format("{0},{1}", Width, Height);
        }
    }
}
