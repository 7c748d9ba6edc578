/*
 * Small path helpers built on System.IO.Path. Most forward directly to Path, while CombinePaths
 * and AddBackslash adjust separators first and GetParentDirectory splits on the last backslash.
 */
using System;
using System.IO;

namespace OperatingSystemDependencies.Libraries
{
    internal static class PathLibrary
    {
        /// <summary>
        /// Makes sure there is one separator at the join: path1 gets a trailing separator, and one
        /// leading separator is dropped from path2 so that Path.Combine does not treat path2 as
        /// rooted and discard path1. Example: C:\a and \b give C:\a\b.
        /// </summary>
        internal static string CombinePaths(string path1, string path2)
        {
            string separator = Path.DirectorySeparatorChar.ToString();

            if (path1.EndsWith(separator, StringComparison.OrdinalIgnoreCase) == false)
            {
                path1 = path1 + separator;
            }

            if (path2.StartsWith(separator, StringComparison.OrdinalIgnoreCase))
            {
                path2 = path2.Substring(1);
            }

            return Path.Combine(path1, path2);
        }

        internal static string GetFileNameFromPath(string path)
        {
            return Path.GetFileName(path);
        }

        internal static string GetDirectoryNameFromPath(string path)
        {
            return Path.GetDirectoryName(path);
        }

        internal static string GetFileNameWithoutExtension(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Cuts at the last backslash. A path with no backslash, or whose only backslash is at
        /// index 0, yields an empty string.
        /// </summary>
        internal static string GetParentDirectory(string path)
        {
            return StringLibrary.GetStringBeforeLastOccurrenceOfString(path, "\\", ReturnExpressionIfDelimiterNotFound.No);
        }

        /// <summary>
        /// Appends the separator only when it is missing; null or empty input becomes just the
        /// separator.
        /// </summary>
        internal static string AddBackslash(string folderFullName)
        {
            string folderFixedFullName;

            string separator = Path.DirectorySeparatorChar.ToString();

            folderFixedFullName = String.IsNullOrEmpty(folderFullName)
                || !folderFullName.EndsWith(separator, StringComparison.Ordinal) ? folderFullName + separator : folderFullName;

            return folderFixedFullName;
        }
    }
}
