using System.ComponentModel;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
    [ExportType("image-component")]
    [DisplayName("Image")]
    [SupportsConfigValidation()]
    public class ImageDef : CellComponent {
        /// <summary>
        /// The parameterless constructor is needed for serialization and the designer.
        /// </summary>
        public ImageDef() {
        }

        /// <summary>
        /// Initializes the definition from the given state
        /// </summary>
        public ImageDef(CompDefInit state)
        {
            Initialize(state); 
        }

        /// <summary>
        /// The ADF resource for the image.
        /// </summary>
        [LocalizedCategory("Data")]
        [LocalizedDescription("Image.Source")]
        [NonNull]
        public string Source { get; set; }

        /// <summary>
        /// Quick description of the image.
        /// </summary>
        [LocalizedCategory("Appearance")]
        [LocalizedDescription("Image.ShortDesc")]
        [NonNull("Value", ValidationSeverity.VALIDATION_ERROR)]
        public LabelExpression ShortDesc
        {
            get;
            set;
        }

        /// <summary>
        /// Generated ids for images use this prefix.
        /// </summary>
        protected override string ComponentIdPrefix {
            get { return "IMG"; }
        }
    }
}
