namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The data-source-wide rights a role can be given.
    /// </summary>
    public enum SecurityRoleDataSourceRight
    {
        Manager,
        ManageFolder,
        ManageUser,
        ViewLogs,
        License_ManageLicense,
    }
}
