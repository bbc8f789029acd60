namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether an entry is kept in the offline cache: as the root says, never, or only while checked out.
    /// </summary>
    public enum AllowOffline
    {
        Default,
        Disable,
        OnlyCheckOutIn,
    }
}
