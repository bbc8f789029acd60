/*
 * Decides whether check-out and security-related actions are available from global manager state.
 * The user, security group, role and repository checks all start from SupportSecurity and then
 * test one more capability of the data source's security object. Only SupportCheckOut reads the
 * passed connection states.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ActionStateManager
    {
        /// <summary>
        /// Short-circuits on the first false condition, so the connection states are only read once
        /// enabling is allowed and the connection state manager reports support.
        /// </summary>
        private static bool SupportCheckOut(Business.ConnectionControlStates states)
        {
            return AllowEnabled && ConnectionStateManager.IsSupported && states.HasConnection && states.CanCheckOut && !OfflineManager.IsOffline;
        }

        private static bool SupportSecurity(Business.ConnectionControlStates states)
        {
            // The null-conditional access yields false when there is no data source or security
            // object, before IsSupported is read.
            return ConnectionManager.DataSource?.Security != null && ConnectionManager.DataSource.Security.IsSupported && !OfflineManager.IsOffline;
        }

        private static bool SupportUsers(Business.ConnectionControlStates states)
        {
            return SupportSecurity(states) && ConnectionManager.DataSource?.Security != null && ConnectionManager.DataSource.Security.IsUserSupported;
        }

        private static bool SupportSecurityGroup(Business.ConnectionControlStates states)
        {
            // Besides group support, this also needs AllowEnabled and the data source settings'
            // UseLegacySecurity flag.
            return SupportSecurity(states) && ConnectionManager.DataSource?.Security != null && ConnectionManager.DataSource.Security.IsSecurityGroupSupported && AllowEnabled && ConnectionManager.DataSourceSettings.UseLegacySecurity;
        }

        private static bool SupportRoles(Business.ConnectionControlStates states)
        {
            return SupportSecurity(states) && ConnectionManager.DataSource?.Security != null && ConnectionManager.DataSource.Security.IsRoleSupported;
        }

        private static bool SupportRepository(Business.ConnectionControlStates states)
        {
            // This also requires DataSourceManager to report ready-or-offline before repository
            // support is checked.
            return SupportSecurity(states) && ConnectionManager.DataSource?.Security != null && DataSourceManager.IsReadyOrOffline && ConnectionManager.DataSource.Security.IsRepositorySupported;
        }
    }
}
