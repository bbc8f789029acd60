using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    static partial class SecurityRoleManager
    {
        /// <summary>
        /// The rights nobody holds unless a permission gives them: those that change security.
        /// </summary>
        private static readonly SecurityRoleRight[] RightsDisallowedByDefault =
        {
            SecurityRoleRight.EditSecurity, SecurityRoleRight.VaultSecurityEdit, SecurityRoleRight.VaultSecurityManageRole, SecurityRoleRight.VaultSecurityManageUser,
        };

        /// <summary>
        /// The user may change the permissions of the entry.
        /// </summary>
        internal static bool CanEditSecurity(Connection connection) => IsAllowed(connection, SecurityRoleRight.EditSecurity);

        /// <summary>
        /// The user may see the password of the entry.
        /// </summary>
        internal static bool CanViewPassword(Connection connection) => IsAllowed(connection, SecurityRoleRight.PasswordRole_ViewPassword);

        /// <summary>
        /// The roles and users of a permission for display: users, kept as "name|id", show their
        /// name.
        /// </summary>
        internal static string FormatRoles(string[] roles)
            => string.Join(", ", (roles ?? new string[0]).Select(role => role.Contains('|') ? role.Substring(0, role.IndexOf('|')) : role));

        /// <summary>
        /// Whether a right nothing sets is held: all are but those that change security.
        /// </summary>
        internal static bool GetDefaultValue(SecurityRoleRight right) => !RightsDisallowedByDefault.Contains(right);

        /// <summary>
        /// Who holds the right the entry inherits: the permission of the nearest folder (then the
        /// root) whose own permissions apply and that sets the right, with that folder's name; the
        /// default when none does. An entry already saved is placed by the folder it is saved in,
        /// a new one by its own.
        /// </summary>
        internal static InheritedRoleInfo GetInheritedAccessInfo(Connection connection, SecurityRoleRight right, bool isNewEntry)
        {
            var placed = isNewEntry ? connection : Kernel.DataSourceService.DataSource?.Engine.FindConnection(connection.ID) ?? connection;
            foreach (var parent in GroupConnectionTypeManager.GetInheritedGroups(placed, true))
            {
                var permission = parent.Security.RoleOverride == SecurityRoleOverride.Active ? parent.Security.GetPermissions(right) : null;
                if (permission != null && permission.Override != SecurityRoleOverride.Inherit)
                {
                    return new InheritedRoleInfo { Text = GetOverrideText(permission), Parent = parent.NameFull };
                }
            }

            var value = GetDefaultValue(right) ? BusinessResources.SecurityRoleOverride_Allowed : BusinessResources.SecurityRoleOverride_Disallowed;
            return new InheritedRoleInfo { Text = $"{BusinessResources.SecurityRoleOverride_Default} ({value})", Parent = string.Empty };
        }

        private static string GetOverrideText(PermissionSecurityRoleInfo permission)
            => permission.Override == SecurityRoleOverride.List ? FormatRoles(permission.Roles) : LocalizationManager.GetEnumText(permission.Override);

        /// <summary>
        /// Administrators hold every right; other users hold it through the entry's own
        /// permissions when they apply, else through its folders', else by default.
        /// </summary>
        private static bool IsAllowed(Connection connection, SecurityRoleRight right)
        {
            if (SecurityManager.IsAdministrator)
            {
                return true;
            }

            var sources = new[] { connection }.Concat(GroupConnectionTypeManager.GetInheritedGroups(connection, true));
            foreach (var source in sources)
            {
                var permission = source.Security.RoleOverride == SecurityRoleOverride.Active ? source.Security.GetPermissions(right) : null;
                switch (permission?.Override)
                {
                    case SecurityRoleOverride.Everyone:
                        return true;
                    case SecurityRoleOverride.Nobody:
                    case SecurityRoleOverride.Administrators:
                        return false;
                    case SecurityRoleOverride.List:
                        // Users are listed as "name|id", roles by name.
                        return permission.Roles.Any(role => role.EndsWith("|" + SecurityManager.UserInfoIDValue, StringComparison.OrdinalIgnoreCase))
                               || UserHasRole(permission.Roles, SecurityManager.UserInfoIDValue, SecurityManager.CurrentLoggedUserName);
                }
            }

            return GetDefaultValue(right);
        }
    }
}
