using System;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The signed-in user of the current data source and the user's rights. A data source without
    /// users is administered by whoever opens it.
    /// </summary>
    static class SecurityManager
    {
        internal static bool IsAdministrator => DataSourceService.DataSource?.Security.GetUser()?.UserSecurity.IsAdministrator ?? true;

        internal static Guid? UserInfoID => DataSourceService.DataSource?.Security.GetUser()?.ID;
    }
}
