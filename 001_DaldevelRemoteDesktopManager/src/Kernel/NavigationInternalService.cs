using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The program's own rdm:// links, as the dashboards show them.
    /// </summary>
    public static class NavigationInternalService
    {
        public static string GenerateOpenConnectionUri(Connection connection)
            => ProtocolHandlerManager.GenerateUri(connection, ProtocolHandlerAction.Open);

        /// <summary>
        /// True for a link the program handles itself rather than the browser.
        /// </summary>
        public static bool IsInternal(Uri uri)
            => uri != null && string.Equals(uri.Scheme, "rdm", StringComparison.OrdinalIgnoreCase);
    }
}
