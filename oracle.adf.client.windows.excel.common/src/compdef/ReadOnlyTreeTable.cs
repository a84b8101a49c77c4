using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// The root definition for a read-only table component.
  /// </summary>
  [ExportType("read-only-table-component")]
  [DisplayName("ReadOnlyTable")]
  [SupportsConfigValidation]
  [TypeConverter(typeof(ExpandableCompDefConverter))]
  public class ReadOnlyTreeTable : BaseTableDef
  {

    #region Constructors


    /// <summary>
    /// Minimal constructor is public API used to construct newly created content.
    /// </summary>
    public ReadOnlyTreeTable() {}


    /// <summary>
    /// Create a new ReadOnlyTreeTable object, initializing to the given values.
    /// </summary>
    public ReadOnlyTreeTable(CompDefInit state)
      : this()
    {
      // Initialization runs only through this constructor; the parameterless one leaves properties
      // unset.
      Initialize(state);
    }


    #endregion Constructors


    #region Public Instance Methods (UI)


    /// <summary>
    /// TreeID to display, required.
    /// </summary>
    [LocalizedCategory("Data")]
    [LocalizedDescription("ReadOnlyTreeTable.TreeID")]
    [NonNull("ID")]
    public TreeBindingID TreeID { get; set; }


    /// <summary>
    /// Columns for the read-only command cell range table.
    /// </summary>
    [XmlElement]
    [LocalizedCategory("Data")]
    [LocalizedDescription("ReadOnlyTable.Columns")]
    [Editor(typeof(ColumnArrayEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(AdfdiArrayConverter))]
    [SupportsConfigValidation(false)]
    [ValidationComment("column metadata is validated via TableDefCache.Columns property instead (to enable validation of worksheet column cell ref at RT/DT)")]
    public ReadOnlyColumn[] Columns { get; set; }

    #endregion Public Instance Methods (UI)


    #region Protected/Internal Instance Methods
    /// <summary>
    /// Prefix used when the base class builds component ids for this table type.
    /// </summary>
    protected override string ComponentIdPrefix { get { return "ROT"; } }
    #endregion Protected/Internal Instance Methods

    /// <summary>
    /// An unset Columns array counts as zero columns rather than throwing.
    /// </summary>
    internal override int CountColumns
    {
      // An unset Columns array counts as zero columns rather than throwing.
      get { return (null == Columns) ? 0 : Columns.Length; }
    }
  }
}
