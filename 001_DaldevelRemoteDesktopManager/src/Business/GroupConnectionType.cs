namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The kinds of folders.
    /// </summary>
    public enum GroupConnectionType
    {
        Folder,
        Computer,
    }
}
