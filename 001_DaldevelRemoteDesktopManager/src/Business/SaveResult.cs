namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The outcome of a save on a server.
    /// </summary>
    public enum SaveResult
    {
        Successful,
        Error,
        AccessDenied,
    }
}
