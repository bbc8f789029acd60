using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Conversions the windows use.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The image as a GTK pixbuf; null for no image.
        /// </summary>
        public static Gdk.Pixbuf ToPixbuf(Image image) => image?.ToPixbuf();
    }
}
