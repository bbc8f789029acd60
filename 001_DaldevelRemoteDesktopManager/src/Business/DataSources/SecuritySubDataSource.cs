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
        /// The data source has users and rights of its own.
        /// </summary>
        public virtual bool IsSupported => false;

        public virtual bool IsUserSupported => false;

        public virtual bool IsRoleSupported => false;

        public virtual bool IsSecurityGroupSupported => false;

        public virtual bool IsRepositorySupported => false;

        /// <summary>
        /// The signed-in user may change the password.
        /// </summary>
        public virtual bool IsChangePasswordAllowed => false;

        /// <summary>
        /// Changes the signed-in user's password; false when the data source cannot.
        /// </summary>
        public virtual bool ChangePassword(string newPassword) => false;
    }
}
