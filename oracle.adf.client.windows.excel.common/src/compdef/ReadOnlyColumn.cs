using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// An ADFdi 1.3 "subcomponent" [implementation class] which provides a read-only input on
  /// a worksheet.
  /// </summary>
  [ExportType("read-only-column")]
  [SupportsConfigValidation]
  public class ReadOnlyColumn : Column
  {
    #region Constructors


    /// <summary>
    /// Ctor
    /// </summary>
    /// <remarks>Only exists for comp def API finder demands etc, is not public API unless
    /// it already existed.  See class doc.</remarks>
    public ReadOnlyColumn() {}


    /// <summary>
    /// Create a new (empty) sheet definition, explicitly setting the flags (default is false).
    /// </summary>
    public ReadOnlyColumn(CompDefInit state) : this()
    {
      // Initialization runs only through this constructor; the parameterless one leaves properties
      // unset.
      Initialize(state);
    }
    #endregion Constructors


    #region Public Instance Methods (UI)


    /// <summary>
    /// The output text subcomponent that provides the column's value.
    /// </summary>
    [ExportElement]
    [LocalizedCategory("Data")]
    [LocalizedDescription("ReadOnlyColumn.OutputText")]
    [NoValidationRules("See subcomponent")]
    public OutputText OutputText { get; set; }

    #endregion Public Instance Methods (UI)


    #region Protected/Internal Instance Methods


    /// <summary>
    /// Called when object is "deserialized": provides a chance to clean up data members.
    /// </summary>
    internal override void Normalize()
    {
      // delegate FIRST for common processing
      base.Normalize();

      // only this class has any local logic to execute
      if (null == this.OutputText)
      {
        // A missing OutputText is created with the Normalize state, so GetDisplaySummary can call
        // it without a null check.
        this.OutputText = new OutputText(CompDefInit.Normalize);
      }
    }
    /// <summary>
    /// Overridden to set comprehensive defaults for late bound properties.
    /// </summary>
    internal override void SetDefaults()
    {
      // explicitly call base to get style defaults set
      base.SetDefaults();

      // Replaces the cell style set by base.SetDefaults, so it must come after the base call.
      CellStyleName = new StyleExpression("Read-only Cell");
    }

    /// <summary>
    /// Annotation wins, then the OutputText summary, then the base summary.
    /// </summary>
    internal override string GetDisplaySummary()
    {
      // Null and empty annotations are both skipped.
      if (!string.IsNullOrEmpty(Annotation))
      {
        return Annotation;
      }
      // Relies on Normalize having created OutputText; a null OutputText would throw here.
      string summary = OutputText.GetDisplaySummary();
      if (!string.IsNullOrEmpty(summary))
      {
        return summary;
      }
      return base.GetDisplaySummary();
    }

    #endregion Protected/Internal Instance Methods
  }
}
