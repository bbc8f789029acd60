using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class SecurityRoleManager
    {
        /// <summary>
        /// Whether the signed-in user has <paramref name="right"/> on the entry: denied when a
        /// permission of the right denies it to the user (by ID or name) or, limited to listed
        /// users, does not list the user; granted otherwise.
        /// </summary>
        internal static bool HasAccess(Connection connection, SecurityRoleRight right)
        {
            var user = EngineCurrencyManager.DataSourceEngine?.User;
            var permission = connection?.Security?.Permissions?.FirstOrDefault(p => p.Right == right);
            if (permission == null || user == null)
            {
                return true;
            }

            var listed = (permission.Roles ?? new string[0]).Any(role => string.Equals(role, user.ID.ToString(), StringComparison.OrdinalIgnoreCase)
                || string.Equals(role, user.Name, StringComparison.OrdinalIgnoreCase)
                || user.Roles.Contains(role, StringComparer.OrdinalIgnoreCase));

            switch (permission.Override)
            {
                case SecurityRoleOverride.Denied:
                    return !listed;
                case SecurityRoleOverride.Granted:
                case SecurityRoleOverride.Disable:
                    return listed || user.IsAdministrator;
                default:
                    return true;
            }
        }
    }
}
