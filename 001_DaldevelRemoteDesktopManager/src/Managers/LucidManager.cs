/*
 * Static pass-through to LucidService for the device key and for refresh tokens kept per username.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class LucidManager
    {
        /// <summary>
        /// The same username is the key for GetRefreshToken and RemoveRefreshToken below.
        /// </summary>
        internal static void AddRefreshToken(string username, string refreshToken)
            => LucidService.AddRefreshToken(username, refreshToken);

        internal static LucidDeviceKey GetDeviceKey()
            => LucidService.GetDeviceKey();

        internal static LucidDeviceKey GetOrSetDeviceKey()
            => LucidService.GetOrSetDeviceKey();

        internal static string GetRefreshToken(string username)
            => LucidService.GetRefreshToken(username);

        internal static void RemoveRefreshToken(string username)
            => LucidService.RemoveRefreshToken(username);
    }
}
