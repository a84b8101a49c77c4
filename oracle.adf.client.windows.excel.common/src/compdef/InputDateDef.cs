using System.ComponentModel;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// An ADFdi 1.3 "subcomponent" [implementation class] which provides a date input on
  /// a worksheet; in conjunction with a host CommandCellRange, the value will be
  /// bound to an page definition iterator when an active data operation executes.
  /// </summary>
  [ExportType("input-date")]
  [DisplayName("InputDate")]
  [SupportsConfigValidation]
  public class InputDateDef : Subcomponent
  {
    #region Constructors


    /// <summary>
    /// Ctor
    /// </summary>
    /// <remarks>Only exists for comp def API finder demands etc, is not public API unless
    /// it already existed.  See class doc.</remarks>
    public InputDateDef() { }


    /// <summary>
    /// Create a new (empty) sheet definition, explicitly setting the flags (default is false).
    /// </summary>
    public InputDateDef(CompDefInit state)
      : this()
    {
      // The constructor with a state argument delegates to Initialize; the parameterless one does
      // no initialization.
      Initialize(state);
    }


    #endregion Constructors


    #region Public Instance Methods (UI)


    /// <summary>
    /// Date value to send to the server. This may be an EL expression, a literal, or a null value.
    /// If null, the cell will be empty.  
    /// </summary>
    [LocalizedCategory("Data")]
    [LocalizedDescription("InputDateDef.Value")]
    [NonNull("Value", ValidationSeverity.Warning)]
    public StringExpression Value { get; set; }


    /// <summary>
    /// Whether the cells created by this component should be read-only.
    /// If null, the updateable cells are created.  
    /// </summary>
    [LocalizedCategory("Behavior")]
    [LocalizedDescription("ReadOnly")]
    [NonNull("Value", ValidationSeverity.Error)]
    public BooleanExpression ReadOnly { get; set; }


    #endregion Public Instance Methods (UI)


    #region Protected/Internal Instance Methods


    /// <summary>
    /// Overridden to set comprehensive defaults for late bound properties.
    /// </summary>
    internal override void SetDefaults()
    {
      // explicitly call base to get style defaults set
      base.SetDefaults();

      // all boolean properties must have a specific default value 
      // (for an unfilled property, they cannot simply return false)
      ReadOnly = new BooleanExpression(false);
    }

    /// <summary>
    /// Falls back to an empty string when Value is unset.
    /// </summary>
    internal override string GetDisplaySummary()
    {
      return (null != Value) ? Value.GetDisplaySummary() : string.Empty;
    }


    #endregion Protected/Internal Instance Methods
  }
}
