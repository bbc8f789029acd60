using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The users, roles and vaults of a server data source, as the server tells them to the
    /// signed-in user.
    /// </summary>
    public class RDMSSecuritySubDataSource : SecuritySubDataSource
    {
        private RDMSConnectionDataSource DataSource => (RDMSConnectionDataSource)this.Parent;

        public override RepositoryEntity[] GetRepositories(bool includeAll = false) => this.DataSource.Client.GetRepositories();

        public override RoleEntity[] GetRoles() => this.DataSource.Client.GetRoles();

        /// <summary>
        /// The signed-in user, as of the last sign-in or refresh.
        /// </summary>
        public override UserEntity GetUser() => this.DataSource.LoginInfo?.User;

        public override UserEntity[] GetUsers() => this.DataSource.Client.GetUsers();
    }
}
