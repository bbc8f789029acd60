using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The colours of the program's palette as HTML writes them, e.g. for the dashboard charts.
    /// </summary>
    static class ImagePaletteManager
    {
        /// <summary>
        /// Maps a palette type to an HTML colour string such as "#1F85EB".
        /// </summary>
        internal static string GetPaletteColor(ImagePaletteType paletteType)
        {
            switch (paletteType)
            {
                case ImagePaletteType.Sessions:
                    return "#1F85EB";
                case ImagePaletteType.DataEntry:
                // A type colour doubles as a password-age band colour here. Changing one changes
                // the other.
                case ImagePaletteType.DashboardDetails_PasswordAges_LessThan30:
                    return "#2E9E54";
                case ImagePaletteType.Document:
                case ImagePaletteType.DashboardDetails_PasswordAges_LessThan90:
                    return "#8BC34A";
                case ImagePaletteType.Group:
                case ImagePaletteType.DashboardDetails_PasswordAges_LessThan180:
                    return "#F5B400";
                case ImagePaletteType.Credential:
                case ImagePaletteType.DashboardDetails_PasswordAges_LessThanYear:
                    return "#F27A1A";
                case ImagePaletteType.SessionTool:
                case ImagePaletteType.DashboardDetails_PasswordAges_OverYear:
                    return "#D93636";
                case ImagePaletteType.Contact:
                    return "#9C5FD6";
                case ImagePaletteType.Synchronizer:
                    return "#00A3A3";
                case ImagePaletteType.Vpn:
                    return "#5C6BC0";
                // Every other palette type, the icon palettes included, gets this grey.
                default:
                    return "#7A8793";
            }
        }

        /// <summary>
        /// The text format is whatever Color.ToHtml writes.
        /// </summary>
        internal static string ToHexColor(Color color) => color.ToHtml();
    }
}
