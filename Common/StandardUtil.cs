using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Common
{
    public static class StandardUtil
    {
        /// <summary>
        /// Yields the files of folder whose name ends with extension, in ordinal order of name, so
        /// that callers see the same order on every file system.
        /// </summary>
        public static IEnumerable<string> FileIterator(string folder, string extension)
        {
            return Directory.EnumerateFiles(folder)
                .Where(x => x.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x, StringComparer.Ordinal);
        }
    }
}
