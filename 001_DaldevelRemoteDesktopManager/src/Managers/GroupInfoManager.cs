using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The security groups of the current data source.
    /// </summary>
    static class GroupInfoManager
    {
        internal static GroupInfoEntity[] GetAllGroupInfos() => SecurityManager.DefaultManager?.GetAllGroupInfos() ?? new GroupInfoEntity[0];
    }
}
