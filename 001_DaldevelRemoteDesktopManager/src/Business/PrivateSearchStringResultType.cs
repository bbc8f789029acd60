namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How well an entry matched a private vault search.
    /// </summary>
    public enum PrivateSearchStringResultType
    {
        Empty,
        PerfectMatch,
        PotentialUsefulAlternative,
    }
}
