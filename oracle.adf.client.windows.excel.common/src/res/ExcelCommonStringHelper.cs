namespace oracle.adf.client.windows.excel.common.res
{
    using System.Globalization;
    using oracle.adf.client.windows.excel.common.res;

    /// <summary>
    /// Helper class to manage setting culture values for localization
    /// </summary>
    public static class ExcelCommonStringHelper
    {
        /// <summary>
        /// Method to set the CultureInfo for each resource loading stringtable
        /// </summary>
        /// <param name="ci">CultureInfo object</param>
        public static void SetCulture( CultureInfo ci )
        {
            // All resource classes are switched together so menus, dialogs and errors appear in
            // one language. A null culture makes each lookup fall back to the thread's current UI
            // culture.
            AboutResources.Culture = ci;
            ExcelCommonErrorResources.Culture = ci;
            ExcelCommonResources.Culture = ci;
            ExcelValidationResources.Culture = ci;
            ExcelXmlResources.Culture = ci;
            OfficeMenuResources.Culture = ci;
            PropertyCategoryResources.Culture = ci;
            PropertyDescriptionResources.Culture = ci;
            PropertyEditorResources.Culture = ci;
        }
    }
}
