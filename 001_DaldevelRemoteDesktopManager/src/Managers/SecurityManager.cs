using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The rights of the user signed in to the current data source. A data source without users
    /// is its owner's: the owner is administrator.
    /// </summary>
    static partial class SecurityManager
    {
        internal static string CurrentLoggedUserName => CurrentUser?.Name ?? System.Environment.UserName;

        internal static bool IsAdministrator => CurrentUser == null || CurrentUser.IsAdministrator;

        /// <summary>
        /// The policy forbids revealing passwords to anyone.
        /// </summary>
        internal static bool RevealPasswordDisabled => PolicyManager.Policy.DisableRevealPassword;

        internal static string UserInfoIDValue => CurrentUser?.ID.ToString() ?? string.Empty;

        private static UserEntity CurrentUser => EngineCurrencyManager.DataSourceEngine?.User;

        /// <summary>
        /// Whether the user may see the protected password of the entry: administrators may, other
        /// users when their account allows it.
        /// </summary>
        internal static bool AllowRevealPassword(Connection connection, bool showMessage = true)
            => connection != null && (IsAdministrator || CurrentUser.AllowRevealPassword);
    }
}
