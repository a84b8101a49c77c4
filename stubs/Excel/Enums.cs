// Stand-in for the spreadsheet host (Excel): the Excel object-model enums the suite uses, with
// Excel's own numeric values (its public object-model constants).
namespace Microsoft.Office.Interop.Excel
{
    public enum XlSheetVisibility { xlSheetHidden = 0, xlSheetVeryHidden = 2, xlSheetVisible = -1 }

    public enum XlFileFormat { xlOpenXMLWorkbook = 51, xlOpenXMLWorkbookMacroEnabled = 52 }

    public enum XlSheetType { xlWorksheet = -4167 }

    public enum XlDeleteShiftDirection { xlShiftToLeft = -4159, xlShiftUp = -4162 }

    /// <summary>
    /// Only xlA1 in this stub; Excel's enum also has xlR1C1 (-4150).
    /// </summary>
    public enum XlReferenceStyle { xlA1 = 1 }

    /// <summary>
    /// Only xlCellTypeConstants here; Excel's enum has further types, such as xlCellTypeBlanks (4).
    /// </summary>
    public enum XlCellType { xlCellTypeConstants = 2 }

    public enum XlUnderlineStyle
    {
        xlUnderlineStyleDouble = -4119, xlUnderlineStyleDoubleAccounting = 5, xlUnderlineStyleNone = -4142,
        xlUnderlineStyleSingle = 2, xlUnderlineStyleSingleAccounting = 4
    }

    public enum XlLineStyle
    {
        xlContinuous = 1, xlDash = -4115, xlDashDot = 4, xlDashDotDot = 5, xlDot = -4118, xlDouble = -4119,
        xlSlantDashDot = 13, xlLineStyleNone = -4142
    }

    public enum XlBorderWeight { xlHairline = 1, xlMedium = -4138, xlThick = 4, xlThin = 2 }

    // the suite casts its own 1-6 to it (left, right, top, bottom, diagonal down, diagonal up; see Style.cs)
    public enum XlBordersIndex { }

    public enum XlOrientation { xlDownward = -4170, xlHorizontal = -4128, xlUpward = -4171, xlVertical = -4166 }

    public enum XlHAlign
    {
        xlHAlignCenter = -4108, xlHAlignCenterAcrossSelection = 7, xlHAlignDistributed = -4117, xlHAlignFill = 5,
        xlHAlignGeneral = 1, xlHAlignJustify = -4130, xlHAlignLeft = -4131, xlHAlignRight = -4152
    }

    public enum XlVAlign { xlVAlignBottom = -4107, xlVAlignCenter = -4108, xlVAlignDistributed = -4117, xlVAlignJustify = -4130, xlVAlignTop = -4160 }

    public enum XlPattern
    {
        xlPatternAutomatic = -4105, xlPatternChecker = 9, xlPatternCrissCross = 16, xlPatternDown = -4121,
        xlPatternGray16 = 17, xlPatternGray25 = -4124, xlPatternGray50 = -4125, xlPatternGray75 = -4126,
        xlPatternGray8 = 18, xlPatternGrid = 15, xlPatternHorizontal = -4128, xlPatternLightDown = 13,
        xlPatternLightHorizontal = 11, xlPatternLightUp = 14, xlPatternLightVertical = 12, xlPatternNone = -4142,
        xlPatternSemiGray75 = 10, xlPatternSolid = 1, xlPatternUp = -4162, xlPatternVertical = -4166,
        xlPatternLinearGradient = 4000, xlPatternRectangularGradient = 4001
    }

    public enum XlColorIndex { xlColorIndexAutomatic = -4105, xlColorIndexNone = -4142 }

    public enum XlApplicationInternational { xlListSeparator = 5 }

    public enum XlErrorChecks
    {
        xlEvaluateToError = 1, xlTextDate = 2, xlNumberAsText = 3, xlInconsistentFormula = 4, xlOmittedCells = 5,
        xlUnlockedFormulaCells = 6, xlEmptyCellReferences = 7, xlListDataValidation = 8, xlInconsistentListFormula = 9
    }
}
