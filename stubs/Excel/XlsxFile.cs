// Stand-in for the spreadsheet host (Excel): reads and writes a workbook's .xlsx file. ClosedXML
// keeps the cells, sheets, names and document properties; what it leaves out, the sheets' code
// names and the named cell styles, is written to and read from the file's XML parts here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Keeps what ClosedXML drops across a load and a save. Load reads the file into memory once
    /// and uses the Open XML SDK to collect each sheet's code name (keyed by sheet name) and the
    /// non-built-in named styles into Extras. It then rewinds that same stream and hands it to
    /// ClosedXML. Save lets ClosedXML write to memory and reopens that package for editing. It then
    /// sets the codeName on the sheetPr of each sheet the workbook lists and appends the workbook's
    /// non-built-in styles, and only then writes the bytes to disk. Each saved style gets its own
    /// new font, fill, border and cellStyleXfs entry, plus a cellStyles entry naming it.
    /// </summary>
    internal static class XlsxFile
    {
        private static readonly XNamespace Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private static readonly XNamespace Rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        // Excel's built-in number formats, by format code
        private static readonly Dictionary<string, int> BuiltInFormats = new Dictionary<string, int>
        {
            { "General", 0 }, { "0", 1 }, { "0.00", 2 }, { "#,##0", 3 }, { "#,##0.00", 4 }, { "0%", 9 }, { "0.00%", 10 }, { "0.00E+00", 11 }, { "@", 49 },
        };

        internal sealed class Extras
        {
            internal readonly Dictionary<string, string> CodeNames = new Dictionary<string, string>();
            internal readonly List<StyleObject> Styles = new List<StyleObject>();
        }

        internal static XLWorkbook Load(string path, Extras extras)
        {
            var data = new MemoryStream(File.ReadAllBytes(path));
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(data, false))
            {
                WorkbookPart wb = doc.WorkbookPart;
                foreach (var sheet in Sheets(wb))
                {
                    extras.CodeNames[sheet.Key] = ReadCodeName(wb.GetPartById(sheet.Value));
                }
                if (wb.WorkbookStylesPart != null)
                {
                    extras.Styles.AddRange(ReadStyles(Read(wb.WorkbookStylesPart)));
                }
            }
            data.Position = 0;
            return new XLWorkbook(data);
        }

        internal static void Save(WorkbookObject book, string path)
        {
            var data = new MemoryStream();
            book.Xl.SaveAs(data);
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(data, true))
            {
                WorkbookPart wb = doc.WorkbookPart;
                foreach (var sheet in Sheets(wb))
                {
                    WorksheetObject ws = book.FindSheet(sheet.Key);
                    OpenXmlPart part = wb.GetPartById(sheet.Value);
                    XDocument xml = Read(part);
                    XElement sheetPr = xml.Root.Element(Main + "sheetPr");
                    if (sheetPr == null)
                    {
                        sheetPr = new XElement(Main + "sheetPr");
                        xml.Root.AddFirst(sheetPr);
                    }
                    sheetPr.SetAttributeValue("codeName", ws.Code);
                    Write(part, xml);
                }
                XDocument styles = Read(wb.WorkbookStylesPart);
                WriteStyles(styles.Root, book.StylesObject.List.Where(s => !s.BuiltIn));
                Write(wb.WorkbookStylesPart, styles);
            }
            File.WriteAllBytes(path, data.ToArray());
        }

        // sheet name to relationship id, in workbook order
        private static List<KeyValuePair<string, string>> Sheets(WorkbookPart wb)
        {
            return Read(wb).Root.Element(Main + "sheets").Elements(Main + "sheet")
                .Select(s => new KeyValuePair<string, string>((string)s.Attribute("name"), (string)s.Attribute(Rel + "id"))).ToList();
        }

        private static string ReadCodeName(OpenXmlPart part)
        {
            using (XmlReader reader = XmlReader.Create(part.GetStream(FileMode.Open, FileAccess.Read)))
            {
                reader.MoveToContent();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        return reader.LocalName == "sheetPr" ? reader.GetAttribute("codeName") : null;
                    }
                }
            }
            return null;
        }

        private static XDocument Read(OpenXmlPart part)
        {
            using (Stream s = part.GetStream(FileMode.Open, FileAccess.Read))
            {
                return XDocument.Load(s);
            }
        }

        private static void Write(OpenXmlPart part, XDocument xml)
        {
            using (Stream s = part.GetStream(FileMode.Create, FileAccess.Write))
            {
                xml.Save(s);
            }
        }

        // ---- named styles: cellStyleXfs entries named by cellStyles ----

        private static XElement Child(XElement root, string name, string before)
        {
            XElement e = root.Element(Main + name);
            if (e == null)
            {
                e = new XElement(Main + name);
                XElement next = root.Element(Main + before);
                if (next != null) next.AddBeforeSelf(e); else root.Add(e);
            }
            return e;
        }

        private static int Append(XElement list, XElement item)
        {
            list.Add(item);
            int n = list.Elements().Count();
            list.SetAttributeValue("count", n);
            return n - 1;
        }

        private static void WriteStyles(XElement root, IEnumerable<StyleObject> styles)
        {
            XElement numFmts = Child(root, "numFmts", "fonts");
            XElement fonts = Child(root, "fonts", "fills"), fills = Child(root, "fills", "borders"), borders = Child(root, "borders", "cellStyleXfs");
            XElement xfs = Child(root, "cellStyleXfs", "cellXfs"), names = Child(root, "cellStyles", "dxfs");
            foreach (StyleObject s in styles)
            {
                int format;
                if (!BuiltInFormats.TryGetValue(s.NumberFormat, out format))
                {
                    format = Math.Max(163, numFmts.Elements().Select(e => (int)e.Attribute("numFmtId")).DefaultIfEmpty(0).Max()) + 1;
                    Append(numFmts, new XElement(Main + "numFmt", new XAttribute("numFmtId", format), new XAttribute("formatCode", s.NumberFormat)));
                }
                var font = new XElement(Main + "font",
                    s.Bold ? new XElement(Main + "b") : null, s.Italic ? new XElement(Main + "i") : null,
                    s.Strikethrough ? new XElement(Main + "strike") : null, s.OutlineFont ? new XElement(Main + "outline") : null,
                    s.Shadow ? new XElement(Main + "shadow") : null,
                    s.Underline != (int)XlUnderlineStyle.xlUnderlineStyleNone ? new XElement(Main + "u", new XAttribute("val", StyleNames.Underline(s.Underline))) : null,
                    s.Superscript || s.Subscript ? new XElement(Main + "vertAlign", new XAttribute("val", s.Superscript ? "superscript" : "subscript")) : null,
                    new XElement(Main + "sz", new XAttribute("val", s.FontSize.ToString(CultureInfo.InvariantCulture))),
                    ColorXml("color", s.FontColor),
                    new XElement(Main + "name", new XAttribute("val", s.FontName)));
                var edges = new[] { "left", "right", "top", "bottom" }.Select((n, i) => EdgeXml(n, s.Edges[i])).ToList();
                BorderObject diagonal = s.Edges[4].Style != null ? s.Edges[4] : s.Edges[5];
                edges.Add(EdgeXml("diagonal", diagonal));
                var border = new XElement(Main + "border", edges,
                    s.Edges[5].Style != null ? new XAttribute("diagonalUp", 1) : null, s.Edges[4].Style != null ? new XAttribute("diagonalDown", 1) : null);
                var xf = new XElement(Main + "xf",
                    new XAttribute("numFmtId", format), new XAttribute("fontId", Append(fonts, font)),
                    new XAttribute("fillId", Append(fills, FillXml(s))), new XAttribute("borderId", Append(borders, border)),
                    new XAttribute("applyNumberFormat", s.IncludeNumber ? 1 : 0), new XAttribute("applyBorder", s.IncludeBorder ? 1 : 0),
                    new XAttribute("applyFont", s.IncludeFont ? 1 : 0), new XAttribute("applyFill", s.IncludePatterns ? 1 : 0),
                    new XAttribute("applyAlignment", s.IncludeAlignment ? 1 : 0), new XAttribute("applyProtection", s.IncludeProtection ? 1 : 0),
                    new XElement(Main + "alignment", new XAttribute("horizontal", StyleNames.Horizontal(s.HorizontalAlignment)),
                        new XAttribute("vertical", StyleNames.Vertical(s.VerticalAlignment)), new XAttribute("textRotation", StyleNames.Rotation(s.Orientation)),
                        new XAttribute("wrapText", s.WrapText ? 1 : 0), new XAttribute("indent", s.IndentLevel), new XAttribute("shrinkToFit", s.ShrinkToFit ? 1 : 0)),
                    new XElement(Main + "protection", new XAttribute("locked", s.Locked ? 1 : 0), new XAttribute("hidden", s.FormulaHidden ? 1 : 0)));
                Append(names, new XElement(Main + "cellStyle", new XAttribute("name", s.Name), new XAttribute("xfId", Append(xfs, xf))));
            }
            if (!numFmts.HasElements) numFmts.Remove();
        }

        private static XElement ColorXml(string name, ColorValue c)
        {
            return c.Index == 0 ? new XElement(Main + name, new XAttribute("rgb", Rgb(c.Bgr)))
                : c.Index == ColorValue.Automatic ? new XElement(Main + name, new XAttribute("auto", 1)) : null;
        }

        private static string Rgb(int bgr)
        {
            return "FF" + (bgr & 0xFF).ToString("X2") + ((bgr >> 8) & 0xFF).ToString("X2") + ((bgr >> 16) & 0xFF).ToString("X2");
        }

        private static XElement EdgeXml(string name, BorderObject edge)
        {
            return edge.Style == null ? new XElement(Main + name) : new XElement(Main + name, new XAttribute("style", edge.Style), ColorXml("color", edge.ColorValue));
        }

        // a solid fill shows its foreground color, which is the interior's Color; other patterns draw PatternColor over it
        private static XElement FillXml(StyleObject s)
        {
            GradientObject g = s.GradientValue;
            if (g != null && s.Pattern >= (int)XlPattern.xlPatternLinearGradient)
            {
                var gradient = new XElement(Main + "gradientFill", g.Stops.Select(stop => new XElement(Main + "stop",
                    new XAttribute("position", stop.Position.ToString(CultureInfo.InvariantCulture)), new XElement(Main + "color", new XAttribute("rgb", Rgb(stop.ColorValue))))));
                if (g.Rectangular)
                {
                    gradient.Add(new XAttribute("type", "path"), new XAttribute("left", g.RectangleLeft), new XAttribute("right", g.RectangleRight),
                        new XAttribute("top", g.RectangleTop), new XAttribute("bottom", g.RectangleBottom));
                }
                else
                {
                    gradient.Add(new XAttribute("degree", g.Degree.ToString(CultureInfo.InvariantCulture)));
                }
                return new XElement(Main + "fill", gradient);
            }
            string pattern = StyleNames.Pattern(s.Pattern);
            bool solid = pattern == "solid";
            return new XElement(Main + "fill", new XElement(Main + "patternFill", new XAttribute("patternType", pattern),
                pattern == "none" ? null : ColorXml("fgColor", solid ? s.FillColor : s.PatternColorValue),
                pattern == "none" || solid ? null : ColorXml("bgColor", s.FillColor)));
        }

        private static IEnumerable<StyleObject> ReadStyles(XDocument xml)
        {
            XElement root = xml.Root;
            Func<string, List<XElement>> list = name => (root.Element(Main + name) ?? new XElement(name)).Elements().ToList();
            List<XElement> fonts = list("fonts"), fills = list("fills"), borders = list("borders"), xfs = list("cellStyleXfs");
            var formats = list("numFmts").ToDictionary(e => (int)e.Attribute("numFmtId"), e => (string)e.Attribute("formatCode"));
            foreach (var kv in BuiltInFormats) formats[kv.Value] = kv.Key;
            foreach (XElement named in list("cellStyles"))
            {
                int id = (int?)named.Attribute("xfId") ?? 0;
                if (named.Attribute("builtinId") != null || id >= xfs.Count) continue;
                XElement xf = xfs[id];
                var s = new StyleObject((string)named.Attribute("name"), false);
                Func<string, bool> flag = n => (string)xf.Attribute(n) != "0" && (string)xf.Attribute(n) != "false";
                s.IncludeNumber = flag("applyNumberFormat"); s.IncludeBorder = flag("applyBorder"); s.IncludeFont = flag("applyFont");
                s.IncludePatterns = flag("applyFill"); s.IncludeAlignment = flag("applyAlignment"); s.IncludeProtection = flag("applyProtection");
                string code;
                // A number format id that is neither in numFmts nor in the small table above reads
                // back as General here. Excel instead maps each built-in id of the spreadsheet
                // format to its own format code.
                s.NumberFormat = formats.TryGetValue((int?)xf.Attribute("numFmtId") ?? 0, out code) ? code : "General";
                ReadFont(s, fonts.ElementAtOrDefault((int?)xf.Attribute("fontId") ?? 0));
                ReadFill(s, fills.ElementAtOrDefault((int?)xf.Attribute("fillId") ?? 0));
                ReadBorder(s, borders.ElementAtOrDefault((int?)xf.Attribute("borderId") ?? 0));
                XElement a = xf.Element(Main + "alignment");
                if (a != null)
                {
                    s.HorizontalAlignment = StyleNames.Horizontal((string)a.Attribute("horizontal") ?? "general");
                    s.VerticalAlignment = StyleNames.Vertical((string)a.Attribute("vertical") ?? "bottom");
                    s.Orientation = StyleNames.Orientation((int?)a.Attribute("textRotation") ?? 0);
                    s.WrapText = Bool(a.Attribute("wrapText"));
                    s.ShrinkToFit = Bool(a.Attribute("shrinkToFit"));
                    s.IndentLevel = (int?)a.Attribute("indent") ?? 0;
                }
                XElement p = xf.Element(Main + "protection");
                s.Locked = p == null || p.Attribute("locked") == null || Bool(p.Attribute("locked"));
                s.FormulaHidden = p != null && Bool(p.Attribute("hidden"));
                yield return s;
            }
        }

        private static bool Bool(XAttribute a)
        {
            return a != null && ((string)a == "1" || (string)a == "true");
        }

        private static void ReadColor(ColorValue c, XElement e, int fallbackIndex)
        {
            // Only an eight-digit rgb attribute is kept. A theme or indexed color reads back as
            // the fallback index here, while Excel keeps such colors.
            string rgb = e == null ? null : (string)e.Attribute("rgb");
            if (rgb != null && rgb.Length == 8)
            {
                int argb = int.Parse(rgb.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                c.Bgr = ((argb & 0xFF) << 16) | (argb & 0xFF00) | ((argb >> 16) & 0xFF);
                c.Index = 0;
            }
            else
            {
                c.Index = fallbackIndex;
            }
        }

        private static void ReadFont(StyleObject s, XElement font)
        {
            if (font == null) return;
            Func<string, bool> has = n => font.Element(Main + n) != null && (string)font.Element(Main + n).Attribute("val") != "0";
            s.Bold = has("b"); s.Italic = has("i"); s.Strikethrough = has("strike"); s.OutlineFont = has("outline"); s.Shadow = has("shadow");
            XElement u = font.Element(Main + "u"), v = font.Element(Main + "vertAlign");
            s.Underline = u == null ? (int)XlUnderlineStyle.xlUnderlineStyleNone : StyleNames.Underline((string)u.Attribute("val") ?? "single");
            s.Superscript = v != null && (string)v.Attribute("val") == "superscript";
            s.Subscript = v != null && (string)v.Attribute("val") == "subscript";
            XElement sz = font.Element(Main + "sz"), name = font.Element(Main + "name");
            if (sz != null) s.FontSize = double.Parse((string)sz.Attribute("val"), CultureInfo.InvariantCulture);
            if (name != null) s.FontName = (string)name.Attribute("val");
            ReadColor(s.FontColor, font.Element(Main + "color"), ColorValue.Automatic);
        }

        private static void ReadFill(StyleObject s, XElement fill)
        {
            XElement gradient = fill == null ? null : fill.Element(Main + "gradientFill");
            if (gradient != null)
            {
                bool rect = (string)gradient.Attribute("type") == "path";
                s.Pattern = (int)(rect ? XlPattern.xlPatternRectangularGradient : XlPattern.xlPatternLinearGradient);
                var g = new GradientObject(rect)
                {
                    Degree = (double?)gradient.Attribute("degree") ?? 0, RectangleLeft = (double?)gradient.Attribute("left") ?? 0,
                    RectangleRight = (double?)gradient.Attribute("right") ?? 0, RectangleTop = (double?)gradient.Attribute("top") ?? 0,
                    RectangleBottom = (double?)gradient.Attribute("bottom") ?? 0,
                };
                g.Stops.Clear();
                foreach (XElement stop in gradient.Elements(Main + "stop"))
                {
                    var c = new ColorValue(0, 0);
                    ReadColor(c, stop.Element(Main + "color"), 0);
                    g.Stops.Add(new ColorStopObject { Position = (double)stop.Attribute("position"), ColorValue = c.Bgr });
                }
                s.GradientValue = g;
                return;
            }
            XElement pf = fill == null ? null : fill.Element(Main + "patternFill");
            string pattern = pf == null ? "none" : (string)pf.Attribute("patternType") ?? "none";
            s.Pattern = StyleNames.Pattern(pattern);
            if (pattern == "solid")
            {
                ReadColor(s.FillColor, pf.Element(Main + "fgColor"), ColorValue.None);
            }
            else if (pattern != "none")
            {
                ReadColor(s.PatternColorValue, pf.Element(Main + "fgColor"), ColorValue.Automatic);
                ReadColor(s.FillColor, pf.Element(Main + "bgColor"), ColorValue.None);
            }
        }

        private static void ReadBorder(StyleObject s, XElement border)
        {
            if (border == null) return;
            string[] names = { "left", "right", "top", "bottom" };
            for (int i = 0; i < 4; i++) ReadEdge(s.Edges[i], border.Element(Main + names[i]));
            if (Bool(border.Attribute("diagonalDown"))) ReadEdge(s.Edges[4], border.Element(Main + "diagonal"));
            if (Bool(border.Attribute("diagonalUp"))) ReadEdge(s.Edges[5], border.Element(Main + "diagonal"));
        }

        private static void ReadEdge(BorderObject edge, XElement e)
        {
            string style = e == null ? null : (string)e.Attribute("style");
            if (style == null || style == "none") return;
            edge.Style = style;
            ReadColor(edge.ColorValue, e.Element(Main + "color"), ColorValue.Automatic);
        }
    }
}
