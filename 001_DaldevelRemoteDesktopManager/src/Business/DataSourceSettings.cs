using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a data source shared by all its users, kept in the data source itself.
    /// </summary>
    [Serializable]
    public class DataSourceSettings
    {
        public DataSourceSettings Clone()
        {
            return Managers.SerializationManager.LoadObjectFromString<DataSourceSettings>(Managers.SerializationManager.SaveObjectToString(this));
        }

        /// <summary>
        /// Whether entries may stand in several folders at once.
        /// </summary>
        public bool AllowVirtualGroups { get; set; }

        /// <summary>
        /// The logs of the private vault's entries are shown with the others.
        /// </summary>
        public bool IncludePrivateVaultLogs { get; set; }

        public bool CheckMinimalVersion { get; set; }

        public bool CheckMinimalVersionLinux { get; set; }

        public bool CheckMinimalVersionMac { get; set; }

        /// <summary>
        /// Remote desktop hosts are shown without their port in overviews.
        /// </summary>
        public bool HidePortInRDP { get; set; }

        /// <summary>
        /// The minimal program versions allowed on this data source, by platform.
        /// </summary>
        public string RDMMinimalVersion { get; set; }

        public string RDMMinimalVersionLinux { get; set; }

        public string RDMMinimalVersionMac { get; set; }

        /// <summary>
        /// Overviews show the credentials an entry resolves to, not the ones typed in it.
        /// </summary>
        public bool ResolveCredentialsInOverview { get; set; }

        /// <summary>
        /// The largest document kept in offline copies, in bytes; 0 for no limit.
        /// </summary>
        public long OfflineDocumentMaxFileSizeByte { get; set; }

        /// <summary>
        /// Entries may not use their password as a variable.
        /// </summary>
        public bool DisablePasswordVariable { get; set; }

        /// <summary>
        /// The engine that rates the strength of passwords typed in this data source.
        /// </summary>
        public PasswordStrengthCalculator PasswordStrengthMethod { get; set; } = PasswordStrengthCalculator.Default;

        /// <summary>
        /// The data source uses security groups rather than permissions.
        /// </summary>
        public bool UseLegacySecurity { get; set; }

        /// <summary>
        /// Entries of the private vault may take their credentials from other entries.
        /// </summary>
        public bool AllowCredentialRepositoryInPrivateVault { get; set; }

        /// <summary>
        /// The days entries that follow the data source may be opened.
        /// </summary>
        public TimeBasedConnectionUsageDays TimeBasedUsageDays { get; set; }

        public TimeBasedConnectionUsageHours TimeBasedUsageHours { get; set; }

        /// <summary>
        /// The permissions the vault gives on its entries, which its folders inherit.
        /// </summary>
        public ConnectionPermission[] VaultPermissions { get; set; } = new ConnectionPermission[0];

        /// <summary>
        /// Who the vault gives the right to; Inherit when it sets nothing.
        /// </summary>
        public PermissionSecurityRoleInfo GetVaultPermissions(SecurityRoleRight right)
        {
            var permission = this.VaultPermissions?.FirstOrDefault(p => p.Right == right);
            return new PermissionSecurityRoleInfo(right) { Override = permission?.Override ?? SecurityRoleOverride.Inherit, Roles = permission?.Roles ?? new string[0] };
        }

        /// <summary>
        /// Replaces what the vault says of the right.
        /// </summary>
        public void SetVaultPermissions(PermissionSecurityRoleInfo permissions)
        {
            this.VaultPermissions = (this.VaultPermissions ?? new ConnectionPermission[0])
                .Where(p => p.Right != permissions.Right)
                .Append(new ConnectionPermission { Right = permissions.Right, Override = permissions.Override, Roles = permissions.Roles ?? new string[0] })
                .ToArray();
        }

        /// <summary>
        /// The largest document, in bytes, that can be kept in an entry.
        /// </summary>
        public long MaxFileSizeByte { get; set; } = 50L * 1024 * 1024;

        /// <summary>
        /// Entries may not keep a password of their own for an outside vault; each user gives it.
        /// </summary>
        public bool DisableSharedPassword { get; set; }

        /// <summary>
        /// How new entries of the vault are begun, and the name shown on its root.
        /// </summary>
        public AddEntryMode AddEntryMode { get; set; }

        public VaultRootLabel DefaultVaultRootLabel { get; set; }

        /// <summary>
        /// Whether entries may hold other entries (sub connections).
        /// </summary>
        public DefaultBoolean AllowSubConnection { get; set; }

        public bool AllowConnectionStates { get; set; }

        public bool AllowDatabaseCleanUp { get; set; }

        public bool AllowLogCommentsEditing { get; set; }

        public bool AllowShortcuts { get; set; } = true;

        public bool AllowUserSpecificSettings { get; set; } = true;

        /// <summary>
        /// The least number of characters of a log comment.
        /// </summary>
        public int CommentMinimumLength { get; set; }

        /// <summary>
        /// Users may not keep favorites of their own on this computer.
        /// </summary>
        public bool DisableLocalFavorites { get; set; }

        /// <summary>
        /// Log entries left open are closed after <see cref="FlagAsClosedAutomaticallyDays"/> days.
        /// </summary>
        public bool FlagAsClosedAutomatically { get; set; }

        public int FlagAsClosedAutomaticallyDays { get; set; } = 30;

        /// <summary>
        /// Checked-out entries are checked in again after <see cref="AutoCheckInAfter"/> minutes.
        /// </summary>
        public bool IsAutoCheckIn { get; set; }

        public int AutoCheckInAfter { get; set; } = 60;

        /// <summary>
        /// The largest attachment, in megabytes, and the most it may be set to, in bytes.
        /// </summary>
        public int MaxFileSizeMByte { get; set; } = 50;

        [System.Xml.Serialization.XmlIgnore]
        public int FileSizeAboluteMaxBytes => 1024 * 1024 * 1024;

        /// <summary>
        /// Who the vault permissions apply to, and the templates of the vault's root.
        /// </summary>
        public SecurityRoleOverride VaultSecurityRoleOverride { get; set; }

        public Connection[] VaultTemplates { get; set; } = new Connection[0];
    }
}
