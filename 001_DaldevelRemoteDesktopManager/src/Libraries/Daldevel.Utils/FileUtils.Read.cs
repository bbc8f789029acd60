using System.IO;

namespace Daldevel.Utils
{
    public static partial class FileUtils
    {
        public static byte[] ReadAllBytes(string path) => File.ReadAllBytes(path);
    }
}
