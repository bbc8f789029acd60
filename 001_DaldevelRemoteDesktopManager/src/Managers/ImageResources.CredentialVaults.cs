using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ImageResources
    {
        /// <summary>
        /// Large 32-pixel colour icons. A missing resource gives a blank placeholder.
        /// </summary>
        public static Image CredentialBitwardenLarge => GetSvgLargeImage(SvgNames.Bitwarden, ImagePaletteType.Color);

        public static Image CredentialOnePasswordLarge => GetSvgLargeImage(SvgNames.OnePassword, ImagePaletteType.Color);
    }
}
