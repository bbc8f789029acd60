namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How the entries of a data source are cached between loads: whole, or by changes.
    /// </summary>
    public enum SessionCachingType
    {
        Default,
        Intelligent,
    }
}
