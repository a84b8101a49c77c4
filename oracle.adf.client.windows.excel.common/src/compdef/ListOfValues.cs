using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{

  /// <summary>
  /// An ComponentDef object tha represents an LOV in ADFdi. When used
  /// in a Worksheet, a "selectOneChoice" UI component in the page
  /// definition is bound to a cell in a command cell range, where
  /// the input value constraint is changed to widget type "Choice"
  /// (or "Combobox").  Two LOV bindings can be expressed in this
  /// component.
  /// </summary>
  [SupportsConfigValidation]
  public class ListOfValues : Subcomponent
  {
    #region Constructors


    /// <summary>
    /// Ctor
    /// </summary>
    /// <remarks>Only exists for comp def API finder demands etc, is not public API unless
    /// it already existed.  See class doc.</remarks>
    public ListOfValues() {}


    /// <summary>
    /// Create a new (empty) sheet definition, explicitly setting the flags (default is false).
    /// </summary>
    public ListOfValues(CompDefInit state) : this()
    {
      // Initialization runs only through this constructor; the parameterless one leaves properties
      // unset.
      Initialize(state);
    }
    #endregion Constructors

    #region Public Instance Methods (Exported Properties)

    /// <summary>
    /// id of the LOV, used to replace the inputListOfValues
    /// widget in the binding layer.
    /// 
    /// Null means no substitution is needed.
    /// </summary> 
    [LocalizedDescription("ListOfValues.ListID")]
    [NonNull("ID",ValidationSeverity.Warning)]
    public ListBindingID ListID { get; set; }


    /// <summary>
    /// id of the parent LOV.
    /// 
    /// There are certain combinations of ID, DependsOnListID that aren't legal.
    /// This will be enforced via code rather than trying to provide  a schema
    /// to enforce.
    /// 
    /// Individual elements of the ListBindingID may also be overridden
    /// by including an "attributes" element with updateAttributeName or
    /// readOnlyAttributeName, or by defining valueProducer.
    /// </summary>
    [LocalizedDescription("ListOfValues.DependsOnListID")]
    // allowed to be empty, but non-null must be valid
    [NoValidationRules("empty is OK; DependsOnListID.ID is optional")]
    public ListBindingID DependsOnListID { get; set; }


    /// <summary>
    /// Whether the cells created by this component should be read-only.
    /// If null, the updateable cells are created.  
    /// </summary>
    [LocalizedCategory("Behavior")]
    [LocalizedDescription("ReadOnly")]
    [NonNull("Value", ValidationSeverity.Error)]
    public BooleanExpression ReadOnly { get; set; }


    #endregion Public Instance Methods (Exported Properties)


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
    /// The summary comes from ListID alone; DependsOnListID and ReadOnly are not shown.
    /// </summary>
    internal override string GetDisplaySummary()
    {
      return (null != ListID) ? ListID.GetDisplaySummary() : string.Empty;
    }

    #endregion Protected Instance Methods
  }
}
