/*
 * Holds the texts stored in the first cell of each metadata row, which the cache manager matches
 * when it loads and writes rows; stored rows depend on these exact values. PostNorthStarTypes and
 * its count expose a private list that starts empty.
 */
using System.Collections.Generic;

namespace oracle.adf.client.windows.excel.common.compdef.cache {
    /// <summary>
    ///  Enumeration of CompDefCacheTypes
    /// </summary>
    internal static class CompDefCacheType {
        internal const string Workbook = "Workbook";
        internal const string Worksheet = "Worksheet";
        internal const string CellInputText = "CellInputText";
        internal const string CellInputDate = "CellInputDate";
        internal const string CellOutputText = "CellOutputText";
        internal const string Image = "Image";
        internal const string CellLabel = "CellLabel";
        /// <summary>
        /// The stored text differs from the member name, so rows hold "CellListOfValues".
        /// </summary>
        internal const string CellList = "CellListOfValues";
        internal const string Button = "Button";
        internal const string ReadOnlyTreeTable = "ReadOnlyTreeTable";
        internal const string Table = "Table";
        internal const string ComponentXml = "ComponentXml";

        private static List<string> s_postNorthStarTypes = new List<string>();
        internal static IEnumerable<string> PostNorthStarTypes {
            get {
                return s_postNorthStarTypes;
            }
        }

        internal static int PostNorthStarTypesCount {
            get { 
                return s_postNorthStarTypes.Count; 
            }
        }
    }
}
