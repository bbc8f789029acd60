/*
 * Serves users, roles, vaults and security groups by passing each call to the client of the parent
 * server data source, and reports that users, security groups and password changes are supported.
 * The signed-in user is not fetched from the client; it comes from the login info kept by the
 * parent. Every member reaches the parent through one cast.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The users, roles and vaults of a server data source, as the server tells them to the
    /// signed-in user.
    /// </summary>
    public class RDMSSecuritySubDataSource : SecuritySubDataSource
    {
        /// <summary>
        /// The cast throws when Parent is set to any other kind of data source.
        /// </summary>
        private RDMSConnectionDataSource DataSource => (RDMSConnectionDataSource)this.Parent;

        public override RepositoryEntity[] GetRepositories(bool includeAll = false) => this.DataSource.Client.GetRepositories();

        public override RoleEntity[] GetRoles() => this.DataSource.Client.GetRoles();

        /// <summary>
        /// The signed-in user, as of the last sign-in or refresh.
        /// </summary>
        public override UserEntity GetUser() => this.DataSource.LoginInfo?.User;

        public override UserEntity[] GetUsers() => this.DataSource.Client.GetUsers();

        public override bool IsUserSupported => true;

        public override bool IsSecurityGroupSupported => true;

        public override bool IsChangePasswordAllowed => true;

        public override bool ChangePassword(string newPassword) => this.DataSource.Client.ChangePassword(newPassword);

        public override GroupInfoEntity[] GetAllGroupInfos() => this.DataSource.Client.GetGroupInfos();

        public override SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo)
        {
            // A new group with an empty ID gets a fresh GUID before it is sent. The caller's
            // object is changed in place, so the caller sees the new ID after the call.
            if (groupInfo.ID == System.Guid.Empty)
            {
                groupInfo.ID = System.Guid.NewGuid();
            }

            return this.DataSource.Client.SaveGroupInfo(groupInfo);
        }

        public override bool DeleteGroupInfo(System.Guid groupInfoID) => this.DataSource.Client.DeleteGroupInfo(groupInfoID);

        public override System.Guid[] GetUserGroupInfos(System.Guid userInfoID) => this.DataSource.Client.GetUserGroupInfos(userInfoID);

        public override void SaveGroupInfoUsers(System.Guid groupInfoID, System.Guid[] userInfoIDs) => this.DataSource.Client.SaveGroupInfoUsers(groupInfoID, userInfoIDs);
    }
}
