using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The images of the Keeper windows and pages.
    /// </summary>
    public static partial class ImageResources
    {
        public static Image CredentialKeeperLarge => GetSvgLargeImage(SvgNames.Keeper, ImagePaletteType.Color);

        public static Image DashboardKeeperLarge => GetSvgLargeImage(SvgNames.Keeper, ImagePaletteType.Color);

        /// <summary>
        /// The image at large size, in its own colours.
        /// </summary>
        public static Image GetSvgLargeImage(string svgName) => GetSvgLargeImage(svgName, ImagePaletteType.Color);
    }
}
