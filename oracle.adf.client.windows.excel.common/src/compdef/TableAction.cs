using System.Collections.Generic;
using System;
using System.Linq;

namespace oracle.adf.client.windows.excel.common.compdef
{
    /// <summary>
    /// Static wrapper class for the table-component action list (context menu actions).
    /// </summary>
    public static class TableAction
    {
        /// <summary>
        /// These strings are the action names a workbook invokes. Renaming one changes which name
        /// is accepted.
        /// </summary>
        public const string Download = "Download";                                  // upload + download
        public const string Upload = "Upload";
        public const string UploadAllOrNothing = "UploadAllOrNothing";      // UpSync strict no failure
        public const string DeleteFlaggedRows = "DeleteFlaggedRows";
        public const string FlagAllRows = "FlagAllRows";
        public const string UnflagAllRows = "UnflagAllRows";
        public const string DownloadFlaggedRows = "DownloadFlaggedRows";
        public const string RowUpSync = "RowUpSync";                              // Event Driven up sync with error display
        public const string RowUpSyncNoFail = "RowUpSyncNoFail";           // strict no failure
        public const string RowDownSync = "RowDownSync";                      // includes refresh-cached-attr, delete-flagged, etc
        public const string ClearCachedRowAttributes = "ClearCachedRowAttributes";
        public const string DownloadForInsert = "DownloadForInsert";
        public const string MarkAllRowsChanged = "MarkAllRowsChanged";
        public const string MarkAllRowsUnchanged = "MarkAllRowsUnchanged";
        public const string Initialize = "Initialize";
        public const string DisplayRowErrors = "DisplayRowErrors";
        public const string DisplayTableErrors = "DisplayTableErrors";

        /// <summary>
        /// This is the fixed list used for Table. Its order is alphabetical, not the order of the
        /// declarations above. ResizeColumns is declared further down, but as a const it is already
        /// set when this initializer runs.
        /// </summary>
        private static readonly List<string> TableActionList = new List<string>()
        {
            ClearCachedRowAttributes,
            DeleteFlaggedRows,
            DisplayRowErrors,
            DisplayTableErrors,
            Download,
            DownloadFlaggedRows,
            DownloadForInsert,
            FlagAllRows,
            Initialize,
            MarkAllRowsChanged,
            MarkAllRowsUnchanged,
            ResizeColumns,
            RowDownSync,
            RowUpSync,
            RowUpSyncNoFail,
            UnflagAllRows,
            Upload,
            UploadAllOrNothing
        };

        /// <summary>
        /// Read-only tree tables get only Download.
        /// </summary>
        private static readonly List<string> ReadOnlyTableActionList = new List<string>()
        {
            Download
        };

        /// <summary>
        /// Returns the appropriate list of view actions based on the passed-in type of table.
        /// Note that since it is possible for developers to change the action mapping in global design time
        /// properties, we use a fixed list of action names for consistency.
        /// </summary>
        public static IEnumerable<string> GetActions(System.Type type)
        {
            // Types are matched exactly, so a subclass of Table or ReadOnlyTreeTable falls through
            // to the exception.
            if (type == typeof(Table))
            {
                return TableActionList;
            }
            if (type == typeof(ReadOnlyTreeTable))
            {
                return ReadOnlyTableActionList;
            }
            // Any other type throws. If type is null, type.ToString() throws a
            // NullReferenceException instead.
            throw new NotSupportedException(type.ToString());
        }

        /// <summary>
        /// Returns null for null, empty or whitespace names, and for every action except
        /// DeleteFlaggedRows. The comparison is ordinal and case-sensitive.
        /// </summary>
        internal static ComponentActionOptions GetDefaultOptionsInstance(string tableActionName)
        {
            if (string.IsNullOrWhiteSpace(tableActionName))
                return null;
            if (DeleteFlaggedRows.Equals(tableActionName))
                return new DeleteFlaggedRowsOptions();
            return null;    // no other default options mandated for pure context menu action items
        }

        internal static bool IsValidTableAction(string actionName)
        {
            return TableActionHashSet.Contains(actionName);
        }

        internal static bool IsValidRotAction(string actionName)
        {
            // Checks the read-only list, so the only name that passes is "Download".
            return ReadOnlyTableActionList.Contains(actionName);
        }

        // defined after north-star release
        public const string ResizeColumns = "ResizeColumns";    // on width=fit-to-window, do resize if screen resolution changed

        /// <summary>
        /// Built lazily from TableActionList on first use. The null check is not synchronized, so
        /// concurrent first calls may each build a set. Every set built has the same contents.
        /// </summary>
        private static HashSet<string> s_tableActionHashSet;
        private static HashSet<string> TableActionHashSet
        {
            get
            {
                if (s_tableActionHashSet == null)
                    s_tableActionHashSet = new HashSet<string>(TableActionList);
                return s_tableActionHashSet;
            }
        }

        /// <summary>
        /// Backed by a list that starts empty and is never added to here.
        /// </summary>
        internal static IEnumerable<string> PostNorthStarMethods { get { return s_postNorthStarMethods; } }

        internal static int PostNorthStarMethodsCount { get { return s_postNorthStarMethods.Count; } }
        private static List<string> s_postNorthStarMethods = new List<string>() { };


    } // class
}
