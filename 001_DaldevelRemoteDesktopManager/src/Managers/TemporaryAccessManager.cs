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

        /// <summary>
        /// Approves, for the time asked, or rejects an access request of the current data source.
        /// </summary>
        internal static void AnswerAccessRequest(System.Guid id, bool approve)
        {
            var dataSource = DataSourceService.DataSource;
            if (approve)
            {
                dataSource.ApproveAccessRequest(id, string.Empty, null, dataSource.GetAccessRequest(id)?.ExpirationDate);
            }
            else
            {
                dataSource.DenyAccessRequest(id, string.Empty, null);
            }
        }
    }
}
