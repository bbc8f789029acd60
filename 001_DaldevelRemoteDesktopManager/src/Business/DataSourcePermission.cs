using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Who holds one data-source-wide right: everyone, the roles listed, or as inherited.
    /// </summary>
    [Serializable]
    public class DataSourcePermission
    {
        public SecurityRoleOverride Override { get; set; }

        public SecurityRoleDataSourceRight Right { get; set; }

        /// <summary>
        /// The names of the roles, separated by ";".
        /// </summary>
        public string Roles { get; set; }
    }
}
