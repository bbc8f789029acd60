using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The users, roles and security groups of a data source, as the security windows read them.
    /// </summary>
    public interface ISecurityManager
    {
        GroupInfoEntity[] GetAllGroupInfos();

        RoleEntity[] GetRoles();

        UserEntity[] GetUsers();
    }
}
