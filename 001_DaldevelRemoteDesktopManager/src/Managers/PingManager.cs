/*
 * Static pass-through to PingService for reachability checks. IsOnline takes a parameter object
 * and IsUrlOnline takes a URL string, and each returns the service's bool.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class PingManager
    {
        internal static bool IsOnline(IsOnlineParameter parameters)
            => PingService.IsOnline(parameters);

        internal static bool IsUrlOnline(string url) => PingService.IsUrlOnline(url);
    }
}
