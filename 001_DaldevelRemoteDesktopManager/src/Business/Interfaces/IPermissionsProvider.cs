namespace Daldevel.RemoteDesktopManager.Business.Interfaces
{
    /// <summary>
    /// The data-source-wide permissions, read and changed by the permissions editor.
    /// </summary>
    public interface IPermissionsProvider
    {
        DataSourcePermission[] Permissions { get; set; }

        PermissionDataSourceSecurityRoleInfo GetPermissions(SecurityRoleDataSourceRight right);

        void SetPermissions(PermissionDataSourceSecurityRoleInfo roleInfo);
    }
}
