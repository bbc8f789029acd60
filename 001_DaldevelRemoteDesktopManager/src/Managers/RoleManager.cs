using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The roles of the current data source.
    /// </summary>
    static class RoleManager
    {
        internal static RoleEntity[] GetAllRoles() => DataSourceService.DataSource?.Security.GetRoles() ?? new RoleEntity[0];

        /// <summary>
        /// The role with this ID or name (compared without case); null when there is none.
        /// </summary>
        internal static RoleEntity GetRole(string id)
            => GetAllRoles().FirstOrDefault(role => string.Equals(role.ID.ToString(), id, StringComparison.OrdinalIgnoreCase) || string.Equals(role.Name, id, StringComparison.OrdinalIgnoreCase));
    }
}
