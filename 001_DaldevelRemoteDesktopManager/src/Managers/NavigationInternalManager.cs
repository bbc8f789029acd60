/*
 * Static pass-through to NavigationInternalService. One call builds a URI string for opening a
 * connection, and the others test a Uri with IsInternal or navigate to it.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static class NavigationInternalManager
    {
        internal static string GenerateOpenConnectionUri(Connection connection)
            => NavigationInternalService.GenerateOpenConnectionUri(connection);

        internal static bool IsInternal(System.Uri uri)
            => NavigationInternalService.IsInternal(uri);

        internal static void Navigate(System.Uri uri)
            => NavigationInternalService.Navigate(uri);
    }
}
