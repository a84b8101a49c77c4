/*
 * Resolves a property's category name for the property grid through the category resource table in
 * the preferred culture, in place of the built-in category names.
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
  internal sealed class LocalizedCategoryAttribute : CategoryAttribute
  {
    public LocalizedCategoryAttribute() : base() { }

    public LocalizedCategoryAttribute(String name) : base(name)  {}


    protected override string GetLocalizedString(string value)
    {
      if (null == value)
        throw new ArgumentNullException("value");
      // A key missing from the resources gives null, and the base attribute then shows the raw
      // name.
      return PropertyCategoryResources.ResourceManager.GetString(value, CultureUtil.Preferred);
    }
  }
}
