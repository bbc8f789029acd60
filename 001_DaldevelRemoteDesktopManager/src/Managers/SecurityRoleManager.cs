using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The roles users hold on the current data source.
    /// </summary>
    static partial class SecurityRoleManager
    {
        /// <summary>
        /// True when the user (by ID or by name) holds one of the roles, compared without case.
        /// </summary>
        internal static bool UserHasRole(string[] roles, string userID, string userName)
        {
            var user = EngineCurrencyManager.DataSourceEngine?.User;
            if (user == null || roles == null)
            {
                return false;
            }

            var matches = string.Equals(user.ID.ToString(), userID, StringComparison.OrdinalIgnoreCase) || string.Equals(user.Name, userName, StringComparison.OrdinalIgnoreCase);
            return matches && roles.Any(role => user.Roles.Contains(role, StringComparer.OrdinalIgnoreCase));
        }
    }
}
