namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The kinds of users a server knows: its own accounts, or those of a directory.
    /// </summary>
    public enum ServerUserType
    {
        RemoteDesktopManager,
        Domain,
    }
}
