using System;

namespace CommonHelperCSharp
{
    /// <summary>
    /// Analyse file name, path, etc...
    /// </summary>
    public class FileAnalyser
    {
        /// <summary>
        /// Get file suffix of open-file path: C:\1.log.
        /// </summary>
        /// <param name="_filePath">File absolute path</param>
        /// <returns>return "log"</returns>
        public static string GetPostAffix(string _filePath)
        {
            // With no dot, LastIndexOf returns -1 and the whole path is returned; a dot inside a
            // folder name also counts.
            int postAffix = _filePath.LastIndexOf('.');
            // For C:\1.log the dot is at index 4, so 8 - 4 - 1 = 3 characters, "log", are taken.
            return _filePath.Substring(postAffix + 1, _filePath.Length - postAffix - 1);
        }

        /// <summary>
        /// Get file name.
        /// </summary>
        /// <param name="_filePath">File absolute path with suffix</param>
        /// <param name="_bExcludePostAffix">Whether use flag</param>
        /// <returns></returns>
        public static string GetFileName(string _filePath, bool _bExcludePostAffix = false)
        {
            if (_bExcludePostAffix)
            {
                int prefix = _filePath.LastIndexOf('\\');
                int postfix = _filePath.LastIndexOf('.');
                // A dot before the last backslash belongs to a folder, so the name is taken to the
                // end of the string.
                if (postfix <= prefix)
                    postfix = _filePath.Length;
                // For C:\a\1.log the backslash is at 4 and the dot at 6, giving Substring(5, 1) =
                // "1".
                return _filePath.Substring(prefix + 1, postfix - prefix - 1);
            }

            // Only backslashes split the path; forward slashes are kept as part of the name.
            int index = _filePath.LastIndexOf('\\');
            return _filePath.Substring(index + 1, _filePath.Length - index - 1);
        }
    }
}
