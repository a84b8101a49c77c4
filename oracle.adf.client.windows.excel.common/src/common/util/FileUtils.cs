using System;
using System.IO;

namespace oracle.adf.client.windows.common.util
{
    public static class FileUtils
    {
        /// <summary>A path as Java writes it: every backslash becomes a forward slash.</summary>
        public static string NormalizeJavaPath(string path)
        {
            return path == null ? null : path.Replace('\\', '/');
        }

        /// <summary>
        /// The second path under the first; an empty part gives the other one, and a rooted
        /// second path stands alone.
        /// </summary>
        public static string CombinePaths(string basePath, string path)
        {
            if (string.IsNullOrEmpty(basePath))
            {
                return path;
            }
            if (string.IsNullOrEmpty(path))
            {
                return basePath;
            }
            return Path.Combine(basePath, path);
        }

        public static string Combine(string basePath, string path)
        {
            return CombinePaths(basePath, path);
        }
    }
}
