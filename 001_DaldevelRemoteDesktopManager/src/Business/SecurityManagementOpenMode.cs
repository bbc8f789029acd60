namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The page of the security management to open.
    /// </summary>
    public enum SecurityManagementOpenMode
    {
        Repositories,
        Users,
        Groups,
        Licenses,
    }
}
