using System.ComponentModel;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// A ComponentDef complex object class which represents a protection group.
  /// </summary>
  /// <remarks>Model mandators (wherever defined) are always protected.
  /// When validateOnSubmit is true, the entire sheet is locked when a commit/refresh button
  /// is pressed. If validateOnSubmit is false, the entire sheet is locked when ANY command button
  /// is pressed.  The term "command" in this scenario refers to a logical click action default state change
  /// to protect/unprotect the entire sheet, not to a misunderstood assumption that the
  /// mandatory command actions are the only commands in scope.
  /// 
  /// The benefits of this group concept is obvious.  Columns usually don't have handlers if the
  /// sheet mode group is off, and if the sheet mode is not off, the output text and
  /// all input text columns are locked.  Users can have a protection group for the
  /// lesser columns with populate/artifactEL logic, leapfrogging the command
  /// protection of validateOnSubmit. Anytime a group mode is applied, the ProtectSheet
  /// is used; ProtectSheet does not try to determine if a cell's current protection value
  /// is already correct.
  /// 
  /// Multiple groups will override the default mode and may set or
  /// clear any protection state.  As in today's registration, each protection 
  /// group will be represented by a [named] definition, and to synchronize
  /// Excel's matrix of lock states with ADFc obelisk (subcomponent) events,
  /// these named definitions will be mutually exclusive in the
  /// Workbook.Worksheets set "allow scenarios".
  /// </remarks>
  [SupportsConfigValidation]
  [TypeConverter(typeof(ExpandableCompDefConverter))]
  public class ProtectionGroup : CompDef
  {
    #region Public Instance Methods (UI)


    /// <summary>
    /// Protection mode to use when validateOnSubmit is false and a command
    /// button changes the protection state or when a command is explicitly called
    /// to change protection state (differs from the command actions which
    /// will execute and mandatory error protect).
    /// </summary>
    [LocalizedCategory("Behavior")]
    [LocalizedDescription("ProtectionGroup.Mode")]
    [NoValidationRules("enumeration")]
    [DefaultValue(ProtectionMode.Off)]
    public ProtectionMode Mode { get; set; }


    /// <summary>
    /// Protection password.
    /// </summary>
    [LocalizedCategory("Behavior")]
    [LocalizedDescription("ProtectionGroup.Password")]
    [NoValidationRules("empty is OK")]
    public string Password { get; set; }

    #endregion Public Instance Methods (UI)


    #region Protected/Internal Instance Properties

    /// <summary>
    /// Default only when the mode is Off and there is no password; null and empty passwords both
    /// count as none.
    /// </summary>
    internal override bool IsDefault { get { return (ProtectionMode.Off == Mode && string.IsNullOrEmpty(Password)); } }

    #endregion Protected/Internal Instance Properties
  }
}
