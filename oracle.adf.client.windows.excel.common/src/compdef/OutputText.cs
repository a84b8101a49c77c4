using System;
using System.Xml.Serialization;

using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  #region OutputText

  /// <summary>
  /// An subcomponent that represents a read-only text column.
  /// </summary>
  [SupportsConfigValidation]
  public class OutputText : Subcomponent
  {
    #region Constructors


    /// <summary>
    /// Ctor
    /// </summary>
    /// <remarks>Only exists for comp def API finder demands etc, is not public API unless
    /// it already existed.  See class doc.</remarks>
    public OutputText() {}


    /// <summary>
    /// Create a new (empty) sheet definition, explicitly setting the flags (default is false).
    /// </summary>
    public OutputText(CompDefInit state) : this()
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
    /// Value to send to the server or a text literal; currently user must
    /// use literal representation.
    /// </summary>
    /// <remarks>Validation warns if the value is empty.</remarks>
    [LocalizedCategory("Data")]
    [LocalizedDescription("OutputText.Value")]
    [WarnOnEmptyOutputTextValue]
    public StringExpression Value { get; set; }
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
  #endregion OutputText
}
