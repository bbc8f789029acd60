using System;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Short notices shown by the program's icon in the system tray.
    /// </summary>
    public static class TrayNotifierService
    {
        /// <summary>
        /// Raised for each notice with its title, message and image, for the tray icon to show.
        /// </summary>
        public static event Action<string, string, Image> StatusToolTipShown;

        public static void NotifyTrial()
            => ShowStatusToolTip(Properties.MsgResources.TrialVersion, Properties.MsgResources.TrialVersion, null);

        public static void ShowStatusToolTip(string title, string message, Image image)
        {
            LogManager.LogDebug($"{title}: {message}");
            StatusToolTipShown?.Invoke(title, message, image);
        }
    }
}
