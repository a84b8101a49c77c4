using System;
using System.ComponentModel;
using System.Xml.Serialization;

using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// A "subcomponent" [implementation class] which provides a model-driven column on
  /// a worksheet.
  /// </summary>
  [ExportType("model-driven-column")]
  [SupportsConfigValidation]
  public class ModelDrivenColumnComponent : Subcomponent
  {
    #region Constructors


    /// <summary>
    /// Ctor
    /// </summary>
    /// <remarks>Only exists for comp def API finder demands etc, is not public API unless
    /// it already existed.  See class doc.</remarks>
    public ModelDrivenColumnComponent() { }


    /// <summary>
    /// Create a new (empty) sheet definition, explicitly setting the flags (default is false).
    /// </summary>
    public ModelDrivenColumnComponent(CompDefInit state)
      : this()
    {
      // Initialization runs only through this constructor; the parameterless one leaves properties
      // unset.
      Initialize(state);
    }
    #endregion Constructors

    #region Public Instance Methods (UI)

    /// <summary>
    /// A set of actions (similar to command actions) which are executed when
    /// the user activates a cell by the double-click gesture.
    /// </summary>
    [LocalizedCategory("Behavior")]
    [LocalizedDescription("DoubleClickActionSet")]
    [NoValidationRules("empty actions list is OK")]
    public ActionSet DoubleClickActionSet { get; set; }


    /// <summary>
    /// value to send to the server.
    /// This may be an EL expression, a literal, or a null value.
    /// </summary>
    [LocalizedCategory("Data")]
    [LocalizedDescription("InputText.Value")]
    [NonNull("Value", ValidationSeverity.Error)]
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
    /// Called when object is "deserialized": provides a chance to clean up data members.
    /// </summary>
    internal override void Normalize()
    {
      // The base class normalizes first, then this class repairs its own members.
      base.Normalize();
      // A missing action set is replaced with an empty one so ScanForCompatibility can call it
      // without a null check.
      if (DoubleClickActionSet == null)
      {
        DoubleClickActionSet = new ActionSet();
      }
      // Runs on both a deserialized set and a newly created one.
      DoubleClickActionSet.Normalize();
    }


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

    /// <summary>
    /// DoubleClickActionSet must be non-null here, which Normalize ensures; an unnormalized
    /// instance would throw.
    /// </summary>
    internal override void ScanForCompatibility(CompatibilityScanContext context)
    {
      // pass on to parent, then children
      base.ScanForCompatibility(context);
      DoubleClickActionSet.ScanForCompatibility(context);
    }


    #endregion Protected/Internal Instance Methods
  }
}
