// Stand-in for the server's web API models (Daldevel.Server), written from the client's calls.
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.Server.Models
{
    /// <summary>
    /// The data-source-wide permissions as the server sends and takes them.
    /// </summary>
    public class DataSourcePermissionModel
    {
        public List<DataSourcePermission> Permissions { get; set; } = new List<DataSourcePermission>();

        public void FillFromPermissions(DataSourcePermission[] permissions)
        {
            this.Permissions = (permissions ?? new DataSourcePermission[0]).ToList();
        }

        public DataSourcePermission[] ToArray() => this.Permissions.ToArray();
    }

    /// <summary>
    /// One setting a server keeps for the signed-in user.
    /// </summary>
    public class UserRoamingSettingModel
    {
        public string CacheID { get; set; }

        public string Setting { get; set; }

        public UserRoamingSettingType SettingType { get; set; }
    }
}
