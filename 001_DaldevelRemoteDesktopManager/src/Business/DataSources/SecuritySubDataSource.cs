using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The users, roles and vaults of a data source. A data source without users has only the
    /// signed-in user of its engine and no vaults.
    /// </summary>
    public class SecuritySubDataSource : SubDataSource, Managers.ISecurityManager
    {
        /// <summary>
        /// The vaults; with <paramref name="includeAll"/> also those the user cannot open, where
        /// the data source knows them.
        /// </summary>
        public virtual RepositoryEntity[] GetRepositories(bool includeAll = false) => Array.Empty<RepositoryEntity>();

        public virtual RepositoryEntity GetRepository(string repositoryID)
            => this.GetRepositories(true).FirstOrDefault(r => string.Equals(r.ID.ToString(), repositoryID, StringComparison.OrdinalIgnoreCase));

        public virtual RoleEntity[] GetRoles() => Array.Empty<RoleEntity>();

        /// <summary>
        /// The signed-in user.
        /// </summary>
        public virtual UserEntity GetUser() => this.Parent.Engine.User;

        public virtual UserEntity[] GetUsers()
        {
            var user = this.GetUser();
            return user == null ? Array.Empty<UserEntity>() : new[] { user };
        }

        /// <summary>
        /// The security groups entries can be placed in; none unless the data source keeps them.
        /// </summary>
        public virtual GroupInfoEntity[] GetAllGroupInfos() => Array.Empty<GroupInfoEntity>();

        /// <summary>
        /// The licences held for the users; none unless the data source keeps them.
        /// </summary>
        public virtual LicenseEntity[] GetLicenses() => Array.Empty<LicenseEntity>();

        /// <summary>
        /// The data source has users of its own, signed in to, whose rights entries set.
        /// </summary>
        public virtual bool IsSupported => this.Parent.SupportLogOff;

        /// <summary>
        /// What the data source settings may set: shortcuts, installed add-ons, default tags,
        /// the password policy of custom users and the user template; none unless a data source
        /// says so.
        /// </summary>
        public virtual bool IsAllowShortcutSupported => false;

        public virtual bool IsCustomUserPasswordPolicySupported => false;

        public virtual bool IsDefaultTagsSupported => false;

        public virtual bool IsInstalledAddOnsSupported => false;

        public virtual bool IsUserTemplateSupported => false;

        /// <summary>
        /// The kinds of users the data source's server knows; none without a server.
        /// </summary>
        public virtual ServerUserType[] SupportedServerUserTypes() => Array.Empty<ServerUserType>();

        /// <summary>
        /// What the data source's users can do here: have users of their own, security groups,
        /// and change their password; none unless a data source says so.
        /// </summary>
        public virtual bool IsUserSupported => false;

        public virtual bool IsSecurityGroupSupported => false;

        public virtual bool IsChangePasswordAllowed => false;

        /// <summary>
        /// Changes the signed-in user's password; false when the data source cannot.
        /// </summary>
        public virtual bool ChangePassword(string newPassword) => false;

        public virtual SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo) => SaveDataRowResult.Failed;

        public virtual bool DeleteGroupInfo(Guid groupInfoID) => false;

        public virtual Guid[] GetUserGroupInfos() => Array.Empty<Guid>();

        public virtual Guid[] GetUserGroupInfos(Guid userInfoID) => Array.Empty<Guid>();

        public virtual void SaveGroupInfoUsers(Guid groupInfoID, Guid[] userInfoIDs)
            => throw new NotSupportedException();

        /// <summary>
        /// The changes to security groups are written to the application log.
        /// </summary>
        public void LogGroupAdded(GroupInfoEntity groupInfo) => LogManager.LogDebug($"Security group \"{groupInfo.Name}\" ({groupInfo.ID}) added by {SecurityManager.CurrentLoggedUserName}.");

        public void LogGroupEdited(GroupInfoEntity groupInfo) => LogManager.LogDebug($"Security group \"{groupInfo.Name}\" ({groupInfo.ID}) edited by {SecurityManager.CurrentLoggedUserName}.");

        public void LogGroupDeleted(GroupInfoEntity groupInfo) => LogManager.LogDebug($"Security group \"{groupInfo.Name}\" ({groupInfo.ID}) deleted by {SecurityManager.CurrentLoggedUserName}.");

        /// <summary>
        /// Users may override entries for themselves.
        /// </summary>
        public virtual bool IsConnectionUserOverrideSupported => false;

        public virtual bool IsCustomRoleSupported => false;

        public virtual bool IsLicensesSupported => false;

        public virtual bool IsPrivateVaultDatabaseSupported => false;

        public virtual bool IsPrivateVaultSupported => false;

        /// <summary>
        /// The server decides which vaults a user may open.
        /// </summary>
        public virtual bool IsRepositoryAccessServerSide => false;

        public virtual bool IsRepositorySupported => false;

        public virtual bool IsRepositorySwitchSupported => false;

        /// <summary>
        /// Entries move between vaults on the server.
        /// </summary>
        public virtual bool IsTransferRepositoryRemote => false;

        public virtual bool IsTransferRepositorySupported => false;

        /// <summary>
        /// The user's overrides of entries, written to be kept; null when there are none to keep.
        /// </summary>
        public virtual string GetConnectionOverrides() => null;

        /// <summary>
        /// A mark of the overrides that changes when they change.
        /// </summary>
        public virtual string GetConnectionOverridesHash() => null;

        public virtual GroupInfoEntity[] GetGroupInfos() => Array.Empty<GroupInfoEntity>();

        public virtual GroupInfoEntity[] GetGroupInfos(Guid userInfoId) => Array.Empty<GroupInfoEntity>();

        public virtual void TransferConnectionsRemotely(Connection[] connectionsToTransfer, Guid sourceRepositoryID, Guid destinationRepositoryID)
            => throw new NotSupportedException();

        /// <summary>
        /// The address of the web page that manages <paramref name="mode"/>, or null.
        /// </summary>
        protected virtual string GetWebUIUrl(SecurityManagementOpenMode mode) => null;

        public virtual bool IsRoleSupported => false;
    }
}
