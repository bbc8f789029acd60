using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The users of the current data source.
    /// </summary>
    static class UserManager
    {
        internal static UserEntity[] GetAllUsers() => DataSourceService.DataSource?.Security.GetUsers() ?? new UserEntity[0];
    }
}
