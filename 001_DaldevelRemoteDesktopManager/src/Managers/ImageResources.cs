using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The pictures of the program. Those it has no file for are blank placeholders of their size.
    /// </summary>
    static class ImageResources
    {
        internal static Image DashboardDPSLarge { get; } = new Image(48, 48);

        internal static Image DataSourceDPSLarge { get; } = new Image(32, 32);

        internal static Image DataSourceDPSSmall { get; } = new Image(16, 16);
    }
}
