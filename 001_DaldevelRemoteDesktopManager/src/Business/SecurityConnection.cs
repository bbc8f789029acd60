using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The security of an entry: its permissions, check-out, offline use, temporary access and
    /// the days and hours it may be opened.
    /// </summary>
    [Serializable]
    public class SecurityConnection
    {
        public AllowOffline AllowOffline { get; set; }

        public CheckOutCommentMode CheckOutCommentMode { get; set; }

        public CheckOutMode CheckOutMode { get; set; }

        public ConnectionPermission[] Permissions { get; set; } = new ConnectionPermission[0];

        /// <summary>
        /// Whether the entry's own permissions apply, or those it inherits.
        /// </summary>
        public SecurityRoleOverride RoleOverride { get; set; }

        public SecurityRoleOverride ViewOverride { get; set; }

        /// <summary>
        /// The days of <see cref="TimeBasedUsageDays"/> TheseDays, as <see cref="Days"/> flags.
        /// </summary>
        public int SelectedDayOfWeek { get; set; }

        public SynchronizeDocumentToOfflineMode SynchronizeDocumentToOfflineMode { get; set; }

        public TemporaryAccessAuthorizer TemporaryAccessAuthorizer { get; set; }

        /// <summary>
        /// The keys of the users and roles who may grant temporary access.
        /// </summary>
        public string[] TemporaryAccessAuthorizerIDs { get; set; } = new string[0];

        public TemporaryAccessMode TemporaryAccessMode { get; set; }

        public TimeBasedConnectionUsageDays TimeBasedUsageDays { get; set; }

        /// <summary>
        /// The end of the hours of <see cref="TimeBasedUsageHours"/> TheseHours, as "hh:mm:ss".
        /// </summary>
        public string TimeBasedUsageEndTime { get; set; }

        public TimeBasedConnectionUsageHours TimeBasedUsageHours { get; set; }

        public string TimeBasedUsageStartTime { get; set; }

        /// <summary>
        /// Who holds the right on the entry; a right the entry does not set is inherited.
        /// </summary>
        public PermissionSecurityRoleInfo GetPermissions(SecurityRoleRight right)
        {
            var permission = this.Permissions?.FirstOrDefault(p => p.Right == right);
            return new PermissionSecurityRoleInfo(right)
            {
                Override = permission?.Override ?? SecurityRoleOverride.Inherit,
                Roles = permission?.Roles ?? new string[0],
            };
        }

        /// <summary>
        /// Replaces what the entry says of the right.
        /// </summary>
        public void SetPermissions(PermissionSecurityRoleInfo permissions)
        {
            this.Permissions = (this.Permissions ?? new ConnectionPermission[0])
                .Where(p => p.Right != permissions.Right)
                .Concat(new[] { new ConnectionPermission { Right = permissions.Right, Override = permissions.Override, Roles = permissions.Roles ?? new string[0] } })
                .ToArray();
        }
    }
}
