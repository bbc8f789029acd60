namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether users without the right may ask for temporary access to an entry.
    /// </summary>
    public enum TemporaryAccessMode
    {
        Default,
        Denied,
        ApprovalRequired,
    }
}
