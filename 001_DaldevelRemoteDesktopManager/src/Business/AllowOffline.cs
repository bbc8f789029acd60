namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether an entry is kept in the offline cache. "Disable" and "No" are one value.
    /// </summary>
    public enum AllowOffline
    {
        Default,
        Yes,
        No,
        Disable = No,
        OnlyCheckOutIn,
    }
}
