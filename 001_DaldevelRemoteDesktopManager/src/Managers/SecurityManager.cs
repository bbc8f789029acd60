using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The signed-in user of the current data source and the user's rights. A data source without
    /// users of its own (one that is not signed in to) is administered by whoever opens it.
    /// </summary>
    static partial class SecurityManager
    {
        internal static string CurrentLoggedUserName => CurrentUser?.Name ?? Environment.UserName;

        internal static bool IsAdministrator
        {
            get
            {
                var dataSource = DataSourceService.DataSource;
                var user = CurrentUser;
                return user == null ? dataSource == null || !dataSource.SupportLogOff : user.UserSecurity.IsAdministrator;
            }
        }

        /// <summary>
        /// The policy forbids revealing passwords to anyone.
        /// </summary>
        internal static bool RevealPasswordDisabled => PolicyManager.Policy.DisableRevealPassword;

        internal static Guid? UserInfoID => CurrentUser?.ID;

        internal static string UserInfoIDValue => UserInfoID?.ToString() ?? string.Empty;

        /// <summary>
        /// The signed-in user; none while the data source is not signed in (asking would sign in
        /// again).
        /// </summary>
        private static UserEntity CurrentUser => DataSourceService.IsReadyOrOffline ? DataSourceService.DataSource.Security.GetUser() : null;

        /// <summary>
        /// Whether the user may see the protected password of the entry: administrators may, other
        /// users when their account allows it.
        /// </summary>
        internal static bool AllowRevealPassword(Connection connection, bool showMessage = true)
            => connection != null && (IsAdministrator || CurrentUser?.AllowRevealPassword == true);
    }
}
