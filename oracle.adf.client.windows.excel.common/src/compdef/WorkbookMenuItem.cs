using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.export;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef{
    /**
     * Defines a single menu item in a toolbar menu.
     * @since 4.3
     */
    [ExportType("workbook-command")]
    [System.ComponentModel.TypeConverter(typeof(design.ExpandableCompDefConverter))]
    [SupportsConfigValidationAttribute()]
    public class WorkbookMenuItem : CompDef
    {
      /// <summary>
      /// A new item has the enum's zero value as its Method until one is assigned.
      /// </summary>
      public WorkbookMenuItem()
      {
      }

      /**
       * Defines a label for the runtime control button. 
       * @return LabelExpression
       * @since 4.3
       */
      [LocalizedCategory("Data")]
      [LocalizedDescription("WorkbookCommandLabel")]
      [NoValidationRules("see LabelExpression")]
      public LabelExpression Label { get; set; }

      /**
       * An optional developer annotation for this configuration element.
       * can be assigned meaningful string values for customization or 
       * object identification on the client.
       * @return string
       * @since 4.3
       */
      [XmlAttribute()]
      [LocalizedCategory("Design")]
      [LocalizedDescription("Common.Annotation")]
      [SupportsConfigValidation(false)]
      public string Annotation { get; set; }
        
      /**
       * Defines a method that will be invoked by the Ribbon control when a user clicks the response control.
       * @return WorkbookMethod
       * @since 4.3
       */
      [ExportAttribute()]
      [XmlAttribute()]
      [LocalizedCategory("Behavior")]
      [LocalizedDescription("WorkbookMenuItem.Method")]
      [NoValidationRules("enumeration")]
      public WorkbookMethod Method { get; set; }

      /// <summary>
      /// The summary prefers the annotation and falls back to the method name.
      /// </summary>
      internal override string GetDisplaySummary(){
        // An empty annotation counts as absent, so the method name is used instead.
        if (!string.IsNullOrEmpty(Annotation)){
          return Annotation;
        }

        // Returns the enum member name, for example "Login".
        return Method.ToString();
      }
   }
}
