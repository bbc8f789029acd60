/*
 * Static facade over TrackingService for campaign names and for opening a URL with or without a
 * campaign.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class TrackingManager
    {
        internal static string CampaignRegistration => TrackingService.CampaignRegistration;

        internal static string CampaignDVLS => TrackingService.CampaignDVLS;

        internal static string CampaignHelp => TrackingService.CampaignHelp;

        /// <summary>
        /// Passes null as campaign, so this equals OpenUrl(url, null).
        /// </summary>
        internal static void OpenUrl(string url)
            => TrackingService.OpenUrl(url, null);

        internal static void OpenUrl(string url, string campaign)
            => TrackingService.OpenUrl(url, campaign);
    }
}
