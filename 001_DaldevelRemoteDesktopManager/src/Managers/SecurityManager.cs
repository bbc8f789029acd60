using System;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The signed-in user of the current data source and the user's rights. A data source without
    /// users of its own (one that is not signed in to) is administered by whoever opens it.
    /// </summary>
    static class SecurityManager
    {
        internal static bool IsAdministrator
        {
            get
            {
                var dataSource = DataSourceService.DataSource;
                var user = dataSource?.Security.GetUser();
                return user == null ? dataSource == null || !dataSource.SupportLogOff : user.UserSecurity.IsAdministrator;
            }
        }

        internal static Guid? UserInfoID => DataSourceService.DataSource?.Security.GetUser()?.ID;
    }
}
