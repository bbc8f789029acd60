using System.IO;

namespace Daldevel.Utils
{
    public static partial class FileUtils
    {
        /// <summary>
        /// The size of the file in bytes; 0 when there is no such file.
        /// </summary>
        public static long GetFileSize(string path) => File.Exists(path) ? new FileInfo(path).Length : 0;

        /// <summary>
        /// The content of the file; no data (null) when there is no such file.
        /// </summary>
        public static byte[] ReadAllBytes(string path) => File.Exists(path) ? File.ReadAllBytes(path) : null;
    }
}
