using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Opens addresses in the desktop's web browser.
    /// </summary>
    public static class WebBrowserService
    {
        /// <summary>
        /// Opens the address with the desktop's handler (xdg-open); nothing happens for an empty
        /// address.
        /// </summary>
        public static void OpenBrowser(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }

            using var process = Process.Start(new ProcessStartInfo("xdg-open") { ArgumentList = { url.Trim() }, UseShellExecute = false });
        }
    }
}
