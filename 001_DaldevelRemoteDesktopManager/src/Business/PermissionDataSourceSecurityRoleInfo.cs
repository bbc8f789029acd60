/*
 * Holds one data-source-wide right, fixed when it is built, with the override and roles an editor
 * sets on it. ToPermission turns the three into a DataSourcePermission.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One data-source-wide right as a permissions editor shows it.
    /// </summary>
    public class PermissionDataSourceSecurityRoleInfo
    {
        public PermissionDataSourceSecurityRoleInfo(SecurityRoleDataSourceRight right)
        {
            this.Right = right;
        }

        public SecurityRoleOverride Override { get; set; }

        public SecurityRoleDataSourceRight Right { get; }

        public string Roles { get; set; }

        /// <summary>
        /// Roles is one string here and is passed on as it stands; an Override never set stays at
        /// its default.
        /// </summary>
        public DataSourcePermission ToPermission()
            => new DataSourcePermission { Right = this.Right, Override = this.Override, Roles = this.Roles };
    }
}
