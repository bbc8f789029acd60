namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a cached entry sent by a server means: nothing, a new or changed entry, or a removed one.
    /// </summary>
    public enum IntelligentCacheAction
    {
        None,
        Update,
        Remove,
    }
}
