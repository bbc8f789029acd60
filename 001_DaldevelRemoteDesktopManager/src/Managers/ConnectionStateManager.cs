using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The states of entries kept by the data source, check-out first.
    /// </summary>
    static class ConnectionStateManager
    {
        /// <summary>
        /// The current data source keeps the states of its entries.
        /// </summary>
        internal static bool IsSupported => DataSourceService.DataSource?.State.IsSupported ?? false;

        /// <summary>
        /// The entry must be checked out before it is used: its check-out mode, or the root's when
        /// it says Default, is Required.
        /// </summary>
        internal static bool IsCheckOutRequired(Connection connection) => IsSupported && GetCheckOutMode(connection) == CheckOutMode.Required;

        /// <summary>
        /// The entry cannot be checked out: the data source keeps no states or its mode (or the
        /// root's) is Disable.
        /// </summary>
        internal static bool IsNotSupportedCheckOut(Connection connection) => !IsSupported || GetCheckOutMode(connection) == CheckOutMode.Disable;

        private static CheckOutMode GetCheckOutMode(Connection connection)
        {
            var mode = connection.Security.CheckOutMode;
            return mode == CheckOutMode.Default ? RootConnectionManager.RootConnection.Security.CheckOutMode : mode;
        }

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
