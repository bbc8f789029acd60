using System;

namespace Daldevel.Utils
{
    public static class VersionUtils
    {
        /// <summary>
        /// True when the text is a version such as "2021.1.0.0".
        /// </summary>
        public static bool IsValid(string version) => Version.TryParse(version, out _);
    }
}
