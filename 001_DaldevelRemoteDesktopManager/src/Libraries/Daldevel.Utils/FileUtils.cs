/*
 * Joins two path parts, treating a null part as empty text.
 */
using System.IO;

namespace Daldevel.Utils
{
    public static partial class FileUtils
    {
        public static string Combine(string path1, string path2) => Path.Combine(path1 ?? string.Empty, path2 ?? string.Empty);
    }
}
