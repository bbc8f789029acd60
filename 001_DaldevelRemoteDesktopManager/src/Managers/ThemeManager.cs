using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The colours of the program's theme that mark a state: good, needs attention, wrong.
    /// </summary>
    static class ThemeManager
    {
        internal static Color ColorGreen => Color.FromArgb(46, 158, 84);

        internal static Color ColorOrange => Color.FromArgb(242, 122, 26);

        internal static Color ColorRed => Color.FromArgb(217, 54, 54);
    }
}
