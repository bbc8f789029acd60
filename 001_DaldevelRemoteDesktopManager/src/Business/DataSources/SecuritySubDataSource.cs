using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The users, roles and vaults of a data source. A data source without users has only the
    /// signed-in user of its engine and no vaults.
    /// </summary>
    public class SecuritySubDataSource : SubDataSource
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

        public virtual bool IsSecurityGroupSupported => false;

        public virtual bool IsSupported => false;

        /// <summary>
        /// Entries move between vaults on the server.
        /// </summary>
        public virtual bool IsTransferRepositoryRemote => false;

        public virtual bool IsTransferRepositorySupported => false;

        public virtual bool IsUserSupported => false;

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

        public virtual Guid[] GetUserGroupInfos() => Array.Empty<Guid>();

        public virtual Guid[] GetUserGroupInfos(Guid userInfoID) => Array.Empty<Guid>();

        public virtual void TransferConnectionsRemotely(Connection[] connectionsToTransfer, Guid sourceRepositoryID, Guid destinationRepositoryID)
            => throw new NotSupportedException();

        /// <summary>
        /// The address of the web page that manages <paramref name="mode"/>, or null.
        /// </summary>
        protected virtual string GetWebUIUrl(SecurityManagementOpenMode mode) => null;
    }
}
