using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Temporary access to entries, granted on request.
    /// </summary>
    static class TemporaryAccessManager
    {
        /// <summary>
        /// The current data source takes access requests.
        /// </summary>
        internal static bool IsRequestedByCurrentUser(Business.Entities.AccessRequestEntity request)
            => string.Equals(request.RequestedLoggedUserName, SecurityManager.CurrentLoggedUserName, System.StringComparison.OrdinalIgnoreCase);

        internal static bool IsSupported => DataSourceService.DataSource?.IsAccessRequestSupported ?? false;
    }
}
