using System;
using System.IO;
using System.Windows.Forms;

using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.common;

namespace oracle.adf.client.windows.excel.common.compdef
{
  /// <summary>
  /// Utility methods for editing properties in the property editor (UITypeEditor 
  /// for the ApplicationHomeFolder and WebPagesFolder).
  /// 
  /// Both properties and related utilities have files on disk, which is always a
  /// platform dependent concern, so we dynamically determine the directory separator
  /// char.
  /// </summary>
  public static class FolderPropUtils
  {
    /// <summary>
    /// Check that the given folder is reasonable to expect to contain WebPages.
    /// </summary>
    /// <remarks>Namespaced here rather than in CompDefUtils to avoid confusion with
    /// ApplicationHomeFolder checks.</remarks>
    internal static bool CanEditRelativeFolder(String propName, String ahFolder)
    {
      // Both null/empty and a path that does not exist on disk are rejected, and the user is
      // warned before any folder dialog opens.
      if (string.IsNullOrEmpty(ahFolder) || !Directory.Exists(ahFolder))
      {
        // The warning always names ApplicationHomeFolder, because relative folders are resolved
        // against it, while the dialog title carries the property being edited.
        MsgUtils.Alert(StringHelper.SafeFormat(PropertyEditorResources.AppHomeInvalidWarning, "ApplicationHomeFolder"), propName, MessageBoxIcon.Warning);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Check the ApplicationHomeFolder property (ADFc files location), possibly allowing
    /// the user to edit the value.  This step may or may not be optional, also
    /// depending on if we're about to take a subsequent action.
    /// </summary>
    public static bool ValidateApplicationHome(ref string ahFolder)
    {
      // Null, empty and non-existent folders all count as invalid; a valid folder returns true
      // without touching ahFolder.
      if (string.IsNullOrEmpty(ahFolder) || !Directory.Exists(ahFolder))
      {
        // Answering No keeps the current value and reports failure; only Yes leads to the folder
        // picker.
        if (DialogResult.No == MsgUtils.Message(ExcelXmlResources.EditorsNeedValidApphome,
          "ApplicationHomeFolder",
          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
          return false;
        // user wants to edit/validate
        String title = ExcelXmlResources.EditorsChooseApphomeTitle;
        // The picker starts with no initial path because the current value is already known to be
        // unusable.
        String dir = ChooseFolder(string.Empty, title);
        // Null means the user cancelled the dialog; ahFolder is left unchanged in that case.
        if (null == dir)
          return false;
        // store the updated path and return success
        ahFolder = dir;
      }
      return true;
    }


    /// <summary>
    /// Check the WebPagesFolder property (WebPages location relative to the ApplicationHomeFolder),
    /// possibly allowing the user to edit the value.  This step may or may not be optional,
    /// depending on if we're about to take a subsequent action.
    /// </summary>
    /// <remarks>This step must be executed after ApplicationHomeFolder has been validated</remarks>
    public static bool ValidateWebPagesFolder(Workbook workbook, String ahFolder, ref String wpFolder,
      bool promptIfInvalid)
    {
      // Starts false so that an empty wpFolder counts as invalid without a disk check.
      bool isValid = false;

      // first check the simple case -- is the given setting valid
      if (!String.IsNullOrEmpty(wpFolder))
      {
        // wpFolder is relative; it is resolved against ahFolder, so ahFolder must already be
        // validated. For example "C:\\App" plus "public_html" is checked as
        // "C:\\App\\public_html".
        String fullPath = Path.Combine(ahFolder, wpFolder);
        isValid = Directory.Exists(fullPath);
      }

      // should we prompt; only prompt if caller wants us to and the value is invalid
      if (!isValid && promptIfInvalid)
      {
        // The prompt appears only when the value is invalid and the caller asked for it; answering
        // No reports failure and leaves wpFolder unchanged.
        if (DialogResult.No == MsgUtils.Message(PropertyEditorResources.WebpagefolderInvalidWarning, "WebPagesFolder",
          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
          return false;
        // let the user edit/validate
        String wpPath = EditFolderRelativeToAppHome("WebPagesFolder", workbook, String.Empty);
        // Null covers cancel, an unusable ApplicationHomeFolder, and a selection outside
        // ApplicationHomeFolder.
        if (null == wpPath)
          return false;
        // The value written back is relative to ApplicationHomeFolder, not the absolute path the
        // user picked.
        wpFolder = wpPath;
        // success; caller can look at wpFolder to get new value.
        return true;
      }
      // return true if the original value was OK
      // false if the original value was not ok and we didn't prompt (meaning caller wants us
      // to not prompt and return an indication that no save happened).
      return isValid;
    }


    /// <summary>
    /// Display a folder browser dialog, defaulting to a given root, allowing the user to choose
    /// a folder; return the selected dir, or null if user changed her mind (cancel).
    /// </summary>
    public static String ChooseFolder(String initialPath, String prompt)
    {
      // The dialog is disposed in finally, so the handle is released even when ShowDialog throws.
      FolderBrowserDialog fbd = new FolderBrowserDialog();
      try
      {
        fbd.SelectedPath = initialPath;
        fbd.Description = prompt;
        // Creating a new folder is turned off, so the user can only pick folders that already
        // exist.
        fbd.ShowNewFolderButton = false;

        // Returns null on any result other than OK, which callers treat as cancel.
        return (DialogResult.OK == fbd.ShowDialog(ParentWindow.GetInstance)) ? fbd.SelectedPath : null;        
      }
      finally
      {
        fbd.Dispose();
      }
    }


    /// <summary>
    /// Edit the value of a folder-named property based on the worksheet's ApplicationHomeFolder
    /// setting, setting the new value in the given workbook.
    /// </summary>
    internal static String EditFolderRelativeToAppHome(String propName, Workbook workbook, String value)
    {
      // should not be null for normal execution
      if (null == workbook)
        return null;

      // start at apphome root
      String ahFolder = workbook.ApplicationHomeFolder;
      // ahFolder is checked before the dialog so a relative path is never built against a missing
      // root.
      if (!CanEditRelativeFolder(propName, ahFolder))
        return null;

      // Only WebPagesFolder has a dedicated title; any other property name gets an empty prompt.
      String prompt = GetDialogPrompt(propName); 

      // Starts the dialog at the current folder when it exists, otherwise at
      // ApplicationHomeFolder.
      String path = ChooseFolder(GetInitialPath(workbook, value), prompt);
      if (path == null)
        return null; // user signalled cancel/don't change
      // validate selection
      String relativePath = MakeRelativePath(propName, ahFolder, path);
      if (null == relativePath)
        return null;
      return relativePath;
    }


    /// <summary>
    /// Simple checking for null, ordinal ignore case compare.
    /// </summary>
    private static bool IsChildFolder(String parent, String child)
    {
      // Null or empty on either side is never treated as parent and child.
      if ((String.IsNullOrEmpty(parent)) || (String.IsNullOrEmpty(child)))
        return false;

      // This is a case-insensitive prefix test that also requires a separator after the parent,
      // so "C:\\App" does not match "C:\\AppOther".
      if (!child.StartsWith(parent, StringComparison.OrdinalIgnoreCase))
        return false;
      return child.Length == parent.Length || parent.EndsWith(DirectorySepStr)
        || child.Substring(parent.Length).StartsWith(DirectorySepStr);
    }


    /// <summary>
    /// Check for nulls before doing the substring op.
    /// </summary>  
    private static String GetPathRelativeToParent(String parent, String child)
    {
      // child.Length below parent.Length would make Substring throw, so that case returns null
      // instead.
      if ((String.IsNullOrEmpty(parent)) || (String.IsNullOrEmpty(child)) || (child.Length < parent.Length))
        return null;

      // Drops the parent prefix and then the separators after it, for example "C:\\App\\web" with
      // parent "C:\\App" gives "web".
      return RemoveLeadingSeps(child.Substring(parent.Length));
    }


    /// <summary>
    /// Remove ALL leading directory seps, so the resulting path is no longer
    /// rooted.  This method is only called after we verify that the given path
    /// is a child of a parent dir; that implies that no useful information is
    /// destroyed.
    /// </summary>
    private static String RemoveLeadingSeps(String filepath)
    {
      // An empty remainder means the child is the parent itself; it maps to an empty relative
      // path, not null.
      if (String.IsNullOrEmpty(filepath))
        return String.Empty;

      String result = filepath;
      // Loops so that doubled separators are removed too, leaving a path that is not rooted.
      while (result.StartsWith(DirectorySepStr))
      {
        result = result.Remove(0, DirectorySepLen);
      }
      return result;
    }


    /// <summary>
    /// Given the worksheet's ApplicationHomeFolder, the current user selection, and the
    /// original RELATIVE path as stored in the worksheet, construct the appropriate
    /// relative path for the newly selected property value.   If the process cannot proceed,
    /// return null.
    /// </summary>
    private static String MakeRelativePath(String propName, String ahFolder, String selectedPath)
    {
      // normal case - selected path is a child of apphome
      if (null != ahFolder && IsChildFolder(ahFolder, selectedPath))
      {
        // May return an empty string when the user picks ApplicationHomeFolder itself.
        return GetPathRelativeToParent(ahFolder, selectedPath);
      }
      // A selection outside ApplicationHomeFolder cannot be stored as a relative path, so the user
      // is warned and null is returned.
      MsgUtils.Alert(PropertyEditorResources.NeedRelativeFolderWarning, propName, MessageBoxIcon.Warning);
      return null;
    }


    /// <summary>
    /// Returns null when no ApplicationHomeFolder is set; the dialog then starts with no
    /// preselected folder.
    /// </summary>
    private static String GetInitialPath(Workbook workbook, String curValue)
    {
      String apphome = workbook.ApplicationHomeFolder;
      if (String.IsNullOrEmpty(apphome))
        return null;

      if (!String.IsNullOrEmpty(curValue))
      {
        String existingPath = Path.Combine(apphome, curValue);
        if (Directory.Exists(existingPath))
          return existingPath;
      }
      return apphome;
    }

    /// <summary>
    /// Compared with Equals, which is ordinal and case-sensitive; a null propName would throw.
    /// </summary>
    private static String GetDialogPrompt(String propName)
    {
      if (propName.Equals("WebPagesFolder"))
      {
        return ExcelXmlResources.EditorsChooseWebpagesTitle;
      }
      return String.Empty;
    }

    /// <summary>
    /// Built from the platform separator instead of a literal so that prefix stripping follows the
    /// host file system.
    /// </summary>
    private static readonly String DirectorySepStr = new string(Path.DirectorySeparatorChar, 1);
    private static readonly int DirectorySepLen = DirectorySepStr.Length;
  }
}
