/*
 * Describes a set of actions together with three grouping objects (alert, action options and
 * status), a design annotation and a failure message. Normalize replaces any missing group with a
 * new instance and passes the call to each action. IsDefault reads the three groups without null
 * checks, so Normalize must run before it. Clone and ScanForCompatibility let callers copy the set
 * or scan it together with its actions.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml.Serialization;
using oracle.adf.client.windows.common_internal.util;
using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
  [TypeConverter(typeof(ActionSetConverter))]
  [ValidationComment("See Expressions and BindingIDs for rules")]
  [common_internal.validation.attribute.NoValidationRules("no object-specific rules")]
  [common_internal.validation.attribute.SupportsConfigValidation]
  public class ActionSet : CompDef
  {
    /// <summary>
    /// Name of 'Actions' property
    /// </summary>
    public const string ActionsPropertyName = "Actions";

    public ActionSet()
    {
    }

    /// <summary>
    /// Hands the supplied initial state to the inherited Initialize.
    /// </summary>
    public ActionSet(CompDefInit state)
    {
      Initialize(state);
    }

    [LocalizedDescription("ActionSet.Alert")]
    [common_internal.validation.attribute.NoValidationRules("grouping item")]
    public ActionSetAlertGroup Alert
    {
      get;
      set;
    }

    [ExportElement("options")]
    [LocalizedDescription("ActionSet.ActionOptions")]
    [common_internal.validation.attribute.NoValidationRules("grouping item")]
    public ActionSetActionGroup ActionOptions
    {
      get;
      set;
    }

    [LocalizedDescription("ActionSet.Status")]
    [common_internal.validation.attribute.NoValidationRules("grouping item")]
    public ActionSetStatusGroup Status
    {
      get;
      set;
    }

    /// <summary>
    /// ActionSet annotation, typically it describes triggers which
    /// will be used to give feedback to the action, for example User Interface Messaging via excel dialog
    /// </summary>
    [XmlAttribute]
    [LocalizedDescription("Common.Annotation")]
    [LocalizedCategory("Design")]
    [common_internal.validation.attribute.SupportsConfigValidation(false)]
    public string Annotation
    {
      get;
      set;
    }

    /// <summary>
    /// The definitions for the individual actions
    /// </summary>
    [XmlElement]
    [TypeConverter(typeof(common_internal.design.AdfdiArrayConverter))]
    [Editor(typeof(ActionArrayEditor), typeof(UITypeEditor))]
    [LocalizedDescription("ActionSet.Actions")]
    [common_internal.validation.attribute.ValidationComment("some parents will warn on empty [NonNull (\"Actions\")]")]
    [common_internal.validation.attribute.NoValidationRules("empty is OK")]
    public Action[] Actions
    {
      get;
      set;
    }
    
    [LocalizedDescription("ActionSet.FailureMessage")]
    [common_internal.validation.attribute.NoValidationRules("see LabelExpression")]
    public LabelExpression FailureMessage
    {
      get;
      set;
    }

    /// <summary>
    /// True only when there are no actions, each group reports itself as default, the annotation is
    /// null or empty and the failure message is null or default; an empty Actions array counts the
    /// same as a null one.
    /// </summary>
    internal override bool IsDefault
    {
      get
      {
        return (Actions == null || Actions.Length == 0) &&
          Alert.IsDefault && ActionOptions.IsDefault && Status.IsDefault && String.IsNullOrEmpty(Annotation) &&
          IsNullOrDefault(FailureMessage);
      }
    }

    /// <summary>
    /// Creates any missing group so that IsDefault and other callers can read Alert, ActionOptions
    /// and Status directly. A null Actions array stays null and is not replaced with an empty one.
    /// </summary>
    internal override void Normalize()
    {
      if (Alert == null)
      {
        Alert = new ActionSetAlertGroup();
      }
      if (ActionOptions == null)
      {
        ActionOptions = new ActionSetActionGroup();
      }
      if (Status == null)
      {
        Status = new ActionSetStatusGroup();
      }

      if (Actions != null)
      {
        foreach (Action subAction in Actions)
        {
          subAction.Normalize();
        }
      }
    }

    /// <summary>
    /// Returns a deep clone produced by the MiscInternalUtils helper rather than copying each
    /// property by hand.
    /// </summary>
    public static ActionSet Clone(ActionSet other)
    {
      return MiscInternalUtils.CreateDeepClone(other);
    }

    /// <summary>
    /// Runs the base scan on this object first, then scans each action in array order; a null
    /// Actions array adds nothing beyond the base scan.
    /// </summary>
    internal override void ScanForCompatibility(CompatibilityScanContext context)
    {
      base.ScanForCompatibility(context);
      if (Actions != null)
      {
        foreach (Action action in Actions)
        {
          action.ScanForCompatibility(context);
        }
      }
    }
  }
}
