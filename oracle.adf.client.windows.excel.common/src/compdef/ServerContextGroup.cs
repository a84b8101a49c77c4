using System.ComponentModel;
using System.Xml.Serialization;

using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// A class whose role is to group server context settings for a worksheet
  /// (cache data contexts, ID attribute and parameter sending).
  /// </summary>
  /// <remarks>COR class, non-public API.</remarks>
  [SupportsConfigValidation]
  [TypeConverter(typeof(ExpandableCompDefConverter))]
  public class ServerContextGroup : CompDef
  {
    /// <summary>
    /// Sets SendParameters explicitly so the constructed value matches DefaultValue(false).
    /// </summary>
    public ServerContextGroup()
      : base()
    {
      // Matches DefaultValue(false), so a new instance is default and IsDefault can return true.
      SendParameters = false;
    }

    #region Public Instance Methods (UI)

    /// <summary>
    /// Cache data Contexts (only for cache data actions).
    /// </summary>
    [XmlElement]
    [LocalizedCategory("Data")]
    [LocalizedDescription("Worksheet.ServerContextGroup.CacheDataContexts")]
    [Editor(typeof(AdfdiArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [TypeConverter(typeof(AdfdiArrayConverter))]
    [NoValidationRules("empty is OK")]
    public CacheDataContext[] CacheDataContexts { get; set; }


    /// <summary>
    /// Id attribute binding to force inits to load data.
    /// </summary>
    [ExportElement("id-attribute-id")]
    [LocalizedCategory("Data")]
    [LocalizedDescription("Worksheet.ServerContextGroup.IDAttributeID")]
    [NoValidationRules("empty is OK")]
    public AttributeBindingID IDAttributeID { get; set; }


    /// <summary>
    /// SendParameters property, which indicates the commandCellRanges iterator for this
    /// worksheet gets its parameters from URL.
    /// </summary>
    [ExportAttribute]
    [XmlAttribute]
    [LocalizedCategory("Data")]
    [LocalizedDescription("Worksheet.ServerContextGroup.SendParameters")]
    [DefaultValue(false)]
    [NoValidationRules("boolean")]
    public bool SendParameters { get; set; }
 
    #endregion Public Instance Methods (UI)


    #region Protected/Internal Instance Properties

    internal override bool IsDefault
    {
      get
      {
        // A null CacheDataContexts array and an empty one both count as default; any context, a
        // non-default ID, or SendParameters makes the group non-default.
        return !SendParameters && IsNullOrDefault(IDAttributeID)
          && ((null == CacheDataContexts) || (0 == CacheDataContexts.Length));
      }
    }

    #endregion Protected/Internal Instance Properties
  }
}
