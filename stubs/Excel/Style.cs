// Stand-in for the spreadsheet host (Excel): named styles (Styles, Style, Font, Borders, Border,
// Interior, gradients and their color stops). A style applied to cells sets their ClosedXML
// formats; the styles themselves are kept in the file as Excel's named cell styles (XlsxFile.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Unlike Excel's Styles, this interface has no Count property and no Merge method.
    /// </summary>
    public interface Styles : IEnumerable
    {
        Style this[object Index] { get; }
        Style Add(string Name, object BasedOn);
    }

    /// <summary>
    /// Unlike Excel's Style, this interface has no Delete method and no BuiltIn, NameLocal or Value
    /// property. Code that uses them will not compile against the stub.
    /// </summary>
    public interface Style
    {
        string Name { get; }
        Font Font { get; }
        Borders Borders { get; }
        Interior Interior { get; }
        XlHAlign HorizontalAlignment { get; set; }
        XlVAlign VerticalAlignment { get; set; }
        bool WrapText { get; set; }
        bool ShrinkToFit { get; set; }
        XlOrientation Orientation { get; set; }
        int IndentLevel { get; set; }
        string NumberFormat { get; set; }
        bool Locked { get; set; }
        bool FormulaHidden { get; set; }
        bool IncludeFont { get; set; }
        bool IncludeBorder { get; set; }
        bool IncludePatterns { get; set; }
        bool IncludeAlignment { get; set; }
        bool IncludeNumber { get; set; }
        bool IncludeProtection { get; set; }
    }

    public interface Font
    {
        object Name { get; set; }
        object Size { get; set; }
        object Bold { get; set; }
        object Italic { get; set; }
        object Underline { get; set; }
        object Strikethrough { get; set; }
        object Subscript { get; set; }
        object Superscript { get; set; }
        object OutlineFont { get; set; }
        object Shadow { get; set; }
        object Color { get; set; }
        object ColorIndex { get; set; }
    }

    public interface Borders
    {
        Border this[XlBordersIndex Index] { get; }
    }

    public interface Border
    {
        object LineStyle { get; set; }
        object Weight { get; set; }
        object Color { get; set; }
        object ColorIndex { get; set; }
    }

    public interface Interior
    {
        object Pattern { get; set; }
        object Color { get; set; }
        object ColorIndex { get; set; }
        object PatternColor { get; set; }
        object PatternColorIndex { get; set; }
        object Gradient { get; }
    }

    public interface LinearGradient
    {
        double Degree { get; set; }
        ColorStops ColorStops { get; }
    }

    public interface RectangularGradient
    {
        double RectangleTop { get; set; }
        double RectangleBottom { get; set; }
        double RectangleLeft { get; set; }
        double RectangleRight { get; set; }
        ColorStops ColorStops { get; }
    }

    public interface ColorStops
    {
        int Count { get; }
        ColorStop this[object Index] { get; }
        ColorStop Add(double Position);
        void Clear();
    }

    public interface ColorStop
    {
        double Position { get; set; }
        object Color { get; set; }
    }

    /// <summary>A color as Excel's Color/ColorIndex pair gives it: automatic, none, or BGR (0x00BBGGRR).</summary>
    internal sealed class ColorValue
    {
        internal const int Automatic = -4105, None = -4142;
        internal int Index;       // Automatic, None, or 0 for an RGB color
        internal int Bgr;

        internal ColorValue(int index, int bgr)
        {
            Index = index; Bgr = bgr;
        }

        internal object Color { get { return (double)Bgr; } }
        internal object ColorIndex { get { return Index != 0 ? Index : NearestPaletteIndex(Bgr); } }

        internal void SetColor(object value)
        {
            Bgr = Convert.ToInt32(value) & 0xFFFFFF; Index = 0;
        }

        internal void SetColorIndex(object value)
        {
            int i = Convert.ToInt32(value);
            if (i == Automatic || i == None) Index = i;
            else { Index = 0; Bgr = Palette[i - 1]; }
        }

        /// <summary>The RGB color, or the one given for automatic and none.</summary>
        internal XLColor ToXl(XLColor unset)
        {
            return Index != 0 ? unset : XLColor.FromArgb(Bgr & 0xFF, (Bgr >> 8) & 0xFF, (Bgr >> 16) & 0xFF);
        }

        internal ColorValue Copy()
        {
            return new ColorValue(Index, Bgr);
        }

        // Excel's default 56-color palette, as BGR values
        private static readonly int[] Palette =
        {
            0x000000, 0xFFFFFF, 0x0000FF, 0x00FF00, 0xFF0000, 0x00FFFF, 0xFF00FF, 0xFFFF00, 0x000080, 0x008000, 0x800000, 0x008080,
            0x800080, 0x808000, 0xC0C0C0, 0x808080, 0xFF9999, 0x663399, 0xCCFFFF, 0xFFFFCC, 0x660066, 0x8080FF, 0xCC6600, 0xFFCCCC,
            0x800000, 0xFF00FF, 0x00FFFF, 0xFFFF00, 0x800080, 0x000080, 0x808000, 0xFF0000, 0xFFCC00, 0xFFFFCC, 0xCCFFCC, 0x99FFFF,
            0xFFCC99, 0xCC99FF, 0xFF99CC, 0x99CCFF, 0xFF6633, 0xCCCC33, 0x00CC99, 0x00CCFF, 0x0099FF, 0x0066FF, 0x996666, 0x969696,
            0x663300, 0x669933, 0x003300, 0x003333, 0x003399, 0x663399, 0x993333, 0x333333,
        };

        private static int NearestPaletteIndex(int bgr)
        {
            int best = 0, bestDistance = int.MaxValue;
            for (int i = 0; i < Palette.Length; i++)
            {
                int d = 0;
                for (int shift = 0; shift < 24; shift += 8)
                {
                    int diff = ((Palette[i] >> shift) & 0xFF) - ((bgr >> shift) & 0xFF);
                    d += diff * diff;
                }
                if (d < bestDistance) { best = i; bestDistance = d; }
            }
            return best + 1;
        }
    }

    internal sealed class StylesObject : Styles
    {
        /// <summary>
        /// The list starts with Normal alone. An Excel workbook also holds built-in styles such as
        /// Comma, Currency and Percent, which exist here only if Load brings them from the file.
        /// </summary>
        internal readonly List<StyleObject> List = new List<StyleObject> { new StyleObject("Normal", true) };

        /// <summary>Takes the named styles read from the file (Normal is the stand-in's own).</summary>
        internal void Load(IEnumerable<StyleObject> styles)
        {
            foreach (StyleObject s in styles)
            {
                if (Find(s.Name) == null) List.Add(s);
            }
        }

        internal StyleObject Find(string name)
        {
            return List.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>By name; COMException DISP_E_BADINDEX when there is none.</summary>
        public Style this[object Index] { get { return Get((string)Index); } }

        /// <summary>
        /// The indexer casts its argument to string, so an index number throws InvalidCastException
        /// here. Excel's Styles collection also takes a 1-based number.
        /// </summary>
        internal StyleObject Get(string name)
        {
            StyleObject s = Find(name);
            if (s == null)
            {
                throw ComErrors.NoItem();
            }
            return s;
        }

        /// <summary>A new style like Normal (the suite passes no BasedOn); a name in use is an error, as in Excel.</summary>
        public Style Add(string Name, object BasedOn)
        {
            // BasedOn is never read, and every new style is a copy of Normal. In Excel, a range
            // passed as BasedOn makes the new style take that cell's format.
            if (Find(Name) != null)
            {
                throw ComErrors.Exception(ComErrors.Failed, "Add method of Styles class failed");
            }
            StyleObject style = List[0].Copy(Name);
            List.Add(style);
            return style;
        }

        public IEnumerator GetEnumerator()
        {
            return List.ToList().GetEnumerator();
        }
    }

    internal sealed class StyleObject : Style, Font, Borders, Interior
    {
        private string m_name;
        private bool m_builtIn;

        // font
        internal string FontName = "Calibri";
        internal double FontSize = 11;
        internal bool Bold, Italic, Strikethrough, Subscript, Superscript, OutlineFont, Shadow;
        internal int Underline = (int)XlUnderlineStyle.xlUnderlineStyleNone;
        internal ColorValue FontColor = new ColorValue(ColorValue.Automatic, 0);
        // borders: left, right, top, bottom, diagonal down, diagonal up
        internal BorderObject[] Edges = Enumerable.Range(0, 6).Select(i => new BorderObject()).ToArray();
        // interior
        internal int Pattern = (int)XlPattern.xlPatternNone;
        internal ColorValue FillColor = new ColorValue(ColorValue.None, 0xFFFFFF);
        internal ColorValue PatternColorValue = new ColorValue(ColorValue.Automatic, 0);
        internal GradientObject GradientValue;
        // alignment, number, protection
        public XlHAlign HorizontalAlignment { get; set; } = XlHAlign.xlHAlignGeneral;
        public XlVAlign VerticalAlignment { get; set; } = XlVAlign.xlVAlignBottom;
        public bool WrapText { get; set; }
        public bool ShrinkToFit { get; set; }
        public XlOrientation Orientation { get; set; } = XlOrientation.xlHorizontal;
        public int IndentLevel { get; set; }
        public string NumberFormat { get; set; } = "General";
        public bool Locked { get; set; } = true;
        public bool FormulaHidden { get; set; }
        public bool IncludeFont { get; set; } = true;
        public bool IncludeBorder { get; set; } = true;
        public bool IncludePatterns { get; set; } = true;
        public bool IncludeAlignment { get; set; } = true;
        public bool IncludeNumber { get; set; } = true;
        public bool IncludeProtection { get; set; } = true;

        internal StyleObject(string name, bool builtIn)
        {
            m_name = name; m_builtIn = builtIn;
        }

        public string Name { get { return m_name; } }
        internal bool BuiltIn { get { return m_builtIn; } }
        public Font Font { get { return this; } }
        public Borders Borders { get { return this; } }
        public Interior Interior { get { return this; } }

        internal StyleObject Copy(string name)
        {
            var copy = (StyleObject)MemberwiseClone();
            copy.m_name = name;
            copy.m_builtIn = false;
            copy.FontColor = FontColor.Copy();
            copy.FillColor = FillColor.Copy();
            copy.PatternColorValue = PatternColorValue.Copy();
            copy.Edges = Edges.Select(e => e.Copy()).ToArray();
            copy.GradientValue = GradientValue == null ? null : GradientValue.Copy();
            return copy;
        }

        // ---- Font ----
        object Font.Name { get { return FontName; } set { FontName = (string)value; } }
        object Font.Size { get { return FontSize; } set { FontSize = Convert.ToDouble(value); } }
        object Font.Bold { get { return Bold; } set { Bold = Convert.ToBoolean(value); } }
        object Font.Italic { get { return Italic; } set { Italic = Convert.ToBoolean(value); } }
        object Font.Underline { get { return Underline; } set { Underline = Convert.ToInt32(value); } }
        object Font.Strikethrough { get { return Strikethrough; } set { Strikethrough = Convert.ToBoolean(value); } }
        object Font.Subscript { get { return Subscript; } set { Subscript = Convert.ToBoolean(value); if (Subscript) Superscript = false; } }
        object Font.Superscript { get { return Superscript; } set { Superscript = Convert.ToBoolean(value); if (Superscript) Subscript = false; } }
        object Font.OutlineFont { get { return OutlineFont; } set { OutlineFont = Convert.ToBoolean(value); } }
        object Font.Shadow { get { return Shadow; } set { Shadow = Convert.ToBoolean(value); } }
        object Font.Color { get { return FontColor.Color; } set { FontColor.SetColor(value); } }
        object Font.ColorIndex { get { return FontColor.ColorIndex; } set { FontColor.SetColorIndex(value); } }

        // ---- Borders: the product's 1-6 (left, right, top, bottom, diagonal down, diagonal up) ----
        Border Borders.this[XlBordersIndex Index]
        {
            get { return Edges[(int)Index - 1]; }
        }

        // ---- Interior ----
        object Interior.Pattern
        {
            get { return Pattern; }
            set
            {
                Pattern = Convert.ToInt32(value);
                if (Pattern == (int)XlPattern.xlPatternLinearGradient && !(GradientValue is LinearGradient)) GradientValue = new GradientObject(false);
                else if (Pattern == (int)XlPattern.xlPatternRectangularGradient && !(GradientValue is RectangularGradient)) GradientValue = new GradientObject(true);
            }
        }

        object Interior.Color
        {
            get { return FillColor.Color; }
            set { FillColor.SetColor(value); if (Pattern == (int)XlPattern.xlPatternNone) Pattern = (int)XlPattern.xlPatternSolid; }
        }

        object Interior.ColorIndex
        {
            get { return FillColor.ColorIndex; }
            set
            {
                FillColor.SetColorIndex(value);
                if (FillColor.Index == ColorValue.None) Pattern = (int)XlPattern.xlPatternNone;
                else if (Pattern == (int)XlPattern.xlPatternNone) Pattern = (int)XlPattern.xlPatternSolid;
            }
        }

        object Interior.PatternColor { get { return PatternColorValue.Color; } set { PatternColorValue.SetColor(value); } }
        object Interior.PatternColorIndex { get { return PatternColorValue.ColorIndex; } set { PatternColorValue.SetColorIndex(value); } }

        /// <summary>A LinearGradient or RectangularGradient, by the pattern; null for other patterns.</summary>
        object Interior.Gradient
        {
            get
            {
                bool gradient = Pattern == (int)XlPattern.xlPatternLinearGradient || Pattern == (int)XlPattern.xlPatternRectangularGradient;
                return gradient ? GradientValue : null;
            }
        }

        /// <summary>Sets the formats this style includes on cells (a gradient has no ClosedXML form and is left out).</summary>
        internal void ApplyTo(IXLStyle s)
        {
            if (IncludeFont)
            {
                s.Font.FontName = FontName;
                s.Font.FontSize = FontSize;
                s.Font.Bold = Bold;
                s.Font.Italic = Italic;
                s.Font.Strikethrough = Strikethrough;
                s.Font.Shadow = Shadow;
                s.Font.Underline = Parse<XLFontUnderlineValues>(StyleNames.Underline(Underline));
                s.Font.VerticalAlignment = Superscript ? XLFontVerticalTextAlignmentValues.Superscript
                    : Subscript ? XLFontVerticalTextAlignmentValues.Subscript : XLFontVerticalTextAlignmentValues.Baseline;
                s.Font.FontColor = FontColor.ToXl(XLColor.FromIndex(64));
            }
            if (IncludeAlignment)
            {
                s.Alignment.Horizontal = Parse<XLAlignmentHorizontalValues>(StyleNames.Horizontal(HorizontalAlignment));
                s.Alignment.Vertical = Parse<XLAlignmentVerticalValues>(StyleNames.Vertical(VerticalAlignment));
                s.Alignment.WrapText = WrapText;
                s.Alignment.ShrinkToFit = ShrinkToFit;
                s.Alignment.Indent = IndentLevel;
                s.Alignment.TextRotation = StyleNames.Rotation(Orientation);
            }
            if (IncludeBorder)
            {
                SetEdge(Edges[0], v => s.Border.LeftBorder = v, c => s.Border.LeftBorderColor = c);
                SetEdge(Edges[1], v => s.Border.RightBorder = v, c => s.Border.RightBorderColor = c);
                SetEdge(Edges[2], v => s.Border.TopBorder = v, c => s.Border.TopBorderColor = c);
                SetEdge(Edges[3], v => s.Border.BottomBorder = v, c => s.Border.BottomBorderColor = c);
                BorderObject diagonal = Edges[4].Style != null ? Edges[4] : Edges[5];
                s.Border.DiagonalDown = Edges[4].Style != null;
                s.Border.DiagonalUp = Edges[5].Style != null;
                SetEdge(diagonal, v => s.Border.DiagonalBorder = v, c => s.Border.DiagonalBorderColor = c);
            }
            if (IncludePatterns && Pattern < (int)XlPattern.xlPatternLinearGradient)
            {
                string pattern = StyleNames.Pattern(Pattern);
                s.Fill.PatternType = Parse<XLFillPatternValues>(pattern);
                if (pattern != "none")
                {
                    s.Fill.PatternColor = PatternColorValue.ToXl(XLColor.FromIndex(64));
                    s.Fill.BackgroundColor = FillColor.ToXl(XLColor.NoColor);
                }
            }
            if (IncludeNumber)
            {
                s.NumberFormat.Format = NumberFormat;
            }
            if (IncludeProtection)
            {
                s.Protection.Locked = Locked;
                s.Protection.Hidden = FormulaHidden;
            }
        }

        private static void SetEdge(BorderObject edge, Action<XLBorderStyleValues> style, Action<XLColor> color)
        {
            style(Parse<XLBorderStyleValues>(edge.Style ?? "none"));
            if (edge.Style != null) color(edge.ColorValue.ToXl(XLColor.FromIndex(64)));
        }

        private static T Parse<T>(string name)
        {
            return (T)Enum.Parse(typeof(T), name, true);
        }

        public override string ToString()
        {
            return m_name;
        }
    }

    internal sealed class BorderObject : Border
    {
        internal int LineStyleValue = (int)XlLineStyle.xlLineStyleNone;
        internal int WeightValue = (int)XlBorderWeight.xlThin;
        internal ColorValue ColorValue = new ColorValue(ColorValue.Automatic, 0);

        public object LineStyle { get { return LineStyleValue; } set { LineStyleValue = Convert.ToInt32(value); } }
        public object Weight { get { return WeightValue; } set { WeightValue = Convert.ToInt32(value); } }
        public object Color { get { return ColorValue.Color; } set { ColorValue.SetColor(value); if (LineStyleValue == (int)XlLineStyle.xlLineStyleNone) LineStyleValue = (int)XlLineStyle.xlContinuous; } }
        public object ColorIndex { get { return ColorValue.ColorIndex; } set { ColorValue.SetColorIndex(value); } }

        /// <summary>The file's name of this line (such as "thin" or "mediumDashed"), null for none.</summary>
        internal string Style
        {
            get { return StyleNames.Border(LineStyleValue, WeightValue); }
            set { int[] lw = StyleNames.LineAndWeight(value); LineStyleValue = lw[0]; WeightValue = lw[1]; }
        }

        internal BorderObject Copy()
        {
            return new BorderObject { LineStyleValue = LineStyleValue, WeightValue = WeightValue, ColorValue = ColorValue.Copy() };
        }
    }

    internal sealed class GradientObject : LinearGradient, RectangularGradient, ColorStops
    {
        internal readonly bool Rectangular;
        internal readonly List<ColorStopObject> Stops = new List<ColorStopObject>();
        public double Degree { get; set; }
        public double RectangleTop { get; set; }
        public double RectangleBottom { get; set; }
        public double RectangleLeft { get; set; }
        public double RectangleRight { get; set; }

        /// <summary>A new gradient has Excel's two stops: white to the first accent color.</summary>
        internal GradientObject(bool rectangular)
        {
            Rectangular = rectangular;
            Stops.Add(new ColorStopObject { Position = 0, ColorValue = 0xFFFFFF });
            Stops.Add(new ColorStopObject { Position = 1, ColorValue = 0xBD814F });
        }

        public ColorStops ColorStops { get { return this; } }
        public int Count { get { return Stops.Count; } }
        public ColorStop this[object Index] { get { return Stops[Convert.ToInt32(Index) - 1]; } }

        public ColorStop Add(double Position)
        {
            var stop = new ColorStopObject { Position = Position };
            Stops.Add(stop);
            Stops.Sort((a, b) => a.Position.CompareTo(b.Position));
            return stop;
        }

        public void Clear()
        {
            Stops.Clear();
        }

        internal GradientObject Copy()
        {
            var copy = new GradientObject(Rectangular)
            {
                Degree = Degree, RectangleTop = RectangleTop, RectangleBottom = RectangleBottom, RectangleLeft = RectangleLeft, RectangleRight = RectangleRight,
            };
            copy.Stops.Clear();
            copy.Stops.AddRange(Stops.Select(s => new ColorStopObject { Position = s.Position, ColorValue = s.ColorValue }));
            return copy;
        }
    }

    internal sealed class ColorStopObject : ColorStop
    {
        internal int ColorValue;
        public double Position { get; set; }
        public object Color { get { return (double)ColorValue; } set { ColorValue = Convert.ToInt32(value) & 0xFFFFFF; } }
    }

    /// <summary>Excel's constants and the names the file format (and ClosedXML) gives the same formats.</summary>
    internal static class StyleNames
    {
        private static readonly Dictionary<int, string> Underlines = new Dictionary<int, string>
        {
            { -4142, "none" }, { 2, "single" }, { -4119, "double" }, { 4, "singleAccounting" }, { 5, "doubleAccounting" },
        };

        private static readonly Dictionary<XlHAlign, string> Horizontals = new Dictionary<XlHAlign, string>
        {
            { XlHAlign.xlHAlignGeneral, "general" }, { XlHAlign.xlHAlignLeft, "left" }, { XlHAlign.xlHAlignCenter, "center" },
            { XlHAlign.xlHAlignRight, "right" }, { XlHAlign.xlHAlignFill, "fill" }, { XlHAlign.xlHAlignJustify, "justify" },
            { XlHAlign.xlHAlignCenterAcrossSelection, "centerContinuous" }, { XlHAlign.xlHAlignDistributed, "distributed" },
        };

        private static readonly Dictionary<XlVAlign, string> Verticals = new Dictionary<XlVAlign, string>
        {
            { XlVAlign.xlVAlignTop, "top" }, { XlVAlign.xlVAlignCenter, "center" }, { XlVAlign.xlVAlignBottom, "bottom" },
            { XlVAlign.xlVAlignJustify, "justify" }, { XlVAlign.xlVAlignDistributed, "distributed" },
        };

        private static readonly Dictionary<int, string> Patterns = new Dictionary<int, string>
        {
            { -4142, "none" }, { -4105, "none" }, { 1, "solid" }, { -4125, "mediumGray" }, { -4126, "darkGray" }, { -4124, "lightGray" },
            { -4128, "darkHorizontal" }, { -4166, "darkVertical" }, { -4121, "darkDown" }, { -4162, "darkUp" }, { 9, "darkGrid" },
            { 10, "darkTrellis" }, { 11, "lightHorizontal" }, { 12, "lightVertical" }, { 13, "lightDown" }, { 14, "lightUp" },
            { 15, "lightGrid" }, { 16, "lightTrellis" }, { 17, "gray125" }, { 18, "gray0625" },
        };

        // (line style, weight) to the file's border style
        private static readonly Dictionary<Tuple<int, int>, string> BorderStyles = new Dictionary<Tuple<int, int>, string>
        {
            { Tuple.Create(1, 1), "hair" }, { Tuple.Create(1, 2), "thin" }, { Tuple.Create(1, -4138), "medium" }, { Tuple.Create(1, 4), "thick" },
            { Tuple.Create(-4115, 2), "dashed" }, { Tuple.Create(-4115, -4138), "mediumDashed" },
            { Tuple.Create(4, 2), "dashDot" }, { Tuple.Create(4, -4138), "mediumDashDot" },
            { Tuple.Create(5, 2), "dashDotDot" }, { Tuple.Create(5, -4138), "mediumDashDotDot" },
            { Tuple.Create(-4118, 2), "dotted" }, { Tuple.Create(-4119, 4), "double" }, { Tuple.Create(13, -4138), "slantDashDot" },
        };

        internal static string Underline(int value) { return Lookup(Underlines, value, "single"); }
        internal static int Underline(string name) { return Reverse(Underlines, name, (int)XlUnderlineStyle.xlUnderlineStyleNone); }
        internal static string Horizontal(XlHAlign value) { return Lookup(Horizontals, value, "general"); }
        internal static XlHAlign Horizontal(string name) { return Reverse(Horizontals, name, XlHAlign.xlHAlignGeneral); }
        internal static string Vertical(XlVAlign value) { return Lookup(Verticals, value, "bottom"); }
        internal static XlVAlign Vertical(string name) { return Reverse(Verticals, name, XlVAlign.xlVAlignBottom); }
        internal static string Pattern(int value) { return Lookup(Patterns, value, "solid"); }
        internal static int Pattern(string name) { return Reverse(Patterns, name, (int)XlPattern.xlPatternNone); }

        internal static string Border(int lineStyle, int weight)
        {
            if (lineStyle == (int)XlLineStyle.xlLineStyleNone) return null;
            string name;
            if (BorderStyles.TryGetValue(Tuple.Create(lineStyle, weight), out name)) return name;
            var sameLine = BorderStyles.Where(kv => kv.Key.Item1 == lineStyle).Select(kv => kv.Value).ToList();
            return sameLine.Count > 0 ? sameLine[0] : "thin";
        }

        internal static int[] LineAndWeight(string name)
        {
            var key = BorderStyles.FirstOrDefault(kv => kv.Value == name).Key;
            return key == null ? new[] { (int)XlLineStyle.xlLineStyleNone, (int)XlBorderWeight.xlThin } : new[] { key.Item1, key.Item2 };
        }

        /// <summary>The text rotation in the file's degrees (90 up, 180 down, 255 stacked).</summary>
        internal static int Rotation(XlOrientation o)
        {
            return o == XlOrientation.xlUpward ? 90 : o == XlOrientation.xlDownward ? 180 : o == XlOrientation.xlVertical ? 255 : 0;
        }

        internal static XlOrientation Orientation(int rotation)
        {
            return rotation == 90 ? XlOrientation.xlUpward : rotation == 180 ? XlOrientation.xlDownward : rotation == 255 ? XlOrientation.xlVertical : XlOrientation.xlHorizontal;
        }

        private static string Lookup<T>(Dictionary<T, string> map, T key, string fallback)
        {
            string name;
            return map.TryGetValue(key, out name) ? name : fallback;
        }

        private static T Reverse<T>(Dictionary<T, string> map, string name, T fallback)
        {
            foreach (var kv in map)
            {
                if (kv.Value == name) return kv.Key;
            }
            return fallback;
        }
    }
}
