using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class SecurityRoleManager
    {
        /// <summary>
        /// Whether the user holds a data-source-wide right: administrators hold them all; other
        /// users through the data source's permission for the right (open to everyone, or to the
        /// roles it lists). A data source not signed in gives no right.
        /// </summary>
        internal static bool HasAccess(SecurityRoleDataSourceRight right)
        {
            if (SecurityManager.IsAdministrator)
            {
                return true;
            }

            if (!DataSourceService.IsReadyOrOffline)
            {
                return false;
            }

            var permission = DataSourceService.DataSource?.GetPermissionsProvider()?.GetPermissions(right);
            if (permission == null)
            {
                return false;
            }

            var user = EngineCurrencyManager.DataSourceEngine?.User;
            return permission.Override switch
            {
                SecurityRoleOverride.Everyone => true,
                SecurityRoleOverride.Inherit => !string.IsNullOrEmpty(permission.Roles) && user != null && UserHasRole(permission.Roles.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()).ToArray(), user.ID.ToString(), user.Name),
                _ => false,
            };
        }


        /// <summary>
        /// Whether the user may run actions on the entry (open it, export its document).
        /// </summary>
        internal static bool CanExecute(Connection connection) => HasAccess(connection, SecurityRoleRight.Execute);
    }
}
