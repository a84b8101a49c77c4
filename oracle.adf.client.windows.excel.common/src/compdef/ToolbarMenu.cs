using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.common_internal.design;
using oracle.adf.client.windows.common_internal.validation;
using oracle.adf.client.windows.common_internal.validation.attribute;
using System.ComponentModel;
using System.Xml.Serialization;

namespace oracle.adf.client.windows.excel.common.compdef{
    /**
     * Defines a submenu that appears in the ADFdi Runtime control.
     * @since 4.0
     */
    [ExportType("workbook-ribbon-tab")]
    [TypeConverter(typeof(ExpandableCompDefConverter))]
    [SupportsConfigValidationIfEnabledAttribute()]
    public class ToolbarMenu : CompDef
    {
      /// <summary>
      /// A new menu is visible. The constructor sets Enabled to true because the DefaultValue(true)
      /// attribute only tells the designer and serializer what the default is. It does not assign
      /// it, so without this line a bool field would start as false.
      /// </summary>
      public ToolbarMenu()
      {
        Enabled = true;   // enabled by default, for each new designer instance (needed due to DefaultValue)
      }
      /// <summary>
      /// Runs the parameterless constructor first, so Enabled is already true before Initialize
      /// applies the requested init state.
      /// </summary>
      public ToolbarMenu(CompDefInit state) : this()
      {
        Initialize(state);
      }
      /**
       * Defines the title on the Ribbon tab for the submenu.
       * @return LabelExpression
       * @since 4.0
       */
      [LocalizedCategory("Data")]
      [LocalizedDescription("ToolbarMenu.Title")]
      [NoValidationRules("see LabelExpression")]
      public LabelExpression Title { get; set; }

      /**
       * Defines a list of menu items that are exposed on the ADFdi Ribbon submenu.
       * @return WorkbookMenuItem[]
       * @since 3rd release of 4.0
       */
      [ExportElement("commands")]
      [XmlElement("WorkbookMenuItems")]
      [LocalizedDescription("ToolbarMenu.WorkbookMenuItems")]
      [DisplayName("Workbook Commands")]
      [NoDuplicates("Method", ValidationSeverity.Warning)]
      [Editor(typeof(AdfdiArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
      [TypeConverter(typeof(AdfdiArrayConverter))]
      public WorkbookMenuItem[] WorkbookMenuItems { get; set; }

      /**
       * Developer annotations
       * @return string
       * @since 4.1
       */
      [XmlAttribute]
      [LocalizedCategory("Design")]
      [LocalizedDescription("Common.Annotation")]
      [SupportsConfigValidation(false)]
      public string Annotation { get; set; }

      /// <summary>
      /// The property is named Enabled but is shown as "Visible" in the designer. Because
      /// DefaultValue is true, a true value is treated as the default and may be left out when
      /// serialized.
      /// </summary>
      [ExportAttribute]
      [XmlAttribute]
      [DefaultValue(true)]
      [LocalizedDescription("ToolbarMenu.Enabled")]
      [DisplayName("Visible")]
      [NoValidationRules("boolean")]
      public bool Enabled { get; set; }

      /**
       * Perform the following operations:
       * - Create the title node if it does not exist
       */
      internal override void Normalize()
      {
        // The base normalization runs before this class fills in its own missing pieces.
        base.Normalize();

        // A missing Title node is created, so callers can read Title.Value without a null check.
        if (Title == null)
        {
          Title = new LabelExpression();
        }

        // Null, empty and whitespace-only titles all fall back to the same placeholder text.
        if (string.IsNullOrWhiteSpace(Title.Value))
        {
          Title.Value = "MyWorkbook";
        }
      }

      internal override string GetDisplaySummary()
      {
        // Null becomes an empty string, so the summary is never null.
        return Annotation == null? string.Empty : Annotation;
      }

      internal override void SetDefaults()
      {
        // Replaces any existing command list with the six standard commands, in the order they
        // appear on the tab. Each Method appears only once, which satisfies the
        // NoDuplicates("Method") warning rule.
        WorkbookMenuItems = new WorkbookMenuItem[]{
          new WorkbookMenuItem()
          {
            Method = WorkbookMethod.Login
          },
          new WorkbookMenuItem()
          {
            Method = WorkbookMethod.Logout
          },
          new WorkbookMenuItem()
          {
            Method = WorkbookMethod.ClearAllData
          },
          new WorkbookMenuItem()
          {
            Method = WorkbookMethod.EditOptions
          },
          new WorkbookMenuItem()
          {
            Method = WorkbookMethod.ViewAboutDialog
          },
          new WorkbookMenuItem()
          {
            Method = WorkbookMethod.ToggleStatusViewer
          }
        };
      }
   }
}
