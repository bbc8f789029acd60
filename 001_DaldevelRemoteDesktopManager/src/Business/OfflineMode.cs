namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether and when a data source may be used offline from its cache.
    /// </summary>
    public enum OfflineMode
    {
        Standard,
        Disable,
        DisableOffline,
        AfterConnection,
        EnableOfflineRetryDuringLogin,
        OnEdit,
    }
}
