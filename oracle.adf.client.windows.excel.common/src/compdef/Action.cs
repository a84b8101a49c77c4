using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// XmlInclude lists the subtypes XML serialization accepts; ExportInclude lists those the
  /// exported schema offers as choices, which are fewer.
  /// </summary>
  [TypeConverter(typeof(ExpandableCompDefConverter))]
  [XmlInclude(typeof(ActionSetDialogGroup))]
  [XmlInclude(typeof(Dialog))]
  [XmlInclude(typeof(ActionSetConfirmGroup))]
  [XmlInclude(typeof(Confirmation))]
  [XmlInclude(typeof(WorksheetMethod))]
  [XmlInclude(typeof(ComponentAction))]
  [XmlInclude(typeof(ADFmAction))]
  [ExportInclude(typeof(Dialog), typeof(Confirmation), typeof(WorksheetMethod), typeof(ComponentAction), typeof(ADFmAction))]
  [common_internal.validation.attribute.ValidationComment("validation not supported - type never exposed in metadata")]
  [common_internal.validation.attribute.SupportsConfigValidation(false)]
  public class Action : CompDef
  {
    /// <summary>
    /// Action annotation, typically it describes triggers which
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
  }
}
