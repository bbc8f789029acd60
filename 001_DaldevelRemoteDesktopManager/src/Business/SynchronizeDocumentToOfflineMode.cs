namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Whether a document entry is kept in the offline copy of its data source.
    /// </summary>
    public enum SynchronizeDocumentToOfflineMode
    {
        Default,
        Unlimited,
        UntilAccessed,
        Disabled,
    }
}
