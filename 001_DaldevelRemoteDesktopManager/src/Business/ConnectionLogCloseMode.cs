namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How the closing of a session is written to the entry log.
    /// </summary>
    public enum ConnectionLogCloseMode
    {
        Default,
        Separate,
        CloseIgnore,
    }
}
