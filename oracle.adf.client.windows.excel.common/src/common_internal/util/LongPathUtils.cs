using System;
using System.IO;

namespace oracle.adf.client.windows.common_internal.util
{
    /// <summary>File checks that also work for paths longer than the usual limit.</summary>
    public static class LongPathUtils
    {
        private const int MaxPath = 260;
        private const string LongPathPrefix = @"\\?\";

        public static bool FileExists(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (File.Exists(path))
            {
                return true;
            }
            // Windows reaches a long absolute path only through the \\?\ prefix.
            if (path.Length >= MaxPath && Path.DirectorySeparatorChar == '\\' && Path.IsPathRooted(path)
                && !path.StartsWith(LongPathPrefix, StringComparison.Ordinal))
            {
                try
                {
                    return File.Exists(LongPathPrefix + path);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }
    }
}
