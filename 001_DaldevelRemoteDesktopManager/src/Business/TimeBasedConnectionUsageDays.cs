namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// On which days an entry may be opened: as the parent or the data source says, every day, or the days ticked.
    /// </summary>
    public enum TimeBasedConnectionUsageDays
    {
        Default,
        Inherited,
        DataSource,
        EveryDay,
        TheseDays,
    }
}
