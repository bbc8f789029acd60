namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How much is written to the application log; each level includes the ones before it.
    /// </summary>
    public enum DebugLevel
    {
        None,
        Info,
        Profiler,
        Profiler3,
    }
}
