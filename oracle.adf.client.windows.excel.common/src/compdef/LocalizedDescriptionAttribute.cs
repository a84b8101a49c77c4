/*
 * Looks up a property description once, at construction, in the description resource table for the
 * preferred culture, with dots in the key changed to underscores. A missing entry becomes a
 * visible placeholder that names the key, so the Description getter returns stored text instead of
 * the raw key.
 */
using System;
using System.ComponentModel;

using oracle.adf.client.windows.common.resources;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// Custom resource-driven localization of the CompDef properties per
  /// internationalization.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
  internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
  {
    #region Constructors

    public LocalizedDescriptionAttribute() : base() {}

    public LocalizedDescriptionAttribute(String descriptionKey) : base(descriptionKey)
    {
      if (string.IsNullOrEmpty(descriptionKey))
      {
        throw new ArgumentException("descriptionKey cannot be null or empty", "descriptionKey");
      }
      m_localizedDescription = PropertyDescriptionResources.ResourceManager.GetString(NormalizeKey(descriptionKey), CultureUtil.Preferred);
      if (m_localizedDescription == null)
      {
        m_localizedDescription = String.Format("***Description Missing for {0}***", descriptionKey);
      }
    }

    #endregion Constructors


    public override String Description
    {
      get
      {
        // Only the parameterless constructor leaves the field null, so this branch returns the
        // base description, which is empty.
        if (m_localizedDescription == null)
          return base.Description;
        else
          return m_localizedDescription;
      }
    }


    #region Private Class Methods


    /// <summary>
    /// Normalize the given key for lookup purposes ("." would be interpreted as RB element
    /// delimiter).
    /// </summary>
    private static String NormalizeKey(String key)
    {
      if (string.IsNullOrEmpty(key))
        return key;
      // Example: "InputText.Value" is looked up as "InputText_Value".
      return key.Replace('.', '_');
    }


    #endregion Private Class Methods


    private String m_localizedDescription = null;
  }

}
