namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The rights a user can have on one entry.
    /// </summary>
    public enum SecurityRoleRight
    {
        View,
        Edit,
        Execute,
        ViewPassword,
        ReadLogs,
    }
}
