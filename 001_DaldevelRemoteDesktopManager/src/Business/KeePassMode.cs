namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a KeePass database is reached.
    /// </summary>
    public enum KeePassMode
    {
        Local,
        Server,
    }
}
