using System;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Turns values into the text shown to the user.
    /// </summary>
    static class FormatManager
    {
        private static readonly string[] Units = { "bytes", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// A size in the largest unit under which it is at least 1, e.g. "1.5 MB"; with
        /// <paramref name="showBytes"/> the exact count follows, and <paramref name="compact"/>
        /// leaves out the space before the unit.
        /// </summary>
        internal static string FormatByteToString(long bytes, bool showBytes, bool compact)
        {
            double value = bytes;
            var unit = 0;

            while (Math.Abs(value) >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            var text = value.ToString(unit == 0 ? "0" : "0.#", CultureInfo.CurrentCulture) + (compact ? string.Empty : " ") + Units[unit];
            return showBytes && unit > 0 ? text + " (" + bytes.ToString("N0", CultureInfo.CurrentCulture) + " bytes)" : text;
        }
    }
}
