using System;

using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Core;

using oracle.adf.client.windows.common.logging;

namespace oracle.adf.client.windows.excel.common
{
  /// <summary>
  /// Provides addin configuration information.
  /// </summary>
  public static class AddinConfiguration
  {
    //the same name must appear in both the add-ins; don't add versioning so that we'll
    //always have continuity
    public const string AdfdiExcelProductName = 
      "Oracle ADF 11g Desktop Integration Add-in for Excel";
    /// <summary>
    /// The designer uses the shared product name; only the runtime has a distinct one.
    /// </summary>
    private const string AdfdiExcelProductNameDesigner =
      AdfdiExcelProductName;
    private const string AdfdiExcelProductNameRuntime =
      "Oracle ADF 11g Desktop Integration Runtime Add-in for Excel";

    /// <summary>
    /// The id we give to the add-in designer.
    /// </summary>
    public const string AdfdiExcelAddinIdDesigner = "adfdi-excel-addin";

    /// <summary>
    /// The id we give to the add-in runtime.
    /// </summary>
    public const string AdfdiExcelAddinIdRuntime = "adfdi-excel-addin-runtime";

    /// <summary>
    /// Indicates the which assembly this is.
    /// </summary>
    public static AddinEdition Edition
    {
      get
      {
        // This build always reports Designer, so GetAddinVersionString returns primaryVersion
        // unchanged here.
        return AddinEdition.Designer;
      }
    }

    /// <summary>
    /// The design tools (designer ribbon, editors) come with the designer edition only.
    /// </summary>
    public static bool DesignToolsEnabled
    {
      get { return Edition == AddinEdition.Designer; }
    }

    /// <summary>
    /// Writes the add-in's edition and id to the log.
    /// </summary>
    public static void LogConfiguration()
    {
      Logger.CommonLogger.LogInfo("Add-in edition: {0}, id: {1}, design tools: {2}", Edition,
        Edition == AddinEdition.Runtime ? AdfdiExcelAddinIdRuntime : AdfdiExcelAddinIdDesigner, DesignToolsEnabled);
    }

    /// <summary>
    /// Simple method to inspect add-ins to determine if more than one version is
    /// installed.
    /// </summary>
    public static bool AreMultipleEditionsInstalled(Microsoft.Office.Interop.Excel.Application application)
    {
      bool result = false;

      int installedCount = 0;

      // Only connected add-ins whose ProgId equals either id, ignoring case, are counted.
      // Disconnected ones are logged but never counted.
      foreach (COMAddIn addin in application.COMAddIns)
      {
        string pid = addin.ProgId; 
        bool connected = addin.Connect;
        Logger.CommonLogger.LogVerbose("Found addin: connected={0} ProgId={1} Description={2}",
          connected, pid, addin.Description);
        if (connected)
        {
          if ((String.Equals(AdfdiExcelAddinIdDesigner, pid, StringComparison.OrdinalIgnoreCase))
            ||
              (String.Equals(AdfdiExcelAddinIdRuntime, pid, StringComparison.OrdinalIgnoreCase)))
          {
            installedCount++;
          }
        }
      }

      // Two or more matches means both editions are loaded together.
      result = (installedCount >= 2);

      return result;
    }

    /// <summary>
    /// Provides a common way to calculate this string.
    /// </summary>
    public static string GetAddinVersionString(string primaryVersion)
    {
      if (Edition == AddinEdition.Runtime)
      {
        // For example, "2.0" becomes "2.0 Runtime".
        return String.Format("{0} {1}", primaryVersion, AddinEdition.Runtime.ToString());
      }
      return primaryVersion;
    }

  }
}
