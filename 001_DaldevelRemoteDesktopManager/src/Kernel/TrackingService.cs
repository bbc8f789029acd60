using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Opens the program's web links in the desktop's browser. A link may name the campaign it
    /// comes from after a ";", as the redirection links of the dashboard do.
    /// </summary>
    public static class TrackingService
    {
        public const string CampaignDVLS = "dvls";

        public const string CampaignHelp = "help";

        public const string CampaignRegistration = "registration";

        public static void OpenUrl(string url, string campaign)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            var link = string.IsNullOrEmpty(campaign) ? url : $"{url};{campaign}";
            using var process = Process.Start(new ProcessStartInfo("xdg-open") { ArgumentList = { link }, UseShellExecute = false });
        }
    }
}
