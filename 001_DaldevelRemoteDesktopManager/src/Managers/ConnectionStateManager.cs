using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The states of the entries of the current data source: which are checked out, and by whom.
    /// </summary>
    static class ConnectionStateManager
    {
        /// <summary>
        /// The data source keeps entry states.
        /// </summary>
        internal static bool IsSupported => DataSourceService.DataSource?.State.IsSupported ?? false;

        internal static bool IsCheckoutSupported => IsSupported;

        /// <summary>
        /// The entry is checked out; with <paramref name="byCurrentUser"/>, by the signed-in user.
        /// </summary>
        internal static bool IsCheckedOut(Connection connection, bool byCurrentUser)
            => connection != null && IsSupported && DataSourceService.DataSource.State.IsCheckedOut(connection, byCurrentUser);

        /// <summary>
        /// How many entries the signed-in user has checked out.
        /// </summary>
        internal static int CheckoutCount => ConnectionManager.Connections.Count(c => IsCheckedOut(c, true));
    }
}
