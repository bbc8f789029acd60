using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The users, roles and security groups of a data source, as the security windows read them.
    /// </summary>
    public interface ISecurityManager
    {
        GroupInfoEntity[] GetAllGroupInfos();

        /// <summary>
        /// The licences the data source holds for its users.
        /// </summary>
        LicenseEntity[] GetLicenses();

        RoleEntity[] GetRoles();

        UserEntity[] GetUsers();

        /// <summary>
        /// Adds the security group, or saves the one of the same ID; a new group without an ID
        /// is given one.
        /// </summary>
        Business.SaveDataRowResult SaveGroupInfo(GroupInfoEntity groupInfo);

        bool DeleteGroupInfo(System.Guid groupInfoID);

        void LogGroupAdded(GroupInfoEntity groupInfo);

        void LogGroupEdited(GroupInfoEntity groupInfo);

        void LogGroupDeleted(GroupInfoEntity groupInfo);

        /// <summary>
        /// The security groups the user is assigned to.
        /// </summary>
        System.Guid[] GetUserGroupInfos(System.Guid userInfoID);

        /// <summary>
        /// Makes the users the ones assigned to the security group.
        /// </summary>
        void SaveGroupInfoUsers(System.Guid groupInfoID, System.Guid[] userInfoIDs);
    }
}
