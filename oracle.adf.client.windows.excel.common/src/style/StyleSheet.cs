/*
 * Exports the active workbook's styles to an XML file and imports such a file as named styles.
 * Export lets the user pick a file, snapshots every style of the active workbook keyed by name,
 * and writes it with XmlSerializer. Import lets the user pick a file and deserializes it, which
 * fills the dictionary through the Styles setter. It then reports how many styles were found and
 * asks each style to generate its named style. Cancelling either file dialog ends the operation
 * with no further action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Office.Interop.Excel;

using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.common.logging;

namespace oracle.adf.client.windows.excel.common.style
{
  [
    Serializable,
    XmlRoot(ElementName = "adfdi-style-sheet", Namespace = "http://xmlns.oracle.com/adf/desktopintegration")
  ]
  public sealed class StyleSheet
  {
    private string m_version; 
    /// <summary>
    /// Styles keyed by name; the name is the uniqueness rule for both export and import.
    /// </summary>
    private Dictionary<string, ExcelStyle> m_styles = new Dictionary<string, ExcelStyle>();

    private StyleSheet()
    {
    }

    private StyleSheet(Workbook workbook)
    {
      foreach (Style s in workbook.Styles)
      {
        ExcelStyle excelStyle = new ExcelStyle(s);
        // Dictionary.Add throws on a repeated key, so two workbook styles with the same Name would
        // stop the export here.
        m_styles.Add(excelStyle.Name, excelStyle);
      }
    }

    [XmlAttribute] 
    public String Version
    {
      get
      {
        return "11.1.1.4.0 (3291)";
      }
      set
      {
        m_version = value;
      }
    }

    [XmlElement("ExcelStyle")]
    public ExcelStyle[] Styles
    {
      get
      {
        // Returning null when there are no styles means no ExcelStyle elements are serialized.
        if (m_styles == null || m_styles.Count == 0)
          return null;
        ExcelStyle[] styles = new ExcelStyle[m_styles.Values.Count];
        m_styles.Values.CopyTo(styles, 0);
        return styles;
      }
      set
      {
        if (value == null)
          return;
        // Used by XmlSerializer during import. The first style with a given name wins; later
        // duplicates are logged and dropped.
        foreach (ExcelStyle excelStyle in value)
        {
          if (m_styles.ContainsKey(excelStyle.Name))
            Logger.CommonLogger.LogWarning("Import StyleSheet: ignored duplicate name: " + excelStyle.Name);
          else
            m_styles.Add(excelStyle.Name, excelStyle);
        }
      }
    }

    private void GenerateNamedStyles()
    {
      // An empty sheet creates nothing.
      if (m_styles == null || m_styles.Count == 0)
        return;
      foreach (ExcelStyle excelStyle in m_styles.Values)
        excelStyle.GenerateNamedStyle();
    }

    public static void ExportStyles()
    {
      String filePath;
      if (!TryChooseExportFile(out filePath))
        return;

      // The snapshot is taken only after a file was chosen, from whichever workbook is active at
      // that moment.
      StyleSheet styleSheet = new StyleSheet(ClientContext.Application.ActiveWorkbook);

      TextWriter writer = null;
      try
      {
        writer = new StreamWriter(filePath); 
        XmlSerializer serializer = new XmlSerializer(typeof(StyleSheet));
        serializer.Serialize(writer, styleSheet);
        writer.Close();
      }
      finally
      {
        if (writer != null)
          writer.Close();
      }
    }

    private static bool TryChooseExportFile(out String filePath)
    {
      // Returns false with a null path when the user does not confirm with OK; the dialog is owned
      // by the add-in's parent window.
      using (SaveFileDialog saveFileDialog = new SaveFileDialog())
      {
        saveFileDialog.Title = "Choose Style Sheet As";
        saveFileDialog.Filter = "XML files (*.xml)|*.xml";
        saveFileDialog.FilterIndex = 1;
        saveFileDialog.RestoreDirectory = true;
        saveFileDialog.AddExtension = true;
        DialogResult result = saveFileDialog.ShowDialog(ParentWindow.GetInstance);
        if (result == DialogResult.OK)
        {
          filePath = saveFileDialog.FileName;
          return true;
        }
        filePath = null;
        return false;
      }
    }

    private int Count
    {
      get
      {
        return m_styles.Count;
      }
    }

    public static void ImportStyleSheet()
    {
      String filePath;
      if (!TryChooseImportFile(out filePath))
        return;
      StyleSheet styleSheet = Deserialize(filePath);
      // The count shown is after duplicate names were dropped by the Styles setter.
      MsgUtils.Alert("Found " + styleSheet.Count + " styles", "Import Styles", MessageBoxIcon.Asterisk);
      styleSheet.GenerateNamedStyles();
    }

    private static bool TryChooseImportFile(out String filePath)
    {
      using (OpenFileDialog openFileDialog = new OpenFileDialog())
      {
        openFileDialog.Title = "Choose Style Sheet to Import";
        openFileDialog.Filter = "XML files (*.xml)|*.xml";
        openFileDialog.FilterIndex = 1;
        openFileDialog.RestoreDirectory = true;
        openFileDialog.Multiselect = false;
        DialogResult result = openFileDialog.ShowDialog(ParentWindow.GetInstance);
        if (result == DialogResult.OK)
        {
          filePath = openFileDialog.FileName;
          return true;
        }
        filePath = null;
        return false;
      }
    }

    /// <summary>
    /// The reader is closed in the finally block even if deserialization throws.
    /// </summary>
    private static StyleSheet Deserialize(String filePath)
    {
      TextReader reader = null;
      try
      {
        reader = new StreamReader(filePath);
        XmlSerializer serializer = new XmlSerializer(typeof(StyleSheet));
        return (StyleSheet) serializer.Deserialize(reader);
      }
      finally
      {
        if (reader != null)
          reader.Close();
      }
    }

  }
}
