using System;
using System.ComponentModel;
using System.Xml.Serialization;

using oracle.adf.client.windows.common_internal.validation.attribute;
using oracle.adf.client.windows.excel.common.compdef.design;
using oracle.adf.client.windows.excel.common.export;
using oracle.adf.client.windows.excel.common.validation.attribute;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// Overrides a app bundle definition so that different resource bundles are
  /// used within the ADFdi workbook.
  /// </summary>
  [SupportsConfigValidation]
  [TypeConverter(typeof(ExpandableCompDefConverter))]
  public class ResourceBundle : CompDef
  {
    #region Public Instance Methods


    /// <summary>
    /// An alias used to reference the bundle.
    /// </summary>
    [LocalizedCategory("Design")]
    [LocalizedDescription("ResourceBundle.Alias")]
    [LegalExpressionIdentifier]
    public String Alias { get; set; }


    /// <summary>
    /// Resource bundle class.
    /// </summary>
    [LocalizedCategory("Design")]
    [LocalizedDescription("ResourceBundle.Class")]
    [LegalClass]
    [ClassExistsInWebApp]
    public String Class { get; set; }


    /// <summary>
    /// The annotation is a description, meaning the component developer wishes to
    /// display a string other than the "theme default string", which in this case
    /// we call a "class description".  This property does not support relative
    /// path processing; the string will be shown "as is" in a node label.
    /// </summary>
    [XmlAttribute]
    [LocalizedCategory("Design")]
    [LocalizedDescription("Common.Annotation")]
    [SupportsConfigValidation(false)]
    public String Annotation { get; set; }


    #endregion Public Instance Methods


    #region Protected/Internal Instance Methods


    /// <summary>
    /// Annotation will be used when present, else alias, else class.
    /// </summary>
    internal override String GetDisplaySummary()
    {
      // Null and empty values are treated the same at each step.
      if (!String.IsNullOrEmpty(Annotation))
        return Annotation;

      if (!String.IsNullOrEmpty(Alias))
        return Alias;

      if (!String.IsNullOrEmpty(Class))
        return Class;

      // Last fallback, so the summary is never empty.
      return this.GetType().Name;
    }

    #endregion Protected/Internal Instance Methods
  }
}
