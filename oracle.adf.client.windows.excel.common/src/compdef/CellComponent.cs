using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.om.api;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Common base class from which definitions of components that write cell values derive.
    /// </summary>
    [MDSLocalUniqueAttributeProperty("ComponentID")]
    [ExportInclude(typeof(Table), typeof(CellInputText), typeof(CellOutputText), typeof(CellLabel), typeof(Button), typeof(CellListOfValues), typeof(ReadOnlyTreeTable), typeof(ImageDef), typeof(CellInputDateDef))]
    [SupportsConfigValidation(false)]
    [ValidationComment("validation not supported - abstract class")]
    public abstract class CellComponent : ComponentBase
    {
        /// <summary>
        /// Position is used only at design time and is excluded from export.
        /// </summary>
        [ExportIgnore]
        [LocalizedCategory("Layout")]
        [LocalizedDescription("CellComponent.Position")]
        [SupportsConfigValidation(false)]
        [ValidationComment("only used at DT; actual position exposed as cell ref in cell component cache def")]
        public CellReference Position
        {
            get;
            set;
        }

        /// <summary>
        /// The id is exported as "id". It is read-only in the property grid and is filled in by
        /// Normalize when blank.
        /// </summary>
        [ExportAttribute("id")]
        [XmlAttribute]
        [LocalizedCategory("Design")]
        [LocalizedDescription("CellComponent.ComponentID")]
        [NonNull]
        [ReadOnly(true)]
        public string ComponentID { get; set; }

        /// <summary>
        /// The address of the origin cell range of the component.
        /// </summary>
        [ExportAttribute("origin")]
        [XmlIgnore]
        [NoValidationRules("DNV")]
        [Browsable(false)]
        public string OriginAddress {
            get;
            set;
        }

        protected abstract string ComponentIdPrefix { get; }

        /// <summary>
        /// A blank or whitespace id is replaced with a newly generated one. Existing ids are kept.
        /// </summary>
        internal override void Normalize() {
            base.Normalize();
            if (string.IsNullOrWhiteSpace(ComponentID)) {
                GenerateId();
            }
        }

        /// <summary>
        /// Creates a unique, internal component id and sets the ComponentID local variable.
        /// </summary>
        /// <returns>The id of the component</returns>
        internal string GenerateId() {
            // The new id always begins with the subclass prefix, such as "BTN" or "IMG".
            ComponentID = ComponentIdGenerator.CreateId(ComponentIdPrefix);
            return ComponentID;
        }

        /// <summary>
        /// A cell inside a merged area claims the whole merged area. Otherwise it claims only the
        /// origin cell.
        /// </summary>
        internal virtual ExcelRangeArea GetFootprintArea(ExcelWorksheet runtimeSheet) {
            // Footprint area is merged range if cell is in merged area; 
            //  otherwise, it is cell range of origin cell.
            ExcelRange footprintRange = runtimeSheet.GetRange(OriginAddress);
            if (footprintRange.IsInMergedArea) {
                footprintRange = footprintRange.GetMergedArea();
            }

            // Only the first area is returned.
            return footprintRange.Areas[0];
        }
    }
}
