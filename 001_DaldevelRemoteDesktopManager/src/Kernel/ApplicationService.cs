using System.Net.NetworkInformation;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The state of the computer the program runs on.
    /// </summary>
    public static class ApplicationService
    {
        /// <summary>
        /// The name of the program, as the desktop shows it.
        /// </summary>
        public static string ApplicationName => Properties.UIResources.lblRDM;

        /// <summary>
        /// True when a network other than the loopback is up.
        /// </summary>
        public static bool IsInternetConnected => NetworkInterface.GetIsNetworkAvailable();
    }
}
