namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// How much the profiler logs; each level includes the ones before it.
    /// </summary>
    public enum ProfilerLevel
    {
        All,
        Debug,
        LoadDetails,
        VeryDetailed,
    }
}
