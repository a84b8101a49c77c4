namespace oracle.adf.client.windows.excel.common
{
    /// <summary>Excel's constants that the style code uses.</summary>
    public static class ExcelConstants
    {
        /// <summary>Excel's xlNone (no color, no line).</summary>
        public const int XlNone = -4142;

        /// <summary>Excel's xlAutomatic (the automatic color).</summary>
        public const int XlAutomatic = -4105;

        /// <summary>The name of a style part's color property ("Color") ...</summary>
        public const string Color = "Color";

        /// <summary>... and the suffix of its color-index property ("ColorIndex").</summary>
        public const string Index = "Index";
    }
}
