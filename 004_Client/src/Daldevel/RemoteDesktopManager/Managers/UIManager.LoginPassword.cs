/*
 * Passes the UI manager's login-and-password prompt straight on to the UI service.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    using Daldevel.RemoteDesktopManager.Kernel;
    using Image = Daldevel.Drawing.Image;

    internal static partial class UIManager
    {
        /// <summary>
        /// Returns the service's string unchanged.
        /// </summary>
        public static string ShowLoginPassword(string title, Image image) => UIService.ShowLoginPassword(title, image);
    }
}
