/*
 * Static pass-through to TrayNotifierService for the trial notice and for a status tooltip built
 * from a title, a message and an Image.
 */
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class TrayNotifierManager
    {
        internal static void NotifyTrial()
            => TrayNotifierService.NotifyTrial();

        internal static void ShowStatusToolTip(string title, string message, Image image)
            => TrayNotifierService.ShowStatusToolTip(title, message, image);
    }
}
