/*
 * Parses a cell address typed into the property grid into a CellReference on the active sheet of
 * the active workbook. An empty string does not raise an error. Any failure while resolving the
 * address is reported as PropertyValueInvalidException, naming the typed text and the property's
 * display name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.om.api;
using Range = oracle.adf.client.windows.excel.om.api.Range;

namespace oracle.adf.client.windows.excel.common.compdef.design
{
    /// <summary>
    /// Converts an instance of <see cref="CellReference"/> to and from a string usable by the Property Grid
    /// </summary>
    internal sealed class PositionConverter : ExpandableCompDefConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
               return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if(!(value is string))
            {
                return base.ConvertFrom(context, culture, value);
            }
            string targetString = value as string;
            if (String.IsNullOrEmpty(targetString))
            {
                // An empty string resolves to element [0, 0] of the sheet's all-cells range.
                Range cell = ExcelApplication.Instance.ActiveWorkbook.ActiveSheet.GetAllCellsRange()[0, 0];
                return new CellReference(cell);
            }
            try
            {
                Range cellRange  = ExcelApplication.Instance.ActiveWorkbook.ActiveSheet.GetRange(targetString);
                return new CellReference(cellRange);
            }
            catch
            {
                throw new ExcelCommonErrors.PropertyValueInvalidException(targetString, context.PropertyDescriptor.DisplayName);
            }
        }
    }
}
