using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The images of the data source windows: the master key and password windows, and the
    /// section images of the data source editor.
    /// </summary>
    public static partial class ImageResources
    {
        public static Gdk.Pixbuf RibbonChangePasswordLarge => GetSvgLargeImage("ChangePassword", ImagePaletteType.Color).ToPixbuf();

        public static Gdk.Pixbuf RibbonPasswordGeneratorSmall => GetSvgImage("PasswordGenerator", ImagePaletteType.Color).ToPixbuf();

        /// <summary>
        /// The large image that heads a section of a window.
        /// </summary>
        public static Image GetSectionImage(string svgName) => GetSvgLargeImage(svgName, ImagePaletteType.Color);
    }
}
