using System.Net.NetworkInformation;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The state of the computer the program runs on.
    /// </summary>
    public static class ApplicationService
    {
        /// <summary>
        /// True when a network other than the loopback is up.
        /// </summary>
        public static bool IsInternetConnected => NetworkInterface.GetIsNetworkAvailable();
    }
}
