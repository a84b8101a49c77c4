/*
 * Copies an Excel cell fill into serializable objects and writes it back to an Interior. The
 * ExcelInterior constructor reads the Pattern first. A linear or rectangular gradient pattern
 * captures only that gradient, while any other pattern captures Color and PatternColor with their
 * color indexes. Apply follows the same three-way branch, so a snapshot restores exactly the parts
 * it captured. Gradients keep at most two color stops, and ExcelProtection separately copies a
 * Style's Locked and FormulaHidden flags.
 */
using System;
using Microsoft.Office.Interop.Excel;
using System.Drawing;
using System.Xml.Serialization;
using oracle.adf.client.windows.common.logging;
using System.Windows.Forms;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.workbook;

namespace oracle.adf.client.windows.excel.common.style
{
  [Serializable]
  public sealed class ExcelInterior
  {

    public ExcelRectangularGradient RectangularGradient;
    public ExcelLinearGradient LinearGradient;
    public ExcelColor PatternColor;
    public ExcelColor Color;
    public XlPattern Pattern = XlPattern.xlPatternAutomatic;

    [Serializable]
    public class ExcelGradient
    {
      public ExcelColorStop ColorStop1;
      public ExcelColorStop ColorStop2;

      protected ExcelGradient()
      {
      }

      /// <summary>
      /// Excel's ColorStops collection is indexed from 1. A count of 0 leaves both stops null, and
      /// stops beyond the second are not kept.
      /// </summary>
      protected void ReadColors(ColorStops colorStops)
      {
        int count = colorStops.Count;
        if (count >= 1)
          ColorStop1 = new ExcelColorStop(colorStops[1]);
        if (count >= 2)
          ColorStop2 = new ExcelColorStop(colorStops[2]);
      }

      /// <summary>
      /// Clearing first makes the target hold only the saved stops; a null stop is skipped, so a
      /// one-stop snapshot restores one stop.
      /// </summary>
      internal void Apply(ColorStops colorStops)
      {
        colorStops.Clear();
        if (ColorStop1 != null)
          ColorStop1.Apply(colorStops);
        if (ColorStop2 != null)
          ColorStop2.Apply(colorStops);
      }
    }


    [Serializable]
    public sealed class ExcelLinearGradient : ExcelGradient
    {
      public double Degree;

      private ExcelLinearGradient()
      {
      }

      internal ExcelLinearGradient(LinearGradient linearGradient)
      {
        Degree = linearGradient.Degree;
        ReadColors(linearGradient.ColorStops);
      }

      internal void Apply(LinearGradient linearGradient)
      {
        linearGradient.Degree = Degree;
        base.Apply(linearGradient.ColorStops);
      }
    }

    [Serializable]
    public sealed class ExcelRectangularGradient : ExcelGradient
    {
      public double Bottom;
      public double Top;
      public double Left;
      public double Right;

      private ExcelRectangularGradient()
      {
      }

      internal ExcelRectangularGradient(RectangularGradient rectGradient)
      {
        Bottom = rectGradient.RectangleBottom;
        Top = rectGradient.RectangleTop;
        Left = rectGradient.RectangleLeft;
        Right = rectGradient.RectangleRight;
        ReadColors(rectGradient.ColorStops);
      }

      internal void Apply(RectangularGradient rectGradient)
      {
        rectGradient.RectangleBottom = Bottom;
        rectGradient.RectangleTop = Top;
        rectGradient.RectangleLeft = Left;
        rectGradient.RectangleRight = Right;
        base.Apply(rectGradient.ColorStops);
      }
    }

    private ExcelInterior()
    {
    }

    public ExcelInterior(Interior interior)
    {
      // Exactly one of LinearGradient, RectangularGradient or the Color/PatternColor pair is
      // filled, chosen by this pattern.
      Pattern = (XlPattern)interior.Pattern;
      if (Pattern == XlPattern.xlPatternLinearGradient)
        LinearGradient = new ExcelLinearGradient((LinearGradient)interior.Gradient);
      else if (Pattern == XlPattern.xlPatternRectangularGradient)
        RectangularGradient = new ExcelRectangularGradient((RectangularGradient)interior.Gradient);
      else
      {
        Color = new ExcelColor(interior.Color, interior.ColorIndex);
        PatternColor = new ExcelColor(interior.PatternColor, interior.PatternColorIndex);
      }
    }
   
    internal void Apply(Interior interior)
    {
      if (Pattern == XlPattern.xlPatternLinearGradient)
      {
        // Pattern is written before Gradient is read so that the interior reports a gradient of
        // the kind the cast expects.
        interior.Pattern = Pattern;
        LinearGradient.Apply((LinearGradient)interior.Gradient);
      }
      else if (Pattern == XlPattern.xlPatternRectangularGradient)
      {
        interior.Pattern = Pattern;
        RectangularGradient.Apply((RectangularGradient)interior.Gradient);
      }
      else
      {
        // A color that was never captured is written as ExcelColor.None.
        interior.Pattern = Pattern;
        (PatternColor == null ? ExcelColor.None : PatternColor).Apply(typeof(Interior), interior, "PatternColor");
        (Color == null ? ExcelColor.None : Color).Apply(typeof(Interior), interior, "Color");
      }
    }
  }

  [Serializable]
  public sealed class ExcelColorStop
  {
    public double Position;
    public ExcelColor Color;

    private ExcelColorStop()
    {
    }

    internal ExcelColorStop(ColorStop colorStop)
    {
      Color = new ExcelColor(colorStop.Color);
      Position = colorStop.Position;
    }

    internal void Apply(ColorStops colorStops)
    {
      // The stop is created at the saved Position, and then its color is set from the saved value.
      ColorStop colorStop = colorStops.Add(Position);
      colorStop.Color = Color.ColorValues.ExcelColorValue;
    }
  }

  [Serializable]
  public sealed class ExcelProtection
  {
    [XmlAttribute("locked")]
    public Boolean Locked;
    [XmlAttribute("hidden")]
    public Boolean Hidden;

    private ExcelProtection()
    {
    }

    public ExcelProtection(Style style)
    {
      Locked = style.Locked;
      Hidden = style.FormulaHidden;
    }

    internal void Apply(Style style)
    {
      style.Locked = Locked;
      style.FormulaHidden = Hidden;
    }
  }

}
